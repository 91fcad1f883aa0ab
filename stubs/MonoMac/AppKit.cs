// Stand-in for the MonoMac Cocoa bindings (MonoMac.AppKit), which exist only on macOS.
// Only the members that the app and MELVOLIN.Common call are here; the event source in
// EventSource.cs plays the mouse and keyboard.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using MonoMac.CoreGraphics;
using MonoMac.Foundation;

namespace MonoMac.AppKit
{
	public enum NSCellStateValue { Off = 0, On = 1 }
	public enum NSWindowLevel { Normal = 0, ModalPanel = 8 }
	[Flags] public enum NSWindowStyle { Titled = 1 }
	public enum NSBackingStore { Buffered = 2 }
	public enum NSToolbarDisplayMode { Icon }
	public enum NSToolbarSizeMode { Small }
	public enum NSCellImagePosition { ImageOnly }
	public enum NSPanelButtonType { Cancel = 0, Ok = 1 }
	public enum NSBitmapImageFileType { Gif, Jpeg, Png }
	public enum NSProgressIndicatorStyle { Bar }
	public enum NSViewLayerContentsPlacement { TopLeft }
	public enum NSBoxType { NSBoxCustom }
	public enum NSBorderType { NoBorder }
	[Flags] public enum NSDragOperation { None = 0, Copy = 1 }

	public delegate NSToolbarItem NSToolbarWillInsert (NSToolbar toolbar, string itemIdentifier, bool willBeInserted);
	public delegate string[] NSToolbarIdentifiers (NSToolbar toolbar);

	public class NSEvent : NSObject { }

	public class NSResponder : NSObject
	{
		public NSResponder () { }
		public NSResponder (IntPtr handle) : base (handle) { }
		public NSResponder (NSCoder coder) : base (coder) { }

		public virtual void MouseDown (NSEvent theEvent) { }
		public virtual void MouseEntered (NSEvent theEvent) { }
		public virtual void MouseExited (NSEvent theEvent) { }
	}

	public class NSApplicationDelegate : NSObject
	{
		public virtual void FinishedLaunching (NSObject notification) { }
		public virtual bool ApplicationShouldTerminateAfterLastWindowClosed (NSApplication sender) { return false; }
	}

	public class NSApplication : NSResponder
	{
		public static NSApplication SharedApplication { get; private set; }

		internal readonly List<NSWindow> Windows = new List<NSWindow> ();
		internal bool Terminated;

		[Outlet]
		public NSApplicationDelegate Delegate { get; set; }
		public NSMenu MainMenu { get; set; }
		public NSWindow MainWindow { get; internal set; }
		public NSWindow KeyWindow { get; internal set; }

		/// <summary>Starts a new application; each call begins with no windows.</summary>
		public static void Init ()
		{
			SharedApplication = new NSApplication ();
			MainLoop.Thread = System.Threading.Thread.CurrentThread;
		}

		/// <summary>Loads MainMenu.xib, launches the delegate and serves the event source until the app ends.</summary>
		public static void Main (string[] args)
		{
			var app = SharedApplication;
			Nib.Load ("MainMenu", app);
			if (app.Delegate != null)
				app.Delegate.FinishedLaunching (new NSNotification ());
			EventSource.Run (app);
		}

		public void BeginSheet (NSWindow sheet, NSWindow docWindow)
		{
			if (docWindow != null) {
				docWindow.AttachedSheet = sheet;
				sheet.SheetParent = docWindow;
			}
			sheet.Order (true);
		}

		public void EndSheet (NSWindow sheet)
		{
			if (sheet.SheetParent != null && sheet.SheetParent.AttachedSheet == sheet)
				sheet.SheetParent.AttachedSheet = null;
			sheet.SheetParent = null;
		}
	}

	public class NSView : NSResponder
	{
		readonly List<NSView> subviews = new List<NSView> ();

		public NSView () { }
		public NSView (IntPtr handle) : base (handle) { }
		public NSView (NSCoder coder) : base (coder) { }
		public NSView (RectangleF frame) { Frame = frame; }

