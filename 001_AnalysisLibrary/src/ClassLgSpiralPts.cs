/*
 * Holds one set of values as a plain record: a pole point, the entry and exit points of a failure
 * plane, and five doubles. A field-by-field copy constructor goes with it.
 */
using System.Drawing;

namespace AnalysisLibrary
{
    public class ClassLgSpiralPts
    {
        public PointF Pole { get; set; }

        public double FKa_h { get; set; }
        public double FBeta0 { get; set; }
        public double FBeta1 { get; set; }
        public double Fr0 { get; set; }
        public double Fr1 { get; set; }
        public PointF FailurePlaneEnter { get; set; }

        public PointF FailurePlaneExit { get; set; }

        /// <summary>
        /// vr0 and vr1 come last, after the entry and exit points, which is not the order the
        /// properties are declared in.
        /// </summary>
        public ClassLgSpiralPts(PointF vPole, double vfka, double vbeta0, double vbeta1
            , PointF vfpenter, PointF vfpexit, double vr0, double vr1)
        {
            Pole = vPole;
            FKa_h = vfka;
            FBeta0 = vbeta0;
            FBeta1 = vbeta1;
            FailurePlaneEnter = vfpenter;
            FailurePlaneExit = vfpexit;
            Fr0 = vr0;
            Fr1 = vr1;
        }

        /// <summary>
        /// Every member is a double or a PointF struct, so the copy shares nothing with vPoints.
        /// </summary>
        public ClassLgSpiralPts(ClassLgSpiralPts vPoints)
        {
            Pole = vPoints.Pole;
            FKa_h = vPoints.FKa_h;
            FBeta0 = vPoints.FBeta0;
            FBeta1 = vPoints.FBeta1;
            FailurePlaneEnter = vPoints.FailurePlaneEnter;
            FailurePlaneExit = vPoints.FailurePlaneExit;
            Fr0 = vPoints.Fr0;
            Fr1 = vPoints.Fr1;
        }

    }


}
