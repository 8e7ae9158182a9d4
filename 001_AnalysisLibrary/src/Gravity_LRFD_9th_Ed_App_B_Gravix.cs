/*
 * Overrides the sliding and overturning checks of Gravity_LRFD_9th_Ed_App_B for an LRFD gravity
 * wall. Each method reads the shared Results object from Routines.GetResultsData. It builds
 * factored resisting forces from vertical load sums, friction angles, resistance factors and
 * passive pressure, writing them back into Results. The friction angles go straight into Math.Tan,
 * so they are in radians. The ratios of resisting to driving force go into OFoS or seisOFoS and
 * are compared with 1 or with required values in IFoS and seisIFoS. The driving and vertical sums
 * must already be in Results, and the seismic block checks write Results fields that
 * CalcSlidingInWall reads.
 */
using AnalysisLibrary.Routines;
using System;

namespace AnalysisLibrary
{
    /// <summary>
    /// Declares only a constructor and overridden checks; geometry, soils, load factors and results
    /// are reached through WallStructure, and the section is handed to the base class.
    /// </summary>
    public class Gravity_LRFD_9th_Ed_App_B_Gravix : Gravity_LRFD_9th_Ed_App_B
    {
        public Gravity_LRFD_9th_Ed_App_B_Gravix(Section section) : base(section) { }

