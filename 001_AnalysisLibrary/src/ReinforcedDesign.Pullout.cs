/*
 * Computes pullout resistance and grid tension loads for each reinforcement layer of a reinforced
 * wall. CalcPullout walks the Reinforcing list in order, sets each layer's embedment length
 * through the Fp helpers, gets confinement from GetConfinement or GetintermediateConfinement, and
 * hands it to GetPullout, which writes Pullout, SPullout or LocalPullout. Intermediate layers that
 * are not on a block layer are then reworked by CalcFrontPullout. CalcGridPressure turns the
 * internal earth and surcharge pressures into per-height Tmax parts on one layer and reads
 * ResultData.FreinLength, which CalcPullout writes at its end. GetNormal sums wall weights,
 * vertical pressure components and dead loads over a layer's length. All of these read and write
 * the shared WallStructure object.
 */
using System;
using System.Linq;
using static AnalysisLibrary.Routines.Routines;

namespace AnalysisLibrary
{
    public partial class ReinforcedDesign : GravityDesign
    {
        public virtual void CalcPullout(WallStructure wallStructure)
        {
            // Holds the longest Lngth seen so far and is never reset inside the loop, so it only
            // grows; it becomes FreinLength when equal grid lengths are required.
            double maxLength = 0;
            // Seismic runs check FRho_S and static runs check FRho; a zero value throws before any
            // layer is changed.
            if (wallStructure.Seismic.SeismicOn)
            {
                if (wallStructure.InternalEP.FRho_S == 0)
                    throw new System.Exception("Internal rho is zero");
            }
            else
            {
                if (wallStructure.InternalEP.FRho == 0)
                    throw new System.Exception("Internal rho is zero");
            }

            // Layers are processed in list order, and each pass writes embedment, pullout and
            // normal-pullout fields on Reinforcing[i] only.
            for (int i = 0; i < wallStructure.Reinforcing.Count; i++)
            {
                // Applies to a new calculation whose combined batter and tilt is under 20 degrees.
                // In this branch every layer ends with Le taken from GetPastFp, and a negative Le
                // is clamped to zero.
                if (wallStructure.CalcMode == TCalcMode.cmNewCalc &&
                    (wallStructure.Geometry.Batter + wallStructure.Geometry.Tilt) < Util.Radians(20)) //grid is tilted towards the back so it has less resistance 
                {                                                                                   //have to calc each grid pullout as set or move and recalc
                    if (wallStructure.Reinforcing[i].Intermediate == false)
                    {
                        wallStructure.Reinforcing[i].Le = SetGridPastFp(i);
                    }
                    wallStructure.Reinforcing[i].Le = GetPastFp(i);
                    if (wallStructure.Reinforcing[i].Le < 0)
                        wallStructure.Reinforcing[i].Le = 0;
                }
                else
                { //have to calc each grid pullout as set or move and recalc
                    // Primary layers store their embedment in Le, while intermediate layers store
                    // it in LeLocal and leave Le as it was.
                    if (wallStructure.Reinforcing[i].Intermediate == false)
                    {
                        wallStructure.Reinforcing[i].Le = GetPastFp(i);
                    }
                    else
                    {
                        wallStructure.Reinforcing[i].LeLocal = GetIntermediatePastFp(i);
                        if (wallStructure.Reinforcing[i].IsOnBlockLayer == false)
                            wallStructure.Reinforcing[i].LeLocalInFront = GetIntermediateInFrontFp(i);//there is no in front for gridss that are on the block layer, but they have their confinement calcualted and the calcualtions are different
                        // Negative local embedment is clamped to zero, but LeLocalInFront is left
                        // unclamped here.
                        if (wallStructure.Reinforcing[i].LeLocal < 0)
                            wallStructure.Reinforcing[i].LeLocal = 0;
                    }
                }

                // Because the current layer is itself in the list, its length is raised to the
                // longest Lngth among all layers and never decreases. Example: lengths 3, 5 and 4
                // with i = 0 give layer 0 a length of 5.
                if (wallStructure.CalcMode == TCalcMode.cmNewCalc &&
                    GlobalVar.Preferences.MakeGridsEqualLength) //need all to be same lenngth
                {
                    foreach (Reinforcing item in wallStructure.Reinforcing)
                    {
                        if (item.Lngth > maxLength)
                            maxLength = item.Lngth;// find biggest grid length and make other grids that size, but only do it once
                        wallStructure.Reinforcing[i].Lngth = maxLength;
                    }

                }
                // normal confinement
                double nConfinement = GetConfinement(i);

                // local confinement
                double nLocalConfinement = 0;
                // Only intermediate layers get local confinement; for other layers it stays 0,
                // which GetPullout reads only in its intermediate branches.
                if (wallStructure.Reinforcing[i].Intermediate)
                {
                    nLocalConfinement = GetintermediateConfinement(wallStructure, i);
                }

                // calculate pullout
                GetPullout(i, wallStructure, nConfinement, nLocalConfinement);

                //calc front intermediate
                if (this.WallStructure.Reinforcing[i].Intermediate == true && this.WallStructure.Reinforcing[i].IsOnBlockLayer == false)
                {
                    // CalcFrontPullout recomputes LeLocalInFront and LocalPullout for this layer.
                    // The NormalPullout it writes is replaced by the assignment just below.
                    CalcFrontPullout(wallStructure, i);
                }


                // NormalPullout records the confinement that was used: nConfinement for primary
                // layers and nLocalConfinement for intermediate ones.
                if (this.WallStructure.Reinforcing[i].Intermediate == false)
                    this.WallStructure.Reinforcing[i].NormalPullout = nConfinement;
                else
                    this.WallStructure.Reinforcing[i].NormalPullout = nLocalConfinement;

                // GetPullout already lifts non-positive static results to 1, so these clamps
                // mostly matter for seismic SPullout and for values left from earlier passes.
                if (wallStructure.Reinforcing[i].Pullout < 0)
                    wallStructure.Reinforcing[i].Pullout = 0;
                if (wallStructure.Reinforcing[i].SPullout < 0)
                    wallStructure.Reinforcing[i].SPullout = 0;
            }
            // FreinLength is the enforced common length, or else the Lngth of the last layer in
            // the list. With an empty list, the index below would be -1.
            if (wallStructure.CalcMode == TCalcMode.cmNewCalc &&
                GlobalVar.Preferences.MakeGridsEqualLength) //need all to be same lenngth
            {
                this.WallStructure.ResultData.FreinLength = maxLength;
            }
            else
                this.WallStructure.ResultData.FreinLength = wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].Lngth;
        }

