/*
 * Rounded-rectangle tool: a view controller, exported through MEF as an ILiteTool with name, icon
 * file and a height of 150.0 as metadata, that reads four corner radii from TextField outlets.
 * LoadView wires the fields and buttons after the nib loads. While the each-corner checkbox is
 * off, editing any corner copies its value to the other three. Create parses the four fields, runs
 * MakeRoundedRectangle through the script provider and appends an info entry to the log context.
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
    [ExportMetadata("Name", "Rounder")]
    [ExportMetadata("IconSelected", "tab_rounder.png")]
    [ExportMetadata("Height", 150.0)]
    [Register("RounderController")]
    public class RounderController : NSViewController, ILiteTool
    {
        #region Fields
        #endregion

        #region Properties
        [Outlet]
        private TextField LeftTop { get; set; }
        [Outlet]
        private TextField RightTop { get; set; }
        [Outlet]
        private TextField LeftBottom { get; set; }
        [Outlet]
        private TextField RightBottom { get; set; }
        [Outlet]
        private NSButton ClearAll { get; set; }
        [Outlet]
        private NSButton Create { get; set; }
        [Outlet]
        private NSButton EachCorner { get; set; }

        /// <summary>
        /// Read from the checkbox on every call, so toggling it takes effect on the next edit
        /// without any extra wiring.
        /// </summary>
        private bool IsEachCorner
        {
            get { return EachCorner.State == NSCellStateValue.On; }
        }

        /// <summary>
        /// Hides the base View with the loaded view cast to Rounder; the cast fails if the nib's
        /// view is of another type.
        /// </summary>
        new public Rounder View
        {
            get { return (Rounder)base.View; }
        }
        #endregion

        #region Constructors

        public RounderController(IntPtr handle)
            : base(handle)
        {
            Initialize();
        }

        [MonoMac.Foundation.Export("initWithCoder:")]
        public RounderController(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }

        public RounderController()
            : base("Rounder", NSBundle.MainBundle)
        {
            Initialize();
        }
        #endregion

        private void Initialize()
        {


        }

        public override void LoadView()
        {
            // Loads the nib first; the outlets used below are only connected once it has loaded.
            base.LoadView();

            // A field falls back to this default when invalid input arrives and it has no
            // previously accepted value.
            LeftTop.DefaultValue = RightBottom.DefaultValue = LeftBottom.DefaultValue = RightTop.DefaultValue = "0";

            ClearAll.Activated += (sender, e) =>
                {
                    LeftTop.StringValue = LeftBottom.StringValue = RightTop.StringValue = RightBottom.StringValue = "0";

                    // Puts focus back on the first corner with its text selected, ready for new
                    // input.
                    LeftTop.SelectText(this);
                };

            Create.Activated += new EventHandler(CreateOnClick);

            LeftTop.InputType = LeftBottom.InputType = RightBottom.InputType = RightTop.InputType = TextField.Formatter.Int;

            // One handler for all four fields; TextField raises ValueChangeEvent after validating,
            // so the handler sees the accepted text.
            LeftTop.ValueChangeEvent += OnRadiusChanged;
            RightTop.ValueChangeEvent += OnRadiusChanged;
            LeftBottom.ValueChangeEvent += OnRadiusChanged;
            RightBottom.ValueChangeEvent += OnRadiusChanged;

            // Radii range from 0 to 9999; with MinLength 1 an emptied field reverts, for example
            // deleting the last digit of 5 restores 5.
            LeftTop.MaxLength = RightBottom.MaxLength = LeftBottom.MaxLength = RightTop.MaxLength = 4;
            LeftTop.MinLength = RightBottom.MinLength = LeftBottom.MinLength = RightTop.MinLength = 1;
        }

        private void CreateOnClick(object sender, EventArgs e)
        {
            var args = new Dictionary<string, object>();
            args["topLeftRadius"] = int.Parse(LeftTop.StringValue);
            args["topRightRadius"] = int.Parse(RightTop.StringValue);
            args["bottomRightRadius"] = int.Parse(RightBottom.StringValue);
            args["bottomLeftRadius"] = int.Parse(LeftBottom.StringValue);

            ScriptProvider.Execute(ScriptMethodType.MakeRoundedRectangle, args);

            ContextManager.GetContextManager<AssistorLiteContextManager>()
                          .LogContext
                          .Append(LogType.Info, LogSubType.Engine, AssistorLogType.Rounder_Setting_Create, string.Empty, string.Empty);
        }

        private void OnRadiusChanged(object sender, EventArgs e)
        {
            var input = sender as NSTextField;

            if (!IsEachCorner)
            {
                // Example: with the checkbox off, typing 8 into RightTop sets all four fields to
                // 8; with it on, each corner keeps its own value.
                RightBottom.StringValue = LeftBottom.StringValue = RightTop.StringValue = LeftTop.StringValue = input.StringValue;
            }
        }

        /// <summary>
        /// Disposes and nulls each set outlet, so a repeated call does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (LeftTop != null)
            {
                LeftTop.Dispose();
                LeftTop = null;
            }

            if (RightTop != null)
            {
                RightTop.Dispose();
                RightTop = null;
            }

            if (LeftBottom != null)
            {
                LeftBottom.Dispose();
                LeftBottom = null;
            }

            if (RightBottom != null)
            {
                RightBottom.Dispose();
                RightBottom = null;
            }

            if (ClearAll != null)
            {
                ClearAll.Dispose();
                ClearAll = null;
            }

            if (Create != null)
            {
                Create.Dispose();
                Create = null;
            }

            if (EachCorner != null)
            {
                EachCorner.Dispose();
                EachCorner = null;
            }
        }
    }
}
