using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using AnalysisLibrary.Routines;

namespace AnalysisLibrary
{
    /// <summary>
    /// Utility conversion functions
    /// </summary>
	public class Util
	{
		/// <summary>
		/// This switch picks the unit system. Each converter below returns its input unchanged in
		/// one unit system and converts it in the other, so each result depends on this switch at
		/// the moment of the call.
		/// </summary>
		public static bool EngUnits { get; set; } = true;

        #region Conversion Factors
        public const Double ft3tomt3 = 0.02831657935721365;			  //You need to divide rather than multiple
        public const Double pcftoknm3 = 0.1570874638527647;

		public const Double intomt = 0.0254;
		public const Double intomm = 25.4;						      //	By definition is 25.39995000181486
		public const Double in2tomm2 = 645.16;
		public const Double psitoMPa = 0.006894744825494008;
		public const Double psitoGPa = 0.000006894744825494009;
		public const Double psitopsf = 144.0;                         //  1 psi =  144 psf
		public const Double mttoft = 3.280839895;			          //  By use and standard is 3.280839999999999929e0
        public const Double mttoin = 39.370078740000004;			  //  By use and standard is 3.936999999999999996e1
		public const Double fttomm = intomm * 12;				      //	By definition is 304.7998800014676  
		public const Double fttocm = 30.48;
		public const Double fttomt = 0.3048;						  //	Exactly is .304799999999999978

		public const Double intoft = 1 / 12.0;						  // = 0.08333

		public const Double mttomm = 1000.0;
		public const Double mttocm = 100.0;
		public const Double mmtoin = 1 / intomm;
		public const Double mmtomt = 0.001;
		public const Double mmtocm = 0.1;

		public const Double intopxl = 96;							  // Monitor resolution
		public const Double mmtopxl = intopxl / intomm;
		public const Double fttopxl = 12 * intopxl;
		public const Double acrestoft = 43560;
        /// <summary>
        /// Stands for unit kPa that means kilo-Pascals which stands for 1 kN/m.
        /// Geo-synthetics manufacturers also use this suffix kPa when referring to short term allowables or ultimate tensile strength.
        /// </summary>
		public const Double kPa = 20.885;                            //  1 kN/m = 20.885 psf or 1 psf = 0.04788 kPa
        #endregion
        #region Labels
        /// <summary>
        /// Each label starts with a space so it can be appended straight after a number.
        /// </summary>
        public static string tLen => (EngUnits) ? " ft" : " m";
        public static string tLen2 => (EngUnits) ? " ft2" : " m2";
        public static string tLen3 => (EngUnits) ? " ft3" : " m3";
        public static string tLenIn => (EngUnits) ? " in" : " mm";
        public static string tLenFt => (EngUnits) ? " ft" : " m";
        public static string tlbs => (EngUnits) ? " lbf" : " kN";
        public static string tPpf => (EngUnits) ? " lbf/ft" : " kN/m";
        public static string tPsf => (EngUnits) ? " lbf/ft2" : " kN/m2";
        public static string tPcf => (EngUnits) ? " lbf/ft3" : " kN/m3";
        public static string tFtLbf => (EngUnits) ? " ft-lbf" : " kN-m";
        public static string tWt => (EngUnits) ? " lbf" : " kN";
        public static string tDeg = " deg";
        public static string tMom => (EngUnits) ? " ft-lbs" : " kN-m";

        #endregion Labels
        #region Routines									
        /// <summary>
        /// Converts degree into radiant.
        /// </summary>
        /// <param name="x"> Angle in degree. </param>
        /// <returns> Angle in radiant. </returns>
        public static double Radians(double x)
		{
			return x * Math.PI / 180;
		}

		/// <summary>
		/// Converts Radiant into degree.
		/// </summary>
		/// <param name="x"> Angle in radiant. </param>
		/// <returns> Angle in degree. </returns>
		public static double Degrees(double x)
		{
			return x * 180 / Math.PI;
		}

		/// <summary>
		/// Converts in into feet.
		/// </summary>
		/// <param name="x"> Distance in inches. </param>
		/// <returns> Distance in feet. </returns>
		public static double in_ft(double x)
		{
			// In SI mode the input is taken as millimetres and returned in metres, not feet.
			if (EngUnits)
				return x / 12;
			else
				return x / mttomm;
		}

		/// <summary>
		/// Converts feet into inches.
		/// </summary>
		/// <param name="x"> Distance in feet. </param>
		/// <returns> Distance in inches. </returns>
		public static double ft_in(double x)
		{
			if (EngUnits)
				return x * 12;
			else
				return x * mttomm;
		}

		/// <summary>
		/// Converts feet into milimeters.
		/// </summary>
		/// <param name="x"> Distance in feet. </param>
		/// <returns> Distance in milimeters. </returns>
		public static double ft_mm(double x)
		{
			// Dividing by 0.00328 feet per millimetre equals multiplying by about 304.8. For
			// example, 1 ft gives about 304.8 mm.
			if (EngUnits)
				return x;
			else
				return x / 0.003280839895;
		}

		/// <summary>
		/// Convrts feet into meters.
		/// </summary>
		/// <param name="x"> Distance in feet. </param>
		/// <returns> Distance in meters. </returns>
		public static double ft_mt(double x)
		{
			if (EngUnits)
				return x;
			else
				return x / mttoft;
		}

		/// <summary>
		/// Converts feet squared into meters squared.
		/// </summary>
		/// <param name="x"> Area in Feet squared. </param>
		/// <returns> Area in Meters squared. </returns>
		public static double ft2_mt2(double x)
		{
			if (EngUnits)
				return x;
			else
				return x / 10.764;
		}

		/// <summary>
		/// Converts feet cubed into meters cubed.
		/// </summary>
		/// <param name="x"> Volume in Feet cubed. </param>
		/// <returns> Volume in Meters cubed. </returns>
		public static double ft3_mt3(double x)
		{
			if (EngUnits)
				return x;
			else
				return x / 35.313;
		}

		/// <summary>
		/// Converts in into milimeters.
		/// </summary>
		/// <param name="x"> Distance in inches. </param>
		/// <returns> Distance in milimeters. </returns>
		public static double in_mm(double x)
		{
			if (EngUnits)
				return x;
			else
				return x * intomm;
		}

