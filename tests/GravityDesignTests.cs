/*
 * Designs gravity walls through block systems built on sections from the example program, then
 * checks the factors and result entries they leave. Layout runs SetUp and builds the section, then
 * hands it to a factory that may alter it or the shared GlobalVar catalogues and preferences
 * before building the block system; the design is then laid out with cmNewCalc. Checks read the
 * wall's factors of safety, its ResultData arrays by index, or its geometry points. Some call
 * single design steps, such as SetParametersForBaseOfLevelingPad, CalcBearing or the seismic
 * sliding checks, directly on the laid-out design. Two checks build a GravityNCMA97 or
 * GravityNCMA97MagnumStone design without a block system.
 */
using System;
using System.Drawing;
using System.IO;
using AnalysisLibrary;
using Example;
using SystemsLibrary;
using Xunit;

namespace Tests
{
    // A gravity wall designs through the block system, as the example calls it, and a
    // re-check of the rows it made gives the same factors.
    public class GravityDesignTests
    {
        /// <summary>
        /// The factory runs after SetUp and MakeSection, so any catalogue, preference or section
        /// change it makes is in place before its block system is built and before the new layout.
        /// </summary>
        private static BlockSystem Layout(double height, TDesignMethod method, Func<Section, BlockSystem> system)
        {
            Program.SetUp(Path.GetTempPath());
            BlockSystem blockSystem = system(Program.MakeSection(height, method));
            blockSystem.Design.Layout(TCalcMode.cmNewCalc);
            return blockSystem;
        }

        [Theory]
        [InlineData(TDesignMethod.NCMA_09_3rd_Ed, false)]
        [InlineData(TDesignMethod.AASHTO_17th_Ed, false)]
        [InlineData(TDesignMethod.LRFD_6th_Ed, false)]
        [InlineData(TDesignMethod.LRFD_9th_Ed, false)]
        [InlineData(TDesignMethod.CAN_CSA_S6_6th_Ed, false)]
        [InlineData(TDesignMethod.NCMA_09_3rd_Ed, true)]
        [InlineData(TDesignMethod.LRFD_9th_Ed_App_B, true)]
        public void LowWallPassesTallWallFailsAndRecheckGivesTheSameFactors(TDesignMethod method, bool gravix)
        {
            // gravix picks GravixSystem; the cast lets both branches of the conditional share the
            // BlockSystem type.
            Func<Section, BlockSystem> system = s => gravix ? new GravixSystem(s) : (BlockSystem)new SRWStackedSystem(s, true);
            BlockSystem low = Layout(3, method, system);
            WallStructure wall = low.Design.Section.WallStructure;
            Assert.Equal(5, wall.WallRows.Count);
            Assert.InRange(wall.OFoS.Sliding, 1.0, 100.0);
            Assert.True(low.Design.Calculate(TCalcMode.cmReCalc));

            // These factors are captured before the second Layout, which runs on the same design
            // with cmReCalc and rewrites OFoS; each must come back to three decimals.
            double[] designed = { wall.OFoS.Sliding, wall.OFoS.Overturning, wall.OFoS.EccLRFD_S1a, wall.OFoS.Bearing };
            low.Design.Layout(TCalcMode.cmReCalc);
            FactorsOfSafety rechecked = low.Design.Section.WallStructure.OFoS;
            double[] again = { rechecked.Sliding, rechecked.Overturning, rechecked.EccLRFD_S1a, rechecked.Bearing };
            for (int i = 0; i < designed.Length; i++)
                Assert.Equal(designed[i], again[i], 3);

            BlockSystem tall = Layout(12, method, system);
            Assert.False(tall.Design.Calculate(TCalcMode.cmReCalc));
        }

