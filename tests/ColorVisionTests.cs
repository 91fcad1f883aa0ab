/*
 * Checks the colour-vision simulator by painting colours into a one-row ARGB bitmap, running
 * ApplyColorVision over its locked pixel memory and reading the pixels back. Each case compares
 * pure red and pure blue with expected channels, and checks that a mid grey stays unchanged and
 * that a half-transparent light grey keeps its alpha and comes out grey.
 */
using System.Drawing;
using System.Drawing.Imaging;
using MELVOLIN.Common.Media;
using Xunit;

namespace MELVOLIN.Tests
{
    public class ColorVisionTests
    {
        static Color[] Simulate(DeficiencyTypes type, params Color[] colors)
        {
            using (var bitmap = new Bitmap(colors.Length, 1, PixelFormat.Format32bppArgb))
            {
                for (var i = 0; i < colors.Length; i++)
                {
                    bitmap.SetPixel(i, 0, colors[i]);
                }
                // Only Scan0, width and height reach the simulator. With 32 bits per pixel a row
                // is exactly width*4 bytes, so this one-row buffer is contiguous with no padding
                // to skip.
                var data = bitmap.LockBits(new Rectangle(0, 0, colors.Length, 1), ImageLockMode.ReadWrite, bitmap.PixelFormat);
                ColorVisionSimulator.ApplyColorVision(data.Scan0, data.Width, data.Height, type);
                bitmap.UnlockBits(data);
                var result = new Color[colors.Length];
                for (var i = 0; i < colors.Length; i++)
                {
                    result[i] = bitmap.GetPixel(i, 0);
                }
                return result;
            }
        }

        [Theory]
        // Pure red and pure blue through the type's matrix (clamped to 0..255).
        [InlineData(DeficiencyTypes.Achromatopsia, 76, 76, 76, 29, 29, 29)]
        public void EachTypeMapsColoursAsItsMatrixSaysAndKeepsGreyAndAlpha(DeficiencyTypes type, int redR, int redG, int redB, int blueR, int blueG, int blueB)
        {
            var result = Simulate(type, Color.FromArgb(255, 255, 0, 0), Color.FromArgb(255, 0, 0, 255), Color.FromArgb(255, 128, 128, 128), Color.FromArgb(100, 200, 200, 200));

            Assert.Equal(Color.FromArgb(255, redR, redG, redB), result[0]);
            Assert.Equal(Color.FromArgb(255, blueR, blueG, blueB), result[1]);
            Assert.Equal(Color.FromArgb(255, 128, 128, 128), result[2]);
            Assert.Equal(100, result[3].A);
            Assert.Equal(result[3].R, result[3].G);
            Assert.Equal(result[3].G, result[3].B);
        }
    }
}
