namespace SymeBex.Rayfin
{
    public static class Application
    {
        /// <summary>
        /// The program's name, as its messages are titled.
        /// </summary>
        public const string Name = "Rayfin Control";
    }
}
