/*
 * Wraps a stream input with an index, logging and error reporting for the views. Starting and
 * stopping are logged through the given logger. A failed start is logged and shown in a dialog
 * instead of being thrown. IsStarted reads through to the input, and every change the input
 * reports becomes a property change of IsStarted.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using SubC.Core;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.SubCLive.Models;

namespace SymeBex.SubCLive.ViewModels
{
    /// <summary>
    /// A camera's network stream as a video input.
    /// </summary>
    public class EthernetInputVM : ObservableObject
    {
        private readonly SubCFileClass file;
        private readonly IDialogService dialogService;
        private readonly SubCLogger logger;

        public EthernetInputVM(int index, SubCFileClass file, IDialogService dialogService, SubCLogger logger)
        {
            Index = index;
            this.file = file;
            this.dialogService = dialogService;
            this.logger = logger;
            // Raised on the thread the input reports from; no dispatcher is used here.
            file.IsStartedChanged += (s, started) => RaisePropertyChanged(nameof(IsStarted));
        }

        public int Index { get; }

        public bool? IsStarted => file.IsStarted;

        public async Task StartAsync(Uri stream)
        {
            logger.Log($"Starting the stream {stream}");
            try
            {
                await file.StartAsync(stream);
            }
            catch (Exception e)
            {
                logger.Log($"Could not start the stream {stream}: {e.Message}");
                dialogService.ShowDialog($"Could not start the stream {stream}: {e.Message}");
            }
        }

        public Task StopAsync()
        {
            // Before any start, Source is null and the message ends after "stream".
            logger.Log($"Stopping the stream {file.Source}");
            return file.StopAsync();
        }
    }
}
