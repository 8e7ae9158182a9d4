/*
 * Works out the lever-arm coordinates of a gravity wall's loads: for each load slot, the X and Y
 * distances used as moment and shear arms are written into the LenX and LenY arrays of a Results
 * object (or of wallStructure.ResultData_LvlPd), with the slot number standing for the load type.
 * Internal weights and surcharges take their arms from the wall's geometry points and centers of
 * mass. External earth, live, dead and seismic loads take their arms from the design height and
 * the face batter, and a water method and two leveling-pad methods overwrite some of these slots.
 * Three of the methods also set the shared wallStructure.Geometry.DesignHtExt before using it.
 * Within each method some slots copy or halve others, so the source slot must be assigned first.
 */
using System;
namespace AnalysisLibrary
{
    /// <summary>
    /// Calculate gravity wall
    /// </summary>
    public partial class GravityDesign : WallDesign
    {
        /// <summary>
        /// Calculates moment and shear arms for MSEW Translation with Eccentric Loads
        /// </summary>
        /// <param name="tmpResults"> This MSEW Translation Results</param>
        /// <param name="wallStructure">Wall structure</param>
        /// <param name="baseIdx">Index to base of wall</param>
        private void CalcInternalLengthsGravity(Results tmpResults, WallStructure wallStructure, int baseIdx)
        {
            // Both branches put the X and Y centers of mass of the soil, the blocks and the soil
            // wedge into slots 0, 1 and 2. The only difference is where slot 2 comes from: this
            // branch reads the wedge from the wallStructure parameter, while the else branch reads
            // it from this object's WallStructure property.
            if (wallStructure.TopDesignCheck)
            {
                // Check Top of Wall
                tmpResults.LenX[0] = wallStructure.CenterOfMassSoil.X;
                tmpResults.LenY[0] = wallStructure.CenterOfMassSoil.Y;
                tmpResults.LenX[1] = wallStructure.CenterOfMassBlocks.X;
                tmpResults.LenY[1] = wallStructure.CenterOfMassBlocks.Y;
                tmpResults.LenX[2] = wallStructure.CenterOfMassSoilWedge.X;
                tmpResults.LenY[2] = wallStructure.CenterOfMassSoilWedge.Y;
            }
            else
            {
                tmpResults.LenX[0] = wallStructure.CenterOfMassSoil.X;
                tmpResults.LenY[0] = wallStructure.CenterOfMassSoil.Y;
                tmpResults.LenX[1] = wallStructure.CenterOfMassBlocks.X;
                tmpResults.LenY[1] = wallStructure.CenterOfMassBlocks.Y;
                tmpResults.LenX[2] = WallStructure.CenterOfMassSoilWedge.X;
                tmpResults.LenY[2] = WallStructure.CenterOfMassSoilWedge.Y;
            }

            // LL uniform X,Y
            Double xLen;
            // xLen is the back limit of the loaded strip on top of the wall. It is the bottom-back
            // X for a vertical interface, otherwise the X at the top of grade. Every surcharge and
            // slope arm below is measured against it.
            if (Section.VertInterface)
            {
                xLen = WallStructure.GeoPts.BottomBack.X;

            }
            else
            {
                xLen = WallStructure.GeoPts.GradeTop.X;
            }
            // The arm to the middle of the strip between the load offset and xLen, measured from
            // the front bottom corner. For example, with xLen 10, LLOffset.X 4 and BottomFront.X 1
            // the arm is (10-4)/2+4-1 = 6.
            tmpResults.LenX[7] = (xLen - wallStructure.GeoPts.LLOffset.X) / 2f + wallStructure.GeoPts.LLOffset.X - wallStructure.GeoPts.BottomFront.X;//equaion 2.1      
            // Half of the slope-offset rise over grade, plus the design height. Slots 8, 26, 28
            // and 20 use this same Y.
            tmpResults.LenY[7] = (wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.GradeTop.Y + wallStructure.Geometry.DesignHt) / 2f; //equaion 2.9

            // DL uniform X,Y
            tmpResults.LenX[8] = (xLen - wallStructure.GeoPts.DLOffset.X) / 2f + wallStructure.GeoPts.DLOffset.X - wallStructure.GeoPts.BottomFront.X; //equaion 3.1
            tmpResults.LenY[8] = (wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.GradeTop.Y + wallStructure.Geometry.DesignHt) / 2f; //equaion 3.10

            // LL uniform2 X,Y
            tmpResults.LenX[26] = (xLen - wallStructure.GeoPts.LL2Offset.X) / 2f + wallStructure.GeoPts.LL2Offset.X - wallStructure.GeoPts.BottomFront.X; //uniform2 LL equaion 12.3
            tmpResults.LenY[26] = (wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.GradeTop.Y + wallStructure.Geometry.DesignHt) / 2f;

            // External uniform X,Y
            tmpResults.LenX[28] = (xLen - wallStructure.GeoPts.UniformOffset.X) / 2f + wallStructure.GeoPts.UniformOffset.X - wallStructure.GeoPts.BottomFront.X; //equaion 12.1
            tmpResults.LenY[28] = (wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.GradeTop.Y + wallStructure.Geometry.DesignHt) / 2f; //equaion 12.2

            // Slot 20 gets the same uniform-offset arm as slot 28, computed again rather than
            // copied.
            tmpResults.LenX[20] = (xLen - wallStructure.GeoPts.UniformOffset.X) / 2f + wallStructure.GeoPts.UniformOffset.X - wallStructure.GeoPts.BottomFront.X; //equaion 5.1
            tmpResults.LenY[20] = (wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.GradeTop.Y + wallStructure.Geometry.DesignHt) / 2f; // equaion 5.a1

            // Slope Load
            Double deltaY;
            // The slope load is a triangle that begins at the slope toe. When the strip ends
            // before the slope flattens at SlopeOff, the triangle runs only to xLen; otherwise it
            // is cut off at SlopeOff.X. Unlike the uniform loads, these X arms are not shifted by
            // BottomFront.X.
            if (xLen < wallStructure.GeoPts.SlopeOff.X)
            {
                // Math.Tan takes radians, so SlopeAngle must hold radians for deltaY to be the
                // rise of the triangle.
                deltaY = ((xLen - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle));
                // The triangle's centroid lies two thirds of the run out from the toe. For
                // example, with SlopeToe.X 2, xLen 8 and tan 0.5: deltaY = 3, LenX[5] = 2*6/3+2 =
                // 6, and LenY[5] = 3/3 + DesignHt = 1 + DesignHt.
                tmpResults.LenX[5] = 2 * (xLen - wallStructure.GeoPts.SlopeToe.X) / 3 + wallStructure.GeoPts.SlopeToe.X;
                tmpResults.LenY[5] = deltaY / 3 + wallStructure.Geometry.DesignHt;
            }
            else
            {
                // Same centroid as above, with the run capped at SlopeOff.X. When xLen equals
                // SlopeOff.X both branches give the same values.
                deltaY = (((wallStructure.GeoPts.SlopeOff.X - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle)));
                tmpResults.LenX[5] = 2 * ((wallStructure.GeoPts.SlopeOff.X) - wallStructure.GeoPts.SlopeToe.X) / 3f + wallStructure.GeoPts.SlopeToe.X;
                tmpResults.LenY[5] = deltaY / 3f + wallStructure.Geometry.DesignHt;
            }
            // Strictly greater, so slot 6 is set only when a flat strip lies behind the slope.
            // When xLen is at or before SlopeOff.X, slot 6 keeps whatever it held on entry.
            if (xLen > wallStructure.GeoPts.SlopeOff.X)
            {
                Double slopeRise = wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.SlopeToe.Y;
                // The flat part is a rectangle, so its arm is at its mid-width, and its Y is at
                // half the full slope rise above the design height.
                tmpResults.LenX[6] = (xLen - wallStructure.GeoPts.SlopeOff.X) / 2f + wallStructure.GeoPts.SlopeOff.X;
                tmpResults.LenY[6] = slopeRise / 2f + wallStructure.Geometry.DesignHt;
            }
        }

