/*
 * Lets the user edit layer guide settings held in the Options object inherited from
 * OptionWindowController. OnInitialize copies each stored value into the XIB outlets, and Close
 * reads the outlets back into Options inside an OpenScope(true) block before closing. Most pop-ups
 * are matched to enumerations by tag, so each menu item's tag in the XIB must equal the integer
 * value of its enum member. The font size and opacity pop-ups are instead filled in code and
 * matched by title. The CreateBackground checkbox sets the enabled state of six dependent controls
 * through CreateBackgroundChanged, both on user clicks and once at load.
 */
using System;
using System.Drawing;
using System.Linq;
using MELVOLIN.Assistor.Lite.Tools;
using MELVOLIN.Common.Update;

namespace MELVOLIN.Assistor.Lite.Mac
{
    using MonoMac.AppKit;
    using MonoMac.Foundation;

    /// <summary>
    /// 図層ガイドのウィンドウです。
    /// </summary>
    [Register("LayerGuiderOptionsWindow")]
    public class LayerGuiderOptionsWindow : NSWindow
    {
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LayerGuiderOptionsWindow"/> class.
        /// </summary>
        /// <param name="handle">The handle.</param>
        public LayerGuiderOptionsWindow(IntPtr handle)
            : base(handle)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LayerGuiderOptionsWindow"/> class.
        /// </summary>
        /// <param name="coder">The coder.</param>
        [Export("initWithCoder:")]
        public LayerGuiderOptionsWindow(NSCoder coder) 
            : base(coder)
        {
            this.Initialize();
        }

        private void Initialize()
        {
        }

        #endregion

        private void ReleaseDesignerOutlets()
        {
        }
    }

    /// <summary>
    /// 図層ガイドウィンドウのウィンドウコントローラです。
    /// </summary>
    [Register("LayerGuiderOptionsWindowController")]
    public class LayerGuiderOptionsWindowController : OptionWindowController
    {
        #region Outlets

        /// <summary>
        /// アンチエイリアス。
        /// </summary>
        [Outlet]
        NSPopUpButton AntiAliasing { get; set; }

        /// <summary>
        /// 背景色。
        /// </summary>
        [Outlet]
        ColorSelectorPopupButton Background { get; set; }

        /// <summary>
        /// カラー設定。
        /// </summary>
        [Outlet]
        NSPopUpButton ColorMode { get; set; }

        /// <summary>
        /// 背景を作成。
        /// </summary>
        [Outlet]
        NSButton CreateBackground { get; set; }

        /// <summary>
        /// レイヤーグループを作成。
        /// </summary>
        [Outlet]
        NSButton CreateLayerGroups { get; set; }

        /// <summary>
        /// レイヤーとレイヤーマスクのリンクを作成。
        /// </summary>
        [Outlet]
        NSButton CreateLayerLinks { get; set; }

        /// <summary>
        /// レイヤー位置の背景を作成。
        /// </summary>
        [Outlet]
        NSButton CreatePositionBackground { get; set; }

        /// <summary>
        /// レイヤーサイズの背景を作成。
        /// </summary>
        [Outlet]
        NSButton CreateSizeBackground { get; set; }

        /// <summary>
        /// レイヤー間隔の背景を作成。
        /// </summary>
        [Outlet]
        NSButton CreateSpacingBackground { get; set; }

        /// <summary>
        /// レイヤー文字プロパティの背景を作成。
        /// </summary>
        [Outlet]
        NSButton CreateTypeInfoBackground { get; set; }

        /// <summary>
        /// 整数値で表示。
        /// </summary>
        [Outlet]
        NSButton DisplayOnlyIntegers { get; set; }

        /// <summary>
        /// フォント。
        /// </summary>
        [Outlet]
        FontFamilesPopupButton FontFamily { get; set; }

        /// <summary>
        /// フォントサイズ。
        /// </summary>
        [Outlet]
        NSPopUpButton FontSize { get; set; }

