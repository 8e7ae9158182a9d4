/*
 * Computes lateral pressures on reinforcement for a wall in WallStructure, in two forms. The
 * double-returning overload adds soil pressure at a depth to surcharge, slope and uniform-load
 * pressures. It multiplies each term by FKa and by a load factor picked from the seismic flag and
 * the NhiDesign preference, and returns the sum. The void overload works on layer Idx: it splits
 * the pressures into components, multiplies them by fKa without load factors, stores them in the
 * Tmax_* fields of WallStructure.Reinforcing[Idx], and then calls AddLoadFactors(Idx). Both
 * overloads call CalcReactions first. They share GlobalVar state: the void overload writes
 * global_lf_p unless TrialWedge is set, and under FullDepthTMax it reads global_lf_p and
 * global_local_Ka.
 */
using System;
using AnalysisLibrary;
using AnalysisLibrary.Routines;

namespace AnalysisLibrary
{
    public partial class ReinDesignAASHTO_LRFD_6th_Ed : ReinDesignAASHTO_17th_Ed
    {
        /// <summary>
        /// Returns one factored pressure for the given height. Each surcharge counts only for the
        /// part of its width that lies inside failureWidth, scaled by that part's share of
        /// failureWidth. Every term already includes FKa before its load factor is applied.
        /// </summary>
        public override double CalcGridPressure(double height, bool seismic)
        {
            double offset = default(double);
            double liveLoadPressure = 0.0;
            double liveLoad2Pressure = 0.0;
            double deadLoadPressure = 0.0;
            double deadLoad2Pressure = 0.0;
            double uniformPressure = 0.0;
            double failureWidth = 0.0;
            double gridPressure = default(double);
            double fullDepthFailureWidth = 0.0;
            // CalcReactions gets the raw height, and GetDepth converts it only after that call;
            // swapping the two lines would pass the converted depth to CalcReactions instead.
            CalcReactions(height, WallStructure.ResultData.FreinLength);
            height = GetDepth(height);
            double deadLoad = WallStructure.Geometry.DeadLoad;
            double deadLoad2 = WallStructure.Geometry.DeadLoad2;
            double slopePressure = 0.0;
            double liveLoad = WallStructure.Geometry.LiveLoad;
            double liveLoad2 = WallStructure.Geometry.LiveLoad2;
            double uniformLoad = WallStructure.Geometry.UniformLoad;
            // failureWidth is tan(pi/2 - FRho) times height, plus block depth, plus (Ht -
            // DesignHt) times tan(Batter). For example, FRho = pi/4 gives a tangent of 1, so
            // height 10, block depth 1 and Ht equal to DesignHt give 11.
            failureWidth = Math.Tan(Math.PI / 2.0 - WallStructure.InternalEP.FRho) * height + Routines.Routines.GetBlockDepth() + (WallStructure.Geometry.Ht - WallStructure.Geometry.DesignHt) * Math.Tan(WallStructure.Geometry.Batter);
            if (GlobalVar.Preferences.FullDepthTMax)
            {
                // This stays 0 unless FullDepthTMax is set. Only the flat-grade live-load case
                // that extends past failureWidth reads it, and it uses the full wall height Ht,
                // not the depth.
                fullDepthFailureWidth = Math.Tan(Math.PI / 2.0 - WallStructure.InternalEP.FRho) * WallStructure.Geometry.Ht + Routines.Routines.GetBlockDepth();
            }
            // Soil pressure grows linearly with depth and already includes FKa, like every
            // surcharge term below.
            double soilPressure = height * WallStructure.InternalSoil.Gamma * WallStructure.InternalEP.FKa;
            // An exact zero slope angle selects the flat-grade branch. Any other angle takes the
            // else branch, which also computes slopePressure.
            if (WallStructure.Geometry.SlopeAngle == 0.0)
            {
                // The offset is measured from GradeTop.X and clamped at zero, so a load that
                // starts before the grade top is treated as starting there.
                offset = WallStructure.GeoPts.LLOffset.X - WallStructure.GeoPts.GradeTop.X;
                if (offset <= 0.0)
                {
                    offset = 0.0;
                }
                // The entry test uses the absolute LLOffset.X, not the clamped offset. If the load
                // ends past failureWidth, only failureWidth - offset counts; otherwise its whole
                // width past the offset counts. Example: load 250, offset 2, failureWidth 10,
                // ending past it: 250 * 8 / 10 = 200, then times FKa.
                if (WallStructure.GeoPts.LLOffset.X < failureWidth)
                {
                    if (WallStructure.GeoPts.LLOffset.X + WallStructure.Geometry.LiveWidth > failureWidth)
                    {
                        if (GlobalVar.Preferences.FullDepthTMax)
                        {
                            // Under FullDepthTMax, both the covered length and the divisor use the
                            // full-depth width, while the entry test above still uses
                            // failureWidth.
                            liveLoadPressure = liveLoad * (fullDepthFailureWidth - offset) / fullDepthFailureWidth * WallStructure.InternalEP.FKa;
                        }
                        else
                        {
                            liveLoadPressure = liveLoad * (failureWidth - offset) / failureWidth * WallStructure.InternalEP.FKa;
                        }
                    }
                    else
                    {
                        liveLoadPressure = liveLoad * (WallStructure.GeoPts.LLOffset.X + WallStructure.Geometry.LiveWidth - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                }
                // LL2 follows the same three cases as the first live load, but has no full-depth
                // variant.
                offset = WallStructure.GeoPts.LL2Offset.X - WallStructure.GeoPts.GradeTop.X;
                if (offset <= 0.0)
                {
                    offset = 0.0;
                }
                if (WallStructure.GeoPts.LL2Offset.X < failureWidth)
                {
                    if (WallStructure.GeoPts.LL2Offset.X + WallStructure.Geometry.LiveLoad2Width > failureWidth)
                    {
                        liveLoad2Pressure = liveLoad2 * (failureWidth - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                    else
                    {
                        liveLoad2Pressure = liveLoad2 * (WallStructure.GeoPts.LL2Offset.X + WallStructure.Geometry.LiveLoad2Width - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                }
                offset = WallStructure.GeoPts.DLOffset.X - WallStructure.GeoPts.GradeTop.X;
                if (offset <= 0.0)
                {
                    offset = 0.0;
                }
                if (WallStructure.GeoPts.DLOffset.X < failureWidth)
                {
                    if (WallStructure.GeoPts.DLOffset.X + WallStructure.Geometry.DeadWidth > failureWidth)
                    {
                        deadLoadPressure = deadLoad * (failureWidth - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                    else
                    {
                        deadLoadPressure = deadLoad * (WallStructure.GeoPts.DLOffset.X + WallStructure.Geometry.DeadWidth - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                }
                offset = WallStructure.GeoPts.DL2Offset.X - WallStructure.GeoPts.GradeTop.X;
                if (offset <= 0.0)
                {
                    offset = 0.0;
                }
                if (WallStructure.GeoPts.DL2Offset.X < failureWidth)
                {
                    if (WallStructure.GeoPts.DL2Offset.X + WallStructure.Geometry.Dead2Width > failureWidth)
                    {
                        deadLoad2Pressure = deadLoad2 * (failureWidth - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                    else
                    {
                        deadLoad2Pressure = deadLoad2 * (WallStructure.GeoPts.DL2Offset.X + WallStructure.Geometry.Dead2Width - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                }
                // For the uniform load, UniformWidth.X is an end coordinate, not a width added to
                // the offset. Example: UniformWidth.X 6, offset 2, failureWidth 10 gives (6 - 2) /
                // 10 = 0.4 of uniformLoad, times FKa.
                offset = WallStructure.GeoPts.UniformOffset.X - WallStructure.GeoPts.GradeTop.X;
                if (offset <= 0.0)
                {
                    offset = 0.0;
                }
                if (WallStructure.GeoPts.UniformOffset.X < failureWidth)
                {
                    if (WallStructure.GeoPts.UniformWidth.X > failureWidth)
                    {
                        uniformPressure = uniformLoad * (failureWidth - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                    else
                    {
                        uniformPressure = uniformLoad * (WallStructure.GeoPts.UniformWidth.X - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                }
            }
            else
            {
                // Sloped-grade branch. The conditional expression clamps the offset at zero just
                // like the if blocks in the flat branch. The float literals are promoted to double
                // in the comparison.
                offset = ((WallStructure.GeoPts.LLOffset.X - WallStructure.GeoPts.GradeTop.X <= 0f) ? 0f : (WallStructure.GeoPts.LLOffset.X - WallStructure.GeoPts.GradeTop.X));
                if (WallStructure.GeoPts.LLOffset.X < failureWidth)
                {
                    if (WallStructure.GeoPts.LLOffset.X + WallStructure.Geometry.LiveWidth > failureWidth)
                    {
                        liveLoadPressure = liveLoad * (failureWidth - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                    else
                    {
                        liveLoadPressure = liveLoad * (WallStructure.GeoPts.LLOffset.X + WallStructure.Geometry.LiveWidth - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                }
                offset = ((WallStructure.GeoPts.LL2Offset.X - WallStructure.GeoPts.GradeTop.X <= 0f) ? 0f : (WallStructure.GeoPts.LL2Offset.X - WallStructure.GeoPts.GradeTop.X));
                if (WallStructure.GeoPts.LL2Offset.X < failureWidth)
                {
                    if (WallStructure.GeoPts.LL2Offset.X + WallStructure.Geometry.LiveLoad2Width > failureWidth)
                    {
                        liveLoad2Pressure = liveLoad2 * (failureWidth - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                    else
                    {
                        liveLoad2Pressure = liveLoad2 * (WallStructure.GeoPts.LL2Offset.X + WallStructure.Geometry.LiveLoad2Width - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                }
                offset = ((WallStructure.GeoPts.DLOffset.X - WallStructure.GeoPts.GradeTop.X <= 0f) ? 0f : (WallStructure.GeoPts.DLOffset.X - WallStructure.GeoPts.GradeTop.X));
                if (WallStructure.GeoPts.DLOffset.X < failureWidth)
                {
                    if (WallStructure.GeoPts.DLOffset.X + WallStructure.Geometry.DeadWidth > failureWidth)
                    {
                        deadLoadPressure = deadLoad * (failureWidth - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                    else
                    {
                        deadLoadPressure = deadLoad * (WallStructure.GeoPts.DLOffset.X + WallStructure.Geometry.DeadWidth - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                }
                offset = ((WallStructure.GeoPts.DL2Offset.X - WallStructure.GeoPts.GradeTop.X <= 0f) ? 0f : (WallStructure.GeoPts.DL2Offset.X - WallStructure.GeoPts.GradeTop.X));
                if (WallStructure.GeoPts.DL2Offset.X < failureWidth)
                {
                    if (WallStructure.GeoPts.DL2Offset.X + WallStructure.Geometry.Dead2Width > failureWidth)
                    {
                        deadLoad2Pressure = deadLoad2 * (failureWidth - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                    else
                    {
                        deadLoad2Pressure = deadLoad2 * (WallStructure.GeoPts.DL2Offset.X + WallStructure.Geometry.Dead2Width - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                }
                offset = WallStructure.GeoPts.UniformOffset.X - WallStructure.GeoPts.GradeTop.X;
                if (offset <= 0.0)
                {
                    offset = 0.0;
                }
                if (WallStructure.GeoPts.UniformOffset.X < failureWidth)
                {
                    if (WallStructure.GeoPts.UniformWidth.X > failureWidth)
                    {
                        uniformPressure = uniformLoad * (failureWidth - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                    else
                    {
                        uniformPressure = uniformLoad * (WallStructure.GeoPts.UniformWidth.X - offset) / failureWidth * WallStructure.InternalEP.FKa;
                    }
                }
                // Slope surcharge reaches out to 0.7 Ht plus block depth; for example, Ht 10 and
                // block depth 1 give 8.
                double slopeReach = 0.7 * WallStructure.Geometry.Ht + Routines.Routines.GetBlockDepth();
                if (WallStructure.GeoPts.SlopeOff.X >= slopeReach)
                {
                    // When the slope's far point lies at or beyond slopeReach, the pressure is
                    // half the rise over slopeReach - SlopeToe.X, times ExternalSoil.Gamma and
                    // FKa. Example: reach 8, toe 0, tan 0.5 gives a rise of 4, so 2 * Gamma * FKa.
                    slopePressure = 0.5 * ((slopeReach - WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle)) * WallStructure.ExternalSoil.Gamma * WallStructure.InternalEP.FKa;
                }
                else
                {
                    // When the slope ends before the reach, the same half-rise term is also
                    // multiplied by the height SlopeOff.Y - GradeTop.Y and by the ratio
                    // (slopeReach - SlopeLength) / (slopeReach - SlopeToe.X).
                    slopePressure = 0.5 * ((slopeReach - WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle)) * (WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.GradeTop.Y) * (slopeReach - WallStructure.Geometry.SlopeLength) / (slopeReach - WallStructure.GeoPts.SlopeToe.X) * WallStructure.ExternalSoil.Gamma * WallStructure.InternalEP.FKa;
                }
            }
            // The static case reads index 0 of each load-factor array. Under NhiDesign, both live
            // loads use GdEv in place of GdLl.
            if (!seismic)
            {
                if (GlobalVar.Preferences.NhiDesign)
                {
                    gridPressure = soilPressure * WallStructure.LoadFactors.GdEv[0] + liveLoadPressure * WallStructure.LoadFactors.GdEv[0] + liveLoad2Pressure * WallStructure.LoadFactors.GdEv[0] + deadLoadPressure * WallStructure.LoadFactors.GdEs[0] + deadLoad2Pressure * WallStructure.LoadFactors.GdEs[0] + slopePressure * WallStructure.LoadFactors.GdEv[0] + uniformPressure * WallStructure.LoadFactors.GdEv[0];
                }
                else
                {
                    gridPressure = soilPressure * WallStructure.LoadFactors.GdEv[0] + liveLoadPressure * WallStructure.LoadFactors.GdLl[0] + liveLoad2Pressure * WallStructure.LoadFactors.GdLl[0] + deadLoadPressure * WallStructure.LoadFactors.GdEs[0] + deadLoad2Pressure * WallStructure.LoadFactors.GdEs[0] + slopePressure * WallStructure.LoadFactors.GdEv[0] + uniformPressure * WallStructure.LoadFactors.GdEv[0];
                }
                return gridPressure;
            }
            // The seismic case reads index 2. Under NhiDesign, soil and slope use GdEh; otherwise
            // they use GdEv. The uniform load uses GdEv in both cases.
            if (GlobalVar.Preferences.NhiDesign)
            {
                gridPressure = soilPressure * WallStructure.LoadFactors.GdEh[2] + liveLoadPressure * WallStructure.LoadFactors.GdLl[2] + liveLoad2Pressure * WallStructure.LoadFactors.GdLl[2] + deadLoadPressure * WallStructure.LoadFactors.GdEs[2] + deadLoad2Pressure * WallStructure.LoadFactors.GdEs[2] + slopePressure * WallStructure.LoadFactors.GdEh[2] + uniformPressure * WallStructure.LoadFactors.GdEv[2];
            }
            else
            {
                gridPressure = soilPressure * WallStructure.LoadFactors.GdEv[2] + liveLoadPressure * WallStructure.LoadFactors.GdLl[2] + liveLoad2Pressure * WallStructure.LoadFactors.GdLl[2] + deadLoadPressure * WallStructure.LoadFactors.GdEs[2] + deadLoad2Pressure * WallStructure.LoadFactors.GdEs[2] + slopePressure * WallStructure.LoadFactors.GdEv[2] + uniformPressure * WallStructure.LoadFactors.GdEv[2];
            }
            return gridPressure;
        }

        /// <summary>
        /// Fills the Tmax fields of WallStructure.Reinforcing[Idx] with pressures times fKa, then
        /// adds load factors. Intermediate layers return at once, and their fields keep whatever
        /// values they had.
        /// </summary>
        public override void CalcGridPressure(double height, bool seismic, Reinforcing reinforcing)
        {
            if (WallStructure.Reinforcing[Idx].Intermediate)
            {
                return;
            }
            // CalcReactions runs here with the passed height and again below with the layer's
            // VertCenter, so the reactions from the second call are the ones in effect afterwards.
            CalcReactions(height, WallStructure.ResultData.FreinLength);
            double slopePressure = 0.0;
            double soilPressure = 0.0;
            double upperSoilPressure = 0.0;
            double waterTopPressure = 0.0;
            double submergedPressure = 0.0;
            double liveLoadPressure = 0.0;
            double liveLoad2Pressure = 0.0;
            double deadLoadPressure = 0.0;
            double deadLoad2Pressure = 0.0;
            double uniformPressure = 0.0;
            double localLiveLoadPressure = 0.0;
            double waterDepth = 0.0;
            // The layer's depth below the top, measured from its vertical centre.
            double reinforcementDepth = WallStructure.Geometry.Ht - WallStructure.Reinforcing[Idx].VertCenter;
            // Either branch sets waterDepth to Ht - W_ElevBack.Y. Without water above the base,
            // waterDepth stays 0 and the dry soil path is used.
            if (Routines.Routines.CheckForWaterAboveBase(WallStructure))
            {
                double waterDepthBack = WallStructure.Geometry.Ht - WallStructure.GeoPts.W_ElevBack.Y;
                if (waterDepthBack <= reinforcementDepth)
                {
                    waterDepth = WallStructure.Geometry.Ht - WallStructure.GeoPts.W_ElevBack.Y;
                }
                else
                {
                    waterDepth = WallStructure.Geometry.Ht - WallStructure.GeoPts.W_ElevBack.Y;
                }
            }
            // global_lf_p is shared state, written only when TrialWedge is off; otherwise the
            // value already in GlobalVar is used. The live-load check below reads it, and under
            // FullDepthTMax it also replaces failureWidth.
            if (!GlobalVar.TrialWedge)
            {
                GlobalVar.global_lf_p = Math.Tan(Math.PI / 2.0 - WallStructure.InternalEP.FRho) * WallStructure.Geometry.Ht + Routines.Routines.GetBlockDepth();
            }
            CalcReactions(WallStructure.Reinforcing[Idx].VertCenter, WallStructure.ResultData.FreinLength);
            double deadLoad = WallStructure.Geometry.DeadLoad;
            double deadLoad2 = WallStructure.Geometry.DeadLoad2;
            double liveLoad = WallStructure.Geometry.LiveLoad;
            double liveLoad2 = WallStructure.Geometry.LiveLoad2;
            double uniformLoad = WallStructure.Geometry.UniformLoad;
            // This failure width is based on DesignHt, not on the layer depth, so every layer
            // shares it unless FullDepthTMax overrides it.
            double failureWidth = Math.Tan(Math.PI / 2.0 - WallStructure.InternalEP.FRho) * WallStructure.Geometry.DesignHt + Routines.Routines.GetBlockDepth() + (WallStructure.Geometry.Ht - WallStructure.Geometry.DesignHt) * Math.Tan(WallStructure.Geometry.Batter);
            double fKa = WallStructure.InternalEP.FKa;
            // FullDepthTMax swaps both the coefficient and the failure width for the global
            // values, so every component stored below uses both.
            if (GlobalVar.Preferences.FullDepthTMax)
            {
                fKa = GlobalVar.global_local_Ka;
            }
            if (GlobalVar.Preferences.FullDepthTMax)
            {
                failureWidth = GlobalVar.global_lf_p;
            }
            // With water, soil above the water level uses Gamma and soil below it adds GammaSat -
            // GammaWater per unit depth; soilPressure stays 0. Example: waterDepth 4, DesignHt 10,
            // Gamma 120, GammaSat 125, GammaWater 62.4 give an upper value of 480 and a submerged
            // value of 480 + 6 * 62.6 = 855.6.
            if (Routines.Routines.CheckForWaterAboveBase(WallStructure))
            {
                if (WallStructure.Geometry.DesignHt <= waterDepth)
                {
                    upperSoilPressure = WallStructure.Geometry.DesignHt * WallStructure.InternalSoil.Gamma;
                    waterTopPressure = 0.0;
                    submergedPressure = 0.0;
                }
                else if (WallStructure.Geometry.DesignHt > waterDepth)
                {
                    upperSoilPressure = waterDepth * WallStructure.InternalSoil.Gamma;
                    waterTopPressure = upperSoilPressure;
                    submergedPressure = waterTopPressure + (WallStructure.Geometry.DesignHt - waterDepth) * (WallStructure.InternalSoil.GammaSat - GlobalVar.GammaWater);
                }
            }
            else
            {
                soilPressure = WallStructure.Geometry.DesignHt * WallStructure.InternalSoil.Gamma;
            }
            // From here on, the surcharge pressures are left without fKa; the coefficient is
            // applied only when the values are stored.
            double offset = WallStructure.GeoPts.LLOffset.X - WallStructure.GeoPts.GradeTop.X;
            if (offset <= 0.0)
            {
                offset = 0.0;
            }
            // The live load uses global_lf_p, and the entry test is inclusive (<=), unlike the
            // strict test in the other overload.
            if (WallStructure.GeoPts.LLOffset.X <= GlobalVar.global_lf_p)
            {
                if (WallStructure.GeoPts.LLOffset.X + WallStructure.Geometry.LiveWidth > GlobalVar.global_lf_p)
                {
                    liveLoadPressure = liveLoad * (GlobalVar.global_lf_p - offset) / GlobalVar.global_lf_p;
                }
                else
                {
                    liveLoadPressure = liveLoad * (WallStructure.GeoPts.LLOffset.X + WallStructure.Geometry.LiveWidth - offset) / GlobalVar.global_lf_p;
                }
            }
            // localLiveLoadPressure is stored as TmaxCn_Pqll. Under FullDepthTMax it copies the
            // global-width value; otherwise it is recomputed against failureWidth with the same
            // three cases.
            if (GlobalVar.Preferences.FullDepthTMax)
            {
                localLiveLoadPressure = liveLoadPressure;
            }
            else if (WallStructure.GeoPts.LLOffset.X <= failureWidth)
            {
                if (WallStructure.GeoPts.LLOffset.X + WallStructure.Geometry.LiveWidth > failureWidth)
                {
                    localLiveLoadPressure = liveLoad * (failureWidth - offset) / failureWidth;
                }
                else
                {
                    localLiveLoadPressure = liveLoad * (WallStructure.GeoPts.LLOffset.X + WallStructure.Geometry.LiveWidth - offset) / failureWidth;
                }
            }
            offset = WallStructure.GeoPts.LL2Offset.X - WallStructure.GeoPts.GradeTop.X;
            if (offset <= 0.0)
            {
                offset = 0.0;
            }
            if (WallStructure.GeoPts.LL2Offset.X <= failureWidth)
            {
                if (WallStructure.GeoPts.LL2Offset.X + WallStructure.Geometry.LiveLoad2Width > failureWidth)
                {
                    liveLoad2Pressure = liveLoad2 * (failureWidth - offset) / failureWidth;
                }
                else
                {
                    liveLoad2Pressure = liveLoad2 * (WallStructure.GeoPts.LL2Offset.X + WallStructure.Geometry.LiveLoad2Width - offset) / failureWidth;
                }
            }
            offset = WallStructure.GeoPts.DLOffset.X - WallStructure.GeoPts.GradeTop.X;
            if (offset <= 0.0)
            {
                offset = 0.0;
            }
            if (WallStructure.GeoPts.DLOffset.X <= failureWidth)
            {
                if (WallStructure.GeoPts.DLOffset.X + WallStructure.Geometry.DeadWidth > failureWidth)
                {
                    deadLoadPressure = deadLoad * (failureWidth - offset) / failureWidth;
                }
                else
                {
                    deadLoadPressure = deadLoad * (WallStructure.GeoPts.DLOffset.X + WallStructure.Geometry.DeadWidth - offset) / failureWidth;
                }
            }
            offset = WallStructure.GeoPts.DL2Offset.X - WallStructure.GeoPts.GradeTop.X;
            if (offset <= 0.0)
            {
                offset = 0.0;
            }
            // Like the uniform load, DL2 treats DL2Width.X as an end coordinate, not as a width
            // added to the offset.
            if (WallStructure.GeoPts.DL2Offset.X <= failureWidth)
            {
                if (WallStructure.GeoPts.DL2Width.X > failureWidth)
                {
                    deadLoad2Pressure = deadLoad2 * (failureWidth - offset) / failureWidth;
                }
                else
                {
                    deadLoad2Pressure = deadLoad2 * (WallStructure.GeoPts.DL2Width.X - offset) / failureWidth;
                }
            }
            offset = WallStructure.GeoPts.UniformOffset.X - WallStructure.GeoPts.GradeTop.X;
            if (offset <= 0.0)
            {
                offset = 0.0;
            }
            if (WallStructure.GeoPts.UniformOffset.X <= failureWidth)
            {
                if (WallStructure.GeoPts.UniformWidth.X > failureWidth)
                {
                    uniformPressure = uniformLoad * (failureWidth - offset) / failureWidth;
                }
                else
                {
                    uniformPressure = uniformLoad * (WallStructure.GeoPts.UniformWidth.X - offset) / failureWidth;
                }
            }
            // Three slope cases by SlopeToe.X. If the toe is at or past slopeReach, the pressure
            // is 0. If the slope spans the reach, it is half of (slopeReach - block depth) *
            // tan(SlopeAngle) * Gamma. Otherwise it uses AASHTOEquivalentSlopeAngle over the full
            // reach. Example: reach 8, block depth 1, tan 0.5 gives 1.75 * Gamma.
            double slopeReach = 0.7 * WallStructure.Geometry.Ht + Routines.Routines.GetBlockDepth();
            if (WallStructure.GeoPts.SlopeToe.X >= slopeReach)
            {
                slopePressure = 0.0;
            }
            else if (WallStructure.GeoPts.SlopeToe.X + WallStructure.Geometry.SlopeLength >= slopeReach)
            {
                slopePressure = 0.5 * (slopeReach - Routines.Routines.GetBlockDepth()) * Math.Tan(WallStructure.Geometry.SlopeAngle) * WallStructure.InternalSoil.Gamma;
            }
            else
            {
                slopePressure = slopeReach * Math.Tan(WallStructure.Geometry.AASHTOEquivalentSlopeAngle) * WallStructure.InternalSoil.Gamma / 2.0;
            }
            // The static case stores slope pressure on its own in Tmax_Pqslp. In the water case it
            // leaves Tmax_Pa and Tmax_Paw2 unchanged from before.
            if (!seismic)
            {
                WallStructure.Reinforcing[Idx].Tmax_Pqslp = slopePressure * fKa;
                if (!Routines.Routines.CheckForWaterAboveBase(WallStructure))
                {
                    WallStructure.Reinforcing[Idx].Tmax_Pa = soilPressure * fKa;
                    WallStructure.Reinforcing[Idx].Tmax_Paw1 = 0.0;
                    WallStructure.Reinforcing[Idx].Tmax_Paw2 = 0.0;
                    WallStructure.Reinforcing[Idx].Tmax_Paw3 = 0.0;
                }
                else
                {
                    WallStructure.Reinforcing[Idx].Tmax_Paw1 = upperSoilPressure * fKa;
                    WallStructure.Reinforcing[Idx].Tmax_Paw3 = submergedPressure * fKa;
                }
                WallStructure.Reinforcing[Idx].Tmax_Pqll = liveLoadPressure * fKa;
                WallStructure.Reinforcing[Idx].TmaxCn_Pqll = localLiveLoadPressure * fKa;
                WallStructure.Reinforcing[Idx].Tmax_Pqll2 = liveLoad2Pressure * fKa;
                WallStructure.Reinforcing[Idx].Tmax_Pqdl = deadLoadPressure * fKa;
                WallStructure.Reinforcing[Idx].Tmax_Pqdl2 = deadLoad2Pressure * fKa;
                WallStructure.Reinforcing[Idx].Tmax_PqUnformdl = uniformPressure * fKa;
            }
            else
            {
                // The seismic case folds slopePressure into Tmax_Pa on the dry path and never
                // writes Tmax_Pqslp. On the water paths, slope pressure is not stored.
                if (!Routines.Routines.CheckForWaterAboveBase(WallStructure))
                {
                    WallStructure.Reinforcing[Idx].Tmax_Pa = (soilPressure + slopePressure) * fKa;
                    WallStructure.Reinforcing[Idx].Tmax_Paw1 = 0.0;
                    WallStructure.Reinforcing[Idx].Tmax_Paw2 = 0.0;
                    WallStructure.Reinforcing[Idx].Tmax_Paw3 = 0.0;
                }
                else if (WallStructure.Geometry.DesignHt <= waterDepth)
                {
                    WallStructure.Reinforcing[Idx].Tmax_Paw1 = upperSoilPressure * fKa;
                    WallStructure.Reinforcing[Idx].Tmax_Paw2 = 0.0;
                    WallStructure.Reinforcing[Idx].Tmax_Paw3 = 0.0;
                }
                else if (WallStructure.Geometry.DesignHt > waterDepth)
                {
                    WallStructure.Reinforcing[Idx].Tmax_Paw1 = upperSoilPressure * fKa;
                    WallStructure.Reinforcing[Idx].Tmax_Paw3 = submergedPressure * fKa;
                }
                WallStructure.Reinforcing[Idx].Tmax_Pqll = liveLoadPressure * fKa;
                WallStructure.Reinforcing[Idx].TmaxCn_Pqll = localLiveLoadPressure * fKa;
                WallStructure.Reinforcing[Idx].Tmax_Pqll2 = liveLoad2Pressure * fKa;
                WallStructure.Reinforcing[Idx].Tmax_Pqdl = deadLoadPressure * fKa;
                WallStructure.Reinforcing[Idx].Tmax_Pqdl2 = deadLoad2Pressure * fKa;
                WallStructure.Reinforcing[Idx].Tmax_PqUnformdl = uniformPressure * fKa;
                // The Tult live-load fields are written only in the seismic case, and they hold
                // the same values as the matching Tmax fields.
                WallStructure.Reinforcing[Idx].Tult_Pqll = liveLoadPressure * fKa;
                WallStructure.Reinforcing[Idx].Tult_Pqll2 = liveLoad2Pressure * fKa;
            }
            // Runs after every component is stored, so that AddLoadFactors sees the values for
            // this layer.
            AddLoadFactors(Idx);
        }
    }
}
