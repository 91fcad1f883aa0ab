namespace MELVOLIN.Assistor.Lite.Mac
{
	using System;

	using MonoMac.AppKit;
	using MonoMac.Foundation;

	/// <summary>
	/// Registered under this name so a nib can instantiate it; both constructors share Initialize
	/// for identical setup.
	/// </summary>
	[Register ("GuideMaker")]
	public class GuideMaker : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public GuideMaker (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public GuideMaker (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		#endregion

		// Shared initialization code
		void Initialize ()
		{
		}

		private void ReleaseDesignerOutlets ()
		{
		}
	}
}