        /// <summary>
        /// Returns true only when the current seismic pullout has risen above the last one and is
        /// still below STAllow. In every other case it shortens the layer by Geometry.Increment and
        /// returns false. Example: last 10, current 12 and STAllow 15 give true, while a current
        /// value of 9 or 16 shortens the layer.
        /// </summary>
        public bool CheckPulloutValue(WallStructure wallStructure, int i, double lastSeismicPullout, double curremtSeismicPullout)
        {
            if (curremtSeismicPullout <= lastSeismicPullout || curremtSeismicPullout >= wallStructure.Reinforcing[i].STAllow)
            {
                wallStructure.Reinforcing[i].Lngth = wallStructure.Reinforcing[i].Lngth - wallStructure.Geometry.Increment;
                return false;
            }
            return true;
        }

        /// <summary>
        /// This overload has no calculation here and returns 0; derived classes may override it.
        /// </summary>
        public virtual double CalcGridPressure(double height, bool seismic)
        {
            return 0;
        }

        /// <summary>
        /// Each pressure part is divided by FLocalHeight and multiplied by cos(ResultAngle) to give
        /// a force per unit height on this layer. The parts are then summed into Tmax, Tmax_cn and
        /// Tmax_po. Vertical reactions are set first from the current FreinLength.
        /// </summary>
        public virtual void CalcGridPressure(double height, bool seismic, Reinforcing reinforcing)
        {
            // establish vertical reaction on wall
            CalcReactions(height, WallStructure.ResultData.FreinLength);

            // dLH is the dry depth within the local height, and dInfluenceWidth is the part of the
            // local height that lies below the back water level.
            double dLH = 0; //depth of the local height
            double dInfluenceWidth = 0;

            // SETUP WATER FIRST AS LATER WATER IMPACTS OTHER FACTORS
            if (WallStructure.Geometry.Water && WallStructure.GeoPts.W_ElevBack.Y > 0)
            {
                // dLH is the depth from the top down to the back water level, capped at
                // FLocalHeight. Example: Ht 6, water at 4 and local height 3 give dLH 2 and an
                // influence width of 1. With water at 2, the depth of 4 is capped to 3, giving an
                // influence width of 0.
                if (WallStructure.Geometry.Ht - WallStructure.GeoPts.W_ElevBack.Y <= WallStructure.InternalEP.FLocalHeight)
                    dLH = WallStructure.Geometry.Ht - WallStructure.GeoPts.W_ElevBack.Y;
                else
                    dLH = WallStructure.InternalEP.FLocalHeight;

                if (Routines.Routines.GT(dLH, WallStructure.InternalEP.FLocalHeight))  //ok to use GT because local heigh is not cumulative
                {
                    dInfluenceWidth = 0;
                }
                else
                {
                    dInfluenceWidth = WallStructure.InternalEP.FLocalHeight - dLH;

                }//else
            }

            //  determine which driving for we are using   seismic or static
            //
            if (seismic == false)
            {
                // This is where the gridpressure can change between the two static calcs 
                // The sign of the summed pressure per local height chooses the branch. Pa is
                // counted twice here to match the 2*Pa used for Tmax_Pa.
                if ((2 * WallStructure.InternalEP.FPa + WallStructure.InternalEP.FPqLL + WallStructure.InternalEP.FPqLL2 + WallStructure.InternalEP.FPqDL + WallStructure.InternalEP.FPqDL2 + WallStructure.InternalEP.FPaSUniform - WallStructure.InternalEP.FPaC) / WallStructure.InternalEP.FLocalHeight > 0)
                {


                    //grid pressure for blocks to connection strength Tmax
                    //don't multiply Pa by influence ht since Pa is a value representing Pa per location height

                    reinforcing.Tmax_PaC = WallStructure.InternalEP.FPaC / WallStructure.InternalEP.FLocalHeight * Math.Cos(WallStructure.InternalEP.ResultAngle);
                    // This is the dry case, or water at or below the base. Pa is doubled to match
                    // the sign test above, and the water parts are zeroed.
                    if (!WallStructure.Geometry.Water || (WallStructure.Geometry.Water && WallStructure.GeoPts.W_ElevBack.Y <= 0))
                    {
                        reinforcing.Tmax_Pa = 2 * WallStructure.InternalEP.FPa / WallStructure.InternalEP.FLocalHeight * Math.Cos(WallStructure.InternalEP.ResultAngle);
                        reinforcing.Tmax_Paw1 = 0;
                        reinforcing.Tmax_Paw2 = 0;
                        reinforcing.Tmax_Paw3 = 0;
                    }
                    else
                    {
                        // When the whole local height lies above water, Paw1 takes the doubled Pa
                        // value and the other water parts are zero.
                        if (dInfluenceWidth == 0)
                        {
                            //there is no water *2 do nothing, use Pa not Paw1
                            reinforcing.Tmax_Paw1 = 2 * WallStructure.InternalEP.FPa / WallStructure.InternalEP.FLocalHeight * Math.Cos(WallStructure.InternalEP.ResultAngle);
                            reinforcing.Tmax_Paw2 = 0;
                            reinforcing.Tmax_Paw3 = 0;
                        }
                        else
                        {
                            // When part of the local height is submerged, Paw2 repeats Paw1, and
                            // Paw3 adds FPaw3 spread over the submerged width.
                            reinforcing.Tmax_Paw1 = 2 * WallStructure.InternalEP.FPa / WallStructure.InternalEP.FLocalHeight * Math.Cos(WallStructure.InternalEP.ResultAngle);
                            reinforcing.Tmax_Paw2 = reinforcing.Tmax_Paw1;
                            // dInfluenceWidth is nonzero in this branch, so the division is defined.
                            double waterIncrement = WallStructure.InternalEP.FPaw3 / dInfluenceWidth * Math.Cos(WallStructure.InternalEP.ResultAngle);
                            reinforcing.Tmax_Paw3 = reinforcing.Tmax_Paw2 + waterIncrement;
                        }
                        if (reinforcing.Tmax_Paw1 < 0)
                            reinforcing.Tmax_Paw1 = 0;
                    }
                    // Each surcharge gives two parts: Tmax_* comes from the plain pressure, and
                    // TmaxCn_* comes from its _rein variant used for the connection total.
                    reinforcing.Tmax_Pqll = WallStructure.InternalEP.FPqLL / WallStructure.InternalEP.FLocalHeight * Math.Cos(WallStructure.InternalEP.ResultAngle);
                    reinforcing.TmaxCn_Pqll = WallStructure.InternalEP.FPqLL_rein / WallStructure.InternalEP.FLocalHeight * Math.Cos(WallStructure.InternalEP.ResultAngle);

                    reinforcing.Tmax_Pqll2 = WallStructure.InternalEP.FPqLL2 / WallStructure.InternalEP.FLocalHeight * Math.Cos(WallStructure.InternalEP.ResultAngle);
                    reinforcing.TmaxCn_Pqll2 = WallStructure.InternalEP.FPqLL2_rein / WallStructure.InternalEP.FLocalHeight * Math.Cos(WallStructure.InternalEP.ResultAngle);


                    reinforcing.Tmax_Pqdl = WallStructure.InternalEP.FPqDL / WallStructure.InternalEP.FLocalHeight * Math.Cos(WallStructure.InternalEP.ResultAngle);
                    reinforcing.TmaxCn_Pqdl = WallStructure.InternalEP.FPqDL_rein / WallStructure.InternalEP.FLocalHeight * Math.Cos(WallStructure.InternalEP.ResultAngle);

                    reinforcing.Tmax_Pqdl2 = WallStructure.InternalEP.FPqDL2 / WallStructure.InternalEP.FLocalHeight * Math.Cos(WallStructure.InternalEP.ResultAngle);
                    reinforcing.TmaxCn_Pqdl2 = WallStructure.InternalEP.FPqDL2_rein / WallStructure.InternalEP.FLocalHeight * Math.Cos(WallStructure.InternalEP.ResultAngle);

                    reinforcing.Tmax_PqUnformdl = WallStructure.InternalEP.FPaSUniform / WallStructure.InternalEP.FLocalHeight * Math.Cos(WallStructure.InternalEP.ResultAngle);
                    reinforcing.TmaxCn_PqUnformdl = WallStructure.InternalEP.FPaSUniform_rein / WallStructure.InternalEP.FLocalHeight * Math.Cos(WallStructure.InternalEP.ResultAngle);

                    // Tmax adds the earth part to every surcharge part, and Tmax_cn uses the _rein
                    // surcharge parts. Tmax_po leaves out both live loads (LL and LL2). With
                    // water, Paw3 is used as the earth part when it is positive, otherwise Paw1.
                    // Tmax_PaC is computed above but is not subtracted in these totals.
                    if (WallStructure.Geometry.Water && WallStructure.GeoPts.W_ElevBack.Y > 0)
                    {
                        if (reinforcing.Tmax_Paw3 <= 0)
                        {
                            reinforcing.Tmax = reinforcing.Tmax_Paw1 + reinforcing.Tmax_Pqll + reinforcing.Tmax_Pqll2 + reinforcing.Tmax_Pqdl + reinforcing.Tmax_Pqdl2 + reinforcing.Tmax_PqUnformdl;
                            reinforcing.Tmax_cn = reinforcing.Tmax_Paw1 + reinforcing.TmaxCn_Pqll + reinforcing.TmaxCn_Pqll2 + reinforcing.TmaxCn_Pqdl + reinforcing.TmaxCn_Pqdl2 + reinforcing.TmaxCn_PqUnformdl;
                            reinforcing.Tmax_po = reinforcing.Tmax_Paw1 + reinforcing.Tmax_Pqdl + reinforcing.Tmax_Pqdl2 + reinforcing.Tmax_PqUnformdl;
                        }
                        else
                        {
                            reinforcing.Tmax = reinforcing.Tmax_Paw3 + reinforcing.Tmax_Pqll + reinforcing.Tmax_Pqll2 + reinforcing.Tmax_Pqdl + reinforcing.Tmax_Pqdl2 + reinforcing.Tmax_PqUnformdl;
                            reinforcing.Tmax_cn = reinforcing.Tmax_Paw3 + reinforcing.TmaxCn_Pqll + reinforcing.TmaxCn_Pqll2 + reinforcing.TmaxCn_Pqdl + reinforcing.TmaxCn_Pqdl2 + reinforcing.TmaxCn_PqUnformdl;
                            reinforcing.Tmax_po = reinforcing.Tmax_Paw3 + reinforcing.Tmax_Pqdl + reinforcing.Tmax_Pqdl2 + reinforcing.Tmax_PqUnformdl;
                        }
                    }
                    else
                    {
                        reinforcing.Tmax = reinforcing.Tmax_Pa + reinforcing.Tmax_Pqll + reinforcing.Tmax_Pqll2 + reinforcing.Tmax_Pqdl + reinforcing.Tmax_Pqdl2 + reinforcing.Tmax_PqUnformdl;
                        reinforcing.Tmax_cn = reinforcing.Tmax_Pa + reinforcing.TmaxCn_Pqll + reinforcing.TmaxCn_Pqll2 + reinforcing.TmaxCn_Pqdl + reinforcing.TmaxCn_Pqdl2 + reinforcing.TmaxCn_PqUnformdl;
                        reinforcing.Tmax_po = reinforcing.Tmax_Pa + reinforcing.Tmax_Pqdl + reinforcing.Tmax_Pqdl2 + reinforcing.Tmax_PqUnformdl;
                    }
                }
                else
                {
                    //loc slope calc <= zero
                    //want to just need this to get correct reported value for Pa on detail sheet, application doesn't care
                    if (!WallStructure.Geometry.Water || (WallStructure.Geometry.Water && WallStructure.GeoPts.W_ElevBack.Y <= 0))
                    {
                        // When the summed pressure is not positive and there is no water, only
                        // Tmax_Pa is refreshed, and only when FPa is non-negative. In that case
                        // the totals keep their earlier values on this reinforcing object.
                        if (WallStructure.InternalEP.FPa >= 0)
                        {
                            reinforcing.Tmax_Pa = 2 * WallStructure.InternalEP.FPa / WallStructure.InternalEP.FLocalHeight * Math.Cos(WallStructure.InternalEP.ResultAngle);

                        }
                    }
                    else //add in water in this water case
                    {
                        // In the water case the dry Pa part is dropped. Paw1 is instead taken from
                        // FPaw1 over the dry depth, and it is zero when there is no dry depth.
                        reinforcing.Tmax_Pa = 0;

                        if (dInfluenceWidth == 0)
                        {
                            if (dLH > 0)
                                reinforcing.Tmax_Paw1 = 2 * WallStructure.InternalEP.FPaw1 / dLH * Math.Cos(WallStructure.InternalEP.ResultAngle);
                            else
                                reinforcing.Tmax_Paw1 = 0;
                            reinforcing.Tmax_Paw2 = 0;
                            reinforcing.Tmax_Paw3 = 0;
                        }
                        else
                        {
                            if (dLH > 0)
                                reinforcing.Tmax_Paw1 = 2 * WallStructure.InternalEP.FPaw1 / dLH * Math.Cos(WallStructure.InternalEP.ResultAngle);
                            else
                                reinforcing.Tmax_Paw1 = 0;
                            reinforcing.Tmax_Paw2 = reinforcing.Tmax_Paw1;

                            // The increment doubles the pressure difference FPaw3 − FPaw2 and
                            // spreads it over the submerged width before Paw3 adds it onto Paw1.
                            double waterIncrement = 2 * (WallStructure.InternalEP.FPaw3 - WallStructure.InternalEP.FPaw2) / dInfluenceWidth * Math.Cos(WallStructure.InternalEP.ResultAngle);

                            reinforcing.Tmax_Paw3 = reinforcing.Tmax_Paw1 + waterIncrement;

                        }
                        // The surcharge parts are zeroed, except Tmax_Pqdl2 and the TmaxCn_*
                        // values, which keep whatever an earlier call stored.
                        reinforcing.Tmax_Pqll = 0;
                        reinforcing.Tmax_Pqll2 = 0;
                        reinforcing.Tmax_Pqdl = 0;
                        reinforcing.Tmax_PqUnformdl = 0;


                        // These totals subtract Tmax_PaC, which this branch does not set. Its
                        // value is whatever was last stored on this reinforcing object.
                        if (WallStructure.Geometry.Water && WallStructure.GeoPts.W_ElevBack.Y > 0)
                        {
                            reinforcing.Tmax = reinforcing.Tmax_Paw3 + reinforcing.Tmax_Pqll + reinforcing.Tmax_Pqll2 + reinforcing.Tmax_Pqdl + reinforcing.Tmax_Pqdl2 + reinforcing.Tmax_PqUnformdl - reinforcing.Tmax_PaC;
                            reinforcing.Tmax_cn = reinforcing.Tmax_Paw1 + reinforcing.TmaxCn_Pqll + reinforcing.TmaxCn_Pqll2 + reinforcing.TmaxCn_Pqdl + reinforcing.TmaxCn_Pqdl2 + reinforcing.TmaxCn_PqUnformdl;
                            reinforcing.Tmax_po = reinforcing.Tmax_Paw3 + reinforcing.Tmax_Pqdl + reinforcing.Tmax_Pqdl2 + reinforcing.Tmax_PqUnformdl - reinforcing.Tmax_PaC;
                        }
                        else
                        {
                            reinforcing.Tmax = reinforcing.Tmax_Pa + reinforcing.Tmax_Pqll + reinforcing.Tmax_Pqll2 + reinforcing.Tmax_Pqdl + reinforcing.Tmax_Pqdl2 + reinforcing.Tmax_PqUnformdl - reinforcing.Tmax_PaC;
                            reinforcing.Tmax_cn= reinforcing.Tmax_Paw1 + reinforcing.TmaxCn_Pqll + reinforcing.TmaxCn_Pqll2 + reinforcing.TmaxCn_Pqdl + reinforcing.TmaxCn_Pqdl2 + reinforcing.TmaxCn_PqUnformdl;
                            reinforcing.Tmax_po= reinforcing.Tmax_Pa + reinforcing.Tmax_Pqdl + reinforcing.Tmax_Pqdl2 + reinforcing.Tmax_PqUnformdl - reinforcing.Tmax_PaC;
                        }
                    }
                }
            }
            //seismic

            if (seismic == true)
            {
                // The seismic path only builds Srs_cn, from the static parts already stored on the
                // layer minus Tmax_PaC. It recomputes none of those parts itself.
                reinforcing.Srs_cn = reinforcing.Tmax_Pa + reinforcing.Tmax_Pqdl + reinforcing.Tmax_Pqdl2 + reinforcing.Tmax_PqUnformdl - reinforcing.Tmax_PaC;
            }
        }

