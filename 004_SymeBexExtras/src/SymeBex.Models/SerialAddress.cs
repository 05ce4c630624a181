/*
 * Serial port address keyed by port name and baud rate. The name is stored under both ComPort and
 * PortDescription, so equality and ToString see it twice.
 */
namespace SymeBex.Models
{
    public class SerialAddress : CommunicatorAddress
    {
        /// <param name="portDescription">The port's name, as the system gives it (COM3, /dev/ttyUSB0).</param>
        public SerialAddress(string portDescription, int baudRate)
        {
            PortDescription = portDescription;
            BaudRate = baudRate;
            Values["ComPort"] = portDescription;
            Values["PortDescription"] = portDescription;
            Values["BaudRate"] = baudRate.ToString();
        }

        public string PortDescription { get; }

        public int BaudRate { get; }
    }
}
