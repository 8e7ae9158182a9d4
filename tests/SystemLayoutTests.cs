/*
 * Runs each block system's layout on a freshly set-up program and checks which unit each row ends
 * with, read top to bottom as a comma list. Every test calls Program.SetUp first, so catalogue and
 * preference edits from earlier tests do not carry over. It then edits the global catalogue or
 * preferences, builds a section with Program.MakeSection and runs SystemLayout as a new
 * calculation. Units reads the final wall structure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AnalysisLibrary;
using Example;
using SystemsLibrary;
using Xunit;

namespace Tests
{
    // SystemLayout sizes the units of a section: each stage's bottom row gets the unit that
    // meets the minimum length-to-height ratio, deepened until the stage passes.
    public class SystemLayoutTests
    {
        /// <summary>
        /// Joins the block names of the rows in order. The Same assertion makes sure the current
        /// WallStructure is the last entry of WallStructures, so the names come from the final
        /// layout pass.
        /// </summary>
        private static string Units(Section section)
        {
            Assert.Same(section.WallStructures.Last(), section.WallStructure);
            return string.Join(",", section.WallStructure.WallRows.Select(r => r.BlockName));
        }

        [Theory]
        [InlineData("SRW")]
        [InlineData("VELNONOR")]
        [InlineData("PRIROLIO")]
        public void StackedSystemsPickTheUnitThatMeetsMinLh(string name)
        {
            Program.SetUp(Path.GetTempPath());
            GlobalVar.Preferences.MinLh = 0.6;
            GlobalVar.FaceBlocks.RemoveAt(1);
            Section section = Program.MakeSection(4, TDesignMethod.NCMA_09_3rd_Ed);
            // The test name picks one of the three stacked systems, and each is built with the
            // same section and the same true argument.
            BlockSystem system = name == "SRW" ? new SRWStackedSystem(section, true)
                : name == "VELNONOR" ? new VELNONORStackedSystem(section, true) : (BlockSystem)new PRIROLIOStackedSystem(section, true);
            system.SystemLayout(TCalcMode.cmNewCalc);
            // The engine lays every row with the one face unit; from stage 3 (2 ft high) a 1 ft unit
            // gives 0.5, under 0.6, so the system swaps in the 2 ft unit of the catalogue.
            Assert.Equal("Cap,Face 12,Face 12,Face 24,Face 24,Face 24,Face 24", Units(section));
        }

        [Theory]
        [InlineData("Optima", TDesignMethod.NCMA_09_3rd_Ed)]
        [InlineData("Optima", TDesignMethod.LRFD_9th_Ed_App_B)]
        [InlineData("SRW", TDesignMethod.NCMA_09_3rd_Ed)]
        public void ReinforcedWallsGetLayersAndKeepTheirFaceUnits(string name, TDesignMethod method)
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(14, method);
            BlockSystem system = name == "SRW" ? new SRWStackedSystem(section, false) : (BlockSystem)new OptimaSystem(section);
            system.SystemLayout(TCalcMode.cmNewCalc);
            // The 7 to 8 range accepts either layer count across the three system and design
            // method cases.
            Assert.InRange(section.WallStructure.Reinforcing.Count, 7, 8);
            // Skip(1) leaves out the first row, so only the rows below it must keep the
            // catalogue's 12 face unit.
            Assert.All(section.WallStructure.WallRows.Skip(1), row => Assert.Equal("Face 12", row.BlockName));
            // The sliding factor of safety must reach at least 1.5; the upper bound of 100 only
            // rules out a runaway value.
            Assert.InRange(section.WallStructure.OFoS.Sliding, 1.5, 100.0);
        }

        [Theory]
        [InlineData(TDesignMethod.NCMA_09_3rd_Ed)]
        [InlineData(TDesignMethod.LRFD_9th_Ed_App_B)]
        public void GravixSizesTheTopUnitAndDeepensTheRowsUntilTheBallastCheckPasses(TDesignMethod method)
        {
            Program.SetUp(Path.GetTempPath());
            // Builds a test unit in which only type and depth vary. Height 2.5, width 4 and the
            // densities are shared, and DesignedByUnitMass is set so the mass-based design path is
            // used.
            Func<string, double, WallBlocks> unit = (type, depth) => new WallBlocks
            {
                Blktype = type, BlockName = type, LongName = type, SortOrder = type, Vendor = GlobalVar.BlockVendor, Custom1 = "",
                Depth_M = depth, Height_M = 2.5, Width_M = 4, Density_M = 130, Concrete_Density = 130, Granular_M = 110, DesignedByUnitMass = true,
                Slope = Util.Radians(30), Intercept_M = 1000,
            };
            WallBlocks top = unit("T04", 4);
            // Only the top unit gets a non-empty Custom1; the factory leaves it empty on every
            // face unit.
            top.Custom1 = "200,6,12,12,6";
            GlobalVar.BlocksAvailable = new List<WallBlocks> { top, unit("F04", 4), unit("F06", 6), unit("F08", 8) };
            // The face list holds only F04, so layout starts every row at depth 4, and the deeper
            // F06 and F08 can only come from BlocksAvailable.
            GlobalVar.FaceBlocks = new List<WallBlocks> { GlobalVar.BlocksAvailable[1] };
            GlobalVar.FaceBlockHeight = 2.5;
            Section section = Program.MakeSection(16, method);
            new GravixSystem(section).SystemLayout(TCalcMode.cmNewCalc);
            // The top unit and the upper three rows stay at depth 4, while the lower rows are
            // deepened to 6 and then 8.
            Assert.Equal("T04,F04,F04,F04,F06,F08,F08", Units(section));
            // top is the same object placed in the catalogue, so a positive volume shows the
            // layout wrote its quantities back onto the catalogue entry.
            Assert.True(top.Concrete_Vol > 0);
        }
    }
}
