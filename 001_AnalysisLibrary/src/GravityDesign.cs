using System.Collections.Generic;
using AnalysisLibrary.Routines;
using static AnalysisLibrary.Routines.Routines;

namespace AnalysisLibrary
    {
    public partial class GravityDesign : WallDesign
        {
        public GravityDesign()
            {
            }

        public GravityDesign(Section section) : base(section)
            {
            // GlobalVar.Gravity is shared by every design. The parameterless constructor leaves it
            // as it was.
            GlobalVar.Gravity = true;
            }

        ~GravityDesign()
            {
            }

        /// <summary>
        /// 	//    Get the height of the lowest cap for the 
        /// cap:wall analysis in two pass mode (used in SetFaceAngle() and wherever)
        /// CP-32 sections don't have a cap the smallest block height is used
        /// not very nice, but we want the smallest non-4" high cap, who knows how they did it, all the 
        /// data we have are in the bmat files, with a possibly different definition.
        /// </summary>
        /// <returns></returns>
        public List<double> GetCapHt()
            {
            // Capacity 0 only sizes the backing array. With no BlocksAvailable the list is
            // returned empty.
            var capHt = new List<double>(0);
            var found = false; //  no cap so far
            // Gathers every block whose type starts with an upper-case "C", so several cap heights
            // can come back. Substring(0, 1) throws on an empty Blktype.
            foreach (var eachBlock in GlobalVar.BlocksAvailable)
                {
                // get all cap block heights
                if (eachBlock.Blktype.Substring(0, 1) == "C")
                    {
                    capHt.Add(eachBlock.Height_M);
                    found = true;
                    }
                }
            // With no cap, the result holds exactly one height. The first block seeds it, and
            // every later "F" block overwrites it, so the last "F" block in the list wins.
            if (!found)
                {
                // no cap in this system
                foreach (var eachBlock in GlobalVar.BlocksAvailable)
                    {
                    if (capHt.Count == 0)
                        {
                        capHt.Add(eachBlock.Height_M);
                        continue;
                        }
                    if (eachBlock.Blktype.Substring(0, 1) == "F")
                        {
                        capHt[0] = eachBlock.Height_M;
                        }
                    }
                }

            return capHt;
            }

        public virtual void CalcInitialize(Section section, WallStructure wallStructure)
            {
            // Points both earth-pressure objects, and the leveling-pad variant, at this section
            // and structure. The internal failure angles are reset to zero before a new
            // calculation.
            WallStructure = wallStructure;

            WallStructure.ExternalEP.Section = section;
            WallStructure.ExternalEP.WallStructure = wallStructure;
            WallStructure.ExternalEP_lvlpad.Section = section;
            WallStructure.ExternalEP_lvlpad.WallStructure = wallStructure;

            WallStructure.InternalEP.Section = section;
            WallStructure.InternalEP.WallStructure = wallStructure;
            WallStructure.InternalEP.FRho = 0.0;
            WallStructure.InternalEP.FRho_S = 0.0;
            }

        public virtual void SetupSeismic()
            {
            }


        public double CalcKhd(WallStructure wallStructure)
            {
            // Example: kmax 0.16 and Displacement 0.01 give a ratio of 16, and 16^0.25 = 2, so
            // 0.740 * 0.16 * 2 = 0.2368. A zero Displacement yields infinity, and a negative ratio
            // makes Pow return NaN.
            return 0.740 * wallStructure.Seismic.kmax *
                System.Math.Pow(wallStructure.Seismic.kmax / wallStructure.Seismic.Displacement, 0.25);
            }

        /// <summary>
        ///     For 3-in-1 walls, there can be more than one slope, hence use each 
        /// slope for the keyway. The critical situation could be that from the back face of the 
        /// second row, hence set on a per row wall active.
        /// This routine provides the slope angle of the face.
        /// Was Sub FaceAngle
        /// Calculated on the fly when Elev > or &lt; Ht
        /// </summary>
        /// <param name="levelingPad"></param>
        /// <returns></returns>
        public virtual double SetFaceAngle(string method, bool levelingPad)
            {
            double FaceAngle = 0;

            var isConcreteCap = false;
            if (WallStructure.WallRows[0].Blocks[0].Blktype.Substring(0, 1) == "C")
                isConcreteCap = true; //  has concrete cap

            var firstRowLength = 0.0; //  depth or length exposed above ground
            var max_k_depth = GetBaseIndex(WallStructure); // this is the number of terraces
            var multiple_depths = IsMultiDepth(WallStructure, max_k_depth);

            // This returns before the VertInterface clamp below, so a negative Batter + Tilt comes
            // back unchanged.
            if (!multiple_depths)
                {
                return WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt;
                }

            // multiple footprints have different points for the geometry to consider
            if (isConcreteCap && WallStructure.WallRows.Count > 0)
                firstRowLength = WallStructure.WallRows[1].Length;
            else
                firstRowLength = WallStructure.WallRows[0].Length;


            if (WallStructure.WallRows.Count == 0)
                {
                return WallStructure.Geometry.Batter;
                }
            else if (WallStructure.WallRows.Count == 1)
                { // single row e.g. swamp
                if (WallStructure.Geometry.Tilt > 0)
                    return WallStructure.Geometry.Tilt;
                else
                    return 0;
                }
            else
                { // multiRow
                // block counts couldn't be used, as the SetWallToRow changes them 
                // along with the row count each time a height is checked
                // Block counts use GlobalVar.FaceBlockTimes
                // calculate kTimes to get the rows
                // (height of base block if levelling pad,
                // (block height-backColumn offset) if base timber block, 
                //  else just block height, ie the wall base)


                var k_times = GetWallBlockCount(max_k_depth, WallStructure);

                // Vertical run used by the DesignHt < Ht branch, counted in face blocks.
                var tiltDisp = GlobalVar.FaceBlockHeight * k_times;
                var capOffSet = TopOffset(WallStructure);

                var dispToKeyway = WallStructure.GeoPts.GradeTop.Y - capOffSet;
                // Back edge of the first non-cap row (origin X plus depth), which the line from
                // BottomBack is drawn to.
                var rowBackX = WallStructure.WallRows[0].Blocks[0].Blktype[0] == 'C'
                    ? WallStructure.WallRows[1].Blocks[0].BlockOrigin.X + WallStructure.WallRows[1].Blocks[0].Depth_M
                    : WallStructure.WallRows[0].Blocks[0].BlockOrigin.X + WallStructure.WallRows[0].Blocks[0].Depth_M;

                if (WallStructure.WallRows[0].Blocks[0].Blktype[0] != 'C')
                    {
                    // When the lowest non-cap row is deeper than the next, the next row's depth
                    // alone gives rowBackX. The keyway drop is reduced by the first row's
                    // height.
                    if (WallStructure.WallRows[0].Blocks[0].Depth_M > WallStructure.WallRows[1].Blocks[0].Depth_M)
                        {
                        rowBackX = WallStructure.WallRows[1].Blocks[0].BlockOrigin.X + WallStructure.WallRows[1].Blocks[0].Depth_M;
                        dispToKeyway -=
                                WallStructure.WallRows[0].Blocks[0].Height_M; // back drops on the row of depth 2 for 3-in-1
                        }
                    }

                // Each Atan below takes horizontal over vertical, so the angle is measured from
                // vertical in radians. A zero denominator gives plus or minus pi/2, or NaN for
                // 0/0.
                if (GTE(WallStructure.Geometry.DesignHt, WallStructure.Geometry.Ht))
                    {
                    // The first and last branches use the same expression. The middle one measures
                    // from the back bottom of the leveling pad instead.
                    if (WallStructure.WallRows.Count > 1 &&
                        !GetCalcLevelingPad(WallStructure) &&
                        EQ(WallStructure.WallRows[WallStructure.WallRows.Count - 1].Length, firstRowLength))
                        FaceAngle = System.Math.Atan((rowBackX - WallStructure.GeoPts.BottomBack.X) /
                                              (dispToKeyway -
                                               rowBackX * System.Math.Sin(WallStructure.Geometry.Tilt) -
                                               WallStructure.GeoPts.BottomBack.Y));
                    else if (GetCalcLevelingPad(WallStructure))
                        {
                        // use the bottom of the concrete pad instead of keyway for the forces
                        if (GlobalVar.Preferences.ForcesToBaseOfConcretePad && WallStructure.Geometry.DesignHt > WallStructure.Geometry.Ht)
                            {
                            FaceAngle = System.Math.Atan((WallStructure.GeoPts.GradeTop.X - WallStructure.GeoPts.BottomBackLvlPd.X)
                                / (dispToKeyway - WallStructure.GeoPts.BottomBackLvlPd.Y));
                            }
                        else
                            {
                            FaceAngle = System.Math.Atan( (WallStructure.GeoPts.GradeTop.X - WallStructure.GeoPts.BottomBackLvlPd.X) 
                                / (dispToKeyway - WallStructure.GeoPts.BottomBackLvlPd.Y));
                            }

                        }
                    else
                        FaceAngle = System.Math.Atan((rowBackX - WallStructure.GeoPts.BottomBack.X) /
                                              (dispToKeyway -
                                               rowBackX * System.Math.Sin(WallStructure.Geometry.Tilt) -
                                               WallStructure.GeoPts.BottomBack.Y));
                    }
                else
                    {
                    if (max_k_depth == 0)
                        FaceAngle = 0.0 + WallStructure.Geometry.Tilt;
                    else
                        {
                        // Back edge of the deepest terrace row.
                        var terraceBackX = WallStructure.WallRows[max_k_depth].Blocks[0].BlockOrigin.X + WallStructure.WallRows[max_k_depth].Length;
                        // For GravixUnit walls the cap offset is taken off the vertical run before
                        // the angle is taken.
                        if (GravixUnit(WallStructure))
                            tiltDisp -= capOffSet;

                        // Rounded to 6 decimal places of a radian.
                        FaceAngle = System.Math.Round(System.Math.Atan((WallStructure.GeoPts.GradeTop.X - terraceBackX) / tiltDisp), 6);
                        }
                    }
                }

            // With a vertical interface the face angle is never negative, so -0.02 becomes 0.
            if (Section.VertInterface)
                {
                if (FaceAngle < 0) // so we don't create a negative inclination
                    FaceAngle = 0.0;
                }

            return FaceAngle;
            }

        private bool IsMultiDepth(WallStructure wallStructure, int depthIdx)
            {
            // In the case of wall rows makeup [0] cap, [1] front/base timber, [2] row greater than [1] back depth 
            // then the footprint doesn't have timber drops. Hence last row use front / timber footprint for earth pressure

            var IsStepped = false;

            var frontMostdepth = 0.0;
            for (var i = 0; i < depthIdx; i++)
                {
                // Caps are matched case-insensitively here, unlike the "C" tests in GetCapHt and
                // SetFaceAngle.
                if (i == 0 && char.ToUpper(wallStructure.WallRows[i].Blocks[0].Blktype[0]) == 'C') // skip caps
                    continue;
                if (i == 1)
                    if (char.ToUpper(wallStructure.WallRows[i].Blocks[0].Blktype[0]) == 'F') // handle alternative spellings for timber
                    frontMostdepth = wallStructure.WallRows[i].Blocks[0].Depth_M;
                // frontMostdepth stays 0 unless row 1 is an "F" block. So any examined non-cap row
                // of positive depth before that makes the wall stepped. A depthIdx of 0 returns
                // false.
                if (wallStructure.WallRows[i].Blocks[0].Depth_M > frontMostdepth)
                    {
                    IsStepped = true; // !! don't use Me.Section.MultiDepth, we are concerned with this wall, not the section
                    break;
                    }
                }

            return IsStepped;
            }

        internal double SetMultDepth(double phi, double phiStone, bool insideGravelZone)
            {
            double deltaExt = 0;

            GetEarthPressureExternal(WallStructure);
            // Only ever sets MultiDepth to true; a previous true is not cleared here.
            if (GlobalVar.BlocksAvailable[0].MultiDepth)
                Section.MultiDepth = true;

            if (WallStructure.SelectFill)
                {
                // Example with phi 30 and phiStone 36: inside the gravel zone delta is 27, and
                // outside it is min(30, 27) = 27. With phi 25 the outside value is 25.
                if (insideGravelZone)
                    deltaExt = 0.75 * phiStone;
                else
                    deltaExt = System.Math.Min(phi, 0.75 * phiStone);
                }
            else if (WallStructure.CrushStoneOverBlock)
                deltaExt = System.Math.Min(phi, 0.75 * phiStone);
            else
                deltaExt = 0.75 * phi;

            return deltaExt;
            }


        /// <summary>
        /// 	 //       Select Limit application for Gravity is different to CTPWALL_DAMWALL, as we need to recalculate the 
        /// critical angle based on this value, for this and the special stepped situations
        /// </summary>
        public virtual double CalcDeltaExternal(double phiRetained, double phiStone, bool insideGravelZone)
            {
            double deltaExt = 0;

            EarthPressure external_EP = GetEarthPressureExternal(WallStructure);
            // set on a per wall basis, faceAngle changes with pass count

            if (external_EP.FFaceAngle == WallStructure.Geometry.Batter + Section.WallStructure.Geometry.Tilt
                || external_EP.FFaceAngle >= 0.0)
                {
                // 2f / 3f is a float quotient, about 0.6666667, widened to double. Example: FPhi
                // 30 and phiStone 36 give min(30, 24) = 24.
                if (WallStructure.CrushStoneOverBlock || WallStructure.SelectFill)
                    deltaExt = System.Math.Min(external_EP.FPhi, 2f / 3f * phiStone);
                else
                    deltaExt = 2f / 3f * external_EP.FPhi;
                return deltaExt;
                }


            // Reached only when FFaceAngle is negative and not exactly Batter + Tilt. Only this
            // path uses phiRetained and the gravel-zone flag.
            return SetMultDepth(phiRetained, phiStone, insideGravelZone);
            }

        /// <summary>
        ///     calcEarthForces()
        /// 
        /// </summary>
        public override void CalcEarthForces(WallStructure wallStructure)
            {
            EarthPressure eP = GetEarthPressureExternal(wallStructure);

            if (wallStructure.SelectFill || wallStructure.TopDesignCheck)
                {
                // determine the geometry of the specified internal soil FRho/FRho_S and resultant phi
                double rho = 0;
                // The first pass uses the internal (select) soil to place the failure plane.
                // FGammaSub is the saturated unit weight less water.
                eP.FPhi = wallStructure.InternalSoil.Phi;
                eP.FCoh = wallStructure.InternalSoil.Coh;
                eP.FGamma = wallStructure.InternalSoil.Gamma;
                eP.FGammaSub = wallStructure.InternalSoil.GammaSat - GlobalVar.GammaWater;

                if (GlobalVar.Preferences.SpecDelta)
                    {
                    eP.FDelta = GlobalVar.Preferences.Delta * eP.FPhi;
                    }
                else if (eP.DoTrialWedge(true))
                    {
                    eP.CalcMaxPa(Section, wallStructure);
                    if (wallStructure.Seismic.SeismicOn)
                        rho = eP.FRho_S;
                    else
                        rho = eP.FRho;
                    }
                else
                    {
                    rho = eP.CalcFailurePlane(wallStructure, wallStructure.Geometry, false);
                    }

                // could be internal surface, but not match external surface
                var external_point = Util.FindSlopeIntercept(wallStructure, wallStructure.Geometry.DesignHt, rho);
                var internal_point = Util.FindGravelSlopeIntercept(wallStructure, wallStructure.Geometry.Ht,
                    wallStructure.InternalSoil.CrushedStoneAngle);
                // The wedge lies inside the gravel zone when the crushed-stone boundary meets the
                // surface at or beyond the failure plane.
                var insideGravelZone = internal_point.X >= external_point.X;


                // In this branch Rankine takes precedence over a specified delta. In the
                // external-only branch below, a specified delta wins.
                if (GlobalVar.Preferences.RankineDesign)
                    eP.FDelta = CalcEquivalentSlopeAngle(WallStructure, false);
                else if (wallStructure.TopDesignCheck)
                    eP.FDelta = 2f / 3f * wallStructure.InternalSoil.Phi;
                else if (GlobalVar.Preferences.SpecDelta)
                    eP.FDelta = GlobalVar.Preferences.Delta * eP.FPhi;
                else
                    eP.FDelta = CalcDeltaExternal(wallStructure.ExternalSoil.Phi, eP.FPhi, insideGravelZone);

                // The second wedge pass uses the delta just chosen to re-place the failure plane.
                if (eP.DoTrialWedge(false))
                    {
                    eP.CalcMaxPa(Section, wallStructure);
                    if (wallStructure.Seismic.SeismicOn)
                        rho = eP.FRho_S;
                    else
                        rho = eP.FRho;
                    }
                else
                    {
                    rho = eP.CalcFailurePlane(wallStructure, wallStructure.Geometry, false);
                    }

                external_point = Util.FindSlopeIntercept(wallStructure, wallStructure.Geometry.DesignHt, rho);
                internal_point = Util.FindGravelSlopeIntercept(wallStructure, wallStructure.Geometry.Ht,
                    wallStructure.InternalSoil.CrushedStoneAngle);
                // When the failure plane reaches the surface at or beyond the gravel boundary, the
                // external soil governs. Phi, cohesion, unit weights and delta are then replaced.
                // TopDesignCheck keeps the internal soil.
                if (external_point.X >= internal_point.X && !wallStructure.TopDesignCheck)
                    {
                    // well outside specified geometry, we have to do it all over again for the external geometry
                    eP.FPhi = wallStructure.ExternalSoil.Phi;
                    eP.FCoh = wallStructure.ExternalSoil.Coh;
                    eP.FGamma = wallStructure.ExternalSoil.Gamma;
                    eP.FGammaSub = wallStructure.ExternalSoil.GammaSat - GlobalVar.GammaWater;

                    if (GlobalVar.Preferences.SpecDelta)
                        eP.FDelta = GlobalVar.Preferences.Delta * eP.FPhi;
                    else if (wallStructure.CrushStoneOverBlock || wallStructure.SelectFill)
                        eP.FDelta =
                            CalcDeltaExternal(eP.FPhi, wallStructure.InternalSoil.Phi, false); // no gravel envelope
                    else
                        eP.FDelta = CalcDeltaExternal(eP.FPhi, eP.FPhi, false); // no gravel envelope
                    }
                }
            else
                {
                eP.FPhi = wallStructure.ExternalSoil.Phi;
                eP.FCoh = wallStructure.ExternalSoil.Coh;
                eP.FGamma = wallStructure.ExternalSoil.Gamma;
                eP.FGammaSub = wallStructure.ExternalSoil.GammaSat - GlobalVar.GammaWater;

                if (GlobalVar.Preferences.SpecDelta)
                    eP.FDelta = GlobalVar.Preferences.Delta * eP.FPhi;
                else if (GlobalVar.Preferences.RankineDesign)
                    eP.FDelta = CalcEquivalentSlopeAngle(WallStructure, false);
                else if (wallStructure.CrushStoneOverBlock)
                    eP.FDelta =
                        CalcDeltaExternal(eP.FPhi, wallStructure.InternalSoil.Phi, false); // no gravel envelope
                else
                    eP.FDelta = CalcDeltaExternal(eP.FPhi, wallStructure.ExternalSoil.Phi, false);
                }

            if (GlobalVar.Preferences.UseEquivalentSlope)
                GetEquivalentSlope(WallStructure, GetBackHeight(wallStructure, Section.VertInterface), false,
                    Section.VertInterface);
            else
                WallStructure.ExternalEP.FSlopeAngle = wallStructure.Geometry.SlopeAngle;


            eP.CalcEarthPressure(wallStructure.Geometry.DesignHt);

            if (GlobalVar.Gravity)
                {
                // The resultant inclination is delta less the face angle, floored at zero. For
                // example, 0.4 and 0.1 give 0.3, while 0.4 and 0.5 give 0.
                if (eP.FDelta - eP.FFaceAngle > 0)
                    {
                    eP.ResultAngle = eP.FDelta - eP.FFaceAngle;
                    }
                else
                    {
                    eP.ResultAngle = 0;
                    }
                }

            if (wallStructure.Geometry.SlopeAngle != 0)
                {
                // A slope whose break point lies in front of GradeTop is treated as level.
                if (wallStructure.GeoPts.SlopeOff.X < wallStructure.GeoPts.GradeTop.X)
                    eP.FSlopeAngle = 0;
                else
                    eP.FSlopeAngle = wallStructure.Geometry.SlopeAngle;
                }
            else
                {
                eP.FSlopeAngle = 0;
                }

            if (GlobalVar.Gravity)
                {
                if (wallStructure.Seismic.SeismicOn)
                    {
                    // Seismic always redraws the failure lines. Statically they are redrawn only
                    // for a positive FRho, otherwise the previous lines stay.
                    wallStructure.GeoPts.FPLinesExt = eP.FindSlopeIntercept(wallStructure, eP.FRho_S, false);
                    }
                else
                    {
                    if (eP.FRho > 0)
                        wallStructure.GeoPts.FPLinesExt = eP.FindSlopeIntercept(wallStructure, eP.FRho, false);
                    }
                }
            else
                {
                wallStructure.GeoPts.FPLinesExt = eP.FindSlopeIntercept(wallStructure, eP.FRho, false);
                }
            }

        public virtual double GetHeight(double vht)
            {
            // Negative when vht exceeds Ht.
            return WallStructure.Geometry.Ht - vht;
            }


        }
    }
