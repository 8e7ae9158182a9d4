/*
 * Adds seismic bearing checks to the 6th-edition gravity wall design and tags the section with the
 * 7th-edition design method. CalcBearing runs the inherited bearing check first, then, when
 * seismic is on, evaluates two seismic cases, Pae and Pir. For each case it works out an effective
 * base width, a groundwater-reduced bearing capacity and an applied bearing stress. It writes
 * these to WallStructure and its seisOFoS object, and it passes only if the base check passed and
 * both seismic capacity-to-stress ratios are at least 1.0.
 */
namespace AnalysisLibrary
{
    /// <summary>
    /// Gravity AASHTO LRFD 7th Edition design class:
    /// </summary>
    public class Gravity_LRFD_7th_Ed : Gravity_LRFD_6th_Ed
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="section"></param>
        public Gravity_LRFD_7th_Ed(Section section) : base(section)
        {
            // Set design method to this method
            Section.DesignMethod = TDesignMethod.LRFD_7th_Ed;
        }


        /// <summary>
        /// Calc bearing pressure at base:
        /// </summary>
        /// <returns></returns>
        public override bool CalcBearing(double baseLength)
        {
            // The static result is kept and combined at the end, so a static failure still fails
            // the call even when the seismic checks pass.
            bool returnValue = base.CalcBearing(baseLength);

            // Seismic: Ver 8.2.1.4:
            if (WallStructure.Seismic.SeismicOn)
            {
                // The N-factors read here (Ncm, Nqm, Ngm) feed the capacity formula below only
                // when no allowable seismic bearing is given.
                Results data = Routines.Routines.GetResultsData(WallStructure);
                int lastRowIndex = WallStructure.WallRows.Count - 1;
                double maxEffWidth, effWidthPae, effWidthPir;
                double lpThickness = WallStructure.Geometry.LpThickness;
                double baseRowLength = WallStructure.WallRows[lastRowIndex].Length;
                // These defaults use the base row length plus pad thickness less twice each case's
                // eccentricity, and they stand when the leveling pad matches neither branch below.
                double bearingWidth = baseRowLength + lpThickness;
                effWidthPae = bearingWidth - 2.0 * WallStructure.seisOFoS.EccLRFD_Pae_S1b;
                effWidthPir = bearingWidth - 2.0 * WallStructure.seisOFoS.EccLRFD_Pir_S1b;

                double embed;
                // With the ZeroEmbedment preference, only the capacity's surcharge depth drops
                // embedment; the water depth dGf below still uses Geometry.Embed.
                if (GlobalVar.Preferences.ZeroEmbedment) embed = 0.0;
                else embed = WallStructure.Geometry.Embed;

                // Having no pad, or a concrete pad thinner than LvlPadLimit, bears on the row
                // width plus pad thickness with the S1b eccentricities.
                if (WallStructure.LevelingPad == LevelingPdTypes.lpNone ||
                    (WallStructure.LevelingPad == LevelingPdTypes.lpConcrete && WallStructure.Geometry.LpThickness < GlobalVar.Preferences.LvlPadLimit))
                {
                    bearingWidth = baseRowLength + lpThickness;
                    effWidthPae = bearingWidth - 2.0 * WallStructure.seisOFoS.EccLRFD_Pae_S1b;
                    effWidthPir = bearingWidth - 2.0 * WallStructure.seisOFoS.EccLRFD_Pir_S1b;
                }
                else if (WallStructure.LevelingPad == LevelingPdTypes.lpConcrete && WallStructure.Geometry.LpThickness >= GlobalVar.Preferences.LvlPadLimit)
                {
                    // A concrete pad at or above LvlPadLimit bears on its full width (row plus
                    // front and rear overhangs) and uses the pad-level S1bF eccentricities.
                    bearingWidth = baseRowLength + WallStructure.Geometry.LpWidthFront + WallStructure.Geometry.LpWidthRear;
                    effWidthPae = bearingWidth - 2.0 * WallStructure.seisOFoS.EccLRFD_Pae_S1bF;
                    effWidthPir = bearingWidth - 2.0 * WallStructure.seisOFoS.EccLRFD_Pir_S1bF;
                }

                // maxEffWidth takes the larger effective width and is used only as the depth scale
                // in the water reduction.
                maxEffWidth = System.Math.Max(effWidthPae, effWidthPir);

                // Both water factors start at 1.0, meaning no reduction when Geometry.Water is
                // off.
                double nc, nqwi;
                nc = 1.0;
                nqwi = 1.0;
                if (WallStructure.Geometry.Water)
                {
                    double zi;
                    // dGf is the foundation depth (embedment plus pad thickness) that scales the
                    // water reductions.
                    double dGf = WallStructure.Geometry.Embed + WallStructure.Geometry.LpThickness;
                    if (WallStructure.Geometry.ElevFront >= -dGf)
                    {
                        // A front water elevation not below -dGf halves the width term's factor,
                        // and nqwi is then reduced by how far the water rises above -dGf.
                        nc = 0.5;
                        if (WallStructure.Geometry.ElevFront <= -dGf) nqwi = 1.0;
                        else
                        {
                            // For example, dGf = 2 and ElevFront = -1 give zi = 1 and nqwi = 0.75,
                            // while ElevFront at 0 or higher caps zi at dGf for nqwi = 0.5.
                            zi = dGf + WallStructure.Geometry.ElevFront;
                            if (zi > dGf) zi = dGf;
                            nqwi = 1.0 - 0.5 * (zi / dGf);
                            if (nqwi > 1.0) nqwi = 1.0;
                        }
                    }
                    else if (WallStructure.Geometry.ElevFront < -dGf)
                    {
                        // Deeper water raises nc linearly from 0.5, capped at 1.0 once the water
                        // lies maxEffWidth or more below dGf.
                        nc = 0.5 + 0.5 * ((-WallStructure.Geometry.ElevFront - dGf) / maxEffWidth);
                        if (nc > 1.0) nc = 1.0;
                    }
                    else if (WallStructure.Geometry.ElevFront == dGf) nqwi = 0.5;
                    else
                    {
                        zi = WallStructure.Geometry.ElevFront;
                        nqwi = 1.0 - 0.5 * (zi / dGf);
                        if (nqwi > 1.0) nqwi = 1.0;
                    }
                }

                // A positive user-given seismic allowable bearing replaces the computed capacity
                // for both cases.
                if (WallStructure.FoundationSoil.AllowableBearingSeis > 0.0)
                {
                    WallStructure.Qrs_Pae_S1b = WallStructure.FoundationSoil.AllowableBearingSeis;
                    WallStructure.Qrs_Pir_S1b = WallStructure.FoundationSoil.AllowableBearingSeis;
                }
                else
                {
                    // Capacity is cohesion times Ncm, plus surcharge (pad plus embedment depth
                    // times Gamma) times Nqm and nqwi, plus half Gamma times effective width times
                    // Ngm and nc, all scaled by RfBr[1].
                    WallStructure.Qrs_Pae_S1b = (WallStructure.FoundationSoil.Coh * data.Ncm + (lpThickness + embed) * WallStructure.FoundationSoil.Gamma * data.Nqm * nqwi + 0.5 * WallStructure.FoundationSoil.Gamma * effWidthPae * data.Ngm * nc) * WallStructure.LoadFactors.RfBr[1];

                    WallStructure.Qrs_Pir_S1b = (WallStructure.FoundationSoil.Coh * data.Ncm + (lpThickness + embed) * WallStructure.FoundationSoil.Gamma * data.Nqm * nqwi + 0.5 * WallStructure.FoundationSoil.Gamma * effWidthPir * data.Ngm * nc) * WallStructure.LoadFactors.RfBr[1];
                }

                if (WallStructure.LevelingPad == LevelingPdTypes.lpConcrete && WallStructure.Geometry.LpThickness >= GlobalVar.Preferences.LvlPadLimit)
                {
                    // For a thick pad the applied stress divides the eccentric vertical load by
                    // the pad bottom width, from front to back X, less twice the S1bF
                    // eccentricity.
                    WallStructure.sBearingLRFD_Pae_S1b = WallStructure.ResultData.SumVsFndnLRFD_Pae_S1bEcc / (WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.GeoPts.BottomFrontLvlPd.X - 2.0 * WallStructure.seisOFoS.EccLRFD_Pae_S1bF);
                    WallStructure.sBearingLRFD_Pir_S1b = WallStructure.ResultData.SumVsFndnLRFD_Pir_S1bEcc / (WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.GeoPts.BottomFrontLvlPd.X - 2.0 * WallStructure.seisOFoS.EccLRFD_Pir_S1bF);
                }
                else
                {
                    // Otherwise the width is the base's bottom-back X plus pad thickness, less
                    // twice the S1b eccentricity.
                    WallStructure.sBearingLRFD_Pae_S1b = WallStructure.ResultData.SumVsFndnLRFD_Pae_S1bEcc / (WallStructure.GeoPts.BottomBack.X - 2.0 * WallStructure.seisOFoS.EccLRFD_Pae_S1b + lpThickness);
                    WallStructure.sBearingLRFD_Pir_S1b = WallStructure.ResultData.SumVsFndnLRFD_Pir_S1bEcc / (WallStructure.GeoPts.BottomBack.X - 2.0 * WallStructure.seisOFoS.EccLRFD_Pir_S1b + lpThickness);
                }

                // Each ratio is capacity over applied stress; a value below 1.0 fails that case.
                WallStructure.seisOFoS.BearingLRFD_Pae_S1b = WallStructure.Qrs_Pae_S1b / WallStructure.sBearingLRFD_Pae_S1b;
                WallStructure.seisOFoS.BearingLRFD_Pir_S1b = WallStructure.Qrs_Pir_S1b / WallStructure.sBearingLRFD_Pir_S1b;
                if (WallStructure.seisOFoS.BearingLRFD_Pae_S1b < 1.0 || WallStructure.seisOFoS.BearingLRFD_Pir_S1b < 1.0 || !returnValue) return false;
            }
            // With seismic off, or when all seismic ratios pass, the result is just the inherited
            // check.
            return returnValue;
        }
    }
}
