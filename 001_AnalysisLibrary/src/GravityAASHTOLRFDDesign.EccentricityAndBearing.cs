/*
 * Computes how far the resultant load sits from the wall's base centre, as a ratio of the base
 * length, checks those ratios against allowable limits, and then computes bearing resistance
 * against bearing pressure. EccentricityLoads writes eccentricities and ratios into
 * WallStructure.OFoS and seisOFoS from moment and vertical-load sums held in the Results data.
 * CalcEccentricity calls it first and then reads those fields, either inline or through
 * EccentricityAtBaseOfBlocks and EccentricityAtFoundationLevel. CalcBearing chains bearing-factor
 * helpers, the two CalcQn helpers and CalcBearingSeismic, all of which share state through
 * WallStructure and the Results data. SetEarthPressures adds soil blocks and runs the force and
 * moment summation steps.
 */
using AnalysisLibrary.Routines;
using System;
using System.Linq;
using System.Text.Json;

namespace AnalysisLibrary
{
    public partial class GravityAASHTOLRFDDesign : GravityAASHTO_17th_Ed
    {
        /// <summary>
        ///     This method calls routines to find the eccentricity of the resultant forces W.R.T. a point at the face of the wall, a point at the toe of the base block, and a point at the heel of the base block, under service conditions, and under extreme event 1 using both mechanically stabilized soil and base block soil
        /// </summary>
        public virtual void EccentricityLoads()
        {
            #region Setup Vars

            // Sums are read from WallStructure.ResultData here, while the bearing methods below
            // fetch theirs through Routines.GetResultsData.
            Results data = WallStructure.ResultData;
            // The row at this index gives the base length used as the divisor for every
            // eccentricity ratio below.
            int basei = Routines.Routines.GetBaseIndex(WallStructure);

            #endregion Setup Vars

            #region Calc Eccentricities

            // When Calc_Levelpd is off, nothing is computed, and every eccentricity field keeps
            // whatever value it already held.
            if (GlobalVar.Calc_Levelpd)
            {
                #region L.P.

                // A concrete pad writes the "F" fields, measured over the pad. The
                // foundation-level check and the concrete-pad branches of CalcBearing read these
                // fields.
                if (WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                    // Pad length adds the front and rear pad widths to the base row; for example,
                    // 4.0 + 0.5 + 0.5 = 5.0, so an eccentricity of 0.6 becomes a ratio of 0.12.
                    double padLength = WallStructure.WallRows[basei].Length + WallStructure.Geometry.LpWidthFront + WallStructure.Geometry.LpWidthRear;

                    // Factored Eccentricities
                    WallStructure.OFoS.EccLRFD_S1aF = CalcEcc(data.SumMomReCLRFD_S1a, data.SumMomDrCLRFD_S1a, data.SumVFndnLRFD_S1AEcc);
                    WallStructure.OFoS.EccLRFD_S1bF = CalcEcc(data.SumMomReCLRFD_S1b, data.SumMomDrCLRFD_S1b, data.SumVFndnLRFD_S1b);
                    WallStructure.OFoS.EccLRFD_ServiceF = CalcEcc(data.SumMomReCLRFD_Service, data.SumMomDrCLRFD_Service, data.SumVFndnLRFD_Service);

                    // Calc Eccentricities
                    WallStructure.OFoS.Eccentricity_S1aF = WallStructure.OFoS.EccLRFD_S1aF / padLength;
                    // These are double divisions, so a zero pad length yields Infinity or NaN
                    // rather than an exception.
                    WallStructure.OFoS.Eccentricity_S1bF = WallStructure.OFoS.EccLRFD_S1bF / padLength;
                    WallStructure.OFoS.Eccentricity_ServiceF = WallStructure.OFoS.EccLRFD_ServiceF / padLength;

                    // Seismic Eccentricities
                    if (WallStructure.Seismic.SeismicOn)
                    {
                        // If any statement in this block throws, the assignments already made keep
                        // their new values, and the catch writes only seisOFoS.Eccentricity_S1a.
                        try
                        {
                            WallStructure.seisOFoS.EccLRFD_S1aF = CalcEcc(data.SumMomReCSLRFD_S1a, data.SumMomDrCSLRFD_S1a, data.SumVsFndnLRFD_S1aSldg);
                            WallStructure.seisOFoS.EccLRFD_S1bF = CalcEcc(data.SumMomReCSLRFD_S1b, data.SumMomDrCSLRFD_S1b, data.SumVsFndnLRFD_S1b);
                            WallStructure.seisOFoS.EccLRFD_Service = CalcEcc(data.SumMomReCSLRFD_Service, data.SumMomDrCSLRFD_Service, data.SumVsFndnLRFD_Service);
                            WallStructure.seisOFoS.Eccentricity_S1aF = WallStructure.seisOFoS.EccLRFD_S1aF / padLength;
                            WallStructure.seisOFoS.Eccentricity_S1bF = WallStructure.seisOFoS.EccLRFD_S1bF / padLength;
                            WallStructure.seisOFoS.Eccentricity_ServiceF = WallStructure.seisOFoS.EccLRFD_Service / padLength;
                            // The Pae and Pir eccentricities are computed inline as the absolute
                            // value of the summed moments over the vertical load, and no ratio is
                            // formed from them. For example, moments 10 and -14 over a load of 20
                            // give |-4/20| = 0.2.
                            WallStructure.seisOFoS.EccLRFD_Pae_S1bF = Math.Abs((data.SumMomReCSLRFD_Pae_S1b + data.SumMomDrCSLRFD_Pae_S1b) / data.SumVsFndnLRFD_Pae_S1bEcc);
                            WallStructure.seisOFoS.EccLRFD_Pir_S1bF = Math.Abs((data.SumMomReCSLRFD_Pir_S1b + data.SumMomDrCSLRFD_Pir_S1b) / data.SumVsFndnLRFD_Pir_S1bEcc);
                        }
                        catch
                        {
                            WallStructure.seisOFoS.Eccentricity_S1a = 0.0;
                        }
                    }
                }

                #endregion L.P.
                else
                #region No L.P.
                {
                    // Factored Eccentricities
                    WallStructure.OFoS.EccLRFD_S1a = CalcEcc(data.SumMomReCLRFD_S1a, data.SumMomDrCLRFD_S1a, data.SumVLRFD_S1aSldng);
                    // Without a concrete pad, the fields without the "F" suffix are written;
                    // EccentricityAtBaseOfBlocks and CalcEccentricity read these.
                    WallStructure.OFoS.EccLRFD_S1b = CalcEcc(data.SumMomReCLRFD_S1b, data.SumMomDrCLRFD_S1b, data.SumVLRFD_S1b);
                    WallStructure.OFoS.EccLRFD_Service = CalcEcc(data.SumMomReCLRFD_Service, data.SumMomDrCLRFD_Service, data.SumVLRFD_Service);

                    // Calc Eccentricities
                    WallStructure.OFoS.Eccentricity_S1a = WallStructure.OFoS.EccLRFD_S1a / WallStructure.WallRows[basei].Length;
                    // Ratios here divide by the base row length alone; for example, an
                    // eccentricity of 0.6 over a length of 4.0 gives 0.15.
                    WallStructure.OFoS.Eccentricity_S1b = WallStructure.OFoS.EccLRFD_S1b / WallStructure.WallRows[basei].Length;
                    WallStructure.OFoS.Eccentricity_Service = WallStructure.OFoS.EccLRFD_Service / WallStructure.WallRows[basei].Length;

                    // Seismic Eccentricities
                    if (WallStructure.Seismic.SeismicOn)
                    {
                        // As in the pad branch, a throw leaves earlier assignments in place, and
                        // the catch resets only Eccentricity_S1a.
                        try
                        {
                            WallStructure.seisOFoS.EccLRFD_S1a = CalcEcc(data.SumMomReCSLRFD_S1a, data.SumMomDrCSLRFD_S1a, data.SumVsFndnLRFD_S1aEcc);
                            WallStructure.seisOFoS.EccLRFD_S1b = CalcEcc(data.SumMomReCSLRFD_S1b, data.SumMomDrCSLRFD_S1b, data.SumVsLRFD_S1b);
                            // In this branch, the Pae and Pir eccentricities go through CalcEcc,
                            // and no ratio is formed for them.
                            WallStructure.seisOFoS.EccLRFD_Pae_S1b = CalcEcc(data.SumMomReCSLRFD_Pae_S1b, data.SumMomDrCSLRFD_Pae_S1b, data.SumVsLRFD_Pae_S1bEcc);
                            WallStructure.seisOFoS.EccLRFD_Pir_S1b = CalcEcc(data.SumMomReCSLRFD_Pir_S1b, data.SumMomDrCSLRFD_Pir_S1b, data.SumVsLRFD_Pir_S1bEcc);
                            WallStructure.seisOFoS.EccLRFD_Service = CalcEcc(data.SumMomReCSLRFD_Service, data.SumMomDrCSLRFD_Service, data.SumVsLRFD_Service);
                            WallStructure.seisOFoS.Eccentricity_S1a = WallStructure.seisOFoS.EccLRFD_S1a / WallStructure.WallRows[basei].Length;
                            WallStructure.seisOFoS.Eccentricity_S1b = WallStructure.seisOFoS.EccLRFD_S1b / WallStructure.WallRows[basei].Length;
                            WallStructure.seisOFoS.Eccentricity_Service = WallStructure.seisOFoS.EccLRFD_Service / WallStructure.WallRows[basei].Length;
                        }
                        catch
                        {
                            WallStructure.seisOFoS.Eccentricity_S1a = 0.0;
                        }
                    }
                }

                #endregion No L.P.
            }

            #endregion Calc Eccentricities
        }

