/*
 * Sizes a gravity wall's block stack, derives the equivalent backslope angle behind it, and runs
 * the fixed chain of calls that builds the wall's forces and moments. The two GetBlockCount
 * overloads round a target height to whole courses plus a cap, returning the cap index, the course
 * count and the built height. SetEarthPressures resets the design height, then drives geometry,
 * soil blocks, earth forces, weights and moment sums in one order. Outside the internal zone,
 * CalcEquivalentSlopeAngle takes its start point from GetPointAtBackOfMass.
 */
using System;
using System.Drawing;

using AnalysisLibrary;
using AnalysisLibrary.Routines;
using static AnalysisLibrary.Routines.Routines;

namespace AnalysisLibrary
{
    public partial class GravityDesign : WallDesign
    {
        /// <summary>
        /// Returns cap index 0, the course count and the built height. Courses are truncated from
        /// the height left after cap and offset, and one is added if that falls short. Example:
        /// wallHeight 2.0, blkHt 0.2, cap 0.1 and offset 0.05 give Truncate(1.85 / 0.2) = 9; 1.95
        /// is below 2.0, so 10 courses and 2.1, which includes the cap but not capOffset.
        /// </summary>
        private Tuple<int, int, double> GetBlockCount(double wallHeight, double blkHt, double capHeight, double capOffset)
        {
            Tuple<int, int, double> result = null;
            int blockCount = (int)Math.Truncate((wallHeight - capHeight - capOffset) / blkHt);

            if (GTE(blockCount * blkHt + capHeight + capOffset, wallHeight))
            {
                result = new Tuple<int, int, double>(0, blockCount, blockCount * blkHt + capHeight);
            }
            else
            {
                result = new Tuple<int, int, double>(0, blockCount + 1, (blockCount + 1) * blkHt + capHeight);
            }

            return result;
        }

        /// <summary>
        /// Chooses between short and tall caps, given as indexes into GlobalVar.CapBlocks. The
        /// first course count comes from the height minus the short cap only, without capOffset.
        /// </summary>
        private Tuple<int, int, double> GetBlockCount(double wallHeight, double blkHt, int capShort, int capTall, double capOffset)
        {
            Tuple<int, int, double> result = null;
            int blockCount = (int)Math.Truncate((wallHeight - GlobalVar.CapBlocks[capShort].Height_M) / blkHt);

            // Equal cap heights try only the short cap. Otherwise the order is short cap, then
            // tall cap on the same courses, then one more course under the short cap. Example: 2.0
            // high, blkHt 0.2, caps 0.1 and 0.2, offset 0: 9 courses; 1.9 falls short and 2.0
            // reaches it, so the tall cap is used.
            if (EQ(GlobalVar.CapBlocks[capShort].Height_M, GlobalVar.CapBlocks[capTall].Height_M))
            {
                if (GTE(blockCount * blkHt + GlobalVar.CapBlocks[capShort].Height_M + capOffset, wallHeight))
                {
                    result = new Tuple<int, int, double>(capShort, blockCount, (blockCount * blkHt) + GlobalVar.CapBlocks[capShort].Height_M);
                }
                else
                {
                    result = new Tuple<int, int, double>(capShort, blockCount + 1, ((blockCount + 1) * blkHt) + GlobalVar.CapBlocks[capShort].Height_M);
                }
            }
            else
            {
                if (GTE(blockCount * blkHt + GlobalVar.CapBlocks[capShort].Height_M + capOffset, wallHeight))
                {
                    result = new Tuple<int, int, double>(capShort, blockCount, blockCount * blkHt + GlobalVar.CapBlocks[capShort].Height_M);
                }
                else if (GTE(blockCount * blkHt + GlobalVar.CapBlocks[capTall].Height_M + capOffset, wallHeight))
                {
                    result = new Tuple<int, int, double>(capTall, blockCount, blockCount * blkHt + GlobalVar.CapBlocks[capTall].Height_M);
                }
                else
                {
                    result = new Tuple<int, int, double>(capShort, blockCount + 1, ((blockCount + 1) * blkHt) + GlobalVar.CapBlocks[capShort].Height_M);
                }
            }

            return result;
        }

