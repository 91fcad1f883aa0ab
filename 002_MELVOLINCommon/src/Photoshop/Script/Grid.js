// Guides for a grid of columns and rows inside the margins. The caller declares gridleft,
// gridtop, gridright, gridbottom, columnCount, rowCount, columnWidth, rowHeight, columnGutter and
// rowGutter, each a number of pixels or null when left empty.
var doc = app.activeDocument;

function hasGuide(direction, position) {
    for (var i = 0; i < doc.guides.length; i++) {
        var guide = doc.guides[i];
        if (guide.direction == direction && Math.abs(guide.coordinate.as("px") - position) < 0.01) {
            return true;
        }
    }
    return false;
}

// An entered margin (0 too) gets a guide; the cells are laid out from the start edge.
function addGuides(direction, size, before, after, count, cell, gutter) {
    var start = before === null ? 0 : before;
    var end = size - (after === null ? 0 : after);
    var space = gutter === null ? 0 : gutter;
    var positions = [];
    if (before !== null) positions.push(start);
    if (after !== null) positions.push(end);
    if (count !== null && cell === null) {
        cell = count > 0 ? (end - start - space * (count - 1)) / count : 0;
    } else if (count === null && cell !== null) {
        count = cell + space > 0 ? Math.floor((end - start + space) / (cell + space)) : 0;
    }
    if (count !== null && cell !== null) {
        for (var i = 0; i < count; i++) {
            var edge = start + i * (cell + space);
            positions.push(edge, edge + cell);
        }
    }
    for (var p = 0; p < positions.length; p++) {
        if (!hasGuide(direction, positions[p])) {
            doc.guides.add(direction, new UnitValue(positions[p], "px"));
        }
    }
}

addGuides(Direction.VERTICAL, doc.width.as("px"), gridleft, gridright, columnCount, columnWidth, columnGutter);
addGuides(Direction.HORIZONTAL, doc.height.as("px"), gridtop, gridbottom, rowCount, rowHeight, rowGutter);
