/*
 * Gives each communicator one reply manager, created on first use and held weakly, so it lives
 * only as long as its communicator.
 */
using System.Runtime.CompilerServices;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;

namespace SoldeNia.Standard.Extensions
{
    public static class CommunicatorExtensions
    {
        /// <summary>
        /// Keyed by reference. Creating a manager subscribes it to the communicator's DataReceived.
        /// </summary>
        private static readonly ConditionalWeakTable<ICommunicator, StringResponseManager> responseManagers = new ConditionalWeakTable<ICommunicator, StringResponseManager>();

        extension(ICommunicator communicator)
        {
            /// <summary>
            /// The replies the communicator receives, one manager for each communicator.
            /// </summary>
            public StringResponseManager ResponseManager => responseManagers.GetValue(communicator, c => new StringResponseManager(c));
        }
    }
}
