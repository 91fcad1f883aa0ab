/*
 * Declares the callback signature reporting a newly selected tool with its metadata.
 */
using MonoMac.Foundation;
using MELVOLIN.Assistor.Lite.Tools;
using MELVOLIN.Assistor.Lite.Engine;

namespace MELVOLIN.Assistor.Lite.Mac {
    public delegate void SelectedToolChangedEventHandler(ILiteTool tool, ILiteToolMetadata metadata);
}
