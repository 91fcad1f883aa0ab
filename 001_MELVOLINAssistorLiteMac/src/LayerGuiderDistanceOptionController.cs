/*
 * Shows the spacing indicator setting from LayerGuiderOptions as a matrix of cells keyed by Tag.
 * OnInitialize selects the cell whose Tag matches the stored enum, and Close writes the selected
 * cell's Tag back before closing. Options must therefore be assigned before either runs.
 */
using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MELVOLIN.Assistor.Lite.Tools;
using MELVOLIN.Common.Extension;

namespace MELVOLIN.Assistor.Lite.Mac
{
	[ Register ( "LayerGuiderDistanceOptionController" ) ]
	public class LayerGuiderDistanceOptionController : OptionWindowController
	{
		#region Constructors

		// Called when created from unmanaged code
		public LayerGuiderDistanceOptionController ( IntPtr handle ) : base ( handle )
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[ Export ( "initWithCoder:" ) ]
		public LayerGuiderDistanceOptionController ( NSCoder coder ) : base ( coder )
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public LayerGuiderDistanceOptionController ()
			: base ( "LayerGuiderDistanceOption" )
		{
			Initialize ();
		}

		#endregion

		public new LayerGuiderDistanceOption Window
		{
			get { return ( LayerGuiderDistanceOption ) base.Window; }
		}

		[ Outlet ]
		private NSMatrix SpacingIndicatorType { get; set; }

		// Shared initialization code
		void Initialize ()
		{
		}

		protected override void OnInitialize ()
		{
			base.OnInitialize ();
			// Example: a stored value of 2 turns on the cell tagged 2 and turns every other cell
			// off; if no cell has that tag, all end up off.
			SpacingIndicatorType.Cells.ForEach ( c => c.State = c.Tag == (int) Options.SpacingIndicatorType ? NSCellStateValue.On : NSCellStateValue.Off );
		}

		public override void Close ()
		{
			// First throws if no cell is On, so one cell must be selected when Close runs.
			Options.SpacingIndicatorType = ( SpacingIndicatorType ) SpacingIndicatorType.Cells.First ( c => c.State == NSCellStateValue.On ).Tag;
			base.Close();
		}

		void ReleaseDesignerOutlets ()
		{
			if ( SpacingIndicatorType != null )
			{
				SpacingIndicatorType.Dispose ();
				SpacingIndicatorType = null;
			}
		}
	}
}
