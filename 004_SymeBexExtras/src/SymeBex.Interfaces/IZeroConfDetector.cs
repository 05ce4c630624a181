/*
 * Asynchronous source of CameraInfo records; implementations decide how cameras are found.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SymeBex.Droid;

namespace SymeBex.Interfaces
{
    public interface IZeroConfDetector
    {
        Task<IEnumerable<CameraInfo>> GetCamerasAsync();
    }
}
