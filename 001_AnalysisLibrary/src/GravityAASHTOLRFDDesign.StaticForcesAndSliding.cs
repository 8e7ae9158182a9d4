/*
 * Builds factored vertical and horizontal load sums from the per-component Vert and Horiz arrays
 * and then checks sliding with them. SumForcesStatic must run first: it writes the sums into the
 * shared Results object, and the sliding checks read them back to form resisting-to-driving
 * ratios. CalcSliding chooses between the in-wall check and the base-block check by comparing wall
 * height with design height. It then adds the leveling-pad foundation check and, when seismic is
 * on, the seismic checks. Each check stores its ratio in OFoS or seisOFoS and returns whether it
 * reaches 1.0.
 */
using System;
using AnalysisLibrary.Routines;

namespace AnalysisLibrary
{
    public partial class GravityAASHTOLRFDDesign : GravityAASHTO_17th_Ed
    {
        /// <summary>
        /// Fills every static load sum that the sliding checks use. The load-factor index changes
        /// by case: the S1a sums mostly use index 1 for Ev, Dc and Es terms and index 0 for the
        /// rest, S1b uses index 0 throughout, and the service sums use index 4. The foundation sums
        /// are computed only when GlobalVar.Calc_Levelpd is set.
        /// </summary>
        private void SumForcesStatic()
        {
            Results rData = Routines.Routines.GetResultsData(WallStructure);
            // Vertical sum for sliding under S1a. Unlike the S1b and service sums, it leaves out
            // Vert[7] and Vert[26]. This is the normal force that CalcSlidingInWall and
            // CalcSlidingAtBaseBlock multiply by a friction term.
            rData.SumVLRFD_S1aSldng =
                rData.Vert[0] * WallStructure.LoadFactors.GdEv[1] +
                rData.Vert[1] * WallStructure.LoadFactors.GdDc[1] +
                rData.Vert[2] * WallStructure.LoadFactors.GdEv[1] +
                rData.Vert[5] * WallStructure.LoadFactors.GdEv[1] +
                rData.Vert[6] * WallStructure.LoadFactors.GdEv[1] +
                rData.Vert[8] * WallStructure.LoadFactors.GdEs[1] +
                rData.Vert[9] * WallStructure.LoadFactors.GdEh[0] +
                rData.Vert[10] * WallStructure.LoadFactors.GdLl[0] +
                rData.Vert[11] * WallStructure.LoadFactors.GdEs[0] +
                rData.Vert[25] * WallStructure.LoadFactors.GdLl[0] +
                rData.Vert[19] * WallStructure.LoadFactors.GdEv[0] +
                rData.Vert[20] * WallStructure.LoadFactors.GdEv[0] +
                rData.Vert[21] * WallStructure.LoadFactors.GdDc[1];

            double rFactor;

            // The factor index for Vert[0] comes from GetLoadFactor(LenXC[0]). Only when that
            // index is 1 is the hollow-block reduction applied to Vert[0] below; for any other
            // index, rFactor stays 1.0.
            if (Routines.Routines.GetLoadFactor(rData.LenXC[0]) == 1)
            {
                rFactor = Routines.Routines.GetReductionFactorForHollowBlock(WallStructure);
            }
            else
            {
                rFactor = 1.0;
            }

            // Eccentricity sum. Each gravity term takes the factor index that GetLoadFactor
            // returns for its own LenXC entry, so different components can use different rows of
            // the same factor array. Terms 9, 10, 11 and 25 stay fixed at index 0.
            rData.SumVLRFD_S1aEcc =
                rData.Vert[0] * rFactor * WallStructure.LoadFactors.GdEv[Routines.Routines.GetLoadFactor(rData.LenXC[0])];
            rData.SumVLRFD_S1aEcc +=
                rData.Vert[1] * WallStructure.LoadFactors.GdDc[Routines.Routines.GetLoadFactor(rData.LenXC[1])] +
                rData.Vert[2] * WallStructure.LoadFactors.GdEv[Routines.Routines.GetLoadFactor(rData.LenXC[2])] +
                rData.Vert[5] * WallStructure.LoadFactors.GdEv[Routines.Routines.GetLoadFactor(rData.LenXC[5])] +
                rData.Vert[6] * WallStructure.LoadFactors.GdEv[Routines.Routines.GetLoadFactor(rData.LenXC[6])] +
                rData.Vert[8] * WallStructure.LoadFactors.GdEs[Routines.Routines.GetLoadFactor(rData.LenXC[8])] +
                rData.Vert[9] * WallStructure.LoadFactors.GdEh[0] +
                rData.Vert[10] * WallStructure.LoadFactors.GdLl[0] +
                rData.Vert[11] * WallStructure.LoadFactors.GdEs[0] +
                rData.Vert[25] * WallStructure.LoadFactors.GdLl[0] +
                rData.Vert[19] * WallStructure.LoadFactors.GdEv[Routines.Routines.GetLoadFactor(rData.LenXC[19])] +
                rData.Vert[20] * WallStructure.LoadFactors.GdEv[Routines.Routines.GetLoadFactor(rData.LenXC[20])] +
                rData.Vert[21] * WallStructure.LoadFactors.GdDc[Routines.Routines.GetLoadFactor(rData.LenXC[21])];

            // Driving horizontal force for S1a. Horiz[22] and Horiz[23] enter with a factor of
            // 1.0. Horiz[23] is also subtracted from each resisting sum in the sliding checks.
            rData.SumForcesDrLRFD_S1a =
                rData.Horiz[09] * WallStructure.LoadFactors.GdEh[0] +
                rData.Horiz[10] * WallStructure.LoadFactors.GdLl[0] +
                rData.Horiz[25] * WallStructure.LoadFactors.GdLl[0] +
                rData.Horiz[11] * WallStructure.LoadFactors.GdEs[0] +
                rData.Horiz[18] * WallStructure.LoadFactors.GdEv[0] +
                rData.Horiz[19] * WallStructure.LoadFactors.GdEv[0] +
                rData.Horiz[21] * WallStructure.LoadFactors.GdDc[1] +
                rData.Horiz[22] * 1.0 +
                rData.Horiz[23] * 1.0;

            // A non-positive driving sum is floored to 1.0. Otherwise the ratio OFoS.Sliding =
            // resisting / driving would divide by zero or change sign when nothing pushes the
            // wall.
            if (rData.SumForcesDrLRFD_S1a <= 0.0)
            {
                rData.SumForcesDrLRFD_S1a = 1.0;
            }

            // Matches the S1a driving sum except that Horiz[21] takes GdDc[0] instead of GdDc[1].
            rData.SumForcesDrLRFD_S1b =
                rData.Horiz[09] * WallStructure.LoadFactors.GdEh[0] +
                rData.Horiz[10] * WallStructure.LoadFactors.GdLl[0] +
                rData.Horiz[25] * WallStructure.LoadFactors.GdLl[0] +
                rData.Horiz[11] * WallStructure.LoadFactors.GdEs[0] +
                rData.Horiz[18] * WallStructure.LoadFactors.GdEv[0] +
                rData.Horiz[19] * WallStructure.LoadFactors.GdEv[0] +
                rData.Horiz[21] * WallStructure.LoadFactors.GdDc[0] +
                rData.Horiz[22] * 1.0 +
                rData.Horiz[23] * 1.0;

            if (rData.SumForcesDrLRFD_S1b <= 0.0)
            {
                rData.SumForcesDrLRFD_S1b = 1.0;
            }

            // Service driving sum, with every factor taken from index 4. Its floor to 1.0 is
            // applied further down, after SumVLRFD_S1b is computed.
            rData.SumForcesDrLRFD_Service =
                rData.Horiz[09] * WallStructure.LoadFactors.GdEh[4] +
                rData.Horiz[10] * WallStructure.LoadFactors.GdLl[4] +
                rData.Horiz[25] * WallStructure.LoadFactors.GdLl[4] +
                rData.Horiz[11] * WallStructure.LoadFactors.GdEs[4] +
                rData.Horiz[18] * WallStructure.LoadFactors.GdEv[4] +
                rData.Horiz[19] * WallStructure.LoadFactors.GdEv[4] +
                rData.Horiz[21] * WallStructure.LoadFactors.GdDc[4] +
                rData.Horiz[22] * 1.0 +
                rData.Horiz[23] * 1.0;

            // S1b vertical sum. It uses index 0 throughout and, unlike the S1a sliding sum,
            // includes Vert[7] and Vert[26].
            rData.SumVLRFD_S1b =
                rData.Vert[0] * WallStructure.LoadFactors.GdEv[0] +
                rData.Vert[1] * WallStructure.LoadFactors.GdDc[0] +
                rData.Vert[2] * WallStructure.LoadFactors.GdEv[0] +
                rData.Vert[5] * WallStructure.LoadFactors.GdEv[0] +
                rData.Vert[6] * WallStructure.LoadFactors.GdEv[0] +
                rData.Vert[7] * WallStructure.LoadFactors.GdLl[0] +
                rData.Vert[26] * WallStructure.LoadFactors.GdLl[0] +
                rData.Vert[8] * WallStructure.LoadFactors.GdEs[0] +
                rData.Vert[9] * WallStructure.LoadFactors.GdEh[0] +
                rData.Vert[10] * WallStructure.LoadFactors.GdLl[0] +
                rData.Vert[25] * WallStructure.LoadFactors.GdLl[0] +
                rData.Vert[11] * WallStructure.LoadFactors.GdEs[0] +
                rData.Vert[19] * WallStructure.LoadFactors.GdEv[0] +
                rData.Vert[20] * WallStructure.LoadFactors.GdEv[0] +
                rData.Vert[21] * WallStructure.LoadFactors.GdDc[0];

            if (rData.SumForcesDrLRFD_Service <= 0.0)
            {
                rData.SumForcesDrLRFD_Service = 1.0;
            }

            // Service vertical sum. CalcSlidingInWall and CalcSlidingAtBaseBlock turn it into
            // SumForcesReLRFD_Service.
            rData.SumVLRFD_Service =
                rData.Vert[0] * WallStructure.LoadFactors.GdEv[4] +
                rData.Vert[1] * WallStructure.LoadFactors.GdDc[4] +
                rData.Vert[2] * WallStructure.LoadFactors.GdEv[4] +
                rData.Vert[5] * WallStructure.LoadFactors.GdEv[4] +
                rData.Vert[6] * WallStructure.LoadFactors.GdEv[4] +
                rData.Vert[7] * WallStructure.LoadFactors.GdLl[4] +
                rData.Vert[26] * WallStructure.LoadFactors.GdLl[4] +
                rData.Vert[8] * WallStructure.LoadFactors.GdEs[4] +
                rData.Vert[9] * WallStructure.LoadFactors.GdEh[4] +
                rData.Vert[10] * WallStructure.LoadFactors.GdLl[4] +
                rData.Vert[25] * WallStructure.LoadFactors.GdLl[4] +
                rData.Vert[11] * WallStructure.LoadFactors.GdEs[4] +
                rData.Vert[19] * WallStructure.LoadFactors.GdEv[4] +
                rData.Vert[20] * WallStructure.LoadFactors.GdEv[4] +
                rData.Vert[21] * WallStructure.LoadFactors.GdDc[4];

            // Foundation-level sums. They repeat the wall sums and add the leveling-pad load
            // returned by the CalcLevelingPadLoad* helper that matches each case.
            if (GlobalVar.Calc_Levelpd)
            {
                rData.SumVFndnLRFD_S1aSLDG =
                    rData.Vert[0] * WallStructure.LoadFactors.GdEv[1] +
                    rData.Vert[1] * WallStructure.LoadFactors.GdDc[1] +
                    rData.Vert[2] * WallStructure.LoadFactors.GdEv[1] +
                    rData.Vert[5] * WallStructure.LoadFactors.GdEv[1] +
                    rData.Vert[6] * WallStructure.LoadFactors.GdEv[1] +
                    rData.Vert[8] * WallStructure.LoadFactors.GdEs[1] +
                    rData.Vert[9] * WallStructure.LoadFactors.GdEh[0] +
                    rData.Vert[10] * WallStructure.LoadFactors.GdLl[0] +
                    rData.Vert[25] * WallStructure.LoadFactors.GdLl[0] +
                    rData.Vert[11] * WallStructure.LoadFactors.GdEs[0] +
                    CalcLevelingPadLoadMinS1A() +
                    rData.Vert[19] * WallStructure.LoadFactors.GdEv[0] +
                    rData.Vert[20] * WallStructure.LoadFactors.GdEv[0] +
                    rData.Vert[21] * WallStructure.LoadFactors.GdDc[1];

                // Unlike SumVLRFD_S1aEcc above, this sum applies the hollow-block reduction to
                // Vert[0] with no test on the factor index, and it uses fixed indices rather than
                // GetLoadFactor.
                rData.SumVFndnLRFD_S1AEcc =
                    rData.Vert[0] * Routines.Routines.GetReductionFactorForHollowBlock(WallStructure) * WallStructure.LoadFactors.GdEv[1] +
                    rData.Vert[1] * WallStructure.LoadFactors.GdDc[1] +
                    rData.Vert[2] * WallStructure.LoadFactors.GdEv[1] +
                    rData.Vert[5] * WallStructure.LoadFactors.GdEv[1] +
                    rData.Vert[6] * WallStructure.LoadFactors.GdEv[1] +
                    rData.Vert[8] * WallStructure.LoadFactors.GdEs[1] +
                    rData.Vert[9] * WallStructure.LoadFactors.GdEh[0] +
                    rData.Vert[10] * WallStructure.LoadFactors.GdLl[0] +
                    rData.Vert[25] * WallStructure.LoadFactors.GdLl[0] +
                    rData.Vert[11] * WallStructure.LoadFactors.GdEs[0] +
                    CalcLevelingPadLoadMinS1A() +
                    rData.Vert[19] * WallStructure.LoadFactors.GdEv[0] +
                    rData.Vert[20] * WallStructure.LoadFactors.GdEv[0] +
                    rData.Vert[21] * WallStructure.LoadFactors.GdDc[1];

                // The leveling-pad term comes from CalcLevelingPadLoadMaxS1B, so its factor index
                // is 0, the same as the rest of this S1b sum.
                rData.SumVFndnLRFD_S1b =
                    rData.Vert[0] * WallStructure.LoadFactors.GdEv[0] +
                    rData.Vert[1] * WallStructure.LoadFactors.GdDc[0] +
                    rData.Vert[2] * WallStructure.LoadFactors.GdEv[0] +
                    rData.Vert[5] * WallStructure.LoadFactors.GdEv[0] +
                    rData.Vert[6] * WallStructure.LoadFactors.GdEv[0] +
                    CalcLevelingPadLoadMaxS1B() +
                    rData.Vert[7] * WallStructure.LoadFactors.GdLl[0] +
                    rData.Vert[26] * WallStructure.LoadFactors.GdLl[0] +
                    rData.Vert[8] * WallStructure.LoadFactors.GdEs[0] +
                    rData.Vert[9] * WallStructure.LoadFactors.GdEh[0] +
                    rData.Vert[10] * WallStructure.LoadFactors.GdLl[0] +
                    rData.Vert[25] * WallStructure.LoadFactors.GdLl[0] +
                    rData.Vert[11] * WallStructure.LoadFactors.GdEs[0] +
                    rData.Vert[19] * WallStructure.LoadFactors.GdEv[0] +
                    rData.Vert[20] * WallStructure.LoadFactors.GdEv[0] +
                    rData.Vert[21] * WallStructure.LoadFactors.GdDc[0];

                // Vert[5] and Vert[6] take index 4 here, like the other service terms.
                rData.SumVFndnLRFD_Service =
                    rData.Vert[0] * WallStructure.LoadFactors.GdEv[4] +
                    rData.Vert[1] * WallStructure.LoadFactors.GdDc[4] +
                    rData.Vert[2] * WallStructure.LoadFactors.GdEv[4] +
                    rData.Vert[5] * WallStructure.LoadFactors.GdEv[4] +
                    rData.Vert[6] * WallStructure.LoadFactors.GdEv[4] +
                    rData.Vert[7] * WallStructure.LoadFactors.GdLl[4] +
                    rData.Vert[26] * WallStructure.LoadFactors.GdLl[4] +
                    rData.Vert[8] * WallStructure.LoadFactors.GdEs[4] +
                    rData.Vert[9] * WallStructure.LoadFactors.GdEh[4] +
                    rData.Vert[10] * WallStructure.LoadFactors.GdLl[4] +
                    rData.Vert[11] * WallStructure.LoadFactors.GdEs[4] +
                    CalcLevelingPadLoadService() +
                    rData.Vert[19] * WallStructure.LoadFactors.GdEv[4] +
                    rData.Vert[20] * WallStructure.LoadFactors.GdEv[4] +
                    rData.Vert[21] * WallStructure.LoadFactors.GdDc[4] +
                    rData.Vert[25] * WallStructure.LoadFactors.GdLl[4];

                // Foundation driving sum. It matches SumForcesDrLRFD_S1a but has no Horiz[18]
                // term.
                rData.SumForcesDrLRFD_S1aF =
                    rData.Horiz[09] * WallStructure.LoadFactors.GdEh[0] +
                    rData.Horiz[10] * WallStructure.LoadFactors.GdLl[0] +
                    rData.Horiz[25] * WallStructure.LoadFactors.GdLl[0] +
                    rData.Horiz[11] * WallStructure.LoadFactors.GdEs[0] +
                    rData.Horiz[19] * WallStructure.LoadFactors.GdEv[0] +
                    rData.Horiz[21] * WallStructure.LoadFactors.GdDc[1] +
                    rData.Horiz[22] * 1.0 +
                    rData.Horiz[23] * 1.0;

                // Same floor to 1.0 as the wall-level driving sums, for the same division reason.
                if (rData.SumForcesDrLRFD_S1aF <= 0.0)
                {
                    rData.SumForcesDrLRFD_S1aF = 1.0;
                }

                rData.SumForcesDrLRFD_S1bF =
                    rData.Horiz[09] * WallStructure.LoadFactors.GdEh[0] +
                    rData.Horiz[10] * WallStructure.LoadFactors.GdLl[0] +
                    rData.Horiz[25] * WallStructure.LoadFactors.GdLl[0] +
                    rData.Horiz[11] * WallStructure.LoadFactors.GdEs[0] +
                    rData.Horiz[19] * WallStructure.LoadFactors.GdEv[0] +
                    rData.Horiz[21] * WallStructure.LoadFactors.GdDc[0] +
                    rData.Horiz[22] * 1.0 +
                    rData.Horiz[23] * 1.0;

                if (rData.SumForcesDrLRFD_S1bF <= 0.0)
                {
                    rData.SumForcesDrLRFD_S1bF = 1.0;
                }

                // Service foundation driving sum, with index 4 factors and no Horiz[18] term. No
                // floor is applied to it here.
                rData.SumForcesDrLRFD_ServiceF =
                    rData.Horiz[09] * WallStructure.LoadFactors.GdEh[4] +
                    rData.Horiz[10] * WallStructure.LoadFactors.GdLl[4] +
                    rData.Horiz[25] * WallStructure.LoadFactors.GdLl[4] +
                    rData.Horiz[11] * WallStructure.LoadFactors.GdEs[4] +
                    rData.Horiz[19] * WallStructure.LoadFactors.GdEv[4] +
                    rData.Horiz[21] * WallStructure.LoadFactors.GdDc[4] +
                    rData.Horiz[22] * 1.0 +
                    rData.Horiz[23] * 1.0;
            }
        }

