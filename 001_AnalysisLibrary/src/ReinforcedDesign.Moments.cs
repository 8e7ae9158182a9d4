/*
 * Computes, for a reinforced wall, the lever arm of each numbered force slot about the centre of
 * the base. It then turns the slot forces in the shared WallStructure.ResultData arrays into
 * moments about the base and about its centre, and adds up the vertical and horizontal forces.
 * Each slot index names the same force in Vert, Horiz, LenX/LenY, LenXC/LenYC, MomX/MomY and
 * MomXC/MomYC. CalcMomentsCenter reads the arms that CalcLengthsCenter writes, so
 * CalcLengthsCenter should run first, and both expect Vert and Horiz to be filled already. When
 * seismic is on, each moment and force step also fills or adds slots 12 to 17 and a separate set
 * of seismic sums.
 */
using System;
using System.Linq;
using System.Drawing;

namespace AnalysisLibrary
{
    public partial class ReinforcedDesign : GravityDesign
    {
        #region Orginal

        /// <summary>
        /// Computes the horizontal arm LenXC and the height LenYC of each force slot, measured from
        /// the base centre at baseWidth / 2. Each X arm compares a point's X with that centre and
        /// subtracts in one order or the other. Slots 4, 5 and 6 are written only when their
        /// condition holds, and otherwise keep the value they had before this call.
        /// </summary>
        public override void CalcLengthsCenter()
        {
            ///Earth Force calculation points
            ///0 - W1, 1- W2, 2 - W3, 3 - W4, 4 - W5, 5 - W6, 6 - W7, 7 - W8, 8 - W9, 9 - W10, 10 - W11 - 11 W12, 12 PAir, 13 - PAif, 14 - PAis, 
            ///15 - PAib, 16 - PAe, 17 - PAidl, 18 UseForce, 19 - Qb, 20 - Load, 22 Pif2/3, 23- Pff2/3 25 - Psub, 26 - W13, 
            ///27 A Uniformload, 28 Pfsloped, 29 W14,30 Qs
            Results results = WallStructure.ResultData;
            // baseWidth is the horizontal base width from the front bottom to the bottom end of the
            // reinforcement, measured in X. Half of it is the base centre, so a
            // point 2 wide of the centre on a base of 10 sits at X = 7 and gets arm 7 - 5 = 2.
            double baseWidth = WallStructure.GeoPts.CalcReinEndBottom.X - WallStructure.GeoPts.BottomFront.X;

            // The base override runs first, so every slot assigned below replaces the value it
            // set.
            base.CalcLengthsCenter();

            // wallHeight is the rise from BottomBack to GradeTop, and slots 0 to 3 use it for
            // their heights.
            double wallHeight = WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBack.Y;

            // Slots 0 and 1 take the plain distance from the soil or block centre of mass to the
            // base centre, so the arm is never negative, and both act at half the wall height.
            results.LenXC[0] = WallStructure.CenterOfMassSoil.X > baseWidth / 2 ? WallStructure.CenterOfMassSoil.X - (baseWidth / 2) : (baseWidth / 2) - WallStructure.CenterOfMassSoil.X;
            results.LenYC[0] = Convert.ToSingle(.5 * wallHeight);

            results.LenXC[1] = WallStructure.CenterOfMassBlocks.X > baseWidth / 2 ? WallStructure.CenterOfMassBlocks.X - (baseWidth / 2) : (baseWidth / 2) - WallStructure.CenterOfMassBlocks.X;
            results.LenYC[1] = Convert.ToSingle(.5 * wallHeight);

            // The W3 point sits two thirds of the way from BottomBack to GradeTop, and its height
            // is one third of wallHeight.
            results.LenXC[2] = ((WallStructure.GeoPts.GradeTop.X - WallStructure.GeoPts.BottomBack.X) * 2 / 3 + WallStructure.GeoPts.BottomBack.X) > baseWidth / 2 ? ((WallStructure.GeoPts.GradeTop.X - WallStructure.GeoPts.BottomBack.X) * 2 / 3 + WallStructure.GeoPts.BottomBack.X) - (baseWidth / 2) : (baseWidth / 2) - ((WallStructure.GeoPts.GradeTop.X - WallStructure.GeoPts.BottomBack.X) * 2 / 3 + WallStructure.GeoPts.BottomBack.X);
            results.LenYC[2] = Convert.ToSingle((1d / 3d) * wallHeight);

            // From this slot on, both branches give the negative of the distance from the base
            // centre, so the arm is never positive. For example, on a base of 10 a point at 7
            // gives 5 - 7 = -2 and a point at 3 gives 3 - 5 = -2. The point here is midway between
            // GradeTop.X and CalcReinEndBottom.X.
            results.LenXC[3] = (((WallStructure.GeoPts.CalcReinEndBottom.X - WallStructure.GeoPts.GradeTop.X) / 2) + WallStructure.GeoPts.GradeTop.X) > baseWidth / 2 ? (baseWidth / 2) - ((WallStructure.GeoPts.CalcReinEndBottom.X - WallStructure.GeoPts.GradeTop.X) / 2 + WallStructure.GeoPts.GradeTop.X) : ((WallStructure.GeoPts.CalcReinEndBottom.X - WallStructure.GeoPts.GradeTop.X) / 2 + WallStructure.GeoPts.GradeTop.X) - (baseWidth / 2);
            results.LenYC[3] = Convert.ToSingle(wallHeight / 2);

            // Slot 4 is set only when the top of the reinforcement lies past its bottom in X. It
            // is placed one third of that offset across from the bottom and two thirds of the rise
            // up.
            if (WallStructure.GeoPts.CalcReinEndTop.X > WallStructure.GeoPts.CalcReinEndBottom.X)
            {
                results.LenXC[4] = ((1f / 3f) * (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.CalcReinEndBottom.X) + WallStructure.GeoPts.CalcReinEndBottom.X) > (baseWidth / 2) ? (baseWidth / 2) - ((1f / 3f) * (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.CalcReinEndBottom.X) + WallStructure.GeoPts.CalcReinEndBottom.X) : ((1f / 3f) * (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.CalcReinEndBottom.X) + WallStructure.GeoPts.CalcReinEndBottom.X) - (baseWidth / 2);
                results.LenYC[4] = (2f / 3f) * (WallStructure.GeoPts.CalcReinEndTop.Y - WallStructure.GeoPts.CalcReinEndBottom.Y) + WallStructure.GeoPts.CalcReinEndBottom.Y;
            }

            // Slot 5 is set only when SlopeOff is not level with GradeTop. Its height always comes
            // from the slope wedge centroid, even when the X arm does not.
            if (WallStructure.GeoPts.SlopeOff.Y != WallStructure.GeoPts.GradeTop.Y)
            {
                // The wedge is given by SlopeToe, CalcSlopeInt and ReinEndTop together with three
                // angles: the slope angle, Alpha, and the remaining Math.PI - SlopeAngle - Alpha.
                PointF slopeWedgeCentroid = Util.FindCentroid(WallStructure.GeoPts.SlopeToe, WallStructure.GeoPts.CalcSlopeInt, WallStructure.GeoPts.ReinEndTop, WallStructure.Geometry.SlopeAngle, (Math.PI - WallStructure.Geometry.SlopeAngle - WallStructure.Geometry.Alpha), WallStructure.Geometry.Alpha);

                // If the slope levels off before ReinEndTop, the X point is two thirds of the way
                // from SlopeToe to SlopeOff. For example, with SlopeToe at 0 and SlopeOff at 6 it
                // is at 4.
                if (WallStructure.GeoPts.SlopeOff.X < WallStructure.GeoPts.ReinEndTop.X)
                {
                    results.LenXC[5] = ((2f / 3f) * (WallStructure.GeoPts.SlopeOff.X - WallStructure.GeoPts.SlopeToe.X) + WallStructure.GeoPts.SlopeToe.X) > baseWidth / 2 ? baseWidth / 2 - ((2f / 3f) * (WallStructure.GeoPts.SlopeOff.X - WallStructure.GeoPts.SlopeToe.X) + WallStructure.GeoPts.SlopeToe.X) : ((2f / 3f) * (WallStructure.GeoPts.SlopeOff.X - WallStructure.GeoPts.SlopeToe.X) + WallStructure.GeoPts.SlopeToe.X) - baseWidth / 2;
                }
                else
                {
                    // Otherwise the slope reaches past ReinEndTop, and the wedge centroid's X is
                    // used directly.
                    results.LenXC[5] = slopeWedgeCentroid.X > baseWidth / 2 ? baseWidth / 2 - slopeWedgeCentroid.X : slopeWedgeCentroid.X - baseWidth / 2;
                }
                results.LenYC[5] = slopeWedgeCentroid.Y;
            }

            // Slot 6 needs a nonzero slope angle and a SlopeOff that lies before CalcSlopeInt. Its
            // X point is halfway from SlopeOff to the midpoint of CalcReinEndTop.X and
            // CalcSlopeInt.X. For example, with SlopeOff at 2, CalcReinEndTop at 6 and
            // CalcSlopeInt at 10, the midpoint is 8 and the point is 2 + (8 - 2) / 2 = 5.
            if (WallStructure.Geometry.SlopeAngle != 0 && WallStructure.GeoPts.SlopeOff.X < WallStructure.GeoPts.CalcSlopeInt.X)
            {
                results.LenXC[6] = (0.5f * ((WallStructure.GeoPts.CalcReinEndTop.X + WallStructure.GeoPts.CalcSlopeInt.X) / 2 - WallStructure.GeoPts.SlopeOff.X) + WallStructure.GeoPts.SlopeOff.X) > baseWidth / 2 ? (baseWidth / 2) - (0.5f * ((WallStructure.GeoPts.CalcReinEndTop.X + WallStructure.GeoPts.CalcSlopeInt.X) / 2 - WallStructure.GeoPts.SlopeOff.X) + WallStructure.GeoPts.SlopeOff.X) : 0.5f * ((WallStructure.GeoPts.CalcReinEndTop.X + WallStructure.GeoPts.CalcSlopeInt.X) / 2 - WallStructure.GeoPts.SlopeOff.X) + WallStructure.GeoPts.SlopeOff.X - baseWidth / 2;

                results.LenYC[6] = (0.5f * (WallStructure.GeoPts.CalcSlopeInt.Y - WallStructure.GeoPts.CalcReinEndTop.Y) + WallStructure.GeoPts.CalcReinEndTop.Y);
            }

            // When the live load strip reaches CalcReinEndTop or beyond, its span is clipped there
            // and its midpoint runs from LLOffset to CalcReinEndTop. For example, with LLOffset at
            // 2, LLWidth at 12 and CalcReinEndTop at 8, the point is 5 and not 7. Both branches
            // place the height halfway between CalcReinEndTop.Y and CalcSlopeInt.Y.
            if (WallStructure.GeoPts.LLWidth.X >= WallStructure.GeoPts.CalcReinEndTop.X)
            {
                results.LenXC[7] = .5f * (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.LLOffset.X) + WallStructure.GeoPts.LLOffset.X > baseWidth / 2 ? (baseWidth / 2) - (0.5f * (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.LLOffset.X) + WallStructure.GeoPts.LLOffset.X) : 0.5f * (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.LLOffset.X) + WallStructure.GeoPts.LLOffset.X - (baseWidth / 2);

                results.LenYC[7] = (0.5f * (WallStructure.GeoPts.CalcSlopeInt.Y - WallStructure.GeoPts.CalcReinEndTop.Y) + WallStructure.GeoPts.CalcReinEndTop.Y);
            }
            else
            {
                // An unclipped strip uses the plain midpoint of LLOffset and LLWidth.
                results.LenXC[7] = (WallStructure.GeoPts.LLWidth.X + WallStructure.GeoPts.LLOffset.X) / 2 > baseWidth / 2 ? (baseWidth / 2) - (WallStructure.GeoPts.LLWidth.X + WallStructure.GeoPts.LLOffset.X) / 2 : (WallStructure.GeoPts.LLWidth.X + WallStructure.GeoPts.LLOffset.X) / 2 - (baseWidth / 2);

                results.LenYC[7] = (0.5f * (WallStructure.GeoPts.CalcSlopeInt.Y - WallStructure.GeoPts.CalcReinEndTop.Y) + WallStructure.GeoPts.CalcReinEndTop.Y);
            }

            // Slot 26 repeats the slot 7 rule for the second live load strip, with the same clip
            // at CalcReinEndTop and the same height.
            if (WallStructure.GeoPts.LL2Width.X >= WallStructure.GeoPts.CalcReinEndTop.X)
            {
                results.LenXC[26] = .5f * (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.LL2Offset.X) + WallStructure.GeoPts.LL2Offset.X > baseWidth / 2 ? (baseWidth / 2) - (0.5f * (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.LL2Offset.X) + WallStructure.GeoPts.LL2Offset.X) : 0.5f * (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.LL2Offset.X) + WallStructure.GeoPts.LL2Offset.X - (baseWidth / 2);

                results.LenYC[26] = (0.5f * (WallStructure.GeoPts.CalcSlopeInt.Y - WallStructure.GeoPts.CalcReinEndTop.Y) + WallStructure.GeoPts.CalcReinEndTop.Y);
            }
            else
            {
                results.LenXC[26] = (WallStructure.GeoPts.LL2Width.X + WallStructure.GeoPts.LL2Offset.X) / 2 > baseWidth / 2 ? (baseWidth / 2) - (WallStructure.GeoPts.LL2Width.X + WallStructure.GeoPts.LL2Offset.X) / 2 : (WallStructure.GeoPts.LL2Width.X + WallStructure.GeoPts.LL2Offset.X) / 2 - (baseWidth / 2);

                results.LenYC[26] = (0.5f * (WallStructure.GeoPts.CalcSlopeInt.Y - WallStructure.GeoPts.CalcReinEndTop.Y) + WallStructure.GeoPts.CalcReinEndTop.Y);
            }


            // The dead load uses the same clipping at CalcReinEndTop as slot 7.
            if (WallStructure.GeoPts.DLWidth.X >= WallStructure.GeoPts.CalcReinEndTop.X)
            {
                results.LenXC[8] = .5f * (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.DLOffset.X) + WallStructure.GeoPts.DLOffset.X > baseWidth / 2 ? (baseWidth / 2) - (.5f * (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.DLOffset.X) + WallStructure.GeoPts.DLOffset.X) : .5f * (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.DLOffset.X) + WallStructure.GeoPts.DLOffset.X - (baseWidth / 2);

                results.LenYC[8] = (0.5f * (WallStructure.GeoPts.CalcSlopeInt.Y - WallStructure.GeoPts.CalcReinEndTop.Y) + WallStructure.GeoPts.CalcReinEndTop.Y);
            }
            else
            {
                results.LenXC[8] = ((WallStructure.GeoPts.DLWidth.X + WallStructure.GeoPts.DLOffset.X) / 2) > baseWidth / 2 ? (baseWidth / 2) - (WallStructure.GeoPts.DLWidth.X + WallStructure.GeoPts.DLOffset.X) / 2 : (WallStructure.GeoPts.DLWidth.X + WallStructure.GeoPts.DLOffset.X) / 2 - (baseWidth / 2);

                results.LenYC[8] = (0.5f * (WallStructure.GeoPts.CalcSlopeInt.Y - WallStructure.GeoPts.CalcReinEndTop.Y) + WallStructure.GeoPts.CalcReinEndTop.Y);
            }

            // Slot 29 repeats the slot 8 rule for the second dead load strip.
            if (WallStructure.GeoPts.DL2Width.X >= WallStructure.GeoPts.CalcReinEndTop.X)
            {
                results.LenXC[29] = .5f * (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.DL2Offset.X) + WallStructure.GeoPts.DL2Offset.X > baseWidth / 2 ? (baseWidth / 2) - (.5f * (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.DL2Offset.X) + WallStructure.GeoPts.DL2Offset.X) : .5f * (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.DL2Offset.X) + WallStructure.GeoPts.DL2Offset.X - (baseWidth / 2);

                results.LenYC[29] = (0.5f * (WallStructure.GeoPts.CalcSlopeInt.Y - WallStructure.GeoPts.CalcReinEndTop.Y) + WallStructure.GeoPts.CalcReinEndTop.Y);
            }
            else
            {
                results.LenXC[29] = ((WallStructure.GeoPts.DL2Width.X + WallStructure.GeoPts.DL2Offset.X) / 2) > baseWidth / 2 ? (baseWidth / 2) - (WallStructure.GeoPts.DL2Width.X + WallStructure.GeoPts.DL2Offset.X) / 2 : (WallStructure.GeoPts.DL2Width.X + WallStructure.GeoPts.DL2Offset.X) / 2 - (baseWidth / 2);

                results.LenYC[29] = (0.5f * (WallStructure.GeoPts.CalcSlopeInt.Y - WallStructure.GeoPts.CalcReinEndTop.Y) + WallStructure.GeoPts.CalcReinEndTop.Y);
            }

            // The uniform load uses the midpoint of its span past UniformOffset. Its height is
            // copied from the dead load, so the dead load must be set first.
            results.LenXC[20] = (WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.UniformOffset.X) / 2f + WallStructure.GeoPts.UniformOffset.X > baseWidth / 2 ? (baseWidth / 2) - ((WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.UniformOffset.X) / 2f + WallStructure.GeoPts.UniformOffset.X) : ((WallStructure.GeoPts.CalcReinEndTop.X - WallStructure.GeoPts.UniformOffset.X) / 2f + WallStructure.GeoPts.UniformOffset.X) - (baseWidth / 2);
            results.LenYC[20] = results.LenYC[8];

            // Slot 9 sits one third of the way up to CalcSlopeInt.Y along a line that starts at
            // CalcReinEndBottom and leans by Batter + Tilt. For example, with CalcSlopeInt.Y of 9
            // and a tangent of 0.1, the point is 3 up and 0.3 past CalcReinEndBottom.X.
            results.LenXC[9] = WallStructure.GeoPts.CalcReinEndBottom.X + WallStructure.GeoPts.CalcSlopeInt.Y / 3 * Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt) > baseWidth / 2 ? baseWidth / 2 - (WallStructure.GeoPts.CalcReinEndBottom.X + WallStructure.GeoPts.CalcSlopeInt.Y / 3 * Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt)) : WallStructure.GeoPts.CalcReinEndBottom.X + WallStructure.GeoPts.CalcSlopeInt.Y / 3 * Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt) - baseWidth / 2;
            results.LenYC[9] = WallStructure.GeoPts.CalcSlopeInt.Y / 3;

            // Slots 10, 11, 30 and 25 share one point. It is midway in X between ReinEndBottom and
            // CalcSlopeInt, at half of CalcSlopeInt.Y. This uses ReinEndBottom, not the
            // CalcReinEndBottom used by baseWidth.
            results.LenXC[10] = (WallStructure.GeoPts.ReinEndBottom.X + (WallStructure.GeoPts.CalcSlopeInt.X - WallStructure.GeoPts.ReinEndBottom.X) / 2) > baseWidth / 2 ? baseWidth / 2 - (WallStructure.GeoPts.ReinEndBottom.X + (WallStructure.GeoPts.CalcSlopeInt.X - WallStructure.GeoPts.ReinEndBottom.X) / 2) : (WallStructure.GeoPts.ReinEndBottom.X + (WallStructure.GeoPts.CalcSlopeInt.X - WallStructure.GeoPts.ReinEndBottom.X) / 2) - baseWidth / 2;
            results.LenYC[10] = WallStructure.GeoPts.CalcSlopeInt.Y / 2;

            results.LenXC[11] = (WallStructure.GeoPts.ReinEndBottom.X + (WallStructure.GeoPts.CalcSlopeInt.X - WallStructure.GeoPts.ReinEndBottom.X) / 2) > baseWidth / 2 ? baseWidth / 2 - (WallStructure.GeoPts.ReinEndBottom.X + (WallStructure.GeoPts.CalcSlopeInt.X - WallStructure.GeoPts.ReinEndBottom.X) / 2) : (WallStructure.GeoPts.ReinEndBottom.X + (WallStructure.GeoPts.CalcSlopeInt.X - WallStructure.GeoPts.ReinEndBottom.X) / 2) - baseWidth / 2;
            results.LenYC[11] = .5f * WallStructure.GeoPts.CalcSlopeInt.Y;

            results.LenXC[30] = (WallStructure.GeoPts.ReinEndBottom.X + (WallStructure.GeoPts.CalcSlopeInt.X - WallStructure.GeoPts.ReinEndBottom.X) / 2) > baseWidth / 2 ? baseWidth / 2 - (WallStructure.GeoPts.ReinEndBottom.X + (WallStructure.GeoPts.CalcSlopeInt.X - WallStructure.GeoPts.ReinEndBottom.X) / 2) : (WallStructure.GeoPts.ReinEndBottom.X + (WallStructure.GeoPts.CalcSlopeInt.X - WallStructure.GeoPts.ReinEndBottom.X) / 2) - baseWidth / 2;
            results.LenYC[30] = .5f * WallStructure.GeoPts.CalcSlopeInt.Y;

            // Slots 12 and 13 place X at a quarter of the mechanical height, so a height of 10
            // gives 2.5. Slot 12's height is half of DesignHt, and slot 13's is half of the
            // mechanical height.
            results.LenXC[12] = WallStructure.GetMechanicalHt() / 2 / 2 > baseWidth / 2 ? baseWidth / 2 - WallStructure.GetMechanicalHt() / 2 / 2 : WallStructure.GetMechanicalHt() / 2 / 2 - baseWidth / 2;
            results.LenYC[12] = 0.5 * WallStructure.Geometry.DesignHt; //DesignHt

            results.LenXC[13] = WallStructure.GetMechanicalHt() / 2 / 2 > baseWidth / 2 ? baseWidth / 2 - WallStructure.GetMechanicalHt() / 2 / 2 : WallStructure.GetMechanicalHt() / 2 / 2 - baseWidth / 2;
            results.LenYC[13] = 0.5 * WallStructure.GetMechanicalHt();


            // Slot 14's X is 0.6 of half the mechanical height, so a height of 10 gives 3. Its
            // height is DesignHt plus one sixth of the mechanical height times the tangent of the
            // slope angle.
            results.LenXC[14] = 0.6f * (.5 * WallStructure.GetMechanicalHt()) > baseWidth / 2 ? baseWidth / 2 - 0.6f * (0.5 * WallStructure.GetMechanicalHt()) : 0.6f * (0.5 * WallStructure.GetMechanicalHt()) - baseWidth / 2;
            results.LenYC[14] = (1f / 3f) * (0.5 * WallStructure.GetMechanicalHt()) * Math.Tan(WallStructure.Geometry.SlopeAngle) + WallStructure.Geometry.DesignHt;

            // Slot 15 is at half the mechanical height across and at the full mechanical height
            // up.
            results.LenXC[15] = 0.5 * WallStructure.GetMechanicalHt() > baseWidth / 2 ? baseWidth / 2 - 0.5 * WallStructure.GetMechanicalHt() : 0.5 * WallStructure.GetMechanicalHt() - baseWidth / 2;
            results.LenYC[15] = WallStructure.GetMechanicalHt();

            // Slot 18 takes the midpoint of UniformOffset and UniformWidth in both X and Y.
            results.LenXC[18] = (WallStructure.GeoPts.UniformOffset.X + WallStructure.GeoPts.UniformWidth.X) / 2f > baseWidth / 2 ? (baseWidth / 2) - (WallStructure.GeoPts.UniformOffset.X + WallStructure.GeoPts.UniformWidth.X) / 2 : (WallStructure.GeoPts.UniformOffset.X + WallStructure.GeoPts.UniformWidth.X) / 2 - (baseWidth / 2);
            results.LenYC[18] = (WallStructure.GeoPts.UniformOffset.Y + WallStructure.GeoPts.UniformWidth.Y) / 2;


            // Slot 19 takes the arm of slot 9, so slot 9 must already be set.
            results.LenXC[19] = results.LenXC[9];
            // Its height comes from slot 10, which is set above.
            results.LenYC[19] = results.LenYC[10];


            // Slot 25 uses the same point as slots 10, 11 and 30.
            results.LenXC[25] = (WallStructure.GeoPts.ReinEndBottom.X + (WallStructure.GeoPts.CalcSlopeInt.X - WallStructure.GeoPts.ReinEndBottom.X)/2 > baseWidth / 2) ? baseWidth / 2 - (WallStructure.GeoPts.ReinEndBottom.X + (WallStructure.GeoPts.CalcSlopeInt.X - WallStructure.GeoPts.ReinEndBottom.X) / 2) : (WallStructure.GeoPts.ReinEndBottom.X + (WallStructure.GeoPts.CalcSlopeInt.X - WallStructure.GeoPts.ReinEndBottom.X) / 2) - baseWidth / 2;
            results.LenYC[25] = WallStructure.GeoPts.CalcSlopeInt.Y / 2;
        }

        /// <summary>
        /// Compute Moments
        /// </summary>
        public override void CalcMoments()
        {
            // The base step runs before the sums are reset, so the totals below come only from the
            // loops in this method.
            base.CalcMoments();
            Results results = WallStructure.ResultData;

            // All four totals start at zero on every call. The seismic pair stays at zero when
            // seismic is off, because nothing else below writes them.
            results.SumMo = 0;
            results.SumMr = 0;
            results.SumMoS = 0;
            results.SumMrS = 0;

            // Slots 0 to 11 get MomY = Vert × LenX and MomX = Horiz × LenY. Slot 12 is skipped by
            // both loops and keeps what it held, unless the seismic step below sets its MomX.
            for (int i = 0; i < 12; i++)
            {
                results.MomY[i] = results.Vert[i] * results.LenX[i];
                results.MomX[i] = results.Horiz[i] * results.LenY[i];

                if (i > 8 && i < 12)   //Active Forces
                {
                    results.MomX[i] = results.Horiz[i] * results.LenY[i];
                }
            }

            //This is done because the uniform load and point load are appended after some of the other load calcs.
            for (int i = 13; i < results.MomX.Count(); i++)
            {
                // This covers slot 13 up to the end of the MomX array and uses the same products.
                // It assumes MomY, Vert, Horiz, LenX and LenY are at least as long as MomX.
                results.MomY[i] = results.Vert[i] * results.LenX[i];
                results.MomX[i] = results.Horiz[i] * results.LenY[i];
            }

            // When seismic is on, MomX for slots 12 to 17 is replaced by the external seismic
            // forces times their arms, overwriting the products from the loop above for slots 13
            // to 17. MomY for those slots keeps the loop values.
            if (WallStructure.Seismic.SeismicOn == true)
            {
                //Calculate the horizontal seismic moments
                results.MomX[12] = WallStructure.ExternalEP.FPir * results.LenY[12];
                results.MomX[13] = WallStructure.ExternalEP.FPif * results.LenY[13];
                results.MomX[14] = WallStructure.ExternalEP.FPis * results.LenY[14];
                results.MomX[15] = WallStructure.ExternalEP.FPib * results.LenY[15];
                // Only half of FPae is taken, resolved horizontally by cos(FDelta). For example,
                // FPae of 20 with FDelta of 0 gives 10 × LenY[16].
                results.MomX[16] = WallStructure.ExternalEP.FPae / 2 * Math.Cos(WallStructure.ExternalEP.FDelta) * results.LenY[16];
                results.MomX[17] = WallStructure.ExternalEP.FPidl * results.LenY[17];
            }


            // The static sums take slots 0 to 11 and 18 onward. Seismic slots 12 to 17 are left
            // out, as they are from the static force sums.
            for (int i = 0; i <= 11; i++)
            {
                // SumMr adds the MomY products of the vertical forces, and SumMo adds the MomX
                // products of the horizontal forces.
                results.SumMr = results.SumMr + results.MomY[i];
                results.SumMo = results.SumMo + results.MomX[i];
            }
            // The second loop runs to the end of MomX, so any slots past 30 are summed too.
            for (int i = 18; i < results.MomX.Count(); i++)
            {
                results.SumMr = results.SumMr + results.MomY[i];
                results.SumMo = results.SumMo + results.MomX[i];
            }

            // Seismic sums start from the static totals and add slots 12 to 17. With seismic off
            // they keep whatever value they had, since they were zeroed above.
            if (WallStructure.Seismic.SeismicOn == true)
            {
                // Copying happens only after the static sums are complete. Changing that order
                // would leave slots 18 onward out of the seismic totals.
                results.SumMrS = results.SumMr;
                results.SumMoS = results.SumMo;
                for (int i = 12; i <= 17; i++)
                {
                    results.SumMrS = results.SumMrS + results.MomY[i];
                    results.SumMoS = results.SumMoS + results.MomX[i];

                }
            }
        }

        /// <summary>
        /// Compute Moments about the center of the base
        /// </summary>
        public override void CalcMomentsCenter()
        {

            // Computes the moments of each slot about the base centre from Vert, Horiz and the
            // LenXC/LenYC arms, and adds them into the centre sums. Only the slots named here are
            // recomputed. Any other slot that is summed enters with the value it already holds.
            base.CalcMomentsCenter();
            // The four centre totals are zeroed before summing. The seismic pair stays zero when
            // seismic is off.
            WallStructure.ResultData.SumMoC = 0;
            WallStructure.ResultData.SumMrC = 0;
            WallStructure.ResultData.SumMoSC = 0;
            WallStructure.ResultData.SumMrSC = 0;

            // The loop stops before 11, so MomYC[11] is not recomputed here. Because of that
            // bound, the inner test only holds for slots 9 and 10, so those are the only
            // horizontal moments set in this loop.
            for (int i = 0; i < 11; i++)
            {
                WallStructure.ResultData.MomYC[i] = WallStructure.ResultData.Vert[i] * WallStructure.ResultData.LenXC[i];
                if (i > 8 && i < 12)   //Active Forces
                {
                    WallStructure.ResultData.MomXC[i] = WallStructure.ResultData.Horiz[i] * WallStructure.ResultData.LenYC[i];
                }
            }

            // Slots 19, 26, 25 and 30 get both products. Of these, slot 26 is not added to any sum
            // below.
            WallStructure.ResultData.MomYC[19] = WallStructure.ResultData.Vert[19] * WallStructure.ResultData.LenXC[19];
            WallStructure.ResultData.MomXC[19] = WallStructure.ResultData.Horiz[19] * WallStructure.ResultData.LenYC[19];

            WallStructure.ResultData.MomYC[26] = WallStructure.ResultData.Vert[26] * WallStructure.ResultData.LenXC[26];
            WallStructure.ResultData.MomXC[26] = WallStructure.ResultData.Horiz[26] * WallStructure.ResultData.LenYC[26];

            WallStructure.ResultData.MomYC[25] = WallStructure.ResultData.Vert[25] * WallStructure.ResultData.LenXC[25];
            WallStructure.ResultData.MomXC[25] = WallStructure.ResultData.Horiz[25] * WallStructure.ResultData.LenYC[25];

            WallStructure.ResultData.MomYC[30] = WallStructure.ResultData.Vert[30] * WallStructure.ResultData.LenXC[30];
            WallStructure.ResultData.MomXC[30] = WallStructure.ResultData.Horiz[30] * WallStructure.ResultData.LenYC[30];

            //clamped traffic
            WallStructure.ResultData.MomXC[22] = WallStructure.ResultData.Horiz[22] * WallStructure.ResultData.LenYC[22];

            //distributed traffic
            WallStructure.ResultData.MomXC[23] = WallStructure.ResultData.Horiz[23] * WallStructure.ResultData.LenYC[23];

            // As in CalcMoments, the seismic step replaces the horizontal moments of slots 12 to
            // 17 with the external seismic forces times the centre arms, taking half of FPae
            // through cos(FDelta).
            if (WallStructure.Seismic.SeismicOn == true)
            {
                //Calculate the horizontal seismic moments
                WallStructure.ResultData.MomXC[12] = WallStructure.ExternalEP.FPir * WallStructure.ResultData.LenYC[12];
                WallStructure.ResultData.MomXC[13] = WallStructure.ExternalEP.FPif * WallStructure.ResultData.LenYC[13];
                WallStructure.ResultData.MomXC[14] = WallStructure.ExternalEP.FPis * WallStructure.ResultData.LenYC[14];
                WallStructure.ResultData.MomXC[15] = WallStructure.ExternalEP.FPib * WallStructure.ResultData.LenYC[15];
                WallStructure.ResultData.MomXC[16] = WallStructure.ExternalEP.FPae / 2 * Math.Cos(WallStructure.ExternalEP.FDelta) * WallStructure.ResultData.LenYC[16];
                WallStructure.ResultData.MomXC[17] = WallStructure.ExternalEP.FPidl * WallStructure.ResultData.LenYC[17];
            }


            // Slots 0 to 11 are summed, including MomXC for slots 0 to 8 and 11 and MomYC for slot
            // 11, which this method does not recompute.
            for (int i = 0; i <= 11; i++)
            {
                WallStructure.ResultData.SumMrC = WallStructure.ResultData.SumMrC + WallStructure.ResultData.MomYC[i];
                WallStructure.ResultData.SumMoC = WallStructure.ResultData.SumMoC + WallStructure.ResultData.MomXC[i];
            }

            // Apart from the loop, only slots 19, 25 and 30 are added, so slots 18, 20 to 24 and
            // 26 to 29 stay out of the centre sums.
            WallStructure.ResultData.SumMrC = WallStructure.ResultData.SumMrC + WallStructure.ResultData.MomYC[19];
            WallStructure.ResultData.SumMoC = WallStructure.ResultData.SumMoC + WallStructure.ResultData.MomXC[19];

            WallStructure.ResultData.SumMrC = WallStructure.ResultData.SumMrC + WallStructure.ResultData.MomYC[25];
            WallStructure.ResultData.SumMoC = WallStructure.ResultData.SumMoC + WallStructure.ResultData.MomXC[25];

            WallStructure.ResultData.SumMrC = WallStructure.ResultData.SumMrC + WallStructure.ResultData.MomYC[30];
            WallStructure.ResultData.SumMoC = WallStructure.ResultData.SumMoC + WallStructure.ResultData.MomXC[30];

            //traffic
            WallStructure.ResultData.SumMrC = WallStructure.ResultData.SumMrC + WallStructure.ResultData.MomXC[23];
            // SumMoC takes the clamped traffic moment in slot 22, while the line above adds the
            // distributed traffic moment in slot 23 to the resisting sum SumMrC.
            WallStructure.ResultData.SumMoC = WallStructure.ResultData.SumMoC + WallStructure.ResultData.MomXC[22];

            // The seismic centre sums copy the static totals, which already include traffic,
            // before adding slots 12 to 16, and the overturning sum also slot 17 (PAidl).
            if (WallStructure.Seismic.SeismicOn == true)
            {
                WallStructure.ResultData.SumMrSC = WallStructure.ResultData.SumMrC;
                WallStructure.ResultData.SumMoSC = WallStructure.ResultData.SumMoC;

                for (int i = 12; i <= 16; i++)
                {
                    WallStructure.ResultData.SumMrSC = WallStructure.ResultData.SumMrSC + WallStructure.ResultData.MomYC[i];
                    WallStructure.ResultData.SumMoSC = WallStructure.ResultData.SumMoSC + WallStructure.ResultData.MomXC[i];

                }
                // Slot 17 goes only into the overturning sum, so MomYC[17] plays no part in the
                // seismic centre totals.
                WallStructure.ResultData.SumMoSC = WallStructure.ResultData.SumMoSC + WallStructure.ResultData.MomXC[17];
            }
        }

        /// <summary>
        /// Compute Forces By Summing
        /// </summary>
        public override void SumForces()
        {
            // Only the static force sums are reset here. SumVs and SumHs are written only when
            // seismic is on, and otherwise keep their earlier values.
            WallStructure.ResultData.SumV = 0;
            WallStructure.ResultData.SumH = 0;


            // Vertical forces come from slots 0 to 11 and 18 to 30, so seismic slots 12 to 17 are
            // left out.
            for (int i = 0; i <= 11; i++)
            {
                WallStructure.ResultData.SumV = WallStructure.ResultData.SumV + WallStructure.ResultData.Vert[i];
            }

            for (int i = 18; i < 31; i++)
            {
                WallStructure.ResultData.SumV = WallStructure.ResultData.SumV + WallStructure.ResultData.Vert[i];
            }


            for (int i = 0; i <= 11; i++)
            {
                WallStructure.ResultData.SumH = WallStructure.ResultData.SumH + WallStructure.ResultData.Horiz[i];
            }

            // Horizontal forces use the same ranges, except that slot 24 is skipped.
            for (int i = 18; i < 31; i++)
            {
                if (i != 24)
                {
                    WallStructure.ResultData.SumH = WallStructure.ResultData.SumH + WallStructure.ResultData.Horiz[i];
                }
            }



            if (WallStructure.Seismic.SeismicOn == true) //Cannot use point external surcharge in seismic case
            {
                // SumVs removes slots 7 and 26 from SumV. It also adds slot 10 on top of its share
                // already in SumV, then scales by 1 - FKvext and adds slots 12 to 15 plus half of
                // slot 16. For example, with SumV 100, Vert[7] 5, Vert[26] 3, Vert[10] 10 and
                // FKvext 0.1, the scaled part is (100 - 5 - 3 + 10) × 0.9 = 91.8.
                WallStructure.ResultData.SumVs = (WallStructure.ResultData.SumV - WallStructure.ResultData.Vert[7] - WallStructure.ResultData.Vert[26] + WallStructure.ResultData.Vert[10]) * (1 - WallStructure.Seismic.FKvext) + WallStructure.ResultData.Vert[12] + WallStructure.ResultData.Vert[13] + WallStructure.ResultData.Vert[14] + WallStructure.ResultData.Vert[15] + WallStructure.ResultData.Vert[16] * 0.5;
                // SumHs is built from named slots, not from SumH: slots 9, 11, 12 to 15, half of
                // 16, 18 and 22.
                WallStructure.ResultData.SumHs = WallStructure.ResultData.Horiz[9] + WallStructure.ResultData.Horiz[11] + WallStructure.ResultData.Horiz[12] + WallStructure.ResultData.Horiz[13] + WallStructure.ResultData.Horiz[14] + WallStructure.ResultData.Horiz[15] + WallStructure.ResultData.Horiz[16] * 0.5 + WallStructure.ResultData.Horiz[18] + WallStructure.ResultData.Horiz[22];
            }

            //always values even when external forces don't exist
            if (WallStructure.ResultData.SumForcesDr <= 0)
            {
                WallStructure.ResultData.SumForcesDr = 0.1;
            }
            if (WallStructure.ResultData.SumForcesDrS <= 0)
            {
                WallStructure.ResultData.SumForcesDrS = 0.1;
            }


            // The driving forces are set from the sums and then floored at 0.1. A zero or negative
            // sum such as -2 becomes 0.1, so the driving force is always positive. With seismic
            // off, SumForcesDrS takes whatever SumHs already held.
            WallStructure.ResultData.SumForcesDr = WallStructure.ResultData.SumH;
            WallStructure.ResultData.SumForcesDrS = WallStructure.ResultData.SumHs;
            if (WallStructure.ResultData.SumForcesDr <= 0)
            {
                WallStructure.ResultData.SumForcesDr = 0.1;
            }
            if (WallStructure.ResultData.SumForcesDrS <= 0)
            {
                WallStructure.ResultData.SumForcesDrS = 0.1;
            }
        }
        #endregion
    }
}