		/// <summary>
		/// Converts milimeter into inches.
		/// </summary>
		/// <param name="x"> Distance in milimeters. </param>
		/// <returns> Distance in inches. </returns>
		public static double mm_in(double x)
		{
			if (EngUnits)
				return x / intomm;
			else
				return x;
		}

		/// <summary>
		/// Converts feet squared into meters squared.
		/// </summary>
		/// <param name="x"> Area in Feet squared. </param>
		/// <returns> Area in Meters squared. </returns>
		public static double ft2_m2(double x)
		{
			// Because of the f suffix, 10.764 is a float constant widened to double, so the result
			// differs from a plain double constant in its low digits.
			if (EngUnits)
				return x / 10.764f;
			else
				return x;
		}

		/// <summary>
		/// Converts meters into feet.
		/// </summary>
		/// <param name="x"> Distance in meters.</param>
		/// <returns> Distance in feet. </returns>
		public static double mt_ft(double x)
		{
			if (EngUnits)
				return x * mttoft;
			else
				return x;
		}

		/// <summary>
		/// Converts meters squared into feet squared.
		/// </summary>
		/// <param name="x"> Area in meters squared.</param>
		/// <returns> Area in feet squared. </returns>
		public static double mt2_ft2(double x)
		{
			if (EngUnits)
				return x * 10.764f;
			else
				return x;
		}

		/// <summary>
		/// Converts meters cubed into feet cuberd.
		/// </summary>
		/// <param name="x"> Volume in meters cubed.</param>
		/// <returns> Volume in feet cubed. </returns>
		public static double mt3_ft3(double x)
		{
			if (EngUnits)
				return x * 35.313;
			else
				return x;
		}

		/// <summary>
		/// Converts feet into metters.
		/// </summary>
		/// <param name="x"> Distance in feet.</param>
		/// <returns> Distance in meters. </returns>
		public static double mt(double x)
		{
			if (EngUnits)
				return x / mttoft;
			else
				return x;
		}

		/// <summary>
		/// This is the area form of mt: feet squared are divided by mttoft twice. For example,
		/// 10.764 gives about 1.0.
		/// </summary>
		public static double mt2(double x)
		{
			if (EngUnits)
				return x / mttoft / mttoft;
			else
				return x;
		}

		public static double mt3(double x)
		{
			if (EngUnits)
				return x / 35.313;
			else
				return x;
		}

		/// <summary>
		/// Converts meters into inches.
		/// </summary>
		/// <param name="x"> Distance in meters.</param>
		/// <returns> Distance in inches. </returns>
		public static double mt_in(double x)
		{
			if (EngUnits)
				return x * mttoin;
			else
				return x;
		}

		/// <summary>
		/// Converts psf into kn/m^2.
		/// </summary>
		/// <param name="x"> Pressure in PSF. </param>
		/// <returns> Pressure in kN/m^2. </returns>
		public static double psf_kNm2(double x)
		{
			if (EngUnits)
				return x;
			else
				return x * 0.04788025947;
		}

		/// <summary>
		/// Converts psi into kn/m^2.
		/// </summary>
		/// <param name="x"> Pressure in PSI. </param>
		/// <returns> Pressure in kN/m^2 (KPa). </returns>
		public static double psi_kNm2(double x)
		{
			// In English mode the input is taken as psi and returned as psf, multiplied by 144.
			if (EngUnits)
				return x * psitopsf;
			else
				return x * 6.89475;
		}

		/// <summary>
		/// Converts psi into GPa.
		/// </summary>
		/// <param name="x"> Pressure in PSI. </param>
		/// <returns> Pressure in Gpa. </returns>
		public static double psi_GPa(double x)
		{
			if (EngUnits)
				return x;
			else
				return x / 145037.7;
		}

		/// <summary>
		/// Converts in^2 into meters^2.
		/// </summary>
		/// <param name="x"> Area in in^2. </param>
		/// <returns> Area in meters^2. </returns>
		public static double in2xm2(double x)
		{
			if (EngUnits)
				return x * 0.000645f;
			else
				return x;
		}
		
		/// <summary>
		/// Convert meters^2 into in^2.
		/// </summary>
		/// <param name="x"> Area in meters^2. </param>
		/// <returns> Area in Inches^2. </returns>
		public static double m2xin2(double x)
		{
			if (EngUnits)
				return x / 0.000645f;
			else
				return x;
		}

		/// <summary>
		/// Converts psi into psf.
		/// </summary>
		/// <param name="x"> Pressure in psi. </param>
		/// <returns> Pressure in psf. </returns>
		public static double ft2xin2(double x)
        {
			if (EngUnits)
				return x * psitopsf;
			else
				return x * 100f;
		}

		/// <summary>
		/// Converts ft^3 into in^3.
		/// </summary>
		/// <param name="x"> Volume in ft^3. </param>
		/// <returns> Volumen in in^3. </returns>
		public static double ft3xin3(double x)
        {
			if (EngUnits)
				return x * 1728;
			else
				return x * mttomm;
            
        }

		/// <summary>
		/// Converts KN into lbs.
		/// </summary>
		/// <param name="x"> Force in KN. </param>
		/// <returns> Forcein lbs. </returns>
		public static double kNm(double x)
		{
			if (EngUnits)
				return x / 68.51766;
			else
				return x;
		}

		/// <summary>
		/// Converts psf into Kn/m^2.
		/// </summary>
		/// <param name="x"> Pressure in psf. </param>
		/// <returns> Pressure in Kn/m^2. </returns>
		public static double kNm2(double x)
		{
			if (EngUnits)
				return x * 0.04788025947;
			else
				return x;
		}

        /// <summary>
        /// Converts psf into Kn/m^3.
        /// </summary>
        /// <param name="x"> Pressure in psf. </param>
        /// <returns> Pressure in Kn/m^3. </returns>
        public static double kNm3(double x)
        {
            if (EngUnits)
                return x / 6.365880354; // psf ->kN/m3
            else
                return x;
        }

        /// <summary>
        /// Convert KN/m into ppf.
        /// </summary>
        /// <param name="vx"> Force in KN/m. </param>
        /// <returns> Force in ppf. </returns>
        public static double kNm_ppf(double vx)
		{
			if (EngUnits)
				return vx * 68.51766;
			else
				return vx;
		}

