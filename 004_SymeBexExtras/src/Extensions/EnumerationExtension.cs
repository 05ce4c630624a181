/*
 * XAML markup extension that turns an enum type into an array of value/description pairs for
 * binding. The constructor validates the type through the EnumType setter, and ProvideValue builds
 * a new array each time it is called.
 */
using System;
using System.Linq;
using System.Windows.Markup;

namespace SymeBex.Extras.Extensions
{
    public class EnumerationExtension : MarkupExtension
    {
        /// <summary>
        /// One entry per enum value: Value holds the boxed enum value, Description its display
        /// text.
        /// </summary>
        public class EnumerationMember
        {
            public string Description { get; set; }
            public object Value { get; set; }
        }

        private Type enumType;

        public EnumerationExtension(Type enumType)
        {
            EnumType = enumType ?? throw new ArgumentNullException(nameof(enumType));
        }

        public Type EnumType
        {
            get { return enumType; }
            private set
            {
                // Assigning the type already stored is a no-op and skips the checks.
                if (this.enumType == value)
                    return;

                // A Nullable<T> of an enum is unwrapped, so T itself is stored and enumerated.
                var enumType = Nullable.GetUnderlyingType(value) ?? value;

                if (enumType.IsEnum == false)
                    throw new ArgumentException("Type must be an Enum.");

                this.enumType = enumType;
            }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Enum.GetValues orders values by their underlying numeric value, not by declaration
            // order.
            var enumValues = Enum.GetValues(EnumType);

            return (from object enumValue in enumValues
                    select new EnumerationMember
                    {
                        Value = enumValue,
                        Description = GetDescription(enumValue)
                    }).ToArray();
        }

        private string GetDescription(object enumValue)
        {
            // The field is looked up by the value's name; a DescriptionAttribute's text wins when
            // present, otherwise the name itself is shown.
            var descriptionAttribute = EnumType
                .GetField(enumValue.ToString())
                .GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false).FirstOrDefault()
                as System.ComponentModel.DescriptionAttribute;


            return descriptionAttribute != null
                ? descriptionAttribute.Description
                : enumValue.ToString();
        }
    }
}
