/*
 * Tests for the PRIROLIO stacked selection panel and its layouts. Select rebuilds the catalogue
 * and the shared GlobalVar lists, fills a panel of checkboxes, clicks them by name, and then
 * stores the chosen units. The two remaining tests build on that selection: one lays out a 4 ft
 * section's stack code, and one cuts and draws a single column under a slope, recording each draw
 * call.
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
    // The PRIROLIO stacked system: the selection panel, the section's stack code and
    // the layout of one elevation column, on an 8 in course of 60 in units cut in 6 in steps.
    public class PrirolioStackedSystemTests
    {
        /// <summary>
        /// A subfolder of its own, so StackCodes.txt is read back from a known path.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "prirolio-tests");

        /// <summary>
        /// Each unit is Util.in_ft(8) high and 5 ft (60 in) wide. BlkTypeFollow names the type a
        /// unit follows.
        /// </summary>
        static WallBlocks Unit(string type, string name, string sort, string follow)
        {
            return new WallBlocks
            {
                Blktype = type, BlockName = name, LongName = name, SortOrder = sort, BlkTypeFollow = follow,
                BlockKey = "PRI_" + name, DrawingName = "PRI_" + type, LayerName = "Units",
                Depth_M = 1, Height_M = Util.in_ft(8), Width_M = 5,
            };
        }

        /// <summary>
        /// Calls the non-public OnClick by reflection, so the checkbox's own click handling and any
        /// Click handlers run as they would for a user click.
        /// </summary>
        static void Click(CheckBox box)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
        }

        // The caller's catalogue and panel, then the clicks given by name; returns the panel.
        static GroupBox Select(params string[] clicks)
        {
            // Created before SetUp is given the folder.
            Directory.CreateDirectory(Dir);
            Example.Program.SetUp(Dir);
            // Two F00 units sort B and C, and Spacer sorts A and follows F00. The test on the
            // panel shows that Spare is not among the visible boxes.
            GlobalVar.AllBlocksAvailable = new List<WallBlocks>
            {
                Unit("F00", "Face", "B", ""), Unit("F00", "Face Deep", "C", ""), Unit("S00", "Spacer", "A", "F00"), Unit("X00", "Spare", "INV", ""),
            };
            GlobalVar.BlocksAvailable = new List<WallBlocks>();
            GlobalVar.FaceBlockWidth = 5;
            StackedSystemRoutines.CheckBoxes = null;    // as in a fresh process: no other panel yet
            var panel = new GroupBox();
            PRIROLIOStackedRoutines.PopulateBlockList(panel, new GroupBox(), GlobalVar.AllBlocksAvailable);
            // Boxes are looked up by block name, in the order given.
            foreach (string name in clicks)
                Click((CheckBox)panel.Controls[name]);
            PRIROLIOStackedRoutines.SetPRIROLIOStackedBlockAvailable(panel);
            return panel;
        }

        [Fact]
        public void PanelListsInSortOrderKeepsFollowersInStepAndSelects()
        {
            // Once Face Deep is clicked after Face, the asserts show only Face Deep checked and
            // chosen. Spacer, which follows F00, is checked and cannot be changed.
            GroupBox panel = Select("Face", "Face Deep");
            // Ordering by vertical position gives the sort order A, B, C.
            var shown = panel.Controls.OfType<CheckBox>().Where(c => c.Visible).OrderBy(c => c.Location.Y).Select(c => c.Text);
            Assert.Equal(new[] { "Spacer", "Face", "Face Deep" }, shown);
            Func<string, CheckBox> box = name => (CheckBox)panel.Controls[name];
            Assert.False(box("Face").Checked);
            Assert.True(box("Spacer").Checked);
            Assert.False(box("Spacer").Enabled);
            Assert.Equal(new[] { "Face Deep" }, GlobalVar.BlocksAvailable.Select(b => b.BlockName));
            Assert.Equal(0, PRIROLIOStackedRoutines.Tags.F00);
        }

        [Fact]
        public void SectionStackCodeFollowsTheWallHeight()
        {
            Select("Face");
            Section section = Example.Program.MakeSection(4, TDesignMethod.NCMA_09_3rd_Ed);
            section.WallStructure.Geometry.CapOffset = Util.in_ft(4);
            var system = new PRIROLIOStackedSystem(section, true);
            system.CreateLayoutBlocks(section, 0.1, false);
            // One code is expected in three places: the section, GlobalVar, and the second line of
            // StackCodes.txt under its heading.
            const string code = "0.00,-,F,-,F,-,F";
            Assert.Equal(code, section.BlockStackCode);
            Assert.Equal(code, GlobalVar.StackCode);
            Assert.Equal(new[] { "Stack Codes", code }, File.ReadAllLines(Path.Combine(Dir, "StackCodes.txt")));
            Assert.Equal(4, section.WallStructure.Geometry.Ht, 9);
            // A 44 in height is asked for separately and yields five courses.
            Assert.Equal("F,F,F,F,F", system.SectionStackCode(44));
        }

        [Fact]
        public void ColumnUnderASlopeIsCutAndDrawn()
        {
            Select("Face");
            var system = new PRIROLIOStackedSystem(Example.Program.MakeSection(4, TDesignMethod.NCMA_09_3rd_Ed), true);
            // The centre top of 33 is the midpoint of the left top 20 and the right top 46.
            var record = new PRIROLIOStackedStackCodeRecord
            {
                BlockHeight = 8, BlockWidth = 60, RightX = 60, Spacer = true, BlockLayouts = new List<BlockLayout>(),
                LeftYTop = 20, RightYTop = 46, CenterYTop = 33,
            };
            var drawn = new List<string>();
            system.CreateStackCode(ref record, (p, r, name, layer, w, h) => { drawn.Add($"{name}@{p.X},{p.Y} {layer}"); return 0; });
            // The two cut pieces are drawn on _BlockTop at x 6 and 36. Their cut widths are 60 - 6
            // = 54 and 60 - 36 = 24, while the full unit at x 0 has no cut.
            Assert.Equal("0.00,-,F,-,F09r,-,F04r", record.StackCode);
            Assert.Equal(new[] { "PRI_F00@0,8 _BlockWall", "PRI_F00_09@6,24 _BlockTop", "PRI_F00_04@36,40 _BlockTop" }, drawn);
            Assert.Equal(new[] { 0, 54, 24 }, record.BlockLayouts.Select(b => (int)b.CutWidth));
            Assert.Equal(48, record.SHeight);
        }
    }
}
