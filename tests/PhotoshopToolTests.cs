/*
 * Drives the panel tools through App.Run command scripts and checks the open document afterwards,
 * read back through App.WaitForDocument, App.List and App.Guides. Each test types into fields and
 * clicks buttons, then compares guides, layer bounds or shape paths with values worked out by
 * hand. Field text is read from the window dumps that "show" prints. GridFollowsItsRules instead
 * calls ScriptProvider.Execute with a Grid argument dictionary, which checks the grid rules
 * without the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELVOLIN.Common.Photoshop.Script;
using Xunit;

namespace MELVOLIN.Tests
{
    public class PhotoshopToolTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this reset runs before each one and no
        /// test sees fields or settings left by another.
        /// </summary>
        public PhotoshopToolTests()
        {
            App.ResetSettings();
        }

        [Fact]
        public void GuideMakerCreatesTheGridAndCentersAndClears()
        {
            var mark = App.LogMark();
            var output = App.Run("type Top 10", "type Left 10", "type Right 10", "type Bottom 10", "type ColumnCount 3", "type ColumnGutter 20",
                "type RowGutter x", "type ColumnWidth 12345", "click Create", "wait 3", "click ClearAll", "show");

            // The count is eight because there are six column edges plus the top and bottom
            // margins. Waiting on that count tolerates the document changing after App.Run
            // returns.
            var document = App.WaitForDocument(d => App.List(d, "guides").Count() == 8);
            // With 10 on each side, the 1000 wide area leaves 980, and two 20 gutters leave 940.
            // Each of the three columns is then 313.33 wide, which gives the guides 10, 323.33,
            // 343.33, 656.67, 676.67 and 990. The non-numeric row gutter and the column width
            // leave these unchanged.
            Assert.Equal(new[] { 10, 323.33, 343.33, 656.67, 676.67, 990 }, App.Guides(document, "VERTICAL"));
            Assert.Equal(new[] { 10.0, 790 }, App.Guides(document, "HORIZONTAL"));
            foreach (var field in new[] { "Top", "Left", "Right", "Bottom", "ColumnCount", "ColumnGutter", "RowGutter", "ColumnWidth" })
            {
                // ClearAll was clicked before "show", so every field is expected to be empty,
                // including the ones that held refused text.
                Assert.Equal("", App.Shown(output, field));
            }

            App.Run("click VCenter", "wait 2", "click HCenter");
            // Exactly one guide each way must remain, at half of 1000 and half of 800, so the
            // centre guides replace the grid.
            App.WaitForDocument(d => App.Guides(d, "VERTICAL").SequenceEqual(new[] { 500.0 }) && App.Guides(d, "HORIZONTAL").SequenceEqual(new[] { 400.0 }));
            App.Run("click ClearGuideLines");
            App.WaitForDocument(d => !App.List(d, "guides").Any());
            // The mark taken before the run limits the search to log entries written during this
            // test.
            Assert.Contains(App.LogSince(mark), l => l.Contains("GuideMakerGenerateGuideLines"));
            Assert.Contains(App.LogSince(mark), l => l.Contains("GuideMakerCreateHCenter"));
        }

        [Fact]
        public void TilerRepeatsTheActiveLayerAndFallsBackOnEmptiedFields()
        {
            var output = App.Run("toolbar Tiler", "type Columns 3", "type Rows 2", "type ColumnMargin 10", "type RowMargin 10", "click Create",
                "type Rows ", "show", "click ClearAll", "show");

            var document = App.WaitForDocument(d => App.List(d, "layers").Count() == 7);
            // Skip(1) leaves the first listed layer out of the comparison.
            var tiles = App.List(document, "layers").Skip(1).Select(l => string.Join(",", ((System.Collections.ArrayList)l["bounds"]).Cast<object>())).ToArray();
            // The 100 x 50 tile at 10,20, repeated every 110 across and 60 down.
            Assert.Equal(new[] { "10,20,110,70" }, tiles.Take(1));
            Assert.Equal(new[] { "10,20,110,70", "120,20,220,70", "230,20,330,70", "10,80,110,130", "120,80,220,130", "230,80,330,130" },
                tiles.OrderBy(t => int.Parse(t.Split(',')[1])).ThenBy(t => int.Parse(t.Split(',')[0])));
            // Cutting the output at the last window header keeps only the first dump, which was
            // taken after Rows was emptied. Rows still shows 2, the last accepted value.
            Assert.Equal("2", App.Shown(output.Substring(0, output.LastIndexOf("window \"")), "Rows"));
            // After ClearAll the fields fall back to one column, one row and no margins.
            Assert.Equal(new[] { "1", "1", "0", "0" }, new[] { "Columns", "Rows", "ColumnMargin", "RowMargin" }.Select(f => App.Shown(output, f)));
        }

        [Fact]
        public void RounderLinksTheRadiiUnlessEachCornerAndDrawsTheShape()
        {
            var output = App.Run("toolbar Rounder", "type RightTop 20", "show", "click EachCorner", "type LeftBottom 5", "type RightBottom 500", "click Create", "show");

            // Only RightTop was typed, yet the first dump shows 20 in all four corners, because
            // the corners stay linked until EachCorner is clicked.
            Assert.Equal(new[] { "20", "20", "20", "20" }, new[] { "LeftTop", "RightTop", "LeftBottom", "RightBottom" }.Select(f => App.Shown(output.Substring(0, output.LastIndexOf("window \"")), f)));
            var document = App.WaitForDocument(d => App.List(d, "layers").Any(l => (string)l["name"] == "Rounded Rectangle"));
            var shape = App.List(document, "layers").Single(l => (string)l["name"] == "Rounded Rectangle");
            // Each path point is an ArrayList holding x and y first, which is turned into "x,y"
            // text so that points can be matched with Contains.
            var path = ((System.Collections.ArrayList)shape["path"]).Cast<System.Collections.ArrayList>().Select(p => Convert.ToDouble(p[0]) + "," + Convert.ToDouble(p[1])).ToList();
            Assert.Equal("0,0,1000,800", string.Join(",", ((System.Collections.ArrayList)shape["bounds"]).Cast<object>()));
            Assert.Equal("255", ((Dictionary<string, object>)shape["fill"])["red"].ToString());
            // Top left and top right 20, bottom right 500 capped at half the height, bottom left 5.
            Assert.Equal("0,20", path.First());
            Assert.Contains("980,0", path);
            Assert.Contains("1000,400", path);
            Assert.Contains("5,800", path);
            Assert.Equal("0,795", path.Last());
        }

        public static IEnumerable<object[]> GridRules()
        {
            // Width only: as many 300 wide columns as fit in 1000 with a 50 gutter.
            yield return new object[] { new Dictionary<string, object> { { "columnWidth", 300 }, { "columnGutter", 50 } }, new[] { 0.0, 300, 350, 650, 700, 1000 } };
            // An entered 0 margin gets a guide, a null one does not; both width and count are used from the left edge.
            yield return new object[] { new Dictionary<string, object> { { "gridleft", 0 }, { "columnCount", 2 }, { "columnWidth", 100 } }, new[] { 0.0, 100, 200 } };
            // A right margin of 100 leaves 900 measured from the left edge, split into three
            // columns 300 wide with no gutter.
            yield return new object[] { new Dictionary<string, object> { { "gridright", 100 }, { "columnCount", 3 } }, new[] { 0.0, 300, 600, 900 } };
        }

        [Theory]
        [MemberData(nameof(GridRules))]
        public void GridFollowsItsRules(Dictionary<string, object> values, double[] vertical)
        {
            App.Run();
            // All ten grid keys are always passed, and a key that the case leaves out goes in as
            // null rather than 0.
            var args = new[] { "gridleft", "gridtop", "gridright", "gridbottom", "columnCount", "rowCount", "columnWidth", "rowHeight", "columnGutter", "rowGutter" }
                .ToDictionary(k => k, k => values.ContainsKey(k) ? values[k] : null);
            ScriptProvider.Execute(ScriptMethodType.Grid, args);
            var document = App.WaitForDocument(d => App.List(d, "guides").Any());
            Assert.Equal(vertical, App.Guides(document, "VERTICAL"));
            // No row values are given, so the grid must add no horizontal guides.
            Assert.Empty(App.Guides(document, "HORIZONTAL"));
        }

        [Fact]
        public void TextFieldRefusesWhatBreaksItsRules()
        {
            // The first dump follows only the refused "1a". The second follows "12" and then
            // "123".
            var output = App.Run("toolbar Tiler", "type Columns 1a", "show", "type Columns 12", "type Columns 123", "show");

            // Not a number with no accepted text before: the default; too long: the last accepted text.
            Assert.Equal("1", App.Shown(output.Substring(0, output.LastIndexOf("window \"")), "Columns"));
            Assert.Equal("12", App.Shown(output, "Columns"));
        }
    }
}
