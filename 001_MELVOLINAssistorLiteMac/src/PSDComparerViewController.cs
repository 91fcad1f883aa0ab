/*
 * Holds the left and right image views wired from a nib as outlets; ReleaseDesignerOutlets
 * disposes each one that is set and clears it, so a repeated call does nothing.
 */
using MonoMac.AppKit;
using MonoMac.Foundation;

using System.ComponentModel.Composition;

using MELVOLIN.Common.Framework;
using MELVOLIN.Assistor.Lite.Engine;
using MELVOLIN.Common.Photoshop;
using MELVOLIN.Common.Update.Mac;

namespace MELVOLIN.Assistor.Lite.Mac
{
	[Register ("PSDComparerViewController")]
	class PSDComparerViewController
	{
		[Outlet] NSImageView LeftImage { get; set; }
		[Outlet] NSImageView RightImage { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (LeftImage != null) {
				LeftImage.Dispose ();
				LeftImage = null;
			}

			if (RightImage != null) {
				RightImage.Dispose ();
				RightImage = null;
			}
		}
	}
}
