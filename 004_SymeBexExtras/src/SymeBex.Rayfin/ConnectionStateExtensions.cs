namespace SymeBex.Rayfin
{
    /// <summary>
    /// A connection's state as a bool?: true connected, false not connected, null connecting.
    /// </summary>
    public static class ConnectionStateExtensions
    {
        public static bool IsOn(this bool? state) => state == true;

        public static bool IsOff(this bool? state) => state == false;
    }
}