        /// <summary>
        /// Resistance is 2 · n · tan(phi) · Ci, with the factor Rc also applied for primary and
        /// seismic values. Example: n = 1000, phi = 30° (tan ≈ 0.577), Ci = 0.8 and Rc = 1 give
        /// about 923.8. A non-positive n sets Pullout to 0 and leaves SPullout untouched.
        /// </summary>
        private double GetPullout(int i, WallStructure wallStructure, double n, double nLocal)
        {
            if (n <= 0)
            {
                wallStructure.Reinforcing[i].Pullout = 0;
                return 0;
            }

            if (wallStructure.Seismic.SeismicOn)
            {
                wallStructure.Reinforcing[i].SPullout = 2 * n * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[i].Ci * wallStructure.Reinforcing[i].Rc;
                // The seismic intermediate value leaves out Rc and is set only for indices above
                // 1.
                if (i > 1 && wallStructure.Reinforcing[i].Intermediate == true)
                {
                    wallStructure.Reinforcing[i].SpulloutIntermediate = 2 * nLocal * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[i].Ci;
                }
                return wallStructure.Reinforcing[i].SPullout;
            }
            else
            {
                // Static results that come out non-positive are lifted to 1 rather than 0, for
                // both primary Pullout and intermediate LocalPullout.
                if (wallStructure.Reinforcing[i].Intermediate == false)
                {
                    wallStructure.Reinforcing[i].Pullout = 2 * n * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[i].Ci * wallStructure.Reinforcing[i].Rc;
                    if (wallStructure.Reinforcing[i].Pullout <= 0)
                        wallStructure.Reinforcing[i].Pullout = 1;
                    return wallStructure.Reinforcing[i].Pullout;
                }
                else
                {
                    wallStructure.Reinforcing[i].LocalPullout = 2 * nLocal * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[i].Ci;
                    if (wallStructure.Reinforcing[i].LocalPullout <= 0)
                        wallStructure.Reinforcing[i].LocalPullout = 1;
                    return wallStructure.Reinforcing[i].LocalPullout;
                }
            }
        }

