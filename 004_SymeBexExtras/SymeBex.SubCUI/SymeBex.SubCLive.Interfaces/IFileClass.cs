using System;
using System.Threading.Tasks;

namespace SymeBex.SubCLive.Interfaces
{
    /// <summary>
    /// A video input played from a file or a network stream.
    /// </summary>
    public interface IFileClass : IPreviewInput
    {
        Uri Source { get; }

        Task StartAsync(Uri source);
    }
}