        /// <summary>
        /// Checks sliding within the wall. The vertical load is split between concrete contact and
        /// infill, each share gets its own friction, and inter-unit shear is added. The static
        /// ratio is always stored in OFoS.Sliding. The returned flag comes from the static test
        /// only when seismic is off, and otherwise from the Pae and Pir tests.
        /// </summary>
        public override bool CalcSlidingInWall()
        {
            Results resultsData = Routines.Routines.GetResultsData(this.WallStructure);
            bool slidingOk = true;
            double infillPhi = this.WallStructure.InFillSoil.Phi;
            // The shear intercept is read from the last entry of WallRows, so the list must hold
            // at least one row; the preference switch zeroes it for every case below.
            double interUnitShear = this.WallStructure.WallRows[this.WallStructure.WallRows.Count - 1].Intercept_M;
            if (GlobalVar.Preferences.IgnoreInterUnitShear) interUnitShear = 0;

            // Concrete friction is 0.6; delta_b gives 25 percent of the vertical load to concrete
            // and mu_uf_u gives the other 75 percent to infill, so the two shares add up to the
            // whole load.
            double mu_uf_c = 0.6;
            double mu_uf_u = 0.75;
            double delta_b = 0.25;
            resultsData.SumVLRFD_S1aSldngOnConcrete = delta_b * resultsData.SumVLRFD_S1aSldng;
            resultsData.SumVLRFD_S1aSldngOnInfill = mu_uf_u * resultsData.SumVLRFD_S1aSldng;
            resultsData.SumForcesReLRFD_S1a_Concrete = resultsData.SumVLRFD_S1aSldngOnConcrete * mu_uf_c;
            // Example: SumVLRFD_S1aSldng 100 and phi 30 degrees (0.5236 rad) give 25 × 0.6 = 15 on
            // concrete and 75 × 0.577 = 43.3 on infill, 58.3 before shear and the factor.
            resultsData.SumForcesReLRFD_S1a_Infill = resultsData.SumVLRFD_S1aSldngOnInfill * Math.Tan(infillPhi);
            // The same unfactored pieces feed each total: RfGsl[0] scales this one, RfGsl[2] the
            // service total and RfGsl[1] the seismic totals.
            resultsData.SumForcesReLRFD_S1a = (resultsData.SumForcesReLRFD_S1a_Concrete +
                                                resultsData.SumForcesReLRFD_S1a_Infill + interUnitShear) *
                                                this.WallStructure.LoadFactors.RfGsl[0];
            resultsData.SumForcesReLRFD_Service = (resultsData.SumVLRFD_S1aSldngOnConcrete * mu_uf_c +
                                                    resultsData.SumVLRFD_S1aSldngOnInfill * Math.Tan(infillPhi) + interUnitShear) *
                                                    this.WallStructure.LoadFactors.RfGsl[2];

            // Remove the surcharge on top of the Wall when sliding. This does not apply since the 
            // wall has a surcharge and in theory is sliding both together
            resultsData.SumForcesReLRFD_S1a -= resultsData.Horiz[(int)TLoads.HydroResistingW23];
            // The ratio is taken after the hydro resisting term is removed, and the service sum is
            // reduced only afterwards, so OFoS.Sliding does not depend on the service value.
            this.WallStructure.OFoS.Sliding = resultsData.SumForcesReLRFD_S1a / resultsData.SumForcesDrLRFD_S1a;
            resultsData.SumForcesReLRFD_Service -= resultsData.Horiz[(int)TLoads.HydroResistingW23];

            if (!this.WallStructure.Seismic.SeismicOn)
            {
                // Passing needs a ratio strictly above 1 with no rounding, unlike the base block
                // checks, which round to two places and accept 1.00.
                slidingOk = resultsData.SumForcesReLRFD_S1a / resultsData.SumForcesDrLRFD_S1a > 1;
            }
            else
            {
                // Repeats the split for the Pae and Pir vertical sums, using 1 - delta_b for the
                // infill share.
                resultsData.SumVsLRFD_S1aSldngOnConcretePae = delta_b * resultsData.SumVsFndnLRFD_Pae_S1aSldg;
                resultsData.SumVsLRFD_S1aSldngOnConcretePir = delta_b * resultsData.SumVsFndnLRFD_Pir_S1aSldg;
                resultsData.SumVsLRFD_S1aSldngOnInfillPae = (1 - delta_b) * resultsData.SumVsFndnLRFD_Pae_S1aSldg;
                resultsData.SumVsLRFD_S1aSldngOnInfillPir = (1 - delta_b) * resultsData.SumVsFndnLRFD_Pir_S1aSldg;
                resultsData.SumForcesResLRFD_S1a_ConcretePae = resultsData.SumVsLRFD_S1aSldngOnConcretePae * mu_uf_c;
                resultsData.SumForcesResLRFD_S1a_ConcretePir = resultsData.SumVsLRFD_S1aSldngOnConcretePir * mu_uf_c;
                resultsData.SumForcesResLRFD_S1a_InfillPae = resultsData.SumVsLRFD_S1aSldngOnInfillPae * Math.Tan(infillPhi);
                resultsData.SumForcesResLRFD_S1a_InfillPir = resultsData.SumVsLRFD_S1aSldngOnInfillPir * Math.Tan(infillPhi);
                resultsData.SumForcesResLRFD_S1aPae = (resultsData.SumForcesResLRFD_S1a_ConcretePae +
                                                       resultsData.SumForcesResLRFD_S1a_InfillPae + interUnitShear) *
                                                       this.WallStructure.LoadFactors.RfGsl[1];
                resultsData.SumForcesResLRFD_S1aPir = (resultsData.SumForcesResLRFD_S1a_ConcretePir +
                                                       resultsData.SumForcesResLRFD_S1a_InfillPir + interUnitShear) *
                                                       this.WallStructure.LoadFactors.RfGsl[1];

                // SumForcesReS_Pae_LRFD_S1a is written by the seismic block sliding methods in
                // this class. If it is not positive, the ratio test is skipped and slidingOk stays
                // true.
                if (resultsData.SumForcesReS_Pae_LRFD_S1a > 0)
                {
                    double tempPae = resultsData.SumForcesResLRFD_S1aPae / resultsData.SumForcesDrS_Pae_LRFD_S1a;
                    double tempPir = resultsData.SumForcesResLRFD_S1aPir / resultsData.SumForcesDrS_Pir_LRFD_S1a;
                    if (Math.Min(tempPae, tempPir) < 1)
                    {
                        slidingOk = false;
                    }
                }
                // The smaller of the Pae and Pir ratios is stored whether or not the test above
                // ran.
                this.WallStructure.seisOFoS.Sliding = Math.Min(resultsData.SumForcesResLRFD_S1aPae / resultsData.SumForcesDrS_Pae_LRFD_S1a,
                                                                resultsData.SumForcesResLRFD_S1aPir / resultsData.SumForcesDrS_Pir_LRFD_S1a);
            }
            return slidingOk;
        }

