/*
 * Sends text over the observable serial link in the framing used by its subclass. Outgoing data is
 * split into lines. Each line is cut into pieces of up to 64 characters by ChunksUpto, and each
 * piece is sent, and awaited, in order. A line yielding more than one piece gets each piece
 * wrapped in STX…ETX, plus SOH before the first piece and EOT after the last. Single-piece lines,
 * and lines starting with '>', '~' or '@', are sent as they are.
 */
using SymeBex.Communicators;
using SymeBex.Communicators.DataTypes;
using SymeBex.Extensions;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SymeBex.Extras.Communicators
{
    public class SoldeNiaTeensySerial : SoldeNiaObservableSerial
    {
        /// <summary>
        /// The four ASCII control codes used to mark the start and end of a multi-piece line and of
        /// each piece within it.
        /// </summary>
        private const string EOT = "\u0004";
        private const string ETX = "\u0003";
        private const string SOH = "\u0001";
        private const string STX = "\u0002";
        private const string TeensyEchoCharacter = "@";
        private const string TeensyPassthroughCharacter = ">";
        private const string TeensyStartCharacter = "~";
        public SoldeNiaTeensySerial(SerialAppender appender) : base(appender)
        {
        }

        public override async Task SendAsync(CommunicationData data)
        {
            if (!string.IsNullOrEmpty(data.ToString()))
            {
                // Splitting on '\n' removes the newline characters, so this method never sends
                // them.
                string[] split = data.ToString().Split('\n');
                foreach (string item in split)
                {
                    string[] chunkedData = item.ChunksUpto(64).ToArray();
                    for (int i = 0; i < chunkedData.Count(); i++)
                    {
                        // Empty pieces, such as the piece for a blank line, are skipped.
                        if (string.IsNullOrEmpty(chunkedData[i]))
                            continue;
                        string toSend = chunkedData[i];
                        // For example, if ChunksUpto(64) yields three pieces a, b and c for one
                        // line, the sends are SOH STX a ETX, then STX b ETX, then STX c ETX EOT.
                        if (chunkedData.Count() > 1 && !item.StartsWith(TeensyPassthroughCharacter) && !item.StartsWith(TeensyStartCharacter) && !item.StartsWith(TeensyEchoCharacter))
                        {
                            toSend = $"{STX}{toSend}{ETX}";
                            toSend = $"{(i == 0 ? SOH : string.Empty)}{toSend}{(i == chunkedData.Count() - 1 ? EOT : string.Empty)}";
                        }
                        await base.SendAsync(toSend);

                    }
                }

            }
        }
    }
}
