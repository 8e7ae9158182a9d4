/*
 * Adds the LRFD 6th edition eccentricity and seismic bearing rules to the AASHTO LRFD gravity
 * design. CalcEccentricity first runs EccentricityLoads, which computes eccentricities at the
 * block base and, for a concrete leveling pad, at the pad base. It then turns these into ratios of
 * base length and tests them against the wall or foundation limit, depending on whether the design
 * height is below the full height. CalcBearing runs the inherited bearing check and, with seismic
 * on, derives a seismic allowable bearing and applies a water correction for the bearing width.
 */
using AnalysisLibrary.Routines;
using AnalysisLibrary;

namespace AnalysisLibrary
{
    /// <summary>
    /// Gravity AASHTO LRFD 6th Edition design class:
    /// </summary>
    public class Gravity_LRFD_6th_Ed : GravityAASHTOLRFDDesign
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="section"></param>
        public Gravity_LRFD_6th_Ed(Section section) : base(section)
        {
            // Set design method to this method
            Section.DesignMethod = TDesignMethod.LRFD_6th_Ed;
        }

        /// <summary>
        /// Setup seismic force
        /// </summary>
        public override void SetupSeismic()
        {
            WallStructure.Seismic.FKh_global = WallStructure.Seismic.FKhext;
        }

        /// <summary>
        /// Calc eccentric loads:
        /// </summary>
        public override void EccentricityLoads()
        {
            // Capacity of wall - Eccentricity from sumMoTilting and sumV:
            CalcEccentricLoadsAtBaseOfBlock();

            // Capacity of leveling pad - eccentricity from sumMoTilting and sumVFndn:
            if (WallStructure.LevelingPad == LevelingPdTypes.lpConcrete) CalcEccentricLoadsAtBaseOfLevelingPad();
        }


        /// <summary>
        /// Calc eccentric loads for block section
        /// </summary>
        private void CalcEccentricLoadsAtBaseOfBlock()
        {
            // Get results:
            Results results = Routines.Routines.GetResultsData(WallStructure);

            // Get base index:
            int baseIndex = Routines.Routines.GetBaseIndex(WallStructure);

            // Each eccentricity comes from CalcEcc on the resisting moment, driving moment and
            // vertical sum of the same load case. Dividing by the base row's length gives the
            // ratio checked later; for example, 0.3 over a 1.2 row gives 0.25.
            WallStructure.OFoS.EccLRFD_S1a = CalcEcc(results.SumMomReCLRFD_S1a, results.SumMomDrCLRFD_S1a, results.SumVLRFD_S1aEcc);
            WallStructure.OFoS.EccLRFD_S1b = CalcEcc(results.SumMomReCLRFD_S1b, results.SumMomDrCLRFD_S1b, results.SumVLRFD_S1b);
            WallStructure.OFoS.EccLRFD_Service = CalcEcc(results.SumMomReCLRFD_Service, results.SumMomDrCLRFD_Service, results.SumVLRFD_Service);

            WallStructure.OFoS.Eccentricity_S1a = WallStructure.OFoS.EccLRFD_S1a / WallStructure.WallRows[baseIndex].Length;
            WallStructure.OFoS.Eccentricity_S1b = WallStructure.OFoS.EccLRFD_S1b / WallStructure.WallRows[baseIndex].Length;
            WallStructure.OFoS.Eccentricity_Service = WallStructure.OFoS.EccLRFD_Service / WallStructure.WallRows[baseIndex].Length;

            // Seismic seccentricity:
            if (!WallStructure.Seismic.SeismicOn) return;

            // Backfill seismic:
            try
            {
                WallStructure.seisOFoS.EccLRFD_Pae_S1a = CalcEcc(results.SumMomReCSLRFD_Pae_S1a, results.SumMomDrCSLRFD_Pae_S1a, results.SumVsLRFD_Pae_S1aEcc);
                WallStructure.seisOFoS.EccLRFD_Pir_S1a = CalcEcc(results.SumMomReCSLRFD_Pir_S1a, results.SumMomDrCSLRFD_Pir_S1a, results.SumVsLRFD_Pir_S1aEcc);

                WallStructure.seisOFoS.Eccentricity_Pae_S1a = WallStructure.seisOFoS.EccLRFD_Pae_S1a / WallStructure.WallRows[baseIndex].Length;
                WallStructure.seisOFoS.Eccentricity_Pir_S1a = WallStructure.seisOFoS.EccLRFD_Pir_S1a / WallStructure.WallRows[baseIndex].Length;
                // seisOFoS.Eccentricity is set here to the larger S1a ratio and is then
                // overwritten below by the larger S1b ratio, so the S1b value is what remains.
                WallStructure.seisOFoS.Eccentricity = System.Math.Max(WallStructure.seisOFoS.Eccentricity_Pae_S1a, WallStructure.seisOFoS.Eccentricity_Pir_S1a);

                WallStructure.seisOFoS.EccLRFD_Pae_S1b = CalcEcc(results.SumMomReCSLRFD_Pae_S1b, results.SumMomDrCSLRFD_Pae_S1b, results.SumVsLRFD_Pae_S1bEcc);
                WallStructure.seisOFoS.EccLRFD_Pir_S1b = CalcEcc(results.SumMomReCSLRFD_Pir_S1b, results.SumMomDrCSLRFD_Pir_S1b, results.SumVsLRFD_Pir_S1bEcc);

                WallStructure.seisOFoS.Eccentricity_Pae_S1b = WallStructure.seisOFoS.EccLRFD_Pae_S1b / WallStructure.WallRows[baseIndex].Length;
                WallStructure.seisOFoS.Eccentricity_Pir_S1b = WallStructure.seisOFoS.EccLRFD_Pir_S1b / WallStructure.WallRows[baseIndex].Length;
                WallStructure.seisOFoS.Eccentricity = System.Math.Max(WallStructure.seisOFoS.Eccentricity_Pae_S1b, WallStructure.seisOFoS.Eccentricity_Pir_S1b);
            }
            catch
            {
                // If anything in the seismic block throws, only the seismic S1a ratio is reset to
                // zero, and values set before the exception stay.
                WallStructure.seisOFoS.Eccentricity_S1a = 0.0;
            }
        }


