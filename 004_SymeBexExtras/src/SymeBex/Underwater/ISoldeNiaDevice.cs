/*
 * A device contract returning string and integer pairs for a named command, with optional
 * arguments.
 */
using System;
using System.Collections.Generic;

namespace SymeBex.Extras.Underwater
{
    public interface ISoldeNiaDevice
    {
        IEnumerable<Tuple<string, int>> RetrieveCommand(string commandName, string args = "");

    }
}
