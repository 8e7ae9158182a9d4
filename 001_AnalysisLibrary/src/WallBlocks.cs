/*
 * Wraps a BlockRec as a wall block with an Added flag; it can be built empty, copied from another
 * WallBlocks or any BlockRec, or restored from cSaveItems, and saving and loading are handed
 * entirely to the base class.
 */
using System.Drawing;

namespace AnalysisLibrary
{
    public class WallBlocks : BlockRec
    {
        public bool Added { get; set; }
        public WallBlocks()
        {
            Added = false;
        }

        public WallBlocks(WallBlocks wallBlocks):base (wallBlocks)
        {
            Concrete_Vol = wallBlocks.Concrete_Vol;
            Concrete_CG = wallBlocks.Concrete_CG;
            CenterOfGravity_M = wallBlocks.CenterOfGravity_M;
            // A copied centre of gravity below 0.1 is replaced by half the depth, so a depth of
            // 0.6 gives 0.3.
            if (wallBlocks.CenterOfGravity_M < 0.1)
            {
                CenterOfGravity_M = wallBlocks.Depth_M / 2;
            }
            // The copy is placed at origin (0,0) whatever the source's position.
            BlockOrigin = new PointF(0, 0);
        }
        public WallBlocks(BlockRec blocks) : base(blocks)
        {
            Concrete_Vol = blocks.Concrete_Vol;
            Concrete_CG = blocks.Concrete_CG;
            Granular_CG = blocks.Granular_CG;
            BlockOrigin = new PointF(0, 0);
            Vendor = blocks.Vendor;
        }
        ~WallBlocks() { }
        public WallBlocks(cSaveItems items)
        {
            LoadObjectData(items);
        }
        public override void LoadObjectData(cSaveItems items)
        {
            base.LoadObjectData(items);
        }
        public override void SaveObjectData(cSaveItems items)
        {
            base.SaveObjectData(items);
        }

        /// <summary>
        /// Copies only identity, type and dimensions; volumes, centres of gravity, origin, vendor
        /// and Added keep their current values.
        /// </summary>
        public void SetBlock(WallBlocks vbid)
        {
            ID = vbid.ID;
            BlockName = vbid.BlockName;
            Height_M = vbid.Height_M;
            Width_M = vbid.Width_M;
            Density_M = vbid.Density_M;
            Depth_M = vbid.Depth_M;
            Blktype = vbid.Blktype;
        }

    }
}
