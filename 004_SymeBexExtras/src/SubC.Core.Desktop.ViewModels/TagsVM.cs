using System.Collections.Generic;
using GalaSoft.MvvmLight;
using SymeBex.Interfaces;

namespace SubC.Core.Desktop.ViewModels
{
    /// <summary>
    /// The tags a dive log entry can carry, by name.
    /// </summary>
    public class TagsVM : ObservableObject
    {
        public TagsVM(ILoader<Dictionary<string, string>, string> loader)
        {
            Tags = loader.Load("Tags");
        }

        public Dictionary<string, string> Tags { get; }
    }
}
