/*
 * Checks a gravity retaining wall for overturning, sliding, eccentricity and bearing. Each check
 * divides a resisting quantity by a driving one and compares that achieved factor of safety (OFoS,
 * seisOFoS) against the required one (IFoS, seisIFoS). Nearly every check reads the Results object
 * that Routines.GetResultsData returns for the current WallStructure, so its force and moment sums
 * must already be filled; CalEccentricityAtLevelingPad refreshes them itself through
 * CalcBaseReactions. Seismic variants run only when WallStructure.Seismic.SeismicOn is set and use
 * the separate S-suffixed sums. CalcBearing reads OFoS.Eccentricity for its effective width and
 * chains bearing, shape, depth and water factors into Qult, storing each intermediate on Results.
 */
using AnalysisLibrary.Routines;
using System;

namespace AnalysisLibrary
{
    public partial class GravityDesign : WallDesign
    {
        /// <summary>
        /// Calculates the overturning.
        /// </summary>
        /// <returns>True if the wall structure stands up to overturning. Otherwise false.</returns>
        public virtual bool CalcOverturning()
        {
            // The overturning factor is the absolute ratio of resisting to driving moment, capped
            // at 100. With no positive driving moment the factor is set straight to 100. Example:
            // SumMomRe 300 and SumMomDr 120 give 2.5; a ratio of 250 is stored as 100.
            Results results = Routines.Routines.GetResultsData(WallStructure);

            double overturningFs = 0;

            if (results.SumMomDr > 0)
            {
                if (GlobalVar.Gravity)
                {
                    overturningFs = Math.Abs(results.SumMomRe / results.SumMomDr);

                    if (overturningFs > 100)
                        overturningFs = 100;
                }
                else
                {
                    if (results.SumMomDr > 0)
                    {
                        overturningFs = Math.Abs(results.SumMomRe / results.SumMomDr);

                        if (overturningFs > 100)
                            overturningFs = 100;
                    }
                }
            }
            else
                overturningFs = 100;

           
            // In gravity mode the factor is stored under both Gr_Overturning and Overturning;
            // otherwise only Overturning is written.
            if (GlobalVar.Gravity)
            {
                WallStructure.OFoS.Gr_Overturning = overturningFs;
                WallStructure.OFoS.Overturning = overturningFs;
            }
            else
            {
                WallStructure.OFoS.Overturning = overturningFs;
            }

            double seismicOverturningFs = 0;

            // The seismic factor uses the same ratio and the same cap of 100 on the seismic moment
            // sums. Those sums are also copied to ResistingMomentS and DrivingMomentS on Results.
            if (WallStructure.Seismic.SeismicOn)
            {
                if (results.SumMomDrS > 0)
                {
                    seismicOverturningFs = Math.Abs(results.SumMomReS / results.SumMomDrS);

                    if (seismicOverturningFs > 100)
                        seismicOverturningFs = 100;
                }
                else
                    seismicOverturningFs = 100;

                results.ResistingMomentS = results.SumMomReS;
                results.DrivingMomentS = results.SumMomDrS;

                // A pass needs the seismic factor, rounded to two decimals, to reach its
                // requirement (>=) and the static factor to exceed its own requirement strictly
                // (>).
                if (GlobalVar.Gravity)
                {
                    WallStructure.seisOFoS.Gr_Overturning = seismicOverturningFs;

                    // For this design method the ordinary gravity thresholds apply whatever the
                    // geometry.
                    if (Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                    {
                        if ((Math.Round(seismicOverturningFs, 2) >= WallStructure.seisIFoS.Gr_Overturning) &&
                            (overturningFs > WallStructure.IFoS.Gr_Overturning))
                            return true;
                        else
                            return false;
                    }
                    else
                    {
                        // Otherwise, when the back of the base sits more than 0.1 above zero, the
                        // Internal thresholds replace the ordinary ones.
                        if (WallStructure.GeoPts.BottomBack.Y > 0.1)
                        {
                            if ((Math.Round(seismicOverturningFs, 2) >= WallStructure.seisIFoS.Gr_Overturning_Internal) &&
                                (overturningFs > WallStructure.IFoS.Gr_Overturning_Internal))
                                return true;
                            else
                                return false;
                        }
                        else
                        {
                            if ((Math.Round(seismicOverturningFs, 2) >= WallStructure.seisIFoS.Gr_Overturning) &&
                                (overturningFs > WallStructure.IFoS.Gr_Overturning))
                                return true;
                            else
                                return false;
                        }
                    }
                }
                else
                {
                    // Non-gravity mode stores the rounded seismic factor and compares both factors
                    // after rounding to two decimals. Example: a factor of 1.496 becomes 1.5 and
                    // passes a required 1.5.
                    WallStructure.seisOFoS.Overturning = Math.Round(seismicOverturningFs, 2);

                    if ((Math.Round(seismicOverturningFs, 2) >= WallStructure.seisIFoS.Overturning) &&
                        (Math.Round(overturningFs, 2) > WallStructure.IFoS.Overturning))
                        return true;
                    else
                        return false;
                }
            }
            else
            {
                // Without seismic, only walls with more than one row are judged; a single-row wall
                // passes overturning outright. The rounded factor must reach the threshold (>=),
                // and in gravity mode the Internal threshold again applies when BottomBack.Y
                // exceeds 0.1.
                if (WallStructure.WallRows.Count > 1)
                {
                    if (GlobalVar.Gravity)
                    {
                        if (WallStructure.GeoPts.BottomBack.Y > 0.1)
                        {
                            if (Math.Round(overturningFs, 2) >= WallStructure.IFoS.Gr_Overturning_Internal)
                                return true;
                            else
                                return false;
                        }
                        else
                        {
                            if (Math.Round(overturningFs, 2) >= WallStructure.IFoS.Gr_Overturning)
                                return true;
                            else
                                return false;
                        }
                    }
                    else
                    {
                        if (Math.Round(overturningFs, 2) >= WallStructure.IFoS.Overturning)
                            return true;
                        else
                            return false;
                    }
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// Calculates the triple ot.
        /// </summary>
        /// <param name="level">A zero-based value representing the wall structure to work with.</param>
        /// <returns>The resulting factor of safety for the WallStructure in question.</returns>
        public virtual double CalcTripleOT(int level)
        {
            // level indexes Section.WallStructures directly, so it must be in range. Moments are
            // recalculated and summed first, then read from that structure's own ResultData
            // instead of through GetResultsData.
            WallStructure wallStructure = Section.WallStructures[level];

            CalcMoments();
            SumMoments();
            double overturningFs = 0;

            // The ratio here is not capped, and a non-positive driving moment yields 10 rather
            // than 100. Example: 450 over 150 returns 3.
            if (wallStructure.ResultData.SumMomDr > 0)
                overturningFs = Math.Abs(
                    wallStructure.ResultData.SumMomRe / wallStructure.ResultData.SumMomDr);
            else
                overturningFs = 10;

            // Both branches write Gr_Overturning, which is the value the method returns.
            if (GlobalVar.Gravity)
                wallStructure.OFoS.Gr_Overturning = overturningFs;
            else
                wallStructure.OFoS.Gr_Overturning = overturningFs;

            return wallStructure.OFoS.Gr_Overturning;
        }

        /// <summary>
        /// Calculates the sliding.
        /// </summary>
        /// <returns>True if the wall structure stands up to sliding. Otherwise false.</returns>
        public virtual bool CalcSliding()
        {
            // Every sub-check below runs even after an earlier one fails; ok only records whether
            // any of them returned false.
            bool ok = true;

            // When foundation sliding is not a preference, the foundation factor is preset to 100
            // so that it never governs.
            if (!GlobalVar.Preferences.SlidingOnFoundation)
                WallStructure.OFoS.SlidingFndn = 100;

            // A design height below the full height sends the check to block-on-block sliding
            // within the wall (CalcSlidingInWall), plus its seismic variant. Otherwise sliding is
            // checked at the base block.
            if (Routines.Routines.LT(WallStructure.Geometry.DesignHt, WallStructure.Geometry.Ht))
            {
                if (CalcSlidingInWall() == false)
                    ok = false;

                if (WallStructure.Seismic.SeismicOn && CalcSlidingForSeismicBlockBlock() == false)
                    ok = false;
            }
            else
            {
                // All three branches below call CalcSlidingAtBaseBlock and, with seismic on,
                // CalcSlidingForSeismicBlockLevelingPad.
                if (WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                    if (CalcSlidingAtBaseBlock() == false)
                        ok = false;

                    if (WallStructure.Seismic.SeismicOn &&
                        CalcSlidingForSeismicBlockLevelingPad() == false)
                        ok = false;
                }
                else
                {
                    if (GlobalVar.Preferences.SlidingOnFoundation)
                    {
                        if (CalcSlidingAtBaseBlock() == false)
                            ok = false;

                        if (WallStructure.Seismic.SeismicOn &&
                            CalcSlidingForSeismicBlockLevelingPad() == false)
                            ok = false;
                    }
                    else
                    {
                        if (CalcSlidingAtBaseBlock() == false)
                            ok = false;

                        if (WallStructure.Seismic.SeismicOn &&
                            CalcSlidingForSeismicBlockLevelingPad() == false)
                            ok = false;
                    }
                }
            }

            return ok;
        }

        /// <summary>
        /// Calculates the sliding in wall.
        /// </summary>
        /// <returns>True if the wall structure stands up to sliding in wall. Otherwise false.</returns>
        public virtual bool CalcSlidingInWall()
        {
            // Resistance at the lowest joint adds 0.8 times the normal force carried by the
            // concrete, the infill weight times the tangent of the infill friction angle, and an
            // intercept from the last row. Wall passive pressure is then optionally added and
            // Horiz[23] subtracted. Live-load weight is removed from the normal force, so it
            // contributes no friction.
            Results results = Routines.Routines.GetResultsData(WallStructure);
            EarthPressure ep = Routines.Routines.GetEarthPressureExternal(WallStructure);
            bool ok = true;
            double coef = .8;

            double intercept;
            // The intercept comes from the last entry of WallRows, so the list must not be empty.
            // When the vendor name check matches, the intercept is scaled by that row's block
            // count. Example: Intercept_M 2.0 with 3 blocks gives 6.0.
            if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 10, "ULTRABLOCK"))
            {
                intercept = WallStructure.WallRows[WallStructure.WallRows.Count - 1].Intercept_M *
                    WallStructure.WallRows[WallStructure.WallRows.Count - 1].Blocks.Count;
            }
            else
            {
                intercept =
                    WallStructure.WallRows[WallStructure.WallRows.Count - 1].Intercept_M;
            }

            double liveLoadWeight = results.Weight[7] + results.Weight[26];
            // concreteNormal excludes both the infill share and the live load. Example: SumV 50,
            // infill 12 and live 5 leave 33, which gives 26.4 of friction at coef 0.8.
            double concreteNormal = (results.SumV - results.Vert[0]) - liveLoadWeight;
            double infillWeight = results.Vert[0];

            // SumVSliding keeps the total vertical load less live load on Results; this method
            // does not read it again.
            results.SumVSliding = (results.SumV - liveLoadWeight);
            results.SumForcesReConcrete = concreteNormal * coef;

            results.SumForcesReInfill = infillWeight *
                Math.Tan(WallStructure.InFillSoil.Phi);

            results.SumForcesRe = results.SumForcesReConcrete + results.SumForcesReInfill + intercept;

            if (GlobalVar.Preferences.PassiveDepth)
                results.SumForcesRe += ep.CalcPpWall(WallStructure, false);

            results.SumForcesRe -= results.Horiz[23];

            // SumForcesDr is taken as already computed on Results. A zero value gives an infinite
            // or NaN double here, not an exception.
            WallStructure.OFoS.Sliding = results.SumForcesRe / results.SumForcesDr;

            // With seismic on, ok starts from the seismic block-block result, and the static
            // comparison below can only turn it false. The static check passes when OFoS.Sliding
            // is at least IFoS.Sliding.
            if (WallStructure.Seismic.SeismicOn)
            {
                ok = CalcSlidingForSeismicBlockBlock();
            }

            if ((!ok) || (WallStructure.OFoS.Sliding < WallStructure.IFoS.Sliding))
                ok = false;

            return ok;
        }

        /// <summary>
        /// Calculates the sliding at base of the lowest WallStructure.
        /// </summary>
        /// <returns>True if the lowest wall structure stands up to sliding at base. Otherwise false.</returns>
        public virtual bool CalcSlidingAtBaseBlock()
        {
            bool ok = true;

            double phi = WallStructure.LevelingPadSoil.Phi;
            if (WallStructure.Geometry.LpThickness < Util.ft_mt(.25))
                phi = WallStructure.FoundationSoil.Phi;

            Results results = Routines.Routines.GetResultsData(WallStructure);
            EarthPressure ep = Routines.Routines.GetEarthPressureExternal(WallStructure);

            // The friction angle used below is the first item this helper returns, and the pad
            // soil's InteractionCoef becomes the third item. Both replace the values set just
            // above.
            var interactionParam = Routines.Routines.GetLevelingPadInteractionCoefficient(
                Section, WallStructure);

            phi = interactionParam.Item1;
            WallStructure.LevelingPadSoil.InteractionCoef = interactionParam.Item3;

            // A tilt of 2 degrees or more forces the interaction coefficient to 1, so full
            // tan(phi) friction applies.
            if (WallStructure.Geometry.Tilt >= Util.Radians(2))
                WallStructure.LevelingPadSoil.InteractionCoef = 1;

            // For a hollow bottom unit, concrete and infill are treated separately. The concrete
            // normal force less live load is multiplied by InteractionCoef and tan(phi). The
            // infill weight is multiplied by the tangent of the smaller of the pad and internal
            // soil angles. Example: 30 degrees on both soils, concrete 40, live 5, infill 10 and
            // coefficient 1 give 35*0.577 + 10*0.577, about 26.0.
            if (WallStructure.WallRows[WallStructure.WallRows.Count - 1].HollowUnit)
            {
                double concreteNormal =
                    (results.SumV - results.Vert[0]);
                double infillWeight = results.Vert[0];
                double liveLoadWeight = results.Weight[7] + results.Weight[26];
                results.SumForcesRe = (concreteNormal - liveLoadWeight) * WallStructure.LevelingPadSoil.InteractionCoef *
                    Math.Tan(phi);

                results.SumForcesRe += infillWeight *
                    Math.Tan(Math.Min(WallStructure.LevelingPadSoil.Phi,
                        WallStructure.InternalSoil.Phi));

                results.SumForcesRe -= results.Horiz[23];
            }
            else
            {
                double liveLoadWeight = results.Weight[7] + results.Weight[26];
                // Solid units use the total vertical load less live load. A stone pad multiplies
                // it by InteractionCoef and tan(phi); any other pad multiplies it by
                // InteractionCoef alone, used directly as the friction multiplier.
                if (WallStructure.LevelingPad == LevelingPdTypes.lpStone)
                {
                    results.SumForcesRe = (results.SumV - liveLoadWeight) *
                        WallStructure.LevelingPadSoil.InteractionCoef *
                        Math.Tan(phi);
                }
                else
                {
                    results.SumForcesRe = (results.SumV - liveLoadWeight) *
                        WallStructure.LevelingPadSoil.InteractionCoef;
                }

                results.SumForcesRe -= results.Horiz[23];
            }

            if (GlobalVar.Preferences.PassiveDepth)
                results.SumForcesRe += ep.CalcPpWall(WallStructure, false);

            // SlidingBase is also copied into OFoS.Sliding. The check fails when SlidingBase is
            // below IFoS.Sliding, so an equal value passes.
            WallStructure.OFoS.SlidingBase = results.SumForcesRe / results.SumForcesDr;
            WallStructure.OFoS.Sliding = WallStructure.OFoS.SlidingBase;

            if (WallStructure.OFoS.SlidingBase < WallStructure.IFoS.Sliding)
                ok = false;

            return ok;
        }

        /// <summary>
        /// Calculates the sliding at the base of the leveling pad.
        /// </summary>
        /// <returns>True if the lowest wall structure stands up to sliding. Otherwise false.</returns>
        public virtual bool CalcSlidingAtBaseOfLevelingPad()
        {
            // Sliding beneath the leveling pad uses the foundation soil: (SumV1 less live load)
            // times tan(phi), plus cohesion over the full width. That width is BottomBack.X plus
            // the front and rear pad overhangs. Example: cohesion 5 over 1.2 + 0.15 + 0.15 adds
            // 7.5.
            Results results = Routines.Routines.GetResultsData(WallStructure);
            EarthPressure ep = Routines.Routines.GetEarthPressureExternal(WallStructure);
            double phi = WallStructure.FoundationSoil.Phi;
            double cohesion = WallStructure.FoundationSoil.Coh;

            // The NoCohesionOnSliding preference drops the cohesion term entirely.
            if (GlobalVar.Preferences.NoCohesionOnSliding)
                cohesion = 0.0;

            double liveLoadWeight = results.Weight[7] + results.Weight[26];

            results.SumForcesRe1 = ((results.SumV1 - liveLoadWeight) * Math.Tan(phi)) + (cohesion *
                                    (WallStructure.GeoPts.BottomBack.X +
                                     WallStructure.Geometry.LpWidthFront +
                                     WallStructure.Geometry.LpWidthRear));

            // Passive resistance is added only when enabled. The wall-depth value is used if
            // PassiveDepth is set; otherwise CalcPp is used, and only when SlidingOnFoundation is
            // also set.
            if (GlobalVar.Preferences.PassiveResistance)
            {
                if (GlobalVar.Preferences.PassiveDepth)
                    results.SumForcesRe1 += ep.CalcPpWall(WallStructure, false);
                else if (GlobalVar.Preferences.SlidingOnFoundation)
                    results.SumForcesRe1 += ep.CalcPp(WallStructure);
            }

            WallStructure.OFoS.SlidingFndn = results.SumForcesRe1 / results.SumForcesDr;

            // The factor must exceed the requirement strictly, so an equal value fails.
            return (WallStructure.OFoS.SlidingFndn > WallStructure.IFoS.Sliding);
        }

        /// <summary>
        /// Calculates the sliding for seismic.
        /// </summary>
        /// <returns>True is the wall structure passes the sliding factor of safety. Otherwise false.</returns>
        public virtual bool CalcSlidingForSeismic()
        {
            bool retv;

            // Both seismic checks run, so both seisOFoS values get written. The foundation result
            // only counts for pads thinner than Util.ft_mt(.5) or concrete pads; thicker
            // non-concrete pads get a foundation factor of 100.
            retv = CalcSlidingForSeismicBlockBlock();

            bool foundationOk = CalcSlidingForSeismicFoundation();

            if ((WallStructure.Geometry.LpThickness < Util.ft_mt(.5)) ||
                (WallStructure.LevelingPad == LevelingPdTypes.lpConcrete))
            {
                retv = retv && foundationOk;
            }
            else
                WallStructure.seisOFoS.SlidingFndn = 100;

            return retv;
        }

        /// <summary>
        /// Calculates the sliding for seismic block level pad.
        /// </summary>
        /// <returns>True is the wall structure passes the sliding factor of safety. Otherwise false.</returns>
        public virtual bool CalcSlidingForSeismicBlockLevelingPad()
        {
            Results results = Routines.Routines.GetResultsData(WallStructure);
            EarthPressure ep = Routines.Routines.GetEarthPressureExternal(WallStructure);

            // A stone pad tilted more than 2 degrees uses the pad soil angle as is. An untilted
            // stone pad scales tan(phi) by 0.8, so 36 degrees gives atan(0.8*0.7265), about 30.2
            // degrees. Any other pad uses atan(0.8), about 38.7 degrees. Cohesion is zero in all
            // three cases.
            double seisPhi = 0;
            double seisCoh = 0;
            if (WallStructure.LevelingPad == LevelingPdTypes.lpStone)
            {

                if (WallStructure.Geometry.Tilt > Util.Radians(2))
                {
                    seisPhi = Math.Atan(Math.Tan(WallStructure.LevelingPadSoil.Phi));
                    seisCoh = 0;
                }  
                else
                {
                    seisPhi = Math.Atan(.8 * Math.Tan(WallStructure.LevelingPadSoil.Phi));
                    seisCoh = 0;
                }

            }
            else     
            {
                seisPhi = Math.Atan(.8);
                seisCoh = 0;
            }

            double liveLoadWeight = results.Weight[7] + results.Weight[26];

            // With friction factors on the foundation soil, that factor multiplies the normal
            // force directly in place of tan(seisPhi). In both branches Horiz[24] is added and
            // Horiz[23] subtracted.
            if (WallStructure.FoundationSoil.UseFrictionFactors)
            {
                results.SumForcesReS =
                    (results.SumVs - liveLoadWeight) *
                    WallStructure.FoundationSoil.FrictionFactors;

                results.SumForcesReS += results.Horiz[24];
                results.SumForcesReS -= results.Horiz[23];

            }
            else
            {
                results.SumForcesReS = (results.SumVs - liveLoadWeight) * Math.Tan(seisPhi) +
                                       seisCoh * WallStructure.GeoPts.BottomBack.X;

                results.SumForcesReS += results.Horiz[24];

                results.SumForcesReS -= results.Horiz[23];
            }

            // Foundation-level resistance uses SumVs1 with the foundation soil's friction and
            // cohesion over BottomBack.X, plus passive pressure from CalcPp.
            results.SumForcesReSFndn = (results.SumVs1 - liveLoadWeight) *
                                       Math.Tan(WallStructure.FoundationSoil.Phi) +
                                       WallStructure.FoundationSoil.Coh *
                                       WallStructure.GeoPts.BottomBack.X;

            results.SumForcesReSFndn += results.Horiz[24];
            results.SumForcesReSFndn -= results.Horiz[23];
            results.SumForcesReSFndn += ep.CalcPp(WallStructure);

            WallStructure.seisOFoS.SlidingBase = results.SumForcesReS / results.SumForcesDrS;
            WallStructure.seisOFoS.Sliding = WallStructure.seisOFoS.SlidingBase;

            // For thin or concrete pads the foundation factor takes the smaller of the base and
            // foundation resistances over the seismic driving force, so the weaker plane governs.
            if (WallStructure.Geometry.LpThickness < Util.ft_mt(.5) ||
                WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                WallStructure.seisOFoS.SlidingFndn = Math.Min(results.SumForcesReS, results.SumForcesReSFndn) / results.SumForcesDrS;
            }
            else
                WallStructure.seisOFoS.SlidingFndn = 100;

            results.SumForcesReSFndn = (results.SumVs1 - liveLoadWeight) *
                                       Math.Tan(WallStructure.FoundationSoil.Phi) +
                                       WallStructure.FoundationSoil.Coh *
                                       WallStructure.GeoPts.BottomBack.X;

            results.SumForcesReSFndn += results.Horiz[24];
            results.SumForcesReSFndn -= results.Horiz[23];

            if (WallStructure.Geometry.LpThickness < Util.ft_mt(.5) ||
                WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                WallStructure.seisOFoS.SlidingFndn =
                    Math.Min(results.SumForcesReS, results.SumForcesReSFndn) / results.SumForcesDrS;
            }
            else
                WallStructure.seisOFoS.SlidingFndn = 100;

            // The pass depends only on seisOFoS.Sliding strictly exceeding seisIFoS.Sliding;
            // SlidingFndn is stored but not tested here.
            return (WallStructure.seisOFoS.Sliding > WallStructure.seisIFoS.Sliding);
        }

        /// <summary>
        /// Calculates the sliding for seismic block block.
        /// </summary>
        /// <returns>True is the wall structure passes the sliding factor of safety. Otherwise false.</returns>
        public virtual bool CalcSlidingForSeismicBlockBlock()
        {
            Results results = Routines.Routines.GetResultsData(WallStructure);
            EarthPressure ep = Routines.Routines.GetEarthPressureExternal(WallStructure);

            // The friction angle defaults to 0.6; for the SRW stack method it is taken from the
            // last row's Slope. The intercept follows the same vendor-name rule as
            // CalcSlidingInWall.
            double phi = 0.6;
            if (GlobalVar.BlockVendor.BlockType.StackMethod == TStackMethod.SRW)
            {
                phi = WallStructure.WallRows[WallStructure.WallRows.Count - 1].Slope;
            }

            double intercept;

            if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 10, "ULTRABLOCK"))
            {
                intercept = WallStructure.WallRows[WallStructure.WallRows.Count - 1].Intercept_M *
                            WallStructure.WallRows[WallStructure.WallRows.Count - 1].Blocks.Count;
            }
            else
            {
                intercept =
                    WallStructure.WallRows[WallStructure.WallRows.Count - 1].Intercept_M;
            }

            double liveLoadWeight = results.Weight[7] + results.Weight[26];

            // Resistance is (SumVs less live load) times tan(phi) plus the intercept. Wall passive
            // pressure is always added here, with no PassiveDepth preference check.
            results.SumForcesReS = (results.SumVs - liveLoadWeight) * Math.Tan(phi) + intercept;
            results.SumForcesReS += ep.CalcPpWall(WallStructure, false);

            // Pass requires the seismic factor to exceed the requirement strictly.
            WallStructure.seisOFoS.Sliding = results.SumForcesReS / results.SumForcesDrS;

            return (WallStructure.seisOFoS.Sliding > WallStructure.seisIFoS.Sliding);
        }