        [Theory]
        [InlineData(5.0, true, 8)]   // 7 face units of 8 in and the 4 in cap reach 5 ft exactly
        [InlineData(4.0, false, 6)]  // 6 face units reach 4 ft exactly, no cap
        public void UnitsThatReachTheWallHeightExactlyGetNoExtraRow(double height, bool cap, int rows)
        {
            BlockSystem system = Layout(height, TDesignMethod.NCMA_09_3rd_Ed, s =>
            {
                // Removing every available type whose name starts with C leaves the 4 ft wall
                // without the cap that the 5 ft case uses.
                if (!cap)
                    GlobalVar.BlocksAvailable.RemoveAll(b => b.Blktype.StartsWith("C"));
                return new SRWStackedSystem(s, true);
            });
            Assert.Equal(rows, system.Design.Section.WallStructure.WallRows.Count);
        }

        [Fact]
        public void SeismicSlidingStaysFiniteInEveryStage()
        {
            BlockSystem system = Layout(6, TDesignMethod.NCMA_09_3rd_Ed, s =>
            {
                s.WallStructure.Seismic.SeismicOn = true;
                s.WallStructure.Seismic.FKhext = 0.1;
                s.WallStructure.Seismic.FKhint = 0.1;
                return new SRWStackedSystem(s, true);
            });
            // Every stage in WallStructures is checked, not only the final wall, for a seismic
            // sliding factor that is neither infinite nor NaN.
            foreach (WallStructure stage in system.Design.Section.WallStructures)
                Assert.False(double.IsInfinity(stage.seisOFoS.Sliding) || double.IsNaN(stage.seisOFoS.Sliding));
        }

        [Fact]
        public void SeismicSlidingSumCountsTheWallWeightOnce()
        {
            BlockSystem system = Layout(4, TDesignMethod.LRFD_9th_Ed, s =>
            {
                s.WallStructure.Seismic.SeismicOn = true;
                s.WallStructure.Seismic.FKhext = 0.1;
                return new SRWStackedSystem(s, true);
            });
            WallStructure wall = system.Design.Section.WallStructure;
            Results r = wall.ResultData;
            LoadFactors f = wall.LoadFactors;
            // Level wall, no surcharge and no vertical acceleration: units, infill, Pa and Pae.
            double once = r.Vert[1] * f.GdDc[3] + r.Vert[2] * f.GdEv[3] + (r.Vert[9] + r.Vert[16]) * f.GdEh[2];
            Assert.Equal(once, r.SumVsLRFD_S1aSldng, 6);
        }

        [Fact]
        public void SeismicPirDrivingMomentCountsTheWater()
        {
            BlockSystem system = Layout(4, TDesignMethod.LRFD_9th_Ed, s =>
            {
                s.WallStructure.Seismic.SeismicOn = true;
                s.WallStructure.Seismic.FKhext = 0.1;
                s.WallStructure.Geometry.Water = true;
                s.WallStructure.Geometry.ElevFront = 1;
                s.WallStructure.Geometry.ElevDrain = 3;
                s.WallStructure.Geometry.DepthDrain = 2;
                return new SRWStackedSystem(s, true);
            });
            WallStructure wall = system.Design.Section.WallStructure;
            Results r = wall.ResultData;
            LoadFactors f = wall.LoadFactors;
            // The water setup leaves a nonzero moment at index 22, so the comparison below runs
            // with that entry in play.
            Assert.NotEqual(0, r.MomX[22]);
            // Pae and Pir share every term but their earth pressure and inertia ones, water included.
            double pir = Math.Max(r.MomX[9] * f.GdEh[0], (r.MomX[9] + .5 * r.MomX[16]) * f.GdEh[2]) + r.MomX[13] * f.GdDc[3];
            double pae = (r.MomX[9] + r.MomX[16]) * f.GdEh[2] + .5 * r.MomX[13] * f.GdDc[2];
            // Swapping Pae's own terms for Pir's in the Pae sum must give the Pir sum, so every
            // other term, the water term included, appears in both with the same factor.
            Assert.Equal(r.SumMomDrSLRFD_Pae_S1a - pae + pir, r.SumMomDrSLRFD_Pir_S1a, 6);
        }

