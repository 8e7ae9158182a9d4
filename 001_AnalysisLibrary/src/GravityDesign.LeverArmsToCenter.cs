/*
 * Computes the lever arms of a gravity wall's loads about the center of its base and stores them
 * by load index in the LenXC (horizontal) and LenYC (vertical) arrays of the results object that
 * GetResultsData returns for the wall. The base is bounded by the leveling pad's bottom points
 * when GetCalcLevelingPad reports a pad, and otherwise by the wall's own bottom points. Each
 * horizontal arm is the half base width minus the load's position from the base front, and a pad
 * adds its front width LpWidthFront to most positions. The first part sets the soil, block, wedge,
 * slope and surcharge arms, and the second sets the arms that depend on the external face angle
 * and height. The last part copies shared arms and sets the parapet and water arms. Several
 * indices are written more than once, and the last write in this order is the value left in the
 * results.
 */
using System;
using AnalysisLibrary.Routines;

namespace AnalysisLibrary
{
    public partial class GravityDesign : WallDesign
    {
        /// <summary>
        /// Reads the centers of mass, geometry points, section and global flags as they stand when
        /// called, and writes only into the results arrays; any index it does not reach keeps its
        /// earlier value.
        /// </summary>
        public virtual void CalcLengthsCenter()
        {
            // The face angle of this earth pressure object chooses the negative, zero or positive
            // branch for the earth pressure arms further down.
            EarthPressure externalEP = Routines.Routines.GetEarthPressureExternal(WallStructure);
            // Scratch value that is reassigned before each arm: the load's horizontal position
            // measured from the base front. Every arm is then halfWidth minus this position.
            double loadXFromFront;
            // Full base width, used only by the no-pad uniform and LL2 arms, which compare
            // positions with baseWidth / 2.
            double baseWidth;
            double faceAngleFromHorizontal;
            double halfWidth;
            // faceAngleFromHorizontal is the face angle turned by a right angle, so
            // Math.Tan(faceAngleFromHorizontal) equals -1/tan(FFaceAngle). For a face angle of 0
            // the tangent is about 1.6e16, and DesignHt / 3 / Math.Tan(faceAngleFromHorizontal) is
            // close to 0. For -0.1 rad it is about 9.97, so with DesignHt = 3 the offset is
            // 1 / 9.97, about 0.10.
            faceAngleFromHorizontal = Math.PI / 2.0 + WallStructure.ExternalEP.FFaceAngle;
            // With a leveling pad, the pad's bottom front and back points bound the base, so arms
            // are taken about the pad's center rather than the wall's.
            if (Routines.Routines.GetCalcLevelingPad(WallStructure))
            {
                // Width between the pad's bottom points, as in the example below.
                baseWidth = WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.GeoPts.BottomFrontLvlPd.X;
                // With back at 4.0 and front at 0.0, baseWidth = 4.0 and halfWidth = 2.0. A point
                // 1.5 from the front then gets a lever of +0.5, and a point 3.0 from the front gets
                // -1.0.
                halfWidth = (WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.GeoPts.BottomFrontLvlPd.X) / 2f;
            }
            else
            {
                // Without a pad the base runs from BottomFront.X to BottomBack.X; with front at
                // -0.5 and back at 3.5, baseWidth is 4.0 and halfWidth is 2.0.
                baseWidth = WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.BottomFront.X;
                halfWidth = (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.BottomFront.X) / 2f;
            }

            Routines.Routines.GetBlockHeight();
            Math.Tan(externalEP.FFaceAngle);
            // The arrays of this object are written in place, so later calls that read the same
            // results see these arms.
            Results resultsData = Routines.Routines.GetResultsData(WallStructure);
            // Index 9 starts at zero here, and both base branches below assign it again.
            resultsData.LenXC[9] = 0.0;
            resultsData.LenYC[9] = 0.0;
            // Depth behind the wall for this section's interface type; it is compared with
            // SlopeOff.X to decide whether the sloping backfill triangle is cut at the slope break
            // and whether a flat block lies past it.
            double backDepth = Routines.Routines.GetBackDepth(WallStructure, Section.VertInterface);
            if (Routines.Routines.GetCalcLevelingPad(WallStructure))
            {
                // Pad case: the soil centroid's X is shifted by the pad front width, because
                // halfWidth spans the pad. With LpWidthFront 0.5, a centroid at 1.2 and halfWidth
                // 2.0, the position is 1.7 and the arm is 0.3.
                loadXFromFront = WallStructure.CenterOfMassSoil.X + WallStructure.Geometry.LpWidthFront;
                resultsData.LenXC[0] = halfWidth - loadXFromFront;
                resultsData.LenYC[0] = WallStructure.CenterOfMassSoil.Y;
                loadXFromFront = WallStructure.CenterOfMassBlocks.X + WallStructure.Geometry.LpWidthFront;
                resultsData.LenXC[1] = halfWidth - loadXFromFront;
                resultsData.LenYC[1] = WallStructure.CenterOfMassBlocks.Y;
                loadXFromFront = WallStructure.CenterOfMassSoilWedge.X + WallStructure.Geometry.LpWidthFront;
                resultsData.LenXC[2] = halfWidth - loadXFromFront;
                resultsData.LenYC[2] = WallStructure.CenterOfMassSoilWedge.Y;
                // The slope triangle runs from SlopeToe.X to backDepth. Its centroid sits two
                // thirds of that run from the toe and a third of its rise above DesignHt. With toe
                // 1, backDepth 4 and a slope angle of 0.5 rad (tangent about 0.546), the rise is
                // about 1.64, so the vertical arm is about 0.55 plus DesignHt.
                if (backDepth < (double)WallStructure.GeoPts.SlopeOff.X)
                {
                    double wedgeHeight = (backDepth - (double)WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle);
                    resultsData.LenX[5] = (halfWidth - ((backDepth - WallStructure.GeoPts.SlopeToe.X) * 2f / 3f) + (double)WallStructure.GeoPts.SlopeToe.X);
                    resultsData.LenY[5] = wedgeHeight / 3.0 + WallStructure.Geometry.DesignHt;
                }
                else
                {
                    // When the back depth reaches past the slope break, the triangle is cut at
                    // SlopeOff.X. The horizontal term and the height both use the toe-to-break
                    // length.
                    double wedgeHeight = ((double)WallStructure.GeoPts.SlopeOff.X - (double)WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle);
                    // With toe at 1, SlopeOff.X at 3 and halfWidth 2.0, the arm is 2.0 - 1.33 + 1
                    // = 1.67.
                    resultsData.LenXC[5] = (halfWidth - (double)((WallStructure.GeoPts.SlopeOff.X - WallStructure.GeoPts.SlopeToe.X) * 2f / 3f) + (double)WallStructure.GeoPts.SlopeToe.X);
                    resultsData.LenYC[5] = wedgeHeight / 3.0 + WallStructure.Geometry.DesignHt;
                }

                // Soil past the slope break forms a block from SlopeOff.X to backDepth whose rise
                // is the toe-to-break rise; its arm is taken at mid-width and mid-rise above
                // DesignHt. When backDepth equals SlopeOff.X, neither this block nor its index 6
                // assignment runs.
                if (backDepth > (double)WallStructure.GeoPts.SlopeOff.X)
                {
                    float slopeRise = WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.SlopeToe.Y;
                    // With SlopeOff.X at 3, backDepth at 5 and halfWidth 2.0, the arm is 2.0 - 1.0
                    // + 3 = 4.0.
                    resultsData.LenXC[6] = (halfWidth - (backDepth - (double)WallStructure.GeoPts.SlopeOff.X) / 2.0 + (double)WallStructure.GeoPts.SlopeOff.X);
                    resultsData.LenYC[6] = (double)(slopeRise / 2f) + WallStructure.Geometry.DesignHt;
                }

                // The LL strip counts only when its start LLOffset.X lies in front of the base
                // back; otherwise its horizontal arm is zero.
                if ((double)WallStructure.GeoPts.LLOffset.X < WallStructure.GeoPts.BottomBack.X)
                {
                    // When the strip's far edge passes the base back, only the part over the base
                    // counts, and its center is midway between LLOffset.X and BottomBack.X. With
                    // back at 4 and offset at 2, that is 3.
                    if ((double)WallStructure.GeoPts.LLWidth.X > WallStructure.GeoPts.BottomBack.X)
                    {
                        loadXFromFront = WallStructure.GeoPts.BottomBack.X - (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.LLOffset.X) / 2f;
                        resultsData.LenXC[7] = halfWidth - loadXFromFront;
                    }
                    else
                    {
                        // The same midpoint, converted to a distance from the base front by
                        // subtracting BottomFront.X and shifted by the pad front width.
                        loadXFromFront = (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.LLOffset.X) / 2f + WallStructure.GeoPts.LLOffset.X - WallStructure.GeoPts.BottomFront.X + WallStructure.Geometry.LpWidthFront;
                        resultsData.LenXC[7] = halfWidth - loadXFromFront;
                    }
                }
                else
                {
                    resultsData.LenXC[7] = 0.0;
                }

                // The LL vertical arm is the rise from GradeTop.Y to SlopeOff.Y, whichever
                // horizontal branch ran.
                resultsData.LenYC[7] = WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.GradeTop.Y;
                // Provisional DL position; every branch of the following test assigns index 8
                // again.
                loadXFromFront = WallStructure.GeoPts.BottomBack.X - (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.DLOffset.X) / 2f + WallStructure.Geometry.LpWidthFront;
                resultsData.LenXC[8] = halfWidth - loadXFromFront;
                if ((double)WallStructure.GeoPts.DLOffset.X < WallStructure.GeoPts.BottomBack.X)
                {
                    if ((double)WallStructure.GeoPts.DLWidth.X > WallStructure.GeoPts.BottomBack.X)
                    {
                        loadXFromFront = WallStructure.GeoPts.BottomBack.X - (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.DLOffset.X) / 2.0;
                        resultsData.LenXC[8] = halfWidth - loadXFromFront;
                    }
                    else
                    {
                        loadXFromFront = (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.DLOffset.X) / 2f + WallStructure.GeoPts.DLOffset.X - WallStructure.GeoPts.BottomFront.X;
                        resultsData.LenXC[8] = halfWidth - loadXFromFront;
                    }
                }
                else
                {
                    resultsData.LenXC[8] = 0.0;
                }

                resultsData.LenYC[8] = WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.GradeTop.Y;
                // DL2 uses index 29 and follows the same pattern as DL: provisional value first,
                // then clipping at the base back or zero.
                loadXFromFront = WallStructure.GeoPts.BottomBack.X - (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.DL2Offset.X) / 2f + WallStructure.Geometry.LpWidthFront;
                resultsData.LenXC[29] = halfWidth - loadXFromFront;
                if ((double)WallStructure.GeoPts.DL2Offset.X < WallStructure.GeoPts.BottomBack.X)
                {
                    if ((double)WallStructure.GeoPts.DL2Width.X > WallStructure.GeoPts.BottomBack.X)
                    {
                        loadXFromFront = WallStructure.GeoPts.BottomBack.X - (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.DL2Offset.X) / 2.0;
                        resultsData.LenXC[29] = halfWidth - loadXFromFront;
                    }
                    else
                    {
                        loadXFromFront = (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.DL2Offset.X) / 2f + WallStructure.GeoPts.DL2Offset.X - WallStructure.GeoPts.BottomFront.X;
                        resultsData.LenXC[29] = halfWidth - loadXFromFront;
                    }
                }
                else
                {
                    resultsData.LenXC[29] = 0.0;
                }

                resultsData.LenYC[29] = WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.GradeTop.Y;
                // Uniform load over the band from UniformOffset.X to BottomBack.X, placed at the
                // band's middle measured from BottomFront.X. Index 19 is replaced later by copies
                // of index 10.
                loadXFromFront = (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.UniformOffset.X) / 2f + WallStructure.GeoPts.UniformOffset.X - WallStructure.GeoPts.BottomFront.X;
                resultsData.LenXC[19] = halfWidth - loadXFromFront;
                // Vertical arm at half of the surcharge rise plus DesignHt; with a rise of 1 and
                // DesignHt 3 it is 2.
                resultsData.LenYC[19] = (WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.GradeTop.Y + WallStructure.Geometry.DesignHt) / 2.0;
                if ((double)WallStructure.GeoPts.LL2Offset.X < WallStructure.GeoPts.BottomBack.X)
                {
                    // Provisional LL2 value for index 26; both inner branches replace it.
                    loadXFromFront = WallStructure.GeoPts.BottomBack.X - (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.LL2Offset.X) / 2f + WallStructure.Geometry.LpWidthFront;
                    resultsData.LenXC[26] = halfWidth - loadXFromFront;
                    if ((double)WallStructure.GeoPts.LL2Width.X > WallStructure.GeoPts.BottomBack.X)
                    {
                        loadXFromFront = WallStructure.GeoPts.BottomBack.X - (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.LL2Offset.X) / 2f + WallStructure.Geometry.LpWidthFront;
                        resultsData.LenXC[26] = halfWidth - loadXFromFront;
                    }
                    else
                    {
                        loadXFromFront = (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.LL2Offset.X) / 2f + WallStructure.GeoPts.LL2Offset.X - WallStructure.GeoPts.BottomFront.X + WallStructure.Geometry.LpWidthFront;
                        resultsData.LenXC[26] = halfWidth - loadXFromFront;
                    }
                }
                else
                {
                    resultsData.LenXC[26] = 0.0;
                }

                resultsData.LenYC[26] = WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.GradeTop.Y;
            }
            else
            {
                // No-pad case: the centroid X values are used directly as positions from the
                // front, with no pad width added.
                loadXFromFront = WallStructure.CenterOfMassSoil.X;
                resultsData.LenXC[0] = halfWidth - loadXFromFront;
                resultsData.LenYC[0] = WallStructure.CenterOfMassSoil.Y;
                loadXFromFront = WallStructure.CenterOfMassBlocks.X;
                resultsData.LenXC[1] = halfWidth - loadXFromFront;
                resultsData.LenYC[1] = WallStructure.CenterOfMassBlocks.Y;
                loadXFromFront = WallStructure.CenterOfMassSoilWedge.X;
                resultsData.LenXC[2] = halfWidth - loadXFromFront;
                resultsData.LenYC[2] = WallStructure.CenterOfMassSoilWedge.Y;
                // Same triangle centroid as in the pad case, with halfWidth taken from the wall's
                // own base.
                if (backDepth < (double)WallStructure.GeoPts.SlopeOff.X)
                {
                    double wedgeHeight = (backDepth - (double)WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle);
                    resultsData.LenXC[5] = (halfWidth - ((backDepth - WallStructure.GeoPts.SlopeToe.X) * 2f / 3f) + (double)WallStructure.GeoPts.SlopeToe.X);
                    resultsData.LenYC[5] = wedgeHeight / 3.0 + WallStructure.Geometry.DesignHt;
                }
                else
                {
                    // Here the rise is taken over the toe-to-backDepth length, while the
                    // horizontal term uses the toe-to-break length.
                    double wedgeHeight = (backDepth - (double)WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle);
                    resultsData.LenXC[5] = (halfWidth - (double)((WallStructure.GeoPts.SlopeOff.X - WallStructure.GeoPts.SlopeToe.X) * 2f / 3f) + (double)WallStructure.GeoPts.SlopeToe.X);
                    resultsData.LenYC[5] = wedgeHeight / 3.0 + WallStructure.Geometry.DesignHt;
                }

                if (backDepth > (double)WallStructure.GeoPts.SlopeOff.X)
                {
                    float slopeRise = WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.SlopeToe.Y;
                    resultsData.LenXC[6] = (halfWidth - (backDepth - (double)WallStructure.GeoPts.SlopeOff.X) / 2.0 + (double)WallStructure.GeoPts.SlopeOff.X);
                    resultsData.LenYC[6] = (double)(slopeRise / 2f) + WallStructure.Geometry.DesignHt;
                }

                if ((double)WallStructure.GeoPts.LLOffset.X < WallStructure.GeoPts.BottomBack.X)
                {
                    // With a vertical interface the strip is clipped at BottomBack.X; otherwise it
                    // is clipped at GradeTop.X.
                    if (Section.VertInterface)
                    {
                        if ((double)WallStructure.GeoPts.LLWidth.X > WallStructure.GeoPts.BottomBack.X)
                        {
                            loadXFromFront = WallStructure.GeoPts.BottomBack.X - (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.LLOffset.X) / 2f;
                            resultsData.LenXC[7] = halfWidth - loadXFromFront;
                        }
                        else
                        {
                            loadXFromFront = (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.LLOffset.X) / 2f + WallStructure.GeoPts.LLOffset.X - WallStructure.GeoPts.BottomFront.X;
                            resultsData.LenXC[7] = halfWidth - loadXFromFront;
                        }
                    }
                    else if ((double)WallStructure.GeoPts.LLWidth.X > WallStructure.GeoPts.GradeTop.X)
                    {
                        // Midpoint between LLOffset.X and GradeTop.X; with grade top at 3.5 and
                        // offset at 2, it is 2.75.
                        loadXFromFront = WallStructure.GeoPts.GradeTop.X - (WallStructure.GeoPts.GradeTop.X - WallStructure.GeoPts.LLOffset.X) / 2f;
                        resultsData.LenXC[7] = halfWidth - loadXFromFront;
                    }
                    else
                    {
                        // The strip ends before the grade top. Its position is measured from the
                        // base front, as in the toe arm.
                        loadXFromFront = (WallStructure.GeoPts.GradeTop.X - WallStructure.GeoPts.LLOffset.X) / 2f + WallStructure.GeoPts.LLOffset.X - WallStructure.GeoPts.BottomFront.X;
                        resultsData.LenXC[7] = halfWidth - loadXFromFront;
                    }
                }
                else
                {
                    resultsData.LenXC[7] = 0.0;
                }

                resultsData.LenYC[7] = WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.GradeTop.Y;
                loadXFromFront = WallStructure.GeoPts.BottomBack.X - (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.DLOffset.X) / 2f;
                resultsData.LenXC[8] = halfWidth - loadXFromFront;
                if ((double)WallStructure.GeoPts.DLOffset.X < WallStructure.GeoPts.BottomBack.X)
                {
                    // DL follows the same interface split as LL, clipping at BottomBack.X or
                    // GradeTop.X.
                    if (Section.VertInterface)
                    {
                        if ((double)WallStructure.GeoPts.DLWidth.X > WallStructure.GeoPts.BottomBack.X)
                        {
                            loadXFromFront = WallStructure.GeoPts.BottomBack.X - (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.DLOffset.X) / 2.0;
                            resultsData.LenXC[8] = halfWidth - loadXFromFront;
                        }
                        else
                        {
                            loadXFromFront = (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.DLOffset.X) / 2f + WallStructure.GeoPts.DLOffset.X - WallStructure.GeoPts.BottomFront.X;
                            resultsData.LenXC[8] = halfWidth - loadXFromFront;
                        }
                    }
                    else if ((double)WallStructure.GeoPts.DLWidth.X > WallStructure.GeoPts.GradeTop.X)
                    {
                        loadXFromFront = WallStructure.GeoPts.GradeTop.X - (WallStructure.GeoPts.GradeTop.X - WallStructure.GeoPts.DLOffset.X) / 2.0;
                        resultsData.LenXC[8] = halfWidth - loadXFromFront;
                    }
                    else
                    {
                        // In this case the midpoint of the offset-to-back band is measured from
                        // GradeTopFront.X instead of BottomFront.X.
                        loadXFromFront = (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.DLOffset.X) / 2f + WallStructure.GeoPts.DLOffset.X - WallStructure.GeoPts.GradeTopFront.X;
                        resultsData.LenXC[8] = halfWidth - loadXFromFront;
                    }
                }
                else
                {
                    resultsData.LenXC[8] = 0.0;
                }

                resultsData.LenYC[8] = WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.GradeTop.Y;
                // Index 26 is computed here. The LL2 block after the index 19 lever below then
                // assigns it again using baseWidth.
                if ((double)WallStructure.GeoPts.LL2Offset.X < WallStructure.GeoPts.BottomBack.X)
                {
                    // This provisional value adds LpWidthFront; both inner branches replace it
                    // without that term.
                    loadXFromFront = WallStructure.GeoPts.BottomBack.X - (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.LL2Offset.X) / 2f + WallStructure.Geometry.LpWidthFront;
                    resultsData.LenXC[26] = halfWidth - loadXFromFront;
                    if ((double)WallStructure.GeoPts.LL2Width.X > WallStructure.GeoPts.BottomBack.X)
                    {
                        loadXFromFront = WallStructure.GeoPts.BottomBack.X - (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.LL2Offset.X) / 2f;
                        resultsData.LenXC[26] = halfWidth - loadXFromFront;
                    }
                    else
                    {
                        loadXFromFront = (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.LL2Offset.X) / 2f + WallStructure.GeoPts.LL2Offset.X - WallStructure.GeoPts.BottomFront.X;
                        resultsData.LenXC[26] = halfWidth - loadXFromFront;
                    }
                }
                else
                {
                    resultsData.LenXC[26] = 0.0;
                }

                resultsData.LenYC[26] = WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.GradeTop.Y;
                // Let p be the uniform band's middle measured from BottomFront.X. If p is past
                // baseWidth / 2, the true branch is evaluated as written; otherwise the arm is p -
                // baseWidth / 2. With BottomFront 0, BottomBack 4 and baseWidth 4, an offset of 2
                // gives p = 3 and an arm of 2 - 1 + 2 = 3, and an offset of 0 gives p = 2 and an
                // arm of 0.
                resultsData.LenXC[19] = (((double)WallStructure.GeoPts.BottomBack.X - (double)WallStructure.GeoPts.UniformOffset.X) / 2.0 + (double)WallStructure.GeoPts.UniformOffset.X - (double)WallStructure.GeoPts.BottomFront.X > baseWidth / 2.0) ? (baseWidth / 2.0 - ((double)WallStructure.GeoPts.BottomBack.X - (double)WallStructure.GeoPts.UniformOffset.X) / 2.0 + (double)WallStructure.GeoPts.UniformOffset.X - (double)WallStructure.GeoPts.BottomFront.X) : (((double)WallStructure.GeoPts.BottomBack.X - (double)WallStructure.GeoPts.UniformOffset.X) / 2.0 + (double)WallStructure.GeoPts.UniformOffset.X - (double)WallStructure.GeoPts.BottomFront.X - baseWidth / 2.0);
                resultsData.LenYC[19] = (WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.GradeTop.Y + WallStructure.Geometry.DesignHt) / 2.0;
                if ((double)WallStructure.GeoPts.LL2Offset.X < WallStructure.GeoPts.BottomBack.X)
                {
                    if ((double)WallStructure.GeoPts.LL2Width.X > WallStructure.GeoPts.BottomBack.X)
                    {
                        // Both branches yield minus the distance between the strip's midpoint q
                        // and baseWidth / 2. With back at 4, offset at 1 and baseWidth 4, q = 2.5
                        // and the arm is -0.5.
                        resultsData.LenXC[26] = ((double)WallStructure.GeoPts.BottomBack.X - ((double)WallStructure.GeoPts.BottomBack.X - (double)WallStructure.GeoPts.LL2Offset.X) / 2.0 > baseWidth / 2.0) ? (baseWidth / 2.0 - ((double)WallStructure.GeoPts.BottomBack.X - ((double)WallStructure.GeoPts.BottomBack.X - (double)WallStructure.GeoPts.LL2Offset.X) / 2.0)) : ((double)WallStructure.GeoPts.BottomBack.X - ((double)WallStructure.GeoPts.BottomBack.X - (double)WallStructure.GeoPts.LL2Offset.X) / 2.0 - baseWidth / 2.0);
                    }
                    else
                    {
                        // Again minus the distance from the center, here with the midpoint
                        // measured from BottomFront.X.
                        resultsData.LenXC[26] = (((double)WallStructure.GeoPts.BottomBack.X - (double)WallStructure.GeoPts.LL2Offset.X) / 2.0 + (double)WallStructure.GeoPts.LL2Offset.X - (double)WallStructure.GeoPts.BottomFront.X > baseWidth / 2.0) ? (baseWidth / 2.0 - (((double)WallStructure.GeoPts.BottomBack.X - (double)WallStructure.GeoPts.LL2Offset.X) / 2.0 + (double)WallStructure.GeoPts.LL2Offset.X - (double)WallStructure.GeoPts.BottomFront.X)) : (((double)WallStructure.GeoPts.BottomBack.X - (double)WallStructure.GeoPts.LL2Offset.X) / 2.0 + (double)WallStructure.GeoPts.LL2Offset.X - (double)WallStructure.GeoPts.BottomFront.X - baseWidth / 2.0);
                    }
                }
                else
                {
                    resultsData.LenXC[26] = 0.0;
                }

                // The no-pad LL2 vertical arm is half of the surcharge rise plus DesignHt, unlike
                // the plain rise used in the pad case.
                resultsData.LenYC[26] = (WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.GradeTop.Y + WallStructure.Geometry.DesignHt) / 2.0;
            }
            // The second part sets the earth pressure arms, which depend on the face angle through
            // faceAngleFromHorizontal.
            if (Routines.Routines.GetCalcLevelingPad(WallStructure))
            {
                // A zero or negative face angle takes this branch, and the preference then decides
                // whether the extra vertical arms in it are measured down to the pad bottom.
                if (externalEP.FFaceAngle <= 0.0)
                {
                    if (GlobalVar.Preferences.ForcesToBaseOfConcretePad)
                    {
                        // With the existing example offset of 0.10, BottomBackLvlPd.X 4.5 and
                        // LpWidthFront 0.5, the position is 4.9 and, with halfWidth 2.0, the arm
                        // is -2.9.
                        loadXFromFront = WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.Geometry.DesignHt / 3.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                        resultsData.LenXC[9] = halfWidth - loadXFromFront;
                        resultsData.LenYC[10] = (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBackLvlPd.Y) / 3f;
                        loadXFromFront = WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                        resultsData.LenXC[10] = halfWidth - loadXFromFront;
                        resultsData.LenYC[10] = (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBackLvlPd.Y) / 2f;
                        loadXFromFront = WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                        resultsData.LenXC[11] = halfWidth - loadXFromFront;
                        resultsData.LenYC[11] = (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBackLvlPd.Y) / 2f;
                        loadXFromFront = WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                        resultsData.LenXC[30] = halfWidth - loadXFromFront;
                        resultsData.LenYC[30] = (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBackLvlPd.Y) / 2f;
                        resultsData.LenXC[25] = halfWidth - loadXFromFront;
                        resultsData.LenYC[25] = (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBackLvlPd.Y) / 2f;
                    }
                    else
                    {
                        // In this case index 9's position omits BottomBackLvlPd.X and is the
                        // tangent offset plus the pad front width, while indices 10, 11, 25 and 30
                        // are measured from BottomBackLvlPd.X.
                        loadXFromFront = WallStructure.Geometry.DesignHt / 3.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                        resultsData.LenXC[9] = halfWidth - loadXFromFront;
                        loadXFromFront = WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                        resultsData.LenXC[10] = halfWidth - loadXFromFront;
                        loadXFromFront = WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                        resultsData.LenXC[11] = halfWidth - loadXFromFront;
                        loadXFromFront = WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                        resultsData.LenXC[25] = halfWidth - loadXFromFront;
                        loadXFromFront = WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                        resultsData.LenXC[30] = halfWidth - loadXFromFront;
                    }
                }
                else if (externalEP.FFaceAngle == 0.0)
                {
                    loadXFromFront = WallStructure.Geometry.DesignHt / 3.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                    resultsData.LenXC[9] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                    resultsData.LenXC[10] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                    resultsData.LenXC[11] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                    resultsData.LenXC[25] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                    resultsData.LenXC[30] = halfWidth - loadXFromFront;
                }
                else
                {
                    // For a positive face angle the tangent is negative, so subtracting the offset
                    // moves the position backward. With FFaceAngle 0.1 the tangent is about -9.97,
                    // and DesignHt 3 gives DesignHt / 2 / tan of about -0.15, so the position
                    // gains 0.15.
                    loadXFromFront = WallStructure.Geometry.DesignHt / 3.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                    resultsData.LenXC[9] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                    resultsData.LenXC[10] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                    resultsData.LenXC[11] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                    resultsData.LenXC[25] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal) + WallStructure.Geometry.LpWidthFront;
                    resultsData.LenXC[30] = halfWidth - loadXFromFront;
                }
                // With water and a back water elevation at or above zero, the index 9 height comes
                // from CalcEquivalentHt; otherwise it is a third of the rise from the pad bottom
                // to the grade top. With grade top 3 and pad bottom -0.5, that is about 1.17.
                if (WallStructure.Geometry.Water && WallStructure.GeoPts.W_ElevBack.Y >= 0f)
                    resultsData.LenYC[9] = CalcEquivalentHt();
                else
                    resultsData.LenYC[9] = (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBackLvlPd.Y) / 3f;
                resultsData.LenYC[10] = (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBackLvlPd.Y) / 2f;
                resultsData.LenYC[11] = (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBackLvlPd.Y) / 2f;
                resultsData.LenYC[10] = (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBackLvlPd.Y) / 2f;
                // Indices 12 through 16 share index 10's horizontal arm in the pad case, so they
                // must be set after index 10's final pad value.
                resultsData.LenXC[12] = resultsData.LenXC[10];
                resultsData.LenYC[12] = 0.5 * (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBackLvlPd.Y);
                resultsData.LenXC[13] = resultsData.LenXC[10];
                resultsData.LenYC[13] = 0.5 * (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBackLvlPd.Y);
                resultsData.LenXC[14] = resultsData.LenXC[10];
                resultsData.LenYC[14] = 0.5 * (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBackLvlPd.Y);
                resultsData.LenXC[15] = resultsData.LenXC[10];
                resultsData.LenYC[15] = 0.5 * (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBackLvlPd.Y);
                resultsData.LenXC[16] = resultsData.LenXC[10];
                // Index 16's height runs to the slope intersection SlopeInt.Y instead of the grade
                // top.
                resultsData.LenYC[16] = 0.5 * (WallStructure.GeoPts.SlopeInt.Y - WallStructure.GeoPts.BottomBackLvlPd.Y);
                // Index 17 sits at half of index 9's horizontal arm, with its height at the slope
                // intersection raised by the pad thickness.
                resultsData.LenXC[17] = resultsData.LenXC[9] / 2.0;
                resultsData.LenYC[17] = WallStructure.GeoPts.SlopeInt.Y + WallStructure.Geometry.LpThickness;
                resultsData.LenYC[18] = 0.0;
                // Indices 19, 20 and 22 copy index 10 here, and the same copies are made again
                // after both base branches.
                resultsData.LenXC[19] = resultsData.LenXC[10];
                resultsData.LenYC[19] = resultsData.LenY[10];
                resultsData.LenXC[20] = resultsData.LenXC[10];
                resultsData.LenY[20] = resultsData.LenY[10];
                resultsData.LenXC[22] = resultsData.LenXC[10];
                resultsData.LenYC[22] = resultsData.LenY[10];
            }
            else
            {
                // The no-pad case sets index 26 again here from the LL2 band's midpoint measured
                // from BottomFront.X, replacing both arms set for it earlier.
                loadXFromFront = (WallStructure.GeoPts.BottomBack.X - WallStructure.GeoPts.LL2Offset.X) / 2f + WallStructure.GeoPts.LL2Offset.X - WallStructure.GeoPts.BottomFront.X;
                resultsData.LenXC[26] = halfWidth - loadXFromFront;
                resultsData.LenYC[26] = WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.GradeTop.Y;
                if (externalEP.FFaceAngle < 0.0)
                {
                    // A negative face angle moves the load ahead of BottomBack.X by the height
                    // over the tangent. With BottomBack.X 4, DesignHt 6 and FFaceAngle -0.1, the
                    // offset is 6 / 3 / 9.97, about 0.20, so the position is 3.80 and, with
                    // halfWidth 2.0, the arm is -1.80.
                    loadXFromFront = WallStructure.GeoPts.BottomBack.X - WallStructure.Geometry.DesignHt / 3.0 / Math.Tan(faceAngleFromHorizontal);
                    resultsData.LenXC[9] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBack.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal);
                    resultsData.LenXC[10] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBack.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal);
                    resultsData.LenXC[11] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBack.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal);
                    resultsData.LenXC[25] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBack.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal);
                    resultsData.LenXC[30] = halfWidth - loadXFromFront;
                }
                else if (externalEP.FFaceAngle == 0.0)
                {
                    // At zero the offsets are close to nothing, so each position is about
                    // BottomBack.X; with back at 4 and halfWidth 2.0 the arm is about -2.0.
                    loadXFromFront = WallStructure.GeoPts.BottomBack.X - WallStructure.Geometry.DesignHt / 3.0 / Math.Tan(faceAngleFromHorizontal);
                    resultsData.LenXC[9] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBack.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal);
                    resultsData.LenXC[10] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBack.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal);
                    resultsData.LenXC[11] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBack.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal);
                    resultsData.LenXC[25] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBack.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal);
                    resultsData.LenXC[30] = halfWidth - loadXFromFront;
                }
                else
                {
                    loadXFromFront = WallStructure.GeoPts.BottomBack.X - WallStructure.Geometry.DesignHt / 3.0 / Math.Tan(faceAngleFromHorizontal);
                    resultsData.LenXC[9] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBack.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal);
                    resultsData.LenXC[10] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBack.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal);
                    resultsData.LenXC[11] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBack.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal);
                    resultsData.LenXC[30] = halfWidth - loadXFromFront;
                    loadXFromFront = WallStructure.GeoPts.BottomBack.X - WallStructure.Geometry.DesignHt / 2.0 / Math.Tan(faceAngleFromHorizontal);
                    resultsData.LenXC[25] = halfWidth - loadXFromFront;
                }
                // In a top-of-wall check GradeTop.Y is the stack height but BottomBack.Y is the
                // elevation of the top layer, so the arms, the seismic ones included, are measured
                // within the stack: up to DesignHt, as the toe arms are, and to its slope
                // intersection SlopeInt.Y. Outside it, the no-pad water case of arm 9 also requires
                // the base to lie below the front elevation.
                double stackHt = GlobalVar.CheckTopOfWall ? WallStructure.Geometry.DesignHt : WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBack.Y;
                // The slope height is measured from the stack base unless a top-of-wall check is
                // active, in which case SlopeInt.Y is used as it stands.
                double stackSlopeHt = WallStructure.GeoPts.SlopeInt.Y - (GlobalVar.CheckTopOfWall ? 0 : WallStructure.GeoPts.BottomBack.Y);
                // In a top-of-wall check index 9 sits at a third of DesignHt; with DesignHt 2.4
                // that is 0.8.
                if (GlobalVar.CheckTopOfWall)
                    resultsData.LenYC[9] = WallStructure.Geometry.DesignHt / 3.0;
                else if (WallStructure.Geometry.Water && WallStructure.GeoPts.W_ElevBack.Y >= 0f && WallStructure.GeoPts.BottomBack.Y < WallStructure.Geometry.ElevFront)
                    resultsData.LenYC[9] = CalcEquivalentHt();
                else
                    resultsData.LenYC[9] = (WallStructure.GeoPts.GradeTop.Y - WallStructure.GeoPts.BottomBack.Y) / 3f;
                // Indices 10, 11 and 25 act at mid-stack; with stackHt 3 their vertical arms are
                // 1.5.
                resultsData.LenYC[10] = stackHt / 2.0;
                resultsData.LenYC[11] = stackHt / 2.0;
                resultsData.LenYC[25] = stackHt / 2.0;
                // Both branches give minus the distance between GradeTop.Y / 2 and halfWidth. With
                // GradeTop.Y 2 and halfWidth 2.0, the arm is -1.0; with GradeTop.Y 6 it is also
                // -1.0.
                resultsData.LenXC[12] = (WallStructure.GeoPts.GradeTop.Y / 2f > halfWidth) ? (halfWidth - WallStructure.GeoPts.GradeTop.Y / 2f) : (WallStructure.GeoPts.GradeTop.Y / 2f - halfWidth);
                resultsData.LenYC[12] = 0.5 * stackHt;
                resultsData.LenXC[13] = (WallStructure.GeoPts.GradeTop.Y / 2f > halfWidth) ? (halfWidth - WallStructure.GeoPts.GradeTop.Y / 2f) : (WallStructure.GeoPts.GradeTop.Y / 2f - halfWidth);
                // Indices 13 through 16 act at 0.6 of their heights instead of half, so with
                // stackHt 3 this is 1.8.
                resultsData.LenYC[13] = 0.6 * stackHt;
                loadXFromFront = WallStructure.GeoPts.GradeTop.Y / 2f;
                // Unlike index 12, this arm keeps its sign, so with GradeTop.Y 2 and halfWidth 2.0
                // it is +1.0.
                resultsData.LenXC[14] = halfWidth - loadXFromFront;
                resultsData.LenY[14] = 0.6 * stackHt;
                loadXFromFront = WallStructure.GeoPts.GradeTop.Y / 2f;
                resultsData.LenXC[15] = halfWidth - loadXFromFront;
                resultsData.LenYC[15] = 0.6 * stackHt;
                // Index 16 shares index 9's horizontal arm, and index 17 takes half of it at the
                // slope intersection height.
                resultsData.LenXC[16] = resultsData.LenXC[9];
                resultsData.LenYC[16] = 0.6 * stackSlopeHt;
                resultsData.LenXC[17] = resultsData.LenXC[9] / 2.0;
                resultsData.LenYC[17] = WallStructure.GeoPts.SlopeInt.Y;
            }
            // After either base branch, indices 19, 20 and 22 take index 10's horizontal arm
            // again.
            resultsData.LenXC[19] = resultsData.LenXC[10];
            resultsData.LenYC[19] = resultsData.LenY[10];
            resultsData.LenXC[20] = resultsData.LenXC[10];
            resultsData.LenYC[20] = resultsData.LenY[10];
            resultsData.LenXC[22] = resultsData.LenXC[10];
            resultsData.LenYC[22] = resultsData.LenY[10];
            // Without a pad, index 18 is zeroed in both directions; the pad branch zeroed only its
            // vertical arm.
            if (!Routines.Routines.GetCalcLevelingPad(WallStructure))
            {
                resultsData.LenXC[18] = 0.0;
                resultsData.LenYC[18] = 0.0;
            }

            // These are the last writes of indices 19 and 20 in this method, so both end up equal
            // to index 10's arms.
            resultsData.LenXC[19] = resultsData.LenXC[10];
            resultsData.LenYC[19] = resultsData.LenYC[10];
            resultsData.LenXC[20] = resultsData.LenXC[10];
            resultsData.LenYC[20] = resultsData.LenYC[10];
            // The parapet's centroid lies half its width behind P_Origin.X. With origin 1.0, width
            // 0.6 and pad front width 0.5, the position is 1.8 and, with halfWidth 2.0, the arm is
            // 0.2. Index 21 is written only when a pad is present.
            loadXFromFront = WallStructure.GeoPts.P_Origin.X + WallStructure.Geometry.ParapetWallWidth / 2.0;
            if (Routines.Routines.GetCalcLevelingPad(WallStructure))
            {
                loadXFromFront += WallStructure.Geometry.LpWidthFront;
                resultsData.LenXC[21] = halfWidth - loadXFromFront;
                resultsData.LenYC[21] = WallStructure.GeoPts.P_Origin.Y;
            }

            _ = WallStructure.Geometry.Ht;
            _ = WallStructure.Geometry.DesignHt;
            // This assignment replaces the index 22 lever copied from index 10 in the pad branch
            // above.
            loadXFromFront = WallStructure.GeoPts.BottomFront.X + WallStructure.GeoPts.BottomBack.X;
            // With BottomFront.X at 0 and BottomBack.X at 4, the position is 4 and, with halfWidth
            // 2.0, the arm is -2.0.
            resultsData.LenXC[22] = halfWidth - loadXFromFront;
            // Water arms act at a third of the water elevation: index 22 for the back and index 23
            // for the front.
            if (WallStructure.Geometry.Water)
            {
                if (GlobalVar.Gravity)
                {
                    // In the gravity case the back elevation alone decides whether both water arms
                    // are capped at a third of Ht. With W_ElevBack.Y 2.4 and Ht 3, the back arm is
                    // 0.8; at 3.6 both arms become 1.0.
                    if ((double)WallStructure.GeoPts.W_ElevBack.Y <= WallStructure.Geometry.Ht)
                    {
                        resultsData.LenYC[22] = (double)WallStructure.GeoPts.W_ElevBack.Y / 3.0;
                        resultsData.LenYC[23] = (double)WallStructure.GeoPts.W_ElevFront.Y / 3.0;
                    }
                    else
                    {
                        resultsData.LenYC[22] = WallStructure.Geometry.Ht / 3.0;
                        resultsData.LenYC[23] = WallStructure.Geometry.Ht / 3.0;
                    }
                }
                else
                {
                    // Otherwise the back arm uses the MSE back water elevation without a cap, and
                    // the front arm is capped on its own.
                    resultsData.LenYC[22] = (double)WallStructure.GeoPts.W_ElevMSEBack.Y / 3.0;
                    if ((double)WallStructure.GeoPts.W_ElevFront.Y <= WallStructure.Geometry.Ht)
                    {
                        resultsData.LenYC[23] = (double)WallStructure.GeoPts.W_ElevFront.Y / 3.0;
                    }
                    else
                    {
                        resultsData.LenYC[23] = WallStructure.Geometry.Ht / 3.0;
                    }
                }
            }
            else
            {
                // Without water both water heights start at zero, but index 23 is assigned again
                // just below.
                resultsData.LenYC[22] = 0.0;
                resultsData.LenYC[23] = 0.0;
            }

            // Index 23's horizontal arm ignores halfWidth and is the negated front coordinate;
            // with BottomFront.X at -0.5 it is 0.5.
            resultsData.LenXC[23] = 0.0 - WallStructure.GeoPts.BottomFront.X;
            // This runs whether or not water is present, so the front water height is the last
            // value written to index 23. With W_ElevFront.Y 0.9 and Ht 3 it is 0.3, and above Ht
            // it is Ht / 3.
            if ((double)WallStructure.GeoPts.W_ElevFront.Y <= WallStructure.Geometry.Ht)
            {
                resultsData.LenYC[23] = (double)WallStructure.GeoPts.W_ElevFront.Y / 3.0;
            }
            else
            {
                resultsData.LenYC[23] = WallStructure.Geometry.Ht / 3.0;
            }
        }
    }
}
