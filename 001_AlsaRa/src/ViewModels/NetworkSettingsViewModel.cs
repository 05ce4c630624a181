using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Droid;
using SymeBex.Extras.Messaging;
using SymeBex.Extras.Messaging.Interfaces;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Windows;

public sealed class NetworkSettingsViewModel : ObservableObject
{
    #region Private Readonly Variables
    /// <summary>
    /// Its Address, indexed by KaliDatabase.IPAddress, supplies the host for every HTTP request
    /// here.
    /// </summary>
    private readonly ICommunicator _communicator;
    private readonly IDialogService _dialog;
    #endregion

    #region Private Fields
    private string _dns1;
    private string _dns2;
    private RelayCommand? _dhcpCmd;
    private RelayCommand? _staticIpCmd;
    private string _gateway;
    private string _ipAddress;
    private bool _isStatic;
    private string _subnetMask;
    #endregion

    #region Constructors
    public NetworkSettingsViewModel(ICommunicator communicator, IDialogService dialogService)
    {
        _communicator = communicator;
        _dialog = dialogService;
        _communicator.IsConnectedChanged += IsConnectedChanged;
    }
    #endregion

    #region Private Functions
    private async void IsConnectedChanged(object? sender, bool e)
    {
        // The exact runtime type is compared, so a subclass of the TCP client does not trigger the
        // fetch.
        if (e && sender?.GetType() == typeof(SymeBex.Extras.Communicators.SoldeNiaObservableTCPClient))
        {
            using var client = new HttpClient
            {
                BaseAddress = new System.Uri("http://" + _communicator.Address[KaliDatabase.IPAddress] + "/Eclair1/KaliLaser")
            };
            try
            {
                // ConfigureAwait(false) lets the rest, including the property setters, continue
                // off the calling context; a JSON null body leaves response null, so the key check
                // throws into the catch.
                var response = await client.GetFromJsonAsync<Dictionary<string, string>>("", System.Threading.CancellationToken.None).ConfigureAwait(false);
                // All six keys must be present; if any is missing the method returns quietly and
                // leaves every field unchanged.
                if (!response.ContainsKey("address") || !response.ContainsKey("gateway") || !response.ContainsKey("dns1") || !response.ContainsKey("dns2") || !response.ContainsKey("isStatic") || !response.ContainsKey("netmask")) return;
                // Parsed before any property is assigned, so a non-boolean value throws into the
                // catch without partly updating the fields.
                bool isStatic = bool.Parse(response["isStatic"]);
                IPAddress = response["address"];
                Gateway = response["gateway"];
                DNS1 = response["dns1"];
                DNS2 = response["dns2"];
                IsStatic = isStatic;
                SubnetMask = response["netmask"];
            }
            catch (System.Exception ex) { System.Console.WriteLine(ex); _dialog.Show("Unable to read the network settings.", "IP Address"); }
        }
    }
    private async void EnableDHCP()
    {
        // The trailing slash matters: relative "EnableDHCP" resolves to .../KaliLaser/EnableDHCP,
        // whereas without it the relative URI would replace the KaliLaser segment.
        using var client = new HttpClient
        {
            BaseAddress = new System.Uri("http://" + _communicator.Address[KaliDatabase.IPAddress] + "/Eclair1/KaliLaser/")
        };
        try
        {
            var response = await client.GetAsync("EnableDHCP").ConfigureAwait(false);
            // Only status 200 counts as success; any other code, including other 2xx codes,
            // reports failure and leaves IsStatic as it was.
            if (response.StatusCode != System.Net.HttpStatusCode.OK) { _dialog.Show("Unable to enable DHCP.", "IP Address"); return; }
        }
        catch (System.Exception) { _dialog.Show("Unable to enable DHCP.", "IP Address"); return; }
        IsStatic = false;
        _dialog.Show("DHCP has been enabled, \nthe client will need to reconnect. \nPlease restart the application.", "IP Address");
    }
    private async void EnableStaticIP()
    {
        if (!System.Net.IPAddress.TryParse(IPAddress, out _)) { _dialog.Show("Please select a valid IP Address (i.e. 192.168.1.123).", "IP Address"); return; }
        if (!System.Net.IPAddress.TryParse(Gateway, out _)) Gateway = "0.0.0.0";
        if (!System.Net.IPAddress.TryParse(SubnetMask, out _)) { _dialog.Show("Please select a valid Subnet Mask (i.e. 255.255.255.0).", "IP Address"); return; }
        if (!System.Net.IPAddress.TryParse(DNS1, out _)) { _dialog.Show("Please select a valid DNS (i.e. 172.0.0.1).", "IP Address"); return; }
        // DNS2 may be empty or null, but anything else must parse as an IP address.
        if (!string.IsNullOrEmpty(DNS2) && !System.Net.IPAddress.TryParse(DNS2, out _)) { _dialog.Show("Please select a valid DNS (i.e. 172.0.0.1), or leave it empty.", "IP Address"); return; }

        // Uses the same keys the connect-time read expects, without isStatic.
        var netInfo = new Dictionary<string, string>
        {
            { "address", IPAddress ?? string.Empty },
            { "gateway", Gateway },
            { "dns1", DNS1 },
            { "dns2", DNS2 },
            { "netmask", SubnetMask }
        };
        var serialized = JsonConvert.SerializeObject(netInfo);
        using var client = new HttpClient
        {
            BaseAddress = new System.Uri("http://" + _communicator.Address[KaliDatabase.IPAddress] + "/Eclair1/KaliLaser/")
        };
        try
        {
            // StringContent sends the JSON with a text/plain UTF-8 content type; as with DHCP,
            // only a 200 response is treated as success.
            var response = await client.PostAsync("EnableStaticIP", new StringContent(serialized)).ConfigureAwait(false);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                _dialog.Show("Unable to enable static IP.", "IP Address"); 
                return;
            }
        }
        catch (System.Exception)
        {
            _dialog.Show("Unable to enable static IP.", "IP Address");
            return;
        }
        // The flag changes only after the device accepted the request.
        IsStatic = true;
        _dialog.Show("Static IP has been enabled, \nthe client will need to reconnect. \nPlease restart the application.", "IP Address");
    }
    #endregion

    #region Properties
    public string DNS1 { get => _dns1; set => Set(nameof(DNS1), ref _dns1, value); }
    public string DNS2 { get => _dns2; set => Set(nameof(DNS2), ref _dns2, value); }
    public RelayCommand EnableDHCPCmd => _dhcpCmd ?? (_dhcpCmd = new RelayCommand(EnableDHCP, false));
    public RelayCommand EnableStaticIPCmd => _staticIpCmd ?? (_staticIpCmd = new RelayCommand(() =>
                                             {
                                                 // The static change runs only after the user answers
                                                 // Yes; EnableDHCPCmd asks for no confirmation.
                                                 if (_dialog.ShowDialog("You are about to \nenable a static IP Address \non your device, do you want \nto proceed with this selection?", "IP Address", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                                     EnableStaticIP();
                                             }, false)
    ); 
    public string Gateway { get => _gateway; set => Set(nameof(Gateway), ref _gateway, value); }
    public string IPAddress { get => _ipAddress; set => Set(nameof(IPAddress), ref _ipAddress, value); }
    public bool IsStatic { get => _isStatic; set => Set(nameof(IsStatic), ref _isStatic, value); }
    public string SubnetMask { get => _subnetMask; set => Set(nameof(SubnetMask), ref _subnetMask, value); }
    #endregion
}
