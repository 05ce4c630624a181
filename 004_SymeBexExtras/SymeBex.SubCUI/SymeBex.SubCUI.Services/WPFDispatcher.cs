using SymeBex.Extras.Helpers;

namespace SymeBex.SubCUI.Services
{
    /// <summary>
    /// Runs work on the WPF application's thread.
    /// </summary>
    public class WPFDispatcher : AppDispatcher
    {
    }
}
