using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Threading;

namespace SymeBex.Extras.Interfaces
{
    public interface ISecondCounter
    {

        double Seconds { get;  }

        event EventHandler <double> SecondsChanged;


    }
}