		/// <summary>The top view of a loaded XIB: a panel, whose parent the XIB does not lay out.</summary>
		internal bool NibRoot;

		public RectangleF Frame { get; set; }
		public bool Hidden { get; set; }
		public NSView Superview { get; private set; }
		public NSView[] Subviews { get { return subviews.ToArray (); } }
		public NSViewLayerContentsPlacement LayerContentsPlacement { get; set; }

		public void AddSubview (NSView view)
		{
			view.RemoveFromSuperview ();
			view.Superview = this;
			subviews.Add (view);
		}

		public void RemoveFromSuperview ()
		{
			if (Superview != null)
				Superview.subviews.Remove (this);
			Superview = null;
		}

		public void SetFrameSize (SizeF size) { Frame = new RectangleF (Frame.Location, size); }

		/// <summary>
		/// Registers nothing in this stub, unlike Cocoa, where a view receives drag calls only for
		/// the types it has registered.
		/// </summary>
		public void RegisterForDraggedTypes (string[] newTypes) { }

		public virtual NSDragOperation DraggingEntered (NSDraggingInfo sender) { return NSDragOperation.None; }
		public virtual bool PerformDragOperation (NSDraggingInfo sender) { return false; }

		internal virtual string Text { get { return null; } }
	}

	public class NSCell : NSObject
	{
		public NSCell () { Enabled = true; }

		internal NSControl Control;
		internal string Type;

		public NSCellStateValue State { get; set; }
		public int Tag { get; set; }
		public string Title { get; set; }
		public string StringValue { get; set; }
		public bool Enabled { get; set; }
		public event EventHandler Activated;

		internal void RaiseActivated () { if (Activated != null) Activated (this, EventArgs.Empty); }

		/// <summary>A click as the user makes it: a checkbox flips, a radio button turns on.</summary>
		internal void Flip ()
		{
			if (Type == "check")
				State = State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
			else if (Type == "radio")
				State = NSCellStateValue.On;
		}
	}

	public class NSButtonCell : NSCell { }

	public class NSControl : NSView
	{
		string stringValue = string.Empty;

		public NSControl () { Enabled = true; }
		public NSControl (IntPtr handle) : base (handle) { Enabled = true; }
		public NSControl (NSCoder coder) : base (coder) { Enabled = true; }
		public NSControl (RectangleF frame) : base (frame) { Enabled = true; }

		public bool Enabled { get; set; }
		public NSFont Font { get; set; }
		public event EventHandler Activated;

		public virtual string StringValue {
			get { return stringValue; }
			set { stringValue = value ?? string.Empty; }
		}

		/// <summary>Like Cocoa's intValue: the leading digits, else 0.</summary>
		public int IntegerValue {
			get {
				int value;
				var digits = new string (StringValue.Trim ().TakeWhile ((c, i) => char.IsDigit (c) || (i == 0 && c == '-')).ToArray ());
				return int.TryParse (digits, out value) ? value : 0;
			}
			set { StringValue = value.ToString (); }
		}

		/// <summary>
		/// Leaves Frame unchanged in this stub, whereas Cocoa resizes the control to fit its
		/// content.
		/// </summary>
		public void SizeToFit () { }

		public virtual void PerformClick (NSObject sender) { RaiseActivated (); }

		/// <summary>Clicking a control sends its action, as Cocoa's mouse tracking does.</summary>
		public override void MouseDown (NSEvent theEvent) { PerformClick (this); }

		internal void RaiseActivated () { if (Activated != null) Activated (this, EventArgs.Empty); }

		internal override string Text { get { return StringValue; } }
	}

	public class NSTextField : NSControl
	{
		public NSTextField () { }
		public NSTextField (IntPtr handle) : base (handle) { }
		public NSTextField (NSCoder coder) : base (coder) { }
		public NSTextField (RectangleF frame) : base (frame) { }

		/// <summary>A field made in code is editable, as in Cocoa; a XIB's says so in its cell.</summary>
		public bool Editable { get; set; } = true;
		public bool Bordered { get; set; }
		public bool Bezeled { get; set; }
		public bool DrawsBackground { get; set; }

