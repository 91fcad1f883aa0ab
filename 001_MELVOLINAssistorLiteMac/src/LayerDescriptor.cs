using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MELVOLIN.Assistor.Lite.Engine;
using System.ComponentModel.Composition;

namespace MELVOLIN.Assistor.Lite.Mac {
	/// <summary>
	/// Registered under this name so a XIB can instantiate it as a custom view class.
	/// </summary>
	[Register ("LayerDescriptor")]
	public class LayerDescriptor : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public LayerDescriptor (IntPtr handle) : base(handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[MonoMac.Foundation.Export ("initWithCoder:")]
		public LayerDescriptor (NSCoder coder) : base(coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}


		#endregion

		/// <summary>
		/// Nothing to release, since this view declares no outlets.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
