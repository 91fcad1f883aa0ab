/*
 * Drives the Layer Guider tool through App.Run scripts written in the event source's text
 * commands. The scripts open the option sheets from their buttons, change controls, close the
 * sheets and reopen them. Each test checks both the re-shown sheet text and the LayerGuiderOptions
 * held by the tool's view controller, so options must be written back on close and loaded again on
 * open.
 */
using System.IO;
using System.Linq;
using MELVOLIN.Assistor.Lite.Core.ContextManager;
using MELVOLIN.Assistor.Lite.Mac;
using MELVOLIN.Assistor.Lite.Tools;
using MELVOLIN.Common.Framework;
using Xunit;

namespace MELVOLIN.Tests
{
    public class LayerGuiderTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so settings are reset before every test and
        /// no option carries over from an earlier one.
        /// </summary>
        public LayerGuiderTests()
        {
            App.ResetSettings();
        }

        static LayerGuiderOptions Options
        {
            get
            {
                var tool = ContextManager.GetContextManager<AssistorLiteContextManager>().Tool.Tools.Single(t => t.Metadata.Name == "Layer Guider");
                return ((LayerGuiderViewController)tool.Value).Options;
            }
        }

        static string Reopened(string output)
        {
            // Keeps the output from the last sheet line on, so a control is read from the reopened
            // sheet and not from its first showing.
            return output.Substring(output.LastIndexOf("sheet \""));
        }

        [Theory]
        [InlineData("General", "select FontSize 14|click CreateBackground|select Opacity 35|select Foreground 3", "Opacity", "35", "Foreground", "Blue")]
        [InlineData("Text", "click ShowEffect|click ShowTypeInfo", "ShowEffect", "Effect on disabled", "TypeInfoVisibility", "False")]
        [InlineData("Size", "click Inside|select SizeDisplayType W, H", "SizeIndicatorType", "Inside", "SizeDisplayFormat", "WidthAndHeight")]
        [InlineData("Distance", "click Line", "SpacingIndicatorType", "Line", "SpacingIndicatorType", "Line")]
        [InlineData("Position", "click Line|select PositionPoint Center", "PositionPoint", "Center", "PositionIndicatorType", "Line")]
        [InlineData("Guide Box", "click FixedSize|type FixedSizeWidth 250", "FixedSizeWidth", "250", "GuideBoxWidth", "250")]
        [InlineData("Snips", "click SnipsIsFixedSize|type SnipsWidth 64|select SnipsExportScale 200%", "SnipsWidth", "64", "SnipsExportScale", "Scale200")]
        public void ASheetWritesBackOnCloseAndShowsItAgain(string button, string changes, string control, string shown, string option, string value)
        {
            // For example, the Size row runs: toolbar Layer Guider, click Size, click Inside,
            // select SizeDisplayType W, H, click Close, click Size, show. Execute splits only at
            // the first space after the name, so W, H stays one item.
            var output = App.Run(new[] { "toolbar Layer Guider", "click " + button }.Concat(changes.Split('|'))
                .Concat(new[] { "click Close", "click " + button, "show" }).ToArray());

            Assert.DoesNotContain("error:", output);
            Assert.Equal(shown, App.Shown(Reopened(output), control));
            // Enum options are compared by the name that ToString gives, such as Blue or Scale200.
            Assert.Equal(value, typeof(LayerGuiderOptions).GetProperty(option).GetValue(Options, null).ToString());
        }

        [Fact]
        public void OptionsSurviveANewContextManager()
        {
            App.Run("toolbar Layer Guider", "click General", "select FontSize 20", "click IsBold", "click Close", "click Size", "click Inside", "click Close");
            // This run reopens only General, so the Size choice from the first run is checked
            // through Options, not through the shown output.
            var output = App.Run("toolbar Layer Guider", "click General", "show");

            Assert.Equal("20", App.Shown(Reopened(output), "FontSize"));
            Assert.Equal("Bold on", App.Shown(Reopened(output), "IsBold"));
            Assert.Equal(SizeIndicatorType.Inside, Options.SizeIndicatorType);
        }

        [Fact]
        public void CheckboxesEnableTheControlsThatDependOnThem()
        {
            // The trailing slash is trimmed so the path can equal the directory shown later. It is
            // then sent as a line of its own right after click Browse.
            var folder = Path.GetTempPath().TrimEnd('/');
            var output = App.Run("toolbar Layer Guider",
                "click General", "show", "click CreateBackground", "show", "click Close",
                "click Text", "click ShowTypeInfo", "show", "click Close",
                "click Guide Box", "show", "click FixedSize", "show", "click Close",
                "click Snips", "show", "click SnipsAutoSave", "click Browse", folder, "show", "click Close");
            // Splitting on the sheet marker leaves the text before the first sheet in sheets[0],
            // so sheets[1] to sheets[7] follow the seven show commands in order: General before
            // and after CreateBackground, Text, Guide Box before and after FixedSize, and Snips
            // before and after auto save.
            var sheets = output.Split(new[] { "sheet \"" }, System.StringSplitOptions.None);

            foreach (var name in new[] { "CreatePositionBackground", "CreateSizeBackground", "CreateSpacingBackground", "CreateTypeInfoBackground", "Background", "Opacity" })
            {
                Assert.EndsWith(" disabled", App.Shown(sheets[1], name));
                Assert.DoesNotContain("disabled", App.Shown(sheets[2], name));
            }
            foreach (var name in new[] { "ShowFontFamily", "ShowFontStyle", "ShowFontSize", "ShowLineHeight", "ShowFontColor", "ShowEffect" })
            {
                Assert.EndsWith(" disabled", App.Shown(sheets[3], name));
            }
            Assert.EndsWith(" disabled", App.Shown(sheets[4], "FixedSizeWidth"));
            Assert.Equal("100", App.Shown(sheets[5], "FixedSizeHeight"));
            foreach (var name in new[] { "SnipsSaveDirectory", "SnipsSaveAndClose", "SnipsFormat", "Is2xSuffix", "SnipsDirectoryBrowse" })
            {
                Assert.EndsWith(" disabled", App.Shown(sheets[6], name));
                Assert.DoesNotContain("disabled", App.Shown(sheets[7], name));
            }
            Assert.Equal(folder, App.Shown(sheets[7], "SnipsSaveDirectory"));
            Assert.Equal(folder, Options.SnipsSaveDirectory);
        }
    }
}
