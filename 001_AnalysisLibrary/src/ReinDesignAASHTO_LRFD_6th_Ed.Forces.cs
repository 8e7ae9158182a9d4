/*
 * Computes the soil and surcharge weights carried by a reinforced soil mass, then splits the
 * external earth pressure resultants into vertical and horizontal parts and totals the resisting
 * and overturning moments. ReinforcedDesign.CalcWeights fills numbered slots of
 * WallStructure.ResultData.Weight from the wall geometry points, the unit weights and the water
 * and surcharge settings. ReinDesignAASHTO_LRFD_6th_Ed overrides CalcVerticals, CalcHorizontals
 * and CalcMoments. Each override runs its base version first and then overwrites selected slots of
 * Vert, Horiz, MomX and MomY. CalcMoments multiplies the Vert and Horiz slots by the lever arms
 * LenX and LenY, so its sums reflect whatever those arrays hold when it is called.
 */
using System;

namespace AnalysisLibrary
{
    public partial class ReinforcedDesign : GravityDesign
    {
        /// <summary>
        /// Writes slots 2 through 9 and 11 of Weight as an area times a unit weight, or as a loaded
        /// width times a surcharge pressure. Slots 4, 5, 6 and 9 are written only on some branches
        /// and otherwise keep their earlier value. Angles are in radians, as the comparison with
        /// Util.Radians(10.0) shows.
        /// </summary>
        public override void CalcWeights()
        {
            // The base call must come first, because every slot written afterward replaces what
            // the base set, while unwritten slots keep the base values.
            base.CalcWeights();
            double slopeTangent = Math.Tan(WallStructure.Geometry.SlopeAngle);
            // Slot 2 is a triangular soil wedge of height h and base h*tan(Batter+Tilt), so its
            // area is 0.5*h^2*tan. For example, h = 4 and tan = 0.1 give an area of 0.8, times
            // Gamma. When there is water, the wedge is split at the water level.
            if (WallStructure.Geometry.Water)
            {
                // With water above BottomBack, the weight is a dry triangle above the water line
                // at Gamma plus a trapezoid below it at the buoyant weight GammaSat minus
                // GammaWater.
                if (WallStructure.GeoPts.W_ElevBack.Y > WallStructure.GeoPts.BottomBack.Y)
                {
                    double dryHeight;
                    // With no tilt, the height of the first wall row is taken off the dry height;
                    // with tilt it is not.
                    if (0.0 == WallStructure.Geometry.Tilt)
                    {
                        dryHeight = WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.W_ElevBack.Y - WallStructure.WallRows[0].Height_M;
                    }
                    else
                    {
                        dryHeight = WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.W_ElevBack.Y;
                    }
                    // A water level at or above the top of the measured height would give a
                    // negative height, and clamping it keeps the dry triangle at zero.
                    if (dryHeight < 0.0)
                    {
                        dryHeight = 0.0;
                    }
                    WallStructure.ResultData.Weight[2] = 0.5 * Util.Square(dryHeight) * Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt) * WallStructure.InternalSoil.Gamma;
                    // Each trapezoid width is a height less the first row height, times the wedge
                    // tangent: the top one is measured down to the water and the bottom one down
                    // to BottomBack. Their mean times the submerged depth gives the submerged
                    // area. For example, widths 0.3 and 0.5 over a depth of 2 give an area of 0.8.
                    double topWidth = (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.W_ElevBack.Y - WallStructure.WallRows[0].Height_M) * Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt);
                    double bottomWidth = (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBack.Y - WallStructure.WallRows[0].Height_M) * Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt);
                    WallStructure.ResultData.Weight[2] += ((topWidth + bottomWidth) / 2.0) * (WallStructure.GeoPts.W_ElevBack.Y - WallStructure.GeoPts.BottomBack.Y) * (WallStructure.InternalSoil.GammaSat - GlobalVar.GammaWater);
                }
                else
                {
                    // Water at or below BottomBack is treated as dry, so the whole wedge uses
                    // Gamma, less the first row height.
                    WallStructure.ResultData.Weight[2] = 0.5 * Util.Square(WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBack.Y - WallStructure.WallRows[0].Height_M) * Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt) * WallStructure.InternalSoil.Gamma;
                }
            }
            else if (0.0 == WallStructure.Geometry.Tilt)
            {
                // Dry with no tilt: the full height less the first row height.
                WallStructure.ResultData.Weight[2] = 0.5 * Util.Square(WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBack.Y - WallStructure.WallRows[0].Height_M) * Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt) * WallStructure.InternalSoil.Gamma;
            }
            else
            {
                // Dry with tilt: the first row height is not subtracted.
                WallStructure.ResultData.Weight[2] = 0.5 * Util.Square(WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBack.Y) * Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt) * WallStructure.InternalSoil.Gamma;
            }
            // Values under 0.1, including any negative result, count as no wedge.
            if (WallStructure.ResultData.Weight[2] < 0.1)
            {
                WallStructure.ResultData.Weight[2] = 0.0;
            }
            // Slot 3 is a rectangle of soil from GradeTop.X out to the bottom end of the
            // reinforcement, over the full height from BottomBack to GradeTop. It exists only when
            // the reinforcement reaches past GradeTop.X and is otherwise zero.
            if (WallStructure.GeoPts.CalcReinEndBottom.X > WallStructure.GeoPts.GradeTop.X)
            {
                if (WallStructure.Geometry.Water)
                {
                    // The water split is used only when the drain water level is above BottomBack;
                    // otherwise the block is weighed dry.
                    if (WallStructure.GeoPts.W_ElevDrain.Y > WallStructure.GeoPts.BottomBack.Y)
                    {
                        // The water line for this block is the mean of the water levels at the
                        // back of the reinforced mass and at the drain; levels of 3 and 1 give 2.
                        // Above that line the soil uses Gamma, and below it the buoyant weight.
                        double waterElevation = (WallStructure.GeoPts.W_ElevMSEBack.Y + WallStructure.GeoPts.W_ElevDrain.Y) / 2f;
                        WallStructure.ResultData.Weight[3] = (WallStructure.GeoPts.CalcReinEndBottom.X - WallStructure.GeoPts.GradeTop.X) * (WallStructure.GeoPts.GradeTop.Y - waterElevation) * WallStructure.InternalSoil.Gamma;
                        WallStructure.ResultData.Weight[3] += (WallStructure.GeoPts.CalcReinEndBottom.X - WallStructure.GeoPts.GradeTop.X) * (waterElevation - WallStructure.GeoPts.BottomBack.Y) * (WallStructure.InternalSoil.GammaSat - GlobalVar.GammaWater);
                    }
                    else
                    {
                        WallStructure.ResultData.Weight[3] = (WallStructure.GeoPts.CalcReinEndBottom.X - WallStructure.GeoPts.GradeTop.X) * (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBack.Y) * WallStructure.InternalSoil.Gamma;
                    }
                }
                else
                {
                    WallStructure.ResultData.Weight[3] = (WallStructure.GeoPts.CalcReinEndBottom.X - WallStructure.GeoPts.GradeTop.X) * (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBack.Y) * WallStructure.InternalSoil.Gamma;
                }
            }
            else
            {
                WallStructure.ResultData.Weight[3] = 0.0;
            }
            // wedgeWidth is the larger of two values: the batter offset over the reinforcement
            // height, and the horizontal gap between the top and bottom reinforcement ends. With
            // tan = 0.1 over a height of 5 and a gap of 0.8, it is 0.8. Only the dry branches of
            // slot 4 use it.
            double wedgeWidth = Math.Max(Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt) * (WallStructure.GeoPts.CalcReinEndTop.Y - WallStructure.GeoPts.BottomBack.Y), WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.CalcReinEndBottom.X);
            // Slot 4 is written for the NCMA method, or for other methods when Batter plus Tilt
            // exceeds 10 degrees. In any other case it keeps the base value.
            if (Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
            {
                if (WallStructure.Geometry.Water)
                {
                    if (WallStructure.GeoPts.W_ElevMSEBack.Y > WallStructure.GeoPts.BottomBack.Y)
                    {
                        // Submerged case: a dry triangle above the water, measured from Ht, plus
                        // two parts at the buoyant weight. These are a triangle below the water
                        // and a band of width depth*tan running from the water level up to
                        // GradeTop.Y.
                        WallStructure.ResultData.Weight[4] = 0.5 * Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt) * Util.Square(WallStructure.Geometry.Ht - WallStructure.GeoPts.W_ElevMSEBack.Y) * WallStructure.InternalSoil.Gamma;
                        WallStructure.ResultData.Weight[4] += (0.5 * Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt) * Util.Square(WallStructure.GeoPts.W_ElevMSEBack.Y - WallStructure.GeoPts.BottomBack.Y) + (WallStructure.GeoPts.W_ElevMSEBack.Y - WallStructure.GeoPts.BottomBack.Y) * Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt) * (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.W_ElevMSEBack.Y)) * (WallStructure.InternalSoil.GammaSat - GlobalVar.GammaWater);
                    }
                    else
                    {
                        // With water at or below BottomBack, the wedge is a dry triangle of base
                        // wedgeWidth over the full height.
                        WallStructure.ResultData.Weight[4] = 0.5 * wedgeWidth * (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBack.Y) * WallStructure.InternalSoil.Gamma;
                    }
                }
                else
                {
                    WallStructure.ResultData.Weight[4] = 0.5 * wedgeWidth * (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBack.Y) * WallStructure.InternalSoil.Gamma;
                }
            }
            else if (WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt > Util.Radians(10.0))
            {
                // Here water and level form one test, so water at or below BottomBack falls
                // through to the dry triangle.
                if (WallStructure.Geometry.Water && WallStructure.GeoPts.W_ElevMSEBack.Y > WallStructure.GeoPts.BottomBack.Y)
                {
                    WallStructure.ResultData.Weight[4] = 0.5 * Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt) * Util.Square(WallStructure.Geometry.Ht - WallStructure.GeoPts.W_ElevMSEBack.Y) * WallStructure.InternalSoil.Gamma;
                    // Same as the NCMA submerged case, except that the band term takes its height
                    // from Ht rather than from GradeTop.Y.
                    WallStructure.ResultData.Weight[4] += (0.5 * Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt) * Util.Square(WallStructure.GeoPts.W_ElevMSEBack.Y - WallStructure.GeoPts.BottomBack.Y) + (WallStructure.GeoPts.W_ElevMSEBack.Y - WallStructure.GeoPts.BottomBack.Y) * Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt) * (WallStructure.Geometry.Ht - WallStructure.GeoPts.W_ElevMSEBack.Y)) * (WallStructure.InternalSoil.GammaSat - GlobalVar.GammaWater);
                }
                else
                {
                    WallStructure.ResultData.Weight[4] = 0.5 * wedgeWidth * (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBack.Y) * WallStructure.InternalSoil.Gamma;
                }
            }
            // Slot 5 is the sloping backfill triangle above the reinforcement. When the
            // reinforcement top ends before SlopeOff, the triangle runs from SlopeToe to that end,
            // with height dx*tan(SlopeAngle). For example, dx = 2, tan = 0.5 and Gamma = 20 give
            // 0.5*2*1*20 = 20. Past SlopeOff, the whole slope triangle is used. If the end is at
            // or before SlopeToe, slot 5 is left as it was.
            if (WallStructure.GeoPts.CalcReinEndTop.X > WallStructure.GeoPts.SlopeToe.X)
            {
                if (WallStructure.GeoPts.CalcReinEndTop.X < WallStructure.GeoPts.SlopeOff.X)
                {
                    WallStructure.ResultData.Weight[5] = 0.5 * (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle) * (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.SlopeToe.X) * WallStructure.InternalSoil.Gamma;
                }
                else
                {
                    WallStructure.ResultData.Weight[5] = 0.5 * (WallStructure.GeoPts.SlopeOff.X - WallStructure.GeoPts.SlopeToe.X) * (WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.SlopeToe.Y) * WallStructure.InternalSoil.Gamma;
                }
            }
            // Slot 6 is the level block of soil beyond the slope crest, SlopeOff.Y minus
            // GradeTop.Y high, out to the reinforcement end. It is left unchanged when the
            // reinforcement stops at or before SlopeOff.X.
            if (WallStructure.GeoPts.SlopeOff.X < WallStructure.GeoPts.CalcReinEndTop.X)
            {
                WallStructure.ResultData.Weight[6] = (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.SlopeOff.X) * (WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.GradeTop.Y) * WallStructure.InternalSoil.Gamma;
            }
            // Slots 7 (LiveLoad), 11 (LiveLoad2) and 8 (DeadLoad) start at zero, so when a guard
            // or both flag branches skip them no stale value remains. Slot 9 is not reset here.
            WallStructure.ResultData.Weight[7] = 0.0;
            WallStructure.ResultData.Weight[11] = 0.0;
            WallStructure.ResultData.Weight[8] = 0.0;
            // In this branch each surcharge gives its pressure times the width it covers over the
            // reinforcement. That width runs from its offset to the nearer of its own far edge and
            // CalcReinEndTop.X. The SlopeAngle branches use identical formulas here.
            if (Section.VertInterface)
            {
                // LiveLoad counts only when it is positive and its offset starts inside
                // ReinEndTop.X. For example, offset 1, far edge 5, reinforcement end 4 and
                // LiveLoad 10 give (4-1)*10 = 30, while an end of 6 gives (5-1)*10 = 40.
                if (WallStructure.Geometry.LiveLoad > 0.0 && WallStructure.GeoPts.LLOffset.X < WallStructure.GeoPts.ReinEndTop.X)
                {
                    if (WallStructure.Geometry.SlopeAngle != 0.0)
                    {
                        if (WallStructure.GeoPts.CalcReinEndTop.X < WallStructure.GeoPts.LLWidth.X)
                        {
                            WallStructure.ResultData.Weight[7] = (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.LLOffset.X) * WallStructure.Geometry.LiveLoad;
                        }
                        else
                        {
                            WallStructure.ResultData.Weight[7] = (WallStructure.GeoPts.LLWidth.X - WallStructure.GeoPts.LLOffset.X) * WallStructure.Geometry.LiveLoad;
                        }
                    }
                    else if (WallStructure.GeoPts.CalcReinEndTop.X < WallStructure.GeoPts.LLWidth.X)
                    {
                        WallStructure.ResultData.Weight[7] = (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.LLOffset.X) * WallStructure.Geometry.LiveLoad;
                    }
                    else
                    {
                        WallStructure.ResultData.Weight[7] = (WallStructure.GeoPts.LLWidth.X - WallStructure.GeoPts.LLOffset.X) * WallStructure.Geometry.LiveLoad;
                    }
                }
                // LiveLoad2 has no positive-load or offset test. A strip that starts beyond the
                // reinforcement end gives a negative width, which the final loop sets to zero.
                if (WallStructure.Geometry.SlopeAngle != 0.0)
                {
                    if (WallStructure.GeoPts.CalcReinEndTop.X < WallStructure.GeoPts.LL2Width.X)
                    {
                        WallStructure.ResultData.Weight[11] = (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.LL2Offset.X) * WallStructure.Geometry.LiveLoad2;
                    }
                    else
                    {
                        WallStructure.ResultData.Weight[11] = (WallStructure.GeoPts.LL2Width.X - WallStructure.GeoPts.LL2Offset.X) * WallStructure.Geometry.LiveLoad2;
                    }
                }
                else if (WallStructure.GeoPts.CalcReinEndTop.X < WallStructure.GeoPts.LL2Width.X)
                {
                    WallStructure.ResultData.Weight[11] = (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.LL2Offset.X) * WallStructure.Geometry.LiveLoad2;
                }
                else
                {
                    WallStructure.ResultData.Weight[11] = (WallStructure.GeoPts.LL2Width.X - WallStructure.GeoPts.LL2Offset.X) * WallStructure.Geometry.LiveLoad2;
                }
                // DeadLoad follows the same rule as LiveLoad and writes slot 8.
                if (WallStructure.Geometry.DeadLoad > 0.0 && WallStructure.GeoPts.DLOffset.X < WallStructure.GeoPts.ReinEndTop.X)
                {
                    if (WallStructure.Geometry.SlopeAngle != 0.0)
                    {
                        if (WallStructure.GeoPts.CalcReinEndTop.X < WallStructure.GeoPts.DLWidth.X)
                        {
                            WallStructure.ResultData.Weight[8] = (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad;
                        }
                        else
                        {
                            WallStructure.ResultData.Weight[8] = (WallStructure.GeoPts.DLWidth.X - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad;
                        }
                    }
                    else if (WallStructure.GeoPts.CalcReinEndTop.X < WallStructure.GeoPts.DLWidth.X)
                    {
                        WallStructure.ResultData.Weight[8] = (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad;
                    }
                    else
                    {
                        WallStructure.ResultData.Weight[8] = (WallStructure.GeoPts.DLWidth.X - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad;
                    }
                }
            }
            else if (!GlobalVar.Gravity)
            {
                // This branch runs when VertInterface is off and GlobalVar.Gravity is false. The
                // same width rules apply, with one change: for methods other than NCMA, on a
                // sloped top where the reinforcement ends before the strip's far edge, the width
                // is reduced by GradeTop.Y*tan(Batter+Tilt). When both flag tests fail, slots 7, 8
                // and 11 stay zero.
                if (WallStructure.Geometry.LiveLoad > 0.0 && WallStructure.GeoPts.LLOffset.X < WallStructure.GeoPts.ReinEndTop.X)
                {
                    if (WallStructure.Geometry.SlopeAngle != 0.0)
                    {
                        if (WallStructure.GeoPts.CalcReinEndTop.X < WallStructure.GeoPts.LLWidth.X)
                        {
                            if (Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                            {
                                WallStructure.ResultData.Weight[7] = (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.LLOffset.X) * WallStructure.Geometry.LiveLoad;
                            }
                            else
                            {
                                // Example: a width of 3, GradeTop.Y of 4 and tan of 0.1 give
                                // (3-0.4)*LiveLoad.
                                WallStructure.ResultData.Weight[7] = ((WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.LLOffset.X) - WallStructure.GeoPts.GradeTop.Y * Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt)) * WallStructure.Geometry.LiveLoad;
                            }
                        }
                        else
                        {
                            WallStructure.ResultData.Weight[7] = (WallStructure.GeoPts.LLWidth.X - WallStructure.GeoPts.LLOffset.X) * WallStructure.Geometry.LiveLoad;
                        }
                    }
                    else if (WallStructure.GeoPts.CalcReinEndTop.X < WallStructure.GeoPts.LLWidth.X)
                    {
                        // With a level top, both method branches use the same formula.
                        if (Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                        {
                            WallStructure.ResultData.Weight[7] = (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.LLOffset.X) * WallStructure.Geometry.LiveLoad;
                        }
                        else
                        {
                            WallStructure.ResultData.Weight[7] = (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.LLOffset.X) * WallStructure.Geometry.LiveLoad;
                        }
                    }
                    else
                    {
                        WallStructure.ResultData.Weight[7] = (WallStructure.GeoPts.LLWidth.X - WallStructure.GeoPts.LLOffset.X) * WallStructure.Geometry.LiveLoad;
                    }
                }
                // LiveLoad2 again has no guard, and any negative result is clamped at the end.
                if (WallStructure.Geometry.SlopeAngle != 0.0)
                {
                    if (WallStructure.GeoPts.CalcReinEndTop.X < WallStructure.GeoPts.LL2Width.X)
                    {
                        if (Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                        {
                            WallStructure.ResultData.Weight[11] = (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.LL2Offset.X) * WallStructure.Geometry.LiveLoad2;
                        }
                        else
                        {
                            // Same reduction as for LiveLoad: GradeTop.Y*tan(Batter+Tilt) is taken
                            // off the covered width.
                            WallStructure.ResultData.Weight[11] = ((WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.LL2Offset.X) - WallStructure.GeoPts.GradeTop.Y * Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt)) * WallStructure.Geometry.LiveLoad2;
                        }
                    }
                    else
                    {
                        WallStructure.ResultData.Weight[11] = (WallStructure.GeoPts.LL2Width.X - WallStructure.GeoPts.LL2Offset.X) * WallStructure.Geometry.LiveLoad2;
                    }
                }
                else if (WallStructure.GeoPts.CalcReinEndTop.X < WallStructure.GeoPts.LL2Width.X)
                {
                    // With a level top, both method branches again use the same formula.
                    if (Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                    {
                        WallStructure.ResultData.Weight[11] = (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.LL2Offset.X) * WallStructure.Geometry.LiveLoad2;
                    }
                    else
                    {
                        WallStructure.ResultData.Weight[11] = (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.LL2Offset.X) * WallStructure.Geometry.LiveLoad2;
                    }
                }
                else
                {
                    WallStructure.ResultData.Weight[11] = (WallStructure.GeoPts.LL2Width.X - WallStructure.GeoPts.LL2Offset.X) * WallStructure.Geometry.LiveLoad2;
                }
                // Slot 8 is entered when either the dead load or the uniform load starts inside
                // the reinforcement. Its width and pressure still come from the DeadLoad strip
                // alone, so with DeadLoad at zero the result is zero.
                if ((WallStructure.Geometry.DeadLoad > 0.0 && WallStructure.GeoPts.DLOffset.X < WallStructure.GeoPts.ReinEndTop.X) || (WallStructure.Geometry.UniformLoad > 0.0 && WallStructure.GeoPts.UniformOffset.X < WallStructure.GeoPts.ReinEndTop.X))
                {
                    if (WallStructure.Geometry.SlopeAngle != 0.0)
                    {
                        if (WallStructure.GeoPts.CalcReinEndTop.X < WallStructure.GeoPts.DLWidth.X)
                        {
                            WallStructure.ResultData.Weight[8] = (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad;
                        }
                        else
                        {
                            WallStructure.ResultData.Weight[8] = (WallStructure.GeoPts.DLWidth.X - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad;
                        }
                    }
                    else if (WallStructure.GeoPts.CalcReinEndTop.X < WallStructure.GeoPts.DLWidth.X)
                    {
                        WallStructure.ResultData.Weight[8] = (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad;
                    }
                    else
                    {
                        WallStructure.ResultData.Weight[8] = (WallStructure.GeoPts.DLWidth.X - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad;
                    }
                }
                // Slot 9 is the UniformLoad strip, measured against the bottom reinforcement end
                // CalcReinEndBottom.X rather than the top. The else branches apply the same width
                // formulas without the guard. A strip that starts past the end gives a negative
                // value, which the loop below zeroes.
                if (WallStructure.Geometry.UniformLoad > 0.0 && WallStructure.GeoPts.UniformOffset.X < WallStructure.GeoPts.CalcReinEndBottom.X)
                {
                    if (WallStructure.GeoPts.CalcReinEndBottom.X < WallStructure.GeoPts.UniformWidth.X)
                    {
                        WallStructure.ResultData.Weight[9] = (WallStructure.GeoPts.CalcReinEndBottom.X - WallStructure.GeoPts.UniformOffset.X) * WallStructure.Geometry.UniformLoad;
                    }
                    else
                    {
                        WallStructure.ResultData.Weight[9] = (WallStructure.GeoPts.UniformWidth.X - WallStructure.GeoPts.UniformOffset.X) * WallStructure.Geometry.UniformLoad;
                    }
                }
                else if (WallStructure.GeoPts.CalcReinEndBottom.X < WallStructure.GeoPts.UniformWidth.X)
                {
                    WallStructure.ResultData.Weight[9] = (WallStructure.GeoPts.CalcReinEndBottom.X - WallStructure.GeoPts.UniformOffset.X) * WallStructure.Geometry.UniformLoad;
                }
                else
                {
                    WallStructure.ResultData.Weight[9] = (WallStructure.GeoPts.UniformWidth.X - WallStructure.GeoPts.UniformOffset.X) * WallStructure.Geometry.UniformLoad;
                }
            }
            // Every negative slot, including ones set by the base method, becomes zero, so a strip
            // that misses the reinforcement never subtracts weight.
            for (int i = 0; i < WallStructure.ResultData.Weight.Length; i++)
            {
                if (WallStructure.ResultData.Weight[i] < 0.0)
                {
                    WallStructure.ResultData.Weight[i] = 0.0;
                }
            }
        }
    }

    public partial class ReinDesignAASHTO_LRFD_6th_Ed : ReinDesignAASHTO_17th_Ed
    {
        /// <summary>
        /// Each vertical component is a resultant force times sin(ResultAngle). They are stored in
        /// slots 9 (FPa), 10 (FPqLL), 25 (FPqLL2), 11 (FPqDL), 30 (FPqDL2) and 19 (FPaSUniform).
        /// For FPa = 100 at 30 degrees, slot 9 becomes 50.
        /// </summary>
        public override void CalcVerticals()
        {
            // The base runs first, so its values remain in every slot not overwritten below.
            base.CalcVerticals();
            double fPa = WallStructure.ExternalEP.FPa;
            double fPqLL = WallStructure.ExternalEP.FPqLL;
            double fPqLL2 = WallStructure.ExternalEP.FPqLL2;
            double fPaSUniform = WallStructure.ExternalEP.FPaSUniform;
            double fPqDL = WallStructure.ExternalEP.FPqDL;
            double fPqDL2 = WallStructure.ExternalEP.FPqDL2;
            _ = WallStructure.ExternalEP.FPaC;
            Math.Cos(WallStructure.ExternalEP.ResultAngle);
            double sinAngle = Math.Sin(WallStructure.ExternalEP.ResultAngle);
            // Only cohesionless external soil gets these components. With Coh nonzero, the six
            // slots keep what the base method set.
            if (WallStructure.ExternalSoil.Coh == 0.0)
            {
                WallStructure.ResultData.Vert[9] = fPa * sinAngle;
                WallStructure.ResultData.Vert[10] = fPqLL * sinAngle;
                WallStructure.ResultData.Vert[25] = fPqLL2 * sinAngle;
                WallStructure.ResultData.Vert[11] = fPqDL * sinAngle;
                WallStructure.ResultData.Vert[30] = fPqDL2 * sinAngle;
                WallStructure.ResultData.Vert[19] = fPaSUniform * sinAngle;
            }
            // For NCMA with NCMAVerticalForceZero set and MultiDepth off, all six vertical
            // components are zeroed, whatever the cohesion.
            if (Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed && Section.NCMAVerticalForceZero && !Section.MultiDepth)
            {
                WallStructure.ResultData.Vert[9] = 0.0;
                WallStructure.ResultData.Vert[10] = 0.0;
                WallStructure.ResultData.Vert[25] = 0.0;
                WallStructure.ResultData.Vert[11] = 0.0;
                WallStructure.ResultData.Vert[30] = 0.0;
                WallStructure.ResultData.Vert[19] = 0.0;
            }
        }

        /// <summary>
        /// Horizontal components use cos(ResultAngle) in the same six slots as CalcVerticals, with
        /// no cohesion condition. FPa = 100 at 30 degrees gives about 86.6 in slot 9, and together
        /// with the 50 from CalcVerticals this rebuilds the resultant of 100.
        /// </summary>
        public override void CalcHorizontals()
        {
            base.CalcHorizontals();
            double fPa = WallStructure.ExternalEP.FPa;
            double fPqLL = WallStructure.ExternalEP.FPqLL;
            double fPqLL2 = WallStructure.ExternalEP.FPqLL2;
            double fPaSUniform = WallStructure.ExternalEP.FPaSUniform;
            double fPqDL = WallStructure.ExternalEP.FPqDL;
            double fPqDL2 = WallStructure.ExternalEP.FPqDL2;
            _ = WallStructure.ExternalEP.FPaC;
            double cosAngle = Math.Cos(WallStructure.ExternalEP.ResultAngle);
            WallStructure.ResultData.Horiz[9] = fPa * cosAngle;
            WallStructure.ResultData.Horiz[10] = fPqLL * cosAngle;
            WallStructure.ResultData.Horiz[25] = fPqLL2 * cosAngle;
            WallStructure.ResultData.Horiz[11] = fPqDL * cosAngle;
            WallStructure.ResultData.Horiz[30] = fPqDL2 * cosAngle;
            WallStructure.ResultData.Horiz[19] = fPaSUniform * cosAngle;
        }

        /// <summary>
        /// Resisting moments MomY are vertical force times LenX, and overturning moments MomX are
        /// horizontal force times LenY.
        /// </summary>
        public override void CalcMoments()
        {
            base.CalcMoments();
            // The four sums are reset first because they are built with +=.
            WallStructure.ResultData.SumMo = 0.0;
            WallStructure.ResultData.SumMr = 0.0;
            WallStructure.ResultData.SumMoS = 0.0;
            WallStructure.ResultData.SumMrS = 0.0;
            // The loop runs from 0 to 10, so the horizontal condition admits only slots 9 and 10.
            // MomX[11] and MomY[11] keep their earlier values, yet both are added into the sums
            // below.
            for (int i = 0; i < 11; i++)
            {
                WallStructure.ResultData.MomY[i] = WallStructure.ResultData.Vert[i] * WallStructure.ResultData.LenX[i];
                if (i > 8 && i < 12)
                {
                    WallStructure.ResultData.MomX[i] = WallStructure.ResultData.Horiz[i] * WallStructure.ResultData.LenY[i];
                }
            }
            // Slots 19, 26 and 25 lie outside the loop and are set one by one.
            WallStructure.ResultData.MomY[19] = WallStructure.ResultData.Vert[19] * WallStructure.ResultData.LenX[19];
            WallStructure.ResultData.MomX[19] = WallStructure.ResultData.Horiz[19] * WallStructure.ResultData.LenY[19];
            WallStructure.ResultData.MomY[26] = WallStructure.ResultData.Vert[26] * WallStructure.ResultData.LenX[26];
            WallStructure.ResultData.MomX[26] = WallStructure.ResultData.Horiz[26] * WallStructure.ResultData.LenY[26];
            WallStructure.ResultData.MomY[25] = WallStructure.ResultData.Vert[25] * WallStructure.ResultData.LenX[25];
            WallStructure.ResultData.MomX[25] = WallStructure.ResultData.Horiz[25] * WallStructure.ResultData.LenY[25];
            // With seismic on, overturning moments 12 to 17 come straight from the seismic
            // increments in ExternalEP times their lever arms. Slot 16 takes half of FPae times
            // cos(FDelta). Their MomY entries are not set here.
            if (WallStructure.Seismic.SeismicOn)
            {
                WallStructure.ResultData.MomX[12] = WallStructure.ExternalEP.FPir * WallStructure.ResultData.LenY[12];
                WallStructure.ResultData.MomX[13] = WallStructure.ExternalEP.FPif * WallStructure.ResultData.LenY[13];
                WallStructure.ResultData.MomX[14] = WallStructure.ExternalEP.FPis * WallStructure.ResultData.LenY[14];
                WallStructure.ResultData.MomX[15] = WallStructure.ExternalEP.FPib * WallStructure.ResultData.LenY[15];
                WallStructure.ResultData.MomX[16] = WallStructure.ExternalEP.FPae / 2.0 * Math.Cos(WallStructure.ExternalEP.FDelta) * WallStructure.ResultData.LenY[16];
                WallStructure.ResultData.MomX[17] = WallStructure.ExternalEP.FPidl * WallStructure.ResultData.LenY[17];
            }
            // The static totals take indices 0 through 11 plus 19 and 25, for both sums.
            for (int j = 0; j <= 11; j++)
            {
                WallStructure.ResultData.SumMr += WallStructure.ResultData.MomY[j];
                WallStructure.ResultData.SumMo += WallStructure.ResultData.MomX[j];
            }
            WallStructure.ResultData.SumMr += WallStructure.ResultData.MomY[19];
            WallStructure.ResultData.SumMo += WallStructure.ResultData.MomX[19];
            WallStructure.ResultData.SumMr += WallStructure.ResultData.MomY[25];
            WallStructure.ResultData.SumMo += WallStructure.ResultData.MomX[25];
            // The seismic sums start from the static totals and add indices 12 to 16, and the
            // overturning sum also the dead load increment 17. When seismic is off, both stay at
            // zero.
            if (WallStructure.Seismic.SeismicOn)
            {
                WallStructure.ResultData.SumMrS = WallStructure.ResultData.SumMr;
                WallStructure.ResultData.SumMoS = WallStructure.ResultData.SumMo;
                for (int k = 12; k <= 16; k++)
                {
                    WallStructure.ResultData.SumMrS += WallStructure.ResultData.MomY[k];
                    WallStructure.ResultData.SumMoS += WallStructure.ResultData.MomX[k];
                }
                WallStructure.ResultData.SumMoS += WallStructure.ResultData.MomX[17];
            }
        }
    }
}