        public virtual void SetEarthPressures()
        {
            // Every later call in this chain works at the full wall height, whatever DesignHt held
            // before.
            WallStructure.Geometry.DesignHt = WallStructure.Geometry.Ht;
            CalcGeometry(WallStructure.Geometry.DesignHt);
            AnalysisLibrary.Routines.Routines.AddSoilBlocks(Section, WallStructure);
            CalcEarthForces(WallStructure);
            CalcWeights();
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

        /// <summary>
        /// Returns an angle in radians seen from a start point, which is the grade top for intZone
        /// and GetPointAtBackOfMass otherwise. The far point lies twice the start point's Y to the
        /// right of GradeTop.X or CalcReinEndBottom.X. Its Y is the crest height if the slope ends
        /// first, or else the height on the slope line from SlopeToe.
        /// </summary>
        public virtual double CalcEquivalentSlopeAngle(WallStructure wallStructureRef, bool intZone)
        {
            GeometryPoints GeoPts = wallStructureRef.GeoPts;
            double slopeAngle;

            PointF pointAtBackOfMass;
            PointF farPoint = new PointF(0f,0f);
            float farPointX;
            float farPointY;

            if (intZone)
            {
                pointAtBackOfMass = new PointF(GeoPts.GradeTop.X, GeoPts.GradeTop.Y);
                farPointX = 2.0f * pointAtBackOfMass.Y + GeoPts.GradeTop.X;

                if (GeoPts.SlopeOff.X < farPointX)
                {
                    farPointY = GeoPts.SlopeOff.Y;
                } else
                {
                    farPointY = (float)((farPointX - GeoPts.SlopeToe.X) * Math.Tan(wallStructureRef.Geometry.SlopeAngle) + GeoPts.SlopeToe.Y);
                }

                farPoint = new PointF(farPointX, farPointY);

                // A level slope gives 0 by exact comparison. A slope that starts at the grade top
                // and passes the far point gives the full SlopeAngle. Otherwise Atan of rise over
                // run is used: a start of (0.5, 3.0) gives far X 6.5, and a crest at (4.0, 5.0)
                // gives Atan(2 / 6), about 0.32.
                if (wallStructureRef.Geometry.SlopeAngle == 0.0)
                {
                    return 0.0;
                } else if (EQ(GeoPts.SlopeToe.X, GeoPts.GradeTop.X) && GeoPts.SlopeOff.X >= farPointX)
                {
                    return wallStructureRef.Geometry.SlopeAngle;
                }
                else
                {
                    if (GeoPts.SlopeOff.X >= farPoint.X)
                    {
                        slopeAngle = Math.Atan((farPoint.Y - pointAtBackOfMass.Y) / (farPoint.X - pointAtBackOfMass.X));
                    }
                    else
                    {
                        slopeAngle = Math.Atan((GeoPts.SlopeOff.Y - pointAtBackOfMass.Y) / (farPoint.X - pointAtBackOfMass.X));
                    }

                    return slopeAngle;
                }
            }
            else
            {
                pointAtBackOfMass = GetPointAtBackOfMass(wallStructureRef);
                farPointX = 2.0f * pointAtBackOfMass.Y + GeoPts.CalcReinEndBottom.X;

                if (GeoPts.SlopeOff.X <= GeoPts.CalcReinEndBottom.X)
                {
                    farPointY = GeoPts.SlopeOff.Y;
                } else if (GeoPts.SlopeOff.X < farPointX)
                {
                    farPointY = GeoPts.SlopeOff.Y;
                }
                else
                {
                    farPointY = (float)((farPointX - GeoPts.SlopeToe.X) * Math.Tan(wallStructureRef.Geometry.SlopeAngle) + GeoPts.SlopeToe.Y);
                }
                    
                farPoint = new PointF(farPointX, farPointY);

                // The angle is also 0 when the slope ends at or before CalcReinEndBottom.X. A toe
                // behind that point always uses the start-to-far-point line.
                if (wallStructureRef.Geometry.SlopeAngle == 0.0 || GeoPts.SlopeOff.X <= GeoPts.CalcReinEndBottom.X)
                {
                    return 0.0;
                }
                else if (GeoPts.SlopeToe.X <= GeoPts.CalcReinEndBottom.X && GeoPts.SlopeOff.X >= farPointX)
                {
                    return wallStructureRef.Geometry.SlopeAngle;
                }
                else if (GeoPts.SlopeToe.X <= GeoPts.CalcReinEndBottom.X)
                {
                    if (GeoPts.SlopeOff.X >= farPoint.X)
                    {
                        slopeAngle = Math.Atan((farPoint.Y - pointAtBackOfMass.Y) / (farPoint.X - pointAtBackOfMass.X));
                    }
                    else
                    {
                        slopeAngle = Math.Atan((GeoPts.SlopeOff.Y - pointAtBackOfMass.Y) / (farPoint.X - pointAtBackOfMass.X));
                    }

                    return slopeAngle;
                }
                else
                {
                    slopeAngle = Math.Atan((farPoint.Y - pointAtBackOfMass.Y) / (farPoint.X - pointAtBackOfMass.X));
                    return slopeAngle;
                }
            }
        }

        /// <summary>
        /// The point sits at BottomBack.X. If the toe is at or in front of it and the crest is
        /// behind it, Y is GradeTop.Y plus the slope's rise from the toe. If the toe is behind it,
        /// Y is the toe's height. Otherwise (0, 0) is returned. Example: toe X 1.0, BottomBack X
        /// 3.0, 0.25 rad and GradeTop.Y 2.0 give Y ≈ 2.51.
        /// </summary>
        PointF GetPointAtBackOfMass(WallStructure wallStructureRef)
        {
            PointF result = new PointF(0.0f, 0.0f);
            GeometryPoints GeoPts = wallStructureRef.GeoPts;

            if (GeoPts.SlopeToe.X <= GeoPts.BottomBack.X && GeoPts.SlopeOff.X > GeoPts.BottomBack.X)
            {
                result = new PointF(GeoPts.BottomBack.X, (float)((GeoPts.BottomBack.X - GeoPts.SlopeToe.X) * Math.Tan(wallStructureRef.Geometry.SlopeAngle) + GeoPts.GradeTop.Y));
            }
            else if (GeoPts.SlopeToe.X > GeoPts.BottomBack.X)
            {
                result = new PointF(GeoPts.BottomBack.X, GeoPts.SlopeToe.Y);
            }

            return result;
        }
    }
}
