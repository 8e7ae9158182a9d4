/*
 * Represents one wall course. The row inherits BlockRec, so it carries aggregate block properties
 * itself, while Blocks holds the individual units. The constructors and the Copy, CopyOldFiles,
 * CopyRow and CopyBlock methods fill those properties from a block, another row or the global
 * block catalogue. LoadObjectData and SaveObjectData read and write the same cSaveItems keys. The
 * Replace, Add and Subtract methods edit Blocks, set unit origins one after another along the
 * wall, and then recompute Length, the depth-weighted Density_M and CenterOfGravity_M from the
 * list.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

#endregion

namespace AnalysisLibrary
{
    public class Row : BlockRec
    {
        #region Properties	

        public int RowID { get; set; }
        /// <summary>
        /// These are the row's units in order along its length. The field stays null after the
        /// parameterless and BlockRec constructors, and the methods that index or append to it need
        /// it assigned first.
        /// </summary>
        public List<BlockRec> Blocks;
        public double Length { get; set; }
        public double Angle { get; set; }
        public bool Gr_Overturning { get; set; }

        #endregion

        #region Constructors

        public Row()
        {
        }

        /// <summary>
        /// Takes a single block's catalogue values, with the row's Length taken from the block's
        /// Depth_M. Blocks is not created here.
        /// </summary>
        public Row(BlockRec vrec)
        {
            BlockName = vrec.BlockName;
            BlockOrigin = vrec.BlockOrigin;
            DrawingName = vrec.DrawingName;
            LayerName = vrec.LayerName;
            Length = vrec.Depth_M;
            Height_M = vrec.Height_M;
            Density_M = vrec.Density_M;
            CenterOfGravity_M = vrec.CenterOfGravity_M;
            Slope = vrec.Slope;
            Intercept_M = vrec.Intercept_M;
            StoneSlope = vrec.StoneSlope;
            StoneIntercept_M = vrec.StoneIntercept_M;
            Concrete_Vol = vrec.Concrete_Vol;
            Concrete_CG = vrec.Concrete_CG;
            Granular_CG = vrec.Granular_CG;
            Granular_V = vrec.Granular_V;
            IsSRW = vrec.IsSRW;
            HollowUnit = vrec.HollowUnit;
            DesignedByUnitMass = vrec.DesignedByUnitMass;
            BlockModel = vrec.BlockModel;
            Vendor = vrec.Vendor;
        }

        /// <summary>
        /// Builds a new list holding the same BlockRec objects as the source, so a change to a
        /// block through either row shows in both. The origin is read from the source's first
        /// block, so the source needs at least one block.
        /// </summary>
        public Row(Row vrec)
        {
            BlockName = vrec.BlockName;
            DrawingName = vrec.DrawingName;
            LayerName = vrec.LayerName;
            BlockOrigin = vrec.Blocks[0].BlockOrigin;
            Length = vrec.Length;
            Height_M = vrec.Height_M;
            Density_M = vrec.Density_M;
            Depth_M = vrec.Depth_M;
            CenterOfGravity_M = vrec.CenterOfGravity_M;
            Angle = vrec.Angle;
            Blocks = new List<BlockRec>();
            foreach (var b in vrec.Blocks)
            {
                Blocks.Add(b);
            }


            Slope = vrec.Slope;
            Intercept_M = vrec.Intercept_M;
            StoneSlope = vrec.StoneSlope;
            StoneIntercept_M = vrec.StoneIntercept_M;
            Concrete_Vol = vrec.Concrete_Vol;
            Concrete_CG = vrec.Concrete_CG;
            Concrete_Density = vrec.Concrete_Density;
            Granular_CG = vrec.Granular_CG;
            Granular_M = vrec.Granular_M;
            Granular_V = vrec.Granular_V;
            IsSRW = vrec.IsSRW;
            HollowUnit = vrec.HollowUnit;
            DesignedByUnitMass = vrec.DesignedByUnitMass;
            BlockModel = vrec.BlockModel;
            Vendor = vrec.Vendor;
        }

        /// <summary>
        /// Overwrites this row's block properties from vrec and sets Length to the block's Depth_M.
        /// RowID, Angle and Blocks keep their current values.
        /// </summary>
        public void CopyBlock(BlockRec vrec)
        {
            BlockName = vrec.BlockName;
            LongName = vrec.LongName;
            MetricName = vrec.MetricName;
            DrawingName = vrec.DrawingName;
            LayerName = vrec.LayerName;
            Height_M = vrec.Height_M;
            Density_M = vrec.Density_M;
            Depth_M = vrec.Depth_M;
            Length = vrec.Depth_M;
            BlockOrigin = vrec.BlockOrigin;
            Concrete_Vol = vrec.Concrete_Vol;
            Concrete_CG = vrec.Concrete_CG;
            Concrete_Density = vrec.Concrete_Density;
            CenterOfGravity_M = vrec.CenterOfGravity_M;
            Slope = vrec.Slope;
            Intercept_M = vrec.Intercept_M;
            StoneSlope = vrec.StoneSlope;
            StoneIntercept_M = vrec.StoneIntercept_M;
            Granular_CG = vrec.Granular_CG;
            Granular_M = vrec.Granular_M;
            Granular_V = vrec.Granular_V;
            IsSRW = vrec.IsSRW;
            HollowUnit = vrec.HollowUnit;
            DesignedByUnitMass = vrec.DesignedByUnitMass;
            Blktype = vrec.Blktype;
            BlockModel = vrec.BlockModel;
            Vendor = vrec.Vendor;
        }

        /// <summary>
        /// Delegates to LoadObjectData; a null items leaves every property at its default.
        /// </summary>
        public Row(cSaveItems items)
        {
            LoadObjectData(items);
        }

        #region Methods

        #region File Processing

        /// <summary>
        /// A null items makes this a no-op. The block count comes from RowRecord, with 0 as the
        /// fallback passed to GetValue, which gives an empty list. Each block comes from the nested
        /// object RowRecord_0 up to RowRecord_n-1, the keys SaveObjectData writes.
        /// </summary>
        public override void LoadObjectData(cSaveItems items)
        {
            if (items != null)
            {
                base.LoadObjectData(items);

                RowID = items.GetValue("RowID", 0);
                BlockOrigin = items.GetValue("Origin", new PointF(0, 0));
                Length = items.GetValue("Length", 0.0);
                Angle = items.GetValue("Angle", 0.0);
                Blocks = new List<BlockRec>();
                // The loop condition reads the count from items again on every pass.
                for (var r = 0; r < items.GetValue("RowRecord", 0); r++)
                {
                    var key = "RowRecord_" + r;
                    var temp = new BlockRec(items.GetObjectItems(key));
                    Blocks.Add(temp);
                }
            }
        }

        /// <summary>
        /// Mirrors LoadObjectData key for key. Blocks must be non-null because its Count is written
        /// unconditionally.
        /// </summary>
        public override void SaveObjectData(cSaveItems items)
        {
            if (items != null)
            {
                base.SaveObjectData(items);
                items.AddValue("RowID", RowID);
                items.AddValue("Origin", BlockOrigin);
                items.AddValue("Length", Length);
                items.AddValue("Angle", Angle);

                items.AddValue("RowRecord", Blocks.Count);
                for (var r = 0; r < Blocks.Count; r++)
                {
                    var key = "RowRecord_" + r;
                    // Each block writes itself into its own nested object, which keeps block
                    // fields apart from the row's own keys.
                    Blocks[r].SaveObjectData(items.AddObject(key));
                }
            }
        }

		/// <summary>
		/// Unlike the copy constructor, this makes a fresh BlockRec for each source block through
		/// BlockRec.Copy, so the two rows do not share block objects. An existing list is cleared
		/// and reused.
		/// </summary>
		public void Copy(Row source)
		{
			this.RowID = source.RowID;
			this.BlockName = source.BlockName;
			this.BlockOrigin = source.BlockOrigin;
			this.Length = source.Length;
			this.Angle = source.Angle;
			this.Height_M = source.Height_M;
			this.Concrete_CG = source.Concrete_CG;
			this.Concrete_Vol = source.Concrete_Vol;
			this.Concrete_Density = source.Concrete_Density;
			this.Density_M = source.Density_M;
			this.CenterOfGravity_M = source.CenterOfGravity_M;
			this.Slope = source.Slope;
			this.Intercept_M = source.Intercept_M;
			this.StoneSlope = source.StoneSlope;
			this.StoneIntercept_M = source.StoneIntercept_M;
			this.Granular_M = source.Granular_M;
			this.Granular_V = source.Granular_V;
			this.Granular_CG = source.Granular_CG;
			this.IsSRW = source.IsSRW;
			this.HollowUnit = source.HollowUnit;
			this.DesignedByUnitMass = source.DesignedByUnitMass;
			this.BlockModel = source.BlockModel;

			if (Blocks == null)
			{
				Blocks = new List<BlockRec>();
			}
			else
			{
				Blocks.Clear();
			}

			for (int bl = 0; bl < source.Blocks.Count; bl++)
			{
				BlockRec tempBlock = new BlockRec();
				tempBlock.Copy(source.Blocks[bl]);
				this.Blocks.Add(tempBlock);
			}
			this.Vendor = source.Vendor;
			// A source with no vendor falls back to the entry that FindVendor returns for the
			// current global vendor's company name.
			if (Vendor == null)
			{
				this.Vendor = GlobalVar.AllVendors[Routines.Routines.FindVendor(GlobalVar.BlockVendor.CompanyName)];
			}
		}
		/// <summary>
		/// Chooses where the block properties come from. When the source's first block is taller
		/// than 0.2, the source row's stored values are copied. Otherwise they are read from
		/// GlobalVar.AllBlocksAvailable, found by the global vendor name and that first block's
		/// LongName. The source needs at least one block.
		/// </summary>
		public void CopyOldFiles(Row source)
        {
            RowID = source.RowID;
            BlockOrigin = source.BlockOrigin;
            Length = source.Length;
            Angle = source.Angle;
            if (source.Blocks[0].Height_M > 0.2f)
            {
                Height_M = source.Height_M;
                Density_M = source.Density_M;
                Concrete_CG = source.Concrete_CG;
                Concrete_Vol = source.Concrete_Vol;
                CenterOfGravity_M = source.CenterOfGravity_M;
                Slope = source.Slope;
                Intercept_M = source.Intercept_M;
                StoneSlope = source.StoneSlope;
                StoneIntercept_M = source.StoneIntercept_M;
                Granular_V = source.Granular_V;
                Granular_CG = source.Granular_CG;
            }
            else
            {
                int jobBlockIndex = Routines.Routines.FindBlock(GlobalVar.BlockVendor.CompanyName, source.Blocks[0].LongName, GlobalVar.AllBlocksAvailable);
                Height_M = GlobalVar.AllBlocksAvailable[jobBlockIndex].Height_M;
                Density_M = GlobalVar.AllBlocksAvailable[jobBlockIndex].Density_M;
                Concrete_CG = GlobalVar.AllBlocksAvailable[jobBlockIndex].Concrete_CG;
                Concrete_Vol = GlobalVar.AllBlocksAvailable[jobBlockIndex].Concrete_Vol;
                CenterOfGravity_M = GlobalVar.AllBlocksAvailable[jobBlockIndex].CenterOfGravity_M;
                Slope = GlobalVar.AllBlocksAvailable[jobBlockIndex].Slope;
                Intercept_M = GlobalVar.AllBlocksAvailable[jobBlockIndex].Intercept_M;
                StoneSlope = GlobalVar.AllBlocksAvailable[jobBlockIndex].StoneSlope;
                StoneIntercept_M = GlobalVar.AllBlocksAvailable[jobBlockIndex].StoneIntercept_M;
                Granular_V = GlobalVar.AllBlocksAvailable[jobBlockIndex].Granular_V;
                Granular_CG = GlobalVar.AllBlocksAvailable[jobBlockIndex].Granular_CG;
            }
            if (Blocks == null)
            {
                Blocks = new List<BlockRec>();
            }
            else
            {
                Blocks.Clear();
            }

            for (var bl = 0; bl < source.Blocks.Count; bl++)
            {
                var tempBlock = new BlockRec();
                tempBlock.Copy(source.Blocks[bl]);
                // Each copy is moved to the row's origin, so all the copied blocks share one
                // origin after this call.
                tempBlock.BlockOrigin = source.BlockOrigin; //Edit this blsock to hve the row's origin..
                Blocks.Add(tempBlock);
            }
        }

        /// <summary>
        /// Places the source's block objects into the existing slots by reference instead of
        /// copying them. Slots beyond the source's count keep their old blocks.
        /// </summary>
        public void CopyRow(Row source)
        {
            RowID = source.RowID;
            for (var bl = 0; bl < source.Blocks.Count; bl++)
            {
                if (Blocks.Count < source.Blocks.Count)
                {
                    // The check fires on the first pass, before any slot is overwritten, so a
                    // shorter Blocks list throws with only RowID changed. An empty source skips
                    // the check but then fails when its first block is read below.
                    throw new Exception("Block Counts do not match");
                }

                Blocks[bl] = source.Blocks[bl];
            }


            BlockOrigin = source.BlockOrigin;
            Length = source.Length;
            Angle = source.Angle;

            Vendor = source.Vendor;

            // Block properties are refreshed only when the source's first block height exceeds
            // Util.ft_mt(0.2f). Otherwise the row keeps its previous height, density and centroid
            // values.
            if (source.Blocks[0].Height_M > Util.ft_mt(0.2f))
            {
                Height_M = source.Blocks[0].Height_M;
                Density_M = source.Blocks[0].Density_M;
                Concrete_CG = source.Blocks[0].Concrete_CG;
                Concrete_Vol = source.Blocks[0].Concrete_Vol;
                CenterOfGravity_M = source.Blocks[0].CenterOfGravity_M;
                Slope = source.Blocks[0].Slope;
                Intercept_M = source.Blocks[0].Intercept_M;
                StoneSlope = source.Blocks[0].StoneSlope;
                StoneIntercept_M = source.Blocks[0].StoneIntercept_M;
                ConcreteSlope = source.Blocks[0].ConcreteSlope;
                ConcreteIntercept_M = source.Blocks[0].ConcreteIntercept_M;
                Granular_V = source.Blocks[0].Granular_V;
                Granular_M = source.Blocks[0].Granular_M;
                Granular_CG = source.Blocks[0].Granular_CG;
                DesignedByUnitMass = source.DesignedByUnitMass;
            }
        }

        /// <summary>
        /// Replaces the first block matching block1 with a copy of block2 placed at the old origin.
        /// A block is matched by Blktype when it has one, otherwise by LongName. Every later block
        /// is then shifted to start where the previous one ends. The caller's block2 has its
        /// BlockOrigin changed, and Blocks must hold at least one block because its first entry is
        /// read at the end.
        /// </summary>
        public void ReplaceBlock(BlockRec block1, BlockRec block2, PointF pty, Section section)
        {
            float dx = 0;
            // replacedIndex starts at Count so no block is shifted until a match is found.
            int replacedIndex = Blocks.Count;
            var replaced = false;
            for (var a = 0; a < Blocks.Count; a++)
            {
                if (Blocks[a].Blktype != null)
                {
                    if (Blocks[a].Blktype == block1.Blktype && !replaced)
                    {
                        block2.BlockOrigin = Blocks[a].BlockOrigin;
                        Blocks[a] = new BlockRec(block2);
                        dx = (float)(Blocks[a].BlockOrigin.X + Blocks[a].Depth_M);
                        replacedIndex = a;
                        replaced = true;
                    }
                }
                else if (Blocks[a].LongName == block1.LongName && !replaced)
                {
                    block2.BlockOrigin = Blocks[a].BlockOrigin;
                    Blocks[a] = new BlockRec(block2);
                    dx = (float)(Blocks[a].BlockOrigin.X + Blocks[a].Depth_M);
                    replacedIndex = a;
                    replaced = true;
                }

                // The blocks before the replaced one, and the replaced one itself, keep their
                // origins.
                if (a <= replacedIndex)
                {
                    continue;
                }

                // Each later block chains off the one before: X is dx, the previous block's end,
                // and Y drops by the previous depth times tan(tilt). For a replacement at X 0 with
                // depth 1.5, dx is 1.5, so the next block starts at X 1.5 and 1.5·tan(tilt) lower.
                Blocks[a].BlockOrigin = new PointF(dx,
                    (float)(Blocks[a - 1].BlockOrigin.Y - Blocks[a - 1].Depth_M * Math.Tan(section.WallStructure.Geometry.Tilt)));
                dx = (float)(Blocks[a].BlockOrigin.X + Blocks[a].Depth_M);
            }

            // Totals are rebuilt over the whole list: Length sums the depths, Granular_V sums
            // VoidArea_M, and Density_M is the depth-weighted mean. For example, depths 1 and 3
            // with densities 2 and 4 give (2+12)/4 = 3.5.
            double ln = 0;
            double gr = 0;
            double dn = 0;
            for (var r = 0; r < Blocks.Count; r++)
            {
                ln += Blocks[r].Depth_M;
                gr += Blocks[r].VoidArea_M;
                dn += Blocks[r].Density_M * Blocks[r].Depth_M;
            }

            Length = ln;
            Density_M = dn / ln;
            Granular_V = gr;
            // A row of several blocks puts its CG at half its length, while a single block keeps
            // its own concrete CG X.
            if (Blocks.Count > 1)
            {
                CenterOfGravity_M = Length / 2.0;
            }
            else
            {
                CenterOfGravity_M = Blocks[0].Concrete_CG.X;
            }

            BlockOrigin = Blocks[0].BlockOrigin;
            // BlockName takes block2's name even when no block matched.
            BlockName = block2.BlockName;
        }

        /// <summary>
        /// Swaps the first block matching trple for a copy of ultra, using the same Blktype or
        /// LongName rule as the other overload. It then appends a copy of dble through the
        /// row-based AddBlocks, which re-lays every block from the origin of wall row row and
        /// recomputes Density_M.
        /// </summary>
        public void ReplaceBlock(int row, BlockRec trple, BlockRec ultra, BlockRec dble, PointF pty,
            WallStructure vwall)
        {
            float dx = 0;
            var replaced = false;
            for (var a = 0; a < Blocks.Count; a++)
            {
                if (Blocks[a].Blktype != null)
                {
                    if (Blocks[a].Blktype != trple.Blktype || replaced)
                    {
                        continue;
                    }

                    ultra.BlockOrigin = Blocks[a].BlockOrigin;
                    Blocks[a] = new BlockRec(ultra);
                    dx = (float)(Blocks[a].BlockOrigin.X + Blocks[a].Depth_M);
                    // Setting a to Count ends the loop after the first replacement.
                    a = Blocks.Count;
                    replaced = true;
                }
                else
                {
                    if (Blocks[a].LongName != trple.LongName || replaced)
                    {
                        continue;
                    }

                    ultra.BlockOrigin = Blocks[a].BlockOrigin;
                    Blocks[a] = new BlockRec(ultra);
                    dx = (float)(Blocks[a].BlockOrigin.X + Blocks[a].Depth_M);
                    a = Blocks.Count;
                    replaced = true;
                }
            }

            AddBlocks(row, dble,
                new PointF(dx,
                    (float)(pty.Y - Blocks[0].Depth_M * Math.Sin(vwall.Geometry.Alpha - (Math.PI / 2.0)))), vwall);
            // Blocks[1] is positioned again after AddBlocks, at X dx, the replaced block's end, or
            // 0 when nothing matched. Since sin(Alpha − π/2) equals −cos(Alpha), its Y is pty.Y
            // plus the first block's depth times cos(Alpha).
            Blocks[1].BlockOrigin = new PointF(dx,
                (float)(pty.Y - Blocks[0].Depth_M * Math.Sin(vwall.Geometry.Alpha - (Math.PI / 2.0))));
            // Only Length and the centre are refreshed here; Density_M keeps the value AddBlocks
            // computed.
            double ln = 0;
            for (var r = 0; r < Blocks.Count; r++)
            {
                ln += Blocks[r].Depth_M;
            }

            Length = ln;
            CenterOfGravity_M = Length / 2.0;
            BlockName = ultra.BlockName;
        }

        /// <summary>
        /// Replaces one block matching block1 with a copy of block2 at the same origin. When either
        /// Routines.CheckName call on the global vendor name returns true, the search runs
        /// backward, so the last match is replaced; otherwise the first match is. A block that has
        /// a Blktype is compared only by Blktype, never by LongName.
        /// </summary>
        public void ReplaceSubBlock(BlockRec block1, BlockRec block2, PointF pty, WallStructure wall)
        {
            if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 4, "Edge") ||
                Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 12, "GravityStone"))
            {
                for (var j = Blocks.Count - 1; j >= 0; j--)
                {
                    if (Blocks[j].Blktype != null)
                    {
                        if (Blocks[j].Blktype != block1.Blktype)
                        {
                            continue;
                        }

                        block2.BlockOrigin = Blocks[j].BlockOrigin;
                        // save original XY point
                        Blocks[j] = new BlockRec(block2);
                        // replace standard 20" with sub-module
                        break;
                    }

                    if (Blocks[j].LongName != block1.LongName)
                    {
                        continue;
                    }

                    block2.BlockOrigin = Blocks[j].BlockOrigin;
                    // save original XY point
                    Blocks[j] = new BlockRec(block2);
                    // replace standard 20" with sub-module
                    break;
                }
            }
            else
            {
                for (var i = 0; i < Blocks.Count; i++)
                {
                    if (Blocks[i].Blktype != null)
                    {
                        if (Blocks[i].Blktype != block1.Blktype)
                        {
                            continue;
                        }

                        block2.BlockOrigin = Blocks[i].BlockOrigin;
                        // save original XY point
                        Blocks[i] = new BlockRec(block2);
                        // replace standard 20" with sub-module
                        break;
                    }

                    if (Blocks[i].LongName != block1.LongName)
                    {
                        continue;
                    }

                    block2.BlockOrigin = Blocks[i].BlockOrigin;
                    // save original XY point
                    Blocks[i] = new BlockRec(block2);
                    // replace standard 20" with sub-module
                    break;
                }
            }

            double ln = 0;
            double a = 0;
            double dx = 0;
            // Every block after the first is placed from the first block's X at its cumulative
            // depth, with Y equal to pty.Y less that depth times sin(tilt); the first block keeps
            // its origin. Depths 1 and 2 put the second block at X0 + 1 and the third at X0 + 3.
            for (var b = 0; b < Blocks.Count; b++)
            {
                a += Blocks[b].Density_M * Blocks[b].Depth_M;
                ln += Blocks[b].Depth_M;
                if (b > 0 && b < Blocks.Count)
                {
                    Blocks[b].BlockOrigin = new PointF((float)(Blocks[0].BlockOrigin.X + dx),
                        (float)(pty.Y - dx * Math.Sin(wall.Geometry.Tilt)));
                }

                dx = ln;
            }

            Density_M = a / ln;
            Length = ln;
            CenterOfGravity_M = Length / 2.0;
        }

        /// <summary>
        /// Acts only when vtrple's LongName is exactly "Triple". In that case the four-argument
        /// overload swaps that block for vdouble; otherwise the row is left untouched.
        /// </summary>
        public void ReplaceSubBlock(BlockRec vtrple, BlockRec vultra, BlockRec vdouble, PointF vorigin,
            WallStructure wallStructure)
        {
            if (vtrple.LongName == "Triple")
            {
                ReplaceSubBlock(vtrple, vdouble, vorigin, wallStructure);
            }
        }

        /// <summary>
        /// Appends block1 at pty and block2 one block1 depth further along the tilt: X grows by
        /// depth·cos(tilt) and Y falls by depth·sin(tilt). With zero tilt, block2 sits at pty.X
        /// plus block1's depth, at the same Y. Both passed objects are stored and their origins
        /// changed, and the totals cover every block in the row.
        /// </summary>
        public void AddBlocks(BlockRec block1, BlockRec block2, PointF pty, Section section)
        {
            block1.BlockOrigin = new PointF(pty.X, pty.Y);
            Blocks.Add(block1);
            block2.BlockOrigin = new PointF(
                (float)(block1.BlockOrigin.X + block1.Depth_M * Math.Cos(section.WallStructure.Geometry.Tilt)),
                (float)(block1.BlockOrigin.Y - block1.Depth_M * Math.Sin(section.WallStructure.Geometry.Tilt)));
            Blocks.Add(block2);
            double ln = 0;
            double a = 0;
            for (var r = 0; r < Blocks.Count; r++)
            {
                ln += Blocks[r].Depth_M;
                a += Blocks[r].Density_M * Blocks[r].Depth_M;
            }

            Density_M = a / ln;
            Length = ln;
            CenterOfGravity_M = Length / 2.0;
        }

        /// <summary>
        /// Appends a copy of block1. A block of type F0 makes the whole list reverse so that it
        /// ends up first. Every block is then laid out from the origin of wall.WallRows[row]: the
        /// first at that origin, each later one at X plus the depths before it, and Y lowered by
        /// that distance times tan(tilt).
        /// </summary>
        public void AddBlocks(int row, BlockRec block1, PointF pty, WallStructure wall)
        {
            Blocks.Add(new BlockRec(block1));
            if (block1.Blktype == "F0")
            {
                var nblocks = new List<BlockRec>();
                for (var b = Blocks.Count - 1; b >= 0; b--)
                {
                    nblocks.Add(Blocks[b]);
                }

                Blocks = nblocks;
            }

            // For example, depths 0.5 and 1.0 put the second block at X0 + 0.5 and give Length 1.5
            // and CenterOfGravity_M 0.75.
            double a = 0;
            double densityDepthSum = 0;
            double dx = 0;
            for (var b = 0; b < Blocks.Count; b++)
            {
                a += Blocks[b].Depth_M;
                densityDepthSum += Blocks[b].Density_M * Blocks[b].Depth_M;
                if (b == 0)
                {
                    Blocks[0].BlockOrigin = new PointF(wall.WallRows[row].BlockOrigin.X,
                        wall.WallRows[row].BlockOrigin.Y);
                }
                else if (Blocks.Count > b - 1)
                {
                    Blocks[b].BlockOrigin = new PointF((float)(wall.WallRows[row].BlockOrigin.X + dx),
                        (float)(Blocks[0].BlockOrigin.Y - dx * Math.Tan(wall.Geometry.Tilt)));
                }

                dx = a;
            }

            Density_M = densityDepthSum / a;
            Length = a;
            CenterOfGravity_M = Length / 2.0;
        }

        /// <summary>
        /// Appends the two blocks side by side from vpty; Density_M becomes the depth-weighted
        /// mean over all the blocks.
        /// </summary>
        public void SubtractBlocks(BlockRec vblock1, BlockRec vblock2, PointF vpty)
        {
            vblock1.BlockOrigin = vpty;
            Blocks.Add(vblock1);
            var dx = (float)(vpty.X + vblock1.Depth_M);
            // vblock2 sits directly after vblock1 at the same Y, with no tilt applied.
            vblock2.BlockOrigin = new PointF(dx, vpty.Y);
            Blocks.Add(vblock2);
            // Length grows from its current value rather than being summed over Blocks, while the
            // density numerator below spans every block. Length must therefore already match the
            // existing blocks' depths for Density_M to come out as their mean.
            Length = Length + vblock1.Depth_M + vblock2.Depth_M;
            Density_M = 0;
            for (var r = 0; r < Blocks.Count; r++)
            {
                Density_M += Blocks[r].Density_M * Blocks[r].Depth_M;
            }

            Density_M = Density_M / Length;
            CenterOfGravity_M = Length / 2.0;
        }

        /// <summary>
        /// Drops the first block of wallStructure.WallRows[row] and hands its origin to the new
        /// first block. Each later block is then chained from the one before, by its depth in X and
        /// its depth times sin(tilt) in Y. That row must hold at least two blocks, since the new
        /// first block is read after the removal.
        /// </summary>
        public void SubtractBlocks(int row, BlockRec ultra, WallStructure wallStructure, Section section)
        {
            var savePt = wallStructure.WallRows[row].Blocks[0].BlockOrigin;
            wallStructure.WallRows[row].Blocks.Remove(wallStructure.WallRows[row].Blocks[0]);
            wallStructure.WallRows[row].Blocks[0].BlockOrigin = savePt;
            if (wallStructure.WallRows[row].Blocks.Count > 1)
            {
                for (var count = 1; count < wallStructure.WallRows[row].Blocks.Count; count++)
                {
                    wallStructure.WallRows[row].Blocks[count].BlockOrigin = new PointF(
                        (float)(wallStructure.WallRows[row].Blocks[count - 1].BlockOrigin.X + wallStructure
                            .WallRows[row].Blocks[count - 1].Depth_M),
                        (float)(wallStructure.WallRows[row].Blocks[count - 1].BlockOrigin.Y -
                                wallStructure.WallRows[row].Blocks[count - 1].Depth_M *
                                Math.Sin(section.WallStructure.Geometry.Tilt)));
                }
            }

            // Totals come from this row's Blocks, which is the list just edited only when this
            // object is that same wall row.
            double dx = 0;
            double densityDepthSum = 0;
            for (var r = 0; r < Blocks.Count; r++)
            {
                densityDepthSum += Blocks[r].Density_M * Blocks[r].Depth_M;
                dx += Blocks[r].Depth_M;
            }

            Density_M = densityDepthSum / dx;
            Length = dx;
            CenterOfGravity_M = Length / 2.0;
        }

        #endregion
        #endregion
		#endregion
    }
}
