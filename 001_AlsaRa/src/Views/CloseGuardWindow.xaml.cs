using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using SymeBex.SubCUI.Controls;
using Views;

namespace Views
{
	public sealed class CloseGuardWindow : SymeBex.SubCUI.Controls.SoldeNiaWindow, System.Windows.Markup.IComponentConnector
	{
		private bool canClose;

		private bool contentLoaded;

		public bool CanClose
		{
			get
			{
				return canClose;
			}
			set
			{
				canClose = value;
			}
		}

		public CloseGuardWindow()
		{
			Application.Current.MainWindow.Closed += OnMainWindowClosed;
			Closed += (sender, e) => Application.Current.MainWindow.Closed -= OnMainWindowClosed;
			InitializeComponent();
		}

		public void SetCanClose(object sender, bool value)
		{
			CanClose = value;
		}

		private void OnMainWindowClosed(object sender, EventArgs e)
		{
			Close();
		}

		private void OnClosing(object sender, CancelEventArgs e)
		{
			e.Cancel = !CanClose;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		public void InitializeComponent()
		{
			if (contentLoaded)
			{
				return;
			}
			contentLoaded = true;
			Uri resourceLocator = new Uri(ResourceKeyDecoder.Get(-126154806), UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		[DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			if (connectionId == 1)
			{
				((CloseGuardWindow)target).Closing += OnClosing;
			}
			else
			{
				contentLoaded = true;
			}
		}
	}
}
