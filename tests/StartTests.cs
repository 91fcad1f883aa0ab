/*
 * Checks what the app shows and logs when it starts, switches tools, hides a tool and toggles
 * window options, all through App.Run scripts and the text that "show" prints.
 * AHiddenToolStaysHiddenForANewContextManager relies on settings surviving from one run to the
 * next within the same test.
 */
using System.Linq;
using Xunit;

namespace MELVOLIN.Tests
{
    public class StartTests
    {
        public StartTests()
        {
            // Each test gets a fresh instance that runs this reset, so a tool hidden or a level
            // changed in one test never carries into another.
            App.ResetSettings();
        }

        [Fact]
        public void StartShowsEnabledToolsInOrderWithTheFirstSelectedAndLogsLoadAndExit()
        {
            var mark = App.LogMark();
            var output = App.Run("show");

            Assert.Contains("toolbar [Guide Maker|Unit Converter|Layer Guider|Rounder|Tiler] selected=Guide Maker", output);
            // 230 wide and Guide Maker's height 303 + 86 high; kept on top.
            Assert.Matches("window \"Assistor PS\" MainWindow frame=\\d+,\\d+,230,389 level=ModalPanel", output);
            Assert.Equal("", App.Shown(output, "Top"));
            Assert.Contains("Lastest Version!!!", output);
            var log = App.LogSince(mark);
            // Log lines are tab separated, with the event name in the third field. A run that only
            // shows logs the load, the change to the first tool and the exit.
            Assert.Equal(new[] { "AssistorLoad", "ToolChanged", "AssistorExit" }, log.Select(l => l.Split('\t')[2]));
            // The tool-change entry ends with the new tool's name followed by a trailing tab.
            Assert.EndsWith("Guide Maker\t", log[1]);
        }

        [Fact]
        public void SwitchingToolsChangesThePanelAndTheHeightAndLogsTheChange()
        {
            var mark = App.LogMark();
            var output = App.Run("toolbar Tiler", "show", "toolbar Unit Converter", "show");

            Assert.Matches("frame=\\d+,\\d+,230,236 .*\n  toolbar \\[.*\\] selected=Tiler", output);
            Assert.Equal("1", App.Shown(output.Substring(0, output.IndexOf("selected=Unit")), "Columns"));
            Assert.Matches("frame=\\d+,\\d+,230,444 .*\n  toolbar \\[.*\\] selected=Unit Converter", output);
            // After the event name come the previous tool, None here, and then the new tool.
            Assert.Contains(App.LogSince(mark), l => l.EndsWith("ToolChanged\tNone\tTiler\t"));
        }

        [Fact]
        public void AHiddenToolStaysHiddenForANewContextManager()
        {
            // The first run toggles Tiler off. The next run still leaves it out, because the
            // choice is written to the settings checked below.
            App.Run("menu Tiler");
            var output = App.Run("show");

            Assert.Contains("toolbar [Guide Maker|Unit Converter|Layer Guider|Rounder] selected=Guide Maker", output);
            Assert.Contains("<key>ToolVisible.Tiler</key>", App.Settings);

            // Toggling the same menu item again brings Tiler back at the end of the toolbar.
            output = App.Run("menu Tiler", "show");
            Assert.Contains("toolbar [Guide Maker|Unit Converter|Layer Guider|Rounder|Tiler] selected=Guide Maker", output);
        }

        [Fact]
        public void KeepOnTopTogglesTheLevelAndTheLinksOpen()
        {
            var output = App.Run("menu Keep on Top", "show", "menu Keep on Top", "show", "menu Assistor PS Help", "click TwitterButton");

            // The first toggle drops the window to Normal, and the second restores ModalPanel, the
            // level it starts with.
            Assert.Matches("level=Normal(.|\n)*level=ModalPanel", output);
            Assert.Contains("open http://www.product.example", output);
            Assert.Contains("open http://twitter.com/ExampleProduct", output);
        }
    }
}
