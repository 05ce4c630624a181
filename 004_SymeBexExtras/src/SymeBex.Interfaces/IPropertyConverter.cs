namespace SymeBex.Interfaces
{
    /// <summary>
    /// Turns a value of any type into a property's value.
    /// </summary>
    public interface IPropertyConverter
    {
        bool TryConvert(object value, out object result);
    }
}
