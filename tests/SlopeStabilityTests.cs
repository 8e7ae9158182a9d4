/*
 * Runs the compound and global slope-stability searches of SlopeDesign on walls from
 * DesignedWall.Make, or on a reinforced 14 ft section, and checks the arc lists they leave in
 * SlopeStructure. Search sets the search options on a new SlopeDesign and then calls it in a fixed
 * sequence: regions, entry points, exit points, the compound search, exit points again and the
 * global search. AssertFiniteLowestFirst is the common check on any arc list. The other tests
 * compare searches against each other: a radius limit, one entry/exit pair against all pairs, and
 * water or seismic against a dry wall. They also check the outline and retained-fill geometry,
 * slice-order independence of the private Bishop method, and refusal of a section that was never
 * laid out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using AnalysisLibrary;
using Example;
using SystemsLibrary;
using Xunit;

namespace Tests
{
    // Compound and global slope stability of a designed gravity or reinforced wall, with the
    // search settings a caller sets on the SlopeDesign it makes.
    public class SlopeStabilityTests
    {
        /// <summary>
        /// The entry and exit values are set as both the lower and upper bound of their range, so a
        /// nonzero value picks exactly one 1-based point. The default maxRadius of -1 is the
        /// setting the other tests treat as the unlimited search.
        /// </summary>
        private static SlopeDesign Search(Design design, double maxRadius = -1, int entry = 0, int exit = 0)
        {
            var slope = new SlopeDesign(design)
            {
                SearchIncrements = 0.5,
                SelectedInput = entry,      // entry and exit numbers are 1-based; 0 takes them all
                SelectedInputTo = entry,
                SelectedOutput = exit,
                SelectedOutputTo = exit,
                SelectedRadiusMin = -1,
                SelectedRadiusMax = maxRadius,
            };
            slope.SlopeStructure.DepthOfSearch = 2;
            slope.SlopeStructure.PercentRotation = 1;
            // Regions are made and defined before any point is defined. The compound search runs
            // on the exit points defined without an argument, and exit points are then defined
            // again with 20 for the global search.
            slope.MakeRegions();
            slope.DefineRegions();
            slope.DefineInputPoints(20);
            slope.DefineExitPoints();
            var progress = new List<int>();
            // The callback records each value it receives and returns true. The next assertion
            // requires exactly one call per entry point.
            slope.Calc_Compound_Stability(p => { progress.Add(p); return true; });
            Assert.Equal(slope.EnterPts.Count, progress.Count);
            slope.DefineExitPoints(20);
            slope.Calc_Global_Stability(p => true);
            return slope;
        }

        /// <summary>
        /// The adjust action runs on the section before SRWStackedSystem builds its design, so
        /// geometry changes reach the layout done with cmNewCalc.
        /// </summary>
        private static Design Reinforced(Action<Section> adjust = null)
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(14, TDesignMethod.NCMA_09_3rd_Ed);
            adjust?.Invoke(section);
            Design design = new SRWStackedSystem(section, false).Design;
            design.Layout(TCalcMode.cmNewCalc);
            return design;
        }

        /// <summary>
        /// Every arc needs a positive radius and positive, finite Bishop and normal factors. The
        /// list must be non-decreasing in MinBishopFs: 1.2, 1.2, 1.5 passes, while 1.5 followed by
        /// 1.2 fails.
        /// </summary>
        private static void AssertFiniteLowestFirst(List<FailurePointData> arcs)
        {
            Assert.NotEmpty(arcs);
            foreach (FailurePointData arc in arcs)
            {
                Assert.True(arc.Radius > 0);
                Assert.True(arc.MinBishopFs > 0 && !double.IsInfinity(arc.MinBishopFs) && !double.IsNaN(arc.MinBishopFs));
                Assert.True(arc.MinNormalFs > 0 && !double.IsInfinity(arc.MinNormalFs) && !double.IsNaN(arc.MinNormalFs));
            }
            for (int i = 1; i < arcs.Count; i++)
                Assert.True(arcs[i - 1].MinBishopFs <= arcs[i].MinBishopFs);
        }

        [Fact]
        public void CompoundAndGlobalSearchesGiveFiniteFactorsLowestFirst()
        {
            SlopeDesign slope = Search(DesignedWall.Make(6));

            AssertFiniteLowestFirst(slope.SlopeStructure.CompoundData);
            AssertFiniteLowestFirst(slope.SlopeStructure.GlobalData);
            // The lowest global factor, the first in the sorted list, must lie between 1.0 and 3.0
            // inclusive, and every global arc must keep its slices.
            Assert.InRange(slope.SlopeStructure.GlobalData[0].MinBishopFs, 1.0, 3.0);
            Assert.All(slope.SlopeStructure.GlobalData, a => Assert.NotEmpty(a.Slices));
        }

        [Fact]
        public void MaximumRadiusEndsTheSearchOfEachPair()
        {
            Design design = DesignedWall.Make(6);
            int unlimited = Search(design).SlopeStructure.GlobalData.Count;

            // The limited search runs on a task with a 60 s wait, so a search that does not stop
            // at radius 12 fails the test instead of hanging. It must also yield fewer arcs than
            // the unlimited search of the same design.
            Task<SlopeDesign> limited = Task.Run(() => Search(design, 12));
            Assert.True(limited.Wait(TimeSpan.FromSeconds(60)), "the search went on past the maximum radius");
            List<FailurePointData> arcs = limited.Result.SlopeStructure.GlobalData;
            AssertFiniteLowestFirst(arcs);
            Assert.True(arcs.Count < unlimited);
        }

        [Fact]
        public void EachGlobalPairGivesTheArcsItGivesWhenSearchedAlone()
        {
            // Exits on a toe slope below the base make some pairs move their third point along the base.
            Design design = DesignedWall.Make(6, s =>
            {
                Geometry g = s.WallStructure.Geometry;
                g.ToeSlopeAngle = Util.Radians(45); g.ToeSlopeBench = 1; g.ToeSlopeLength = 20;
            });
            // Entry 11 and exit 8 are 1-based, so they match EnterPts[10] and ExitPts[7] of the
            // full search. The radii of both searches are sorted before they are compared, so only
            // the set of arcs counts, not their order.
            SlopeDesign all = Search(design);
            IEnumerable<double> alone = Search(design, entry: 11, exit: 8).SlopeStructure.GlobalData.Select(a => a.Radius);

            Assert.Equal(alone.OrderBy(r => r), all.SlopeStructure.GlobalData
                .Where(a => a.Point1 == all.EnterPts[10] && a.Point3 == all.ExitPts[7]).Select(a => a.Radius).OrderBy(r => r));
        }

        [Fact]
        public void WaterAndSeismicLowerTheFactors()
        {
            double dry = Search(DesignedWall.Make(6)).SlopeStructure.GlobalData[0].MinBishopFs;

            Design wet = DesignedWall.Make(6, s =>
            {
                Geometry g = s.WallStructure.Geometry;
                g.Water = true; g.ElevFront = 1; g.ElevBack = 3; g.ElevDrain = 3; g.ElevMSEBack = 3; g.DepthDrain = 1;
            });
            SlopeDesign water = Search(wet);
            AssertFiniteLowestFirst(water.SlopeStructure.GlobalData);
            AssertFiniteLowestFirst(water.SlopeStructure.CompoundData);
            // The wet lowest factor must fall between 50% and 95% of the dry one: with a dry
            // factor of 1.6, that is 0.8 to 1.52.
            Assert.InRange(water.SlopeStructure.GlobalData[0].MinBishopFs, 0.5 * dry, 0.95 * dry);

            Design shaken = DesignedWall.Make(6);
            Seismic seismic = shaken.Section.WallStructure.Seismic;
            seismic.SeismicOn = true;
            seismic.FKh_global = 0.15;
            seismic.SeismicAm = 0.3;
            SlopeDesign quake = Search(shaken);
            AssertFiniteLowestFirst(quake.SlopeStructure.GlobalData);
            AssertFiniteLowestFirst(quake.SlopeStructure.CompoundData);
            // The seismic case uses the same band around the dry factor as the water case.
            Assert.InRange(quake.SlopeStructure.GlobalData[0].MinBishopFs, 0.5 * dry, 0.95 * dry);
        }

        // A backslope starting 3 ft behind the wall adds its toe and crest to the outline.
        [Fact]
        public void OutlinePointsLeadEachToTheNext()
        {
            var design = (WallDesign)DesignedWall.Make(6, s =>
            {
                Geometry g = s.WallStructure.Geometry;
                g.SlopeAngle = Math.Atan(0.5); g.SlopeLength = 5; g.SlopeToeOffset = 3;
            });
            List<FacePts> outline = design.DevelopTopLine().FacePt;
            // The nine outline points link 1, 2, … 8 and then back to 0, so each point names the
            // next and the last closes the outline.
            Assert.Equal(Enumerable.Range(1, 8).Append(0), outline.Select(p => p.PointTo));
        }

        // A 1V:2H backslope longer than the ground the regions reach: the retained fill ends
        // where the slope meets the far edge and does not run on to the crest and back.
        [Theory]
        [InlineData(true, 0)]     // gravity wall, slope from the wall top
        [InlineData(false, 30)]   // reinforced wall, slope toe behind the reinforcement
        public void RetainedFillEndsAtTheFarEdgeOfALongBackslope(bool gravity, double toeOffset)
        {
            Action<Section> backslope = s =>
            {
                Geometry g = s.WallStructure.Geometry;
                g.SlopeAngle = Math.Atan(0.5); g.SlopeLength = 200; g.SlopeToeOffset = toeOffset;
            };
            // Only the regions are built here; no search runs.
            var slope = new SlopeDesign(gravity ? DesignedWall.Make(6, backslope) : Reinforced(backslope));
            slope.MakeRegions();
            slope.DefineRegions();

            // SlopeOff must lie beyond MaxXTop, which confirms the slope really passes the far
            // edge. RetainedFill.MaxX must then equal MaxXTop to three decimals.
            Assert.True(slope.SlopeStructure.GeoPts.SlopeOff.X > slope.SlopeStructure.GeoPts.MaxXTop.X);
            Assert.Equal(slope.SlopeStructure.GeoPts.MaxXTop.X, slope.RetainedFill.MaxX, 3);
        }

        // Each slice's reinforcement term takes the friction at its own base, so the Bishop
        // factor of a reinforced wall's arc does not depend on the order of its slices.
        [Fact]
        public void BishopReinforcementTermTakesTheFrictionOfItsOwnSlice()
        {
            SlopeDesign slope = Search(Reinforced());
            // Bishop is private, so it is reached by reflection.
            MethodInfo bishop = typeof(SlopeDesign).GetMethod("Bishop", BindingFlags.NonPublic | BindingFlags.Instance);
            // Only arcs with a positive STb are checked.
            List<FailurePointData> reinforced = slope.SlopeStructure.GlobalData.Where(a => a.STb > 0).ToList();
            Assert.NotEmpty(reinforced);
            foreach (FailurePointData arc in reinforced)
            {
                double searched = arc.MinBishopFs;
                // GlobalVar.arc is set to each arc before its call, because the call itself passes
                // only the rotation percent and the slices.
                GlobalVar.arc = arc;
                List<Slices> reversed = Enumerable.Reverse(arc.Slices).ToList();
                // The reversed slices must reproduce the searched factor to nine decimals.
                Assert.Equal(searched, (double)bishop.Invoke(slope, new object[] { slope.SlopeStructure.PercentRotation, reversed }), 9);
            }
        }

        [Fact]
        public void AnUndesignedSectionIsRefusedWithoutASlopeStructure()
        {
            Program.SetUp(Path.GetTempPath());
            // Unlike Reinforced, the system is built with true as its second argument and is never
            // laid out, so the section has no wall structures.
            Design design = new SRWStackedSystem(Program.MakeSection(6, TDesignMethod.NCMA_09_3rd_Ed), true).Design;
            Assert.Empty(design.Section.WallStructures);

            var slope = new SlopeDesign(design);

            Assert.Null(slope.Section);
            Assert.Null(slope.SlopeStructure);
        }
    }
}
