/*
 * Builds one trial wedge behind a retaining wall for a failure-plane angle rho and turns it into
 * active earth-pressure results. The constructor does the work in a fixed order: it picks the face
 * angle and wedge height by zone and wall type, finds where the failure plane meets the surface,
 * and computes break angles to the slope toe, crest and dead-load edges. It then splits the area
 * into offset, slope and top triangles, weighs it with any water, and measures each surcharge as
 * loaded length times intensity. CalcP derives Ka and the pressure components, writes them to the
 * shared EarthPressure object (overwriting the previous wedge's values), and may append a print
 * record.
 */
using System;
using System.Drawing;
using AnalysisLibrary.Routines;

namespace AnalysisLibrary
{
    /// <summary>
    /// Contains all the routines for computing the forces on a trial wedge.
    /// </summary>
    public class TrialWedge
    {
        #region Private Data Members

        /// <summary>
        /// Wall whose geometry, earth-pressure parameters, reinforcing and seismic settings every
        /// calculation reads; the constructor takes it from the EarthPressure argument rather than
        /// as a separate parameter.
        /// </summary>
        private readonly WallStructure wallStructureRef;
        /// <summary>
        /// Section whose VertInterface flag picks BottomBack.X or GradeTop.X as the reference X in
        /// the break points, surcharge lengths and wedge length; it is also handed to
        /// IsAASHTOMethod and to the water-area routine.
        /// </summary>
        private readonly Section sectionLocal;
        /// <summary>
        /// Per-wedge copy of the gravity flag given to the constructor. The load and length
        /// routines branch on it, while CalcArea and CalcLength branch on GlobalVar.Gravity
        /// instead.
        /// </summary>
        public bool Gravity;


        /// <summary>
        /// fAlpha is the back-face angle in radians, π/2 plus a face angle, so π − fAlpha is the
        /// face's inclination from horizontal (a 5° face angle gives 85°). rho is the trial
        /// failure-plane angle and yDistance the wedge height. The load fields hold resultant
        /// surcharge forces and stay 0 when their load is inactive.
        /// </summary>
        private readonly double
             fAlpha,
             slopeAngle,
             rho,
             yDistance,
             xDistance,
             area,
             weight,
             liveLoad,
             liveLoad2,
             deadLoad,
             deadLoad2,
             uniformExternal;
        /// <summary>
        /// length is written by CalcP for the print record. breakAngle0 and breakAngle1 are not
        /// readonly because CalcArea reassigns them after the constructor's first pass.
        /// </summary>
        private double length, breakAngle0, breakAngle1;
        /// <summary>
        /// Angles of the rays to the near (…0) and far (…1) edges of the first and second dead-load
        /// strips. CalcDeadLoad compares rho with them to decide whether a strip lies over the
        /// wedge and how much of it does.
        /// </summary>
        private readonly double
            breakAngleDeadLoad0, breakAngleDeadLoad1,
            breakAngleDeadLoad20, breakAngleDeadLoad21;
        /// <summary>
        /// X limits of the slope region on the toe side and the crest side. They are set only
        /// inside CalcArea, so every load routine that reads them has to run after CalcArea.
        /// </summary>
        private double breakPt0, breakPt1;
        /// <summary>
        /// Shared EarthPressure that supplies unit weights, friction, cohesion and the
        /// slope-intercept search, and receives every result; each new TrialWedge overwrites its
        /// result fields.
        /// </summary>
        private EarthPressure Ep { get; set; }

        /// <summary>
        /// Points where the failure plane meets the surface, one per zone. SetFailurePlane fills
        /// only the point for this wedge's zone; the other keeps its default (0,0).
        /// </summary>
        private PointF FPLinesExtLocal;
        private PointF FPLinesIntLocal;
        /// <summary>
        /// True for an internal-zone wedge (the constructor's external argument is false). It
        /// selects the internal points, parameters and print lists.
        /// </summary>
        private bool FZoneInternalLocal { get; set; }
        
        #endregion

        #region Public Data Members
        public PointF Origin { get; }
        public double PaeEnd1 { get; }
        /// <summary>
        /// Header number from the constructor, copied into the print record as Wedge.
        /// </summary>
        private readonly int wedgeNumber;
        #endregion


        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public TrialWedge()
        {
        }

        /// <summary>
        /// Default constructor with initialization
        /// </summary>
        /// <param name="earthPressure"></param>
        /// <param name="section"></param>
        /// <param name="origin"></param>
        /// <param name="angle"></param>
        /// <param name="header"></param>
        /// <param name="external"></param>
        /// <param name="gravity"></param>
        public TrialWedge(EarthPressure earthPressure, Section section, PointF origin, double angle, int header, bool external, bool gravity)
        {
            //SetVariables
            Ep = earthPressure;
            sectionLocal = section;
            // The wall comes from the EarthPressure object, so Ep and wallStructureRef always
            // describe the same structure.
            wallStructureRef = Ep.WallStructure;
            FZoneInternalLocal = !external;
            Origin = origin;
            Gravity = gravity;

            // External reinforced wedges under IsAASHTOMethod with a batter below 10° are treated
            // as having a vertical face (fAlpha = π/2, inclination 90°). All other external
            // wedges, and every internal wedge, add their zone's FFaceAngle.
            if (external)
            {
                slopeAngle = Ep.WallStructure.Geometry.SlopeAngle;
                if (gravity)
                {
                    fAlpha = 0.5 * Math.PI + wallStructureRef.ExternalEP.FFaceAngle;
                }
                else
                {
                    if ((Routines.Routines.IsAASHTOMethod(section)) && wallStructureRef.Geometry.Batter < Util.Radians(10))
                    {
                        fAlpha = 0.5 * Math.PI;
                    }
                    else
                    {
                        fAlpha = 0.5 * Math.PI + wallStructureRef.ExternalEP.FFaceAngle;
                    }
                }
            }
            else
            {
                fAlpha = 0.5 * Math.PI + wallStructureRef.InternalEP.FFaceAngle;
                slopeAngle = wallStructureRef.Geometry.SlopeAngle;
            }
            
            wedgeNumber = header;
            // rho is taken in radians; SetFailurePlane treats 0, or any value at or above 88°, as
            // having no failure plane.
            rho = angle;
            // Wedge height by case. External gravity wedges test the leveling pad first, then
            // TopDesignCheck, then HeightAtFace. External reinforced wedges use the vertical span
            // from CalcReinEndBottom to CalcSlopeInt. Internal wedges use DesignHt.
            if (external)
            {
                if (gravity)
                {
                    if (Routines.Routines.GetCalcLevelingPad(wallStructureRef))
                    {
                        yDistance = Routines.Routines.GetBackHeight(wallStructureRef, section.VertInterface);
                    }
                    else if (wallStructureRef.TopDesignCheck)
                    {
                        yDistance = wallStructureRef.Geometry.DesignHt;
                    }
                    else if (GlobalVar.Preferences.HeightAtFace)
                    {
                        // When Item2 of GetHeightWithSlopingInterface exceeds DesignHt, yDistance
                        // becomes Item2 − BottomBack.Y and xDistance becomes Item1, which
                        // CalcAreaTop compares with SlopeOff.X. In every other branch xDistance
                        // stays 0.
                        if (wallStructureRef.Geometry.DesignHt < Routines.Routines.GetHeightWithSlopingInterface(section, wallStructureRef, wallStructureRef.Geometry.DesignHt).Item2)
                        {
                            yDistance = Routines.Routines.GetHeightWithSlopingInterface(section, wallStructureRef, wallStructureRef.Geometry.DesignHt).Item2 - wallStructureRef.GeoPts.BottomBack.Y;
                            xDistance = Routines.Routines.GetHeightWithSlopingInterface(section, wallStructureRef, wallStructureRef.Geometry.DesignHt).Item1;
                        }
                        else
                        {
                            yDistance = wallStructureRef.Geometry.DesignHt;
                        }
                    }
                    else
                    {
                        yDistance = wallStructureRef.Geometry.DesignHt;
                    }
                }
                else
                {
                    yDistance = wallStructureRef.GeoPts.CalcSlopeInt.Y - wallStructureRef.GeoPts.CalcReinEndBottom.Y;
                }
            }
            else
            {
                yDistance = wallStructureRef.Geometry.DesignHt;
            }

            // The exit point must exist before areas and loads are computed: the surcharge-length
            // routines and CalcLength read its X, and CalcP measures the plane's length to it.
            SetFailurePlane(rho, external);
            
            // External gravity wedges use the parameterless break-angle routines, measured from
            // BottomBack. Reinforced external and internal wedges use the bool overloads, measured
            // from CalcReinEndBottom or ReinEndBottom. The dead-load angles set here are final,
            // but CalcArea recomputes breakAngle0 and breakAngle1 with its own choice of
            // overloads.
            if (external)
            {
                if (Gravity)
                {
                    breakAngle0 = CalcBreakAngle0();
                    breakAngle1 = CalcBreakAngle1();

                    breakAngleDeadLoad0 = CalcBreakAngleDeadLoad0();
                    breakAngleDeadLoad1 = CalcBreakAngleDeadLoad1();
                    breakAngleDeadLoad20 = CalcBreakAngleDeadLoad20();
                    breakAngleDeadLoad21 = CalcBreakAngleDeadLoad21();
                }
                else
                {
                    breakAngle0 = CalcBreakAngle0(external);
                    breakAngle1 = CalcBreakAngle1(external);

                    breakAngleDeadLoad0 = CalcBreakAngleDeadLoad0(external);
                    breakAngleDeadLoad1 = CalcBreakAngleDeadLoad1(external);
                    breakAngleDeadLoad20 = CalcBreakAngleDeadLoad20(external);
                    breakAngleDeadLoad21 = CalcBreakAngleDeadLoad21(external);
                }
            }
            else
            {
                breakAngle0 = CalcBreakAngle0(external);
                breakAngle1 = CalcBreakAngle1(external);

                breakAngleDeadLoad0 = CalcBreakAngleDeadLoad0(external);
                breakAngleDeadLoad1 = CalcBreakAngleDeadLoad1(external);
                breakAngleDeadLoad20 = CalcBreakAngleDeadLoad20(external);
                breakAngleDeadLoad21 = CalcBreakAngleDeadLoad21(external);
            }
            // Keeps breakAngle1 ≤ breakAngle0 so the three rho ranges in CalcArea (above
            // breakAngle0, between the two, at or below breakAngle1) do not overlap. For example,
            // 50° and 60° become 50° and 50°, which leaves the middle range empty.
            if (breakAngle1 > breakAngle0)
            {
                breakAngle1 = breakAngle0;
            }

            // CalcArea also fills breakPt0 and breakPt1, which the surcharge and uniform-load
            // routines read, so it must stay ahead of them.
            area = CalcArea(external);   
            var waterArea = Routines.Routines.CalcAreaOfWater(wallStructureRef, rho, sectionLocal.VertInterface);
            // The submerged area is capped at the wedge area (compared to 4 decimals) so the dry
            // part cannot go negative. Example: area 20, water 5, FGamma 120 and FGammaSub 57.6
            // give a weight of 15·120 + 5·57.6 = 2088.
            if (Math.Round(waterArea, 4) > Math.Round(area, 4))
            {
                waterArea = area;
            }
            weight = (area - waterArea) * Ep.FGamma + waterArea * Ep.FGammaSub;

            // prevents calculations crashing when an invalid LiveLoad width is entered
            if (!wallStructureRef.Geometry.LiveLoadBoussinesq && wallStructureRef.Geometry.LiveLoad > 0)
            {
                // With the Boussinesq option on, liveLoad stays 0, so CalcP's FPqLL for this wedge
                // is zero.
                liveLoad = CalcLiveLoad(external);
            }

            // prevents calculations crashing when an invalid LiveLoad2 width is entered
            if (!wallStructureRef.Geometry.LiveLoad2Boussinesq && wallStructureRef.Geometry.LiveLoad2 > 0)
            {
                liveLoad2 = CalcLiveLoad2(external);
            }

            // Dead loads are chosen by index: 0 reads DeadLoad, DLOffset and DLWidth, and 1 reads
            // the second set.
            if (wallStructureRef.Geometry.DeadLoad > 0)
            {
                deadLoad = CalcDeadLoad(0, external);
            }

            if (wallStructureRef.Geometry.DeadLoad2 > 0)
            {
                deadLoad2 = CalcDeadLoad(1, external);
            }

            if (wallStructureRef.Geometry.UniformLoad > 0)
            {
                // Passes the breakPt fields that CalcArea has just filled.
                uniformExternal = CalcUniformLoad(external, breakPt0, breakPt1);
            }

            // CalcP must come last, because it uses weight, area, every load field and the exit
            // point to fill Ep.
            CalcP();
        }
        #endregion




