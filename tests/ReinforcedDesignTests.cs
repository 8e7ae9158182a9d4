using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using AnalysisLibrary;
using Example;
using SystemsLibrary;
using Xunit;

namespace Tests
{
    // A wall too tall for a gravity wall designs its geogrid layers through the block
    // system (gravity = false), as the example calls it, and a re-check of those layers gives the
    // same factors. One method of each engine family: NCMA, AASHTO 17th, LRFD 6th/7th, App B,
    // the 9th/10th stiffness method and CSA.
    public class ReinforcedDesignTests
    {
        private static Section Layout(TDesignMethod method)
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(14, method);
            new SRWStackedSystem(section, false).Design.Layout(TCalcMode.cmNewCalc);
            return section;
        }

        private static double[] Factors(WallStructure wall)
        {
            FactorsOfSafety f = wall.OFoS;
            return wall.Reinforcing.SelectMany(l => new[] { l.ReinOrigin.Y, l.Lngth, l.Tmax, l.Pullout, l.Conn })
                .Concat(new[] { f.Sliding, f.Overturning, f.Eccentricity, f.Bearing, f.ConnPeak, f.Eccentricity_S1a, f.BearingLRFD_S1b, f.Gr_Overturning })
                .ToArray();
        }

        [Theory]
        [InlineData(TDesignMethod.NCMA_09_3rd_Ed)]
        [InlineData(TDesignMethod.AASHTO_17th_Ed)]
        [InlineData(TDesignMethod.LRFD_6th_Ed)]
        [InlineData(TDesignMethod.LRFD_9th_Ed_App_B)]
        [InlineData(TDesignMethod.LRFD_9th_Ed)]
        [InlineData(TDesignMethod.LRFD_10th_Ed)]
        [InlineData(TDesignMethod.CAN_CSA_S6_6th_Ed)]
        public void TallWallGetsLayersThatMeetTheRequiredFactors(TDesignMethod method)
        {
            WallStructure wall = Layout(method).WallStructure;
            FactorsOfSafety fos = wall.OFoS, required = wall.IFoS;
            // LRFD checks factored capacity over factored demand against 1; NCMA and AASHTO 17th
            // check factors of safety against the section's required values.
            bool lrfd = (method & TDesignMethod.AASHTO_LRFD) != 0;

            Assert.InRange(wall.Reinforcing.Count, 6, 10);
            foreach (Reinforcing layer in wall.Reinforcing)
            {
                Assert.InRange(layer.ReinOrigin.Y, 0.5, 13.0);
                Assert.InRange(layer.Lngth, wall.Geometry.MinLh * 14, 14.0);
                Assert.InRange(layer.Tmax, 1.0, layer.TAllow);
                Assert.True(layer.Pullout >= (lrfd ? 1 : required.Pullout) * layer.Tmax);
                Assert.True(layer.Conn >= (lrfd ? 1 : required.ConnPeak) * layer.Tmax);
            }
            // The wall's pullout factor is the lowest layer pullout over its demand.
            Assert.Equal(wall.Reinforcing.Min(l => l.Pullout / l.Tmax_po), fos.Pullout, 6);
            if (lrfd)
            {
                Assert.InRange(fos.Sliding, 1.0, 10.0);
                Assert.InRange(fos.Eccentricity_S1a, 0.0, required.Eccentricity);
                Assert.InRange(fos.BearingLRFD_S1b, 1.0, 100.0);
            }
            else
            {
                Assert.InRange(fos.Sliding, required.Sliding, 100.0);
                Assert.InRange(fos.Overturning, required.Overturning, 100.0);
                Assert.InRange(fos.Bearing, required.Bearing, 100.0);
                Assert.InRange(Math.Abs(fos.Eccentricity) / wall.Reinforcing.Last().Lngth, 0.0, required.Eccentricity);
                Assert.InRange(fos.Gr_Overturning, required.Gr_Overturning, 99.0);
            }
        }

