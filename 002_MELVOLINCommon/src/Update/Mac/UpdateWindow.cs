/*
 * Runs a product update behind a Mac sheet window, doing the work on a thread-pool worker and
 * reporting it through an UpdateContext. Show ends any sheet already on the main window and begins
 * this one. The constructor builds the controls, then creates the context, fills in the product
 * name and queues the worker. The worker downloads update information, opens up the local
 * directory's permissions and runs Start. It then resets the permissions and ends the process
 * after an alert reports success or failure.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Mono.Unix;
using Mono.Unix.Native;
using MonoMac.AppKit;
using MonoMac.Foundation;
using Path = System.IO.Path;

namespace MELVOLIN.Common.Update.Mac
{
	public class UpdateWindow : NSWindow
	{
		protected UpdateContext Context { get; set; }
		private NSTextField LblUpdateDescription { get; set; }
		private NSTextField LblStatus { get; set; }
		private NSProgressIndicator ProgressBar { get; set; }

		/// <summary>
		/// The controls must exist before InitializeContexts runs, because it rewrites the text of
		/// LblUpdateDescription and LblStatus.
		/// </summary>
		public UpdateWindow(string productName, int productId, int productAliasId)
			: base(new RectangleF(0, 0, 500, 170), NSWindowStyle.Titled, NSBackingStore.Buffered, false)
		{
			InitializeComponents();
			InitializeContexts(productName, productId, productAliasId);
		}

		public static void Show(string productName, int productId, int productAliasId)
		{
			// A window holds one attached sheet at a time, so any existing sheet is closed and
			// ended first. This needs a main window to exist.
			var sheet = NSApplication.SharedApplication.MainWindow.AttachedSheet;
			if (sheet != null) {
				sheet.Close ();
				NSApplication.SharedApplication.EndSheet (sheet);
			}
			
			var window = new UpdateWindow(productName, productId, productAliasId);
			NSApplication.SharedApplication.BeginSheet(window, NSApplication.SharedApplication.MainWindow);
		}

		private void InitializeContexts(string productName, int productId, int productAliasId)
		{
			Context = new UpdateContext(productName, productId, productAliasId);
			// The handler is attached before the worker is queued, so every progress report the
			// worker raises reaches the controls.
			Context.ProgressChanged += Context_ProgressChanged;
			LblUpdateDescription.StringValue = LblUpdateDescription.StringValue.Replace("[ProductName]", Context.ProductName);
			LblStatus.StringValue = "Download Update Informations";
			ThreadPool.QueueUserWorkItem(InitializeUpdateInformations);
		}

		void Context_ProgressChanged(int current, int total, string message)
		{
			// Progress arrives on the worker thread, so the control updates are marshalled to the
			// main thread.
			InvokeOnMainThread(delegate {
				ProgressBar.MaxValue = total;
				ProgressBar.DoubleValue = current;
				LblStatus.StringValue = message;
			});
		}

		protected void InitializeUpdateInformations(object parameter)
		{
			try
			{

				// If this returns false, the bar stays indeterminate and animated, but the update
				// still goes on.
				if (Context.DownloadUpdateInformations())
				{
					InvokeOnMainThread(delegate {
						ProgressBar.Style = NSProgressIndicatorStyle.Bar;
						ProgressBar.StopAnimation (this);
						ProgressBar.Indeterminate = false;
						LblStatus.StringValue = "Ready for updates";
					});
				}

				Console.WriteLine("Change Directory Permission");
				// If the permission change fails, the process ends at once, with no alert.
				if(!SystemUtils.ChangePermission(Context.LocalDirectory, "777", true))
					System.Diagnostics.Process.GetCurrentProcess().Kill();

				// Start reports a failed backup or download by its Fail event, after the state that tells why.
				string lastState = null;
				Context.StateChanged += message => lastState = message;
				// If Fail is raised during Start on this thread, the thrown exception passes
				// through the finally below. The last state message then becomes the failure
				// alert's text.
				Context.Fail += delegate { throw new Exception(lastState); };
				try
				{
					Context.Start();
				}
				finally
				{
					// This runs whether Start returns or throws, so the mode set above is replaced
					// with 711 either way.
					SystemUtils.ChangePermission(Context.LocalDirectory, "711", true);
				}

				InvokeOnMainThread (delegate {
					var alert = new NSAlert();
					alert.MessageText = "Update Success";
					alert.InformativeText = "Product is updated, please relaunch to apply changes.";
					alert.RunSheetModal(this);
					System.Diagnostics.Process.GetCurrentProcess().Kill();
				});
			}
			catch (Exception ex)
			{
				InvokeOnMainThread (delegate {
					var alert = new NSAlert();
					alert.MessageText = "Update Fail";
					alert.InformativeText = ex.Message;
					alert.RunSheetModal(this);
					System.Diagnostics.Process.GetCurrentProcess().Kill();
				});
			}
		}

		private void InitializeComponents()
		{
			Center();
			Title = "Product Update";

			var boxBackground = new NSBox(new RectangleF(0, 90, 500, 80));
			boxBackground.LayerContentsPlacement = NSViewLayerContentsPlacement.TopLeft;
			boxBackground.BoxType = NSBoxType.NSBoxCustom;
			boxBackground.BorderType = NSBorderType.NoBorder;
			boxBackground.FillColor = NSColor.White;
			boxBackground.AddSubview(CreateTextField("New version available", 10, 45, NSFont.BoldSystemFontOfSize(13)));
			// The [ProductName] placeholder stays until InitializeContexts replaces it with the
			// context's product name.
			boxBackground.AddSubview(LblUpdateDescription = CreateTextField("A new version of the [ProductName] has been released.\nAutomatically update to the latest version, and this process may take several minutes.", 10, 10, NSFont.ControlContentFontOfSize(11)));
			ContentView.AddSubview(boxBackground);

			ProgressBar = new NSProgressIndicator(new RectangleF(20, 50, 460, 21));
			ProgressBar.StartAnimation(this);
			ContentView.AddSubview(ProgressBar);

			LblStatus = CreateTextField("New version available", 20, 35, NSFont.ControlContentFontOfSize(11));
			// SizeToFit sized the label to its first text, so a fixed 400x14 frame leaves room for
			// longer status messages.
			LblStatus.SetFrameSize(new SizeF(400, 14));
			ContentView.AddSubview(LblStatus);
		}

		/// <summary>
		/// Returns a borderless, read-only label at (x, y) that starts at zero size and is fitted
		/// to its text. A null font keeps the default font.
		/// </summary>
		private NSTextField CreateTextField(string text, float x, float y, NSFont font = null)
		{
			var field = new NSTextField(new RectangleF(x, y, 0, 0));
			field.StringValue = text;
			field.Editable = false;
			field.Bordered = false;
			field.Bezeled = false;
			field.DrawsBackground = false;
			if (font != null) field.Font = font;
			field.SizeToFit();
			return field;
		}
	}
}
