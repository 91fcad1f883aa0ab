/*
 * Converts a typed number from a chosen unit into twelve screen and print units, and keeps a
 * colour well, an RGB text field and a hex text field in step. It is exported through MEF as an
 * ILiteTool, and its controls are outlets filled from the nib. LoadView wires the handlers: edits
 * to the input or a new unit choice recompute all unit fields, a colour well change rewrites both
 * text fields, and an edit to either text field sets the well and rewrites the other field. The
 * outlets must be connected before LoadView subscribes to them.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MELVOLIN.Common.Math;
using System.Text.RegularExpressions;
using MELVOLIN.Assistor.Lite.Engine;
using System.ComponentModel.Composition;

namespace MELVOLIN.Assistor.Lite.Mac {
	[System.ComponentModel.Composition.Export(typeof(ILiteTool))]
	[ExportMetadata("Name", "Unit Converter")]
	[ExportMetadata("IconSelected", "tab_unit.png")]
	[ExportMetadata("Height", 358.0)]
	[ExportMetadata("MEF_ENVIRONMENT_METADATA_ORDER", 2)]
	[Register ("UnitConverterController")]
	public class UnitConverterController : NSViewController, ILiteTool
	{
		#region Constructors

		// Called when created from unmanaged code
		public UnitConverterController (IntPtr handle) : base(handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[MonoMac.Foundation.Export ("initWithCoder:")]
		public UnitConverterController (NSCoder coder) : base(coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public UnitConverterController () : base ("UnitConverter", NSBundle.MainBundle)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}


		#endregion
		
		//strongly typed view accessor
		public new UnitConverter View {
			// The cast throws InvalidCastException if the loaded view is not a UnitConverter.
			get {
				return (UnitConverter)base.View;
			}
		}

		/// <summary>
		/// Set by the nib loader. LoadView and the handlers dereference these without null checks.
		/// </summary>
		[Outlet]
		NSComboBox Unit { get; set; }

		[Outlet]
		NSTextField Pixel { get; set; }

		[Outlet]
		NSTextField LDPI { get; set; }

		[Outlet]
		NSTextField MDPI { get; set; }

		[Outlet]
		NSTextField TVDPI { get; set; }

		[Outlet]
		NSTextField HDPI { get; set; }

		[Outlet]
		NSTextField XDPI { get; set; }

		[Outlet]
		NSTextField XXDPI { get; set; }

		[Outlet]
		NSTextField Centimeter { get; set; }

		[Outlet]
		NSTextField INCH { get; set; }

		[Outlet]
		NSTextField Millimeter { get; set; }

		[Outlet]
		NSTextField PICA { get; set; }

		[Outlet]
		NSTextField Point { get; set; }

		[Outlet]
		NSColorWell ColorView { get; set; }

		[Outlet]
		NSTextField Input { get; set; }

		[Outlet]
		NSTextField Rgb { get; set; }

		[Outlet]
		NSTextField Hex { get; set; }

		public override void LoadView()
		{
			base.LoadView();

			// The first item is selected before any handler is attached, so UpdateUnitValues
			// always has a selected unit name to parse.
			Unit.SelectItem(0);
			Input.Changed += UpdateUnitValues;
			Unit.Activated += UpdateUnitValues;

			ColorView.Activated += UpdateColorValues;
			Rgb.Changed += OnRgbChanged;
			Hex.Changed += OnHexChanged;
		}

		/// <summary>
		/// Called when the input is empty or not a plain number, so results from an earlier valid
		/// value don't stay on screen.
		/// </summary>
		private void ResetUnitValues()
		{
			Pixel.StringValue = TVDPI.StringValue =
			XXDPI.StringValue = Point.StringValue =
			PICA.StringValue = Millimeter.StringValue =
			INCH.StringValue = Centimeter.StringValue =
			XDPI.StringValue = HDPI.StringValue =
			MDPI.StringValue = LDPI.StringValue = string.Empty;
		}

		private void UpdateUnitValues(object sender, EventArgs e)
		{
			if ( string.IsNullOrEmpty(Input.StringValue))
			{
				ResetUnitValues();
				return;
			}

			// Accepts digits, optionally followed by a dot and more digits: "12", "12." and "12.5"
			// pass; "-1", ".5", "1e3" and "1,5" clear the outputs instead.
			if ( true != Regex.IsMatch( Input.StringValue, @"^\d+(\.\d*)?$"))
			{
				ResetUnitValues();
				return;
			}

			// The invariant culture makes "." the decimal separator whatever the user's locale,
			// matching the regex above.
			double fValue = double.Parse(Input.StringValue, CultureInfo.InvariantCulture);
			// The combo item text must exactly match a UnitType member name, or Enum.Parse throws
			// ArgumentException.
			UnitType type = 
				(UnitType)Enum.Parse(typeof(UnitType),
				                     Unit.SelectedCell.StringValue);

			// Every conversion starts from the same value and source unit; only the target unit
			// and the fourth argument differ (96 for Pixel and the physical units, 160 for the
			// density units).
			double px = MELVOLIN.Common.Math.UnitConverter.Convert(fValue, type, UnitType.Pixel, 96);
			double ldpi = MELVOLIN.Common.Math.UnitConverter.Convert(fValue, type, UnitType.LDPI, 160);
			double mdpi = MELVOLIN.Common.Math.UnitConverter.Convert(fValue, type, UnitType.MDPI, 160);
			double tvdpi = MELVOLIN.Common.Math.UnitConverter.Convert(fValue, type, UnitType.TVDPI, 160);
			double hdpi = MELVOLIN.Common.Math.UnitConverter.Convert(fValue, type, UnitType.HDPI, 160);
			double xdpi = MELVOLIN.Common.Math.UnitConverter.Convert(fValue, type, UnitType.XDPI, 160);
			double xxdpi = MELVOLIN.Common.Math.UnitConverter.Convert(fValue, type, UnitType.XXDPI, 160);
			double cm = MELVOLIN.Common.Math.UnitConverter.Convert(fValue, type, UnitType.Centimeter, 96);
			double inch = MELVOLIN.Common.Math.UnitConverter.Convert(fValue, type, UnitType.INCH, 96);
			double mm = MELVOLIN.Common.Math.UnitConverter.Convert(fValue, type, UnitType.Millimeter, 96);
			double pica = MELVOLIN.Common.Math.UnitConverter.Convert(fValue, type, UnitType.PICA, 96);
			double point = MELVOLIN.Common.Math.UnitConverter.Convert(fValue, type, UnitType.Point, 96);

			// "0.###" keeps at most three decimals and drops trailing zeros: 2.54 gives "2.54",
			// 1.0 gives "1", 0.33333 gives "0.333". The separator follows the current culture.
			Pixel.StringValue = px.ToString("0.###");
			LDPI.StringValue = ldpi.ToString("0.###");
			MDPI.StringValue = mdpi.ToString("0.###");
			TVDPI.StringValue = tvdpi.ToString("0.###");
			HDPI.StringValue = hdpi.ToString("0.###");
			XDPI.StringValue = xdpi.ToString("0.###");
			XXDPI.StringValue = xxdpi.ToString("0.###");
			
			Centimeter.StringValue = cm.ToString("0.###");
			INCH.StringValue = inch.ToString("0.###");
			Millimeter.StringValue = mm.ToString("0.###");
			PICA.StringValue = pica.ToString("0.###");
			Point.StringValue = point.ToString("0.###");
		}

		private void UpdateColorValues(object sender, EventArgs e)
		{
			// A grey or a catalog colour from the colour panel has no RGB components until converted.
			var color = ColorView.Color.UsingColorSpace(NSColorSpace.DeviceRGBColorSpace);
			// GetRgba yields components in the 0 to 1 range.
			float outRed=0.0f, outGreen=0.0f, outBlue=0.0f, outAlpha=0.0f;
			color.GetRgba(out outRed, out outGreen, out outBlue, out outAlpha );


			// Each component is scaled to 0 to 255 and rounded with Math.Round's default to-even
			// midpoint rule: red 0.5 gives 127.5, then 128, shown as "128" here and "80" in the
			// hex text.
			Rgb.StringValue = string.Format("{0},{1},{2}", Math.Round(outRed*255),Math.Round(outGreen*255),Math.Round(outBlue*255));
			Hex.StringValue = string.Format("#{0:X2}{1:X2}{2:X2}", (int)Math.Round(outRed*255), (int)Math.Round(outGreen*255), (int)Math.Round(outBlue*255));
		}

		private void OnRgbChanged(object sender, EventArgs e)
		{
			// A null result means the text is not three valid components; the hex field is cleared
			// rather than left showing the old colour.
			float[] vals = RgbTextToFloatArray(Rgb.StringValue);
			if (null == vals)
			{
				Hex.StringValue = string.Empty;
				return;
			}
			// Alpha is fixed at 1, so any transparency in the well is replaced.
			ColorView.Color = NSColor.FromDeviceRgba(vals[0], vals[1], vals[2], 1.0f);

			// The (int) casts truncate toward zero instead of rounding as UpdateColorValues does.
			Hex.StringValue = string.Format("#{0:X2}{1:X2}{2:X2}", (int)(vals[0] * 255), (int)(vals[1] * 255), (int)(vals[2] * 255));
		}

		private void OnHexChanged(object sender, EventArgs e)
		{
			// Mirrors OnRgbChanged: invalid hex text clears the RGB field and leaves the well
			// unchanged.
			float[] vals = HexTextToFloatArray(Hex.StringValue);
			if (null == vals)
			{
				Rgb.StringValue = string.Empty;
				return;
			}
			ColorView.Color = NSColor.FromDeviceRgba(vals[0], vals[1], vals[2], 1.0f);

			// The products are formatted as they are, without rounding or a format string.
			Rgb.StringValue = string.Format("{0},{1},{2}", (vals[0] * 255), (vals[1] * 255), (vals[2] * 255));
		}

		private static float[] HexTextToFloatArray(string input)
		{
			// Allows leading whitespace and an optional "#", then exactly six hex digits of either
			// case and nothing after them. For example "#FF8000" gives 255, 128, 0.
			const string regex = @"^\s*#?([0-9a-fA-F]{2})([0-9a-fA-F]{2})([0-9a-fA-F]{2})$";
			Match match = Regex.Match(input,regex);
			if (4 != match.Groups.Count)
			{
				return null;
			}
			string red=match.Groups[1].Value;
			string green=match.Groups[2].Value;
			string blue=match.Groups[3].Value;

			// Converts each two-digit pair from base 16, for example "80" to 128.
			int iRed = Convert.ToInt16(red,16);
			int iGreen = Convert.ToInt16(green,16);
			int iBlue = Convert.ToInt16(blue,16);
			if ( iRed > 255 || iGreen > 255 || iBlue >255)
			{
				return null;
			}

			// Components are scaled back to 0 to 1 for NSColor: 128 becomes about 0.502.
			return new float[3]{iRed/255.0f, iGreen/255.0f, iBlue/255.0f};
		}

		private static float[] RgbTextToFloatArray(string input)
		{
			// Three numbers of one to three digits, separated by commas with optional spaces:
			// "255, 128,0" passes and "1,2" does not. "256,0,0" passes the pattern but is rejected
			// by the range check below.
			const string regex = @"^\s*(\d{1,3})\s*,\s*(\d{1,3})\s*,\s*(\d{1,3})\s*$";
			Match match = Regex.Match(input,regex);
			if (4 != match.Groups.Count)
			{
				return null;
			}
			string red=match.Groups[1].Value;
			string green=match.Groups[2].Value;
			string blue=match.Groups[3].Value;

			int iRed = int.Parse(red);
			int iGreen = int.Parse(green);
			int iBlue = int.Parse(blue);
			// Values from 256 to 999 fit the three-digit pattern, so they must be rejected here.
			if ( iRed > 255 || iGreen > 255 || iBlue >255)
			{
				return null;
			}
			
			return new float[3]{iRed/255.0f, iGreen/255.0f, iBlue/255.0f};
		}

		/// <summary>
		/// Each outlet is disposed and set to null. The null checks let this run when some outlets
		/// were never connected or were already released.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (Unit != null) {
				Unit.Dispose ();
				Unit = null;
			}

			if (Pixel != null) {
				Pixel.Dispose ();
				Pixel = null;
			}

			if (LDPI != null) {
				LDPI.Dispose ();
				LDPI = null;
			}

			if (MDPI != null) {
				MDPI.Dispose ();
				MDPI = null;
			}

			if (TVDPI != null) {
				TVDPI.Dispose ();
				TVDPI = null;
			}

			if (HDPI != null) {
				HDPI.Dispose ();
				HDPI = null;
			}

			if (XDPI != null) {
				XDPI.Dispose ();
				XDPI = null;
			}

			if (XXDPI != null) {
				XXDPI.Dispose ();
				XXDPI = null;
			}

			if (Centimeter != null) {
				Centimeter.Dispose ();
				Centimeter = null;
			}

			if (INCH != null) {
				INCH.Dispose ();
				INCH = null;
			}

			if (Millimeter != null) {
				Millimeter.Dispose ();
				Millimeter = null;
			}

			if (PICA != null) {
				PICA.Dispose ();
				PICA = null;
			}

			if (Point != null) {
				Point.Dispose ();
				Point = null;
			}

			if (ColorView != null) {
				ColorView.Dispose ();
				ColorView = null;
			}

			if (Input != null) {
				Input.Dispose ();
				Input = null;
			}

			if (Rgb != null) {
				Rgb.Dispose ();
				Rgb = null;
			}

			if (Hex != null) {
				Hex.Dispose ();
				Hex = null;
			}
		}
	}
}
