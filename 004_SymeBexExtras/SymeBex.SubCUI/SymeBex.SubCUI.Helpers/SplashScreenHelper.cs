using System.Windows;

namespace SymeBex.SubCUI.Helpers
{
    /// <summary>
    /// The window shown while the program starts, until the main window has loaded.
    /// </summary>
    public static class SplashScreenHelper
    {
        private static Window splash;

        public static void Show(Window window)
        {
            splash = window;
            splash.Show();
        }

        public static void Hide()
        {
            Window window = splash;
            splash = null;
            window?.Dispatcher.Invoke(window.Close);
        }
    }
}