        /// <summary>
        /// Converts KN/m^2 into psf. 
        /// </summary>
        /// <param name="vx"> Pressure or surcharge in KN/m^2. </param>
        /// <returns> Pressure in psf. </returns>
        public static double kNm2_psf(double vx)
        {
            if (EngUnits)
                return (vx) / 0.04788025947; // kN/m2 ->psf
            else
                return vx;
        }

        /// <summary>
        /// Converts KN/m^3 into PCF (psf/ft).
        /// </summary>
        /// <param name="x"> Pressure in KN/m^3 or bulk unit weight of soil in ppf. </param>
        /// <returns> Bulk unit weight of soil in pcf. </returns>
        public static double kNm3_pcf(double x)
        {
            if (EngUnits)
                return x * 6.365880354; // KN/m3 ->psf
            else
                return x;
        }

        /// <summary>
        /// Converts bulk density unit weight of soil pcf into kN/m^3.
        /// </summary>
        /// <param name="x">Bulk unit weight in pcf (psf/ft) or excel as it's known (lb/ft3)</param>
        /// <returns> Bulk unit weight in kN/m^3. </returns>
        public static double pcf_kNm3(double x)
        {
            if (!EngUnits) // If SI units
                return x / 6.365880354; // pcf ->kN/m3
            // In English mode the value passes through as pcf.
            return x;
        }

        /// <summary>
        /// Converts meters into milimeters.
        /// </summary>
        /// <param name="x"> Distance in meters. </param>
        /// <returns> Distance in milimeters. </returns>
        public static double mt_mm(double x)
		{
			return x * mttomm;
		}

		/// <summary>
		/// Converts milimeters into meters.
		/// </summary>
		/// <param name="x"> Distance in milimeters. </param>
		/// <returns> Distance in meters. </returns>
		public static double mm_mt(double x)
        {
			return x / mttomm;
        }

        /// <summary>
        /// Converts ppf into Kn/m.
        /// </summary>
        /// <param name="x"> Force in ppf. </param>
        /// <returns> Foce in Kn/m. </returns>
        public static double ppf_knm(double x)
        {
			if (EngUnits)
				return x;
			else
				return x / 68.52177965;
        }

        /// <summary>Converts psf into kn/m</summary>
        /// <param name="x"> Force in psf </param>
        /// <returns>Force in kN/m</returns>
        public static double ppfxxknm(double x)
        {
            if (EngUnits)
                return x / 68.52177965; // ppf -> kN/m
            else
                return x;
        }

        #endregion
        /// <summary>
        /// It gets an array of Points(in this case pairwise angle and height) to caclculate b0 and b1.
        /// If a relationship has a b0 = 0 it means just angle and height relationship equals (angle * height). It means b1 stands for (angle * height).
        /// </summary>
        /// <param name="linexy"> Array of points. Pairwise: Angle + Height.</param>
        /// <param name="cnt">  Number of line points. </param>
        /// <param name="b0"> Coefficient 0. </param>
        /// <param name="b1"> Coefficient 1. </param>
        public static void LinearRegress(PointF[] linexy, float cnt, ref double b0, ref double b1)
		{
			double SumX = 0;
			double SumY = 0;
			// cnt is a float, so the loop bound is compared as a float. Points beyond cnt are
			// ignored, and a cnt larger than the array length throws.
			for (int i = 0; i < cnt; ++i)
			{
				SumX += linexy[i].X;
				SumY += linexy[i].Y;
			}
			double MeanX = SumX / cnt;
			double MeanY = SumY / cnt;
			double sum1 = 0;
			double sum2 = 0;
			for (int i = 0; i < cnt; ++i)
			{
				sum1 += (linexy[i].X - MeanX) * (linexy[i].Y - MeanY);
				sum2 += (linexy[i].X - MeanX) * (linexy[i].X - MeanX);
			}
			// Least-squares slope equals covariance divided by the variance of X. When every X is
			// equal, sum2 is 0 and b1 becomes infinity or NaN. Both results are rounded to single
			// precision. Example: points (1,2), (2,4), (3,6) give b1 = 2 and b0 = 0.
			b1 = System.Convert.ToSingle(sum1 / sum2);
			b0 = System.Convert.ToSingle(MeanY - b1 * MeanX);
		}
 
        /// <summary>
        /// Returns the square of a number.
        /// </summary>
        /// <param name="vx"> Number vx . </param>
        /// <returns> Square of vx. </returns>
        public static double Square(double vx)
        {
            return (vx * vx);
        }

        public static float Square(float vx)
        {
            return (vx * vx);
        }

        /// <summary>
        /// It executes return the name of a file.
        /// </summary>
        /// <param name="szPath"> It contains the whole path of a file. </param>
        /// <returns> It returns the name of a file. </returns>
        public static string GetFileName(string szPath)
		{
			string szName = string.Empty;
			string szTemp = string.Empty;
			// Splits out the file name from the pathname:
			// loop through chars, from the last until the first='\'
			for (int i = szPath.Length - 1; i >= 0 && szPath[i] != '\\'; i--)
			{
				szTemp += szPath[i];
			}
			int len = szTemp.Length;
			while (len != 0)
			{
				len -= 1;
				szName += szTemp[len];
			}
			szTemp = null;
			// return file name
			return szName;
		}
		/// <summary>
		/// Returns IniFile object.
		/// </summary>
		/// <returns></returns>
		public static IniFile OpenMainIni()
		{
			switch (GlobalVar.SoftwareVendor)
			{
				case "LorvaVik": return new IniFile(GlobalVar.DefaultPath + "\\Lorvavik.ini");
				case "ZaldeLor": return new IniFile(GlobalVar.DefaultPath + "\\GravityStone.ini");
				case "ReCon": return new IniFile(GlobalVar.DefaultPath + "\\ReConWallv5.ini");
				case "AlroNia": return new IniFile(GlobalVar.DefaultPath + "\\MiroRix.ini");
				case "CornerStone": return new IniFile(GlobalVar.DefaultPath + "\\CornerStone.ini");
				case "Garridor": return new IniFile(GlobalVar.DefaultPath + "\\GEOWALL.ini");
				case "NORRITEC": return new IniFile(GlobalVar.DefaultPath + "\\NORRITEC.ini");
				case "RenbeDex": return new IniFile(GlobalVar.DefaultPath + "\\RENBEDEX.ini");
                case "GarneRix": return new IniFile(GlobalVar.DefaultPath + "\\GarneRix.ini");
                case "ObdeTra": return new IniFile(GlobalVar.DefaultPath + "\\ObdeTra.ini");
                case "Zalvotix": return new IniFile(GlobalVar.DefaultPath + "\\ZalvotixProducts.ini");
                // An unknown vendor or a null vendor name falls back to the same file as
                // "AlroNia".
                default: return new IniFile(GlobalVar.DefaultPath + "\\MiroRix.ini");
			}
		}
        /// <summary>
        /// Returns IniFile object. 
        /// </summary>
        /// <returns> IniFile object.</returns>
        public static IniFile OpenCADLayers()
		{
			return new IniFile(GlobalVar.DefaultPath + "\\CadLayers.ini");
		}