        /// <summary>
        /// Factored leveling-pad weight Vert[18] for the S1b foundation sum. A concrete pad is
        /// factored with GdDc[0] and any other pad type with GdEv[0].
        /// </summary>
        private double CalcLevelingPadLoadMaxS1B()
        {
            double result;

            if (this.Section.WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                result = WallStructure.ResultData.Vert[18] * WallStructure.LoadFactors.GdDc[0];
            }
            else
            {
                result = WallStructure.ResultData.Vert[18] * WallStructure.LoadFactors.GdEv[0];
            }

            return result;
        }

        /// <summary>
        /// Runs the static sliding checks and then the seismic ones, and returns false if any that
        /// ran fails. The seismic call is placed after the others, so it runs whenever SeismicOn is
        /// true, even if a static check has already failed.
        /// </summary>
        public override bool CalcSliding()
        {
            bool passed = true;
            // A wall taller than its design height is checked for sliding within the wall;
            // otherwise sliding is checked at the base block. GT is the routines' greater-than
            // comparison.
            if (Routines.Routines.GT(WallStructure.Geometry.Ht, WallStructure.Geometry.DesignHt))
            {
                if (!this.CalcSlidingInWall())
                {
                    passed = false;
                }
            }
            else if (!this.CalcSlidingAtBaseBlock())
            {
                passed = false;
            }

            if (GlobalVar.Calc_Levelpd)
            {
                // The leveling-pad base check runs only with a concrete pad or the
                // SlidingOnFoundation preference. Because of the passed && guard, it is skipped
                // once an earlier check has failed.
                if (this.WallStructure.LevelingPad == LevelingPdTypes.lpConcrete || GlobalVar.Preferences.SlidingOnFoundation)
                {
                    //in 12.3.5.11 of AASHTO 2004
                    if (passed && !this.CalcSlidingAtBaseOfLevelingPad())
                    {
                        passed = false;
                    }
                }
            }
            if (WallStructure.Seismic.SeismicOn && !CalcSlidingForSeismic())
            {
                passed = false;
            }
            return passed;
        }