        /// <summary>
        ///     This function checks the eccentricities of the resultant forces at the base of the wall (the block height disregarding the leveling pad and base block embedment).
        /// </summary>
        /// <returns> True if the eccentricities are not too great, false if they are too large.</returns>
        public virtual bool EccentricityAtBaseOfBlocks()
        {
            #region Setup Variables

            // Static limits come from IFoS and seismic limits from seisIFoS. The Wall limits serve
            // the pad branch, and the other limits serve the branch without a pad.
            double eccWall = WallStructure.IFoS.EccentricityWall;
            double eccMech = WallStructure.IFoS.Eccentricity;
            double eccWallSeis = WallStructure.seisIFoS.EccentricityWall;
            double eccMechSeis = WallStructure.seisIFoS.Eccentricity;

            #endregion Setup Variables

            #region Check Eccentricity

            // With no wall rows, every check is skipped, and the method falls through to return
            // true.
            if (WallStructure.WallRows.Count > 0)
            {
                #region No L.P.

                // Without a calculated pad, ratios are compared unrounded against the eccentricity
                // limit. The pad branch rounds to two decimals and uses the wall limits.
                if (!Routines.Routines.GetCalcLevelingPad(WallStructure))
                {
                    // A test fails only for a non-negative ratio above the limit, so a negative
                    // ratio always passes. The first failure returns false at once, and later
                    // tests do not run.
                    if (WallStructure.OFoS.Eccentricity_S1a >= 0 && WallStructure.OFoS.Eccentricity_S1a > eccMech)
                    {
                        return false;
                    }
                    if (WallStructure.OFoS.Eccentricity_S1b >= 0 && WallStructure.OFoS.Eccentricity_S1b > eccMech)
                    {
                        return false;
                    }
                    // Seismic ratios are tested here against the static limit and again below
                    // against the seismic limit, so a ratio must lie within both. For example,
                    // with limits 0.25 and 0.33, a ratio of 0.30 fails here.
                    if (WallStructure.Seismic.SeismicOn)
                    {
                        if (WallStructure.seisOFoS.Eccentricity_S1aF >= 0 && WallStructure.seisOFoS.Eccentricity_S1a > eccMech)
                        {
                            return false;
                        }
                        if (WallStructure.seisOFoS.Eccentricity_S1b >= 0 && WallStructure.seisOFoS.Eccentricity_S1b > eccMech)
                        {
                            return false;
                        }
                    }

                    if (WallStructure.Seismic.SeismicOn)
                    {
                        if (WallStructure.seisOFoS.Eccentricity_S1aF >= 0 && WallStructure.seisOFoS.Eccentricity_S1a > eccMechSeis)
                        {
                            return false;
                        }
                        if (WallStructure.seisOFoS.Eccentricity_S1b >= 0 && WallStructure.seisOFoS.Eccentricity_S1b > eccMechSeis)
                        {
                            return false;
                        }
                        if (WallStructure.seisOFoS.Eccentricity_Pae_S1a >= 0 && WallStructure.seisOFoS.Eccentricity_Pae_S1a > eccMechSeis)
                        {
                            return false;
                        }
                        if (WallStructure.seisOFoS.Eccentricity_Pir_S1a >= 0 && WallStructure.seisOFoS.Eccentricity_Pir_S1a > eccMechSeis)
                        {
                            return false;
                        }
                    }
                }

                #endregion No L.P.
                else
                #region L.P.
                {
                    // Rounding to two places lets small excesses pass. For example, with a limit
                    // of 0.25, a ratio of 0.254 rounds to 0.25 and passes, while 0.256 rounds to
                    // 0.26 and fails.
                    if (WallStructure.OFoS.Eccentricity_S1a >= 0 && Math.Round(WallStructure.OFoS.Eccentricity_S1a, 2) > eccWall)
                    {
                        return false;
                    }
                    if (WallStructure.OFoS.Eccentricity_S1b >= 0 && Math.Round(WallStructure.OFoS.Eccentricity_S1b, 2) > eccWall)
                    {
                        return false;
                    }
                    if (WallStructure.Seismic.SeismicOn)
                    {
                        if (WallStructure.seisOFoS.Eccentricity_S1a >= 0 && Math.Round(WallStructure.seisOFoS.Eccentricity_S1a, 2) > eccWallSeis)
                        {
                            return false;
                        }
                        if (WallStructure.seisOFoS.Eccentricity_S1b >= 0 && Math.Round(WallStructure.seisOFoS.Eccentricity_S1b, 2) > eccWallSeis)
                        {
                            return false;
                        }
                    }

                    // These Pae and Pir checks sit outside the SeismicOn test, so they run for
                    // non-seismic walls too.
                    if (WallStructure.seisOFoS.Eccentricity_Pae_S1a >= 0 && Math.Round(WallStructure.seisOFoS.Eccentricity_Pae_S1a, 2) > eccWallSeis)
                    {
                        return false;
                    }
                    if (WallStructure.seisOFoS.Eccentricity_Pir_S1a >= 0 && Math.Round(WallStructure.seisOFoS.Eccentricity_Pir_S1a, 2) > eccWallSeis)
                    {
                        return false;
                    }
                }

                #endregion L.P.
            }

            #endregion Check Eccentricity

            // Reached only when no test failed or the wall has no rows.
            return true;
        }

