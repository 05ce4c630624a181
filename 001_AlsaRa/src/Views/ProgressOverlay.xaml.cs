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
using Views;

namespace Views
{
	public sealed class ProgressOverlay : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
	{
		public static readonly System.Windows.DependencyProperty CenterMessageProperty = System.Windows.DependencyProperty.Register(ResourceKeyDecoder.Get(-126156338), typeof(string), typeof(ProgressOverlay), new PropertyMetadata(string.Empty));

		public static readonly System.Windows.DependencyProperty PositionProperty = System.Windows.DependencyProperty.Register(ResourceKeyDecoder.Get(-126156302), typeof(double), typeof(ProgressOverlay), new PropertyMetadata(0.0));

		private bool contentLoaded;

		public ProgressOverlay()
		{
			InitializeComponent();
		}

		public string CenterMessage
		{
			get
			{
				return (string)GetValue(CenterMessageProperty);
			}
			set
			{
				SetValue(CenterMessageProperty, value);
			}
		}

		public double Position
		{
			get
			{
				return (double)GetValue(PositionProperty);
			}
			set
			{
				SetValue(PositionProperty, value);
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
			Uri resourceLocator = new Uri(ResourceKeyDecoder.Get(-126156317), UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			contentLoaded = true;
		}
	}
}