        /// <summary>
        /// Checks sliding inside the wall stack. Resistance is friction on the S1a sliding normal
        /// force plus interunit shear from the last row in WallRows. When seismic is on, the result
        /// depends on the seismic Pae and Pir ratios.
        /// </summary>
        public override bool CalcSlidingInWall()
        {
            Results rData = Routines.Routines.GetResultsData(WallStructure);
            bool passed = true;

            // Interunit shear comes from the Intercept_M of the last entry in WallRows.
            double rInterunitShear = this.WallStructure.WallRows[this.WallStructure.WallRows.Count - 1].Intercept_M;
            // When the vendor name's first ten characters match the checked string, the shear is
            // multiplied by the block count of that row. For example, Intercept_M of 2.0 with 3
            // blocks gives 6.0.
            if (AnalysisLibrary.Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 10, "ULTRABLOCK"))
            {
                rInterunitShear = this.WallStructure.WallRows[this.WallStructure.WallRows.Count - 1].Intercept_M * this.WallStructure.WallRows[this.WallStructure.WallRows.Count - 1].Blocks.Count;
            }            

            // The friction coefficient of 0.6 is fixed here, whatever soil data is set.
            double frictionCoefficient = 0.6;
            // With IgnoreInterUnitShear set, only friction resists sliding.
            if (GlobalVar.Preferences.IgnoreInterUnitShear)
            {
                rInterunitShear = 0.0;
            }
            // Example with V = 10.0, shear = 2.0 and RfGsl[0] = 1.0: (10 * 0.6 + 2) * 1.0 = 8.0.
            // The service value uses RfGsl[2] instead.
            rData.SumForcesReLRFD_S1a = ((rData.SumVLRFD_S1aSldng * frictionCoefficient) + rInterunitShear) * WallStructure.LoadFactors.RfGsl[0];
            rData.SumForcesReLRFD_Service = ((rData.SumVLRFD_Service * frictionCoefficient) + rInterunitShear) * WallStructure.LoadFactors.RfGsl[2];

