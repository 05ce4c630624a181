// Stand-in for the Rayfin camera (an Android device): the v1 sync: service (STAT, LIST, SEND, RECV, QUIT) on the camera folder.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace RayfinCamera
{
    public class SyncService
    {
        private const int MaxChunk = 64 * 1024;

        private readonly AdbStream stream;

        private readonly CameraState state;

        public SyncService(AdbStream stream, CameraState state)
        {
            this.stream = stream;
            this.state = state;
        }

        public void Run()
        {
            while (true)
            {
                byte[] request = this.stream.ReadExact(8);
                int length = request == null ? -1 : BitConverter.ToInt32(request, 4);
                byte[] argument = length >= 0 && length <= 4096 ? this.stream.ReadExact(length) : null;
                if (argument == null)
                {
                    return;
                }

                string id = Encoding.ASCII.GetString(request, 0, 4);
                string path = Encoding.UTF8.GetString(argument);
                if (id == "STAT")
                {
                    this.stream.Write(this.Message("STAT", this.Stat(this.state.Map(path))));
                }
                else if (id == "LIST")
                {
                    this.List(this.state.Map(path));
                }
                else if (id == "SEND")
                {
                    // The mode after the last comma is dropped, so the file gets the platform's
                    // default permissions, whereas adbd applies the mode sent with SEND.
                    this.Push(path.Substring(0, Math.Max(0, path.LastIndexOf(','))));
                }
                else if (id == "RECV")
                {
                    this.Pull(this.state.Map(path));
                }
                else
                {
                    return;
                }
            }
        }

        private void List(string folder)
        {
            var reply = new MemoryStream();
            string[] entries = Directory.Exists(folder) ? Directory.GetFileSystemEntries(folder) : new string[0];
            foreach (string entry in entries.OrderBy(e => e, StringComparer.Ordinal))
            {
                byte[] name = Encoding.UTF8.GetBytes(Path.GetFileName(entry));
                reply.Write(this.Message("DENT", this.Stat(entry).Append((uint)name.Length).ToArray()));
                reply.Write(name);
            }

            reply.Write(this.Message("DONE", 0, 0, 0, 0));
            this.stream.Write(reply.ToArray());
        }

        private void Push(string path)
        {
            string file = this.state.Map(path);
            string error = null;
            FileStream output = null;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                output = new FileStream(file, FileMode.Create, FileAccess.Write);
            }
            catch (Exception e)
            {
                error = "couldn't create file: " + (Directory.Exists(file) ? "Is a directory" : e.Message.Replace(this.state.Root, string.Empty));
            }

            using (output)
            {
                byte[] header;
                while ((header = this.stream.ReadExact(8)) != null && Encoding.ASCII.GetString(header, 0, 4) == "DATA")
                {
                    output?.Write(this.stream.ReadExact(BitConverter.ToInt32(header, 4)));
                }

                output?.Dispose();
                if (header != null && error == null)
                {
                    File.SetLastWriteTimeUtc(file, DateTimeOffset.FromUnixTimeSeconds(BitConverter.ToUInt32(header, 4)).UtcDateTime);
                    this.stream.Write(this.Message("OKAY", 0));
                }
                else if (header != null)
                {
                    this.Fail(error);
                }
            }
        }

        private void Pull(string file)
        {
            if (!File.Exists(file))
            {
                this.Fail("No such file or directory");
                return;
            }

            using (var input = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                var buffer = new byte[8 + MaxChunk];
                int n;
                while ((n = input.Read(buffer, 8, MaxChunk)) > 0)
                {
                    this.Message("DATA", (uint)n).CopyTo(buffer, 0);
                    this.stream.Write(buffer[..(8 + n)]);
                }
            }

            this.stream.Write(this.Message("DONE", 0));
        }

        private void Fail(string message)
        {
            byte[] text = Encoding.UTF8.GetBytes(message);
            this.stream.Write(this.Message("FAIL", (uint)text.Length).Concat(text).ToArray());
        }

        private uint[] Stat(string path)
        {
            // In this stub the mode is fixed for each kind of entry and a folder's size is fixed
            // too, whereas adbd reports both from the entry's real file status.
            if (Directory.Exists(path))
            {
                return new uint[] { 0x41ed, 4096, (uint)new DateTimeOffset(Directory.GetLastWriteTimeUtc(path)).ToUnixTimeSeconds() };
            }

            if (File.Exists(path))
            {
                return new uint[] { 0x81a4, (uint)new FileInfo(path).Length, (uint)new DateTimeOffset(File.GetLastWriteTimeUtc(path)).ToUnixTimeSeconds() };
            }

            return new uint[] { 0, 0, 0 };
        }

        private byte[] Message(string id, params uint[] values)
        {
            return Encoding.ASCII.GetBytes(id).Concat(values.SelectMany(BitConverter.GetBytes)).ToArray();
        }
    }
}