        /// <summary>
        ///     This function checks the eccentricities of the resultant forces w.r.t. the base of the wall at the foundation level (block height extended to include the leveling pad and base block embedment).
        /// </summary>
        /// <returns> True if the eccentricities are not too great, false if they are too large.</returns>
        public virtual bool EccentricityAtFoundationLevel()
        {
            #region Setup Variables

            // Only the "F" ratios are checked here, and EccentricityLoads writes those only on its
            // concrete-pad path.
            double eccMech = WallStructure.IFoS.Eccentricity;
            double eccWall = WallStructure.IFoS.EccentricityWall;

            #endregion Setup Variables

            #region Check Eccentricity

            // Each ratio is rounded to two places and must lie within both the wall limit and the
            // eccentricity limit, because the same values are tested again against the other limit
            // further down.
            if (WallStructure.OFoS.Eccentricity_S1aF >= 0 && Math.Round(WallStructure.OFoS.Eccentricity_S1aF, 2) > eccWall)
            {
                return false;
            }
            if (WallStructure.OFoS.Eccentricity_S1bF >= 0 && Math.Round(WallStructure.OFoS.Eccentricity_S1bF, 2) > eccWall)
            {
                return false;
            }
            if (WallStructure.Seismic.SeismicOn)
            {
                if (WallStructure.seisOFoS.Eccentricity_S1aF >= 0 && Math.Round(WallStructure.seisOFoS.Eccentricity_S1aF, 2) > eccWall)
                {
                    return false;
                }
                if (WallStructure.seisOFoS.Eccentricity_S1bF >= 0 && Math.Round(WallStructure.seisOFoS.Eccentricity_S1bF, 2) > eccWall)
                {
                    return false;
                }
            }

            if (WallStructure.OFoS.Eccentricity_S1aF >= 0 && Math.Round(WallStructure.OFoS.Eccentricity_S1aF, 2) > eccMech)
            {
                return false;
            }
            if (WallStructure.OFoS.Eccentricity_S1bF >= 0 && Math.Round(WallStructure.OFoS.Eccentricity_S1bF, 2) > eccMech)
            {
                return false;
            }
            if (WallStructure.Seismic.SeismicOn)
            {
                if (WallStructure.seisOFoS.Eccentricity_S1aF >= 0 && Math.Round(WallStructure.seisOFoS.Eccentricity_S1aF, 2) > eccMech)
                {
                    return false;
                }
                if (WallStructure.seisOFoS.Eccentricity_S1bF >= 0 && Math.Round(WallStructure.seisOFoS.Eccentricity_S1bF, 2) > eccMech)
                {
                    return false;
                }
            }

            #endregion Check Eccentricity

            return true;
        }

