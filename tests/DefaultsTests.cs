/*
 * Checks that Preferences, Soils and Section defaults round-trip through the vendor INI file, and
 * that the coded defaults appear when that file is missing or empty. Each test points GlobalVar at
 * a new temporary folder and vendor name through UseDefaultsFolder, and puts the globals back
 * through Restore in a finally block. The first test saves non-default values and reads them into
 * fresh instances. The second reads with nothing saved, first in US units and then in SI.
 */
using System.IO;
using AnalysisLibrary;
using Xunit;

namespace Tests
{
    // Preferences, soil and section defaults in the vendor's INI file under GlobalVar.DefaultPath.
    public class DefaultsTests
    {
        /// <summary>
        /// Saved is one static array holding the previous DefaultPath and SoftwareVendor. A second
        /// UseDefaultsFolder before Restore would overwrite what it holds, so the two calls must
        /// come in pairs.
        /// </summary>
        private static readonly string[] Saved = new string[2];

        private static string UseDefaultsFolder(string vendor)
        {
            Util.EngUnits = true;
            Saved[0] = GlobalVar.DefaultPath;
            Saved[1] = GlobalVar.SoftwareVendor;
            GlobalVar.SoftwareVendor = vendor;
            GlobalVar.DefaultPath = Wall.TempDir();
            return GlobalVar.DefaultPath;
        }

        /// <summary>
        /// Deletes the temporary folder and the INI written in it, then resets the globals.
        /// EngUnits goes back to true, undoing the SI switch in the second test.
        /// </summary>
        private static void Restore(string dir)
        {
            Directory.Delete(dir, true);
            GlobalVar.DefaultPath = Saved[0];
            GlobalVar.SoftwareVendor = Saved[1];
            Util.EngUnits = true;
        }

