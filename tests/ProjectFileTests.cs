/*
 * Saves projects and supplier data files and loads them back through three writers. P1_Serializer
 * writes binary, cSaveItems a keyed list as text or binary, and Serializer JSON. Wall builds the
 * section MakeProject uses, on the catalogue Example.Program sets up, and gives each test its own
 * temporary folder. GlobalVar.NoFines and NoFinesLength are shared: MakeProject sets them, tests
 * clear NoFines before a load to see the load set it again, and Wall.Done resets both in each
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using AnalysisLibrary;
using Example;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The example caller's catalogue and section (Example.Program), with what a designed wall
    /// adds: three rows of a 12 in. and a 24 in. unit, one geogrid layer, bearing, seismic and
    /// stiffness factors.
    /// </summary>
    internal static class Wall
    {
        /// <summary>A copy of face unit 0 (12 in.) or 1 (24 in.) of the example catalogue.</summary>
        internal static WallBlocks Unit(int face, double density = 130) => new WallBlocks(GlobalVar.FaceBlocks[face]) { Density_M = density };

        /// <summary>
        /// Makes a 2 ft section with two units per row, and sets values the project tests expect
        /// back: live load 250, bearing 4000 and 5000 under seismic, seismic on with 0.15, and
        /// three reduction factor arrays.
        /// </summary>
        internal static Section Make(string name, TDesignMethod method)
        {
            Program.SetUp(Path.GetTempPath());
            Section section = Program.MakeSection(2, method);
            section.SectionName = name;
            section.BlockList = new List<string> { "F12", "F24" };
            section.PrimaryGrid = "Grid 2000";
            WallStructure wall = section.WallStructure;
            wall.Geometry.LiveLoad = 250;
            wall.FoundationSoil.AllowableBearing = 4000;
            wall.FoundationSoil.AllowableBearingSeis = 5000;
            wall.Seismic.SeismicOn = true;
            wall.Seismic.PGA = 0.3;
            wall.Seismic.SeismicAm = 0.15;
            // A plain cast, so it throws InvalidCastException if the section holds another load
            // factor type.
            var lf = (LoadFactorsStiffness)wall.LoadFactors;
            lf.RfRr = new[] { 0.9f, 1f, 1f };
            lf.RfCr = new[] { 0.8f, 1f, 1f };
            lf.RfSf = new[] { 0.7f, 1f, 1f };
            for (int i = 0; i < 3; i++)
            {
                // Row i starts at y = (2 - i) × 0.667, so row 0 sits at 1.334, row 1 at 0.667 and
                // row 2 at 0; each row gets a 12 in. and a 24 in. unit.
                var row = new Row(GlobalVar.FaceBlocks[0]) { RowID = i, BlockOrigin = new PointF(0, (2 - i) * 0.667f), Blocks = new List<BlockRec>() };
                row.AddBlocks(Unit(0), Unit(1), row.BlockOrigin, section);
                wall.WallRows.Add(row);
            }
            // One layer from the first grid available, 4.5 long at 0.667 spacing, level with row
            // 1.
            wall.Reinforcing.Add(new Reinforcing(GlobalVar.GridsAvailable[0]) { ReinOrigin = new PointF(0.5f, 0.667f), Lngth = 4.5, Sv = 0.667 });
            // Set after the layer is built; the reload expects 2.5 back.
            wall.Reinforcing[0].OFoS.Pullout = 2.5;
            return section;
        }

        internal static string TempDir()
        {
            // A GUID in N format, 32 hex digits without hyphens, gives each test a folder of its
            // own.
            string dir = Path.Combine(Path.GetTempPath(), "rw-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Removes the folder and the no-fines setting a project load leaves in GlobalVar.</summary>
        internal static void Done(string dir)
        {
            // Recursive, so the files written go with the folder.
            Directory.Delete(dir, true);
            GlobalVar.NoFines = false;
            GlobalVar.NoFinesLength = 0;
        }
    }

    // A project and a supplier data file saved and loaded back.
    public class ProjectFileTests
    {
        /// <summary>
        /// Three sections in the order A, Deleted, B, each with its own design method; the middle
        /// one is marked deleted so each format shows how it treats it.
        /// </summary>
        private static ProjectObjectToSerialize MakeProject()
        {
            var prefs = new Preferences { DrawingUnitsUS = TDrawingUnitsUS.Feet, MaxBottomSpacing = 3, Theta = 0.7, UserName = "Engineer", MinLh = 0.6 };
            var project = new ProjectObjectToSerialize { Preferences = prefs, Project = new ProjectInfo(), GridPrimary = "Grid 2000" };
            project.Project.WallData.Add(new WallData { ReferenceElevation = 101.5 });
            Section deleted = Wall.Make("Deleted", TDesignMethod.NCMA_09_3rd_Ed);
            deleted.SetDeleted();
            project.Sections.AddRange(new[] { Wall.Make("A", TDesignMethod.LRFD_9th_Ed), deleted, Wall.Make("B", TDesignMethod.CAN_CSA_S6_6th_Ed) });
            // A has no pad and a secondary layer, so these values differ between the two sections
            // compared after reload.
            project.Sections[0].WallStructure.LevelingPad = LevelingPdTypes.lpNone;   // B keeps its concrete pad
            project.Sections[0].WallStructure.Reinforcing[0].Reintype = TReinTypes.rfsecondary;
            // The loads are expected to put these back into GlobalVar.
            GlobalVar.NoFines = true;
            GlobalVar.NoFinesLength = 2.5;
            return project;
        }

        [Theory]
        [InlineData("binary")]
        [InlineData("text")]
        public void ProjectLoadsBackTheSavedValues(string format)
        {
            string dir = Wall.TempDir();
            try
            {
                ProjectObjectToSerialize saved = MakeProject();
                string file = Path.Combine(dir, "project." + format);
                // Starts empty and is filled in place by either load route.
                var back = new ProjectObjectToSerialize();
                if (format == "binary")
                {
                    Assert.True(new P1_Serializer().SerializeObject(file, saved));
                    // Cleared between save and load, so the NoFines check below shows the load set
                    // it; the text route does the same.
                    GlobalVar.NoFines = false;
                    Assert.True(new P1_Serializer().DeSerializeObject(file, back));
                }
                else
                {
                    // The project writes its values into a cSaveItems list, the list writes the
                    // file, and a fresh list read from the file feeds LoadObjectData.
                    var items = new cSaveItems();
                    saved.SaveObjectData(items);
                    items.SaveTextFile(file);
                    var loaded = new cSaveItems();
                    GlobalVar.NoFines = false;
                    Assert.True(loaded.LoadTextFile(file));
                    back.LoadObjectData(loaded);
                }

                Assert.Equal(TDrawingUnitsUS.Feet, back.Preferences.DrawingUnitsUS);
                Assert.Equal(3, back.Preferences.MaxBottomSpacing);
                Assert.Equal(0.7, back.Preferences.Theta);
                Assert.Equal("Engineer", back.Preferences.UserName);
                Assert.Equal(101.5, back.Project.WallData[0].ReferenceElevation);
                // MakeProject sets no WallBlocks, yet the three units of the example catalogue
                // come back.
                Assert.Equal(new[] { "Face 12", "Face 24", "Cap" }, back.WallBlocks.ConvertAll(b => b.BlockName));
                // Depth is held in feet: 24 in. is 2.0, compared to nine places.
                Assert.Equal(Util.in_ft(24), back.WallBlocks[1].Depth_M, 9);
                Assert.True(GlobalVar.NoFines);
                Assert.Equal(2.5, GlobalVar.NoFinesLength);
                Assert.Equal("Grid 2000", back.GridPrimary);

                // The deleted section is left out, and the count written says so.
                Assert.Equal(new[] { "A", "B" }, back.Sections.ConvertAll(s => s.SectionName));
                // Pairs saved index 2k with loaded k: k = 0 compares A with A, k = 1 skips the
                // deleted section at saved index 1 and compares B with B.
                for (int k = 0; k < 2; k++)
                {
                    Section want = saved.Sections[2 * k], got = back.Sections[k];
                    WallStructure w = want.WallStructure, g = got.WallStructure;
                    Assert.Equal(want.DesignMethod, got.DesignMethod);
                    Assert.Equal(want.BlockList, got.BlockList);
                    Assert.Equal(w.Geometry.Batter, g.Geometry.Batter);
                    Assert.Equal(w.Geometry.LiveLoad, g.Geometry.LiveLoad);
                    Assert.Equal(w.LevelingPad, g.LevelingPad);
                    Assert.Equal(w.InternalSoil.Phi, g.InternalSoil.Phi);
                    Assert.Equal(4000, g.FoundationSoil.AllowableBearing);
                    Assert.Equal(5000, g.FoundationSoil.AllowableBearingSeis);
                    // Sliding and eccentricity are not set here, so these check values the section
                    // already held before saving.
                    Assert.Equal(1.5, g.IFoS.Sliding);
                    Assert.Equal(0.25, g.IFoS.Eccentricity);
                    Assert.True(g.Seismic.SeismicOn);
                    Assert.Equal(0.15, g.Seismic.SeismicAm);
                    Assert.Equal(w.LoadFactors.GdDc, g.LoadFactors.GdDc);
                    // IsType also proves the load rebuilt the stiffness subclass, not just the
                    // base load factors.
                    var lf = Assert.IsType<LoadFactorsStiffness>(g.LoadFactors);
                    Assert.Equal(new[] { 0.9f, 1f, 1f }, lf.RfRr);
                    Assert.Equal(new[] { 0.8f, 1f, 1f }, lf.RfCr);
                    Assert.Equal(new[] { 0.7f, 1f, 1f }, lf.RfSf);

                    Assert.Equal(3, g.WallRows.Count);
                    for (int r = 0; r < 3; r++)
                    {
                        Row wr = w.WallRows[r], gr = g.WallRows[r];
                        Assert.Equal(wr.RowID, gr.RowID);
                        Assert.Equal(wr.BlockOrigin, gr.BlockOrigin);
                        Assert.Equal(wr.Length, gr.Length);
                        Assert.Equal(wr.Density_M, gr.Density_M, 9);
                        Assert.Equal(wr.Blocks.ConvertAll(b => b.BlockName), gr.Blocks.ConvertAll(b => b.BlockName));
                        Assert.Equal(wr.Blocks[1].BlockOrigin, gr.Blocks[1].BlockOrigin);
                        // Every loaded row is tied to the example vendor.
                        Assert.Equal("Example", gr.Vendor.CompanyName);
                    }
                    // Single fails unless exactly one layer came back.
                    Reinforcing wl = w.Reinforcing[0], gl = Assert.Single(g.Reinforcing);
                    Assert.Equal(wl.Name, gl.Name);
                    Assert.Equal(wl.ReinOrigin, gl.ReinOrigin);
                    Assert.Equal(wl.Lngth, gl.Lngth);
                    Assert.Equal(wl.Sv, gl.Sv);
                    Assert.Equal(wl.Reintype, gl.Reintype);
                    Assert.Equal(2.5, gl.OFoS.Pullout);
                    Assert.Equal(wl.Tult_M, gl.Tult_M, 9);
                    Assert.Equal(wl.ConnRec.PeakSlope1, gl.ConnRec.PeakSlope1);
                    Assert.Equal(wl.ShearRec.Slope, gl.ShearRec.Slope);
                }
            }
            finally
            {
                Wall.Done(dir);
            }
        }

        /// <summary>
        /// Unlike the binary and text loads, the JSON round trip keeps the deleted section with its
        /// Deleted flag. The units and connections it writes are taken from
        /// GlobalVar.BlocksAvailable and GlobalVar.AllConnections.
        /// </summary>
        [Fact]
        public void JsonProjectLoadsBackWhatItWrites()
        {
            string dir = Wall.TempDir();
            try
            {
                ProjectObjectToSerialize project = MakeProject();
                var saved = new ObjectToSerialize
                {
                    Preferences = project.Preferences, Project = project.Project, Sections = project.Sections,
                    Block = GlobalVar.BlocksAvailable, ConnRec = GlobalVar.AllConnections,
                };
                string file = Path.Combine(dir, "project.json");
                new Serializer().SerializeObject(file, saved);
                string error = "";
                // The error text comes back by ref; it stays empty on success, while a missing
                // file sets it and returns null.
                ObjectToSerialize back = new Serializer().DeSerializeObject(file, ref error);

                Assert.Equal("", error);
                Assert.Equal(TDrawingUnitsUS.Feet, back.Preferences.DrawingUnitsUS);
                Assert.Equal(0.7, back.Preferences.Theta);
                Assert.Equal(101.5, back.Project.WallData[0].ReferenceElevation);
                Assert.Equal(new[] { "Face 12", "Face 24", "Cap" }, back.Block.ConvertAll(b => b.BlockName));
                Assert.Equal(Util.in_ft(24), back.Block[1].Depth_M, 9);
                Assert.Equal(saved.ConnRec[0].PeakIntercept1_M, back.ConnRec[0].PeakIntercept1_M, 9);
                Assert.Equal(new[] { "A", "Deleted", "B" }, back.Sections.ConvertAll(s => s.SectionName));
                Assert.Equal(TDesignMethod.LRFD_9th_Ed, back.Sections[0].DesignMethod);
                Assert.Equal(new[] { "F12", "F24" }, back.Sections[0].BlockList);
                Assert.Equal("Grid 2000", back.Sections[0].PrimaryGrid);
                Assert.True(back.Sections[1].Deleted);
                WallStructure w = saved.Sections[0].WallStructure, g = back.Sections[0].WallStructure;
                // Ht is 2 because Make asks MakeSection for a 2 ft wall.
                Assert.Equal(2, g.Geometry.Ht);
                Assert.Equal(w.InternalSoil.Phi, g.InternalSoil.Phi);
                Assert.Equal(LevelingPdTypes.lpNone, g.LevelingPad);
                Assert.Equal(3, g.WallRows.Count);
                // Row 2 is the bottom row, at y = 0, holding the 12 in. unit then the 24 in. one.
                Assert.Equal(new[] { "Face 12", "Face 24" }, g.WallRows[2].Blocks.ConvertAll(b => b.BlockName));
                Assert.Equal(4.5, Assert.Single(g.Reinforcing).Lngth);
            }
            finally
            {
                Wall.Done(dir);
            }
        }

        /// <summary>
        /// The vendor type decides what comes back. With 'B' the units, connections and shear
        /// records return and the grid list is empty; with 'G' only the grid returns and the unit
        /// list is empty.
        /// </summary>
        [Theory]
        [InlineData('B')]
        [InlineData('G')]
        public void SupplierDataFileLoadsBack(char vendorType)
        {
            string dir = Wall.TempDir();
            try
            {
                Section section = Wall.Make("A", TDesignMethod.NCMA_09_3rd_Ed);
                // The layer Make added is the source of the grid and the reference for the
                // connection and shear values checked later.
                Reinforcing layer = section.WallStructure.Reinforcing[0];
                var saved = new DataObjectToSerialize
                {
                    Vendor = new Vendor("Supplier", vendorType) { VendorKey = "SUP", SoftwareSupplier = "Example" },
                    Blocktype = new BlockType("SRW", "SRWKey", "2.1.0.0", "Supplier", "SUP", TStackMethod.SRW, "3/4/2021"),
                };
                // The second unit gets density 125 instead of 130, so the reload shows the value
                // was written.
                saved.Block.AddRange(new BlockRec[] { Wall.Unit(0), Wall.Unit(1, 125) });
                saved.Block[0].LabelOptions.Add(new LabelOption(BlockLabelType.Normal, "F12", "F12.dwg", "Units", "Face unit", "1", true));
                saved.Connrec.AddRange(GlobalVar.AllConnections);
                saved.Shearrec.AddRange(GlobalVar.AllShear);
                // The G branch expects an empty array back and a successful load.
                var grid = new GridRec(layer) { RFid = new double[0] };   // a grid with no damage factors listed
                saved.Grid.Add(grid);
                string file = Path.Combine(dir, "supplier.dat");

                // Both calls report success as true, so a failed write or read shows as false.
                Assert.True(new P1_Serializer().SerializeObject(file, saved));
                var back = new DataObjectToSerialize();
                Assert.True(new P1_Serializer().DeSerializeObject(file, back));

                Assert.Equal("Supplier", back.Vendor.CompanyName);
                Assert.Equal(vendorType, back.Vendor.VendorType);
                Assert.Equal("SUP", back.Vendor.VendorKey);
                // Same, not Equal: the loaded vendor refers to the very BlockType object the file
                // object holds.
                Assert.Same(back.Blocktype, back.Vendor.BlockType);
                Assert.Equal(TStackMethod.SRW, back.Blocktype.StackMethod);
                Assert.Equal("2.1.0.0", back.Blocktype.Version);
                Assert.Equal("3/4/2021", back.Blocktype.RevisionDate);
                if (vendorType == 'B')
                {
                    Assert.Empty(back.Grid);
                    Assert.Equal(new[] { "Face 12", "Face 24" }, back.Block.ConvertAll(b => b.BlockName));
                    Assert.Equal(125, back.Block[1].Density_M, 9);
                    // The 30 degree slope is not set here; it comes from the catalogue unit
                    // Wall.Unit copies.
                    Assert.Equal(Util.Radians(30), back.Block[0].Slope);
                    Assert.Equal("F12.dwg", Assert.Single(back.Block[0].LabelOptions).DrawingName);
                    // Exactly one connection comes back, with its grid and unit resolved to Grid
                    // 2000 and Face 12.
                    ConnectionRec c = Assert.Single(back.Connrec);
                    Assert.Equal(layer.ConnRec.PeakSlope2, c.PeakSlope2);
                    Assert.Equal(layer.ConnRec.PeakBreak_M, c.PeakBreak_M, 9);
                    Assert.Equal("Grid 2000", c.GridRec.Name);
                    Assert.Equal("Face 12", c.BlkRec.BlockName);
                    ShearRec s = Assert.Single(back.Shearrec);
                    Assert.Equal(layer.ShearRec.Intercept_M, s.Intercept_M, 9);
                }
                else
                {
                    Assert.Empty(back.Block);
                    GridRec g = Assert.Single(back.Grid);
                    Assert.Equal("Grid 2000", g.Name);
                    // Strength, creep index and TLot must match the grid built from the layer.
                    Assert.Equal(grid.Tult_M, g.Tult_M, 9);
                    Assert.Empty(g.RFid);
                    Assert.Equal(grid.CiIdx, g.CiIdx);
                    Assert.Equal(grid.TLot, g.TLot);
                    Assert.Equal("Example", g.Vendor.CompanyName);
                }
            }
            finally
            {
                Wall.Done(dir);
            }
        }

        [Fact]
        public void VersionValueSavesAsItsText()
        {
            string dir = Wall.TempDir();
            try
            {
                var items = new cSaveItems();
                items.AddValue("Version", new Version(2, 1, 0, 7));
                items.SaveTextFile(Path.Combine(dir, "v.txt"));
                Assert.True(items.SaveBinaryFile(Path.Combine(dir, "v.dat")));
                var text = new cSaveItems();
                var binary = new cSaveItems();
                Assert.True(text.LoadTextFile(Path.Combine(dir, "v.txt")));
                Assert.True(binary.LoadBinaryFile(Path.Combine(dir, "v.dat")));
                Assert.Equal(new[] { "2.1.0.7", "2.1.0.7" }, new[] { text.GetValue("Version", ""), binary.GetValue("Version", "") });
            }
            finally
            {
                Wall.Done(dir);
            }
        }

        /// <summary>
        /// A 2 by 3 array with negative, zero and pi values must come back unchanged from both
        /// files. The integer after it shows reading stays in step past the array.
        /// </summary>
        [Fact]
        public void TwoDimensionalArrayLoadsBack()
        {
            string dir = Wall.TempDir();
            try
            {
                var items = new cSaveItems();
                var grid = new double[,] { { 1.5, Math.PI, 0 }, { -2, 0.1, 7 } };
                items.AddValue("Grid", grid);
                items.AddValue("After", 5);
                items.SaveTextFile(Path.Combine(dir, "a.txt"));
                Assert.True(items.SaveBinaryFile(Path.Combine(dir, "a.dat")));
                var text = new cSaveItems();
                var binary = new cSaveItems();
                Assert.True(text.LoadTextFile(Path.Combine(dir, "a.txt")));
                Assert.True(binary.LoadBinaryFile(Path.Combine(dir, "a.dat")));
                foreach (cSaveItems back in new[] { text, binary })
                {
                    Assert.Equal(grid, back.GetValue("Grid", new double[0, 0]));
                    Assert.Equal(5, back.GetValue("After", 0));
                }
            }
            finally
            {
                Wall.Done(dir);
            }
        }

        /// <summary>
        /// Empty float and double arrays must survive both files. The defaults hold one element, so
        /// an empty result can only come from the file. After shows reading continues past them.
        /// </summary>
        [Fact]
        public void EmptyArraysLoadBack()
        {
            string dir = Wall.TempDir();
            try
            {
                var items = new cSaveItems();
                items.AddValue("Floats", new float[0]);
                items.AddValue("Doubles", new double[0]);
                items.AddValue("After", 5);
                items.SaveTextFile(Path.Combine(dir, "a.txt"));
                Assert.True(items.SaveBinaryFile(Path.Combine(dir, "a.dat")));
                var text = new cSaveItems();
                var binary = new cSaveItems();
                Assert.True(text.LoadTextFile(Path.Combine(dir, "a.txt")));
                Assert.True(binary.LoadBinaryFile(Path.Combine(dir, "a.dat")));
                foreach (cSaveItems back in new[] { text, binary })
                {
                    Assert.Empty(back.GetValue("Floats", new float[1]));
                    Assert.Empty(back.GetValue("Doubles", new double[1]));
                    Assert.Equal(5, back.GetValue("After", 0));
                }
            }
            finally
            {
                Wall.Done(dir);
            }
        }

        /// <summary>
        /// Strings of 240, 250 and 300 characters, and the 300 one again as an enum value, must
        /// come back whole from the binary file. The integer after them must still read as 5.
        /// </summary>
        [Fact]
        public void LongTextLoadsBackFromBinary()
        {
            string dir = Wall.TempDir();
            try
            {
                var items = new cSaveItems();
                string fits = new string('a', 240), overRecord = new string('b', 250), overLength = new string('c', 300);
                items.AddValue("Fits", fits);
                items.AddValue("OverRecord", overRecord);
                items.AddValue("OverLength", overLength);
                items.AddEnumValue("Enum", overLength);
                items.AddValue("After", 5);
                Assert.True(items.SaveBinaryFile(Path.Combine(dir, "a.dat")));
                var back = new cSaveItems();
                Assert.True(back.LoadBinaryFile(Path.Combine(dir, "a.dat")));
                Assert.Equal(new[] { fits, overRecord, overLength, overLength }, new[] { back.GetValue("Fits", ""), back.GetValue("OverRecord", ""), back.GetValue("OverLength", ""), back.GetEnumValue("Enum", "") });
                Assert.Equal(5, back.GetValue("After", 0));
            }
            finally
            {
                Wall.Done(dir);
            }
        }

        /// <summary>
        /// SaveTextFile returns true when the file is written, and false rather than throwing when
        /// its folder does not exist.
        /// </summary>
        [Fact]
        public void TextSaveReportsWhetherTheFileWasWritten()
        {
            string dir = Wall.TempDir();
            try
            {
                var items = new cSaveItems();
                items.AddValue("Version", new Version(2, 1, 0, 7));
                Assert.True(items.SaveTextFile(Path.Combine(dir, "v.txt")));
                Assert.False(items.SaveTextFile(Path.Combine(dir, "missing", "v.txt")));
            }
            finally
            {
                Wall.Done(dir);
            }
        }

        /// <summary>
        /// A missing file fails in each reader: P1_Serializer and LoadTextFile return false, and
        /// Serializer returns null and sets the error text. A zero-byte file instead loads as an
        /// empty project or an empty list.
        /// </summary>
        [Fact]
        public void MissingOrEmptyProjectFiles()
        {
            string dir = Wall.TempDir();
            try
            {
                string missing = Path.Combine(dir, "missing.dat"), empty = Path.Combine(dir, "empty.dat");
                Assert.False(new P1_Serializer().DeSerializeObject(missing, new ProjectObjectToSerialize()));
                Assert.False(new cSaveItems().LoadTextFile(missing));
                string error = "";
                Assert.Null(new Serializer().DeSerializeObject(missing, ref error));
                Assert.NotEqual("", error);

                // An empty file is an empty project.
                File.WriteAllBytes(empty, new byte[0]);
                // Set first, so the check after the load shows an empty file clears it.
                GlobalVar.NoFines = true;
                var project = new ProjectObjectToSerialize();
                Assert.True(new P1_Serializer().DeSerializeObject(empty, project));
                Assert.Empty(project.Sections);
                Assert.Empty(project.WallBlocks);
                Assert.Empty(project.Project.WallData);
                Assert.False(GlobalVar.NoFines);
                var items = new cSaveItems();
                Assert.True(items.LoadTextFile(empty));
                Assert.Equal(0, items.Count());
            }
            finally
            {
                Wall.Done(dir);
            }
        }
    }
}