        #region SetFailurePlane

        private void SetFailurePlane(double rho, bool external)
        {
            // !(rho < 88°) also catches NaN. A (0,0) exit makes CalcLength return −100 for gravity
            // and internal wedges, which zeroes the surcharge pressures and suppresses the print
            // record.
            if (rho == 0.0 || !(rho < Util.Radians(88)))
            {
                FPLinesIntLocal = new PointF(0.0f, 0.0f);
                FPLinesExtLocal = new PointF(0.0f, 0.0f);
            }
            else
            {
                // Only the zone's own point is searched for; the last argument of
                // FindSlopeIntercept selects the internal search.
                if (external)
                {
                    FPLinesExtLocal = Ep.FindSlopeIntercept(wallStructureRef, rho, false);
                }
                else
                {
                    FPLinesIntLocal = Ep.FindSlopeIntercept(wallStructureRef, rho, true);
                }
            }
        }
        #endregion

        #region BreakPt
        /// <summary>
        /// used for internal
        /// </summary>
        /// <returns></returns>
        private double CalcBreakPt0()
        {
            // The result is the larger of SlopeToe.X and the reference X (BottomBack.X with a
            // vertical interface, GradeTop.X otherwise), so the slope region never starts in front
            // of that reference.
            double breakPt0 = 0.0;
            if (sectionLocal.VertInterface)
            {
                breakPt0 = wallStructureRef.GeoPts.SlopeToe.X <= wallStructureRef.GeoPts.BottomBack.X ?
                    wallStructureRef.GeoPts.BottomBack.X : wallStructureRef.GeoPts.SlopeToe.X;
            }
            else
            {
                breakPt0 = wallStructureRef.GeoPts.SlopeToe.X <= wallStructureRef.GeoPts.GradeTop.X ?
                    wallStructureRef.GeoPts.GradeTop.X : wallStructureRef.GeoPts.SlopeToe.X;
            }
            return breakPt0;
        }
        /// <summary>
        /// used for external
        /// </summary>
        /// <param name="mse"></param>
        /// <returns></returns>
        private double CalcBreakPt0(bool mse)
        {
            // The mse argument is not read. On a sloping surface whose toe lies behind
            // ReinEndBottom, the result is the gap SlopeToe.X − ReinEndBottom.X (toe 12 and end 8
            // give 4); otherwise it is ReinEndBottom.X itself.
            if (slopeAngle == 0.0)
            {
                return wallStructureRef.GeoPts.ReinEndBottom.X;
            }
            else if (wallStructureRef.GeoPts.SlopeToe.X > wallStructureRef.GeoPts.ReinEndBottom.X)
            {
                return wallStructureRef.GeoPts.SlopeToe.X - wallStructureRef.GeoPts.ReinEndBottom.X;
            }
            else
            {
                return wallStructureRef.GeoPts.ReinEndBottom.X;
            }
        }

        private double CalcBreakPt1()
        {
            double breakPt1 = 0.0;
            // On a sloping surface the result is the larger of SlopeOff.X and BottomBack.X; on a
            // flat one it is SlopeOff.X as is.
            if (slopeAngle == 0.0)
            {
                breakPt1 = wallStructureRef.GeoPts.SlopeOff.X;
            }
            else if (wallStructureRef.GeoPts.SlopeOff.X >= wallStructureRef.GeoPts.BottomBack.X)
            {
                breakPt1 = wallStructureRef.GeoPts.SlopeOff.X;
            }
            else
            {
                return wallStructureRef.GeoPts.BottomBack.X;
            }
            return breakPt1;
        }

        private double CalcBreakPt1(bool mse)
        {
            var tiltAtSlopeOff = wallStructureRef.GeoPts.ReinEndBottom.X + yDistance * Math.Tan(wallStructureRef.Geometry.Batter);
            // On a flat surface the result is the larger of SlopeToe.X and GradeTop.X.
            if (slopeAngle == 0.0)
            {
                return wallStructureRef.GeoPts.SlopeToe.X <= wallStructureRef.GeoPts.GradeTop.X ?
                    wallStructureRef.GeoPts.GradeTop.X : wallStructureRef.GeoPts.SlopeToe.X;
            }
            else
            {
                return wallStructureRef.GeoPts.SlopeOff.X >= tiltAtSlopeOff ?
                    wallStructureRef.GeoPts.SlopeOff.X : wallStructureRef.GeoPts.SlopeOff.X;
            }
        }
        #endregion

        #region BreakAngle
        /// <summary>
        /// Angle from the positive X axis of the ray from BottomBack to SlopeToe. Flat ground, or a
        /// toe at or in front of GradeTop, gives the face inclination π − fAlpha. A toe behind
        /// BottomBack gives an acute angle: BottomBack (4,0) and toe (10,6) give atan(6/6) = 45°. A
        /// toe in front of BottomBack gives an obtuse one: toe (2,6) gives 180° − atan(6/2) ≈
        /// 108.4°.
        /// </summary>
        private double CalcBreakAngle0()
        {
            double breakAngle0 = 0.0;
            if (slopeAngle == 0.0)
            {
                breakAngle0 = Math.PI - fAlpha;
            }
            else if (wallStructureRef.GeoPts.SlopeToe.X <= wallStructureRef.GeoPts.GradeTop.X)
            {
                breakAngle0 = Math.PI - fAlpha;
            }
            else if (wallStructureRef.GeoPts.SlopeToe.X >= wallStructureRef.GeoPts.BottomBack.X)
            {
                breakAngle0 = Math.Atan((wallStructureRef.GeoPts.SlopeToe.Y - wallStructureRef.GeoPts.BottomBack.Y) /
                                        (wallStructureRef.GeoPts.SlopeToe.X - wallStructureRef.GeoPts.BottomBack.X));
            }
            else
            {
                breakAngle0 = Math.PI - (Math.Atan((wallStructureRef.GeoPts.SlopeToe.Y - wallStructureRef.GeoPts.BottomBack.Y) /
                                                   (wallStructureRef.GeoPts.BottomBack.X - wallStructureRef.GeoPts.SlopeToe.X)));
            }
            return breakAngle0;
        }
        /// <summary>
        /// The same toe ray, but measured from CalcReinEndBottom; the argument is not read. The
        /// default π/2 remains when a sloping surface's toe is at or in front of
        /// CalcReinEndBottom.X.
        /// </summary>
        private double CalcBreakAngle0(bool external)
        {
            var breakAngle0 = 0.5 * Math.PI;
            
            if (slopeAngle == 0.0)
            {
                breakAngle0 = Math.PI - fAlpha;
            }
            else if (wallStructureRef.GeoPts.SlopeToe.X > wallStructureRef.GeoPts.CalcReinEndBottom.X)
            {
                // When BottomBack.Y is below 0.1, the rise is taken from Y = 0 rather than from
                // CalcReinEndBottom.Y.
                if (wallStructureRef.GeoPts.BottomBack.Y < 0.1)
                {
                    // prevents a crash when SlopeToe is directly above CalcReinEndBottom
                    if (wallStructureRef.GeoPts.SlopeToe.X >= wallStructureRef.GeoPts.CalcReinEndBottom.X)
                    {
                        breakAngle0 = Math.Atan(wallStructureRef.GeoPts.SlopeToe.Y / (wallStructureRef.GeoPts.SlopeToe.X - wallStructureRef.GeoPts.CalcReinEndBottom.X));
                    }
                    else
                    {
                        breakAngle0 = 0.5 * Math.PI;
                    }
                }
                else
                {
                    // prevents a crash when SlopeToe is directly above CalcReinEndBottom
                    if (wallStructureRef.GeoPts.SlopeToe.X >= wallStructureRef.GeoPts.CalcReinEndBottom.X)
                    {
                        breakAngle0 = Math.Atan((wallStructureRef.GeoPts.SlopeToe.Y - wallStructureRef.GeoPts.CalcReinEndBottom.Y) /
                                    (wallStructureRef.GeoPts.SlopeToe.X - wallStructureRef.GeoPts.CalcReinEndBottom.X));
                    }
                    else
                    {
                        breakAngle0 = 0.5 * Math.PI;
                    }
                }
            }
            return breakAngle0;
        }

        /// <summary>
        /// Ray from BottomBack to the slope crest SlopeOff, measured like CalcBreakAngle0; a flat
        /// surface gives π − fAlpha.
        /// </summary>
        private double CalcBreakAngle1()
        {
            if (slopeAngle == 0.0)
            {
                return Math.PI - fAlpha;
            }
            double breakAngle1;
            if (wallStructureRef.GeoPts.SlopeOff.X >= wallStructureRef.GeoPts.BottomBack.X)
            {
                breakAngle1 = Math.Atan((wallStructureRef.GeoPts.SlopeOff.Y - wallStructureRef.GeoPts.BottomBack.Y) /
                                        (wallStructureRef.GeoPts.SlopeOff.X - wallStructureRef.GeoPts.BottomBack.X));
            }
            else
            {
                breakAngle1 = Math.PI - Math.Atan((wallStructureRef.GeoPts.SlopeOff.Y - wallStructureRef.GeoPts.BottomBack.Y) /
                                                  (wallStructureRef.GeoPts.BottomBack.X - wallStructureRef.GeoPts.SlopeOff.X));
            }
            return breakAngle1;
        }

        /// <summary>
        /// External wedges measure from CalcReinEndBottom and keep π/2 when SlopeOff lies in front
        /// of it. Internal wedges divide the rise by SlopeOff.X alone, so the run is measured from
        /// X = 0.
        /// </summary>
        private double CalcBreakAngle1(bool external)
        {
            var breakAngle1 = 0.5 * Math.PI;
            if (external)
            {
                if (wallStructureRef.GeoPts.SlopeOff.X >= wallStructureRef.GeoPts.CalcReinEndBottom.X)
                {
                    breakAngle1 = Math.Atan((wallStructureRef.GeoPts.SlopeOff.Y - wallStructureRef.GeoPts.CalcReinEndBottom.Y) /
                                (wallStructureRef.GeoPts.SlopeOff.X - wallStructureRef.GeoPts.CalcReinEndBottom.X));
                }
                else
                {
                    breakAngle1 = 0.5 * Math.PI;
                }
            }
            else
            {
                breakAngle1 = Math.Atan((wallStructureRef.GeoPts.SlopeOff.Y - wallStructureRef.GeoPts.CalcReinEndBottom.Y) /
                                        wallStructureRef.GeoPts.SlopeOff.X);
            }
            return breakAngle1;
        }

        #endregion

        #region BreakAngleDeadLoad

        /// <summary>
        /// used for internal computations only
        /// </summary>
        /// <returns></returns>
        private double CalcBreakAngleDeadLoad0()
        {
            // Angle of the ray from BottomBack to DLOffset, the near edge of the first dead load;
            // the constructor calls it only for external gravity wedges. A load no higher than
            // BottomBack gives 0, so any positive rho exceeds it and CalcDeadLoad returns 0 for
            // that load.
            double breakAngle0 = 0.0;
            if (wallStructureRef.GeoPts.DLOffset.Y <= wallStructureRef.GeoPts.BottomBack.Y)
            {
                return 0.0;
            }
            else if (wallStructureRef.GeoPts.BottomBack.Y <= 0.0)
            {
                // When BottomBack.Y is at or below 0, the rise is DLOffset.Y itself. The sign of
                // the run chooses an acute or an obtuse angle, as in CalcBreakAngle0.
                breakAngle0 = wallStructureRef.GeoPts.DLOffset.X >= wallStructureRef.GeoPts.BottomBack.X ?
                    Math.Atan(wallStructureRef.GeoPts.DLOffset.Y / (wallStructureRef.GeoPts.DLOffset.X - wallStructureRef.GeoPts.BottomBack.X)) :
                    Math.PI - Math.Atan(wallStructureRef.GeoPts.DLOffset.Y / (wallStructureRef.GeoPts.BottomBack.X - wallStructureRef.GeoPts.DLOffset.X));
            }
            else if (wallStructureRef.GeoPts.BottomBack.X > wallStructureRef.GeoPts.DLOffset.X)
            {
                breakAngle0 = Math.PI - Math.Atan((wallStructureRef.GeoPts.DLOffset.Y - wallStructureRef.GeoPts.BottomBack.Y) /
                                                  (wallStructureRef.GeoPts.BottomBack.X - wallStructureRef.GeoPts.DLOffset.X));
            }
            else
            {
                breakAngle0 = Math.Atan((wallStructureRef.GeoPts.DLOffset.Y - wallStructureRef.GeoPts.BottomBack.Y) /
                                        (wallStructureRef.GeoPts.DLOffset.X - wallStructureRef.GeoPts.BottomBack.X));
            }
            return breakAngle0;
        }

