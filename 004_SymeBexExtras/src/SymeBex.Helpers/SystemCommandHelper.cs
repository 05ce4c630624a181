using System.Diagnostics;
using System.IO;

namespace SymeBex.Helpers
{
    public static class SystemCommandHelper
    {
        /// <summary>
        /// Ends every running process started from the named program.
        /// </summary>
        public static void CloseAllProcesses(string processName)
        {
            foreach (Process process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(processName)))
            {
                process.Kill();
            }
        }

        /// <summary>
        /// Opens the file with the program the system associates with it.
        /// </summary>
        public static void OpenWithDefaultProgram(string path)
        {
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
    }
}