        // Refer to other comments in the Gravity_LRFD_9th_Ed_App_A.cs for notes on this routine
        public override bool CalcSlidingAtBaseBlock()
        {
            // Base block sliding takes inter-unit shear as zero. A quarter of the vertical load
            // resists at fe_Safe × tan of the leveling pad angle, and three quarters at tan of the
            // weaker of the infill and leveling pad angles.
            Results resultsData = Routines.Routines.GetResultsData(this.WallStructure);
            double interUnitShear = 0;
            double weakerPhi = Math.Min(this.WallStructure.InFillSoil.Phi, this.WallStructure.LevelingPadSoil.Phi);
            // fe_Safe comes from the Theta preference here, while the seismic block checks use a
            // fixed 0.8.
            double fe_Safe = GlobalVar.Preferences.Theta;
            double mu_uf_c = 0.75;
            double mu_uf_u = 0.25;

            // Example: SumVLRFD_S1aSldng 100, Theta 0.8, leveling pad 34 degrees and infill 30
            // degrees give 25 × 0.8 × 0.6745 = 13.5 plus 75 × 0.5774 = 43.3, so 56.8 before
            // RfGsl[0].
            resultsData.SumForcesReLRFD_S1a = (resultsData.SumVLRFD_S1aSldng * mu_uf_u * fe_Safe * Math.Tan(this.WallStructure.LevelingPadSoil.Phi)
                                               + (resultsData.SumVLRFD_S1aSldng * mu_uf_c * Math.Tan(weakerPhi))
                                               + interUnitShear) * this.WallStructure.LoadFactors.RfGsl[0];

            resultsData.SumForcesReLRFD_Service = (resultsData.SumVLRFD_S1aSldng * mu_uf_u * fe_Safe * Math.Tan(this.WallStructure.LevelingPadSoil.Phi)
                                               + (resultsData.SumVLRFD_S1aSldng * mu_uf_c * Math.Tan(weakerPhi))
                                               + interUnitShear) * this.WallStructure.LoadFactors.RfGsl[2];

            // Remove the surcharge on top of the Wall when sliding. This does not apply since the 
            // wall has a surcharge and in theory is sliding both together
            resultsData.SumForcesReLRFD_S1a -= resultsData.Horiz[(int)TLoads.HydroResistingW23];
            resultsData.SumForcesReLRFD_Service -= resultsData.Horiz[(int)TLoads.HydroResistingW23];

            // With PassiveDepth on, resistance from CalcPpWall is added after factoring, scaled by
            // RfPs[0] for the factored total and RfPs[2] for service.
            if (GlobalVar.Preferences.PassiveDepth)
            {
                resultsData.SumForcesReLRFD_S1a += this.WallStructure.ExternalEP.CalcPpWall(this.WallStructure, false) * this.WallStructure.LoadFactors.RfPs[0];
                resultsData.SumForcesReLRFD_Service += this.WallStructure.ExternalEP.CalcPpWall(this.WallStructure, false) * this.WallStructure.LoadFactors.RfPs[2];
            }

            this.WallStructure.OFoS.SlidingBase = resultsData.SumForcesReLRFD_S1a / resultsData.SumForcesDrLRFD_S1a;
            // OFoS.Sliding is overwritten with the base result, replacing any value
            // CalcSlidingInWall stored.
            this.WallStructure.OFoS.Sliding = this.WallStructure.OFoS.SlidingBase;
            // Rounding to two places first means a ratio of 0.996 becomes 1.00 and passes.
            return Math.Round(this.WallStructure.OFoS.SlidingBase, 2) >= 1;
        }

