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
	public sealed class IntUpDownView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
	{
		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		internal SymeBex.SubCUI.Controls.SoldeNiaIntUpDown intUpDown;

		private bool contentLoaded;

		public IntUpDownView()
		{
			InitializeComponent();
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
			Uri resourceLocator = new Uri(ResourceKeyDecoder.Get(-126156657), UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		internal Delegate CreateHandler(Type delegateType, string handler)
		{
			return Delegate.CreateDelegate(delegateType, this, handler);
		}

		[GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
		[DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			if (connectionId == 1)
			{
				intUpDown = (SymeBex.SubCUI.Controls.SoldeNiaIntUpDown)target;
			}
			else
			{
				contentLoaded = true;
			}
		}
	}
}
