namespace SymeBex.DiveLog
{
    /// <summary>
    /// One line of data logged during a dive: a comma-separated record whose first field is its header.
    /// </summary>
    public class DataEntry
    {
        public string Data { get; set; }
    }
}