        /// <summary>
        /// When Routines.LT is true for DesignHt and Ht, only the block-on-block check runs.
        /// Otherwise block-on-block counts as passing and both the leveling pad and foundation
        /// checks run. Checks that do not run count as passing, so the result is true only if all
        /// three flags are true.
        /// </summary>
        public override bool CalcSlidingForSeismic()
        {
            bool isStable = false;
            bool isCalcStableBaseBB = false;
            bool isCalcStableBaseLP = true;
            bool isCalcStableFndn = true;

            if (Routines.Routines.LT(this.WallStructure.Geometry.DesignHt, this.WallStructure.Geometry.Ht))
            {
                isCalcStableBaseBB = CalcSlidingForSeismicBlockBlock();
            }
            else
            {
                isCalcStableBaseBB = true;
                // Both calls run even if the first fails, so both sets of seismic ratios are
                // stored on this path.
                isCalcStableBaseLP = CalcSlidingForSeismicBlockLevelingPad();
                isCalcStableFndn = CalcSlidingForSeismicFoundation();
            }

            if (isCalcStableBaseBB && isCalcStableBaseLP && isCalcStableFndn)
            {
                isStable = true;
            }
            else
            {
                isStable = false;
            }

            return isStable;
        }

        /// <summary>
        /// Seismic sliding on the leveling pad is computed once with the Pae vertical sum and once
        /// with the Pir sum, each factored by RfGsl[1]. It writes the same two Results fields as
        /// CalcSlidingForSeismicBlockBlock, so whichever runs last holds the values.
        /// </summary>
        public override bool CalcSlidingForSeismicBlockLevelingPad()
        {
            Results resultsData = Routines.Routines.GetResultsData(this.WallStructure);
            double weakerPhi = Math.Min(this.WallStructure.InFillSoil.Phi, this.WallStructure.LevelingPadSoil.Phi);
            double interUnitShear = 0;
            // A fixed 0.8 replaces the Theta preference used by the static base check; the 0.25
            // and 0.75 shares match that check.
            double fe_Safe = 0.8;
            double mu_uf_c = 0.75;
            double mu_uf_u = 0.25;

            resultsData.SumForcesReS_Pae_LRFD_S1a = ((resultsData.SumVsLRFD_Pae_S1aSldg * mu_uf_u * fe_Safe *
                Math.Tan(this.WallStructure.LevelingPadSoil.Phi)) + (resultsData.SumVsLRFD_Pae_S1aSldg * mu_uf_c *
                Math.Tan(weakerPhi)) + interUnitShear) * this.WallStructure.LoadFactors.RfGsl[1];

            resultsData.SumForcesReS_Pir_LRFD_S1a = ((resultsData.SumVsLRFD_Pir_S1aSldg * mu_uf_u * fe_Safe *
                Math.Tan(this.WallStructure.LevelingPadSoil.Phi)) + (resultsData.SumVsLRFD_Pir_S1aSldg * mu_uf_c *
                Math.Tan(weakerPhi)) + interUnitShear) * this.WallStructure.LoadFactors.RfGsl[1];

            // Remove the surcharge on top of the Wall when sliding. This does not apply since the 
            // wall has a surcharge and in theory is sliding both together
            resultsData.SumForcesReS_Pae_LRFD_S1a -= resultsData.Horiz[(int)TLoads.HydroResistingW23];
            resultsData.SumForcesReS_Pir_LRFD_S1a -= resultsData.Horiz[(int)TLoads.HydroResistingW23];

            // Passive resistance uses RfPs[1] for both seismic cases.
            if (GlobalVar.Preferences.PassiveDepth)
            {
                resultsData.SumForcesReS_Pae_LRFD_S1a += this.WallStructure.ExternalEP.CalcPpWall(this.WallStructure, false) * this.WallStructure.LoadFactors.RfPs[1];
                resultsData.SumForcesReS_Pir_LRFD_S1a += this.WallStructure.ExternalEP.CalcPpWall(this.WallStructure, false) * this.WallStructure.LoadFactors.RfPs[1];
            }

            // The Base ratios are also copied into SlidingPae and SlidingPir, the fields the
            // block-on-block check fills, so readers of those fields get a value whichever check
            // ran.
            this.WallStructure.seisOFoS.SlidingPaeBase = resultsData.SumForcesReS_Pae_LRFD_S1a / resultsData.SumForcesDrS_Pae_LRFD_S1a;
            this.WallStructure.seisOFoS.SlidingPirBase = resultsData.SumForcesReS_Pir_LRFD_S1a / resultsData.SumForcesDrS_Pir_LRFD_S1a;
            this.WallStructure.seisOFoS.SlidingPae = this.WallStructure.seisOFoS.SlidingPaeBase;
            this.WallStructure.seisOFoS.SlidingPir = this.WallStructure.seisOFoS.SlidingPirBase;
            // Passes only when the smaller of the two ratios, rounded to two places, is at least
            // 1.
            return Math.Round(Math.Min(this.WallStructure.seisOFoS.SlidingPaeBase, this.WallStructure.seisOFoS.SlidingPirBase), 2) >= 1;
        }

