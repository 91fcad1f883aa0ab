/*
 * Edits the size indicator type and the size display format in LayerGuiderOptions. OnInitialize
 * turns on the matrix cell and selects the pop-up item whose Tags equal the stored enum values.
 * Close casts the selected Tags back to those enums before closing, so Options must be set
 * beforehand.
 */
using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MELVOLIN.Assistor.Lite.Tools;
using MELVOLIN.Common.Extension;

namespace MELVOLIN.Assistor.Lite.Mac
{
	[ Register ( "LayerGuiderSizeOptionController" ) ]
	public class LayerGuiderSizeOptionController : OptionWindowController
	{
		#region Constructors

		// Called when created from unmanaged code
		public LayerGuiderSizeOptionController ( IntPtr handle ) : base ( handle )
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[ Export ( "initWithCoder:" ) ]
		public LayerGuiderSizeOptionController ( NSCoder coder ) : base ( coder )
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public LayerGuiderSizeOptionController ()
			: base ( "LayerGuiderSizeOption" )
		{
			Initialize ();
		}

		#endregion

		public new LayerGuiderSizeOption Window
		{
			get { return ( LayerGuiderSizeOption ) base.Window; }
		}

		[ Outlet ]
		private NSMatrix SizeIndicatorType { get; set; }

		[ Outlet ]
		private NSPopUpButton SizeDisplayType { get; set; }

		// Shared initialization code
		void Initialize ()
		{
		}

		protected override void OnInitialize ()
		{
			base.OnInitialize ();
			// With a stored SizeIndicatorType of 1, the cell tagged 1 is On and all others are
			// Off.
			SizeIndicatorType.Cells.ForEach ( c => c.State = c.Tag == ( int ) Options.SizeIndicatorType ? NSCellStateValue.On : NSCellStateValue.Off );
			SizeDisplayType.SelectItemWithTag ( ( int ) Options.SizeDisplayFormat );
		}

		public override void Close ()
		{
			// First throws unless some cell is On; the pop-up's SelectedTag is cast directly to
			// SizeDisplayFormat.
			Options.SizeIndicatorType = ( SizeIndicatorType ) SizeIndicatorType.Cells.First ( c => c.State == NSCellStateValue.On ).Tag;
			Options.SizeDisplayFormat = ( SizeDisplayFormat ) SizeDisplayType.SelectedTag;
			base.Close ();
		}

		void ReleaseDesignerOutlets ()
		{
			if ( SizeIndicatorType != null )
			{
				SizeIndicatorType.Dispose ();
				SizeIndicatorType = null;
			}

			if ( SizeDisplayType != null )
			{
				SizeDisplayType.Dispose ();
				SizeDisplayType = null;
			}
		}
	}
}
