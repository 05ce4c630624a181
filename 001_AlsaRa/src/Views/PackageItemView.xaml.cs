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
using SymeBex.Extras.Models;
using Views;

namespace Views
{
	public sealed class PackageItemView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
	{
		public static readonly System.Windows.DependencyProperty PackageProperty = System.Windows.DependencyProperty.Register(ResourceKeyDecoder.Get(-126153649), typeof(SoftwarePackage), typeof(PackageItemView), new PropertyMetadata());

		public static readonly System.Windows.DependencyProperty PackageNameProperty = System.Windows.DependencyProperty.Register(ResourceKeyDecoder.Get(-126153603), typeof(string), typeof(PackageItemView), new PropertyMetadata(string.Empty));

		private bool contentLoaded;

		public PackageItemView()
		{
			InitializeComponent();
		}

		public SoftwarePackage Package
		{
			get
			{
				return (SoftwarePackage)GetValue(PackageProperty);
			}
			set
			{
				SetValue(PackageProperty, value);
			}
		}

		public string PackageName
		{
			get
			{
				return (string)GetValue(PackageNameProperty);
			}
			set
			{
				SetValue(PackageNameProperty, value);
			}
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
			Uri resourceLocator = new Uri(ResourceKeyDecoder.Get(-126153617), UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		[DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			contentLoaded = true;
		}
	}
}