        [Fact]
        public void StiffnessTmaxIsTheDemandTheLayoutChecks()
        {
            Program.SetUp(Path.GetTempPath());
            GlobalVar.GridsAvailable[0].Ltds = 250;
            Section section = Program.MakeSection(16, TDesignMethod.LRFD_9th_Ed);
            new SRWStackedSystem(section, false).Design.Layout(TCalcMode.cmNewCalc);
            // At the widest spacing the stiffness Tmax of the middle layers is 232 against 225 allowed,
            // so the layers are placed one course closer.
            Assert.All(section.WallStructure.Reinforcing, layer =>
            {
                Assert.InRange(layer.Tmax, 1.0, layer.TAllow);
                Assert.Equal(layer.Tmax, layer.Tmax_po);
                Assert.Equal(layer.Tmax, layer.Tmax_cn);
            });
        }

        // A 3 ft wall gets a single layer, which spans the whole height, in the layout and in a
        // re-check.
        [Fact]
        public void SingleStiffnessLayerSpansFromTheWallTop()
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(3, TDesignMethod.LRFD_9th_Ed);
            var system = new SRWStackedSystem(section, false);
            WallStructure wall = section.WallStructure;

            system.Design.Layout(TCalcMode.cmNewCalc);
            Reinforcing layer = Assert.Single(wall.Reinforcing);
            Assert.Equal(wall.Geometry.Ht, layer.Sv, 6);
            system.Design.Layout(TCalcMode.cmReCalc);
            Assert.Equal(wall.Geometry.Ht, Assert.Single(wall.Reinforcing).Sv, 6);
        }

        // The 10th Ed runs the 9th Ed design; both are AASHTO methods, so under a short steep
        // backslope they lay out the same layers with the same factors.
        [Fact]
        public void NinthAndTenthEdDesignTheSameWallUnderAShortBackslope()
        {
            Func<TDesignMethod, double[]> design = method =>
            {
                Program.SetUp(Path.GetTempPath());
                Section section = Program.MakeSection(14, method);
                section.WallStructure.Geometry.SlopeAngle = Util.Radians(18);
                section.WallStructure.Geometry.SlopeLength = 10;
                new SRWStackedSystem(section, false).Design.Layout(TCalcMode.cmNewCalc);
                return Factors(section.WallStructure);
            };

            Assert.Equal(design(TDesignMethod.LRFD_10th_Ed), design(TDesignMethod.LRFD_9th_Ed));
        }

        [Theory]
        [InlineData(TDesignMethod.NCMA_09_3rd_Ed)]
        [InlineData(TDesignMethod.AASHTO_17th_Ed)]
        [InlineData(TDesignMethod.LRFD_6th_Ed)]
        [InlineData(TDesignMethod.LRFD_9th_Ed_App_B)]
        [InlineData(TDesignMethod.LRFD_9th_Ed)]
        [InlineData(TDesignMethod.CAN_CSA_S6_6th_Ed)]
        public void RecheckOfTheLayersGivesTheSameFactors(TDesignMethod method)
        {
            Section section = Layout(method);
            double[] designed = Factors(section.WallStructure);

            new SRWStackedSystem(section, false).Design.Layout(TCalcMode.cmReCalc);

            Assert.Equal(designed, Factors(section.WallStructure));
        }

        // A failing weak third grid with no second grid to step up to stops the layout at that
        // layer (LRFD keeps the layers placed so far, NCMA refuses) instead of swapping in an
        // empty grid.
        [Fact]
        public void NoStrongerGridLeftStopsTheLayoutWithoutAnEmptyGrid()
        {
            Program.SetUp(Path.GetTempPath());
            GlobalVar.GridsAvailable.Add(new Reinforcing(GlobalVar.GridsAvailable[0]) { Reintype = TReinTypes.rfthird, Ltds = 50 });
            Section lrfd = Program.MakeSection(14, TDesignMethod.LRFD_6th_Ed);
            new SRWStackedSystem(lrfd, false).Design.Layout(TCalcMode.cmNewCalc);
            Assert.Equal(new[] { 50.0 }, lrfd.WallStructure.Reinforcing.Select(l => l.Ltds));

            Section ncma = Program.MakeSection(14, TDesignMethod.NCMA_09_3rd_Ed);
            Exception refused = Assert.Throws<Exception>(() => new SRWStackedSystem(ncma, false).Design.Layout(TCalcMode.cmNewCalc));
            Assert.Equal("no stronger grid available", refused.Message);
        }

        // A grid with no connection record for the facing is refused, not accepted unchecked.
        [Fact]
        public void GridWithoutAConnectionRecordIsRefused()
        {
            Program.SetUp(Path.GetTempPath());
            GlobalVar.GridsAvailable[0].ConnRec = null;
            Section section = Program.MakeSection(14, TDesignMethod.NCMA_09_3rd_Ed);

            Exception refused = Assert.Throws<Exception>(() => new SRWStackedSystem(section, false).Design.Layout(TCalcMode.cmNewCalc));

            Assert.Equal("Grid record not found, terminating layout", refused.Message);
        }

        // A re-check with no layers has no top stack to check and leaves no top-of-wall state
        // behind: a gravity wall designed after it gets the factors it had before it.
        [Fact]
        public void RecheckWithNoLayersLeavesTheNextGravityDesignAsItWas()
        {
            Func<FactorsOfSafety> gravity = () =>
            {
                Section gravitySection = Program.MakeSection(4, TDesignMethod.NCMA_09_3rd_Ed);
                new SRWStackedSystem(gravitySection, true).Design.Layout(TCalcMode.cmNewCalc);
                return gravitySection.WallStructure.OFoS;
            };
            Section section = Layout(TDesignMethod.AASHTO_17th_Ed);
            FactorsOfSafety before = gravity();
            section.WallStructure.Reinforcing = new List<Reinforcing>();

            Exception refused = Assert.Throws<Exception>(() => new SRWStackedSystem(section, false).Design.Layout(TCalcMode.cmReCalc));

            Assert.Equal("No reinforcing, aborting calc", refused.Message);
            FactorsOfSafety after = gravity();
            Assert.InRange(before.Bearing, 1.0, 100.0);
            Assert.Equal(new[] { before.Sliding, before.Overturning, before.Bearing }, new[] { after.Sliding, after.Overturning, after.Bearing });
        }

        // The unreinforced stack above the top layer is checked as a small gravity wall, and an
        // LRFD stack by its own LRFD checks: the designed 1.33 ft stack passes, while a 7.33 ft
        // stack left by moving the top layer down to 6.67 ft flags the row under that layer.
        [Fact]
        public void LrfdTopStackFlagsTheRowUnderTheTopLayerOnlyWhenItFails()
        {
            Section section = Layout(TDesignMethod.LRFD_6th_Ed);
            WallStructure wall = section.WallStructure;
            Assert.All(wall.WallRows, row => Assert.True(row.Gr_Overturning));

            PointF top = wall.Reinforcing[0].ReinOrigin;
            wall.Reinforcing[0].ReinOrigin = new PointF(top.X, wall.WallRows[11].BlockOrigin.Y);
            AnalysisLibrary.Routines.Routines.CheckTopOfWall(section, wall);

            Assert.Equal(new[] { wall.WallRows[12] }, wall.WallRows.Where(row => !row.Gr_Overturning));
        }

        // With seismic on, the stack's seismic arms are measured within the stack as its static
        // ones are: a 3.33 ft stack gets a seismic overturning factor below its static one, not
        // the 100 that negative arms fell back to.
        [Fact]
        public void SeismicTopStackOverturningIsTakenWithinTheStack()
        {
            Section section = Layout(TDesignMethod.NCMA_09_3rd_Ed);
            WallStructure wall = section.WallStructure;
            wall.Seismic.SeismicOn = true;
            wall.Seismic.FKhext = wall.Seismic.FKhint = 0.15;

            PointF top = wall.Reinforcing[0].ReinOrigin;
            wall.Reinforcing[0].ReinOrigin = new PointF(top.X, wall.WallRows[5].BlockOrigin.Y);
            AnalysisLibrary.Routines.Routines.CheckTopOfWall(section, wall);

            Assert.Equal(3.33, wall.ResultData.TW_Height, 2);
            Assert.InRange(wall.seisOFoS.Gr_Overturning, 0.1, wall.OFoS.Gr_Overturning);
        }

        // A first row under 0.2 high refreshes each available block from its own entry in the
        // available list, so a full catalogue listed in another order leaves the blocks unchanged.
        [Fact]
        public void ShortFirstRowLeavesEachAvailableBlockItsOwnData()
        {
            Program.SetUp(Path.GetTempPath());
            GlobalVar.CapBlocks[0].Height_M = Util.in_ft(2);
            GlobalVar.AllBlocksAvailable.Reverse();
            string[] blocks = GlobalVar.BlocksAvailable.Select(b => b.Blktype + " " + b.LongName + " " + b.Height_M).ToArray();
            Section section = Program.MakeSection(14, TDesignMethod.AASHTO_17th_Ed);

            new SRWStackedSystem(section, false).Design.Layout(TCalcMode.cmNewCalc);

            Assert.Equal(blocks, GlobalVar.BlocksAvailable.Select(b => b.Blktype + " " + b.LongName + " " + b.Height_M));
        }

        // With block shear in the total pullout, the base block shear is added to each total once
        // per wall, not once per layer.
        [Theory]
        [InlineData(TDesignMethod.AASHTO_17th_Ed)]
        [InlineData(TDesignMethod.LRFD_6th_Ed)]
        [InlineData(TDesignMethod.LRFD_9th_Ed)]
        public void BlockShearIsAddedOnceToTheTotalPullout(TDesignMethod method)
        {
            Program.SetUp(Path.GetTempPath());
            GlobalVar.Preferences.BlockShearInTotalPullout = true;
            Section section = Program.MakeSection(14, method);
            new SRWStackedSystem(section, false).Design.Layout(TCalcMode.cmNewCalc);
            WallStructure wall = section.WallStructure;
            double baseShear = wall.GetBaseShear(wall.ResultData.Vert[1]);

            Assert.Equal(wall.Reinforcing.Sum(l => l.Pullout) + baseShear, wall.TotalPullout, 6);
            Assert.Equal(wall.Reinforcing.Sum(l => l.SPullout) + baseShear, wall.TotalPulloutS, 6);
        }

        // With seismic on, the wall's seismic sliding factor is judged against the seismic
        // required factor, not the static one: 3.17 passes the seismic 1.125 under a static 4.
        [Fact]
        public void SeismicSlidingIsJudgedAgainstTheSeismicRequiredFactor()
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(14, TDesignMethod.NCMA_09_3rd_Ed);
            section.WallStructure.Seismic.SeismicOn = true;
            section.WallStructure.Seismic.kmax = 0.2;
            var system = new SRWStackedSystem(section, false);
            system.Design.Layout(TCalcMode.cmNewCalc);
            WallStructure wall = section.WallStructure;
            wall.IFoS.Sliding = 4.0;

            Assert.True(((ReinforcedDesign)system.Design).CalcSliding());
            Assert.InRange(wall.seisOFoS.Sliding, wall.seisIFoS.Sliding, wall.IFoS.Sliding);
        }

        // A live load over the mass gives different eccentricities with and without it; each
        // bearing pressure is spread over the effective width L - 2|e| of its own case, the width
        // its capacity uses.
        [Fact]
        public void EachBearingPressureIsSpreadOverTheWidthOfItsOwnCase()
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(14, TDesignMethod.NCMA_09_3rd_Ed);
            section.WallStructure.Geometry.LiveLoad = 250;
            section.WallStructure.Geometry.LiveWidth = 20;
            var system = new SRWStackedSystem(section, false);
            system.Design.Layout(TCalcMode.cmNewCalc);
            WallStructure wall = section.WallStructure;
            double length = wall.Reinforcing.Last().Lngth;

            ((ReinforcedDesign)system.Design).CalcBearing(length);

            double liveLoad = wall.ResultData.Vert[(int)TLoads.LiveLoadOverMassW7] + wall.ResultData.Vert[(int)TLoads.LiveLoad2OverMassW26];
            Assert.NotEqual(wall.OFoS.Eccentricity, wall.OFoS.EccentricityNoSurcharge, 3);
            Assert.Equal(wall.ResultData.SumVBrg - liveLoad, wall.Bearing * (length - 2 * Math.Abs(wall.OFoS.EccentricityNoSurcharge)), 6);
            Assert.Equal(wall.ResultData.SumVBrg, wall.BearingWSurcharge * (length - 2 * Math.Abs(wall.OFoS.Eccentricity)), 6);
        }

        // With the front water below a layer and the back water above it, the water head on the
        // layer is measured from the layer up to the back water level.
        [Fact]
        public void WaterHeadOnALayerAboveTheFrontWaterIsMeasuredFromTheLayer()
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(14, TDesignMethod.NCMA_09_3rd_Ed);
            Geometry g = section.WallStructure.Geometry;
            g.Water = true; g.ElevFront = 1; g.ElevBack = 8; g.ElevDrain = 8; g.ElevMSEBack = 8; g.DepthDrain = 1;
            new SRWStackedSystem(section, false).Design.Layout(TCalcMode.cmNewCalc);
            WallStructure wall = section.WallStructure;
            float front = wall.GeoPts.W_ElevFront.Y, back = wall.GeoPts.W_ElevBack.Y;

            Reinforcing[] between = wall.Reinforcing.Where(l => l.ReinOrigin.Y > front && l.ReinOrigin.Y < back).ToArray();
            Assert.NotEmpty(between);
            Assert.All(between, layer => Assert.Equal((back - layer.ReinOrigin.Y) * GlobalVar.GammaWater * layer.VertSection / layer.Rc, layer.Tmax_Water, 6));
        }

        // With the front water above the bottom layer, lengthening for sliding counts the front
        // water force as the stored ratio does, so it stops at the first length that passes.
        [Fact]
        public void LengtheningForSlidingStopsAtTheFirstLengthThatPasses()
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(14, TDesignMethod.NCMA_09_3rd_Ed);
            Geometry g = section.WallStructure.Geometry;
            g.Water = true; g.ElevFront = 3; g.ElevBack = 8; g.ElevDrain = 8; g.ElevMSEBack = 8; g.DepthDrain = 1;
            var system = new SRWStackedSystem(section, false);
            system.Design.Layout(TCalcMode.cmNewCalc);
            WallStructure wall = section.WallStructure;
            var design = (ReinforcedDesign)system.Design;
            Reinforcing bottom = wall.Reinforcing.Last();
            wall.IFoS.Sliding = bottom.OFoS.SlidingRein + 0.2;
            wall.CalcMode = TCalcMode.cmNewCalc;

            design.CalcSlidingRein();
            Assert.InRange(bottom.OFoS.SlidingRein, wall.IFoS.Sliding, 100.0);

            wall.CalcMode = TCalcMode.cmReCalc;
            foreach (Reinforcing layer in wall.Reinforcing)
                layer.Lngth -= g.Increment;
            design.CalcSlidingRein();
            Assert.True(bottom.OFoS.SlidingRein < wall.IFoS.Sliding);
        }

        // Without equal-length grids only the layer grows, so lengthening for a sliding factor
        // that a 2 degree infill does not reach within four wall heights stops there and fails.
        [Theory]
        [InlineData(TDesignMethod.NCMA_09_3rd_Ed, false)]
        [InlineData(TDesignMethod.NCMA_09_3rd_Ed, true)]
        [InlineData(TDesignMethod.AASHTO_17th_Ed, false)]
        [InlineData(TDesignMethod.LRFD_6th_Ed, false)]
        public void SlidingNotReachedWithoutEqualLengthGridsStopsAtFourWallHeights(TDesignMethod method, bool seismic)
        {
            Program.SetUp(Path.GetTempPath());
            GlobalVar.Preferences.MakeGridsEqualLength = false;
            Section section = Program.MakeSection(14, method);
            section.WallStructure.Seismic.SeismicOn = seismic;
            section.WallStructure.Seismic.FKhext = section.WallStructure.Seismic.FKhint = 0.1;
            var system = new SRWStackedSystem(section, false);
            system.Design.Layout(TCalcMode.cmNewCalc);
            WallStructure wall = section.WallStructure;
            wall.InternalSoil.Phi = Util.Radians(2);
            wall.IFoS.Sliding = 3;
            wall.CalcMode = TCalcMode.cmNewCalc;

            Assert.False(((ReinforcedDesign)system.Design).CalcSlidingRein());
            Assert.Equal(4 * 14 + wall.Geometry.Increment, wall.Reinforcing.Max(l => l.Lngth), 6);
        }

        // Without equal-length grids an LRFD base that slides at its first length walks out to
        // four wall heights and reports the failing factor instead of recursing without end.
        [Fact]
        public void LrfdBaseSlidingWithoutEqualLengthGridsEndsAndReportsFailure()
        {
            Program.SetUp(Path.GetTempPath());
            GlobalVar.Preferences.MakeGridsEqualLength = false;
            Section section = Program.MakeSection(14, TDesignMethod.LRFD_6th_Ed);
            section.WallStructure.Geometry.SlopeAngle = Util.Radians(18);
            section.WallStructure.Geometry.SlopeLength = 30;
            section.WallStructure.FoundationSoil.Phi = Util.Radians(18);

            new SRWStackedSystem(section, false).Design.Layout(TCalcMode.cmNewCalc);

            FactorsOfSafety fos = section.WallStructure.OFoS;
            Assert.InRange(Math.Min(fos.SlidingBase, fos.SlidingFndn), 0.0, 1.0);
        }

        // A dead load strip that ends inside the failure wedge loads it only up to its own far
        // edge, so a 1 ft strip gives a lower grid pressure than a 20 ft one.
        [Theory]
        [InlineData(TDesignMethod.LRFD_6th_Ed)]
        [InlineData(TDesignMethod.LRFD_9th_Ed)]
        public void DeadLoadEndingInsideTheWedgeGivesLessGridPressure(TDesignMethod method)
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(14, method);
            var design = (ReinforcedDesign)new SRWStackedSystem(section, false).Design;
            design.Layout(TCalcMode.cmNewCalc);
            Geometry geometry = section.WallStructure.Geometry;
            geometry.DeadLoad = 500;
            geometry.DeadOffset = 0.5;
            geometry.DeadWidth = 20;
            double wide = design.CalcGridPressure(10, false);
            geometry.DeadWidth = 1;

            Assert.InRange(design.CalcGridPressure(10, false), 0.0, wide - 1.0);
        }

        // A uniform load reaching past the wedge is measured from the grade top on a slope as on
        // level ground, so it adds its whole pressure.
        [Theory]
        [InlineData(TDesignMethod.LRFD_6th_Ed)]
        [InlineData(TDesignMethod.LRFD_9th_Ed)]
        public void UniformLoadOverTheWholeWedgeOnASlopeAddsItsFullPressure(TDesignMethod method)
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(14, method);
            var design = (ReinforcedDesign)new SRWStackedSystem(section, false).Design;
            design.Layout(TCalcMode.cmNewCalc);
            WallStructure wall = section.WallStructure;
            wall.Geometry.SlopeAngle = Util.Radians(10);
            wall.Geometry.SlopeLength = 3;
            double bare = design.CalcGridPressure(10, false);
            wall.Geometry.UniformLoad = 500;

            Assert.Equal(500 * wall.InternalEP.FKa * wall.LoadFactors.GdEv[0], design.CalcGridPressure(10, false) - bare, 6);
        }

        // A uniform load ends where a live load starts; ending inside the wedge it loads the
        // wedge only up to there, so a near live load gives less grid pressure than a far one.
        [Theory]
        [InlineData(TDesignMethod.LRFD_6th_Ed, 0)]
        [InlineData(TDesignMethod.LRFD_6th_Ed, 10)]
        [InlineData(TDesignMethod.LRFD_9th_Ed, 0)]
        [InlineData(TDesignMethod.LRFD_9th_Ed, 10)]
        public void UniformLoadEndingInsideTheWedgeGivesLessGridPressure(TDesignMethod method, double slopeDegrees)
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(14, method);
            var design = (ReinforcedDesign)new SRWStackedSystem(section, false).Design;
            design.Layout(TCalcMode.cmNewCalc);
            Geometry geometry = section.WallStructure.Geometry;
            geometry.SlopeAngle = Util.Radians(slopeDegrees);
            geometry.SlopeLength = 3;
            geometry.UniformLoad = 500;
            geometry.LiveLoad = 10;
            geometry.LiveWidth = 1;
            geometry.LiveOffset = 30;
            double far = design.CalcGridPressure(10, false);
            geometry.LiveOffset = 0.5;

            Assert.InRange(design.CalcGridPressure(10, false), 0.0, far - 1.0);
        }

        // Over a backslope each dead load is measured from its own start, so swapping the offsets
        // of two equal dead loads leaves the grid pressure as it was.
        [Fact]
        public void SwappingTwoEqualDeadLoadsOnASlopeLeavesTheGridPressure()
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(14, TDesignMethod.LRFD_6th_Ed);
            var design = (ReinforcedDesign)new SRWStackedSystem(section, false).Design;
            design.Layout(TCalcMode.cmNewCalc);
            Geometry geometry = section.WallStructure.Geometry;
            geometry.SlopeAngle = Util.Radians(10);
            geometry.SlopeLength = 3;
            geometry.DeadLoad = geometry.DeadLoad2 = 500;
            geometry.DeadWidth = geometry.Dead2Width = 20;
            geometry.DeadOffset = 0.5;
            geometry.Dead2Offset = 1.5;
            double pressure = design.CalcGridPressure(10, false);
            geometry.DeadOffset = 1.5;
            geometry.Dead2Offset = 0.5;

            Assert.Equal(pressure, design.CalcGridPressure(10, false), 6);
        }

        // A second live load over the whole wedge adds its full pressure on a slope as on level
        // ground, and so does a second dead load on level ground as on a slope.
        [Theory]
        [InlineData(TDesignMethod.LRFD_6th_Ed, 0)]
        [InlineData(TDesignMethod.LRFD_6th_Ed, 10)]
        [InlineData(TDesignMethod.LRFD_9th_Ed, 10)]
        public void SecondLoadsOverTheWholeWedgeAddTheirFullPressure(TDesignMethod method, double slopeDegrees)
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(14, method);
            var design = (ReinforcedDesign)new SRWStackedSystem(section, false).Design;
            design.Layout(TCalcMode.cmNewCalc);
            WallStructure wall = section.WallStructure;
            wall.Geometry.SlopeAngle = Util.Radians(slopeDegrees);
            wall.Geometry.SlopeLength = 3;
            double bare = design.CalcGridPressure(10, false);
            wall.Geometry.LiveLoad2 = 500;
            wall.Geometry.LiveLoad2Width = 30;

            Assert.Equal(500 * wall.InternalEP.FKa * wall.LoadFactors.GdLl[0], design.CalcGridPressure(10, false) - bare, 6);
            // The 9th Ed grid pressure takes no second dead load.
            if (method != TDesignMethod.LRFD_6th_Ed)
                return;
            bare = design.CalcGridPressure(10, false);
            wall.Geometry.DeadLoad2 = 500;
            wall.Geometry.Dead2Width = 30;

            Assert.Equal(500 * wall.InternalEP.FKa * wall.LoadFactors.GdEs[0], design.CalcGridPressure(10, false) - bare, 6);
        }

        // Dead loads running past the reinforcement top end are clipped there, so each acts at
        // the midpoint from its own offset to that end.
        [Fact]
        public void DeadLoadsPastTheReinforcementEndActAtTheClippedMidpoint()
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(14, TDesignMethod.NCMA_09_3rd_Ed);
            Geometry g = section.WallStructure.Geometry;
            g.DeadLoad = g.DeadLoad2 = 500; g.DeadOffset = 1; g.Dead2Offset = 3; g.DeadWidth = g.Dead2Width = 30;
            new SRWStackedSystem(section, false).Design.Layout(TCalcMode.cmNewCalc);
            GeometryPoints pts = section.WallStructure.GeoPts;
            double half = (pts.CalcReinEndBottom.X - pts.BottomFront.X) / 2, end = pts.CalcReinEndTop.X;

            Assert.Equal(-Math.Abs((end + pts.DLOffset.X) / 2 - half), section.WallStructure.ResultData.LenXC[8], 5);
            Assert.Equal(-Math.Abs((end + pts.DL2Offset.X) / 2 - half), section.WallStructure.ResultData.LenXC[29], 5);
        }

        // Overturning that still fails after the last length increment is reported as failing,
        // and the length reached is kept.
        [Theory]
        [InlineData(TDesignMethod.NCMA_09_3rd_Ed)]
        [InlineData(TDesignMethod.LRFD_6th_Ed)]
        public void OverturningThatNeverPassesFailsAndKeepsTheLongestLength(TDesignMethod method)
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(14, method);
            var design = (ReinforcedDesign)new SRWStackedSystem(section, false).Design;
            design.Layout(TCalcMode.cmNewCalc);
            WallStructure wall = section.WallStructure;
            double start = wall.ResultData.FreinLength;
            wall.IFoS.Overturning = 1000;

            Assert.False(design.SetOverturningLength());
            Assert.Equal(start + 11 * wall.Geometry.Increment, wall.ResultData.FreinLength, 6);
        }

        // With seismic on, external seismic sliding takes the weaker of the internal and
        // foundation friction angles.
        [Fact]
        public void SeismicExternalSlidingTakesTheWeakerInternalAngle()
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(14, TDesignMethod.NCMA_09_3rd_Ed);
            section.WallStructure.InternalSoil.Phi = Util.Radians(26);
            section.WallStructure.Seismic.SeismicOn = true;
            var design = (ReinforcedDesign)new SRWStackedSystem(section, false).Design;
            design.Layout(TCalcMode.cmNewCalc);
            Results r = section.WallStructure.ResultData;

            design.CalcSeismicExt();

            Assert.Equal(r.SumForcesReS * Math.Tan(Util.Radians(26)) / r.SumForcesDrS, section.WallStructure.seisOFoS.Sliding, 6);
        }

        // With seismic on, the seismic overturning sums add the dead load's seismic moment (slot
        // 17) to the static sums with the other seismic increments, about the toe (LRFD 6th) and
        // about the base centre.
        [Theory]
        [InlineData(TDesignMethod.LRFD_6th_Ed)]
        [InlineData(TDesignMethod.NCMA_09_3rd_Ed)]
        public void SeismicOverturningSumsCountTheDeadLoadIncrement(TDesignMethod method)
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(14, method);
            section.WallStructure.Seismic.SeismicOn = true;
            section.WallStructure.Seismic.FKhext = section.WallStructure.Seismic.FKhint = 0.15;
            section.WallStructure.Geometry.DeadLoad = 500;
            section.WallStructure.Geometry.DeadWidth = 30;
            var design = (ReinforcedDesign)new SRWStackedSystem(section, false).Design;
            design.Layout(TCalcMode.cmNewCalc);
            Results r = section.WallStructure.ResultData;
            design.CalcMoments();
            design.CalcMomentsCenter();

            Assert.InRange(r.MomXC[17], 1.0, 1e6);
            Assert.Equal(r.SumMoC + Enumerable.Range(12, 6).Sum(i => r.MomXC[i]), r.SumMoSC, 6);
            if (method == TDesignMethod.LRFD_6th_Ed)
                Assert.Equal(r.SumMo + Enumerable.Range(12, 6).Sum(i => r.MomX[i]), r.SumMoS, 6);
        }
    }
}
