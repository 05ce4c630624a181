using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Views;

namespace Views
{
    public sealed class ImageListView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
	{
		public static readonly System.Windows.DependencyProperty ImageSourceProperty = System.Windows.DependencyProperty.Register(ResourceKeyDecoder.Get(-126154072), typeof(ThumbnailItem), typeof(ImageListView));

		public static readonly System.Windows.DependencyProperty ItemsSourceProperty = System.Windows.DependencyProperty.Register(ResourceKeyDecoder.Get(-126154150), typeof(object), typeof(ImageListView));

		private bool contentLoaded;

		public ThumbnailItem ImageSource
		{
			get
			{
				return (ThumbnailItem)GetValue(ImageSourceProperty);
			}
			set
			{
				SetValue(ImageSourceProperty, value);
			}
		}

		public object ItemsSource
		{
			get
			{
				return GetValue(ItemsSourceProperty);
			}
			set
			{
				SetValue(ItemsSourceProperty, value);
			}
		}

		public ImageListView()
		{
			InitializeComponent();
		}

		public static void RevealInExplorer(string path)
		{
			using (Process process = new Process())
			{
				process.StartInfo.FileName = ResourceKeyDecoder.Get(-126154164);
				process.StartInfo.Arguments = ResourceKeyDecoder.Get(-126154115) + path + ResourceKeyDecoder.Get(-126154115);
				process.Start();
			}
		}

		private void OnImageMouseDown(object sender, MouseButtonEventArgs e)
		{
			string source = ((System.Windows.Controls.Image)sender).Tag.ToString();
			RevealInExplorer(new FileInfo(source.Replace(ResourceKeyDecoder.Get(-126154123), string.Empty).Replace('/', '\\')).FullName);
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
			Uri resourceLocator = new Uri(ResourceKeyDecoder.Get(-126154143), UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		[DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			contentLoaded = true;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				((System.Windows.Controls.Image)target).MouseDown += OnImageMouseDown;
				break;
			case 2:
				((System.Windows.Controls.Image)target).MouseDown += OnImageMouseDown;
				break;
			}
		}
	}
}
