/*
 * Groups a pole point, a failure plane entry point and exit point, and the fKa_h, fBeta0, fBeta1,
 * fr0 and fr1 values into one object, with no behavior of its own.
 */
using System.Drawing;

namespace AnalysisLibrary
{
	public class cLgSpiralPts
	{
		public PointF Pole { set; get; }
		public double fKa_h { set; get; }
		public double fBeta0 { set; get; }
		public double fBeta1 { set; get; }
		public double fr0 { set; get; }
		public double fr1 { set; get; }
		public PointF FailurePlaneEnter { get; set; }
		public PointF FailurePlaneExit { get; set; }

		public cLgSpiralPts(PointF vPole,
							double vfka,
							double vbeta0,
							double vbeta1,
							PointF vfpenter,
							PointF vfpexit,
							double vr0,
							double vr1)
		{
			this.Pole = vPole;
			this.fKa_h = vfka;
			this.fBeta0 = vbeta0;
			this.fBeta1 = vbeta1;
			this.FailurePlaneEnter = vfpenter;
			this.FailurePlaneExit = vfpexit;
			this.fr0 = vr0;
			this.fr1 = vr1;
		}
		// copy constructor
		public cLgSpiralPts(cLgSpiralPts vPoints)
		{
			this.Pole = vPoints.Pole;
			this.fKa_h = vPoints.fKa_h;
			this.fBeta0 = vPoints.fBeta0;
			this.fBeta1 = vPoints.fBeta1;
			this.FailurePlaneEnter = vPoints.FailurePlaneEnter;
			this.FailurePlaneExit = vPoints.FailurePlaneExit;
			this.fr0 = vPoints.fr0;
			this.fr1 = vPoints.fr1;
		}
	}
}
