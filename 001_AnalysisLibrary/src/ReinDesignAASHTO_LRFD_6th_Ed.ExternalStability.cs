/*
 * Runs the external stability checks of sliding, eccentricity and bearing, and sizes the
 * reinforcement for sliding and overturning, for a wall design that derives from the 17th-edition
 * class. Every method reads force, moment and weight totals from WallStructure.ResultData that
 * earlier calculation steps filled in, and writes factors of safety back into OFoS and seisOFoS.
 * In new-design mode, with no fixed length, failing sliding or eccentricity lengthens the first
 * reinforcing layer by Geometry.Increment, reruns CalcReactions and repeats the check. The two
 * length-search methods rerun the whole force chain in a fixed order on each pass. A factor counts
 * as passing when it is at least 1 or within its limit.
 */
using AnalysisLibrary.Routines;
using System;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
namespace AnalysisLibrary

{
    public partial class ReinDesignAASHTO_LRFD_6th_Ed : ReinDesignAASHTO_17th_Ed

    {

        /// <summary>
        /// Static sliding is checked first, because its stored OFoS values and its own seismic
        /// factors are part of the final result. The four seismic factors come from
        /// CalcStaticSliding only when seismic is on and at least one reinforcing layer exists.
        /// </summary>
        public override bool CalcSliding()
        {
            bool staticOk = CalcStaticSliding();
            // With seismic off or no layers, the other branch computes nothing new. It tests
            // whatever SlidingPae, SlidingPaeFndn, SlidingPir and SlidingPirFndn values seisOFoS
            // already holds, together with the static result.
            if (this.WallStructure.Seismic.SeismicOn == true && this.WallStructure.Reinforcing.Count > 0)
            {
                // Resisting force is the sliding vertical sum times tan(phi), plus cohesion times
                // the X coordinate of the bottom reinforcement end. Math.Tan means Phi must be in
                // radians. For example, V = 100, phi = 30° (tan ≈ 0.577) and c = 0 give 57.7.
                this.WallStructure.ResultData.SumForcesReS_Pae_LRFD_S1a = this.WallStructure.ResultData.SumVLRFD_S1aSldng
                    * Math.Tan(this.WallStructure.InternalSoil.Phi) + this.WallStructure.InternalSoil.Coh
                    * this.WallStructure.GeoPts.CalcReinEndBottom.X;
                this.WallStructure.ResultData.SumForcesReSFndn_Pae_LRFD_S1a = this.WallStructure.ResultData.SumVLRFD_S1aSldng
                    * Math.Tan(this.WallStructure.FoundationSoil.Phi) + this.WallStructure.FoundationSoil.Coh
                    * this.WallStructure.GeoPts.CalcReinEndBottom.X;
                this.WallStructure.ResultData.SumForcesReS_Pir_LRFD_S1a = this.WallStructure.ResultData.SumVLRFD_S1aSldng
                    * Math.Tan(this.WallStructure.InternalSoil.Phi) + this.WallStructure.InternalSoil.Coh
                    * this.WallStructure.GeoPts.CalcReinEndBottom.X;
                this.WallStructure.ResultData.SumForcesReSFndn_Pir_LRFD_S1a = this.WallStructure.ResultData.SumVLRFD_S1aSldng
                    * Math.Tan(this.WallStructure.FoundationSoil.Phi) + this.WallStructure.FoundationSoil.Coh
                    * this.WallStructure.GeoPts.CalcReinEndBottom.X;
                // Each factor divides resisting force by its matching driving sum. For example,
                // 57.7 / 50 gives 1.15.
                this.WallStructure.seisOFoS.SlidingPae = this.WallStructure.ResultData.SumForcesReS_Pae_LRFD_S1a
                    / this.WallStructure.ResultData.SumForcesDrS_Pae_LRFD_S1a;
                this.WallStructure.seisOFoS.SlidingPaeFndn = this.WallStructure.ResultData.SumForcesReSFndn_Pae_LRFD_S1a
                    / this.WallStructure.ResultData.SumForcesDrS_Pae_LRFD_S1a;
                this.WallStructure.seisOFoS.SlidingPir = this.WallStructure.ResultData.SumForcesReS_Pir_LRFD_S1a
                    / this.WallStructure.ResultData.SumForcesDrS_Pir_LRFD_S1a;
                this.WallStructure.seisOFoS.SlidingPirFndn = this.WallStructure.ResultData.SumForcesReSFndn_Pir_LRFD_S1a
                    / this.WallStructure.ResultData.SumForcesDrS_Pir_LRFD_S1a;
                // SlidingBase keeps the lower of the internal-soil Pae and Pir factors. The
                // foundation-soil factors are left out of it.
                this.WallStructure.seisOFoS.SlidingBase = Math.Min(this.WallStructure.seisOFoS.SlidingPae, this.WallStructure.seisOFoS.SlidingPir);

                // All four seismic factors must reach 1 without rounding, while the static check
                // rounds to two decimals.
                if (staticOk && this.WallStructure.seisOFoS.SlidingPae >= 1 && this.WallStructure.seisOFoS.SlidingPaeFndn >= 1
                    && this.WallStructure.seisOFoS.SlidingPir >= 1 && this.WallStructure.seisOFoS.SlidingPirFndn >= 1)
                    return true;
                else
                    return false;
            }
            else
                if (staticOk && this.WallStructure.seisOFoS.SlidingPae >= 1 && this.WallStructure.seisOFoS.SlidingPaeFndn >= 1
                     && this.WallStructure.seisOFoS.SlidingPir >= 1 && this.WallStructure.seisOFoS.SlidingPirFndn >= 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Computes static factored sliding for the internal soil and the foundation soil. In
        /// new-design mode it can grow the bottom layer recursively until both pass. It then adds
        /// the seismic sliding factors when the DesignMethod mask allows them.
        /// </summary>
        public virtual bool CalcStaticSliding()
        {
            this.WallStructure.OFoS.SlidingFndn = 100;

            // Resistance uses FreinLength times cohesion, so a longer base adds cohesive
            // resistance. The tan(phi) term depends only on the vertical sum.
            this.WallStructure.ResultData.SumForcesReLRFD_S1a = this.WallStructure.ResultData.SumVLRFD_S1aSldng
                * Math.Tan(this.WallStructure.InternalSoil.Phi) + this.WallStructure.ResultData.FreinLength * this.WallStructure.InternalSoil.Coh;
            this.WallStructure.ResultData.SumForcesReFndnLRFD_S1a = this.WallStructure.ResultData.SumVLRFD_S1aSldng
                * Math.Tan(this.WallStructure.FoundationSoil.Phi) + this.WallStructure.ResultData.FreinLength * this.WallStructure.FoundationSoil.Coh;
            // Both resistances are scaled by the first sliding resistance factor before the
            // division. For example, 57.7 × 0.9 = 51.9, and 51.9 / 50 gives 1.04.
            this.WallStructure.ResultData.SumForcesReLRFD_S1a *= this.WallStructure.LoadFactors.RfSl[0];
            this.WallStructure.ResultData.SumForcesReFndnLRFD_S1a *= this.WallStructure.LoadFactors.RfSl[0];
            this.WallStructure.OFoS.Sliding = this.WallStructure.ResultData.SumForcesReLRFD_S1a
                / this.WallStructure.ResultData.SumForcesDrLRFD_S1a;
            this.WallStructure.OFoS.SlidingBase = this.WallStructure.OFoS.Sliding;
            // The foundation factor shares the driving sum with the internal factor. The two
            // differ only in the soil's phi and cohesion.
            this.WallStructure.OFoS.SlidingFndn = this.WallStructure.ResultData.SumForcesReFndnLRFD_S1a
                / this.WallStructure.ResultData.SumForcesDrLRFD_S1a;
            // Automatic lengthening runs only for a new calculation with no fixed length and a
            // first layer that is not marked Intermediate.
            if (this.WallStructure.CalcMode == TCalcMode.cmNewCalc && this.WallStructure.Geometry.FixedLen == 0
                && this.WallStructure.Reinforcing[0].Intermediate == false)
            {
                //Walk out leveling pad until sliding is OK                
                if (this.WallStructure.OFoS.Sliding < 1.0 || this.WallStructure.OFoS.SlidingBase < 1.0
                    || this.WallStructure.OFoS.SlidingFndn < 1.0)
                {
                    // The layer length and the reinforcement geometry are updated together, then
                    // reactions are recomputed, so the recursive call sees the new base. The inner
                    // call's return value is discarded. The outer call goes on to test the shared
                    // OFoS fields that the deepest call left.
                    this.WallStructure.Reinforcing[0].Lngth += this.WallStructure.Geometry.Increment;
                    LengthenReinforcing(0, this.WallStructure.Geometry.Increment);
                    CalcReactions(0, this.WallStructure.ResultData.FreinLength);

                    // The recursion stops once the layer passes 4 times the wall height, so a
                    // design that never slides safely ends with factors below 1 and a false result
                    // rather than growing without bound.
                    if (this.WallStructure.Reinforcing[0].Lngth <= 4 * this.WallStructure.Geometry.Ht)
                        CalcStaticSliding();
                }
            }
            // The seismic branch needs SeismicOn and a DesignMethod value with at least one bit of
            // the 0x1FC mask set.
            if (this.WallStructure.Seismic.SeismicOn == true && ((int)this.Section.DesignMethod & 0x1FC) > 0)
            {
                // Seismic resistance uses the seismic vertical sum SumVsLRFD_S1a with no
                // resistance factor applied. This differs from the static values above.
                this.WallStructure.ResultData.SumForcesReSLRFD_S1a = this.WallStructure.ResultData.SumVsLRFD_S1a
                    * Math.Tan(this.WallStructure.InternalSoil.Phi) +
                    this.WallStructure.ResultData.FreinLength * this.WallStructure.InternalSoil.Coh;
                this.WallStructure.ResultData.SumForcesReFndnSLRFD_S1a = this.WallStructure.ResultData.SumVsLRFD_S1a
                    * Math.Tan(this.WallStructure.FoundationSoil.Phi) +
                    this.WallStructure.ResultData.FreinLength * this.WallStructure.FoundationSoil.Coh;
                this.WallStructure.seisOFoS.Sliding = this.WallStructure.ResultData.SumForcesReSLRFD_S1a
                    / this.WallStructure.ResultData.SumForcesDrSLRFD_S1a;
                this.WallStructure.seisOFoS.SlidingBase = this.WallStructure.seisOFoS.Sliding;
                this.WallStructure.seisOFoS.SlidingFndn = this.WallStructure.ResultData.SumForcesReFndnSLRFD_S1a
                    / this.WallStructure.ResultData.SumForcesDrSLRFD_S1a;
                // Each factor is rounded to two decimals before comparison, so 0.996 rounds to
                // 1.00 and passes.
                if (Math.Round(this.WallStructure.OFoS.Sliding, 2) >= 1.0 && Math.Round(this.WallStructure.OFoS.SlidingFndn, 2) >= 1.0
                    && Math.Round(this.WallStructure.seisOFoS.Sliding, 2) >= 1.0 && Math.Round(this.WallStructure.seisOFoS.SlidingFndn, 2) >= 1.0)
                    return true;
                else
                    return false;
            }
            else
            {
                // The static factors are checked first and each returns false as soon as one
                // fails. The seismic pair is checked only under the same mask condition as above.
                if (Math.Round(this.WallStructure.OFoS.Sliding, 2) < 1)
                    return false;
                if (Math.Round(this.WallStructure.OFoS.SlidingFndn, 2) < 1)
                    return false;
                if ((this.WallStructure.Seismic.SeismicOn == true) && ((int)this.Section.DesignMethod & 0x1FC) > 0)
                {
                    if (Math.Round(this.WallStructure.seisOFoS.Sliding, 2) < 1)
                        return false;
                    if (Math.Round(this.WallStructure.seisOFoS.SlidingFndn, 2) < 1)
                        return false;
                    return true;
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// Computes the eccentricity of the resultant for strength cases S1a and S1b and for
        /// service, normalised by the base length. It can lengthen the bottom layer recursively and
        /// returns whether each ratio stays within its limit.
        /// </summary>
        public override bool CalcEccentricity()
        {
            // Eccentricity is the sum of resisting and driving moments about the centre divided by
            // the vertical sum. S1b divides by the foundation vertical sum. For example, moments
            // totalling 20 over V = 100 give e = 0.2.
            this.WallStructure.OFoS.EccLRFD_S1a = (this.WallStructure.ResultData.SumMomReCLRFD_S1a +
                this.WallStructure.ResultData.SumMomDrCLRFD_S1a) / this.WallStructure.ResultData.SumVLRFD_S1aEcc;
            this.WallStructure.OFoS.EccLRFD_S1b = (this.WallStructure.ResultData.SumMomReCLRFD_S1b +
                this.WallStructure.ResultData.SumMomDrCLRFD_S1b) / this.WallStructure.ResultData.SumVFndnLRFD_S1b;
            this.WallStructure.OFoS.EccLRFD_Service = (this.WallStructure.ResultData.SumMomReCLRFD_Service +
                this.WallStructure.ResultData.SumMomDrCLRFD_Service) / this.WallStructure.ResultData.SumVLRFD_Service;
            // Math.Abs makes the ratio ignore which side the resultant falls on. For example, e =
            // 0.2 with L = 4 gives 0.05, which is compared with IFoS.Eccentricity.
            this.WallStructure.OFoS.Eccentricity_S1a = Math.Abs(this.WallStructure.OFoS.EccLRFD_S1a) / this.WallStructure.ResultData.FreinLength;
            this.WallStructure.OFoS.Eccentricity_S1b = Math.Abs(this.WallStructure.OFoS.EccLRFD_S1b) / this.WallStructure.ResultData.FreinLength;
            this.WallStructure.OFoS.Eccentricity_Service = Math.Abs(this.WallStructure.OFoS.EccLRFD_Service) / this.WallStructure.ResultData.FreinLength;
            // The seismic eccentricities use the seismic moment and vertical sums and are
            // normalised in the same way.
            if (this.WallStructure.Seismic.SeismicOn == true && ((int)this.Section.DesignMethod & 0x1FC) > 0)
            {
                // Any exception in the seismic block is swallowed. The seismic fields not yet
                // assigned then keep their earlier values and are still tested below.
                try
                {
                    this.WallStructure.seisOFoS.EccLRFD_S1a = (this.WallStructure.ResultData.SumMomReCSLRFD_S1a +
                        this.WallStructure.ResultData.SumMomDrCSLRFD_S1a) / this.WallStructure.ResultData.SumVsLRFD_S1a;
                    this.WallStructure.seisOFoS.EccLRFD_S1b = (this.WallStructure.ResultData.SumMomReCSLRFD_S1b +
                        this.WallStructure.ResultData.SumMomDrCSLRFD_S1b) / this.WallStructure.ResultData.SumVsLRFD_S1b;
                    this.WallStructure.seisOFoS.EccLRFD_Service = (this.WallStructure.ResultData.SumMomReCSLRFD_Service +
                        this.WallStructure.ResultData.SumMomDrCSLRFD_Service) / this.WallStructure.ResultData.SumVsLRFD_Service;
                    this.WallStructure.seisOFoS.Eccentricity_S1a = Math.Abs(this.WallStructure.seisOFoS.EccLRFD_S1a) / this.WallStructure.ResultData.FreinLength;
                    this.WallStructure.seisOFoS.Eccentricity_S1b = Math.Abs(this.WallStructure.seisOFoS.EccLRFD_S1b) / this.WallStructure.ResultData.FreinLength;
                    this.WallStructure.seisOFoS.Eccentricity_Service = Math.Abs(this.WallStructure.seisOFoS.EccLRFD_Service) / this.WallStructure.ResultData.FreinLength;
                }
                catch { }
            }
            //Walk out leveling pad until eccentricity is OK
            if (this.WallStructure.CalcMode == TCalcMode.cmNewCalc && this.WallStructure.Geometry.FixedLen == 0
                && this.WallStructure.OFoS.Eccentricity_S1a > 0
                && this.WallStructure.OFoS.Eccentricity_S1a > this.WallStructure.IFoS.Eccentricity)
            {
                // Only the S1a ratio triggers lengthening, and recursion stops once the layer
                // passes four times the wall height. S1b can still fail the result after
                // lengthening ends.
                this.WallStructure.Reinforcing[0].Lngth += this.WallStructure.Geometry.Increment;
                LengthenReinforcing(0, this.WallStructure.Geometry.Increment);
                CalcReactions(0, this.WallStructure.ResultData.FreinLength);
                if (this.WallStructure.Reinforcing[0].Lngth <= 4 * this.WallStructure.Geometry.Ht)
                    CalcEccentricity();


            }
            // Any strength ratio above its limit fails the check. Service eccentricity is computed
            // but not tested.
            if (this.WallStructure.OFoS.Eccentricity_S1a > this.WallStructure.IFoS.Eccentricity)
                return false;
            if (this.WallStructure.OFoS.Eccentricity_S1b > this.WallStructure.IFoS.Eccentricity)
                return false;
            // Seismic ratios are tested against seisIFoS whenever seismic is on, even when the
            // mask above skipped computing them.
            if (this.WallStructure.Seismic.SeismicOn == true)
            {
                if (this.WallStructure.seisOFoS.Eccentricity_S1a > this.WallStructure.seisIFoS.Eccentricity)
                    return false;
                if (this.WallStructure.seisOFoS.Eccentricity_S1b > this.WallStructure.seisIFoS.Eccentricity)
                    return false;
                return true;
            }
            else
                return true;

        }

        /// <summary>
        /// Runs the base bearing calculation, then computes factored bearing resistance and applied
        /// pressure over an effective width for S1b and service. The seismic case is added when
        /// seismic is on. Only the S1b factor and, when seismic is on, the seismic S1b factor
        /// decide the result.
        /// </summary>
        public override bool CalcBearing(double baseLength)
        {
            // The base call runs first. Its results on shared fields may be overwritten below.
            base.CalcBearing(baseLength);
            double depthEmbedment = 0;

            // The ZeroEmbedment preference forces the embedment depth to zero, which drops the
            // surcharge term of the resistance.
            if (GlobalVar.Preferences.ZeroEmbedment == true)
                depthEmbedment = 0.0;
            else
            {
                // The leveling pad thickness counts toward embedment only when the front and rear
                // pad widths together reach the length of the last layer in the Reinforcing list.
                if (this.WallStructure.Geometry.LpWidth + this.WallStructure.Geometry.LpWidthRear >= this.WallStructure.Reinforcing[this.WallStructure.Reinforcing.Count - 1].Lngth)
                    depthEmbedment = this.WallStructure.Geometry.LpThickness;
                else
                    depthEmbedment = 0.0;
                // Wall embedment is added to any pad thickness. For example, Embed 1.0 plus
                // LpThickness 0.5 gives 1.5.
                depthEmbedment = this.WallStructure.Geometry.Embed + depthEmbedment;
            }
            // calc effective base length
            double baseWidth = 0;
            // A positive eccentricity reduces the width to L − 2e. For example, L = 6 and e = 0.4
            // give 5.2, plus LpThickness when the rear pad reaches the full base length. Zero or
            // negative eccentricity uses the full FreinLength.
            if (this.WallStructure.OFoS.EccLRFD_S1b > 0)
            {
                // front hangs off
                if (this.WallStructure.Geometry.LpWidthRear >= this.WallStructure.ResultData.FreinLength)
                    // add back to get length to vertical back of wall
                    baseWidth = this.WallStructure.ResultData.FreinLength - 2 * this.WallStructure.OFoS.EccLRFD_S1b + this.WallStructure.Geometry.LpThickness;
                else
                    // line of action is outside the wall, dont add back, dont subtract front
                    baseWidth = this.WallStructure.ResultData.FreinLength - 2 * this.WallStructure.OFoS.EccLRFD_S1b;
            }
            else
                baseWidth = this.WallStructure.ResultData.FreinLength;
            // Nominal resistance is c·Ncm + D·γ·Nqm·Cwq + 0.5·γ·B'·Ngm·Cwg·DepthCorrectionFactor.
            // The last term grows with the effective width, so a large eccentricity lowers both
            // resistance and pressure area.
            this.WallStructure.QrS1b = this.WallStructure.FoundationSoil.Coh * this.WallStructure.ResultData.Ncm + depthEmbedment
                * this.WallStructure.FoundationSoil.Gamma * this.WallStructure.ResultData.Nqm * this.WallStructure.ResultData.Cwq
                + 0.5 * this.WallStructure.FoundationSoil.Gamma * baseWidth * this.WallStructure.ResultData.Ngm * this.WallStructure.ResultData.Cwg *
                this.WallStructure.ResultData.DepthCorrectionFactor;
            // The first bearing resistance factor is applied to the strength case. Service uses
            // the third entry.
            this.WallStructure.QrS1b *= this.WallStructure.LoadFactors.RfBr[0];
            // Applied pressure is the foundation vertical sum over the same effective width. For
            // example, 120 over 5.2 gives about 23.1, and a factored resistance of 60 then gives a
            // factor of 2.6.
            if (this.WallStructure.OFoS.EccLRFD_S1b > 0)
                this.WallStructure.BearingLRFD_S1b = this.WallStructure.ResultData.SumVFndnLRFD_S1b / baseWidth;
            else
                this.WallStructure.BearingLRFD_S1b = this.WallStructure.ResultData.SumVFndnLRFD_S1b / this.WallStructure.ResultData.FreinLength;
            this.WallStructure.OFoS.BearingLRFD_S1b = this.WallStructure.QrS1b / this.WallStructure.BearingLRFD_S1b;
            // The service width is computed the same way from the service eccentricity, and it
            // replaces the S1b width in baseWidth.
            if (this.WallStructure.OFoS.EccLRFD_Service > 0)
            {
                if (this.WallStructure.Geometry.LpWidthRear >= this.WallStructure.ResultData.FreinLength)
                    baseWidth = this.WallStructure.ResultData.FreinLength - 2 * this.WallStructure.OFoS.EccLRFD_Service + this.WallStructure.Geometry.LpThickness;
                else
                    baseWidth = this.WallStructure.ResultData.FreinLength - 2 * this.WallStructure.OFoS.EccLRFD_Service;
            }
            else
                baseWidth = this.WallStructure.ResultData.FreinLength;
            // The service resistance has no depth correction factor.
            this.WallStructure.QrService = this.WallStructure.FoundationSoil.Coh * this.WallStructure.ResultData.Ncm + depthEmbedment
                * this.WallStructure.FoundationSoil.Gamma * this.WallStructure.ResultData.Nqm * this.WallStructure.ResultData.Cwq
                + 0.5 * this.WallStructure.FoundationSoil.Gamma * baseWidth * this.WallStructure.ResultData.Ngm * this.WallStructure.ResultData.Cwg;
            this.WallStructure.QrService *= this.WallStructure.LoadFactors.RfBr[2];
            if (this.WallStructure.OFoS.EccLRFD_Service > 0)
                this.WallStructure.BearingLRFD_Service = this.WallStructure.ResultData.SumVLRFD_Service / baseWidth;
            else
                this.WallStructure.BearingLRFD_Service = this.WallStructure.ResultData.SumVLRFD_Service / this.WallStructure.ResultData.FreinLength;
            this.WallStructure.OFoS.BearingLRFD_Service = this.WallStructure.QrService / this.WallStructure.BearingLRFD_Service;
            // The width passed here is the service width. CalcBearingSeismic uses it only in its
            // first water-correction call.
            if (this.WallStructure.Seismic.SeismicOn == true)
                CalcBearingSeismic(baseWidth, depthEmbedment);
            // Result
            if (this.WallStructure.OFoS.BearingLRFD_S1b < 1)
                return false;
            // Seismic bearing fails the result only when seismic is on. The service factor is
            // never tested.
            if (this.WallStructure.Seismic.SeismicOn == true && this.WallStructure.seisOFoS.BearingLRFD_S1b < 1)
                return false;
            return true;
        }

        /// <summary>
        /// Computes seismic bearing factors for S1b and service using seismic vertical sums. It
        /// recomputes the water correction for the seismic effective width before forming the
        /// resistance.
        /// </summary>
        public virtual void CalcBearingSeismic(double baseWidth, double depthEmbedment)
        {
            // The first correction uses the width passed in, and the second, after the width is
            // recomputed, sets the values used below.
            WaterCorrectionFactor(depthEmbedment, baseWidth);
            // calc effective base length
            if (this.WallStructure.seisOFoS.EccLRFD_S1b > 0)
                baseWidth = this.WallStructure.ResultData.FreinLength - 2 * this.WallStructure.seisOFoS.EccLRFD_S1b;
            else
                baseWidth = this.WallStructure.ResultData.FreinLength;
            WaterCorrectionFactor(depthEmbedment, baseWidth);
            // The resistance has the same form as the static S1b case, without the depth
            // correction factor and without the rear-pad thickness allowance.
            this.WallStructure.QrsS1b = this.WallStructure.FoundationSoil.Coh * this.WallStructure.ResultData.Ncm + depthEmbedment
                * this.WallStructure.FoundationSoil.Gamma * this.WallStructure.ResultData.Nqm * this.WallStructure.ResultData.Cwq
                + 0.5 * this.WallStructure.FoundationSoil.Gamma * baseWidth * this.WallStructure.ResultData.Ngm * this.WallStructure.ResultData.Cwg;
            this.WallStructure.QrsS1b *= this.WallStructure.LoadFactors.RfBr[0];

            // The seismic pressure over the effective width sets seisOFoS.BearingLRFD_S1b, the
            // value that CalcBearing tests.
            if (this.WallStructure.seisOFoS.EccLRFD_S1b > 0)
                this.WallStructure.sBearingLRFD_S1b = this.WallStructure.ResultData.SumVsLRFD_S1b / baseWidth;
            else
                this.WallStructure.sBearingLRFD_S1b = this.WallStructure.ResultData.SumVsLRFD_S1b / this.WallStructure.ResultData.FreinLength;
            this.WallStructure.seisOFoS.BearingLRFD_S1b = this.WallStructure.QrsS1b / this.WallStructure.sBearingLRFD_S1b;
            // sBearingLRFD_S1b is reassigned after the factor is already stored, so this value
            // does not feed seisOFoS.BearingLRFD_S1b.
            if (this.WallStructure.ResultData.FreinLength - 2 * this.WallStructure.seisOFoS.EccLRFD_S1b > 0)
                this.WallStructure.sBearingLRFD_S1b = this.WallStructure.ResultData.SumVsLRFD_S1b / (this.WallStructure.ResultData.FreinLength - 2 * this.WallStructure.OFoS.EccLRFD_S1b);
            else
                this.WallStructure.sBearingLRFD_S1b = this.WallStructure.ResultData.SumVsLRFD_S1b / this.WallStructure.ResultData.FreinLength;
            // The service width here uses the static service eccentricity, while the pressure
            // below uses the seismic service vertical sum.
            if (this.WallStructure.OFoS.EccLRFD_Service > 0)
                baseWidth = this.WallStructure.ResultData.FreinLength - 2 * this.WallStructure.OFoS.EccLRFD_Service;
            else
                baseWidth = this.WallStructure.ResultData.FreinLength;
            this.WallStructure.QrService = this.WallStructure.FoundationSoil.Coh * this.WallStructure.ResultData.Ncm + depthEmbedment
                * this.WallStructure.FoundationSoil.Gamma * this.WallStructure.ResultData.Nqm * this.WallStructure.ResultData.Cwq
                + 0.5 * this.WallStructure.FoundationSoil.Gamma * baseWidth * this.WallStructure.ResultData.Ngm * this.WallStructure.ResultData.Cwg;
            this.WallStructure.QrService *= this.WallStructure.LoadFactors.RfBr[2];
            if (this.WallStructure.OFoS.EccLRFD_Service > 0)
                this.WallStructure.sBearingLRFD_Service = this.WallStructure.ResultData.SumVsLRFD_Service / baseWidth;
            else
                this.WallStructure.sBearingLRFD_Service = this.WallStructure.ResultData.SumVsLRFD_Service / this.WallStructure.ResultData.FreinLength;
            // The result goes into OFoS, not seisOFoS. QrService is overwritten with the value
            // computed here.
            this.WallStructure.OFoS.sBearingLRFD_Service = this.WallStructure.QrService / this.WallStructure.sBearingLRFD_Service;
        }

        /// <summary>
        /// Searches for a base length at which every sliding factor rounds to at least 1. It reruns
        /// reactions, weights, forces, lengths and sums in order before each CalcSliding, adding
        /// Increment after each failing pass.
        /// </summary>
        public override void SetSlidingLength()
        {
            // minFactor starts at −1 so the loop body runs at least once, as long as the current
            // length is below FixedLen.
            double len = this.WallStructure.ResultData.FreinLength;
            double minFactor = -1;
            // The loop runs only while the length is below FixedLen, so a zero FixedLen skips the
            // search.
            while (minFactor < 1.0 && len < this.Section.WallStructure.Geometry.FixedLen)
            {
                CalcReactions(0, len);
                CalcWeights();
                CalcVerticals();
                CalcHorizontals();
                CalcLengths();
                CalcLengthsCenter();
                SumForces();
                CalcSliding();
                // Without seismic, only the static internal and foundation factors count. With
                // seismic, the Pae and Pir internal factors are added, but the foundation seismic
                // factors are not.
                if (this.Section.WallStructure.Seismic.SeismicOn == false)
                    minFactor = Math.Min(Math.Round(this.WallStructure.OFoS.Sliding, 2), Math.Round(this.WallStructure.OFoS.SlidingFndn, 2));
                else
                {
                    minFactor = Math.Min(Math.Round(this.WallStructure.OFoS.Sliding, 2), Math.Round(this.WallStructure.OFoS.SlidingFndn, 2));
                    minFactor = Math.Min(minFactor, Math.Round(this.WallStructure.seisOFoS.SlidingPae, 2));
                    minFactor = Math.Min(minFactor, Math.Round(this.WallStructure.seisOFoS.SlidingPir, 2));
                }
                // In new-design mode the layer itself is lengthened. Otherwise only FreinLength
                // moves to the new trial length.
                if (minFactor < 1.0)
                {
                    len = len + this.WallStructure.Geometry.Increment;
                    if (this.WallStructure.CalcMode == TCalcMode.cmNewCalc)
                    {
                        this.WallStructure.Reinforcing[0].Lngth += this.WallStructure.Geometry.Increment;
                        LengthenReinforcing(0, this.WallStructure.Geometry.Increment);
                    }
                    this.WallStructure.ResultData.FreinLength = len;
                }
                // The search also stops once the length exceeds twice the grade-top height, even
                // if sliding still fails.
                if (len > (float)2.0 * this.WallStructure.GeoPts.GradeTop.Y)
                    break;
            }
        }

        /// <summary>
        /// Searches upward from the current base length for one whose overturning factor reaches
        /// the required value. It returns true at once when a fixed length is set.
        /// </summary>
        public override bool SetOverturningLength()
        {
            if (this.WallStructure.Geometry.FixedLen > 0)
                return true;
            double len = this.WallStructure.ResultData.FreinLength;
            this.WallStructure.OFoS.Overturning = 0;
            int passCount = 0;
            // Overturning is set to 0 so the loop runs at least once. Each pass recomputes the
            // forces and then the moments in the order the sums depend on.
            while (this.WallStructure.OFoS.Overturning < this.WallStructure.IFoS.Overturning)
            {
                CalcReactions(0, len);
                CalcWeights();
                CalcVerticals();
                CalcHorizontals();
                CalcLengths();
                CalcLengthsCenter();
                SumForces();
                CalcMoments();
                CalcMomentsCenter();
                SumMoments();
                SumMomentsCenter();
                CalcOverturning();
                // FreinLength is written only on a passing pass. Failing passes move only the
                // local trial length.
                if (this.WallStructure.OFoS.Overturning < this.WallStructure.IFoS.Overturning)
                    len = len + this.WallStructure.Geometry.Increment;
                else
                    this.WallStructure.ResultData.FreinLength = len;
                // passCount > 10 stops the loop on the eleventh pass, so at most eleven lengths
                // are evaluated.
                passCount++;
                // After more than ten passes the last trial length is kept and the last factor
                // decides the result.
                if (passCount > 10)
                {
                    this.WallStructure.ResultData.FreinLength = len;
                    break;
                }
            }
            // The result reflects the factor from the last evaluated pass.
            if (this.WallStructure.OFoS.Overturning < this.WallStructure.IFoS.Overturning)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Finds the long-term connection strength of the current layer Idx from its peak strength
        /// under the given normal load. It applies lot, creep and durability reductions, looks up
        /// the creep factor for the layer's grid and block connection, and stores the intermediate
        /// values on the layer.
        /// </summary>
        public override double GetConnection(double normal)
        {
            double Tultconn = GetPeakConnection(normal);
            this.WallStructure.Reinforcing[Idx].Tultconn = Tultconn;
            Routines.Routines.EQ(Tultconn, 0.0);
            int i = Routines.Routines.FindConnection(this.WallStructure.Reinforcing[Idx].ConnRec.GridRec.Name,
                this.WallStructure.Reinforcing[Idx].ConnRec.GridRec.Vendor.CompanyName,
                this.WallStructure.Reinforcing[Idx].ConnRec.BlkRec.LongName,
                this.WallStructure.Reinforcing[Idx].ConnRec.BlkRec.Vendor.CompanyName, GlobalVar.AllConnections);

            // The creep reduction comes from the catalogue entry whose index FindConnection
            // returns.
            this.WallStructure.Reinforcing[Idx].RFcncr = GlobalVar.AllConnections[i].ConnCreep;
            this.WallStructure.Reinforcing[Idx].CRu = Tultconn;
            // Strength is divided by TLot and then by RFcncr, and the product with Tult_M is
            // divided by RF_d. For example, CRu 20 and TLot 40 give 0.5, RFcncr 1.25 gives 0.4,
            // Tult_M 50 gives 20, and RF_d 1.1 gives about 18.2.
            this.WallStructure.Reinforcing[Idx].CRru = this.WallStructure.Reinforcing[Idx].CRu / this.WallStructure.Reinforcing[Idx].ConnRec.TLot;
            this.WallStructure.Reinforcing[Idx].CRcr = this.WallStructure.Reinforcing[Idx].CRru / this.WallStructure.Reinforcing[Idx].RFcncr;
            Tultconn = this.WallStructure.Reinforcing[Idx].Tult_M * this.WallStructure.Reinforcing[Idx].CRcr;
            Tultconn = Tultconn / this.WallStructure.Reinforcing[Idx].RF_d;
            // The basket and GeoWeb cases return the same strength but do not record the normal
            // load on the layer.
            if (Routines.Routines.ReturnValueBaskets() == true || Routines.Routines.ReturnValueGeoWeb() == true)
                return Tultconn;
            this.WallStructure.Reinforcing[Idx].Normal = normal;
            return Tultconn;
        }

        /// <summary>
        /// Returns the face batter used in calculations. The method and levelingPad arguments do
        /// not affect the result.
        /// </summary>
        public override double SetFaceAngle(string method, bool levelingPad)
        {
            if (GlobalVar.Preferences.UseEquivalentSlope)
            {
                // With the equivalent-slope preference, a batter under 10 degrees, compared in
                // radians, is treated as a vertical face of 0. Otherwise the geometry's batter is
                // returned unchanged.
                if (this.WallStructure.Geometry.Batter < Util.Radians(10.0))
                    return 0;
                else
                    return this.WallStructure.Geometry.Batter;
            }
            else
                return this.WallStructure.Geometry.Batter;
        }

    }

}