        /// <summary>
        /// Calc eccentric loads for leveling pad section
        /// </summary>
        private void CalcEccentricLoadsAtBaseOfLevelingPad()
        {
            double baseWidth;
            // Get results:
            Results results = Routines.Routines.GetResultsData(WallStructure);

            // Overturning factor of safety:
            if (Routines.Routines.GetCalcLevelingPad(WallStructure))
            {
                // When pad calculation applies, the base width includes the front and rear pad
                // widths; for example, a 1.0 row with 0.15 on each side gives 1.3.
                baseWidth = WallStructure.WallRows[WallStructure.WallRows.Count - 1].Length + WallStructure.Geometry.LpWidthFront + WallStructure.Geometry.LpWidthRear;
            }
            else
            {
                baseWidth = WallStructure.WallRows[WallStructure.WallRows.Count - 1].Length;
            }
            WallStructure.OFoS.EccLRFD_S1aF = CalcEcc(results.SumMomReCLRFD_S1a, results.SumMomDrCLRFD_S1a, results.SumVFndnLRFD_S1AEcc);
            WallStructure.OFoS.EccLRFD_S1bF = CalcEcc(results.SumMomReCLRFD_S1b, results.SumMomDrCLRFD_S1b, results.SumVFndnLRFD_S1b);
            WallStructure.OFoS.EccLRFD_ServiceF = CalcEcc(results.SumMomReCLRFD_Service, results.SumMomDrCLRFD_Service, results.SumVFndnLRFD_Service);

            WallStructure.OFoS.Eccentricity_S1aF = WallStructure.OFoS.EccLRFD_S1aF / baseWidth;
            WallStructure.OFoS.Eccentricity_S1bF = WallStructure.OFoS.EccLRFD_S1bF / baseWidth;
            WallStructure.OFoS.Eccentricity_ServiceF = WallStructure.OFoS.EccLRFD_ServiceF / baseWidth;

            // Seismic eccentricity:
            if (!WallStructure.Seismic.SeismicOn) return;

            // Backfill seismic:
            try
            {
                // The seismic pad eccentricities use the foundation vertical sums, and their
                // ratios are taken over the same base width as the static ones.
                WallStructure.seisOFoS.EccLRFD_Pae_S1aF = CalcEcc(results.SumMomReCSLRFD_Pae_S1a, results.SumMomDrCSLRFD_Pae_S1a, results.SumVsFndnLRFD_Pae_S1aEcc);
                WallStructure.seisOFoS.EccLRFD_Pir_S1aF = CalcEcc(results.SumMomReCSLRFD_Pir_S1a, results.SumMomDrCSLRFD_Pir_S1a, results.SumVsFndnLRFD_Pir_S1aEcc);

                WallStructure.seisOFoS.Eccentricity_Pae_S1aF = WallStructure.seisOFoS.EccLRFD_Pae_S1aF / baseWidth;
                WallStructure.seisOFoS.Eccentricity_Pir_S1aF = WallStructure.seisOFoS.EccLRFD_Pir_S1aF / baseWidth;
            }
            catch
            {
                WallStructure.seisOFoS.Eccentricity_S1a = 0.0;
            }
        }