		/// <summary>Raised only when the user edits the text, never by setting StringValue in code.</summary>
		public event EventHandler Changed;

		/// <summary>
		/// Selects nothing in this stub; Cocoa selects all of the field's text.
		/// </summary>
		public void SelectText (NSObject sender) { }

		public override void MouseDown (NSEvent theEvent) { }

		internal virtual void Type (string text)
		{
			StringValue = text;
			if (Changed != null)
				Changed (this, EventArgs.Empty);
		}
	}

	public class NSButton : NSControl
	{
		public NSButton () { Init (); }
		public NSButton (IntPtr handle) : base (handle) { Init (); }
		public NSButton (NSCoder coder) : base (coder) { Init (); }

		void Init ()
		{
			Cell = new NSButtonCell { Control = this };
		}

		public NSButtonCell Cell { get; private set; }
		public string Title { get { return Cell.Title; } set { Cell.Title = value; } }
		public string AlternateTitle { get; set; }
		public NSCellStateValue State { get { return Cell.State; } set { Cell.State = value; } }
		public NSCellImagePosition ImagePosition { get; set; }

		public override void PerformClick (NSObject sender)
		{
			Cell.Flip ();
			RaiseActivated ();
			Cell.RaiseActivated ();
		}

		internal override string Text {
			get { return Cell.Type == "check" || Cell.Type == "radio" ? Title + " " + State.ToString ().ToLower () : Title; }
		}
	}

	public class NSPopUpButton : NSButton
	{
		int selected;

		public NSPopUpButton () { Menu = new NSMenu (); }
		public NSPopUpButton (IntPtr handle) : base (handle) { Menu = new NSMenu (); }
		public NSPopUpButton (NSCoder coder) : base (coder) { Menu = new NSMenu (); }

		public NSMenu Menu { get; private set; }

		public void AddItems (string[] itemTitles)
		{
			foreach (var title in itemTitles)
				Menu.AddItem (new NSMenuItem (title));
		}

		public NSMenuItem SelectedItem {
			get { return selected >= 0 && selected < Menu.Count ? Menu.ItemArray () [selected] : null; }
		}

		public int SelectedTag { get { return SelectedItem == null ? -1 : SelectedItem.Tag; } }

		/// <summary>Selects the item with that title; with none, nothing is selected.</summary>
		public void SelectItem (string title) { selected = Array.FindIndex (Menu.ItemArray (), i => i.Title == title); }

		public bool SelectItemWithTag (int tag)
		{
			selected = Array.FindIndex (Menu.ItemArray (), i => i.Tag == tag);
			return selected >= 0;
		}

		/// <summary>
		/// Does nothing in this stub, so neither the action nor any cell event fires; Cocoa pops up
		/// the menu.
		/// </summary>
		public override void PerformClick (NSObject sender) { }

		/// <summary>The user picks the item with that title (else, for image items, that tag) from the menu.</summary>
		internal bool Choose (string title)
		{
			int tag;
			var index = Array.FindIndex (Menu.ItemArray (), i => i.Title == title);
			if (index < 0 && int.TryParse (title, out tag))
				index = Array.FindIndex (Menu.ItemArray (), i => i.Tag == tag);
			if (index < 0)
				return false;
			selected = index;
			RaiseActivated ();
			return true;
		}

		internal override string Text {
			get { return SelectedItem == null ? null : SelectedItem.Title == string.Empty ? "tag " + SelectedItem.Tag : SelectedItem.Title; }
		}
	}

	public class NSComboBox : NSTextField
	{
		internal readonly List<string> Values = new List<string> ();

		public NSComboBox (NSCoder coder) : base (coder) { }

		public int SelectedIndex { get; private set; }
		public NSObject WeakDelegate { get; set; }
		public NSCell SelectedCell { get { return new NSCell { StringValue = StringValue }; } }

		public void SelectItem (int index)
		{
			SelectedIndex = index;
			StringValue = Values [index];
		}

		internal override void Type (string text)
		{
			SelectedIndex = Values.IndexOf (text);
			base.Type (text);
		}

