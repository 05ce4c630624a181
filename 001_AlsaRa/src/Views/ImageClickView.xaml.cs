using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Views;

namespace Views
{
	public sealed class ImageClickView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
	{
		private bool contentLoaded;

		public ImageClickView()
		{
			InitializeComponent();
		}

		private void OnImageMouseDown(object sender, MouseButtonEventArgs e)
		{
		}

		[System.Diagnostics.DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		public void InitializeComponent()
		{
			if (contentLoaded)
			{
				return;
			}
			contentLoaded = true;
			Uri resourceLocator = new Uri(ResourceKeyDecoder.Get(-126156215), UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			if (connectionId == 1)
			{
				((System.Windows.Controls.Image)target).MouseDown += OnImageMouseDown;
			}
			else
			{
				contentLoaded = true;
			}
		}
	}
}
