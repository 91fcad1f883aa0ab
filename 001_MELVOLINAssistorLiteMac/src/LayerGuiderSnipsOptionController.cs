/*
 * Edits the snip export options. OnInitialize hooks the fixed-size and auto-save checkboxes, loads
 * every control from Options and hooks the browse button. The two change handlers enable or
 * disable the controls that depend on each checkbox, and OnDirectoryBrowse fills the save
 * directory from a folder chooser. Close writes every control back into Options, including
 * disabled ones, then calls the base close.
 */
using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MELVOLIN.Assistor.Lite.Tools;

namespace MELVOLIN.Assistor.Lite.Mac
{
	[ Register ( "LayerGuiderSnipsOptionController" ) ]
	public class LayerGuiderSnipsOptionController : OptionWindowController
	{
		#region Constructors

		// Called when created from unmanaged code
		public LayerGuiderSnipsOptionController ( IntPtr handle ) : base ( handle )
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[ Export ( "initWithCoder:" ) ]
		public LayerGuiderSnipsOptionController ( NSCoder coder ) : base ( coder )
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public LayerGuiderSnipsOptionController ()
			: base ( "LayerGuiderSnipsOption" )
		{
			Initialize ();
		}

		#endregion

		public new LayerGuiderSnipsOption Window
		{
			get { return ( LayerGuiderSnipsOption ) base.Window; }
		}

		[ Outlet ]
		private NSButton Is2xSuffix { get; set; }

		[ Outlet ]
		private NSButton SnipsAutoSave { get; set; }

		[ Outlet ]
		private NSButton SnipsDirectoryBrowse { get; set; }

		[ Outlet ]
		private NSPopUpButton SnipsExportScale { get; set; }

		[ Outlet ]
		private NSPopUpButton SnipsFormat { get; set; }

		[ Outlet ]
		private TextField SnipsHeight { get; set; }

		[ Outlet ]
		private NSButton SnipsIsFixedSize { get; set; }

		[ Outlet ]
		private NSButton SnipsSaveAndClose { get; set; }

		[ Outlet ]
		private NSTextField SnipsSaveDirectory { get; set; }

		[ Outlet ]
		private TextField SnipsWidth { get; set; }

		// Shared initialization code
		void Initialize ()
		{
		}

		protected override void OnInitialize ()
		{
			base.OnInitialize ();
			SnipsIsFixedSize.Activated += new EventHandler ( OnFixedSizeChanged );
			SnipsAutoSave.Activated += new EventHandler ( OnAutoSaveChanged );

			SnipsIsFixedSize.State = Options.SnipsIsFixedSize ? NSCellStateValue.On : NSCellStateValue.Off;
			// Setting State in code does not raise Activated, so the handler runs here to match
			// the width and height fields to the loaded value.
			OnFixedSizeChanged ( this, EventArgs.Empty );

			SnipsWidth.IntegerValue = Options.SnipsWidth;
			SnipsHeight.IntegerValue = Options.SnipsHeight;

			// Pop-up items are matched by tag to the enum value cast to int; SnipsFormat below
			// uses the same scheme.
			SnipsExportScale.SelectItemWithTag ( ( int ) Options.SnipsExportScale );

			SnipsAutoSave.State = Options.SnipsAutoSave ? NSCellStateValue.On : NSCellStateValue.Off;
			// Syncs the five auto-save controls with the loaded checkbox, for the same reason as
			// the fixed-size call above.
			OnAutoSaveChanged ( this, EventArgs.Empty );

			SnipsSaveAndClose.State = Options.SnipsSaveAndClose ? NSCellStateValue.On : NSCellStateValue.Off;
			// A null directory is shown as an empty string.
			SnipsSaveDirectory.StringValue = Options.SnipsSaveDirectory ?? String.Empty;
			SnipsFormat.SelectItemWithTag ( ( int ) Options.SnipsFormat );
			Is2xSuffix.State = Options.Is2xSuffix ? NSCellStateValue.On : NSCellStateValue.Off;

			SnipsDirectoryBrowse.Activated += OnDirectoryBrowse;
		}