        /// <summary>
        /// Calculates the centroid between the three vertex using there angles.
        /// </summary>
        /// <param name="A">  Point at A.         </param>
        /// <param name="B">  Point at B.         </param>
        /// <param name="C">  Point at C.         </param>
        /// <param name="angA">  Angle at A.      </param>
        /// <param name="angB">  Angle at B.      </param>
        /// <param name="angC">  Angle at C.      </param>
        /// <returns> Centroid between three vertex. </returns>
        public static PointF FindCentroid(PointF A, PointF B, PointF C, double angA, double angB, double angC)
        {
            double AB = B.X - A.X;
            double BC;
            double AC = C.X - A.X;  
            BC = B.Y - C.Y;
            // Only the point coordinates are used, and the three angle arguments are ignored. The
            // Y formula assumes C.Y equals A.Y, as its callers give it.
            return new PointF((float)(A.X + (AB + AC) / 3), (float)(C.Y + BC / 3));
        }
        
        /// <summary>
        /// Determines if a key entered is valid or not.
        /// </summary>
        /// <param name="Key"> Key entered </param>
        /// <returns> False if the key is a digit or an allowed editing key, otherwise true. </returns>
        public static bool validate(char Key)
		{
			byte result;
			// Only a single digit 0-9 parses as a byte, so a digit returns false. Besides digits,
			// only backspace, comma, period and hyphen return false.
			bool isNumeric = byte.TryParse(Key.ToString(), out result);
			bool valid = true;
			if (isNumeric)
				valid = false;
			else if (!isNumeric)
			{
				// check for special keys that are valid
				switch (Convert.ToInt32(Key))
				{
					case 8: // backspace
						valid = false;
						break;
					case 44:                    // Comma
						valid = false;
						break;
					case 46:                    // Period
						valid = false;
						break;
					case 45:                    // Hyphen
						valid = false;
						break;
					default:
						valid = true;
						break;
				}
			}
			return valid;
		}
        /// <summary>
        /// When the determined height is reached this outputs the point at that point.
        /// </summary>
        /// <param name="Structure"> Wall structure </param>
        /// <param name="height">  Height       </param>
        /// <param name="rho">     density      </param>
        /// <returns> Point at the determined height. </returns>
        public static PointF FindSlopeIntercept(WallStructure Structure, double height, double rho)
		{
			double tanRho = Math.Tan(rho);
            double tanbeta = Math.Tan(Structure.Geometry.SlopeAngle);
			double Hb = Structure.GeoPts.SlopeOff.Y- Structure.GeoPts.SlopeToe.Y;

			//Internal stability return an intercept at the bottom back
			//external stability returns an intercept at the lowest reinforcing point
			double BBX = 0;
			// Gravity walls measure from the back of the bottom block. Otherwise the measurement
			// starts at the bottom end of the reinforcement.
			if(GlobalVar.Gravity)
				BBX = Structure.GeoPts.BottomBack.X;
			else
				BBX = Structure.GeoPts.CalcReinEndBottom.X;

			double IM_X = 0;
			double IM_Y = 0;

			// This overrides the choice made above. With the concrete pad preference set, the base
			// point moves to the back of the levelling pad.
			if (GlobalVar.Gravity && GlobalVar.Preferences.ForcesToBaseOfConcretePad)
			{
				BBX = Structure.GeoPts.BottomBackLvlPd.X;
			}

                // Horizontal run of the failure line at the given height above BBX. A rho of 0
                // makes tanRho 0 and gives an infinite run.
                double IM_SlopeXH = height / tanRho;
                //wall & back slopes are in the same direction, walls steeper, intercept is 45 deg from top of wall
                if (tanbeta > 0)
                {
                    // Case 1: the failure line reaches this height before the slope starts, so the
                    // ground there is level at SlopeToe.Y.
                    if ((height / tanRho + BBX) <= Structure.GeoPts.SlopeToe.X)
                    {//intercept at height is before Toe slope X
                        IM_SlopeXH = height / tanRho;
                        IM_X = (float)(IM_SlopeXH + BBX);
                        IM_Y = Structure.GeoPts.SlopeToe.Y;
                    }
                    //wall & back slopes are in the same direction, walls steeper
                    else if ((Hb + height) / tanRho + BBX >= Structure.GeoPts.SlopeOff.X)
                    {//intercept at height is after Toe slope Offset X
                        IM_SlopeXH = (Hb + height) / tanRho;
                        IM_X = (float)(IM_SlopeXH + BBX);
                        IM_Y = Structure.GeoPts.SlopeOff.Y;
                    }
                    //wall & back slopes are in the same direction, walls steeper
                    else
                    {
                        // Case 3: the line meets the slope itself. This solves for where the line
                        // from BBX crosses the slope that runs from SlopeToe. The divisor (tanRho
                        // - tanbeta) is zero when both angles are equal. Example: with height 2,
                        // BBX = SlopeToe.X = 0, tanRho 1 and tanbeta 0.5, IM_X = 2 / 0.5 = 4.
                        if (Structure.GeoPts.SlopeToe.X <= BBX)
                            IM_X = (float)((height + (BBX - Structure.GeoPts.SlopeToe.X) * tanbeta )/ (tanRho - tanbeta) + BBX);
                        else
                            IM_X = (float)((height - (Structure.GeoPts.SlopeToe.X - BBX) * tanbeta )/ (tanRho - tanbeta) + BBX);

                        if (IM_X <= Structure.GeoPts.SlopeToe.X)
                            IM_Y = Structure.GeoPts.SlopeToe.Y;
                        else
                            IM_Y = (float)((IM_X - Structure.GeoPts.SlopeToe.X) * tanbeta + Structure.GeoPts.SlopeToe.Y);
                    }
                
                }
                else if (tanbeta < 0)
                {
                    //wall & back slopes are in opposite direction, and backslope if a cut
                    if (height / tanRho + BBX <= Structure.GeoPts.SlopeToe.X)//intercept at height is before Toe slope X
                    {
                        IM_SlopeXH = height / tanRho;
                        IM_X = (float)(IM_SlopeXH + BBX);
                        IM_Y = Structure.GeoPts.SlopeToe.Y;
                    }
                    //wall & back slopes are in opposite direction, and backslope if a cut
                    else if ((Hb + height) / tanRho + BBX >= Structure.GeoPts.SlopeOff.X)//intercept at height is after Toe slope Offset X
                    {
                        IM_SlopeXH = (Hb + height) / tanRho;
                        IM_X = (float)(IM_SlopeXH + BBX);
                        // The slope falls away here (tanbeta < 0), so Y is projected down from
                        // SlopeOff instead of being held at the SlopeOff level.
                        IM_Y = (float)(Structure.GeoPts.SlopeOff.Y - (IM_X - Structure.GeoPts.SlopeOff.X) * tanbeta);
                    }
                    //wall & back slopes are in opposite direction, walls steeper
                    else
                    {
                        if (Structure.GeoPts.SlopeToe.X <= BBX)
                            IM_X = (float)((height + (BBX - Structure.GeoPts.SlopeToe.X) * tanbeta )/ (tanRho - tanbeta) + BBX);
                        else
                            IM_X = (float)((height - (Structure.GeoPts.SlopeToe.X - BBX) * tanbeta )/ (tanRho - tanbeta) + BBX);

                        if (IM_X <= Structure.GeoPts.SlopeToe.X)
                            IM_Y = Structure.GeoPts.SlopeToe.Y;
                        else
                            IM_Y = (float)((IM_X - Structure.GeoPts.SlopeToe.X) * tanbeta + Structure.GeoPts.SlopeToe.Y);
                    }
                }
                else
                {
                    IM_X = (float)(IM_SlopeXH + BBX);
                    IM_Y = Structure.GeoPts.SlopeToe.Y;
                }
			return new PointF((float)IM_X, (float)IM_Y);
		}

