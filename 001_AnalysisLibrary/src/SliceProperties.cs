/*
 * Plain holder for one slice's measured values and two PointF points, with no logic. Every double
 * starts at 0 and each point at (0, 0) until set.
 */
using System.Drawing;

namespace AnalysisLibrary
{
    public class SliceProperties
    {
        public double Height { get; set; }
        public double Width { get; set; }
        public double Depth { get; set; }
        public double Weight { get; set; }
        public double Batter { get; set; }
        public double Batter1 { get; set; }
        public double VoidArea { get; set; }
        public double SetBack { get; set; }
        public double FaceArea { get; set; }
        public PointF CgConcrete { get; set; }
        public PointF CgGravel { get; set; }

        public SliceProperties() { }
    }
}
