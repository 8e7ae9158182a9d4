/*
 * ReinforcedDesign extends GravityDesign to design a reinforced (geogrid) wall section. Calculate
 * is the entry point. A new calculation derives the maximum grid spacing from block sizes, finds a
 * minimum reinforcement length, sizes for sliding and overturning, lays out the grids and then
 * runs the stability checks. A recalculation or hand calculation starts instead from the
 * reinforcing list already on WallStructure. CalcReactions chains CalcGeometry, which writes the
 * GeoPts points of the reinforced mass, and CalcEarthForces, which loads soil data into the
 * external and internal earth pressure objects and picks their slope angles, before the force and
 * moment sums. WallStructure.Seismic.SeismicOn is shared state: it is switched off and restored
 * around several steps, so the order of calls matters.
 */
#region using

using System;
using System.Collections.Generic;
using System.Drawing;

using AnalysisLibrary.Routines;

#endregion

namespace AnalysisLibrary {
    public partial class ReinforcedDesign : GravityDesign {
        #region Variables

        /// <summary>
        /// Maximum vertical spacing between reinforcing layers, always a whole number of block
        /// heights (at least one) once a new calculation has set it; it stays 0 until then.
        /// </summary>
        public double WMaxSpacing = 0;

        /// <summary>
        /// These six grid layers are passed by ref to InitializeGeogridLayers during a new
        /// calculation, which assigns them.
        /// </summary>
        public Reinforcing PrimGrid;
        public Reinforcing SecGrid;
        public Reinforcing ThirdGrid;
        public Reinforcing ForthGrid;
        public Reinforcing FifthGrid;
        public Reinforcing IntermGrid;

        // calc vars
        public int Idx = -1;
        public double LayerDepth = 0;
        public double TmpHt;
        public double Design = 0;
        public double TsDesign = 0;
        public double Ta = 0;
        public double LayerSpacing = 0;
        public double BlockHt = 0;
        public double TopSpacing = 0;

        // an abort flag, used by overturning and sliding so that hand calcs do not
        // run once a sliding or overturning failure has occurred.
        public bool Abort = false;

        // temporary reinforcing
        private Reinforcing tmpReinforcing;

        #endregion

        /// <summary>
        /// Besides fixing the section's design method, this clears the process-wide
        /// GlobalVar.Gravity flag, which CalcEarthForces reads to decide which slope intercept
        /// lines to build, so constructing this class changes behaviour for any code reading that
        /// flag.
        /// </summary>
        public ReinforcedDesign(Section section) : base(section) {
            section.DesignMethod = TDesignMethod.NCMA_09_3rd_Ed;
            GlobalVar.Gravity = false;
        }

