/*
 * Runs the Guide Maker tool. The class is exported through MEF as an ILiteTool, with a display
 * name, icon, height and ordering metadata. LoadView configures ten integer text fields and wires
 * five buttons. Create gathers the fields into a named dictionary for the Grid script. The centre
 * and clear-guides buttons run their scripts with no arguments. Every handler then appends an INFO
 * entry to the log context of the shared AssistorLiteContextManager. Clear All only empties the
 * fields and runs no script.
 */
using System;
using System.Collections.Generic;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MELVOLIN.Common.Update.Mac;
using System.ComponentModel.Composition;
using MELVOLIN.Assistor.Lite.Engine;
using MELVOLIN.Common.Framework;
using MELVOLIN.Common.Framework.Service;
using MELVOLIN.Common.Photoshop.Script;
using MELVOLIN.Assistor.Lite.Core.ContextManager;

namespace MELVOLIN.Assistor.Lite.Mac
{
    /// <summary>
    /// The metadata is read by whatever imports ILiteTool. The Height and order values are compared
    /// with those of NinePatchEditorController, which uses 307.0 and order 0.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(ILiteTool))]
    [ExportMetadata("Name", "Guide Maker")]
    [ExportMetadata("IconSelected", "tab_guide.png")]
    [ExportMetadata("Height", 303.0)]
    [ExportMetadata("MEF_ENVIRONMENT_METADATA_ORDER", 2)]
    [Register("GuideMakerController")]
    public class GuideMakerController : NSViewController, ILiteTool
    {
        #region Constructors

        // Called when created from unmanaged code
        public GuideMakerController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }
        