        [Fact]
        public void PadLeverOfTheInfillIsItsCentreOfMassHeight()
        {
            BlockSystem system = Layout(6, TDesignMethod.LRFD_9th_Ed, s =>
            {
                GlobalVar.Preferences.ForcesToBaseOfConcretePad = true;
                return new SRWStackedSystem(s, true);
            });
            WallStructure wall = system.Design.Section.WallStructure;
            // With forces taken to the pad base, the infill's lever at the pad equals the Y of the
            // wall's soil centre of mass.
            Assert.Equal(wall.CenterOfMassSoil.Y, wall.ResultData_LvlPd.LenYC[0], 6);
        }

        [Fact]
        public void SeismicFoundationSlidingUnderAConcretePadReadsTheSeismicSums()
        {
            BlockSystem system = Layout(4, TDesignMethod.LRFD_9th_Ed, s =>
            {
                s.WallStructure.Seismic.SeismicOn = true;
                s.WallStructure.Seismic.FKhext = 0.1;
                return new SRWStackedSystem(s, true);
            });
            var design = (GravityAASHTOLRFDDesign)system.Design;
            // Pad-base parameters are set before the seismic foundation sliding is worked, so the
            // ratio reads the sums for that level.
            design.SetParametersForBaseOfLevelingPad();
            design.CalcSlidingForSeismicFoundation();
            // A real resisting over driving ratio, not 0 / 0 (NaN) or a capped x / 0.
            Assert.InRange(design.WallStructure.seisOFoS.SlidingFndn, 1.0, 5.0);
        }

        [Theory]
        [InlineData(0.0)]
        [InlineData(4000.0)]
        public void SeismicServiceBearingUsesTheSeismicResistance(double allowable)
        {
            BlockSystem system = Layout(4, TDesignMethod.LRFD_9th_Ed, s =>
            {
                s.WallStructure.Seismic.SeismicOn = true;
                s.WallStructure.Seismic.FKhext = 0.1;
                s.WallStructure.FoundationSoil.AllowableBearing = allowable;
                return new SRWStackedSystem(s, true);
            });
            WallStructure wall = system.Design.Section.WallStructure;
            // With an allowable bearing, the seismic resistance is the seismic allowable; without,
            // it is computed over the seismic effective width and stays below the static one.
            Assert.Equal(wall.QrsService / wall.sBearingLRFD_Service, wall.seisOFoS.BearingLRFD_Service, 6);
            Assert.InRange(wall.QrsService, 1000, wall.QrService);
        }

        [Theory]
        [InlineData(TDesignMethod.LRFD_6th_Ed, false, true)]
        [InlineData(TDesignMethod.LRFD_9th_Ed, true, false)]
        public void SeismicStrengthBearingIsWorkedOverTheSeismicWidthWithTheFactorsInUse(TDesignMethod method, bool forcesToPadBase, bool water)
        {
            BlockSystem system = Layout(4, method, s =>
            {
                // The two cases cover opposite settings: LRFD 6th with water and forces at the
                // base, and LRFD 9th at the pad base without water.
                GlobalVar.Preferences.ForcesToBaseOfConcretePad = forcesToPadBase;
                s.WallStructure.Seismic.SeismicOn = true;
                s.WallStructure.Seismic.FKhext = 0.1;
                s.WallStructure.Geometry.Water = water;
                s.WallStructure.Geometry.ElevFront = -0.2;
                return new SRWStackedSystem(s, true);
            });
            WallStructure wall = system.Design.Section.WallStructure;
            Assert.InRange(wall.QrsService, 1000, wall.QrService);
            Assert.InRange(wall.seisOFoS.BearingLRFD_S1b, 1.0, 100.0);
            // With water the strength resistance has the service one's terms over the same width,
            // only its resistance factor differs.
            if (water)
                Assert.Equal(wall.QrsService / wall.LoadFactors.RfBr[2] * wall.LoadFactors.RfBr[1], wall.QrsS1b, 6);
            else
                Assert.InRange(Math.Min(wall.seisOFoS.BearingLRFD_Pae_S1b, wall.seisOFoS.BearingLRFD_Pir_S1b), 1.0, 100.0);
        }

