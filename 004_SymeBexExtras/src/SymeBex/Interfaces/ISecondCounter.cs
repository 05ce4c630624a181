/*
 * A read-only seconds value with an event that carries the new value when it changes.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace SymeBex.Extras.Interfaces
{
    public interface ISecondCounter
    {

        double Seconds { get;  }

        event EventHandler <double> SecondsChanged;


    }
}
