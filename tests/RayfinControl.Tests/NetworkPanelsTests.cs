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
        public async Task PrecisionTimerStartsByItselfAndKeepsTicking()
        {
            int ticks = 0;
            var timer = new PrecisionTimer(TimeSpan.Zero, TimeSpan.FromMilliseconds(20));
            timer.Tick += (s, running) => { if (running) Interlocked.Increment(ref ticks); };

            for (int i = 0; i < 100 && Volatile.Read(ref ticks) < 3; i++)
                await Task.Delay(20);

            Assert.True(Volatile.Read(ref ticks) >= 3);
            GC.KeepAlive(timer);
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
