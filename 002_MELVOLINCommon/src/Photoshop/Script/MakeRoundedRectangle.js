// A new layer holding a rectangle over the selection's bounds (the whole canvas when nothing is
// selected), filled with the foreground colour, each corner rounded by its own radius:
// topLeftRadius, topRightRadius, bottomRightRadius and bottomLeftRadius.
var doc = app.activeDocument;
var left = 0, top = 0, right = doc.width.as("px"), bottom = doc.height.as("px");
try {
    var bounds = doc.selection.bounds;
    left = bounds[0].as("px");
    top = bounds[1].as("px");
    right = bounds[2].as("px");
    bottom = bounds[3].as("px");
} catch (e) {
    // Nothing is selected.
}
var limit = Math.min(right - left, bottom - top) / 2;
var region = [];

// A quarter circle around the corner's centre, from the angle given, clockwise on screen.
function corner(radius, x, y, signX, signY, from) {
    var r = Math.max(0, Math.min(radius, limit));
    var steps = r > 0 ? 8 : 0;
    for (var i = 0; i <= steps; i++) {
        var angle = (from + (steps ? 90 * i / steps : 0)) * Math.PI / 180;
        region.push([Math.round((x + signX * r + r * Math.cos(angle)) * 1000) / 1000,
            Math.round((y + signY * r + r * Math.sin(angle)) * 1000) / 1000]);
    }
}

corner(topLeftRadius, left, top, 1, 1, 180);
corner(topRightRadius, right, top, -1, 1, 270);
corner(bottomRightRadius, right, bottom, -1, -1, 0);
corner(bottomLeftRadius, left, bottom, 1, -1, 90);

var layer = doc.artLayers.add();
layer.name = "Rounded Rectangle";
doc.selection.select(region);
doc.selection.fill(app.foregroundColor);
doc.selection.deselect();