        [Theory]
        [InlineData(TDesignMethod.LRFD_7th_Ed)]
        [InlineData(TDesignMethod.LRFD_9th_Ed)]
        public void SeismicBearingResistanceTakesTheFoundationCohesion(TDesignMethod method)
        {
            BlockSystem system = Layout(4, method, s =>
            {
                s.WallStructure.Seismic.SeismicOn = true;
                s.WallStructure.Seismic.FKhext = 0.1;
                s.WallStructure.FoundationSoil.Coh = 100;
                return new SRWStackedSystem(s, true);
            });
            var design = (GravityAASHTOLRFDDesign)system.Design;
            WallStructure wall = design.WallStructure;
            double baseLength = wall.WallRows[wall.WallRows.Count - 1].Length;
            // Both seismic resistances are copied to locals here, because the second CalcBearing,
            // run after cohesion is set to 0, overwrites them.
            design.CalcBearing(baseLength);
            double pae = wall.Qrs_Pae_S1b, pir = wall.Qrs_Pir_S1b;
            wall.FoundationSoil.Coh = 0;
            design.CalcBearing(baseLength);
            // Only the foundation's c Nc term, at the seismic resistance factor, goes.
            Assert.Equal(100 * wall.ResultData.Ncm * wall.LoadFactors.RfBr[1], Math.Max(pae - wall.Qrs_Pae_S1b, pir - wall.Qrs_Pir_S1b), 3);
        }

        [Fact]
        public void SecondDeadLoadAtTheLevelingPadOfAVerticalFaceActsAtTheBaseDepth()
        {
            BlockSystem system = Layout(4, TDesignMethod.NCMA_09_3rd_Ed, s =>
            {
                GlobalVar.FaceBlocks.RemoveAll(b => b.Blktype == "F24");
                s.WallStructure.LevelingPad = LevelingPdTypes.lpGravel;
                return new SRWStackedSystem(s, true);
            });
            var design = (GravityDesign)system.Design;
            // The battered wall is made vertical and checked again at the top of its gravel pad.
            design.WallStructure.Geometry.Batter = 0;
            design.SetParametersForBaseOfLevelingPad();
            Results r = design.WallStructure.ResultData;
            // Once the vertical face is checked at the pad top, entry 30 must share entry 11's
            // horizontal arm.
            Assert.Equal(r.LenX[11], r.LenX[30], 6);
        }

        [Fact]
        public void NarrowSurchargeAtTheFaceIsLeveredFromTheBaseCentre()
        {
            BlockSystem system = Layout(6, TDesignMethod.NCMA_09_3rd_Ed, s =>
            {
                GlobalVar.Preferences.HeightAtFace = true;
                s.WallStructure.Geometry.LiveLoad = 250;
                s.WallStructure.Geometry.LiveWidth = 0.5;
                return new SRWStackedSystem(s, true);
            });
            WallStructure wall = system.Design.Section.WallStructure;
            Results r = wall.ResultData;
            // The strip ends before the grade top: its centre arm is half the base less its toe arm.
            Assert.Equal((wall.GeoPts.BottomBack.X - wall.GeoPts.BottomFront.X) / 2 - r.LenX[7], r.LenXC[7], 6);
        }

        [Fact]
        public void SecondDeadLoadOverturnsAboutTheToe()
        {
            BlockSystem system = Layout(6, TDesignMethod.NCMA_09_3rd_Ed, s =>
            {
                s.WallStructure.Geometry.DeadLoad2 = 200;
                s.WallStructure.Geometry.Dead2Width = 3;
                return new SRWStackedSystem(s, true);
            });
            Results r = system.Design.Section.WallStructure.ResultData;
            // The second dead load yields a horizontal force in a finite range, and its moment is
            // that force times its vertical arm.
            Assert.InRange(r.Horiz[30], 1.0, 1000.0);
            Assert.Equal(r.Horiz[30] * r.LenY[30], r.MomX[30], 6);
        }