		/// <summary>The user picks a value from the list: the action is sent and the delegate told.</summary>
		internal bool Choose (string title)
		{
			var index = Values.IndexOf (title);
			if (index < 0)
				return false;
			SelectItem (index);
			RaiseActivated ();
			if (WeakDelegate != null) {
				var method = WeakDelegate.GetType ().GetMethods ().FirstOrDefault (m => m.GetCustomAttributes (typeof (ExportAttribute), true)
					.Cast<ExportAttribute> ().Any (a => a.Selector == "comboBoxSelectionDidChange:"));
				if (method != null)
					method.Invoke (WeakDelegate, new object[] { new NSNotification () });
			}
			return true;
		}
	}

	public class NSMatrix : NSControl
	{
		internal readonly List<NSCell> CellList = new List<NSCell> ();

		public NSMatrix (NSCoder coder) : base (coder) { }

		public NSCell[] Cells { get { return CellList.ToArray (); } }

		/// <summary>A click on one radio cell turns it on and every other cell off.</summary>
		internal void Click (NSCell cell)
		{
			foreach (var other in CellList)
				other.State = other == cell ? NSCellStateValue.On : NSCellStateValue.Off;
			RaiseActivated ();
			cell.RaiseActivated ();
		}

		internal override string Text {
			get { var on = CellList.FirstOrDefault (c => c.State == NSCellStateValue.On); return on == null ? null : on.Title; }
		}
	}

	public class NSColorSpace : NSObject
	{
		public static readonly NSColorSpace DeviceRGBColorSpace = new NSColorSpace ();
	}

	/// <summary>A colour in the device RGB space, or a grey in the device white space.</summary>
	public class NSColor : NSObject
	{
		float r, g, b, a;
		bool white;

		public static NSColor White { get { return FromDeviceRgba (1, 1, 1, 1); } }

		public static NSColor FromDeviceRgba (float red, float green, float blue, float alpha)
		{
			return new NSColor { r = red, g = green, b = blue, a = alpha };
		}

		internal static NSColor FromDeviceWhite (float white, float alpha)
		{
			return new NSColor { r = white, g = white, b = white, a = alpha, white = true };
		}

		/// <summary>As in Cocoa, only a colour in an RGB space has RGB components.</summary>
		public void GetRgba (out float red, out float green, out float blue, out float alpha)
		{
			if (white)
				throw new InvalidOperationException ("-getRed:green:blue:alpha: not valid for a colour in the device white space; need to first convert colorspace");
			red = r; green = g; blue = b; alpha = a;
		}

		/// <summary>
		/// The space argument is ignored in this stub, and the result is always a device RGB copy,
		/// which also makes a grey convertible.
		/// </summary>
		public NSColor UsingColorSpace (NSColorSpace space) { return FromDeviceRgba (r, g, b, a); }

		public override string ToString () { return string.Format ("{0} {1} {2}", Math.Round (r * 255), Math.Round (g * 255), Math.Round (b * 255)); }
	}

	public class NSColorWell : NSControl
	{
		public NSColorWell (NSCoder coder) : base (coder) { Color = NSColor.White; }

		public NSColor Color { get; set; }

		public override void PerformClick (NSObject sender) { }

		internal override string Text { get { return Color.ToString (); } }
	}

	public class NSImage : NSObject
	{
		readonly string fileName;
		Image image;

		public NSImage (string fileName) { this.fileName = fileName; }
		/// <summary>
		/// The size argument is ignored in this stub; Cocoa uses it as the image's size in points.
		/// </summary>
		public NSImage (CGImage cgImage, SizeF size) { image = cgImage.Image; }
		NSImage (Image image) { this.image = image; }

		public static NSImage FromStream (Stream stream) { return new NSImage (Image.FromStream (stream)); }

		internal Image Image { get { return image ?? (image = Image.FromFile (fileName)); } }

		public NSData AsTiff ()
		{
			using (var stream = new MemoryStream ()) {
				Image.Save (stream, System.Drawing.Imaging.ImageFormat.Tiff);
				return new NSData { Bytes = stream.ToArray () };
			}
		}
	}

	public class NSBitmapImageRep : NSObject
	{
		readonly NSData data;

