// Stand-in for the MonoMac Cocoa bindings: loads the app's XIB views (Interface Builder's XML)
// from the bundle's Resources, which Cocoa does on macOS.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using MonoMac.Foundation;

namespace MonoMac.AppKit
{
	internal static class Nib
	{
		const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

		static readonly Dictionary<string, Type> builtIn = new Dictionary<string, Type> {
			{ "window", typeof (NSWindow) }, { "view", typeof (NSView) }, { "customView", typeof (NSView) },
			{ "button", typeof (NSButton) }, { "textField", typeof (NSTextField) }, { "comboBox", typeof (NSComboBox) },
			{ "popUpButton", typeof (NSPopUpButton) }, { "matrix", typeof (NSMatrix) }, { "colorWell", typeof (NSColorWell) },
			{ "toolbar", typeof (NSToolbar) }, { "menu", typeof (NSMenu) }, { "menuItem", typeof (NSMenuItem) },
			{ "customObject", typeof (NSObject) },
		};

		/// <summary>Loads NAME.xib: creates its objects, then connects their outlets; id -2 is the owner.</summary>
		internal static void Load (string name, NSObject owner)
		{
			// Parses the .xib XML directly, whereas Cocoa on macOS loads the compiled nib that
			// ibtool builds from it.
			var root = XDocument.Load (Path.Combine (NSBundle.MainBundle.ResourcePath, name + ".xib")).Root;
			var objects = new Dictionary<string, object> { { "-2", owner } };
			var windows = new List<NSWindow> ();
			foreach (var element in root.Element ("objects").Elements ()) {
				var created = Create (element, objects);
				if (created is NSMenu && (string)element.Attribute ("systemMenu") == "main")
					NSApplication.SharedApplication.MainMenu = (NSMenu)created;
				if (created is NSWindow && (string)element.Attribute ("visibleAtLaunch") == "YES")
					windows.Add ((NSWindow)created);
				if (created is NSView)
					((NSView)created).NibRoot = true;
			}
			foreach (var outlet in root.Descendants ("outlet")) {
				var source = objects [(string)outlet.Parent.Parent.Attribute ("id")];
				var value = (NSObject)objects [(string)outlet.Attribute ("destination")];
				var property = (string)outlet.Attribute ("property");
				SetOutlet (source, property, value);
				if (value.OutletName == null)
					value.OutletName = char.ToUpperInvariant (property [0]) + property.Substring (1);
			}
			windows.ForEach (w => w.MakeKeyAndOrderFront (null));
		}

		static void SetOutlet (object source, string name, object value)
		{
			for (var type = source.GetType (); type != null; type = type.BaseType) {
				var property = type.GetProperties (Members).FirstOrDefault (p => string.Equals (p.Name, name, StringComparison.OrdinalIgnoreCase)
					&& p.IsDefined (typeof (OutletAttribute), false));
				if (property != null) {
					property.SetValue (source, value, null);
					return;
				}
			}
			throw new InvalidOperationException (source.GetType ().Name + " has no outlet " + name);
		}

		static Type Find (XElement element)
		{
			var custom = (string)element.Attribute ("customClass");
			Type type;
			if (custom != null && (registered.TryGetValue (custom, out type) || Register ().TryGetValue (custom, out type)))
				return type;
			return builtIn.TryGetValue (element.Name.LocalName, out type) ? type : null;
		}

		static Dictionary<string, Type> registered = new Dictionary<string, Type> ();

		/// <summary>Collects the [Register] classes of the loaded assemblies that use these bindings.</summary>
		static Dictionary<string, Type> Register ()
		{
			registered = AppDomain.CurrentDomain.GetAssemblies ()
				.Where (a => a == typeof (Nib).Assembly || a.GetReferencedAssemblies ().Any (n => n.Name == "MonoMac"))
				.SelectMany (Types).SelectMany (t => t.GetCustomAttributes (typeof (RegisterAttribute), false).Cast<RegisterAttribute> ()
				.Select (r => new { r.Name, Type = t })).GroupBy (r => r.Name).ToDictionary (g => g.Key, g => g.First ().Type);
			return registered;
		}

		static IEnumerable<Type> Types (Assembly assembly)
		{
			try {
				return assembly.GetTypes ();
			} catch (ReflectionTypeLoadException e) {
				return e.Types.Where (t => t != null);
			}
		}

		/// <summary>A registered class is made through its initWithCoder: constructor, else its IntPtr one.</summary>
		static object New (Type type)
		{
			var coder = type.GetConstructor (Members & ~BindingFlags.DeclaredOnly, null, new [] { typeof (NSCoder) }, null);
			if (coder != null)
				return coder.Invoke (new object[] { new NSCoder () });
			var handle = type.GetConstructor (Members & ~BindingFlags.DeclaredOnly, null, new [] { typeof (IntPtr) }, null);
			if (handle != null)
				return handle.Invoke (new object[] { IntPtr.Zero });
			return Activator.CreateInstance (type, true);
		}