        /// <summary>
        /// Calc eccentricity:
        /// </summary>
        /// <returns></returns>
        public override bool CalcEccentricity()
        {
            // Starts false, so the result passes only when one of the limit tests below sets it.
            bool returnValue = false;

            // Eccentricity:
            EccentricityLoads();

            // Base Index:
            int lastRowIndex = WallStructure.WallRows.Count - 1;
            // In the non-pad branch the static ratios use the row at baseIndex, while the seismic
            // ratios below use the last row.
            int baseIndex = Routines.Routines.GetBaseIndex(WallStructure);

            // Overturning factor of safety:
            if (Routines.Routines.GetCalcLevelingPad(WallStructure))
            {
                // With pad calculation, OFoS.Eccentricity holds the S1a eccentricity itself rather
                // than a ratio, and the no-surcharge value is the S1b eccentricity over the last
                // row's length.
                WallStructure.OFoS.Eccentricity = WallStructure.OFoS.EccLRFD_S1a;
                if (WallStructure.LevelingPad == LevelingPdTypes.lpNone || WallStructure.Geometry.LpThickness < Util.ft_mt(1.0))
                    WallStructure.OFoS.EccentricityNoSurcharge = WallStructure.OFoS.EccLRFD_S1b / WallStructure.WallRows[lastRowIndex].Length;
                else
                    WallStructure.OFoS.EccentricityNoSurcharge = WallStructure.OFoS.EccLRFD_S1b / WallStructure.WallRows[lastRowIndex].Length;
            }
            else
            {
                WallStructure.OFoS.Eccentricity_S1a = WallStructure.OFoS.EccLRFD_S1a / WallStructure.WallRows[baseIndex].Length;
                WallStructure.OFoS.Eccentricity_S1b = WallStructure.OFoS.EccLRFD_S1b / WallStructure.WallRows[baseIndex].Length;
            }

            // Seismic eccentricity:
            if (WallStructure.Seismic.SeismicOn)
            {
                // Exceptions while forming the seismic ratios are caught and ignored, leaving
                // earlier values in place.
                try
                {
                    WallStructure.seisOFoS.Eccentricity_S1a = WallStructure.seisOFoS.EccLRFD_S1a / WallStructure.WallRows[lastRowIndex].Length;
                    WallStructure.seisOFoS.Eccentricity_S1b = WallStructure.seisOFoS.EccLRFD_S1b / WallStructure.WallRows[lastRowIndex].Length;
                    WallStructure.seisOFoS.Eccentricity_Pae_S1a = WallStructure.seisOFoS.EccLRFD_Pae_S1a / WallStructure.WallRows[lastRowIndex].Length;
                    WallStructure.seisOFoS.Eccentricity_Pir_S1a = WallStructure.seisOFoS.EccLRFD_Pir_S1a / WallStructure.WallRows[lastRowIndex].Length;
                    WallStructure.seisOFoS.Eccentricity_Pae_S1b = WallStructure.seisOFoS.EccLRFD_Pae_S1b / WallStructure.WallRows[lastRowIndex].Length;
                    WallStructure.seisOFoS.Eccentricity_Pir_S1b = WallStructure.seisOFoS.EccLRFD_Pir_S1b / WallStructure.WallRows[lastRowIndex].Length;
                }
                catch
                {
                }
            }

            // Combination 1:
            if (Routines.Routines.LT(WallStructure.Geometry.DesignHt, WallStructure.Geometry.Ht))
            {
                // Below the full height, the static S1a ratio and, with seismic on, both seismic
                // S1a ratios must be within EccentricityWall.
                if (WallStructure.OFoS.Eccentricity_S1a <= WallStructure.IFoS.EccentricityWall) returnValue = true;
                if (WallStructure.Seismic.SeismicOn)
                {
                    if (returnValue)
                    {
                        if (WallStructure.seisOFoS.Eccentricity_Pae_S1a > WallStructure.IFoS.EccentricityWall) returnValue = false;
                        if (returnValue && WallStructure.seisOFoS.Eccentricity_Pir_S1a > WallStructure.IFoS.EccentricityWall) returnValue = false;
                    }
                }
            }
            else
            {
                // At full height only the static S1a ratio is tested. It is compared with the
                // foundation limit Eccentricity when there is no pad or the pad is thinner than
                // Util.ft_mt(1.0), and with EccentricityWall otherwise.
                if (WallStructure.LevelingPad == LevelingPdTypes.lpNone || WallStructure.Geometry.LpThickness < Util.ft_mt(1.0))
                {
                    if (!returnValue && WallStructure.OFoS.Eccentricity_S1a <= WallStructure.IFoS.Eccentricity) returnValue = true;
                }
                else
                {
                    if (!returnValue && WallStructure.OFoS.Eccentricity_S1a <= WallStructure.IFoS.EccentricityWall) returnValue = true;
                }
            }
            return returnValue;
        }