        /// <summary>
        /// used for external computations only
        /// </summary>
        /// <returns></returns>
        private double CalcBreakAngleDeadLoad0(bool external)
        {
            // External: a load starting behind ReinEndBottom.X gets atan(Y/(X −
            // CalcReinEndBottom.X)); one starting at or in front of it keeps π/2, so only a rho
            // above 90° skips it in CalcDeadLoad. Internal: the reverse condition applies, with
            // the run measured from X = 0.
            var breakAngle0 = 0.5 * Math.PI;
            if (external)
            {
                if (wallStructureRef.GeoPts.DLOffset.X > wallStructureRef.GeoPts.ReinEndBottom.X)
                {
                    breakAngle0 = Math.Atan(wallStructureRef.GeoPts.DLOffset.Y / (wallStructureRef.GeoPts.DLOffset.X - wallStructureRef.GeoPts.CalcReinEndBottom.X));
                }
            }
            else
            {
                if (wallStructureRef.GeoPts.DLOffset.X <= wallStructureRef.GeoPts.ReinEndBottom.X)
                {
                    breakAngle0 = Math.Atan(wallStructureRef.GeoPts.DLOffset.Y / wallStructureRef.GeoPts.DLOffset.X);
                }
            }
            return breakAngle0;
        }

        /// <summary>
        /// used for internal computations only
        /// </summary>
        /// <returns></returns>
        private double CalcBreakAngleDeadLoad20()
        {
            // Second-dead-load counterpart of CalcBreakAngleDeadLoad0. A load no higher than
            // BottomBack gives π/2 here, so CalcDeadLoad's early exit fires only for rho above
            // 90°.
            var breakAngle0 = 0.5 * Math.PI;
            if (wallStructureRef.GeoPts.DL2Offset.Y <= wallStructureRef.GeoPts.BottomBack.Y)
            {
                return 0.5 * Math.PI;
            }
            else if (wallStructureRef.GeoPts.BottomBack.Y <= 0.0)
            {
                breakAngle0 = wallStructureRef.GeoPts.DL2Offset.X >= wallStructureRef.GeoPts.BottomBack.X ?
                    Math.Atan(wallStructureRef.GeoPts.DL2Offset.Y / (wallStructureRef.GeoPts.DL2Offset.X - wallStructureRef.GeoPts.BottomBack.X)) :
                    Math.PI - Math.Atan(wallStructureRef.GeoPts.DL2Offset.Y / (wallStructureRef.GeoPts.BottomBack.X - wallStructureRef.GeoPts.DL2Offset.X));
            }
            else if (wallStructureRef.GeoPts.BottomBack.X > wallStructureRef.GeoPts.DL2Offset.X)
            {
                breakAngle0 = Math.PI - Math.Atan((wallStructureRef.GeoPts.DL2Offset.Y - wallStructureRef.GeoPts.BottomBack.Y) /
                                                    (wallStructureRef.GeoPts.BottomBack.X - wallStructureRef.GeoPts.DL2Offset.X));
            }
            else
            {
                breakAngle0 = Math.Atan((wallStructureRef.GeoPts.DL2Offset.Y - wallStructureRef.GeoPts.BottomBack.Y) /
                                               (wallStructureRef.GeoPts.DL2Offset.X - wallStructureRef.GeoPts.BottomBack.X));
            }
            return breakAngle0;
        }

        /// <summary>
        /// used for external computations only
        /// </summary>
        /// <returns></returns>
        private double CalcBreakAngleDeadLoad20(bool external)
        {
            // External: a load at or below ReinEndBottom.Y gives 0 and is skipped for any positive
            // rho. One starting at or in front of ReinEndBottom.X gives π/2. One behind it gets
            // the ray from CalcReinEndBottom.X at Y = 0. Internal wedges measure from the origin.
            var breakAngle0 = 0.5 * Math.PI;
            if (external)
            {
                if (wallStructureRef.GeoPts.DL2Offset.Y <= wallStructureRef.GeoPts.ReinEndBottom.Y)
                {
                    breakAngle0 = 0.0;
                }
                else if (wallStructureRef.GeoPts.DL2Offset.X <= wallStructureRef.GeoPts.ReinEndBottom.X)
                {
                    breakAngle0 = 0.5 * Math.PI;
                }
                else if (wallStructureRef.GeoPts.DL2Offset.X > wallStructureRef.GeoPts.ReinEndBottom.X)
                {
                    breakAngle0 = Math.Atan(wallStructureRef.GeoPts.DL2Offset.Y / (wallStructureRef.GeoPts.DL2Offset.X - wallStructureRef.GeoPts.CalcReinEndBottom.X));
                }
                else
                {
                    breakAngle0 = Math.Atan(wallStructureRef.GeoPts.DL2Offset.Y / wallStructureRef.GeoPts.DL2Offset.X - wallStructureRef.GeoPts.CalcReinEndBottom.X);
                }
            }
            else
            {
                breakAngle0 = Math.Atan(wallStructureRef.GeoPts.DL2Offset.Y / wallStructureRef.GeoPts.DL2Offset.X);
            }
            return breakAngle0;
        }

        /// <summary>
        /// used for internal computations only
        /// </summary>
        /// <returns></returns>
        private double CalcBreakAngleDeadLoad1()
        {
            // Far-edge angle: the ray from BottomBack (or from Y = 0 when BottomBack.Y ≤ 0) to the
            // point at DLWidth.X and the strip's height DLOffset.Y. CalcDeadLoad counts the whole
            // strip when rho is flatter than this angle.
            double breakAngle1 = 0.0;
            if (wallStructureRef.GeoPts.BottomBack.Y <= 0.0)
            {
                if (wallStructureRef.GeoPts.DLWidth.X >= wallStructureRef.GeoPts.BottomBack.X)
                {
                    breakAngle1 = Math.Atan((wallStructureRef.GeoPts.DLOffset.Y - 0.0) / (wallStructureRef.GeoPts.DLWidth.X - wallStructureRef.GeoPts.BottomBack.X));
                }
                else
                {
                    breakAngle1 = Math.PI - Math.Atan((wallStructureRef.GeoPts.DLOffset.Y - 0.0) / (wallStructureRef.GeoPts.BottomBack.X - wallStructureRef.GeoPts.DLWidth.X));
                }
            }
            else if (wallStructureRef.GeoPts.DLWidth.X >= wallStructureRef.GeoPts.BottomBack.X)
            {
                breakAngle1 = Math.Atan((wallStructureRef.GeoPts.DLOffset.Y - wallStructureRef.GeoPts.BottomBack.Y) / (wallStructureRef.GeoPts.DLWidth.X - wallStructureRef.GeoPts.BottomBack.X));
            }
            else
            {
                breakAngle1 = Math.PI - Math.Atan((wallStructureRef.GeoPts.DLOffset.Y - wallStructureRef.GeoPts.BottomBack.Y) / (wallStructureRef.GeoPts.BottomBack.X - wallStructureRef.GeoPts.DLWidth.X));
            }
            return breakAngle1;
        }

        /// <summary>
        /// used for external computations only
        /// </summary>
        /// <returns></returns>
        private double CalcBreakAngleDeadLoad1(bool external)
        {
            // External: the rise is from ReinEndBottom.Y; the run is from CalcReinEndBottom.X when
            // that point is at or below 0, and from ReinEndBottom.X otherwise. π/2 remains when
            // the strip ends at or in front of CalcReinEndBottom.X. Internal: the run is measured
            // from X = 0.
            double breakAngle1 = 0.5 * Math.PI;
            if (external)
            {
                if (wallStructureRef.GeoPts.CalcReinEndBottom.Y <= 0.0)
                {
                    if (wallStructureRef.GeoPts.DLWidth.X > wallStructureRef.GeoPts.CalcReinEndBottom.X)
                    {
                        breakAngle1 = Math.Atan((wallStructureRef.GeoPts.DLOffset.Y - wallStructureRef.GeoPts.ReinEndBottom.Y) / (wallStructureRef.GeoPts.DLWidth.X - wallStructureRef.GeoPts.CalcReinEndBottom.X));
                    }
                }
                else
                {
                    if (wallStructureRef.GeoPts.DLWidth.X > wallStructureRef.GeoPts.CalcReinEndBottom.X)
                    {
                        breakAngle1 = Math.Atan((wallStructureRef.GeoPts.DLOffset.Y - wallStructureRef.GeoPts.ReinEndBottom.Y) / (wallStructureRef.GeoPts.DLWidth.X - wallStructureRef.GeoPts.ReinEndBottom.X));
                    }
                }
            }
            else
            {
                breakAngle1 = Math.Atan((wallStructureRef.GeoPts.DLOffset.Y - wallStructureRef.GeoPts.ReinEndBottom.Y) / wallStructureRef.GeoPts.DLWidth.X);
            }
            return breakAngle1;
        }

        /// <summary>
        /// used for internal computations only
        /// </summary>
        /// <returns></returns>
        private double CalcBreakAngleDeadLoad21()
        {
            // Same construction as CalcBreakAngleDeadLoad1, using DL2Offset and DL2Width of the
            // second dead load.
            double breakAngle1 = 0.0;
            if (wallStructureRef.GeoPts.BottomBack.Y <= 0.0)
            {
                if (wallStructureRef.GeoPts.DL2Width.X >= wallStructureRef.GeoPts.BottomBack.X)
                {
                    breakAngle1 = Math.Atan((wallStructureRef.GeoPts.DL2Offset.Y - 0.0) / (wallStructureRef.GeoPts.DL2Width.X - wallStructureRef.GeoPts.BottomBack.X));
                }
                else
                {
                    breakAngle1 = Math.PI - Math.Atan((wallStructureRef.GeoPts.DL2Offset.Y - 0.0) / (wallStructureRef.GeoPts.BottomBack.X - wallStructureRef.GeoPts.DL2Width.X));
                }
            }
            else if (wallStructureRef.GeoPts.DL2Width.X >= wallStructureRef.GeoPts.BottomBack.X)
            {
                breakAngle1 = Math.Atan((wallStructureRef.GeoPts.DL2Offset.Y - wallStructureRef.GeoPts.BottomBack.Y) / (wallStructureRef.GeoPts.DL2Width.X - wallStructureRef.GeoPts.BottomBack.X));
            }
            else
            {
                breakAngle1 = Math.PI - Math.Atan((wallStructureRef.GeoPts.DL2Offset.Y - wallStructureRef.GeoPts.BottomBack.Y) / (wallStructureRef.GeoPts.BottomBack.X - wallStructureRef.GeoPts.DL2Width.X));
            }
            return breakAngle1;
        }

        /// <summary>
        /// used for external computations only
        /// </summary>
        /// <returns></returns>
        private double CalcBreakAngleDeadLoad21(bool external)
        {
            // Same construction as the bool CalcBreakAngleDeadLoad1, for the second dead load.
            double breakAngle1 = 0.5 * Math.PI;
            if (external)
            {
                if (wallStructureRef.GeoPts.CalcReinEndBottom.Y <= 0.0)
                {
                    if (wallStructureRef.GeoPts.DL2Width.X > wallStructureRef.GeoPts.CalcReinEndBottom.X)
                    {
                        breakAngle1 = Math.Atan((wallStructureRef.GeoPts.DL2Offset.Y - wallStructureRef.GeoPts.ReinEndBottom.Y) / (wallStructureRef.GeoPts.DL2Width.X - wallStructureRef.GeoPts.CalcReinEndBottom.X));
                    }
                }
                else
                {
                    if (wallStructureRef.GeoPts.DL2Width.X > wallStructureRef.GeoPts.CalcReinEndBottom.X)
                    {
                        breakAngle1 = Math.Atan((wallStructureRef.GeoPts.DL2Offset.Y - wallStructureRef.GeoPts.ReinEndBottom.Y) / (wallStructureRef.GeoPts.DL2Width.X - wallStructureRef.GeoPts.ReinEndBottom.X));
                    }
                }
            }
            else
            {
                breakAngle1 = Math.Atan((wallStructureRef.GeoPts.DL2Offset.Y - wallStructureRef.GeoPts.ReinEndBottom.Y) / wallStructureRef.GeoPts.DL2Width.X);
            }
            return breakAngle1;
        }