        /// <summary>
        /// Calculates the sliding for seismic foundation.
        /// </summary>
        /// <returns>True is the wall structure passes the sliding factor of safety. Otherwise false.</returns>
        public virtual bool CalcSlidingForSeismicFoundation()
        {
            // ok starts false, and only a seismic foundation factor at or above
            // seisIFoS.SlidingFndn turns it true.
            bool ok = false;
            Results results = Routines.Routines.GetResultsData(WallStructure);
            EarthPressure ep = Routines.Routines.GetEarthPressureExternal(WallStructure);

            double slidingPhi;

            double liveLoadWeight = results.Weight[7] + results.Weight[26];

            if (Routines.Routines.GetCalcLevelingPad(WallStructure))
            {
                slidingPhi = Math.Atan(0.8);

                if (Routines.Routines.GetCalcLevelingPad(WallStructure))
                {
                    // On the leveling-pad path the resistance comes from ResultData_LvlPd: (SumVs1
                    // less live load) times the tangent of the foundation angle, plus cohesion
                    // over BottomBack.X and ep.FPp, less that object's Horiz[23], plus CalcPp. It
                    // is divided by that object's SumForcesDrS.
                    WallStructure.ResultData_LvlPd.SumForcesRe1 =
                        (WallStructure.ResultData_LvlPd.SumVs1 - liveLoadWeight) *
                        Math.Tan(WallStructure.FoundationSoil.Phi) +
                        WallStructure.FoundationSoil.Coh *
                        WallStructure.GeoPts.BottomBack.X + ep.FPp;

                    results.SumForcesRe += ep.CalcPpWall(WallStructure, false);

                    WallStructure.ResultData_LvlPd.SumForcesRe1 -= WallStructure.ResultData_LvlPd.Horiz[23];

                    WallStructure.ResultData_LvlPd.SumForcesRe1 += ep.CalcPp(WallStructure);

                    WallStructure.seisOFoS.SlidingFndn = WallStructure.ResultData_LvlPd.SumForcesRe1 /
                                                         WallStructure.ResultData_LvlPd.SumForcesDrS;
                }
                else
                {
                    slidingPhi = WallStructure.LevelingPadSoil.Phi;
                    double seisCoh = 0;
                    results.SumForcesReSLRFD_S1a = (results.SumVs - liveLoadWeight) *
                                                   Math.Tan(slidingPhi) +
                                                   seisCoh * WallStructure.GeoPts.BottomBack.X;

                    results.SumForcesRe -= results.Horiz[23];
                    results.SumForcesRe += ep.CalcPpWall(WallStructure, false);
                    results.SumForcesRe -= results.Horiz[23];
                    WallStructure.seisOFoS.SlidingBase = results.SumForcesRe / results.SumForcesDr;
                    WallStructure.seisOFoS.Sliding = WallStructure.seisOFoS.SlidingBase;
                }
            }
            else
            {
                if (WallStructure.FoundationSoil.UseFrictionFactors)
                {
                    slidingPhi = Math.Atan(WallStructure.FoundationSoil.FrictionFactors);
                }
                else
                {
                    slidingPhi = WallStructure.FoundationSoil.Phi;
                }

                // Without a leveling pad, foundation cohesion acts over the base width plus both
                // pad overhangs. Horiz[23] is subtracted, CalcPp passive is added, and the sum is
                // divided by the seismic driving force.
                results.SumForcesRe1 = (results.SumVs1 - liveLoadWeight) *
                                       Math.Tan(WallStructure.FoundationSoil.Phi) +
                                       WallStructure.FoundationSoil.Coh *
                                       (WallStructure.GeoPts.BottomBack.X +
                                        WallStructure.Geometry.LpWidthFront +
                                        WallStructure.Geometry.LpWidthRear);

                results.SumForcesRe1 -= results.Horiz[23];
                results.SumForcesRe1 += ep.CalcPp(WallStructure);
                WallStructure.seisOFoS.SlidingFndn = results.SumForcesRe1 / results.SumForcesDrS;
            }

            if (WallStructure.seisOFoS.SlidingFndn >= WallStructure.seisIFoS.SlidingFndn)
                ok = true;
            return ok;
        }

