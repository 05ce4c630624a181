using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace RayfinControl.Tests
{
    /// <summary>
    /// Two pseudo terminals joined by socat: what is written to one is read from the other, as over a serial cable.
    /// </summary>
    public sealed class PtyPair : IDisposable
    {
        private readonly Process socat;

        public PtyPair()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string a = Path.Combine(dir, "a"), b = Path.Combine(dir, "b");
            // raw,echo=0 passes bytes unchanged and does not echo them back. With echo, sent text
            // would show up as received text.
            socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={a} pty,raw,echo=0,link={b}") { RedirectStandardError = true });
            // socat creates the links asynchronously. The loop waits up to 100 × 50 ms = 5 s for
            // both.
            for (int i = 0; i < 100 && !(File.Exists(a) && File.Exists(b)); i++)
                Thread.Sleep(50);

            // The ports are opened by the /dev/pts path the link resolves to.
            A = new FileInfo(a).ResolveLinkTarget(true).FullName;
            B = new FileInfo(b).ResolveLinkTarget(true).FullName;
        }

        /// <summary>The device paths (/dev/pts/N) of the two ends.</summary>
        public string A { get; }

        public string B { get; }

        public void Dispose()
        {
            // Killing socat closes both terminals.
            socat.Kill();
            socat.WaitForExit();
            socat.Dispose();
        }
    }
}
