using System;

namespace SymeBex.Extras.EventArgsLibrary
{
    /// <summary>
    /// Tells that the help a help service shows has changed.
    /// </summary>
    public class HelpEventArgs : EventArgs
    {
    }
}
