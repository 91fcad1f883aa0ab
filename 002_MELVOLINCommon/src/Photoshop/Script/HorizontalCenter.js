// A horizontal guide at half the document's height.
var doc = app.activeDocument;
doc.guides.add(Direction.HORIZONTAL, new UnitValue(doc.height.as("px") / 2, "px"));