        /// <summary>
        /// 前景色。
        /// </summary>
        [Outlet]
        ColorSelectorPopupButton Foreground { get; set; }

        /// <summary>
        /// フォントを太字にする。
        /// </summary>
        [Outlet]
        NSButton IsBold { get; set; }

        /// <summary>
        /// 背景の不透明度。
        /// </summary>
        [Outlet]
        NSPopUpButton Opacity { get; set; }

        /// <summary>
        /// 基準位置。
        /// </summary>
        [Outlet]
        NSPopUpButton ReferencePointType { get; set; }

        /// <summary>
        /// ルーラー単位。
        /// </summary>
        [Outlet]
        NSPopUpButton RulerUnit { get; set; }

        /// <summary>
        /// 文字サイズ単位。
        /// </summary>
        [Outlet]
        NSPopUpButton TypeUnit { get; set; }

        #endregion

        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LayerGuiderOptionsWindowController"/> class.
        /// </summary>
        /// <param name="handle">The handle.</param>
        public LayerGuiderOptionsWindowController(IntPtr handle) 
            : base(handle)
        {
            // Every constructor path ends in Initialize, which is empty; setup placed there runs
            // whether the controller is built from a handle, decoded from a nib archive or created
            // in code.
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LayerGuiderOptionsWindowController"/> class.
        /// </summary>
        /// <param name="coder">The coder.</param>
        [Export("initWithCoder:")]
        public LayerGuiderOptionsWindowController(NSCoder coder) 
            : base(coder)
        { 
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LayerGuiderOptionsWindowController"/> class.
        /// </summary>
        public LayerGuiderOptionsWindowController()
            : base("LayerGuiderOptionsWindow")
        {
            // The parameterless constructor passes the nib name "LayerGuiderOptionsWindow" to the
            // base class, so renaming the XIB means changing this string.
            Initialize();
        }

        /// <summary>
        /// Shared initialization code
        /// </summary>
        void Initialize()
        {}

        #endregion

        /// <summary>
        /// ウィンドウ
        /// </summary>
        public new LayerGuiderOptionsWindow Window
        {
            // Hides the base Window property with a typed one. The cast passes null through when
            // base.Window is null, and throws InvalidCastException if the nib's window is not a
            // LayerGuiderOptionsWindow.
            get { return (LayerGuiderOptionsWindow)base.Window; }
        }

        #region Override Methods

        /// <summary>
        /// Pushes stored Options values into the controls. Items are added before any SelectItem
        /// call by title, because selection by title can only match items that already exist.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Activated responds only to user clicks, and setting State in code below does not
            // send the action, so the handler is also called directly once the stored state is in
            // place.
            this.CreateBackground.Activated += this.CreateBackgroundChanged;
            // Enumerable.Range(2, 100) yields 100 values, 2 through 101, so the size list runs
            // from "2" to "101". Close parses the selected title back with int.Parse.
            this.FontSize.AddItems(Enumerable.Range(2, 100).Select(i => i.ToString()).ToArray());
            // Range(1, 20) multiplied by 5 gives the twenty titles "5", "10", ... "100". A stored
            // Opacity outside that set, such as 42, has no title to match when it is selected
            // below.
            this.Opacity.AddItems(Enumerable.Range(1, 20).Select(i => (i * 5).ToString()).ToArray());
            this.FontFamily.SelectItem(Options.FontFamily);
            this.FontSize.SelectItem(Options.FontSize.ToString());
            // Each SelectItemWithTag call converts the stored enum to its integer, so the XIB tag
            // on a menu item is the only link between that entry and an enum member. Close casts
            // SelectedTag back to the same enum types.
            this.AntiAliasing.SelectItemWithTag((int)Options.AntiAliasing);
            this.Foreground.SelectItemWithTag((int)Options.Foreground);
            this.IsBold.State = Options.IsBold ? NSCellStateValue.On : NSCellStateValue.Off;
            this.RulerUnit.SelectItemWithTag((int)Options.RulerUnit);
            this.TypeUnit.SelectItemWithTag((int)Options.TypeUnit);
            this.ColorMode.SelectItemWithTag((int)Options.ColorType);
            this.DisplayOnlyIntegers.State = Options.DisplayOnlyIntegers ? NSCellStateValue.On : NSCellStateValue.Off;
            this.CreateBackground.State = Options.CreateBackground ? NSCellStateValue.On : NSCellStateValue.Off;
            this.CreatePositionBackground.State = Options.CreatePositionBackground ? NSCellStateValue.On : NSCellStateValue.Off;
            this.CreateSizeBackground.State = Options.CreateSizeBackground ? NSCellStateValue.On : NSCellStateValue.Off;
            this.CreateSpacingBackground.State = Options.CreateSpacingBackground ? NSCellStateValue.On : NSCellStateValue.Off;
            this.CreateTypeInfoBackground.State = Options.CreateTypeInfoBackground ? NSCellStateValue.On : NSCellStateValue.Off;
            // Runs the enable logic after CreateBackground's State has been assigned, so the
            // dependent controls start enabled or disabled to match the stored value. Called
            // before that assignment, it would read the nib's default state instead.
            CreateBackgroundChanged(null, EventArgs.Empty);
            this.ReferencePointType.SelectItemWithTag((int)Options.ReferencePointType);
            this.Background.SelectItemWithTag((int)Options.Background);
            // Selection by title again: Opacity.ToString() must equal one of the generated titles,
            // for example 35 matches "35".
            this.Opacity.SelectItem(Options.Opacity.ToString());
            this.CreateLayerLinks.State = Options.CreateLayerLinks ? NSCellStateValue.On : NSCellStateValue.Off;
            this.CreateLayerGroups.State = Options.CreateLayerGroups ? NSCellStateValue.On : NSCellStateValue.Off;
        }

        /// <summary>
        /// Enables the four per-element background checkboxes and the background color and opacity
        /// pop-ups only while CreateBackground is checked. Neither argument is read, so it can be
        /// called directly with null. Disabling leaves their State unchanged, so Close still saves
        /// their values when the master box is off.
        /// </summary>
        private void CreateBackgroundChanged(object sender, EventArgs e)
        {
            var enable = this.CreateBackground.State == NSCellStateValue.On;
            this.CreatePositionBackground.Enabled = enable;
            this.CreateSizeBackground.Enabled = enable;
            this.CreateSpacingBackground.Enabled = enable;
            this.CreateTypeInfoBackground.Enabled = enable;
            this.Background.Enabled = enable;
            this.Opacity.Enabled = enable;
        }

        /// <summary>
        /// Close this instance.
        /// </summary>
        public override void Close()
        {
            // Every Options write happens inside this using block, so the scope is disposed only
            // after all fields have been assigned and before base.Close runs.
            using (var scope = Options.OpenScope(true))
            {
                Options.FontFamily = this.FontFamily.SelectedItem.Title;
                // int.Parse succeeds because each FontSize title was generated from an integer. A
                // non-numeric title would throw FormatException here; base.Close would then not be
                // reached and the window would stay open.
                Options.FontSize = int.Parse(this.FontSize.SelectedItem.Title);
                // Casting SelectedTag to an enum never throws. A tag with no matching member
                // becomes an undefined enum value instead.
                Options.AntiAliasing = (AntialiasingType)this.AntiAliasing.SelectedTag;
                Options.Foreground = (LayerGuiderColor)this.Foreground.SelectedTag;
                Options.IsBold = this.IsBold.State == NSCellStateValue.On;
                Options.RulerUnit = (LayerGuiderRulerUnit)this.RulerUnit.SelectedTag;
                Options.TypeUnit = (LayerGuiderTypeUnit)this.TypeUnit.SelectedTag;
                Options.ColorType = (LayerGuiderColorType)this.ColorMode.SelectedTag;
                Options.DisplayOnlyIntegers = this.DisplayOnlyIntegers.State == NSCellStateValue.On;
                Options.CreateBackground = this.CreateBackground.State == NSCellStateValue.On;
                Options.CreatePositionBackground = this.CreatePositionBackground.State == NSCellStateValue.On;
                Options.CreateSizeBackground = this.CreateSizeBackground.State == NSCellStateValue.On;
                Options.CreateSpacingBackground = this.CreateSpacingBackground.State == NSCellStateValue.On;
                Options.CreateTypeInfoBackground = this.CreateTypeInfoBackground.State == NSCellStateValue.On;
                Options.ReferencePointType = (AlignmentType)this.ReferencePointType.SelectedTag;
                Options.Background = (LayerGuiderColor)this.Background.SelectedTag;
                Options.Opacity = int.Parse(this.Opacity.SelectedItem.Title);
                Options.CreateLayerLinks = this.CreateLayerLinks.State == NSCellStateValue.On;
                Options.CreateLayerGroups = this.CreateLayerGroups.State == NSCellStateValue.On;
            }
            base.Close();
        }

        #endregion

        /// <summary>
        /// Disposes each outlet's managed wrapper and clears the property. The null checks skip
        /// outlets that are already released, so a second call does nothing more.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (this.ReferencePointType != null)
            {
                this.ReferencePointType.Dispose();
                this.ReferencePointType = null;
            }

            if (this.AntiAliasing != null)
            {
                this.AntiAliasing.Dispose();
                this.AntiAliasing = null;
            }

            if (this.Background != null)
            {
                this.Background.Dispose();
                this.Background = null;
            }

            if (this.ColorMode != null)
            {
                this.ColorMode.Dispose();
                this.ColorMode = null;
            }

            if (this.CreateBackground != null)
            {
                this.CreateBackground.Dispose();
                this.CreateBackground = null;
            }

            if (this.CreateLayerGroups != null)
            {
                this.CreateLayerGroups.Dispose();
                this.CreateLayerGroups = null;
            }

            if (this.CreateLayerLinks != null)
            {
                this.CreateLayerLinks.Dispose();
                this.CreateLayerLinks = null;
            }

            if (this.CreatePositionBackground != null)
            {
                this.CreatePositionBackground.Dispose();
                this.CreatePositionBackground = null;
            }

            if (this.CreateSizeBackground != null)
            {
                this.CreateSizeBackground.Dispose();
                this.CreateSizeBackground = null;
            }

            if (this.CreateSpacingBackground != null)
            {
                this.CreateSpacingBackground.Dispose();
                this.CreateSpacingBackground = null;
            }

            if (this.CreateTypeInfoBackground != null)
            {
                this.CreateTypeInfoBackground.Dispose();
                this.CreateTypeInfoBackground = null;
            }

            if (this.DisplayOnlyIntegers != null)
            {
                this.DisplayOnlyIntegers.Dispose();
                this.DisplayOnlyIntegers = null;
            }

            if (this.FontFamily != null)
            {
                this.FontFamily.Dispose();
                this.FontFamily = null;
            }

            if (this.FontSize != null)
            {
                this.FontSize.Dispose();
                this.FontSize = null;
            }

            if (this.Foreground != null)
            {
                this.Foreground.Dispose();
                this.Foreground = null;
            }

            if (this.IsBold != null)
            {
                this.IsBold.Dispose();
                this.IsBold = null;
            }

            if (this.Opacity != null)
            {
                this.Opacity.Dispose();
                this.Opacity = null;
            }

            if (this.RulerUnit != null)
            {
                this.RulerUnit.Dispose();
                this.RulerUnit = null;
            }

            if (this.TypeUnit != null)
            {
                this.TypeUnit.Dispose();
                this.TypeUnit = null;
            }
        }
    }
}
