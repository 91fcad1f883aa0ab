// Stand-in for the MonoMac Cocoa bindings: the event source that plays the user's mouse and
// keyboard, one text command a line from standard input (see the README).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using MonoMac.Foundation;

namespace MonoMac.AppKit
{
	internal static class EventSource
	{
		const string EndOfInput = "\0";
		static BlockingCollection<string> lines;

		/// <summary>Serves commands and queued work until quit, the end of input or the app's termination.</summary>
		internal static void Run (NSApplication app)
		{
			lines = new BlockingCollection<string> ();
			var input = Console.In;
			var queue = lines;
			new Thread (() => {
				string line;
				while ((line = input.ReadLine ()) != null)
					queue.Add (line);
				queue.Add (EndOfInput);
			}) { IsBackground = true }.Start ();
			while (!app.Terminated) {
				var line = ReadLine ();
				if (line == null || line.Trim () == "quit")
					break;
				try {
					Execute (app, line.Trim ());
				} catch (Exception e) {
					Console.WriteLine ("error: " + (e.InnerException ?? e).Message);
				}
				var window = app.KeyWindow;
				if (window != null && window.Toolbar != null)
					window.Toolbar.ValidateVisibleItems ();
			}
		}

		/// <summary>The next input line, serving queued work while waiting; null at the end of input.</summary>
		internal static string ReadLine ()
		{
			string line;
			while (!lines.TryTake (out line))
				MainLoop.Serve (20);
			if (line == EndOfInput) {
				lines.Add (EndOfInput);
				return null;
			}
			return line;
		}

		static void Execute (NSApplication app, string line)
		{
			var parts = line.Split (new [] { ' ' }, 2);
			var rest = parts.Length > 1 ? parts [1] : string.Empty;
			var words = rest.Split (new [] { ' ' }, 2);
			var last = words.Length > 1 ? words [1] : string.Empty;
			switch (parts [0]) {
			case "":
				return;
			case "wait":
				var until = DateTime.Now.AddSeconds (double.Parse (rest, CultureInfo.InvariantCulture));
				while (DateTime.Now < until && !app.Terminated)
					MainLoop.Serve (20);
				return;
			case "show":
				Show (app);
				return;
			case "close":
				if (app.KeyWindow != null)
					app.KeyWindow.Close ();
				return;
			case "toolbar":
				var toolbar = app.KeyWindow == null ? null : app.KeyWindow.Toolbar;
				var toolbarItem = toolbar == null ? null : toolbar.Items.FirstOrDefault (i => i.Identifier == rest);
				if (toolbarItem == null)
					throw new ArgumentException ("no toolbar item " + rest);
				// Setting the toolbar's selected identifier from code sends no action in Cocoa, so
				// the stub raises the item's Activated itself to act like the user's click.
				toolbar.SelectedItemIdentifier = rest;
				toolbarItem.RaiseActivated ();
				return;
			case "menu":
				var menuItem = MenuItems (app.MainMenu).FirstOrDefault (i => i.Title == rest);
				if (menuItem == null)
					throw new ArgumentException ("no menu item " + rest);
				if (menuItem.Enabled)
					menuItem.RaiseActivated ();
				return;
			case "click":
				var clicked = Find (app, rest);
				CheckInside (clicked, rest);
				Click (clicked);
				return;
			}
			var target = Find (app, words [0]);
			// A command aimed at a disabled control throws here, whereas in Cocoa a disabled
			// control simply ignores the user's mouse and keyboard and nothing happens.
			if (target is NSControl && !((NSControl)target).Enabled)
				throw new InvalidOperationException (words [0] + " is disabled");
			if (parts [0] != "drop")
				CheckInside (target, words [0]);
			switch (parts [0]) {
			case "type":
				if (!((NSTextField)target).Editable)
					throw new InvalidOperationException (words [0] + " is not editable");
				((NSTextField)target).Type (last);
				return;
			case "select":
				var chosen = target is NSPopUpButton ? ((NSPopUpButton)target).Choose (last) : ((NSComboBox)target).Choose (last);
				if (!chosen)
					throw new ArgumentException ("no item " + last);
				return;
			case "color":
				// Setting a colour well's colour from code sends no action in Cocoa, so the stub
				// raises Activated itself to act like the user's pick; one value gives a grey,
				// three give RGB, each divided by 255.
				var rgb = last.Split (' ').Select (v => float.Parse (v, CultureInfo.InvariantCulture) / 255f).ToArray ();
				((NSColorWell)target).Color = rgb.Length == 1 ? NSColor.FromDeviceWhite (rgb [0], 1) : NSColor.FromDeviceRgba (rgb [0], rgb [1], rgb [2], 1);
				((NSColorWell)target).RaiseActivated ();
				return;
			case "drop":
				var info = new NSDraggingInfo { DraggingPasteboard = new NSPasteboard {
						Types = new [] { "NSFilenamesPboardType" },
						PasteboardItems = new [] { new NSPasteboardItem { FileUrl = NSUrl.FromPath (last).AbsoluteString } } } };
				var view = (NSView)target;
				if (view.DraggingEntered (info) != NSDragOperation.None)
					view.PerformDragOperation (info);
				return;
			}
			throw new ArgumentException ("unknown command " + parts [0]);
		}

