namespace MELVOLIN.Assistor.Lite.Engine
{
    /// <summary>
    /// A tool of the palette, exported through MEF with ILiteToolMetadata.
    /// </summary>
    public interface ILiteTool
    {
    }

    /// <summary>
    /// The metadata a tool is exported with.
    /// </summary>
    public interface ILiteToolMetadata
    {
        string Name { get; }

        string IconSelected { get; }

        /// <summary>
        /// The height of the tool's panel.
        /// </summary>
        float Height { get; }

        /// <summary>
        /// True unless the metadata says false.
        /// </summary>
        bool IsEnabled { get; }

        bool IsVisible { get; }
    }

    /// <summary>
    /// What a log entry is about.
    /// </summary>
    public enum AssistorLogType
    {
        None,
        GuideMakerGenerateGuideLines,
        GuideMakerCreateVCenter,
        GuideMakerCreateHCenter,
        GuideMakerClearGuideLines,
        Tiler_Setting_Create,
        Rounder_Setting_Create,
        ColorVisionSimulator
    }
}
