/*
 * Holds the geometry and results of one trial failure surface: center, radius, defining points,
 * slices, minimum factors and summed weights and areas. Each constructor sets only part of this
 * data.
 */
using System.Collections.Generic;
using System.Drawing;

namespace AnalysisLibrary
{
  public class FailurePointData
  {
    public int ID { get; set; }
    public PointF CenterPt { get; set; }
    public double Angle { get; set; }
    public double Radius { get; set; }
    public PointF Point1 { get; set; }
    public PointF Point2 { get; set; }
    public PointF Point3 { get; set; }
    public PointF Point4 { get; set; }
    public PointF AbMidPt { get; set; }
    public PointF CurvePt { get; set; }
    public double MinBishopFs { get; set; }
    public double MinNormalFs { get; set; }
    public int SliceData { get; set; }
    public List<Slices> Slices { get; set; }
    public double SCli { get; set; }
    public double SResisting { get; set; }
    public double SDriving { get; set; }
    public double STa { get; set; }
    public double STb { get; set; }
    public double TotalWeight { get; set; }
    public double TotalArea { get; set; }
    /// <summary>
    /// Both entries exist from construction, so indexes 0 and 1 are valid before any area is
    /// computed.
    /// </summary>
    public double[] GrossArea { get; set; } = new double[2]; // allows for geotextile

    public FailurePointData()
    {

    }

    /// <summary>
    /// Copies the slice count, center, radius and four points under a new ID. Slices, factors and
    /// totals are not copied, and a null source throws.
    /// </summary>
    public FailurePointData(int vid, FailurePointData vdata)
    {
      ID = vid;
      SliceData = vdata.SliceData;
      CenterPt = vdata.CenterPt;
      Radius = vdata.Radius;
      Point1 = vdata.Point1;
      Point2 = vdata.Point2;
      Point3 = vdata.Point3;
      Point4 = vdata.Point4;
    }

    /// <summary>
    /// Copies only Point1 and Point3 and takes the slice count from the argument.
    /// </summary>
    public FailurePointData(int vid, int vslicedata, FailurePointData vdata)
    {
      ID = vid;
      SliceData = vslicedata;
      Point1 = vdata.Point1;
      Point3 = vdata.Point3;
    }

    public FailurePointData(double vrad, double vfos)
    {
      Radius = vrad;
      MinBishopFs = vfos;
    }

    public FailurePointData(PointF pt1, PointF pt2, PointF pt3)
    {
      Point1 = pt1;
      Point2 = pt2;
      Point3 = pt3;
    }
  }
}
