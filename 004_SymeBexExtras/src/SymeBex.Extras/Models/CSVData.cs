namespace SymeBex.Extras.Models
{
    /// <summary>
    /// A cell of a CSV file, by its index in its line.
    /// </summary>
    public class CSVData
    {
        public int Index { get; set; }
    }
}
