/*
 * Applies load factors to a layer's stored tension components, then sizes reinforcement layers one
 * at a time. AddLoadFactors multiplies each component by a factor from WallStructure.LoadFactors
 * and sums them into Tmax, Tmax_cn and Tmax_po, and with seismic on also into Srs_tn and Srs_po.
 * TestLayer loops: it sets the vertical section, refills components through CalcGridPressure,
 * scales them by VertSection/Rc, works out the allowable and connection capacities, and asks
 * TensionOk. On failure it swaps in the grid from GetNextGrid and tries again. CalcSeismicTension
 * spreads a dynamic force evenly over every layer. Each method changes WallStructure.Reinforcing
 * entries in place with *=, so a second call on the same layer applies its factors a second time.
 */
using System;

namespace AnalysisLibrary
{
    public partial class ReinDesignAASHTO_LRFD_6th_Ed : ReinDesignAASHTO_17th_Ed
    {
        /// <summary>
        /// Factors the layer at idx in place, then builds its sums. Index 0 of each factor array
        /// feeds the static sums and index 2 feeds the seismic terms. At idx 0 neither connection
        /// branch runs, so Tmax_cn for the first layer keeps whatever value it already had.
        /// </summary>
        public virtual void AddLoadFactors(int idx)
        {
            // The NhiDesign preference picks GdEv for the earth-pressure and slope terms, and GdEh
            // otherwise.
            if (GlobalVar.Preferences.NhiDesign)
            {
                WallStructure.Reinforcing[idx].Tmax_Pa *= WallStructure.LoadFactors.GdEv[0];
                WallStructure.Reinforcing[idx].Tmax_Pqslp *= WallStructure.LoadFactors.GdEv[0];
            }
            else
            {
                WallStructure.Reinforcing[idx].Tmax_Pa *= WallStructure.LoadFactors.GdEh[0];
                WallStructure.Reinforcing[idx].Tmax_Pqslp *= WallStructure.LoadFactors.GdEh[0];
            }
            // The three water components are factored only when the Water flag is set and the back
            // water elevation is above 0. Tmax_Paw2 is factored here but appears in none of the
            // sums below.
            if (WallStructure.Geometry.Water && WallStructure.GeoPts.W_ElevBack.Y > 0)
            {
                WallStructure.Reinforcing[idx].Tmax_Paw1 *= WallStructure.LoadFactors.GdEh[0];
                WallStructure.Reinforcing[idx].Tmax_Paw2 *= WallStructure.LoadFactors.GdEh[0];
                WallStructure.Reinforcing[idx].Tmax_Paw3 *= WallStructure.LoadFactors.GdEh[0];
            }
            // The live-load terms use GdEv under NhiDesign and GdLl otherwise. Their TmaxCn_
            // copies are taken after factoring, and CalcSeismicTension later subtracts those
            // copies from Tmax.
            if (GlobalVar.Preferences.NhiDesign)
            {
                WallStructure.Reinforcing[idx].Tmax_Pqll *= WallStructure.LoadFactors.GdEv[0];
                WallStructure.Reinforcing[idx].TmaxCn_Pqll = WallStructure.Reinforcing[idx].Tmax_Pqll;
                WallStructure.Reinforcing[idx].Tmax_Pqll2 *= WallStructure.LoadFactors.GdEv[0];
                WallStructure.Reinforcing[idx].TmaxCn_Pqll2 = WallStructure.Reinforcing[idx].Tmax_Pqll2;
            }
            else
            {
                WallStructure.Reinforcing[idx].Tmax_Pqll *= WallStructure.LoadFactors.GdLl[0];
                WallStructure.Reinforcing[idx].TmaxCn_Pqll = WallStructure.Reinforcing[idx].Tmax_Pqll;
                WallStructure.Reinforcing[idx].Tmax_Pqll2 *= WallStructure.LoadFactors.GdLl[0];
                WallStructure.Reinforcing[idx].TmaxCn_Pqll2 = WallStructure.Reinforcing[idx].Tmax_Pqll2;
            }
            WallStructure.Reinforcing[idx].Tmax_Pqdl *= WallStructure.LoadFactors.GdEs[0];
            WallStructure.Reinforcing[idx].TmaxCn_Pqdl = WallStructure.Reinforcing[idx].Tmax_Pqdl;
            WallStructure.Reinforcing[idx].Tmax_Pqdl2 *= WallStructure.LoadFactors.GdEs[0];
            WallStructure.Reinforcing[idx].TmaxCn_Pqdl2 = WallStructure.Reinforcing[idx].Tmax_Pqdl2;
            // Tmax_PqUnformdl always takes GdEv, whatever the preference.
            WallStructure.Reinforcing[idx].Tmax_PqUnformdl *= WallStructure.LoadFactors.GdEv[0];
            WallStructure.Reinforcing[idx].TmaxCn_PqUnformdl = WallStructure.Reinforcing[idx].Tmax_PqUnformdl;
            // With water above the base, the water terms Paw1 and Paw3 stand in for Pa and Pqslp
            // in both sums.
            if (Routines.Routines.CheckForWaterAboveBase(WallStructure))
            {
                WallStructure.Reinforcing[idx].Tmax = WallStructure.Reinforcing[idx].Tmax_Paw1
                                                      + WallStructure.Reinforcing[idx].Tmax_Paw3
                                                      + WallStructure.Reinforcing[idx].Tmax_Pqll
                                                      + WallStructure.Reinforcing[idx].Tmax_Pqll2
                                                      + WallStructure.Reinforcing[idx].Tmax_Pqdl
                                                      + WallStructure.Reinforcing[idx].Tmax_Pqdl2
                                                      + WallStructure.Reinforcing[idx].Tmax_PqUnformdl;
                // A plain previous layer leaves the whole Tmax on this layer's connection. An
                // intermediate previous layer shares it: a Tmax of 10 gives Tmax_cn = 5 here and 5
                // on the layer below.
                if (idx > 0 && !WallStructure.Reinforcing[idx - 1].Intermediate)
                {
                    WallStructure.Reinforcing[idx].Tmax_cn = WallStructure.Reinforcing[idx].Tmax;
                }
                else if (idx > 0)
                {
                    WallStructure.Reinforcing[idx].Tmax_cn = WallStructure.Reinforcing[idx].Tmax / 2;
                    WallStructure.Reinforcing[idx - 1].Tmax_cn = WallStructure.Reinforcing[idx].Tmax / 2;
                }
                // Tmax_po equals Tmax without the two live-load terms.
                WallStructure.Reinforcing[idx].Tmax_po = WallStructure.Reinforcing[idx].Tmax_Paw1
                                                         + WallStructure.Reinforcing[idx].Tmax_Paw3
                                                         + WallStructure.Reinforcing[idx].Tmax_Pqdl
                                                         + WallStructure.Reinforcing[idx].Tmax_Pqdl2
                                                         + WallStructure.Reinforcing[idx].Tmax_PqUnformdl;
            }
            else
            {
                WallStructure.Reinforcing[idx].Tmax = WallStructure.Reinforcing[idx].Tmax_Pa
                                                      + WallStructure.Reinforcing[idx].Tmax_Pqslp
                                                      + WallStructure.Reinforcing[idx].Tmax_Pqll
                                                      + WallStructure.Reinforcing[idx].Tmax_Pqll2
                                                      + WallStructure.Reinforcing[idx].Tmax_Pqdl
                                                      + WallStructure.Reinforcing[idx].Tmax_Pqdl2
                                                      + WallStructure.Reinforcing[idx].Tmax_PqUnformdl;
                if (idx > 0 && !WallStructure.Reinforcing[idx - 1].Intermediate)
                {
                    WallStructure.Reinforcing[idx].Tmax_cn = WallStructure.Reinforcing[idx].Tmax;
                }
                else if (idx > 0)
                {
                    WallStructure.Reinforcing[idx].Tmax_cn = WallStructure.Reinforcing[idx].Tmax / 2;
                    WallStructure.Reinforcing[idx - 1].Tmax_cn = WallStructure.Reinforcing[idx].Tmax / 2;
                }
                WallStructure.Reinforcing[idx].Tmax_po = WallStructure.Reinforcing[idx].Tmax_Pa
                                                         + WallStructure.Reinforcing[idx].Tmax_Pqslp
                                                         + WallStructure.Reinforcing[idx].Tmax_Pqdl
                                                         + WallStructure.Reinforcing[idx].Tmax_Pqdl2
                                                         + WallStructure.Reinforcing[idx].Tmax_PqUnformdl;
            }
            // The rest applies only to seismic runs.
            if (!WallStructure.Seismic.SeismicOn)
                return;
            if (GlobalVar.Preferences.NhiDesign)
            {
                // These Tult_ live-load terms are factored with index 2 and replace the Tmax_
                // live-load terms in Srs_tn.
                WallStructure.Reinforcing[idx].Tult_Pqll *= WallStructure.LoadFactors.GdEv[2];
                WallStructure.Reinforcing[idx].Tult_Pqll2 *= WallStructure.LoadFactors.GdEv[2];
            }
            else
            {
                WallStructure.Reinforcing[idx].Tult_Pqll *= WallStructure.LoadFactors.GdLl[2];
                WallStructure.Reinforcing[idx].Tult_Pqll2 *= WallStructure.LoadFactors.GdLl[2];
            }
            // Both seismic sums use Pa and Pqslp even when water is present, unlike the static
            // sums above.
            WallStructure.Reinforcing[idx].Srs_tn = WallStructure.Reinforcing[idx].Tmax_Pa
                                                    + WallStructure.Reinforcing[idx].Tmax_Pqslp
                                                    + WallStructure.Reinforcing[idx].Tult_Pqll
                                                    + WallStructure.Reinforcing[idx].Tult_Pqll2
                                                    + WallStructure.Reinforcing[idx].Tmax_Pqdl
                                                    + WallStructure.Reinforcing[idx].Tmax_Pqdl2
                                                    + WallStructure.Reinforcing[idx].Tmax_PqUnformdl;
            WallStructure.Reinforcing[idx].Srs_po = WallStructure.Reinforcing[idx].Tmax_Pa
                                                    + WallStructure.Reinforcing[idx].Tmax_Pqslp
                                                    + WallStructure.Reinforcing[idx].Tmax_Pqdl
                                                    + WallStructure.Reinforcing[idx].Tmax_Pqdl2
                                                    + WallStructure.Reinforcing[idx].Tmax_PqUnformdl;
        }
        /// <summary>
        /// Sizes the layer at Idx. Each failed pass swaps in the next grid and recomputes the
        /// tensions. Returns true once the layer is accepted, and false when Abort is set, no
        /// connection record exists or no stronger grid remains.
        /// </summary>
        public override bool TestLayer()
        {

            // Each pass either returns or swaps the grid and repeats. The loop exits without
            // returning only when Abort is already set.
            while (!Abort)
            {
                // These calls set VertSection and VertCenter, which every scaling step below
                // reads, so they must run first on every pass, including after a grid swap.
                SetVerticalSection();
                SetVerticalSectionIntermediate();
                // The extra weight is reset on each pass. It stays 0 unless water is above the
                // base, the layer lies below the back water and the back water is higher than the
                // front.
                var blockBuoyantWeight = 0.0;
                if (Routines.Routines.CheckForWaterAboveBase(WallStructure))
                {
                    if (WallStructure.Reinforcing[Idx].ReinOrigin.Y < WallStructure.GeoPts.W_ElevBack.Y)
                    {
                        if (WallStructure.GeoPts.W_ElevBack.Y > WallStructure.GeoPts.W_ElevFront.Y)
                        {

                            // The water head is measured from the back water down to the higher of
                            // the layer and the front water. Example: back at 3.0 and front at 1.0
                            // gives (3.0 − 2.0)·GammaWater for a layer at 2.0, and (3.0 −
                            // 1.0)·GammaWater for a layer at 0.5.
                            if (WallStructure.GeoPts.W_ElevFront.Y < WallStructure.Reinforcing[Idx].ReinOrigin.Y)
                                blockBuoyantWeight = (WallStructure.GeoPts.W_ElevBack.Y - WallStructure.Reinforcing[Idx].ReinOrigin.Y) *
                                                     GlobalVar.GammaWater;
                            else
                                blockBuoyantWeight = (WallStructure.GeoPts.W_ElevBack.Y - WallStructure.GeoPts.W_ElevFront.Y) *
                                                     GlobalVar.GammaWater;


                        }

                        // The layer's Tmax_Water is set from the same weight converted by
                        // VertSection/Rc. It is 0 when the back water is not higher than the
                        // front.
                        WallStructure.Reinforcing[Idx].Tmax_Water = blockBuoyantWeight
                                                                    * WallStructure.Reinforcing[Idx].VertSection
                                                                    / WallStructure.Reinforcing[Idx].Rc;
                    }
                    else
                    {
                        // A layer at or above the back water carries no water tension. Without
                        // water above the base, Tmax_Water is left untouched.
                        WallStructure.Reinforcing[Idx].Tmax_Water = 0;
                    }
               }

                // This call refills this layer's component tensions at its vertical centre, and
                // the sums below read them.
                CalcGridPressure(WallStructure.Reinforcing[Idx].VertCenter, WallStructure.Seismic.SeismicOn,
                    WallStructure.Reinforcing[Idx]);
                if (Routines.Routines.CheckForWaterAboveBase(WallStructure))
                {
                    // A positive Paw3 selects the Paw3 form. Otherwise Paw1 is used, and Paw3,
                    // which is not positive there, still enters Tmax_po. All three forms subtract
                    // Tmax_PaC.
                    if (WallStructure.Reinforcing[Idx].Tmax_Paw3 > 0)
                    {
                        WallStructure.Reinforcing[Idx].Tmax = WallStructure.Reinforcing[Idx].Tmax_Paw3
                                                              + WallStructure.Reinforcing[Idx].Tmax_Pqslp
                                                              + WallStructure.Reinforcing[Idx].Tmax_Pqll
                                                              + WallStructure.Reinforcing[Idx].Tmax_Pqll2
                                                              + WallStructure.Reinforcing[Idx].Tmax_Pqdl
                                                              + WallStructure.Reinforcing[Idx].Tmax_Pqdl2
                                                              + WallStructure.Reinforcing[Idx].Tmax_PqUnformdl
                                                              - WallStructure.Reinforcing[Idx].Tmax_PaC;
                        WallStructure.Reinforcing[Idx].Tmax_po = WallStructure.Reinforcing[Idx].Tmax_Paw3
                                                                 + WallStructure.Reinforcing[Idx].Tmax_Pqslp
                                                                 + WallStructure.Reinforcing[Idx].Tmax_Pqdl
                                                                 + WallStructure.Reinforcing[Idx].Tmax_Pqdl2
                                                                 + WallStructure.Reinforcing[Idx].Tmax_PqUnformdl
                                                                 - WallStructure.Reinforcing[Idx].Tmax_PaC;
                        // Any Tmax_cn set in these branches is assigned again after the
                        // VertSection/Rc scaling below.
                        if (Idx > 0
                            && WallStructure.Reinforcing[Idx - 1].Intermediate)
                        {
                            WallStructure.Reinforcing[Idx].Tmax_cn = WallStructure.Reinforcing[Idx].Tmax / 2;
                            WallStructure.Reinforcing[Idx - 1].Tmax_cn = WallStructure.Reinforcing[Idx].Tmax_cn;
                        }
                    }
                    else
                    {
                        WallStructure.Reinforcing[Idx].Tmax = WallStructure.Reinforcing[Idx].Tmax_Paw1
                                                              + WallStructure.Reinforcing[Idx].Tmax_Pqslp
                                                              + WallStructure.Reinforcing[Idx].Tmax_Pqll
                                                              + WallStructure.Reinforcing[Idx].Tmax_Pqll2
                                                              + WallStructure.Reinforcing[Idx].Tmax_Pqdl
                                                              + WallStructure.Reinforcing[Idx].Tmax_Pqdl2
                                                              + WallStructure.Reinforcing[Idx].Tmax_PqUnformdl
                                                              - WallStructure.Reinforcing[Idx].Tmax_PaC;
                        WallStructure.Reinforcing[Idx].Tmax_po = WallStructure.Reinforcing[Idx].Tmax_Paw1
                                                                 + WallStructure.Reinforcing[Idx].Tmax_Paw3
                                                                 + WallStructure.Reinforcing[Idx].Tmax_Pqslp
                                                                 + WallStructure.Reinforcing[Idx].Tmax_Pqdl
                                                                 + WallStructure.Reinforcing[Idx].Tmax_Pqdl2
                                                                 + WallStructure.Reinforcing[Idx].Tmax_PqUnformdl
                                                                 - WallStructure.Reinforcing[Idx].Tmax_PaC;
                        if (Idx > 0
                            && WallStructure.Reinforcing[Idx - 1].Intermediate)
                        {
                            WallStructure.Reinforcing[Idx].Tmax_cn = WallStructure.Reinforcing[Idx].Tmax / 2;
                            WallStructure.Reinforcing[Idx - 1].Tmax_cn = WallStructure.Reinforcing[Idx].Tmax_cn;
                        }
                    }
                }
                else
                {
                    WallStructure.Reinforcing[Idx].Tmax = WallStructure.Reinforcing[Idx].Tmax_Pa
                                                          + WallStructure.Reinforcing[Idx].Tmax_Pqslp
                                                          + WallStructure.Reinforcing[Idx].Tmax_Pqll
                                                          + WallStructure.Reinforcing[Idx].Tmax_Pqll2
                                                          + WallStructure.Reinforcing[Idx].Tmax_Pqdl
                                                          + WallStructure.Reinforcing[Idx].Tmax_Pqdl2
                                                          + WallStructure.Reinforcing[Idx].Tmax_PqUnformdl
                                                          - WallStructure.Reinforcing[Idx].Tmax_PaC;
                    WallStructure.Reinforcing[Idx].Tmax_po = WallStructure.Reinforcing[Idx].Tmax_Pa
                                                             + WallStructure.Reinforcing[Idx].Tmax_Pqslp
                                                             + WallStructure.Reinforcing[Idx].Tmax_Pqdl
                                                             + WallStructure.Reinforcing[Idx].Tmax_Pqdl2
                                                             + WallStructure.Reinforcing[Idx].Tmax_PqUnformdl
                                                             - WallStructure.Reinforcing[Idx].Tmax_PaC;
                    if (Idx > 0
                        && WallStructure.Reinforcing[Idx - 1].Intermediate)
                    {
                        WallStructure.Reinforcing[Idx].Tmax_cn = WallStructure.Reinforcing[Idx].Tmax / 2;
                        WallStructure.Reinforcing[Idx - 1].Tmax_cn = WallStructure.Reinforcing[Idx].Tmax_cn;
                    }
                }
                // The buoyant block weight is added before scaling, so it is converted by
                // VertSection/Rc along with the rest of Tmax.
                WallStructure.Reinforcing[Idx].Tmax += blockBuoyantWeight;
                WallStructure.Reinforcing[Idx].Srt_po += blockBuoyantWeight;
                // Tmax is converted to the layer's share. Example: Tmax 10 with VertSection 0.6
                // and Rc 1.0 becomes 6.
                WallStructure.Reinforcing[Idx].Tmax *= WallStructure.Reinforcing[Idx].VertSection
                                                       / WallStructure.Reinforcing[Idx].Rc;
                // An intermediate layer below takes half, so 6 gives 3 here and 3 below. Otherwise
                // this layer keeps all of it.
                if (Idx > 0
                    && WallStructure.Reinforcing[Idx - 1].Intermediate)
                {
                    WallStructure.Reinforcing[Idx].Tmax_cn = WallStructure.Reinforcing[Idx].Tmax / 2;
                    WallStructure.Reinforcing[Idx - 1].Tmax_cn = WallStructure.Reinforcing[Idx].Tmax / 2;
                }
                else
                {
                    WallStructure.Reinforcing[Idx].Tmax_cn = WallStructure.Reinforcing[Idx].Tmax;
                }
                // Every component and TmaxCn_ copy is scaled by the same ratio, so later
                // subtractions such as Tmax − TmaxCn_Pqll compare values in the same units.
                WallStructure.Reinforcing[Idx].Tmax_Pqslp *= WallStructure.Reinforcing[Idx].VertSection
                                                             / WallStructure.Reinforcing[Idx].Rc;
                WallStructure.Reinforcing[Idx].Tmax_po *= WallStructure.Reinforcing[Idx].VertSection
                                                          / WallStructure.Reinforcing[Idx].Rc;
                WallStructure.Reinforcing[Idx].Tmax_Pa *= WallStructure.Reinforcing[Idx].VertSection
                                                          / WallStructure.Reinforcing[Idx].Rc;
                WallStructure.Reinforcing[Idx].Tmax_Paw1 *= WallStructure.Reinforcing[Idx].VertSection
                                                            / WallStructure.Reinforcing[Idx].Rc;
                WallStructure.Reinforcing[Idx].Tmax_Paw2 *= WallStructure.Reinforcing[Idx].VertSection
                                                            / WallStructure.Reinforcing[Idx].Rc;
                WallStructure.Reinforcing[Idx].Tmax_Paw3 *= WallStructure.Reinforcing[Idx].VertSection
                                                            / WallStructure.Reinforcing[Idx].Rc;
                WallStructure.Reinforcing[Idx].Tmax_Pqll *= WallStructure.Reinforcing[Idx].VertSection
                                                            / WallStructure.Reinforcing[Idx].Rc;
                WallStructure.Reinforcing[Idx].TmaxCn_Pqll *= WallStructure.Reinforcing[Idx].VertSection
                                                              / WallStructure.Reinforcing[Idx].Rc;
                WallStructure.Reinforcing[Idx].Tmax_Pqll2 *= WallStructure.Reinforcing[Idx].VertSection
                                                             / WallStructure.Reinforcing[Idx].Rc;
                WallStructure.Reinforcing[Idx].TmaxCn_Pqll2 *= WallStructure.Reinforcing[Idx].VertSection
                                                               / WallStructure.Reinforcing[Idx].Rc;
                WallStructure.Reinforcing[Idx].Tmax_Pqdl *= WallStructure.Reinforcing[Idx].VertSection
                                                            / WallStructure.Reinforcing[Idx].Rc;
                WallStructure.Reinforcing[Idx].TmaxCn_Pqdl *= WallStructure.Reinforcing[Idx].VertSection
                                                              / WallStructure.Reinforcing[Idx].Rc;
                WallStructure.Reinforcing[Idx].Tmax_Pqdl2 *= WallStructure.Reinforcing[Idx].VertSection
                                                             / WallStructure.Reinforcing[Idx].Rc;
                WallStructure.Reinforcing[Idx].TmaxCn_Pqdl2 *= WallStructure.Reinforcing[Idx].VertSection
                                                               / WallStructure.Reinforcing[Idx].Rc;
                WallStructure.Reinforcing[Idx].Tmax_PqUnformdl *= WallStructure.Reinforcing[Idx].VertSection
                                                                  / WallStructure.Reinforcing[Idx].Rc;
                WallStructure.Reinforcing[Idx].TmaxCn_PqUnformdl *= WallStructure.Reinforcing[Idx].VertSection
                                                                    / WallStructure.Reinforcing[Idx].Rc;
                WallStructure.Reinforcing[Idx].Tmax_PaC *= WallStructure.Reinforcing[Idx].VertSection
                                                           / WallStructure.Reinforcing[Idx].Rc;
                WallStructure.Reinforcing[Idx].TmaxCn_PaC *= WallStructure.Reinforcing[Idx].VertSection
                                                             / WallStructure.Reinforcing[Idx].Rc;
                // CalcSeismicTension recomputes seismic values for all layers. Then this layer's
                // Srs_po is multiplied by RF_d·RF_id·RFcr, divided by RfPo[1] and converted by
                // VertSection/Rc.
                if (WallStructure.Seismic.SeismicOn)
                {
                    CalcSeismicTension();
                    WallStructure.Reinforcing[Idx].Srs_po *= WallStructure.Reinforcing[Idx].RF_d
                                                             * WallStructure.Reinforcing[Idx].RF_id
                                                             * WallStructure.Reinforcing[Idx].RFcr
                                                             / WallStructure.LoadFactors.RfPo[1];
                    WallStructure.Reinforcing[Idx].Srs_po *= WallStructure.Reinforcing[Idx].VertSection
                                                             / WallStructure.Reinforcing[Idx].Rc;
                }

                _ = WallStructure.InternalEP.FRho;
                _ = WallStructure.InternalEP.FKa;
                // Pa is the internal force FPa times this layer's VertSection.
                WallStructure.Reinforcing[Idx].Ka = WallStructure.InternalEP.FKa;
                WallStructure.Reinforcing[Idx].Pa = WallStructure.InternalEP.FPa * WallStructure.Reinforcing[Idx].VertSection;
                var blockWeight = 0.0;
                var weightOfBlock = 0.0;
                var weightOfGravel = 0.0;
                // The loop adds up the wall rows down to this layer's depth. It stops at the first
                // row whose depth below the top, Ht − origin Y rounded to 2 decimals, exceeds
                // LayerDepth. Rows after that row are never counted, and a row at exactly the
                // layer depth is included. Example: Ht 3.0, LayerDepth 1.2 and row origins 2.8,
                // 2.2, 1.6 count the first two rows.
                foreach (var wr in WallStructure.WallRows)
                {
                    if (Math.Round(WallStructure.Geometry.Ht - wr.Blocks[0].BlockOrigin.Y, 2) >
                        Math.Round(LayerDepth, 2))
                        break;

                    // With water, the buoyant unit weights from Routines replace the dry
                    // densities.
                    if (WallStructure.Geometry.Water)
                    {
                        // Rows designed by unit mass add concrete and gravel separately. Other
                        // rows use Height_M·Length and add no gravel.
                        if (wr.DesignedByUnitMass)
                        {
                            weightOfBlock += wr.Concrete_Vol * Routines.Routines.GetBlockBouyantWeight(WallStructure, wr);
                            weightOfGravel += wr.Granular_V * Routines.Routines.GetGravelBouyantWeight(WallStructure, wr);
                        }
                        else
                        {
                            weightOfBlock += wr.Height_M * wr.Length * Routines.Routines.GetBlockBouyantWeight(WallStructure, wr);
                        }
                    }
                    else
                    {
                        if (wr.DesignedByUnitMass)
                        {
                            weightOfBlock += wr.Concrete_Vol * wr.Concrete_Density;
                            weightOfGravel += wr.Granular_V * wr.Granular_M;
                        }
                        else
                        {
                            weightOfBlock += wr.Height_M * wr.Length * wr.Density_M;
                        }
                    }
                }
                // This total normal load is passed to GetConnection and recorded as Normal.
                blockWeight = weightOfBlock + weightOfGravel;
                // The run stops unless baskets or GeoWeb are in use or the layer has a connection
                // record. Abort stays set, so later calls return false without looping.
                if (!Routines.Routines.ReturnValueBaskets() && !Routines.Routines.ReturnValueGeoWeb() &&
                    WallStructure.Reinforcing[Idx].ConnRec == null)
                {
                    Abort = true;
                    return false;
                }

                // The connection capacity and the allowable tension are both multiplied by
                // RfTen[0]. The seismic allowable also takes RFcr and RfTen[1].
                WallStructure.Reinforcing[Idx].Conn = GetConnection(blockWeight);
                WallStructure.Reinforcing[Idx].Normal = blockWeight;
                WallStructure.Reinforcing[Idx].Conn *= WallStructure.LoadFactors.RfTen[0];
                WallStructure.Reinforcing[Idx].TAllow = WallStructure.Reinforcing[Idx].Ltds * WallStructure.LoadFactors.RfTen[0];
                if (WallStructure.Seismic.SeismicOn)
                    WallStructure.Reinforcing[Idx].STAllow = WallStructure.Reinforcing[Idx].Ltds * WallStructure.Reinforcing[Idx].RFcr * WallStructure.LoadFactors.RfTen[1];
                // Sizing stops with an exception when the allowable is not positive or exceeds
                // 1e10.
                if (WallStructure.Reinforcing[Idx].TAllow <= 0)
                    throw new Exception("error: Ta = 0");
                if (WallStructure.Reinforcing[Idx].TAllow > Math.Pow(10, 10))
                    throw new Exception("error: Ta is infinite");
                Ta = WallStructure.Reinforcing[Idx].TAllow;
                // Design and TsDesign both hold the smaller of Ta and the connection capacity. On
                // a tie, the Conn value is taken, which is the same number.
                Design = Ta < WallStructure.Reinforcing[Idx].Conn ? Ta : WallStructure.Reinforcing[Idx].Conn;
                if (Ta < WallStructure.Reinforcing[Idx].Conn)
                    TsDesign = Ta;
                else
                    TsDesign = WallStructure.Reinforcing[Idx].Conn;
                // Only cmNewCalc sizes the layer. Every other mode accepts the current layer as it
                // stands.
                if (WallStructure.CalcMode == TCalcMode.cmNewCalc)
                {
                    // The factored, scaled Tmax is the value tested.
                    if (TensionOk(WallStructure.Reinforcing[Idx].Tmax))
                        return true;
                    // GetNextGrid's result is copied with the Reinforcing copy constructor, and
                    // null means nothing stronger is left. The lookup runs before the primary
                    // check, although primary layers never use it.
                    var nextGrid = GetNextGrid(WallStructure.Reinforcing[Idx]) is Reinforcing stronger ? new Reinforcing(stronger) : null;
                    // A failed primary layer is still accepted. Unless spacing is fixed,
                    // LayerSpacing drops by one BlockHt and never goes below BlockHt. With BlockHt
                    // 0.2, a spacing of 0.6 becomes 0.4 and a spacing of 0.2 stays 0.2.
                    if (WallStructure.Reinforcing[Idx].Reintype == TReinTypes.rfprimary)
                    {
                        if (GlobalVar.Preferences.FixedReinforcingSpacing)
                            return true;
                        LayerSpacing = Routines.Routines.LTE(LayerSpacing, BlockHt) ? BlockHt : LayerSpacing - BlockHt;
                        return true;
                    }

                    // The new grid keeps the old layer's origin, length, vendor and index,
                    // replaces the list entry, and the loop recomputes every tension with its
                    // properties.
                    if (nextGrid != null)
                    {
                        nextGrid.ReinOrigin = WallStructure.Reinforcing[Idx].ReinOrigin;
                        nextGrid.Lngth = WallStructure.Reinforcing[Idx].Lngth;
                        nextGrid.Vendor = WallStructure.Reinforcing[Idx].Vendor;
                        nextGrid.Index = Idx;
                        WallStructure.Reinforcing[Idx] = nextGrid;
                        continue;
                    }

                    // When no stronger grid exists, false is returned without setting Abort.
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Runs the base seismic calculation first, then overwrites the seismic fields of every
        /// layer, not just Idx. With no layers the loop never runs, so the division by Count is
        /// never reached.
        /// </summary>
        public override void CalcSeismicTension()
        {
            base.CalcSeismicTension();
            // The dynamic wedge force is FKhint times the active wedge returned by Routines.
            var totalActiveWedgeForce = WallStructure.Seismic.FKhint * Routines.Routines.ActiveWedge(WallStructure);
            for (var i = 0; i < WallStructure.Reinforcing.Count; i++)
            {
                Section.WallStructure.Reinforcing[i].SConn =
                    Section.WallStructure.Reinforcing[i].Conn * WallStructure.LoadFactors.RfTen[1];
                // Each layer gets an equal share of wedge force plus FPif plus FPidl, times
                // GdEv[2]. Example: 12 + 3 + 0 over 5 layers with a factor of 1.0 gives 3 per
                // layer.
                WallStructure.Reinforcing[i].Tmd = (totalActiveWedgeForce + WallStructure.InternalEP.FPif
                                                                          + WallStructure.InternalEP.FPidl)
                    / WallStructure.Reinforcing.Count
                    * WallStructure.LoadFactors.GdEv[2];
                // Srt_tn and Srt_po start as the same product and are divided by Rc further down.
                Section.WallStructure.Reinforcing[i].Srt_tn = Section.WallStructure.Reinforcing[i].Tmd
                                                              * Section.WallStructure.Reinforcing[i].RF_d
                                                              * Section.WallStructure.Reinforcing[i].RF_id;
                Section.WallStructure.Reinforcing[i].Srt_po = Section.WallStructure.Reinforcing[i].Tmd
                                                              * Section.WallStructure.Reinforcing[i].RF_d
                                                              * Section.WallStructure.Reinforcing[i].RF_id;
                // ConnRec is dereferenced for every layer here, so each layer must have one.
                var constantRelaxTens = Section.WallStructure.Reinforcing[i].SConn
                                        * Section.WallStructure.Reinforcing[i].RF_d
                                        / Section.WallStructure.Reinforcing[i].Tult_M
                                        * WallStructure.LoadFactors.RfTen[1]
                                        * Section.WallStructure.Reinforcing[i].ConnRec.ConnCreep
                                        * Section.WallStructure.Reinforcing[i].ConnRec.TLot;
                // Srt_cn converts the share by VertSection/Rc and divides by the relaxation term
                // and RfTen[2].
                Section.WallStructure.Reinforcing[i].Srt_cn = Section.WallStructure.Reinforcing[i].Tmd
                                                              * Section.WallStructure.Reinforcing[i].VertSection
                                                              * Section.WallStructure.Reinforcing[i].RF_d
                                                              / (Section.WallStructure.Reinforcing[i].Rc
                                                                 * constantRelaxTens
                                                                 * WallStructure.LoadFactors.RfTen[2]);
                // Frictional connections divide by 0.8, which raises the value by a quarter: 4
                // becomes 5.
                if (Section.FrictionalConnection)
                    Section.WallStructure.Reinforcing[i].Srt_cn /= 0.8;
                Section.WallStructure.Reinforcing[i].Srt_tn /= WallStructure.Reinforcing[i].Rc;
                Section.WallStructure.Reinforcing[i].Srt_po /= WallStructure.Reinforcing[i].Rc;
                // Srs_cn uses Tmax without the live-load connection terms, times RF_d, over
                // Rc·RfTen[1].
                Section.WallStructure.Reinforcing[i].Srs_cn = (Section.WallStructure.Reinforcing[i].Tmax
                                                               - Section.WallStructure.Reinforcing[i].TmaxCn_Pqll
                                                               - Section.WallStructure.Reinforcing[i].TmaxCn_Pqll2)
                                                              * Section.WallStructure.Reinforcing[i].RF_d
                                                              / (Section.WallStructure.Reinforcing[i].Rc * WallStructure.LoadFactors.RfTen[1]);
                if (Section.FrictionalConnection)
                    Section.WallStructure.Reinforcing[i].Srs_cn /= 0.8;
                // Ttotal is clamped at 0. Tult_cn is not.
                WallStructure.Reinforcing[i].Ttotal = Section.WallStructure.Reinforcing[i].Srt_po
                                                      + Section.WallStructure.Reinforcing[i].Srs_po;
                WallStructure.Reinforcing[i].Tult_cn = Section.WallStructure.Reinforcing[i].Srt_cn +
                                                       WallStructure.Reinforcing[i].Srs_cn;
                if (WallStructure.Reinforcing[i].Ttotal < 0)
                    WallStructure.Reinforcing[i].Ttotal = 0;
            }
        }
    }
}