            // Horiz[23] is subtracted from resistance here, and it is also included in the driving
            // sums.
            rData.SumForcesReLRFD_S1a -= rData.Horiz[23];

            // The sliding ratio is stored at this point, before the service resisting sum is
            // changed by the line below.
            WallStructure.OFoS.Sliding = rData.SumForcesReLRFD_S1a / rData.SumForcesDrLRFD_S1a;

            rData.SumForcesReLRFD_Service -= rData.Horiz[23];

            // Without seismic, the wall passes only when the ratio is strictly greater than 1.0
            // and unrounded; a ratio of exactly 1.0 fails. The base-block check instead rounds and
            // accepts 1.0.
            if (!WallStructure.Seismic.SeismicOn)
            {
                passed = (rData.SumForcesReLRFD_S1a / rData.SumForcesDrLRFD_S1a > 1.0);
            }
            else
            {
                // Seismic resisting sums use the same friction and shear with a resistance factor
                // of 1.0 instead of RfGsl.
                rData.SumForcesReSLRFD_S1a = ((rData.SumVsLRFD_S1a * frictionCoefficient) + rInterunitShear) * 1.0;
                rData.SumForcesReSLRFD_Service = ((rData.SumVsLRFD_Service * frictionCoefficient) + rInterunitShear) * 1.0;

                rData.SumForcesReSLRFD_S1a -= rData.Horiz[23];
                rData.SumForcesReSLRFD_Service -= rData.Horiz[23];

                // Reads the seismic Pae and Pir sums filled by
                // CalcSlidingForSeismicBlockLevelingPad. passed is replaced only when the Pae
                // resisting sum is positive; otherwise it stays true.
                if (rData.SumForcesReS_Pae_LRFD_S1a > 0.0)
                {
                    double seisSLDGRatio_Pae = rData.SumForcesReS_Pae_LRFD_S1a / rData.SumForcesDrS_Pae_LRFD_S1a;
                    double seisSLDGRatio_Pir = rData.SumForcesReS_Pir_LRFD_S1a / rData.SumForcesDrS_Pir_LRFD_S1a;
                    if (Math.Min(seisSLDGRatio_Pae, seisSLDGRatio_Pir) >= 1.0)
                    {
                        passed = true;
                    }
                    else
                    {
                        passed = false;
                    }
                }
                // The stored sliding ratio is the static S1a ratio even in the seismic case. The
                // seismic ratios only affect passed.
                WallStructure.OFoS.Sliding = rData.SumForcesReLRFD_S1a / rData.SumForcesDrLRFD_S1a;
            }

