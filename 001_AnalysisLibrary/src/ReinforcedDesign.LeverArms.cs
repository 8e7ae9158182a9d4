/*
 * Fills the LenX and LenY arrays of WallStructure.ResultData with x and y positions, mostly
 * midpoints, third points and one triangle centroid, taken from the GeoPts points, the Geometry
 * angles and heights, and GetMechanicalHt. CalcLengths overrides the GravityDesign version and
 * writes each slot in place, so the geometry points must be set before it runs. Slots 4, 5 and 6
 * are written only when their conditions hold, and otherwise keep whatever they held before the
 * call. Slots 19 and 20 copy values written earlier in the method, so the order of the assignments
 * matters.
 */
using System;

namespace AnalysisLibrary
{
    public partial class ReinforcedDesign : GravityDesign
    {
        public override void CalcLengths()
        {
            // Vertical distance from BottomBack up to GradeTop. For example, GradeTop.Y 20 and
            // BottomBack.Y 0 give a height of 20, so LenY[0] and LenY[1] are 10 and LenY[2] is
            // about 6.67.
            double height = this.WallStructure.GeoPts.GradeTop.Y - this.WallStructure.GeoPts.BottomBack.Y;
            // Half the horizontal run from GradeTopFront to GradeTop. For example, 4 and 0 give 2
            // here, and slot 2 takes two thirds of the same run, about 2.67.
            this.WallStructure.ResultData.LenX[0] = (this.WallStructure.GeoPts.GradeTop.X - this.WallStructure.GeoPts.GradeTopFront.X) / 2.0f;
            this.WallStructure.ResultData.LenY[0] = Convert.ToSingle(0.5 * height);
            this.WallStructure.ResultData.LenX[1] = (this.WallStructure.GeoPts.GradeTop.X - this.WallStructure.GeoPts.GradeTopFront.X) / 2.0f;
            this.WallStructure.ResultData.LenY[1] = Convert.ToSingle(0.5 * height);
            this.WallStructure.ResultData.LenX[2] = (this.WallStructure.GeoPts.GradeTop.X - this.WallStructure.GeoPts.GradeTopFront.X) * 2f / 3f;
            this.WallStructure.ResultData.LenY[2] = Convert.ToSingle(0.3333333432674408 * height);
            // Midpoint between GradeTop.X and CalcReinEndBottom.X, found by adding half the gap to
            // GradeTop.X. For example, 4 and 12 give 8.
            this.WallStructure.ResultData.LenX[3] = (this.WallStructure.GeoPts.CalcReinEndBottom.X - this.WallStructure.GeoPts.GradeTop.X) / 2f + this.WallStructure.GeoPts.GradeTop.X;
            this.WallStructure.ResultData.LenY[3] = Convert.ToSingle(height / 2.0);
            // Slot 4 is set only when the top end lies to the right of the bottom end. Otherwise
            // it keeps its earlier value.
            if (this.WallStructure.GeoPts.CalcReinEndTop.X > this.WallStructure.GeoPts.CalcReinEndBottom.X)
            {
                // One third of the way across and two thirds of the way up from CalcReinEndBottom
                // toward CalcReinEndTop. For example, bottom (10, 0) and top (13, 18) give (11,
                // 12).
                this.WallStructure.ResultData.LenX[4] = 0.33333334f * (this.WallStructure.GeoPts.CalcReinEndTop.X - this.WallStructure.GeoPts.CalcReinEndBottom.X) + this.WallStructure.GeoPts.CalcReinEndBottom.X;
                this.WallStructure.ResultData.LenY[4] = 0.6666667f * (this.WallStructure.GeoPts.CalcReinEndTop.Y - this.WallStructure.GeoPts.CalcReinEndBottom.Y) + this.WallStructure.GeoPts.CalcReinEndBottom.Y;
            }
            // Slot 5 is filled only when SlopeOff sits at a different height from GradeTop.
            if (this.WallStructure.GeoPts.SlopeOff.Y != this.WallStructure.GeoPts.GradeTop.Y)
            {
                // The middle angle is π minus SlopeAngle and Alpha, so the three angles passed
                // with the three points add up to π.
                var centroid = Util.FindCentroid(
                    this.WallStructure.GeoPts.SlopeToe, this.WallStructure.GeoPts.CalcSlopeInt, this.WallStructure.GeoPts.ReinEndTop,
                    this.WallStructure.Geometry.SlopeAngle, Math.PI - this.WallStructure.Geometry.SlopeAngle - this.WallStructure.Geometry.Alpha,
                    this.WallStructure.Geometry.Alpha);
                // When SlopeOff lies left of ReinEndTop, x is two thirds of the way from SlopeToe
                // to SlopeOff. Otherwise the centroid's x is used. The centroid's y is used in
                // both cases.
                if (this.WallStructure.GeoPts.SlopeOff.X < this.WallStructure.GeoPts.ReinEndTop.X)
                {
                    this.WallStructure.ResultData.LenX[5] = 0.6666667f * (this.WallStructure.GeoPts.SlopeOff.X - this.WallStructure.GeoPts.SlopeToe.X) + this.WallStructure.GeoPts.SlopeToe.X;
                }
                else
                {
                    this.WallStructure.ResultData.LenX[5] = centroid.X;
                }
                this.WallStructure.ResultData.LenY[5] = centroid.Y;
            }
            // Needs a nonzero slope and SlopeOff left of CalcSlopeInt, otherwise slot 6 is
            // untouched.
            if (this.WallStructure.Geometry.SlopeAngle != 0 && this.WallStructure.GeoPts.SlopeOff.X < this.WallStructure.GeoPts.CalcSlopeInt.X)
            {              
                // Midpoint between SlopeOff.X and the average of CalcReinEndTop.X and
                // CalcSlopeInt.X. For example, 12 and 20 average to 16, and with SlopeOff.X 8 the
                // result is 12.
                this.WallStructure.ResultData.LenX[6] = 0.5f * ((this.WallStructure.GeoPts.CalcReinEndTop.X + this.WallStructure.GeoPts.CalcSlopeInt.X) / 2f - this.WallStructure.GeoPts.SlopeOff.X) + this.WallStructure.GeoPts.SlopeOff.X;
                this.WallStructure.ResultData.LenY[6] = 0.5f * (this.WallStructure.GeoPts.CalcSlopeInt.Y - this.WallStructure.GeoPts.CalcReinEndTop.Y) + this.WallStructure.GeoPts.CalcReinEndTop.Y;
            }
            // If the LL strip reaches CalcReinEndTop, its span is cut off there. Otherwise it runs
            // from LLOffset to LLWidth. For example, offset 2, width 8 and end 12 give 5, while a
            // width of 15 gives 7. Both branches use the same y, halfway between CalcReinEndTop
            // and CalcSlopeInt.
            if (this.WallStructure.GeoPts.LLWidth.X >= this.WallStructure.GeoPts.CalcReinEndTop.X)
            {
                this.WallStructure.ResultData.LenX[7] = (this.WallStructure.GeoPts.CalcReinEndTop.X - this.WallStructure.GeoPts.LLOffset.X) / 2f + this.WallStructure.GeoPts.LLOffset.X;
                this.WallStructure.ResultData.LenY[7] = 0.5f * (this.WallStructure.GeoPts.CalcSlopeInt.Y - this.WallStructure.GeoPts.CalcReinEndTop.Y) + this.WallStructure.GeoPts.CalcReinEndTop.Y;
            }
            else
            {
                this.WallStructure.ResultData.LenX[7] = ((this.WallStructure.GeoPts.LLWidth.X + this.WallStructure.GeoPts.LLOffset.X) / 2f);
                this.WallStructure.ResultData.LenY[7] = 0.5f * (this.WallStructure.GeoPts.CalcSlopeInt.Y - this.WallStructure.GeoPts.CalcReinEndTop.Y) + this.WallStructure.GeoPts.CalcReinEndTop.Y;
            }
            // Same clipping rule as slot 7, applied to the LL2 points and stored in slot 26.
            if (this.WallStructure.GeoPts.LL2Width.X >= this.WallStructure.GeoPts.CalcReinEndTop.X)
            {
                this.WallStructure.ResultData.LenX[26] = (this.WallStructure.GeoPts.CalcReinEndTop.X - this.WallStructure.GeoPts.LL2Offset.X) / 2f + this.WallStructure.GeoPts.LL2Offset.X;
                this.WallStructure.ResultData.LenY[26] = 0.5f * (this.WallStructure.GeoPts.CalcSlopeInt.Y - this.WallStructure.GeoPts.CalcReinEndTop.Y) + this.WallStructure.GeoPts.CalcReinEndTop.Y;
            }
            else
            {
                this.WallStructure.ResultData.LenX[26] = ((this.WallStructure.GeoPts.LL2Width.X + this.WallStructure.GeoPts.LL2Offset.X) / 2f);
                this.WallStructure.ResultData.LenY[26] = 0.5f * (this.WallStructure.GeoPts.CalcSlopeInt.Y - this.WallStructure.GeoPts.CalcReinEndTop.Y) + this.WallStructure.GeoPts.CalcReinEndTop.Y;
            }
            // Same clipping rule, applied to the DL points and stored in slot 8. Slot 20 below
            // reads LenY[8], so this block must run first.
            if (this.WallStructure.GeoPts.DLWidth.X >= this.WallStructure.GeoPts.CalcReinEndTop.X)
            {
                this.WallStructure.ResultData.LenX[8] = (this.WallStructure.GeoPts.CalcReinEndTop.X - this.WallStructure.GeoPts.DLOffset.X) / 2f + this.WallStructure.GeoPts.DLOffset.X;
                this.WallStructure.ResultData.LenY[8] = 0.5f * (this.WallStructure.GeoPts.CalcSlopeInt.Y - this.WallStructure.GeoPts.CalcReinEndTop.Y) + this.WallStructure.GeoPts.CalcReinEndTop.Y;
            }
            else
            {
                this.WallStructure.ResultData.LenX[8] = ((this.WallStructure.GeoPts.DLWidth.X + this.WallStructure.GeoPts.DLOffset.X) / 2f);
                this.WallStructure.ResultData.LenY[8] = 0.5f * (this.WallStructure.GeoPts.CalcSlopeInt.Y - this.WallStructure.GeoPts.CalcReinEndTop.Y) + this.WallStructure.GeoPts.CalcReinEndTop.Y;
            }
            // Same clipping rule, applied to the DL2 points and stored in slot 29.
            if (this.WallStructure.GeoPts.DL2Width.X >= this.WallStructure.GeoPts.CalcReinEndTop.X)
            {
                this.WallStructure.ResultData.LenX[29] = (this.WallStructure.GeoPts.CalcReinEndTop.X - this.WallStructure.GeoPts.DL2Offset.X) / 2f + this.WallStructure.GeoPts.DL2Offset.X;
                this.WallStructure.ResultData.LenY[29] = 0.5f * (this.WallStructure.GeoPts.CalcSlopeInt.Y - this.WallStructure.GeoPts.CalcReinEndTop.Y) + this.WallStructure.GeoPts.CalcReinEndTop.Y;
            }
            else
            {
                this.WallStructure.ResultData.LenX[29] = ((this.WallStructure.GeoPts.DL2Width.X + this.WallStructure.GeoPts.DL2Offset.X) / 2f);
                this.WallStructure.ResultData.LenY[29] = 0.5f * (this.WallStructure.GeoPts.CalcSlopeInt.Y - this.WallStructure.GeoPts.CalcReinEndTop.Y) + this.WallStructure.GeoPts.CalcReinEndTop.Y;
            }
            // The half-span from UniformOffset to the reinforced top end is measured from
            // UniformOffset.X, giving the midpoint as for the other surcharge slots.
            this.WallStructure.ResultData.LenX[20] = (this.WallStructure.GeoPts.CalcReinEndTop.X - this.WallStructure.GeoPts.UniformOffset.X) / 2f + this.WallStructure.GeoPts.UniformOffset.X;
            this.WallStructure.ResultData.LenY[20] = this.WallStructure.ResultData.LenY[8];
            // One third of CalcSlopeInt.Y up, shifted right of CalcReinEndBottom by that height
            // times tan(Batter + Tilt). For example, a y of 18 and a tangent of 0.1 put x 0.6 past
            // the bottom end.
            this.WallStructure.ResultData.LenX[9] = this.WallStructure.GeoPts.CalcReinEndBottom.X + this.WallStructure.GeoPts.CalcSlopeInt.Y / 3f * Math.Tan(this.WallStructure.Geometry.Batter + this.WallStructure.Geometry.Tilt);
            this.WallStructure.ResultData.LenY[9] = this.WallStructure.GeoPts.CalcSlopeInt.Y / 3f;
            // Midpoint between ReinEndBottom.X and CalcSlopeInt.X. Slots 11, 25 and 30 use the
            // same x.
            this.WallStructure.ResultData.LenX[10] = this.WallStructure.GeoPts.ReinEndBottom.X + (this.WallStructure.GeoPts.CalcSlopeInt.X - this.WallStructure.GeoPts.ReinEndBottom.X) / 2f;
            this.WallStructure.ResultData.LenY[10] = this.WallStructure.GeoPts.CalcSlopeInt.Y / 2f;
            this.WallStructure.ResultData.LenX[11] = this.WallStructure.GeoPts.ReinEndBottom.X + (this.WallStructure.GeoPts.CalcSlopeInt.X - this.WallStructure.GeoPts.ReinEndBottom.X) / 2f;
            // Half of CalcSlopeInt.Y minus DeadLoadEmbedment. For example, 18 and 2 give 8. Slot
            // 30 repeats this with DeadLoad2Embedment.
            this.WallStructure.ResultData.LenY[11] = 0.5 * (this.WallStructure.GeoPts.CalcSlopeInt.Y - this.WallStructure.Geometry.DeadLoadEmbedment);
            this.WallStructure.ResultData.LenX[30] = this.WallStructure.GeoPts.ReinEndBottom.X + (this.WallStructure.GeoPts.CalcSlopeInt.X - this.WallStructure.GeoPts.ReinEndBottom.X) / 2f;
            this.WallStructure.ResultData.LenY[30] = 0.5 * (this.WallStructure.GeoPts.CalcSlopeInt.Y - this.WallStructure.Geometry.DeadLoad2Embedment);
            // A quarter of the mechanical height, found by halving it twice.
            this.WallStructure.ResultData.LenX[12] = (this.WallStructure.GetMechanicalHt() / 2.0) / 2f;
            this.WallStructure.ResultData.LenY[12] = 0.5 * this.WallStructure.Geometry.DesignHt;
            this.WallStructure.ResultData.LenX[13] = (this.WallStructure.GetMechanicalHt() / 2.0) / 2f;
            this.WallStructure.ResultData.LenY[13] = 0.5 * this.WallStructure.GetMechanicalHt();
            // 0.6 times half the mechanical height. For example, a height of 10 gives 3.
            this.WallStructure.ResultData.LenX[14] = 0.6000000238418579 * (0.5 * this.WallStructure.GetMechanicalHt());
            // DesignHt plus one third of half the mechanical height times tan(SlopeAngle). For
            // example, a height of 10 and a tangent of 0.5 add about 0.83.
            this.WallStructure.ResultData.LenY[14] = 0.3333333432674408 * (0.5 * this.WallStructure.GetMechanicalHt()) * Math.Tan(this.WallStructure.Geometry.SlopeAngle) + this.WallStructure.Geometry.DesignHt;
            this.WallStructure.ResultData.LenX[15] = 0.5 * this.WallStructure.GetMechanicalHt();
            this.WallStructure.ResultData.LenY[15] = this.WallStructure.GetMechanicalHt();
            // Midpoint of the UniformOffset and UniformWidth points, taken for both coordinates.
            this.WallStructure.ResultData.LenX[18] = (this.WallStructure.GeoPts.UniformOffset.X + this.WallStructure.GeoPts.UniformWidth.X) / 2f;
            this.WallStructure.ResultData.LenY[18] = (this.WallStructure.GeoPts.UniformOffset.Y + this.WallStructure.GeoPts.UniformWidth.Y) / 2f;
            // Reuses slot 9's x and slot 10's y, so it must follow both of those assignments.
            this.WallStructure.ResultData.LenX[19] = this.WallStructure.ResultData.LenX[9];
            this.WallStructure.ResultData.LenY[19] = this.WallStructure.ResultData.LenY[10];
            // Same x and y formulas as slot 10.
            this.WallStructure.ResultData.LenX[25] = this.WallStructure.GeoPts.ReinEndBottom.X + (this.WallStructure.GeoPts.CalcSlopeInt.X - this.WallStructure.GeoPts.ReinEndBottom.X) / 2f;
            this.WallStructure.ResultData.LenY[25] = this.WallStructure.GeoPts.CalcSlopeInt.Y / 2f;
        }
    }
}