        /// <summary>
        ///     This method calculate the eccentricities of the resultant forces under service conditions, under extreme event 1 using both mechanically stabilized soil and base block soil.  It then verifies that they are within acceptable limits.
        /// </summary>
        /// <returns> True if the eccentricities are not too great, false if they are too large</returns>
        public override bool CalcEccentricity()
        {
            // Eccentricities are recomputed first, so every check below uses ratios from the
            // current moment sums.
            EccentricityLoads();

            #region Eccentricity Calculations

            // When GT reports that the height exceeds the design height, the checks run inline and
            // unrounded: static ratios against EccentricityWall and seismic ratios against the
            // seismic eccentricity limit.
            if (Routines.Routines.GT(WallStructure.Geometry.Ht, WallStructure.Geometry.DesignHt))
            {
                // A wall of one row or fewer passes without any eccentricity test.
                if (WallStructure.WallRows.Count <= 1)
                {
                    return true;
                }

                #region Check Eccentricity

                if (WallStructure.OFoS.Eccentricity_S1a >= 0 && Routines.Routines.GT(WallStructure.OFoS.Eccentricity_S1a, WallStructure.IFoS.EccentricityWall))
                {
                    return false;
                }
                if (WallStructure.OFoS.Eccentricity_S1b >= 0 && Routines.Routines.GT(WallStructure.OFoS.Eccentricity_S1b, WallStructure.IFoS.EccentricityWall))
                {
                    return false;
                }
                if (WallStructure.Seismic.SeismicOn)
                {
                    if (WallStructure.seisOFoS.Eccentricity_S1a >= 0 && Routines.Routines.GT(WallStructure.seisOFoS.Eccentricity_S1a, WallStructure.seisIFoS.Eccentricity))
                    {
                        return false;
                    }
                    if (WallStructure.seisOFoS.Eccentricity_S1b >= 0 && Routines.Routines.GT(WallStructure.seisOFoS.Eccentricity_S1b, WallStructure.seisIFoS.Eccentricity))
                    {
                        return false;
                    }
                    if (WallStructure.seisOFoS.Eccentricity_Pae_S1a >= 0 && Routines.Routines.GT(WallStructure.seisOFoS.Eccentricity_Pae_S1a, WallStructure.seisIFoS.Eccentricity))
                    {
                        return false;
                    }
                    if (WallStructure.seisOFoS.Eccentricity_Pir_S1a >= 0 && Routines.Routines.GT(WallStructure.seisOFoS.Eccentricity_Pir_S1a, WallStructure.seisIFoS.Eccentricity))
                    {
                        return false;
                    }
                }

                #endregion Check Eccentricity
            }
            else
            #region Don't Calculate At Full Height
            {
                #region Check Eccentricity

                // Failing at the base of the blocks returns false before the foundation-level
                // check runs.
                if (!EccentricityAtBaseOfBlocks()) // o Eccentricity At Block Bottom (Base of Block) (Toe & Heel) - Serv & 1A - Wall
                {
                    return false;
                }

                // The foundation-level check runs only when a leveling pad is calculated, and its
                // result becomes the return value; otherwise the method returns true.
                if (Routines.Routines.GetCalcLevelingPad(WallStructure))
                {
                    return EccentricityAtFoundationLevel(); // o Eccentricity At Bottom (Base) Of Wall (Toe & Heel) - Serv & 1A - Wall
                }

                #endregion Check Eccentricity
            }

            #endregion Don't Calculate At Full Height

            #endregion Eccentricity Calculations

            return true;
        }

