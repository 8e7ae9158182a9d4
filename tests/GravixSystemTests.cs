/*
 * Exercises Gravix unit selection and stacking. Select works the panel built by
 * GravixSystemRoutines.PopulateBlockList as a user would. The tests then check the unit list and
 * tags it leaves, the stack code from CreateLayoutBlocks, and the column CreateStackCode lays out
 * through a make and a draw callback. State passes through GlobalVar and
 * GravixSystemRoutines.Tags, so SetUp must run before Select, and Select before the system call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AnalysisLibrary;
using SystemsLibrary;
using Xunit;

namespace Tests
{
    // The Gravix system: the selection panel, the section's stack code and a column
    // of the wall elevation drawn through the host's callbacks. Heights in feet, units 2 ft high.
    public class GravixSystemTests
    {
        /// <summary>
        /// The type also serves as block name, sort order and the suffix of the GX- key; the height
        /// is given in inches and stored in feet, so 24 gives 2.0.
        /// </summary>
        static WallBlocks Unit(string type, string longName, double heightIn, string follow = "", string exposed = "")
        {
            return new WallBlocks
            {
                Blktype = type, BlockName = type, LongName = longName, SortOrder = type, BlkTypeFollow = follow, BlockKey = "GX-" + type,
                DrawingName = "GX-" + type, LayerName = "Gravix", TopExposed = exposed, Custom1 = "",
                Height_M = Util.in_ft(heightIn), Depth_M = 4, Width_M = 4, Density_M = 130,
            };
        }

        /// <summary>
        /// The example program is reset first, then the catalogue and face size are replaced, and
        /// only then is the section made, so MakeSection runs with these values.
        /// </summary>
        static Section SetUp(double height)
        {
            Example.Program.SetUp(System.IO.Path.GetTempPath());
            GlobalVar.AllBlocksAvailable = new List<WallBlocks>
            {
                Unit("TB46", "TB46 Barrier", 46, exposed: "36"), Unit("E90", "E90 Barrier", 46, exposed: "30,36,42"),
                Unit("T42", "T42 Top", 24), Unit("L42", "L42 Leveling", 24),
                Unit("F24", "F24 Full", 24), Unit("X36", "X36 One and a half", 36, follow: "F24"), Unit("H12", "H12 Half", 12),
            };
            GlobalVar.FaceBlockHeight = 2;
            GlobalVar.FaceBlockWidth = 4;
            return Example.Program.MakeSection(height, TDesignMethod.NCMA_09_3rd_Ed);
        }

        // The caller's panel: the top radio picked, its top or leveling unit ticked, F24 clicked
        // (X36 follows it) and, when asked, H12 ticked.
        static void Select(string top, bool half)
        {
            var group = new GroupBox();
            var panel = new Panel();
            GravixSystemRoutines.PopulateBlockList(group, panel, GlobalVar.AllBlocksAvailable);
            RadioButton radio = group.Controls.OfType<RadioButton>().First(r => r.Text.StartsWith(top));
            radio.Checked = true;
            // Handlers are called by hand because setting Checked in code raises no Click event.
            GravixSystemRoutines.RadioButton_Click(radio, EventArgs.Empty);
            group.Controls.OfType<CheckBox>().First(c => c.Visible).Checked = true;
            CheckBox full = panel.Controls.OfType<CheckBox>().First(c => c.Text.StartsWith("F"));
            full.Checked = true;
            GravixSystemRoutines.CheckButton_Click(full, EventArgs.Empty);
            panel.Controls.OfType<CheckBox>().First(c => c.Text.StartsWith("H")).Checked = half;
            // Emptied first, so the list checked afterwards holds only what this selection
            // produced.
            GlobalVar.BlocksAvailable = new List<WallBlocks>();
            GravixSystemRoutines.SetGravixBlockAvailable(group, panel);
        }

        /// <summary>
        /// Tags are positions in BlocksAvailable, -1 when absent: TB46,L42,F24,X36 gives C00 0, L00
        /// 1, T00 -1, F00 2, X00 3. Exposure is the text in inches turned to feet, 36 to 3.0.
        /// </summary>
        [Theory]
        [InlineData("Top", "T42,F24,X36", 0.0)]
        [InlineData("TB46", "TB46,L42,F24,X36", 3.0)]
        [InlineData("E90", "E90,L42,F24,X36", 2.5)]  // the first of its exposures, 30 in.
        public void PanelSelectionGivesTheUnitsAndTags(string top, string units, double exposed)
        {
            SetUp(9);
            // A second pass must give the same list and tags, so nothing carries over.
            for (int visit = 0; visit < 2; visit++)
            {
                Select(top, false);
                Assert.Equal(units, string.Join(",", GlobalVar.BlocksAvailable.Select(b => b.Blktype)));
                GravixTagRecord tags = GravixSystemRoutines.Tags;
                int first = top == "Top" ? -1 : 0;
                Assert.Equal(new[] { first, top == "Top" ? -1 : 1, top == "Top" ? 0 : -1, first + 2, first + 3, -1 },
                             new[] { tags.C00, tags.L00, tags.T00, tags.F00, tags.X00, tags.H00 });
                Assert.Equal(exposed, GlobalVar.BlocksAvailable[0].TopExpose, 6);
            }
        }

        /// <summary>
        /// Codes run from the top, F being a 2 ft unit: 9 ft with Top is a 3.00 ft top over three
        /// F, 3 + 3 × 2 = 9; at 4 ft it is the top over a 1 ft H12, 3 + 1 = 4.
        /// </summary>
        [Theory]
        [InlineData("Top", 9.0, "T003.00,F,F,F")]
        [InlineData("TB46", 9.0, "C,L002.17,F,F,F")]
        [InlineData("Top", 4.0, "T003.00,H")]
        public void SectionStackCodeFollowsTheSelection(string top, double height, string code)
        {
            Section section = SetUp(height);
            Select(top, true);
            // The code lands both in the section and in GlobalVar.StackCode.
            new GravixSystem(section).CreateLayoutBlocks(section, 0.1, false);
            Assert.Equal(code, section.BlockStackCode);
            Assert.Equal(code, GlobalVar.StackCode);
        }

        /// <summary>
        /// Make runs once, for the T or L unit, with its height; draws come from the top down. For
        /// TB46 at 9 ft the F24s sit at 0, 2 and 4, the 2.1667 ft leveling unit at 6 and the
        /// barrier at 8.17.
        /// </summary>
        [Theory]
        [InlineData("Top", 4.0, "T003.00,H", "T001@1,GX-H12@0", "T001 3.0000")]
        [InlineData("TB46", 9.0, "C,L002.17,F,F,F", "GX-TB46@8.17,L001@6,GX-F24@4,GX-F24@2,GX-F24@0", "L001 2.1667")]
        public void ColumnIsLaidOutAndDrawn(string top, double height, string code, string drawn, string made)
        {
            Section section = SetUp(height);
            Select(top, true);
            var draws = new List<string>();
            var makes = new List<string>();
            // TopBlockOffset is 46/12 - 3, about 0.8333 ft; RightX equals the unit width.
            var record = new GravixStackCodeRecord
            {
                BlockHeight = 2, BlockWidth = 4, TopBlock = top == "Top" ? GravixTopBlockType.TopLevel : GravixTopBlockType.TB46,
                TopBlockOffset = 46 / 12.0 - 3, First = true, RightX = 4, LeftYTop = height, RightYTop = height, Hashcode = -1,
                BlockLayouts = new List<BlockLayout>(),
            };
            // Make records the name with its left value to four places, which is the cut height,
            // and needs some lines; draw records each name with Y rounded to two places.
            new GravixSystem(section).CreateStackCode(ref record,
                (name, layer, width, left, right, lines, circles) => { makes.Add($"{name} {left:F4}"); Assert.NotEmpty(lines); return true; },
                (point, rotation, name, layer, weight, hash) => { draws.Add($"{name}@{Math.Round(point.Y, 2)}"); return 0; });

            Assert.Equal(code, record.StackCode);
            Assert.Equal(height, record.DesignHeight, 6);
            Assert.Equal(drawn, string.Join(",", draws));
            Assert.Equal(new[] { made }, makes);
            // One layout per stack code entry, so T003.00,H gives two.
            Assert.Equal(code.Split(',').Length, record.BlockLayouts.Count);
        }
    }
}
