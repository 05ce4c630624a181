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
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Views;

namespace Views
{
	public sealed class SlideOutPanelView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
	{
		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		internal Button firstButton;

		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		internal Button secondButton;

		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		internal Button thirdButton;

		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		internal Button fourthButton;

		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		internal Grid contentGrid;

		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		internal Grid panelGrid;

		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		internal TranslateTransform slideTransform;

		private bool contentLoaded;

		public SlideOutPanelView()
		{
			InitializeComponent();
		}

		public void HidePanel()
		{
			if (panelGrid.IsMouseOver || slideTransform.X == 400.0)
			{
				return;
			}
			DoubleAnimation animation = new DoubleAnimation
			{
				To = 400.0,
				Duration = TimeSpan.FromMilliseconds(250.0)
			};
			animation.Completed += OnHideCompleted;
			slideTransform.BeginAnimation(TranslateTransform.XProperty, animation);
		}

		private void OnShowButtonClick(object sender, RoutedEventArgs e)
		{
			panelGrid.Visibility = Visibility.Visible;
			panelGrid.Width = 400.0;
			DoubleAnimation animation = new DoubleAnimation
			{
				To = 0.0,
				Duration = TimeSpan.FromMilliseconds(250.0)
			};
			slideTransform.BeginAnimation(TranslateTransform.XProperty, animation);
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
			Uri resourceLocator = new Uri(ResourceKeyDecoder.Get(-126156451), UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		[DebuggerNonUserCode]
		internal Delegate CreateHandler(Type delegateType, string handler)
		{
			return Delegate.CreateDelegate(delegateType, this, handler);
		}

		[DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				((Button)target).Click += OnShowButtonClick;
				break;
			case 2:
				firstButton = (System.Windows.Controls.Button)target;
				break;
			case 3:
				secondButton = (System.Windows.Controls.Button)target;
				break;
			case 4:
				thirdButton = (System.Windows.Controls.Button)target;
				break;
			case 5:
				fourthButton = (System.Windows.Controls.Button)target;
				break;
			case 6:
				contentGrid = (System.Windows.Controls.Grid)target;
				break;
			case 7:
				panelGrid = (System.Windows.Controls.Grid)target;
				break;
			case 8:
				slideTransform = (System.Windows.Media.TranslateTransform)target;
				break;
			default:
				contentLoaded = true;
				break;
			}
		}

		private void OnHideCompleted(object sender, EventArgs e)
		{
			panelGrid.Visibility = Visibility.Hidden;
		}
	}
}
