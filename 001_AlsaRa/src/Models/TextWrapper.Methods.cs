public sealed partial class TextWrapper
{
    /// <summary>
    /// Stores the string as given; AsString returns the same reference.
    /// </summary>
    void FromString(string value)
    {
        _value = value;
    }

    string AsString()
    {
        return _value;
    }
}
