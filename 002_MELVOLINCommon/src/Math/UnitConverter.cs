using System.Collections.Generic;

namespace MELVOLIN.Common.Math
{
    /// <summary>
    /// Converts lengths between units through inches.
    /// </summary>
    public static class UnitConverter
    {
        /// <summary>
        /// Units per inch; Pixel has none of its own, it takes the dpi passed.
        /// </summary>
        private static readonly Dictionary<UnitType, double> PerInch = new Dictionary<UnitType, double>
        {
            { UnitType.LDPI, 120 },
            { UnitType.MDPI, 160 },
            { UnitType.TVDPI, 213 },
            { UnitType.HDPI, 240 },
            { UnitType.XDPI, 320 },
            { UnitType.XXDPI, 480 },
            { UnitType.Centimeter, 2.54 },
            { UnitType.INCH, 1 },
            { UnitType.Millimeter, 25.4 },
            { UnitType.PICA, 6 },
            { UnitType.Point, 72 }
        };

        public static double Convert(double value, UnitType from, UnitType to, int dpi)
        {
            var inches = value / UnitsPerInch(from, dpi);
            return inches * UnitsPerInch(to, dpi);
        }

        private static double UnitsPerInch(UnitType unit, int dpi)
        {
            return unit == UnitType.Pixel ? dpi : PerInch[unit];
        }
    }
}
