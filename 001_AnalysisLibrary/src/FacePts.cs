/*
 * Stores an ID, two point numbers PointFrom and PointTo, and a PointF location, all given by the
 * constructor.
 */
using System.Drawing;
using System.Linq;

namespace AnalysisLibrary
{
  public class FacePts
  {
    public int ID { get; set; }
    public int PointFrom { get; set; }
    public int PointTo { get; set; }
    public PointF Point { get; set; }

    public FacePts(int id, int from, int to, PointF pt)
    {
      ID = id;
      PointFrom = from;
      PointTo = to;
      Point = pt;
    }
  }
}
