// Stand-in for the Rayfin camera (an Android device): its control port, TCP 8888, open so that a subnet scan finds the camera.
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace RayfinCamera
{
    public static class ControlPort
    {
        public const int Port = 8888;

        public static void Start(IPAddress address)
        {
            var listener = new TcpListener(address, Port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    listener.AcceptTcpClient().Dispose();
                }
            }) { IsBackground = true }.Start();
        }
    }
}
