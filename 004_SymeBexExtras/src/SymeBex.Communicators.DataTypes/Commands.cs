/*
 * Fixed command strings for the camera: a status query, and the start and stop of a burst capture.
 */
namespace SymeBex.Communicators.DataTypes
{
    /// <summary>
    /// The camera's fixed commands.
    /// </summary>
    public static class Commands
    {
        public const string GET_STATUS = @"\Cam";

        public static class ImageCapture
        {
            public const string StartBurst = @"\Cam\burst\start";

            public const string StopBurst = @"\Cam\burst\stop";
        }
    }
}
