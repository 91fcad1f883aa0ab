namespace MELVOLIN.Assistor.Lite.Mac
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using MonoMac.AppKit;
	using MonoMac.Foundation;
	using MonoMac.CoreGraphics;
	using MELVOLIN.Common.Framework;
	using MELVOLIN.Common.Framework.Service;
	using MELVOLIN.Common.Mac;
	using MELVOLIN.Common.Media;
	using MELVOLIN.Assistor.Lite.Engine;
	using MELVOLIN.Assistor.Lite.Core.ContextManager;

	[System.ComponentModel.Composition.Export (typeof(ILiteTool))]
	[System.ComponentModel.Composition.ExportMetadata ("Name", "Color Vision Simulator")]
    [System.ComponentModel.Composition.ExportMetadata ("IconSelected", "tab_blind.png")]
    [System.ComponentModel.Composition.ExportMetadata ("Height", 285.0)]
	[System.ComponentModel.Composition.ExportMetadata ("IsEnabled", false)]
    [System.ComponentModel.Composition.ExportMetadata ("MEF_ENVIRONMENT_METADATA_ORDER", 2)]
	[Register ("ColorVisionSimulatorController")]
	public class ColorVisionSimulatorController : NSViewController, ILiteTool
	{
		#region Constructors

		// Called when created from unmanaged code
		public ColorVisionSimulatorController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ColorVisionSimulatorController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public ColorVisionSimulatorController () : base ("ColorVisionSimulator", NSBundle.MainBundle)
		{
			Initialize ();
		}
		
		// This will force strong typing of the Controller's View
		public new ColorVisionSimulator View {
			get {
				return (ColorVisionSimulator)base.View;
			}
		}

		#endregion

		private Bitmap _originalSource;

		[Outlet]
		NSButton RefreshBtn { get; set; }

		[Outlet]
		NSTextField HelpText { get; set; }

		[Outlet]
		NSComboBox DeficiencyType { get; set; }

		[Outlet]
		DropAndDropHost Image { get; set; }

		[Outlet]
		NSButton SaveButton { get; set; }

		// Shared initialization code
		void Initialize ()
		{
		}

		public override void LoadView ()
		{
			base.LoadView ();

			RefreshBtn.Hidden = true;

			// Selecting index 0 up front keeps OnUpdateSource from casting an unset index to
			// DeficiencyTypes; the combo order must match that enum.
			DeficiencyType.SelectItem (0);
			Image.FileFormats = new [] { ".jpg", ".png", ".bmp", ".gif", ".jpeg" };

			Image.MouseDownEvent += ImageOnClick;
			// A dropped file replaces the source; the previous bitmap is disposed first so each
			// load keeps only one.
			Image.ResourceChanged += (sender, e) =>
			                         {
				                         if (_originalSource != null) {
					                         _originalSource.Dispose();
					                         _originalSource = null;
				                         }

				                         _originalSource = LoadFromFile (e.ResourcePath);

				                         this.SaveButton.Enabled = true;
			                         };

			RefreshBtn.Activated += this.ImageOnClick;
			// Setting the weak delegate routes comboBoxSelectionDidChange to this controller,
			// which reapplies the simulation on each change.
			DeficiencyType.WeakDelegate = this;

			// Saving stays off until a picture is loaded, since SaveButtonOnClicked relies on
			// Image.ResourcePath.
			this.SaveButton.Enabled = false;

			this.SaveButton.Activated += SaveButtonOnClicked;
		}

		[Export ("comboBoxSelectionDidChange:")]
		public void comboBoxSelectionDidChange (NSNotification notification)
		{
			this.OnUpdateSource ();
		}

		private void SaveButtonOnClicked (object sender, EventArgs e)
		{
			if (this.Image.Image != null) {
				NSSavePanel sp = new NSSavePanel ();
				sp.ExtensionHidden = false;
				sp.CanSelectHiddenExtension = true;
				var result = sp.RunModal ();

				// A modal result of Ok means the user confirmed the panel; anything else leaves the
				// file system untouched.
				if (result == (int) NSPanelButtonType.Ok) {
					var format = NSBitmapImageFileType.Jpeg;

					// Set default format
					switch (Path.GetExtension (this.Image.ResourcePath).ToLower ()) {
					case ".jpg":
						format = NSBitmapImageFileType.Jpeg;
						break;
					case ".gif":
						format = NSBitmapImageFileType.Gif;
						break;
					case ".png":
						format = NSBitmapImageFileType.Png;
						break;
					default:
						format = NSBitmapImageFileType.Jpeg;
						break;
					}

					// Set format by filename
					switch (Path.GetExtension (new Uri (sp.Url.AbsoluteString).LocalPath).ToLower ()) {
					case ".jpg":
						format = NSBitmapImageFileType.Jpeg;
						break;
					case ".gif":
						format = NSBitmapImageFileType.Gif;
						break;
					case ".png":
						format = NSBitmapImageFileType.Png;
						break;
					}

					this.SaveImageToFile (new Uri (sp.Url.AbsoluteString).LocalPath, format);
				}
			}
		}

		private void SaveImageToFile (string fileName, NSBitmapImageFileType format)
		{
			try {
				var data = new NSBitmapImageRep (this.Image.Image.AsTiff ()).RepresentationUsingTypeProperties (format, null);

				NSError error;
				if (!data.Save (fileName, false, out error))
					AlertHelper.Show (error.LocalizedDescription, "Save Failed");
			} catch (Exception ex) {
				AlertHelper.Show (ex.Message, "Save Failed");
			}
		}

		private void ImageOnClick (object sender, EventArgs e)
		{
			NSOpenPanel panel = new NSOpenPanel ();
			panel.CanChooseDirectories = false;
			var result = panel.RunModal (new [] { "jpg", "png", "jpeg", "bmp" });

			// A file that fails to load is ignored, and OnUpdateSource still runs on whatever
			// source was already loaded.
			try {
				if (result == (int) NSPanelButtonType.Ok) {
					if (_originalSource != null) {
						_originalSource.Dispose();
						_originalSource = null;
					}

					_originalSource = LoadFromFile (new Uri (panel.Url.AbsoluteString).LocalPath);

					this.SaveButton.Enabled = true;
					this.RefreshBtn.Hidden = false;
					this.HelpText.Hidden = true;
				}
			} catch (Exception) {
			}

			// File is loaded
			this.OnUpdateSource ();
		}

		protected Bitmap LoadFromFile (string path)
		{
			Bitmap bitmap = System.Drawing.Image.FromFile (path) as Bitmap;

			// Create a new bitmap if it is not in the 32 ARGB format
			if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb) {
				// Create a new bitmap which uses 32 bits per pixel
				var tmpBitmap = new Bitmap (bitmap.Width, bitmap.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

				// Start the memory copy from the source
				using (Graphics g = Graphics.FromImage (tmpBitmap)) {                    
					g.DrawImage (bitmap, new RectangleF (0.0f, 0.0f, bitmap.Width, bitmap.Height));
				}

				// The original is disposed only after drawing into the copy; disposing earlier
				// would leave DrawImage reading a released image.
				bitmap.Dispose ();

				// Use the 32-bit bitmap as the source
				bitmap = tmpBitmap;
			}

			return bitmap;
		}

		protected void OnUpdateSource ()
		{
			// Without a loaded picture there is nothing to simulate and no use is logged.
			if (_originalSource == null)
				return;

			// Get current simulation
			DeficiencyTypes type = (DeficiencyTypes)this.DeficiencyType.SelectedIndex;

			// Apply current simulation
			this.Image.Image = ApplySimulation (_originalSource, type);

			//Append Apply Color Vision
			ContextManager.GetContextManager<AssistorLiteContextManager> ().LogContext.Append (
				LogType.System,
				LogSubType.Operation,
				AssistorLogType.ColorVisionSimulator,
				string.Empty,
				string.Empty);
		}

		/// <summary>
		/// Retrieves the pixel buffer from a bitmap
		/// </summary>
		/// <param name="bitmap"></param>
		/// <returns></returns>
		private byte[] GetBuffer (Bitmap bitmap)
		{
			// Get bitmap width and height
			int width = bitmap.Width;
			int height = bitmap.Height;

			// Lock the bitmap bits
			Rectangle rect = new Rectangle (0, 0, width, height);
			BitmapData data = bitmap.LockBits (rect, ImageLockMode.ReadOnly, bitmap.PixelFormat);

			// Copy the bit data to the buffer
			byte[] bufferPixel = new byte[width * height * 4];
			System.Runtime.InteropServices.Marshal.Copy (data.Scan0, bufferPixel, 0, bufferPixel.Length);

			// Unlock the bitmap bits and release from memory
			bitmap.UnlockBits (data);

			return bufferPixel;
		}

		private NSImage ApplySimulation (Bitmap bitmap, DeficiencyTypes deficiencyType)
		{
			// Copy bitmap
			using (bitmap = bitmap.Clone () as Bitmap) {
				// Lock the bitmap bits
				Rectangle rect = new Rectangle (0, 0, bitmap.Width, bitmap.Height);
				BitmapData bData = bitmap.LockBits (rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);

				// Runs on the locked ARGB buffer, which is why LoadFromFile guarantees
				// Format32bppArgb.
				MELVOLIN.Common.Media.ColorVisionSimulator.ApplyColorVision (bData.Scan0, bData.Width, bData.Height, deficiencyType);

				// Unlock the altered bits back into the bitmap
				bitmap.UnlockBits (bData);

				return ToNSImage(bitmap);
			}
		}

		public static NSImage ToNSImage (System.Drawing.Image img)
		{
			// Save image
			MemoryStream ms = new MemoryStream ();
			// Encoding to PNG and decoding with CGImage.FromPNG moves the pixels from
			// System.Drawing into an NSImage.
			img.Save (ms, ImageFormat.Png);

			// Copy data to byte array
			byte[] bufferPixel = ms.ToArray ();

			// Create data provider
			CGDataProvider provider = new CGDataProvider (bufferPixel, 0, (int)ms.Length);
			ms.Flush ();
			ms.Close ();

			// Create a NS Image
			CGImage cgImage = CGImage.FromPNG (provider, null, false, CGColorRenderingIntent.Default);
			return new NSImage (cgImage, new SizeF (cgImage.Width, cgImage.Height));
		}

		private void ReleaseDesignerOutlets ()
		{
			if (RefreshBtn != null) {
				RefreshBtn.Dispose ();
				RefreshBtn = null;
			}			
			if (HelpText != null) {
				HelpText.Dispose ();
				HelpText = null;
			}
			if (DeficiencyType != null) {
				DeficiencyType.Dispose ();
				DeficiencyType = null;
			}
			if (Image != null) {
				Image.Dispose ();
				Image = null;
			}
			if (SaveButton != null) {
				SaveButton.Dispose ();
				SaveButton = null;
			}
		}
	}
}