        public static PointF FindGravelSlopeIntercept(WallStructure wallStructure, double height, double rho)
        {
            double tanRho = Math.Tan(rho);
            double tanbeta = Math.Tan(wallStructure.Geometry.SlopeAngle);
            double Slope_XH = height;
            double Slope_XHMax = wallStructure.GeoPts.SlopeOff.Y;
            double Slope_XHMin = wallStructure.GeoPts.SlopeToe.Y;
            
			//Internal stability return an intercept at the bottom back
			//external stability returns an intercept at the lowest reinforcing point
			double BBX = 0;
			if(GlobalVar.Gravity)
			{
				// Here the base point is the chosen back X plus the crushed-stone offset. It uses
				// the levelling pad only when the design height exceeds the wall height.
				if(Routines.Routines.GT(wallStructure.Geometry.DesignHt, wallStructure.Geometry.Ht))
				{
					BBX = wallStructure.GeoPts.BottomBackLvlPd.X + wallStructure.InternalSoil.CrushedStoneOffset;
				}
				else
				{
					BBX = wallStructure.GeoPts.BottomBack.X + wallStructure.InternalSoil.CrushedStoneOffset;
				}
			}
			else
				BBX = wallStructure.GeoPts.CalcReinEndBottom.X;

            //Calculate an height at a BBX
            if (wallStructure.GeoPts.SlopeToe.X >= BBX)
                Slope_XH = height;
            else if (wallStructure.GeoPts.SlopeOff.X <= BBX)
                Slope_XH = wallStructure.GeoPts.SlopeOff.Y;
            else if (wallStructure.GeoPts.SlopeToe.X < BBX && wallStructure.GeoPts.SlopeOff.X > BBX)
            {
                double addHeight = (BBX - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
                Slope_XH = Slope_XH + addHeight;
            }

            double IntMina_XH = Slope_XH / tanRho;
            double IntMina_X;
            double IntMina_Y;
            // A SlopeAngle of exactly 0 also takes this branch, with tanbeta 0.
            if (wallStructure.Geometry.SlopeAngle >= 0)
            {
                if ((Slope_XH / tanRho + BBX) <= wallStructure.GeoPts.SlopeToe.X)
                {//slope starts after 45 deg.
                    IntMina_XH = Slope_XH / tanRho;
                    IntMina_X = (float)(IntMina_XH + BBX);
                }
                else if ((Slope_XH / tanRho + BBX) >= wallStructure.GeoPts.SlopeOff.X)
                {//slope flatens out before 45 deg.
                    IntMina_XH = Slope_XH / tanRho;
                    IntMina_X = (float)(IntMina_XH + BBX);
                }
                //normal
                else if (wallStructure.GeoPts.SlopeOff.Y / tanRho + BBX < wallStructure.GeoPts.SlopeOff.X)
                {//base of slope is reached before 45 deg
                    IntMina_X = (float)((Slope_XH + (BBX - wallStructure.GeoPts.SlopeToe.X) * tanbeta) / (tanRho - tanbeta) + BBX);
                    System.Diagnostics.Debug.WriteLine("1");
                }
                else
                {
                    IntMina_X = (float)(wallStructure.GeoPts.SlopeOff.Y / tanRho + BBX);
                    System.Diagnostics.Debug.WriteLine("2");
                }
                //normal
                if (IntMina_X <= wallStructure.GeoPts.SlopeToe.X)
                    IntMina_Y = wallStructure.GeoPts.SlopeToe.Y;
                else if (IntMina_X > wallStructure.GeoPts.SlopeOff.X)
                    IntMina_Y = wallStructure.GeoPts.SlopeOff.Y;
                else
                    IntMina_Y = (float)((IntMina_X - wallStructure.GeoPts.SlopeToe.X) * tanbeta + wallStructure.GeoPts.SlopeToe.Y);
            }
            else if (wallStructure.Geometry.SlopeAngle < 0)
            {
                if ((Slope_XH / tanRho + BBX) <= wallStructure.GeoPts.SlopeToe.X)
                {
                    IntMina_XH = Slope_XH / tanRho;
                    IntMina_X = (float)(IntMina_XH + BBX);
                    IntMina_Y = wallStructure.GeoPts.SlopeToe.Y;
                }
                else if ((Slope_XH / tanRho + BBX) >= wallStructure.GeoPts.SlopeOff.X)
                {
                    IntMina_XH = Slope_XH / tanRho;
                    IntMina_X = (float)(IntMina_XH + BBX);
                    IntMina_Y = (float)(wallStructure.GeoPts.SlopeOff.Y - (IntMina_X - wallStructure.GeoPts.SlopeOff.X) * tanbeta);
                }
                else
                {
                    if (wallStructure.GeoPts.SlopeToe.X <= BBX)
                        IntMina_X = (float)((Slope_XH + (BBX - wallStructure.GeoPts.SlopeToe.X) * tanbeta) / (tanRho - tanbeta) + BBX);
                    else
                        IntMina_X = (float)((Slope_XH - (wallStructure.GeoPts.SlopeToe.X - BBX) * tanbeta) / (tanRho - tanbeta) + BBX);

                    if (IntMina_X <= wallStructure.GeoPts.SlopeToe.X)
                        IntMina_Y = wallStructure.GeoPts.SlopeToe.Y;
                    else
                        IntMina_Y = (float)((IntMina_X - wallStructure.GeoPts.SlopeToe.X) * tanbeta + wallStructure.GeoPts.SlopeToe.Y);
                }
            }
            else
            {
                IntMina_X = (float)(IntMina_XH + BBX);
                IntMina_Y = wallStructure.GeoPts.SlopeToe.Y;
            }

            return (new PointF((float)IntMina_X, (float)IntMina_Y));
        }

        public static PointF FindFaceSlopeIntercept(WallStructure Structure, double height, double batter)
        {
            double tanRho = Math.Tan(batter);
            double tanbeta = Math.Tan(Structure.Geometry.SlopeAngle);
            double Hb = Structure.GeoPts.SlopeOff.Y - Structure.GeoPts.SlopeToe.Y;

            //Internal stability return an intercept at the bottom back
            //external stability returns an intercept at the lowest reinforcing point
            double BBX = 0;
            if (GlobalVar.Gravity)
                BBX = Structure.GeoPts.BottomBack.X;
            else
                BBX = Structure.GeoPts.CalcReinEndBottom.X;

            double IM_X = 0;
            double IM_Y = 0;

            if (GlobalVar.Gravity && GlobalVar.Preferences.ForcesToBaseOfConcretePad)
            {
                BBX = Structure.GeoPts.BottomBackLvlPd.X;
            }

            // For a batter under pi/2 the horizontal run is negated, so it is measured the other
            // way from BBX. Only a run of zero or more takes the first branch below.
            double IM_SlopeXH = (batter < (Math.PI / 2)) ? -height / tanRho : height / tanRho;
            if (Routines.Routines.GTE(IM_SlopeXH, 0))
            {//this only changes for batter of less then 90 deg.
                //wall & back slopes are in the same direction, walls steeper, intercept is 45 deg from top of wall
                if (tanbeta > 0)
                {
                    if ((IM_SlopeXH + BBX) <= Structure.GeoPts.SlopeToe.X)
                    {//intercept at height is before Toe slope X
                        IM_X = (float)(IM_SlopeXH + BBX);
                        IM_Y = Structure.GeoPts.SlopeToe.Y;
                    }
                    //wall & back slopes are in the same direction, walls steeper
                    else if ((Hb + height) / tanRho + BBX >= Structure.GeoPts.SlopeOff.X)
                    {//intercept at height is after Toe slope Offset X
                        IM_SlopeXH = (Hb + height) / tanRho;
                        IM_X = (float)(IM_SlopeXH + BBX);
                        IM_Y = Structure.GeoPts.SlopeOff.Y;
                    }
                    //wall & back slopes are in the same direction, walls steeper
                    else
                    {
                        if (Structure.GeoPts.SlopeToe.X <= BBX)
                            IM_X = (float)((height + (BBX - Structure.GeoPts.SlopeToe.X) * tanbeta) / (tanRho - tanbeta) + BBX);
                        else
                            IM_X = (float)((height - (Structure.GeoPts.SlopeToe.X - BBX) * tanbeta) / (tanRho - tanbeta) + BBX);

                        if (IM_X <= Structure.GeoPts.SlopeToe.X)
                            IM_Y = Structure.GeoPts.SlopeToe.Y;
                        else
                            IM_Y = (float)((IM_X - Structure.GeoPts.SlopeToe.X) * tanbeta + Structure.GeoPts.SlopeToe.Y);
                    }

                }
                else if (tanbeta < 0)
                {
                    //wall & back slopes are in opposite direction, and backslope if a cut
                    if (height / tanRho + BBX <= Structure.GeoPts.SlopeToe.X)//intercept at height is before Toe slope X
                    {
                        IM_SlopeXH = height / tanRho;
                        IM_X = (float)(IM_SlopeXH + BBX);
                        IM_Y = Structure.GeoPts.SlopeToe.Y;
                    }
                    //wall & back slopes are in opposite direction, and backslope if a cut
                    else if ((Hb + height) / tanRho + BBX >= Structure.GeoPts.SlopeOff.X)//intercept at height is after Toe slope Offset X
                    {
                        IM_SlopeXH = (Hb + height) / tanRho;
                        IM_X = (float)(IM_SlopeXH + BBX);
                        IM_Y = (float)(Structure.GeoPts.SlopeOff.Y - (IM_X - Structure.GeoPts.SlopeOff.X) * tanbeta);
                    }
                    //wall & back slopes are in opposite direction, walls steeper
                    else
                    {
                        if (Structure.GeoPts.SlopeToe.X <= BBX)
                            IM_X = (float)((height + (BBX - Structure.GeoPts.SlopeToe.X) * tanbeta) / (tanRho - tanbeta) + BBX);
                        else
                            IM_X = (float)((height - (Structure.GeoPts.SlopeToe.X - BBX) * tanbeta) / (tanRho - tanbeta) + BBX);

                        if (IM_X <= Structure.GeoPts.SlopeToe.X)
                            IM_Y = Structure.GeoPts.SlopeToe.Y;
                        else
                            IM_Y = (float)((IM_X - Structure.GeoPts.SlopeToe.X) * tanbeta + Structure.GeoPts.SlopeToe.Y);
                    }
                }
                else
                {
                    IM_X = (float)(IM_SlopeXH + BBX);
                    IM_Y = Structure.GeoPts.SlopeToe.Y;
                }
            }
            else
            {
                // On this branch a back slope with tanbeta < 0 matches no case, so the result
                // stays at (0, 0).
                if (tanbeta == 0)
                {
                    IM_X = (float)(IM_SlopeXH + BBX);
                    IM_Y = Structure.GeoPts.SlopeToe.Y;
                }
                else if (tanbeta > 0)
                {
                    if ((IM_SlopeXH + BBX) <= Structure.GeoPts.SlopeToe.X)
                    {//intercept at height is before Toe slope X
                        IM_X = (float)(IM_SlopeXH + BBX);
                        IM_Y = Structure.GeoPts.SlopeToe.Y;
                    }
                    else if ((IM_SlopeXH + BBX) >= Structure.GeoPts.SlopeOff.X)
                    {//intercept at height is after Toe slope Offset X
                        // Past SlopeOff the run is worked out from SlopeOff.Y, using the same sign
                        // rule as the first run.
                        IM_SlopeXH = (batter < (Math.PI / 2)) ? -Structure.GeoPts.SlopeOff.Y / tanRho : Structure.GeoPts.SlopeOff.Y / tanRho;
                        IM_X = (float)(IM_SlopeXH + BBX);
                        IM_Y = Structure.GeoPts.SlopeOff.Y;
                    }
                    //wall & back slopes are in the same direction, walls steeper
                    else
                    {
                        // This is the only formula here that adds the two slopes (tanRho +
                        // tanbeta) rather than subtracting them, and BBX is not added back
                        // afterwards.
                        IM_X = (BBX * tanRho - height) / (tanRho + tanbeta);
                        IM_Y = (float)((IM_X - Structure.GeoPts.SlopeToe.X) * tanbeta + Structure.GeoPts.SlopeToe.Y);
                    }
                }
            }
                return new PointF((float)IM_X, (float)IM_Y);
        }

        /// <summary>
        /// Linear interpolates a point between two different known points.
        /// </summary>
        /// <param name="tXY">  Linear is performed in either the X or Y axes. </param>
        /// <param name="value">  Value (X or Y) for the interpolation point.                   </param>
        /// <param name="x0">     Horizontal location "X" of the first known point "P0".         </param>
        /// <param name="x1">     Horizontal location "X" of the second known point "P1".        </param>
        /// <param name="y0">     Vertical location "Y" of the first known point "P0".           </param>
        /// <param name="y1">     Vertical location "Y" of the second known point "P1".          </param>
        /// <returns> The interpolated point. </returns>
        public static double Interpolate(string tXY, double value, double x0, double x1, double y0, double y1)
		{
			// Only the first character of tXY matters, in upper or lower case. "X" solves for x at
			// a given y, and anything else solves for y at a given x. An empty string throws.
			// Example: for y at x = 5 between (0, 0) and (10, 20), the result is 10.
			if (tXY.Substring(0, 1).ToUpper() == "X")
				return (x1 - x0) * (value - y0) / (y1 - y0) + x0;
			else
				return (value - x0) * (y1 - y0) / (x1 - x0) + y0;
		}

        /// <summary>
        /// Converts units of a value from feet into imperial units.
        /// </summary>
        /// <param name="value"> Value in feet. </param>
        /// <returns> Value in imperial units. </returns>
        public static double ConvertUnits_ft_in(double value)
		{
			if (EngUnits)
			{
                // The value is converted only when architectural drawing units are chosen, or euro
                // meters in SI. Otherwise it is returned as it is.
                if (GlobalVar.Preferences.DrawingUnitsUS == TDrawingUnitsUS.Inches)
                {
                    return ft_in(value);
                }
				return value;
			}
			else
			{
				if (GlobalVar.Preferences.DrawingUnitsSI == TDrawingUnitsSI.Millimeter)
				{
					return mt_mm(value);
				}
				return value;
			}
		}

        /// <summary>
        /// Converts units of a value from inches into feet.
        /// </summary>
        /// <param name="value"> Value in its actual unit. </param>
        /// <returns> Value in feet. </returns>
        public static double ConvertUnits_in_ft(double value)
		{
			if (EngUnits)
			{
                if (GlobalVar.Preferences.DrawingUnitsUS == TDrawingUnitsUS.Inches)
                {
                    return in_ft(value);
                }
				return value;
			}
			else
			{
				if (GlobalVar.Preferences.DrawingUnitsSI == TDrawingUnitsSI.Millimeter)
				{
					return mm_mt(value);
				}
				return value;
			}
		}

        /// <summary>
        /// Converts units of a value from milimeters into metrics.
        /// </summary>
        /// <param name="value"> Value in milimeters. </param>
        /// <returns> Value in metrics. </returns>
        public static double ConvertUnits_mm_mt(double value)
		{
            // In euro-meter drawing units the value is returned unchanged. In every other case it
            // is divided by 1000.
            if (GlobalVar.Preferences.DrawingUnitsSI == TDrawingUnitsSI.Millimeter)
			{
				return value;
			}
			return mm_mt(value);
		}

        /// <summary>
        /// Returns the square of a number.
        /// </summary>
        /// <param name="a"> Number value </param>
        /// <returns> Square of "a" value rounded. </returns>
        public static double FindSquare(double a)
        {
            // The square is rounded to the nearest whole number, with midpoints going to the even
            // number by Math.Round's default. For example, 1.5 squared is 2.25, which gives 2.
            return Math.Round(a * a);
        }
    }
	