        /// <summary>
        /// Calc bearing pressure at base:
        /// </summary>
        /// <returns></returns>
        public override bool CalcBearing(double baseLength)
        {
            // The inherited result is returned unchanged; the seismic block only stores values.
            bool returnValue = base.CalcBearing(baseLength);

            // Seismic:
            if (WallStructure.Seismic.SeismicOn)
            {
                // Allowable Bearing:
                if (WallStructure.FoundationSoil.AllowableBearing > 0.0)
                {
                    // The seismic allowable bearing rescales the static value by the ratio of the
                    // two resistance factors; for example, 200 with factors of 0.65 and 1.0 gives
                    // about 307.7.
                    WallStructure.FoundationSoil.AllowableBearingSeis = WallStructure.FoundationSoil.AllowableBearing / WallStructure.LoadFactors.RfGbr[0] * WallStructure.LoadFactors.RfGbr[1];
                }

                double bearingWidth;
                double embed = 0.0;
                double baseRowLength = WallStructure.WallRows[WallStructure.WallRows.Count - 1].Length;
                double lpThickness = WallStructure.Geometry.LpThickness;
                // Embedment is used only when the ZeroEmbedment preference is off; otherwise it
                // stays 0.
                if (!GlobalVar.Preferences.ZeroEmbedment) embed = WallStructure.Geometry.Embed;
                // With no pad, the bearing width adds the pad thickness to the base row. A pad at
                // least LvlPadLimit thick adds its front and rear widths instead, and a thinner
                // pad adds its thickness; for example, a 1.0 row on a 0.15 pad below the limit
                // gives 1.15.
                if (WallStructure.LevelingPad == LevelingPdTypes.lpNone) bearingWidth = baseRowLength + lpThickness;
                else if (WallStructure.Geometry.LpThickness >= GlobalVar.Preferences.LvlPadLimit)
                    bearingWidth = baseRowLength + WallStructure.Geometry.LpWidthFront + WallStructure.Geometry.LpWidthRear;
                else bearingWidth = baseRowLength + lpThickness;

                // Water factor:
                WaterCorrectionFactor(embed, bearingWidth);
            }
            return returnValue;
        }
    }
}