		public NSBitmapImageRep (NSData data) { this.data = data; }

		/// <summary>
		/// properties are ignored in this stub, so options such as a JPEG compression factor have
		/// no effect, unlike Cocoa.
		/// </summary>
		public NSData RepresentationUsingTypeProperties (NSBitmapImageFileType storageType, NSDictionary properties)
		{
			var format = storageType == NSBitmapImageFileType.Gif ? System.Drawing.Imaging.ImageFormat.Gif
				: storageType == NSBitmapImageFileType.Png ? System.Drawing.Imaging.ImageFormat.Png : System.Drawing.Imaging.ImageFormat.Jpeg;
			using (var input = new MemoryStream (data.Bytes))
			using (var image = Image.FromStream (input))
			using (var output = new MemoryStream ()) {
				image.Save (output, format);
				return new NSData { Bytes = output.ToArray () };
			}
		}
	}

	public class NSImageView : NSControl
	{
		public NSImageView (IntPtr handle) : base (handle) { }
		public NSImageView (NSCoder coder) : base (coder) { }

		public NSImage Image { get; set; }

		public override void MouseDown (NSEvent theEvent) { }
	}

	public class NSPasteboardItem : NSObject
	{
		internal string FileUrl;

		public string GetStringForType (string type) { return type == "public.file-url" ? FileUrl : null; }
	}

	public class NSPasteboard : NSObject
	{
		public string[] Types { get; internal set; }
		public NSPasteboardItem[] PasteboardItems { get; internal set; }
	}

	public class NSDraggingInfo : NSObject
	{
		public NSPasteboard DraggingPasteboard { get; internal set; }
	}

	public class NSFont : NSObject
	{
		/// <summary>
		/// Both ignore the size and return a new empty font, whereas Cocoa returns the system font
		/// at that size.
		/// </summary>
		public static NSFont BoldSystemFontOfSize (float fontSize) { return new NSFont (); }
		public static NSFont ControlContentFontOfSize (float fontSize) { return new NSFont (); }
	}

	public class NSFontManager : NSObject
	{
		static readonly NSFontManager shared = new NSFontManager ();

		public static NSFontManager SharedFontManager { get { return shared; } }

		/// <summary>The font families installed on this machine.</summary>
		public string[] AvailableFontFamilies {
			get {
				using (var fonts = new System.Drawing.Text.InstalledFontCollection ())
					return fonts.Families.Select (f => f.Name).ToArray ();
			}
		}
	}

	public class NSBox : NSView
	{
		public NSBox (RectangleF frame) : base (frame) { }

		public NSBoxType BoxType { get; set; }
		public NSBorderType BorderType { get; set; }
		public NSColor FillColor { get; set; }
	}

	public class NSProgressIndicator : NSView
	{
		public NSProgressIndicator (RectangleF frame) : base (frame) { Indeterminate = true; MaxValue = 100; }

		public double MaxValue { get; set; }
		public double DoubleValue { get; set; }
		public bool Indeterminate { get; set; }
		public NSProgressIndicatorStyle Style { get; set; }

		/// <summary>
		/// Both do nothing in this stub; Cocoa starts and stops the indicator's animation.
		/// </summary>
		public void StartAnimation (NSObject sender) { }
		public void StopAnimation (NSObject sender) { }

		internal override string Text { get { return Indeterminate ? "indeterminate" : DoubleValue + "/" + MaxValue; } }
	}

	public class NSMenu : NSObject
	{
		readonly List<NSMenuItem> items = new List<NSMenuItem> ();

		public int Count { get { return items.Count; } }

		public void AddItem (NSMenuItem newItem) { items.Add (newItem); }
		public NSMenuItem[] ItemArray () { return items.ToArray (); }
	}

	public class NSMenuItem : NSObject
	{
		public NSMenuItem () { Enabled = true; Title = string.Empty; }
		public NSMenuItem (string title) : this () { Title = title; }

		public string Title { get; set; }
		public bool Enabled { get; set; }
		public NSCellStateValue State { get; set; }
		public int Tag { get; set; }
		public NSImage Image { get; set; }
		public NSMenu Submenu { get; set; }
		public event EventHandler Activated;