        #endregion

        #region CalcArea

        /// <summary>
        /// Area of the triangle between the back face, the ray at angle rho and the height
        /// yDistance. Its angles are π − fAlpha − rho, rho and fAlpha. yDistance/cos(fAlpha − π/2)
        /// is the slant face length; the law of sines gives the side opposite fAlpha, and
        /// ½·a·b·sin(included angle) gives the area. Example: fAlpha 90°, yDistance 10, rho 45°
        /// give face 10, base 14.14, height 7.07 and area 50, the right triangle with legs 10 and
        /// 10.
        /// </summary>
        private double CalcAreaOffset(double breakAngle0, double rho)
        {
            // When the toe ray is no flatter than the face inclination there is no offset region,
            // so the area is 0.
            if (Math.PI - fAlpha <= breakAngle0)
            {
                return 0.0;
            }

            var angle1Offset = 0.5 * Math.PI - rho - (fAlpha - 0.5 * Math.PI);
            double angle2Offset = rho;
            double angle3Offset = 0.5 * Math.PI + (fAlpha - 0.5 * Math.PI);
            var hypotenuse = yDistance / Math.Cos(fAlpha - 0.5 * Math.PI);
            var base0 = hypotenuse * Math.Sin(angle3Offset) / Math.Sin(angle2Offset);
            var height0 = hypotenuse * Math.Sin(angle1Offset);
            // A negative product means rho exceeds π − fAlpha, so the triangle is degenerate and 0
            // is returned.
            if (0.5 * base0 * height0 < 0.0)
            {
                return 0.0;
            }
            return 0.5 * base0 * height0;
        }

        /// <summary>
        /// slopeBreakAngle is the angle of the break ray to the slope toe. The callers pass
        /// breakAngle0. This is the triangle between the break ray, the failure plane and the slope
        /// surface.
        /// </summary>
        private double CalcAreaSlope(double slopeBreakAngle, double rho)
        {
            // The three angles lie between the break ray and the failure plane, between the plane
            // and the slope surface, and at the slope; they sum to π. yDistance/cos(π/2 − angle)
            // equals yDistance/sin(angle), the break-ray length. Example: yDistance 10, break
            // angle 60°, rho 45° and slope 20° give angles 15°, 25° and 140°, ray 11.55, base
            // 17.56, height 2.99 and area ≈ 26.25.
            double angle1Slope = slopeBreakAngle - rho;
            double angle2Slope = rho - slopeAngle;
            double angle3Slope = 0.5 * Math.PI + (0.5 * Math.PI - slopeBreakAngle) + slopeAngle;
            var hypotenuse = yDistance / Math.Cos(0.5 * Math.PI - slopeBreakAngle);
            var base0 = hypotenuse * Math.Sin(angle3Slope) / Math.Sin(angle2Slope);
            var height0 = hypotenuse * Math.Sin(angle1Slope);
            // A negative product, with rho outside the triangle's angle range, gives 0.
            if (0.5 * base0 * height0 < 0.0)
            {
                return 0.0;
            }
            return 0.5 * base0 * height0;
        }

        /// <summary>
        /// Area between the crest ray at breakAngle1 and the failure plane, both reaching the same
        /// top height: ½·(plane length)·(ray length)·sin(breakAngle1 − rho). CalcArea passes
        /// breakAngle1 as topBreakAngle, so the argument and the field agree. Example: height 10,
        /// rho 40° and breakAngle1 50° give 15.56 and 13.05, area ≈ 17.63, which equals
        /// ½·10·(10/tan 40° − 10/tan 50°).
        /// </summary>
        private double CalcAreaTop(double topBreakAngle, double rho)
        {
            // A plane steeper than the crest ray never reaches the top region.
            if (rho > breakAngle1)
            {
                return 0.0;
            }
            var angle1Top = breakAngle1 - rho;
            double base1, base2;
            if (GlobalVar.Gravity || FZoneInternalLocal)
            {
                var dtop = Routines.Routines.GetBackDepth(wallStructureRef, true);
                var eT = 0.0;
                // If xDistance lies at or beyond SlopeOff.X, the top height is yDistance.
                // Otherwise the slope's rise from toe to crest is added to it.
                if (xDistance >= wallStructureRef.GeoPts.SlopeOff.X)
                {
                    eT = 0.0;
                }
                else
                {
                    eT = wallStructureRef.GeoPts.SlopeOff.Y - wallStructureRef.GeoPts.SlopeToe.Y;
                }
                base1 = (yDistance + eT) / Math.Sin(rho);
                base2 = (yDistance + eT) / Math.Sin(breakAngle1);
            }
            else
            {
                // Reinforced external wedges add the slope's rise over the run from
                // CalcReinEndBottom.X to SlopeOff.X; for example, a run of 6 with tan(slopeAngle)
                // 0.5 adds 3.
                if (wallStructureRef.GeoPts.SlopeOff.X > wallStructureRef.GeoPts.CalcReinEndBottom.X)
                {
                    base1 = (yDistance + (wallStructureRef.GeoPts.SlopeOff.X - wallStructureRef.GeoPts.CalcReinEndBottom.X) * Math.Tan(slopeAngle)) / Math.Sin(rho);
                    base2 = (yDistance + (wallStructureRef.GeoPts.SlopeOff.X - wallStructureRef.GeoPts.CalcReinEndBottom.X) * Math.Tan(slopeAngle)) / Math.Sin(topBreakAngle);
                }
                else
                {
                    base1 = yDistance / Math.Sin(rho);
                    base2 = yDistance / Math.Sin(topBreakAngle);
                }
            }
            var height2 = base2 * Math.Sin(angle1Top);
            return 0.5 * base1 * height2;
        }

        /// <summary>
        /// Splits the wedge by where the plane at rho meets the surface. If it is steeper than the
        /// toe ray, only the offset triangle up to rho counts. Between the toe and crest rays, the
        /// slope triangle from the toe ray to rho is added. At or below the crest ray, the whole
        /// slope triangle and the top triangle are added. In the last two cases the offset triangle
        /// ends at the toe ray, so breakAngle0 is passed for both arguments.
        /// </summary>
        private double CalcArea(bool external)
        {
            double area0, area1, area2;
            double area = 0.0;
            // Gravity wedges (per GlobalVar.Gravity) and internal wedges use the BottomBack-based
            // routines and repeat the breakAngle1 ≤ breakAngle0 clamp; reinforced external wedges
            // use the bool overloads. Either way these assignments replace the constructor's break
            // angles and are what CalcAreaTop and the load routines read.
            if (GlobalVar.Gravity || !external)
            {
                breakPt0 = CalcBreakPt0();
                breakPt1 = CalcBreakPt1();
                breakAngle0 = CalcBreakAngle0();
                breakAngle1 = CalcBreakAngle1();
                if (breakAngle1 > breakAngle0)
                {
                    breakAngle1 = breakAngle0;
                }
                if (rho > breakAngle0)
                {
                    area0 = CalcAreaOffset(breakAngle0, rho);
                    area1 = 0.0;
                    area2 = 0.0;
                }
                else if (rho > breakAngle1)
                {
                    area0 = CalcAreaOffset(breakAngle0, breakAngle0);
                    area1 = CalcAreaSlope(breakAngle0, rho);
                    area2 = 0.0;
                }
                else
                {
                    area0 = CalcAreaOffset(breakAngle0, breakAngle0);
                    area1 = CalcAreaSlope(breakAngle0, breakAngle1);
                    area2 = CalcAreaTop(breakAngle1, rho);
                }
                area = area0 + area1 + area2;
            }
            else
            {
                breakPt0 = CalcBreakPt0(true);
                breakPt1 = CalcBreakPt1(true);
                breakAngle0 = CalcBreakAngle0(true);
                breakAngle1 = CalcBreakAngle1(true);

                if (rho > breakAngle0)
                {
                    area0 = CalcAreaOffset(breakAngle0, rho);
                    area1 = 0.0;
                    area2 = 0.0;
                }
                else if (rho > breakAngle1)
                {
                    area0 = CalcAreaOffset(breakAngle0, breakAngle0);
                    area1 = CalcAreaSlope(breakAngle0, rho);
                    area2 = 0.0;
                }
                else
                {
                    area0 = CalcAreaOffset(breakAngle0, breakAngle0);
                    area1 = CalcAreaSlope(breakAngle0, breakAngle1);
                    area2 = CalcAreaTop(breakAngle1, rho);
                }
                area = area0 + area1 + area2;
            }
            return area;
        }

        #endregion

        #region CalcLength Routines
        /// <summary>
        /// Horizontal length of a surcharge strip running from offset to loadWidth (loadWidth is
        /// used as the strip's far X) that lies over the offset region in front of the slope toe
        /// and short of the plane's exit X. In every zone a strip starting at or beyond the exit,
        /// or at or beyond the toe, gives 0.
        /// </summary>
        private double CalcLenSurchargeOffset(bool external, double offset, double loadWidth, double breakPt0)
        {
            if (external)
            {
                if (Gravity)
                {
                    // With a vertical interface, a strip ending in front of BottomBack.X is
                    // outside the wedge; a zero loadWidth marks an absent strip.
                    if (sectionLocal.VertInterface && loadWidth < wallStructureRef.GeoPts.BottomBack.X)
                    {
                        return 0.0;
                    }
                    else if (offset >= FPLinesExtLocal.X)
                    {
                        return 0.0;
                    }
                    else if (offset >= wallStructureRef.GeoPts.SlopeToe.X)
                    {
                        return 0.0;
                    }
                    else if (loadWidth == 0.0)
                    {
                        return 0.0;
                    }
                    else if (loadWidth > FPLinesExtLocal.X && FPLinesExtLocal.X >= wallStructureRef.GeoPts.SlopeToe.X)
                    {
                        // When the strip runs past the exit and the exit is at or behind the toe,
                        // only the part up to the toe belongs here; the rest is counted by
                        // CalcLenSurchargeSlope and CalcLenSurchargeTop.
                        return wallStructureRef.GeoPts.SlopeToe.X - offset;
                    }
                    else
                    {
                        return FPLinesExtLocal.X - offset;
                    }
                }
                else
                {
                    // For reinforced walls, a strip ending in front of the reinforced back at the
                    // top (ReinEndBottom.X plus the batter's run over yDistance) contributes
                    // nothing.
                    double tiltAtSlopeOff = wallStructureRef.GeoPts.ReinEndBottom.X + yDistance * Math.Tan(wallStructureRef.Geometry.Batter);

                    if (offset >= FPLinesExtLocal.X)
                    {
                        return 0.0;
                    }
                    else if (offset >= wallStructureRef.GeoPts.SlopeToe.X)
                    {
                        return 0.0;
                    }
                    else if (loadWidth < tiltAtSlopeOff)
                    {
                        return 0.0;
                    }
                    else if (loadWidth > FPLinesExtLocal.X)
                    {
                        return breakPt0 - offset;
                    }
                    else
                    {
                        return loadWidth - offset;
                    }
                }
            }
            else
            {
                // The internal zone uses the internal exit point and caps a strip that runs past
                // it at breakPt0.
                if (offset >= FPLinesIntLocal.X)
                {
                    return 0.0;
                }
                else if (offset >= wallStructureRef.GeoPts.SlopeToe.X)
                {
                    return 0.0;
                }
                else if (loadWidth > FPLinesIntLocal.X)
                {
                    return breakPt0 - offset;
                }
                else
                {
                    return FPLinesIntLocal.X - offset;
                }
            }
        }

