namespace SymeBex.Enums
{
    /// <summary>
    /// Where the camera's clock takes its time from.
    /// </summary>
    public enum RayfinClockMode
    {
        None,
        SDI,
        NTP
    }
}
