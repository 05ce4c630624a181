namespace SymeBex.Droid
{
    /// <summary>
    /// The names the camera's database uses for what it reports.
    /// </summary>
    public static class KaliDatabase
    {
        /// <summary>
        /// The query that makes the camera report its type.
        /// </summary>
        public const string CameraInfo = "?CameraType";

        public const string CameraType = "CameraType";

        /// <summary>
        /// The key of a communicator address's IP address.
        /// </summary>
        public const string IPAddress = "IP ADDRESS";
    }
}
