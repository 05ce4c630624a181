/*
 * Looks up help texts by entry name across a growing list of settings sources, and the first
 * non-empty text wins. GetHelp, called directly or through GetHelpCmd, stores the text in Help and
 * then raises SourceChanged, so handlers read the new text. Lookups and additions both lock the
 * list, so AddToRepositoryAsync can add a source from another thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SymeBex.Extras.Command;
using SymeBex.Extras.EventArgsLibrary;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Interfaces;
using SymeBex.Settings.Interfaces;

namespace SymeBex.Extras.Messaging.Services
{
    /// <summary>
    /// Help texts kept in XML settings files: an entry's help is the text under its name in the first
    /// file of the repository that has it.
    /// </summary>
    public class XMLHelpService : IHelpService, ILoader<string, string>
    {
        private readonly List<ISettingsService> repository = new List<ISettingsService>();
        private string help = string.Empty;

        public XMLHelpService(ISettingsService settings)
        {
            AddToRepository(settings);
            GetHelpCmd = new RelayCommand<string>(GetHelp);
        }

        public event EventHandler<HelpEventArgs> SourceChanged;

        public string Help => help;

        public RelayCommand<string> GetHelpCmd { get; }

        public void GetHelp(string entry)
        {
            help = Load(entry);
            SourceChanged?.Invoke(this, new HelpEventArgs());
        }

        public string Load(string key)
        {
            // Sources are asked in the order they were added. An entry that is missing or empty in
            // every source gives an empty string, not null.
            lock (repository)
                return repository.Select(r => r.Load<string>(key, true)).FirstOrDefault(h => !string.IsNullOrEmpty(h)) ?? string.Empty;
        }

        public void AddToRepository(ISettingsService settings)
        {
            lock (repository)
                repository.Add(settings);
        }

        public Task AddToRepositoryAsync(ISettingsService settings) => Task.Run(() => AddToRepository(settings));
    }
}