        /// <summary>
        /// Starts from the sum of Weight[2] to Weight[6], then adds vertical pressure components,
        /// Weight[1] (when ExcludeFaceShear is true) and dead loads over the layer length.
        /// </summary>
        public virtual double GetNormal(int index)
        {
            // this is the normal "axial" pullout

            double normal = WallStructure.ResultData.Weight[2] + WallStructure.ResultData.Weight[3] + WallStructure.ResultData.Weight[4] + WallStructure.ResultData.Weight[5] + WallStructure.ResultData.Weight[6];

            // multiply by sine of angle

            // NCMA web #703 says if it's zero them set it to zero - just a request from them don't know why they think it's necessary especially if surcharge is less than face shear

            double dblSlopedVert; //made up visbic to specify gridlength when there is a slope
            double paVert;
            // With water above the base, the three water pressures replace Pa. Each vertical part
            // is a pressure times sin(ResultAngle) from the external set.
            if (WallStructure.Geometry.Water == true && WallStructure.GeoPts.W_ElevBack.Y > 0)
                paVert = (WallStructure.ExternalEP.FPaw1 + WallStructure.ExternalEP.FPaw2 + WallStructure.ExternalEP.FPaw3) * Math.Sin(WallStructure.ExternalEP.ResultAngle);
            else
                paVert = WallStructure.ExternalEP.FPa * Math.Sin(WallStructure.ExternalEP.ResultAngle);
            double llVert = WallStructure.ExternalEP.FPqLL * Math.Sin(WallStructure.ExternalEP.ResultAngle);
            double ll2Vert = WallStructure.ExternalEP.FPqLL2 * Math.Sin(WallStructure.ExternalEP.ResultAngle);
            double dlVert = WallStructure.ExternalEP.FPqDL * Math.Sin(WallStructure.ExternalEP.ResultAngle);
            double dl2Vert = WallStructure.ExternalEP.FPqDL2 * Math.Sin(WallStructure.ExternalEP.ResultAngle);
            double uniformVert = WallStructure.ExternalEP.FPaSUniform * Math.Sin(WallStructure.ExternalEP.ResultAngle);

            // The vertical pressure and surcharge parts are added only when NCMAVerticalForceZero
            // is false for this section.
            if(!this.Section.NCMAVerticalForceZero)
                normal = normal + paVert + llVert + ll2Vert + dlVert + dl2Vert + uniformVert;

            if (GlobalVar.Preferences.ExcludeFaceShear == true)
                normal = normal + WallStructure.ResultData.Weight[1];
             
            //the new grid must consider slopes so add X direction according to slope 7/4/18
            dblSlopedVert = WallStructure.Geometry.DesignHt - GetDepth(WallStructure.Geometry.Ht, (double)WallStructure.Reinforcing[index].ReinOrigin.Y);
            // The effective grid length grows with the slope: the layer's depth below DesignHt
            // times tan(batter + tilt) is added to Lngth. Example: Lngth 4, a vertical distance of
            // 2 and a tangent of 0.1 give 4.2.
            double dblGridLengthPastSlope = WallStructure.Reinforcing[index].Lngth + (dblSlopedVert * Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt));
            // Each dead load counts only over the overlap of its X range (offset to width point)
            // with the effective grid length. Example: an offset of 1, a width point of 5 and a
            // grid length of 4.2 give 3.2 × DeadLoad. An offset beyond 4.2 adds nothing. Both
            // areas are checked when either load is positive.
            if (WallStructure.Geometry.DeadLoad > 0 || WallStructure.Geometry.DeadLoad2 > 0) //this is probably only build for standard dead load (see 7.28.15 change)
            {
                 //(x- x0) * (y - y0) formula that works but may be confusing (think about in terms of change in y / change in x * (change in x)
                    double loadStart = WallStructure.GeoPts.DLOffset.X < dblGridLengthPastSlope ? WallStructure.GeoPts.DLOffset.X : dblGridLengthPastSlope;
                    double loadEnd = dblGridLengthPastSlope > WallStructure.GeoPts.DLWidth.X ? WallStructure.GeoPts.DLWidth.X : dblGridLengthPastSlope;
                     if (loadEnd - loadStart > 0)
                         normal = normal + ((loadEnd - loadStart) * WallStructure.Geometry.DeadLoad);//fix bug of adding full wall length given grid length is shortened by load width
                                                                                       // if there is a second dead load area, add it here.
                        loadStart = WallStructure.GeoPts.DL2Offset.X < dblGridLengthPastSlope ? WallStructure.GeoPts.DL2Offset.X : dblGridLengthPastSlope;
                        loadEnd = dblGridLengthPastSlope > WallStructure.GeoPts.DL2Width.X ? WallStructure.GeoPts.DL2Width.X : dblGridLengthPastSlope;
                        if (loadEnd - loadStart > 0)
                            normal = normal + ((loadEnd - loadStart) * WallStructure.Geometry.DeadLoad2);//fix bug of adding full wall length given grid length is shortened by load width
            }
            return normal;
        }

        /// <summary>
        /// Uses the same rho check as CalcPullout. It then rebuilds the in-front embedment and
        /// local pullout of one intermediate layer, without Rc and with a floor of 1.
        /// </summary>
        public virtual void CalcFrontPullout(WallStructure wallStructure, int idx)
        {
            if (wallStructure.Seismic.SeismicOn)
            {
                if (wallStructure.InternalEP.FRho_S == 0)
                    throw new System.Exception("Internal rho is zero");
            }
            else
            {
                if (wallStructure.InternalEP.FRho == 0)
                    throw new System.Exception("Internal rho is zero");
            }


            /*for the intermediate grid, in front of the reo ground */
            wallStructure.Reinforcing[idx].LeLocalInFront = GetIntermediateInFrontFp(idx);
            // Negative in-front embedment is clamped to zero before the local confinement is
            // taken.
            if (wallStructure.Reinforcing[idx].LeLocalInFront < 0)
                wallStructure.Reinforcing[idx].LeLocalInFront = 0;
            double nLocalConfinement = GetintermediateConfinement(wallStructure, idx);
            wallStructure.Reinforcing[idx].LocalPullout = 2 * nLocalConfinement * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[idx].Ci;
            if (wallStructure.Reinforcing[idx].LocalPullout <= 0)
                wallStructure.Reinforcing[idx].LocalPullout = 1;
            // This writes to this.WallStructure while the other lines use the parameter. The clamp
            // then reads the parameter's layer.
            this.WallStructure.Reinforcing[idx].NormalPullout = nLocalConfinement;
            if (wallStructure.Reinforcing[idx].NormalPullout < 0)
                wallStructure.Reinforcing[idx].NormalPullout = 0;
            if (wallStructure.Reinforcing[idx].SPullout < 0)
                wallStructure.Reinforcing[idx].SPullout = 0;


        }

        /// <summary>
        /// Only passes depth and length on to CalcExtGridPressure, which does the actual work.
        /// </summary>
        public virtual void GetDrivingForces(double depth, double lngth)
        {


            CalcExtGridPressure(depth, lngth);
        } // GetDrivingForces

    }
}
