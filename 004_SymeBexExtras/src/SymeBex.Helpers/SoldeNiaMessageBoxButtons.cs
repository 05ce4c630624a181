namespace SymeBex.Helpers
{
    /// <summary>
    /// The maker's own sets of message box buttons, for dialogs that MessageBoxButton does not cover.
    /// </summary>
    public enum SoldeNiaMessageBoxButtons
    {
    }
}
