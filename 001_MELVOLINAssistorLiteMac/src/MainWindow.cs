/*
 * Holds the main window, which shows the selected tool's view. On the first time it becomes main
 * it wires up the toolbar, script provider, link buttons and the update check. A tool change swaps
 * the view in ContentHost and resizes the window to fit.
 */
using System;
using System.Drawing;
using System.ComponentModel.Composition.Hosting;

using MonoMac.Foundation;
using MonoMac.AppKit;
using MELVOLIN.Common.Framework;
using MELVOLIN.Assistor.Lite.Core.ContextManager;
using MELVOLIN.Assistor.Lite.Core.Contexts;
using MELVOLIN.Common.Framework.Service;
using MELVOLIN.Assistor.Lite.Engine;
using MELVOLIN.Common.Photoshop;
using MELVOLIN.Common.Photoshop.Script;

namespace MELVOLIN.Assistor.Lite.Mac {
	/// <summary>
	/// Represents Assistor main window.
	/// </summary>
	[Register("MainWindow")]
	public class MainWindow :
	NSWindow {
		#region - Property -
		/// <summary>
		/// Points to the most recently constructed window, since both constructors set it.
		/// </summary>
		static MainWindow _current;
		internal static MainWindow Instance {
			get { return _current; }
			set { _current = value; }
		}
		#endregion

		#region - Construct -
		public MainWindow(IntPtr handle) : base(handle) {
			Initialize();
		}

		[Export("initWithCoder:")]
		public MainWindow(NSCoder coder) : base(coder) {
			Initialize();
		}

		void Initialize() {
			Instance = this;
			DidBecomeMain += new EventHandler(HandleDidBecomeMain);
		}
		#endregion

		#region - Window Event Handling -
		#region - Private Fields Declaration -
		bool _isInitialized = false;
		#endregion
		/// <summary>
		/// The flag limits the setup to one run, however often the window becomes main. It also
		/// waits until the toolbar outlet is connected. The handler is attached before
		/// InitializeTools because that call raises the change event for the initial tool, and
		/// attaching it later would leave the content empty.
		/// </summary>
		void HandleDidBecomeMain(object sender, EventArgs e) {
			// Initialize If Necessary
			if ((!_isInitialized) && (LiteToolbar != null)) {
				_isInitialized = true;

				LiteToolbar.SelectedToolChanged += new SelectedToolChangedEventHandler(HandleSelectedToolChanged);
				LiteToolbar.InitializeTools();

				// Gets Script Provider ready!
				ScriptProvider.Initialize();

				HomeButton.Activated += (s, x) => { OnNavigateURL("http://www.product.example"); };
				FacebookButton.Activated += (s, x) => { OnNavigateURL("http://www.facebook.com/ExampleProductPage"); };
				TwitterButton.Activated += (s, x) => { OnNavigateURL("http://twitter.com/ExampleProduct"); };

				this.UserName.Title = "Assistor PS";
				// The arguments 3 and 2 match the values passed to UpdateWindow.Show below;
				// keep the two pairs in step.
				if (MELVOLIN.Common.Update.UpdateContext.CheckForUpdate(3, 2, null)) {
					System.Console.WriteLine("Require Update!!!");
					MELVOLIN.Common.Update.Mac.UpdateWindow.Show("Assistor PS", 3, 2);
				} else
					Console.WriteLine("Lastest Version!!!");
			}
		}

		/// <summary>
		/// Fires when tool selection changes.
		/// </summary>
		void HandleSelectedToolChanged(ILiteTool tool, ILiteToolMetadata metadata) { // Changes content view if necessary
			// Assumes every tool is an NSViewController. ContentHost holds at most one view, so
			// the old one is removed before the new one is added.
			var toolView = (tool as NSViewController).View;

			if (ContentHost.Subviews.Length > 0) {
				ContentHost.Subviews[0].RemoveFromSuperview();
			}

			ContentHost.AddSubview(toolView);

			// Changes window size if necessary
			RectangleF frame = this.Frame;
			// The window's height becomes the tool's height plus 86 for the toolbar, and its width
			// is fixed at 230. Example: a tool height of 300 gives 386; if the current height is
			// 400, then posY is 14 and Y rises by 14, which keeps the top edge in place.
			int toolbarHeight = 86;
			var newHeight = metadata.Height + toolbarHeight;
			float posY = this.Frame.Height - newHeight;
			SetFrame(new RectangleF(frame.X, frame.Y + posY, 230, newHeight), true, true);
		}

		/// <summary>
		/// Fires when item of URL clicked.
		/// </summary>
		void OnNavigateURL(string url) {
			// Any error from opening the URL is discarded.
			try { NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(url)); } catch (Exception) { }
		}
		#endregion
		#region - Interface Builder Outlets -
		[Outlet]
		NSView ContentHost { get; set; }
		[Outlet]
		LiteToolbar LiteToolbar { get; set; }
		[Outlet]
		NSButton HomeButton { get; set; }
		[Outlet]
		NSButton FacebookButton { get; set; }
		[Outlet]
		NSButton TwitterButton { get; set; }
		[Outlet]
		NSButton FeedbackButton { get; set; }
		[Outlet]
		private NSButton UserName { get; set; }
		#endregion

		void ReleaseDesignerOutlets() {
			if (ContentHost != null) {
				ContentHost.Dispose();
				ContentHost = null;
			}
			if (LiteToolbar != null) {
				LiteToolbar.Dispose();
				LiteToolbar = null;
			}
			if (HomeButton != null) {
				HomeButton.Dispose();
				HomeButton = null;
			}
			if (FacebookButton != null) {
				FacebookButton.Dispose();
				FacebookButton = null;
			}
			if (TwitterButton != null) {
				TwitterButton.Dispose();
				TwitterButton = null;
			}
			if (FeedbackButton != null) {
				FeedbackButton.Dispose();
				FeedbackButton = null;
			}
			if (UserName != null) {
				UserName.Dispose();
				UserName = null;
			}
		}
	}
}
