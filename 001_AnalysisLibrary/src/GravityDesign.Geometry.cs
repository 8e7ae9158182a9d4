/*
 * Builds the two-dimensional section geometry of a wall and stores it in the shared
 * WallStructure.GeoPts, together with a few design values: face angles, Geometry.DesignHt, the
 * earth-pressure local height and the leveling-pad elevation. CalcGeometry works top-down. It
 * places the base row and leveling pad corners first, then the grade points, then the backslope
 * toe and crest, and finally every surcharge strip, whose Y follows the ground profile toe-flat,
 * sloped, then crest-flat. GetFaceOfWall supplies the X that all slope and load offsets are
 * measured from, so the grade points must be set before any of those offsets. Later blocks add
 * toe-slope, select-fill, water and parapet points from the same state.
 */
using System;
using System.Drawing;

namespace AnalysisLibrary
{
    public partial class GravityDesign : WallDesign
    {
        /// <summary>
        /// Fills GeoPts for the design height designHt. GlobalVar.Gravity chooses between the
        /// external and internal earth-pressure branches, and the WallRows count chooses between
        /// real block positions and a zeroed layout.
        /// </summary>
        public override void CalcGeometry(double designHt)
        {
            // ep is read here and written again further down. Its face angle and local height
            // change as part of this call.
            var ep = Routines.Routines.GetEarthPressureExternal(WallStructure);
            var baseIndex = Routines.Routines.GetBaseIndex(WallStructure);
            // With TopDesignCheck, baseIndex is lowered to the wall block count when that count
            // does not exceed it. For example, a base index of 7 with 5 blocks becomes 5. A base
            // index of 3 with 5 blocks stays 3.
            if (WallStructure.TopDesignCheck)
            {
                if (Routines.Routines.GetWallBlockCount(WallStructure) <= baseIndex)
                {
                    baseIndex = Routines.Routines.GetWallBlockCount(WallStructure);
                }
            }
            // Reference X of the base row's first block. Subtracting it below moves the base row's
            // front to X = 0. With no rows it is 0 and nothing is indexed.
            var baseBlockOriginX = WallStructure.WallRows.Count > 0 ? WallStructure.WallRows[baseIndex].Blocks[0].BlockOrigin.X : 0;

            // Pad corners are set here only when GTE(designHt, Geometry.Ht) holds. Otherwise they
            // keep their earlier values unless the concrete-pad branch below replaces them.
            if ((Routines.Routines.GTE(designHt, WallStructure.Geometry.Ht)))
            {
                if (WallStructure.WallRows.Count > 0)
                {
                    // The pad front sits LpWidthFront ahead of the base block and LpThickness
                    // below it.
                    WallStructure.GeoPts.BottomFrontLvlPd.X = (float)(WallStructure.WallRows[baseIndex].Blocks[0].BlockOrigin.X - WallStructure.Geometry.LpWidthFront);
                    WallStructure.GeoPts.BottomFrontLvlPd.Y = (float)(WallStructure.WallRows[baseIndex].Blocks[0].BlockOrigin.Y - WallStructure.Geometry.LpThickness);
                    // BottomFront.X is only assigned further down, so this reads the value GeoPts
                    // already holds when the call starts. The pad back adds LpWidthRear and the
                    // horizontal projection cos(Tilt) × row length.
                    WallStructure.GeoPts.BottomBackLvlPd.X = (float)(WallStructure.GeoPts.BottomFront.X + WallStructure.Geometry.LpWidthRear + Math.Cos(WallStructure.Geometry.Tilt) * WallStructure.WallRows[baseIndex].Length);
                    // The pad bottom drops by sin(Tilt) over the whole pad length, meaning row
                    // length plus front and rear widths. With Tilt 0 the back Y equals the front
                    // Y. With sin(Tilt) 0.05 and a 3 + 0.5 + 0.5 length it is 0.2 lower.
                    WallStructure.GeoPts.BottomBackLvlPd.Y = (float)(WallStructure.GeoPts.BottomFrontLvlPd.Y - Math.Sin(WallStructure.Geometry.Tilt) * (WallStructure.WallRows[baseIndex].Length + WallStructure.Geometry.LpWidthFront + WallStructure.Geometry.LpWidthRear));
                }
                else
                {
                    WallStructure.GeoPts.BottomFrontLvlPd.X = 0;
                    WallStructure.GeoPts.BottomFrontLvlPd.Y = 0;
                    WallStructure.GeoPts.BottomBackLvlPd.X = 0;
                    WallStructure.GeoPts.BottomBackLvlPd.Y = 0;
                }
            }
            if (WallStructure.WallRows.Count > 0)
            {
                // This is the same expression as baseBlockOriginX minus itself, so BottomFront.X
                // becomes 0 whenever rows exist.
                WallStructure.GeoPts.BottomFront.X = WallStructure.WallRows[baseIndex].Blocks[0].BlockOrigin.X - baseBlockOriginX;
                WallStructure.GeoPts.BottomFront.Y = WallStructure.WallRows[baseIndex].Blocks[0].BlockOrigin.Y;
                WallStructure.GeoPts.BottomBack.X = Routines.Routines.GetBottomBackX(WallStructure, baseIndex) - baseBlockOriginX;
                // The base heel drops by sin(Tilt) × base row length. For example, a row of length
                // 2 with sin(Tilt) 0.1 gives a heel 0.2 below the front.
                WallStructure.GeoPts.BottomBack.Y = (float)(WallStructure.GeoPts.BottomFront.Y - Math.Sin(WallStructure.Geometry.Tilt) * WallStructure.WallRows[baseIndex].Length);
                // A concrete pad at least LvlPadLimit thick gets its front point and back X
                // recomputed regardless of designHt. The back Y is left as it was.
                if (WallStructure.LevelingPad ==  LevelingPdTypes.lpConcrete)
                {
                    if (WallStructure.Geometry.LpThickness >= GlobalVar.Preferences.LvlPadLimit)
                    {
                        WallStructure.GeoPts.BottomFrontLvlPd.X = (float)(WallStructure.WallRows[baseIndex].Blocks[0].BlockOrigin.X - WallStructure.Geometry.LpWidthFront);
                        WallStructure.GeoPts.BottomFrontLvlPd.Y = (float)(WallStructure.WallRows[baseIndex].Blocks[0].BlockOrigin.Y - WallStructure.Geometry.LpThickness);
                        WallStructure.GeoPts.BottomBackLvlPd.X = (float)(WallStructure.GeoPts.BottomFront.X + WallStructure.Geometry.LpWidthRear + Math.Cos(WallStructure.Geometry.Tilt) * WallStructure.WallRows[baseIndex].Length);
                    }
                }
                // The grade points must be set here because GetFaceOfWall, and every slope and
                // load offset after it, is measured from them.
                WallStructure.GeoPts.GradeTopFront = Routines.Routines.GetGradeTopXFront(WallStructure);
                WallStructure.GeoPts.GradeTop = Routines.Routines.GetGradeTopX(WallStructure);
            }
            else
            {
                // With no rows the base corners collapse to the origin, and the grade points sit
                // straight above it at height Geometry.Ht.
                WallStructure.GeoPts.BottomFront.X = 0;
                WallStructure.GeoPts.BottomFront.Y = 0;
                WallStructure.GeoPts.BottomBack.X = 0;
                WallStructure.GeoPts.BottomBack.Y = 0;

                if (WallStructure.LevelingPad ==  LevelingPdTypes.lpConcrete)
                {
                    if (WallStructure.Geometry.LpThickness >= GlobalVar.Preferences.LvlPadLimit)
                    {
                        WallStructure.GeoPts.BottomFrontLvlPd.X = 0;
                        WallStructure.GeoPts.BottomFrontLvlPd.Y = 0;
                        WallStructure.GeoPts.BottomBackLvlPd.X = 0;
                    }
                }
                WallStructure.GeoPts.GradeTopFront = new PointF(0, (float)WallStructure.Geometry.Ht);
                WallStructure.GeoPts.GradeTop = new PointF(0, (float)WallStructure.Geometry.Ht);
            }

            // GradeZeroPt takes the grade height. Its X is 0 only in gravity mode with a
            // non-negative face angle. ep.FFaceAngle is read here before it is reset below.
            WallStructure.GeoPts.GradeZeroPt.Y = WallStructure.GeoPts.GradeTop.Y;
            if (GlobalVar.Gravity && ep.FFaceAngle >= 0)
            {
                WallStructure.GeoPts.GradeZeroPt.X = 0;
            }
            else
            {
                WallStructure.GeoPts.GradeZeroPt.X = WallStructure.GeoPts.GradeTop.X;
            }

            // Gravity mode sets only the external face angle. The other mode sets the internal
            // angle on both InternalEP and ep and redefines DesignHt as GradeTop.Y minus designHt.
            // The earlier designHt check used the parameter, not this value.
            if (GlobalVar.Gravity)
            {
                WallStructure.ExternalEP.FFaceAngle = SetFaceAngle("External", false);
            }
            else
            {
                WallStructure.InternalEP.FFaceAngle = SetFaceAngle("Internal", false);
                ep.FFaceAngle = SetFaceAngle("Internal", false);
                WallStructure.Geometry.DesignHt = WallStructure.GeoPts.GradeTop.Y - designHt;
            }
            // The backslope starts SlopeToeOffset beyond the wall face at grade level. SlopeAngle
            // is passed to Math.Tan, so it is in radians.
            WallStructure.GeoPts.SlopeToe.X = (float)(GetFaceOfWall() + WallStructure.Geometry.SlopeToeOffset);
            WallStructure.GeoPts.SlopeToe.Y = WallStructure.GeoPts.GradeTop.Y;
            WallStructure.GeoPts.SlopeOff.X = (float)(WallStructure.GeoPts.SlopeToe.X + WallStructure.Geometry.SlopeLength);
            // Vertical rise over the slope length. For example, SlopeLength 10 with
            // tan(SlopeAngle) 0.5 puts SlopeOff 5 above grade.
            var slopeDisp = System.Convert.ToSingle(WallStructure.Geometry.SlopeLength * Math.Tan(WallStructure.Geometry.SlopeAngle));
            WallStructure.GeoPts.SlopeOff.Y = WallStructure.GeoPts.GradeTop.Y + slopeDisp;

            // When DesignHt exceeds the height returned for the vertical interface, the projection
            // starts from the pad's back corner. Otherwise it starts from the heel. Either way it
            // leans out by DesignHt × tan(face angle).
            if (WallStructure.Geometry.DesignHt > Routines.Routines.GetHeightWithVerticalInterface(Section, WallStructure, WallStructure.Geometry.DesignHt))
            {
                WallStructure.GeoPts.SlopeInt.X = (float)(WallStructure.GeoPts.BottomBackLvlPd.X + WallStructure.Geometry.DesignHt * System.Math.Tan(ep.FFaceAngle));
            }
            else
            {
                WallStructure.GeoPts.SlopeInt.X = (float)(WallStructure.GeoPts.BottomBack.X + WallStructure.Geometry.DesignHt * System.Math.Tan(ep.FFaceAngle));
            }
            // The intercept is never allowed in front of the grade top point.
            if (WallStructure.GeoPts.SlopeInt.X < WallStructure.GeoPts.GradeTop.X)
            {
                WallStructure.GeoPts.SlopeInt.X = WallStructure.GeoPts.GradeTop.X;
            }
            // When the interception sits behind the slope toe, it rises along the slope by
            // (SlopeInt.X - SlopeToe.X) * tan(SlopeAngle). Otherwise it stays at grade level.
            if (WallStructure.GeoPts.SlopeInt.X > WallStructure.GeoPts.SlopeToe.X)
            {
                WallStructure.GeoPts.SlopeInt.Y = WallStructure.GeoPts.GradeTop.Y + (WallStructure.GeoPts.SlopeInt.X - WallStructure.GeoPts.SlopeToe.X) * (float)Math.Tan(WallStructure.Geometry.SlopeAngle);
            }
            else
            {
                WallStructure.GeoPts.SlopeInt.Y = WallStructure.GeoPts.GradeTop.Y;
            }

            // PointF is a struct, so CalcSlopeInt keeps a copy. Later changes to SlopeInt do not
            // reach it.
            WallStructure.GeoPts.CalcSlopeInt = WallStructure.GeoPts.SlopeInt;
            // The first live-load strip edge gets a Y on the ground profile. Up to the toe it is
            // at toe height, between toe and crest it is on the slope line, and past the crest it
            // is at crest height. For example, toe (5, 10), tan 0.5 and edge X 9 give Y 12.
            WallStructure.GeoPts.LLOffset.X = (float)(WallStructure.Geometry.LiveOffset + GetFaceOfWall());
            if (WallStructure.GeoPts.LLOffset.X <= WallStructure.GeoPts.SlopeToe.X)
            {
                WallStructure.GeoPts.LLOffset.Y = WallStructure.GeoPts.SlopeToe.Y;
            }
            else if (WallStructure.GeoPts.LLOffset.X < WallStructure.GeoPts.SlopeOff.X)
            {
                WallStructure.GeoPts.LLOffset.Y = (Convert.ToSingle(WallStructure.GeoPts.SlopeToe.Y + (WallStructure.GeoPts.LLOffset.X - WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle)));
            }
            else
            {
                WallStructure.GeoPts.LLOffset.Y = WallStructure.GeoPts.SlopeOff.Y;
            }

            // The far edge of the strip lies LiveWidth further out and follows the same three-part
            // profile. The profile is continuous, so the differing < and <= tests at the toe and
            // crest give the same Y.
            WallStructure.GeoPts.LLWidth.X = (float)(WallStructure.GeoPts.LLOffset.X + WallStructure.Geometry.LiveWidth);
            if (WallStructure.GeoPts.LLWidth.X <= WallStructure.GeoPts.SlopeToe.X)
            {
                WallStructure.GeoPts.LLWidth.Y = WallStructure.GeoPts.SlopeToe.Y;
            }
            else if (WallStructure.GeoPts.LLWidth.X > WallStructure.GeoPts.SlopeOff.X)
            {
                WallStructure.GeoPts.LLWidth.Y = WallStructure.GeoPts.SlopeOff.Y;
            }
            else
            {
                WallStructure.GeoPts.LLWidth.Y = (Convert.ToSingle(WallStructure.GeoPts.SlopeToe.Y + (WallStructure.GeoPts.LLWidth.X - WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle)));
            }

            // With no embedment, both dead-load strip edges sit on the ground profile just as the
            // live load does.
            if (WallStructure.Geometry.DeadLoadEmbedment == 0)
            {
                WallStructure.GeoPts.DLOffset.X = (float)(GetFaceOfWall() + WallStructure.Geometry.DeadOffset);
                if (WallStructure.GeoPts.DLOffset.X <= WallStructure.GeoPts.SlopeToe.X)
                {
                    WallStructure.GeoPts.DLOffset.Y = WallStructure.GeoPts.SlopeToe.Y;
                }
                else if (WallStructure.GeoPts.DLOffset.X < WallStructure.GeoPts.SlopeOff.X)
                {
                    WallStructure.GeoPts.DLOffset.Y = (Convert.ToSingle(WallStructure.GeoPts.SlopeToe.Y + (WallStructure.GeoPts.DLOffset.X - WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle)));
                }
                else
                {
                    WallStructure.GeoPts.DLOffset.Y = WallStructure.GeoPts.SlopeOff.Y;
                }

                WallStructure.GeoPts.DLWidth.X = (float)(WallStructure.GeoPts.DLOffset.X + WallStructure.Geometry.DeadWidth);
                if (WallStructure.GeoPts.DLWidth.X <= WallStructure.GeoPts.SlopeToe.X)
                {
                    WallStructure.GeoPts.DLWidth.Y = WallStructure.GeoPts.SlopeToe.Y;
                }
                else if (WallStructure.GeoPts.DLWidth.X > WallStructure.GeoPts.SlopeOff.X)
                {
                    WallStructure.GeoPts.DLWidth.Y = WallStructure.GeoPts.SlopeOff.Y;
                }
                else
                {
                    WallStructure.GeoPts.DLWidth.Y = (Convert.ToSingle(WallStructure.GeoPts.SlopeToe.Y + (WallStructure.GeoPts.DLWidth.X - WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle)));
                }
            }
            else
            {
                WallStructure.GeoPts.DLOffset.X = (float)(GetFaceOfWall() + WallStructure.Geometry.DeadOffset);
                if (WallStructure.GeoPts.DLOffset.X <= WallStructure.GeoPts.SlopeToe.X)
                {
                    WallStructure.GeoPts.DLOffset.Y = WallStructure.GeoPts.SlopeToe.Y - (float)WallStructure.Geometry.DeadLoadEmbedment;
                }
                else if (WallStructure.GeoPts.DLOffset.X < WallStructure.GeoPts.SlopeOff.X)
                {
                    // x1 is measured to the strip's near edge and x2 to its centre (offset plus
                    // half width), both from the toe. yT1 and yT2 are the slope heights at those
                    // two points.
                    var x1 = WallStructure.GeoPts.DLOffset.X - WallStructure.GeoPts.SlopeToe.X;
                    var x2 = WallStructure.GeoPts.DLOffset.X + WallStructure.Geometry.DeadWidth / 2.0 - WallStructure.GeoPts.SlopeToe.X;
                    var yT1 = x1 * Math.Tan(WallStructure.Geometry.SlopeAngle) + WallStructure.GeoPts.SlopeToe.Y;
                    var yT2 = x2 * Math.Tan(WallStructure.Geometry.SlopeAngle) + WallStructure.GeoPts.SlopeToe.Y;
                    // If the slope height at the centre passes the crest, the footing is hung from
                    // the crest height instead.
                    if (yT2 > WallStructure.GeoPts.SlopeOff.Y)
                    {
                        WallStructure.GeoPts.DLOffset.Y = (float)(WallStructure.GeoPts.SlopeOff.Y - WallStructure.Geometry.DeadLoadEmbedment);
                    }
                    else
                    {
                        WallStructure.GeoPts.DLOffset.Y = (float)(x2 * Math.Tan(WallStructure.Geometry.SlopeAngle) + WallStructure.GeoPts.SlopeToe.Y - WallStructure.Geometry.DeadLoadEmbedment);
                    }

                    // yT1 is x1·tan plus SlopeToe.Y, so this holds whenever SlopeToe.Y is above
                    // zero. Then the near-edge height replaces the centre result. For example, toe
                    // (5, 10), tan 0.5, near edge 9, width 4 and embedment 1 give 13 − 1 = 12,
                    // which is then replaced by 12 − 1 = 11.
                    if (yT1 > x1 * Math.Tan(WallStructure.Geometry.SlopeAngle))
                    {
                        WallStructure.GeoPts.DLOffset.Y = (float)(x1 * Math.Tan(WallStructure.Geometry.SlopeAngle) + WallStructure.GeoPts.SlopeToe.Y - WallStructure.Geometry.DeadLoadEmbedment);
                    }
                }
                else
                {
                    WallStructure.GeoPts.DLOffset.Y = WallStructure.GeoPts.SlopeOff.Y - (float)WallStructure.Geometry.DeadLoadEmbedment;
                }

                WallStructure.GeoPts.DLWidth.X = (float)(WallStructure.GeoPts.DLOffset.X + WallStructure.Geometry.DeadWidth);
                // The far edge copies the near edge's Y, so the embedded strip stays level.
                WallStructure.GeoPts.DLWidth.Y = WallStructure.GeoPts.DLOffset.Y;
            }

            // The second dead-load strip repeats the first one's rules with the Dead2 and
            // DeadLoad2Embedment inputs.
            if (WallStructure.Geometry.DeadLoad2Embedment == 0)
            {
                WallStructure.GeoPts.DL2Offset.X = (float)(GetFaceOfWall() + WallStructure.Geometry.Dead2Offset);
                if (WallStructure.GeoPts.DL2Offset.X <= WallStructure.GeoPts.SlopeToe.X)
                {
                    WallStructure.GeoPts.DL2Offset.Y = WallStructure.GeoPts.SlopeToe.Y;
                }
                else if (WallStructure.GeoPts.DL2Offset.X < WallStructure.GeoPts.SlopeOff.X)
                {
                    WallStructure.GeoPts.DL2Offset.Y = (Convert.ToSingle(WallStructure.GeoPts.SlopeToe.Y + (WallStructure.GeoPts.DL2Offset.X - WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle)));
                }
                else
                {
                    WallStructure.GeoPts.DL2Offset.Y = WallStructure.GeoPts.SlopeOff.Y;
                }

                WallStructure.GeoPts.DL2Width.X = (float)(WallStructure.GeoPts.DL2Offset.X + WallStructure.Geometry.Dead2Width);
                if (WallStructure.GeoPts.DL2Width.X <= WallStructure.GeoPts.SlopeToe.X)
                {
                    WallStructure.GeoPts.DL2Width.Y = WallStructure.GeoPts.SlopeToe.Y;
                }
                else if (WallStructure.GeoPts.DL2Width.X > WallStructure.GeoPts.SlopeOff.X)
                {
                    WallStructure.GeoPts.DL2Width.Y = WallStructure.GeoPts.SlopeOff.Y;
                }
                else
                {
                    WallStructure.GeoPts.DL2Width.Y = (Convert.ToSingle(WallStructure.GeoPts.SlopeToe.Y + (WallStructure.GeoPts.DL2Width.X - WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle)));
                }
            }
            else
            {
                WallStructure.GeoPts.DL2Offset.X = (float)(GetFaceOfWall() + WallStructure.Geometry.Dead2Offset);
                if (WallStructure.GeoPts.DL2Offset.X <= WallStructure.GeoPts.SlopeToe.X)
                {
                    WallStructure.GeoPts.DL2Offset.Y = WallStructure.GeoPts.SlopeToe.Y - (float)WallStructure.Geometry.DeadLoad2Embedment;
                }
                else if (WallStructure.GeoPts.DL2Offset.X < WallStructure.GeoPts.SlopeOff.X)
                {
                    // Same near-edge and centre heights as the first strip, here using Dead2Width
                    // for the centre.
                    var x1 = WallStructure.GeoPts.DL2Offset.X - WallStructure.GeoPts.SlopeToe.X;
                    var x2 = WallStructure.GeoPts.DL2Offset.X + WallStructure.Geometry.Dead2Width / 2.0 - WallStructure.GeoPts.SlopeToe.X;
                    var yT1 = x1 * Math.Tan(WallStructure.Geometry.SlopeAngle) + WallStructure.GeoPts.SlopeToe.Y;
                    var yT2 = x2 * Math.Tan(WallStructure.Geometry.SlopeAngle) + WallStructure.GeoPts.SlopeToe.Y;
                    if (yT2 > WallStructure.GeoPts.SlopeOff.Y)
                    {
                        WallStructure.GeoPts.DL2Offset.Y = (float)(WallStructure.GeoPts.SlopeOff.Y - WallStructure.Geometry.DeadLoad2Embedment);
                    }
                    else
                    {
                        WallStructure.GeoPts.DL2Offset.Y = (float)(x2 * Math.Tan(WallStructure.Geometry.SlopeAngle) + WallStructure.GeoPts.SlopeToe.Y - WallStructure.Geometry.DeadLoad2Embedment);
                    }
                    if (yT1 > x1 * Math.Tan(WallStructure.Geometry.SlopeAngle))
                    {
                        WallStructure.GeoPts.DL2Offset.Y = (float)(x1 * Math.Tan(WallStructure.Geometry.SlopeAngle) + WallStructure.GeoPts.SlopeToe.Y - WallStructure.Geometry.DeadLoad2Embedment);
                    }
                }
                else
                {
                    WallStructure.GeoPts.DL2Offset.Y = WallStructure.GeoPts.SlopeOff.Y - (float)WallStructure.Geometry.DeadLoad2Embedment;
                }

                WallStructure.GeoPts.DL2Width.X = (float)(WallStructure.GeoPts.DL2Offset.X + WallStructure.Geometry.Dead2Width);
                WallStructure.GeoPts.DL2Width.Y = WallStructure.GeoPts.DL2Offset.Y;
            }

            // The second live-load strip follows the same toe, slope and crest profile, measured
            // from the wall face.
            WallStructure.GeoPts.LL2Offset.X = (float)(GetFaceOfWall() + WallStructure.Geometry.LiveLoad2Offset);
            if (WallStructure.GeoPts.LL2Offset.X <= WallStructure.GeoPts.SlopeToe.X)
            {
                WallStructure.GeoPts.LL2Offset.Y = WallStructure.GeoPts.SlopeToe.Y;
            }
            else if (WallStructure.GeoPts.LL2Offset.X < WallStructure.GeoPts.SlopeOff.X)
            {
                WallStructure.GeoPts.LL2Offset.Y = (Convert.ToSingle(WallStructure.GeoPts.SlopeToe.Y + (WallStructure.GeoPts.LL2Offset.X - WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle)));
            }
            else
            {
                WallStructure.GeoPts.LL2Offset.Y = WallStructure.GeoPts.SlopeOff.Y;
            }

            WallStructure.GeoPts.LL2Width.X = (float)(WallStructure.GeoPts.LL2Offset.X + WallStructure.Geometry.LiveLoad2Width);
            if (WallStructure.GeoPts.LL2Width.X < WallStructure.GeoPts.SlopeToe.X)
            {
                WallStructure.GeoPts.LL2Width.Y = WallStructure.GeoPts.SlopeToe.Y;
            }
            else if (WallStructure.GeoPts.LL2Width.X > WallStructure.GeoPts.SlopeOff.X)
            {
                WallStructure.GeoPts.LL2Width.Y = WallStructure.GeoPts.SlopeOff.Y;
            }
            else
            {
                WallStructure.GeoPts.LL2Width.Y = (Convert.ToSingle(WallStructure.GeoPts.SlopeToe.Y + (WallStructure.GeoPts.LL2Width.X - WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle)));
            }          
            // Called only after every surcharge edge point above has been placed.
            GetUniformLoadWidths(); 
            WallStructure.GeoPts.Embed.X = 0;
            WallStructure.GeoPts.Embed.Y = (float)WallStructure.Geometry.Embed;
            // The right-hand extent of the top ground line is ten times the grade height. Its Y is
            // the crest height once past SlopeOff, otherwise the slope line extended from the toe.
            WallStructure.GeoPts.MaxXTop.X = 10 * WallStructure.GeoPts.GradeTop.Y;
            if (WallStructure.GeoPts.MaxXTop.X > WallStructure.GeoPts.SlopeOff.X)
            {
                WallStructure.GeoPts.MaxXTop.Y = WallStructure.GeoPts.SlopeOff.Y;
            }
            else
            {
                WallStructure.GeoPts.MaxXTop.Y = (float)(Math.Tan(WallStructure.Geometry.SlopeAngle) * (WallStructure.GeoPts.MaxXTop.X - WallStructure.GeoPts.SlopeToe.X) + WallStructure.GeoPts.SlopeToe.Y);
            }

            // In gravity mode the pressure height grows by LpThickness when GetCalcLevelingPad
            // reports a leveling pad in the calculation. For example, designHt 3 with a 0.15 pad
            // gives 3.15.
            if (GlobalVar.Gravity)
            {
                if (Routines.Routines.GetCalcLevelingPad(WallStructure))
                {
                    ep.FLocalHeight = designHt + WallStructure.Geometry.LpThickness;
                }
                else
                {
                    ep.FLocalHeight = designHt;
                }
            }
            // The embedment point is offset horizontally by Embed × tan(Batter + Tilt). For
            // example, Embed 2 with that tangent at 0.1 gives X 0.2.
            WallStructure.GeoPts.Embed = new PointF((float)(WallStructure.Geometry.Embed * Math.Tan(WallStructure.Geometry.Batter + this.Section.WallStructure.Geometry.Tilt)), (float)WallStructure.Geometry.Embed);
            // Toe-slope points lie at negative X, in front of the wall. The bench runs flat at
            // Embed height, then the toe slope falls ToeSlopeLength × tan(ToeSlopeAngle) below it.
            WallStructure.GeoPts.ToeSlopeBench = new PointF((float)-WallStructure.Geometry.ToeSlopeBench, (float)WallStructure.Geometry.Embed);
            WallStructure.GeoPts.ToeSlopeOffset = new PointF((float)-(WallStructure.Geometry.ToeSlopeBench + WallStructure.Geometry.ToeSlopeLength), (float)(WallStructure.Geometry.Embed - WallStructure.Geometry.ToeSlopeLength * Math.Tan(WallStructure.Geometry.ToeSlopeAngle)));
            // Horizontal bottom extents span ten wall heights on either side. The left one takes
            // the toe slope's lower Y.
            WallStructure.GeoPts.MinXBottom = new PointF((float)(-10 * WallStructure.Geometry.Ht), WallStructure.GeoPts.ToeSlopeOffset.Y);
            WallStructure.GeoPts.MaxXBottom = new PointF((float)(10 * WallStructure.Geometry.Ht), 0);

            // The leveling-pad result elevation is the pad back corner's Y as it stands after all
            // of the above.
            if (Routines.Routines.GetCalcLevelingPad(WallStructure))
            {
                WallStructure.ResultData_LvlPd.elev = WallStructure.GeoPts.BottomBackLvlPd.Y;
            }

            // The select-fill zone starts at the heel, or at the pad back corner when forces go to
            // the base of the concrete pad. Its back edge is CrushedStoneOffset further out at the
            // same Y.
            if (WallStructure.SelectFill)
            {
                WallStructure.GeoPts.R_BottomBack = WallStructure.GeoPts.BottomBack;
                WallStructure.GeoPts.R_BottomBackOffset = new PointF((float)(WallStructure.GeoPts.BottomBack.X + WallStructure.InternalSoil.CrushedStoneOffset), WallStructure.GeoPts.BottomBack.Y);
                if (GlobalVar.Preferences.ForcesToBaseOfConcretePad)
                {
                    WallStructure.GeoPts.R_BottomBack = WallStructure.GeoPts.BottomBackLvlPd;
                    WallStructure.GeoPts.R_BottomBackOffset = new PointF((float)(WallStructure.GeoPts.BottomBackLvlPd.X + WallStructure.InternalSoil.CrushedStoneOffset), WallStructure.GeoPts.BottomBackLvlPd.Y);
                }

                Util.FindSlopeIntercept(WallStructure, WallStructure.Geometry.DesignHt, WallStructure.ExternalSoil.Phi);
                // The gravel intercept uses the full wall height Ht and CrushedStoneAngle. The
                // call before it uses DesignHt and the external soil Phi.
                var gravelPts = Util.FindGravelSlopeIntercept(WallStructure, WallStructure.Geometry.Ht, WallStructure.InternalSoil.CrushedStoneAngle);
                WallStructure.GeoPts.R_SlopeIntercept = gravelPts;
                // The crest is kept as a select-fill point only when it lies in front of the
                // gravel intercept. Otherwise a fixed point at (-100, -100) is stored instead.
                if (WallStructure.GeoPts.SlopeOff.X < WallStructure.GeoPts.R_SlopeIntercept.X)
                {
                    WallStructure.GeoPts.R_SlopeOffset = WallStructure.GeoPts.SlopeOff;
                }
                else
                {
                    WallStructure.GeoPts.R_SlopeOffset = new PointF(-100, -100);
                }
                WallStructure.GeoPts.R_SlopeToe = WallStructure.GeoPts.SlopeToe;
                WallStructure.GeoPts.R_GradeTopOffset = WallStructure.GeoPts.GradeTop;
            }

            if (WallStructure.WallRows.Count > 0)
            {
                // Water points are built only when rows exist. The origin X comes from
                // Util.ft_mt(-20d) at the front water elevation.
                WallStructure.GeoPts.W_Origin = new PointF((float)Util.ft_mt(-20d), (float)WallStructure.Geometry.ElevFront);
                WallStructure.GeoPts.W_ElevFront = new PointF(0, (float)WallStructure.Geometry.ElevFront);
                float widthBack = 0;
                float depthBack = 0;
                if (WallStructure.Geometry.Water)
                {
                    // Each row overwrites widthBack and depthBack. The loop stops at the first row
                    // whose origin lies below the drain elevation, and if none does, the last
                    // row's values remain.
                    for (int index = 0; index < WallStructure.WallRows.Count; index++)
                    {
                        widthBack = (float)WallStructure.WallRows[index].Length;
                        depthBack = WallStructure.WallRows[index].BlockOrigin.X;
                        if (WallStructure.WallRows[index].BlockOrigin.Y < WallStructure.Geometry.ElevDrain)
                        {
                            widthBack = (float)WallStructure.WallRows[index].Length;
                            depthBack = WallStructure.WallRows[index].BlockOrigin.X;
                            break;
                        }
                    }
                    WallStructure.GeoPts.W_ElevBack = new PointF(depthBack + widthBack, (float)WallStructure.Geometry.ElevBack);
                    // The drain point lies DepthDrain beyond the back of the chosen row, at the
                    // drain elevation.
                    WallStructure.GeoPts.W_ElevDrain = new PointF(depthBack + widthBack + (float)WallStructure.Geometry.DepthDrain, (float)WallStructure.Geometry.ElevDrain);
                    // When the front water is at or above the drain level, the back water surface
                    // is flat at the front elevation, one row width out.
                    if (WallStructure.GeoPts.W_ElevFront.Y >= WallStructure.GeoPts.W_ElevDrain.Y)
                    {
                        WallStructure.GeoPts.W_ElevBack = new PointF(WallStructure.GeoPts.W_ElevFront.X + widthBack, WallStructure.GeoPts.W_ElevFront.Y);
                    }
                    else
                    {
                        var batter = WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt;
                        // Otherwise the back water Y is interpolated on the front-to-drain line at
                        // widthBack plus (Batter + Tilt) × drain elevation. It is capped at the
                        // drain level, and X is then recovered from that Y.
                        var backWaterY = Util.Interpolate("Y", (widthBack + batter * WallStructure.GeoPts.W_ElevDrain.Y), WallStructure.GeoPts.W_ElevFront.X,
                            WallStructure.GeoPts.W_ElevDrain.X, WallStructure.GeoPts.W_ElevFront.Y, WallStructure.GeoPts.W_ElevDrain.Y);
                        if (backWaterY > WallStructure.GeoPts.W_ElevDrain.Y)
                        {
                            backWaterY = WallStructure.GeoPts.W_ElevDrain.Y;
                        }
                        var backWaterX = Util.Interpolate("X", backWaterY, WallStructure.GeoPts.W_ElevFront.X,
                            WallStructure.GeoPts.W_ElevDrain.X, WallStructure.GeoPts.W_ElevFront.Y, WallStructure.GeoPts.W_ElevDrain.Y);
                        // With a vertical interface, the back water point is moved to the base
                        // row's length and its Y is re-read from the same line.
                        if (Section.VertInterface)
                        {
                            backWaterX = widthBack = (float)WallStructure.WallRows[baseIndex].Length;
                            backWaterY = Util.Interpolate("Y", backWaterX, WallStructure.GeoPts.W_ElevFront.X,
                            WallStructure.GeoPts.W_ElevDrain.X, WallStructure.GeoPts.W_ElevFront.Y, WallStructure.GeoPts.W_ElevDrain.Y);
                        }
                        WallStructure.GeoPts.W_ElevBack = new PointF((float)backWaterX, (float)backWaterY);

                    }
                    
                    // This MSE-back point depends on ReinEndBottom already being set in GeoPts in
                    // non-gravity mode. In gravity mode it is replaced just after by W_ElevBack.
                    if (!GlobalVar.Gravity)
                    {
                        WallStructure.GeoPts.W_ElevMSEBack = new PointF(WallStructure.GeoPts.ReinEndBottom.X, (float)WallStructure.Geometry.ElevMSEBack);
                    }
                    else
                    {
                        WallStructure.GeoPts.W_ElevMSEBack = new PointF((float)Util.ft_mt(40d), (float)WallStructure.Geometry.ElevMSEBack);
                    }
                }

                // This copy runs even without water. In that case W_ElevBack keeps whatever value
                // GeoPts already held.
                if (GlobalVar.Gravity)
                {
                    WallStructure.GeoPts.W_ElevMSEBack = WallStructure.GeoPts.W_ElevBack;
                }

                // The water extent's Y is the drain elevation in gravity mode and the MSE-back
                // elevation otherwise.
                if (GlobalVar.Gravity)
                {
                    WallStructure.GeoPts.W_Extent = new PointF((float)Util.ft_mt(40d), (float)WallStructure.Geometry.ElevDrain);
                }
                else
                {
                    WallStructure.GeoPts.W_Extent = new PointF((float)Util.ft_mt(40d), (float)WallStructure.Geometry.ElevMSEBack);
                }
            }

            // A parapet is drawn only when it has height and the front grade is above zero. It
            // sits on top of the first block of row 0, ParapetWallWidth wide.
            if (WallStructure.Geometry.ParapetWallHeight > 0 && WallStructure.GeoPts.GradeTopFront.Y > 0)
            {
                WallStructure.GeoPts.P_Origin = new PointF(WallStructure.WallRows[0].BlockOrigin.X,
                    (float)(WallStructure.WallRows[0].BlockOrigin.Y + WallStructure.WallRows[0].Blocks[0].Height_M));
                WallStructure.GeoPts.P_TopFront = new PointF(WallStructure.GeoPts.P_Origin.X,
                    (float)(WallStructure.GeoPts.P_Origin.Y + WallStructure.Geometry.ParapetWallHeight));
                WallStructure.GeoPts.P_TopBack = new PointF((float)(WallStructure.GeoPts.P_TopFront.X +
                    WallStructure.Geometry.ParapetWallWidth), WallStructure.GeoPts.P_TopFront.Y);
                WallStructure.GeoPts.P_OriginBack = new PointF((float)(WallStructure.GeoPts.P_Origin.X +
                    WallStructure.Geometry.ParapetWallWidth), WallStructure.GeoPts.P_Origin.Y);
            }
        }

        /// <summary>
        /// Returns the X that slope and load offsets are measured from. With HeightAtFace it is the
        /// front grade top, otherwise the grade top. It must not be called before CalcGeometry sets
        /// those points.
        /// </summary>
        private float GetFaceOfWall()
        {
            float retVal = 0;
            if (GlobalVar.Preferences.HeightAtFace)
            {
                retVal = WallStructure.GeoPts.GradeTopFront.X;
            }
            else
            {
                retVal = WallStructure.GeoPts.GradeTop.X;
            }
            return retVal;
        }
    }
}
