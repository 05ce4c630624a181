using System.Windows.Controls;

namespace Views
{
	/// <summary>
	/// A side of the main window: the panels it is given, with a slide-out panel at its edge.
	/// </summary>
	public sealed class AnimatedView : DockPanel
	{
		public AnimatedView()
		{
			this.ContentHost = new PanelHost();
			DockPanel.SetDock(this.ContentHost, Dock.Right);
			this.Children.Add(this.ContentHost);
		}

		public PanelHost ContentHost { get; }
	}
}