        /// <summary>
        /// Differs from the leveling pad check in two ways: the quarter share uses the infill
        /// angle, and the hydro resisting term is not removed. It fills SlidingPae and SlidingPir
        /// but not the Base fields.
        /// </summary>
        public override bool CalcSlidingForSeismicBlockBlock()
        {
            Results resultsData = Routines.Routines.GetResultsData(this.WallStructure);
            double weakerPhi = Math.Min(this.WallStructure.InFillSoil.Phi, this.WallStructure.LevelingPadSoil.Phi);
            double interUnitShear = 0;
            double fe_Safe = 0.8;
            double mu_uf_c = 0.75;
            double mu_uf_u = 0.25;

            resultsData.SumForcesReS_Pae_LRFD_S1a = ((resultsData.SumVsLRFD_Pae_S1aSldg * mu_uf_u * fe_Safe *
                Math.Tan(this.WallStructure.InFillSoil.Phi)) + (resultsData.SumVsLRFD_Pae_S1aSldg * mu_uf_c *
                Math.Tan(weakerPhi)) + interUnitShear) * this.WallStructure.LoadFactors.RfGsl[1];

            resultsData.SumForcesReS_Pir_LRFD_S1a = ((resultsData.SumVsLRFD_Pir_S1aSldg * mu_uf_u * fe_Safe *
                Math.Tan(this.WallStructure.InFillSoil.Phi)) + (resultsData.SumVsLRFD_Pir_S1aSldg * mu_uf_c *
                Math.Tan(weakerPhi)) + interUnitShear) * this.WallStructure.LoadFactors.RfGsl[1];

            if (GlobalVar.Preferences.PassiveDepth)
            {
                resultsData.SumForcesReS_Pae_LRFD_S1a += this.WallStructure.ExternalEP.CalcPpWall(this.WallStructure, false) * this.WallStructure.LoadFactors.RfPs[1];
                resultsData.SumForcesReS_Pir_LRFD_S1a += this.WallStructure.ExternalEP.CalcPpWall(this.WallStructure, false) * this.WallStructure.LoadFactors.RfPs[1];
            }

            this.WallStructure.seisOFoS.SlidingPae = resultsData.SumForcesReS_Pae_LRFD_S1a / resultsData.SumForcesDrS_Pae_LRFD_S1a;
            this.WallStructure.seisOFoS.SlidingPir = resultsData.SumForcesReS_Pir_LRFD_S1a / resultsData.SumForcesDrS_Pir_LRFD_S1a;
            // Uses the leveling pad check's pass rule: the rounded minimum of the Pae and Pir
            // ratios must be at least 1.
            return Math.Round(Math.Min(this.WallStructure.seisOFoS.SlidingPae, this.WallStructure.seisOFoS.SlidingPir), 2) >= 1;
        }