        [Fact]
        public void DefaultsSaveToTheVendorFileAndReadBack()
        {
            string dir = UseDefaultsFolder("ReCon");
            try
            {
                var prefs = new Preferences
                {
                    ForceHeight = true, Delta = 12.25, BaseFriction = false, DepthForPassive = 1.5, SoilWedgePhi = 32,
                    SoilWedgeDensity = 115, MinGridIncrement = 0.75, MinDrawingGridIncrement = 1.5, IntermediateLength = 4,
                    DrawBlockLabels = false, DrawImageBlockLabels = true, DrawingUnitsUS = TDrawingUnitsUS.Feet,
                    DrawingUnitsSI = TDrawingUnitsSI.Meter, MinLh = 0.6, UserName = "Engineer", EstimatingForm = "Form A",
                    maxCohesion = 80, MaxBottomSpacing = 3, Theta = 0.7, ShowSoilWedge = true,
                };
                // The values written are those of the argument, not of the throwaway instance the
                // method is called on. The checks that follow show the file name is built from the
                // vendor set above.
                new Preferences().SaveDefaults(prefs);
                Assert.EndsWith("ReConWallv5.ini", Util.OpenMainIni().Path);
                Assert.True(File.Exists(Util.OpenMainIni().Path));
                var read = new Preferences();
                read.ReadDefaults(read);
                Assert.True(read.ForceHeight);
                Assert.False(read.BaseFriction);
                Assert.True(read.ShowSoilWedge);
                Assert.False(read.DrawBlockLabels);
                Assert.True(read.DrawImageBlockLabels);
                Assert.Equal(TDrawingUnitsUS.Feet, read.DrawingUnitsUS);
                Assert.Equal(TDrawingUnitsSI.Meter, read.DrawingUnitsSI);
                Assert.Equal("Engineer", read.UserName);
                Assert.Equal("Form A", read.EstimatingForm);
                Assert.Equal(3, read.MaxBottomSpacing);
                // Numbers come back through ParserClass.CodeParser, a float parser.
                Assert.Equal(new[] { 12.25, 1.5, 32, 115, 0.75, 1.5, 4, 0.6, 80, 0.7 },
                    new[] { read.Delta, read.DepthForPassive, read.SoilWedgePhi, read.SoilWedgeDensity, read.MinGridIncrement,
                        read.MinDrawingGridIncrement, read.IntermediateLength, read.MinLh, read.maxCohesion, read.Theta }, new FloatTolerance());

                // Each zone reads back what was saved for it, read into another soil than the reader.
                string[] zones = { "internalSoil", "externalSoil", "foundationSoil", "levelingPadGravel", "levelingPadConcrete", "inFillSoil",
                    "drainZoneSoil", "defaultInternalSoil", "defaultExternalSoil", "defaultFoundationSoil", "defaultInFillSoil",
                    "defaultLevelingPadGravel", "defaultLevelingPadConcrete", "defaultdrainZoneSoil", "surchargeSoil" };
                // Values shift with i; for foundationSoil (i = 2) they are 33°, 12, 123, 0.32 and
                // 2.62. A zone that read another zone's entries would therefore fail its checks.
                for (int i = 0; i < zones.Length; i++)
                {
                    string zone = zones[i];
                    var soil = new Soils(Util.Radians(31 + i), 10 + i, 121 + i, zone, 0.3 + i / 100.0, 2.6 + i / 100.0)
                    { SelectedSoilItemIndex = 3, FrictionFactors = 0.65, CrushedStoneAngle = 0.75, CrushedStoneOffset = 1.25 };
                    new Soils().SaveDefaults(soil, zone);
                    var back = new Soils();
                    new Soils().ReadDefaults(back, zone);
                    // Only Gamma is checked for the surcharge zone; the remaining checks are
                    // skipped for it.
                    Assert.Equal(soil.Gamma, back.Gamma, 1e-6);
                    if (zone == "surchargeSoil")
                        continue;
                    Assert.Equal(soil.Phi, back.Phi, 1e-6);
                    Assert.Equal(soil.Coh, back.Coh, 1e-6);
                    // Each check below is limited to the fields that zone round-trips. The default
                    // pad zones skip void ratio, and both concrete pad zones and the default
                    // gravel pad skip specific gravity.
                    if (!zone.StartsWith("defaultLevelingPad"))
                        Assert.Equal(soil.VoidRatio, back.VoidRatio, 1e-6);
                    if (zone != "levelingPadConcrete")   // reads the index the gravel pad saves
                        Assert.Equal(3, back.SelectedSoilItemIndex);
                    if (zone != "levelingPadConcrete" && !zone.StartsWith("defaultLevelingPad"))
                        Assert.Equal(soil.SpecificGravity, back.SpecificGravity, 1e-6);
                    // Matching on "oundationSoil" covers both foundationSoil and
                    // defaultFoundationSoil, whatever the case of the F.
                    if (zone.EndsWith("oundationSoil"))
                        Assert.Equal(0.65, back.FrictionFactors, 1e-6);
                    if (zone == "internalSoil")
                        Assert.Equal(new[] { 0.75, 1.25 }, new[] { back.CrushedStoneAngle, back.CrushedStoneOffset }, new FloatTolerance());
                }

                var section = new Section("S")
                {
                    DesignMethod = TDesignMethod.LRFD_10th_Ed, ForceReinforcing = true, ZeroDelta = false, NCMAVerticalForceZero = false,
                    NCMAVerticalForceActive = true, SelectFill = true, UniformDesign = true, MnDOTDesign = true, BlockWidth = 3,
                    UnitCapType = TUnitCapType.ucsHalfOpen,
                };
                // A section named T reads back what section S saved, which shows the stored
                // defaults do not depend on the section name.
                section.SaveDefaults(section);
                var sec = new Section("T");
                sec.ReadDefaults(sec);
                Assert.Equal(TDesignMethod.LRFD_10th_Ed, sec.DesignMethod);
                Assert.Equal(new[] { true, false, false, true, true, true, true },
                    new[] { sec.ForceReinforcing, sec.ZeroDelta, sec.NCMAVerticalForceZero, sec.NCMAVerticalForceActive, sec.SelectFill, sec.UniformDesign, sec.MnDOTDesign });
                Assert.Equal(3, sec.BlockWidth);
                Assert.Equal(TUnitCapType.ucsHalfOpen, sec.UnitCapType);
            }
            finally
            {
                Restore(dir);
            }
        }

