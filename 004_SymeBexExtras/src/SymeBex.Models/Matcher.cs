/*
 * Parses comma-separated lines. A line passes when no header is set or its first cell equals
 * HeaderToMatch, and Select then builds the result from the cells. Non-empty results are also
 * raised through MatchUpdated. Both settings raise PropertyChanged through ObservableObject.Set.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SymeBex.Extras;
using SymeBex.Interfaces;

namespace SymeBex.Models
{
    /// <summary>
    /// Matches comma-separated lines by their header (the first cell) and keeps the cells asked for ("1,3"), or all of them.
    /// </summary>
    public class Matcher : ObservableObject, IMatcher
    {
        private string headerToMatch = string.Empty;
        private string cellsToMatch = string.Empty;

        public event EventHandler<string> MatchUpdated;

        public string HeaderToMatch
        {
            get => this.headerToMatch;
            set => this.Set(nameof(this.HeaderToMatch), ref this.headerToMatch, value);
        }

        public string CellsToMatch
        {
            get => this.cellsToMatch;
            set => this.Set(nameof(this.CellsToMatch), ref this.cellsToMatch, value);
        }

        public string Parse(string data)
        {
            // Split always gives at least one cell, so cells[0] exists even for null input.
            string[] cells = (data ?? string.Empty).Trim().Split(',');
            if (!string.IsNullOrEmpty(this.HeaderToMatch) && cells[0] != this.HeaderToMatch)
                return string.Empty;

            string match = Select(cells);
            if (!string.IsNullOrEmpty(match))
                this.MatchUpdated?.Invoke(this, match);
            return match;
        }

        /// <summary>
        /// Runs Parse on the thread pool; the result reaches callers only through MatchUpdated.
        /// </summary>
        public Task ParseAsync(string data) => Task.Run(() => Parse(data));

        protected virtual string Select(string[] cells)
        {
            if (string.IsNullOrWhiteSpace(this.CellsToMatch))
                return string.Join(",", cells);

            // Each index picks a cell, with the header as 0, and bad or out-of-range indexes give
            // empty text. For example, "A,B,C" with "1,5" gives "B,".
            return string.Join(",", this.CellsToMatch.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(c => int.TryParse(c, out int i) && i >= 0 && i < cells.Length ? cells[i] : string.Empty));
        }
    }
}
