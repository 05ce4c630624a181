using System;

namespace SoldeNia.Standard.Attributes
{
    /// <summary>
    /// Names the converter (an IPropertyConverter) that turns a value of any type into the property's value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PropertyConverterAttribute : Attribute
    {
        public PropertyConverterAttribute(Type converterType)
        {
            ConverterType = converterType;
        }

        public Type ConverterType { get; }
    }
}
