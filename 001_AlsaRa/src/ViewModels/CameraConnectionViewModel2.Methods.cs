/*
 * Serial discovery for Rayfin: searching refreshes the COM port list and connecting hands an
 * address to the communicator. Each received line stamps LastMessage and records the serial port
 * it came from.
 */
using System;
using System.Linq;
using SymeBex.Communicators;
using SymeBex.Extras.Helpers;
using SymeBex.Models;

public sealed partial class CameraConnectionViewModel2
{
    private async void SearchForRayfin()
    {
        await UpdateComPortList();
    }

    private async void ConnectToComm(CommunicatorAddress address)
    {
        await mCommunicator.ConnectAsync(address);
    }

    private void OnDataReceived(object? sender, string e)
    {
        LastMessage = DateTime.Now.TimeOfDay;

        if (sender is SoldeNiaSerial serial && serial.Address is SerialAddress address)
        {
            // The list is changed through AppDispatcher. A port already listed keeps the first
            // message seen on it.
            AppDispatcher.Instance.Invoke(() =>
            {
                if (!RayfinComPorts.Any(p => p.Item1.Equals(address)))
                    RayfinComPorts.Add(new Tuple<SerialAddress, string>(address, e));
            });
        }
    }
}
