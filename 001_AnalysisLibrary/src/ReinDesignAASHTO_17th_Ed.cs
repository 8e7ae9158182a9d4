/*
 * Designs a block-faced wall under the AASHTO 17th edition method, extending the NCMA09 reinforced
 * design. Layout stacks block rows up to the wall height and runs a gravity check through a design
 * object picked by Section.DesignMethod. If that check fails or reinforcing is forced, Layout
 * switches to reinforced design and runs Calculate twice: first in new-calc mode to size grid
 * spacing and lengths, then in recalc mode. Calculate calls CalcReactions several times, which
 * chains geometry, earth pressures, weights, forces and moments in a fixed order, and it switches
 * Seismic.SeismicOn off around steps that must run static. State is shared through WallStructure
 * and GlobalVar, including the Gravity flag that Layout clears and CalcEarthForces reads.
 */
#nullable enable
using AnalysisLibrary.Routines;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace AnalysisLibrary {
    public class ReinDesignAASHTO_17th_Ed : ReinDesignNCMA09 {
        /// <summary>
        /// Tags the section with this design method and gives the wall a new internal earth
        /// pressure object in place of whatever it held before.
        /// </summary>
        public ReinDesignAASHTO_17th_Ed(Section section) : base(section) {
            section.DesignMethod = TDesignMethod.AASHTO_17th_Ed;
            section.WallStructure.InternalEP = new EarthPressure(section, section.WallStructure, false);
        }

        /// <summary>
        /// Ignores both arguments and uses only the wall batter. A batter under 10 degrees counts
        /// as a vertical face and returns 0, so 5 degrees gives 0 and 12 degrees gives 12 degrees,
        /// in radians.
        /// </summary>
        public override double SetFaceAngle(string method, bool levelingPad) {
            if (this.WallStructure.Geometry.Batter < Util.Radians(10)) {
                return 0.0;
            }
            return this.WallStructure.Geometry.Batter;
        }

        /// <summary>
        /// Recomputes all wall reactions for a depth below the top and a reinforcement length. The
        /// order matters. Geometry comes first so the wall points and local heights exist before
        /// pressures are found. Seismic thrusts follow the static forces, lengths come before
        /// moments, and the three sums run last because they total the results of the earlier
        /// steps.
        /// </summary>
        public override void CalcReactions(double height, double length) {
            this.CalcGeometry(height, length);
            this.CalcEarthForces(height);
            this.CalcWeights();
            this.CalcVerticals();
            this.CalcHorizontals();
            this.WallStructure.ExternalEP.CalcSeismicPa();
            this.WallStructure.InternalEP.CalcSeismicPa();
            this.CalcLengths();
            this.CalcLengthsCenter();
            this.CalcMoments();
            this.CalcMomentsCenter();
            this.SumForces();
            this.SumMoments();
            this.SumMomentsCenter();
        }

        /// <summary>
        /// Loads soil properties into the external and internal earth pressure objects, works out
        /// the wall-friction and slope angles, and then computes both pressures. At full height
        /// (localHt of 0) it also finds the failure-plane lines stored in GeoPts.
        /// </summary>
        public override void CalcEarthForces(double localHt) {
            this.WallStructure.ExternalEP.FPhi = this.WallStructure.ExternalSoil.Phi;
            this.WallStructure.ExternalEP.FCoh = this.WallStructure.ExternalSoil.Coh;
            this.WallStructure.ExternalEP.FGamma = this.WallStructure.ExternalSoil.Gamma;
            // The submerged unit weight is saturated weight minus the water weight. The internal
            // side below uses the same rule.
            this.WallStructure.ExternalEP.FGammaSub = this.WallStructure.ExternalSoil.GammaSat - GlobalVar.GammaWater;
            this.WallStructure.ExternalEP.FFillType = this.WallStructure.ExternalSoil.FillTypes;
            // With SpecDelta on, the wall friction angle is the preference fraction times phi, so
            // a fraction of 2/3 with phi of 30 degrees gives 20 degrees. Otherwise it equals phi.
            if (GlobalVar.Preferences.SpecDelta) {
                this.WallStructure.ExternalEP.FDelta = GlobalVar.Preferences.Delta * this.WallStructure.ExternalSoil.Phi;
            }
            else {
                double externalPhi = this.WallStructure.ExternalSoil.Phi;
                this.WallStructure.ExternalEP.FDelta = externalPhi;
            }

            this.WallStructure.InternalEP.FPhi = this.WallStructure.InternalSoil.Phi;
            this.WallStructure.InternalEP.FCoh = this.WallStructure.InternalSoil.Coh;
            this.WallStructure.InternalEP.FGamma = this.WallStructure.InternalSoil.Gamma;
            this.WallStructure.InternalEP.FGammaSub = this.WallStructure.InternalSoil.GammaSat - GlobalVar.GammaWater;
            this.WallStructure.InternalEP.FFillType = this.WallStructure.InternalSoil.FillTypes;
            // The internal friction angle is zeroed only when equivalent slope is used; otherwise
            // it keeps the value it already held.
            if (GlobalVar.Preferences.UseEquivalentSlope) {
                this.WallStructure.InternalEP.FDelta = 0.0;
            }
            // The resultant angle is delta minus the face angle, floored at zero. Delta 30 degrees
            // and face 10 degrees give 20 degrees; delta 5 degrees and face 10 degrees give 0.
            if (this.WallStructure.ExternalEP.FDelta - this.WallStructure.ExternalEP.FFaceAngle > 0.0) {
                this.WallStructure.ExternalEP.ResultAngle = this.WallStructure.ExternalEP.FDelta - this.WallStructure.ExternalEP.FFaceAngle;
            }
            else {
                this.WallStructure.ExternalEP.ResultAngle = 0.0;
            }
            if (this.WallStructure.InternalEP.FDelta - this.WallStructure.InternalEP.FFaceAngle > 0.0) {
                this.WallStructure.InternalEP.ResultAngle = this.WallStructure.InternalEP.FDelta - this.WallStructure.InternalEP.FFaceAngle;
            }
            else {
                this.WallStructure.InternalEP.ResultAngle = 0.0;
            }
            // The internal wedge always sees the full backslope. The external wedge sees it only
            // when SlopeOff lies at or beyond GradeTop in X; otherwise it is treated as level.
            this.WallStructure.InternalEP.FSlopeAngle = this.WallStructure.Geometry.SlopeAngle;
            if (this.WallStructure.Geometry.SlopeAngle != 0.0) {
                if (this.WallStructure.GeoPts.SlopeOff.X < this.WallStructure.GeoPts.GradeTop.X) {
                    this.WallStructure.ExternalEP.FSlopeAngle = 0.0;
                }
                else {
                    this.WallStructure.ExternalEP.FSlopeAngle = this.WallStructure.Geometry.SlopeAngle;
                }
            }
            else {
                this.WallStructure.ExternalEP.FSlopeAngle = 0.0;
            }
            this.WallStructure.ExternalEP.CalcEarthPressure(localHt);
            this.WallStructure.InternalEP.CalcEarthPressure(localHt);
            // Failure-plane lines are found only for the full-height call, so calls at partial
            // heights leave the stored lines unchanged.
            if (localHt == 0.0) {
                this.WallStructure.GeoPts.FPLinesInt = this.WallStructure.InternalEP.FindSlopeIntercept(this.WallStructure, this.WallStructure.InternalEP.FRho, true);
                // GlobalVar.Gravity is cleared by Layout once reinforced design starts. In the
                // reinforced case the internal line set just above is replaced by one at the
                // Rankine angle 45 degrees plus phi/2, so phi of 30 degrees gives 60 degrees.
                if (GlobalVar.Gravity) {
                    this.WallStructure.GeoPts.FPLinesExt = this.WallStructure.ExternalEP.FindSlopeIntercept(this.WallStructure, this.WallStructure.ExternalEP.FRho, false);
                }
                else {
                    this.WallStructure.GeoPts.FPLinesInt = this.WallStructure.InternalEP.FindSlopeIntercept(this.WallStructure, Math.PI / 4.0 + this.WallStructure.InternalSoil.Phi / 2.0, true);
                    this.WallStructure.GeoPts.FPLinesExt = this.WallStructure.ExternalEP.FindSlopeIntercept(this.WallStructure, this.WallStructure.ExternalEP.FRho, false);
                }
            }
        }

        /// <summary>
        /// Builds the base, reinforcement-end and slope points used by the pressure and moment
        /// steps. The Calc* points are placed relative to the back of the base row, with the
        /// reinforcement length as their X, rather than in wall coordinates.
        /// </summary>
        public override void CalcGeometry(double localHt, double length) {
            base.CalcGeometry(localHt);
            EarthPressure externalEp = Routines.Routines.GetEarthPressureExternal(this.WallStructure);
            double reinLength = length;
            int index = 0;
            // Base row index from the routine. Its first block's origin fixes the bottom front of
            // the wall.
            index = Routines.Routines.GetBaseIndex(this.WallStructure);
            this.WallStructure.GeoPts.BottomFront.X = this.WallStructure.WallRows[index].Blocks[0].BlockOrigin.X;
            this.WallStructure.GeoPts.BottomFront.Y = this.WallStructure.WallRows[index].Blocks[0].BlockOrigin.Y;
            this.WallStructure.GeoPts.BottomBack.X = Routines.Routines.GetBottomBackX(this.WallStructure, index);
            // The bottom back drops below the front by sin(Tilt) times the base row length, so a
            // tilted base slopes down toward the back.
            this.WallStructure.GeoPts.BottomBack.Y = (float)((double)this.WallStructure.GeoPts.BottomFront.Y - Math.Sin(this.WallStructure.Geometry.Tilt) * this.WallStructure.WallRows[index].Length);
            Routines.Routines.GetBlockHeight();
            double secondRowLength;
            // Uses the second row's length when there is more than one row, and otherwise falls
            // back to the only row.
            if (this.WallStructure.WallRows.Count > 1) {
                secondRowLength = this.WallStructure.WallRows[1].Length;
            }
            else {
                secondRowLength = this.WallStructure.WallRows[0].Length;
            }
            double slopeTan = Math.Tan(this.WallStructure.Geometry.SlopeAngle);
            this.WallStructure.GeoPts.CalcBottomFront.X = this.WallStructure.GeoPts.BottomBack.X;
            this.WallStructure.GeoPts.CalcBottomFront.Y = this.WallStructure.GeoPts.BottomBack.Y;
            // The reinforcement end in wall coordinates sits one reinforcement length behind the
            // bottom front. At the top it is measured from GradeTopFront less the second row
            // length.
            this.WallStructure.GeoPts.ReinEndBottom.X = (float)((double)this.WallStructure.GeoPts.BottomFront.X + reinLength);
            this.WallStructure.GeoPts.ReinEndBottom.Y = this.WallStructure.GeoPts.BottomBack.Y;
            this.WallStructure.GeoPts.ReinEndTop.X = (float)((double)this.WallStructure.GeoPts.GradeTopFront.X + reinLength - secondRowLength);
            this.WallStructure.GeoPts.ReinEndTop.Y = this.WallStructure.GeoPts.GradeTop.Y;
            // The computed end is the reinforcement length itself, clamped so it never falls short
            // of the second row length. A length of 2.0 stays 2.0, while 0.2 with a 0.3 second row
            // becomes 0.3.
            this.WallStructure.GeoPts.CalcReinEndBottom.X = (float)reinLength;
            if (this.WallStructure.GeoPts.CalcReinEndBottom.X < (float)secondRowLength) {
                this.WallStructure.GeoPts.CalcReinEndBottom.X = (float)secondRowLength;
            }
            this.WallStructure.GeoPts.CalcReinEndBottom.Y = this.WallStructure.GeoPts.CalcBottomFront.Y;
            // Shifts the top end back by tan(face angle) times the wall height. With a face angle
            // of 0 the top end lies straight above the bottom end.
            this.WallStructure.GeoPts.CalcReinEndTop.X = (float)((double)this.WallStructure.GeoPts.CalcReinEndBottom.X + Math.Tan(this.WallStructure.ExternalEP.FFaceAngle) * this.WallStructure.Geometry.Ht);
            this.WallStructure.GeoPts.CalcReinEndTop.Y = this.WallStructure.GeoPts.ReinEndTop.Y;
            double faceAngle = externalEp.FFaceAngle;
            // Intersects a line at pi/2 minus the face angle with the slope. Its height above the
            // bottom back becomes the external local height, while the internal local height is
            // the wall height minus the given depth.
            this.WallStructure.GeoPts.CalcSlopeInt = externalEp.FindSlopeIntercept(this.WallStructure, Math.PI / 2.0 - faceAngle, false);
            this.WallStructure.InternalEP.FLocalHeight = this.WallStructure.Geometry.Ht - localHt;
            externalEp.FLocalHeight = this.WallStructure.GeoPts.CalcSlopeInt.Y - this.WallStructure.GeoPts.BottomBack.Y;
            this.WallStructure.GeoPts.CalcVertBack.X = this.WallStructure.GeoPts.ReinEndBottom.X;
            // When the slope runs past the top reinforcement end, the back vertical meets the
            // slope line. With tan 0.5, end X 3, toe X 1 and grade Y 2, that gives Y = 2 + 2 x 0.5
            // = 3. Otherwise it meets the crest level at SlopeOff.Y.
            if ((double)this.WallStructure.GeoPts.SlopeOff.X > (double)this.WallStructure.GeoPts.ReinEndTop.X) {
                this.WallStructure.GeoPts.CalcVertBack.Y = (float)((this.WallStructure.GeoPts.ReinEndBottom.X - this.WallStructure.GeoPts.SlopeToe.X) * slopeTan + (double)this.WallStructure.GeoPts.GradeTop.Y);
            }
            else {
                this.WallStructure.GeoPts.CalcVertBack.Y = this.WallStructure.GeoPts.SlopeOff.Y;
            }
        }

        /// <summary>
        /// Runs the reinforced analysis. New-calc mode sizes maximum grid spacing, minimum lengths
        /// and the grid layout, then checks sliding, overturning, eccentricity, bearing, shear and
        /// bending. Recalc mode reuses the existing layers and lengths. Both end with a static
        /// reaction pass and refreshed force and moment sums. The list parameter is not read; the
        /// wall's own reinforcing list is used. Returns true unless an exception is thrown.
        /// </summary>
        public override bool Calculate(TCalcMode calcMode, List<Reinforcing> _reinforcing) {
            this.CalcInitialize(this.Section, this.WallStructure);
            if (calcMode == TCalcMode.cmReCalc) {
                // Recalc mode rebuilds the wall rows before any checks run.
                this.ReBuildWall(this.WallStructure);
            }
            if (calcMode == TCalcMode.cmNewCalc) {
                // When the first row is under the height threshold, each available block is
                // overwritten with the matching entry in the same list, found by block type or,
                // without one, by long name. Blocks with no match stay as they are.
                if (this.WallStructure.WallRows[0].Height_M < 0.2) {
                    foreach (WallBlocks block in GlobalVar.BlocksAvailable) {
                        int blockIndex = ((block.Blktype != null) ? Routines.Routines.FindBlock(GlobalVar.BlockVendor.CompanyName, block.Blktype, GlobalVar.BlocksAvailable, true) : Routines.Routines.FindBlock(GlobalVar.BlockVendor.CompanyName, block.LongName, GlobalVar.BlocksAvailable, false));
                        if (blockIndex >= 0) {
                            block.Copy(GlobalVar.BlocksAvailable[blockIndex]);
                        }
                    }
                }
                double blockDepth = Routines.Routines.GetBlockDepth();
                double blockHeight = Routines.Routines.GetBlockHeight();
                // An override spacing is rounded to a whole number of block heights, so 0.5 with
                // 0.2-high blocks gives round(2.5) = 2 blocks, or 0.4, because Math.Round goes to
                // even.
                if (this.WallStructure.Geometry.OverrideSpacing) {
                    WMaxSpacing = Math.Round(this.WallStructure.Geometry.MaxGridSpacing / blockHeight) * blockHeight;
                }
                else {
                    // The default maximum spacing is twice the block depth, as a whole number of
                    // block heights, capped at the limit Util.ft_mt(8.0 / 3.0). If that limit over
                    // the block height rounds to 5 but 5 heights exceed it, 4 heights are used.
                    if (2.0 * blockDepth > Util.ft_mt(8.0 / 3.0)) {
                        int blockCount = (int)Math.Round(Util.ft_mt(8.0 / 3.0) / blockHeight);
                        WMaxSpacing = (double)blockCount * blockHeight;
                        if (WMaxSpacing > Util.ft_mt(8.0 / 3.0)) {
                            WMaxSpacing = (double)(blockCount - 1) * blockHeight;
                        }
                    }
                    else {
                        // Depth 0.3 and height 0.2 give round(3) x 0.2 = 0.6.
                        WMaxSpacing = (int)Math.Round(2.0 * blockDepth / blockHeight) * blockHeight;
                    }
                    // The spacing is then held to MaxGridSpacing in whole block heights. Height
                    // 0.3 and a 0.5 maximum round to 2 blocks, which is 0.6 and too large, so 1
                    // block (0.3) is used. It never drops below one block height.
                    if (WMaxSpacing > this.WallStructure.Geometry.MaxGridSpacing) {
                        int gridCount = (int)Math.Round(this.WallStructure.Geometry.MaxGridSpacing / blockHeight);
                        WMaxSpacing = (double)gridCount * blockHeight;
                        if (Math.Round(WMaxSpacing, 2) > this.WallStructure.Geometry.MaxGridSpacing && gridCount > 1) {
                            WMaxSpacing = (double)(gridCount - 1) * blockHeight;
                        }
                        if (WMaxSpacing < blockHeight) {
                            WMaxSpacing = blockHeight;
                        }
                    }
                    // For one vendor, four block heights become the spacing whenever they fit
                    // under MaxGridSpacing.
                    if (GlobalVar.BlockVendor.CompanyName == "Envirolok" && 4.0 * blockHeight < this.WallStructure.Geometry.MaxGridSpacing) {
                        WMaxSpacing = 4.0 * blockHeight;
                    }
                }
                Routines.Routines.InitializeGeogridLayers(this.Section, ref PrimGrid, ref SecGrid, ref ThirdGrid, ref ForthGrid, ref FifthGrid, ref IntermGrid);
                this.CalcCenterOfMassBlock();
                // A fixed length set on the geometry takes the place of the computed minimum
                // length.
                this.WallStructure.ResultData.FreinLength = this.SetMinimumReinforcementLength(this.WallStructure);
                if (this.Section.WallStructure.Geometry.FixedLen > 0.0) {
                    this.WallStructure.ResultData.FreinLength = this.Section.WallStructure.Geometry.FixedLen;
                }
                // Saves the seismic flag and switches it off, so base shear, the sliding and
                // overturning lengths and the grid layout are sized statically. It is restored
                // only around CalcSlidingRein and near the end.
                bool seismicOn = this.WallStructure.Seismic.SeismicOn;
                this.WallStructure.Seismic.SeismicOn = false;
                this.GetBaseShear();
                this.SetSlidingLength();
                this.SetOverturningLength();
                this.SetGeogridLayout();
                // The rest of the method reads the last reinforcing layer, so an empty layout
                // stops here with an exception.
                if (this.WallStructure.Reinforcing.Count == 0) {
                    throw new Exception("No Reinforcing has been calculated");
                }
                float y = this.WallStructure.Reinforcing[this.WallStructure.Reinforcing.Count - 1].ReinOrigin.Y;
                // Grid pressure is taken at a quarter of the last layer's height.
                // BaseGridReduction is that pressure over half that height, so Y 0.4 gives
                // pressure at 0.1 times 0.2.
                double quarterDepth = (double)y / 4.0;
                Results resultData = this.WallStructure.ResultData;
                double gridPressure = this.CalcGridPressure(quarterDepth, seismicOn);
                y = this.WallStructure.Reinforcing[this.WallStructure.Reinforcing.Count - 1].ReinOrigin.Y;
                resultData.BaseGridReduction = gridPressure * ((double)y / 2.0);
                // The first static pass uses the minimum length, for pullout. After sliding is
                // checked with seismic restored, a second static pass uses the last layer's length
                // for pullout and the base checks.
                this.CalcReactions(0.0, this.WallStructure.ResultData.FreinLength);
                this.CalcPullout(this.WallStructure);
                this.WallStructure.Seismic.SeismicOn = seismicOn;
                this.CalcSlidingRein();
                this.WallStructure.Seismic.SeismicOn = false;
                this.CalcReactions(0.0, this.WallStructure.Reinforcing[this.WallStructure.Reinforcing.Count - 1].Lngth);
                this.CalcPullout(this.WallStructure);
                this.CalcSliding();
                this.CalcOverturning();
                this.CalcEccentricity();
                this.CalcBearing(Routines.Routines.GetBaseLength(this.WallStructure));
                this.CalcShear();
                this.CalcBending();
                // Restores the seismic flag before the sliding length is set again. Any layer then
                // shorter than the required length is lengthened to it.
                this.WallStructure.Seismic.SeismicOn = seismicOn;
                this.SetSlidingLength();
                foreach (Reinforcing rein in this.WallStructure.Reinforcing) {
                    if (rein.Lngth < this.WallStructure.ResultData.FreinLength) {
                        rein.Lngth = this.WallStructure.ResultData.FreinLength;
                    }
                }
            }
            else {
                if (this.Section.WallStructure.Geometry.FixedLen > 0.0) {
                    this.WallStructure.ResultData.FreinLength = this.Section.WallStructure.Geometry.FixedLen;
                }
                // If the first layer has no length, every layer gets MinLh times the wall height.
                // With O7HDepth on, the last row's length is added and the sum rounded to one
                // decimal, so 0.7 x 3 + 0.3 = 2.4.
                if (this.WallStructure.Reinforcing.Count > 0 && this.WallStructure.Reinforcing[0].Lngth == 0.0) {
                    foreach (Reinforcing rein in this.WallStructure.Reinforcing) {
                        double lngth;
                        if (GlobalVar.Preferences.O7HDepth) {
                            lngth = Math.Round(this.WallStructure.Geometry.MinLh * this.WallStructure.Geometry.Ht + this.WallStructure.WallRows[this.WallStructure.WallRows.Count - 1].Length, 1);
                        }
                        else {
                            lngth = this.WallStructure.Geometry.MinLh * this.WallStructure.Geometry.Ht;
                        }
                        rein.Lngth = lngth;
                    }
                }
                if (this.WallStructure.Reinforcing.Count == 0) {
                    throw new Exception("No reinforcing, aborting calc");
                }
                // In recalc mode the design length is taken from the last layer.
                this.WallStructure.ResultData.FreinLength = this.WallStructure.Reinforcing[this.WallStructure.Reinforcing.Count - 1].Lngth;
                this.CalcSlidingRein();
                this.SetGeogridLayout();
                float y = this.WallStructure.Reinforcing[this.WallStructure.Reinforcing.Count - 1].ReinOrigin.Y;
                double quarterDepth = (double)y / 4.0;
                Results resultData = this.WallStructure.ResultData;
                double gridPressure = this.CalcGridPressure(quarterDepth, this.WallStructure.Seismic.SeismicOn);
                y = this.WallStructure.Reinforcing[this.WallStructure.Reinforcing.Count - 1].ReinOrigin.Y;
                resultData.BaseGridReduction = gridPressure * ((double)y / 2.0);
                this.CalcReactions(0.0, this.WallStructure.ResultData.FreinLength);
                // Seismic external, internal and tension checks run only with seismic on, after
                // the reactions for the current length.
                if (this.WallStructure.Seismic.SeismicOn) {
                    this.CalcSeismicExt();
                    this.CalcSeismicInt();
                    this.CalcSeismicTension();
                }
                this.GetBaseShear();
                this.CalcSliding();
                this.CalcOverturning();
                // With seismic on, pullout is also run after a static reaction pass. The flag is
                // then restored before the pullout call that follows.
                if (this.WallStructure.Seismic.SeismicOn) {
                    bool savedSeismicOn = this.WallStructure.Seismic.SeismicOn;
                    this.WallStructure.Seismic.SeismicOn = false;
                    this.CalcReactions(0.0, this.WallStructure.ResultData.FreinLength);
                    this.CalcPullout(this.WallStructure);
                    this.WallStructure.Seismic.SeismicOn = savedSeismicOn;
                }
                this.CalcPullout(this.WallStructure);
                this.CalcEccentricity();
                this.CalcBearing(Routines.Routines.GetBaseLength(this.WallStructure));
                this.CalcShear();
            }
            // Both branches compute the final reactions statically; the first only switches
            // seismic off for the call and restores it afterwards. The steps after it refresh the
            // force and moment sums without recomputing geometry, earth pressures or seismic
            // thrusts.
            if (this.WallStructure.Seismic.SeismicOn) {
                bool savedSeismicOn = this.WallStructure.Seismic.SeismicOn;
                this.WallStructure.Seismic.SeismicOn = false;
                this.CalcReactions(0.0, this.WallStructure.ResultData.FreinLength);
                this.WallStructure.Seismic.SeismicOn = savedSeismicOn;
            }
            else {
                this.CalcReactions(0.0, this.WallStructure.ResultData.FreinLength);
            }
            this.CalcWeights();
            this.CalcVerticals();
            this.CalcHorizontals();
            this.CalcLengths();
            this.CalcLengthsCenter();
            this.CalcMoments();
            this.CalcMomentsCenter();
            this.SumForces();
            this.SumMoments();
            this.SumMomentsCenter();
            return true;
        }

        /// <summary>
        /// Spreads the seismic internal load over the reinforcing layers. The total is the internal
        /// horizontal coefficient times the active wedge. Each layer gets its demand, the pullout
        /// and tension ratios built from it, and Tult_tn as that demand plus Tmax.
        /// </summary>
        public override void CalcSeismicTension() {
            double totalActiveWedgeForce = this.Section.WallStructure.Seismic.FKhint * Routines.Routines.ActiveWedge(this.Section.WallStructure);
            // In NHI mode each layer takes a share in proportion to its tributary depth from the
            // top (Ht minus Y), bounded by the midpoints to its neighbours. Depths 0.6, 1.4 and
            // 2.2 with Ht 3 give spans 1.0, 0.8 and 1.2. With BaseFriction the last span ends at
            // 2.6 instead of 3, so its 0.8 leaves part of the load with no layer.
            if (GlobalVar.Preferences.NhiDesign) {
                for (int i = 0; i < this.Section.WallStructure.Reinforcing.Count; i++) {
                    double upperDepth;
                    double lowerDepth;
                    // A single layer falls into this first branch, running from the top to the
                    // wall height or, with base friction, to the midpoint between its own depth
                    // and the wall height.
                    if (i == 0) {
                        lowerDepth = 0.0;
                        if (i < this.Section.WallStructure.Reinforcing.Count - 1) {
                            upperDepth = (this.Section.WallStructure.Geometry.Ht - (double)this.Section.WallStructure.Reinforcing[i + 1].ReinOrigin.Y + (this.Section.WallStructure.Geometry.Ht - (double)this.Section.WallStructure.Reinforcing[i].ReinOrigin.Y)) / 2.0;
                        }
                        else if (GlobalVar.BaseFriction) {
                            upperDepth = (this.Section.WallStructure.Geometry.Ht + (this.Section.WallStructure.Geometry.Ht - (double)this.Section.WallStructure.Reinforcing[i].ReinOrigin.Y)) / 2.0;
                        }
                        else {
                            upperDepth = this.Section.WallStructure.Geometry.Ht;
                        }
                    }
                    else if (i == this.Section.WallStructure.Reinforcing.Count - 1) {
                        lowerDepth = (this.Section.WallStructure.Geometry.Ht - (double)this.Section.WallStructure.Reinforcing[i].ReinOrigin.Y + (this.Section.WallStructure.Geometry.Ht - (double)this.Section.WallStructure.Reinforcing[i - 1].ReinOrigin.Y)) / 2.0;
                        if (GlobalVar.BaseFriction) {
                            upperDepth = (this.Section.WallStructure.Geometry.Ht + (this.Section.WallStructure.Geometry.Ht - (double)this.Section.WallStructure.Reinforcing[i].ReinOrigin.Y)) / 2.0;
                        }
                        else {
                            upperDepth = this.Section.WallStructure.Geometry.Ht;
                        }
                    }
                    else {
                        upperDepth = (this.Section.WallStructure.Geometry.Ht - (double)this.Section.WallStructure.Reinforcing[i + 1].ReinOrigin.Y + (this.Section.WallStructure.Geometry.Ht - (double)this.Section.WallStructure.Reinforcing[i].ReinOrigin.Y)) / 2.0;
                        lowerDepth = (this.Section.WallStructure.Geometry.Ht - (double)this.Section.WallStructure.Reinforcing[i].ReinOrigin.Y + (this.Section.WallStructure.Geometry.Ht - (double)this.Section.WallStructure.Reinforcing[i - 1].ReinOrigin.Y)) / 2.0;
                    }
                    // The demand is (wedge force + FPif + FPidl + FPidl2) / Ht times the span, so
                    // the spans add to Ht only when base friction is off.
                    this.Section.WallStructure.Reinforcing[i].Tmd = (totalActiveWedgeForce + this.Section.WallStructure.InternalEP.FPif + this.Section.WallStructure.InternalEP.FPidl + this.Section.WallStructure.InternalEP.FPidl2) / this.Section.WallStructure.Geometry.Ht * (upperDepth - lowerDepth);
                    this.Section.WallStructure.Reinforcing[i].Srt_po = this.Section.WallStructure.Reinforcing[i].Tmd / this.Section.WallStructure.Reinforcing[i].Rc;
                    this.Section.WallStructure.Reinforcing[i].Srt_tn = this.Section.WallStructure.Reinforcing[i].Tmd * this.Section.WallStructure.Reinforcing[i].RF_d * this.Section.WallStructure.Reinforcing[i].RF_id / this.Section.WallStructure.Reinforcing[i].Rc;
                    this.Section.WallStructure.Reinforcing[i].Tult_tn = this.Section.WallStructure.Reinforcing[i].Tmd + this.Section.WallStructure.Reinforcing[i].Tmax;
                }
                return;
            }
            // Outside NHI mode the load (without FPidl2) is split evenly between layers, so three
            // layers each take a third. An empty list does nothing here.
            for (int j = 0; j < this.Section.WallStructure.Reinforcing.Count; j++) {
                this.Section.WallStructure.Reinforcing[j].Tmd = (totalActiveWedgeForce + this.Section.WallStructure.InternalEP.FPif + this.Section.WallStructure.InternalEP.FPidl) / (double)this.Section.WallStructure.Reinforcing.Count;
                this.Section.WallStructure.Reinforcing[j].Srt_tn = this.Section.WallStructure.Reinforcing[j].Tmd * this.Section.WallStructure.Reinforcing[j].RF_d * this.Section.WallStructure.Reinforcing[j].RF_id;
                this.Section.WallStructure.Reinforcing[j].Srt_po = this.Section.WallStructure.Reinforcing[j].Tmd / this.Section.WallStructure.Reinforcing[j].Rc;
                this.Section.WallStructure.Reinforcing[j].Srt_cn = this.Section.WallStructure.Reinforcing[j].Tmd / this.Section.WallStructure.Reinforcing[j].Rc;
                this.Section.WallStructure.Reinforcing[j].Tult_tn = this.Section.WallStructure.Reinforcing[j].Tmd + this.Section.WallStructure.Reinforcing[j].Tmax;
            }
        }

        /// <summary>
        /// New-calc mode stacks block rows to the wall height and tries a gravity design. When that
        /// fails, is forced, or its result is not returned early, it designs with reinforcement.
        /// Either mode then reduces per-layer safety factors to wall-wide minimums and totals
        /// pullout.
        /// </summary>
        public override void Layout(TCalcMode calc) {
            if (calc == TCalcMode.cmNewCalc) {
                // With exactly one block type, its height is used. Otherwise the first block's
                // height is used unless its type starts with "C", in which case the second block's
                // height is used.
                double blockHeight = ((GlobalVar.BlocksAvailable.Count != 1) ? ((GlobalVar.BlocksAvailable[0].Blktype!.Substring(0, 1) != "C") ? GlobalVar.BlocksAvailable[0].Height_M : GlobalVar.BlocksAvailable[1].Height_M) : GlobalVar.BlocksAvailable[0].Height_M);
                int rowCount = 0;
                bool isExternal = false;
                // Row count is the height left after the top unit, over the block height, rounded
                // by Convert.ToInt32 to the nearest whole number. Ht 2.0, top unit 0.15 and blocks
                // 0.2 give 9.25, so 9 rows. The 0.05 left over adds a row when it exceeds
                // CapOffset.
                if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 10, "ULTRABLOCK")) {
                    if (GlobalVar.CapBlocks.Count > 0) {
                        rowCount = Convert.ToInt32((this.Section.WallStructure.Geometry.Ht - GlobalVar.CapBlocks[0].Height_M) / blockHeight);
                        // For this vendor with caps, the row count is not raised. Instead the flag
                        // records whether the leftover is within CapOffset, and that later decides
                        // between a cap and a face block on top.
                        isExternal = !(this.Section.WallStructure.Geometry.Ht - (blockHeight * (double)rowCount + GlobalVar.CapBlocks[0].Height_M) > this.WallStructure.Geometry.CapOffset);
                    }
                    else {
                        rowCount = Convert.ToInt32((this.Section.WallStructure.Geometry.Ht - GlobalVar.FaceBlocks[0].Height_M) / blockHeight);
                        if (this.Section.WallStructure.Geometry.Ht - (blockHeight * (double)rowCount + GlobalVar.FaceBlocks[0].Height_M) > this.WallStructure.Geometry.CapOffset) {
                            rowCount++;
                            isExternal = true;
                        }
                    }
                }
                else if (GlobalVar.CapBlocks.Count > 0) {
                    rowCount = Convert.ToInt32((this.Section.WallStructure.Geometry.Ht - GlobalVar.CapBlocks[0].Height_M) / blockHeight);
                    if (this.Section.WallStructure.Geometry.Ht - (blockHeight * (double)rowCount + GlobalVar.CapBlocks[0].Height_M) > this.WallStructure.Geometry.CapOffset) {
                        rowCount++;
                    }
                }
                else {
                    rowCount = Convert.ToInt32((this.Section.WallStructure.Geometry.Ht - blockHeight) / blockHeight);
                    if (this.Section.WallStructure.Geometry.Ht - (blockHeight * (double)rowCount + blockHeight) > this.WallStructure.Geometry.CapOffset) {
                        rowCount++;
                    }
                }
                // The top row sits at rowCount block heights. Each row below steps down one block
                // height, and values under the tolerance snap to 0 so the base lands exactly at
                // zero.
                double rowTop = (float)((double)rowCount * blockHeight);
                Row row = new Row();
                row.Blocks = new List<BlockRec>();
                if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 10, "ULTRABLOCK")) {
                    if (isExternal) {
                        if (GlobalVar.CapBlocks.Count > 0) {
                            // The cap is kept on top only if the leftover is under half a face
                            // block height; otherwise a face block goes there.
                            if (this.Section.WallStructure.Geometry.Ht - ((double)rowCount * blockHeight + GlobalVar.CapBlocks[0].Height_M) < GlobalVar.FaceBlocks[0].Height_M / 2.0) {
                                row.Blocks.Add(new WallBlocks(GlobalVar.CapBlocks[0]));
                            }
                            else {
                                row.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
                            }
                        }
                        else {
                            row.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
                        }
                    }
                    else {
                        row.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
                    }
                }
                else if (GlobalVar.CapBlocks.Count > 0) {
                    row.Blocks.Add(new WallBlocks(GlobalVar.CapBlocks[0]));
                }
                else {
                    row.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
                }
                this.Section.WallStructure.WallRows.Add(row);
                this.Section.WallStructures.Add(this.WallStructure);
                if (GlobalVar.CapBlocks.Count > 0) {
                    // Each origin's X is its height times tan(Alpha - pi/2), so rows set back in
                    // proportion to height, and an Alpha of pi/2 gives no setback.
                    this.WallStructure.WallRows[0].Blocks[0].BlockOrigin = new PointF((float)(rowTop * Math.Tan(this.WallStructure.Geometry.Alpha - Math.PI / 2.0)), (float)rowTop);
                }
                else {
                    this.WallStructure.WallRows[0].Blocks[0].BlockOrigin = new PointF((float)(rowTop * Math.Tan(this.WallStructure.Geometry.Alpha - Math.PI / 2.0)), (float)rowTop);
                }
                this.WallStructure.WallRows[0].Blocks[0].Vendor = row.Blocks[0].Vendor;
                this.WallStructure.WallRows[0].CopyBlock(row.Blocks[0]);
                rowTop -= (float)blockHeight;
                // Builds rowCount face-block rows under the top one, giving rowCount + 1 rows in
                // all, with the last at the base.
                for (int i = 1; i <= rowCount; i++) {
                    row = new Row();
                    row.Blocks = new List<BlockRec>();
                    row.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
                    if (rowTop < GlobalVar.Tolerance) {
                        rowTop = 0.0;
                    }
                    row.Blocks[0].BlockOrigin = new PointF((float)(rowTop * Math.Tan(this.WallStructure.Geometry.Alpha - Math.PI / 2.0)), (float)rowTop);
                    this.WallStructure.WallRows.Add(row);
                    this.Section.WallStructures.Add(this.WallStructure);
                    this.WallStructure.WallRows[i].Blocks[0].Vendor = row.Blocks[0].Vendor;
                    this.WallStructure.WallRows[i].CopyBlock(row.Blocks[0]);
                    rowTop -= (float)blockHeight;
                }
                // Design height is the wall height less the base row's origin height.
                this.WallStructure.Geometry.DesignHt = this.WallStructure.Geometry.Ht - (double)this.WallStructure.WallRows[this.Section.WallStructure.WallRows.Count - 1].BlockOrigin.Y;
                this.WallStructure.BlkVendor = GlobalVar.BlockVendor.CompanyName;
                this.WallStructure.GrdVendor = GlobalVar.GridVendor;
                Design? design = null;
                // The gravity design class follows the section's design method.
                // GravityAASHTO_17th_Ed is used for this method.
                switch (this.Section.DesignMethod) {
                    case TDesignMethod.AASHTO_17th_Ed:
                        design = new GravityAASHTO_17th_Ed(this.Section);
                        break;
                    case TDesignMethod.LRFD_6th_Ed:
                        design = new Gravity_LRFD_6th_Ed(this.Section);
                        break;
                    case TDesignMethod.LRFD_7th_Ed:
                        design = new Gravity_LRFD_7th_Ed(this.Section);
                        break;
                    case TDesignMethod.CAN_CSA_S6_6th_Ed:
                        design = new GravityCsa_LRFD_6th_Ed(this.Section);
                        break;
                    case TDesignMethod.LRFD_9th_Ed_App_B:
                        design = new Gravity_LRFD_9th_Ed_App_B(this.Section);
                        break;
                }
                bool gravityPasses = design!.Calculate(TCalcMode.cmNewCalc);
                // Forced reinforcing or a failed base-to-height check overrides a passing gravity
                // result.
                if (this.Section.ForceReinforcing || !Routines.Routines.CheckBaseToHeight(this.Section.WallStructure)) {
                    gravityPasses = false;
                }
                if (gravityPasses && !Routines.Routines.ReturnValueBaskets()) {
                    return;
                }
                // Clearing GlobalVar.Gravity switches CalcEarthForces to its reinforced
                // failure-plane branch before the layers are updated and designed.
                GlobalVar.Gravity = false;
                foreach (Reinforcing theReinforcing in this.Section.WallStructure.Reinforcing) {
                    Routines.Routines.UpdateReinforcing(theReinforcing);
                }
                this.WallStructure.CalcMode = TCalcMode.cmNewCalc;
                // Runs a new calc to size the layers, checks the wall top, then recalculates with
                // the resulting layout.
                this.Calculate(TCalcMode.cmNewCalc, this.Section.WallStructure.Reinforcing);
                Routines.Routines.CheckTopOfWall(this.Section, this.Section.WallStructure);
                this.Section.WallStructure.CalcMode = TCalcMode.cmReCalc;
                this.Calculate(TCalcMode.cmReCalc, this.Section.WallStructure.Reinforcing);
            }
            else {
                Routines.Routines.CheckTopOfWall(this.Section, this.Section.WallStructure);
                this.Section.WallStructure.CalcMode = TCalcMode.cmReCalc;
                this.Calculate(TCalcMode.cmReCalc, this.Section.WallStructure.Reinforcing);
            }
            // Each safety factor below starts at 1000 so that the first layer's value replaces it.
            // Pullout totals start at zero.
            this.CalcGeometry(this.WallStructure.Geometry.Ht);
            this.Section.WallStructure.OFoS.SlidingRein = 1000.0;
            this.Section.WallStructure.OFoS.ConnPeak = 1000.0;
            this.Section.WallStructure.OFoS.Pullout = 1000.0;
            this.Section.WallStructure.seisOFoS.SlidingRein = 1000.0;
            this.Section.WallStructure.seisOFoS.SlidingReinPae = 1000.0;
            this.Section.WallStructure.seisOFoS.SlidingReinPir = 1000.0;
            this.Section.WallStructure.TotalPullout = 0.0;
            this.Section.WallStructure.TotalPulloutS = 0.0;
            for (int j = 0; j < this.Section.WallStructure.Reinforcing.Count; j++) {
                if (this.Section.WallStructure.Reinforcing[j].OFoS.SlidingRein < this.Section.WallStructure.OFoS.SlidingRein) {
                    this.Section.WallStructure.OFoS.SlidingRein = this.Section.WallStructure.Reinforcing[j].OFoS.SlidingRein;
                }
                // Seismic factors are gathered only with seismic on, and layers without seismic
                // results are skipped.
                if (this.Section.WallStructure.Seismic.SeismicOn) {
                    if (this.Section.WallStructure.Reinforcing[j].SeisOFoS != null && this.Section.WallStructure.Reinforcing[j].SeisOFoS.SlidingRein < this.Section.WallStructure.seisOFoS.SlidingRein) {
                        this.Section.WallStructure.seisOFoS.SlidingRein = this.Section.WallStructure.Reinforcing[j].SeisOFoS.SlidingRein;
                    }
                    if (this.Section.WallStructure.Reinforcing[j].SeisOFoS != null && this.Section.WallStructure.Reinforcing[j].SeisOFoS.SlidingReinPae < this.Section.WallStructure.seisOFoS.SlidingReinPae) {
                        this.Section.WallStructure.seisOFoS.SlidingReinPae = this.Section.WallStructure.Reinforcing[j].SeisOFoS.SlidingReinPae;
                    }
                    if (this.Section.WallStructure.Reinforcing[j].SeisOFoS != null && this.Section.WallStructure.Reinforcing[j].SeisOFoS.SlidingReinPir < this.Section.WallStructure.seisOFoS.SlidingReinPir) {
                        this.Section.WallStructure.seisOFoS.SlidingReinPir = this.Section.WallStructure.Reinforcing[j].SeisOFoS.SlidingReinPir;
                    }
                }
                // Pullout safety skips intermediate layers, but every layer, intermediate ones
                // included, adds to both pullout totals.
                if (!this.Section.WallStructure.Reinforcing[j].Intermediate && this.Section.WallStructure.Reinforcing[j].Pullout / this.Section.WallStructure.Reinforcing[j].Tmax_po < this.Section.WallStructure.OFoS.Pullout) {
                    this.Section.WallStructure.OFoS.Pullout = this.Section.WallStructure.Reinforcing[j].Pullout / this.Section.WallStructure.Reinforcing[j].Tmax_po;
                }
                this.Section.WallStructure.TotalPullout += this.Section.WallStructure.Reinforcing[j].Pullout;
                this.Section.WallStructure.TotalPulloutS += this.Section.WallStructure.Reinforcing[j].SPullout;
                // Under this method the connection ratio is scaled by the connection peak factor
                // IFoS.ConnPeak; other methods use connection over Tmax alone.
                double connRatio = ((this.Section.DesignMethod == TDesignMethod.AASHTO_17th_Ed) ? (this.WallStructure.Reinforcing[j].Conn * this.WallStructure.IFoS.ConnPeak / this.WallStructure.Reinforcing[j].Tmax) : (this.WallStructure.Reinforcing[j].Conn / this.WallStructure.Reinforcing[j].Tmax));
                if (connRatio < this.Section.WallStructure.OFoS.ConnPeak) {
                    this.Section.WallStructure.OFoS.ConnPeak = connRatio;
                }
            }
            // When the preference is set, base shear computed from Vert[1] is added to both
            // pullout totals.
            if (GlobalVar.Preferences.BlockShearInTotalPullout) {
                this.Section.WallStructure.TotalPullout += this.Section.WallStructure.GetBaseShear(this.WallStructure.ResultData.Vert[1]);
                this.Section.WallStructure.TotalPulloutS += this.Section.WallStructure.GetBaseShear(this.WallStructure.ResultData.Vert[1]);
            }
        }
    }
}
