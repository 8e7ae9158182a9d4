/*
 * Tests for the Optima system. Each test first calls SetUp, which resets the shared GlobalVar
 * state: the nine-unit catalogue and the face block size. Select then picks a cap and a panel
 * width in two group boxes and refills GlobalVar.BlocksAvailable. The tests then check the chosen
 * units, the section's stack code, or the panels drawn column by column through the create and
 * draw delegates. Because the state is global, Select has to run after SetUp.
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
    // The Optima system: caps and panel widths picked in the caller's group boxes,
    // the section's stack code (drawing units are inches by default) and columns drawn through
    // the host's callbacks.
    public class OptimaSystemTests
    {
        /// <summary>
        /// Heights are in feet, and every unit is 8 wide and 1 deep. Only the two caps are given a
        /// TopExpose of 3.
        /// </summary>
        static WallBlocks Unit(string type, string name, string longName, double heightFt, double exposeFt = 0)
        {
            return new WallBlocks
            {
                Blktype = type, BlockName = name, LongName = longName, SortOrder = type, BlockKey = "OP-" + type,
                DrawingName = "OP-" + type, LayerName = "Optima", TopExpose = exposeFt, Height_M = heightFt, Depth_M = 1, Width_M = 8,
            };
        }

        /// <summary>
        /// Replaces the catalogue after Program.SetUp, so each test starts from the same units. The
        /// returned section uses the NCMA method at the given height.
        /// </summary>
        static Section SetUp(double height)
        {
            Example.Program.SetUp(System.IO.Path.GetTempPath());
            GlobalVar.AllBlocksAvailable = new List<WallBlocks>
            {
                Unit("C46", "TB46", "TB46 Barrier", 46 / 12.0, 3), Unit("C42", "PP42", "PP42 Parapet", 42 / 12.0, 3),
                Unit("TT1", "T1", "Top 5'4\"", 1), Unit("TT2", "T2", "Top 8'0\"", 1), Unit("FS1", "S1", "Std 5'4\"", 2.6979),
                Unit("FS2", "S2", "Std 8'0\"", 2.6979), Unit("F52", "Q52", "5/4 8'0\"", 3.3724), Unit("F32", "Q32", "3/4 8'0\"", 2.0234),
                Unit("FH2", "H2", "Half 8'0\"", 1.3489),
            };
            // This matches the standard panel height, since 32.375 in / 12 = 2.6979 ft. The 8 ft
            // width equals the record's PanelWidth of 96 in.
            GlobalVar.FaceBlockHeight = 2.6979;
            GlobalVar.FaceBlockWidth = 8;
            return Example.Program.MakeSection(height, TDesignMethod.NCMA_09_3rd_Ed);
        }

        /// <summary>
        /// Before making its own choice, this asserts the defaults that PopulateBlockList leaves:
        /// Top is checked and the 8'0" width is checked.
        /// </summary>
        static void Select(string top, int widthIndex)
        {
            var caps = new GroupBox();
            var widths = new GroupBox();
            OptimaSystemRoutines.PopulateBlockList(caps, widths, GlobalVar.AllBlocksAvailable);
            // The two cap long names come first, then a single "Top" button that stands for both
            // top units.
            Assert.Equal(new[] { "TB46 Barrier", "PP42 Parapet", "Top" }, caps.Controls.OfType<RadioButton>().Select(r => r.Text));
            Assert.Equal("Top", caps.Controls.OfType<RadioButton>().Single(r => r.Checked).Text);
            Assert.StartsWith("8'0\"", widths.Controls.OfType<RadioButton>().Single(r => r.Checked).Text);
            caps.Controls.OfType<RadioButton>().First(r => r.Text.StartsWith(top)).Checked = true;
            ((RadioButton)widths.Controls[widthIndex]).Checked = true;
            // Emptied so that the assertions see only the units SetOptimaBlockAvailable adds.
            GlobalVar.BlocksAvailable = new List<WallBlocks>();
            OptimaSystemRoutines.SetOptimaBlockAvailable(caps, widths);
        }

        /// <summary>
        /// With a cap, its type is listed ahead of the top and panel units of the chosen width.
        /// </summary>
        [Theory]
        [InlineData("Top", 1, "TT2,FS2,F52,F32,FH2")]
        [InlineData("PP42", 1, "C42,TT2,FS2,F52,F32,FH2")]
        [InlineData("TB46", 0, "C46,TT1,FS1")]
        public void PanelSelectionGivesTheUnits(string top, int width, string units)
        {
            SetUp(10);
            Select(top, width);
            Assert.Equal(units, string.Join(",", GlobalVar.BlocksAvailable.Select(b => b.Blktype)));
        }

        /// <summary>
        /// The TB46 cap adds "C" in front, and one fewer FS panel follows.
        /// </summary>
        [Theory]
        [InlineData("Top", "T001.72,FS,FS,FS")]
        [InlineData("TB46", "C,T003.65,FS,FS")]
        public void SectionStackCodeFollowsTheSelection(string top, string code)
        {
            Section section = SetUp(10);
            Select(top, 1);
            new OptimaSystem(section).CreateLayoutBlocks(section, 0.1, false);
            Assert.Equal(code, section.BlockStackCode);
            Assert.Equal(10.0, section.WallStructure.Geometry.Ht, 6);
        }

        [Fact]
        public void ColumnsAreLaidOutAndDrawn()
        {
            Section section = SetUp(10);
            Select("TB46", 1);
            var draws = new List<string>();
            // All values are in inches. The half panel height and the step are each half of
            // 32.375. The 120 in tops make a 10 ft wall.
            var record = new OptimaStackCodeRecord
            {
                Inches = true, PanelHeightStd = 32.375, PanelHeightHalf = 16.1875, PanelHeight5Q = 40.47, PanelHeight3Q = 24.28,
                PanelStep = 16.1875, PanelWidth = 96, PanelWidth8 = true, TopBlock = OptimaTopBlockType.TB46, TopBlockOffset = 10,
                BlockGap = 0.75, EndWallX = double.NegativeInfinity, First = true, RightX = 96, LeftYTop = 120, RightYTop = 120,
            };
            var system = new OptimaSystem(section);
            // Both callbacks only record what they receive and report success, so the test can
            // compare the full draw order.
            CreateOptimaLTBlock create = (name, layer, width, left, right, lines, circles) => { draws.Add($"make {name} {left:F2} {circles.Count}"); return true; };
            DrawOptimaBlock draw = (point, rotation, name, layer, weight, hash) => { draws.Add($"{name}@{point.X},{point.Y:F1}"); return 0; };

            // The first column draws the barrier at 120 - 10 = 110. Std panels sit at 0 and 32.375
            // + 0.75 = 33.125, then T001 is made and drawn at 2 × 33.125 = 66.25.
            system.CreateStackCode(ref record, create, draw);
            Assert.Equal("C,T003.65,FS,FS", record.StackCode);
            Assert.Equal(120.0, record.DesignHeight, 6);

            // The next column's base is a step higher: it starts on a 5/4 panel to stay in bond.
            record.LeftX = 96; record.RightX = 192; record.LeftYTop = 120; record.RightYTop = 120; record.MinBase = 16.1875; record.Index = 1;
            // With MinBase 16.1875, the 5/4 panel sits at 16.2. The Std panel follows at 16.1875 +
            // 40.47 + 0.75 = 57.41, and T002 at 57.41 + 32.375 + 0.75 = 90.53.
            system.CreateStackCode(ref record, create, draw);
            Assert.Equal("C,T001.62,FS,F5", record.StackCode);
            Assert.Equal(120.0 - 16.1875, record.DesignHeight, 6);
            // The order is barrier, panels bottom up, then each top unit's make call just before
            // its draw.
            Assert.Equal(new[] { "Traffic Barrier@0,110.0", "Std Panel@0,0.0", "Std Panel@0,33.1", "make T001 43.75 4", "T001@0,66.3",
                                 "Traffic Barrier@96,110.0", "5/4 Panel@96,16.2", "Std Panel@96,57.4", "make T002 19.47 2", "T002@96,90.5" }, draws);
        }
    }
}
