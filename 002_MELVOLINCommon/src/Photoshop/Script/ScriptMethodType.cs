namespace MELVOLIN.Common.Photoshop.Script
{
    /// <summary>
    /// The Photoshop scripts; each has a JavaScript file of the same name.
    /// </summary>
    public enum ScriptMethodType
    {
        Grid,
        VerticalCenter,
        HorizontalCenter,
        ClearGuideLines,
        MakeTiles,
        MakeRoundedRectangle
    }
}
