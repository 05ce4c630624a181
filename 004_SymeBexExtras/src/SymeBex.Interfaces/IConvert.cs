namespace SymeBex.Interfaces
{
    /// <summary>
    /// Turns the text a device sends for a property into the property's value.
    /// </summary>
    public interface IConvert
    {
        bool TryConvert(string value, out object result);
    }
}