            return passed;
        }

        /// <summary>
        /// Checks sliding between the bottom block and the pad. The pad type sets the friction
        /// model, through a fixed coefficient or tan of an angle. Hollow bottom units split
        /// resistance between infill friction and friction on the rest of the weight. Passive
        /// resistance can be added, and the ratio is stored in both SlidingBase and Sliding.
        /// </summary>
        public override bool CalcSlidingAtBaseBlock()
        {
            Results rData = Routines.Routines.GetResultsData(WallStructure);
            EarthPressure ep = Routines.Routines.GetEarthPressureExternal(WallStructure);

            // Defaults: a 0.6 coefficient, zero angle and adhesion, and no reduction. The branches
            // below override them by pad type.
            double frictionCoefficient = 0.6;
            double frictionAngle = 0.0;
            double adhesion = 0.0;
            double frictionReduction = 1.0;

            // For crushed stone the friction is expressed through an angle. frictionCoefficient of 1.0 stops it
            // being used as a coefficient, and frictionReduction 0.8 scales the friction to 0.8 tan(phi) of
            // the pad soil.
            if (WallStructure.LevelingPad == LevelingPdTypes.lpCrushedStone)
            {
                frictionCoefficient = 1.0;
                frictionAngle = WallStructure.LevelingPadSoil.Phi;
                adhesion = 0.0;
                frictionReduction = 0.8;
                //PartA Section 3, 10.6.3.4
                if (WallStructure.Geometry.LpThickness <= Util.ft_mt(0.25))
                {
                    // A crushed-stone pad no thicker than Util.ft_mt(0.25) uses the foundation
                    // soil's friction angle instead of the pad soil's.
                    frictionAngle = WallStructure.FoundationSoil.Phi;
                }
            }

            // Hollow bottom unit: the infill weight (the Vert[0] term) is taken out of the normal
            // force and resists separately, with its own friction.
            if (WallStructure.WallRows[WallStructure.WallRows.Count - 1].HollowUnit)
            {
                if (WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                    // Atan(0.6) makes tan(frictionAngle) equal 0.6. The concrete pad then has the same
                    // friction coefficient as the solid-unit case below, expressed as an angle.
                    frictionAngle = Math.Atan(frictionCoefficient);
                    adhesion = 0.0;
                    frictionReduction = 1.0;
                }

                // rWt is the S1a sliding sum without the factored infill, for example 20 - 5 = 15.
                double rWt = rData.SumVLRFD_S1aSldng - (rData.Vert[0] * WallStructure.LoadFactors.GdEv[1]);
                // The infill resists with tan of the smaller friction angle of pad soil and infill
                // soil. For example, 5 * tan(30 deg) is about 2.89.
                double rFillWt = (rData.Vert[0] * WallStructure.LoadFactors.GdEv[1]) *
                             Math.Tan(Math.Min(WallStructure.LevelingPadSoil.Phi, WallStructure.InFillSoil.Phi));
                // With a pad that is neither concrete nor crushed stone, frictionAngle is still 0
                // here, so rForce is just the adhesion of 0 and only rFillWt resists.
                double rForce = (frictionReduction * rWt * Math.Tan(frictionAngle)) + adhesion;
                // The same rFillWt + rForce is used for both S1a and service. Only the resistance
                // factor differs: RfGsl[0] versus RfGsl[2].
                rData.SumForcesReLRFD_S1a = (rFillWt + rForce) * WallStructure.LoadFactors.RfGsl[0];
                rData.SumForcesReLRFD_Service = (rFillWt + rForce) * WallStructure.LoadFactors.RfGsl[2];
            }
            else if ((WallStructure.LevelingPad == LevelingPdTypes.lpCrushedStone) || (WallStructure.Geometry.LpThickness <= Util.ft_mt(0.25)))
            {
                // Friction here is written as reduction * V * tan(angle). For crushed stone with
                // phi = 35 deg, 0.8 * tan(35 deg) is about 0.56, so V = 10 gives 5.6 before RfGsl.
                double rForce = (frictionReduction * rData.SumVLRFD_S1aSldng * Math.Tan(frictionAngle)) + adhesion;
                rData.SumForcesReLRFD_S1a = rForce * WallStructure.LoadFactors.RfGsl[0];
                rForce = (frictionReduction * rData.SumVLRFD_Service * Math.Tan(frictionAngle)) + adhesion;
                rData.SumForcesReLRFD_Service = rForce * WallStructure.LoadFactors.RfGsl[2];
            }
            else
            {
                // Solid units on a thicker non-crushed-stone pad use the plain 0.6 coefficient: V
                // = 10 gives 6.0 before RfGsl.
                double rForce = frictionReduction * rData.SumVLRFD_S1aSldng * frictionCoefficient;
                rData.SumForcesReLRFD_S1a = rForce * WallStructure.LoadFactors.RfGsl[0];
                rForce = frictionReduction * rData.SumVLRFD_Service * frictionCoefficient;
                rData.SumForcesReLRFD_Service = rForce * WallStructure.LoadFactors.RfGsl[2];
            }

            rData.SumForcesReLRFD_S1a -= rData.Horiz[23];
            rData.SumForcesReLRFD_Service -= rData.Horiz[23];

            // With the PassiveDepth preference, passive pressure from CalcPpWall is added, scaled
            // by RfPs[0] for S1a and RfPs[2] for service.
            if (GlobalVar.Preferences.PassiveDepth)
            {
                rData.SumForcesReLRFD_S1a += ep.CalcPpWall(WallStructure, false) * WallStructure.LoadFactors.RfPs[0];
                rData.SumForcesReLRFD_Service += ep.CalcPpWall(WallStructure, false) * WallStructure.LoadFactors.RfPs[2];
            }

            // Sliding is overwritten with the base ratio, so later readers of OFoS.Sliding see
            // this value when the base-block path runs.
            WallStructure.OFoS.SlidingBase = rData.SumForcesReLRFD_S1a / rData.SumForcesDrLRFD_S1a;
            WallStructure.OFoS.Sliding = WallStructure.OFoS.SlidingBase;

            // Rounding to two places lets 0.996 pass as 1.00, while 0.994 rounds to 0.99 and
            // fails.
            return Math.Round(WallStructure.OFoS.SlidingBase, 2) >= 1.0;
        }

