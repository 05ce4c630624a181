using System;
using System.Text.RegularExpressions;
using SymeBex.Communicators.Interfaces;

namespace SymeBex.Communicators.DataTypes
{
    /// <summary>
    /// Keeps the text of the last reply a communicator received, and tells when a reply arrives and when a script has finished.
    /// </summary>
    public class StringResponseManager
    {
        private static readonly Regex scriptFinished = new Regex(@"^(Stopped script|Script execution finished|Script execution was interrupted|Executed |Script .+ is not running\.)", RegexOptions.Multiline);

        public StringResponseManager(ISenderReceiver<CommunicationData> communicator)
        {
            communicator.DataReceived += OnDataReceived;
        }

        public event EventHandler ResponseReceived;

        public event EventHandler ScriptFinished;

        /// <summary>
        /// The text of the last reply.
        /// </summary>
        public string ResponseLines { get; set; } = string.Empty;

        private void OnDataReceived(object sender, string e)
        {
            ResponseLines = e;
            ResponseReceived?.Invoke(this, EventArgs.Empty);
            if (scriptFinished.IsMatch(e))
                ScriptFinished?.Invoke(this, EventArgs.Empty);
        }
    }
}