	/// <summary>
	/// Stores text value and Index of a checkbox item.
	/// </summary>
	public class CheckItem
	{
		public string Text { get; set; }
		public int Index;
		public CheckItem()
		{
			this.Text = "";
			// An Index of -1 marks an item with no index assigned.
			Index = -1;
		}
		/// <summary>
		/// Initializes the Text value and the Index value of a checkbox item.
		/// </summary>
		/// <param name="text"> Text of the checkbox item. </param>
		/// <param name="index"> Index of the checkbox item. </param>
		public CheckItem(string text, int index)
		{
			this.Text = text;
			Index = index;
		}
		/// <summary>
		/// Return the text of a checkbox item.
		/// </summary>
		/// <returns> Text of the chceckbox item. </returns>
		public override string ToString()
		{
			return Text;  //To display Text When items are added to the ListView.
		}
	}

	/// <summary>
	/// Stores each of the parameters for a retail wall company.
	/// </summary>
	public class Vendor
	{
		/// <summary>  Vendor company name. </summary>
		public string CompanyName { get; set; }   
		/// <summary>  Software supplier for design of the SRW. </summary>
		public string SoftwareSupplier { get; set; }   
		/// <summary>  Vendor type code. </summary>
		public char VendorType { get; set; }      
		/// <summary>  Path to the Vendor Key file. </summary>
		public string VendorKey { get; set; }   
		/// <summary>  Block declarations and parameters. </summary>
		public BlockType BlockType { get; set; }   //This variable is not serialized into ini file. It comes from DefaultCompanyFile
		public Vendor() { }
		/// <summary>
		/// Initialize the CompanyName and the VendorType variables.
		/// </summary>
		/// <param name="CompanyName"></param>
		/// <param name="_vtype"></param>
		public Vendor(string CompanyName, char _vtype)
		{
			this.CompanyName = CompanyName;
			VendorType = _vtype;
			// BlockType is set by the caller after construction; it is never loaded from or saved
			// to cSaveItems here.
			BlockType = null;
		}
		/// <summary>
		/// Copy the Vendor object.
		/// </summary>
		/// <param name="source"> Source Vendor. </param>
		public void Copy(Vendor source)
		{
			this.CompanyName = source.CompanyName;
			this.VendorType = source.VendorType;
			this.VendorKey = source.VendorKey;
			this.SoftwareSupplier = source.SoftwareSupplier;
			// BlockType is copied by reference, so both Vendor objects share one BlockType.
			this.BlockType = source.BlockType;
		}
		/// <summary>
		/// Initializes the Vendor object values by using a cSaveItem object.
		/// </summary>
		/// <param name="items"> Stored items in a cSaveItem object. </param>
		public Vendor(cSaveItems items)
		{
			LoadObjectData(items);
		}
		/// <summary>
		/// Load from the file.
		/// </summary>
		/// <param name="items"> Pointer to a file. </param>
		public void LoadObjectData(cSaveItems items)
		{
			// A null items leaves every property as it was.
			if (items != null)
			{
				CompanyName = items.GetValue("CompanyName", "");
				VendorType = items.GetValue("VendorType", ' ');
				VendorKey = items.GetValue("VendorKey", "");
				SoftwareSupplier = items.GetValue("SoftwareSupplier", "");
			}
		}
		/// <summary>
		/// Saves the Vendor object values into a cSaveItem object.
		/// </summary>
		/// <param name="items"> A cSaveItem object. </param>
		public void SaveObjectData(cSaveItems items)
		{
			if (items != null)
			{
				items.AddValue("CompanyName", CompanyName);
				items.AddValue("VendorType", VendorType);
				items.AddValue("VendorKey", VendorKey);
				items.AddValue("SoftwareSupplier", SoftwareSupplier);
			}
		}

	}

