namespace SymeBex.Interfaces
{
    /// <summary>
    /// Loads what is kept under a key.
    /// </summary>
    public interface ILoader<TResult, TKey>
    {
        TResult Load(TKey key);
    }
}
