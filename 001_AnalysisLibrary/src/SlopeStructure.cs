/*
 * Models a slope-stability section as slices and a slope structure. A slice is built either from
 * four corner points, which fixes Alpha from the first to the fourth point and Beta from the
 * second to the third, or by copying another slice's geometry. SlopeStructure takes its wall data
 * from an existing WallStructure and starts with empty failure-point lists.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Drawing;

namespace AnalysisLibrary
{
    public class Slices
    {
        public int ID { get; set; }

        public double Alpha { get; set; }

        public PointF[] Slice_pts { get; set; } = new PointF[4];

        public PointF MidTop { get; set; }
        public PointF MidBase { get; set; }
        public double MidWater { get; set; }

        public double Centroid { get; set; }

        public Soils Soil { get; set; }

        public double Weight { get; set; }
        public double HeightOfWater { get; set; }

        public double QLiveWeight { get; set; }
        public double QLl2Weight { get; set; }
        public double QDLWeight { get; set; }
        public double QDL2Weight { get; set; }
        public double QUniformWeight { get; set; }

        public double QHoriz { get; set; }

        public double Beta { get; set; }
        public double SliceWidth { get; set; }

        public double ru { get; set; }

        public List<LayerInfo> LayerInfo { get; set; }

        public PointF[] PhreaticData { get; set; }

        /// <summary>
        /// Copies ID, corners, Alpha, width and midpoints only; Beta, weights and loads stay 0,
        /// Soil is a new Soils, and LayerInfo is the same list object, so adding layers to one
        /// slice shows in the other.
        /// </summary>
        public Slices(Slices slice)
        {
            ID = slice.ID;
            Slice_pts[0] = slice.Slice_pts[0];
            Slice_pts[1] = slice.Slice_pts[1];
            Slice_pts[2] = slice.Slice_pts[2];
            Slice_pts[3] = slice.Slice_pts[3];
            LayerInfo = slice.LayerInfo;
            Soil = new Soils();
            Alpha = slice.Alpha;
            SliceWidth = slice.SliceWidth;
            MidTop = slice.MidTop;
            MidBase = slice.MidBase;

            double yet = (Slice_pts[1].Y - Slice_pts[0].Y) / 2f;
            double ybt = (Slice_pts[3].Y - Slice_pts[2].Y) / 2f;
            // Example: corner Y values 0, 4, 5, 1 and MidBase.Y 10 give yet = 2 and ybt = -2, so
            // Centroid = 10 + (-2 - 2) / 2 = 8.
            Centroid = slice.MidBase.Y + (ybt - yet) / 2;
        }

        public Slices(int vid, PointF vx1, PointF vx2, PointF vx3, PointF vx4, double vslwidth, PointF vmidbasept, PointF vmidtoppt)
        {
            ID = vid;
            Slice_pts[0] = vx1;
            Slice_pts[1] = vx2;
            Slice_pts[2] = vx3;
            Slice_pts[3] = vx4;
            LayerInfo = new List<LayerInfo>();

            Soil = new Soils();

            double yd = vx4.Y - vx1.Y;
            double xd = vx4.X - vx1.X;
            // Alpha is the angle in radians from vx1 to vx4; with vx1 (0,0) and vx4 (2,1) it is
            // atan(0.5), about 0.4636. Equal X gives ±π/2, and equal points give NaN.
            Alpha = Math.Atan(yd / xd);
            SliceWidth = vslwidth;
            MidTop = vmidtoppt;
            MidBase = vmidbasept;

            yd = vx3.Y - vx2.Y;
            xd = vx3.X - vx2.X;
            // Beta uses the same arctangent on the line from vx2 to vx3.
            Beta = Math.Atan(yd / xd);
        }
    }

    public class SlopeStructure : WallStructure
    {
        public Soils BlockFace;
        public double DepthOfSearch { get; set; }

        /// <summary>
        /// Layers, SliceData and Slices are left null by the constructor.
        /// </summary>
        public List<DSNLayerData> Layers;
        public List<Slices> SliceData;
        public List<List<Slices>> Slices;
        public List<FailurePointData> CompoundData;
        public List<FailurePointData> GlobalData;

        public PointF[] TLines;
        public bool AASHTOMethod;
        public double PercentRotation;
        public bool noRein = false;
        public bool noFace = false;

        public SlopeStructure(WallStructure data, TDesignMethod dm) : base(data, dm)
        {
            SectionIdx = 0;
            Geometry = data.Geometry;
            GeoPts = data.GeoPts;
            LevelingPad = data.LevelingPad;
            LevelingPadSoil = data.LevelingPadSoil;
            GeoPts = data.GeoPts;
            InternalSoil = data.InternalSoil;
            WallRows = data.WallRows;
            Reinforcing = data.Reinforcing;
            OFoS = data.OFoS;
            Seismic = data.Seismic;
            ResultData = data.ResultData;

            ZeroSoil = new Soils(Util.Radians(0.0), 0, Util.pcf_kNm3(0.0), "ZeroSoil", 0.4, "Class 2", 2.68);

            // Replaces the list in GlobalVar.LayerData with an empty one, so layers stored there
            // before this constructor runs are dropped.
            GlobalVar.LayerData = new List<DSNLayerData>();
            CompoundData = new List<FailurePointData>();
            GlobalData = new List<FailurePointData>();
        }
    }
}
