/*
 * Sliding and overturning checks for one gravity block family. Each check reads the shared Results
 * object and earth pressures from WallStructure and subtracts live load (Weight[7] plus
 * Weight[26]) from the vertical sum. It builds a resisting force and stores resisting over driving
 * force in OFoS or seisOFoS, then returns whether the IFoS or seisIFoS requirement is met.
 * CalcSliding picks the in-wall or base-block checks by design height. Seismic checks are also
 * called inside static ones, so one call can set several factors. CalcOverturning caps both its
 * ratios at 100.
 */
using System;
using System.Linq;

using AnalysisLibrary;
using AnalysisLibrary.Routines;
using static AnalysisLibrary.Routines.Routines;

namespace AnalysisLibrary
{
    public class GravityNCMA97MagnumStone : GravityNCMA97
    {

        public GravityNCMA97MagnumStone(Section section) : base (section)
        {
            section.DesignMethod = TDesignMethod.NCMA_09_3rd_Ed;
        }

        #region "Slide"
        /// <summary>
        /// Status starts true and can only turn false. Every check still runs after a failure, so
        /// all factors get set. Without the foundation-sliding preference, SlidingFndn is set to
        /// 100 and cannot govern.
        /// </summary>
        public override bool CalcSliding()
        {
            bool status = true;

            if (!GlobalVar.Preferences.SlidingOnFoundation)
            {
                this.WallStructure.OFoS.SlidingFndn = 100;
            }

            // it is plane through heel
            if (LT(this.WallStructure.Geometry.DesignHt, this.WallStructure.Geometry.Ht))
            {
                if (!CalcSlidingInWall())
                {
                    status = false;
                }

                if (this.WallStructure.Seismic.SeismicOn)
                {                 
                    if (!CalcSlidingForSeismicBlockBlock())
                    {
                        status = false;
                    }
                }
            }
            else 
            {
                // Both branches run CalcSlidingAtBaseBlock and, with seismic on,
                // CalcSlidingForSeismicBlockLevelingPad, so the outcome is the same whichever
                // branch is taken.
                if ((this.WallStructure.LevelingPad == LevelingPdTypes.lpConcrete) || (GlobalVar.Preferences.SlidingOnFoundation))
                {
                    if (!CalcSlidingAtBaseBlock())
                    {
                        status = false;
                    }

                    if (this.WallStructure.Seismic.SeismicOn)
                    {
                        if (!CalcSlidingForSeismicBlockLevelingPad())
                        {
                            status = false;
                        }
                    }
                }
                else
                {
                    if (!CalcSlidingAtBaseBlock())
                    {
                        status = false;
                    }

                    if (this.WallStructure.Seismic.SeismicOn)
                    {
                        if (!CalcSlidingForSeismicBlockLevelingPad())
                        {
                            status = false;
                        }
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Resistance is net vertical load × 0.8 plus inter-unit shear, plus passive when
        /// PassiveDepth is set, minus Horiz[23]. Its ratio to SumForcesDr becomes OFoS.Sliding.
        /// Example: SumV 100 and live load 10 give 72 before shear.
        /// </summary>
        public override bool CalcSlidingInWall()
        {
            Results resultsData = GetResultsData(WallStructure);
            EarthPressure earthPressureExternal = GetEarthPressureExternal(WallStructure);

            bool status = true;
            double taperFactor = 0.8;
            double interUnitShear;

            // When CheckName matches the vendor company name, shear is the last row's intercept
            // times its block count. Otherwise it is the intercept alone.
            if(CheckName(GlobalVar.BlockVendor.CompanyName,0,10,"ULTRABLOCK"))
            {
                interUnitShear = this.WallStructure.WallRows[WallStructure.WallRows.Count - 1].Intercept_M * WallStructure.WallRows[WallStructure.WallRows.Count - 1].Blocks.Count;
            }
            else
            {
                interUnitShear = this.WallStructure.WallRows[WallStructure.WallRows.Count - 1].Intercept_M;
            }

            double liveLoadWeight = resultsData.Weight[7] + resultsData.Weight[26];

            resultsData.SumVSliding = resultsData.SumV - liveLoadWeight;
            
            // A hollow bottom unit removes 0.2 × Vert[0] from the sliding load. Example: SumV 100,
            // live load 10 and Vert[0] 40 give 82, so concrete resistance is 65.6.
            if(WallStructure.WallRows[WallStructure.WallRows.Count - 1].Blocks[0].HollowUnit)
            {
                resultsData.SumVSliding = resultsData.SumV - liveLoadWeight - (.2 * resultsData.Vert[0]); //hollow bottom unit only driction friction among 2 cols

                resultsData.SumForcesReConcrete = resultsData.SumVSliding * taperFactor;
                resultsData.SumForcesRe = resultsData.SumForcesReConcrete + interUnitShear;
            }
            else
            {
                resultsData.SumForcesReConcrete = resultsData.SumVSliding * taperFactor;
                resultsData.SumForcesRe = resultsData.SumForcesReConcrete + interUnitShear;
            }

            if (GlobalVar.Preferences.PassiveDepth)
            {
                resultsData.SumForcesRe = resultsData.SumForcesRe + earthPressureExternal.CalcPpWall(WallStructure, false);
            }

            // this next line was NOT in original NCMA AnalysisLibrary...add 2007/07/26
            resultsData.SumForcesRe -= resultsData.Horiz[23];

            // calculate overall FoS
            WallStructure.OFoS.Sliding = resultsData.SumForcesRe / resultsData.SumForcesDr;

            if (WallStructure.Seismic.SeismicOn)
            {
                if (!CalcSlidingForSeismicBlockBlock())
                {
                    status = false;
                }
            }

            // A seismic failure fails the check. A static ratio equal to IFoS.Sliding passes.
            if (!status || WallStructure.OFoS.Sliding < WallStructure.IFoS.Sliding)
            {
                status = false;
            }
            return status;
        }

        /// <summary>
        /// GetLevelingPadInteractionCoefficient supplies Item1 as the friction angle and Item3 as
        /// the coefficient. For a gravel pad without friction factors, Item3 is multiplied by
        /// tan(Item1). A tilt of at least Util.Radians(2.0) forces the coefficient to 1. Resistance
        /// is net load × coefficient minus Horiz[23], plus passive when PassiveDepth is set.
        /// Example: SumV 100, live load 10 and coefficient 0.6 give 54 before Horiz[23].
        /// </summary>
        public override bool CalcSlidingAtBaseBlock()
        {
            bool status = true;
            double frictionAng = WallStructure.LevelingPadSoil.Phi;

            if (WallStructure.Geometry.LpThickness < Util.ft_mt(0.25)) // less than 1/4'
            {
                frictionAng = WallStructure.FoundationSoil.Phi;
            }

            Results resultsData = GetResultsData(WallStructure);
            EarthPressure earthPressureExternal = GetEarthPressureExternal(WallStructure);

            Tuple<double, double, double> lpInterface = GetLevelingPadInteractionCoefficient(Section, WallStructure);

            frictionAng = lpInterface.Item1;
            if (!WallStructure.FoundationSoil.UseFrictionFactors && WallStructure.LevelingPad == LevelingPdTypes.lpGravel)
            {
                lpInterface = new Tuple<double, double, double>(frictionAng, lpInterface.Item2, lpInterface.Item3 * Math.Tan(frictionAng));
            }

            double frictCoef = lpInterface.Item3;

            if (WallStructure.Geometry.Tilt >= Util.Radians(2.0))
                frictCoef = 1;
            if (WallStructure.WallRows[WallStructure.WallRows.Count - 1].HollowUnit)
            {
                // concreteV + fillV equals SumV, so both branches compute the same resistance.
                double concreteV = resultsData.SumV - resultsData.Vert[0];
                double fillV = resultsData.Vert[0];
                double liveLoadWeight = resultsData.Weight[7] + resultsData.Weight[26]; // live load weights over the wall mass (W7 and W26)
                resultsData.SumForcesRe = (concreteV + fillV - liveLoadWeight) * frictCoef;
                resultsData.SumForcesRe -= resultsData.Horiz[23];
            }
            else
            {
                double liveLoadWeight = resultsData.Weight[7] + resultsData.Weight[26];
                resultsData.SumForcesRe = (resultsData.SumV - liveLoadWeight) * frictCoef;
                resultsData.SumForcesRe -= resultsData.Horiz[23];
            }

            if (GlobalVar.Preferences.PassiveDepth)
            {
                resultsData.SumForcesRe = resultsData.SumForcesRe + earthPressureExternal.CalcPpWall(WallStructure, false);
            }

            // Sets both SlidingBase and Sliding, replacing any in-wall value in OFoS.Sliding.
            WallStructure.OFoS.SlidingBase = resultsData.SumForcesRe / resultsData.SumForcesDr;
            WallStructure.OFoS.Sliding = WallStructure.OFoS.SlidingBase;
            if (WallStructure.OFoS.SlidingBase < WallStructure.IFoS.Sliding)
            {
                status = false;
            }

            return status;
        }

        /// <summary>
        /// Resistance under the pad is (SumV1 − live load) × tan(foundation phi), plus adhesion
        /// over BottomBack.X and both pad widths. Example: BottomBack.X 1.2 and widths of 0.15 each
        /// with cohesion 10 add 15.
        /// </summary>
        public override bool CalcSlidingAtBaseOfLevelingPad()
        {
            Results resultsData = GetResultsData(WallStructure);
            EarthPressure earthPressureExternal = GetEarthPressureExternal(WallStructure);
            double adhesion = GlobalVar.Preferences.NoCohesionOnSliding ? 0.0 : WallStructure.FoundationSoil.Coh;
            double liveLoadWeight = resultsData.Weight[7] + resultsData.Weight[26];

            // Cohesion acts over BottomBack.X plus the front and rear pad widths. It
            // is set to zero when the preference turns cohesion off.
            resultsData.SumForcesRe1 = (resultsData.SumV1 - liveLoadWeight) * Math.Tan(WallStructure.FoundationSoil.Phi) +
            (
                adhesion * 
                (
                    WallStructure.GeoPts.BottomBack.X + 
                    (WallStructure.Geometry.LpWidthFront + WallStructure.Geometry.LpWidthRear)
                )
            );

            // Passive is added only under PassiveResistance. CalcPpWall is used when PassiveDepth
            // is set; otherwise CalcPp is used only when SlidingOnFoundation is set.
            if (GlobalVar.Preferences.PassiveResistance)
            {
                if (GlobalVar.Preferences.PassiveDepth)
                {
                    resultsData.SumForcesRe1 = resultsData.SumForcesRe1 + earthPressureExternal.CalcPpWall(WallStructure, false);
                }
                else if (GlobalVar.Preferences.SlidingOnFoundation)
                {
                    resultsData.SumForcesRe1 = resultsData.SumForcesRe1 + earthPressureExternal.CalcPp(WallStructure);
                }
            }

            WallStructure.OFoS.SlidingFndn = resultsData.SumForcesRe1 / resultsData.SumForcesDr;
            // The comparison is strict, so a ratio exactly equal to IFoS.Sliding fails here but
            // passes in the base-block check.
            return WallStructure.OFoS.SlidingFndn > WallStructure.IFoS.Sliding;
        }

        /// <summary>
        /// CalcSlidingForSeismicFoundation always runs and sets seisOFoS.SlidingFndn. Its result
        /// counts only for a pad thinner than Util.ft_mt(0.5) or a concrete pad; otherwise
        /// SlidingFndn is reset to 100.
        /// </summary>
        public override bool CalcSlidingForSeismic()
        {
            bool status = true;

            if (!CalcSlidingForSeismicBlockBlock())
            {
                status = false;
            }

            bool foundationOk = CalcSlidingForSeismicFoundation();

            if (WallStructure.Geometry.LpThickness < Util.ft_mt(0.5) || WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                status = status && foundationOk;
            }
            else
            {
                WallStructure.seisOFoS.SlidingFndn = 100;
            }

            return status;
        }

        /// <summary>
        /// Seismic sliding at the block-to-pad interface. It sets seisOFoS SlidingBase, Sliding and
        /// SlidingFndn.
        /// </summary>
        public override bool CalcSlidingForSeismicBlockLevelingPad()
        {
            Results resultsData = GetResultsData(WallStructure);
            EarthPressure earthPressureExternal = GetEarthPressureExternal(WallStructure);

            double friction_angle = 0.0;
            double adhesion = 0.0;

            // A gravel pad tilted more than Util.Radians(2) uses pad phi itself, since
            // Atan(Tan(phi)) returns phi below 90°. A gravel pad at lower tilt uses Atan(0.8 ×
            // tan(phi)). Other pads use Atan(0.8), whose tangent is 0.8. Adhesion is zero in every
            // case.
            if (WallStructure.LevelingPad == LevelingPdTypes.lpGravel)
            {
                if(WallStructure.Geometry.Tilt > Util.Radians(2))
                {
                    friction_angle = Math.Atan(Math.Tan(WallStructure.LevelingPadSoil.Phi));
                    adhesion = 0;
                }
                else
                {
                    friction_angle = Math.Atan(.8 * Math.Tan(WallStructure.LevelingPadSoil.Phi));
                    adhesion = 0;
                }
            }
            else
            {
                friction_angle = Math.Atan(0.8);
                adhesion = 0.0;
            }

            double liveLoadWeight = resultsData.Weight[7] + resultsData.Weight[26];

            // With friction factors, FrictionFactors replaces the tangent. Both forms add
            // Horiz[24] and subtract Horiz[23]. Example: SumVs 120, live load 20 and tangent 0.8
            // give 80 before those terms.
            if (WallStructure.FoundationSoil.UseFrictionFactors)
            {
                resultsData.SumForcesReS = (resultsData.SumVs - liveLoadWeight) * WallStructure.FoundationSoil.FrictionFactors;
                resultsData.SumForcesReS += resultsData.Horiz[24];
                resultsData.SumForcesReS -= resultsData.Horiz[23];
            }
            else
            {
                resultsData.SumForcesReS = (resultsData.SumVs - liveLoadWeight) * Math.Tan(friction_angle) + adhesion * WallStructure.GeoPts.BottomBack.X; ;
                resultsData.SumForcesReS += resultsData.Horiz[24];
                resultsData.SumForcesReS -= resultsData.Horiz[23];
            }

            // Foundation resistance uses foundation phi and cohesion over BottomBack.X alone,
            // without pad widths, plus CalcPp passive.
            resultsData.SumForcesReSFndn = (resultsData.SumVs1 - liveLoadWeight) * Math.Tan(WallStructure.FoundationSoil.Phi) + (WallStructure.FoundationSoil.Coh * WallStructure.GeoPts.BottomBack.X);
            resultsData.SumForcesReSFndn += resultsData.Horiz[24];
            resultsData.SumForcesReSFndn -= resultsData.Horiz[23];

            resultsData.SumForcesReSFndn += earthPressureExternal.CalcPp(WallStructure);

            WallStructure.seisOFoS.SlidingBase = resultsData.SumForcesReS / resultsData.SumForcesDrS;
            WallStructure.seisOFoS.Sliding = WallStructure.seisOFoS.SlidingBase;

            // For a thin or concrete pad, the smaller of pad and foundation resistance sets the
            // foundation factor; otherwise it is 100.
            if (WallStructure.Geometry.LpThickness < Util.ft_mt(0.5) || WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                WallStructure.seisOFoS.SlidingFndn = System.Math.Min(resultsData.SumForcesReS, resultsData.SumForcesReSFndn) / resultsData.SumForcesDrS;
            }
            else
            {
                WallStructure.seisOFoS.SlidingFndn = 100;
            }

            resultsData.SumForcesReSFndn = (resultsData.SumVs1 - liveLoadWeight) * Math.Tan(WallStructure.FoundationSoil.Phi) + (WallStructure.FoundationSoil.Coh * WallStructure.GeoPts.BottomBack.X);
            resultsData.SumForcesReSFndn += resultsData.Horiz[24];
            resultsData.SumForcesReSFndn -= resultsData.Horiz[23];

            if (WallStructure.Geometry.LpThickness < Util.ft_mt(0.5) || WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                WallStructure.seisOFoS.SlidingFndn = System.Math.Min(resultsData.SumForcesReS, resultsData.SumForcesReSFndn) / resultsData.SumForcesDrS;
            }
            else
            {
                WallStructure.seisOFoS.SlidingFndn = 100;
            }

            // Only the pad sliding ratio decides the result, and it must be strictly above the
            // requirement.
            return WallStructure.seisOFoS.Sliding > WallStructure.seisIFoS.Sliding;
        }

        /// <summary>
        /// Resistance is (SumVs − live load) × tan(slidingPhi), plus inter-unit shear and
        /// CalcPpWall passive, without subtracting Horiz[23]. Example: the default 0.6 has tan ≈
        /// 0.684, so SumVs 100 and live load 10 give about 61.6 plus shear.
        /// </summary>
        public override bool CalcSlidingForSeismicBlockBlock()
        {
            Results resultsData = GetResultsData(WallStructure);
            EarthPressure earthPressureExternal = GetEarthPressureExternal(WallStructure);
            // slidingPhi is passed to Math.Tan, so it is treated as an angle in radians. For
            // SRW stacking, the row's Slope is used instead.
            double slidingPhi = 0.6;
            if (GlobalVar.BlockVendor.BlockType.StackMethod == TStackMethod.SRW)
            {
                slidingPhi = WallStructure.WallRows[WallStructure.WallRows.Count - 1].Slope;
            }

            double interUnitShear;

            // Shear follows the same vendor-name rule as CalcSlidingInWall.
            if (CheckName(GlobalVar.BlockVendor.CompanyName, 0, 10, "ULTRABLOCK"))
            {
                interUnitShear = this.WallStructure.WallRows[WallStructure.WallRows.Count - 1].Intercept_M * WallStructure.WallRows[WallStructure.WallRows.Count - 1].Blocks.Count;
            }
            else
            {
                interUnitShear = this.WallStructure.WallRows[WallStructure.WallRows.Count - 1].Intercept_M;
            }

            double liveLoadWeight = resultsData.Weight[7] + resultsData.Weight[26];
            resultsData.SumForcesReS = (resultsData.SumVs - liveLoadWeight) * Math.Tan(slidingPhi) + interUnitShear;
            resultsData.SumForcesReS += earthPressureExternal.CalcPpWall(WallStructure, false);
            WallStructure.seisOFoS.Sliding = resultsData.SumForcesReS / resultsData.SumForcesDrS;

            return WallStructure.seisOFoS.Sliding > WallStructure.seisIFoS.Sliding;
        }

        /// <summary>
        /// Passes when seisOFoS.SlidingFndn is at least seisIFoS.SlidingFndn, so an equal value
        /// passes.
        /// </summary>
        public override bool CalcSlidingForSeismicFoundation()
        {
            bool status = false;
            Results resultsData = GetResultsData(WallStructure);
            EarthPressure earthPressureExternal = GetEarthPressureExternal(WallStructure);
            double frictionAng;

            double liveLoadWeight = resultsData.Weight[7] + resultsData.Weight[26];

            // With a calculated leveling pad, ResultData_LvlPd supplies SumVs1, Horiz[23] and
            // SumForcesDrS. Foundation phi, cohesion over BottomBack.X, FPp and CalcPp are added,
            // while live load still comes from the main results.
            if (GetCalcLevelingPad(WallStructure))
            {
                frictionAng = Math.Atan(0.8);

                if (GetCalcLevelingPad(WallStructure))
                {
                    this.WallStructure.ResultData_LvlPd.SumForcesRe1 = (this.WallStructure.ResultData_LvlPd.SumVs1 - liveLoadWeight) * Math.Tan(this.WallStructure.FoundationSoil.Phi) + this.WallStructure.FoundationSoil.Coh * this.WallStructure.GeoPts.BottomBack.X + earthPressureExternal.FPp;
                    resultsData.SumForcesRe += earthPressureExternal.CalcPpWall(WallStructure, false);
                    this.WallStructure.ResultData_LvlPd.SumForcesRe1 -= this.WallStructure.ResultData_LvlPd.Horiz[23];
                    this.WallStructure.ResultData_LvlPd.SumForcesRe1 += earthPressureExternal.CalcPp(WallStructure);
                    this.WallStructure.seisOFoS.SlidingFndn = this.WallStructure.ResultData_LvlPd.SumForcesRe1 / this.WallStructure.ResultData_LvlPd.SumForcesDrS;
                }
                else
                {
                    frictionAng = this.WallStructure.LevelingPadSoil.Phi;
                    double floatFactor_2 = 0.0;

                    resultsData.SumForcesReSLRFD_S1a = (resultsData.SumVs - liveLoadWeight) * Math.Tan(frictionAng) + floatFactor_2 * this.WallStructure.GeoPts.BottomBack.X;
                    resultsData.SumForcesRe -= resultsData.Horiz[23];
                    resultsData.SumForcesRe += earthPressureExternal.CalcPpWall(WallStructure, false);
                    resultsData.SumForcesRe -= resultsData.Horiz[23];

                    this.WallStructure.seisOFoS.SlidingBase = resultsData.SumForcesRe / resultsData.SumForcesDr;
                    this.WallStructure.seisOFoS.Sliding = this.WallStructure.seisOFoS.SlidingBase;
                }
            }
            else
            {
                // Otherwise the main results are used, with cohesion over BottomBack.X plus both
                // pad widths, minus Horiz[23], plus CalcPp, divided by the seismic SumForcesDrS.
                if (WallStructure.FoundationSoil.UseFrictionFactors)
                {
                    frictionAng = Math.Atan(WallStructure.FoundationSoil.FrictionFactors);
                }
                else
                {
                    frictionAng = WallStructure.FoundationSoil.Phi;
                }

                resultsData.SumForcesRe1 = (resultsData.SumVs1 - liveLoadWeight) * Math.Tan(WallStructure.FoundationSoil.Phi) +
                    (
                        WallStructure.FoundationSoil.Coh * 
                        (
                            WallStructure.GeoPts.BottomBack.X + 
                            (WallStructure.Geometry.LpWidthFront + WallStructure.Geometry.LpWidthRear)
                        )
                    );

                resultsData.SumForcesRe1 -= resultsData.Horiz[23];

                resultsData.SumForcesRe1 += earthPressureExternal.CalcPp(WallStructure);
                WallStructure.seisOFoS.SlidingFndn = resultsData.SumForcesRe1 / resultsData.SumForcesDrS;
            }

            if (WallStructure.seisOFoS.SlidingFndn >= WallStructure.seisIFoS.SlidingFndn)
            {
                status = true;
            }

            return status;
        }

        #endregion

        #region "OT"
        /// <summary>
        /// The ratio is |SumMomRe / SumMomDr|, capped at 100. A zero or negative driving moment
        /// gives 100 without dividing. Example: 250 / 100 gives 2.5, and 12000 / 100 gives 120,
        /// which is stored as 100.
        /// </summary>
        public override bool CalcOverturning()
        {
            Results resultsData = GetResultsData(WallStructure);
            double overturning = 0.0;
            if (resultsData.SumMomDr > 0)
            {
                if (GlobalVar.Gravity)
                {
                    overturning = System.Math.Abs(resultsData.SumMomRe / resultsData.SumMomDr);
                    if (overturning > 100.0)
                    {
                        overturning = 100.0;
                    }
                }
                else if (resultsData.SumMomDr > 0)
                {
                    overturning = System.Math.Abs(resultsData.SumMomRe / resultsData.SumMomDr);
                    if (overturning > 100.0)
                    {
                        overturning = 100.0;
                    }
                }
            }
            else
            {
                overturning = 100;
            }

            // In gravity mode the ratio is stored as both Gr_Overturning and Overturning.
            if (GlobalVar.Gravity)
            {
                this.WallStructure.OFoS.Gr_Overturning = overturning;
                this.WallStructure.OFoS.Overturning = overturning; 
            }
            else
            {
                this.WallStructure.OFoS.Overturning = overturning;
            }

            double seismicOverturning = 0.0;
            // The seismic ratio uses SumMomReS and SumMomDrS with the same cap, and those moments
            // are copied to ResistingMomentS and DrivingMomentS.
            if (this.WallStructure.Seismic.SeismicOn)
            {
                if (resultsData.SumMomDrS > 0)
                {
                    seismicOverturning = System.Math.Abs(resultsData.SumMomReS / resultsData.SumMomDrS);
                    if (seismicOverturning > 100.0)
                    {
                        seismicOverturning = 100.0;
                    }
                }
                else
                {
                    seismicOverturning = 100.0;
                }

                resultsData.ResistingMomentS = resultsData.SumMomReS;
                resultsData.DrivingMomentS = resultsData.SumMomDrS;

                // Gravity mode passes when the seismic ratio, rounded to two places, is at or
                // above its requirement and the static ratio is strictly above its own. Outside
                // NCMA_09_3rd_Ed, the method the constructors set, a BottomBack.Y above 0.1
                // switches both tests to the Gr_Overturning_Internal requirements.
                if (GlobalVar.Gravity)
                {
                    this.WallStructure.seisOFoS.Gr_Overturning = seismicOverturning;

                    if (Section.DesignMethod != TDesignMethod.NCMA_09_3rd_Ed)
                    {
                        if (this.WallStructure.GeoPts.BottomBack.Y > 0.1)
                        {
                            if ((System.Math.Round(seismicOverturning, 2) < this.WallStructure.seisIFoS.Gr_Overturning_Internal) || (overturning <= this.WallStructure.IFoS.Gr_Overturning_Internal))
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if ((System.Math.Round(seismicOverturning, 2) < this.WallStructure.seisIFoS.Gr_Overturning) || (overturning <= this.WallStructure.IFoS.Gr_Overturning))
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        if ((System.Math.Round(seismicOverturning, 2) < this.WallStructure.seisIFoS.Gr_Overturning) || (overturning <= this.WallStructure.IFoS.Gr_Overturning))
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    // Both ratios are rounded before comparing, and a static ratio equal to the
                    // requirement fails. Example: 1.5049 rounds to 1.5 and fails a 1.5
                    // requirement.
                    this.WallStructure.seisOFoS.Overturning = System.Math.Round(seismicOverturning, 2);
                    if ((System.Math.Round(seismicOverturning, 2) < this.WallStructure.seisIFoS.Overturning) || (System.Math.Round(overturning, 2) <= this.WallStructure.IFoS.Overturning))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else
            {
                // Without seismic, only walls with more than one row are tested, and a rounded
                // ratio at or above the requirement passes. A single-row wall returns true.
                // Gravity mode uses Gr_Overturning_Internal when BottomBack.Y exceeds 0.1.
                if (this.WallStructure.WallRows.Count > 1)
                {
                    if (GlobalVar.Gravity)
                    {
                        if (this.WallStructure.GeoPts.BottomBack.Y > 0.1)
                        {
                            return (System.Math.Round(overturning, 2) >= this.WallStructure.IFoS.Gr_Overturning_Internal);
                        }
                        else
                        {
                            return (System.Math.Round(overturning, 2) >= this.WallStructure.IFoS.Gr_Overturning);
                        }
                    }
                    else
                    {
                        return (System.Math.Round(overturning, 2) >= this.WallStructure.IFoS.Overturning);
                    }
                }
            }
            return true;
        }
        #endregion
    }
}
