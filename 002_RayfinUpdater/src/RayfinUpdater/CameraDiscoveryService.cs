/*
 * Scans the network for ONVIF cameras each time Start is called. The timer fires once, six seconds
 * later, and runs a discovery. Devices are kept only if their manufacturer and model pass fixed
 * checks, and each kept device becomes a CameraInfo raised through cameraFound. discoveryCompleted
 * is then raised whether the scan finished or threw. Handlers are attached through lock-free
 * compare-and-swap loops rather than event accessors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Timers;
using OnvifDiscovery;
using OnvifDiscovery.Models;
using SymeBex.Droid;
using SymeBex.Enums;
using SymeBex.Models;

public sealed partial class CameraDiscoveryService
{
    private EventHandler<CameraInfo> cameraFound;
    private EventHandler discoveryCompleted;

    private readonly Discovery discovery = new Discovery();
    /// <summary>
    /// Interval is 6000 ms, the delay between Start and the scan.
    /// </summary>
    private readonly Timer timer = new Timer(TimeSpan.FromSeconds(6.0).TotalMilliseconds);

    public CameraDiscoveryService()
    {
        timer.Elapsed += OnTimerElapsed;
        // With AutoReset off, each Start gives exactly one scan, so a caller wanting repeated
        // scans must call Start again.
        timer.AutoReset = false;
    }

    public void AddCameraFound(EventHandler<CameraInfo> handler)
    {
        EventHandler<CameraInfo> current = cameraFound;
        EventHandler<CameraInfo> expected;
        do
        {
            expected = current;
            EventHandler<CameraInfo> combined = (EventHandler<CameraInfo>) Delegate.Combine(expected, handler);
            // The swap succeeds only if the field still holds the delegate read earlier; otherwise
            // the loop retries with the newer value, so a concurrent add or remove is not lost.
            current = System.Threading.Interlocked.CompareExchange(ref cameraFound, combined, expected);
        }
        while (current != expected);
    }

    public void RemoveCameraFound(EventHandler<CameraInfo> handler)
    {
        EventHandler<CameraInfo> current = cameraFound;
        EventHandler<CameraInfo> expected;
        do
        {
            expected = current;
            // Removing the last handler leaves null, which the ?.Invoke calls below treat as no
            // subscribers.
            EventHandler<CameraInfo> remaining = (EventHandler<CameraInfo>) Delegate.Remove(expected, handler);
            current = System.Threading.Interlocked.CompareExchange(ref cameraFound, remaining, expected);
        }
        while (current != expected);
    }

    public void AddDiscoveryCompleted(EventHandler handler)
    {
        EventHandler current = this.discoveryCompleted;
        EventHandler expected;
        do
        {
            expected = current;
            EventHandler combined = (EventHandler) Delegate.Combine(expected, handler);
            current = System.Threading.Interlocked.CompareExchange(ref this.discoveryCompleted, combined, expected);
        }
        while (current != expected);
    }

    public void RemoveDiscoveryCompleted(EventHandler handler)
    {
        EventHandler current = this.discoveryCompleted;
        EventHandler expected;
        do
        {
            expected = current;
            EventHandler remaining = (EventHandler) Delegate.Remove(expected, handler);
            current = System.Threading.Interlocked.CompareExchange(ref this.discoveryCompleted, remaining, expected);
        }
        while (current != expected);
    }

    public void Start()
    {
        timer.Start();
    }

    public void Stop()
    {
        timer.Stop();
    }

    /// <summary>
    /// No SynchronizingObject is set, so this runs on a thread-pool thread, and both events are
    /// raised on that thread.
    /// </summary>
    private async void OnTimerElapsed(object sender, EventArgs e)
    {
        try
        {
            // The token is None, so Stop cannot cut short a scan that has already begun.
            System.Collections.Generic.IEnumerable<DiscoveryDevice> discoveryDevices = await discovery.Discover(5, System.Threading.CancellationToken.None);
            foreach (DiscoveryDevice discoveryDevice in discoveryDevices)
            {
                ModelMatchState matchState = new ModelMatchState();
                // Null entries are skipped, and the manufacturer must equal the fixed string
                // exactly, case included.
                if (discoveryDevice != null && discoveryDevice.Mfr == StringTable.Get(545707742))
                {
                    // A null model becomes empty, and one substring is replaced before the pattern
                    // is applied.
                    string model = (discoveryDevice.Model ?? string.Empty).Replace(StringTable.Get(545707733), StringTable.Get(545707715));
                    matchState.ModelMatch = Regex.Match(model, StringTable.Get(545707771));
                    // Devices whose model fails the pattern or whose address does not parse are
                    // dropped silently.
                    if (matchState.ModelMatch.Success && System.Net.IPAddress.TryParse(discoveryDevice.Address, out System.Net.IPAddress address))
                    {
                        IEnumerable<CameraType> cameraTypes = Enum.GetValues(typeof (CameraType)).Cast<CameraType>();
                        var ethernetAddress = new EthernetAddress(address, 8888, string.Empty);
                        // CameraType is the first enum value the match state accepts, or the enum
                        // default if none is accepted. Name joins the manufacturer, trimmed group
                        // 1 and group 2, while group 3 becomes RomVersion. One port-8888 address
                        // serves as IP, TCP and UDP.
                        CameraInfo cameraInfo = new CameraInfo
                        {
                            CameraType = cameraTypes.FirstOrDefault(matchState.MatchesCameraType),
                            IP = ethernetAddress,
                            Name = discoveryDevice.Mfr + matchState.ModelMatch.Groups[1].Value.Trim() + matchState.ModelMatch.Groups[2].Value,
                            RomVersion = matchState.ModelMatch.Groups[3].Value,
                            TCPAddress = ethernetAddress,
                            UDPAddress = ethernetAddress
                        };
                        cameraFound?.Invoke(this, cameraInfo);
                    }
                }
            }

            discoveryCompleted?.Invoke(this, EventArgs.Empty);
        }
        catch (Exception ex)
        {
            Console.WriteLine(StringTable.Get(545707656) + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
            // Exceptions thrown by cameraFound handlers also land here, so every scan ends with a
            // completion event.
            discoveryCompleted?.Invoke(this, EventArgs.Empty);
        }
    }

    private sealed partial class ModelMatchState
    {
        /// <summary>
        /// Holds the current device's regex result; a fresh instance is made for each device.
        /// </summary>
        public Match ModelMatch;
    }
}
