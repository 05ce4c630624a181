using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace SymeBex.Interfaces
{
    /// <summary>
    /// Picks the data it is set to match out of the lines it is given.
    /// </summary>
    public interface IMatcher : INotifyPropertyChanged
    {
        event EventHandler<string> MatchUpdated;

        /// <summary>
        /// The matched data of the line, or an empty string when the line does not match.
        /// </summary>
        string Parse(string data);

        Task ParseAsync(string data);
    }
}
