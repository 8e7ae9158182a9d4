/*
 * Drives the SRW stacked system's block-selection panel and its stack-code builders through shared
 * static state in GlobalVar, SRWStackedRoutines, StackData and StackSystem. Panel installs a
 * six-unit catalogue and a group of six cap radio buttons, then lets PopulateBlockList fill the
 * block group. Click reproduces a user click through the protected OnClick, so the panel's own
 * handlers run. Select ticks four units and turns the selection into GlobalVar.BlocksAvailable and
 * the tag tables. Every later test calls Select or Panel first, because those static lists and
 * StackSystem.TopOption carry over from whatever test ran before. The remaining tests check the
 * layout and section stack codes of a whole section, per-column codes of an elevation for each top
 * option, and TopBaseStackCodes on single records.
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
    // The SRW stacked system, and the shared StackSystem.TopBaseStackCodes cap rules.
    public class SrwStackedSystemTests
    {
        /// <summary>
        /// Setup writes into this folder, and StackCodeOfTheSection reads StackCodes.txt back from
        /// it.
        /// </summary>
        private static readonly string Dir = Path.Combine(Path.GetTempPath(), "SrwStackedSystemTests");
        /// <summary>
        /// The order matters: tests read the buttons' Enabled flags in this order and take the
        /// first one as the "none" choice.
        /// </summary>
        private static readonly string[] CapButtons = { "rbnNoneCap", "rbnDoubleCap", "rbnHalfOpenCap", "rbnHalfClosedCap", "rbnVELNONORSteppedCap", "rbnDualSteppedCap" };

        /// <summary>
        /// Height and width are given in inches and converted with Util.in_ft, and depth is fixed
        /// at 12 in. The drawing and layer names are derived from the type, so "F12" gets "dwgF12".
        /// follow sets BlkTypeFollow, the unit that is ticked along with this one.
        /// </summary>
        private static WallBlocks Unit(string type, string name, double heightIn, double widthIn, string order, string follow = null)
        {
            return new WallBlocks
            {
                Blktype = type, BlockName = name, LongName = name, SortOrder = order, BlkTypeFollow = follow, Vendor = GlobalVar.BlockVendor,
                Height_M = Util.in_ft(heightIn), Width_M = Util.in_ft(widthIn), Depth_M = Util.in_ft(12), DrawingName = "dwg" + type, LayerName = "lay" + type,
            };
        }

        // The host form: the block check boxes' group and the group with SRW's six cap radio buttons.
        private static (GroupBox blocks, GroupBox caps) Panel()
        {
            Directory.CreateDirectory(Dir);
            Example.Program.SetUp(Dir);
            // Sort orders "0" to "5" fix the panel order F12, F24, FH0, C00, CH0, C0D. Half cap
            // follows Cap and Half face follows Face 12.
            GlobalVar.AllBlocksAvailable = new List<WallBlocks>
            {
                Unit("C00", "Cap", 4, 18, "3"), Unit("CH0", "Half cap", 4, 9, "4", "C00"), Unit("C0D", "Deep cap", 8, 18, "5"),
                Unit("FH0", "Half face", 8, 9, "2", "F12"), Unit("F24", "Face 24", 8, 18, "1"), Unit("F12", "Face 12", 8, 18, "0"),
            };
            GlobalVar.FaceBlockHeight = Util.in_ft(8);
            GlobalVar.FaceBlockWidth = Util.in_ft(18);
            var caps = new GroupBox();
            foreach (string name in CapButtons)
                caps.Controls.Add(new RadioButton { Name = name });
            var blocks = new GroupBox();
            // The cap group is passed in so that ticking cap units can enable or disable its radio
            // buttons.
            SRWStackedRoutines.PopulateBlockList(blocks, caps, GlobalVar.AllBlocksAvailable);
            return (blocks, caps);
        }

        /// <summary>
        /// Single throws when no box, or more than one, has the text.
        /// </summary>
        private static CheckBox Box(GroupBox group, string text) => group.Controls.OfType<CheckBox>().Single(c => c.Text == text);

        // A user's click: the box toggles, then its Click handlers run.
        private static void Click(CheckBox box) =>
            typeof(CheckBox).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });

        // Ticks every unit the user can tick and turns the selection into BlocksAvailable and the tags.
        private static GroupBox Select()
        {
            // Half cap and Half face are not clicked; they come on with the Cap and Face 12 units
            // they follow.
            GroupBox blocks = Panel().blocks;
            foreach (string text in new[] { "Cap", "Deep cap", "Face 24", "Face 12" })
                Click(Box(blocks, text));
            // BlocksAvailable is reset to an empty list before SetSRWStackedBlockAvailable fills
            // it.
            GlobalVar.BlocksAvailable = new List<WallBlocks>();
            SRWStackedRoutines.SetSRWStackedBlockAvailable(blocks);
            return blocks;
        }

        [Fact]
        public void PanelListsInSortOrderKeepsFollowersAndCapsInStepAndSetsTheTags()
        {
            var (blocks, caps) = Panel();
            // Sorting by Top reads the boxes in screen order, which must follow SortOrder and not
            // catalogue order.
            Assert.Equal(new[] { "Face 12", "Face 24", "Half face", "Cap", "Half cap", "Deep cap" },
                blocks.Controls.OfType<CheckBox>().OrderBy(c => c.Top).Select(c => c.Text));
            RadioButton none = caps.Controls.OfType<RadioButton>().First(), doubleCap = (RadioButton)caps.Controls["rbnDoubleCap"];

            // Ticking Cap also ticks its follower and locks it. It enables only the first four cap
            // buttons and leaves both stepped options disabled.
            Click(Box(blocks, "Cap"));
            Assert.True(Box(blocks, "Half cap").Checked);
            Assert.False(Box(blocks, "Half cap").Enabled);
            Assert.Equal(new[] { true, true, true, true, false, false }, caps.Controls.OfType<RadioButton>().Select(r => r.Enabled));
            // With Double chosen, unticking Cap must disable Double and move the choice back to
            // the first (none) button.
            doubleCap.Checked = true;
            Click(Box(blocks, "Cap"));
            Assert.False(Box(blocks, "Half cap").Checked);
            Assert.False(doubleCap.Enabled);
            Assert.True(none.Checked);

            // Cap is ticked again here; Face 12 brings Half face with it.
            foreach (string text in new[] { "Cap", "Deep cap", "Face 24", "Face 12" })
                Click(Box(blocks, text));
            Assert.True(Box(blocks, "Half face").Checked);
            GlobalVar.BlocksAvailable = new List<WallBlocks>();
            SRWStackedRoutines.SetSRWStackedBlockAvailable(blocks);

            // BlocksAvailable comes out in catalogue order, not in the panel's sort order.
            Assert.Equal(new[] { "C00", "CH0", "C0D", "FH0", "F24", "F12" }, GlobalVar.BlocksAvailable.Select(b => b.Blktype));
            SRWTagRecord tags = SRWStackedRoutines.Tags;
            // The tags are indices into BlocksAvailable: F00 is 5, the position of F12, and F24 at
            // 4 gets no tag here.
            Assert.Equal(new[] { 0, 1, 2, 3, 5 }, new[] { tags.C00, tags.CH0, tags.C0D, tags.FH0, tags.F00 });
            Assert.Equal("F12", GlobalVar.FirstFace);
            // Selected StackData.Tags entries must point at the same BlocksAvailable indices.
            Assert.Equal(new[] { 0, 1, 2, 5, 3 }, new[] { 1, 2, 6, 12, 13 }.Select(i => StackData.Tags[i].BlockIndex));
            Assert.Equal(1, StackData.Tags[9].BlockIndexU);
        }

        [Theory]
        [InlineData(2.5, "0.00,F,F,F,CD", "F,F,F,C0D")]
        [InlineData(6.0, "0.00,F,F,F,F,F,F,F,F,F,C", "F,F,F,F,F,F,F,F,F,C00")]
        public void StackCodeOfTheSection(double heightFt, string layoutCode, string sectionCode)
        {
            Select();
            Section section = Example.Program.MakeSection(heightFt, TDesignMethod.NCMA_09_3rd_Ed);
            var system = new SRWStackedSystem(section, true);

            // CreateLayoutBlocks writes the layout code to the section, to GlobalVar.StackCode and
            // to StackCodes.txt under a header line.
            system.CreateLayoutBlocks(section, 0.1, true);

            Assert.Equal(layoutCode, section.BlockStackCode);
            Assert.Equal(layoutCode, GlobalVar.StackCode);
            Assert.Equal(new[] { "Stack Codes", layoutCode }, File.ReadAllLines(Path.Combine(Dir, "StackCodes.txt")));
            // SectionStackCode takes the height in inches, so 2.5 ft becomes 30. Its code drops
            // the "0.00" prefix and names block types: CD becomes C0D, C becomes C00 and F becomes
            // F12.
            Assert.Equal(sectionCode, system.SectionStackCode(heightFt * 12));
        }

        [Theory]
        [InlineData(StackedTopOptionType.NoneCap, "0.00,-,FH,-,FH,-,FH|0.00,B,-,F,-,F|0.00,-,F,-,F,-|0.00,BH,-,FH,-", "40,40,40,32")]
        [InlineData(StackedTopOptionType.FullCap, "0.00,-,FH,-,FH,-,CH|0.00,B,-,F,-,CD|0.00,-,F,-,F,-|0.00,BH,-,FH,-", "40,32,32,24")]
        [InlineData(StackedTopOptionType.DoubleCap, "0.00,-,FH,-,FH,-,CHr|0.00,B,-,F,-,C,C|0.00,-,F,-,F,-|0.00,BH,-,FH,-,CHl", "40,32,32,32")]
        [InlineData(StackedTopOptionType.HalfOpenCap, "0.00,-,FH,-,FH,-,CHr|0.00,B,-,F,-,T|0.00,-,F,-,T,-|0.00,BH,-,FH,-,CHl", "40,40,32,32")]
        [InlineData(StackedTopOptionType.HalfClosedCap, "0.00,-,FH,-,FH,-,CHr|0.00,B,-,F,-,C,CHl|0.00,-,F,-,F,-|0.00,BH,-,FH,-,CHl", "40,32,32,32")]
        [InlineData(StackedTopOptionType.DualSteppedCap, "0.00,-,FH,-,FH,-,CHr|0.00,B,-,F,-,CD|0.00,-,F,-,F,-|0.00,BH,-,FH,-", "40,32,32,24")]
        public void ColumnsOfAWallElevationByTopOption(StackedTopOptionType option, string codes, string heights)
        {
            Select();
            var system = new SRWStackedSystem(Example.Program.MakeSection(4, TDesignMethod.NCMA_09_3rd_Ed), true);
            var columns = new List<SRWStackedStackCodeRecord>();
            double prevY = 0;
            bool spacer = true;
            // Four 18 in columns step down 3 in each, so their left tops are 40, 37, 34 and 31.
            for (int col = 0; col < 4; col++)
            {
                var drawn = new List<string>();
                var record = new SRWStackedStackCodeRecord
                {
                    BlockHeight = 8, BlockWidth = 18, TopOption = option, Spacer = spacer, PrevY = prevY, First = col == 0, Last = col == 3, Index = col,
                    LeftX = col * 18, RightX = col * 18 + 18, LeftYTop = 40 - col * 3, RightYTop = 37 - col * 3, CenterYTop = 38.5 - col * 3,
                    LeftYTop2 = 40 - col * 3, RightYTop2 = 37 - col * 3, BlockLayouts = new List<BlockLayout>(),
                };
                // The record is passed by ref, and its updated PrevY and Spacer are fed into the
                // next column, so columns must be built left to right. The callback only logs each
                // drawn unit's name and position.
                system.CreateStackCode(ref record, (p, r, name, layer, w, h) => { drawn.Add($"{name}@{p.X},{p.Y}"); return 0; }, false);
                // Every layout with a location must have been drawn, in the same order, under its
                // unit's DrawingName.
                Assert.Equal(record.BlockLayouts.Where(b => b.Location != null).Select(b => $"{GlobalVar.BlocksAvailable.First(u => u.Blktype == b.BlkType).DrawingName}@{b.Location.X},{b.Location.Y}"), drawn);
                columns.Add(record);
                prevY = record.PrevY;
                spacer = record.Spacer;
            }

            // The column codes are joined with "|" and their SHeight values with ",", in column
            // order.
            Assert.Equal(codes, string.Join("|", columns.Select(c => c.StackCode)));
            Assert.Equal(heights, string.Join(",", columns.Select(c => c.SHeight)));

            // The last column mirrors the first: a top in the upper half of its last half-face course takes no cap.
            var ends = new[] { true, false }.Select(first =>
            {
                var end = new SRWStackedStackCodeRecord { BlockHeight = 8, BlockWidth = 18, TopOption = option, First = first, Last = !first, LeftYTop = 38, RightYTop = 38, CenterYTop = 38, LeftYTop2 = 38, RightYTop2 = 38 };
                // No drawing callback is given here; only the code is compared.
                system.CreateStackCode(ref end, null, false);
                return end.StackCode;
            }).ToList();
            Assert.Equal(ends[0].Replace("CHr", "CHl"), ends[1]);
        }

        [Fact]
        public void SelectionWithTheDeepCapSizesTheWall()
        {
            Select();
            Section section = Example.Program.MakeSection(5, TDesignMethod.NCMA_09_3rd_Ed);
            new SRWStackedSystem(section, true).SystemLayout(TCalcMode.cmNewCalc);
            // Both caps are offered; 7 courses of 8 in and the 4 in cap reach 5 ft exactly.
            Assert.Equal(new[] { "C00", "C0D" }, GlobalVar.CapBlocks.Select(b => b.Blktype));
            Assert.Equal("Cap", section.WallStructure.WallRows[0].BlockName);
            Assert.Equal(8, section.WallStructure.WallRows.Count);
        }

        [Theory]
        [InlineData(StackedTopOptionType.NoneCap, false, 36, 30, 33, "0.00,B,-,F,-,F", 0, "F12@0 F12@16 F12@32")]
        [InlineData(StackedTopOptionType.FullCap, false, 36, 30, 33, "0.00,B,-,F,-,C", 4, "F12@0 F12@16 C00@32")]
        [InlineData(StackedTopOptionType.FullTop, true, 36, 30, 33, "0.00,BH,-,FH,-,TH", 8, "FH0@0 FH0@16")]
        [InlineData(StackedTopOptionType.FullCap, true, 36, 30, 33, "0.00,BH,-,FH,-,CH", 4, "FH0@0 FH0@16 CH0@32")]
        [InlineData(StackedTopOptionType.DoubleCap, false, 44, 44, 44, "0.00,B,-,F,-,F,-,C", 4, "F12@0 F12@16 F12@32 C00@48")]
        [InlineData(StackedTopOptionType.DualSteppedCap, false, 38, 38, 38, "0.00,B,-,F,-,T2", 8, "F12@0 F12@16")]
        [InlineData(StackedTopOptionType.HalfEndTop, true, 40, 40, 40, "0.00,BH,-,FH,-,CHr", 4, "FH0@0 FH0@16 CH0@32")]
        public void TopBaseStackCodesFollowTheSelectedTopOption(StackedTopOptionType option, bool end, double left, double right, double center,
                                                                    string code, double capTop, string placed)
        {
            Select();
            // TopOption is static, so each case sets it before the call.
            StackSystem.TopOption = option;
            // Blocks are 8 in high and 18 in wide, with a 4 in cap and an 8 in top. LeftEnd
            // switches the codes to half units (BH, FH, CH, TH).
            var record = new StackCodeRecord
            {
                BlkHeight = 8, BlkWidth = 18, CapHeight = 4, TopHeight = 8, LeftEnd = end, TopYL = left, TopYR = right, TopYC = center,
                TopYL2 = left, TopYR2 = right, StackCode = "0.00", BlockLayouts = new List<BlockLayout>(),
            };
            var top = new StackBlock();
            var bottom = new StackBlock();

            StackSystem.TopBaseStackCodes(ref record, ref top, ref bottom);

            Assert.Equal(code, record.StackCode);
            Assert.Equal(capTop, record.CapTop);
            // Placed units sit 16 in apart, two 8 in courses, one for each letter in the code; a
            // "-" course places nothing.
            Assert.Equal(placed, string.Join(" ", record.BlockLayouts.Where(b => b.Location != null).Select(b => $"{b.BlkType}@{b.Location.Y}")));
        }

        [Fact]
        public void TopBaseStackCodesWithoutALayoutListStillBuildTheCode()
        {
            Select();
            StackSystem.TopOption = StackedTopOptionType.NoneCap;
            // BlockLayouts is left unset, so only the code can be compared. It must match the
            // NoneCap case built with a layout list.
            var record = new StackCodeRecord { BlkHeight = 8, BlkWidth = 18, TopYL = 36, TopYR = 36, TopYC = 36, TopYL2 = 36, TopYR2 = 36, StackCode = "0.00" };
            StackBlock top = new StackBlock(), bottom = new StackBlock();
            StackSystem.TopBaseStackCodes(ref record, ref top, ref bottom);
            Assert.Equal("0.00,B,-,F,-,F", record.StackCode);
        }

        [Fact]
        public void HalfEndTopRaisesAStraightTopOneCourse()
        {
            var record = new StackCodeRecord { BlkHeight = 8, CapHeight = 4 };
            var top = new StackBlock();
            // The top line meets the block top at both edges and rises above it further in.
            top.Set(2, TagEnum.BaseBlock, 16, 24, 24, 26, 26, 24);
            // The record has an 8 in block and a 4 in cap, and false is passed as the last
            // argument. ElevationIndex must come out as 3.
            StackSystem.ConvertHalfEndTop(ref record, ref top, false);
            Assert.Equal(3, top.ElevationIndex);
        }
    }
}
