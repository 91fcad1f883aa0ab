// A vertical guide at half the document's width.
var doc = app.activeDocument;
doc.guides.add(Direction.VERTICAL, new UnitValue(doc.width.as("px") / 2, "px"));
