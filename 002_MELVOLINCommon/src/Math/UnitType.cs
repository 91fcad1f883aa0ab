namespace MELVOLIN.Common.Math
{
    /// <summary>
    /// The units the converter knows; the density buckets are pixels at their own density.
    /// </summary>
    public enum UnitType
    {
        Pixel,
        LDPI,
        MDPI,
        TVDPI,
        HDPI,
        XDPI,
        XXDPI,
        Centimeter,
        INCH,
        Millimeter,
        PICA,
        Point
    }
}
