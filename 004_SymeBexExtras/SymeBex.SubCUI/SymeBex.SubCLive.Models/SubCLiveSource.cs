/*
 * A live input named Live whose started flag goes straight to true or false. Each change is raised
 * through IsStartedChanged.
 */
using System;
using System.Threading.Tasks;
using SymeBex.SubCLive.Interfaces;

namespace SymeBex.SubCLive.Models
{
    /// <summary>
    /// A capture device of this computer as a live video input.
    /// </summary>
    public class SubCLiveSource : ILiveSource
    {
        private bool? isStarted = false;

        public event EventHandler<bool?> IsStartedChanged;

        public string Name => "Live";

        public bool? IsStarted
        {
            get => isStarted;
            private set
            {
                // Set before raising, so handlers read the new value. The event also fires when
                // the value is unchanged.
                isStarted = value;
                IsStartedChanged?.Invoke(this, value);
            }
        }

        public Task StartAsync()
        {
            IsStarted = true;
            return Task.CompletedTask;
        }

        public Task StopAsync()
        {
            IsStarted = false;
            return Task.CompletedTask;
        }
    }
}