        /// <summary>
        /// Length of the strip lying over the slope, between breakPt0 (toe) and breakPt1 (crest),
        /// and short of the exit. Example: breakPt0 5, breakPt1 15, exit 12 and strip 3 to 20. The
        /// strip covers the toe and runs past the exit, and the exit lies inside the slope, so the
        /// result is 12 − 5 = 7.
        /// </summary>
        private double CalcLenSurchargeSlope(bool external, double offset, double loadWidth, double breakPt0, double breakPt1)
        {
            if (external)
            {
                double loadStart = offset;

                // Reinforced walls start the strip no nearer than the reinforced back at the top,
                // and a strip ending at or in front of that back counts nothing.
                if (!Gravity)
                {
                    var tiltAtSlopeOff = wallStructureRef.GeoPts.ReinEndBottom.X + yDistance * Math.Tan(wallStructureRef.Geometry.Batter);
                    if (offset < tiltAtSlopeOff)
                    {
                        loadStart = tiltAtSlopeOff;
                    }
                    if (loadWidth <= tiltAtSlopeOff)
                    {
                        return 0.0;
                    }
                }
                // A strip starting beyond the exit or the crest, or ending before the toe, misses
                // the slope region.
                if (loadStart > FPLinesExtLocal.X || loadStart > breakPt1 || loadWidth < breakPt0)
                {
                    return 0.0;
                }
                if (loadStart <= breakPt0 && loadWidth > FPLinesExtLocal.X)
                {
                    if (FPLinesExtLocal.X > breakPt1)
                    {
                        return breakPt1 - breakPt0;
                    }
                    else if (FPLinesExtLocal.X < breakPt0)
                    {
                        return 0.0;
                    }
                    else
                    {
                        return FPLinesExtLocal.X - breakPt0;
                    }
                }
                if (loadStart > breakPt0 && loadWidth > FPLinesExtLocal.X)
                {
                    if (FPLinesExtLocal.X > breakPt1)
                    {
                        return breakPt1 - loadStart;
                    }
                    return FPLinesExtLocal.X - loadStart;
                }
                // For a strip that reaches the crest, the length runs from the later of the toe
                // and the strip start to whichever of the crest and the exit comes first.
                if (loadWidth >= breakPt1)
                {
                    if (loadStart <= breakPt0 && FPLinesExtLocal.X >= breakPt1)
                    {
                        return breakPt1 - breakPt0;
                    }
                    else if (loadStart >= breakPt0 && FPLinesExtLocal.X >= breakPt1)
                    {
                        return breakPt1 - loadStart;
                    }
                    else if (loadStart > breakPt0)
                    {
                        return FPLinesExtLocal.X - loadStart;
                    }
                }
                // A strip ending inside both the slope and the wedge counts to its end; otherwise
                // it is clipped at the nearer of the exit and the crest.
                if (FPLinesExtLocal.X > loadWidth)
                {
                    return loadWidth - loadStart;
                }
                {
                    var clipX = FPLinesExtLocal.X < breakPt1 ? FPLinesExtLocal.X : breakPt1;
                    return clipX - loadStart;
                }
            }
            // internal zone
            int reinforcingIndex = Routines.Routines.FindReinforcingIndex(wallStructureRef, yDistance, wallStructureRef.Reinforcing);
            double tiltAtSlopeOffTop;
            // Internal zone: a strip starting at or beyond the Lngth of the reinforcing entry that
            // FindReinforcingIndex finds for yDistance is outside the zone. CalcReinEndBottom.X
            // stands in as the limit when the index is −1.
            if (reinforcingIndex == -1)
            {
                tiltAtSlopeOffTop = wallStructureRef.GeoPts.CalcReinEndBottom.X;
            }
            else
            {
                tiltAtSlopeOffTop = wallStructureRef.Reinforcing[reinforcingIndex].Lngth;
            }

            if (offset >= tiltAtSlopeOffTop)
            {
                return 0.0;
            }
            if (offset > breakPt1)
            {
                return 0.0;
            }
            if (loadWidth < breakPt0)
            {
                return 0.0;
            }

            if (offset <= breakPt0 && loadWidth > FPLinesIntLocal.X)
            {
                if (FPLinesIntLocal.X > breakPt1)
                {
                    return breakPt1 - breakPt0;
                }
                return FPLinesIntLocal.X - breakPt0;
            }
            if (loadWidth >= breakPt1)
            {
                if (offset <= breakPt0 && FPLinesIntLocal.X >= breakPt1)
                {
                    return breakPt1 - breakPt0;
                }
                if (offset > breakPt0 && FPLinesIntLocal.X >= breakPt1)
                {
                    return breakPt1 - offset;
                }
                if (offset > breakPt0 && FPLinesIntLocal.X < breakPt1)
                {
                    return FPLinesIntLocal.X - offset;
                }
            }
            // A strip starting inside the slope region counts to the nearest of its end, the exit
            // and the crest; any other arrangement gives 0.
            if (offset >= breakPt0)
            {
                if (FPLinesIntLocal.X < breakPt1)
                {
                    return FPLinesIntLocal.X >= loadWidth ? loadWidth - offset : FPLinesIntLocal.X - offset;
                }
                else if (FPLinesIntLocal.X >= breakPt1)
                {
                    return breakPt1 - offset;
                }
            }
            return 0.0;
        }

        /// <summary>
        /// Length of the strip beyond the crest breakPt1 and short of the exit. Together with the
        /// other two pieces on a gravity wall: strip 3 to 30, toe 5 (= breakPt0), crest 15 and exit
        /// 25 give 2 + 10 + 10 = 22, which equals 25 − 3, the strip's overlap with the wedge.
        /// </summary>
        private double CalcLenSurchargeTop(bool external, double offset, double loadWidth, double breakPt1)
        {
            var loadStart = offset;
            // Reinforced external walls start the strip no nearer than ReinEndBottom.X.
            if (!Gravity)
            {
                if (external)
                {
                    if (offset < wallStructureRef.GeoPts.ReinEndBottom.X)
                    {
                        loadStart = wallStructureRef.GeoPts.ReinEndBottom.X;
                    }
                }
            }

            if (external)
            {
                // Nothing is counted when the exit lies at or before the strip start, or at or
                // before the crest; in the latter case the plane never reaches the top region.
                if (FPLinesExtLocal.X <= loadStart)
                {
                    return 0.0;
                }
                else if (FPLinesExtLocal.X <= this.breakPt1)
                {
                    return 0.0;
                }
                else if (loadStart <= breakPt1 && loadWidth >= FPLinesExtLocal.X)
                {
                    return FPLinesExtLocal.X - this.breakPt1;
                }
                else if (loadStart > breakPt1 && loadWidth > FPLinesExtLocal.X)
                {
                    return FPLinesExtLocal.X - loadStart;
                }
                else if (loadWidth < FPLinesExtLocal.X && loadStart < breakPt1)
                {
                    return loadWidth - breakPt1;
                }
                else
                {
                    return loadWidth - offset;
                }
            }
            else
            {
                // The internal zone applies the same reinforcement-length limit as
                // CalcLenSurchargeSlope.
                var reinforcingIndex = Routines.Routines.FindReinforcingIndex(wallStructureRef, yDistance, wallStructureRef.Reinforcing);
                double tiltAtSlopeOffTop;
                if (reinforcingIndex == -1)
                {
                    tiltAtSlopeOffTop = wallStructureRef.GeoPts.CalcReinEndBottom.X;
                }
                else
                {
                    tiltAtSlopeOffTop = wallStructureRef.Reinforcing[reinforcingIndex].Lngth;
                }

                if (offset >= tiltAtSlopeOffTop)
                {
                    return 0.0;
                }
                if (loadWidth < breakPt1)
                {
                    return 0.0;
                }

                if (FPLinesIntLocal.X <= breakPt1)
                {
                    return 0.0;
                }
                if (loadStart <= breakPt1 && loadWidth >= FPLinesIntLocal.X)
                {
                    return FPLinesIntLocal.X - breakPt1;
                }
                if (loadStart > breakPt1 && loadWidth > FPLinesIntLocal.X)
                {
                    // An exit in front of the strip start would give a negative length, so 0 is
                    // returned instead.
                    if (FPLinesIntLocal.X - offset < 0.0)
                    {
                        return 0.0;
                    }

                    return FPLinesIntLocal.X - offset;
                }
                if (loadWidth < FPLinesIntLocal.X && offset < breakPt1)
                {
                    return loadWidth - breakPt1;
                }

                return loadWidth - loadStart;
            }
        }

        #endregion

        #region CalcLength and CalcLength Surchage

        /// <summary>
        /// Total loaded length for an external gravity wedge, as the sum of the offset, slope and
        /// top pieces; any other wedge gets 0. With a vertical interface, the strip starts no
        /// nearer than BottomBack.X.
        /// </summary>
        private double CalcSurchargeLength(bool external,
            double offset, double loadWidth, double breakPt0, double breakPt1, double rho)
        {
            if (sectionLocal.VertInterface && offset < wallStructureRef.GeoPts.BottomBack.X)
            {
                offset = wallStructureRef.GeoPts.BottomBack.X;
            }
            // internal zone does not have LL/LL2
            if (!external || !Gravity)
            {
                return 0.0;
            }
            double offsetLength = CalcLenSurchargeOffset(true, offset, loadWidth, breakPt0);
            double slopeLength = CalcLenSurchargeSlope(true, offset, loadWidth, breakPt0, breakPt1);
            double topLength = CalcLenSurchargeTop(true, offset, loadWidth, breakPt1);
            return offsetLength + slopeLength + topLength;
        }

        /// <summary>
        /// Horizontal length of the wedge's top surface, the divisor CalcP uses to turn surcharge
        /// forces into pressures. −100 flags a missing failure plane (exit X ≤ 0) for internal and
        /// gravity wedges.
        /// </summary>
        private double CalcLength()
        {
            if (FZoneInternalLocal)
            {
                if (FPLinesIntLocal.X <= 0.0f)
                {
                    return -100.0;
                }
                if (wallStructureRef.Geometry.SlopeAngle > 0.0 && FPLinesIntLocal.X > breakPt1)
                {
                    return FPLinesIntLocal.X - wallStructureRef.GeoPts.GradeZeroPt.X;
                }
                // Internal: when the exit lies past breakPt0, the sum reduces to exit X −
                // GradeZeroPt.X (exit 20, breakPt0 12 and GradeZeroPt.X 2 give 10 + 8 = 18);
                // otherwise the length stops at breakPt0.
                if (FPLinesIntLocal.X > breakPt0)
                {
                    return breakPt0 - wallStructureRef.GeoPts.GradeZeroPt.X + (FPLinesIntLocal.X - breakPt0);
                }
                return breakPt0 - wallStructureRef.GeoPts.GradeZeroPt.X;
            }
            // constLength is CalcReinEndBottom.X plus yDistance times Batter; reinforced external
            // wedges measure from it, and GT keeps their length at 0 or above.
            var constLength = wallStructureRef.GeoPts.CalcReinEndBottom.X + yDistance * wallStructureRef.Geometry.Batter;
            double length = 0.0;
            if (GlobalVar.Gravity)
            {
                if (FPLinesExtLocal.X > 0.0)
                {
                    // Gravity wedges measure from BottomBack.X with a vertical interface;
                    // otherwise they measure from GradeTopFront.X under HeightAtFace and from
                    // GradeTop.X without it.
                    if (GlobalVar.Preferences.HeightAtFace)
                    {
                        if (sectionLocal.VertInterface)
                        {
                            length = FPLinesExtLocal.X - wallStructureRef.GeoPts.BottomBack.X;
                        }
                        else
                        {
                            length = FPLinesExtLocal.X - wallStructureRef.GeoPts.GradeTopFront.X;
                        }
                    }
                    else
                    {
                        if (sectionLocal.VertInterface)
                        {
                            length = FPLinesExtLocal.X - wallStructureRef.GeoPts.BottomBack.X;
                        }
                        else
                        {
                            length = FPLinesExtLocal.X - wallStructureRef.GeoPts.GradeTop.X;
                        }
                    }
                }
                else
                {
                    length = -100.0;
                }
            }
            else
            {
                length = Routines.Routines.GT(FPLinesExtLocal.X - constLength, 0.0) ? FPLinesExtLocal.X - constLength : 0.0;
            }
            return length;
        }
       
        #endregion

        #region CalcLiveLoad and CalcDeadLoad

