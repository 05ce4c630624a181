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
    /// <summary>
    /// The time zones offered, by name, each with the camera's name for it.
    /// </summary>
    const string TimeZonesFile = "TimeZones.json";

    string GetRayfinString(Func<RayfinClockMode> mode)
    {
        return mode().ToCmd();
    }

    /// <summary>
    /// The address of this computer that the camera reaches it at, for the camera to take the time from it.
    /// </summary>
    string geiNtpIp()
    {
        if (communicator.Address is EthernetAddress camera)
        {
            using (var socket = new Socket(camera.Address.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.Connect(camera.Address, camera.Port);
                return ((IPEndPoint)socket.LocalEndPoint).Address.ToString();
            }
        }

        return Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString() ?? IPAddress.Loopback.ToString();
    }

    void AddMessage(string message)
    {
        dialogService?.Show(message, "System Clock");
    }

    /// <summary>
    /// The camera the clock is kept with, or null when none is connected.
    /// </summary>
    object geiContent()
    {
        return communicator.IsConnected ? communicator.Address : null;
    }

    void updateFromTimeZonesJson()
    {
        var path = Path.Combine(AppContext.BaseDirectory, TimeZonesFile);
        if (!File.Exists(path))
            return;

        TimeZones.Clear();
        foreach (var timeZone in JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)))
            TimeZones.Add(timeZone.Key, timeZone.Value);
    }
}
