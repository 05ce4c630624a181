/*
 * Address of a file, keyed by its full path and its file name.
 */
using System.IO;

namespace SymeBex.Models
{
    public class FileAddress : CommunicatorAddress
    {
        public FileAddress(string path)
        {
            Values["FilePath"] = path;
            Values["FileName"] = Path.GetFileName(path);
        }
    }
}