        /// <summary>
        /// Returns loaded length × intensity for one live-load strip from offset to llWidth (its
        /// far X). External gravity wedges use CalcSurchargeLength. Reinforced external wedges clip
        /// the strip to start no nearer than the reinforced back and to end no farther than the
        /// exit. Internal wedges clip only at the internal exit.
        /// </summary>
        private double CalcLiveLoads(bool external, double load, double offset, double llWidth)
        {
            double loadedLength;
            if (external)
            {
                if (Gravity)
                {
                    loadedLength = CalcSurchargeLength(true,
                        offset, llWidth, breakPt0, breakPt1, rho);
                    return loadedLength * load;
                }
                // reinforcedBackX is the back of the reinforced zone at height H, shifted by the batter. For
                // example, ReinEndBottom.X 8, H 10 and a 5° batter give 8 + 10·0.0875 ≈ 8.87.
                var reinforcedBackX = wallStructureRef.GeoPts.ReinEndBottom.X + yDistance * Math.Tan(wallStructureRef.Geometry.Batter);
                // No load when the strip ends in front of the reinforced back, starts beyond the
                // exit, or the exit itself lies in front of the reinforced back.
                if (llWidth < reinforcedBackX || offset > FPLinesExtLocal.X || FPLinesExtLocal.X < reinforcedBackX)
                {
                    return 0.0;
                }
                if (llWidth > FPLinesExtLocal.X)
                {
                    if (offset < reinforcedBackX)
                    {
                        if (FPLinesExtLocal.X < llWidth)
                        {
                            loadedLength = FPLinesExtLocal.X - reinforcedBackX;
                        }
                        else
                        {
                            loadedLength = llWidth - reinforcedBackX;
                        }
                        return loadedLength * load;
                    }
                    if (FPLinesExtLocal.X < llWidth)
                    {
                        loadedLength = FPLinesExtLocal.X - offset;
                    }
                    else
                    {
                        loadedLength = llWidth - offset;
                    }
                    return loadedLength * load;
                }
                else 
                {
                    // A strip ending before the exit counts from the later of its start and the
                    // reinforced back to its end. With the back at 8.87, a strip from 5 to 12 and
                    // a load of 100 give (12 − 8.87)·100 = 313.
                    if (offset < reinforcedBackX)
                    {
                        loadedLength = llWidth - reinforcedBackX;
                        return loadedLength * load;
                    }
                    if (FPLinesExtLocal.X >= llWidth)
                    {
                        loadedLength = llWidth - offset;
                    }
                    else
                    {
                        loadedLength = FPLinesExtLocal.X - offset;
                    }
                    return loadedLength * load;
                }
            }
            // Internal example: strip 2 to 10, exit 7 and load 250 give (7 − 2)·250 = 1250.
            if (offset > FPLinesIntLocal.X)
            {
                return 0.0;
            }
            if (llWidth > FPLinesIntLocal.X)
            {
                loadedLength = FPLinesIntLocal.X - offset;
            }
            else
            {
                loadedLength = llWidth - offset;
            }
            return loadedLength * load;
        }

        /// <summary>
        /// First live load: LiveLoad intensity on the strip from LLOffset.X to LLWidth.X.
        /// </summary>
        private double CalcLiveLoad(bool external)
        {
            return CalcLiveLoads(external,
                wallStructureRef.Geometry.LiveLoad, wallStructureRef.GeoPts.LLOffset.X, wallStructureRef.GeoPts.LLWidth.X);
        }

        /// <summary>
        /// Resultant force from dead-load strip 0 or 1 over the wedge, as loaded length × DeadLoad
        /// or DeadLoad2. Strips with zero embedment reuse the three-piece surcharge lengths;
        /// embedded strips are measured at the level Ht − embedment, where the failure plane
        /// crosses them.
        /// </summary>
        private double CalcDeadLoad(int deadLoadIdx, bool external)
        {
            double deadload = 0.0;
            PointD deadLoadOffsets = new PointD(0.0, 0.0);
            double deadWidth = 0;
            double deadLoadEmbedment = 0.0;
            double deadLoadAngle0 = 0.0;
            double deadLoadAngle1 = 0.0;

            if (deadLoadIdx == 0)
            {
                deadload = wallStructureRef.Geometry.DeadLoad;
                deadLoadOffsets = new PointD(wallStructureRef.GeoPts.DLOffset.X,
                            wallStructureRef.GeoPts.DLOffset.Y);
                deadWidth = wallStructureRef.GeoPts.DLWidth.X;
                deadLoadEmbedment = wallStructureRef.Geometry.DeadLoadEmbedment;
                deadLoadAngle0 = breakAngleDeadLoad0;
                deadLoadAngle1 = breakAngleDeadLoad1;
            }
            else if (deadLoadIdx == 1)
            {
                deadload = wallStructureRef.Geometry.DeadLoad2;
                deadLoadOffsets = new PointD(wallStructureRef.GeoPts.DL2Offset.X,
                            wallStructureRef.GeoPts.DL2Offset.Y);
                deadWidth = wallStructureRef.GeoPts.DL2Width.X;
                deadLoadEmbedment = wallStructureRef.Geometry.DeadLoad2Embedment;
                deadLoadAngle0 = breakAngleDeadLoad20;
                deadLoadAngle1 = breakAngleDeadLoad21;
            }

            double deadLoadForce = 0.0;
            double length = 0.0;

            // A plane steeper than the ray to the strip's near edge passes in front of the whole
            // strip.
            if (rho > deadLoadAngle0)
            {
                return 0.0;
            }
            //Calculates initial head of load
            double head1 = wallStructureRef.Geometry.Ht - deadLoadEmbedment;
            double h0 = 0.0;

            if (external)
            {
                // depth1_dl is the height of the load level above BottomBack, and depth2_dl is the
                // failure plane's horizontal run at that height.
                double depth1_dl = head1 - wallStructureRef.GeoPts.BottomBack.Y;
                double depth2_dl = depth1_dl / Math.Tan(rho);
                if (Gravity)
                {
                    if (deadLoadEmbedment == 0.0)
                    {
                        double offsetLength = CalcLenSurchargeOffset(true, deadLoadOffsets.X, deadWidth, breakPt0);
                        double slopeLength = CalcLenSurchargeSlope(true, deadLoadOffsets.X, deadWidth, breakPt0, breakPt1);
                        double topLength = CalcLenSurchargeTop(true, deadLoadOffsets.X, deadWidth, breakPt1);
                        length = offsetLength + slopeLength + topLength;
                        return length * deadload;
                    }
                    // h0 is the strip start measured from GradeTop.X, or 0 with a vertical
                    // interface.
                    h0 = sectionLocal.VertInterface ? 0.0 :
                        deadLoadOffsets.X - wallStructureRef.GeoPts.GradeTop.X;

                    // A plane flatter than the ray to the far edge passes behind the whole strip,
                    // so its full length counts as long as the load level is above BottomBack.
                    if (rho < deadLoadAngle1)
                    {
                        if (depth1_dl > 0.0)
                        {
                            length = deadWidth - deadLoadOffsets.X;
                        }
                        else
                        {
                            length = 0.0;
                        }
                        deadLoadForce = length * deadload;
                    }
                    else if (depth2_dl >= deadWidth - wallStructureRef.GeoPts.GradeTop.X)
                    {
                        // The plane's run is capped at the strip's far X measured from GradeTop.X.
                        depth2_dl = deadWidth - wallStructureRef.GeoPts.GradeTop.X;
                        // The law of cosines gives the chord between two points at distances aa
                        // and bb from the origin on rays cc apart. Example: depth1 6, h0 0 and rho
                        // 45° give depth2 6, aa 6 and bb 8.49; with deadLoadAngle0 90°, cc is 45°
                        // and the length is √(36 + 72 − 72) = 6, the run from (0,6) to (6,6).
                        double aa = Math.Sqrt(Util.Square(depth1_dl) + Util.Square(h0));
                        double bb = Math.Sqrt(Util.Square(depth1_dl) + Util.Square(depth2_dl));
                        double cc = deadLoadAngle0 - rho;
                        length = Math.Sqrt(Util.Square(aa) + Util.Square(bb) - 2.0 * aa * bb * Math.Cos(cc));
                        deadLoadForce = length * deadload;
                    }
                    else //depth2_dl < deadWidth - wallStructureRef.GeoPts.GradeTop.X
                    {
                        double aa = Math.Sqrt(Util.Square(depth1_dl) + Util.Square(h0));
                        double bb = Math.Sqrt(Util.Square(depth1_dl) + Util.Square(depth2_dl));
                        double cc = deadLoadAngle0 - rho;
                        // cc ≤ 0 leaves the length at 0.
                        if (cc > 0.0)
                        {
                            length = Math.Sqrt(Util.Square(aa) + Util.Square(bb) - 2.0 * aa * bb * Math.Cos(cc));
                        }
                        deadLoadForce = length * deadload;
                    }
                }
                else
                {
                    // Reinforced external: a strip ending in front of CalcReinEndTop.X is not over
                    // the wedge.
                    if (deadWidth < wallStructureRef.GeoPts.CalcReinEndTop.X)
                    {
                        return 0.0;
                    }
                    // When rho is steeper than the far-edge ray, the plane meets the load level at
                    // run depth2_dl from ReinEndBottom. The loaded part runs from h0 to that
                    // point, capped at the strip's length; for example, run 12, h0 3 and a strip
                    // length of 5 give 5.
                    if (rho > deadLoadAngle1)
                    {
                        depth1_dl = head1 - wallStructureRef.GeoPts.ReinEndBottom.Y;
                        h0 = deadLoadOffsets.X - wallStructureRef.GeoPts.ReinEndBottom.X > 0.0 ? deadLoadOffsets.X -
                                                                         wallStructureRef.GeoPts.ReinEndBottom.X : wallStructureRef.GeoPts.ReinEndBottom.X;
                        depth2_dl = depth1_dl / Math.Tan(rho);
                        if (depth2_dl <= h0)
                        {
                            deadLoadForce = 0.0;
                        }
                        else
                        {
                            double lenRemainingDL = deadWidth - deadLoadOffsets.X;
                            if ((depth2_dl - h0) > lenRemainingDL)
                            {
                                length = lenRemainingDL;
                            }
                            else
                            {
                                length = depth2_dl - h0;
                            }
                            deadLoadForce = length * deadload;
                        }
                    }
                    else
                    {
                        // Otherwise the run uses the strip's height above the load level,
                        // DLOffset.Y − head1, and h0 is the strip start past ReinEndBottom.X, or
                        // 0.
                        depth2_dl = (deadLoadOffsets.Y - head1) / Math.Tan(rho);
                        h0 = deadLoadOffsets.X - wallStructureRef.GeoPts.ReinEndBottom.X > 0.0 ? deadLoadOffsets.X -
                                                        wallStructureRef.GeoPts.ReinEndBottom.X : 0.0;
                        if (depth2_dl <= h0)
                        {
                            deadLoadForce = 0.0;
                        }
                        else
                        {
                            double lenRemainingDL = deadWidth - deadLoadOffsets.X;
                            if ((depth2_dl - h0) > lenRemainingDL)
                            {
                                length = lenRemainingDL;
                            }
                            else
                            {
                                length = depth2_dl - h0;
                            }
                            deadLoadForce = length * deadload;
                        }
                    }
                }
            }
            else
            {
                // Internal: a strip starting behind CalcReinEndTop.X is outside the zone.
                if (deadLoadOffsets.X > wallStructureRef.GeoPts.CalcReinEndTop.X)
                {
                    return 0.0;
                }
                if (deadLoadEmbedment == 0.0)
                {
                    double offsetLength = CalcLenSurchargeOffset(false, deadLoadOffsets.X, deadWidth, breakPt0);
                    double slopeLength = CalcLenSurchargeSlope(false, deadLoadOffsets.X, deadWidth, breakPt0, breakPt1);
                    double topLength = CalcLenSurchargeTop(false, deadLoadOffsets.X, deadWidth, breakPt1); 
                    length = offsetLength + slopeLength + topLength;
                    return length * deadload;
                }
                // For an embedded internal strip, h0 is the start past BottomBack.X (or
                // BottomBack.X itself). A rho flatter than the far-edge ray uses the plane's run
                // at the load level; otherwise offset plus width is used. Each is capped at
                // deadWidth − h0.
                if (rho < deadLoadAngle1)
                {
                    h0 = deadLoadOffsets.X - wallStructureRef.GeoPts.BottomBack.X > 0.0 ? deadLoadOffsets.X -
                                                     wallStructureRef.GeoPts.BottomBack.X : wallStructureRef.GeoPts.BottomBack.X;
                    double depth1_dl_alt = (deadLoadOffsets.Y - head1) / Math.Tan(rho);
                    double lenRemainingDL = deadWidth - h0;
                    if ((depth1_dl_alt - h0) > lenRemainingDL)
                    {
                        length = lenRemainingDL;
                    }
                    else
                    {
                        length = depth1_dl_alt - h0;
                    }
                    deadLoadForce = length * deadload;
                }
                else
                {
                    h0 = deadLoadOffsets.X - wallStructureRef.GeoPts.BottomBack.X > 0.0 ? deadLoadOffsets.X -
                                                wallStructureRef.GeoPts.BottomBack.X : wallStructureRef.GeoPts.BottomBack.X;
                    double depth_dl_alt = deadLoadOffsets.X + deadWidth;
                    double lenRemainingDL = deadWidth - h0;
                    if ((depth_dl_alt - h0) > lenRemainingDL)
                    {
                        length = lenRemainingDL;
                    }
                    else
                    {
                        length = depth_dl_alt - h0;
                    }
                    deadLoadForce = length * deadload;
                }
            }
            return deadLoadForce;
        }

