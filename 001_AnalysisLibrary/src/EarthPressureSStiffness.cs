using System.Collections.Generic;
using System;

namespace AnalysisLibrary
{
    public class EarthPressureSStiffness : EarthPressureAASHTO
    {
        #region Public properties
        public LoadFactorsStiffness LoadFactorsStiffness { get; set; }
        public double Sglobal { get; set; }
        public double Jave { get; set; }
        public double Pa
        {
            get
            {
                if (Util.EngUnits)
                    return 2.11f;
                else
                    return 101;
            }
        }
        public double Ff { get; set; }
        public double Dmax { get; set; }
        public double Tmax { get; set; }
        public double Ka { get; set; }
        public double Kavh { get; set; }
        public double Kabh { get; set; }
        public double Href
        {
            get
            {
                // This works out to 19.685.
                if (Util.EngUnits)
                    return 50 * 0.3937 * 1;
                else
                    return 6;
            }
        }
        public double PHIfb { get; set; }
        public double PHIg { get; set; }
        public double PHIfs { get; set; }
        public double PHIc { get; set; }
        public double zb { get; set; }
        private double ch { get; set; }

        public double Ch
        {
            get
            {
                if (Util.EngUnits)
                    return 0.32;
                else
                    return 0.4;
            }
        }
        public double SlocalAvg { get; set; }
        #endregion

        public double alphi = 0.16; public double beta = 0.26; public double a = 0.5; public double d = 0.4;
        public double eta = 0.57; public double kappa = 0.15; public double lamda = -16; public double y = 1.2;
        public double Dtmax0 = 0.120; public double heff = 2.0; public double E = 209000f;
        public List<double> Slocal;
        public List<double> JtensileStiffness;
        public List<double> PHIlocal;

        public EarthPressureSStiffness()
        { }

        public EarthPressureSStiffness(WallStructure wallStructure, bool external) : base(wallStructure, external)
        {
        }
        public EarthPressureSStiffness(Section section, WallStructure wallStructure, bool external) : base(section, wallStructure, external)
        {
        }

        public override double CalcKa()
        {
            double ka = 0;
            // Angles go to Math.Cos and Math.Sin unconverted, so FPhi and Batter must be in
            // radians. For example, FPhi 0.524 with batter 0 gives cos² = 0.75 over (1 + 0.5)² =
            // 2.25, so ka is about 0.333.
            double numerator = Math.Pow(Math.Cos(FPhi + WallStructure.Geometry.Batter), 2);
            double denominator = Math.Pow(Math.Cos(WallStructure.Geometry.Batter), 3) * Math.Pow(1 + Math.Sin(FPhi) / Math.Cos(WallStructure.Geometry.Batter), 2);
            try
            {
                ka = numerator / denominator;
            }
            catch
            {
            }
            // ka is never negative here, since both parts of the formula are squares and the cube
            // of a cosine stays positive for batters under 90 degrees, so this only catches zero.
            // Zero arises when FPhi plus batter makes the numerator vanish, and because double
            // division does not throw, the try block never leaves ka at its starting zero.
            if (ka <= 0) //This fixes infinity case when there is no backslope and no soil, ie, SIP wall case
                ka = 1e-03f;
            return ka;
        }
        internal double CalcKavh()
        {
            // This is the Rankine form with no batter term, so 0.524 rad gives 0.5 / 1.5, about
            // 0.333.
            double kavh = (1 - Math.Sin(FPhi)) / (1 + Math.Sin(FPhi));
            return kavh;
        }
        internal double CalcKabh()
        {
            // This differs from CalcKa only in dividing sin(FPhi) by cos³ of the batter instead of
            // cos, so the two agree when batter is zero.
            double kabh = Math.Pow(Math.Cos(FPhi + WallStructure.Geometry.Batter), 2) / (Math.Pow(Math.Cos(WallStructure.Geometry.Batter), 3) * Math.Pow(1 + Math.Sin(FPhi) / Math.Pow(Math.Cos(WallStructure.Geometry.Batter), 3), 2));
            return kabh;
        }
    }
}
