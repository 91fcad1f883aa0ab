/*
 * Tile tool: a view controller, exported through MEF as an ILiteTool with its name, icon file and
 * a height of 150.0 as metadata, that reads column and row counts and the margins between them
 * from four TextField outlets. LoadView sets integer-only input and defaults after the nib loads,
 * then wires Clear All and Create. Create parses the four fields, runs MakeTiles with them through
 * the script provider and appends an info entry to the log context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MonoMac.AppKit;
using MonoMac.Foundation;

using MELVOLIN.Common.Framework;
using MELVOLIN.Common.Framework.Service;
using MELVOLIN.Common.Photoshop.Script;
using MELVOLIN.Assistor.Lite.Core.ContextManager;
using MELVOLIN.Assistor.Lite.Engine;

using System.ComponentModel.Composition;

namespace MELVOLIN.Assistor.Lite.Mac
{
    [System.ComponentModel.Composition.Export(typeof(ILiteTool))]
    [ExportMetadata("Name", "Tiler")]
    [ExportMetadata("IconSelected", "tab_tiler.png")]
    [ExportMetadata("Height", 150.0)]
    [Register("TilerController")]
    public class TilerController : NSViewController, ILiteTool
    {
        #region Fields
        #endregion

        #region Properties
        [Outlet]
        private NSButtonCell ClearAll { get; set; }

        [Outlet]
        private NSButton CreateButton { get; set; }

        [Outlet]
        private TextField Columns { get; set; }

        [Outlet]
        private TextField Rows { get; set; }

        [Outlet]
        private TextField ColumnMargin { get; set; }

        [Outlet]
        private TextField RowMargin { get; set; }

        /// <summary>
        /// Hides the base View with the loaded view cast to Tiler; the cast fails if the nib's view
        /// is another type.
        /// </summary>
        new public Tiler View
        {
            get { return (Tiler)base.View; }
        }
        #endregion

        #region Constructors

        public TilerController(IntPtr handle)
            : base(handle)
        {
            Initialize();
        }

        [MonoMac.Foundation.Export("initWithCoder:")]
        public TilerController(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }

        public TilerController()
            : base("Tiler", NSBundle.MainBundle)
        {
            Initialize();
        }
        #endregion

        private void Initialize()
        {
        }

        public override void LoadView()
        {
            // Outlets are only connected once the nib has loaded, so this call must come first.
            base.LoadView();

            // Fallback text for a field that receives invalid input with no earlier accepted
            // value.
            Columns.DefaultValue = Rows.DefaultValue = "1";

            ColumnMargin.DefaultValue = RowMargin.DefaultValue = "0";

            Columns.InputType = ColumnMargin.InputType = Rows.InputType = RowMargin.InputType = TextField.Formatter.Int;

            // Counts take one or two digits, 0 to 99; margins take up to four, 0 to 9999.
            Columns.MaxLength = Rows.MaxLength = 2;
            ColumnMargin.MaxLength = RowMargin.MaxLength = 4;

            // MinLength 1 keeps a field from being emptied: deleting its last digit restores the
            // previous text.
            Columns.MinLength = Rows.MinLength = ColumnMargin.MinLength = RowMargin.MinLength = 1;

            // Resets to the same values as the defaults above, one tile by one with no margin.
            ClearAll.Activated += (sender, e) =>
            {
                Columns.StringValue = Rows.StringValue = "1";
                ColumnMargin.StringValue = "0";
                RowMargin.StringValue = "0";
            };

            CreateButton.Activated += new EventHandler(CreateOnClick);
        }

        private void CreateOnClick(object sender, EventArgs e)
        {
            var args = new Dictionary<string, object>();
            // Example: fields 3, 2, 10 and 5 give columnCount 3, rowCount 2, columnMargin 10 and
            // rowMargin 5.
            args["columnCount"] = int.Parse(Columns.StringValue);
            args["rowCount"] = int.Parse(Rows.StringValue);
            args["columnMargin"] = int.Parse(ColumnMargin.StringValue);
            args["rowMargin"] = int.Parse(RowMargin.StringValue);

            ScriptProvider.Execute(ScriptMethodType.MakeTiles, args);

            ContextManager.GetContextManager<AssistorLiteContextManager>()
                          .LogContext
                          .Append(LogType.Info, LogSubType.Engine, AssistorLogType.Tiler_Setting_Create, string.Empty, string.Empty);
        }

        private void ReleaseDesignerOutlets()
        {
            if (ClearAll != null)
            {
                ClearAll.Dispose();
                ClearAll = null;
            }

            if (CreateButton != null)
            {
                CreateButton.Dispose();
                CreateButton = null;
            }

            if (Columns != null)
            {
                Columns.Dispose();
                Columns = null;
            }

            if (Rows != null)
            {
                Rows.Dispose();
                Rows = null;
            }

            if (ColumnMargin != null)
            {
                ColumnMargin.Dispose();
                ColumnMargin = null;
            }

            if (RowMargin != null)
            {
                RowMargin.Dispose();
                RowMargin = null;
            }
        }
    }
}
