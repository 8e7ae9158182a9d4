/*
 * Holds a block type, drawing name and depth for one block, with a cross count that every new
 * instance starts at zero.
 */
using AnalysisLibrary;

namespace SystemsLibrary
{
    public class BlockExtension
    {
        public string BlkType { get; set; }
        public string DrawingName { get; set; }
        public double Depth { get; set; }
        public int CrossCount { get; set; }
        public BlockExtension(string blktype, string drawingname, double depth)
        {
            this.BlkType = blktype;
            this.DrawingName = drawingname;
            this.Depth = depth;
            this.CrossCount = 0;
        }
    }
}