        /// <summary>
        /// Calculate reinforced wall per NCMA2nd method.
        /// </summary>
        /// <param name="calcMode">cmNewCalc, cmReCalc, cmHandCalc</param>
        /// <param name="reinforcing">List of reinforcing</param>
        public override bool Calculate(TCalcMode calcMode, List<Reinforcing> reinforcing) {
            // Only cmReCalc rebuilds the wall; any mode other than cmNewCalc, cmHandCalc included,
            // takes the second branch below.
            if (calcMode == TCalcMode.cmReCalc)
                ReBuildWall(WallStructure);

            // Set in both branches to a quarter of the last reinforcing layer's ReinOrigin.Y, the
            // height handed to CalcGridPressure.
            double hght;

            if (calcMode == TCalcMode.cmNewCalc) {
                // --------------------------------------------------
                // for new calculations
                // --------------------------------------------------

                if (WallStructure.WallRows[0].Height_M < .2) {
                    // for walls shorter than 8 inches, use the actual dims of the vendor,
                    // including clips (block width must be changed)

                    foreach (WallBlocks blocks in GlobalVar.BlocksAvailable) {
                        int blockIndex;

                        // Each available block entry is overwritten by the vendor's matching
                        // entry, looked up by block type when one is set and otherwise by long
                        // name; an entry with no match (index below 0) is left as it was.
                        if (blocks.Blktype != null)
                            blockIndex = Routines.Routines.FindBlock(GlobalVar.BlockVendor.CompanyName, blocks.Blktype,
                                                              GlobalVar.BlocksAvailable, true);
                        else
                            blockIndex = Routines.Routines.FindBlock(GlobalVar.BlockVendor.CompanyName, blocks.LongName,
                                                              GlobalVar.BlocksAvailable, false);

                        if (blockIndex >= 0) {
                            blocks.Copy(GlobalVar.BlocksAvailable[blockIndex]);
                        }
                    }
                }

                // Block depth and height are read here only to derive WMaxSpacing below.
                double blkDepth = Routines.Routines.GetBlockDepth();
                double blkHt = Routines.Routines.GetBlockHeight();

                // A user override is snapped to the nearest whole block count, so the result can
                // land above the user's value; Math.Round rounds halves to even, e.g. with blkHt
                // 0.25 a limit of 0.625 gives 2.5 → 2 blocks → 0.5, while 0.875 gives 3.5 → 4
                // blocks → 1.0.
                if (WallStructure.Geometry.OverrideSpacing) {
                    WMaxSpacing = Math.Round(WallStructure.Geometry.MaxGridSpacing / blkHt, 0) * blkHt;
                }
                else {
                    // When twice the block depth exceeds the fixed limit, spacing becomes that
                    // limit rounded to whole blocks, dropped by one block if rounding went above
                    // it; e.g. a limit of 3.6 block heights rounds to 4, which is too high, so 3
                    // are used. Otherwise spacing is twice the block depth rounded to whole
                    // blocks.
                    if (2 * blkDepth > Util.ft_mt(2.6666666666666665)) {
                        var blocksInLimit = (int)Math.Round(Util.ft_mt(2.6666666666666665) / blkHt, 0);
                        WMaxSpacing = blocksInLimit * blkHt;

                        if (WMaxSpacing > Util.ft_mt(2.6666666666666665))
                            WMaxSpacing = (blocksInLimit - 1) * blkHt;
                    }
                    else
                        WMaxSpacing = (int)Math.Round(2 * blkDepth / blkHt, 0) * blkHt;

                    // cap max spacing to maximum spacing supplied by user
                    if (WMaxSpacing > WallStructure.Geometry.MaxGridSpacing) {
                        // Only reached when the derived spacing is above the user's
                        // MaxGridSpacing; the user limit is rounded to whole blocks the same way.
                        var blocksInUserLimit = (int)Math.Round(WallStructure.Geometry.MaxGridSpacing / blkHt, 0);
                        WMaxSpacing = blocksInUserLimit * blkHt;

                        // Rounding to two places keeps float noise from dropping a block when the
                        // snapped value equals the user limit; blocksInUserLimit > 1 keeps at least one block.
                        if (Math.Round(WMaxSpacing, 2) > WallStructure.Geometry.MaxGridSpacing && blocksInUserLimit > 1)
                            WMaxSpacing = (blocksInUserLimit - 1) * blkHt;

                        // A user limit under half a block rounds to 0 blocks, e.g. 0.1 with blkHt
                        // 0.25 gives round(0.4) = 0, so spacing is raised to one block height.
                        if (WMaxSpacing < blkHt)
                            WMaxSpacing = blkHt;
                    }

                    // For one vendor, matched by exact company name, spacing is set to four block
                    // heights whenever that is below the user limit, replacing the value derived
                    // above whether it was larger or smaller.
                    if (GlobalVar.BlockVendor.CompanyName == "Envirolok" && 4 * blkHt <
                        WallStructure.Geometry.MaxGridSpacing)
                        WMaxSpacing = 4 * blkHt;
                }

                // -----------------------------------------------
                Routines.Routines.InitializeGeogridLayers(Section, ref PrimGrid,
                                                          ref SecGrid, ref ThirdGrid,
                                                          ref ForthGrid, ref FifthGrid,
                                                          ref IntermGrid);

                // Runs before the minimum length and the sliding and overturning sizing below.
                CalcCenterOfMassBlock();

                // calculate minimum reinforcement length
                WallStructure.ResultData.FreinLength = SetMinimumReinforcementLength(WallStructure);

                // A positive fixed length replaces the computed minimum; zero or negative keeps
                // it.
                if (Section.WallStructure.Geometry.FixedLen > 0)
                    WallStructure.ResultData.FreinLength = Section.WallStructure.Geometry.FixedLen;

                // The caller's seismic setting is saved and turned off for base shear, sizing and
                // layout; it is restored only for CalcSlidingRein and again at the end of this
                // branch.
                bool seis = WallStructure.Seismic.SeismicOn;
                WallStructure.Seismic.SeismicOn = false;

                // Runs with seismic off, ahead of the sliding and overturning sizing.
                GetBaseShear();

                // check sliding
                SetSlidingLength();

                // check overturning
                SetOverturningLength();

                // The layout fills WallStructure.Reinforcing; an empty list stops the calculation
                // with an exception.
                SetGeogridLayout();

                if (WallStructure.Reinforcing.Count == 0)
                    throw new Exception("No Reinforcing has been calculated");

                // Uses the last layer in the list, e.g. ReinOrigin.Y 2.4 gives a pressure height
                // of 0.6.
                hght = WallStructure.Reinforcing[WallStructure.Reinforcing.Count - 1].ReinOrigin.Y / 4;

                // The grid pressure at that quarter height times half of ReinOrigin.Y, so with
                // ReinOrigin.Y 2.4 the pressure is multiplied by 1.2; the saved seismic setting is
                // passed in explicitly while the flag itself is off.
                WallStructure.ResultData.BaseGridReduction =
                CalcGridPressure(hght, seis) *
                (WallStructure.Reinforcing[WallStructure.Reinforcing.Count - 1].ReinOrigin.Y / 2);

                // find C, pa, rollup, pullout at target reinforcement length
                CalcReactions(0, WallStructure.ResultData.FreinLength);

                // Pullout is evaluated with the reactions just computed at the target length
                // FreinLength.
                CalcPullout(WallStructure);

                // now break out sliding calcs so eccentrciity force can be added if necessary. 
                WallStructure.Seismic.SeismicOn = seis;
                // The only step in this branch run with the caller's seismic setting before the
                // final restore.
                CalcSlidingRein();

                // Force to non-seismic conditions before doing 
                // overturning calculations and sliding with the max reinforcing length.
                WallStructure.Seismic.SeismicOn = false;

                // find C, pa, rollup, pullout at max layout reinforcement
                CalcReactions(0, WallStructure.Reinforcing[WallStructure.Reinforcing.Count - 1].Lngth);

                // Pullout is recomputed at the last layer's length, and the checks that follow all
                // use these reactions with seismic off.
                CalcPullout(WallStructure);

                CalcSliding();

                CalcOverturning();

                CalcEccentricity();

                // Bearing takes the base length supplied by the shared routines rather than a
                // length computed here.
                CalcBearing(Routines.Routines.GetBaseLength(WallStructure));

                CalcShear();

                CalcBending();

                // The caller's seismic setting is restored before the sliding length is set a
                // second time.
                WallStructure.Seismic.SeismicOn = seis;

                SetSlidingLength();

                // Any layer shorter than FreinLength is raised to it and longer layers keep their
                // length, so every layer ends at least FreinLength long.
                foreach (Reinforcing r in WallStructure.Reinforcing) {
                    if (r.Lngth < WallStructure.ResultData.FreinLength)
                        r.Lngth = WallStructure.ResultData.FreinLength;
                }
            }
            else {
                // --------------------------------------------------
                // for re-calc
                // --------------------------------------------------

                if (Section.WallStructure.Geometry.FixedLen > 0)
                    WallStructure.ResultData.FreinLength = Section.WallStructure.Geometry.FixedLen;

                // check for zero reinforcing length and set a default length

                if (WallStructure.Reinforcing.Count > 0 && WallStructure.Reinforcing[0].Lngth == 0)
                    foreach (Reinforcing r in WallStructure.Reinforcing)
                        r.Lngth = GlobalVar.Preferences.O7HDepth
                                      ? Math.Round(
                                          WallStructure.Geometry.MinLh * WallStructure.Geometry.Ht +
                                          WallStructure.WallRows[WallStructure.WallRows.Count - 1].Length, 1)
                                      : WallStructure.Geometry.MinLh * WallStructure.Geometry.Ht;

                // By this point, if the first layer had length 0, every layer was given MinLh ×
                // Ht, plus the last row's length rounded to one decimal when O7HDepth is set (e.g.
                // 0.7 × 3.0 + 0.3 = 2.4); an empty list stops here.
                if (WallStructure.Reinforcing.Count == 0)
                    throw new Exception("No reinforcing, aborting calc");

                // The target length is taken from the last layer in the list.
                WallStructure.ResultData.FreinLength =
                    WallStructure.Reinforcing[WallStructure.Reinforcing.Count - 1].Lngth;

                // In this branch sliding reinforcement is computed before the layout, the reverse
                // of the new-calculation order.
                CalcSlidingRein();
                SetGeogridLayout();

                // Same quarter height and half-height multiplier as in the new-calculation branch.
                hght = WallStructure.Reinforcing[WallStructure.Reinforcing.Count - 1].ReinOrigin.Y / 4;

                WallStructure.ResultData.BaseGridReduction =
                    CalcGridPressure(hght, WallStructure.Seismic.SeismicOn) *
                    (WallStructure.Reinforcing[WallStructure.Reinforcing.Count - 1].ReinOrigin.Y / 2);

                // find C, pa, rollup, pullout at target reinforcement length
                CalcReactions(0, WallStructure.ResultData.FreinLength);

                // Seismic external, internal and tension results are only computed on this path,
                // and only when seismic is on.
                if (WallStructure.Seismic.SeismicOn) {
                    CalcSeismicExt();
                    CalcSeismicInt();
                    CalcSeismicTension();
                }

                // Here base shear follows the seismic calculations and precedes sliding and
                // overturning.
                GetBaseShear();

                CalcSliding();
                CalcOverturning();

                // With seismic on, reactions and pullout are also run once with the flag off
                // before it is restored.
                if (WallStructure.Seismic.SeismicOn) {
                    bool seis = WallStructure.Seismic.SeismicOn;
                    WallStructure.Seismic.SeismicOn = false;

                    CalcReactions(0, WallStructure.ResultData.FreinLength);
                    CalcPullout(WallStructure);

                    WallStructure.Seismic.SeismicOn = seis;
                }

                // Runs with the caller's seismic setting on whichever reactions were computed
                // last, which are the non-seismic ones when seismic is on.
                CalcPullout(WallStructure);
                CalcEccentricity();

                CalcBearing(Routines.Routines.GetBaseLength(WallStructure));

                // This branch computes no bending, unlike the new-calculation branch.
                CalcShear();
            }

            // Both arms compute final reactions at FreinLength with seismic off, so the results
            // screen values below are non-seismic; the flag is restored afterwards.
            if (WallStructure.Seismic.SeismicOn) {
                bool seis = WallStructure.Seismic.SeismicOn;
                WallStructure.Seismic.SeismicOn = false;
                CalcReactions(0, WallStructure.ResultData.FreinLength);
                WallStructure.Seismic.SeismicOn = seis;
            }
            else {
                CalcReactions(0, WallStructure.ResultData.FreinLength);
            }

            // for results screen
            CalcWeights();
            // Repeats the force and moment steps of CalcReactions without the geometry, earth
            // pressure and seismic Pa updates, so they use the state the last CalcReactions left.
            CalcVerticals();
            CalcHorizontals();
            CalcLengths();
            CalcLengthsCenter();
            CalcMoments();
            CalcMomentsCenter();
            SumForces();
            SumMoments();
            SumMomentsCenter();

            // Always returns true; failures leave through the exceptions thrown above.
            return true;
        }

