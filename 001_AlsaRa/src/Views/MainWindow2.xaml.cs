using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using SymeBex.Extras.IOC;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Helpers;
using SymeBex.SubCLive.ViewModels;
using SymeBex.SubCUI.Controls;
using SymeBex.SubCUI.Helpers;
using SymeBex.Zeroconf;
using Views;

namespace Views
{
    public sealed class MainWindow2 : SymeBex.SubCUI.Controls.SoldeNiaWindow, System.Windows.Markup.IComponentConnector
	{
		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		private SymeBex.SubCUI.Controls.DownloadProgressDialog downloadDialog;

		private MainViewModel mainViewModel;

		private SymeBex.SubCLive.ViewModels.PreviewVM previewViewModel;

		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		internal AnimatedView leftPanel;

		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		internal AnimatedView rightPanel;

		private bool contentLoaded;

		public MainWindow2()
		{
			base.Initialized += OnInitialized;
			base.Closing += OnClosing;
			InitializeComponent();
		}

		protected override void OpenHelp()
		{
			FileInfo manual = new FileInfo(ResourceKeyDecoder.Get(-126150928));
			if (manual.Exists)
			{
				try
				{
					SystemCommandHelper.OpenWithDefaultProgram(manual.FullName);
				}
				catch
				{
					SimpleIoc.Default.GetInstance<IDialogService>().ShowDialog(ResourceKeyDecoder.Get(-126151032) + manual.FullName, ResourceKeyDecoder.Get(-126151101), MessageBoxButton.OK);
				}
			}
			else
			{
				SimpleIoc.Default.GetInstance<IDialogService>().ShowDialog(ResourceKeyDecoder.Get(-126151044), ResourceKeyDecoder.Get(-126151101), MessageBoxButton.OK);
			}
		}

		private async void OnInitialized(object sender, EventArgs e)
		{
			mainViewModel = Application.Current.Resources[ResourceKeyDecoder.Get(-126150974)] as MainViewModel;
			previewViewModel = mainViewModel.PreviewVM;
			await Task.Delay(TimeSpan.FromSeconds(2.0));
			SplashScreenHelper.Hide();
		}

		private void OnClosing(object sender, CancelEventArgs e)
		{
			e.Cancel = SimpleIoc.Default.GetInstance<IDialogService>().ShowDialog(ResourceKeyDecoder.Get(-126151119), ResourceKeyDecoder.Get(-126151101), MessageBoxButton.YesNo) != MessageBoxResult.Yes;
		}

		private void OnWindowMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (leftPanel.IsVisible)
			{
				leftPanel.ContentHost.slideOutPanel.HidePanel();
			}
			else
			{
				rightPanel.ContentHost.slideOutPanel.HidePanel();
			}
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
			Uri resourceLocator = new Uri(ResourceKeyDecoder.Get(-126150700), UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		[DebuggerNonUserCode]
		internal Delegate CreateHandler(Type delegateType, string handler)
		{
			return Delegate.CreateDelegate(delegateType, this, handler);
		}

		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		[DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				((MainWindow2)target).MouseDown += OnWindowMouseDown;
				break;
			case 2:
				leftPanel = (AnimatedView)target;
				break;
			case 3:
				rightPanel = (AnimatedView)target;
				break;
			default:
				contentLoaded = true;
				break;
			}
		}
	}
}
