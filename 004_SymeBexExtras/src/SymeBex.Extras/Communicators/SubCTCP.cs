/*
 * Opens a TCP listener and reports its connection state as an observable, notifying object. The
 * constructor registers the instance with MessageRouter, binds an IPv4 socket on every local
 * interface at the given port with a backlog of 1, and starts one asynchronous accept. When a peer
 * connects, AcceptConnection keeps its socket, raises Notify and sets IsConnected. If setup throws
 * a SocketException, the error is written to the console and raised as an Alert notification.
 */
using System;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.IO.Ports;
using System.IO;
using SymeBex.Messaging.Models;
using SymeBex.Messaging.Interfaces;
using System.Linq;
using System.Collections.Concurrent;
using GalaSoft.MvvmLight;

namespace SymeBex.Extras.Communicators
{
    public class SubCTCP : ObservableObject, INotifier
    {
        private Socket tcpServer;

        private Socket tcpClient;

        private bool isConnected = false;

        /// <summary>
        /// The property name as a constant, for code that matches PropertyChanged names without
        /// using nameof.
        /// </summary>
        public const string IsConnectedPropertyName = nameof(IsConnected);

        public event EventHandler<NotifyEventArgs> Notify;

        public bool IsConnected
        {
            get
            {
                return this.isConnected;
            }

            // The setter is public, and Set raises PropertyChanged only when the value changes.
            set
            {
                Set<bool>(nameof(IsConnected), ref this.isConnected, value);
            }
        }

        public SubCTCP(int port)
        {
            try
            {
                MessageRouter.Instance.Add(this);

                this.tcpServer = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, port);

                this.tcpServer.Bind(localEndPoint);
                this.tcpServer.Listen(1);

                // BeginAccept is issued only here, and AcceptConnection does not issue another
                // one.
                this.tcpServer.BeginAccept(new AsyncCallback(AcceptConnection), this.tcpServer);
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                Console.WriteLine($"{"-----------------------------------------------------------------------------"}{ex}");
                OnNotify($"Could not listen on port {port}: {ex.Message}", MessageTypes.Alert);
            }
        }

        /// <summary>
        /// Notifications default to the Information type. A Notify with no subscribers is simply
        /// dropped.
        /// </summary>
        private void OnNotify(string message, MessageTypes messageType = MessageTypes.Information)
        {
            this.Notify?.Invoke(this, new NotifyEventArgs(message, messageType));

        }

        private void AcceptConnection(IAsyncResult ar)
        {

            Console.WriteLine("-------------- TCP Connection accepted");
            // The listening socket arrives as the async state passed to BeginAccept.
            Socket listener = (Socket)ar.AsyncState;
            this.tcpClient = listener.EndAccept(ar);

            OnNotify("TCP Connected to " + this.tcpClient.RemoteEndPoint.ToString());

            // IsConnected is set only after the client socket is stored and the connection notice
            // is raised.
            IsConnected = true;

        }

        private void SendData(IAsyncResult iar)
        {
        }

        private void ReceiveData(IAsyncResult iar)
        {

        }
    }

}
