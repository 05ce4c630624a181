namespace SubC.Core
{
    /// <summary>
    /// The names of the program's settings and help files and of its help menus.
    /// </summary>
    public static class MsgHelper
    {
        public const string SettingsFile = "Settings.xml";

        public const string HelpFileRayfin = "Help\\RayfinHelp.xml";

        public const string HelpFileSerial = "Help\\SerialHelp.xml";

        public const string HelpFileTag = "Help\\Tags.xml";

        public const string SerialHelpMenu = "Serial";

        public const string SensorHelpMenu = "Sensor";
    }
}
