using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using System.ComponentModel.Composition;
using MELVOLIN.Assistor.Lite.Engine;
using MELVOLIN.Common.Framework.Service;
using MELVOLIN.Common.Framework;
using MELVOLIN.Common.Photoshop.Script;

namespace MELVOLIN.Assistor.Lite.Mac
{
    /// <summary>
    /// Registered under this name so a XIB can instantiate the view by class name.
    /// </summary>
    [Register("NinePatchEditor")]
    public class NinePatchEditor : NSView
    {
        #region Constructors

        // Called when created from unmanaged code
        public NinePatchEditor(IntPtr handle)
            : base(handle)
        {
            // Both native construction paths share one initializer, so setup added there runs
            // either way.
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [MonoMac.Foundation.Export("initWithCoder:")]
        public NinePatchEditor(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }
        
        // Shared initialization code
        void Initialize()
        {
        }

        #endregion
    }
}
