/*
 * Types values into the unit converter panel and checks each unit field and the colour fields in
 * the window dumps that "show" prints. Splitting the output on the window header leaves the text
 * before the first dump at index 0, so shows[1] is the first dump.
 */
using System.Linq;
using Xunit;

namespace MELVOLIN.Tests
{
    public class UnitConverterTests
    {
        /// <summary>
        /// The order matches the expected arrays below, one value per unit.
        /// </summary>
        static readonly string[] Units = { "Pixel", "LDPI", "MDPI", "TVDPI", "HDPI", "XDPI", "XXDPI", "Centimeter", "INCH", "Millimeter", "PICA", "Point" };

        [Fact]
        public void TypedValueIsShownInEveryUnitAndClearedWhenNotANumber()
        {
            var output = App.Run("toolbar Unit Converter", "type Input 100", "show", "select Unit INCH", "show", "type Input abc", "show");
            var shows = output.Split(new[] { "window \"" }, System.StringSplitOptions.None);

            Assert.Equal(new[] { "100", "75", "100", "133.125", "150", "200", "300", "2.646", "1.042", "26.458", "6.25", "75" }, Units.Select(u => App.Shown(shows[1], u)));
            // With INCH selected, 100 is read as inches. The 9600 pixels here and the 1.042 inch
            // for 100 pixels above both follow from 96 pixels per inch.
            Assert.Equal(new[] { "9600", "12000", "16000", "21300", "24000", "32000", "48000", "254", "100", "2540", "600", "7200" }, Units.Select(u => App.Shown(shows[2], u)));
            // A non-number clears every field instead of keeping the last result.
            Assert.All(Units, u => Assert.Equal("", App.Shown(shows[3], u)));
        }

        [Fact]
        public void RgbHexAndTheWellFollowEachOther()
        {
            var output = App.Run("toolbar Unit Converter", "type Rgb 255,128,0", "show", "type Hex #00FF00", "show", "type Rgb 300,0,0", "show", "color ColorView 0 0 255", "show", "color ColorView 128", "show");
            var shows = output.Split(new[] { "window \"" }, System.StringSplitOptions.None);

            Assert.Equal("#FF8000", App.Shown(shows[1], "Hex"));
            Assert.Equal("255 128 0", App.Shown(shows[1], "ColorView"));
            Assert.Equal("0,255,0", App.Shown(shows[2], "Rgb"));
            // 300 lies outside 0 to 255, so Hex is cleared instead of showing a value.
            Assert.Equal("", App.Shown(shows[3], "Hex"));
            Assert.Equal("0,0,255", App.Shown(shows[4], "Rgb"));
            Assert.Equal("#0000FF", App.Shown(shows[4], "Hex"));
            // A grey from the panel's grayscale slider is converted to RGB.
            Assert.Equal("128,128,128", App.Shown(shows[5], "Rgb"));
            Assert.Equal("#808080", App.Shown(shows[5], "Hex"));
        }
    }
}
