/*
 * Checks the text that clock modes produce as command arguments, the converters that read clock
 * replies, and that PrecisionTimer raises Tick through the SynchronizationContext that was current
 * when the timer was built.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SymeBex;
using SymeBex.Converters;
using SymeBex.Enums;
using Xunit;

namespace RayfinControl.Tests
{
    public class NetworkPanelsTests
    {
        [Fact]
        public void ClockCommandsAreShapedAsTheCameraTakesThem()
        {
            Assert.Equal("SystemClockMode NTP", "SystemClockMode " + RayfinClockMode.NTP.ToCmd());
            Assert.Equal("SDI", RayfinClockMode.SDI.ToCmd());
            // None maps to empty text.
            Assert.Equal(string.Empty, RayfinClockMode.None.ToCmd());
        }

        [Fact]
        public void ClockRepliesConvertAndUnknownOnesAreRefused()
        {
            var mode = new StringToRayfinClockMode();
            // Leading spaces and lower case are accepted. Unknown names, numbers and null are
            // refused.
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
            // The context is installed only around the constructor and restored right after. A
            // Post count above zero at the first tick therefore shows the timer captured the
            // context when it was constructed.
            var context = new CountingContext();
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            var timer = new PrecisionTimer(TimeSpan.Zero, TimeSpan.FromMilliseconds(20));
            SynchronizationContext.SetSynchronizationContext(previous);
            var ticked = new TaskCompletionSource<int>();
            // Records how many Posts had happened when the first Tick arrived.
            timer.Tick += (s, running) => ticked.TrySetResult(Volatile.Read(ref context.Posts));

            Assert.True(await ticked.Task.WaitAsync(TimeSpan.FromSeconds(5)) > 0);
            // Keeps the timer referenced until the await ends, so it cannot be collected before it
            // ticks.
            GC.KeepAlive(timer);
        }

        private sealed class CountingContext : SynchronizationContext
        {
            public int Posts;

            /// <summary>
            /// Runs the callback inline on the posting thread and counts each Post.
            /// </summary>
            public override void Post(SendOrPostCallback callback, object state)
            {
                Interlocked.Increment(ref Posts);
                callback(state);
            }
        }
    }
}
