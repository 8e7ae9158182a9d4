/*
 * Shared static coefficients; KPa returns 101.0 passed through Util.kNm2_psf, and the others are
 * mutable public statics.
 */
namespace AnalysisLibrary
{
    public class Coef
    {
        public static double KPa
        {
            get { return Util.kNm2_psf(101.0); }

        }

        static public double KA = 1.0;
        static public double KAlpha = 0.25;
        static public double KBeta = 0.25;
        static public double KEta = 0.55;
        static public double KKappa = 0.14;
    }
}
