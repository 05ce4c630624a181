/*
 * Kinds of message that MessageIOC matches registrations against when delivering.
 */
namespace SymeBex.Messaging.Models
{
    public enum MessageTypes
    {
        Information,
        Verbose,
        Alert,
        Dialog,
        Device,
        Data
    }
}