        /// <summary>
        /// Unfactored sliding at the base of the leveling pad. Normal force is SumV1 plus the pad's
        /// own weight, with friction from the foundation soil's tan(phi) and passive FPp added.
        /// Driving force is the sum of the ExternalEP_lvlpad pressure components.
        /// </summary>
        public virtual bool CalcSlidingAtFoundation()
        {
            double drivingForce;
            double resistingForce;

            if (WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                // The concrete pad width is the last row's Length plus the front and rear pad
                // widths. For example, (2 + 0.5 + 0.5) * 0.5 thick * 20 unit weight adds 30 to
                // SumV1.
                resistingForce = (WallStructure.ResultData.SumV1 + 
                    ((WallStructure.WallRows[WallStructure.WallRows.Count - 1].Length +
                      WallStructure.Geometry.LpWidthFront + WallStructure.Geometry.LpWidthRear
                    ) * 
                    WallStructure.Geometry.LpThickness * 
                    WallStructure.LevelingPadSoil.Gamma)) * 
                    Math.Tan(WallStructure.FoundationSoil.Phi) + 
                    WallStructure.ExternalEP.FPp;

                drivingForce = WallStructure.ExternalEP_lvlpad.FPa + WallStructure.ExternalEP_lvlpad.FPqLL +
                            WallStructure.ExternalEP_lvlpad.FPqLL2 + WallStructure.ExternalEP_lvlpad.FPaSUniform +
                            WallStructure.ExternalEP_lvlpad.FPqDL;
            }
            else
            {
                // For other pads, the width is Length + LpThickness / 2. For example, (2 + 0.25) *
                // 0.5 * 20 = 22.5.
                resistingForce = (WallStructure.ResultData.SumV1 + 
                    ((WallStructure.WallRows[WallStructure.WallRows.Count - 1].Length + WallStructure.Geometry.LpThickness / 2.0) * 
                    WallStructure.Geometry.LpThickness * WallStructure.LevelingPadSoil.Gamma)) * Math.Tan(WallStructure.FoundationSoil.Phi) + 
                    WallStructure.ExternalEP.FPp;

                drivingForce = WallStructure.ExternalEP_lvlpad.FPa + WallStructure.ExternalEP_lvlpad.FPqLL +
                            WallStructure.ExternalEP_lvlpad.FPqLL2 + WallStructure.ExternalEP_lvlpad.FPaSUniform +
                            WallStructure.ExternalEP_lvlpad.FPqDL;
            }

            // No floor is applied to drivingForce before this division.
            WallStructure.OFoS.SlidingFndn = resistingForce / drivingForce;

            // LRFD methods pass at a ratio of 1.0. Other methods must reach the required factor
            // IFoS.Sliding.
            if (Routines.Routines.IsLRFDMethod(this.Section))
            {
                return (WallStructure.OFoS.SlidingFndn >= 1.0);
            }

            return (WallStructure.OFoS.SlidingFndn >= WallStructure.IFoS.Sliding);
        }

