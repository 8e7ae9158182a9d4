/*
 * Parses up to three arguments, fills the global settings and catalogues with SetUp, and builds a
 * section with MakeSection. It then runs the stacked-block layout and prints the rows, reinforcing
 * layers and factors of safety found on the section's WallStructure. SetUp runs first so that the
 * global units, preferences, units and grid records are in place before the section and its layout
 * are built. MakeSection does not create its parts: it edits the Geometry, soils, required factors
 * and load factors that the new Section's WallStructure already owns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AnalysisLibrary;
using SystemsLibrary;

namespace Example
{
    /// <summary>
    /// The libraries' example: does what a calling application does. It fills the GlobalVar
    /// settings and catalogues, builds a section from its arguments, lays the wall out through the
    /// SRW stacked block system and prints each row with its unit and the factors of safety.
    /// Usage: Example [height-ft] [design-method] [gravity|reinforced]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // With no arguments the wall is 6 ft high. The invariant culture makes "7.5" parse the
            // same in any locale, and a malformed number throws FormatException instead of
            // returning an exit code.
            double height = args.Length > 0 ? double.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) : 6.0;
            TDesignMethod method = TDesignMethod.NCMA_09_3rd_Ed;
            // Without the ignoreCase flag the method name must match the member's case exactly.
            // Enum.TryParse also accepts a numeric string. On failure the program exits with 1
            // before any set-up runs.
            if (args.Length > 1 && !Enum.TryParse(args[1], out method))
            {
                Console.WriteLine("Unknown design method: " + args[1]);
                return 1;
            }
            // Only the exact lowercase word "reinforced" selects a reinforced wall. A missing
            // third argument, or any other text such as "Reinforced", gives a gravity wall.
            bool gravity = args.Length < 3 || args[2] != "reinforced";

            SetUp(Directory.GetCurrentDirectory());
            Section section = MakeSection(height, method);
            var system = new SRWStackedSystem(section, gravity);
            system.SystemLayout(TCalcMode.cmNewCalc);

            WallStructure wall = section.WallStructure;
            Console.WriteLine($"{section.SectionName}: {height} ft, {section.DesignMethod}, {(gravity ? "gravity" : "reinforced")}");
            foreach (Row row in wall.WallRows)
                Console.WriteLine($"  row at {row.BlockOrigin.Y,6:F2} ft  {row.BlockName,-10} depth {row.Length:F2} ft");
            foreach (Reinforcing layer in wall.Reinforcing)
                Console.WriteLine($"  layer {layer.Name} at {layer.ReinOrigin.Y:F2} ft, length {layer.Lngth:F2} ft");
            FactorsOfSafety fos = wall.OFoS;
            // TDesignMethod is tested as flags. Any method sharing a bit with AASHTO_LRFD prints
            // the LRFD eccentricity and bearing values; all others print overturning and the plain
            // eccentricity and bearing values.
            if ((section.DesignMethod & TDesignMethod.AASHTO_LRFD) != 0)
                Console.WriteLine($"  sliding {fos.Sliding:F2}  eccentricity {fos.Eccentricity_S1a:F2}  bearing {fos.BearingLRFD_S1b:F2}");
            else
                Console.WriteLine($"  sliding {fos.Sliding:F2}  overturning {fos.Overturning:F2}  eccentricity {fos.Eccentricity:F2}  bearing {fos.Bearing:F2}");
            return 0;
        }

        /// <summary>
        /// The settings and catalogues a calling application fills: the default path, the coded
        /// preferences, one vendor with a face unit in two depths and a cap unit, and one geogrid
        /// with its connection and shear records.
        /// </summary>
        public static void SetUp(string defaultPath)
        {
            // Units are chosen before ReadDefaults. The defaults tests show the coded defaults
            // come back converted to SI when EngUnits is false, so swapping these steps would
            // change the values read.
            Util.EngUnits = true;
            GlobalVar.DefaultPath = defaultPath;
            GlobalVar.Preferences = new Preferences();
            // ReadDefaults fills the instance passed to it. With no vendor INI file under the
            // default path, the tests show it gives the coded defaults.
            GlobalVar.Preferences.ReadDefaults(GlobalVar.Preferences);

            var vendor = new Vendor("Example", 'S') { BlockType = new BlockType("SRW", "SRW", "1", "Example", "Example", TStackMethod.SRW) };
            GlobalVar.BlockVendor = vendor;
            GlobalVar.AllVendors = new List<Vendor> { vendor };
            WallBlocks face12 = Unit("F12", "Face 12", 12, 8, vendor);
            WallBlocks face24 = Unit("F24", "Face 24", 24, 8, vendor);
            WallBlocks cap = Unit("C04", "Cap", 12, 4, vendor);
            // All three units are listed as available, and the face and cap lists split them
            // between them. The trunk, anchor and base lists are set to empty lists rather than
            // left as they were.
            GlobalVar.BlocksAvailable = new List<WallBlocks> { face12, face24, cap };
            GlobalVar.AllBlocksAvailable = new List<WallBlocks>(GlobalVar.BlocksAvailable);
            GlobalVar.FaceBlocks = new List<WallBlocks> { face12, face24 };
            GlobalVar.CapBlocks = new List<WallBlocks> { cap };
            GlobalVar.TrunkBlocks = new List<WallBlocks>();
            GlobalVar.AnchorBlocks = new List<WallBlocks>();
            GlobalVar.BaseBlocks = new List<WallBlocks>();
            // Face height and width come from the 12-in unit after in_ft: 8 in ≈ 0.667 ft high and
            // 12 in = 1 ft deep.
            GlobalVar.FaceBlockHeight = face12.Height_M;
            GlobalVar.FaceBlockWidth = face12.Depth_M;

            GlobalVar.GridVendor = vendor.CompanyName;
            var grid = new GridRec(1, "Grid 2000", 2000, 1.6, 1.1, 1.1, 1.1, 1.1, 1.1, 0.8, 0.8, 0.8, 0.8, 0.8, 0.8, 0.8, 0.8, 0.8, vendor, 1.0, 1500, 20000) { Ltds = 1100 };
            var connection = new ConnectionRec(1, Util.Radians(20), 800, 2000, Util.Radians(5), 1200, 4000, 1500) { BlkRec = face12, GridRec = grid, ConnCreep = 1.0 };
            var shear = new ShearRec(1, Util.Radians(30), 600, 5000, grid, face12);
            GlobalVar.AllConnections = new List<ConnectionRec> { connection };
            GlobalVar.AllShear = new List<ShearRec> { shear };
            // The available grid is a Reinforcing built from a copy of the grid, joined with its
            // connection and shear records. Its coefficients are set after construction.
            GlobalVar.GridsAvailable = new List<Reinforcing> { new Reinforcing(new Reinforcing(grid), connection, shear) { Ci = 0.8, Cd = 0.8, RF_d = 1.1, RF_id = 1.1 } };
            GlobalVar.AllGridsAvailable = new List<Reinforcing>(GlobalVar.GridsAvailable);
        }

        /// <summary>
        /// A wall of the given height on level ground: one soil for every zone, a concrete leveling
        /// pad, the required factors of safety and the AASHTO LRFD load and resistance factors.
        /// </summary>
        public static Section MakeSection(double height, TDesignMethod method)
        {
            var section = new Section("Section 1") { DesignMethod = method };
            WallStructure wall = section.WallStructure;
            Geometry geometry = wall.Geometry;
            geometry.Ht = height;
            geometry.DesignHt = height;
            geometry.Embed = 0.5;
            geometry.Batter = Util.Radians(7);
            // Alpha is kept in step with Batter by hand: π/2 + 7° in radians ≈ 1.5708 + 0.1222 =
            // 1.6930.
            geometry.Alpha = Math.PI / 2 + geometry.Batter;
            geometry.LpThickness = 0.5;
            geometry.LpWidth = 2;
            geometry.LpWidthFront = 0.5;
            geometry.LpWidthRear = 0.5;
            geometry.MinLh = 0.6;
            geometry.MinLen = 4;
            geometry.Increment = 0.5;
            geometry.MaxGridSpacing = 2;
            geometry.Rc = 1;
            geometry.MinEmbedmentLength = 3;
            // Every zone gets the same 30° friction angle, unit weight of 120 and index values.
            // Only the leveling-pad soil is then raised to 40°, to go with the concrete pad chosen
            // below.
            foreach (Soils soil in new[] { wall.InternalSoil, wall.ExternalSoil, wall.FoundationSoil, wall.InFillSoil, wall.LevelingPadSoil, wall.SurchargeSoil, wall.SoilWedgeSoil })
            {
                soil.Phi = Util.Radians(30);
                soil.Gamma = 120;
                soil.SpecificGravity = 2.68;
                soil.VoidRatio = 0.4;
                soil.FrictionFactors = 1;
                soil.InteractionCoef = 1;
            }
            wall.LevelingPadSoil.Phi = Util.Radians(40);
            wall.LevelingPad = LevelingPdTypes.lpConcrete;

            wall.IFoS.Sliding = 1.5;
            wall.IFoS.Overturning = 2.0;
            wall.IFoS.Gr_Overturning = 2.0;
            wall.IFoS.Bearing = 2.0;
            wall.IFoS.Eccentricity = 0.25;
            wall.IFoS.Pullout = 1.5;
            wall.IFoS.ConnPeak = 1.5;

            LoadFactors factors = wall.LoadFactors;
            // The load-factor arrays hold five entries, except GdEs and GdLl, which hold six. The
            // resistance-factor arrays hold three, except RfPs with four and RfOt with five.
            factors.GdDc = new[] { 1.25f, 0.9f, 1f, 1f, 1f };
            factors.GdEh = new[] { 1.5f, 0.9f, 1f, 1f, 1f };
            factors.GdEv = new[] { 1.35f, 1f, 1f, 1f, 1f };
            factors.GdEs = new[] { 1.5f, 0.75f, 1f, 1f, 1f, 1f };
            factors.GdLl = new[] { 1.75f, 0f, 0.5f, 0f, 1f, 0f };
            factors.GdLs = new[] { 1.75f, 0f, 0.5f, 0f, 1f };
            factors.GdEl = new[] { 1f, 1f, 1f, 1f, 1f };
            factors.GdPl = new[] { 1f, 1f, 1f, 1f, 1f };
            factors.GdEVcn = new[] { 1.35f, 1f, 1f, 1f, 1f };
            factors.RfBr = new[] { 0.65f, 0.9f, 1f };
            factors.RfSl = new[] { 1f, 1f, 1f };
            factors.RfSlRein = new[] { 1f, 1f, 1f };
            factors.RfTen = new[] { 0.9f, 1.2f, 1f };
            factors.RfPo = new[] { 0.9f, 1.2f, 1f };
            factors.RfOt = new[] { 1f, 1f, 1f, 1f, 1f };
            factors.RfGbr = new[] { 0.65f, 0.9f, 1f };
            factors.RfGsl = new[] { 1f, 1f, 1f };
            factors.RfGCipSl = new[] { 0.8f, 1f, 1f };
            factors.RfGssSl = new[] { 0.9f, 1f, 1f };
            factors.RfPs = new[] { 0.5f, 0.5f, 1f, 1f };
            return section;
        }

        /// <summary>
        /// Converts inch dimensions to feet and fixes the width at 18 in. All units share the same
        /// densities, 7° batter and shear values, so F24 differs from F12 only in depth, and C04
        /// only in height.
        /// </summary>
        private static WallBlocks Unit(string type, string name, double depthIn, double heightIn, Vendor vendor)
        {
            return new WallBlocks
            {
                Blktype = type, BlockName = name, LongName = name, SortOrder = type, Vendor = vendor, VendorKey = vendor.CompanyName,
                Depth_M = Util.in_ft(depthIn), Height_M = Util.in_ft(heightIn), Width_M = Util.in_ft(18),
                Density_M = 130, Granular_M = 110, Concrete_Density = 130, Batter = Util.Radians(7),
                Slope = Util.Radians(30), Intercept_M = 1000, StoneSlope = Util.Radians(30), StoneIntercept_M = 500,
                ConcreteSlope = Util.Radians(30), ConcreteIntercept_M = 500, MaxShearNormal_M = 5000,
            };
        }
    }
}
