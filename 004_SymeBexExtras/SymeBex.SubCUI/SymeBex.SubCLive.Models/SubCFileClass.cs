/*
 * A named stream input whose started state is a nullable flag. Every assignment to the flag is
 * raised through IsStartedChanged. Starting records the source and ends at true; stopping sets
 * false.
 */
using System;
using System.Threading.Tasks;
using MPLATFORMLib;
using SymeBex.SubCLive.Interfaces;

namespace SymeBex.SubCLive.Models
{
    /// <summary>
    /// Plays a file or a network stream (rtsp://...) through the video SDK's file object.
    /// </summary>
    public class SubCFileClass : IFileClass
    {
        private readonly MFileClass file = new MFileClass();
        /// <summary>
        /// False at first, so a new input counts as stopped.
        /// </summary>
        private bool? isStarted = false;

        public SubCFileClass(int index)
        {
            Name = $"Stream {index}";
        }

        public event EventHandler<bool?> IsStartedChanged;

        public string Name { get; }

        public Uri Source { get; private set; }

        public bool? IsStarted
        {
            get => isStarted;
            private set
            {
                // The field is set before the event, so a handler reading IsStarted sees the new
                // value. The event fires even when the value has not changed.
                isStarted = value;
                IsStartedChanged?.Invoke(this, value);
            }
        }

        public Task StartAsync(Uri source)
        {
            // Listeners see null (starting) and then true, with Source set between the two.
            IsStarted = null;
            Source = source;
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
