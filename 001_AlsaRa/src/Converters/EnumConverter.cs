/*
 * Parses a string, or an object's text, into a member of enumType, returning false with a null
 * result instead of throwing.
 */
using SymeBex.Interfaces;
using System;

public class EnumConverter : IConvert, IPropertyConverter
{
    protected Type enumType;

    public bool TryConvert(object value, out object result)
    {
        result = null;
        try
        {
            // A null value throws here and is caught, so the method returns false.
            result = Enum.Parse(enumType, value.ToString());
            return true;
        }
        catch
        {
            return false;
        }
    }

    public bool TryConvert(string value, out object result)
    {
        result = null;
        try
        {
            result = Enum.Parse(enumType, value);
            return true;
        }
        catch
        {
            return false;
        }
    }
}
