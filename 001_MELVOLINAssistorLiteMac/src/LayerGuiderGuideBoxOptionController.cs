/*
 * Edits the guide box size options: a fixed-size checkbox plus width and height fields.
 * OnInitialize wires the checkbox, copies the stored values into the controls and configures both
 * fields. FixedSizeChanged enables the fields only while the box is checked, and Close copies the
 * control values back into Options before the base close.
 */
using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace MELVOLIN.Assistor.Lite.Mac
{
	[ Register ( "LayerGuiderGuideBoxOptionController" ) ]
	public class LayerGuiderGuideBoxOptionController : OptionWindowController
	{
		#region Constructors

		// Called when created from unmanaged code
		public LayerGuiderGuideBoxOptionController ( IntPtr handle ) : base ( handle )
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[ Export ( "initWithCoder:" ) ]
		public LayerGuiderGuideBoxOptionController ( NSCoder coder ) : base ( coder )
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public LayerGuiderGuideBoxOptionController ()
			: base ( "LayerGuiderGuideBoxOption" )
		{
			Initialize ();
		}

		#endregion

		public new LayerGuiderGuideBoxOption Window
		{
			get { return ( LayerGuiderGuideBoxOption ) base.Window; }
		}

		[ Outlet ]
		private NSButton FixedSize { get; set; }

		[ Outlet ]
		private TextField FixedSizeWidth { get; set; }

		[ Outlet ]
		private TextField FixedSizeHeight { get; set; }

		// Shared initialization code
		void Initialize ()
		{
		}

		protected override void OnInitialize ()
		{
			base.OnInitialize ();
			FixedSize.Activated += FixedSizeChanged;

			FixedSize.State = Options.GuideBoxIsFixedSize ? NSCellStateValue.On : NSCellStateValue.Off;
			// Setting State in code does not fire Activated, so the handler is called directly to
			// match the fields' enabled state to the loaded value. It ignores both arguments, so
			// passing nulls is fine.
			FixedSizeChanged ( null, null );

			FixedSizeWidth.IntegerValue = Options.GuideBoxWidth;
			// Each field is set to the integer formatter, a four-character limit and a default
			// text of "100".
			FixedSizeWidth.InputType = TextField.Formatter.Int;
			FixedSizeWidth.MaxLength = 4;
			FixedSizeWidth.DefaultValue = "100";

			FixedSizeHeight.IntegerValue = Options.GuideBoxHeight;
			FixedSizeHeight.InputType = TextField.Formatter.Int;
			FixedSizeHeight.MaxLength = 4;
			FixedSizeHeight.DefaultValue = "100";
		}

		private void FixedSizeChanged ( object sender, EventArgs e )
		{
			if ( FixedSize.State == NSCellStateValue.On )
			{
				FixedSizeWidth.Enabled = true;
				FixedSizeHeight.Enabled = true;
			}
			else
			{
				FixedSizeWidth.Enabled = false;
				FixedSizeHeight.Enabled = false;
			}
		}

		public override void Close ()
		{
			Options.GuideBoxIsFixedSize = FixedSize.State == NSCellStateValue.On;
			// Width and height are saved even when the fixed-size box is off, so values typed
			// earlier survive toggling it.
			Options.GuideBoxWidth = FixedSizeWidth.IntegerValue;
			Options.GuideBoxHeight = FixedSizeHeight.IntegerValue;
			base.Close ();
		}

		void ReleaseDesignerOutlets ()
		{
			if ( FixedSize != null )
			{
				FixedSize.Dispose ();
				FixedSize = null;
			}

			if ( FixedSizeWidth != null )
			{
				FixedSizeWidth.Dispose ();
				FixedSizeWidth = null;
			}

			if ( FixedSizeHeight != null )
			{
				FixedSizeHeight.Dispose ();
				FixedSizeHeight = null;
			}
		}
	}
}
