/*
 * Abstract base for the option sheets. It holds the shared LayerGuiderOptions that subclasses load
 * in OnInitialize and write back in Close, and it passes each constructor through to the base.
 */
using MonoMac.AppKit;
using MonoMac.Foundation;
using System;
using MELVOLIN.Assistor.Lite.Tools;

namespace MELVOLIN.Assistor.Lite.Mac
{
	public abstract class OptionWindowController : SheetWindowController
	{
		public LayerGuiderOptions Options { get; set; }

		public OptionWindowController ( IntPtr handle )
			: base ( handle )
		{
		}

		[Export ( "initWithCoder:" )]
		public OptionWindowController ( NSCoder coder )
			: base ( coder )
		{
		}

		public OptionWindowController ( String name )
			: base ( name )
		{
		}

	}
}
