/*
 * Tests whether text is numeric, and wraps a string value that is built by FromString and rendered
 * by AsString.
 */
using SymeBex.Interfaces;

public sealed class NumericStringConverter : IConvert
{
    public bool TryConvert(string input, out object output)
    {
        if (!double.TryParse(input.ToString(), out double asNumber))
        {
            // On failure the output is a boxed int -1, not a double.
            output = -1;
            return false;
        }

        // On success the original string is passed through rather than the parsed double: "3.5"
        // yields "3.5".
        output = input;
        return true;
    }
}

public sealed partial class TextWrapper
{
    string _value;

    public TextWrapper(string value)
    {
        FromString(value);
    }

    public override string ToString()
    {
        return AsString();
    }
}