		static object Create (XElement element, Dictionary<string, object> objects)
		{
			var id = (string)element.Attribute ("id");
			if (id == "-2" || id == "-1" || id == "-3")
				return null;
			var type = Find (element);
			if (type == null)
				return null;
			var created = New (type);
			if (id != null)
				objects [id] = created;
			Apply (created, element, objects);
			return created;
		}

		static RectangleF Rect (XElement element, string key)
		{
			var rect = element.Elements ("rect").FirstOrDefault (r => (string)r.Attribute ("key") == key);
			if (rect == null)
				return RectangleF.Empty;
			Func<string, float> get = n => float.Parse ((string)rect.Attribute (n) ?? "0", CultureInfo.InvariantCulture);
			return new RectangleF (get ("x"), get ("y"), get ("width"), get ("height"));
		}

		static NSMenu Menu (NSMenu menu, XElement element, Dictionary<string, object> objects)
		{
			var id = (string)element.Attribute ("id");
			if (id != null)
				objects [id] = menu;
			var items = element.Element ("items");
			if (items != null) {
				foreach (var itemElement in items.Elements ("menuItem"))
					menu.AddItem ((NSMenuItem)Create (itemElement, objects));
			}
			return menu;
		}

		static void Cell (NSCell cell, XElement element, Dictionary<string, object> objects)
		{
			var id = (string)element.Attribute ("id");
			if (id != null)
				objects [id] = cell;
			cell.Title = (string)element.Attribute ("title") ?? cell.Title ?? string.Empty;
			cell.Type = (string)element.Attribute ("type");
			cell.Tag = (int?)element.Attribute ("tag") ?? cell.Tag;
			cell.Enabled = (string)element.Attribute ("enabled") != "NO";
			if ((string)element.Attribute ("state") == "on")
				cell.State = NSCellStateValue.On;
		}

		static void Apply (object created, XElement element, Dictionary<string, object> objects)
		{
			var window = created as NSWindow;
			if (window != null) {
				window.Title = (string)element.Attribute ("title") ?? string.Empty;
				window.SetFrame (Rect (element, "contentRect"), false, false);
				foreach (var child in element.Elements ()) {
					var key = (string)child.Attribute ("key");
					if (key == "contentView")
						window.ContentView = (NSView)Create (child, objects);
					else if (key == "toolbar")
						window.Toolbar = (NSToolbar)Create (child, objects);
				}
				return;
			}
			if (created is NSMenu) {
				Menu ((NSMenu)created, element, objects);
				return;
			}
			var item = created as NSMenuItem;
			if (item != null) {
				item.Title = (string)element.Attribute ("title") ?? string.Empty;
				item.Tag = (int?)element.Attribute ("tag") ?? 0;
				item.Enabled = (string)element.Attribute ("enabled") != "NO";
				if ((string)element.Attribute ("state") == "on")
					item.State = NSCellStateValue.On;
				var submenu = element.Element ("menu");
				if (submenu != null)
					item.Submenu = Menu (new NSMenu (), submenu, objects);
				return;
			}
			var view = created as NSView;
			if (view == null)
				return;
			view.Frame = Rect (element, "frame");
			view.Hidden = (string)element.Attribute ("hidden") == "YES";
			var control = view as NSControl;
			if (control != null)
				control.Enabled = (string)element.Attribute ("enabled") != "NO";
			var subviews = element.Element ("subviews");
			if (subviews != null) {
				foreach (var child in subviews.Elements ()) {
					var subview = Create (child, objects) as NSView;
					if (subview != null)
						view.AddSubview (subview);
				}
			}
			var cellElement = element.Elements ().FirstOrDefault (e => (string)e.Attribute ("key") == "cell");
			var button = view as NSButton;
			if (button != null && cellElement != null) {
				Cell (button.Cell, cellElement, objects);
				button.AlternateTitle = (string)cellElement.Attribute ("alternateTitle");
				button.Enabled &= button.Cell.Enabled;
				var menu = cellElement.Element ("menu");
				var popUp = button as NSPopUpButton;
				if (popUp != null && menu != null)
					Menu (popUp.Menu, menu, objects);
			} else if (control != null && cellElement != null) {
				control.StringValue = (string)cellElement.Attribute ("title") ?? string.Empty;
				if (control is NSTextField)
					((NSTextField)control).Editable = (string)cellElement.Attribute ("editable") == "YES";
				var combo = control as NSComboBox;
				var values = cellElement.Element ("objectValues");
				if (combo != null && values != null)
					combo.Values.AddRange (values.Elements ().Select (v => v.Value));
			}
			var matrix = view as NSMatrix;
			if (matrix != null) {
				foreach (var cellInMatrix in element.Descendants ("buttonCell")) {
					var cell = new NSButtonCell { Control = matrix };
					Cell (cell, cellInMatrix, objects);
					matrix.CellList.Add (cell);
				}
			}
		}
	}
}
