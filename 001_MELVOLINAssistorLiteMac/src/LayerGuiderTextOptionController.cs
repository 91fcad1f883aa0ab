/*
 * Edits which extra elements the text layer guide shows, using the Options object inherited from
 * OptionWindowController. OnInitialize copies eight visibility flags into checkboxes, and Close
 * writes them back before closing the window. ShowTypeInfo acts as a master switch: its six detail
 * checkboxes are enabled only while it is checked, both after a click and once at load.
 * ShowGuideLine is independent of that switch.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace MELVOLIN.Assistor.Lite.Mac
{
    /// <summary>
    /// 文字図層ガイドの追加表示要素ウィンドウコントローラです。
    /// </summary>
	[Register("LayerGuiderTextOptionController")]
	public class LayerGuiderTextOptionController : OptionWindowController
	{
        #region "Properties"

        /// <summary>
        /// ガイド線。
        /// </summary>
        [Outlet]
        NSButton ShowGuideLine { get; set; }
        
        /// <summary>
        /// 文字プロパティ。
        /// </summary>
        [Outlet]
        NSButton ShowTypeInfo { get; set; }
        
        /// <summary>
        /// フォントファミリー。
        /// </summary>
        [Outlet]
        NSButton ShowFontFamily { get; set; }
        
        /// <summary>
        /// フォントスタイル。
        /// </summary>
        [Outlet]
        NSButton ShowFontStyle { get; set; }
        
        /// <summary>
        /// フォントサイズ。
        /// </summary>
        [Outlet]
        NSButton ShowFontSize { get; set; }
        
        /// <summary>
        /// 行送り。
        /// </summary>
        [Outlet]
        NSButton ShowLineHeight { get; set; }
        
        /// <summary>
        /// フォントカラー。
        /// </summary>
        [Outlet]
        NSButton ShowFontColor { get; set; }
        
        /// <summary>
        /// 特殊効果。
        /// </summary>
        [Outlet]
        NSButton ShowEffect { get; set; }

        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public LayerGuiderTextOptionController (IntPtr handle) : base (handle)
		{
            Initialize();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public LayerGuiderTextOptionController (NSCoder coder) : base (coder)
		{
            Initialize();
		}
		
		// Call to load from the XIB/NIB file
		public LayerGuiderTextOptionController () : base ("LayerGuiderTextOption")
		{
            // Loads the nib named "LayerGuiderTextOption", which differs from this class name. The
            // Window property below expects that nib's window to be a LayerGuiderTextOption.
            Initialize();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}

        #endregion

        /// <summary>
        /// ウィンドウ
        /// </summary>
        public new LayerGuiderTextOption Window
        {
            // The cast throws InvalidCastException if the loaded window is of another type, and
            // returns null when base.Window is null.
            get { return (LayerGuiderTextOption)base.Window; }
        }

        #region Override Methods

        /// <summary>
        /// Reads Options into the outlets. The Activated handler is attached before ShowTypeInfo's
        /// State is set, but setting State in code does not send the action, so the handler is
        /// invoked by hand right after.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            ShowGuideLine.State = Options.TypeGuidelineVisibility ? NSCellStateValue.On: NSCellStateValue.Off;
            ShowTypeInfo.Activated += ShowTypeInfoChecked;
            ShowTypeInfo.State = Options.TypeInfoVisibility ? NSCellStateValue.On : NSCellStateValue.Off;
            // Passing null for both arguments works because ShowTypeInfoChecked reads neither. The
            // call must follow the State assignment above so the detail boxes reflect the stored
            // TypeInfoVisibility.
            ShowTypeInfoChecked(null, null);
            ShowEffect.State = Options.TypeEffectVisibility ? NSCellStateValue.On : NSCellStateValue.Off;
            ShowFontColor.State = Options.TypeFontColorVisibility ? NSCellStateValue.On : NSCellStateValue.Off;
            ShowFontFamily.State = Options.TypeFontFamilyVisibility ? NSCellStateValue.On: NSCellStateValue.Off;
            ShowFontSize.State = Options.TypeFontSizeVisibility ? NSCellStateValue.On : NSCellStateValue.Off;
            ShowFontStyle.State = Options.TypeFontStyleVisibility ? NSCellStateValue.On: NSCellStateValue.Off;
            ShowLineHeight.State = Options.TypeLineHeightVisibility ? NSCellStateValue.On : NSCellStateValue.Off;
        }

        /// <summary>
        /// Enables the six detail checkboxes only when ShowTypeInfo is On. Their checked states are
        /// left untouched, so unchecking the master box keeps the sub-choices and Close still saves
        /// them.
        /// </summary>
        private void ShowTypeInfoChecked(object sender, EventArgs e)
        {
            var enable = ShowTypeInfo.State == NSCellStateValue.On;
            ShowEffect.Enabled = enable;
            ShowFontColor.Enabled = enable;
            ShowFontFamily.Enabled = enable;
            ShowFontSize.Enabled = enable;
            ShowFontStyle.Enabled = enable;
            ShowLineHeight.Enabled = enable;
        }

        /// <summary>
        /// Copies all eight checkbox states back into Options, including detail boxes that are
        /// disabled, then closes. Each assignment reads one checkbox, so their order among
        /// themselves does not matter.
        /// </summary>
        public override void Close()
        {
            Options.TypeGuidelineVisibility = ShowGuideLine.State == NSCellStateValue.On;
            Options.TypeEffectVisibility = ShowEffect.State == NSCellStateValue.On;
            Options.TypeFontColorVisibility = ShowFontColor.State == NSCellStateValue.On;
            Options.TypeFontFamilyVisibility = ShowFontFamily.State == NSCellStateValue.On;
            Options.TypeFontSizeVisibility = ShowFontSize.State == NSCellStateValue.On;
            Options.TypeFontStyleVisibility = ShowFontStyle.State == NSCellStateValue.On;
            Options.TypeLineHeightVisibility = ShowLineHeight.State == NSCellStateValue.On;
            Options.TypeInfoVisibility = ShowTypeInfo.State == NSCellStateValue.On;
            base.Close();
        }

        /// <summary>
        /// Applies the same dispose-and-null pattern to each of the eight outlets. The null checks
        /// make repeated calls skip what is already released.
        /// </summary>
        private void ReleaseDesignerOutlets ()
        {
            if (ShowGuideLine != null) {
                ShowGuideLine.Dispose ();
                ShowGuideLine = null;
            }

            if (ShowTypeInfo != null) {
                ShowTypeInfo.Dispose ();
                ShowTypeInfo = null;
            }

            if (ShowFontFamily != null) {
                ShowFontFamily.Dispose ();
                ShowFontFamily = null;
            }

            if (ShowFontStyle != null) {
                ShowFontStyle.Dispose ();
                ShowFontStyle = null;
            }

            if (ShowFontSize != null) {
                ShowFontSize.Dispose ();
                ShowFontSize = null;
            }

            if (ShowLineHeight != null) {
                ShowLineHeight.Dispose ();
                ShowLineHeight = null;
            }

            if (ShowFontColor != null) {
                ShowFontColor.Dispose ();
                ShowFontColor = null;
            }

            if (ShowEffect != null) {
                ShowEffect.Dispose ();
                ShowEffect = null;
            }
        }
		#endregion
	}
}
