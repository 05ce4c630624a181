namespace SymeBex.Communicators.DataTypes
{
    /// <summary>
    /// The Rayfin's command names and values; a command is sent as "Rayfin." and the name.
    /// </summary>
    public static class Rayfin
    {
        public const string EXECUTE_ON_START = "ExecuteOnStart";

        public const string RES_VGA = "VGA";

        public const string RES_480P = "480p";

        public const string RES_720P = "720p";

        public const string RES_1080P = "1080p";

        public const string RES_2160P = "2160p";

        public const string LOCK_CAPTURE_AR = "Video:LockCaptureAspectRatio";

        public const string UNLOCK_CAPTURE_AR = "Video:UnlockCaptureAspectRatio";
    }
}
