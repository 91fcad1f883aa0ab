using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace MELVOLIN.Assistor.Lite.Mac
{
	/// <summary>
	/// Window class for the spacing option sheet, registered under this name so the XIB can
	/// instantiate it.
	/// </summary>
	[ Register ( "LayerGuiderDistanceOption" ) ]
	public class LayerGuiderDistanceOption : NSWindow
	{
		// Called when created from unmanaged code
		public LayerGuiderDistanceOption ( IntPtr handle ) : base ( handle )
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[ Export ( "initWithCoder:" ) ]
		public LayerGuiderDistanceOption ( NSCoder coder ) : base ( coder )
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		/// <summary>
		/// Holds no outlets, so there is nothing to release.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
