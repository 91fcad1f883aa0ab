namespace MELVOLIN.Assistor.Lite.Mac
{
	using System;
	using MonoMac.AppKit;
	using MonoMac.Foundation;

	/// <summary>
	/// Both constructors route through Initialize so a view built from a nib and one wrapped from a
	/// native handle get the same setup.
	/// </summary>
	[Register ("ColorVisionSimulator")]
	public class ColorVisionSimulator : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public ColorVisionSimulator (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ColorVisionSimulator (NSCoder coder)
			: base (coder)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion

		private void ReleaseDesignerOutlets ()
		{
		}
	}
}