        /// <summary>
        ///     This function calculates the bearing resistance and verifies that it is adequate.
        /// </summary>
        /// <param name="baseLength"> The length of the base of the wall (Length of the base block at the base block pattern, otherwise it is longest block length).</param>
        /// <returns> True if the bearing is adequate, false if it is not.</returns>
        public override bool CalcBearing(double baseLength)
        {
            // Unlike the eccentricity methods, failures only clear this flag, so the seismic
            // bearing values are still computed after a static failure.
            bool ok = true;
            Results data = Routines.Routines.GetResultsData(WallStructure);

            // Get bearing capacity based upon soil strengths
            CalcBearingFactors(data);

            // The embedment depth feeds the depth and water corrections and the depth term of each
            // resistance.
            double depthEmbedment = GetWallEmbedment();
            double pad_width = baseLength;
            // The length is always ten times the width and is passed only to the shape factors.
            // For example, a width of 1.2 gives 12.0, a width-to-length ratio of 0.1.
            double pad_length = 10.0 * pad_width;

            // Shape Factors
            CalcShapeFactors(pad_width, pad_length);

            // Depth Correction
            DepthCorrectionFactor(depthEmbedment, pad_width);

            // Adjust Bearing Factors
            CalcModifiedBearingFactors();

            // Water Correction Factor
            WaterCorrectionFactor(depthEmbedment, pad_width);

            // Event 1 S1
            if (WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                // Resistance chooses its eccentricity by LevelingPad type, while the pressures
                // below choose by GetCalcLevelingPad. When the two agree, the same Myerhoff width
                // appears in both resistance and pressure.
                CalcQnForS1b(depthEmbedment, GravityDesign.GetMyerhoffWidth(WallStructure, pad_width, WallStructure.OFoS.EccLRFD_S1bF, WallStructure.Geometry.LpThickness));
            }
            else
            {
                CalcQnForS1b(depthEmbedment, GravityDesign.GetMyerhoffWidth(WallStructure, pad_width, WallStructure.OFoS.EccLRFD_S1b, WallStructure.Geometry.LpThickness));
            }

            // Q of Service
            if (WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                CalcQnForService(depthEmbedment, GravityDesign.GetMyerhoffWidth(WallStructure, pad_width, WallStructure.OFoS.EccLRFD_ServiceF, WallStructure.Geometry.LpThickness));
            }
            else
            {
                CalcQnForService(depthEmbedment, GravityDesign.GetMyerhoffWidth(WallStructure, pad_width, WallStructure.OFoS.EccLRFD_Service, WallStructure.Geometry.LpThickness));
            }

            // o Bearing
            if (Routines.Routines.GetCalcLevelingPad(WallStructure))
            {
                // Pressure is the factored vertical load over the Myerhoff width; for example, a
                // load of 300 over a width of 2.4 gives 125.
                WallStructure.BearingLRFD_S1b = data.SumVFndnLRFD_S1b / GravityDesign.GetMyerhoffWidth(WallStructure, pad_width, WallStructure.OFoS.EccLRFD_S1bF, WallStructure.Geometry.LpThickness);
                WallStructure.BearingLRFD_Service = data.SumVFndnLRFD_Service / GravityDesign.GetMyerhoffWidth(WallStructure, pad_width, WallStructure.OFoS.EccLRFD_ServiceF, WallStructure.Geometry.LpThickness);
            }
            else
            {
                WallStructure.BearingLRFD_S1b = data.SumVFndnLRFD_S1b / GravityDesign.GetMyerhoffWidth(WallStructure, pad_width, WallStructure.OFoS.EccLRFD_S1b, WallStructure.Geometry.LpThickness);
                WallStructure.BearingLRFD_Service = data.SumVFndnLRFD_Service / GravityDesign.GetMyerhoffWidth(WallStructure, pad_width, WallStructure.OFoS.EccLRFD_Service, WallStructure.Geometry.LpThickness);
            }

            // Factor Of Safety
            WallStructure.OFoS.BearingLRFD_S1b = WallStructure.QrS1b / WallStructure.BearingLRFD_S1b;

            // The stored value is the resistance-to-pressure ratio; for example, 250 / 125 = 2.0.
            // With a positive allowable bearing, the check fails when the allowable is below that
            // ratio; otherwise the ratio must reach 1.0.
            if (WallStructure.FoundationSoil.AllowableBearing > 0)
            {
                if (WallStructure.FoundationSoil.AllowableBearing < WallStructure.OFoS.BearingLRFD_S1b)
                {
                    ok = false;
                }
            }
            else
            {
                // For example, a ratio of 0.95 fails, and exactly 1.0 passes.
                if (WallStructure.OFoS.BearingLRFD_S1b < 1.0)
                {
                    ok = false;
                }
            }

            // Seismic Bearing check
            if (WallStructure.Seismic.SeismicOn)
            {
                // The seismic check receives the strength ratio and the service pressure in the
                // bearing parameter slots. Inside, neither is read.
                CalcBearingSeismic(pad_width, WallStructure.Geometry.LpThickness, depthEmbedment, WallStructure.OFoS.BearingLRFD_S1b, WallStructure.BearingLRFD_Service);

                // The seismic ratio set by CalcBearingSeismic is tested by the same rule as the
                // static one.
                if (WallStructure.FoundationSoil.AllowableBearing > 0)
                {
                    if (WallStructure.FoundationSoil.AllowableBearing < WallStructure.seisOFoS.BearingLRFD_S1b)
                    {
                        ok = false;
                    }
                }
                else
                {
                    if (WallStructure.seisOFoS.BearingLRFD_S1b < 1.0)
                    {
                        ok = false;
                    }
                }
            }

            // The result is true only if no static or seismic check cleared the flag.
            return ok;
        }

