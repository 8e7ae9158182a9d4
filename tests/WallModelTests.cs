/*
 * Checks how the wall model copies itself and how Row edits recompute their totals. Wall.Make
 * builds a section and fills the GlobalVar catalogues that the vendor and old-file tests read. The
 * copy test edits the copy and then reads the source, separating deep-copied parts from shared
 * references: the block list and the row units are shared. The row test chains edits on one wall,
 * so each step starts from the units the previous step left. Depth-weighted densities are checked
 * against the worked formula. Util.EngUnits is static, and the modulus test restores it to English
 * units.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using AnalysisLibrary;
using Xunit;

namespace Tests
{
    // Copies of the wall model and the row edits.
    public class WallModelTests
    {
        [Theory]
        [InlineData(TDesignMethod.NCMA_09_3rd_Ed)]
        [InlineData(TDesignMethod.LRFD_6th_Ed)]
        [InlineData(TDesignMethod.LRFD_9th_Ed)]
        public void SectionCopyIsIndependentOfItsSource(TDesignMethod method)
        {
            Section source = Wall.Make("A", method);
            source.ZeroDelta = true;
            source.UniformDesign = true;
            source.Width = 2.5;
            WallStructure src = source.WallStructure;
            // The source flags and width are changed before copying, so the copy must take these
            // values and not defaults.
            var copy = new Section("B", source);
            WallStructure wall = copy.WallStructure;

            Assert.Equal("B", copy.SectionName);
            Assert.Equal(method, copy.DesignMethod);
            Assert.Equal("Grid 2000", copy.PrimaryGrid);
            Assert.Equal(new object[] { true, true, 2.5 }, new object[] { copy.ZeroDelta, copy.UniformDesign, copy.Width });
            Assert.Same(source.BlockList, copy.BlockList);   // the code shares the block list
            Assert.Equal(src.Geometry.Batter, wall.Geometry.Batter);
            Assert.Equal(4000, wall.FoundationSoil.AllowableBearing);
            Assert.Equal(1.5, wall.IFoS.Sliding);
            Assert.Equal(0.15, wall.Seismic.SeismicAm);
            Assert.Equal(src.LoadFactors.GdDc, wall.LoadFactors.GdDc);
            Assert.Equal(src.WallRows.ConvertAll(r => r.Length), wall.WallRows.ConvertAll(r => r.Length));
            Assert.Same(src.WallRows[0].Blocks[0], wall.WallRows[0].Blocks[0]);   // rows share their blocks
            Assert.Equal(src.Reinforcing[0].Lngth, wall.Reinforcing[0].Lngth);

            // Each edit on the copy is followed by a check that the source still holds its
            // original value.
            wall.Geometry.Ht = 9;
            wall.InternalSoil.Phi = 0.1;
            wall.IFoS.Sliding = 3;
            wall.Seismic.PGA = 0.5;
            wall.LoadFactors.GdDc[0] = 2;
            wall.WallRows.RemoveAt(0);
            wall.WallRows[0].Length = 7;
            wall.Reinforcing[0].Lngth = 8;
            Assert.Equal(2, src.Geometry.Ht);
            Assert.Equal(Util.Radians(30), src.InternalSoil.Phi);
            Assert.Equal(1.5, src.IFoS.Sliding);
            Assert.Equal(0.3, src.Seismic.PGA);
            // GdDc is an array, and the source keeps 1.25 after the copy's element changes, so the
            // array itself was copied.
            Assert.Equal(1.25f, src.LoadFactors.GdDc[0]);
            // The source keeps three rows after one is removed from the copy, so the row list is
            // separate even though the units are shared.
            Assert.Equal(3, src.WallRows.Count);
            Assert.NotEqual(7, src.WallRows[1].Length);
            Assert.Equal(4.5, src.Reinforcing[0].Lngth);

            // The WallStructure copy constructor also gives the copy its own Geometry object.
            var same = new WallStructure(src, method);
            Assert.NotSame(src.Geometry, same.Geometry);
            Assert.Equal(0.3, same.Seismic.PGA);
            Assert.Equal(src.LoadFactors.RfBr, same.LoadFactors.RfBr);
        }

        [Fact]
        public void RowEditsGiveTheNewUnitsAndTotals()
        {
            Section section = Wall.Make("A", TDesignMethod.NCMA_09_3rd_Ed);
            WallStructure wall = section.WallStructure;
            // Tilt is zeroed before any edits.
            section.WallStructure.Geometry.Tilt = 0;
            double d12 = Util.in_ft(12), d24 = Util.in_ft(24);

            // AddBlocks(block1, block2): two units side by side, depth-weighted density.
            Row row = wall.WallRows[0];
            Assert.Equal(new[] { "Face 12", "Face 24" }, row.Blocks.ConvertAll(b => b.BlockName));
            Assert.Equal(d12 + d24, row.Length, 9);
            // Both units have density 130, so the depth-weighted mean is 130, and the centre of
            // gravity lies at half the row length.
            Assert.Equal(130, row.Density_M, 9);
            Assert.Equal(row.Length / 2, row.CenterOfGravity_M, 9);
            Assert.Equal(row.BlockOrigin.X + d12, row.Blocks[1].BlockOrigin.X, 5);

            // ReplaceBlock: F12 becomes a 24 in. unit, the unit behind it moves back.
            WallBlocks f24 = Wall.Unit(1, 120);
            f24.ConcreteSlope = Util.Radians(20);
            f24.ConcreteIntercept_M = 700;
            row.ReplaceBlock(row.Blocks[0], f24, row.BlockOrigin, section);
            Assert.Equal(new[] { "Face 24", "Face 24" }, row.Blocks.ConvertAll(b => b.BlockName));
            // The row gets a copy of f24, not the object itself, but the copy keeps f24's concrete
            // slope and intercept.
            Assert.NotSame(f24, row.Blocks[0]);
            Assert.Equal(Util.Radians(20), row.Blocks[0].ConcreteSlope);
            Assert.Equal(700, row.Blocks[0].ConcreteIntercept_M, 9);
            Assert.Equal(2 * d24, row.Length, 9);
            // Two equal 24 in units of 120 and 130 average to 125, and the second origin moves
            // back by one 24 in depth.
            Assert.Equal(125, row.Density_M, 9);
            Assert.Equal(d24, row.CenterOfGravity_M, 9);
            Assert.Equal(row.BlockOrigin.X + d24, row.Blocks[1].BlockOrigin.X, 5);
            Assert.Equal("Face 24", row.BlockName);

            // AddBlocks(row, block): a third unit chained behind the row's origin.
            Row second = wall.WallRows[1];
            second.AddBlocks(1, Wall.Unit(0, 100), second.BlockOrigin, wall);
            Assert.Equal(3, second.Blocks.Count);
            Assert.Equal(2 * d12 + d24, second.Length, 9);
            // Density is weighted by depth: (130·d12 + 130·d24 + 100·d12) / (2·d12 + d24).
            Assert.Equal((130 * d12 + 130 * d24 + 100 * d12) / (2 * d12 + d24), second.Density_M, 6);
            Assert.Equal(second.BlockOrigin.X + d12 + d24, second.Blocks[2].BlockOrigin.X, 5);

            // SubtractBlocks(row, unit): the first unit goes, the next takes its place.
            PointF front = second.Blocks[0].BlockOrigin;
            // Removing the first unit must leave the next one at the front origin.
            second.SubtractBlocks(1, null, wall, section);
            Assert.Equal(new[] { "Face 24", "Face 12" }, second.Blocks.ConvertAll(b => b.BlockName));
            Assert.Equal(front, second.Blocks[0].BlockOrigin);
            Assert.Equal(d24 + d12, second.Length, 9);
            Assert.Equal((130 * d24 + 100 * d12) / (d24 + d12), second.Density_M, 6);

            // SubtractBlocks(unit, unit, point): two units added to a one-unit row.
            var single = new Row(Wall.Unit(0)) { Blocks = new List<BlockRec> { Wall.Unit(0) } };
            single.SubtractBlocks(Wall.Unit(0, 110), Wall.Unit(1, 100), new PointF(1, 0));
            Assert.Equal(3, single.Blocks.Count);
            Assert.Equal(2 * d12 + d24, single.Length, 9);
            Assert.Equal((130 * d12 + 110 * d12 + 100 * d24) / (2 * d12 + d24), single.Density_M, 6);
            // The third unit's origin is the given X of 1 plus one 12 in depth.
            Assert.Equal(1 + d12, single.Blocks[2].BlockOrigin.X, 5);

            // CopyRow: the target takes the source's units and the first unit's values.
            Row third = wall.WallRows[2];
            third.CopyRow(row);
            Assert.Same(row.Blocks[1], third.Blocks[1]);
            Assert.Equal(row.RowID, third.RowID);
            Assert.Equal(row.Length, third.Length);
            // CopyRow takes the first unit's density of 120, not the row's 125 mean, and shares
            // the source units instead of copying them.
            Assert.Equal(120, third.Density_M, 9);
            Assert.Equal(Util.Radians(20), third.ConcreteSlope);
            Assert.Equal(row.BlockOrigin, third.BlockOrigin);
            var shortRow = new Row(Wall.Unit(0)) { Blocks = new List<BlockRec> { Wall.Unit(0) } };
            // A row with a different unit count is refused with a plain Exception.
            Assert.Equal("Block Counts do not match", Assert.Throws<Exception>(() => shortRow.CopyRow(row)).Message);
        }

        [Fact]
        public void BlockCopiesAndUpdateKeepTheSourceValues()
        {
            var source = new WallBlocks { Height_M = 1, ConcreteSlope = Util.Radians(20), BlockFlags = true, MultiDepth = true, Modulus = 5,
                Concrete_Density = 140, BlockOrigin = new PointF(1, 2), VendorKey = "V" };
            var copied = new BlockRec();
            copied.Copy(source);
            var updated = new BlockRec();
            // Update is given the block itself as its target.
            updated.Update(updated, source);
            var constructed = new BlockRec(source);
            Assert.Equal(new[] { Util.Radians(20), Util.Radians(20) }, new[] { copied.ConcreteSlope, updated.ConcreteSlope });
            Assert.Equal(new object[] { true, true, source.Modulus, source.Concrete_Density, source.BlockOrigin, "V" },
                new object[] { constructed.BlockFlags, copied.MultiDepth, copied.Modulus, updated.Concrete_Density, updated.BlockOrigin, updated.VendorKey });
        }

        [Fact]
        public void ModulusReadsBackAsSetInEitherUnitSystem()
        {
            // 29,000,000 set in English units reads back as about 200 in metric: 29,000,000 /
            // 145,037.7 ≈ 199.95.
            var block = new BlockRec { Modulus = 29000000 };
            try
            {
                Util.EngUnits = false;
                Assert.Equal(200, block.Modulus, 0);
                block.Modulus = 30;
                Assert.Equal(30, block.Modulus, 9);
            }
            finally
            {
                // EngUnits is static, so it is restored even when an assertion fails.
                Util.EngUnits = true;
            }
            // The 30 set in metric reads back in English units as 30 × 145,037.7.
            Assert.Equal(30 * 145037.7, block.Modulus, 6);
        }

        [Fact]
        public void CopyToANewVendorLeavesTheSourceBlockWithItsVendor()
        {
            Wall.Make("A", TDesignMethod.NCMA_09_3rd_Ed);
            var other = new Vendor("Other", 'S');
            ConnectionRec connection = GlobalVar.AllConnections[0];
            ShearRec shear = GlobalVar.AllShear[0];
            new ConnectionRec().CopyToNewVendor(connection, other);
            new ShearRec().CopyToNewVendor(shear, other);
            // After both copies, the source connection's and shear record's blocks still name the
            // original vendor company.
            Assert.Equal(new[] { "Example", "Example" }, new[] { connection.BlkRec.Vendor.CompanyName, shear.BlkRec.Vendor.CompanyName });
        }

        [Fact]
        public void OldFileRowWithoutHeightsTakesItsValuesFromTheCatalogue()
        {
            Wall.Make("A", TDesignMethod.NCMA_09_3rd_Ed);
            WallBlocks unit = GlobalVar.AllBlocksAvailable[2];
            // The old block carries only a long name, so the row's height and density must come
            // from the catalogue unit with that long name.
            var old = new Row { Blocks = new List<BlockRec> { new BlockRec { LongName = unit.LongName } } };
            var row = new Row();
            row.CopyOldFiles(old);
            Assert.Equal(unit.Height_M, row.Height_M);
            Assert.Equal(unit.Density_M, row.Density_M);
        }
    }
}