		/// <summary>
		/// Opens a modal panel that allows choosing directories. Only an OK result replaces the
		/// directory text, taken from the chosen URL's path, so Cancel leaves it unchanged.
		/// </summary>
		private void OnDirectoryBrowse ( object sender, EventArgs e )
		{
			var panel = new NSOpenPanel ();
			panel.CanChooseDirectories = true;

			if ( panel.RunModal () == ( int ) NSPanelButtonType.Ok )
				SnipsSaveDirectory.StringValue = panel.Url.Path;
		}

		/// <summary>
		/// Enables the directory field, browse button, save-and-close, format and 2x suffix
		/// controls only while auto-save is checked; all five are disabled otherwise.
		/// </summary>
		private void OnAutoSaveChanged ( object sender, EventArgs e )
		{
			if ( SnipsAutoSave.State == NSCellStateValue.On )
			{
				SnipsSaveDirectory.Enabled = true;
				SnipsSaveAndClose.Enabled = true;
				SnipsFormat.Enabled = true;
				Is2xSuffix.Enabled = true;
				SnipsDirectoryBrowse.Enabled = true;
			}
			else
			{
				SnipsDirectoryBrowse.Enabled = false;
				SnipsSaveDirectory.Enabled = false;
				SnipsSaveAndClose.Enabled = false;
				SnipsFormat.Enabled = false;
				Is2xSuffix.Enabled = false;
			}
		}

		/// <summary>
		/// Width and height are editable only while the fixed-size box is checked.
		/// </summary>
		private void OnFixedSizeChanged ( object sender, EventArgs e )
		{
			if ( SnipsIsFixedSize.State == NSCellStateValue.On )
			{
				SnipsWidth.Enabled = true;
				SnipsHeight.Enabled = true;
			}
			else
			{
				SnipsWidth.Enabled = false;
				SnipsHeight.Enabled = false;
			}
		}

		public override void Close ()
		{
			Options.SnipsIsFixedSize = SnipsIsFixedSize.State == NSCellStateValue.On;
			// Sizes, directory, format and flags are stored whatever the checkbox states, so
			// values set while a control was disabled are kept.
			Options.SnipsWidth = SnipsWidth.IntegerValue;
			Options.SnipsHeight = SnipsHeight.IntegerValue;
			Options.SnipsExportScale = ( SnipsExportScale ) SnipsExportScale.SelectedTag;

			Options.SnipsAutoSave = SnipsAutoSave.State == NSCellStateValue.On;
			Options.SnipsSaveAndClose = SnipsSaveAndClose.State == NSCellStateValue.On;
			// The directory text is saved as shown, so an empty field stores an empty string, not
			// null.
			Options.SnipsSaveDirectory = SnipsSaveDirectory.StringValue;
			Options.SnipsFormat = ( SnipsFormat ) SnipsFormat.SelectedTag;
			Options.Is2xSuffix = Is2xSuffix.State == NSCellStateValue.On;

			base.Close ();        
		}

		/// <summary>
		/// Disposes each outlet and clears it; the null checks let repeated calls pass over outlets
		/// already released.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if ( SnipsIsFixedSize != null )
			{
				SnipsIsFixedSize.Dispose ();
				SnipsIsFixedSize = null;
			}

			if ( SnipsWidth != null )
			{
				SnipsWidth.Dispose ();
				SnipsWidth = null;
			}

			if ( SnipsHeight != null )
			{
				SnipsHeight.Dispose ();
				SnipsHeight = null;
			}

			if ( SnipsExportScale != null )
			{
				SnipsExportScale.Dispose ();
				SnipsExportScale = null;
			}

			if ( SnipsAutoSave != null )
			{
				SnipsAutoSave.Dispose ();
				SnipsAutoSave = null;
			}

			if ( SnipsSaveAndClose != null )
			{
				SnipsSaveAndClose.Dispose ();
				SnipsSaveAndClose = null;
			}

			if ( SnipsSaveDirectory != null )
			{
				SnipsSaveDirectory.Dispose ();
				SnipsSaveDirectory = null;
			}

			if ( SnipsDirectoryBrowse != null )
			{
				SnipsDirectoryBrowse.Dispose ();
				SnipsDirectoryBrowse = null;
			}

			if ( SnipsFormat != null )
			{
				SnipsFormat.Dispose ();
				SnipsFormat = null;
			}

			if ( Is2xSuffix != null )
			{
				Is2xSuffix.Dispose ();
				Is2xSuffix = null;
			}
		}
	}
}
