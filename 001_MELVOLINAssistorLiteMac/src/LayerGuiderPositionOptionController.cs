/*
 * Edits how the guide reports position: a cell matrix selects the indicator type and a pop-up
 * selects the alignment point. Both controls are matched to enum values through their Tags. They
 * are set from Options in OnInitialize and read back in Close before the base close runs.
 */
using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MELVOLIN.Assistor.Lite.Tools;
using MELVOLIN.Common.Extension;

namespace MELVOLIN.Assistor.Lite.Mac
{
	[ Register ( "LayerGuiderPositionOptionController" ) ]
	public class LayerGuiderPositionOptionController : OptionWindowController
	{
		// Called when created from unmanaged code
		public LayerGuiderPositionOptionController ( IntPtr handle ) : base ( handle )
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[ Export ( "initWithCoder:" ) ]
		public LayerGuiderPositionOptionController ( NSCoder coder ) : base ( coder )
		{
			Initialize ();
		}

		public LayerGuiderPositionOptionController ()
			: base ( "LayerGuiderPositionOption" )
		{
			Initialize ();
		}

		public new LayerGuiderPositionOption Window
		{
			get { return ( LayerGuiderPositionOption ) base.Window; }
		}

		[ Outlet ]
		private NSMatrix PositionIndicatorType { get; set; }

		[ Outlet ]
		private NSPopUpButton PositionPoint { get; set; }

		// Shared initialization code
		void Initialize ()
		{
		}

		protected override void OnInitialize ()
		{
			base.OnInitialize ();
			PositionIndicatorType.Cells.ForEach ( c => c.State = c.Tag == (int) Options.PositionIndicatorType ? NSCellStateValue.On : NSCellStateValue.Off );
			// Selects the pop-up item whose tag equals the stored AlignmentType value cast to int.
			PositionPoint.SelectItemWithTag ( (int) Options.PositionPointType );
		}

		public override void Close ()
		{
			// The Tag of the first On cell becomes the indicator type, and First throws when no
			// cell is On. The pop-up's SelectedTag is cast straight to AlignmentType.
			Options.PositionIndicatorType = ( PositionIndicatorType ) PositionIndicatorType.Cells.First ( c => c.State == NSCellStateValue.On ).Tag;
			Options.PositionPointType = ( AlignmentType ) PositionPoint.SelectedTag;
			base.Close ();        
		}

		void ReleaseDesignerOutlets ()
		{
			if ( PositionPoint != null )
			{
				PositionPoint.Dispose ();
				PositionPoint = null;
			}

			if ( PositionIndicatorType != null )
			{
				PositionIndicatorType.Dispose ();
				PositionIndicatorType = null;
			}
		}
	}
}