        /// <summary>
        /// Second live load: LiveLoad2 intensity on the strip from LL2Offset.X to LL2Width.X.
        /// </summary>
        private double CalcLiveLoad2(bool external)
        {
            return CalcLiveLoads(external,
                wallStructureRef.Geometry.LiveLoad2, wallStructureRef.GeoPts.LL2Offset.X, wallStructureRef.GeoPts.LL2Width.X);
        }

        /// <summary>
        /// Force from up to three uniform strips (UniformOffset/UniformWidth and the …2 and …3
        /// pairs), all at the single UniformLoad intensity, computed as total loaded length ×
        /// UniformLoad.
        /// </summary>
        private double CalcUniformLoad(bool external, double breakPt0, double breakPt1)
        {
            // UNIFORM BELOW
            double uniformForce = 0.0;
            if (external)
            {
                // Gravity wedges sum each strip's offset, slope and top pieces, using the breakPt
                // arguments that CalcArea filled.
                if (Gravity)
                {
                    var offsetLength = CalcLenSurchargeOffset(true, wallStructureRef.GeoPts.UniformOffset.X, wallStructureRef.GeoPts.UniformWidth.X, breakPt0);
                    var slopeLength = CalcLenSurchargeSlope(true, wallStructureRef.GeoPts.UniformOffset.X, wallStructureRef.GeoPts.UniformWidth.X, breakPt0, breakPt1);
                    var topLength = CalcLenSurchargeTop(true, wallStructureRef.GeoPts.UniformOffset.X, wallStructureRef.GeoPts.UniformWidth.X, breakPt1);
                    offsetLength += CalcLenSurchargeOffset(true, wallStructureRef.GeoPts.UniformOffset2.X, wallStructureRef.GeoPts.UniformWidth2.X, breakPt0);
                    slopeLength += CalcLenSurchargeSlope(true, wallStructureRef.GeoPts.UniformOffset2.X, wallStructureRef.GeoPts.UniformWidth2.X, breakPt0, breakPt1);
                    topLength += CalcLenSurchargeTop(true, wallStructureRef.GeoPts.UniformOffset2.X, wallStructureRef.GeoPts.UniformWidth2.X, breakPt1);
                    offsetLength += CalcLenSurchargeOffset(true, wallStructureRef.GeoPts.UniformOffset3.X, wallStructureRef.GeoPts.UniformWidth3.X, breakPt0);
                    slopeLength += CalcLenSurchargeSlope(true, wallStructureRef.GeoPts.UniformOffset3.X, wallStructureRef.GeoPts.UniformWidth3.X, breakPt0, breakPt1);
                    topLength += CalcLenSurchargeTop(true, wallStructureRef.GeoPts.UniformOffset3.X, wallStructureRef.GeoPts.UniformWidth3.X, breakPt1);
                    return (offsetLength + slopeLength + topLength) * wallStructureRef.Geometry.UniformLoad;
                }
                // Returns 0 early only when all three strips end in front of the reinforced back
                // (CalcReinEndBottom.X + yDistance·Batter) and start beyond the exit.
                if (wallStructureRef.GeoPts.UniformWidth.X < wallStructureRef.GeoPts.CalcReinEndBottom.X +
                    yDistance * wallStructureRef.Geometry.Batter &&
                        wallStructureRef.GeoPts.UniformOffset.X > FPLinesExtLocal.X &&
                        wallStructureRef.GeoPts.UniformWidth2.X < wallStructureRef.GeoPts.CalcReinEndBottom.X +
                        yDistance * wallStructureRef.Geometry.Batter &&
                        wallStructureRef.GeoPts.UniformOffset2.X > FPLinesExtLocal.X &&
                        wallStructureRef.GeoPts.UniformWidth3.X < wallStructureRef.GeoPts.CalcReinEndBottom.X +
                        yDistance * wallStructureRef.Geometry.Batter &&
                        wallStructureRef.GeoPts.UniformOffset3.X > FPLinesExtLocal.X)
                {
                    return 0.0;
                }

                // begin first uniform load
                if (wallStructureRef.GeoPts.UniformOffset.X < FPLinesExtLocal.X)
                {
                    // Each strip counts from the later of its start and the reinforced back to the
                    // earlier of its end and the exit. Example: back 9, exit 14, strip 5 to 20 and
                    // UniformLoad 100 give (14 − 9)·100 = 500.
                    if (wallStructureRef.GeoPts.UniformWidth.X > FPLinesExtLocal.X)
                    {
                        if (wallStructureRef.GeoPts.UniformOffset.X < wallStructureRef.GeoPts.CalcReinEndBottom.X +
                            yDistance * wallStructureRef.Geometry.Batter)
                        {
                            uniformForce =
                                (FPLinesExtLocal.X - (wallStructureRef.GeoPts.CalcReinEndBottom.X +
                                                   yDistance * wallStructureRef.Geometry.Batter)) *
                                wallStructureRef.Geometry.UniformLoad;
                        }
                        else
                        {
                            uniformForce = (FPLinesExtLocal.X - wallStructureRef.GeoPts.UniformOffset.X) *
                                     wallStructureRef.Geometry.UniformLoad;
                        }
                    }
                    else if (wallStructureRef.GeoPts.UniformWidth.X > wallStructureRef.GeoPts.CalcReinEndBottom.X +
                             yDistance * wallStructureRef.Geometry.Batter)
                    {
                        uniformForce = (wallStructureRef.GeoPts.UniformWidth.X - Math.Max(wallStructureRef.GeoPts.UniformOffset.X, wallStructureRef.GeoPts.CalcReinEndBottom.X +
                                                                wallStructureRef.Geometry.Batter * yDistance)) *
                                 wallStructureRef.Geometry.UniformLoad;
                    }
                }
                else
                {
                    uniformForce = 0.0;
                }

                // second uniform load
                double uniformForce2 = 0.0;
                if (wallStructureRef.GeoPts.UniformOffset2.X < FPLinesExtLocal.X)
                {
                    if (wallStructureRef.GeoPts.UniformWidth2.X > FPLinesExtLocal.X)
                    {
                        if (wallStructureRef.GeoPts.UniformOffset2.X < wallStructureRef.GeoPts.CalcReinEndBottom.X +
                           yDistance * wallStructureRef.Geometry.Batter)
                        {
                            uniformForce2 = (FPLinesExtLocal.X - (wallStructureRef.GeoPts.CalcReinEndBottom.X +
                                        yDistance * wallStructureRef.Geometry.Batter)) * wallStructureRef.Geometry.UniformLoad;
                        }
                        else
                        {
                            uniformForce2 = (FPLinesExtLocal.X - wallStructureRef.GeoPts.UniformOffset2.X) * wallStructureRef.Geometry.UniformLoad;
                        }
                    }
                    else if (wallStructureRef.GeoPts.UniformWidth2.X > wallStructureRef.GeoPts.CalcReinEndBottom.X
                        + yDistance * wallStructureRef.Geometry.Batter)
                    {
                        uniformForce2 = (wallStructureRef.GeoPts.UniformWidth2.X - Math.Max(wallStructureRef.GeoPts.UniformOffset2.X, wallStructureRef.GeoPts.CalcReinEndBottom.X +
                                     yDistance * wallStructureRef.Geometry.Batter)) * wallStructureRef.Geometry.UniformLoad;
                    }
                }
                else
                {
                    uniformForce2 = 0.0;
                }

                // third uniform load
                double uniformForce3 = 0.0;
                // The third strip is counted only when both LiveLoad and LiveLoad2 are positive.
                if (wallStructureRef.Geometry.LiveLoad > 0.0 && wallStructureRef.Geometry.LiveLoad2 > 0.0)
                {
                    if (wallStructureRef.GeoPts.UniformOffset3.X < FPLinesExtLocal.X)
                    {
                        if (wallStructureRef.GeoPts.UniformWidth3.X > FPLinesExtLocal.X)
                        {
                            if (wallStructureRef.GeoPts.UniformOffset3.X < wallStructureRef.GeoPts.CalcReinEndBottom.X +
                               yDistance * wallStructureRef.Geometry.Batter)
                            {
                                uniformForce3 = (FPLinesExtLocal.X - (wallStructureRef.GeoPts.CalcReinEndBottom.X +
                                            yDistance * wallStructureRef.Geometry.Batter)) * wallStructureRef.Geometry.UniformLoad;
                            }
                            else
                            {
                                uniformForce3 = (FPLinesExtLocal.X - wallStructureRef.GeoPts.UniformOffset3.X) * wallStructureRef.Geometry.UniformLoad;
                            }
                        }
                        else if (wallStructureRef.GeoPts.UniformWidth3.X > wallStructureRef.GeoPts.CalcReinEndBottom.X
                                 + yDistance * wallStructureRef.Geometry.Batter)
                        {
                            uniformForce3 = (wallStructureRef.GeoPts.UniformWidth3.X - Math.Max(wallStructureRef.GeoPts.UniformOffset3.X, wallStructureRef.GeoPts.CalcReinEndBottom.X +
                                            yDistance * wallStructureRef.Geometry.Batter)) * wallStructureRef.Geometry.UniformLoad;
                        }
                    }
                    else
                    {
                        uniformForce3 = 0.0;
                    }
                }
                else
                {
                    uniformForce3 = 0.0;
                }
                return uniformForce + uniformForce2 + uniformForce3;
            }
            // Internal Zone

            if (wallStructureRef.GeoPts.UniformOffset.X > FPLinesIntLocal.X &&
                wallStructureRef.GeoPts.UniformOffset2.X > FPLinesIntLocal.X &&
                    wallStructureRef.GeoPts.UniformOffset3.X > FPLinesIntLocal.X)
            {
                uniformForce = 0.0;
            }
            else if (wallStructureRef.GeoPts.UniformOffset.X >= FPLinesIntLocal.X)
            {
                // Internal: each strip counts from its start to the earlier of its end and the
                // internal exit; strips starting at or beyond the exit add nothing.
                uniformForce = 0.0;
            }
            else if (wallStructureRef.GeoPts.UniformWidth.X > FPLinesIntLocal.X)
            {
                uniformForce = (FPLinesIntLocal.X - wallStructureRef.GeoPts.UniformOffset.X) *
                                 wallStructureRef.Geometry.UniformLoad;
            }
            else
            {
                uniformForce = (wallStructureRef.GeoPts.UniformWidth.X - wallStructureRef.GeoPts.UniformOffset.X) *
                         wallStructureRef.Geometry.UniformLoad;
            }
            if (wallStructureRef.GeoPts.UniformOffset2.X < FPLinesIntLocal.X)
            {
                if (wallStructureRef.GeoPts.UniformWidth2.X > FPLinesIntLocal.X)
                {
                    uniformForce += (FPLinesIntLocal.X - wallStructureRef.GeoPts.UniformOffset2.X) *
                             wallStructureRef.Geometry.UniformLoad;
                }
                else
                {
                    uniformForce += (wallStructureRef.GeoPts.UniformWidth2.X - wallStructureRef.GeoPts.UniformOffset2.X) *
                              wallStructureRef.Geometry.UniformLoad;
                }
            }
            if (wallStructureRef.GeoPts.UniformOffset3.X < FPLinesIntLocal.X)
            {
                if (wallStructureRef.GeoPts.UniformWidth3.X > FPLinesIntLocal.X)
                {
                    uniformForce += (FPLinesIntLocal.X - wallStructureRef.GeoPts.UniformOffset3.X) *
                             wallStructureRef.Geometry.UniformLoad;
                }
                else
                {
                    uniformForce += (wallStructureRef.GeoPts.UniformWidth3.X - wallStructureRef.GeoPts.UniformOffset3.X) *
                              wallStructureRef.Geometry.UniformLoad;
                }
            }
            return uniformForce;
        }

        #endregion

        #region CalcP

