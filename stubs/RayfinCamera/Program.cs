// Stand-in for the Rayfin camera (an Android device): starts the adb device listener for a folder, and on a network address its discovery answers.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace RayfinCamera
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: RayfinCamera ROOT [ADDRESS] [PORT]");
                return 1;
            }

            string root = Path.GetFullPath(args[0]);
            IPAddress address = IPAddress.Parse(args.Length > 1 ? args[1] : "127.0.0.2");
            int port = args.Length > 2 ? int.Parse(args[2]) : 5555;
            Directory.CreateDirectory(root);

            var listener = new TcpListener(address, port);
            listener.Start();
            // On a network address the camera also answers discovery; on loopback nothing could find it
            if (!IPAddress.IsLoopback(address))
            {
                var state = new CameraState(root);
                ControlPort.Start(address);
                WsDiscoveryResponder.Start(state, address);
                MdnsAnnouncer.Start(state, address);
            }

            Console.WriteLine("listening on " + address + ":" + port);

            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                var connection = new AdbConnection(client, new CameraState(root));
                new Thread(connection.Run) { IsBackground = true }.Start();
            }
        }
    }
}