    /// <summary>
    /// Retain wall design.
    /// </summary>
    public abstract class WallDesign : Design
    {
        public WallDesign()
        {
        }
        /// <summary>
        /// Initialize the Section  object.
        /// </summary>
        /// <param name="section"></param>
        public WallDesign(AnalysisLibrary.Section section) : base(section)
        {
        }
        /// <summary>
        /// Develop the layer of the soil mass used in horizontal stability indicated by the black line in the output.
        /// </summary>
        /// <returns> List of points for the Outline layer. </returns>
        public DSNLayerData DevelopTopLine()
        {
            DSNLayerData retData = new DSNLayerData(0, "OutLine", WallStructure.ZeroSoil);
            // The first five points are fixed. Each FacePts is given its own index, the index of
            // the previous point and the index of the next one; the first point's previous index
            // is -1.
            retData.FacePt = new List<FacePts>() { new FacePts(0, -1, 1, WallStructure.GeoPts.MinXBottom),                             //0
                                                                                  new FacePts(1, 0, 2, WallStructure.GeoPts.ToeSlopeOffset),                //1
                                                                                  new FacePts(2, 1, 3, WallStructure.GeoPts.ToeSlopeBench),                 //2
                                                                                  new FacePts(3, 2, 4, WallStructure.GeoPts.Embed),                         //3                                                                                                                                                                                    
                                                                                  new FacePts(4, 3, 5, WallStructure.GeoPts.GradeTopFront) };               //4
            // When SlopeToe lies more than one length unit past GradeTop, or the back slope is
            // flat (under 0.001 rad), the outline gets an extra point one unit behind GradeTop at
            // GradeTop's height. Otherwise GradeTop itself is used.
            if (WallStructure.GeoPts.SlopeToe.X > WallStructure.GeoPts.GradeTop.X + Util.ft_mt(1) || Math.Abs(WallStructure.Geometry.SlopeAngle) < .001)
            {//if a long distance from edge, create 45 deg. line at GradeTop
             //if not on sloping wall face, create 45 deg. line at GradeTop
                retData.FacePt.Add(new FacePts(5, 4, 6, new PointF((float)(WallStructure.GeoPts.GradeTop.X + Util.ft_mt(1)), WallStructure.GeoPts.GradeTop.Y)));
            }
            else
            {
                retData.FacePt.Add(new FacePts(5, 4, 6, WallStructure.GeoPts.GradeTop));
            }
            if (WallStructure.GeoPts.SlopeToe.X > WallStructure.GeoPts.GradeTop.X)
            {
                // The point's index is taken from the current count, so the indices stay
                // consecutive however many optional points were added before it. Its previous
                // index is the point just before it.
                retData.FacePt.Add(new FacePts(retData.FacePt.Count, retData.FacePt.Count - 1, retData.FacePt.Count + 1, WallStructure.GeoPts.SlopeToe));
            }
            // SlopeOff is added only when it lies to the right of SlopeToe, so a zero-length slope
            // adds no duplicate point.
            if (WallStructure.GeoPts.SlopeOff.X > WallStructure.GeoPts.SlopeToe.X)
            {
                retData.FacePt.Add(new FacePts(retData.FacePt.Count, retData.FacePt.Count - 1, retData.FacePt.Count + 1, WallStructure.GeoPts.SlopeOff));
            }
            //						outer offset																							
            retData.FacePt.Add(new FacePts(retData.FacePt.Count, retData.FacePt.Count - 1, 0, WallStructure.GeoPts.MaxXBottom));                     //7
            return retData;
        }
    }

}
