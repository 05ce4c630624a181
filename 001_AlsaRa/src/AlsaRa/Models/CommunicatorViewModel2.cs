/*
 * Binds a SelectableCommunicator to the view. Every assignment to the savable SelectedIndex runs a
 * command that calls Select on the communicator. The constructor subscribes to IsConnectedChanged
 * on each wrapped communicator. When an Ethernet communicator reports a connection while its
 * TryConnectCount is negative, the handler pulls an IPv4-style address out of the communicator's
 * name, resolves it and sends two pings in the background. Failures in parsing or resolving are
 * reported through AddMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Interfaces;
using SymeBex.Messaging;
using SymeBex.Messaging.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using AlsaRa.Models;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Net.Sockets;

#pragma warning disable 1591
public sealed partial class CommunicatorViewModel2 : ObservableObject, INotifier
{
    int _SelectedIndex;

    [Savable]
    public int SelectedIndex
    {
        get { return _SelectedIndex; }
        // Execute runs even when Set returns false, so reassigning the same index still calls
        // Select.
        set { Set(nameof(SelectedIndex), ref _SelectedIndex, value); SelectionChangedCmd.Execute(null); }
    }

    RelayCommand _SelectionChangedCmd;
    public RelayCommand SelectionChangedCmd => _SelectionChangedCmd ?? (_SelectionChangedCmd = new RelayCommand(() => Communicator.Select(SelectedIndex)));

    public event EventHandler<NotifyEventArgs> Notify;

    SelectableCommunicator _Communicator;
    public SelectableCommunicator Communicator { get => _Communicator; private set => _Communicator = value; }

    public IReadOnlyList<ICommunicator> Communicators => Communicator.Communicators;

    public CommunicatorViewModel2(SelectableCommunicator communicator, ISettingsService settings, IDialogService dialog, IHelpService help)
    {
        Communicator = communicator;
        foreach (var item in Communicator.Communicators)
        {
            item.IsConnectedChanged += (sender, e) =>
            {
                if (!(sender is IEthernetCommunicator c))
                    return;

                // Continues only on a connect event, not a disconnect, and only while
                // TryConnectCount is negative.
                if (!e || c.TryConnectCount >= 0)
                    return;

                try
                {
                    var regex = new System.Text.RegularExpressions.Regex(@"([0-9]+)\.([0-9]+)\.([0-9]+)\.([0-9]{1,3}) *:? *([0-9]+)?");
                    var match = regex.Match(c.Name);
                    if (!match.Success)
                        return;
                    var ips = Dns.GetHostAddresses($"{match.Groups[1]}.{match.Groups[2]}.{match.Groups[3]}.{match.Groups[4]}");
                    if (ips.Length == 0)
                        return;
                    // Only an IPv4 address is pinged; if resolution returns only other address
                    // families, nothing happens.
                    var ip = ips.FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork);
                    if (ip == null)
                        return;
                    // The pings run without being awaited and their results are discarded.
                    // Exceptions raised inside this task are not caught by the surrounding try,
                    // which covers only parsing and resolution.
                    Task.Run(async () =>
                    {
                        using (var ping = new Ping())
                        {
                            await ping.SendPingAsync(ip);
                        }
                        using (var ping = new Ping())
                        {
                            await ping.SendPingAsync(ip);
                        }
                    });
                }
                catch (Exception ex)
                {
                    AddMessage(ex);
                }
            };
        }
    }
}
