namespace SymeBex.Enums
{
    public static class RayfinClockModeExtensions
    {
        /// <summary>
        /// The mode as the camera's commands name it; empty for None.
        /// </summary>
        public static string ToCmd(this RayfinClockMode mode)
            => mode == RayfinClockMode.None ? string.Empty : mode.ToString();
    }
}
