using System.Windows;
using SymeBex.SubCUI.Helpers;
using Views;

namespace AlsaRa
{
	/// <summary>
	/// The program's start: the splash while MainViewModel builds the services and panels, then the main window,
	/// which reads MainViewModel from the application's resources and closes the splash.
	/// </summary>
	public partial class App : Application
	{
		private void OnStartup(object sender, StartupEventArgs e)
		{
			// The splash is shown first so that it covers the construction of MainViewModel.
			SplashScreenHelper.Show(new Window
			{
				Content = new SplashView(),
				WindowStyle = WindowStyle.None,
				SizeToContent = SizeToContent.WidthAndHeight,
				WindowStartupLocation = WindowStartupLocation.CenterScreen,
				ShowInTaskbar = false
			});

			// MainViewModel must be in the resources before MainWindow2 is built, because the
			// window reads it from there.
			this.Resources.Add(ResourceKeyDecoder.Get(-126150974), new MainViewModel());

			this.MainWindow = new MainWindow2();
			this.MainWindow.Show();
		}
	}
}
