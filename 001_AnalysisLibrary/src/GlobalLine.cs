/*
 * Represents one stored line segment between two float points, tagged with an integer ID, a layer
 * number and a bottom flag. The parameterless constructor leaves every value at its default.
 */
using System.Drawing;

namespace AnalysisLibrary
{
    public class GlobalLine
    {
        public int ID { get; set; }
        public PointF StartPt { get; set; }
        public PointF EndPt { get; set; }
        public int Layer { get; set; }
        public bool Bottom { get; set; }
        public GlobalLine()         // default constructor for deserialize
        { }
        public GlobalLine(int vid, PointF vstart, PointF vend, int vlayer, bool vbottom)
        {
            ID = vid;
            StartPt = vstart;
            EndPt = vend;
            Layer = vlayer;
            Bottom = vbottom;
        }
    }
}
