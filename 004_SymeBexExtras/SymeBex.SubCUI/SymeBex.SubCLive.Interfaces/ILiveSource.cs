using System.Threading.Tasks;

namespace SymeBex.SubCLive.Interfaces
{
    /// <summary>
    /// A live video input (a capture device).
    /// </summary>
    public interface ILiveSource : IPreviewInput
    {
        Task StartAsync();
    }
}
