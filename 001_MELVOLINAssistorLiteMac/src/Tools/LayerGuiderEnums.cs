/*
 * LayerGuiderOptions saves these enums as their integer values, so inserting or reordering members
 * changes how stored settings load. Because each value is also a view tag, the member order must
 * stay in step with the views.
 */
namespace MELVOLIN.Assistor.Lite.Tools
{
    // Each value equals the tag of the view item that shows it.

    public enum LayerGuiderColor { Red, Orange, Green, Blue, Violet, Pink, White, Black }

    public enum AntialiasingType { None, Sharp, Crisp, Strong, Smooth }

    public enum LayerGuiderRulerUnit { Pixels, Points, Millimeters }

    public enum LayerGuiderTypeUnit { Pixels, Points }

    public enum LayerGuiderColorType { Hex, RGB }

    public enum AlignmentType { TopLeft, Center, BottomRight }

    public enum SizeIndicatorType { Outside, Inside }

    public enum SizeDisplayFormat { WidthByHeight, WidthAndHeight }

    public enum SpacingIndicatorType { Arrow, Line }

    public enum PositionIndicatorType { Arrow, Line }

    public enum SnipsExportScale { Scale100, Scale200 }

    public enum SnipsFormat { Png, Jpeg }
}
