namespace SymeBex.Settings
{
    /// <summary>
    /// An object that loads its saved settings.
    /// </summary>
    public interface ILoadable
    {
        void LoadSettings();

        void LoadSettings(string path);
    }
}