        /// <summary>
        /// Nominal resistance is c·Ncm + D·γ·Nqm·Cwq + 0.5·γ·B'·Ngm·Cwg, scaled by RfGbr[0]. The
        /// factors come from the Results data, and CalcBearing calls this method after its factor
        /// and water-correction steps. For example, with c = 0, D = 1, γ = 0.12, Nqm = 20, B' = 2,
        /// Ngm = 25, and both water factors 1, the sum is 2.4 + 3.0 = 5.4.
        /// </summary>
        private void CalcQnForS1b(double pad_depth, double myerhoffWidth)
        {
            Results data = Routines.Routines.GetResultsData(WallStructure);

            WallStructure.QrS1b = WallStructure.FoundationSoil.Coh * data.Ncm + pad_depth * WallStructure.FoundationSoil.Gamma * data.Nqm * data.Cwq + 0.5 * WallStructure.FoundationSoil.Gamma * myerhoffWidth * data.Ngm * data.Cwg;

            WallStructure.QrS1b *= WallStructure.LoadFactors.RfGbr[0];
        }

        /// <summary>
        /// Differs from the S1b resistance in two ways: the unit-weight term is also multiplied by
        /// DepthCorrectionFactor, and the result is scaled by RfGbr[2].
        /// </summary>
        private void CalcQnForService(double pad_depth, double myerhoffWidth)
        {
            Results data = Routines.Routines.GetResultsData(WallStructure);

            WallStructure.QrService = WallStructure.FoundationSoil.Coh * data.Ncm + pad_depth * WallStructure.FoundationSoil.Gamma * data.Nqm * data.Cwq + 0.5 * WallStructure.FoundationSoil.Gamma * myerhoffWidth * data.Ngm * data.DepthCorrectionFactor * data.Cwg;

            WallStructure.QrService *= WallStructure.LoadFactors.RfGbr[2];
        }

