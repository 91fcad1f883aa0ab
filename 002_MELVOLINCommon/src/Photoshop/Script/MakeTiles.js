// Repeats the active layer in columnCount x rowCount tiles, the original being the first; each
// copy is moved by the layer's size plus columnMargin across and rowMargin down.
var doc = app.activeDocument;
var layer = doc.activeLayer;
var bounds = layer.bounds;
var stepX = bounds[2].as("px") - bounds[0].as("px") + columnMargin;
var stepY = bounds[3].as("px") - bounds[1].as("px") + rowMargin;
for (var row = 0; row < rowCount; row++) {
    for (var column = 0; column < columnCount; column++) {
        if (row > 0 || column > 0) {
            layer.duplicate().translate(new UnitValue(column * stepX, "px"), new UnitValue(row * stepY, "px"));
        }
    }
}
doc.activeLayer = layer;
