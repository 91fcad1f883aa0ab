using System.Linq;
using MELVOLIN.Common.Math;
using Xunit;

namespace MELVOLIN.Tests
{
    public class UnitConverterTests
    {
        static readonly string[] Units = { "Pixel", "LDPI", "MDPI", "TVDPI", "HDPI", "XDPI", "XXDPI", "Centimeter", "INCH", "Millimeter", "PICA", "Point" };

        [Fact]
        public void TypedValueIsShownInEveryUnitAndClearedWhenNotANumber()
        {
            var output = App.Run("toolbar Unit Converter", "type Input 100", "show", "select Unit INCH", "show", "type Input abc", "show");
            var shows = output.Split(new[] { "window \"" }, System.StringSplitOptions.None);

            Assert.Equal(new[] { "100", "75", "100", "133.125", "150", "200", "300", "2.646", "1.042", "26.458", "6.25", "75" }, Units.Select(u => App.Shown(shows[1], u)));
            Assert.Equal(new[] { "9600", "12000", "16000", "21300", "24000", "32000", "48000", "254", "100", "2540", "600", "7200" }, Units.Select(u => App.Shown(shows[2], u)));
            Assert.All(Units, u => Assert.Equal("", App.Shown(shows[3], u)));
        }

        [Fact]
        public void RgbHexAndTheWellFollowEachOther()
        {
            var output = App.Run("toolbar Unit Converter", "type Rgb 255,128,0", "show", "type Hex #00FF00", "show", "type Rgb 300,0,0", "show", "color ColorView 0 0 255", "show");
            var shows = output.Split(new[] { "window \"" }, System.StringSplitOptions.None);

            Assert.Equal("#FF8000", App.Shown(shows[1], "Hex"));
            Assert.Equal("255 128 0", App.Shown(shows[1], "ColorView"));
            Assert.Equal("0,255,0", App.Shown(shows[2], "Rgb"));
            Assert.Equal("", App.Shown(shows[3], "Hex"));
            Assert.Equal("0,0,255", App.Shown(shows[4], "Rgb"));
            Assert.Equal("#0000FF", App.Shown(shows[4], "Hex"));
        }

        [Theory]
        [InlineData(96, UnitType.Pixel, UnitType.MDPI, 96, 160)]
        [InlineData(160, UnitType.Pixel, UnitType.XXDPI, 160, 480)]
        [InlineData(96, UnitType.Pixel, UnitType.INCH, 96, 1)]
        [InlineData(72, UnitType.Pixel, UnitType.INCH, 72, 1)]
        [InlineData(1, UnitType.INCH, UnitType.Centimeter, 96, 2.54)]
        [InlineData(12, UnitType.Point, UnitType.PICA, 300, 1)]
        [InlineData(10, UnitType.Millimeter, UnitType.Centimeter, 96, 1)]
        public void ConvertGoesThroughInches(double value, UnitType from, UnitType to, int dpi, double expected)
        {
            Assert.Equal(expected, UnitConverter.Convert(value, from, to, dpi), 9);
        }

        [Fact]
        public void ConvertRoundTripsToTheSameValue()
        {
            foreach (UnitType unit in System.Enum.GetValues(typeof(UnitType)))
            {
                Assert.Equal(37.5, UnitConverter.Convert(UnitConverter.Convert(37.5, UnitType.TVDPI, unit, 120), unit, UnitType.TVDPI, 120), 9);
            }
        }
    }
}
