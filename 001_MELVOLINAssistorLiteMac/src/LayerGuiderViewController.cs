/*
 * Supplies the Mac interface pieces of a layer guide tool. Two popup buttons fill their menus as
 * soon as they are built: one with a swatch image for each LayerGuiderColor value, tagged with
 * that value's integer, and the other with a title for each installed font family.
 * SheetWindowController shows its window as a sheet on MainWindow.Instance and, on Close, ends the
 * sheet before running an optional callback. LayerGuiderViewController wires its outlet buttons
 * once the view loads, so each click builds a new option sheet that is handed the controller's
 * single Options object before it is shown.
 */
using System;
using System.Linq;
using MonoMac.AppKit;
using MonoMac.Foundation;
using System.Collections.Generic;
using MELVOLIN.Assistor.Lite.Tools;
using MELVOLIN.Assistor.Lite.Engine;
      
      
namespace MELVOLIN.Assistor.Lite.Mac {      
    [Register("ColorSelectorPopupButton")]
    public class ColorSelectorPopupButton : NSPopUpButton
    {
        /// <summary>
        /// Holds the swatch items in the same order they were added to the menu.
        /// </summary>
        NSMenuItem[] items;

        public ColorSelectorPopupButton()
        {
            OnInitialized();
        }

        public ColorSelectorPopupButton(IntPtr handle) : base(handle)
        {
            OnInitialized();
        }

        [Export("initWithCoder:")]
        public ColorSelectorPopupButton(NSCoder coder) : base(coder)
        {
            // Only this archive-loading path sets image-only display; the items have empty titles,
            // so the swatch is all that shows.
            this.ImagePosition = NSCellImagePosition.ImageOnly;
            OnInitialized();
        }

        void OnInitialized()
        {
            List<NSMenuItem> list = new List<NSMenuItem>();

            // Enum.GetValues returns the values sorted by their underlying number, so the menu
            // order follows the numeric order of the enum.
            foreach (var color in (LayerGuiderColor[])Enum.GetValues(typeof(LayerGuiderColor)))
            {
                // The bitmap is disposed once ConvertToNSImage has written it out as PNG, so the
                // menu keeps only the NSImage.
                using (var bitmap = GetBitmap(color, 14, 14))
                {
                    var image = ConvertToNSImage(bitmap);
                    var item = new NSMenuItem();
                    item.Title = string.Empty;
                    item.Image = image;
                    // The tag carries the enum's integer value, so a selected item maps back to
                    // its LayerGuiderColor by casting the tag.
                    item.Tag = (int)color;
                    list.Add(item);
                    this.Menu.AddItem(item);
                }
            }

            items = list.ToArray();
        }

