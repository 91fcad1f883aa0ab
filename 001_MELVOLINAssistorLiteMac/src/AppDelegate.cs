/*
 * Boots the Mac app: it registers the core and UI assemblies with MEF, creates and initializes the
 * shared context manager, logs the load, and opens the main window. It then builds the Tools menu
 * from the manager's tool list, keeping a map from each menu item to its tool metadata. Clicking a
 * tool menu item flips that tool's visibility, rebuilds the window's toolbar and saves the visible
 * tools. The Topmost menu item toggles the window's keep-on-top level, and the Help item opens a
 * fixed web page.
 */
using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MELVOLIN.Common.Framework;
using MELVOLIN.Assistor.Lite.Core.ContextManager;
using MELVOLIN.Assistor.Lite.Core.Contexts;
using MELVOLIN.Common.Framework.Service;
using MELVOLIN.Assistor.Lite.Engine;
using System.Collections.Generic;

namespace MELVOLIN.Assistor.Lite.Mac {
	[Register("AppDelegate")]
	public class AppDelegate : NSApplicationDelegate {
		#region - Private Fields Declaration -
		static readonly string HelpURL = "http://www.product.example";

		AssistorLiteContextManager assistorContextManager;
		MainWindowController mainWindowController;
		Dictionary<NSMenuItem, ILiteToolMetadata> _menuItems;
		#endregion

		#region - Construct -
		public AppDelegate() {
		}
		#endregion

		#region - Application Event Handling -
		/// <summary>
		/// Both assemblies must be registered before the context manager is created, so that its
		/// Initialize call can find the tools these assemblies export.
		/// </summary>
		public override void FinishedLaunching(NSObject notification) {
			// Add MEF components to container
			MEFEnvironment.RegisterAssembly(typeof(AssistorLiteContextManager).Assembly);
			MEFEnvironment.RegisterAssembly(typeof(AppDelegate).Assembly);

			assistorContextManager = new AssistorLiteContextManager();
			assistorContextManager.Initialize();
			// Initialize Menu

			MenuTopmost.State = NSCellStateValue.On;

			assistorContextManager.LogContext.Append(
				LogType.Basic,
				LogSubType.AssistorLoad,
				AssistorLogType.None,
				string.Empty,
				string.Empty);

			mainWindowController = new MainWindowController();
			mainWindowController.Window.MakeKeyAndOrderFront(this);

			// Each click inverts the controller's TopMost value, then sets the check mark from the
			// new value, so the menu and the window level stay in step.
			MenuTopmost.Activated += (sender, e) => {
				mainWindowController.TopMost = !mainWindowController.TopMost;

				if (mainWindowController.TopMost) {
					MenuTopmost.State = NSCellStateValue.On;
				} else {
					MenuTopmost.State = NSCellStateValue.Off;
				}
			};

			_menuItems = new Dictionary<NSMenuItem, ILiteToolMetadata>();

			// Each tool gets one menu item: it is greyed out when the tool is disabled and checked
			// when the tool is visible.
			foreach (var tool in assistorContextManager.Tool.Tools) {
				var instance = tool.Value;

				var menuItem = new NSMenuItem(tool.Metadata.Name);
				menuItem.Enabled = tool.Metadata.IsEnabled;
				menuItem.State = tool.Metadata.IsVisible ? NSCellStateValue.On : NSCellStateValue.Off;
				menuItem.Activated += new EventHandler(OnItemClicked);
				_menuItems[menuItem] = tool.Metadata;
				MenuTools.AddItem(menuItem);
			}

			MenuHelp.Activated += (sender, e) => {
				NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(HelpURL));
			};

			// Set initial value
			mainWindowController.TopMost = true;
		}

		/// <summary>
		/// Toggles one tool's visibility. The metadata must be a ToolContext.ToolMetadata, because
		/// the cast result is written to without a null check. The toolbar rebuild reads IsVisible,
		/// so the flag is set before InitializeTools is called, and the new set of visible tools is
		/// saved afterwards.
		/// </summary>
		void OnItemClicked(object sender, EventArgs e) {
			var menuItem = sender as NSMenuItem;

			// ToolbarMetadata information.
			var selectedCount = MenuTools.ItemArray().Where(i => i.State == NSCellStateValue.On).Count();

			// Changes items' state
			menuItem.State = menuItem.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
			var metadata = _menuItems[menuItem] as ToolContext.ToolMetadata;
			metadata.IsVisible = menuItem.State == NSCellStateValue.On;

			// Refresh toolbar.
			var toolbar = mainWindowController.Window.Toolbar as LiteToolbar;
			if (toolbar != null) {
				toolbar.InitializeTools();
			}

			assistorContextManager.Tool.SaveVisibleTools();
		}

		/// <summary>
		/// Returning true makes the app quit once the main window closes.
		/// </summary>
		public override bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender) {
			return true;
		}
		#endregion

		#region - Interface Builder Outlets -
		[Outlet]
		NSMenu MenuTools { get; set; }
		[Outlet]
		NSMenuItem MenuTopmost { get; set; }
		[Outlet]
		NSMenuItem MenuHelp { get; set; }
		#endregion

		#region - Actions -
		#endregion
		void ReleaseDesignerOutlets() {
			if (MenuTools != null) {
				MenuTools.Dispose();
				MenuTools = null;
			}
			if (MenuTopmost != null) {
				MenuTopmost.Dispose();
				MenuTopmost = null;
			}
			if (MenuHelp != null) {
				MenuHelp.Dispose();
				MenuHelp = null;
			}
		}
	}
}