        /// <summary>
        ///     The function calculates the seismic bearing capacity and it's Factor of Safety.
        /// </summary>
        private double CalcBearingSeismic(double pad_width, double pad_depth, double depthEmbedment, double bearingS1b, double bearingService)
        {
            double modWidth = 0.0;
            Results data = Routines.Routines.GetResultsData(WallStructure);
            if (WallStructure.Seismic.SeismicOn)
            {
                #region Seismic Bearing

                // Seismic allowable bearing
                if (WallStructure.FoundationSoil.AllowableBearing > 0)
                {
                    // The seismic allowable rescales the static allowable from factor 0 to factor
                    // 1; for example, 4.0 / 0.65 × 1.0 ≈ 6.15. When the static allowable is not
                    // positive, the seismic allowable keeps its previous value, which the override
                    // below still tests.
                    WallStructure.FoundationSoil.AllowableBearingSeis = WallStructure.FoundationSoil.AllowableBearing / WallStructure.LoadFactors.RfGbr[0] * WallStructure.LoadFactors.RfGbr[1];
                }

                // Eccentricity for Seismic Bearing
                double effectiveWidth = 0.0;
                double effectiveLength = 0.0;
                double effectiveLengthPae = 0.0;
                double effectiveLengthPir = 0.0;

                // Effective length is the last row's length minus twice a positive eccentricity;
                // for example, 3.0 − 2 × 0.4 = 2.2. An eccentricity of zero or less keeps the full
                // length. An empty row list throws here when indexing.
                effectiveLengthPae = WallStructure.seisOFoS.EccLRFD_Pae_S1b > 0 ? (WallStructure.WallRows[WallStructure.WallRows.Count - 1].Length - 2.0 * WallStructure.seisOFoS.EccLRFD_Pae_S1b) : WallStructure.WallRows[WallStructure.WallRows.Count - 1].Length;
                effectiveLengthPir = WallStructure.seisOFoS.EccLRFD_Pir_S1b > 0 ? (WallStructure.WallRows[WallStructure.WallRows.Count - 1].Length - 2.0 * WallStructure.seisOFoS.EccLRFD_Pir_S1b) : WallStructure.WallRows[WallStructure.WallRows.Count - 1].Length;

                // The shorter of the Pae and Pir lengths drives the water correction and the
                // unit-weight term of every seismic resistance.
                effectiveLength = Math.Min(effectiveLengthPae, effectiveLengthPir);

                // The water correction is recomputed with the effective length in place of the pad
                // width used earlier in CalcBearing.
                WaterCorrectionFactor(depthEmbedment, effectiveLength);

                // Seismic Internal Sliding
                effectiveWidth = WallStructure.seisOFoS.EccLRFD_S1b > 0 ? (WallStructure.WallRows[WallStructure.WallRows.Count - 1].Length + WallStructure.Geometry.LpThickness - 2.0 * WallStructure.seisOFoS.EccLRFD_S1b) : WallStructure.WallRows[WallStructure.WallRows.Count - 1].Length;

                // Water takes priority over the width comparison. When water is present, neither
                // the active nor the inertial seismic resistance is set in this call; the factor
                // below reads QrsS1b instead.
                if (WallStructure.Geometry.Water)
                {
                    WallStructure.QrsS1b = (WallStructure.FoundationSoil.Coh * data.Ncm + (pad_depth + depthEmbedment) * WallStructure.FoundationSoil.Gamma * data.Nqm * data.Cwq + 0.5 * WallStructure.FoundationSoil.Gamma * effectiveLength * data.Ngm * data.Cwg) * WallStructure.LoadFactors.RfBr[1];
                }
                else if (effectiveWidth < effectiveLengthPir)
                {
                    // Only one of the three seismic resistances is assigned per call; which one
                    // depends on water and on the width-versus-Pir-length comparison. This form
                    // omits the water factors Cwq and Cwg.
                    WallStructure.Qrs_Pae_S1b = (WallStructure.FoundationSoil.Coh * data.Ncm + (pad_depth + depthEmbedment) * WallStructure.FoundationSoil.Gamma * data.Nqm + 0.5 * WallStructure.FoundationSoil.Gamma * effectiveLength * data.Ngm) * WallStructure.LoadFactors.RfBr[1];
                }
                else
                {
                    WallStructure.Qrs_Pir_S1b = (WallStructure.FoundationSoil.Coh * data.Ncm + (pad_depth + depthEmbedment) * WallStructure.FoundationSoil.Gamma * data.Nqm + 0.5 * WallStructure.FoundationSoil.Gamma * effectiveLength * data.Ngm) * WallStructure.LoadFactors.RfBr[1];
                }

                // Seismic Service
                WallStructure.QrsService = (WallStructure.FoundationSoil.Coh * data.Ncm + (pad_depth + depthEmbedment) * WallStructure.FoundationSoil.Gamma * data.Nqm * data.Cwq + 0.5 * WallStructure.FoundationSoil.Gamma * effectiveLength * data.Ngm * data.Cwg) * WallStructure.LoadFactors.RfBr[2];

                // A positive seismic allowable replaces all four computed seismic resistances with
                // that single value.
                if (WallStructure.FoundationSoil.AllowableBearingSeis > 0)
                {
                    WallStructure.QrsS1b = WallStructure.FoundationSoil.AllowableBearingSeis;
                    WallStructure.Qrs_Pae_S1b = WallStructure.FoundationSoil.AllowableBearingSeis;
                    WallStructure.Qrs_Pir_S1b = WallStructure.FoundationSoil.AllowableBearingSeis;
                    WallStructure.QrsService = WallStructure.FoundationSoil.AllowableBearingSeis;
                }

                // Soil Bearing
                if (WallStructure.LevelingPad == LevelingPdTypes.lpConcrete && WallStructure.Geometry.LpThickness >= GlobalVar.Preferences.LvlPadLimit)
                {
                    // For a concrete pad at least LvlPadLimit thick, the width is the pad's bottom
                    // span minus twice the eccentricity plus the pad thickness; for example, 4.5 −
                    // 0.0 − 2 × 0.3 + 0.5 = 4.4.
                    WallStructure.sBearingLRFD_S1b = WallStructure.ResultData.SumVsFndnLRFD_S1b / (WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.GeoPts.BottomFrontLvlPd.X - 2.0 * WallStructure.OFoS.EccLRFD_S1bF + pad_depth);
                    WallStructure.sBearingLRFD_Service = WallStructure.ResultData.SumVsFndnLRFD_Service / (WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.GeoPts.BottomFrontLvlPd.X - 2.0 * WallStructure.OFoS.EccLRFD_ServiceF + pad_depth);
                }
                else
                {
                    // Otherwise, the width starts from the X of the bottom back point, with the
                    // non-pad eccentricities.
                    WallStructure.sBearingLRFD_S1b = WallStructure.ResultData.SumVsFndnLRFD_S1b / (WallStructure.GeoPts.BottomBack.X - 2.0 * WallStructure.OFoS.EccLRFD_S1b + pad_depth);
                    WallStructure.sBearingLRFD_Service = WallStructure.ResultData.SumVsFndnLRFD_Service / (WallStructure.GeoPts.BottomBack.X - 2.0 * WallStructure.OFoS.EccLRFD_Service + pad_depth);
                }

                // Factor Of Safety
                if (WallStructure.Geometry.Water)
                {
                    // The same water and width conditions as above select the resistance, so the
                    // ratio reads the value assigned in this call.
                    WallStructure.seisOFoS.BearingLRFD_S1b = WallStructure.QrsS1b / WallStructure.sBearingLRFD_S1b;
                }
                else if (effectiveWidth < effectiveLengthPir)
                {
                    WallStructure.seisOFoS.BearingLRFD_S1b = WallStructure.Qrs_Pae_S1b / WallStructure.sBearingLRFD_S1b;
                }
                else
                {
                    WallStructure.seisOFoS.BearingLRFD_S1b = WallStructure.Qrs_Pir_S1b / WallStructure.sBearingLRFD_S1b;
                }

                // The seismic service ratio always uses QrsService, whether it was computed or
                // overridden by the seismic allowable.
                WallStructure.seisOFoS.BearingLRFD_Service = WallStructure.QrsService / WallStructure.sBearingLRFD_Service;

                #endregion Seismic Bearing
            }

            return modWidth;
        }