        /// <summary>
        /// Round-trips the image through PNG in memory. The stream is rewound so NSImage reads from
        /// the first byte. Any exception while saving or loading returns null rather than
        /// propagating, which leaves that menu item without an image.
        /// </summary>
        public static NSImage ConvertToNSImage(System.Drawing.Image img)
        {
            try
            {
                using (var stream = new System.IO.MemoryStream())
                {
                    img.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    stream.Seek(0, System.IO.SeekOrigin.Begin);
                    return NSImage.FromStream(stream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fills the whole bitmap with the colour and draws a one-pixel black border. The rectangle
        /// is width-1 by height-1 because DrawRectangle's outline includes its right and bottom
        /// edges, so a 14x14 bitmap gets a border from pixel 0 to 13. The caller owns the returned
        /// bitmap and must dispose it.
        /// </summary>
        public System.Drawing.Bitmap GetBitmap(LayerGuiderColor color, int width, int height)
        {
            var bitmap = new System.Drawing.Bitmap(width, height);

            using (var g = System.Drawing.Graphics.FromImage(bitmap))
            {
                g.Clear(GetColor(color));
                using (var pen = new System.Drawing.Pen(System.Drawing.Color.Black, 1))
                    g.DrawRectangle(pen, new System.Drawing.Rectangle(0, 0, width - 1, height - 1));
            }

            return bitmap;
        }

        /// <summary>
        /// Maps each named colour to an opaque ARGB value; a value without a case falls through to
        /// Transparent.
        /// </summary>
        private System.Drawing.Color GetColor(LayerGuiderColor value)
        {
            switch (value)
            {
                case LayerGuiderColor.Red: return System.Drawing.Color.FromArgb(255, 248, 48, 48);
                case LayerGuiderColor.Orange: return System.Drawing.Color.FromArgb(255, 255, 161, 40);
                case LayerGuiderColor.Green: return System.Drawing.Color.FromArgb(255, 168, 246, 17);
                case LayerGuiderColor.Blue: return System.Drawing.Color.FromArgb(255, 54, 196, 255);
                case LayerGuiderColor.Violet: return System.Drawing.Color.FromArgb(255, 180, 0, 255);
                case LayerGuiderColor.Pink: return System.Drawing.Color.FromArgb(255, 255, 0, 156);
                case LayerGuiderColor.White: return System.Drawing.Color.FromArgb(255, 255, 255, 255);
                case LayerGuiderColor.Black: return System.Drawing.Color.FromArgb(255, 0, 0, 0);
            }

            return System.Drawing.Color.Transparent;
        }
    }

    [Register("FontFamilesPopupButton")]
    public class FontFamilesPopupButton : NSPopUpButton
    {
        public FontFamilesPopupButton()
        {
            OnInitialized();
        }

        public FontFamilesPopupButton(IntPtr handle) : base(handle)
        {
            OnInitialized();
        }

        [Export("initWithCoder:")]
        public FontFamilesPopupButton(NSCoder coder) : base(coder)
        {
            OnInitialized();
        }

        void OnInitialized()
        {
            // Adds one item per family name, in the order the font manager returns them. The items
            // carry no tag, so a selection is identified by its title.
            foreach (string strName in NSFontManager.SharedFontManager.AvailableFontFamilies)
            {
                NSMenuItem item = new NSMenuItem();
                item.Title = strName;
                this.Menu.AddItem(item);
            }
        }
    }

    public abstract class SheetWindowController : NSWindowController
    {
        /// <summary>
        /// The window the sheet was begun with, kept so that Close ends that same sheet.
        /// </summary>
        private NSWindow baseWindow;
        /// <summary>
        /// Optional callback passed to ShowOption, run after the sheet ends.
        /// </summary>
        private NSAction CloseHandler;

        public SheetWindowController(IntPtr handle) : base(handle)
        {
            this.Initialize();
        }

        [Export("initWithCoder:")]
        public SheetWindowController(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        public SheetWindowController(String name) : base(name)
        {
            this.Initialize();
        }
        
        private void Initialize()
        {
            // Close버튼의 이벤트를 가로 채서 virtual Close 처리
            var closeButton = Window.ContentView.Subviews.OfType<NSButton>().FirstOrDefault(b => b.AlternateTitle == "Close");
            // Only a direct subview of the content view whose alternate title is "Close" is
            // hooked; if there is none, no button is routed to Close.
            if (closeButton != null)
            {
                closeButton.Activated += (sender, e) => {
                    this.Close();
                };
            }
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
        }

        /// <summary>
        /// Hook for subclasses, called by ShowOption before the sheet appears, so setup that reads
        /// Options or the window happens first.
        /// </summary>
        protected virtual void OnInitialize()
        {

        }

        /// <summary>
        /// OnInitialize runs first, then the callback is stored and the window remembered, and only
        /// then is the sheet attached to MainWindow.Instance.
        /// </summary>
        public virtual void ShowOption(NSAction closeHandler = null)
        {
            this.OnInitialize();
            this.CloseHandler = closeHandler;

            baseWindow = this.Window;

            NSApplication.SharedApplication.BeginSheet(this.Window, MainWindow.Instance);
        }

        /// <summary>
        /// Ends the sheet first so the main window is released before the callback runs. The
        /// callback goes through InvokeOnMainThread, and base.Close then closes the window.
        /// </summary>
        public override void Close()
        {
            NSApplication.SharedApplication.EndSheet(baseWindow);

            if (this.CloseHandler != null)
            {
                this.InvokeOnMainThread(CloseHandler);
            }

            base.Close();
        }
    }

    /// <summary>
    /// The Layer Guider tool: its panel opens the option sheets on the tool's options.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(ILiteTool))]
    [System.ComponentModel.Composition.ExportMetadata("Name", "Layer Guider")]
    [System.ComponentModel.Composition.ExportMetadata("IconSelected", "tab_layer.png")]
    [System.ComponentModel.Composition.ExportMetadata("Height", 190.0)]
    [Register("LayerGuiderViewController")]
    public class LayerGuiderViewController : NSViewController, ILiteTool
    {
        public LayerGuiderViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public LayerGuiderViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the interface named LayerDescriptor from the main bundle.
        /// </summary>
        public LayerGuiderViewController() : base("LayerDescriptor", NSBundle.MainBundle)
        {
            Initialize();
        }

        /// <summary>
        /// The options every sheet edits, read from the settings when the tool is created.
        /// </summary>
        public LayerGuiderOptions Options { get; private set; }

        void Initialize()
        {
            // Each controller gets its own options object, which every sheet it opens then shares.
            Options = new LayerGuiderOptions();
        }

        public new LayerDescriptor View
        {
            // Casts the loaded view; the cast throws if the view is not a LayerDescriptor.
            get { return (LayerDescriptor)base.View; }
        }

        [Outlet]
        NSButton GeneralOptionButton { get; set; }

        [Outlet]
        NSButton TextOptionButton { get; set; }

        [Outlet]
        NSButton SizeOptionButton { get; set; }

        [Outlet]
        NSButton DistanceOptionButton { get; set; }

        [Outlet]
        NSButton PositionOptionButton { get; set; }

        [Outlet]
        NSButton GuideBoxOptionButton { get; set; }

        [Outlet]
        NSButton SnipsOptionButton { get; set; }

        public override void LoadView()
        {
            // base.LoadView must run first so the outlets are connected before handlers are
            // attached to them.
            base.LoadView();
            // A sheet adds its items and handlers when shown, so each click makes a new one.
            GeneralOptionButton.Activated += (sender, e) => ShowOption(new LayerGuiderOptionsWindowController());
            TextOptionButton.Activated += (sender, e) => ShowOption(new LayerGuiderTextOptionController());
            SizeOptionButton.Activated += (sender, e) => ShowOption(new LayerGuiderSizeOptionController());
            DistanceOptionButton.Activated += (sender, e) => ShowOption(new LayerGuiderDistanceOptionController());
            PositionOptionButton.Activated += (sender, e) => ShowOption(new LayerGuiderPositionOptionController());
            GuideBoxOptionButton.Activated += (sender, e) => ShowOption(new LayerGuiderGuideBoxOptionController());
            SnipsOptionButton.Activated += (sender, e) => ShowOption(new LayerGuiderSnipsOptionController());
        }

        /// <summary>
        /// Assigns the shared options before ShowOption so that the sheet's OnInitialize sees them.
        /// Because every sheet references the same object, a change made in one sheet is visible to
        /// the next.
        /// </summary>
        void ShowOption(OptionWindowController sheet)
        {
            sheet.Options = Options;
            sheet.ShowOption();
        }
    }
}
