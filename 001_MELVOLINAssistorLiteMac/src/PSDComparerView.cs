/*
 * Registers an empty PSDComparerView class with the Objective-C runtime; its
 * ReleaseDesignerOutlets has nothing to release.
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
	[Register ("PSDComparerView")]
	class PSDComparerView
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
