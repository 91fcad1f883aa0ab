namespace MELVOLIN.Common.Media
{
    /// <summary>
    /// The colour vision deficiencies the simulator shows, in the order the tool lists them.
    /// </summary>
    public enum DeficiencyTypes
    {
        Protanopia,
        Deuteranopia,
        Tritanopia,
        Achromatopsia
    }
}
