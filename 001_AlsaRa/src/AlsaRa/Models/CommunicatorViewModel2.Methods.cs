/*
 * Turns an exception into an alert: its message goes out through the Notify event.
 */
using System;
using SymeBex.Messaging.Models;

#pragma warning disable 1591
public sealed partial class CommunicatorViewModel2
{
    void AddMessage(Exception ex)
    {
        Notify?.Invoke(this, new NotifyEventArgs(ex.Message, MessageTypes.Alert));
    }
}