        /// <summary>
        /// Seismic sliding along the foundation soil for the Pae and Pir cases. The MSESoil5 and
        /// MSESoil6 weights are taken out of the vertical sum before friction, cohesion is added
        /// over the base width, and the result is factored by RfGsl[1].
        /// </summary>
        public override bool CalcSlidingForSeismicFoundation()
        {
            bool isStable = false;
            Results resultsData = Routines.Routines.GetResultsData(this.WallStructure);
            var externalEP = Routines.Routines.GetEarthPressureExternal(this.WallStructure);
            double foundationPhi;
            // Wch_Fnd holds the weights of those two load entries and is subtracted from both
            // vertical sums below.
            double Wch_Fnd = resultsData.Weight[(int)TLoads.MSESoil5] + resultsData.Weight[(int)TLoads.MSESoil6];

            // A given friction factor is converted to an angle with Atan, so tan(foundationPhi) later
            // returns the same factor. Otherwise the weaker of the foundation and leveling pad
            // angles is used.
            if (this.WallStructure.FoundationSoil.UseFrictionFactors)
            {
                foundationPhi = Math.Atan(this.WallStructure.FoundationSoil.FrictionFactors);
            }
            else
            {
                foundationPhi = Math.Min(this.WallStructure.FoundationSoil.Phi, this.WallStructure.LevelingPadSoil.Phi);
            }

            // Cohesion acts over BottomBack.X plus the front and rear leveling pad
            // widths and is added to the friction resistance before factoring.
            resultsData.SumForcesReS_Pae_LRFD_S1aF = ((resultsData.SumVsLRFD_Pae_S1aSldg - Wch_Fnd) *
                Math.Tan(foundationPhi) + this.WallStructure.FoundationSoil.Coh * (this.WallStructure.GeoPts.BottomBack.X +
                (this.WallStructure.Geometry.LpWidthFront + this.WallStructure.Geometry.LpWidthRear)))
                * this.WallStructure.LoadFactors.RfGsl[1];

            // The hydro term is removed and the CalcPp passive value added after factoring, with
            // no RfPs factor applied to it.
            resultsData.SumForcesReS_Pae_LRFD_S1aF -= resultsData.Horiz[(int)TLoads.HydroResistingW23];
            resultsData.SumForcesReS_Pae_LRFD_S1aF += externalEP.CalcPp(this.WallStructure);
            double tempPaeCalc1 = resultsData.SumForcesReS_Pae_LRFD_S1aF / resultsData.SumForcesDrS_Pae_LRFD_S1a;

            resultsData.SumForcesReS_Pir_LRFD_S1aF = ((resultsData.SumVsLRFD_Pir_S1aSldg - Wch_Fnd) *
                Math.Tan(foundationPhi) + this.WallStructure.FoundationSoil.Coh * (this.WallStructure.GeoPts.BottomBack.X +
                (this.WallStructure.Geometry.LpWidthFront + this.WallStructure.Geometry.LpWidthRear)))
                * this.WallStructure.LoadFactors.RfGsl[1];

            resultsData.SumForcesReS_Pir_LRFD_S1aF -= resultsData.Horiz[(int)TLoads.HydroResistingW23];
            resultsData.SumForcesReS_Pir_LRFD_S1aF += externalEP.CalcPp(this.WallStructure);
            double tempPirCalc1 = resultsData.SumForcesReS_Pir_LRFD_S1aF / resultsData.SumForcesDrS_Pir_LRFD_S1a;
            // The smaller of the two ratios governs.
            this.WallStructure.seisOFoS.SlidingFndn = Math.Min(tempPaeCalc1, tempPirCalc1);

            // Unlike the block checks, the ratio is compared unrounded with the required value in
            // seisIFoS rather than with 1.
            if (this.WallStructure.seisOFoS.SlidingFndn >= this.WallStructure.seisIFoS.SlidingFndn)
            {
                isStable = true;
            }
            return isStable;
        }
        /// <summary>
        /// Computes static overturning ratios of resisting to driving moment, and seismic ones when
        /// seismic is on, and stores them. It checks them against IFoS and seisIFoS requirements,
        /// chosen by Gravity, the design method and BottomBack.Y.
        /// </summary>
        public override bool CalcOverturning()
        {
            Results resultsData = Routines.Routines.GetResultsData(this.WallStructure);
            double overturning = 0;
            double seismicOverturning = 0;

            // A driving moment of zero or less gives a ratio of 100, and larger ratios are capped
            // at 100; SumMomRe 500 over SumMomDr 2 gives 250, stored as 100. Both inner branches
            // compute the same value, since the else-if repeats the outer test.
            if (resultsData.SumMomDr > 0)
            {
                if (GlobalVar.Gravity)
                {
                    overturning = Math.Abs(resultsData.SumMomRe / resultsData.SumMomDr);
                    if (overturning > 100) overturning = 100;
                }
                else if (resultsData.SumMomDr > 0)
                {
                    overturning = Math.Abs(resultsData.SumMomRe / resultsData.SumMomDr);
                    if (overturning > 100) overturning = 100;
                }
            }
            else
            {
                overturning = 100;
            }

            // In gravity mode the ratio is stored in both Gr_Overturning and Overturning.
            if (GlobalVar.Gravity)
            {
                this.WallStructure.OFoS.Gr_Overturning = overturning;
                this.WallStructure.OFoS.Overturning = overturning;
            }
            else
                this.WallStructure.OFoS.Overturning = overturning;

            seismicOverturning = 0;

            if (this.WallStructure.Seismic.SeismicOn)
            {
                if (resultsData.SumMomDrS > 0)
                {
                    seismicOverturning = Math.Abs(resultsData.SumMomReS / resultsData.SumMomDrS);
                    if (seismicOverturning > 100) seismicOverturning = 100;
                }
                else
                {
                    seismicOverturning = 100;
                }

                resultsData.ResistingMomentS = resultsData.SumMomReS;
                resultsData.DrivingMomentS = resultsData.SumMomDrS;

                if (GlobalVar.Gravity)
                {
                    this.WallStructure.seisOFoS.Gr_Overturning = seismicOverturning;
                    // Outside NCMA_09_3rd_Ed, BottomBack.Y above 0.1 selects the
                    // Gr_Overturning_Internal requirements, otherwise Gr_Overturning. The rounded
                    // seismic ratio may equal its requirement, but the unrounded static ratio must
                    // exceed its own.
                    if (this.Section.DesignMethod != TDesignMethod.NCMA_09_3rd_Ed)
                    {
                        if (this.WallStructure.GeoPts.BottomBack.Y > 0.1)
                        {
                            if (Math.Round(seismicOverturning, 2) >= this.WallStructure.seisIFoS.Gr_Overturning_Internal)
                            {
                                if (overturning > this.WallStructure.IFoS.Gr_Overturning_Internal)
                                {
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            if (Math.Round(seismicOverturning, 2) >= this.WallStructure.seisIFoS.Gr_Overturning)
                            {
                                if (overturning > this.WallStructure.IFoS.Gr_Overturning)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    else   // The MSE method does not use external Overturning
                    {
                        if (Math.Round(seismicOverturning, 2) >= this.WallStructure.seisIFoS.Gr_Overturning)
                        {
                            if (overturning > this.WallStructure.IFoS.Gr_Overturning)
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                }
                else
                {
                    // Stores the rounded seismic ratio and rounds both ratios. The seismic ratio
                    // must reach seisIFoS.Overturning and the static ratio must exceed
                    // IFoS.Overturning.
                    this.WallStructure.seisOFoS.Overturning = Math.Round(seismicOverturning, 2);
                    if (Math.Round(seismicOverturning, 2) >= this.WallStructure.seisIFoS.Overturning)
                    {
                        if (Math.Round(overturning, 2) > this.WallStructure.IFoS.Overturning)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            else
            {
                // Without seismic, only walls with more than one row are checked, and a single-row
                // wall returns true whatever its ratio. Here the rounded ratio need only equal its
                // requirement.
                if (this.WallStructure.WallRows.Count > 1)
                {
                    if (GlobalVar.Gravity)
                    {
                        if (this.WallStructure.GeoPts.BottomBack.Y > 0.1)
                        {	// External is critical
                            if (Math.Round(overturning, 2) >= this.WallStructure.IFoS.Gr_Overturning_Internal)
                                return true;
                            else
                                return false;
                        }
                        else
                        {	// Internal is critical
                            if (Math.Round(overturning, 2) >= this.WallStructure.IFoS.Gr_Overturning)
                                return true;
                            else
                                return false;
                        }
                    }
                    else
                    {
                        if (Math.Round(overturning, 2) >= this.WallStructure.IFoS.Overturning)
                            return true;
                        else
                            return false;
                    }
                }
                else
                {
                    return true;
                }
            }
        }
    }
}
