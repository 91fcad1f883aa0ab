using System;
using MonoMac.Foundation;
using MonoMac.AppKit;


namespace MELVOLIN.Assistor.Lite.Mac
{
    /// <summary>
    /// Registered under this name so a XIB can instantiate it.
    /// </summary>
    [Register("Rounder")]
    public class Rounder : NSView
    {
        #region Constructors
        // Called when created from unmanaged code
        public Rounder (IntPtr handle) : base(handle)
        {
            Initialize ();
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public Rounder (NSCoder coder) : base(coder)
        {
            Initialize ();
        }
        
        // Shared initialization code
        void Initialize ()
        {
        }
        #endregion

        #region Private

        /// <summary>
        /// Has no outlets to release, so this is empty.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
        }
        #endregion
    }
}
