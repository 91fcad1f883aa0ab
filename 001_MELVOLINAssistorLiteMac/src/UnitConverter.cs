/*
 * Registers an empty NSView subclass for Interface Builder. Both constructors run an Initialize
 * step that currently does nothing, and there are no outlets or actions.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MELVOLIN.Assistor.Lite.Core;
using MELVOLIN.Common.Framework;
using MELVOLIN.Assistor.Lite.Core.ContextManager;
using MELVOLIN.Common.Framework.Service;

namespace MELVOLIN.Assistor.Lite.Mac
{
	[Register("UnitConverter")]
	public class UnitConverter : NSView
	{
		#region Construct
		#region Public Constructors Declaration
		public UnitConverter(IntPtr handle) : base(handle) { Initialize(); }

		[Export("initWithCoder:")]
		public UnitConverter(NSCoder coder) : base(coder) { Initialize(); }
		#endregion

		void Initialize()
		{
		}
		#endregion

		#region Interface Builder Outlets

		#endregion

		#region Interface Builder Actions
		
		#endregion

		void ReleaseDesignerOutlets()
		{
		}
	}
}