        /// <summary>
        /// Turns the wedge weight and surcharge forces into results on Ep. fpa is the active thrust
        /// from the wedge's force balance. Ka is back-calculated as fpa / (½·γ·H²) with γ =
        /// weight/area. Each surcharge force is spread over the top length as a pressure q and
        /// converted to q·Ka·H.
        /// </summary>
        private void CalcP()
        {
            // Slant length of the failure plane from its base point to the exit, used by the
            // cohesion terms.
            var length = FZoneInternalLocal ? CalcLengthOfPlane(FPLinesIntLocal) : CalcLengthOfPlane(FPLinesExtLocal);
            double phi = FZoneInternalLocal ? wallStructureRef.InternalEP.FPhi : wallStructureRef.ExternalEP.FPhi;
            double delta = FZoneInternalLocal ? wallStructureRef.InternalEP.FDelta : wallStructureRef.ExternalEP.FDelta;
            var kh = 0.0;
            var kv = 0.0;
            Ep.Weight = weight;

            //Determines P
            double fpa;
            // The Bowles flag and the default use the same expression, W·sin(rho − φ)/sin(π −
            // fAlpha − rho + φ + δ), with Ep's own FPhi and FDelta. The Caltrans option subtracts
            // c·L·(sin rho·tan(rho − φ) + cos rho), using the zone's φ and δ, and floors the
            // thrust at 0.
            if (GlobalVar.Preferences.Bowles)
            {
                fpa = weight * Math.Sin(rho - Ep.FPhi) / Math.Sin(Math.PI - fAlpha - rho + Ep.FPhi + Ep.FDelta);
            }
            else if (GlobalVar.Preferences.Caltrans)
            {
                // beta = 90.0 - alpha,
                double k = Util.Radians(90) - fAlpha;
                double cohesionTerm = Ep.FCoh * length * (Math.Sin(rho) * Math.Tan(rho - phi) + Math.Cos(rho));
                if (weight * Math.Tan(rho - phi) > cohesionTerm)
                {
                    fpa = (weight * Math.Tan(rho - phi) - cohesionTerm) / ((1 + Math.Tan(delta + k) * Math.Tan(rho - phi)) * Math.Cos(delta + k));
                }
                else
                {
                    fpa = 0.0;
                }
            }
            else
            {
                fpa = weight * Math.Sin(rho - Ep.FPhi) / Math.Sin(Math.PI - fAlpha - rho + Ep.FPhi + Ep.FDelta);
            }
            // Example: weight 2088 and area 20 give γ 104.4, and H 10 gives ½·104.4·100 = 5220;
            // fpa 1566 then gives Ka 0.3, and FPa rebuilt from Ka equals fpa. A zero height leaves
            // every pressure at 0.
            if (yDistance > 0.0)
            {
                Ep.FKa = fpa / (0.5 * weight / area * Util.Square(yDistance));
                if (Ep.FKa > 0.0)
                {
                    Ep.FPa = 0.5 * weight / area * Util.Square(yDistance) * Ep.FKa;
                }
                else
                {
                    Ep.FPa = 0.0;
                }
                // length is reassigned here. Up to this point it held the slant length of the
                // failure plane, used for cohesion. From here on it holds the horizontal length
                // returned by CalcLength, which the printed Length sees; the seismic cohesion
                // term below takes the failure-plane length again.
                length = CalcLength();
                Ep.Lngth = length;
                this.length = length;
                // Example: liveLoad 2500 over length 10 is 250 per unit length; with Ka 0.3 and H
                // 10, FPqLL = 250·0.3·10 = 750. A non-positive length, including CalcLength's
                // −100, zeroes all surcharge pressures.
                if (length > 0.0)
                {
                    Ep.FPqLL = liveLoad / length * Ep.FKa * yDistance;
                    Ep.FPqLL2 = liveLoad2 / length * Ep.FKa * yDistance;
                    Ep.FPaSUniform = uniformExternal / length * Ep.FKa * yDistance;
                    Ep.FPqDL = deadLoad / length * Ep.FKa * yDistance;
                    Ep.FPqDL2 = deadLoad2 / length * Ep.FKa * yDistance;
                }
                else
                {
                    Ep.FPqLL = 0.0;
                    Ep.FPqLL2 = 0.0;
                    Ep.FPaSUniform = 0.0;
                    Ep.FPqDL = 0.0;
                    Ep.FPqDL2 = 0.0;
                }
            }
            else
            {
                Ep.FKa = 0.0;
                Ep.FPa = 0.0;
                Ep.FPqLL = 0.0;
                Ep.FPqLL2 = 0.0;
                Ep.FPaSUniform = 0.0;
                Ep.FPqDL = 0.0;
                Ep.FPqDL2 = 0.0;
            }
            // The cohesion thrust is 2·c·√Ka·H, with a negative Ka taken as 0 so the square root
            // stays defined.
            Ep.FPaC = 2.0 * Ep.FCoh * Math.Sqrt(Math.Max(Ep.FKa, 0.0)) * yDistance; // NOTE: fpaC is negative downward in output

            // The wedge's average unit weight is stored only when water lies above the base.
            if (Routines.Routines.CheckForWaterAboveBase(wallStructureRef))
            {
                Ep.FGammaTW = weight / area;
            }
            else
            {
                Ep.FGammaTW = 0.0;
            }
            // FPaT sums the active and surcharge thrusts without the cohesion term and is floored
            // at 0.
            if (Ep.FPa + Ep.FPqLL + Ep.FPqLL2 + Ep.FPaSUniform + Ep.FPqDL + Ep.FPqDL2 < 0.0)
            {
                Ep.FPaT = 0.0;
            }
            else
            {
                Ep.FPaT = Ep.FPa + Ep.FPqLL + Ep.FPqLL2 + Ep.FPaSUniform + Ep.FPqDL + Ep.FPqDL2;
            }

            // Seismic: kh and kv come from the external or internal set by zone. The thrust uses
            // W·((1 − kv)·tan(rho − φ) + kh) less the cohesion term, floored at 0, and Kae is
            // back-calculated as Ka is. FGammaTW is then reset from Geometry.Water instead of the
            // water-above-base check.
            if (wallStructureRef.Seismic.SeismicOn)
            {
                kh = wallStructureRef.Seismic.FKhext;
                kv = wallStructureRef.Seismic.FKvext;
                if (FZoneInternalLocal)
                {
                    phi = wallStructureRef.InternalEP.FPhi;
                    delta = wallStructureRef.InternalEP.FDelta;
                    kh = wallStructureRef.Seismic.FKhint;
                    kv = wallStructureRef.Seismic.FKvint;
                }
                var beta1 = Util.Radians(90) - fAlpha;
                double cohesionTerm = Ep.FCoh * CalcLengthOfPlane(FZoneInternalLocal ? FPLinesIntLocal : FPLinesExtLocal) * (Math.Sin(rho) * Math.Tan(rho - phi) + Math.Cos(rho));
                if (weight * ((1 - kv) * Math.Tan(rho - phi) + kh) > cohesionTerm)
                {
                    Ep.FPae = (weight * ((1 - kv) * Math.Tan(rho - phi) + kh) - cohesionTerm) / ((1 + Math.Tan(delta + beta1) * Math.Tan(rho - phi)) * Math.Cos(delta + beta1));
                }
                else
                {
                    Ep.FPae = 0.0;
                }

                Ep.FKae = Ep.FPae / (0.5 * weight / area * Util.Square(yDistance));

                if (wallStructureRef.Geometry.Water)
                {
                    Ep.FGammaTW = weight / area;
                }
                else
                {
                    Ep.FGammaTW = 0.0;
                }
            }
            // A print record is kept only when printing is on and the top length is positive, so
            // wedges without a failure plane (length −100) are never recorded.
            if (!GlobalVar.PrintTrialWedge) return;
            if (length <= 0.0) return;
            if (wallStructureRef.Seismic.SeismicOn)
            {
                if (FZoneInternalLocal)
                {
                    SavePrintResults();
                }
                else
                {
                    SavePrintResults();
                }
            }
            else
            {
                if (FZoneInternalLocal)
                {
                    SavePrintResults();
                }
                else
                {
                    SavePrintResults();
                }
            }
        }
        /// <summary>
        /// Straight-line distance from the wedge's base point (CalcReinEndBottom for internal
        /// wedges, BottomBack for external ones) to the given exit point.
        /// </summary>
        private double CalcLengthOfPlane(PointF failurePlanePt)
        {

            PointF startPoint = FZoneInternalLocal ? wallStructureRef.GeoPts.CalcReinEndBottom : wallStructureRef.GeoPts.BottomBack;

            return Math.Sqrt(Math.Pow(failurePlanePt.X - startPoint.X, 2.0) + Math.Pow(failurePlanePt.Y - startPoint.Y, 2.0));
        }
        #endregion

        #region Seismic

        /// <summary>
        /// Seismic angle atan(kh/(1 − kv)) from the external coefficients; for example, kh 0.2 and
        /// kv 0 give about 11.3°. It is only printed.
        /// </summary>
        private double CalcThetaExternal()
        {
            return Math.Atan(wallStructureRef.Seismic.FKhext / (1 - wallStructureRef.Seismic.FKvext));
        }
        /// <summary>
        /// Stores the trial wedge results for printing.
        /// </summary>
        private void SavePrintResults()
        {
            // Appends one record to the TwDetails or TwDetailsSeismic list of the last entry in
            // the zone's GlobalVar list; an empty list drops the record. The printed cohesion is
            // negated, and the printed FpaT subtracts it, unlike Ep.FPaT.
            if (!wallStructureRef.Seismic.SeismicOn)
            {
                var data = new GlobalVar.TrialWedgePrintDetails()
                {
                    Wedge = wedgeNumber,
                    YDistance =yDistance,
                    Rho = rho,
                    W = weight,
                    Length = length,
                    Qll = liveLoad,
                    Qll2 = liveLoad2,
                    Dl = deadLoad,
                    Dl2 = deadLoad2,
                    Fpa = Ep.FPa,
                    FpaS = Ep.FPqLL,
                    fpaS2 = Ep.FPqLL2,
                    fpaSd = Ep.FPqDL,
                    fpaSd2 = Ep.FPqDL2,
                    fpaSUniform = Ep.FPaSUniform,
                    fpaC = -Ep.FPaC,
                    FpaT = Ep.FPa + Ep.FPqLL + Ep.FPqLL2 + Ep.FPqDL + Ep.FPqDL2 + Ep.FPaSUniform - Ep.FPaC,
                    FKa = Ep.FKa
                };
                if (FZoneInternalLocal)
                {
                    if (GlobalVar.TrialWedgeInternal.Count > 0)
                       GlobalVar.TrialWedgeInternal[GlobalVar.TrialWedgeInternal.Count - 1].TwDetails.Add(data);
                }
                else
                {
                    if (GlobalVar.TrialWedgeExternal.Count > 0)
                        GlobalVar.TrialWedgeExternal[GlobalVar.TrialWedgeExternal.Count - 1].TwDetails.Add(data);
                }
            }
            else
            {
                double theta = CalcThetaExternal();

                var data = new GlobalVar.TrialWedgePrintDetailsSeismic()
                {
                    Wedge = wedgeNumber,
                    YDistance = yDistance,
                    Rho = rho,
                    Theta = theta,
                    W = weight,
                    Length = length,
                    Qll = liveLoad,
                    Qll2 = liveLoad2,
                    Dl = deadLoad,
                    Dl2 = deadLoad2,
                    Fpa = Ep.FPa,
                    Fpae = Ep.FPae,
                    FpaS = Ep.FPqLL,
                    fpaS2 = Ep.FPqLL2,
                    fpaSd = Ep.FPqDL,
                    fpaSd2 = Ep.FPqDL2,
                    fpaSUniform = Ep.FPaSUniform,
                    fpaC = -Ep.FPaC,
                    FpaT = Ep.FPa + Ep.FPqLL + Ep.FPqLL2 + Ep.FPqDL + Ep.FPqDL2 + Ep.FPaSUniform - Ep.FPaC,
                    FpaTs = Ep.FPae + Ep.FPqLL + Ep.FPqLL2 + Ep.FPqDL + Ep.FPqDL2 + Ep.FPaSUniform - Ep.FPaC,
                    FKa = Ep.FKa,
                    FKae = Ep.FKae
                };

                if (FZoneInternalLocal)
                {
                    if (GlobalVar.TrialWedgeInternalSeismic.Count > 0)
                    {
                        GlobalVar.TrialWedgeInternalSeismic[GlobalVar.TrialWedgeInternalSeismic.Count - 1].TwDetailsSeismic.Add(data);
                    }
                }
                else
                {
                    if (GlobalVar.TrialWedgeExternalSeismic.Count > 0)
                        GlobalVar.TrialWedgeExternalSeismic[GlobalVar.TrialWedgeExternalSeismic.Count - 1].TwDetailsSeismic.Add(data);
                }
            }
        }

        #endregion
    }
}
