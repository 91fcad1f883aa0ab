using System;

namespace MELVOLIN.Common.Media
{
    /// <summary>
    /// Simulates colour vision deficiencies on 32-bit ARGB pixels.
    /// </summary>
    public static class ColorVisionSimulator
    {
        /// <summary>
        /// RGB matrices by type: Machado, Oliveira and Fernandes (2009) at severity 1.0 for the
        /// dichromacies, and the Rec. 601 luma for achromatopsia.
        /// </summary>
        private static readonly double[][] Matrices =
        {
            new[] { 0.152286, 1.052583, -0.204868, 0.114503, 0.786281, 0.099216, -0.003882, -0.048116, 1.051998 },
            new[] { 0.367322, 0.860646, -0.227968, 0.280085, 0.672501, 0.047413, -0.011820, 0.042940, 0.968881 },
            new[] { 1.255528, -0.076749, -0.178779, -0.078411, 0.930809, 0.147602, 0.004733, 0.691367, 0.303900 },
            new[] { 0.299, 0.587, 0.114, 0.299, 0.587, 0.114, 0.299, 0.587, 0.114 }
        };

        /// <summary>
        /// Changes the locked pixels in place (bytes B, G, R, A in memory); alpha is kept.
        /// </summary>
        public static unsafe void ApplyColorVision(IntPtr scan0, int width, int height, DeficiencyTypes type)
        {
            var m = Matrices[(int)type];
            var pixel = (byte*)scan0;
            for (var i = 0; i < width * height; i++, pixel += 4)
            {
                double b = pixel[0], g = pixel[1], r = pixel[2];
                pixel[2] = Clamp(m[0] * r + m[1] * g + m[2] * b);
                pixel[1] = Clamp(m[3] * r + m[4] * g + m[5] * b);
                pixel[0] = Clamp(m[6] * r + m[7] * g + m[8] * b);
            }
        }

        private static byte Clamp(double value)
        {
            return (byte)System.Math.Max(0, System.Math.Min(255, System.Math.Round(value)));
        }
    }
}
