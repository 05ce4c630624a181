/*
 * A help contract: the current Help text, a SourceChanged event, a string command and a method for
 * requesting an entry, and sync and async ways to add settings to a repository.
 */
using GalaSoft.MvvmLight;
using SymeBex.Extras.Command;
using SymeBex.Extras.EventArgsLibrary;
using SymeBex.Help;
using SymeBex.Settings.Interfaces;
using System;
using System.Threading.Tasks;

namespace SymeBex.Extras.Messaging.Interfaces
{
    public interface IHelpService
    {

        string Help { get; }

        event EventHandler<HelpEventArgs> SourceChanged;
        RelayCommand<string> GetHelpCmd { get; }
        void GetHelp(string entry);

        void AddToRepository(ISettingsService settings);
        Task AddToRepositoryAsync(ISettingsService settings);
    }
}
