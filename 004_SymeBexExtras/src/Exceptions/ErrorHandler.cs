/*
 * Reports an error to the user and records it in a CSV-style log. The constructor fixes the
 * reporting class name and the log path once, so each handler is tied to one source object.
 * ThrowError writes the log line first and then blocks on the dialog; it shows the error to the
 * user rather than raising an exception.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using SymeBex.Extras.Messaging.Interfaces;

namespace SymeBex.Extras.Exceptions
{
    public class ErrorHandler
    {
        private readonly IDialogService dialog;
        private readonly string className;
        private readonly string logFile;

        public ErrorHandler(object source, IDialogService Dialog)
        {
            dialog = Dialog;

            var type = source.GetType();
            className = type.FullName;
            // The path is taken from the working directory at construction, so later changes to
            // the current directory don't move the log.
            logFile = Path.Combine(Directory.GetCurrentDirectory(), "error.log");
        }

        public void ThrowError(int errorCode, string message, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string caller = null)
        {
            // "D3" pads to at least three digits: 7 becomes "007", while 1234 stays "1234".
            var code = errorCode.ToString("D3");
            
            var finalMsg = "Opps! Something went wrong (E:" + code + ")\n\n" +
                string.Format("\n{0}\n{1}:{2}-->{3}()\n\nPlease try again and if you require further assistance please contact support@vendor.example", message, className, lineNumber, caller);

            LogError(message, code, caller, lineNumber);

            dialog.ShowDialog(finalMsg, "SoldeNia", System.Windows.MessageBoxButton.OK);
        }

        private void LogError(string message, string code, string caller, int lineNumber)
        {
            // The header row is written only when the file is first created; an existing file is
            // appended to as it is.
            if (!File.Exists(logFile))
            {
                using (StreamWriter sw = File.CreateText(logFile))
                {
                    sw.WriteLine("Date,Class,Caller,LineNumber,Message");
                }
            }

            using (StreamWriter sw = File.AppendText(logFile))
            {
                // Commas and newlines are stripped from the message so it stays one field on one
                // line; caller and line come from the compiler-filled parameters of ThrowError.
                sw.WriteLine(string.Format("{0},{1},{2}(),Line:{3},{4}", DateTime.Now, className, caller, lineNumber, message.Replace(",", string.Empty).Replace("\n", string.Empty)));
            }
        }
    }
}