        // Deep units under a shallower cap on a 1V:3H backslope: the back of the units lies
        // behind the slope toe, so the slope interception there stands on the slope.
        [Fact]
        public void SlopeInterceptionBehindTheToeStandsOnTheBackslope()
        {
            BlockSystem system = Layout(6, TDesignMethod.NCMA_09_3rd_Ed, s =>
            {
                // Dropping the F12 type from both the available and face lists leaves the units
                // the existing comment calls deep, so the back of the units reaches past the slope
                // toe.
                GlobalVar.BlocksAvailable.RemoveAll(b => b.Blktype == "F12");
                GlobalVar.FaceBlocks.RemoveAll(b => b.Blktype == "F12");
                s.WallStructure.Geometry.SlopeAngle = Math.Atan(1.0 / 3);
                s.WallStructure.Geometry.SlopeLength = 20;
                s.WallStructure.Geometry.SlopeToeOffset = 0.5;
                return new SRWStackedSystem(s, true);
            });
            GeometryPoints pts = system.Design.Section.WallStructure.GeoPts;
            Assert.True(pts.SlopeInt.X > pts.SlopeToe.X);
            // The interception lies on the 1V:3H line rising from the toe.
            Assert.Equal(pts.SlopeToe.Y + (pts.SlopeInt.X - pts.SlopeToe.X) / 3, pts.SlopeInt.Y, 4);
        }

        // Select fill under a 1V:2H backslope starting 8 ft behind the face: the 45 deg crushed
        // stone line from its 1 ft offset behind the units reaches the wall height on level
        // ground, before the slope toe.
        [Fact]
        public void CrushedStoneLineMeetsLevelGroundBeforeTheSlopeToe()
        {
            BlockSystem system = Layout(6, TDesignMethod.NCMA_09_3rd_Ed, s =>
            {
                s.WallStructure.SelectFill = true;
                s.WallStructure.InternalSoil.CrushedStoneAngle = Util.Radians(45);
                s.WallStructure.InternalSoil.CrushedStoneOffset = 1;
                s.WallStructure.Geometry.SlopeAngle = Math.Atan(0.5);
                s.WallStructure.Geometry.SlopeLength = 20;
                s.WallStructure.Geometry.SlopeToeOffset = 8;
                return new SRWStackedSystem(s, true);
            });
            GeometryPoints pts = system.Design.Section.WallStructure.GeoPts;
            // A 45 deg line rises 6 ft over 6 ft of run, so from 1 ft behind BottomBack it reaches
            // the wall height 7 ft behind it. That point is still short of the toe and at the
            // toe's level.
            Assert.True(pts.SlopeToe.X > pts.BottomBack.X + 1 + 6);
            Assert.Equal(pts.BottomBack.X + 1 + 6, pts.R_SlopeIntercept.X, 4);
            Assert.Equal(pts.SlopeToe.Y, pts.R_SlopeIntercept.Y, 4);
        }

