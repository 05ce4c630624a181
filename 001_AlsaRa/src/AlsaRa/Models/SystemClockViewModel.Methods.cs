/*
 * Collects helpers for the system clock panel: the command text of a Rayfin clock mode, the local
 * address the camera can reach, dialog messages, the connected address, and a time zone list read
 * from a JSON file beside the program.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json;
using SymeBex.Enums;
using SymeBex.Models;

#pragma warning disable 1591
public sealed partial class SystemClockViewModel
{
    const string TimeZonesFile = "TimeZones.json";

    string GetRayfinString(Func<RayfinClockMode> mode)
    {
        return mode().ToCmd();
    }

    string GetLocalAddressToCamera()
    {
        if (communicator.Address is EthernetAddress camera)
        {
            // Connecting a UDP socket sends nothing; it only makes the system pick the local
            // interface routed to the camera, which LocalEndPoint then reports.
            using (var socket = new Socket(camera.Address.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.Connect(camera.Address, camera.Port);
                return ((IPEndPoint)socket.LocalEndPoint).Address.ToString();
            }
        }

        // Without an Ethernet camera this falls back to the host's first IPv4 address, else
        // loopback.
        return Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString() ?? IPAddress.Loopback.ToString();
    }

    void AddMessage(string message)
    {
        dialogService?.Show(message, "System Clock");
    }

    object GetConnectedAddress()
    {
        return communicator.IsConnected ? communicator.Address : null;
    }

    void updateFromTimeZonesJson()
    {
        var path = Path.Combine(AppContext.BaseDirectory, TimeZonesFile);
        // A missing file leaves TimeZones untouched; otherwise the list is replaced wholesale.
        if (!File.Exists(path))
            return;

        TimeZones.Clear();
        foreach (var timeZone in JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)))
            TimeZones.Add(timeZone.Key, timeZone.Value);
    }
}
