/*
 * Exposes a live source to the views as an ILiveSource of its own, with an added index. Start and
 * stop pass straight to the source. Each state change the source reports is moved onto the
 * dispatcher. There, IsStarted's property change is raised first, then this object's own
 * IsStartedChanged, with this object as sender.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using SymeBex.Interfaces;
using SymeBex.SubCLive.Interfaces;
using SymeBex.SubCLive.Models;

namespace SymeBex.SubCLive.ViewModels
{
    /// <summary>
    /// A live source for the views: its state is raised on the user interface's thread.
    /// </summary>
    public class LiveSourceVM : ObservableObject, ILiveSource
    {
        private readonly SubCLiveSource source;
        private readonly IDispatcher dispatcher;

        public LiveSourceVM(SubCLiveSource source, int index, IDispatcher dispatcher)
        {
            this.source = source;
            this.dispatcher = dispatcher;
            Index = index;
            source.IsStartedChanged += (s, started) => dispatcher.Invoke(() =>
            {
                RaisePropertyChanged(nameof(IsStarted));
                IsStartedChanged?.Invoke(this, started);
            });
        }

        public event EventHandler<bool?> IsStartedChanged;

        public int Index { get; }

        public string Name => source.Name;

        /// <summary>
        /// Read through, so it already holds the source's value before the dispatcher raises the
        /// change.
        /// </summary>
        public bool? IsStarted => source.IsStarted;

        public Task StartAsync() => source.StartAsync();

        public Task StopAsync() => source.StopAsync();
    }
}