        [Fact]
        public void SecondLiveLoadStripAtTheLevelingPadIsLeveredFromItsOwnOffset()
        {
            BlockSystem system = Layout(4, TDesignMethod.LRFD_9th_Ed, s =>
            {
                GlobalVar.Preferences.ForcesToBaseOfConcretePad = true;
                s.WallStructure.Geometry.LiveLoad2 = 250;
                s.WallStructure.Geometry.LiveLoad2Offset = 0.2;
                s.WallStructure.Geometry.LiveLoad2Width = 0.2;
                return new SRWStackedSystem(s, true);
            });
            WallStructure wall = system.Design.Section.WallStructure;
            GeometryPoints p = wall.GeoPts;
            // The strip ends before the back of the base: as for the first live load, its centre
            // lies halfway from its own offset to the back, measured from the pad front.
            double fromFront = (p.BottomBack.X - p.LL2Offset.X) / 2 + p.LL2Offset.X - p.BottomFront.X + wall.Geometry.LpWidthFront;
            Assert.Equal((p.BottomBackLvlPd.X - p.BottomFrontLvlPd.X) / 2 - fromFront, wall.ResultData_LvlPd.LenXC[26], 4);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SeismicSlidingKeepsTheFoundationFactorItChecked(bool magnumStone)
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(4, TDesignMethod.NCMA_09_3rd_Ed);
            section.WallStructure.Seismic.SeismicOn = true;
            section.WallStructure.Seismic.FKhext = 0.1;
            // The required seismic foundation factor is raised to 2 before the design is built.
            section.WallStructure.seisIFoS.SlidingFndn = 2;
            GravityDesign design = magnumStone ? new GravityNCMA97MagnumStone(section) : new GravityNCMA97(section);
            design.Layout(TCalcMode.cmNewCalc);
            // The foundation factor is worked first and recorded; the full seismic sliding check
            // then runs, and it must fail and leave that factor unchanged.
            design.CalcSlidingForSeismicFoundation();
            double foundation = section.WallStructure.seisOFoS.SlidingFndn;
            // The foundation (1.47 here) falls short of the required 2 and fails the check.
            Assert.False(design.CalcSlidingForSeismic());
            Assert.Equal(foundation, section.WallStructure.seisOFoS.SlidingFndn, 6);
        }

        [Fact]
        public void GravelActingWhereItsUnitActsLeavesTheCentreOfMass()
        {
            var design = (GravityDesign)Layout(6, TDesignMethod.NCMA_09_3rd_Ed, s => new SRWStackedSystem(s, true)).Design;
            int hinge = 0;
            double bare = 0, filled = 0;
            // hinge is passed by reference to both calls; this first result is the centre of mass
            // without gravel.
            design.CalcCenterOfMass(ref hinge, ref bare);
            foreach (Row row in design.WallStructure.WallRows)
            {
                // Each row gets gravel equal to half its height times its length, at its unit's
                // centre of gravity, so weight and moment grow in proportion and the centre stays
                // put.
                row.Granular_V = row.Height_M * row.Length / 2;
                row.Granular_CG = new PointF((float)row.CenterOfGravity_M, 0);
            }
            design.CalcCenterOfMass(ref hinge, ref filled);
            // Each row's gravel sits on its unit's own lever, so it adds weight and moment alike.
            Assert.Equal(bare, filled, 4);
        }

        [Fact]
        public void MetricUnitMassBlockGetsItsGravelAsGrossLessConcrete()
        {
            var design = (GravityDesign)Layout(4, TDesignMethod.NCMA_09_3rd_Ed, s => new SRWStackedSystem(s, true)).Design;
            // Metric units are switched on only inside try, and finally restores English units
            // even if an assertion fails, so later checks run in English units.
            Util.EngUnits = false;
            try
            {
                GlobalVar.BlocksAvailable[0].DesignedByUnitMass = true;
                BlockRec block = design.WallStructure.WallRows[0].Blocks[0];
                block.Granular_V = 0;
                // Gross volume is Height_M * Depth_M and concrete is half of it; CalcWeights must
                // set the gravel to the other half, overwriting the 0 set just above.
                block.Concrete_Vol = block.Height_M * block.Depth_M / 2;
                design.CalcWeights();
                Assert.Equal(block.Height_M * block.Depth_M / 2, block.Granular_V, 6);
            }
            finally
            {
                Util.EngUnits = true;
            }
        }

        [Fact]
        public void MagnumStoneEngineDesignsWhenConstructed()
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(3, TDesignMethod.NCMA_09_3rd_Ed);
            // Built directly on the section without a block system; a 3 ft wall still lays out as
            // 5 rows and passes recalculation.
            var design = new GravityNCMA97MagnumStone(section);
            design.Layout(TCalcMode.cmNewCalc);
            Assert.Equal(5, section.WallStructure.WallRows.Count);
            Assert.True(design.Calculate(TCalcMode.cmReCalc));
        }
    }
}
