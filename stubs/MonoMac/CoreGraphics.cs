// Stand-in for the MonoMac Cocoa bindings (MonoMac.CoreGraphics), which exist only on macOS.
// System.Drawing does the image work.
using System.Drawing;
using System.IO;

namespace MonoMac.CoreGraphics
{
	public enum CGColorRenderingIntent { Default }

	public class CGDataProvider
	{
		internal readonly byte[] Data;

		public CGDataProvider (byte[] buffer, int offset, int count)
		{
			Data = new byte[count];
			System.Array.Copy (buffer, offset, Data, 0, count);
		}
	}

	public class CGImage
	{
		internal Image Image { get; private set; }

		public int Width { get { return Image.Width; } }
		public int Height { get { return Image.Height; } }

		public static CGImage FromPNG (CGDataProvider provider, float[] decode, bool shouldInterpolate, CGColorRenderingIntent intent)
		{
			return new CGImage { Image = Image.FromStream (new MemoryStream (provider.Data)) };
		}
	}
}
