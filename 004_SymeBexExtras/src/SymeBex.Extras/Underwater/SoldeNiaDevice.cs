/*
 * Resolves named device commands from a settings library into ordered lists of command text and
 * wait time in milliseconds, and caches each result by name. A lookup reads the command entry,
 * then takes a per-device alternative tagged with the device name, a comma-separated sequence, or
 * a single cmd, in that order. Sequence entries are either literal commands marked "(command)" or
 * names resolved recursively through the same lookup. Changing the device name empties the cache,
 * because the chosen alternatives depend on it. Subclasses supply only temperature parsing for
 * their device's replies.
 */
using SymeBex.Messaging.Events;
using SymeBex.Messaging.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SymeBex.Extras.Underwater
{
    public abstract class SoldeNiaDevice : ISoldeNiaDevice, INotifier
    {
        private string deviceName;
        private ISettingsService settings;
        /// <summary>
        /// Maps each command name to its resolved steps; the stored lists are never changed, and
        /// arguments are applied to copies.
        /// </summary>
        private Dictionary<string, IList<Tuple<string, int>>> commandDictionary = new Dictionary<string, IList<Tuple<string, int>>>();


        public abstract bool ConvertTemperature(string input, out decimal temperature);

        public event EventHandler<NotifyEventArgs> Notify;

        public SoldeNiaDevice(ISettingsService settings, string deviceName)
        {
            this.settings = settings;
            this.deviceName = deviceName;
        }

        public string DeviceName
        {
            get
            {
                return deviceName;
            }
            set
            {
                // Cached entries were resolved against the old name's alternatives, so they must
                // be dropped.
                commandDictionary.Clear();
                deviceName = value;
            }
        }

        /// <summary>
        /// Strips "(command)" markers and splits on ':'. Example: "reset:500" gives ("reset", 500);
        /// "reset:abc" or "a:b:c" gives the first part with the default wait.
        /// </summary>
        private IList<Tuple<string, int>> ParseAction(string action, int defaultWaitTime)
        {
            var parts = action.Replace("(command)", "").Split(':');
            if (parts.Length < 1)
            {
                return new Tuple<string, int>[] { new Tuple<string, int>("Improper embedded command usage: command:waitTime", 0) };
            }

            if (parts.Length == 2)
            {
                if (SymeBex.Helpers.Numbers.IsInt(parts[1]))
                {
                    int time = Convert.ToInt32(parts[1]);
                    return new Tuple<string, int>[] { new Tuple<string, int>(parts[0], time) };
                }
            }
            // treat as a straight up command
            return new Tuple<string, int>[] { new Tuple<string, int>(parts[0], defaultWaitTime) };
        }

        private bool IsMyAlternative(string alternatives, int defaultWaitTime, out IList<Tuple<string, int>> myAlternative)
        {
            return IsMyAlternative(alternatives.Split(','), defaultWaitTime, out myAlternative);
        }

        /// <summary>
        /// Picks the first comma-separated entry containing "[deviceName]". Example: device CamB
        /// with "[CamA]zoom:200,[CamB]focus" yields "focus" with the default wait; no tagged entry
        /// returns false and null.
        /// </summary>
        private bool IsMyAlternative(string[] alternatives, int defaultWaitTime, out IList<Tuple<string, int>> myAlternative)
        {
            myAlternative = null;

            Console.WriteLine(deviceName);
            // Find which alternative device we're using
            string altCmd = alternatives.FirstOrDefault(c => c.Contains($"[{deviceName}]"));

            if (altCmd != null)
            {
                altCmd = altCmd.Replace($"[{deviceName}]", "");
                myAlternative = ParseAction(altCmd, defaultWaitTime);
                return true;
            }

            return false;
        }

        private IList<Tuple<string, int>> ParseSequence(string sequence, int defaultWaitTime)
        {
            return ParseSequence(sequence.Split(','), defaultWaitTime);
        }

        /// <summary>
        /// Entries without "(command)" are treated as command names and resolved and cached through
        /// RetrieveCommand; marked entries are parsed as literal text.
        /// </summary>
        private IList<Tuple<string, int>> ParseSequence(string[] sequence, int defaultWaitTime)
        {
            List<Tuple<string, int>> parsed = new List<Tuple<string, int>>();

            foreach (string cmd in sequence)
            {
                if (!cmd.Contains("(command)"))
                {
                    parsed.AddRange(RetrieveCommand(cmd));
                }
                else
                {
                    parsed.AddRange(ParseAction(cmd, defaultWaitTime));
                }
            }

            return parsed;
        }

        /// <summary>
        /// A cache hit returns the stored steps. A miss resolves and caches them, then calls itself
        /// again so arguments are applied on the hit path. Only the first step gets the arguments
        /// appended, with no separator: cached [("move",100),("stop",50)] with args " 10" returns
        /// [("move 10",100),("stop",50)].
        /// </summary>
        public IEnumerable<Tuple<string, int>> RetrieveCommand(string commandName, string args = "")
        {
            if (commandDictionary.ContainsKey(commandName))
            {
                var command = commandDictionary[commandName];

                if (args != "")
                {
                    command = new Tuple<string, int>[] { new Tuple<string, int>(command[0].Item1 + args, command[0].Item2) }.Concat(command.Skip(1)).ToList();
                }

                return command;
            }

            // The per-command wait falls back to the library's DefaultWait entry.
            XInfo cmd = settings.Load(commandName, true);

            int defaultWaitTime = settings.Load<int>("DefaultWait", true);

            // A "wait" attribute overrides the default only when it is an integer; other text
            // leaves DefaultWait in force.
            if (cmd.Attributes.Keys.Contains("wait"))
            {
                if (SymeBex.Helpers.Numbers.IsInt(cmd.Attributes["wait"]))
                {
                    defaultWaitTime = Convert.ToInt32(cmd.Attributes["wait"]);
                }
            }

            IList<Tuple<string, int>> myAlternative = null;

            // Check if there are any alternatives for us...
            if (cmd.Attributes.ContainsKey("altCmd"))
            {
                // A matching alternative wins over seq and cmd; an entry with no tag for this
                // device falls through to them.
                if (IsMyAlternative(cmd.Attributes["altCmd"], defaultWaitTime, out myAlternative))
                {
                    // if my alternative isn't null we know we've succeeded
                    commandDictionary.Add(commandName, myAlternative.ToList());
                    return RetrieveCommand(commandName, args);
                }
            }

            if (cmd.Attributes.ContainsKey("seq"))
            {
                var sequence = ParseSequence(cmd.Attributes["seq"], defaultWaitTime);
                commandDictionary.Add(commandName, sequence.ToList());
                return RetrieveCommand(commandName, args);
            }
            else if (cmd.Attributes.ContainsKey("cmd"))
            {
                // The unmodified command is cached, and the args version is built as a separate
                // array for this call only.
                var command = new Tuple<string, int>[] { new Tuple<string, int>(cmd.Attributes["cmd"], defaultWaitTime) };
                commandDictionary.Add(commandName, command);
                if (args != "")
                {
                    command = new Tuple<string, int>[] { new Tuple<string, int>(command[0].Item1 + args, command[0].Item2) };
                }
                return command;
            }

            // Unknown commands are cached as a placeholder step, so later calls return it without
            // reading settings again, and arguments are not appended.
            var cmdNotImplemented = new Tuple<string, int>[] { new Tuple<string, int>($"{commandName} not implemented.", defaultWaitTime) };
            commandDictionary.Add(commandName, cmdNotImplemented);
            return cmdNotImplemented;
        }

        private void OnNotify(object n)
        {
            Notify?.Invoke(this, new NotifyEventArgs(n, MessageTypes.Device));
        }
    }
}