        /// <summary>
        /// The block-on-block seismic check always runs. The leveling-pad and foundation checks run
        /// only when Ht equals DesignHt under the EQ comparison. Every check that applies is called
        /// even after a failure, so each one stores its results.
        /// </summary>
        public override bool CalcSlidingForSeismic()
        {
            bool passed = true;
            if (!this.CalcSlidingForSeismicBlockBlock())
            {
                passed = false;
            }
            if (Routines.Routines.EQ(WallStructure.Geometry.Ht, WallStructure.Geometry.DesignHt))
            {
                if (!this.CalcSlidingForSeismicBlockLevelingPad())
                {
                    passed = false;
                }
                if (!this.CalcSlidingForSeismicFoundation())
                {
                    passed = false;
                }
            }
            return passed;
        }

        /// <summary>
        /// Computes seismic resistance for the Pae and Pir cases at the block-to-pad interface and
        /// at the foundation. Each foundation ratio uses the smaller of the two resistances, and
        /// the final result is the smaller of the Pae and Pir foundation ratios.
        /// </summary>
        public override bool CalcSlidingForSeismicBlockLevelingPad()
        {
            double CWALatBasePae = 0.0;
            double CWALatBase = 0.0;
            double angCWALPae = 0.0;
            double angCWAL = 0.0;

            // Crushed stone gives tan(angle) = 0.8 * tan(phi) of the pad soil. Any other pad gives
            // tan(angle) = 0.6. CWALatBasePae is 0 in both branches, so the BottomBack.X term
            // below adds nothing.
            if (this.WallStructure.LevelingPad == LevelingPdTypes.lpCrushedStone)
            {
                angCWALPae = Math.Atan(0.8 * Math.Tan(this.WallStructure.LevelingPadSoil.Phi));
                CWALatBasePae = 0.0;
            }
            else
            {
                angCWALPae = Math.Atan(0.6);
                CWALatBasePae = 0.0;
            }

            // Pae and Pir at the pad interface use the same angle and RfGsl[1]. Each then has
            // Horiz[23] subtracted, as in the static checks.
            this.WallStructure.ResultData.SumForcesReS_Pae_LRFD_S1a = (this.WallStructure.ResultData.SumVsLRFD_Pae_S1aSldg * Math.Tan(angCWALPae) + (CWALatBasePae * this.WallStructure.GeoPts.BottomBack.X)) * this.WallStructure.LoadFactors.RfGsl[1];
            this.WallStructure.ResultData.SumForcesReS_Pae_LRFD_S1a -= this.WallStructure.ResultData.Horiz[23];
            this.WallStructure.ResultData.SumForcesReS_Pir_LRFD_S1a = (this.WallStructure.ResultData.SumVsLRFD_Pir_S1aSldg * Math.Tan(angCWALPae) + (CWALatBasePae * this.WallStructure.GeoPts.BottomBack.X)) * this.WallStructure.LoadFactors.RfGsl[1];
            this.WallStructure.ResultData.SumForcesReS_Pir_LRFD_S1a -= this.WallStructure.ResultData.Horiz[23];

            // Foundation resistance uses the foundation soil's tan(phi), plus cohesion times
            // GeoPts.BottomBack.X, plus passive CalcPp scaled by RfPs[1].
            this.WallStructure.ResultData.SumForcesReSFndn_Pae_LRFD_S1a = (this.WallStructure.ResultData.SumVsFndnLRFD_Pae_S1aSldg * Math.Tan(this.WallStructure.FoundationSoil.Phi) + (this.WallStructure.FoundationSoil.Coh * this.WallStructure.GeoPts.BottomBack.X)) * this.WallStructure.LoadFactors.RfGsl[1];
            this.WallStructure.ResultData.SumForcesReSFndn_Pae_LRFD_S1a -= this.WallStructure.ResultData.Horiz[23];
            this.WallStructure.ResultData.SumForcesReSFndn_Pae_LRFD_S1a += this.WallStructure.ExternalEP.CalcPp(this.WallStructure) * this.WallStructure.LoadFactors.RfPs[1];

            this.WallStructure.seisOFoS.SlidingPae = this.WallStructure.ResultData.SumForcesReS_Pae_LRFD_S1a / this.WallStructure.ResultData.SumForcesDrS_Pae_LRFD_S1a;
            // The governing interface is whichever of pad and foundation resists less. For
            // example, pad resistance 12, foundation resistance 9 and drive 10 give SlidingPaeFndn
            // = 0.9.
            this.WallStructure.seisOFoS.SlidingPaeFndn = Math.Min(this.WallStructure.ResultData.SumForcesReS_Pae_LRFD_S1a, this.WallStructure.ResultData.SumForcesReSFndn_Pae_LRFD_S1a) / this.WallStructure.ResultData.SumForcesDrS_Pae_LRFD_S1a;

            this.WallStructure.ResultData.SumForcesReSFndn_Pir_LRFD_S1a = (this.WallStructure.ResultData.SumVsFndnLRFD_Pir_S1aSldg * Math.Tan(this.WallStructure.FoundationSoil.Phi) + (this.WallStructure.FoundationSoil.Coh * this.WallStructure.GeoPts.BottomBack.X)) * this.WallStructure.LoadFactors.RfGsl[1];
            this.WallStructure.ResultData.SumForcesReSFndn_Pir_LRFD_S1a -= this.WallStructure.ResultData.Horiz[23];

            // Passive CalcPpWall is added to the Pir pad resistance only after the Pae ratio has
            // been computed. The total is copied into ResultData_LvlPd.
            this.WallStructure.ResultData.SumForcesReS_Pir_LRFD_S1a += this.WallStructure.ExternalEP.CalcPpWall(this.WallStructure, false) * this.WallStructure.LoadFactors.RfPs[1];
            this.WallStructure.ResultData_LvlPd.SumForcesReS_Pir_LRFD_S1a = this.WallStructure.ResultData.SumForcesReS_Pir_LRFD_S1a;

            // The Pir foundation resistance gets passive CalcPp, and the total is copied into
            // ResultData_LvlPd as well.
            this.WallStructure.ResultData.SumForcesReSFndn_Pir_LRFD_S1a += this.WallStructure.ExternalEP.CalcPp(this.WallStructure) * this.WallStructure.LoadFactors.RfPs[1];
            this.WallStructure.ResultData_LvlPd.SumForcesReSFndn_Pir_LRFD_S1a = this.WallStructure.ResultData.SumForcesReSFndn_Pir_LRFD_S1a;

            this.WallStructure.seisOFoS.SlidingPir = this.WallStructure.ResultData.SumForcesReS_Pir_LRFD_S1a / this.WallStructure.ResultData.SumForcesDrS_Pir_LRFD_S1a;
            this.WallStructure.seisOFoS.SlidingPirFndn = Math.Min(this.WallStructure.ResultData.SumForcesReS_Pir_LRFD_S1a, this.WallStructure.ResultData.SumForcesReSFndn_Pir_LRFD_S1a) / this.WallStructure.ResultData.SumForcesDrS_Pir_LRFD_S1a;

            // SlidingFndn is the smaller of the Pae and Pir foundation ratios. The pass test
            // rounds it to two places before comparing with 1.0, as the static base check does.
            this.WallStructure.seisOFoS.SlidingFndn = Math.Min(this.WallStructure.seisOFoS.SlidingPaeFndn, this.WallStructure.seisOFoS.SlidingPirFndn);
            return (Math.Round(this.WallStructure.seisOFoS.SlidingFndn, 2) >= 1.0);
        }
    }
}
