// Stand-in for the Rayfin camera (an Android device): one adb transport connection (CNXN, OPEN, OKAY, WRTE, CLSE) and its services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RayfinCamera
{
    public class AdbConnection
    {
        public const uint CNXN = 0x4e584e43, OPEN = 0x4e45504f, OKAY = 0x59414b4f, CLSE = 0x45534c43, WRTE = 0x45545257;

        private const int MaxPayload = 256 * 1024;

        private const string Banner = "device::ro.product.name=rayfin;ro.product.model=Rayfin;ro.product.device=rayfin;features=";

        private readonly TcpClient client;

        private readonly NetworkStream network;

        private readonly CameraState state;

        private readonly Dictionary<uint, AdbStream> streams = new Dictionary<uint, AdbStream>();

        private uint nextId = 1;

        public AdbConnection(TcpClient client, CameraState state)
        {
            this.client = client;
            this.network = client.GetStream();
            this.state = state;
        }

        public int MaxData { get; private set; } = MaxPayload;

        public void Run()
        {
            try
            {
                byte[] header;
                while ((header = this.ReadExact(24)) != null)
                {
                    uint command = BitConverter.ToUInt32(header, 0);
                    int length = BitConverter.ToInt32(header, 12);
                    byte[] data = length >= 0 && length <= 16 * 1024 * 1024 ? this.ReadExact(length) : null;
                    if (data == null || BitConverter.ToUInt32(header, 20) != (command ^ 0xffffffff))
                    {
                        break;
                    }

                    this.Dispatch(command, BitConverter.ToUInt32(header, 4), BitConverter.ToUInt32(header, 8), data);
                }
            }
            catch (Exception)
            {
            }

            lock (this.streams)
            {
                this.streams.Values.ToList().ForEach(s => s.RemoteClose());
            }

            this.client.Close();
        }

        public void Send(uint command, uint arg0, uint arg1, byte[] data)
        {
            uint sum = (uint)data.Sum(b => (long)b);
            var packet = new byte[24 + data.Length];
            new[] { command, arg0, arg1, (uint)data.Length, sum, command ^ 0xffffffff }.SelectMany(BitConverter.GetBytes).ToArray().CopyTo(packet, 0);
            data.CopyTo(packet, 24);
            try
            {
                lock (this.network)
                {
                    this.network.Write(packet, 0, packet.Length);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                this.client.Close();
            }
        }

        public void Forget(AdbStream stream)
        {
            lock (this.streams)
            {
                this.streams.Remove(stream.LocalId);
            }
        }

        private void Dispatch(uint command, uint arg0, uint arg1, byte[] data)
        {
            AdbStream stream;
            lock (this.streams)
            {
                this.streams.TryGetValue(arg1, out stream);
            }

            if (command == CNXN)
            {
                this.MaxData = arg1 > 0 && arg1 < MaxPayload ? (int)arg1 : MaxPayload;
                this.Send(CNXN, 0x01000000, MaxPayload, Encoding.ASCII.GetBytes(Banner));
            }
            else if (command == OPEN)
            {
                this.Open(arg0, Encoding.UTF8.GetString(data).TrimEnd('\0'));
            }
            else if (command == OKAY)
            {
                stream?.Acknowledged();
            }
            else if (command == WRTE && stream != null)
            {
                stream.Received(data);
                this.Send(OKAY, arg1, arg0, new byte[0]);
            }
            else if (command == CLSE && stream != null)
            {
                stream.RemoteClose();
                this.Forget(stream);
            }
        }

        private void Open(uint remoteId, string service)
        {
            // Only sync:, root:, shell:, exec: and reboot: are opened; any other service, such as
            // tcpip: or remount:, is refused with CLSE, whereas adbd on a device serves them.
            if (!(service is "sync:" or "root:") && !new[] { "shell:", "exec:", "reboot:" }.Any(service.StartsWith))
            {
                this.Send(CLSE, 0, remoteId, new byte[0]);
                return;
            }

            AdbStream stream;
            lock (this.streams)
            {
                stream = new AdbStream(this, this.nextId++, remoteId);
                this.streams[stream.LocalId] = stream;
            }

            this.Send(OKAY, stream.LocalId, remoteId, new byte[0]);
            new Thread(() => this.Serve(stream, service)) { IsBackground = true }.Start();
        }

        private void Serve(AdbStream stream, string service)
        {
            try
            {
                string argument = service.Substring(service.IndexOf(':') + 1);
                if (service == "sync:")
                {
                    new SyncService(stream, this.state).Run();
                }
                else if (service.StartsWith("reboot:"))
                {
                    // reboot: only appends a line to the reboot record; unlike on a device,
                    // nothing restarts and the connection stays open.
                    this.state.RecordReboot(argument);
                }
                else if (service == "root:")
                {
                    // root: always gives this reply and restarts nothing, while adbd on a device
                    // may restart as root or refuse on a production build.
                    stream.Write(Encoding.ASCII.GetBytes("adbd is already running as root\n"));
                }
                else
                {
                    this.Shell(stream, argument, service.StartsWith("exec:"));
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                stream.Close();
            }
        }

        private void Shell(AdbStream stream, string command, bool raw)
        {
            var shell = new CameraShell(this.state);
            if (command.Length > 0)
            {
                stream.Write(Terminal(shell.Run(command), raw));
                return;
            }

            string pending = string.Empty;
            byte[] data;
            // With no command, lines are run one by one as they arrive, with no prompt or echo,
            // where a device's shell: would open a terminal session.
            while ((data = stream.Read()) != null)
            {
                pending += Encoding.UTF8.GetString(data);
                for (int end; (end = pending.IndexOf('\n')) >= 0; pending = pending.Substring(end + 1))
                {
                    string line = pending.Substring(0, end).Trim();
                    if (line == "exit")
                    {
                        return;
                    }

                    stream.Write(Terminal(shell.Run(line), raw));
                }
            }
        }

        private static byte[] Terminal(byte[] output, bool raw)
        {
            return raw ? output : Encoding.Latin1.GetBytes(Encoding.Latin1.GetString(output).Replace("\n", "\r\n"));
        }

        private byte[] ReadExact(int count)
        {
            var buffer = new byte[count];
            for (int filled = 0, n; filled < count; filled += n)
            {
                if ((n = this.network.Read(buffer, filled, count - filled)) == 0)
                {
                    return null;
                }
            }

            return buffer;
        }
    }
}
