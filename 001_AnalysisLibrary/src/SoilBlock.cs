/*
 * Holds one soil block's shape, unit weight, area, weight, centroid and wedge origin, with a copy
 * constructor and a load and save pair keyed by property name. The main constructor takes the
 * shape from the caller, and the copy and load paths carry Weight as well.
 */
using System.Drawing;

namespace AnalysisLibrary
{
    /// <summary>
    /// One soil block over the heel of a row: a triangle (Type 3, no top width) or a trapezoid
    /// (Type 4). Density is the soil's unit weight; Weight is set by the design's weight sums.
    /// </summary>
    public class SoilBlock
    {
        public double Height { get; set; }
        public double TopWidth { get; set; }
        public double BottomWidth { get; set; }
        public double Density { get; set; }
        public double Area { get; set; }
        public double Weight { get; set; }
        public PointF Centroid { get; set; }
        public PointF SoilWedgeOrigin { get; set; }
        public int Type { get; set; }

        /// <summary>
        /// Area is taken as given, not worked out from Height and the widths, so the caller must
        /// keep them consistent. Weight is not a parameter and stays 0 on a block built here.
        /// </summary>
        public SoilBlock(double height, double topWidth, double bottomWidth, double gamma, double area, PointF centroid, PointF soilWedgeOrigin, int type)
        {
            Height = height;
            TopWidth = topWidth;
            BottomWidth = bottomWidth;
            Density = gamma;
            Area = area;
            Centroid = centroid;
            SoilWedgeOrigin = soilWedgeOrigin;
            Type = type;
        }

        /// <summary>
        /// Unlike the main constructor, this one copies Weight too. PointF is a struct, so the
        /// copy's points are independent of the source's. A null source throws
        /// NullReferenceException.
        /// </summary>
        public SoilBlock(SoilBlock source)
        {
            Height = source.Height;
            TopWidth = source.TopWidth;
            BottomWidth = source.BottomWidth;
            Density = source.Density;
            Area = source.Area;
            Weight = source.Weight;
            Centroid = source.Centroid;
            SoilWedgeOrigin = source.SoilWedgeOrigin;
            Type = source.Type;
        }

        /// <summary>
        /// Builds the block from saved project items; a null items argument leaves the defaults.
        /// </summary>
        public SoilBlock(cSaveItems items)
        {
            if (items == null)
                return;
            Height = items.GetValue("Height", 0.0);
            TopWidth = items.GetValue("TopWidth", 0.0);
            BottomWidth = items.GetValue("BottomWidth", 0.0);
            Density = items.GetValue("Density", 0.0);
            Area = items.GetValue("Area", 0.0);
            Weight = items.GetValue("Weight", 0.0);
            // Missing points fall back to new PointF(), which is (0, 0). A missing Type falls back
            // to 0, which is neither of the two block types.
            Centroid = items.GetValue("Centroid", new PointF());
            SoilWedgeOrigin = items.GetValue("SoilWedgeOrigin", new PointF());
            Type = items.GetValue("Type", 0);
        }

        public void SaveObjectData(cSaveItems items)
        {
            if (items == null)
                return;
            items.AddValue("Height", Height);
            items.AddValue("TopWidth", TopWidth);
            items.AddValue("BottomWidth", BottomWidth);
            items.AddValue("Density", Density);
            items.AddValue("Area", Area);
            items.AddValue("Weight", Weight);
            items.AddValue("Centroid", Centroid);
            items.AddValue("SoilWedgeOrigin", SoilWedgeOrigin);
            items.AddValue("Type", Type);
        }
    }
}
