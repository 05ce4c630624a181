/*
 * Holds up to Maximum communicators and forwards only their Data notifications to the relay
 * service; other message types are dropped.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using SymeBex.Communicators.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Services;

namespace SymeBex.ViewModels
{
    /// <summary>
    /// The communicators that sensor data comes in on: each one's Data notifications go to the relay.
    /// </summary>
    public class DataIOCollectionVM : ObservableObject
    {
        private readonly DataRelayService relay;

        public DataIOCollectionVM(DataRelayService relay, int maximum)
        {
            this.relay = relay;
            Maximum = maximum;
        }

        public ObservableCollection<ICommunicator> Inputs { get; } = new ObservableCollection<ICommunicator>();

        public int Maximum { get; }

        public bool Add(ICommunicator input)
        {
            // At the limit the add returns false and the communicator is neither subscribed nor
            // listed; a Maximum of zero or less rejects every add.
            if (Inputs.Count >= Maximum)
                return false;

            input.Notify += (s, e) =>
            {
                if (e.MessageType == MessageTypes.Data)
                    relay.Receive(s, e);
            };
            Inputs.Add(input);
            return true;
        }
    }
}