        /// <summary>
        ///     This commands calculates the Active Earth Pressure (Pa), Active Earth Pressure Due to Surcharge (Pa Surcharge) & Vertical External Soil Loads At the Rear of the Base Block
        /// </summary>
        public override void SetEarthPressures()
        {
            // Soil blocks are added to the section before any force or pressure step runs.
            Routines.Routines.AddSoilBlocks(this.Section, this.WallStructure);

            #region Mechanically Stabilized Soil

            CalcEarthForces(this.WallStructure);

            if (this.WallStructure.Seismic.SeismicOn)
            {
                // Seismic active pressure is computed only for seismic walls, after the static
                // earth forces.
                this.WallStructure.ExternalEP.CalcSeismicPa();
            }

            // The steps run from block weights and force totals, through centres of mass and lever
            // lengths, to moments and their sums.
            CalcWeights(); // from blocks
            CalcVerticals(); // sum 
            CalcHorizontals(); // sum
            CalcCenterOfMassBlock(); // sumS
            CalcCenterOfMassSoil2(); // sumS
            CalcCenterOfMassSoil0(); // sumS
            CalcLengths();
            CalcLengthsCenter();
            CalcMoments();
            CalcMomentsCenter();
            SumForces();
            SumMoments();
            SumMomentsCenter();
            #endregion Mechanically Stabilized Soil
        }
    }
}
