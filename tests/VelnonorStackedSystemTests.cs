/*
 * Drives the VELNONOR stacked routines through a real WinForms panel. Select sets up the program
 * in a temp folder and installs a seven-unit catalogue. It lets PopulateBlockList build check
 * boxes, clicks them by name, and then calls SetVELNONORStackedBlockAvailable to copy the
 * selection into BlocksAvailable and the tag tables. The other tests depend on that global
 * selection, so they always call Select before building a section or column record. They then
 * check the stack code text, the drawn units with their heights in inches, and StackCodes.txt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AnalysisLibrary;
using SystemsLibrary;
using Xunit;

namespace Tests
{
    // The VELNONOR stacked system: the selection panel, the section's stack code and
    // the layout of one elevation column, on an 8 in course with a 4 in cap.
    public class VelnonorStackedSystemTests
    {
        /// <summary>
        /// One temp subfolder shared by the tests; program setup points at it, and StackCodes.txt
        /// is read back from it.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "velnonor-tests");

        /// <summary>
        /// Key and drawing names come from the type, so "F00" gives "VEL_F00A" and "VEL_F00". The
        /// height is given in inches and stored in feet through in_ft, and BlkTypeFollow names the
        /// full unit that a half unit follows.
        /// </summary>
        static WallBlocks Unit(string type, string name, string sort, string follow, double heightIn)
        {
            return new WallBlocks
            {
                Blktype = type, BlockName = name, LongName = name, SortOrder = sort, BlkTypeFollow = follow,
                BlockKey = "VEL_" + type + "A", DrawingName = "VEL_" + type, LayerName = "Units",
                Depth_M = 1, Height_M = Util.in_ft(heightIn), Width_M = 1.5,
            };
        }

        static void Click(CheckBox box)
        {
            // OnClick is protected, so reflection calls it to act like a user click. It goes
            // through CheckBox's own override, which toggles Checked and raises Click, unlike
            // setting Checked directly.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
        }

        // The caller's catalogue and panel, then the clicks given by name; returns the panel.
        static GroupBox Select(params string[] clicks)
        {
            Directory.CreateDirectory(Dir);
            Example.Program.SetUp(Dir);
            // The sort strings set the panel order, and the half units name their full units
            // through BlkTypeFollow.
            GlobalVar.AllBlocksAvailable = new List<WallBlocks>
            {
                Unit("C00", "Cap", "3", "", 4), Unit("CH0", "Cap Half", "4", "C00", 4), Unit("F00", "Face", "1", "", 8),
                Unit("FH0", "Face Half", "2", "F00", 8), Unit("T0H", "Top Half", "6", "", 4), Unit("T00", "Top", "5", "", 8), Unit("B00", "Base", "7", "", 8),
            };
            // Emptied so that only the panel selection fills it.
            GlobalVar.BlocksAvailable = new List<WallBlocks>();
            var panel = new GroupBox();
            VELNONORStackedRoutines.PopulateBlockList(panel, new GroupBox(), GlobalVar.AllBlocksAvailable);
            foreach (string name in clicks)
                Click((CheckBox)panel.Controls[name]);
            VELNONORStackedRoutines.SetVELNONORStackedBlockAvailable(panel);
            return panel;
        }

        [Fact]
        public void PanelListsInSortOrderKeepsFollowersAndCapsInStepAndSelects()
        {
            GroupBox panel = Select("Face", "Top", "Top Half", "Cap", "Base");
            // The boxes at X = 0, ordered by Y, follow SortOrder "1" to "6"; Base, sorted "7", is
            // not in that column.
            var column = panel.Controls.OfType<CheckBox>().Where(c => c.Location.X == 0).OrderBy(c => c.Location.Y).Select(c => c.Text);
            Assert.Equal(new[] { "Face", "Face Half", "Cap", "Cap Half", "Top", "Top Half" }, column);
            Func<string, CheckBox> box = name => (CheckBox)panel.Controls[name];
            // Clicking Face and Cap also checks their half followers. Face Half is disabled, so it
            // cannot be unchecked on its own.
            Assert.True(box("Face Half").Checked && box("Cap Half").Checked);
            Assert.False(box("Face Half").Enabled);
            // Both top boxes were clicked, yet after the later Cap click neither is checked.
            Assert.False(box("Top").Checked);
            Assert.False(box("Top Half").Checked);
            Assert.Equal(new[] { "C00", "CH0", "F00", "FH0", "B00" }, GlobalVar.BlocksAvailable.Select(b => b.Blktype));
            VELNONORTagRecord tags = VELNONORStackedRoutines.Tags;
            // The tags are indices into BlocksAvailable in the order asserted above, and -1 marks
            // the unselected T00.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, -1 }, new[] { tags.C00, tags.CH0, tags.F00, tags.FH0, tags.B00, tags.T00 });
            Assert.Equal(StackedTopOptionType.HalfOpenCap, StackSystem.TopOption);
            Assert.Equal(2, StackData.Tags[(int)TagEnum.F00].BlockIndex);
            // The host form's top option buttons, which the panel finds by name.
            panel.Controls.Add(new RadioButton { Name = "TCBtn", Text = "Top Cap", Checked = true });
            VELNONORStackedRoutines.SetEnables();
            Assert.Equal(VELNONORStackedTopOptionType.TopCap, VELNONORStackedRoutines.TopOption);
        }

        [Theory]
        [InlineData("Cap", "0.00,F,F,F,F,F,C00")]
        [InlineData("Top", "0.00,F,F,F,F,F,T2")]
        public void SectionStackCodeEndsInTheSelectedTop(string top, string code)
        {
            // Face plus one top on a 4 ft section with a 4 in cap offset. The expected code starts
            // with 0.00, has one F per face row and ends with C00 or T2 for the chosen top.
            Select("Face", top);
            Section section = Example.Program.MakeSection(4, TDesignMethod.NCMA_09_3rd_Ed);
            section.WallStructure.Geometry.CapOffset = Util.in_ft(4);
            var system = new VELNONORStackedSystem(section, true);
            // The layout must write the same code to the section, to GlobalVar.StackCode and to
            // StackCodes.txt after a header line; SectionStackCode(44) must give it again.
            system.CreateLayoutBlocks(section, 0.1, false);
            Assert.Equal(code, section.BlockStackCode);
            Assert.Equal(code, GlobalVar.StackCode);
            Assert.Equal(new[] { "Stack Codes", code }, File.ReadAllLines(Path.Combine(Dir, "StackCodes.txt")));
            Assert.Equal(code, system.SectionStackCode(44));
        }

        // A middle column takes a full cap above its last face unit; the last column of the wall
        // takes half units and a left half cap.
        [Theory]
        [InlineData(false, 44, "0.00,-,F,-,F,-,C00", "VEL_F00@8 VEL_F00@24 VEL_C00@40")]
        [InlineData(true, 42, "0.00,-,FH,-,FH,-,CHl", "VEL_FH0@8 VEL_FH0@24 VEL_CH0@40")]
        public void ColumnIsDrawnAndCappedFromTheSelection(bool last, double top, string code, string drawing)
        {
            Select("Face", "Cap");
            var system = new VELNONORStackedSystem(Example.Program.MakeSection(4, TDesignMethod.NCMA_09_3rd_Ed), true);
            // All heights and positions are in inches: 8 in units, with every column top at 44 or
            // 42.
            var record = new VELNONORStackedCodeRecord
            {
                BlockHeight = 8, BlockWidth = 12, RightX = 12, Spacer = true, StackCode = "", BlockLayouts = new List<BlockLayout>(),
                LeftYTop = top, RightYTop = top, CenterYTop = top, LeftYTop2 = top, RightYTop2 = top, Last = last,
            };
            // Fills the record's top fields from the current selection; CreateStackCode reads them
            // afterwards.
            system.SetTopOption(ref record.TopOption, ref record.CapBlockHeight, ref record.TopFull, ref record.TopHalf);
            var drawn = new List<string>();
            // The draw callback only records each unit name with its Y and reports success.
            // Spacers alternate with units, so units land at 8, 24 and 40, 16 in apart.
            system.CreateStackCode(ref record, (p, r, name, layer, w, h) => { drawn.Add($"{name}@{p.Y}"); return true; }, false);
            Assert.Equal(code, record.StackCode);
            Assert.Equal(drawing, string.Join(" ", drawn));
            // Each code field after the leading 0.00 must match one BlockLayout, in the same
            // order.
            Assert.Equal(code.Split(',').Skip(1), record.BlockLayouts.Select(b => b.StackCode));
            Assert.Equal(40, record.SHeight);
        }

        // The shared tag table: the half open cap the selection set lifts the top course to a cap.
        [Fact]
        public void TagTableCapsTheColumnFromTheSelection()
        {
            Select("Face", "Cap");
            // 8 in units under a 4 in cap, with all five top points at 40.
            var scr = new StackCodeRecord
            {
                BlkHeight = 8, CapHeight = 4, TopYL = 40, TopYR = 40, TopYC = 40, TopYL2 = 40, TopYR2 = 40,
                Spacer = true, StackCode = "", BlockLayouts = new List<BlockLayout>(),
            };
            StackBlock top = new StackBlock(), bottom = new StackBlock();
            StackSystem.TopBaseStackCodes(ref scr, ref top, ref bottom);
            Assert.Equal(",-,F,-,F,-,C", scr.StackCode);
            // Only layouts with a Location are placed units; the filter drops the spacer entries.
            Assert.Equal(new[] { "F00", "F00", "C00" }, scr.BlockLayouts.Where(b => b.Location != null).Select(b => b.BlkType));
        }
    }
}