		static void Click (NSObject target)
		{
			var cell = target as NSCell;
			if (cell != null) {
				if (!cell.Enabled || !cell.Control.Enabled)
					throw new InvalidOperationException ("disabled");
				if (cell.Control is NSMatrix)
					((NSMatrix)cell.Control).Click (cell);
				else
					cell.Control.MouseDown (new NSEvent ());
				return;
			}
			var control = (NSControl)target;
			if (!control.Enabled)
				throw new InvalidOperationException ((control.OutletName ?? "control") + " is disabled");
			control.MouseDown (new NSEvent ());
		}

		/// <summary>Refuses a control that its parent, or a view above it in its panel or sheet, cuts off.</summary>
		static void CheckInside (NSObject target, string name)
		{
			var view = target is NSCell ? ((NSCell)target).Control : (NSView)target;
			for (; view.Superview != null && !view.NibRoot; view = view.Superview) {
				var frame = view.Frame;
				var parent = view.Superview.Frame;
				if (frame.X < 0 || frame.Y < 0 || frame.Right > parent.Width || frame.Bottom > parent.Height)
					throw new InvalidOperationException (name + " lies outside its view");
			}
		}

		static IEnumerable<NSMenuItem> MenuItems (NSMenu menu)
		{
			if (menu == null)
				return Enumerable.Empty<NSMenuItem> ();
			return menu.ItemArray ().SelectMany (i => new [] { i }.Concat (MenuItems (i.Submenu)));
		}

		static IEnumerable<NSView> Views (NSView view)
		{
			return new [] { view }.Concat (view.Subviews.SelectMany (Views));
		}

		static IEnumerable<NSObject> Objects (NSView view)
		{
			foreach (var child in Views (view)) {
				yield return child;
				if (child is NSButton)
					yield return ((NSButton)child).Cell;
				if (child is NSMatrix)
					foreach (var cell in ((NSMatrix)child).CellList)
						yield return cell;
			}
		}

		/// <summary>The control of that outlet name, else title, in the attached sheet, else the key window.</summary>
		static NSObject Find (NSApplication app, string name)
		{
			var window = app.KeyWindow;
			if (window == null)
				throw new InvalidOperationException ("no window");
			if (window.AttachedSheet != null)
				window = window.AttachedSheet;
			var all = Objects (window.ContentView).ToList ();
			var found = all.FirstOrDefault (o => o.OutletName == name)
				?? all.FirstOrDefault (o => o is NSCell ? ((NSCell)o).Title == name : o is NSButton && ((NSButton)o).Title == name);
			if (found == null)
				throw new ArgumentException ("no control " + name);
			return found;
		}

		static void Show (NSApplication app)
		{
			foreach (var window in app.Windows) {
				var f = window.Frame;
				Console.WriteLine ("{0} \"{1}\" {2} frame={3},{4},{5},{6} level={7}{8}", window.SheetParent == null ? "window" : "sheet",
					window.Title, window.GetType ().Name, f.X, f.Y, f.Width, f.Height, window.Level, window == app.KeyWindow ? " key" : "");
				if (window.Toolbar != null)
					Console.WriteLine ("  toolbar [{0}] selected={1}", string.Join ("|", window.Toolbar.Items.Select (i => i.Identifier)),
						window.Toolbar.SelectedItemIdentifier);
				foreach (var view in Views (window.ContentView).Skip (1)) {
					Console.WriteLine ("  {0} {1} \"{2}\"{3}{4}", view.OutletName ?? (view is NSButton ? ((NSButton)view).Cell.OutletName : null) ?? "-", view.GetType ().Name, view.Text,
						view is NSControl && !((NSControl)view).Enabled ? " disabled" : "", view.Hidden ? " hidden" : "");
					var matrix = view as NSMatrix;
					if (matrix != null)
						foreach (var cell in matrix.CellList)
							Console.WriteLine ("    cell \"{0}\" tag={1} {2}", cell.Title, cell.Tag, cell.State.ToString ().ToLower ());
				}
			}
		}
	}
}
