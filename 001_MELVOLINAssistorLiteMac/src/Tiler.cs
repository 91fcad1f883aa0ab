/*
 * Empty view registered with the Objective-C runtime as Tiler so a nib can create it;
 * TilerController exposes it through its typed View property.
 */
using System;
using MonoMac.AppKit;
using MonoMac.Foundation;

namespace MELVOLIN.Assistor.Lite.Mac
{
    [Register("Tiler")]
    public class Tiler : NSView
    {
        #region Constructors
        public Tiler (IntPtr handle) : base(handle)
		{
            Initialize();
        }
		
		[Export ("initWithCoder:")]
		public Tiler (NSCoder coder) : base(coder)
		{
            Initialize();
        }
        #endregion

        private void Initialize()
        {
        
        
        }

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
