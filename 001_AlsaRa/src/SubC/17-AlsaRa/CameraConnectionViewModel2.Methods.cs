using System;
using System.Linq;
using SymeBex.Extras.Communicators;
using SymeBex.Models;

public sealed partial class CameraConnectionViewModel2
{
    private async void SearchForRayfin()
    {
        await UpdateComPortList();
    }

    private async void UpdateComPortList(CommunicatorAddress address)
    {
        await mCommunicator.ConnectAsync(address);
    }

    private void OnDataReceived(object? sender, string e)
    {
        LastMessage = DateTime.Now.TimeOfDay;

        if (sender is SoldeNiaObservableSerial serial && !RayfinComPorts.Any(p => p.Item1.Equals(serial.Address)))
        {
            RayfinComPorts.Add(new Tuple<SerialAddress, string>(serial.Address, e));
        }
    }
}
