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
    private readonly Timer timer = new Timer(TimeSpan.FromSeconds(6.0).TotalMilliseconds);

    public CameraDiscoveryService()
    {
        timer.Elapsed += OnTimerElapsed;
        timer.AutoReset = false;
    }

    public void AddCameraFound(EventHandler<CameraInfo> handler)
    {
        EventHandler<CameraInfo> eventHandler1 = cameraFound;
        EventHandler<CameraInfo> eventHandler2;
        do
        {
            eventHandler2 = eventHandler1;
            EventHandler<CameraInfo> comparand = (EventHandler<CameraInfo>) Delegate.Combine(eventHandler2, handler);
            eventHandler1 = System.Threading.Interlocked.CompareExchange(ref cameraFound, comparand, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
    }

    public void RemoveCameraFound(EventHandler<CameraInfo> handler)
    {
        EventHandler<CameraInfo> eventHandler1 = cameraFound;
        EventHandler<CameraInfo> eventHandler2;
        do
        {
            eventHandler2 = eventHandler1;
            EventHandler<CameraInfo> oldValue = (EventHandler<CameraInfo>) Delegate.Remove(eventHandler2, handler);
            eventHandler1 = System.Threading.Interlocked.CompareExchange(ref cameraFound, oldValue, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
    }

    public void AddDiscoveryCompleted(EventHandler handler)
    {
        EventHandler eventHandler1 = this.discoveryCompleted;
        EventHandler eventHandler2;
        do
        {
            eventHandler2 = eventHandler1;
            EventHandler comparand = (EventHandler) Delegate.Combine(eventHandler2, handler);
            eventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.discoveryCompleted, comparand, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
    }

    public void RemoveDiscoveryCompleted(EventHandler handler)
    {
        EventHandler eventHandler1 = this.discoveryCompleted;
        EventHandler eventHandler2;
        do
        {
            eventHandler2 = eventHandler1;
            EventHandler oldValue = (EventHandler) Delegate.Remove(eventHandler2, handler);
            eventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.discoveryCompleted, oldValue, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
    }

    public void Start()
    {
        timer.Start();
    }

    public void Stop()
    {
        timer.Stop();
    }

    private async void OnTimerElapsed(object sender, EventArgs e)
    {
        try
        {
            System.Collections.Generic.IEnumerable<DiscoveryDevice> discoveryDevices = await discovery.Discover(5, System.Threading.CancellationToken.None);
            foreach (DiscoveryDevice discoveryDevice in discoveryDevices)
            {
                ModelMatchState matchState = new ModelMatchState();
                if (discoveryDevice != null && discoveryDevice.Mfr == StringTable.Get(545707742))
                {
                    string model = (discoveryDevice.Model ?? string.Empty).Replace(StringTable.Get(545707733), StringTable.Get(545707715));
                    matchState.ModelMatch = Regex.Match(model, StringTable.Get(545707771));
                    if (matchState.ModelMatch.Success && System.Net.IPAddress.TryParse(discoveryDevice.Address, out System.Net.IPAddress address))
                    {
                        IEnumerable<CameraType> source = Enum.GetValues(typeof (CameraType)).Cast<CameraType>();
                        var ethernetAddress = new EthernetAddress(address, 8888, string.Empty);
                        CameraInfo cameraInfo = new CameraInfo
                        {
                            CameraType = source.FirstOrDefault(matchState.MatchesCameraType),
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

            EventHandler eventHandler = discoveryCompleted;
            if(eventHandler == null)
                return;
            eventHandler(this, EventArgs.Empty);
        }
        catch (Exception ex)
        {
            Console.WriteLine(StringTable.Get(545707656) + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
            discoveryCompleted?.Invoke(this, EventArgs.Empty);
        }
    }

    private sealed partial class ModelMatchState
    {
        public Match ModelMatch;
    }
}
