namespace SymeBex.Communicators.DataTypes
{
    /// <summary>
    /// The Rayfin's command names and values; a command is sent as "Rayfin." and the name.
    /// </summary>
    public static class Rayfin
    {
        public const string EXECUTE_ON_START = "ExecuteOnStart";

        public const string RES_VGA = "RES_VGA";

        public const string RES_480P = "RES_480P";

        public const string RES_720P = "RES_720P";

        public const string RES_1080P = "RES_1080P";

        public const string RES_2160P = "RES_2160P";

        public const string LOCK_CAPTURE_AR = "Video:LockCaptureAspectRatio";

        public const string UNLOCK_CAPTURE_AR = "Video:UnlockCaptureAspectRatio";
    }
}