        // Called when created directly from a XIB file
        [MonoMac.Foundation.Export ("initWithCoder:")]
        public GuideMakerController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }
        
        // Call to load from the XIB/NIB file
        public GuideMakerController () : base ("GuideMaker", NSBundle.MainBundle)
        {
            Initialize ();
        }
        
        // Shared initialization code
        void Initialize ()
        {
        }

        #endregion
        
        //strongly typed view accessor
        public new GuideMaker View {
            get {
                // Throws InvalidCastException if the nib's root view is not a GuideMaker.
                return (GuideMaker)base.View;
            }
        }

        #region Property
        [Outlet]
        private TextField Top { get; set; }

        [Outlet]
        private TextField Left { get; set; }

        [Outlet]
        private TextField Bottom { get; set; }

        [Outlet]
        private TextField Right { get; set; }

        [Outlet]
        private TextField ColumnCount { get; set; }

        [Outlet]
        private TextField RowCount { get; set; }

        [Outlet]
        private TextField ColumnWidth { get; set; }

        [Outlet]
        private TextField RowHeight { get; set; }

        [Outlet]
        private TextField ColumnGutter { get; set; }

        [Outlet]
        private TextField RowGutter { get; set; }

        [Outlet]
        private NSButton ClearAll { get; set; }

        [Outlet]
        private NSButton Create { get; set; }

        [Outlet]
        private NSButton VCenter { get; set; }

        [Outlet]
        private NSButton HCenter { get; set; }

        [Outlet]
        private NSButton ClearGuideLines { get; set; }
        #endregion

        #region Instance
        public override void LoadView()
        {
            base.LoadView();

            // Must follow base.LoadView, because the outlets are only connected once the nib has
            // loaded.
            Top.InputType = Left.InputType = Bottom.InputType =  Right.InputType = ColumnCount.InputType = RowCount.InputType =
                ColumnWidth.InputType = RowHeight.InputType = ColumnGutter.InputType = RowGutter.InputType = TextField.Formatter.Int;

            // The two count fields get a maximum length of 2. The margin, size and gutter fields
            // get 4.
            ColumnCount.MaxLength = RowCount.MaxLength = 2;
            Top.MaxLength = Bottom.MaxLength = Right.MaxLength = Left.MaxLength = ColumnWidth.MaxLength = RowGutter.MaxLength = ColumnGutter.MaxLength = RowHeight.MaxLength = 4;

            // The handlers are attached here, so they are attached again each time LoadView runs.
            VCenter.Activated += new EventHandler(OnVCenterCommand);
            HCenter.Activated += new EventHandler(OnHCenterCommand);
            ClearGuideLines.Activated += new EventHandler(OnClearGuidelinesCommand);
            ClearAll.Activated += new EventHandler(OnClearAllCommand);
            Create.Activated += new EventHandler(OnGenerateGuidelinesCommand);
        }

        /// <summary>
        /// Turns text that is empty or not a number into null. For example, "12" gives 12, "" gives
        /// null, "1.5" gives null, and "99999999999" gives null because int.TryParse fails on
        /// overflow.
        /// </summary>
        private static int? ParseInt(string value)
        {
            int result = 0;
            if (!int.TryParse(value, out result))
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// Each of the ten keys is always present. A blank or invalid field is stored as a null
        /// value rather than left out, so the Grid script receives a fixed set of named parameters.
        /// </summary>
        protected void OnGenerateGuidelinesCommand(object sender, EventArgs e)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values["gridleft"] = ParseInt(Left.StringValue);
            values["gridtop"] = ParseInt(Top.StringValue);
            values["gridright"] = ParseInt(Right.StringValue);
            values["gridbottom"] = ParseInt(Bottom.StringValue);

            values["columnCount"] = ParseInt(ColumnCount.StringValue);
            values["rowCount"] = ParseInt(RowCount.StringValue);

            values["columnWidth"] = ParseInt(ColumnWidth.StringValue);
            values["rowHeight"] = ParseInt(RowHeight.StringValue);
            values["columnGutter"] = ParseInt(ColumnGutter.StringValue);
            values["rowGutter"] = ParseInt(RowGutter.StringValue);

            // The log entry is written after Execute returns, so an exception thrown by the script
            // skips the logging.
            ScriptProvider.Execute(ScriptMethodType.Grid, values);

            ContextManager.GetContextManager<AssistorLiteContextManager>().LogContext.Append(LogType.INFO, LogSubType.TOOL, AssistorLogType.GuideMakerGenerateGuideLines, string.Empty, string.Empty);
        }

        protected void OnVCenterCommand(object sender, EventArgs e)
        {
            // The cast picks the dictionary overload of Execute when null is passed.
            ScriptProvider.Execute(ScriptMethodType.VerticalCenter, (Dictionary<string, object>)null);
            ContextManager.GetContextManager<AssistorLiteContextManager>().LogContext.Append(LogType.INFO, LogSubType.TOOL, AssistorLogType.GuideMakerCreateVCenter, string.Empty, string.Empty);
        }

        protected void OnHCenterCommand(object sender, EventArgs e)
        {
            ScriptProvider.Execute(ScriptMethodType.HorizontalCenter, (Dictionary<string, object>)null);
            ContextManager.GetContextManager<AssistorLiteContextManager>().LogContext.Append(LogType.INFO, LogSubType.TOOL, AssistorLogType.GuideMakerCreateHCenter, string.Empty, string.Empty);
        }

        protected void OnClearGuidelinesCommand(object sender, EventArgs e)
        {
            ScriptProvider.Execute(ScriptMethodType.ClearGuideLines, (Dictionary<string, object>)null);
            ContextManager.GetContextManager<AssistorLiteContextManager>().LogContext.Append(LogType.INFO, LogSubType.TOOL, AssistorLogType.GuideMakerClearGuideLines, string.Empty, string.Empty);
        }

        /// <summary>
        /// Only the ten text fields are reset. No script runs, so the guides already in the
        /// document stay, yet the entry is logged under the GuideMakerClearGuideLines type.
        /// </summary>
        protected void OnClearAllCommand(object sender, EventArgs e)
        {
            Left.StringValue = Top.StringValue = Bottom.StringValue = Right.StringValue = ColumnCount.StringValue = RowGutter.StringValue = ColumnGutter.StringValue = RowHeight.StringValue = ColumnWidth.StringValue = RowCount.StringValue = string.Empty;
            ContextManager.GetContextManager<AssistorLiteContextManager>().LogContext.Append(LogType.INFO, LogSubType.TOOL, AssistorLogType.GuideMakerClearGuideLines, string.Empty, string.Empty);
        }
        #endregion

        #region Private
        /// <summary>
        /// Disposes each outlet that is set and nulls it, so a second call finds everything null
        /// and does nothing.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (Top != null) {
                Top.Dispose ();
                Top = null;
            }

            if (Left != null) {
                Left.Dispose ();
                Left = null;
            }

            if (Bottom != null) {
                Bottom.Dispose ();
                Bottom = null;
            }

            if (Right != null) {
                Right.Dispose ();
                Right = null;
            }

            if (ColumnCount != null) {
                ColumnCount.Dispose ();
                ColumnCount = null;
            }

            if (RowCount != null) {
                RowCount.Dispose ();
                RowCount = null;
            }

            if (ColumnWidth != null) {
                ColumnWidth.Dispose ();
                ColumnWidth = null;
            }

            if (RowHeight != null) {
                RowHeight.Dispose ();
                RowHeight = null;
            }

            if (ColumnGutter != null) {
                ColumnGutter.Dispose ();
                ColumnGutter = null;
            }

            if (RowGutter != null) {
                RowGutter.Dispose ();
                RowGutter = null;
            }

            if (ClearAll != null) {
                ClearAll.Dispose ();
                ClearAll = null;
            }

            if (Create != null) {
                Create.Dispose ();
                Create = null;
            }

            if (VCenter != null) {
                VCenter.Dispose ();
                VCenter = null;
            }

            if (HCenter != null) {
                HCenter.Dispose ();
                HCenter = null;
            }

            if (ClearGuideLines != null) {
                ClearGuideLines.Dispose ();
                ClearGuideLines = null;
            }
        }
        #endregion
    }
}