		internal void RaiseActivated () { if (Activated != null) Activated (this, EventArgs.Empty); }
	}

	public class NSToolbarItem : NSObject
	{
		public NSToolbarItem (string itemIdentifier) { Identifier = itemIdentifier; }

		public string Identifier { get; private set; }
		public string Label { get; set; }
		public string PaletteLabel { get; set; }
		public string ToolTip { get; set; }
		public NSImage Image { get; set; }
		public NSObject Target { get; set; }
		public bool Enabled { get; set; }
		public bool Autovalidates { get; set; }
		public int VisibilityPriority { get; set; }
		public event EventHandler Activated;

		internal void RaiseActivated () { if (Activated != null) Activated (this, EventArgs.Empty); }
	}

	public class NSToolbar : NSObject
	{
		readonly List<NSToolbarItem> items = new List<NSToolbarItem> ();

		public NSToolbar (IntPtr handle) : base (handle) { }

		public NSToolbarWillInsert WillInsertItem { get; set; }
		public NSToolbarIdentifiers AllowedItemIdentifiers { get; set; }
		public NSToolbarIdentifiers DefaultItemIdentifiers { get; set; }
		public NSToolbarIdentifiers SelectableItemIdentifiers { get; set; }
		public NSToolbarDisplayMode DisplayMode { get; set; }
		public NSToolbarSizeMode SizeMode { get; set; }
		public bool AllowsUserCustomization { get; set; }
		public string SelectedItemIdentifier { get; set; }

		public NSToolbarItem[] Items { get { return items.ToArray (); } }

		/// <summary>Asks the delegate for the item with that identifier and puts it at the index.</summary>
		public void InsertItem (string itemIdentifier, int index)
		{
			var item = WillInsertItem == null ? null : WillInsertItem (this, itemIdentifier, true);
			if (item != null)
				items.Insert (index, item);
		}

		public void RemoveItem (int index) { items.RemoveAt (index); }

		/// <summary>
		/// Does nothing in this stub; Cocoa asks each visible item's target whether the item should
		/// be enabled.
		/// </summary>
		public virtual void ValidateVisibleItems () { }
	}

	public class NSWindow : NSResponder
	{
		public NSWindow (IntPtr handle) : base (handle) { Init (); }
		public NSWindow (NSCoder coder) : base (coder) { Init (); }
		public NSWindow (RectangleF contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation)
		{
			Init ();
			Frame = contentRect;
		}

		void Init ()
		{
			ContentView = new NSView ();
			Title = string.Empty;
		}

		internal NSWindow SheetParent;

		public string Title { get; set; }
		public RectangleF Frame { get; private set; }
		public NSWindowLevel Level { get; set; }
		public NSToolbar Toolbar { get; set; }
		public NSView ContentView { get; set; }
		public NSWindow AttachedSheet { get; internal set; }
		public event EventHandler DidBecomeMain;

		/// <summary>
		/// display and animate are ignored in this stub, and the frame changes at once.
		/// </summary>
		public void SetFrame (RectangleF frameRect, bool display, bool animate) { Frame = frameRect; }

		/// <summary>
		/// Leaves Frame unchanged in this stub, whereas Cocoa moves the window to the centre of its
		/// screen.
		/// </summary>
		public void Center () { }

		internal void Order (bool front)
		{
			var app = NSApplication.SharedApplication;
			app.Windows.Remove (this);
			if (front)
				app.Windows.Add (this);
		}

		/// <summary>Shows the window and makes it key and main.</summary>
		public void MakeKeyAndOrderFront (NSObject sender)
		{
			var app = NSApplication.SharedApplication;
			Order (true);
			app.KeyWindow = this;
			if (app.MainWindow != this) {
				app.MainWindow = this;
				if (DidBecomeMain != null)
					DidBecomeMain (this, EventArgs.Empty);
			}
		}

