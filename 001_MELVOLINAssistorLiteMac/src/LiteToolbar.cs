/*
 * Holds the main window's toolbar, with one button for each enabled and visible tool from the
 * shared context manager. InitializeTools rebuilds the buttons and their name-keyed lookups, then
 * selects a tool. The delegate callbacks hand AppKit those prebuilt items and their identifiers.
 * Clicking a button, or selecting the initial tool, raises SelectedToolChanged and logs the tool's
 * name.
 */
using System;
using System.Drawing;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;
using System.Collections.Generic;
using MELVOLIN.Common.Framework;
using MELVOLIN.Assistor.Lite.Core.ContextManager;
using MELVOLIN.Assistor.Lite.Engine;

namespace MELVOLIN.Assistor.Lite.Mac {
	#region - Class LiteToolbar -

	/// <summary>
	/// Represents toolbar of Assistor application.
	/// </summary>
	[Register("LiteToolbar")]
	public class LiteToolbar : NSToolbar {
		#region - Property -
		#region - Private Fields Declaration -
		List<Lazy<ILiteTool, ILiteToolMetadata>> _toolList;
		#endregion
		public List<Lazy<ILiteTool, ILiteToolMetadata>> Tools {
			get { return _toolList; }
			private set { _toolList = value; }
		}
		#endregion

		#region - Event -
		public event SelectedToolChangedEventHandler SelectedToolChanged;
		#endregion

		#region - Construct
		/// <summary>
		/// The same identifier list serves as the allowed, default and selectable identifiers, so
		/// every tool button can show as selected. WillInsertItem hands back the prebuilt items by
		/// name.
		/// </summary>
		public LiteToolbar(IntPtr handle) : base(handle) {
			WillInsertItem += new NSToolbarWillInsert(GetToolbarItemFromIdentifier);
			AllowedItemIdentifiers += new NSToolbarIdentifiers(GetToolbarItems);
			DefaultItemIdentifiers += new NSToolbarIdentifiers(GetToolbarItems);
			SelectableItemIdentifiers += new NSToolbarIdentifiers(GetToolbarItems);

			DisplayMode = NSToolbarDisplayMode.Icon;
			SizeMode = NSToolbarSizeMode.Small;
			AllowsUserCustomization = true;
		}
		#endregion

		#region - Fields -
		#region - Private Fields Declaration -
		Dictionary<string, NSToolbarItem> _toolbarItems;
		/// <summary>
		/// Both dictionaries are keyed by the tool name, which is also the toolbar item identifier.
		/// HandleActivated uses this to map a clicked item back to its tool.
		/// </summary>
		Dictionary<string, Lazy<ILiteTool, ILiteToolMetadata>> _tools;
		#endregion
		/// <summary>
		/// Initialize tools and toolbar item.
		/// </summary>
		public void InitializeTools() {
			var contextManager = ContextManager.GetContextManager<AssistorLiteContextManager>();
			this.Tools = contextManager.Tool.Tools;

			_toolbarItems = new Dictionary<string, NSToolbarItem>();
			_tools = new Dictionary<string, Lazy<ILiteTool, ILiteToolMetadata>>();

			int index = 0;
			// With no tools at all, the method returns after emptying the lookups but before any
			// existing toolbar items are touched.
			if (this.Tools.Count == 0) return; // Exits if there is no tools.

			foreach (var item in Items) {
				item.Activated -= HandleActivated;
				RemoveItem(0);
			}

			// Disabled or hidden tools are skipped without using up an index. Visible tools
			// therefore take positions 0, 1, 2 and so on, in list order.
			foreach (var tool in this.Tools) {
				if (!tool.Metadata.IsEnabled || !tool.Metadata.IsVisible) continue;

				// Instantiate toolbar item
				var instance = tool.Value;

				var toolbarItem = new NSToolbarItem(tool.Metadata.Name);
				toolbarItem.ToolTip = tool.Metadata.Name;
				toolbarItem.Label = tool.Metadata.Name;
				toolbarItem.PaletteLabel = tool.Metadata.Name;
				toolbarItem.Image =
					new NSImage(NSBundle.MainBundle.ResourcePath + "/" + tool.Metadata.IconSelected);
				toolbarItem.Target = this;  // If use action method, overwrite this

				toolbarItem.Enabled = true;
				toolbarItem.Activated += HandleActivated;
				toolbarItem.Autovalidates = true;
				toolbarItem.VisibilityPriority = -1;

				_toolbarItems.Add(tool.Metadata.Name, toolbarItem);
				_tools.Add(tool.Metadata.Name, tool);

				// Toolbar item added
				InsertItem(tool.Metadata.Name, index++);
			}

			// The previous selection is kept if that tool is still shown. Otherwise, or when
			// nothing is selected yet, the first entry of _tools is chosen. Either way the
			// listeners are notified, so the window loads that tool's view.
			if (_tools.Count == 0) return; // Exits if no tool is visible.

			// Validates toolbar items
			Lazy<ILiteTool, ILiteToolMetadata> currentTool;

			if (String.IsNullOrEmpty(SelectedItemIdentifier)) {
				currentTool = _tools.First().Value;
			} else {
				if (!_tools.TryGetValue(SelectedItemIdentifier, out currentTool)) {
					currentTool = _tools.First().Value;
				}
			}

			// Select first tool
			SelectedItemIdentifier = currentTool.Metadata.Name;
			OnSelectedToolChanged(currentTool.Value, currentTool.Metadata);
		}

		/// <summary>
		/// Only a tool whose name matches the clicked item's identifier raises a change; clicks on
		/// any other item are ignored.
		/// </summary>
		void HandleActivated(object sender, EventArgs e) {
			// Validates sender
			var item = sender as NSToolbarItem;
			if (item == null) return;

			// Gets tools
			Lazy<ILiteTool, ILiteToolMetadata> tool;
			if (_tools.TryGetValue(item.Identifier, out tool)) {
				OnSelectedToolChanged(tool.Value, tool.Metadata);
			}
		}

		/// <summary>
		/// Toolbar item of this window changes.
		/// </summary>
		protected virtual void OnSelectedToolChanged(ILiteTool tool, ILiteToolMetadata metadata) {
			// Listeners are notified before the tool change is logged.
			if (SelectedToolChanged != null) SelectedToolChanged(tool, metadata);
			var contextManager = ContextManager.GetContextManager<AssistorLiteContextManager>();
			contextManager.LogContext.Append(Common.Framework.Service.LogType.Basic,
					Common.Framework.Service.LogSubType.ToolChanged,
					AssistorLogType.None,
					metadata.Name, string.Empty);
		}

		/// <summary>
		/// Fires when validates items.
		/// </summary>
		public override void ValidateVisibleItems() {
			// After the base validation, every item is turned back on, so no tool button stays
			// disabled.
			base.ValidateVisibleItems();
			if (Items == null) return;

			foreach (var item in Items) {
				item.Enabled = true;
			}
		}
		#endregion

		#region - NSToolbarDelegate -
		public NSToolbarItem GetToolbarItemFromIdentifier(NSToolbar toolbar, string itemIdentifier, bool willBeInserted) {
			NSToolbarItem item = null;
			if (_toolbarItems.TryGetValue(itemIdentifier, out item))
				return item;
			return null;
		}

		/// <summary>
		/// Returns an empty list until InitializeTools has built the items.
		/// </summary>
		public string[] GetToolbarItems(NSToolbar toolbar) {
			if (_toolbarItems == null) return new string[] { };
			return _toolbarItems.Keys.ToArray();
		}
		#endregion
	}
	#endregion
}
