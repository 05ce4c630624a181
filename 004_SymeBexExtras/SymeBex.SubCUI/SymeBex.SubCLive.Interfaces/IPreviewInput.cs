using System;
using System.Threading.Tasks;

namespace SymeBex.SubCLive.Interfaces
{
    /// <summary>
    /// A video input the preview can show: started, stopped, or on its way (null).
    /// </summary>
    public interface IPreviewInput
    {
        event EventHandler<bool?> IsStartedChanged;

        string Name { get; }

        bool? IsStarted { get; }

        Task StopAsync();
    }
}