		public virtual void Close ()
		{
			var app = NSApplication.SharedApplication;
			Order (false);
			if (app.KeyWindow == this)
				app.KeyWindow = app.Windows.LastOrDefault (w => w.SheetParent == null);
			if (app.MainWindow == this)
				app.MainWindow = app.KeyWindow;
			if (SheetParent == null && !app.Windows.Any (w => w.SheetParent == null) && app.Delegate != null
				&& app.Delegate.ApplicationShouldTerminateAfterLastWindowClosed (app))
				app.Terminated = true;
		}
	}

	public class NSWindowController : NSResponder
	{
		public NSWindowController (IntPtr handle) : base (handle) { }
		public NSWindowController (NSCoder coder) : base (coder) { }

		/// <summary>Loads the named window nib with this controller as its File's Owner.</summary>
		public NSWindowController (string windowNibName)
		{
			// In this stub the nib loads and WindowDidLoad runs inside the constructor, whereas
			// Cocoa loads a window nib only when Window is first read.
			Nib.Load (windowNibName, this);
			WindowDidLoad ();
		}

		[Outlet]
		public NSWindow Window { get; set; }

		public virtual void WindowDidLoad () { }

		public virtual void Close ()
		{
			if (Window != null)
				Window.Close ();
		}
	}

	public class NSViewController : NSResponder
	{
		readonly string nibName;
		NSView view;

		public NSViewController (IntPtr handle) : base (handle) { }
		public NSViewController (NSCoder coder) : base (coder) { }
		public NSViewController (string nibNameOrNull, NSBundle nibBundleOrNull) { nibName = nibNameOrNull; }

		/// <summary>Loads the nib the first time it is read.</summary>
		[Outlet]
		public NSView View {
			get {
				if (view == null)
					LoadView ();
				return view;
			}
			set { view = value; }
		}

		public virtual void LoadView () { Nib.Load (nibName, this); }
	}

	public class NSWorkspace : NSObject
	{
		static readonly NSWorkspace shared = new NSWorkspace ();

		public static NSWorkspace SharedWorkspace { get { return shared; } }

		/// <summary>Prints the URL a Mac would open in the browser.</summary>
		public bool OpenUrl (NSUrl url)
		{
			Console.WriteLine ("open " + url.AbsoluteString);
			// Always reports success in this stub; Cocoa returns false when no application can
			// open the URL.
			return true;
		}
	}

	public class NSAlert : NSObject
	{
		public string MessageText { get; set; }
		public string InformativeText { get; set; }

		/// <summary>Prints the alert's texts; its one button is the answer.</summary>
		public int RunModal ()
		{
			Console.WriteLine ("alert: " + MessageText + " - " + InformativeText);
			// Returns at once without waiting in this stub, whereas Cocoa's runModal blocks until
			// the user presses a button.
			return 1000;
		}

		/// <summary>
		/// The window is ignored in this stub; Cocoa attaches the alert to it as a sheet.
		/// </summary>
		public int RunSheetModal (NSWindow window) { return RunModal (); }
	}

	public class NSSavePanel : NSObject
	{
		public bool ExtensionHidden { get; set; }
		public bool CanSelectHiddenExtension { get; set; }
		public NSUrl Url { get; private set; }
		public NSUrl DirectoryUrl { get; private set; }

		/// <summary>The next input line is the chosen path; an empty line is Cancel.</summary>
		public int RunModal ()
		{
			Console.WriteLine ("panel: type a path, or an empty line to cancel");
			var path = EventSource.ReadLine ();
			if (string.IsNullOrWhiteSpace (path))
				return (int)NSPanelButtonType.Cancel;
			path = path.Trim ();
			Url = NSUrl.FromPath (path);
			// The folder the panel shows, which holds the chosen file or folder.
			DirectoryUrl = NSUrl.FromPath (Path.GetDirectoryName (Path.GetFullPath (path)) ?? path);
			return (int)NSPanelButtonType.Ok;
		}
	}

	public class NSOpenPanel : NSSavePanel
	{
		public bool CanChooseDirectories { get; set; }

		/// <summary>
		/// types are ignored in this stub, so any path is accepted, whereas Cocoa lets the user
		/// choose only files of those types.
		/// </summary>
		public int RunModal (string[] types) { return RunModal (); }
	}
}
