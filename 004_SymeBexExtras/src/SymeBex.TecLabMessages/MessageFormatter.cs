namespace SymeBex.TecLabMessages
{
    /// <summary>
    /// Shapes the parts of a camera command.
    /// </summary>
    public static class MessageFormatter
    {
        /// <summary>
        /// The value as a command's argument, which follows the command's name after a space.
        /// </summary>
        public static string Cmd(int value)
            => " " + value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
