/*
 * Builds factored vertical and horizontal load totals for a set of load cases. Each total
 * multiplies entries of ResultData.Vert or ResultData.Horiz by one slot of a LoadFactors array and
 * stores the sum in a ResultData field. Every vertical sum scales Vert[0], Vert[1], Vert[2],
 * Vert[5] and Vert[6] by (1 + FkvExt); the horizontal sums do not. The foundation sums add either
 * the factored leveling pad weight or _SumVsFndn_FoundSoil_. The local _Pir_ is set three times in
 * sequence: first to a vertical value, then to a horizontal value, then back to the vertical
 * value, and each sum reads whichever value is current. Horizontal totals that come out zero or
 * negative are replaced with 1 before the method ends.
 */
using System.Runtime.CompilerServices;

namespace AnalysisLibrary
{
    public partial class GravityAASHTOLRFDDesign : GravityAASHTO_17th_Ed
    {
        #region SumForcesSeismic
        /// <summary>
        /// Returns nothing and works only through side effects on WallStructure.ResultData. It
        /// reads Vert up to index 31, Horiz up to index 25 and load factor slots 0 to 4, so those
        /// arrays must already be filled and at least that long, or indexing throws. Slot [3]
        /// factors the weight terms of the S1a sums, slot [2] the S1b sums and most earth,
        /// surcharge and live terms, and slot [4] the Service sum.
        /// </summary>
        void SumForcesSeismic()
        {
            // The vertical terms below use (1 + FkvExt), not FkvExt. With seismic off, that
            // multiplier is 1.0. With seismic on and FKvext = 0.1, FkvExt is 0.1 and the
            // multiplier is 1.1.
            double FkvExt = 0.0;

            // If seismic is on, static loads use an increasing VAeff 
            if (WallStructure.Seismic.SeismicOn)
            {
                // This replaces the default of 0.0. A FKvext of 0
                // therefore gives the same multiplier as seismic off.
                FkvExt = (WallStructure.Seismic.FKvext);
            }

            // Starts at 0 and is not reassigned here, so the sums that add it get 0 from this
            // term. These are the foundation sums that use Vert[7] and Vert[26] in place of the
            // leveling pad term.
            double _SumVsFndn_FoundSoil_ = 0;
            // Left unassigned here because both branches of the following if/else assign it, which
            // satisfies C# definite assignment before its first read.
            double _SumVsFndn_LvlPad_;

            // Calc for seismic load cases
            if (WallStructure.LevelingPad == LevelingPdTypes.lpGravel)
            {
                // A gravel leveling pad is factored like earth weight with GdEv[3]. For example,
                // Vert[18] = 20 and GdEv[3] = 1.35 give 27. The pad weight is taken from
                // ResultData_LvlPd, not ResultData.
                _SumVsFndn_LvlPad_ = WallStructure.ResultData_LvlPd.Vert[18] * WallStructure.LoadFactors.GdEv[3];
            }
            else
            {
                // Any other pad type is factored like structural weight with GdDc[3]. Only the
                // factor changes between the branches, and the same Vert[18] is used in both.
                _SumVsFndn_LvlPad_ = WallStructure.ResultData_LvlPd.Vert[18] * WallStructure.LoadFactors.GdDc[3];
            }

            // Weight terms use slot [3] and the earth, surcharge and live terms use slot [2].
            // Vert[31] is the only subtracted term. For example, with Vert[0] = 100, FkvExt = 0.1
            // and GdEv[3] = 1.0, the first term is 100 * 1.1 * 1.0 = 110.
            WallStructure.ResultData.SumVsLRFD_S1aSldng = (
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[3] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[13] * WallStructure.LoadFactors.GdDc[3] +
                WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[21] * WallStructure.LoadFactors.GdDc[3] -
                WallStructure.ResultData.Vert[31] * WallStructure.LoadFactors.GdEh[3]);

            // Term for term this is the same expression as SumVsLRFD_S1aSldng, so both fields hold
            // the same value until SumVsLRFD_S1b is assigned again further down.
            WallStructure.ResultData.SumVsLRFD_S1b = (
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[3] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[13] * WallStructure.LoadFactors.GdDc[3] +
                WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[21] * WallStructure.LoadFactors.GdDc[3] -
                WallStructure.ResultData.Vert[31] * WallStructure.LoadFactors.GdEh[3]);

            // Differs from the first sliding sum in three ways: Vert[8] takes GdEs[3] instead of
            // GdEs[2], and Vert[9] and Vert[13] are left out. Vert[16] stays in, and Vert[31] is
            // still subtracted.
            WallStructure.ResultData.SumVsLRFD_Pae_S1aSldg = (
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[3] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[3] +
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[21] * WallStructure.LoadFactors.GdDc[3] -
                WallStructure.ResultData.Vert[31] * WallStructure.LoadFactors.GdEh[3]);

            // Has the same terms and factors as SumVsLRFD_S1aSldng, with only Vert[13] and
            // Vert[16] swapped in order. The two results can differ only by floating-point
            // rounding from the summation order.
            WallStructure.ResultData.SumVsLRFD_Pae_S1aEcc = (
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[3] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[13] * WallStructure.LoadFactors.GdDc[3] +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[21] * WallStructure.LoadFactors.GdDc[3] -
                WallStructure.ResultData.Vert[31] * WallStructure.LoadFactors.GdEh[3]);

            // Declared without a value and assigned in both branches below. It is later reused for
            // the horizontal Pir total and then set back to the vertical one, so the sums that add
            // it depend on where they sit in the method.
            double _Pir_;
            // This is the factored Horiz[9] load, which the later horizontal Pir term builds on.
            double _Pir_Horiz_Load_ = (WallStructure.ResultData.Horiz[9] * WallStructure.LoadFactors.GdEh[2]);

            // This takes the larger of the factored Vert[9] and half the factored sum of Vert[9]
            // and Vert[16]. For example, with Vert[9] = 10, Vert[16] = 4 and GdEh[2] = 1.5, the
            // factored values are 15 and 6. Half their sum is 10.5, so _Pir_ becomes 15.
            if ((WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2]) > 0.5 * (WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2] + WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[2]))
            {
                // The test a > 0.5 * (a + b) is the same as a > b, where a and b are the factored
                // Vert[9] and Vert[16]. This branch therefore runs when Vert[9] dominates, and
                // _Pir_ ends up as the larger of a and their average.
                _Pir_ = (WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2]);
            }
            else
            {
                // This branch is reached when a <= b. If a == b, the average equals a, so the
                // result matches the other branch.
                _Pir_ = 0.5 * (WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2] + WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[2]);
            }

            // _Pir_ replaces the separate Vert[9] and Vert[16] terms. Vert[13] is left out,
            // Vert[8] takes GdEs[3], and nothing is subtracted, so Vert[31] does not reduce this
            // total.
            WallStructure.ResultData.SumVsLRFD_Pir_S1aSldg = (
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[3] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[3] +
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] + _Pir_ +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[21] * WallStructure.LoadFactors.GdDc[3]);

            // Same as the Pir sliding sum above except Vert[8] is factored with GdEs[2] instead of
            // GdEs[3]. Like it, this sum has no Vert[13] term and no Vert[31] subtraction.
            WallStructure.ResultData.SumVsLRFD_Pir_S1aEcc = (
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[3] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[10] *  WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] + _Pir_ +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[21] * WallStructure.LoadFactors.GdDc[3]);

            // Uses the same terms as SumVsLRFD_S1aSldng plus the factored leveling pad from
            // _SumVsFndn_LvlPad_. Unlike that sum, it does not subtract Vert[31].
            WallStructure.ResultData.SumVsFndnLRFD_S1aSldg =
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[3] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                _SumVsFndn_LvlPad_ +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[13] * WallStructure.LoadFactors.GdDc[3] +
                WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[21] * WallStructure.LoadFactors.GdDc[3]
            ;

            // Vert[8] takes GdEs[3], and Vert[13] enters at half its factored value. For example,
            // Vert[13] = 8 and GdDc[3] = 1.25 contribute 0.5 * 10 = 5.
            WallStructure.ResultData.SumVsFndnLRFD_Pae_S1aSldg =
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[3] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                _SumVsFndn_LvlPad_ +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[3] +
                WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] +
                0.5 * (WallStructure.ResultData.Vert[13] * WallStructure.LoadFactors.GdDc[3]) +
                WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[21] * WallStructure.LoadFactors.GdDc[3]
            ;

            // Same as the foundation Pae sliding sum except Vert[8] is factored with GdEs[2]. This
            // field is assigned again further down, and that later value is the one left when the
            // method returns.
            WallStructure.ResultData.SumVsFndnLRFD_Pae_S1aEcc = 
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[3] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                _SumVsFndn_LvlPad_ +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] +
                0.5 * (WallStructure.ResultData.Vert[13] * WallStructure.LoadFactors.GdDc[3]) +
                WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[21] * WallStructure.LoadFactors.GdDc[3]
            ;

            // _Pir_ here is still the vertical Pir value of the sliding sum above. It stands in for
            // the separate Vert[9] and Vert[16] terms, while Vert[13] stays in at its full factor.
            WallStructure.ResultData.SumVsFndnLRFD_Pir_S1aSldg = 
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[3] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                _SumVsFndn_LvlPad_ +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[3] +
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[13] * WallStructure.LoadFactors.GdDc[3] + _Pir_ +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[21] * WallStructure.LoadFactors.GdDc[3]
            ;

            // Same as the foundation Pir sliding sum except Vert[8] is factored with GdEs[2].
            // _Pir_ still holds the vertical value chosen before the sliding sums, since the
            // horizontal reassignment comes later.
            WallStructure.ResultData.SumVsFndnLRFD_Pir_S1aEcc = 
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[3] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[3] +
                _SumVsFndn_LvlPad_ +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[13] * WallStructure.LoadFactors.GdDc[3] + _Pir_ +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Vert[21] * WallStructure.LoadFactors.GdDc[3]
            ;


            // Overwrites the value assigned to this field above. It uses slot [2] throughout, adds
            // _SumVsFndn_FoundSoil_ instead of the leveling pad, and adds Vert[7] and Vert[26]
            // with GdLl[2]. It has no Vert[21] term. Its terms match those of SumVsFndnLRFD_S1b
            // and SumVsFndnLRFD_Pae_S1bEcc below.
            WallStructure.ResultData.SumVsFndnLRFD_Pae_S1aEcc =
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[2] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                _SumVsFndn_FoundSoil_ +
                WallStructure.ResultData.Vert[7] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[26] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[13] * WallStructure.LoadFactors.GdDc[2] +
                WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[2]
            ;

            // Horizontal total for the S1a case. It mixes slot [2] for Horiz[9], [10], [11], [16]
            // and [25] with slot [3] for Horiz[13], [19] and [21]. It does not include Horiz[12],
            // Horiz[22] or Horiz[23].
            WallStructure.ResultData.SumForcesDrSLRFD_S1a = (
                WallStructure.ResultData.Horiz[9] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Horiz[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Horiz[11] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Horiz[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Horiz[13] * WallStructure.LoadFactors.GdDc[3] +
                WallStructure.ResultData.Horiz[16] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Horiz[19] * WallStructure.LoadFactors.GdEv[3] +
                WallStructure.ResultData.Horiz[21] * WallStructure.LoadFactors.GdDc[3]);

            // A total of zero or below is replaced by 1. When the method ends, this field is
            // therefore never zero or negative. A total of, for example, -3 is stored as 1, not as
            // its magnitude.
            if (WallStructure.ResultData.SumForcesDrSLRFD_S1a <= 0)
            {
                // The value 1 is stored directly, not a factored minimum.
                WallStructure.ResultData.SumForcesDrSLRFD_S1a = 1;
            }

            // Leaves out Horiz[9], Horiz[13], Horiz[19] and Horiz[21]. It adds half of Horiz[12]
            // and the full Horiz[22] and Horiz[23], none of which are multiplied by a load factor
            // array.
            WallStructure.ResultData.SumForcesDrS_Pae_LRFD_S1a = (
                WallStructure.ResultData.Horiz[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Horiz[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Horiz[11] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Horiz[16] * WallStructure.LoadFactors.GdEh[2] +
                0.5 * WallStructure.ResultData.Horiz[12] +
                WallStructure.ResultData.Horiz[22] * 1 +
                WallStructure.ResultData.Horiz[23] * 1
                );

            // Same floor as the S1a horizontal total: a value at or below zero becomes 1.
            if (WallStructure.ResultData.SumForcesDrS_Pae_LRFD_S1a <= 0)
            {
                // After this line the Pae horizontal total is at least 1 whenever the sum was zero
                // or negative.
                WallStructure.ResultData.SumForcesDrS_Pae_LRFD_S1a = 1;
            }

            // Compares Horiz[9] * GdEh[0] + Horiz[12] * GdEh[2] against half the factored Horiz[9]
            // plus the unfactored Horiz[12]. For example, with Horiz[9] = 10, GdEh[0] = 1.5,
            // GdEh[2] = 1.0 and Horiz[12] = 4, the left side is 15 + 4 = 19 and the right side is
            // 5 + 4 = 9. The first branch runs and _Pir_ becomes 10 + 4 = 14.
            if (((WallStructure.ResultData.Horiz[9] * WallStructure.LoadFactors.GdEh[0]) + (WallStructure.ResultData.Horiz[12] * WallStructure.LoadFactors.GdEh[2])) > (_Pir_Horiz_Load_ / 2) + WallStructure.ResultData.Horiz[12])
            {
                // Here _Pir_ is overwritten with a horizontal force. Any vertical sum placed after
                // this point and before the recomputation below would pick up this horizontal
                // value.
                _Pir_ = _Pir_Horiz_Load_ + WallStructure.ResultData.Horiz[12];
            }
            else
            {
                // Only half of the factored Horiz[9] is taken, but Horiz[12] still enters in full
                // and unfactored.
                _Pir_ = (_Pir_Horiz_Load_ / 2) + WallStructure.ResultData.Horiz[12];
            }

            // Horiz[11] is counted once, factored by GdEs[2].
            WallStructure.ResultData.SumForcesDrS_Pir_LRFD_S1a = (
                WallStructure.ResultData.Horiz[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Horiz[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Horiz[11] * WallStructure.LoadFactors.GdEs[2] +
                _Pir_ +
                WallStructure.ResultData.Horiz[22] * 1 +
                WallStructure.ResultData.Horiz[23] * 1
                );

            // Same floor as the other horizontal totals. It matters here because Horiz[22] and
            // Horiz[23] are unfactored and can make the total zero or negative.
            if (WallStructure.ResultData.SumForcesDrS_Pir_LRFD_S1a <= 0)
            {
                // The Pir horizontal total is stored as 1 when the computed value was zero or
                // below.
                WallStructure.ResultData.SumForcesDrS_Pir_LRFD_S1a = 1;
            }

            // Recomputes the vertical _Pir_ with the same rule as before. This is needed because
            // _Pir_ now holds the horizontal value. Without this step, the S1b sums that add _Pir_
            // would mix a horizontal force into a vertical total.
            if ((WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2]) > 0.5 * (WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2] + WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[2]))
            {
                // Same larger-of rule as the first vertical choice: taken when the factored
                // Vert[9] exceeds the factored Vert[16].
                _Pir_ = (WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2]);
            }
            else
            {
                // Taken when the factored Vert[16] is at least the factored Vert[9]. The result is
                // then their average.
                _Pir_ = 0.5 * (WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2] + WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[2]);
            }


            // This is the value left in SumVsLRFD_S1b and replaces the earlier assignment.
            // _Pir_ replaces Vert[9] and Vert[16].
            WallStructure.ResultData.SumVsLRFD_S1b = (
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[2] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[7] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[26] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[13] * WallStructure.LoadFactors.GdDc[2] +
                 _Pir_ +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[2]
                );

            // Uses slot [2] for every factored term. It keeps Vert[9], Vert[13], Vert[16] and
            // Vert[21]. It has no leveling pad term, no Vert[7] or Vert[26] term and no
            // subtraction.
            WallStructure.ResultData.SumVsLRFD_Pae_S1bEcc = (
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[2] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[13] * WallStructure.LoadFactors.GdDc[2] +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[21] * WallStructure.LoadFactors.GdDc[2]
            );

            // Adds the recomputed vertical _Pir_ in place of Vert[9] and Vert[16]. Vert[13] enters
            // at half its factored value; for example, Vert[13] = 8 and GdDc[2] = 0.9 add 3.6.
            WallStructure.ResultData.SumVsLRFD_Pir_S1bEcc = (
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[2] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] +
                (0.5 * WallStructure.ResultData.Vert[13] * WallStructure.LoadFactors.GdDc[2]) + 
                _Pir_ +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[21] * WallStructure.LoadFactors.GdDc[2]
            );

            // Uses slot [2] throughout, adds _SumVsFndn_FoundSoil_ rather than the leveling pad,
            // and includes Vert[7] and Vert[26]. It omits Vert[21].
            WallStructure.ResultData.SumVsFndnLRFD_S1b = (
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[2] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                _SumVsFndn_FoundSoil_ +
                WallStructure.ResultData.Vert[7] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[26] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[13] * WallStructure.LoadFactors.GdDc[2] +
                WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[2]
            );

            // Has the same terms and factors as SumVsFndnLRFD_S1b directly above, so both fields
            // receive the same value.
            WallStructure.ResultData.SumVsFndnLRFD_Pae_S1bEcc = (
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[2] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                _SumVsFndn_FoundSoil_ +
                WallStructure.ResultData.Vert[7] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[26] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[13] * WallStructure.LoadFactors.GdDc[2] +
                WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[2]
            );

            // This Pir sum includes the leveling pad weight.
            WallStructure.ResultData.SumVsFndnLRFD_Pir_S1bEcc = (
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[2] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[2] +
                _SumVsFndn_LvlPad_ +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Vert[13] * WallStructure.LoadFactors.GdDc[2] +
                 _Pir_ +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Vert[21] * WallStructure.LoadFactors.GdDc[2]
            );

            // Uses slot [4] for every factor, but it still applies (1 + FkvExt) to the five weight
            // terms like the other vertical sums. With seismic off, that multiplier is 1.0. It
            // omits Vert[21] and the leveling pad.
            WallStructure.ResultData.SumVsFndnLRFD_Service = (
                WallStructure.ResultData.Vert[0] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[4] +
                WallStructure.ResultData.Vert[1] * (1 + FkvExt) * WallStructure.LoadFactors.GdDc[4] +
                WallStructure.ResultData.Vert[2] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[4] +
                WallStructure.ResultData.Vert[5] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[4] +
                WallStructure.ResultData.Vert[6] * (1 + FkvExt) * WallStructure.LoadFactors.GdEv[4] + _SumVsFndn_FoundSoil_ +
                WallStructure.ResultData.Vert[7] * WallStructure.LoadFactors.GdLl[4] +
                WallStructure.ResultData.Vert[26] * WallStructure.LoadFactors.GdLl[4] +
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[4] +
                WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[4] +
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[4] +
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[4] +
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[4] +
                WallStructure.ResultData.Vert[13] * WallStructure.LoadFactors.GdDc[4] +
                WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[4] +
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[4]
            );

            // Horizontal total for S1b, using slot [2] for every factored term. It also adds
            // Horiz[22] and Horiz[23] unfactored, which the S1a horizontal total does not.
            WallStructure.ResultData.SumForcesDrSLRFD_S1b = 
                WallStructure.ResultData.Horiz[9] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Horiz[10] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Horiz[25] * WallStructure.LoadFactors.GdLl[2] +
                WallStructure.ResultData.Horiz[11] * WallStructure.LoadFactors.GdEs[2] +
                WallStructure.ResultData.Horiz[13] * WallStructure.LoadFactors.GdDc[2] +
                WallStructure.ResultData.Horiz[16] * WallStructure.LoadFactors.GdEh[2] +
                WallStructure.ResultData.Horiz[19] * WallStructure.LoadFactors.GdEv[2] +
                WallStructure.ResultData.Horiz[21] * WallStructure.LoadFactors.GdDc[2] +
                WallStructure.ResultData.Horiz[22] * 1 +
                WallStructure.ResultData.Horiz[23] * 1
            ;
            // Same zero-or-negative floor as the other horizontal totals. It is applied last, so
            // the stored S1b total is at least 1 when the method ends.
            if (WallStructure.ResultData.SumForcesDrSLRFD_S1b <= 0)
            {
                // Replaces a non-positive total with 1. A positive total, however small, is kept
                // as it is.
                WallStructure.ResultData.SumForcesDrSLRFD_S1b = 1;
            }

        }
        #endregion

    }
}