        /// <summary>
        /// Calculate the moment lenght for external forces to a MSEW_TranslationWithEccentricApplied Class
        /// </summary>
        /// <param name="tmpResults">MSEW_TranslationWithEccentricApplied Results</param>
        /// <param name="wallStructure">Wall structure</param>
        /// <param name="baseIdx">Index to base of wall</param>
        private void CalcLengthsForExternalForces(Results tmpResults, WallStructure wallStructure, int baseIdx)
        {
            // Every X arm below adds the batter offset height × tan(FFaceAngle) from this external
            // earth pressure, so a vertical face (angle 0) adds nothing.
            EarthPressure externalEP = Routines.Routines.GetEarthPressureExternal(wallStructure);
            double h;
            // DesignHtExt is stored on the shared geometry rather than in a local, for other
            // readers. The arms in this method use DesignHt instead. The angle test reads
            // wallStructure.ExternalEP, not the externalEP local above.
            if (Section.VertInterface)
            {
                //Back height to Top of Backfill for vertical interface or back slope
                wallStructure.Geometry.DesignHtExt = Routines.Routines.GetBackHeight(wallStructure, Section.VertInterface);
            }
            else if (wallStructure.ExternalEP.FFaceAngle < 0)
            {
                // Only the second item of the returned tuple is used, as the external height.
                wallStructure.Geometry.DesignHtExt = Routines.Routines.GetHeightWithSlopingInterface(Section, wallStructure, wallStructure.Geometry.DesignHt).Item2;
            }

            else
            {
                wallStructure.Geometry.DesignHtExt = wallStructure.Geometry.DesignHt;
            }
            // In a top-of-wall check the arms start at the block depth h instead of at the base
            // row length. Slots 10 and 25 are set here even when a Boussinesq live load is used.
            if (GlobalVar.CheckTopOfWall)
            {
                h = Routines.Routines.GetBlockDepth();
                //H/3, external earth pressure
                tmpResults.LenX[9] = h + (wallStructure.Geometry.DesignHt / 3) * Math.Tan(externalEP.FFaceAngle);
                tmpResults.LenY[9] = wallStructure.Geometry.DesignHt / 3;
                //H/2, external live load
                tmpResults.LenX[10] = h + (wallStructure.Geometry.DesignHt / 2) * Math.Tan(externalEP.FFaceAngle);
                tmpResults.LenY[10] = wallStructure.Geometry.DesignHt / 2;

                //H/2, external dead load
                tmpResults.LenX[11] = h + (wallStructure.Geometry.DesignHt / 2) * Math.Tan(externalEP.FFaceAngle);
                tmpResults.LenY[11] = wallStructure.Geometry.DesignHt / 2;

                //H/2, external dead load 2
                tmpResults.LenX[30] = h + (wallStructure.Geometry.DesignHt / 2) * Math.Tan(externalEP.FFaceAngle);
                tmpResults.LenY[30] = wallStructure.Geometry.DesignHt / 2;

                tmpResults.LenX[25] = h + (wallStructure.Geometry.DesignHt / 2) * Math.Tan(externalEP.FFaceAngle);
                tmpResults.LenY[25] = wallStructure.Geometry.DesignHt / 2;
            }
            else
            {
                // With water and a back water elevation at or above zero, the earth pressure
                // height comes from CalcEquivalentHt instead of a third of the grade height.
                if (WallStructure.Geometry.Water && WallStructure.GeoPts.W_ElevBack.Y >= 0)
                {
                    tmpResults.LenY[9] = this.CalcEquivalentHt();
                    // The X arm is measured from the base row length plus the batter at the Y just
                    // found, so Y must be assigned first.
                    tmpResults.LenX[9] = wallStructure.WallRows[baseIdx].Length + tmpResults.LenY[9] * Math.Tan(externalEP.FFaceAngle);
                }
                else
                {
                    // H/3, external earth pressure
                    tmpResults.LenY[9] = (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBack.Y) / 3;
                    // Here the height is a third of the grade-top to bottom-back difference, not
                    // of DesignHt.
                    tmpResults.LenX[9] = wallStructure.WallRows[baseIdx].Length + tmpResults.LenY[9] * Math.Tan(externalEP.FFaceAngle);
                }
                // H/2, external dead load
                tmpResults.LenX[11] = wallStructure.WallRows[baseIdx].Length + (wallStructure.Geometry.DesignHt / 2) * Math.Tan(externalEP.FFaceAngle) - 0;
                // Dead load 1 is measured from the base row length, while dead load 2 below starts
                // from BottomBack.X.
                tmpResults.LenY[11] = wallStructure.Geometry.DesignHt / 2;

                // H/2, external dead load 2
                tmpResults.LenX[30] = wallStructure.GeoPts.BottomBack.X + (wallStructure.Geometry.DesignHt / 2) * Math.Tan(externalEP.FFaceAngle) - 0;
                tmpResults.LenY[30] = wallStructure.Geometry.DesignHt / 2;

                // Boussinesq live loads are skipped here, so slots 10 and 25 then keep their
                // earlier values.
                if (!WallStructure.Geometry.LiveLoadBoussinesq)
                {//H/2, external live load
                    tmpResults.LenX[10] = wallStructure.WallRows[baseIdx].Length + (wallStructure.Geometry.DesignHt / 2) * Math.Tan(externalEP.FFaceAngle);
                    tmpResults.LenY[10] = wallStructure.Geometry.DesignHt / 2;
                }
                if (!WallStructure.Geometry.LiveLoad2Boussinesq)
                {//H/2, external live load
                    tmpResults.LenX[25] = wallStructure.WallRows[baseIdx].Length + (wallStructure.Geometry.DesignHt / 2) * Math.Tan(externalEP.FFaceAngle);
                    tmpResults.LenY[25] = wallStructure.Geometry.DesignHt / 2;
                }
            }


            //H/2, external seismic
            tmpResults.LenX[12] = wallStructure.WallRows[baseIdx].Length + (wallStructure.Geometry.DesignHt / 2) * Math.Tan(externalEP.FFaceAngle);
            // The seismic slots 12–15 are set in both branches. They start from the base row
            // length or BottomBack.X and ignore the block depth h even in a top-of-wall check.
            tmpResults.LenY[12] = .5f * wallStructure.Geometry.DesignHt;

            //H/2, external seismicdue to surcharge
            tmpResults.LenX[13] = wallStructure.WallRows[baseIdx].Length + (wallStructure.Geometry.DesignHt / 2) * Math.Tan(externalEP.FFaceAngle);
            tmpResults.LenY[13] = .5f * wallStructure.Geometry.DesignHt;

            //H/2, external seismic dl
            tmpResults.LenX[14] = wallStructure.GeoPts.BottomBack.X + (wallStructure.Geometry.DesignHt / 2) * Math.Tan(externalEP.FFaceAngle);
            // Slots 14 and 15 start from BottomBack.X rather than the base row length.
            tmpResults.LenY[14] = .5f * wallStructure.Geometry.DesignHt;

            //H/2, external seismic dl2
            tmpResults.LenX[15] = wallStructure.GeoPts.BottomBack.X + (wallStructure.Geometry.DesignHt / 2) * Math.Tan(externalEP.FFaceAngle);
            tmpResults.LenY[15] = .5f * wallStructure.Geometry.DesignHt;

            //H/2, average back soil height (below slope)
            tmpResults.LenX[16] = wallStructure.WallRows[baseIdx].Length +
                                    (wallStructure.Geometry.DesignHt / 2) * Math.Tan(externalEP.FFaceAngle);
            // Half the back soil height up to the slope intersection; in a top-of-wall check
            // SlopeInt.Y is already measured in the stack, while BottomBack.Y is the top layer's
            // elevation.
            tmpResults.LenY[16] = .5f * (wallStructure.GeoPts.SlopeInt.Y - (GlobalVar.CheckTopOfWall ? 0 : wallStructure.GeoPts.BottomBack.Y));

            //H/2, back height above slope
            tmpResults.LenX[17] = tmpResults.LenX[9] / 2f;
            // Slot 17's X is half of slot 9's, so it relies on slot 9 having been set above in
            // whichever branch ran. Its Y is the full slope-intersection height, not a fraction of
            // it.
            tmpResults.LenY[17] = wallStructure.GeoPts.SlopeInt.Y;

            //WG
            tmpResults.LenX[22] = wallStructure.WallRows[baseIdx].Length + (wallStructure.GeoPts.GradeTop.Y - wallStructure.GeoPts.BottomBack.Y) / 2f * Math.Tan(externalEP.FFaceAngle) - wallStructure.GeoPts.BottomFront.X;
          }


