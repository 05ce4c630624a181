using System.Windows.Controls;

namespace Views
{
	/// <summary>
	/// Holds an AnimatedView's slide-out panel.
	/// </summary>
	public sealed class PanelHost : Grid
	{
		internal readonly SlideOutPanelView slideOutPanel = new SlideOutPanelView();

		public PanelHost()
		{
			// Without this the panel never enters the visual tree or renders.
			this.Children.Add(this.slideOutPanel);
		}
	}
}