        /// <summary>
        /// Calculates the eccentricity.
        /// </summary>
        /// <returns>True is the wall structure passes the eccentricity check. Otherwise false.</returns>
        public virtual bool CalcEccentricity()
        {
            // Eccentricity comes from CalcEcc, which divides the net moment by the vertical load.
            // The leveling-pad path uses the pad-level load SumV1, the other path SumV. Only on
            // the pad path does the no-surcharge value differ, taking SumMomDr in place of
            // SumMomDrC.
            Results results = Routines.Routines.GetResultsData(WallStructure);

            if (Routines.Routines.GetCalcLevelingPad(WallStructure))
            {

                WallStructure.OFoS.Eccentricity = CalcEcc(results.SumMomReC, results.SumMomDrC, results.SumV1);
                WallStructure.OFoS.EccentricityNoSurcharge = CalcEcc(results.SumMomReC, results.SumMomDr, results.SumV1);
            }
            else
             {
                WallStructure.OFoS.Eccentricity = CalcEcc(results.SumMomReC, results.SumMomDrC, results.SumV);
                WallStructure.OFoS.EccentricityNoSurcharge = CalcEcc(results.SumMomReC, results.SumMomDrC, results.SumV);
            }

            if (WallStructure.Seismic.SeismicOn)
            {
                // Any exception thrown while computing the seismic values is caught and ignored,
                // so those values keep whatever they held before.
                try
                {
                    WallStructure.seisOFoS.EccentricityNoSurcharge = CalcEcc(results.SumMomReSC, results.SumMomDrSC, results.SumVs);
                    WallStructure.seisOFoS.Eccentricity = CalcEcc(results.SumMomReSC, results.SumMomDrSC, results.SumVs);
                }
                catch
                {
                }
            }

            // Only multi-row walls are judged, and their eccentricity must not exceed the allowed
            // value; single-row walls pass.
            if (WallStructure.WallRows.Count > 1)
            {
                return (WallStructure.OFoS.Eccentricity <= WallStructure.IFoS.Eccentricity);
            }

            return true;
        }

