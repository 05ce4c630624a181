namespace SymeBex.Communicators.Commands
{
    /// <summary>
    /// The camera properties set with Qprop.SetSet.
    /// </summary>
    public enum SetQprop
    {
        Vident
    }
}
