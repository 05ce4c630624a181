using System;

namespace SymeBex.Attributes
{
    /// <summary>
    /// Names the converter (an IConvert) that turns the text a device sends for the property into its value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ConverterAttribute : Attribute
    {
        public ConverterAttribute(Type converterType)
        {
            ConverterType = converterType;
        }

        public Type ConverterType { get; }
    }
}