        /// <summary>
        /// Modifies Translation with Eccentric Loads moment and shear arms input table for water
        /// </summary>
        /// <param name="tmpResults"> This Translation with Eccentric Loads object</param>
        /// <param name="wallStructure">Wall structure</param>
        /// <param name="baseIdx">Index to base of wall</param>
        private void CalcLengthsWithWater(Results tmpResults, WallStructure wallStructure, int baseIdx)
        {

            // Overwrites slot 22's X with the base row length, replacing any value it held before.
            tmpResults.LenX[22] = wallStructure.WallRows[baseIdx].Length;
            // The back water arm is a third of the water height, capped at the wall height Ht. For
            // example, with W_ElevBack.Y 6 and Ht 4.5, LenY[22] = 1.5.
            if (wallStructure.GeoPts.W_ElevBack.Y <= wallStructure.Geometry.Ht)
            {
                tmpResults.LenY[22] = wallStructure.GeoPts.W_ElevBack.Y / 3f; //equaion 0.2
                tmpResults.LenY[23] = wallStructure.GeoPts.W_ElevFront.Y / 3f;
            }
            else
            {
                tmpResults.LenY[22] = wallStructure.Geometry.Ht / 3f;
                tmpResults.LenY[23] = wallStructure.Geometry.Ht / 3f;
            }
            // The front water force acts at the front bottom corner in X.
            tmpResults.LenX[23] = WallStructure.GeoPts.BottomFront.X;
            // The front arm uses the same cap at Ht as the back arm; this decides the final
            // LenY[23].
            if (WallStructure.GeoPts.W_ElevFront.Y <= WallStructure.Geometry.Ht)
            {
                tmpResults.LenY[23] = (WallStructure.GeoPts.W_ElevFront.Y) / (3f);
            }
            else
            {
                tmpResults.LenY[23] = WallStructure.Geometry.Ht / (3f);
            }
        }
        /// <summary>
        /// Calculates moment and shear arms to base of leveling pad for input of all external forces
        /// </summary>
        /// <param name="tmpResults">MSEW_TranslationWithEccentricApplied Results</param>
        /// <param name="wallStructure">Wall structure</param>
        /// <param name="baseIdx">Index to base of wall</param>
        private void CalcExternalLengthsToTopOfLevelingPad(Results tmpResults, WallStructure wallStructure, int baseIdx)
        {
            // The external earth pressure is read through this object's WallStructure property,
            // while the other values come from the parameter. DesignHtExt is then overwritten with
            // the back height, so the Y arms below depend on it.
            EarthPressure externalEP = Routines.Routines.GetEarthPressureExternal(WallStructure);
            // Back height to Top of Backfill for vertical interface or back slope
            wallStructure.Geometry.DesignHtExt = Routines.Routines.GetBackHeight(wallStructure, Section.VertInterface);
            // An exact zero face angle counts as vertical. Slot 9 then uses the base row length,
            // and the other load slots use the bottom-back to bottom-front distance.
            if (externalEP.FFaceAngle == 0)
            {
                tmpResults.LenX[9] = wallStructure.WallRows[baseIdx].Length;
                tmpResults.LenX[10] = wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.BottomFront.X;
                tmpResults.LenX[11] = wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.BottomFront.X;
                tmpResults.LenX[30] = wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.BottomFront.X;
                tmpResults.LenX[25] = wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.BottomFront.X;
            }
            else
            {
                if (wallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                    // For a battered face on a concrete pad, the arm starts at the back plus the
                    // pad's front width and moves forward by a third (earth pressure) or a half
                    // (loads) of the batter run. For example, with BottomBack.X 5, GradeTop.X 4.4
                    // and LpWidthFront 0.5: slot 9 = 5.3 and slot 10 = 5.2.
                    tmpResults.LenX[9] = wallStructure.GeoPts.BottomBack.X + wallStructure.Geometry.LpWidthFront - (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.GradeTop.X) / 3.0f;
                    tmpResults.LenX[10] = wallStructure.GeoPts.BottomBack.X + wallStructure.Geometry.LpWidthFront - (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.GradeTop.X) / 2.0f;
                    tmpResults.LenX[11] = wallStructure.GeoPts.BottomBack.X + wallStructure.Geometry.LpWidthFront - (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.GradeTop.X) / 2.0f;
                    tmpResults.LenX[30] = wallStructure.GeoPts.BottomBack.X + wallStructure.Geometry.LpWidthFront - (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.GradeTop.X) / 2.0f;
                    tmpResults.LenX[25] = (wallStructure.GeoPts.BottomBack.X + wallStructure.Geometry.LpWidthFront - (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.GradeTop.X) / 2.0f);
                }
                else
                {
                    // Without a concrete pad, the same third or half of the batter run is taken
                    // off the base row length.
                    tmpResults.LenX[9] = wallStructure.WallRows[baseIdx].Length - (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.GradeTop.X) / 3.0f;
                    tmpResults.LenX[10] = wallStructure.WallRows[baseIdx].Length - (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.GradeTop.X) / 2.0f;
                    tmpResults.LenX[11] = wallStructure.WallRows[baseIdx].Length - (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.GradeTop.X) / 2.0f;
                    tmpResults.LenX[30] = wallStructure.WallRows[baseIdx].Length - (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.GradeTop.X) / 2.0f;
                    tmpResults.LenX[25] = (wallStructure.WallRows[baseIdx].Length) - (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.GradeTop.X) / 2.0f;
                }
            }

            // Earth pressure at a third and live load at half of the height from BottomBack.Y up
            // to DesignHtExt.
            tmpResults.LenY[9] = (wallStructure.Geometry.DesignHtExt - WallStructure.GeoPts.BottomBack.Y) / 3f;
            tmpResults.LenY[10] = (wallStructure.Geometry.DesignHtExt - WallStructure.GeoPts.BottomBack.Y) / 2f;
            // The dead loads use Ht less their own embedment depth, so dead load 1 and dead load 2
            // can act at different heights.
            tmpResults.LenY[11] = (WallStructure.Geometry.Ht - WallStructure.Geometry.DeadLoadEmbedment - WallStructure.GeoPts.BottomBack.Y) / 2f;
            tmpResults.LenY[30] = (WallStructure.Geometry.Ht - WallStructure.Geometry.DeadLoad2Embedment - WallStructure.GeoPts.BottomBack.Y) / 2.0f;
            tmpResults.LenY[25] = ((wallStructure.Geometry.DesignHtExt - WallStructure.GeoPts.BottomBack.Y) / 2f);
            // The seismic X arms take half of GradeTop.Y, a vertical coordinate, as they stand.
            // Their Y arms are 0.6 of the external height above BottomBack.Y.
            tmpResults.LenX[13] = this.WallStructure.GeoPts.GradeTop.Y / 2f;
            tmpResults.LenY[13] = 0.6f * (wallStructure.Geometry.DesignHtExt - WallStructure.GeoPts.BottomBack.Y);
            tmpResults.LenX[14] = this.WallStructure.GeoPts.GradeTop.Y / 2f;
            tmpResults.LenY[14] = 0.6f * (wallStructure.Geometry.DesignHtExt - WallStructure.GeoPts.BottomBack.Y);
            tmpResults.LenX[15] = this.WallStructure.GeoPts.GradeTop.Y / 2f;
            tmpResults.LenY[15] = 0.6f * (wallStructure.Geometry.DesignHtExt - WallStructure.GeoPts.BottomBack.Y);
            // Slots 16, 19, 20 and 22 copy slot 10, and slot 17 halves it, so all of these must
            // follow the slot 10 assignment above.
            tmpResults.LenX[16] = tmpResults.LenX[10];
            tmpResults.LenY[16] = 0.6f * (WallStructure.GeoPts.SlopeInt.Y - WallStructure.GeoPts.BottomBack.Y);
            tmpResults.LenX[17] = tmpResults.LenX[10] / 2f;
            tmpResults.LenY[17] = WallStructure.GeoPts.SlopeInt.Y;
            tmpResults.LenX[19] = tmpResults.LenX[10];
            tmpResults.LenY[19] = tmpResults.LenY[10];
            tmpResults.LenX[20] = tmpResults.LenX[10];
            tmpResults.LenY[20] = tmpResults.LenY[10];
            tmpResults.LenX[22] = tmpResults.LenX[10];
            tmpResults.LenY[22] = tmpResults.LenY[10];
        }
        /// <summary>
        /// Calculates moment and shear arms to base of concrete pad for input of all external forces
        /// </summary>
        /// <param name="tmpResults">MSEW_TranslationWithEccentricApplied Results</param>
        /// <param name="wallStructure">Wall structure</param>
        private void CalcLengthsToBaseOfConcretePad(Results tmpResults, WallStructure wallStructure)
        {
            //results for lvl pad

            // Back height to Top of Backfill for vertical interface or back slope
            wallStructure.Geometry.DesignHtExt = Routines.Routines.GetBackHeight(wallStructure, Section.VertInterface);
            // These arms are written to wallStructure.ResultData_LvlPd, not tmpResults. They start
            // from the back bottom of the leveling pad and move forward by a third or a half of
            // its run to grade, plus the pad's front width.
            wallStructure.ResultData_LvlPd.LenX[9] = wallStructure.GeoPts.BottomBackLvlPd.X - (wallStructure.GeoPts.BottomBackLvlPd.X - wallStructure.GeoPts.GradeTop.X) / 3.0f + wallStructure.Geometry.LpWidthFront;
            // The Y arms here use DesignHtExt with no BottomBack.Y subtracted.
            wallStructure.ResultData_LvlPd.LenY[9] = (wallStructure.Geometry.DesignHtExt) / 3.0f;
            wallStructure.ResultData_LvlPd.LenX[10] = wallStructure.GeoPts.BottomBackLvlPd.X - (wallStructure.GeoPts.BottomBackLvlPd.X - wallStructure.GeoPts.GradeTop.X) / 2.0f + wallStructure.Geometry.LpWidthFront;
            wallStructure.ResultData_LvlPd.LenY[10] = wallStructure.Geometry.DesignHtExt / 2.0f;
            wallStructure.ResultData_LvlPd.LenX[11] = wallStructure.GeoPts.BottomBackLvlPd.X - (wallStructure.GeoPts.BottomBackLvlPd.X - wallStructure.GeoPts.GradeTop.X) / 2.0f + wallStructure.Geometry.LpWidthFront;
            wallStructure.ResultData_LvlPd.LenY[11] = (wallStructure.Geometry.DesignHtExt) / 2.0f;
            wallStructure.ResultData_LvlPd.LenX[30] = wallStructure.GeoPts.BottomBackLvlPd.X - (wallStructure.GeoPts.BottomBackLvlPd.X - wallStructure.GeoPts.GradeTop.X) / 2.0f + wallStructure.Geometry.LpWidthFront;
            wallStructure.ResultData_LvlPd.LenY[30] = (wallStructure.Geometry.DesignHtExt) / 2.0f;

            // These copies read tmpResults.LenX[10]. This method writes slot 10 only into
            // ResultData_LvlPd, so the copies take whatever tmpResults held in slot 10 on entry.
            tmpResults.LenX[13] = tmpResults.LenX[10];
            tmpResults.LenY[13] = 0.5f * wallStructure.Geometry.DesignHtExt;
            tmpResults.LenX[14] = tmpResults.LenX[10];
            tmpResults.LenY[14] = 0.5f * wallStructure.Geometry.DesignHtExt;
            tmpResults.LenX[15] = tmpResults.LenX[10];
            tmpResults.LenY[15] = 0.5f * wallStructure.Geometry.DesignHtExt;
            tmpResults.LenX[16] = tmpResults.LenX[10];
            tmpResults.LenY[16] = 0.5f * wallStructure.GeoPts.SlopeInt.Y;
            tmpResults.LenX[17] = tmpResults.LenX[10] / 2f;
            // The slope-intersection height is raised by the pad thickness so that it is measured
            // from the pad's base.
            tmpResults.LenY[17] = wallStructure.GeoPts.SlopeInt.Y + wallStructure.Geometry.LpThickness;
            tmpResults.LenX[19] = tmpResults.LenX[10];
            tmpResults.LenY[19] = tmpResults.LenY[10];
            tmpResults.LenX[20] = tmpResults.LenX[10];
            tmpResults.LenY[20] = tmpResults.LenY[10];
            tmpResults.LenX[22] = tmpResults.LenX[10];
            tmpResults.LenY[22] = tmpResults.LenY[10];
            // Slot 25 of tmpResults is computed again from the pad geometry rather than copied, so
            // it matches the ResultData_LvlPd live-load X formula.
            tmpResults.LenX[25] = (wallStructure.GeoPts.BottomBackLvlPd.X - (wallStructure.GeoPts.BottomBackLvlPd.X - wallStructure.GeoPts.GradeTop.X) / 2.0f + wallStructure.Geometry.LpWidthFront);
            tmpResults.LenY[25] = wallStructure.Geometry.DesignHtExt / 2.0f;
        }

    }
}
