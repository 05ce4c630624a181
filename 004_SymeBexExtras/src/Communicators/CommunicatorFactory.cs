/*
 * Keeps one shared registry of communicators, each mapped to a count of successful Connect calls,
 * and hands them out by address. A lookup returns an existing communicator whose address parts all
 * appear in the requested address. When none matches and a type is given, one is created through
 * its parameterless constructor and registered with count 0. Serial communicators from
 * SerialLibrary are mirrored into the registry at construction and on each change to its
 * AvailableSerial collection. Connect and Disconnect adjust the count, and the link is closed only
 * when the count falls to zero.
 */
using SymeBex.Communicators.Interfaces;
using SymeBex.Communicators.Serial;
using SymeBex.Models;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;

namespace SymeBex.Extras.Communicators
{
    public class CommunicatorFactory : ObservableObject
    {
        #region Singleton Initialization

        /// <summary>
        /// Created on first access to Instance; Lazy's default mode makes that creation
        /// thread-safe.
        /// </summary>
        static readonly Lazy<CommunicatorFactory> instance = new Lazy<CommunicatorFactory>(()=> new CommunicatorFactory());

        public static CommunicatorFactory Instance => instance.Value;

        private CommunicatorFactory()
        {
            SerialLibrary.Instance.AvailableSerial.CollectionChanged += AvailableSerial_CollectionChanged;
            RefreshSerial();
        }

        #endregion

        #region Fields

        /// <summary>
        /// Maps each communicator to its successful Connect calls not yet matched by Disconnect; an
        /// entry at 0 is known but not connected.
        /// </summary>
        Dictionary<ICommunicator, int> communicatorConnections = new Dictionary<ICommunicator, int>();

        #endregion

        #region Methods

        public ICommunicator GetCommunicator(CommunicatorAddress address)
            => GetCommunicator(address, null);

        public T GetCommunicator<T>(CommunicatorAddress address)
            where T : ICommunicator
            => (T)GetCommunicator(address, typeof(T));

        /// <summary>
        /// Matches when c.Address has no element missing from address. The lookup ignores type, so
        /// a communicator of another type at that address is returned, and the generic overload's
        /// cast then throws InvalidCastException.
        /// </summary>
        public ICommunicator GetCommunicator(CommunicatorAddress address, Type t)
            => communicatorConnections.Keys.FirstOrDefault(c => !c.Address.Except(address).Any()) ?? (t == null ? null : Create(address, t));

        public IEnumerable<ICommunicator> GetCommunicators()
            => GetCommunicators((Type)null);

        public IEnumerable<T> GetCommunicators<T>()
            where T : ICommunicator
            => GetCommunicators(typeof(T)).Select(o => (T)o);

        public IEnumerable<ICommunicator> GetCommunicators(Type t)
        {
            if (t == null) return communicatorConnections.Keys;
            var result = communicatorConnections.Keys.Where(c => c.GetType() == t);
            return result;
        }

        ICommunicator Create<T>() where T : ICommunicator => Create(null, typeof(T));
        /// <summary>
        /// Any failure to construct, such as a type without a parameterless constructor, returns
        /// null and registers nothing.
        /// </summary>
        ICommunicator Create(CommunicatorAddress address, Type t)
        {
            try
            {
                ICommunicator communicator = (ICommunicator)Activator.CreateInstance(t);
                communicator.Address = address;
                communicatorConnections.Add(communicator, 0);
                return communicator;
            }
            catch { return null; }
        }

        ICommunicator Create<T>(CommunicatorAddress address) where T : ICommunicator => Create(address, typeof(T));

        private void RefreshSerial()
        {
            foreach (var s in SerialLibrary.Instance.AvailableSerial)
            {
                if (!communicatorConnections.ContainsKey(s))
                {
                    communicatorConnections.Add(s, 0);
                }
            }

            // Iterates over a copy of the keys so entries can be removed. Only the observable
            // serial type is pruned, so communicators of other types stay.
            foreach (var c in communicatorConnections.Keys.ToArray())
            {
                if (c is SoldeNiaObservableSerial && !SerialLibrary.Instance.AvailableSerial.Contains(c))
                {
                    communicatorConnections.Remove(c);
                }
            }
        }

        #endregion

        #region Factory Methods

        public async Task<bool> Connect(CommunicatorAddress address, Type t)
        {
            var comms = GetCommunicator(address, t);
            if (comms == null)
                return false;

            // On failure the communicator is disconnected and its count is left unchanged.
            if (await comms.ConnectAsync())
            {
                // The entry can be missing if a serial refresh removed it; it is then re-added
                // with count 1.
                if (!communicatorConnections.ContainsKey(comms))
                    communicatorConnections.Add(comms, 1);
                else
                    communicatorConnections[comms]++;

                return true;
            }

            await comms.DisconnectAsync();
            return false;
        }

        public async Task<bool> Connect<T>(CommunicatorAddress address) where T : class
        {
            return await Connect(address, typeof(T));
        }

        public async Task Disconnect(CommunicatorAddress address)
        {
            var comms = GetCommunicator(address);
            if (comms != null && communicatorConnections.ContainsKey(comms))
            {
                // Two Connect calls give a count of 2. The first Disconnect leaves 1 and keeps the
                // link open, and the second reaches 0 and closes it. The entry stays registered
                // either way.
                communicatorConnections[comms]--;
                if (communicatorConnections[comms] <= 0)
                {
                    await comms.DisconnectAsync();
                }
            }
        }

        #endregion

        #region Events

        void AvailableSerial_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshSerial();
        }

        #endregion
    }
}