        /// <summary>
        /// Find the minimum length of reimforcement.
        /// </summary>
        public virtual double SetMinimumReinforcementLength(WallStructure wallStructure) {
            // the distances are at a minimum of the growth length
            double frl;

            // Used only in the branch for design methods other than the one the constructor sets.
            int incrementCount;

            // Starts from the user's minimum length.
            double suggestedLength = wallStructure.Geometry.MinLen;


            // Steps up from MinLen by Increment until it reaches MinLh × Ht, e.g. MinLen 1.5,
            // MinLh 0.75, Ht 3 (target 2.25) and Increment 0.5 give 2.0 then 2.5. The loop needs a
            // positive Increment to end. The result is also written to ResultData.FreinLength.
            if (Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed) {
                // When MinLen already meets MinLh × Ht it is used as is, even if it is not a
                // multiple of Increment.
                if (wallStructure.Geometry.MinLen < wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht) {
                    while (suggestedLength < wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht)
                        suggestedLength += wallStructure.Geometry.Increment; // computed lmin
                    wallStructure.ResultData.FreinLength = suggestedLength;
                }
                else
                    wallStructure.ResultData.FreinLength = wallStructure.Geometry.MinLen;
            }
            else {
                // Other methods round MinLh * Ht down to a count of increments, then step up one
                // when a remainder exists; with O7HDepth the last row's length is added.
                incrementCount = (int)Math.Floor((wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht /
                                        wallStructure.Geometry.Increment));

                // E.g. MinLh × Ht = 2.25 and Increment 0.5 give a floor of 4 with remainder 0.25,
                // so 5 × 0.5 = 2.5, plus a last row length of 0.3 gives 2.8. The double remainder
                // can carry rounding noise, so an exact multiple may still step up.
                if (GlobalVar.Preferences.O7HDepth) {
                    if (wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht % wallStructure.Geometry.Increment >
                        0)
                        frl = (incrementCount + 1) * wallStructure.Geometry.Increment +
                              wallStructure.WallRows[wallStructure.WallRows.Count - 1].Length;
                    else
                        frl = (incrementCount) * wallStructure.Geometry.Increment +
                              wallStructure.WallRows[wallStructure.WallRows.Count - 1].Length;
                }
                else {
                    // Same rounding up to a whole increment, without the last row's length.
                    if (wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht % wallStructure.Geometry.Increment >
                        0)
                        frl = (incrementCount + 1) * wallStructure.Geometry.Increment;
                    else
                        frl = (incrementCount) * wallStructure.Geometry.Increment;
                }

                // AASHTO min is found based on min reinforcing length and spacing
                // min reinforcing length is incorrect, thus the error on the intermitten t layers
                if (Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                    frl = ((int)(frl / wallStructure.Geometry.Increment)) * wallStructure.Geometry.Increment;

                // After rounding to one decimal, frl is raised by Increment until it is at least
                // MinLh × Ht and then at least MinLen; suggestedLength follows frl at every step.
                frl = Math.Round(frl, 1);
                suggestedLength = frl;
                // min length won't always show up unless the suggested length is incremented
                while (wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht > frl) {
                    frl += wallStructure.Geometry.Increment;
                    suggestedLength = frl;
                }
                // Ensures the returned length is never below the user's MinLen.
                while (wallStructure.Geometry.MinLen > frl) {
                    frl += wallStructure.Geometry.Increment;
                    suggestedLength = frl;
                }
            }

            // Unlike the other design-method branch, this branch does not write
            // ResultData.FreinLength; Calculate stores the returned value.
            return suggestedLength;
        }

        /// <summary>
        /// Calculate reactions.
        /// </summary>
        /// <param name="height">Height.</param>
        /// <param name="length">Length.</param>
        public virtual void CalcReactions(double height, double length) {
            // Set second reactions
            CalcGeometry(height, length);
            // Geometry comes first because earth forces read the GeoPts points it sets; height
            // goes to both steps, length only to the geometry.
            CalcEarthForces(height);
            CalcWeights();
            CalcVerticals();
            CalcHorizontals();

            // now calc seismic active EPs, requires updated vals in pe
            WallStructure.ExternalEP.CalcSeismicPa();
            WallStructure.InternalEP.CalcSeismicPa();

            // The lever arms and moments are summed after the seismic Pa values, so they include
            // the updated pressures.
            CalcLengths();
            CalcLengthsCenter();
            CalcMoments();
            CalcMomentsCenter();
            SumForces();
            SumMoments();
            SumMomentsCenter();
        }

        /// <summary>
        /// Calculate geometry.
        /// </summary>
        /// <param name="localHt">Local height.</param>
        public virtual void CalcGeometry(double localHt, double length) {
            // The base geometry for localHt is set first; the steps below then move the grade top
            // and add the reinforced mass points on top of it. This overload takes a length and
            // does not replace the one-argument base method.
            base.CalcGeometry(localHt);

            // This pressure object supplies the face angle, the slope intercept and the local
            // height written at the end.
            EarthPressure ep = Routines.Routines.GetEarthPressureExternal(WallStructure);

            // ===================================================
            // find coords for reinforcing pullout length
            // ===================================================

            // can only change back coords if it has more than one row, else
            // it will do really odd things
            if (WallStructure.WallRows.Count > 1) {
                // Only when the first two rows are exactly equal in length, GradeTop.X is pushed
                // out to the back of row 0, or else of row 1, when that back lies beyond it:
                // Length × cos(Tilt) + BlockOrigin.X, plus row 0's Height_M × tan(Tilt) for
                // positive tilt. E.g. Length 0.3, origin X 0.1 and Tilt 0 give 0.4. It is never
                // moved inward.
                if (WallStructure.WallRows[0].Length == WallStructure.WallRows[1].Length) {
                    if (WallStructure.WallRows[0].Length + WallStructure.WallRows[0].BlockOrigin.X >
                        WallStructure.GeoPts.GradeTop.X) {
                        WallStructure.GeoPts.GradeTop.X = (float)(WallStructure.WallRows[0].Length *
                                                          Math.Cos(WallStructure.Geometry.Tilt) +
                                                          WallStructure.WallRows[0].BlockOrigin.X);
                        if (WallStructure.Geometry.Tilt > 0)
                            WallStructure.GeoPts.GradeTop.X +=
                                (float)(WallStructure.WallRows[0].Height_M *
                                        Math.Tan(WallStructure.Geometry.Tilt));
                    }
                    else {
                        if (WallStructure.WallRows[1].Length + WallStructure.WallRows[1].BlockOrigin.X >
                            WallStructure.GeoPts.GradeTop.X) {
                            WallStructure.GeoPts.GradeTop.X = (float)(WallStructure.WallRows[1].Length *
                                                              Math.Cos(WallStructure.Geometry.Tilt) +
                                                              WallStructure.WallRows[1].BlockOrigin.X);
                            if (WallStructure.Geometry.Tilt > 0)
                                WallStructure.GeoPts.GradeTop.X +=
                                    (float)(WallStructure.WallRows[0].Height_M *
                                            Math.Tan(WallStructure.Geometry.Tilt));
                        }
                    }
                }
            }

            // The base row's index comes from the shared routines; its first block's origin
            // becomes the bottom front point.
            int baseIdx = Routines.Routines.GetBaseIndex(WallStructure);

            // note this is the front coordinates of the first block in the base
            WallStructure.GeoPts.BottomFront.X = WallStructure.WallRows[baseIdx].Blocks[0].BlockOrigin.X;
            WallStructure.GeoPts.BottomFront.Y = WallStructure.WallRows[baseIdx].Blocks[0].BlockOrigin.Y;

            // The bottom back point drops below the bottom front by sin(Tilt) × base row length;
            // with zero tilt both share the same Y.
            WallStructure.GeoPts.BottomBack.X = Routines.Routines.GetBottomBackX(WallStructure, baseIdx);

            WallStructure.GeoPts.BottomBack.Y =
                (float)(WallStructure.GeoPts.BottomFront.Y -
                        Math.Sin(WallStructure.Geometry.Tilt) * WallStructure.WallRows[baseIdx].Length);

            double blkht = Routines.Routines.GetBlockHeight();

            // Width of the second row, or of the only row, used as the minimum width of the
            // reinforced mass.
            double wdth = WallStructure.WallRows.Count > 1 ? WallStructure.WallRows[1].Length :
                              WallStructure.WallRows[0].Length;

            double tanSlope = Math.Tan(WallStructure.Geometry.SlopeAngle);

            // The bottom back point is the origin of the local calculation coordinates.
            WallStructure.GeoPts.CalcBottomFront.X = WallStructure.GeoPts.BottomBack.X;
            WallStructure.GeoPts.CalcBottomFront.Y = WallStructure.GeoPts.BottomBack.Y;

            // Reinforcement ends at BottomFront.X + length at the bottom back height; its top end
            // is at GradeTopFront.X + length − wdth at the grade top height.
            WallStructure.GeoPts.ReinEndBottom.X = (float)(WallStructure.GeoPts.BottomFront.X + length);
            WallStructure.GeoPts.ReinEndBottom.Y = WallStructure.GeoPts.BottomBack.Y;

            WallStructure.GeoPts.ReinEndTop.X = (float)(WallStructure.GeoPts.GradeTopFront.X + length - wdth);
            WallStructure.GeoPts.ReinEndTop.Y = WallStructure.GeoPts.GradeTop.Y;


            // These are in local coords (origin  = geoReinEndBottom)
            WallStructure.GeoPts.CalcReinEndBottom.X = (float)(length);

            // The local reinforced width is never less than the row width, e.g. length 0.2 with
            // wdth 0.3 gives 0.3.
            if (WallStructure.GeoPts.CalcReinEndBottom.X < (float)wdth) {
                WallStructure.GeoPts.CalcReinEndBottom.X = (float)wdth;
            }

            WallStructure.GeoPts.CalcReinEndBottom.Y = WallStructure.GeoPts.CalcBottomFront.Y;

            // The local top end leans back by tan(face angle) × Ht, taking the face angle from
            // WallStructure.ExternalEP.
            WallStructure.GeoPts.CalcReinEndTop.X =
                (float)(WallStructure.GeoPts.CalcReinEndBottom.X +
                        Math.Tan(WallStructure.ExternalEP.FFaceAngle) * WallStructure.Geometry.Ht);
            WallStructure.GeoPts.CalcReinEndTop.Y = WallStructure.GeoPts.ReinEndTop.Y;

            // A face angle of 0 makes the search angle π/2, a vertical line through the back of
            // the mass.
            double beta = ep.FFaceAngle;

            // Find the point and the angle where the eq slope line crosses the 
            // external earth pressure line
            WallStructure.GeoPts.CalcSlopeInt = ep.FindSlopeIntercept(WallStructure, Math.PI / 2 - beta, false);

            // determine location of external earth pressure
            WallStructure.InternalEP.FLocalHeight = WallStructure.Geometry.Ht - localHt;
            // Internal local height is Ht − localHt (3.0 at localHt 0 for Ht 3.0); the external
            // one is the intercept height above the bottom back point.
            ep.FLocalHeight = WallStructure.GeoPts.CalcSlopeInt.Y - WallStructure.GeoPts.BottomBack.Y;

            WallStructure.GeoPts.CalcVertBack.X = WallStructure.GeoPts.ReinEndBottom.X;

            // A vertical at the reinforcement's bottom end meets the slope line when the crest
            // lies beyond the top end, using (ReinEndBottom.X − SlopeToe.X) × tan(slope) +
            // GradeTop.Y; otherwise it meets the crest height.
            if (WallStructure.GeoPts.SlopeOff.X > WallStructure.GeoPts.ReinEndTop.X)
                WallStructure.GeoPts.CalcVertBack.Y =
                    (float)((WallStructure.GeoPts.ReinEndBottom.X - WallStructure.GeoPts.SlopeToe.X) * tanSlope +
                            WallStructure.GeoPts.GradeTop.Y);
            else
                WallStructure.GeoPts.CalcVertBack.Y = WallStructure.GeoPts.SlopeOff.Y;
        }

        /// <summary>
        /// Calculate earth forces.
        /// </summary>
        /// <param name="localHt">Local height.</param>
        public virtual void CalcEarthForces(double localHt) {
            // Soil Params
            WallStructure.ExternalEP.FPhi = WallStructure.ExternalSoil.Phi;
            // Soil values are copied on every call, so the pressure objects always reflect the
            // current soil inputs; submerged unit weight is saturated weight minus water weight.
            WallStructure.ExternalEP.FCoh = WallStructure.ExternalSoil.Coh;
            WallStructure.ExternalEP.FGamma = WallStructure.ExternalSoil.Gamma;
            WallStructure.ExternalEP.FGammaSub = WallStructure.ExternalSoil.GammaSat - GlobalVar.GammaWater;
            WallStructure.ExternalEP.FFillType = WallStructure.ExternalSoil.FillTypes;

            if (GlobalVar.Preferences.SpecDelta) {
                // With SpecDelta the external wall friction is the preference fraction of phi,
                // e.g. 0.67 × 30 = 20.1; otherwise it equals phi.
                WallStructure.ExternalEP.FDelta = GlobalVar.Preferences.Delta * WallStructure.ExternalSoil.Phi;
            }
            else {
                WallStructure.ExternalEP.FDelta = WallStructure.ExternalSoil.Phi;
            }

            WallStructure.InternalEP.FPhi = WallStructure.InternalSoil.Phi;
            WallStructure.InternalEP.FCoh = WallStructure.InternalSoil.Coh;
            WallStructure.InternalEP.FGamma = WallStructure.InternalSoil.Gamma;
            WallStructure.InternalEP.FGammaSub = WallStructure.InternalSoil.GammaSat - GlobalVar.GammaWater;
            WallStructure.InternalEP.FFillType = WallStructure.InternalSoil.FillTypes;
            // Internal wall friction is always two thirds of the internal phi.
            WallStructure.InternalEP.FDelta = 2.0f / 3 * WallStructure.InternalSoil.Phi;

            // The result angle is friction minus face angle, floored at 0, e.g. 20 − 5 = 15 but 3
            // − 5 gives 0; the same rule applies to the internal side below.
            if (WallStructure.ExternalEP.FDelta - WallStructure.ExternalEP.FFaceAngle > 0)
                WallStructure.ExternalEP.ResultAngle =
                    WallStructure.ExternalEP.FDelta - WallStructure.ExternalEP.FFaceAngle;
            else
                WallStructure.ExternalEP.ResultAngle = 0;

            if (WallStructure.InternalEP.FDelta - WallStructure.InternalEP.FFaceAngle > 0)
                WallStructure.InternalEP.ResultAngle =
                    WallStructure.InternalEP.FDelta - WallStructure.InternalEP.FFaceAngle;
            else
                WallStructure.InternalEP.ResultAngle = 0;

            // Find slope angle.
            // if on (use internal equivalent slope angle tool and slope is off to wall left)
            if (WallStructure.InternalEP.FZoneInternal && GlobalVar.Preferences.UseEquivalentSlope) {
                // In each-layer mode the internal equivalent angle is recomputed on every call.
                // The external angle changes only when DesignHt falls on a reinforcing layer and
                // the slope is not flat. It becomes 0 when the crest is in front of GradeTop, the
                // full slope when the crest lies beyond twice the back height and DesignHt equals
                // Ht, and the external equivalent angle otherwise.
                if (GlobalVar.Preferences.UseEquivalentSlopeStEachLayer) {
                    // Option to estimate slope only in first ST layer.
                    bool designHtOnReinforcingLayer = Routines.Routines.FindReinforcingIndex(
                        WallStructure,
                        WallStructure.Geometry.DesignHt, WallStructure.Reinforcing) != -1;

                    // they will have same equivalent slope angles here
                    WallStructure.InternalEP.FSlopeAngle = CalcEquivalentSlopeAngle(WallStructure, true);
                    // The internal angle is also kept on Geometry for later display or reuse.
                    WallStructure.Geometry.InternalEquivalentSlopeAngle = WallStructure.InternalEP.FSlopeAngle;

                    if (designHtOnReinforcingLayer && WallStructure.Geometry.SlopeAngle != 0) {
                        if (WallStructure.GeoPts.SlopeOff.X < WallStructure.GeoPts.GradeTop.X) {
                            WallStructure.ExternalEP.FSlopeAngle = 0;
                            WallStructure.Geometry.ExternalEquivalentSlopeAngle =
                                WallStructure.ExternalEP.FSlopeAngle;
                        }
                        else if (WallStructure.GeoPts.SlopeOff.X >
                                 2 * Routines.Routines.GetBackHeight(WallStructure, false) &&
                                 Routines.Routines.EQ(WallStructure.Geometry.DesignHt, WallStructure.Geometry.Ht)) {
                            WallStructure.ExternalEP.FSlopeAngle = WallStructure.Geometry.SlopeAngle;
                            WallStructure.Geometry.ExternalEquivalentSlopeAngle =
                                WallStructure.ExternalEP.FSlopeAngle;
                        }
                        else {
                            // Otherwise the external angle is the equivalent slope measured over
                            // the reinforced mass.
                            WallStructure.ExternalEP.FSlopeAngle = CalcEquivalentSlopeAngle(WallStructure, false);
                            WallStructure.Geometry.ExternalEquivalentSlopeAngle =
                                WallStructure.ExternalEP.FSlopeAngle;
                        }
                    }
                }

                else {
                    // Sets IESAngle only at last design ht
                    if (Routines.Routines.EQ(WallStructure.Geometry.DesignHt, WallStructure.Geometry.Ht)) {
                        // they will have same equivalent slope angles here
                        WallStructure.InternalEP.FSlopeAngle = CalcEquivalentSlopeAngle(WallStructure, true);
                        // In this mode both angles change only at the full design height; at other
                        // heights they keep the values from an earlier call.
                        WallStructure.Geometry.InternalEquivalentSlopeAngle = WallStructure.InternalEP.FSlopeAngle;

                        if (WallStructure.Geometry.SlopeAngle != 0) {
                            if (WallStructure.GeoPts.SlopeOff.X < WallStructure.GeoPts.GradeTop.X) {
                                WallStructure.ExternalEP.FSlopeAngle = 0;
                                WallStructure.Geometry.ExternalEquivalentSlopeAngle =
                                    WallStructure.ExternalEP.FSlopeAngle;
                            }
                            else if (WallStructure.GeoPts.SlopeOff.X >
                                     2 * Routines.Routines.GetBackHeight(WallStructure, false) &&
                                     Routines.Routines.EQ(WallStructure.Geometry.DesignHt,
                                        WallStructure.Geometry.Ht)) {
                                WallStructure.ExternalEP.FSlopeAngle = WallStructure.Geometry.SlopeAngle;
                                WallStructure.Geometry.ExternalEquivalentSlopeAngle =
                                    WallStructure.ExternalEP.FSlopeAngle;
                            }
                            else {
                                // Same three-way choice of external angle as in each-layer mode.
                                WallStructure.ExternalEP.FSlopeAngle = CalcEquivalentSlopeAngle(WallStructure, false);
                                WallStructure.Geometry.ExternalEquivalentSlopeAngle =
                                    WallStructure.ExternalEP.FSlopeAngle;
                            }
                        }
                        else {
                            // only needed once
                            WallStructure.ExternalEP.FSlopeAngle = 0;
                            // A flat slope gives an external angle of 0.
                            WallStructure.Geometry.ExternalEquivalentSlopeAngle = WallStructure.ExternalEP.FSlopeAngle;
                        }
                    }
                }

                // Pressures are computed only after both slope angles are chosen.
                WallStructure.ExternalEP.CalcEarthPressure(localHt);
                WallStructure.InternalEP.CalcEarthPressure(localHt);

                // --------------------
                // get slope intercepts
                // --------------------

                // determine the offset of interior and exterior wall lines for drawings
                if (localHt == 0) {
                    // run this only once                    
                    WallStructure.GeoPts.FPLinesInt = WallStructure.InternalEP.FindSlopeIntercept(Section.WallStructure,
                                                                                                   WallStructure
                                                                                                       .InternalEP.FRho,
                                                                                                   true);
                    // Intercept lines are rebuilt only when localHt is 0, from each side's FRho,
                    // internal with true and external with false.
                    WallStructure.GeoPts.FPLinesExt = WallStructure.ExternalEP.FindSlopeIntercept(Section.WallStructure,
                                                                                                   WallStructure
                                                                                                       .ExternalEP.FRho,
                                                                                                   false);
                }
            }
            else {
                // ----- Slope on -----
                WallStructure.InternalEP.FSlopeAngle = WallStructure.Geometry.SlopeAngle;

                // Without the equivalent slope option, the external angle is 0 when the slope is
                // flat or its crest is in front of GradeTop, and the full slope angle otherwise.
                if (WallStructure.Geometry.SlopeAngle != 0) {
                    if (WallStructure.GeoPts.SlopeOff.X < WallStructure.GeoPts.GradeTop.X) {
                        WallStructure.ExternalEP.FSlopeAngle = 0;
                    }
                    else {
                        WallStructure.ExternalEP.FSlopeAngle = WallStructure.Geometry.SlopeAngle;
                    }
                }
                else {
                    WallStructure.ExternalEP.FSlopeAngle = 0;
                }

                // ------------
                WallStructure.ExternalEP.CalcEarthPressure(localHt);
                WallStructure.InternalEP.CalcEarthPressure(localHt);

                // --------------------
                // get slope intercepts
                // --------------------

                // determine the offset of interior and exterior wall lines for drawings
                if (localHt == 0) {
                    // run this only once
                    if (GlobalVar.Gravity) {
                        // With GlobalVar.Gravity set only the external line is built; the
                        // constructor clears it, so both are built unless something sets it again.
                        WallStructure.GeoPts.FPLinesExt = WallStructure.ExternalEP.FindSlopeIntercept(Section.WallStructure,
                                                                                                       WallStructure
                                                                                                           .ExternalEP
                                                                                                           .FRho, false);
                    }
                    else {
                        WallStructure.GeoPts.FPLinesInt = WallStructure.InternalEP.FindSlopeIntercept(Section.WallStructure,
                                                                                                       WallStructure
                                                                                                           .InternalEP
                                                                                                           .FRho, true);
                        WallStructure.GeoPts.FPLinesExt = WallStructure.ExternalEP.FindSlopeIntercept(Section.WallStructure,
                                                                                                       WallStructure
                                                                                                           .ExternalEP
                                                                                                           .FRho, false);
                    }
                }
            }
        }

        /// <summary>
        /// Calculate equivalent slope angle.
        /// </summary>
        /// <param name="wallStructureRef">Wall reference.</param>
        /// <param name="intZone">Internal zone of influence.</param>
        public override double CalcEquivalentSlopeAngle(WallStructure wallStructureRef, bool intZone) {
            // Returns the angle of a chord from a start point to a point on the ground a
            // horizontal distance of twice the start point's height beyond a reference X. The
            // internal zone starts at GradeTop; the external one starts at the back of the
            // reinforced mass.
            GeometryPoints geoRef = wallStructureRef.GeoPts;

            double angle;
            PointF pt1;

            float xInt, yInt;
            if (intZone) {
                pt1 = new PointF(geoRef.GradeTop.X, geoRef.GradeTop.Y);
                // E.g. GradeTop (0.4, 1.0) gives xInt 2.4; the end point takes the crest height
                // when the crest is nearer than xInt, otherwise the slope line height at xInt.
                xInt = 2 * pt1.Y + geoRef.GradeTop.X;
                if (geoRef.SlopeOff.X < xInt)
                    yInt = geoRef.SlopeOff.Y;
                else
                    yInt = (float)((xInt - geoRef.SlopeToe.X) * Math.Tan(wallStructureRef.Geometry.SlopeAngle) + geoRef.SlopeToe.Y);

                var pt2 = new PointF(xInt, yInt);

                // A flat slope gives 0 before any chord is used.
                if (wallStructureRef.Geometry.SlopeAngle == 0)
                    return 0;

                // When the slope starts at GradeTop and reaches past xInt the chord equals the
                // slope itself, so the slope angle is returned.
                if (Routines.Routines.EQ(geoRef.SlopeToe.X, geoRef.GradeTop.X) && geoRef.SlopeOff.X >= xInt)
                    return wallStructureRef.Geometry.SlopeAngle;

                // E.g. pt1 (0.4, 1.0) and a crest 1.5 high at X 1.4 give pt2 (2.4, 1.5) and
                // atan(0.5 / 2.0) ≈ 0.245 rad. When the crest is nearer than xInt, pt2.Y already
                // equals the crest height, so both forms give the same chord.
                if (geoRef.SlopeOff.X >= pt2.X)
                    angle = Math.Atan((pt2.Y - pt1.Y) / (pt2.X - pt1.X));
                else
                    angle = Math.Atan((geoRef.SlopeOff.Y - pt1.Y) / (pt2.X - pt1.X));
            }
            else {
                // For the external zone xInt is measured from the local reinforcement end
                // CalcReinEndBottom.X rather than from GradeTop.
                pt1 = GetPointAtBackOfMass(wallStructureRef);
                xInt = 2 * pt1.Y + geoRef.CalcReinEndBottom.X;
                if (geoRef.SlopeOff.X <= geoRef.CalcReinEndBottom.X)
                    yInt = geoRef.SlopeOff.Y;
                else if (geoRef.SlopeOff.X < xInt)
                    yInt = geoRef.SlopeOff.Y;
                else
                    yInt = (float)((xInt - geoRef.SlopeToe.X) * Math.Tan(wallStructureRef.Geometry.SlopeAngle) + geoRef.SlopeToe.Y);

                var pt2 = new PointF(xInt, yInt);

                // A flat slope, or a crest at or before the reinforcement end, gives 0.
                if (wallStructureRef.Geometry.SlopeAngle == 0 || geoRef.SlopeOff.X <= geoRef.CalcReinEndBottom.X)
                    return 0;

                // When the slope spans the whole stretch from the reinforcement end to xInt, the
                // full slope angle is returned.
                if (geoRef.SlopeToe.X <= geoRef.CalcReinEndBottom.X && geoRef.SlopeOff.X >= xInt)
                    return wallStructureRef.Geometry.SlopeAngle;

                // With the toe inside the reinforced mass the chord runs to pt2, or to crest
                // height when the crest is nearer than xInt.
                if (geoRef.SlopeToe.X <= geoRef.CalcReinEndBottom.X) {
                    if (geoRef.SlopeOff.X >= pt2.X)
                        angle = Math.Atan((pt2.Y - pt1.Y) / (pt2.X - pt1.X));
                    else
                        angle = Math.Atan((geoRef.SlopeOff.Y - pt1.Y) / (pt2.X - pt1.X));
                }
                else {
                    // With the toe beyond the reinforcement end, pt1 sits at toe height and the
                    // chord runs to pt2.
                    angle = Math.Atan((pt2.Y - pt1.Y) / (pt2.X - pt1.X));
                }
            }

            return angle;
        }

        /// <summary>
        /// Gets the point at back of mass.
        /// </summary>
        private PointF GetPointAtBackOfMass(WallStructure wallStructureRef) {
            // Stays (0, 0) when the toe is inside the mass but the crest is at or before the
            // reinforcement end.
            var pt = new PointF(0.0f, 0.0f);
            GeometryPoints geo = wallStructureRef.GeoPts;

            // The slope crosses the vertical at the reinforcement end, so the point is on the
            // slope line there, e.g. 0.5 past the toe with tan(slope) 0.5 gives GradeTop.Y + 0.25.
            if (geo.SlopeToe.X <= geo.ReinEndBottom.X && geo.SlopeOff.X > geo.ReinEndBottom.X) {
                pt = new PointF(geo.ReinEndBottom.X,
                                (float)((geo.ReinEndBottom.X - geo.SlopeToe.X) *
                                        Math.Tan(wallStructureRef.Geometry.SlopeAngle) + geo.GradeTop.Y));
            }
            else if (geo.SlopeToe.X > geo.ReinEndBottom.X) {
                // The slope starts beyond the reinforcement end, so the point takes the toe height
                // at that X.
                pt = new PointF(geo.ReinEndBottom.X, geo.SlopeToe.Y);
            }

            return pt;
        }
    } // class
} // namespace
