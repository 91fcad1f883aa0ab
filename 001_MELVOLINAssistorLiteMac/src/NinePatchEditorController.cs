/*
 * Registers the Nine Patch tool with MEF as an ILiteTool. It is exported with IsEnabled set to
 * false, order 0 and height 307.0. The controller loads the "NinePatchEditor" nib from the main
 * bundle and exposes its root view as a NinePatchEditor. Beyond that it has no behaviour: the
 * shared Initialize is empty.
 */
using System;
using System.ComponentModel.Composition;
using MonoMac.AppKit;
using MonoMac.Foundation;
using MELVOLIN.Assistor.Lite.Engine;


namespace MELVOLIN.Assistor.Lite.Mac
{
    [System.ComponentModel.Composition.Export(typeof(ILiteTool))]
    [ExportMetadata("Name", "Nine Patch")]
    [ExportMetadata("IsEnabled", false)]
    [ExportMetadata("IconSelected", "tab_nine.png")]
    [ExportMetadata("Height", 307.0)]
    [ExportMetadata("MEF_ENVIRONMENT_METADATA_ORDER", 0)]
    [Register("NinePatchEditorController")]
    public class NinePatchEditorController : NSViewController, ILiteTool
    {
        #region Constructors

        // Called when created from unmanaged code
        public NinePatchEditorController(IntPtr handle) : base(handle)
        {
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [MonoMac.Foundation.Export("initWithCoder:")]
        public NinePatchEditorController(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        
        // Call to load from the XIB/NIB file
        public NinePatchEditorController() : base("NinePatchEditor", NSBundle.MainBundle)
        {
            Initialize();
        }
        
        // Shared initialization code
        void Initialize()
        {
        }
        
        #endregion
        
        //strongly typed view accessor
        public new NinePatchEditor View
        {
            get
            {
                // Throws InvalidCastException if the nib's root view is not a NinePatchEditor.
                return (NinePatchEditor)base.View;
            }
        }
    }
}