        /// <summary>
        /// false leaves the folder with no INI file, and true first writes an empty one. Both cases
        /// must give the same coded defaults.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void MissingOrEmptyFileGivesTheCodedDefaults(bool emptyFile)
        {
            string dir = UseDefaultsFolder("LorvaVik");
            try
            {
                if (emptyFile)
                    File.WriteAllText(Util.OpenMainIni().Path, "");
                var prefs = new Preferences();
                prefs.ReadDefaults(prefs);
                Assert.True(prefs.BaseFriction);
                Assert.True(prefs.PassiveResistance);
                Assert.False(prefs.ForceHeight);
                Assert.Equal(TDrawingUnitsUS.Inches, prefs.DrawingUnitsUS);
                Assert.Equal(TDrawingUnitsSI.Millimeter, prefs.DrawingUnitsSI);
                Assert.Equal(2, prefs.MaxBottomSpacing);
                Assert.Equal("false", prefs.EstimatingForm);
                Assert.Equal(new[] { 34, 100, 0.4, 45, 1000, 0.5, 2, 6, 0.35, 100, 0.8, 2 },
                    new[] { prefs.SoilWedgePhi, prefs.SoilWedgeDensity, prefs.SoilWedgeVoidRatio, prefs.NoFinesPhi, prefs.NoFinesCohesion,
                        prefs.MinGridIncrement, prefs.MinDrawingGridIncrement, prefs.IntermediateLength, prefs.MinLh, prefs.maxCohesion,
                        prefs.Theta, prefs.DepthForPassive }, new FloatTolerance());

                var soil = new Soils();
                soil.ReadDefaults(soil, "internalSoil");
                Assert.Equal(Util.Radians(30), soil.Phi, 1e-6);
                Assert.Equal(120, soil.Gamma);
                Assert.Equal(0.4, soil.VoidRatio, 1e-6);
                Assert.Equal(2.68, soil.SpecificGravity, 1e-6);
                Assert.Equal(1, soil.SelectedSoilItemIndex);
                Assert.Equal(Util.Radians(45), soil.CrushedStoneAngle, 1e-6);
                var pad = new Soils();
                pad.ReadDefaults(pad, "levelingPadGravel");
                Assert.Equal(Util.Radians(40), pad.Phi, 1e-6);
                Assert.Equal(135, pad.Gamma);
                Assert.Equal(5, pad.SelectedSoilItemIndex);
                var foundation = new Soils();
                foundation.ReadDefaults(foundation, "foundationSoil");
                Assert.Equal(0.7, foundation.FrictionFactors, 1e-6);
                foreach (string zone in new[] { "levelingPadConcrete", "defaultLevelingPadConcrete" })
                {
                    pad.ReadDefaults(pad, zone);
                    Assert.Equal(Util.Radians(40), pad.Phi, 1e-6);
                }
                soil.ReadDefaults(soil, "defaultInternalSoil");
                Assert.Equal(Util.Radians(45), soil.CrushedStoneAngle, 1e-6);

                // In SI the coded defaults are the US ones converted.
                Util.EngUnits = false;
                prefs.ReadDefaults(prefs);
                Assert.Equal(new[] { Util.pcf_kNm3(100), Util.pcf_kNm3(100) }, new[] { prefs.SoilWedgeDensity, prefs.NoFinesConcreteDensity }, new FloatTolerance());
                foreach (string zone in new[] { "internalSoil", "defaultFoundationSoil" })
                {
                    soil.ReadDefaults(soil, zone);
                    // 18.85 is the US coded unit weight of 120 from the check above, converted:
                    // 120 × 0.15709 ≈ 18.85.
                    Assert.Equal(18.85, soil.Gamma, 1e-5);
                }
                foreach (string zone in new[] { "levelingPadConcrete", "defaultLevelingPadConcrete" })
                {
                    pad.ReadDefaults(pad, zone);
                    Assert.Equal(new[] { Util.pcf_kNm3(140), Util.psf_kNm2(28800) }, new[] { pad.Gamma, pad.Coh }, new FloatTolerance());
                }

                var section = new Section("S");
                // UpdateCap is cleared first, so the assertion after ReadDefaults shows that
                // reading section defaults sets it to true.
                GlobalVar.UpdateCap = false;
                section.ReadDefaults(section);
                Assert.True(GlobalVar.UpdateCap);
                Assert.Equal(TDesignMethod.NCMA_09_3rd_Ed, section.DesignMethod);
                Assert.True(section.ZeroDelta);
                Assert.True(section.NCMAVerticalForceZero);
                Assert.False(section.ForceReinforcing);
                Assert.Equal(2, section.BlockWidth);
                Assert.Equal(TUnitCapType.ucsNone, section.UnitCapType);
            }
            finally
            {
                Restore(dir);
            }
        }

        private sealed class FloatTolerance : System.Collections.Generic.IEqualityComparer<double>
        {
            /// <summary>
            /// The tolerance is 1e-6 scaled by |x|, with a floor of 1e-6 when |x| &lt; 1. For
            /// example, 1000 against 1000.0005 passes (limit 0.001), while 0.5 against 0.500002
            /// fails (limit 1e-6). Only x sets the scale, so swapping the arguments can change the
            /// result.
            /// </summary>
            public bool Equals(double x, double y) => System.Math.Abs(x - y) <= 1e-6 * System.Math.Max(1, System.Math.Abs(x));
            /// <summary>
            /// Every value hashes alike, so this comparer suits only pairwise comparisons such as
            /// Assert.Equal over two sequences, not hashed collections.
            /// </summary>
            public int GetHashCode(double d) => 0;
        }
    }
}
