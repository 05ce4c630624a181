using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SymeBex;
using SymeBex.Converters;
using SymeBex.Enums;
using SymeBex.Helpers;
using SymeBex.TecLabMessages;
using Xunit;

namespace RayfinControl.Tests
{
    public class NetworkPanelsTests
    {
        [Fact]
        public void ClockCommandsAreShapedAsTheCameraTakesThem()
        {
            Assert.Equal("SystemClockNTPTime 7", "SystemClockNTPTime" + MessageFormatter.Cmd(7));
            Assert.Equal(" -1", MessageFormatter.Cmd(-1));
            Assert.Equal("SystemClockMode NTP", "SystemClockMode " + RayfinClockMode.NTP.ToCmd());
            Assert.Equal("SDI", RayfinClockMode.SDI.ToCmd());
            Assert.Equal(string.Empty, RayfinClockMode.None.ToCmd());
        }

        [Fact]
        public void ClockRepliesConvertAndUnknownOnesAreRefused()
        {
            var mode = new StringToRayfinClockMode();
            Assert.True(mode.TryConvert(" ntp", out object value));
            Assert.Equal(RayfinClockMode.NTP, value);
            Assert.False(mode.TryConvert("GPS", out value));
            Assert.False(mode.TryConvert("5", out value));
            Assert.False(mode.TryConvert(null, out value));

            var time = new StringToDateTime();
            Assert.True(time.TryConvert("2024-05-06 07:08:09.123", out value));
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9, 123), value);
            Assert.False(time.TryConvert("later", out value));
        }

        [Fact]
        public async Task PrecisionTimerTicksThroughTheContextItWasMadeUnder()
        {
            var context = new CountingContext();
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            var timer = new PrecisionTimer(TimeSpan.Zero, TimeSpan.FromMilliseconds(20));
            SynchronizationContext.SetSynchronizationContext(previous);
            var ticked = new TaskCompletionSource<int>();
            timer.Tick += (s, running) => ticked.TrySetResult(Volatile.Read(ref context.Posts));

            Assert.True(await ticked.Task.WaitAsync(TimeSpan.FromSeconds(5)) > 0);
            GC.KeepAlive(timer);
        }

        private sealed class CountingContext : SynchronizationContext
        {
            public int Posts;

            public override void Post(SendOrPostCallback callback, object state)
            {
                Interlocked.Increment(ref Posts);
                callback(state);
            }
        }

        [Fact]
        public void LoggerAppendsTimedLinesToItsNamedFile()
        {
            string name = "NetworkPanels" + Guid.NewGuid().ToString("N");
            SoldeNiaLogger.Instance.Write("Storage Key" + "ABC", "Unit7: ", name);
            SoldeNiaLogger.Instance.Write("Storage Key" + "DEF", "Unit7: ", name);

            string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Logs", name + ".log"));
            Assert.Equal(2, lines.Length);
            Assert.EndsWith(" Unit7: Storage KeyABC", lines[0]);
            Assert.EndsWith(" Unit7: Storage KeyDEF", lines[1]);
            Assert.True(DateTime.TryParse(lines[0].Substring(0, 19), out _));
        }
    }
}
