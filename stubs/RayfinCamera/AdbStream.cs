// Stand-in for the Rayfin camera (an Android device): one open adb stream, its incoming data and the host's acknowledgements.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace RayfinCamera
{
    public class AdbStream
    {
        private readonly AdbConnection connection;

        private readonly object gate = new object();

        private readonly Queue<byte[]> input = new Queue<byte[]>();

        private int acknowledgements;

        private bool remoteClosed;

        private byte[] leftover;

        private int leftoverOffset;

        public AdbStream(AdbConnection connection, uint localId, uint remoteId)
        {
            this.connection = connection;
            this.LocalId = localId;
            this.RemoteId = remoteId;
        }

        public uint LocalId { get; }

        public uint RemoteId { get; }

        public void Received(byte[] data)
        {
            lock (this.gate)
            {
                this.input.Enqueue(data);
                Monitor.PulseAll(this.gate);
            }
        }

        public void Acknowledged()
        {
            lock (this.gate)
            {
                this.acknowledgements++;
                Monitor.PulseAll(this.gate);
            }
        }

        public void RemoteClose()
        {
            lock (this.gate)
            {
                this.remoteClosed = true;
                Monitor.PulseAll(this.gate);
            }
        }

        public byte[] Read()
        {
            lock (this.gate)
            {
                while (this.input.Count == 0 && !this.remoteClosed)
                {
                    Monitor.Wait(this.gate);
                }

                return this.input.Count > 0 ? this.input.Dequeue() : null;
            }
        }

        public byte[] ReadExact(int count)
        {
            var result = new byte[count];
            int filled = 0;
            while (filled < count)
            {
                if (this.leftover == null || this.leftoverOffset == this.leftover.Length)
                {
                    this.leftover = this.Read();
                    this.leftoverOffset = 0;
                    if (this.leftover == null)
                    {
                        return null;
                    }
                }

                int n = Math.Min(count - filled, this.leftover.Length - this.leftoverOffset);
                Buffer.BlockCopy(this.leftover, this.leftoverOffset, result, filled, n);
                this.leftoverOffset += n;
                filled += n;
            }

            return result;
        }

        public void Write(byte[] data)
        {
            for (int offset = 0, n; offset < data.Length; offset += n)
            {
                n = Math.Min(data.Length - offset, this.connection.MaxData);
                this.connection.Send(AdbConnection.WRTE, this.LocalId, this.RemoteId, data[offset..(offset + n)]);
                lock (this.gate)
                {
                    while (this.acknowledgements == 0 && !this.remoteClosed)
                    {
                        Monitor.Wait(this.gate);
                    }

                    if (this.acknowledgements-- == 0)
                    {
                        throw new IOException("stream closed by the host");
                    }
                }
            }
        }

        public void Close()
        {
            this.connection.Forget(this);
            if (!this.remoteClosed)
            {
                this.connection.Send(AdbConnection.CLSE, this.LocalId, this.RemoteId, new byte[0]);
            }
        }
    }
}
