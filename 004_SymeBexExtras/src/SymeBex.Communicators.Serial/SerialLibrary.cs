using SymeBex.Communicators.Interfaces;
using SymeBex.Extras.Communicators;
using SymeBex.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;

namespace SymeBex.Communicators.Serial
{
    /// <summary>
    /// The serial ports of this machine, each as a communicator.
    /// </summary>
    public class SerialLibrary
    {
        static readonly Lazy<SerialLibrary> instance = new Lazy<SerialLibrary>(() => new SerialLibrary());

        public static SerialLibrary Instance => instance.Value;

        /// <summary>
        /// The baud rates a port is tried at, lowest first.
        /// </summary>
        public static IEnumerable<int> BaudRates { get; } = new[] { 9600, 19200, 38400, 57600, 115200 };

        private SerialLibrary()
        {
            AvailableSerial = new ObservableCollection<ICommunicator>(SerialPort.GetPortNames()
                .Select(name => new SoldeNiaObservableSerial { Address = new SerialAddress(name, 9600) }));
        }

        public ObservableCollection<ICommunicator> AvailableSerial { get; }
    }
}
