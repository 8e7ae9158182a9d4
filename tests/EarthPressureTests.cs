/*
 * Checks earth pressure coefficients and thrusts against hand formulas, on walls that the example
 * program designs. DesignedWall.Make sets the example up, builds a section, lets the caller alter
 * it before the design exists, and lays the design out. Each check then builds a fresh
 * EarthPressure, EarthPressureAASHTO or EarthPressureSStiffness, fills its soil through Soil, and
 * runs either the closed form (CalcEarthPressure) or the trial wedge search (CalcMaxPa). Soil also
 * hangs the object on the wall as its internal or external earth pressure, so the wall refers to
 * whichever object was filled last for that zone.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using AnalysisLibrary;
using Example;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A gravity wall laid out by the NCMA engine that BlockSystem picks, from the example's
    /// catalogue and section, so the earth pressure and slope tests get the geometry points a
    /// designed section has.
    /// </summary>
    internal static class DesignedWall
    {
        /// <summary>
        /// Block system whose overrides return an empty stack code and lay out nothing, so building
        /// it only runs the BlockSystem base constructor on the section; Make then reads Design
        /// from it.
        /// </summary>
        private sealed class Engine : BlockSystem
        {
            public Engine(Section section) : base(section, true) { }
            public override string SectionStackCode(double designht) => "";
            public override void CreateLayoutBlocks(Section section, double textHt, bool drawAll) { }
            public override void SystemLayout(TCalcMode calc) { }
        }

        /// <summary>
        /// Order matters: SetUp runs before MakeSection, and adjust runs on the section before the
        /// Engine is built. That way geometry changes such as a zero batter or a backslope are in
        /// place when Layout with cmNewCalc computes the section. A null adjust is skipped.
        /// </summary>
        internal static Design Make(double height, Action<Section> adjust = null)
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(height, TDesignMethod.NCMA_09_3rd_Ed);
            adjust?.Invoke(section);
            Design design = new Engine(section).Design;
            design.Layout(TCalcMode.cmNewCalc);
            return design;
        }
    }

    // Closed form and trial wedge, water, seismic and the Boussinesq strip surcharge, each on
    // the soil a caller gives over a designed wall.
    public class EarthPressureTests
    {
        /// <summary>
        /// Unit weight given to every soil, and the hand formulas use the same constant: with H = 6
        /// the level Rankine thrust is 0.5 * 120 * 36 * Ka = 2160 Ka, which is 720 at phi 30.
        /// </summary>
        private const double Gamma = 120;

        /// <summary>
        /// Fills an earth pressure object and hangs it on the wall. It stores the caller's angles
        /// (given in degrees) in radians, along with the cohesion, the fixed Gamma, a submerged
        /// weight from the external soil's saturated weight less water, and the wall's design
        /// height. Returning T keeps the subclass, so callers can reach members such as CalcKae on
        /// EarthPressureAASHTO.
        /// </summary>
        private static T Soil<T>(T ep, Section section, double phi, double delta = 0, double face = 0, double coh = 0) where T : EarthPressure
        {
            WallStructure wall = section.WallStructure;
            ep.Section = section;
            ep.WallStructure = wall;
            ep.FPhi = Util.Radians(phi);
            ep.FDelta = Util.Radians(delta);
            ep.FFaceAngle = Util.Radians(face);
            ep.FCoh = coh;
            ep.FGamma = Gamma;
            ep.FGammaSub = wall.ExternalSoil.GammaSat - GlobalVar.GammaWater;
            ep.FLocalHeight = wall.Geometry.DesignHt;
            // The zone flag picks the wall slot; a later object for the same zone replaces the
            // earlier one there.
            if (ep.FZoneInternal)
                wall.InternalEP = ep;
            else
                wall.ExternalEP = ep;
            return ep;
        }

        /// <summary>
        /// Maps a kind string to an object built with true as its second argument; any string other
        /// than AASHTO or Stiffness, NCMA included, gives the base EarthPressure.
        /// </summary>
        private static EarthPressure External(string kind, Section section) =>
            kind == "AASHTO" ? new EarthPressureAASHTO(section, true)
            : kind == "Stiffness" ? new EarthPressureSStiffness(section, section.WallStructure, true)
            : new EarthPressure(section, true);

        // Mononobe-Okabe for a vertical back without wall friction under a backslope i.
        private static double MononobeOkabe(double phi, double kh, double slope = 0)
        {
            // With kh = 0 and no slope this reduces to (1 - sin phi) / (1 + sin phi), which is 1/3
            // at phi 30. With kh = 0.1, theta is about 5.71 deg and Kae comes to about 0.397.
            double f = Util.Radians(phi), t = Math.Atan(kh), i = Util.Radians(slope);
            return Util.Square(Math.Cos(f - t)) / (Util.Square(Math.Cos(t)) * Util.Square(1 + Math.Sqrt(Math.Sin(f) * Math.Sin(f - t - i) / (Math.Cos(t) * Math.Cos(i)))));
        }

        [Theory]
        [InlineData("NCMA", 30)]
        [InlineData("AASHTO", 30)]
        [InlineData("Stiffness", 30)]
        [InlineData("NCMA", 34)]
        public void ClosedFormOnLevelBackfillWithoutWallFrictionIsRankine(string kind, double phi)
        {
            // Zero batter and a back angle of pi / 2 give a vertical back, the case where the
            // closed form should equal Rankine.
            Section section = DesignedWall.Make(6, s => { s.WallStructure.Geometry.Batter = 0; s.WallStructure.Geometry.Alpha = Math.PI / 2; }).Section;
            EarthPressure ep = Soil(External(kind, section), section, phi);

            ep.CalcEarthPressure(6);

            // Rankine Ka is tan^2(30 deg) = 1/3 at phi 30 and tan^2(28 deg), about 0.283, at phi
            // 34; the failure plane then stands at 60 or 62 deg.
            double ka = Util.Square(Math.Tan(Util.Radians(45 - phi / 2)));
            Assert.False(ep.FKaTrialWedge);
            Assert.Equal(ka, ep.FKa, 4);
            Assert.Equal(0.5 * Gamma * 36 * ka, ep.FPa, 1);
            Assert.Equal(45 + phi / 2, Util.Degrees(ep.FRho), 2);
        }

        [Theory]
        [InlineData("NCMA", 0, 0)]
        [InlineData("NCMA", 20, 0)]
        [InlineData("NCMA", 20, -7)]
        [InlineData("AASHTO", 20, 7)]
        public void TrialWedgeFindsTheClosedFormThrustOnTheSameWall(string kind, double delta, double face)
        {
            // The wall keeps whatever batter the design gave it, so both routes work on the same
            // geometry with the given wall friction and face angle.
            Section section = DesignedWall.Make(6).Section;
            EarthPressure closed = Soil(External(kind, section), section, 30, delta, face);
            closed.CalcEarthPressure(6);
            Assert.False(closed.FKaTrialWedge);

            // A separate object keeps the closed form results intact for comparison; Soil now
            // points the wall's slot at this one.
            EarthPressure wedge = Soil(External(kind, section), section, 30, delta, face);
            wedge.CalcMaxPa(section, section.WallStructure);

            Assert.True(wedge.FKaTrialWedge);
            Assert.Equal(closed.FKa, wedge.FKa, 3);
            Assert.Equal(closed.FPa, wedge.FPa, 0);
            Assert.InRange(Util.Degrees(wedge.FRho), Util.Degrees(closed.FRho) - 1, Util.Degrees(closed.FRho) + 1);
        }

        [Fact]
        public void BoussinesqResultantMatchesTheStripLoadIntegral()
        {
            Section section = DesignedWall.Make(6).Section;
            WallStructure wall = section.WallStructure;
            foreach (Row row in wall.WallRows)
                row.Length = 1;
            Geometry g = wall.Geometry;
            g.LiveLoad = 250; g.LiveOffset = 2; g.LiveWidth = 4;
            g.LiveLoad2 = 100; g.LiveLoad2Offset = 1; g.LiveLoad2Width = 3;
            // A fresh folder under the temp path becomes DefaultPath, so the file checked at the
            // end can only come from this run.
            string dir = Path.Combine(Path.GetTempPath(), "BoussinesqTest");
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            GlobalVar.DefaultPath = dir;
            EarthPressure ep = Soil(new EarthPressure(section, true), section, 30);

            // The 0.1 ft increment is the table spacing that the trapezoid sum below multiplies
            // by; both strips are worked on the same ep, whose FPqLL and FPqLL2 are then read.
            var strip = new Boussinesq(ep, section, true, true) { increment = 0.1 };
            strip.CalcBoussinesqLL1();
            strip.CalcBoussinesqLL2();

            // Resultant of 2q/pi (beta - sin beta cos 2 alpha) from the surface to the wall height
            // H: q/90 H (theta2 - theta1), angles in degrees from the vertical to the strip edges.
            // The 0.1 ft trapezoid sum runs to H and comes within 0.1 of it (442.65 and 161.44).
            const double H = 6;
            Func<double, double, double, double> exact = (q, a, b) => q / 90 * H * (Util.Degrees(Math.Atan((a + b) / H)) - Util.Degrees(Math.Atan(a / H)));
            Assert.Equal(H, strip.PsItems.Last().depth, 6);
            Assert.Equal(H, strip.PsItems2.Last().depth, 6);
            // Worked: atan(6/6) = 45 deg and atan(2/6) is about 18.43 deg, so 250 / 90 * 6 * 26.57
            // = 442.75. For the second strip, atan(4/6) - atan(1/6) is about 24.23 deg, giving
            // about 161.5.
            Assert.Equal(442.75, exact(250, 2, 4), 2);
            Assert.Equal(exact(250, 2, 4), ep.FPqLL, 0.15);
            Assert.Equal(exact(100, 1, 3), ep.FPqLL2, 0.15);
            // Rebuilding the trapezoid sum from PsItems with the same increment shows that FPqLL
            // is exactly the sum over that table, to six decimals.
            double table = 0;
            for (int i = 1; i < strip.PsItems.Count; i++)
                table += (strip.PsItems[i - 1].ps + strip.PsItems[i].ps) / 2 * strip.increment;
            Assert.Equal(table, ep.FPqLL, 6);
            // The lever stored at index 10 of LenY must lie within the wall height.
            Assert.InRange(wall.ResultData.LenY[10], 0.0, 6.0);
            string file = Path.Combine(dir, "BoussinesqLL1 Row " + wall.WallRows.Count + ".txt");
            Assert.True(File.Exists(file));
            Assert.Contains("Y Moment", File.ReadAllText(file));
        }

        [Fact]
        public void WaterSplitsTheWedgeThrustAtTheWaterLevelAndAddsTheWaterForces()
        {
            Section section = DesignedWall.Make(6, s =>
            {
                Geometry g = s.WallStructure.Geometry;
                g.Water = true; g.ElevFront = 1; g.ElevBack = 3; g.ElevDrain = 3; g.ElevMSEBack = 3; g.DepthDrain = 1;
            }).Section;
            WallStructure wall = section.WallStructure;
            // hw is read from the laid-out geometry points and only bounded between 1 and 3, so
            // the formulas below use the value as read.
            double hw = wall.GeoPts.W_ElevBack.Y;
            Assert.InRange(hw, 1.0, 3.0);

            foreach (string kind in new[] { "NCMA", "AASHTO" })
            {
                EarthPressure ep = Soil(External(kind, section), section, 30);
                ep.CalcEarthPressure(6);

                // With water present the closed form call reports a wedge result, and its Ka still
                // matches Rankine at phi 30.
                double ka = 1.0 / 3;
                Assert.True(ep.FKaTrialWedge);
                Assert.Equal(ka, ep.FKa, 3);
                // Dry soil above the water and submerged soil below it, both at Ka. With hw = 2,
                // for example, the dry part is 1/3 * 0.5 * 120 * 32 = 640.
                Assert.Equal(ka * (0.5 * Gamma * (36 - hw * hw) + 0.5 * ep.FGammaSub * hw * hw), ep.FPa, 0);
                Assert.Equal(ep.FPa, ep.FPaw1 + ep.FPaw2 + ep.FPaw3, 1);
                // The back water thrust is 0.5 gamma_w hw^2. The front term has the opposite sign,
                // with a height factor of 1 that matches the front water level set to 1.
                Assert.Equal(0.5 * GlobalVar.GammaWater * hw * hw, ep.FPwd, 1);
                Assert.Equal(-0.5 * GlobalVar.GammaWater * 1, ep.FPwr, 1);
            }

            // Inside the wall the AASHTO wedge keeps its own total: the split, the water forces and
            // the cohesion once.
            EarthPressureAASHTO inner = Soil(new EarthPressureAASHTO(section, false), section, 30, coh: 50);
            // Run through the wedge search with c = 50, so FPaC is nonzero and its single
            // subtraction shows in FPaT.
            inner.CalcMaxPa(section, wall);
            Assert.True(inner.FPaC > 0);
            Assert.Equal(inner.FPaw1 + inner.FPaw2 + inner.FPaw3 + inner.FPwd + inner.FPwr - inner.FPaC, inner.FPaT, 6);
        }

        [Fact]
        public void SeismicThrustIsMononobeOkabeInTheClosedFormAndTheWedge()
        {
            Section section = DesignedWall.Make(6).Section;
            WallStructure wall = section.WallStructure;
            Seismic seismic = wall.Seismic;
            // All three kh fields are 0.1, so the closed form, the AASHTO coefficient and the
            // wedge search read the same horizontal acceleration.
            seismic.SeismicOn = true;
            seismic.FKhext = seismic.FKhint = seismic.FKh_d = 0.1;
            double kae = MononobeOkabe(30, 0.1);

            EarthPressure ncma = Soil(new EarthPressure(section, true), section, 30);
            ncma.CalcEarthPressure(6);
            ncma.CalcSeismicPa();
            Assert.Equal(kae, ncma.FKae, 4);
            // 0.5 * 120 * 36 * 0.397 is about 856, and FD_Kae is the seismic increment over the
            // static 1/3, about 0.063.
            Assert.Equal(0.5 * Gamma * 36 * kae, ncma.FPae, 1);
            Assert.Equal(kae - 1.0 / 3, ncma.FD_Kae, 4);
            // Inertia of the weights stored at indices 0 and 1, each times kh = 0.1.
            Assert.Equal((wall.ResultData.Weight[0] + wall.ResultData.Weight[1]) * 0.1, ncma.FPif, 6);

            EarthPressureAASHTO aashto = Soil(new EarthPressureAASHTO(section, true), section, 30);
            aashto.CalcEarthPressure(6);
            Assert.Equal(kae, aashto.FKa_seis, 4);
            // The 10 deg backslope is set on the AASHTO object only after its closed form has run;
            // CalcKae then agrees with Mononobe-Okabe for that slope.
            aashto.FSlopeAngle = Util.Radians(10);
            Assert.Equal(MononobeOkabe(30, 0.1, 10), aashto.CalcKae(wall), 4);

            // The wedge search keeps the seismic thrust of the wedge it chose (the static critical
            // one), inside the wall as outside: Pae = 0.5 gamma H^2 Kae.
            foreach (EarthPressure ep in new EarthPressure[] { new EarthPressure(section, true), new EarthPressureAASHTO(section, true), new EarthPressureAASHTO(section, false) })
            {
                Soil(ep, section, 30);
                ep.CalcMaxPa(section, wall);
                // Rho stays at the static 60 deg, so the Kae of that wedge may sit below the
                // Mononobe-Okabe value, by at most 5 percent here.
                Assert.Equal(60, Util.Degrees(ep.FRho), 6);
                Assert.InRange(ep.FKae, 0.95 * kae, kae);
                Assert.Equal(0.5 * Gamma * 36 * ep.FKae, ep.FPae, 1);
            }
        }

        // Cohesion resists the seismic wedge along its failure plane, as in the static case: c
        // times the plane length H / sin(rho), by a factor of 1 at rho 60 and phi 30.
        [Fact]
        public void CohesionReducesTheSeismicWedgeThrustAlongTheFailurePlane()
        {
            Section section = DesignedWall.Make(6, s => { s.WallStructure.Geometry.Batter = 0; s.WallStructure.Geometry.Alpha = Math.PI / 2; }).Section;
            WallStructure wall = section.WallStructure;
            wall.Seismic.SeismicOn = true;
            wall.Seismic.FKhext = wall.Seismic.FKhint = wall.Seismic.FKh_d = 0.1;
            EarthPressure bare = Soil(new EarthPressure(section, true), section, 30);
            bare.CalcMaxPa(section, wall);
            double thrust = bare.FPae;
            EarthPressure cohesive = Soil(new EarthPressure(section, true), section, 30, coh: 20);
            cohesive.CalcMaxPa(section, wall);

            Assert.Equal(60, Util.Degrees(cohesive.FRho), 6);
            // At rho 60 the plane length is 6 / sin 60, about 6.93 ft, so c = 20 takes about 138.6
            // off Pae.
            Assert.Equal(20 * 6 / Math.Sin(cohesive.FRho), thrust - cohesive.FPae, 1);
        }

        // A backslope falling from a toe in front of the back of the base block: the failure
        // plane from the back of the block meets the slope surface itself.
        [Fact]
        public void FailurePlaneMeetsADownwardBackslopeThatStartsInFrontOfTheBlockOnItsSurface()
        {
            Section section = DesignedWall.Make(6, s => { s.WallStructure.Geometry.SlopeAngle = -Math.Atan(1.0 / 3); s.WallStructure.Geometry.SlopeLength = 20; }).Section;
            WallStructure wall = section.WallStructure;
            GeometryPoints pts = wall.GeoPts;
            // Precondition: the slope toe lies in front of the back of the base, so the 60 deg
            // plane from the base meets the falling slope rather than level ground.
            Assert.True(pts.SlopeToe.X < pts.BottomBack.X);

            PointF hit = new EarthPressure(section, true).FindSlopeIntercept(wall, Util.Radians(60), true);

            // The hit lies on the 1V:3H falling line through the toe, and its rise from the base
            // over its run from BottomBack equals tan 60.
            Assert.Equal(pts.SlopeToe.Y - (hit.X - pts.SlopeToe.X) / 3, hit.Y, 3);
            Assert.Equal(wall.Geometry.DesignHt + hit.Y - pts.SlopeToe.Y, (hit.X - pts.BottomBack.X) * Math.Tan(Util.Radians(60)), 3);
        }

        [Fact]
        public void DeadLoadAcrossHalfTheHeightAddsItsInertiaUpToHalfTheHeightInside()
        {
            Section section = DesignedWall.Make(6).Section;
            WallStructure wall = section.WallStructure;
            wall.Seismic.SeismicOn = true;
            wall.Seismic.FKhext = wall.Seismic.FKhint = wall.Seismic.FKh_d = 0.1;
            wall.Geometry.DeadLoad = 200;
            wall.Geometry.DeadOffset = 1;
            wall.Geometry.DeadWidth = 5;
            EarthPressure ep = Soil(new EarthPressure(section, false), section, 30);
            ep.CalcEarthPressure(6);
            ep.CalcSeismicPa();
            // Only the part of the strip from offset 1 to half the height, 3 ft, counts: 200 * 2 *
            // 0.1 = 40.
            Assert.Equal(200 * (3 - 1) * 0.1, ep.FPidl, 6);
        }

        [Fact]
        public void AashtoWedgeKeepsTheChosenWedgesSecondDeadLoadAndItsReinforcementThrustUsesKa()
        {
            Section section = DesignedWall.Make(6, s =>
            {
                Geometry g = s.WallStructure.Geometry;
                // A second dead load of 300 spread from 1 to 4 ft behind the wall; the NCMA check
                // below confirms it lands on the chosen wedge.
                g.DeadLoad2 = 300; g.Dead2Offset = 1; g.Dead2Width = 3;
            }).Section;
            WallStructure wall = section.WallStructure;

            EarthPressure ncma = Soil(new EarthPressure(section, true), section, 30);
            ncma.CalcMaxPa(section, wall);
            EarthPressureAASHTO aashto = Soil(new EarthPressureAASHTO(section, true), section, 30);
            aashto.CalcMaxPa(section, wall);
            Assert.True(ncma.FPqDL2 > 0);
            // Both searches choose the same plane, and the AASHTO one keeps that wedge's DL2
            // thrust and total rather than those of another trial.
            Assert.Equal(ncma.FRho, aashto.FRho, 6);
            Assert.Equal(ncma.FPqDL2, aashto.FPqDL2, 6);
            Assert.Equal(ncma.FPaT, aashto.FPaT, 6);

            // Below the top of the wall, without full-depth Tmax, the reinforcement zone takes the
            // internal Ka.
            GlobalVar.Preferences.FullDepthTMax = false;
            // With design height 4, Soil then sets FLocalHeight to 4, so Pa = 0.5 * 120 * 16 * Ka
            // = 960 Ka, which would be 320 at Ka = 1/3.
            wall.Geometry.DesignHt = 4;
            EarthPressureAASHTO inner = Soil(new EarthPressureAASHTO(section, false), section, 30);
            // Ka and the failure plane are set on the object before CalcPaTrialWedge, and its Pa
            // is checked against that same FKa.
            inner.FKa = inner.CalcKa();
            inner.FRho = inner.CalcFailurePlane(wall, wall.Geometry, true);
            inner.CalcPaTrialWedge(wall);
            Assert.Equal(0.5 * Gamma * 16 * inner.FKa, inner.FPa, 6);
        }
    }
}