        /// <summary>
        /// Returns |(|Re| - |Dr|) / V|, a length in the moment units divided by the load units.
        /// Example: Re 500, Dr 200 and V 100 give 3. A zero V yields infinity or NaN, not an
        /// exception.
        /// </summary>
        public double CalcEcc(double sumMomReC, double sumMomDrC, double sumV1)
        {
            return Math.Abs((Math.Abs(sumMomReC) - Math.Abs(sumMomDrC)) / sumV1);
        }

        /// <summary>
        /// Same as CalcEccentricity, except that it first rebuilds all forces and moments through
        /// CalcBaseReactions. On the pad path the no-surcharge value uses SumMomDrC for stone pads
        /// or pads thinner than Preferences.LvlPadLimit, and SumMomDr otherwise.
        /// </summary>
        public virtual bool CalEccentricityAtLevelingPad()
        {
            CalcBaseReactions();
            Results results = Routines.Routines.GetResultsData(WallStructure);

            if (Routines.Routines.GetCalcLevelingPad(WallStructure))
            {
                WallStructure.OFoS.Eccentricity = CalcEcc(results.SumMomReC, results.SumMomDrC, results.SumV1);

                if (WallStructure.LevelingPad == LevelingPdTypes.lpStone || WallStructure.Geometry.LpThickness < GlobalVar.Preferences.LvlPadLimit)
                {
                    WallStructure.OFoS.EccentricityNoSurcharge = CalcEcc(results.SumMomReC, results.SumMomDrC, results.SumV1);
                }
                else
                {
                    WallStructure.OFoS.EccentricityNoSurcharge = CalcEcc(results.SumMomReC, results.SumMomDr, results.SumV1);
                }

            }
            else
            {
                WallStructure.OFoS.Eccentricity = CalcEcc(results.SumMomReC, results.SumMomDrC, results.SumV);
                WallStructure.OFoS.EccentricityNoSurcharge = CalcEcc(results.SumMomReC, results.SumMomDrC, results.SumV);


            }

            if (WallStructure.Seismic.SeismicOn)
            {
                try
                {
                    WallStructure.seisOFoS.EccentricityNoSurcharge = CalcEcc(results.SumMomReSC, results.SumMomDrSC, results.SumVs);
                    WallStructure.seisOFoS.Eccentricity = CalcEcc(results.SumMomReSC, results.SumMomDrSC, results.SumVs);
                }
                catch
                {
                }
            }

            if (WallStructure.WallRows.Count > 1)
            {
                return (WallStructure.OFoS.Eccentricity <= WallStructure.IFoS.Eccentricity);
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the analysis at the design height in a fixed sequence: geometry, weights and
        /// earth forces, then the seismic active pressure on the leveling-pad earth pressure object
        /// when seismic is on. Vertical and horizontal forces, centres of mass, lengths and moments
        /// follow, and the sums come last.
        /// </summary>
        public virtual void CalcBaseReactions()
        {
            CalcGeometry(WallStructure.Geometry.DesignHt);
            CalcWeights();
            CalcEarthForces(WallStructure);

            if (WallStructure.Seismic.SeismicOn)
                WallStructure.ExternalEP_lvlpad.CalcSeismicPa();

            CalcVerticals();
            CalcHorizontals();
            CalcCenterOfMassBlock();
            CalcCenterOfMassSoil2();
            CalcCenterOfMassSoil0();
            CalcLengths();
            CalcLengthsCenter();
            CalcMoments();
            CalcMomentsCenter();
            SumForces();
            SumMoments();
            SumMomentsCenter();
        }

        public void WaterCorrectionFactor(double depthOfPad, double pad_width)
        {
            // Sets the water correction factors Cwq and Cwg on Results, both 1 when there is no
            // water. When h exceeds depthOfPad + 1.5*pad_width both stay 1. Between depthOfPad and
            // that limit Cwg rises linearly from 0.5. Below depthOfPad both are 0.5. Example:
            // pad_width 2, depth 0.5 and h 2 give Cwg = 0.5 + 0.5*1.5/3 = 0.75.
            var results = Routines.Routines.GetResultsData(WallStructure);
            double Cwq = 1;
            double Cwg = 1;

            if (WallStructure.Geometry.Water)
            {
                var h = -WallStructure.Geometry.ElevFront;

                if (h > 1.5 * pad_width + depthOfPad)
                {
                    Cwq = 1;
                    Cwg = 1;
                }
                else if (h >= depthOfPad)
                {
                    Cwq = 1;
                    Cwg = h > 1.5 * pad_width + depthOfPad
                        ? 1
                        : 0.5 + 0.5 * (h - depthOfPad) / (1.5 * pad_width);
                }
                else
                {
                    Cwq = 0.5;
                    Cwg = 0.5;
                }
            }

            results.Cwq = Cwq;
            results.Cwg = Cwg;
        }

        /// <summary>
        /// Calculates the bearing.
        /// </summary>
        /// <param name="baseWidth">Width of the wall base.</param>
        /// <returns>True is the wall structure passes the bearing factor of safety. Otherwise false.</returns>
        public virtual bool CalcBearing(double baseWidth)
        {
            // Bearing factors come first because the shape factor Sc reads Nq/Nc. Shape and depth
            // corrections follow and CalcModifiedBearingFactors combines them; water factors come
            // next, and only then is Qult computed.
            bool retVal = true;

            Results results = Routines.Routines.GetResultsData(WallStructure);

            CalcBearingFactors(results);

            double depth = GetWallEmbedment();

            // The footing length is taken as ten widths, so width/length is 0.1 in the shape
            // factors: Sq = 1 + 0.1*tan(phi) and Sg = 0.96.
            double length = 10 * baseWidth;

            CalcShapeFactors(baseWidth, length);

            DepthCorrectionFactor(depth, baseWidth);

            CalcModifiedBearingFactors();

            WaterCorrectionFactor(depth, baseWidth);

            // The effective width reads OFoS.Eccentricity as left by the most recent eccentricity
            // calculation, so that value must be current.
            double Myerhoff_width = GetMyerhoffWidth(WallStructure, baseWidth,
                WallStructure.OFoS.Eccentricity, WallStructure.Geometry.LpThickness);

            CalcUltimateBearing2(Myerhoff_width, depth);

            // Applied pressure is the pad-level vertical load over the effective width. The factor
            // is allowable bearing over pressure when a positive allowable value is given, else
            // Qult over pressure. Example: SumV1 60 over 2.2 gives 27.3, and Qult 150 then gives
            // 5.5.
            WallStructure.Bearing = results.SumV1 / Myerhoff_width;

            if (WallStructure.FoundationSoil.AllowableBearing > 0)
            {
                WallStructure.OFoS.Bearing = WallStructure.FoundationSoil.AllowableBearing /
                                             WallStructure.Bearing;
            }
            else
                WallStructure.OFoS.Bearing = WallStructure.Qult / WallStructure.Bearing;

            if (WallStructure.OFoS.Bearing < WallStructure.IFoS.Bearing_GR)
                retVal = false;

            // The seismic check computes its own effective width from the seismic eccentricity and
            // fails the wall below seisIFoS.Bearing_GR.
            if (WallStructure.Seismic.SeismicOn)
            {
                double myerHoffWidth;

                myerHoffWidth = GetMyerhoffWidth(WallStructure, baseWidth,
                    WallStructure.seisOFoS.Eccentricity, WallStructure.Geometry.LpThickness);
                CalcBearingSeismic(myerHoffWidth, depth);

                if (WallStructure.seisOFoS.Bearing < WallStructure.seisIFoS.Bearing_GR)
                {
                    retVal = false;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Calculates the modified bearing factors.
        /// </summary>
        public void CalcModifiedBearingFactors()
        {
            // Only the Nq term carries the depth correction factor; Nc and Ng get shape factors
            // alone.
            Results results = Routines.Routines.GetResultsData(WallStructure);
            results.Ncm = results.Nc * results.Sc;
            results.Nqm = results.Nq * results.Sq * results.DepthCorrectionFactor;
            results.Ngm = results.Ng * results.Sg;
        }

        /// <summary>
        /// Get the depthcorrectionfactor. This factors is applied to the unit weight.
        /// </summary>
        public void DepthCorrectionFactor(double depth, double width)
        {
            // Example: phi 30 degrees and depth/width 0.5 give 1 + 2*0.577*0.25*0.464, about
            // 1.134. Large depth ratios are limited to 1.4 below.
            var results = Routines.Routines.GetResultsData(WallStructure);
            results.DepthCorrectionFactor = 1 +
                                            (2 * Math.Tan(WallStructure.FoundationSoil.Phi) *
                                             Math.Pow(
                                                 1 - Math.Sin(
                                                     WallStructure.FoundationSoil
                                                         .Phi), 2) *
                                             Math.Atan(depth / width));

            if (results.DepthCorrectionFactor > 1.4)
                results.DepthCorrectionFactor = 1.4; // the depth correct factor cannot
            // be more than 1.4 according to Terzaghi equations
        }

        // Calculates the shape factors for the bearing capacity.
        public void CalcShapeFactors(double width, double length)
        {
            // The shape factors depend only on the width-to-length ratio; Sc reads Nq and Nc, so
            // CalcBearingFactors must already have set them.
            Results results = Routines.Routines.GetResultsData(WallStructure);
            results.Sq = 1 + (width / length) * Math.Tan(WallStructure.FoundationSoil.Phi);
            results.Sc = 1 + (width / length) * (results.Nq / results.Nc);
            results.Sg = 1 - 0.4 * (width / length);
        }

        public void CalcBearingFactors(Results results)
        {
            // For phi of zero or less, the factors stay at 5.7, 1 and 0. For positive phi, Nq =
            // e^(pi*tan phi)*tan^2(45 degrees + phi/2), Nc = (Nq-1)/tan phi and Ng = 2(Nq+1)tan
            // phi. At 30 degrees these are about 18.40, 30.14 and 22.40. Nc and Ng pass through
            // Convert.ToSingle, so they carry single precision.
            results.Nc = 5.7;
            results.Nq = 1;
            results.Ng = 0;

            if (WallStructure.FoundationSoil.Phi > 0)
            {
                results.Nq = Math.Exp(Math.PI * Math.Tan(WallStructure.FoundationSoil.Phi)) *
                             Util.Square(Math.Tan((Math.PI / 4) + (WallStructure.FoundationSoil.Phi / 2)));
                results.Nc = Convert.ToSingle((results.Nq - 1) / Math.Tan(WallStructure.FoundationSoil.Phi));
                results.Ng = Convert.ToSingle(2 * (results.Nq + 1) * Math.Tan(WallStructure.FoundationSoil.Phi));
            }
        }

        /// <summary>
        /// Gets the myerhoff width.
        /// </summary>
        /// <param name="wallStructure">The wall structure to work with.</param>
        /// <param name="padWidth">Width of the pad.</param>
        /// <returns>The calculated Myerhoff width.</returns>
        public static double GetMyerhoffWidth(WallStructure wallStructure, double padWidth, double ecc,
            double heightLvlPad)
        {
            double retWMyerhoff;

            // With a leveling pad calculated, the base width grows by the front and rear pad
            // overhangs before twice the eccentricity is subtracted. Without one, heightLvlPad is
            // added instead, and a negative eccentricity leaves the width unreduced. Example: pad
            // 2, overhangs 0.3 each and ecc 0.2 give 2.2.
            if (Routines.Routines.GetCalcLevelingPad(wallStructure))
            {
                double width = padWidth + wallStructure.Geometry.LpWidthFront +
                               wallStructure.Geometry.LpWidthRear;
                if (ecc >= 0)
                    retWMyerhoff = width - (2 * ecc);
                else
                    retWMyerhoff = width;
            }
            else
            {
                if (ecc >= 0)
                    retWMyerhoff = padWidth - (2 * ecc) + heightLvlPad;
                else
                    retWMyerhoff = padWidth + heightLvlPad;
            }

            return retWMyerhoff;
        }

        // Calculates the ULTIMATE bearing capacity. Terzhagi equation.
        private void CalcUltimateBearing2(double myerhoffWidth, double pad_depth)
        {
            Results results = Routines.Routines.GetResultsData(WallStructure);

            // Qult sums cohesion, surcharge and self-weight terms: c*Ncm + D*gamma*Nqm*Cwq +
            // 0.5*gamma*B*Ngm*Cwg, where B is the effective width. It reads the factors the
            // preceding CalcBearing steps stored on Results.
            WallStructure.Qult = WallStructure.FoundationSoil.Coh * results.Ncm +
                                 pad_depth * WallStructure.FoundationSoil.Gamma * results.Nqm * results.Cwq +
                                 0.5 * WallStructure.FoundationSoil.Gamma * myerhoffWidth * results.Ngm * results.Cwg;
        }

        public double GetWallEmbedment()
        {
            double depth = 0;

            // Embedment for bearing is the wall embedment plus the pad thickness, or zero when
            // ZeroEmbedment is set. Example: 0.6 plus 0.15 gives 0.75.
            if (GlobalVar.Preferences.ZeroEmbedment)
            {
                depth = 0;
            }
            else
            {
                depth = WallStructure.Geometry.Embed +
                        WallStructure.Geometry.LpThickness;
                
            }

            return depth;
        }

        private double CalcBearingSeismic(double myerHoffWidth, double pad_depth)
        {
            Results results = Routines.Routines.GetResultsData(WallStructure);

            // Seismic Qult reuses the static Ncm, Nqm and Ngm. It recomputes the water factors
            // with the seismic effective width as the pad width, overwriting the static Cwq and
            // Cwg on Results. A positive seismic allowable bearing replaces the computed value.
            if (WallStructure.Seismic.SeismicOn)
            {
                WaterCorrectionFactor(GetWallEmbedment(), myerHoffWidth);
                WallStructure.Qults = WallStructure.FoundationSoil.Coh * results.Ncm +
                                      pad_depth * WallStructure.FoundationSoil.Gamma * results.Nqm * results.Cwq + 0.5 *
                                      WallStructure.FoundationSoil.Gamma * myerHoffWidth * results.Ngm * results.Cwg;

                if (WallStructure.FoundationSoil.AllowableBearingSeis > 0)
                {
                    WallStructure.Qults = WallStructure.FoundationSoil.AllowableBearingSeis;
                }

                // GlobalVar.Calc_Levelpd chooses the pad-level SumVs1 over SumVs for the seismic
                // pressure.
                if (GlobalVar.Calc_Levelpd)
                {
                    WallStructure.sBearing = results.SumVs1 / myerHoffWidth;
                }
                else
                {
                    WallStructure.sBearing = results.SumVs / myerHoffWidth;
                }

                // As in the static check, a positive static AllowableBearing takes precedence over
                // Qults for the factor.
                if (WallStructure.FoundationSoil.AllowableBearing > 0)
                {
                    WallStructure.seisOFoS.Bearing = WallStructure.FoundationSoil.AllowableBearing /
                                                     WallStructure.sBearing;
                }
                else
                    WallStructure.seisOFoS.Bearing = WallStructure.Qults / WallStructure.sBearing;
            }

            // When seismic is off nothing is recalculated, and the previously stored
            // seisOFoS.Bearing is returned.
            return WallStructure.seisOFoS.Bearing;
        }
    }
}
