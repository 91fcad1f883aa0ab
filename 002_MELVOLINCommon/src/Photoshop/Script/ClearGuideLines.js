// Removes every guide of the document.
app.activeDocument.guides.removeAll();
