/*
 * Computes factors of safety for trial circular slip surfaces through a layered wall and slope
 * section. MakeRegions and DefineRegions turn the geometry into soil region polygons in
 * GlobalVar.LayerData, and the point generators fill the entry and exit lists.
 * Calc_Compound_Stability and Calc_Global_Stability pair each entry with each exit, fit an arc,
 * and grow it with IncRadius. Each trial is sliced, given layers and weight, seeded by
 * NormalMethod and scored by the iterative Bishop routine. State is shared through GlobalVar: arc
 * is the current trial, Global selects the rule set, and scratch lists hold its slices; stored
 * arcs end sorted by lowest Bishop factor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using static AnalysisLibrary.Routines.Routines;

namespace AnalysisLibrary
{
    /// <summary>
    /// The constructor registers the instance in GlobalVar.SlopeDesign. IncRadius, GlobalDesign and
    /// both searches read the search settings back through that global rather than through this
    /// instance, so they follow whichever instance registered last.
    /// </summary>
    public class SlopeDesign
    {
        /// <summary>
        /// Fraction per step for the point generators. DefineInputPoints and
        /// DefineExitPoints(double) overwrite it with their percent argument divided by 100 before
        /// reading it, so the starting 0.2 is never used by them.
        /// </summary>
        private double _increment = 0.2;
        /// <summary>
        /// Stays null when the constructor returns early, and every analysis method dereferences it
        /// without a check.
        /// </summary>
        public SlopeStructure SlopeStructure;
        public Section Section { get; set; }
        /// <summary>
        /// Region objects that MakeRegions creates and DefineRegions outlines. DefineRegions adds
        /// them to GlobalVar.LayerData in a fixed order, so the index lookups in the stability
        /// routines mean 0 foundation, 1 leveling pad, 2 wall, 3 reinforced fill and 4 retained
        /// fill.
        /// </summary>
        public DSNLayerData Foundation;
        public DSNLayerData Wall { get; set; }
        public DSNLayerData LevelingPad { get; set; }
        public DSNLayerData ReinforcedFill;
        public DSNLayerData RetainedFill;
        /// <summary>
        /// Null unless SlopeStructure.SelectFill is set when MakeRegions runs.
        /// </summary>
        public DSNLayerData RockFill;
        /// <summary>
        /// Entry points on the upper ground line, filled by DefineInputPoints and walked in list
        /// order by both searches.
        /// </summary>
        public List<PointF> EnterPts;
        /// <summary>
        /// Exit points at the front, refilled in place by either DefineExitPoints overload. FacePts
        /// is filled only by the parameterless overload, one entry per exit point at the same
        /// index, and the compound search reads FacePts[j] beside ExitPts[j].
        /// </summary>
        public List<PointF> ExitPts;
        public List<PointF> FacePts;
        /// <summary>
        /// Step multiplier for IncRadius, which places the trial middle point arccounter ×
        /// SearchIncrements from the chord midpoint. Raising it by one grows the arc by one
        /// increment, and callers reset it for each new entry and exit pair.
        /// </summary>
        public int arccounter = 0;
        /// <summary>
        /// When non-zero, GlobalDesign copies this value into the current arc radius before its
        /// first trial.
        /// </summary>
        public double arcradius = 0.0;
        /// <summary>
        /// One-based index of the first entry point to analyse; 0 or less turns the entry filter
        /// off. SelectedInputTo is the matching one-based last index, and the Output pair works the
        /// same way on exit points.
        /// </summary>
        public int SelectedInput;
        public int SelectedOutput;
        public int SelectedInputTo;
        public int SelectedOutputTo;
        /// <summary>
        /// Radius limits read by IncRadius; a value of -1 or below disables each limit.
        /// </summary>
        public double SelectedRadiusMin;
        public double SelectedRadiusMax;
        /// <summary>
        /// Distance added per IncRadius step and per back-point step in the global search.
        /// GlobalDesign replaces a zero or negative value with 1.
        /// </summary>
        public double SearchIncrements = 0.0;
        public double PointIncrements = 0.0;

        /// <summary>
        /// Builds the SlopeStructure and its block face soil. It returns before touching anything
        /// when the section has no wall structure or the last one has no rows, which leaves
        /// SlopeStructure and Section null and GlobalVar.SlopeDesign holding whatever it held
        /// before.
        /// </summary>
        public SlopeDesign(Design design)
        {
            // Takes the last wall structure in the section; an empty WallStructures list gives null.
            WallStructure wallStructure = design.Section.WallStructures.LastOrDefault();

            if (wallStructure == null || wallStructure.WallRows.Count == 0)
            {
                return;
            }

            Section = design.Section;
            // IncRadius and both searches read their settings through this global, so it must
            // point at this instance before a search starts.
            GlobalVar.SlopeDesign = this;
            SlopeStructure = new SlopeStructure(design.WallStructure, design.Section.DesignMethod);
            // Fresh containers for stored slice sets. Slices keeps one list per accepted arc, and
            // each stored arc records its index in it.
            SlopeStructure.Slices = new List<List<Slices>>();
            SlopeStructure.SliceData = new List<Slices>();

            // Scratch slice lists shared through GlobalVar. CallBishop fills one of them for the
            // current arc, and the design loops copy and then clear it.
            GlobalVar.compoundslicedata = new List<Slices>();
            GlobalVar.globalslicedata = new List<Slices>();

            // An exact, case-sensitive comparison on the vendor name selects a face soil built
            // from fixed constants and the density of the second wall row, so this branch needs at
            // least two rows.
            if (GlobalVar.BlockVendor.CompanyName == "Envirolok")
            {
                SlopeStructure.BlockFace = new Soils(Util.Radians(34), Util.psf_kNm2(100), SlopeStructure.WallRows[1].Density_M, "Face", 0.3, 2.68);
            }
            else
            {
                // The face unit weight is the volume-weighted average of block density and
                // granular infill unit weight. Example: Concrete_Vol 0.6 at density 22 with
                // Granular_V 0.4 at Gamma 18 gives (13.2 + 7.2) / 1.0 = 20.4. The Count check
                // keeps index 1 valid.
                if (SlopeStructure.WallRows.Count > 1 && SlopeStructure.WallRows[1].Concrete_Vol > 0)
                {
                    SlopeStructure.BlockFace = new Soils(Util.Radians(30),
                                     SlopeStructure.WallRows[1].Intercept_M,
                                     (SlopeStructure.WallRows[1].Concrete_Vol * SlopeStructure.WallRows[1].Density_M + SlopeStructure.WallRows[1].Granular_V * SlopeStructure.SoilWedgeSoil.Gamma) / (SlopeStructure.WallRows[1].Concrete_Vol + SlopeStructure.WallRows[1].Granular_V),
                                     "Face", 0.4, 2.68);
                }
                else
                {
                    // With a single row or no concrete volume, the face takes the internal soil
                    // friction angle, zero cohesion and the first row density.
                    SlopeStructure.BlockFace = new Soils(SlopeStructure.InternalSoil.Phi,
                                                        Util.psf_kNm2(0),
                                                        SlopeStructure.WallRows[0].Density_M,
                                                        "Face", 0.3, 2.68);
                }
            }
        }

        /// <summary>
        /// Finds the wall row whose band contains an elevation. Rows are expected from highest
        /// BlockOrigin.Y at index 0 downwards: row i matches when the elevation lies between its
        /// own origin Y and that of row i-1. The loop does not stop at a match, so on a shared
        /// boundary the lower row wins; with origins at Y 2.0, 1.4 and 0.8, elevation 1.4 matches
        /// rows 1 and 2 and returns row 2. backPoint is the origin moved right by the row Length.
        /// </summary>
        public void FindBlockOrigin(double elevation, ref PointF origin, ref PointF backPoint)
        {
            for (int i = 1; i < SlopeStructure.WallRows.Count; i++)
            {
                if (elevation >= SlopeStructure.WallRows[i].BlockOrigin.Y && elevation <= SlopeStructure.WallRows[i - 1].BlockOrigin.Y)
                {
                    origin = SlopeStructure.WallRows[i].BlockOrigin;
                    backPoint = new PointF((float)(SlopeStructure.WallRows[i].BlockOrigin.X + SlopeStructure.WallRows[i].Length), SlopeStructure.WallRows[i].BlockOrigin.Y);
                }
            }
        }

        /// <summary>
        /// Builds exit points on the wall face, using vHeight as the course height to step up it.
        /// Gravity designs take the second row's height when there is more than one row, other
        /// designs read row 1 and so need two rows, and the vendor override takes row 0.
        /// </summary>
        public void DefineExitPoints()
        {
            // Throws an exception if there are no WallRow objects in the WallRows dataset
            double vHeight;
            if (GlobalVar.Gravity)
            {
                if (SlopeStructure.WallRows.Count > 1)
                {
                    vHeight = SlopeStructure.WallRows[1].Height_M;
                }
                else
                {
                    vHeight = SlopeStructure.WallRows[0].Height_M;
                }
            }
            else
            {
                vHeight = SlopeStructure.WallRows[1].Height_M;
            }

            if (GlobalVar.BlockVendor.CompanyName == "Envirolok")
            {
                vHeight = SlopeStructure.WallRows[0].Height_M;
            }

            // The lists are cleared rather than replaced, so any reference taken to them earlier
            // sees the new points.
            if (ExitPts is null)
            {
                ExitPts = new List<PointF>();
            }
            else
            {
                ExitPts.Clear();
            }

            if (FacePts is null)
            {
                FacePts = new List<PointF>();
            }
            else
            {
                FacePts.Clear();
            }

            // Gravity layout: one exit point per wall row, from the last row back to row 0. The
            // exit is the row origin when there is no face and the back of the block (origin X
            // plus Length) otherwise. The face point is the origin in both cases, so ExitPts and
            // FacePts stay the same length and index-aligned.
            if (GlobalVar.Gravity && GlobalVar.BlockVendor.CompanyName != "Envirolok")
            {
                for (int i = SlopeStructure.WallRows.Count - 1; i > -1; i--)
                {
                    PointF pt;
                    if (SlopeStructure.noFace)
                    {
                        pt = new PointF(SlopeStructure.WallRows[i].BlockOrigin.X, SlopeStructure.WallRows[i].BlockOrigin.Y);
                    }
                    else
                    {
                        pt = new PointF((float)(SlopeStructure.WallRows[i].BlockOrigin.X + SlopeStructure.WallRows[i].Length), SlopeStructure.WallRows[i].BlockOrigin.Y);
                    }

                    ExitPts.Add(pt);

                    PointF pt2 = new PointF(SlopeStructure.WallRows[i].BlockOrigin.X, SlopeStructure.WallRows[i].BlockOrigin.Y);

                    //Add exit shear Pt at top of concrete block face. If user specifies composite base shear type this shear pt will allow for check of composite shear force.
                    FacePts.Add(pt2);

                }
            }
            else
            {
                // The starting course is the embedment elevation divided by the course height,
                // rounded by Convert.ToInt32 to the nearest integer, with halves going to the even
                // neighbour. Example: Embed.Y 0.5 and vHeight 0.2 give 2.5, which rounds to 2; any
                // result below 1 is raised to 1.
                int firstCourse = Convert.ToInt32(SlopeStructure.GeoPts.Embed.Y / vHeight);

                if (firstCourse < 1)
                {
                    firstCourse = 1;
                }

                PointF origin = new PointF(0, 0);
                PointF backPoint = new PointF(0, 0);
                // The do-while adds at least one point. Example: vHeight 0.2, Ht 1.0 and
                // firstCourse 2 give elevations 0.4, 0.6 and 0.8, then stop because 5 × 0.2 is not
                // below 1.0. If the first elevation matches no row, the starting (0, 0) point is
                // added.
                int i = firstCourse;

                do
                {
                    // origin and backPoint carry over between passes, so an elevation with no matching
                    // row repeats the previous point.
                    FindBlockOrigin((i * vHeight), ref origin, ref backPoint);

                    if (SlopeStructure.noFace)
                    {
                        ExitPts.Add(origin);
                    }
                    else
                    {
                        ExitPts.Add(backPoint);
                    }

                    FacePts.Add(origin);

                    i++;
                } while (i * vHeight < SlopeStructure.Geometry.Ht);
            }
        }

        /// <summary>
        /// Compound search. Every entry point is paired with every exit point, an arc is fitted
        /// through the entry, the chord midpoint and the exit, and it is pushed one increment off
        /// the chord. CompoundDesign then keeps growing the arc and stores each scored trial in
        /// SlopeStructure.CompoundData. Requires MakeRegions to have run, since Wall and
        /// ReinforcedFill are written here, and filled EnterPts, ExitPts and FacePts, with FacePts
        /// at least as long as ExitPts.
        /// </summary>
        public void Calc_Compound_Stability(dSetProgessBar setProgressBar)
        {
            // Switches slicing, soil assignment and the Bishop routine to their compound rules;
            // the global search sets this back to true.
            GlobalVar.Global = false;

            // Clear the list of compound data
            SlopeStructure.CompoundData.Clear();

            // Assign the appropriate soils based on whether design is MSE or Reinforced Slope
            if (SlopeStructure.noFace)
            {
                // The wall region's soil is swapped here. Slices cut through the wall take
                // reinforced fill strength in a face-less design and the block face soil
                // otherwise.
                Wall.Soils = ReinforcedFill.Soils;
            }
            else
            {
                Wall.Soils = SlopeStructure.BlockFace;
            }

            int i = 0;
            int j = 0;
            List<Slices> sliceData = new List<Slices>();

            if (i > EnterPts.Count - 1)
            {
                i = EnterPts.Count - 1;
            }

            if (j > ExitPts.Count - 1)
            {
                j = ExitPts.Count - 1;
            }

            PointF MidPoint = new PointF((EnterPts[i].X + ExitPts[j].X) / 2, (EnterPts[i].Y + ExitPts[j].Y) / 2);
            GlobalVar.arc = new FailurePointData(EnterPts[i], MidPoint, ExitPts[j]);
            GlobalVar.arc.ID += 1;
            GlobalVar.arc.Point4 = FacePts[j];

            //----------- initial center coor ------------
            FindCenters(GlobalVar.arc.Point2);

            arccounter = 1;

            IncRadius(GlobalVar.SlopeDesign.SearchIncrements);

            do
            {
                // Progress is the X position of the current entry point as a percentage of the
                // entry span. Example: entries from X 2 to X 12 with the current one at 7 report
                // 50. Values above 100 are not sent to the callback.
                int progress = (int)(((EnterPts[i].X - EnterPts[0].X) / (EnterPts[EnterPts.Count - 1].X - EnterPts[0].X)) * 100);
                if (progress <= 100)
                {
                    setProgressBar(progress);
                }

                // A rejected entry index still walks j up to ExitPts.Count one step at a time. The
                // inner loop therefore ends without scoring anything, and the outer loop moves on
                // to the next entry.
                do
                {
                    //Check for user defined input and output points
                    if (GlobalVar.SlopeDesign.SelectedInput > 0)
                    {
                        if (i < GlobalVar.SlopeDesign.SelectedInput - 1)
                        {
                            j += 1;
                            continue;
                        }
                        else if (i > GlobalVar.SlopeDesign.SelectedInputTo - 1)
                        {
                            j += 1;
                            continue;
                        }
                    }
                    // Only zero-based exit indices SelectedOutput-1 through SelectedOutputTo-1 are
                    // scored. For example, SelectedOutput 3 with SelectedOutputTo 5 keeps j = 2, 3
                    // and 4.
                    if (GlobalVar.SlopeDesign.SelectedOutput > 0)
                    {
                        if (j < GlobalVar.SlopeDesign.SelectedOutput - 1)
                        {
                            j += 1;
                            continue;
                        }
                        else if (j > GlobalVar.SlopeDesign.SelectedOutputTo - 1)
                        {
                            j += 1;
                            continue;
                        }
                    }

                    // Fresh arc for this pair, with the chord midpoint as its middle point.
                    // Point4, the face point at this exit, later gives the flat base left of
                    // Point3 in GetBottomPoint and is matched against reinforcement elevations in
                    // CalcFaceResistance.
                    MidPoint = new PointF((EnterPts[i].X + ExitPts[j].X) / 2, (EnterPts[i].Y + ExitPts[j].Y) / 2);
                    GlobalVar.arc = new FailurePointData(EnterPts[i], MidPoint, ExitPts[j]);
                    GlobalVar.arc.ID += 1;

                    GlobalVar.arc.Point4 = FacePts[j];

                    // This FindCenters call records the chord midpoint and chord slope in the arc
                    // (AbMidPt and Angle). IncRadius reads them to step the middle point
                    // perpendicular to the chord, then replaces GlobalVar.arc with a copy fitted
                    // through the shifted point.
                    FindCenters(MidPoint);
                    IncRadius(GlobalVar.SlopeDesign.SearchIncrements);

                    sliceData.Clear();

                    // Refits through the arc's current middle point. When the center falls below
                    // the entry point, the pair is skipped without scoring.
                    if (!FindCenters(GlobalVar.arc.Point2))
                    {
                        j += 1;

                        continue;
                    }
                    CompoundDesign();

                    j += 1;
                    // Resets the step multiplier for the next pair; CompoundDesign starts from 2
                    // for its own steps.
                    arccounter = 1;

                } while (j < ExitPts.Count);

                i += 1;
                j = 0;
                arccounter = 1;

            } while (i < EnterPts.Count);

            // Sorts ascending by MinBishopFs, so CompoundData[0] holds the lowest Bishop factor
            // found. List.Sort is not stable, so arcs with equal factors may change order.
            SlopeStructure.CompoundData.Sort(delegate (FailurePointData p1, FailurePointData p2) { return p1.MinBishopFs.CompareTo(p2.MinBishopFs); });
        }
        /// <summary>
        /// Pull-out resistance of a reinforcement layer: 2 × length × depth × γ × tanφ from
        /// GlobalVar.LayerData[3] (the reinforced fill once DefineRegions has run), scaled by 0.9 /
        /// 1.5 and capped at ltds. Example: length 2, depth 3, γ 19 and φ 34° give 2·2·3·19·0.6745
        /// = 153.8, and 0.6 times that is 92.3; with ltds 50 the result is 50. A depth of 0 gives
        /// 0, and a negative depth throws.
        /// </summary>
        private double CalcPullout(double slht, double reinLength, double ltds)
        {
            if (slht < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(slht));
            }

            double capacity = 2 * reinLength * slht * GlobalVar.LayerData[3].Soils.Gamma * Math.Tan(GlobalVar.LayerData[3].Soils.Phi) * 0.9 / 1.5;
            if (capacity < ltds)
            {
                return capacity;
            }
            return ltds;
        }

        /// <summary>
        /// Adds up the slices from the start of the list whose base midpoint lies left of
        /// arc.Point3.X. Their total width and an accumulated weight come back through the refs.
        /// The scan expects slices ordered left to right, as CalculateSlices makes them, and at
        /// least one slice with its base midpoint at or right of Point3.X to end it.
        /// </summary>
        private static void CalcFace(ref double sumWidth, ref double sumVertical, List<Slices> sliceData)
        {
            int i = 0;
            double weight = 0;
            double width = 0;

            while (sliceData[i].MidBase.X < GlobalVar.arc.Point3.X)
            {
                width += sliceData[i].SliceWidth;

                for (int j = sliceData[i].LayerInfo.Count() - 1; j >= 0; j--)
                {
                    if (j == sliceData[i].LayerInfo.Count() - 1)
                    {
                        weight += sliceData[i].Weight;
                    }
                    else
                    {
                        weight += sliceData[i].Weight;
                    }
                }
                i++;
            }

            sumVertical = weight;
            sumWidth = width;
        }

        /// <summary>
        /// Shear capacity of the block face at the current arc. The first reinforcement layer in
        /// the list within 0.1 ft of the face point (arc.Point4) elevation supplies a connection
        /// capacity of normal × tan(PeakSlope1) + PeakIntercept1_M. The interface capacity uses the
        /// second wall row: length × Intercept_M + normal × tan(Slope). Example: length 0.5,
        /// intercept 10, normal 40 and tan(Slope) 0.7 give 5 + 28 = 33; a connection capacity of 25
        /// makes the result 25.
        /// </summary>
        private double CalcFaceResistance(double normal, double length)
        {
            double baseShear;
            double interfaceCapacity;
            double connectionCapacity = 0;

            foreach (Reinforcing vRein in SlopeStructure.Reinforcing)
            {
                if (Math.Abs(vRein.ReinOrigin.Y - GlobalVar.arc.Point4.Y) < Util.ft_mt(0.1))
                {
                    connectionCapacity = normal * Math.Tan(vRein.ConnRec.PeakSlope1) + vRein.ConnRec.PeakIntercept1_M;
                    break;
                }
            }

            // Global mode skips the base check below and returns the interface capacity, limited
            // by a positive connection capacity.
            if (GlobalVar.Global)
            {

                interfaceCapacity = length * SlopeStructure.WallRows[1].Intercept_M +
                         normal * Math.Tan(SlopeStructure.WallRows[1].Slope);
                if (connectionCapacity > 0)
                {
                    return Math.Min(connectionCapacity, interfaceCapacity);
                }
                return interfaceCapacity;

            }
            // A compound arc whose Point3 lies within 0.1 ft of zero elevation counts as a base
            // failure. The result is then the structure's base shear for its vertical load sum,
            // and normal and length play no part.
            if (GlobalVar.arc.Point3.Y < Util.ft_mt(0.1)) // base failure
            {

                // The two listed design methods feed the base shear with ResultData.SumV; every
                // other method uses SumVLRFD_Service.
                switch (Section.DesignMethod)
                {
                    case TDesignMethod.NCMA_09_3rd_Ed:
                    case TDesignMethod.AASHTO_17th_Ed:
                        baseShear = SlopeStructure.GetBaseShear(SlopeStructure.ResultData.SumV);
                        break;
                    default:
                        baseShear = SlopeStructure.GetBaseShear(SlopeStructure.ResultData.SumVLRFD_Service);
                        break;
                }

                return baseShear;
            }
            interfaceCapacity = length * SlopeStructure.WallRows[1].Intercept_M +
                     normal * Math.Tan(SlopeStructure.WallRows[1].Slope);

            // connectionCapacity stays 0 when no reinforcement sits at the face point. The
            // interface capacity is then used alone.
            if (connectionCapacity > 0)
            {
                return Math.Min(connectionCapacity, interfaceCapacity);
            }
            return interfaceCapacity;

        }

        /// <summary>
        /// Ordinary method of slices for the arc in GlobalVar.arc. k collects cohesion plus
        /// friction along the slice bases, s the driving weight component plus the seismic moment
        /// term, n the reinforcement pull-out, and l the face force in compound mode; the factor is
        /// (k + l) / s + n / s. It is written to arc.MinNormalFs only when it exceeds 0.001 and k
        /// exceeds 1; otherwise the arc's earlier value is returned. CallBishop runs this first
        /// because Bishop starts from arc.MinNormalFs.
        /// </summary>
        public double NormalMethod(double rotation, List<Slices> slicesData)
        {
            // Variables (l,m,n,s) slight deviation from PCSTABLE used to more accurately calculate the Factor of Safety when using Stabilized Mse Slopes.
            int i;
            int j;
            double length;
            double height;
            double weight;
            double k;
            double l = 0.0; // PCSTABLE DEVIATION
            double m = 0.0; // PCSTABLE DEVIATION
            double n = 0.0; // PCSTABLE DEVIATION
            double s = 0.0; // PCSTABLE DEVIATION
            double faceWidth = 0.0; // PCSTABLE DEVIATION
            double faceWeight = 0.0; // PCSTABLE DEVIATION
            double x = 0.0; // PCSTABLE DEVIATION
            double y;
            double z;
            double ak;
            double al;
            double am;
            double ao;
            double ap;
            double[] c = new double[4]; // PCSTABLE DEVIATION

            // initial values
            k = 0;
            l = 0;
            m = 0;
            n = 0;
            s = 0;
            faceWidth = 0;
            faceWeight = 0;

            foreach (Slices t in slicesData)
            {
                length = t.SliceWidth;
                height = t.MidTop.Y - t.MidBase.Y;
                weight = t.Weight;

                // Slices with no width or no height contribute nothing.
                if (length > 0 && height > 0)
                {
                    // Compound mode scores only slices whose left edge is at or right of
                    // arc.Point3.X. In this mode CalculateSlices steps slices up to Point3.X, so a
                    // slice edge can fall on it and match the equality test below.
                    if (!GlobalVar.Global)
                    {
                        if (t.Slice_pts[0].X >= GlobalVar.arc.Point3.X)
                        {
                            if (t.Slice_pts[0].X == GlobalVar.arc.Point3.X)
                            {
                                // The slice that starts exactly at Point3 triggers the face sums,
                                // which fill faceWidth and faceWeight.
                                CalcFace(ref faceWidth, ref faceWeight, slicesData);
                            }
                            else
                            {
                                // A surcharge acts on a slice only when the slice's left top
                                // corner is right of the band's start and its right top corner
                                // left of the band's end. The test is strict here and inclusive
                                // for the live and dead bands in the global branch. The load is
                                // intensity × slice width, so an intensity of 12 on a 0.5 wide
                                // slice adds 6. Dead loads also need the band's Y above the slice
                                // base midpoint, and the uniform load sums two bands of the same
                                // intensity.
                                t.QLiveWeight = t.Slice_pts[1].X > SlopeStructure.GeoPts.LLOffset.X && t.Slice_pts[2].X < SlopeStructure.GeoPts.LLWidth.X ? SlopeStructure.Geometry.LiveLoad * length : 0;
                                t.QLl2Weight = t.Slice_pts[1].X > SlopeStructure.GeoPts.LL2Offset.X && t.Slice_pts[2].X < SlopeStructure.GeoPts.LL2Width.X ? SlopeStructure.Geometry.LiveLoad2 * length : 0;
                                t.QDLWeight = SlopeStructure.GeoPts.DLOffset.Y > t.MidBase.Y && t.Slice_pts[1].X > SlopeStructure.GeoPts.DLOffset.X && t.Slice_pts[2].X < SlopeStructure.GeoPts.DLWidth.X ? SlopeStructure.Geometry.DeadLoad * length : 0;
                                t.QDL2Weight = SlopeStructure.GeoPts.DL2Offset.Y > t.MidBase.Y && t.Slice_pts[1].X > SlopeStructure.GeoPts.DL2Offset.X && t.Slice_pts[2].X < SlopeStructure.GeoPts.DL2Width.X ? SlopeStructure.Geometry.DeadLoad2 * length : 0;
                                t.QUniformWeight = t.Slice_pts[1].X > SlopeStructure.GeoPts.UniformOffset.X && t.Slice_pts[2].X < SlopeStructure.GeoPts.UniformWidth.X ? SlopeStructure.Geometry.UniformLoad * length : 0;
                                t.QUniformWeight += t.Slice_pts[1].X > SlopeStructure.GeoPts.UniformOffset2.X && t.Slice_pts[2].X < SlopeStructure.GeoPts.UniformWidth2.X ? SlopeStructure.Geometry.UniformLoad * length : 0;

                                weight += t.QLiveWeight + t.QLl2Weight + t.QDLWeight + t.QUniformWeight;
                            }

                            if (weight > 0)
                            {
                                // Seismic term: ak is the slice load times half of SeismicAm, and
                                // al is the lever arm (R − h/2·cosα)·cosα; ak·al/am, with am = R,
                                // goes into the driving sum. Example: R 10, h 4 and α 0.3 rad give
                                // al = (10 − 2·0.955)·0.955 = 7.73, so al / am = 0.773.
                                if (SlopeStructure.Seismic.SeismicOn)
                                {
                                    double totalQd = weight + t.QDLWeight + t.QDL2Weight + t.QUniformWeight;
                                    ak = totalQd * SlopeStructure.Seismic.SeismicAm / 2;
                                    al = (GlobalVar.arc.Radius - (height / 2 * Math.Cos(t.Alpha))) * Math.Cos(t.Alpha);
                                }
                                else
                                {
                                    ak = 0;
                                    al = 0;
                                }
                                am = GlobalVar.arc.Radius;
                                // A reinforcement layer acts on a slice when its origin Y lies in
                                // [left base Y, right base Y) and its end (origin X + Lngth) is
                                // right of the slice base midpoint. Only slices whose base rises
                                // to the right can therefore catch a layer, and every matching
                                // layer adds to n.
                                for (int h = 0; h < SlopeStructure.Reinforcing.Count; h++)
                                {
                                    if (SlopeStructure.Reinforcing[h].ReinOrigin.Y >= t.Slice_pts[0].Y && SlopeStructure.Reinforcing[h].ReinOrigin.Y < t.Slice_pts[3].Y && SlopeStructure.Reinforcing[h].ReinOrigin.X + SlopeStructure.Reinforcing[h].Lngth > t.MidBase.X)
                                    {

                                        i = h;

                                        x = rotation * t.Alpha;

                                        // z is the signed distance from the base midpoint to the
                                        // nearer end of the layer. Example: for a layer from X 1
                                        // to X 6, a midpoint at 2 gives z = 1 from the front end,
                                        // and a midpoint at 5 gives z = 1 from the back end.
                                        z = Math.Abs(t.MidBase.X - SlopeStructure.Reinforcing[i].ReinOrigin.X) < Math.Abs(SlopeStructure.Reinforcing[i].ReinOrigin.X + SlopeStructure.Reinforcing[h].Lngth - t.MidBase.X) ? t.MidBase.X - SlopeStructure.Reinforcing[i].ReinOrigin.X : SlopeStructure.Reinforcing[i].ReinOrigin.X + SlopeStructure.Reinforcing[h].Lngth - t.MidBase.X;

                                        y = CalcPullout(height, z, SlopeStructure.Reinforcing[i].Ltds);

                                        // The pull-out force is projected with cos(α −
                                        // rotation·α). CallBishop passes rotation 1, which makes
                                        // the cosine 1 and adds the full force; rotation 0 would
                                        // give cos α.
                                        n = n + y * Math.Cos(t.Alpha - x);
                                    }
                                }

                                if (!GlobalVar.Global)
                                {
                                    // With a face, slices whose base midpoint lies between the
                                    // face point and Point3 take the strength of LayerData[4] (the
                                    // retained fill) on t.Soil.
                                    if (!SlopeStructure.noFace)
                                    {
                                        if (t.MidBase.X > GlobalVar.arc.Point4.X && t.MidBase.X < GlobalVar.arc.Point3.X)
                                        {
                                            t.Soil.Phi = GlobalVar.LayerData[4].Soils.Phi;
                                            t.Soil.Coh = GlobalVar.LayerData[4].Soils.Coh;
                                            t.Soil.Gamma = GlobalVar.LayerData[4].Soils.Gamma;
                                        }
                                    }
                                    else
                                    {
                                        // Without a face, slices starting at or left of Point3
                                        // take the weaker of the connection strength and the
                                        // sliding strength of each reinforcement layer whose
                                        // origin is at or above Point3.Y minus 0.2. The comparison
                                        // uses the face strip width and weight from CalcFace.
                                        // Later matching layers overwrite earlier ones, so the
                                        // last one in the list decides.
                                        if (t.Slice_pts[1].X <= GlobalVar.arc.Point3.X)
                                        {
                                            foreach (Reinforcing vRein in SlopeStructure.Reinforcing)
                                            {
                                                if (vRein.ReinOrigin.Y + 0.2 >= GlobalVar.arc.Point3.Y)
                                                {
                                                    if ((faceWidth * vRein.ConnRec.PeakIntercept1_M + faceWeight *
                                                        Math.Tan(vRein.ConnRec.PeakSlope1)) <
                                                        (faceWidth * vRein.ShearRec.Intercept_M + faceWeight *
                                                        Math.Tan(Util.Radians(vRein.ShearRec.Slope))))
                                                    {
                                                        t.Soil.Phi = vRein.ConnRec.PeakSlope1;
                                                        t.Soil.Coh = vRein.ConnRec.PeakIntercept1_M;
                                                    }
                                                    else
                                                    {
                                                        t.Soil.Phi = vRein.ShearRec.Slope;
                                                        t.Soil.Coh = vRein.ShearRec.Intercept_M;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // The slice starting at Point3 is the face slice. It adds the face
                                // force to l instead of adding soil terms to k and s.
                                if (t.Slice_pts[1].X == GlobalVar.arc.Point3.X && !GlobalVar.Global)
                                {
                                    // At zero elevation, the passive coefficient (1 + sinφ)/(1 −
                                    // sinφ) of the foundation soil (LayerData[0]) applies, and j =
                                    // 1 takes the leveling pad friction. Above zero elevation
                                    // there is no passive term, and j = 2 takes the wall. Example:
                                    // φ 30° gives 1.5 / 0.5 = 3, and with γ 18 and Embed 0.6, ap =
                                    // 0.5·18·0.36·3 = 9.72.
                                    if (GlobalVar.arc.Point3.Y == 0.0f)
                                    {
                                        if (SlopeStructure.Geometry.LpThickness == 0.0)
                                        {
                                            ao = (1 + Math.Sin(GlobalVar.LayerData[0].Soils.Phi)) / (1 - Math.Sin(GlobalVar.LayerData[0].Soils.Phi));
                                        }
                                        else
                                        {
                                            ao = (1 + Math.Sin(GlobalVar.LayerData[0].Soils.Phi)) / (1 - Math.Sin(GlobalVar.LayerData[0].Soils.Phi));
                                        }
                                        j = 1;
                                    }
                                    else
                                    {
                                        ao = 0;
                                        j = 2;
                                    }
                                    ap = 0.5 * GlobalVar.LayerData[0].Soils.Gamma * Util.Square(SlopeStructure.Geometry.Embed) * ao;
                                    c[0] = faceWidth * GlobalVar.LayerData[j].Soils.Coh + faceWeight * Math.Tan(GlobalVar.LayerData[j].Soils.Phi) + ap;

                                    // Without a face, the force is c[0] alone: c[2] = 0, so c[3] =
                                    // c[0]. With a face, both components are set to the fixed
                                    // Util.ppf_knm(200) value, which gives an angle of atan(1) =
                                    // π/4 and a magnitude √2 times that value.
                                    if (SlopeStructure.noFace)
                                    {
                                        c[1] = 0;
                                        c[2] = 0;
                                    }
                                    else 
                                    {
                                        c[0] = Util.ppf_knm(200d);
                                        c[1] = Util.ppf_knm(200d);
                                        if (c[0] > 0)
                                        {
                                            c[2] = Math.Atan(c[1] / c[0]);
                                        }
                                        else
                                        {
                                            c[2] = Math.PI / 2;
                                        }
                                    }

                                    c[3] = Math.Sqrt(Util.Square(c[0]) + Util.Square(c[1]));

                                    // The face force is projected onto the slice base with cos(α −
                                    // c[2]); a face-less force of 50 on α 0.2 adds 49.0.
                                    l = l + c[3] * Math.Cos(t.Alpha - c[2]);

                                    m = m + faceWeight * SlopeStructure.Seismic.SeismicAm / 2 * al / am;
                                }
                                else
                                {
                                    // Soil terms use the first layer SetLayerDataToSlices recorded
                                    // for the slice. Example: c 5, width 0.5, ru 0, W 20, α 0.3
                                    // and φ 30° add 2.5 + 20·0.955·0.577 = 13.53 to k and 20·0.296
                                    // = 5.91 to s.
                                    k = k + t.LayerInfo[0].SoilLayer.Coh * length + (1 - t.ru) * weight * Math.Cos(t.Alpha) * Math.Tan(t.LayerInfo[0].SoilLayer.Phi);
                                    s = s + weight * Math.Sin(t.Alpha) + ak * al / am;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Global mode scores every slice, and the live and dead bands here include
                        // their end points.
                        t.QLiveWeight = t.Slice_pts[1].X >= SlopeStructure.GeoPts.LLOffset.X && t.Slice_pts[2].X <= SlopeStructure.GeoPts.LLWidth.X ? SlopeStructure.Geometry.LiveLoad * length : 0;
                        t.QLl2Weight = t.Slice_pts[1].X >= SlopeStructure.GeoPts.LL2Offset.X && t.Slice_pts[2].X <= SlopeStructure.GeoPts.LL2Width.X ? SlopeStructure.Geometry.LiveLoad2 * length : 0;
                        t.QDLWeight = SlopeStructure.GeoPts.DLOffset.Y > t.MidBase.Y && t.Slice_pts[1].X >= SlopeStructure.GeoPts.DLOffset.X && t.Slice_pts[2].X <= SlopeStructure.GeoPts.DLWidth.X ? SlopeStructure.Geometry.DeadLoad * length : 0;
                        t.QDL2Weight = SlopeStructure.GeoPts.DL2Offset.Y > t.MidBase.Y && t.Slice_pts[1].X >= SlopeStructure.GeoPts.DL2Offset.X && t.Slice_pts[2].X <= SlopeStructure.GeoPts.DL2Width.X ? SlopeStructure.Geometry.DeadLoad2 * length : 0;
                        t.QUniformWeight = t.Slice_pts[1].X > SlopeStructure.GeoPts.UniformOffset.X && t.Slice_pts[2].X < SlopeStructure.GeoPts.UniformWidth.X ? SlopeStructure.Geometry.UniformLoad * length : 0;
                        t.QUniformWeight += t.Slice_pts[1].X > SlopeStructure.GeoPts.UniformOffset2.X && t.Slice_pts[2].X < SlopeStructure.GeoPts.UniformWidth2.X ? SlopeStructure.Geometry.UniformLoad * length : 0;



                        // With seismic load on, the surcharges enter only through the seismic
                        // force ak and are not added to the weight used for friction and driving.
                        // Without seismic load they are added to that weight.
                        if (SlopeStructure.Seismic.SeismicOn)
                        {
                            double totalQd = weight + t.QDLWeight + t.QDL2Weight + t.QUniformWeight;
                            ak = totalQd * SlopeStructure.Seismic.SeismicAm / 2;
                            al = (GlobalVar.arc.Radius - (height / 2 * Math.Cos(t.Alpha))) * Math.Cos(t.Alpha);
                        }
                        else
                        {
                            weight += t.QLiveWeight + t.QLl2Weight + t.QDLWeight + t.QUniformWeight;
                            ak = 0;
                            al = 0;
                        }

                        am = GlobalVar.arc.Radius;

                        if (!SlopeStructure.noRein)
                        {
                            //Check if slice is within length of reinforcement
                            for (int h = 0; h < SlopeStructure.Reinforcing.Count; h++)
                            {
                                if (SlopeStructure.Reinforcing[h].ReinOrigin.Y >= t.Slice_pts[0].Y && SlopeStructure.Reinforcing[h].ReinOrigin.Y < t.Slice_pts[3].Y && SlopeStructure.Reinforcing[h].ReinOrigin.X + SlopeStructure.Reinforcing[h].Lngth > t.MidBase.X)
                                {

                                    i = h;

                                    x = rotation * t.Alpha;

                                    z = Math.Abs(t.MidBase.X - SlopeStructure.Reinforcing[i].ReinOrigin.X) < Math.Abs(SlopeStructure.Reinforcing[i].ReinOrigin.X + SlopeStructure.Reinforcing[h].Lngth - t.MidBase.X) ? t.MidBase.X - SlopeStructure.Reinforcing[i].ReinOrigin.X : SlopeStructure.Reinforcing[i].ReinOrigin.X + SlopeStructure.Reinforcing[h].Lngth - t.MidBase.X;

                                    y = CalcPullout(height, z, SlopeStructure.Reinforcing[i].Ltds);

                                    n = n + y * Math.Cos(t.Alpha - x);

                                }
                            }
                        }

                        // Slices without a layer add nothing here; the compound branch reads
                        // LayerInfo[0] without this check.
                        if (t.LayerInfo.Count != 0)
                        {
                            k = k + t.LayerInfo[0].SoilLayer.Coh * length +
                                (1.0 - t.ru) * weight * Math.Cos(t.Alpha) * Math.Tan(t.LayerInfo[0].SoilLayer.Phi);

                            s = s + weight * Math.Sin(t.Alpha) + ak * al / am;
                        }
                    }
                }
            }

            // A negative resisting sum is floored at 0, and a negative driving sum is replaced by
            // 0.001, which makes the factor large instead of negative.
            if (k < 0.0)
            {
                k = 0.0;
            }

            if (s < 0.0)
            {
                s = 0.001;
            }

            try
            {
                // Example: k 40, l 0, n 10 and s 25 give 1.6 + 0.4 = 2.0, which is stored and
                // returned.
                if ((k + l) / s + n / s > 0.001)
                {
                    if (k > 1d)
                    {
                        GlobalVar.arc.MinNormalFs = (k + l) / s + n / s;
                        return GlobalVar.arc.MinNormalFs;
                    }
                }
            }
            catch
            {
            }
            return GlobalVar.arc.MinNormalFs;
        }


        /// <summary>
        /// Iterative Bishop factor for the current arc, seeded with arc.MinNormalFs. Each pass
        /// recomputes every slice's resisting and driving terms with the previous factor inside
        /// m_alpha, then averages the new factor with the previous one. The loop stops when two
        /// passes differ by 0.01 or less, or when the factor drops to 0 or below. The early returns
        /// (too many passes, a slice without layers, a non-positive driving sum) leave the arc's
        /// stored values untouched. A seed of 0 skips the loop, and 0 is stored.
        /// </summary>
        private double Bishop(double rotation, List<Slices> slicesData)
        {
            double sumV = 0;
            double drivingSum = 0;
            double reinforcementSum = 0;
            double l = 0;
            double length;
            double malpha;
            double tanPhi = 0;
            double k;
            double n = 0;
            double s = 0;
            double faceResistance = 0;
            double sumK = 0;
            double faceWidth = 0;
            double faceWeight = 0;
            double funcResFs = GlobalVar.arc.MinNormalFs;
            double previousFs = 0;

            int iterationMaxIndex = 0;
            while (Math.Abs(funcResFs - previousFs) > 0.01 && funcResFs > 0.0)
            {
                // After 21 passes the current estimate is returned as it is, without storing it on
                // the arc.
                if (iterationMaxIndex > 20)
                {
                    return funcResFs;
                }

                previousFs = funcResFs;
                sumV = 0;
                drivingSum = 0;
                reinforcementSum = 0;
                l = 0;
                faceResistance = 0;
                sumK = 0;
                faceWeight = 0;
                faceWidth = 0;

                // Ensures that in compound mode only the first slice at or past Point3 in each
                // pass sets the face resistance.
                bool listboolean = false;

                foreach (Slices t in slicesData)
                {

                    // A slice with no layer ends the whole calculation with -1, before anything is
                    // written to the arc.
                    if (t.LayerInfo.Count == 0)
                    {
                        return -1;
                    }

                    // fm is a fixed trial factor for this first m_alpha. The branches below
                    // recompute it with the current estimate previousFs.
                    double fm = 1.5;

                    malpha = Calculate_malpha(t, fm);


                    // The face strip: widths and positive weights of compound slices starting at
                    // or left of Point3, including the slice that starts exactly there. They are
                    // gathered in list order, so the strip is complete by the time the face slice
                    // is reached.
                    if (t.Slice_pts[1].X <= GlobalVar.arc.Point3.X && !GlobalVar.Global)
                    {
                        faceWidth = faceWidth + t.SliceWidth;
                        if (t.Weight > 0)
                            faceWeight = faceWeight + t.Weight;
                    }
                    //Skip the slice if it is entirely located to the left of the failure arc
                    if (t.Slice_pts[1].X < GlobalVar.arc.Point3.X)
                    {
                        continue;
                    }

                    k = 0;
                    double weight;
                    weight = t.Weight;
                    double height1 = t.MidTop.Y - t.MidBase.Y;
                    length = t.SliceWidth;

                    if (weight < 0)
                    {
                        continue;
                    }

                    // In this method k is the horizontal seismic force (also stored in t.QHoriz),
                    // n its lever arm and s the arc radius, so k·n/s is the seismic moment divided
                    // by R. These names mean different things here than in NormalMethod.
                    if (SlopeStructure.Seismic.SeismicOn)
                    {
                        double totalQd = weight + t.QDLWeight + t.QDL2Weight + t.QUniformWeight;
                        k = totalQd * SlopeStructure.Seismic.FKh_global;
                        t.QHoriz = k;
                        n = (GlobalVar.arc.Radius - (height1 / 2 * Math.Cos(t.Alpha))) * Math.Cos(t.Alpha);
                    }
                    else
                    {
                        k = 0;
                        n = 0;
                    }
                    s = GlobalVar.arc.Radius;
                    tanPhi = Math.Tan(t.LayerInfo[0].SoilLayer.Phi);
                    // Reinforcement crossing the slice base uses the same band test as
                    // NormalMethod, but z here is the length from the base midpoint to the back
                    // end of the layer. Without seismic load, the overburden depth is the slice
                    // top minus the layer elevation, and a layer above the slice top gives no
                    // force. Example: MidTop.Y 5 with a layer at 3 uses depth 2, and Ltds is
                    // scaled by Rc before the cap.
                    if (!SlopeStructure.noRein)
                    {
                        //Check if slice is within length of reinforcement
                        for (int h = 0; h < SlopeStructure.Reinforcing.Count; h++)
                        {
                            if (SlopeStructure.Reinforcing[h].ReinOrigin.Y >= t.Slice_pts[0].Y && SlopeStructure.Reinforcing[h].ReinOrigin.Y < t.Slice_pts[3].Y && SlopeStructure.Reinforcing[h].ReinOrigin.X + SlopeStructure.Reinforcing[h].Lngth > t.MidBase.X)
                            {
                                int i = h;
                                double x = rotation * t.Alpha;
                                double z = SlopeStructure.Reinforcing[i].ReinOrigin.X + SlopeStructure.Reinforcing[h].Lngth - t.MidBase.X;
                                double y;
                                if (SlopeStructure.Seismic.SeismicOn)
                                {
                                    y = CalcPullout(height1, z, SlopeStructure.Reinforcing[i].Ltds * SlopeStructure.Reinforcing[i].Rc);
                                }
                                else
                                {
                                    if (t.MidTop.Y - SlopeStructure.Reinforcing[i].ReinOrigin.Y >= 0)
                                    {
                                        y = CalcPullout(
                                            (t.MidTop.Y - SlopeStructure.Reinforcing[i].ReinOrigin.Y), z,
                                            SlopeStructure.Reinforcing[i].Ltds * SlopeStructure.Reinforcing[i].Rc);
                                    }
                                    else
                                    {
                                        y = 0;
                                    }
                                }
                                //If Baskets modify Tmax to 2 times the resistance for reinforcements less than 4 feet.
                                if (ReturnValueBaskets() && z < Util.ft_mt(4))
                                {
                                    // Util.ft_mt(4) is about 1.22 m, so an embedment of 1.0 m
                                    // doubles the force.
                                    y *= 2;
                                }

                                // When AASHTOMethod is set, the projected force y·cos(α − x) adds
                                // straight to the resisting side. Otherwise the force is split.
                                // Its part y·cos(α − x) goes into l, which is taken off the
                                // driving sum, and y·sin(x)·tanφ / (F·cosα + sinα·tanφ) goes into
                                // reinforcementSum, which is subtracted from the resisting sum.
                                if (SlopeStructure.AASHTOMethod)
                                {
                                    reinforcementSum = reinforcementSum + y * Math.Cos(t.Alpha - x);
                                }
                                else
                                {
                                    reinforcementSum = reinforcementSum + y * Math.Sin(x) * tanPhi / (previousFs * Math.Cos(t.Alpha) + Math.Sin(t.Alpha) * tanPhi);
                                    l = l + y * Math.Cos(t.Alpha - x);
                                }
                            }
                        }
                    }

                    //if this is the global Stability model 
                    if (GlobalVar.Global)
                    {
                        if (t.LayerInfo[0].SoilLayer.SoilZone == "Face")
                        {
                            faceResistance += CalcFaceResistance(t.Weight * (1 - SlopeStructure.Seismic.FKvext), t.SliceWidth);
                            tanPhi = Math.Tan(t.LayerInfo[0].SoilLayer.Phi);
                            // m_alpha = cosα + sinα·tanφ / F, with the previous factor as F.
                            // Example: α 0.3, φ 30° and F 1.5 give 0.955 + 0.296·0.577/1.5 =
                            // 1.069.
                            malpha = Math.Cos(t.Alpha) + Math.Sin(t.Alpha) * tanPhi / previousFs;

                            if (SlopeStructure.Seismic.SeismicOn)
                            {
                                double totalQd = weight + t.QDLWeight + t.QDL2Weight + t.QUniformWeight;
                                drivingSum = drivingSum + totalQd * (1 - SlopeStructure.Seismic.FKvext) * Math.Sin(t.Alpha) + k * n / s;
                            }
                            else
                            {
                                drivingSum = drivingSum + (weight + t.QLiveWeight + t.QLl2Weight + t.QDLWeight + t.QUniformWeight) * Math.Sin(t.Alpha) + k * n / s;
                            }

                            sumK = sumK + t.LayerInfo[0].SoilLayer.Coh * length / malpha * s;
                        }
                        else
                        {
                            tanPhi = Math.Tan(t.LayerInfo[0].SoilLayer.Phi);
                            malpha = Math.Cos(t.Alpha) + Math.Sin(t.Alpha) * tanPhi / previousFs;

                            if (this.SlopeStructure.Seismic.SeismicOn)
                            {
                                double totalQd = weight + t.QDLWeight + t.QDL2Weight + t.QUniformWeight;

                                // Bishop base term (c·b + (1 − ru)·N·tanφ)/m_alpha. Example: c 5,
                                // b 0.5, ru 0, N 20 and m_alpha 1.069 give (2.5 + 11.55)/1.069 =
                                // 13.14.
                                sumV = sumV + (t.LayerInfo[0].SoilLayer.Coh * (
                                                  length) + (1 - t.ru) *
                                              (totalQd * (1 - SlopeStructure.Seismic.FKvext)) *
                                              tanPhi) / malpha;
                                drivingSum = drivingSum + totalQd * Math.Sin(t.Alpha) + k * n / s;
                            }
                            else
                            {
                                sumV = sumV + (t.LayerInfo[0].SoilLayer.Coh * (
                                                                          length) + (1 - t.ru) *
                                                                      (weight + t.QLiveWeight + t.QLl2Weight +
                                                                       t.QDLWeight) * tanPhi) / malpha;
                                drivingSum = drivingSum +
                                                  (weight + t.QLiveWeight + t.QLl2Weight + t.QDLWeight + t.QUniformWeight) *
                                                  Math.Sin(t.Alpha) + k * n / s;
                            }
                            sumK = sumK + t.LayerInfo[0].SoilLayer.Coh * length / malpha * s;
                        }
                    }
                    //This is a compound stability analysis
                    else
                    {
                        //Reached Face @ Failure arc hard-coded line,  calc face resistance once
                        if (t.Slice_pts[0].X <= GlobalVar.arc.Point3.X)
                        {
                            CalcFaceResistance(faceWeight, faceWidth);
                        }

                        // The first slice at or right of Point3 in a pass is the face slice. It
                        // sets faceResistance from the face strip collected so far and adds no
                        // soil resistance or driving of its own.
                        if (t.Slice_pts[1].X >= GlobalVar.arc.Point3.X && !listboolean)
                        {
                            listboolean = true;
                            double soilK;
                            if (SlopeStructure.noFace)
                            {
                                // Face-less design: the passive term p uses (1 + sinφ)/(1 − sinφ)
                                // of LayerData[0] only when Point3 sits exactly at zero elevation.
                                // The face resistance is then the smaller strip capacity, computed
                                // with the strengths of LayerData[3] and of LayerData[0], plus p.
                                // Example: width 1 and weight 30 give 30·tan34° = 20.2 with c 0
                                // and φ 34°, or 5 + 30·tan30° = 22.3 with c 5 and φ 30°, so 20.2 +
                                // p is used.
                                if (GlobalVar.arc.Point3.Y == 0)
                                {
                                    soilK = (1 + Math.Sin(GlobalVar.LayerData[0].Soils.Phi)) / (1 - Math.Sin(GlobalVar.LayerData[0].Soils.Phi));
                                }
                                else
                                {
                                    soilK = 0;
                                }
                                double p = 0.5 * GlobalVar.LayerData[0].Soils.Gamma *
                                    Util.Square(this.SlopeStructure.Geometry.Embed) * soilK;

                                // force on failure arc for top of wall failure is the smaller of two equations;

                                var reinForceEq = faceWidth * GlobalVar.LayerData[3].Soils.Coh +
                                         faceWeight * Math.Tan(GlobalVar.LayerData[3].Soils.Phi) + p;
                                var retainedEq = faceWidth * GlobalVar.LayerData[0].Soils.Coh +
                                         faceWeight * Math.Tan(GlobalVar.LayerData[0].Soils.Phi) + p;

                                faceResistance = Math.Min(reinForceEq, retainedEq);
                            }
                            else
                            {
                                // With a face, the passive term applies when Point3 is within 0.1
                                // ft of zero elevation, and it is added to CalcFaceResistance for
                                // the strip's weight and width.
                                if (GlobalVar.arc.Point3.Y < Util.ft_mt(0.1))
                                {
                                    soilK = (1 + Math.Sin(GlobalVar.LayerData[0].Soils.Phi)) / (1 - Math.Sin(GlobalVar.LayerData[0].Soils.Phi));
                                }
                                else
                                {
                                    soilK = 0;
                                }

                                double p = 0.5 * GlobalVar.LayerData[0].Soils.Gamma * Util.Square(SlopeStructure.Geometry.Embed) * soilK;
                                faceResistance = CalcFaceResistance(faceWeight, faceWidth) + p;
                            }
                        }
                        else
                        {
                            // Slices past the face slice: with seismic load on, the normal force
                            // uses the dead and uniform loads reduced by the vertical factor;
                            // otherwise it uses all surcharges. The same force feeds both friction
                            // and driving.
                            tanPhi = Math.Tan(t.LayerInfo[0].SoilLayer.Phi);
                            malpha = Math.Cos(t.Alpha) + Math.Sin(t.Alpha) * tanPhi / previousFs;
                            double weightNormal = 0;

                            if (SlopeStructure.Seismic.SeismicOn)
                            {
                                weightNormal = (weight + t.QDLWeight + t.QDL2Weight + t.QUniformWeight) * (1 - SlopeStructure.Seismic.FKvext);
                            }
                            else
                            {
                                weightNormal = (weight + t.QLiveWeight + t.QLl2Weight + t.QDLWeight + t.QUniformWeight);
                            }
                            sumV = sumV + (t.LayerInfo[0].SoilLayer.Coh * (length) + (1 - t.ru) * (weightNormal) * tanPhi) / malpha;
                            drivingSum = drivingSum + weightNormal * Math.Sin(t.Alpha) + k * n / s;

                            sumK = sumK + t.LayerInfo[0].SoilLayer.Coh * (length) / malpha * s;
                        }
                    }

                }
                if (sumV < 0)
                {
                    sumV = 0;
                }

                // A driving sum of zero or less returns 0 without writing anything to the arc.
                if (drivingSum <= 0)
                {
                    return 0;
                }

                // If l exceeds the driving sum or the previous factor is negative, the factor is
                // pinned at the sentinel 10000. That equals previousFs, so the loop ends.
                // Otherwise the new estimate is averaged with the previous one, which damps swings
                // between passes. Example: previous 1.5 and new 1.3 give 1.4 for the next pass.
                if (SlopeStructure.AASHTOMethod)
                {
                    if (l > drivingSum || previousFs < 0)
                    {
                        previousFs = 10000;
                        funcResFs = previousFs;
                    }
                    else
                    {
                        funcResFs = (sumV + reinforcementSum + faceResistance) / drivingSum;
                        funcResFs = (funcResFs + previousFs) / 2;
                    }

                    // A negative estimate is replaced by 10 % more than the previous factor, which
                    // keeps the loop running.
                    if (funcResFs < 0)
                    {
                        funcResFs = previousFs * 1.1;
                    }

                    iterationMaxIndex += 1;
                }
                else
                {
                    // With the other methods, a positive l larger than the driving sum pins the
                    // sentinel 10000, and a zero net driving sum gives -1 before the averaging
                    // step.
                    if (l > 0 && l > drivingSum)
                    {
                        previousFs = 10000;
                        funcResFs = previousFs;
                    }
                    else
                    {
                        try
                        {
                            if (drivingSum - l == 0)
                            {
                                funcResFs = -1;
                            }
                            else
                            {
                                funcResFs = (sumV - reinforcementSum + faceResistance) / (drivingSum - l);
                            }
                        }
                        catch
                        {
                            funcResFs = -1;
                        }

                        funcResFs = (funcResFs + previousFs) / 2;
                    }

                    if (funcResFs < 0)
                    {
                        funcResFs = previousFs * 1.1000000238418579;
                    }

                    iterationMaxIndex += 1;
                }
            }


            // Results are kept only for a factor above 0.001 with a resisting sum above 1;
            // otherwise the factor becomes 0. The moments are the force sums times s, which holds
            // the arc radius once any slice has been scored.
            if (funcResFs > 0.001 && sumV > 1)
            {

                GlobalVar.arc.SCli = sumK;

                if (SlopeStructure.AASHTOMethod)
                {
                    GlobalVar.arc.SResisting = (sumV + reinforcementSum + faceResistance) * s;
                    GlobalVar.arc.SDriving = drivingSum * s;
                    GlobalVar.arc.STa = l;
                    GlobalVar.arc.STb = reinforcementSum;
                }
                else
                {
                    GlobalVar.arc.SResisting = (sumV + reinforcementSum + faceResistance) * s;
                    GlobalVar.arc.SDriving = drivingSum * s;
                    GlobalVar.arc.STa = l;
                    GlobalVar.arc.STb = reinforcementSum;
                }

            }
            else
            {
                funcResFs = 0;
            }

            // The design loops and the final sorts read this value, so it is the score each stored
            // arc carries.
            GlobalVar.arc.MinBishopFs = funcResFs;

            return funcResFs;

        }

        private double CalcA1(Slices t)
        {
            double surcharge = 0;
            double dynamicForce = 0;
            double uniformload = t.QLiveWeight + t.QLl2Weight + t.QDLWeight + t.QUniformWeight;
            return (t.Weight * (1 - SlopeStructure.Seismic.FKvext) + surcharge * Math.Cos(t.Beta) + uniformload * Math.Cos(dynamicForce)) * Math.Sin(t.Alpha);
        }

        private double CalcA2(Slices t)
        {
            double surcharge = 0;
            double dynamicForce = 0;
            double uniformload = t.QLiveWeight + t.QLl2Weight + t.QDLWeight + t.QUniformWeight;
            return (surcharge * Math.Sin(t.Beta) + uniformload * Math.Sin(dynamicForce)) *
                    (Math.Cos(t.Alpha) - t.Centroid / GlobalVar.arc.Radius);
        }

        private double CalcA3(Slices t)
        {
            return SlopeStructure.Seismic.FKhext * t.Weight * (Math.Cos(t.Alpha) - t.Centroid / GlobalVar.arc.Radius);
        }

        private double CalcNormalPrime(Slices t, double malpha)
        {
            double surcharge = 0;
            double dynamicForce = 0;
            double uniformLoad = t.QLiveWeight + t.QLl2Weight + t.QDLWeight + t.QUniformWeight;
            double vVert = 0;
            double fm = 1.5;

            return 1 / malpha * (t.Weight * (1 - SlopeStructure.Seismic.FKvext) -
                                 t.LayerInfo[0].SoilLayer.Coh * Math.Sin(t.Alpha) / fm - surcharge * Math.Cos(t.Alpha) +
                                 dynamicForce * Math.Cos(t.Beta) + uniformLoad * Math.Cos(vVert));
        }

        /// <summary>
        /// cosα·(1 + tanα·tanφ/fm), the same value as cosα + sinα·tanφ/fm, using the slice's first
        /// layer; Bishop checks that a layer exists before calling it. Example: α 0.3, φ 30° and fm
        /// 1.5 give 1.069.
        /// </summary>
        private double Calculate_malpha(Slices t, double fm)
        {
            return Math.Cos(t.Alpha) * (1 + Math.Tan(t.Alpha) * Math.Tan(t.LayerInfo[0].SoilLayer.Phi) / fm);

        }

        private double CalcMomentDriving(Slices t, double radius, double wt, ref double sumsm)
        {
            double vDynForce = 0;
            double FKh = SlopeStructure.Seismic.FKhext;
            double FKv = SlopeStructure.Seismic.FKvext;
            double vAngle = t.Beta;
            double vAngle1 = 0;
            double q = 0;
            double height = t.MidTop.Y - t.MidBase.Y;
            double vFsArc = 1.5;
            sumsm = sumsm + (t.LayerInfo[0].SoilLayer.Coh + wt * Math.Tan(t.LayerInfo[0].SoilLayer.Phi)) / vFsArc;

            return (wt * (1 - FKv) + vDynForce * Math.Cos(vAngle) + q * Math.Cos(vAngle1)) * Math.Sin(t.Alpha) -
                   sumsm -
                   (vDynForce * Math.Sin(vAngle) + q * Math.Sin(vAngle1)) *
                   (Math.Cos(t.Alpha) - height / radius) +
                   FKh * wt * (Math.Cos(t.Alpha) - t.Centroid / radius);
        }

        /// <summary>
        /// Highest surface above X. Each region's FaceLine segments, up to but not including its
        /// last one, that span vpt with StartPt.X &lt; vpt ≤ EndPt.X are interpolated, and the
        /// largest Y is kept. Vertical segments never pass the span test, so the division is never
        /// by zero. Returns -100 when no segment spans vpt. Example: segment (0,2)–(4,4) at vpt 1
        /// gives 2.5.
        /// </summary>
        private static double GetTopPoint(double vpt)
        {
            double gtCoor = -100;

            foreach (DSNLayerData vLayer in GlobalVar.LayerData)
            {
                if (vLayer.FaceLine is null)
                {
                    continue;
                }

                for (int i = 0; i < vLayer.FaceLine.Count - 1; i++)
                {
                    if (!(vpt > vLayer.FaceLine[i].StartPt.X))
                    {
                        continue;
                    }

                    if (!(vpt <= vLayer.FaceLine[i].EndPt.X))
                    {
                        continue;
                    }

                    var gtTemp = vLayer.FaceLine[i].StartPt.Y +
                                 (vLayer.FaceLine[i].EndPt.Y - vLayer.FaceLine[i].StartPt.Y) *
                                 (vpt - vLayer.FaceLine[i].StartPt.X) /
                                 (vLayer.FaceLine[i].EndPt.X - vLayer.FaceLine[i].StartPt.X);

                    if (gtCoor < gtTemp)
                    {
                        gtCoor = gtTemp;
                    }
                }
            }

            return gtCoor;
        }

        /// <summary>
        /// Base of a slice edge. In global mode, or right of Point3 in compound mode, it is the
        /// lower intersection of the vertical at vpt with the arc circle, centerY − √(R² − dx²); a
        /// vertical that misses the circle gets the center Y. Example: center (5,10), R 8 and vpt 1
        /// give 10 − √48 = 3.07. Left of Point3 in compound mode the base is flat at the face
        /// point's elevation, Point4.Y.
        /// </summary>
        private static double GetBottomPoint(double vpt)
        {
            double vYCoor;

            if (GlobalVar.Global || vpt > GlobalVar.arc.Point3.X)
            {
                try
                {
                    double dxSquared = Util.Square(GlobalVar.arc.CenterPt.X - vpt);
                    double radiusSquared = Util.Square(GlobalVar.arc.Radius);
                    double vReturn = GlobalVar.arc.CenterPt.Y - Math.Sqrt(radiusSquared - dxSquared);
                    vYCoor = radiusSquared - dxSquared >= 0 ? vReturn : GlobalVar.arc.CenterPt.Y;
                }
                catch
                {
                    vYCoor = -1;
                }
            }
            else
            {
                vYCoor = GlobalVar.arc.Point4.Y;
            }

            return vYCoor;
        }

        /// <summary>
        /// Ground outline from left to right, used only for slicing and not added to LayerData. It
        /// runs over the lower ground, toe slope and embedment to the top front of the wall, then
        /// on to the grade behind the wall, the slope toe and SlopeOff when they lie further right,
        /// and MaxXBottom. CalculateSlices puts slice edges on these X values.
        /// </summary>
        private DSNLayerData DevelopTopLine()
        {
            //External Analysis
            DSNLayerData vLayer = new DSNLayerData(0, "Outline", SlopeStructure.ZeroSoil)
            {
                FacePt = new List<FacePts>
                {
                    new FacePts(0, -1, 1, SlopeStructure.GeoPts.MinXBottom),
                    new FacePts(1, 0, 2, SlopeStructure.GeoPts.ToeSlopeOffset),
                    new FacePts(2, 1, 3, SlopeStructure.GeoPts.ToeSlopeBench),
                    new FacePts(3, 2, 4, SlopeStructure.GeoPts.Embed),
                    new FacePts(4, 3, 5, SlopeStructure.GeoPts.GradeTopFront)
                }
            };

            // A point 1 ft past GradeTop is added when the slope toe lies more than 1 ft further
            // back or there is no slope; otherwise GradeTop itself is used.
            if (SlopeStructure.GeoPts.SlopeToe.X > SlopeStructure.GeoPts.GradeTop.X + Util.ft_mt(1) ||
                this.SlopeStructure.Geometry.SlopeAngle == 0)
            {
                vLayer.FacePt.Add(new FacePts(5, 4, 6,
                    new PointF((float)(SlopeStructure.GeoPts.GradeTop.X + Util.ft_mt(1)), SlopeStructure.GeoPts.GradeTop.Y)));
            }
            else
            {
                vLayer.FacePt.Add(new FacePts(5, 4, 6, SlopeStructure.GeoPts.GradeTop));
            }

            if (SlopeStructure.GeoPts.SlopeToe.X > SlopeStructure.GeoPts.GradeTop.X)
            {
                vLayer.FacePt.Add(new FacePts(vLayer.FacePt.Count, vLayer.FacePt.Count - 1, vLayer.FacePt.Count + 1,
                    SlopeStructure.GeoPts.SlopeToe));
            }

            if (SlopeStructure.GeoPts.SlopeOff.X > SlopeStructure.GeoPts.SlopeToe.X)
            {
                vLayer.FacePt.Add(new FacePts(vLayer.FacePt.Count, vLayer.FacePt.Count - 1, vLayer.FacePt.Count + 1,
                    SlopeStructure.GeoPts.SlopeOff));
            }

            vLayer.FacePt.Add(new FacePts(vLayer.FacePt.Count, vLayer.FacePt.Count - 1, 0,
                SlopeStructure.GeoPts.MaxXBottom));

            return vLayer;
        }

        /// <summary>
        /// Cuts the arc into vertical slices from its left end (Point3 in global mode, the face
        /// point Point4 in compound mode) to the entry point Point1. The base spacing is that span
        /// divided by 40. Each outline segment gets floor(segment width / spacing) equal slices, at
        /// least one, so slice edges fall on every outline break. Example: a span of 10 gives
        /// spacing 0.25, and a segment 1.1 wide gets 4 slices of 0.275.
        /// </summary>
        private void CalculateSlices(ICollection<Slices> slices)
        {
            //All Calculations use length of slice in meters
            DSNLayerData vLayer = DevelopTopLine();
            PointF[] vPoints = new PointF[4];
            int numBaseLines = 40;
            double baseDist, endPt;
            int k;
            double left, right;
            double sliceStep;

            //Defines our slices
            baseDist = GlobalVar.Global ? (GlobalVar.arc.Point1.X - GlobalVar.arc.Point3.X) / numBaseLines : (GlobalVar.arc.Point1.X - GlobalVar.arc.Point4.X) / numBaseLines;

            sliceStep = 0;
            k = 0;
            if (k >= vLayer.FacePt.Count - 1)
            {
                return;
            }

            // Moves k to the outline segment that contains the starting X.
            if (GlobalVar.Global)
            {
                while (vLayer.FacePt[k + 1].Point.X < GlobalVar.arc.Point3.X)
                {
                    k += 1;
                }
            }
            else
            {
                while (vLayer.FacePt[k + 1].Point.X < GlobalVar.arc.Point4.X)
                {
                    k += 1;
                }
            }

            double vStartPt = GlobalVar.Global ? GlobalVar.arc.Point3.X : GlobalVar.arc.Point4.X;

            endPt = 0;
            while (vStartPt < GlobalVar.arc.Point1.X)
            {
                if (!GlobalVar.Global)
                {
                    // In compound mode the segment that holds Point3 is sliced in two passes. The
                    // first covers the part up to Point3, and the second runs from Point3 to the
                    // segment end. endPt equal to Point3.X marks that the first pass is done. k
                    // moves on only after the second pass, so slice edges follow Point3 and not
                    // just the outline.
                    if (vLayer.FacePt[k].Point.X < GlobalVar.arc.Point3.X &&
                        vLayer.FacePt[k + 1].Point.X > GlobalVar.arc.Point3.X)
                    {
                        if (endPt == GlobalVar.arc.Point3.X)
                        {
                            numBaseLines = (int)((vLayer.FacePt[k + 1].Point.X - GlobalVar.arc.Point3.X) / baseDist);
                            if (numBaseLines == 0)
                            {
                                numBaseLines = 1;
                            }

                            sliceStep = (vLayer.FacePt[k + 1].Point.X - GlobalVar.arc.Point3.X) / numBaseLines;
                            endPt = vLayer.FacePt[k + 1].Point.X;
                        }
                        else
                        {
                            numBaseLines = (int)((GlobalVar.arc.Point3.X - vLayer.FacePt[k].Point.X) / baseDist);
                            if (numBaseLines == 0)
                            {
                                numBaseLines = 1;
                            }

                            sliceStep = (GlobalVar.arc.Point3.X - vLayer.FacePt[k].Point.X) / numBaseLines;
                            endPt = GlobalVar.arc.Point3.X;
                        }
                    }
                    else
                    {
                        numBaseLines = (int)((vLayer.FacePt[k + 1].Point.X - vLayer.FacePt[k].Point.X) / baseDist);
                        if (numBaseLines == 0)
                        {
                            numBaseLines = 1;
                        }

                        sliceStep = (vLayer.FacePt[k + 1].Point.X - vLayer.FacePt[k].Point.X) / numBaseLines;
                        endPt = vLayer.FacePt[k + 1].Point.X;
                    }
                }
                else
                {
                    if (k < vLayer.FacePt.Count - 1)
                    {
                        numBaseLines =
                            (int)((vLayer.FacePt[k + 1].Point.X - vLayer.FacePt[k].Point.X) / baseDist);
                        if (numBaseLines == 0)
                        {
                            numBaseLines = 1;
                        }

                        sliceStep = (vLayer.FacePt[k + 1].Point.X - vLayer.FacePt[k].Point.X) / numBaseLines;
                        endPt = vLayer.FacePt[k + 1].Point.X;
                    }
                }

                //Get all points for this Slice
                do
                {
                    // Right edge: one step on, clipped at the end of the outline segment or at
                    // Point1.
                    if (vStartPt + sliceStep < vLayer.FacePt[k + 1].Point.X && vStartPt + sliceStep < GlobalVar.arc.Point1.X)
                    {
                        right = vStartPt + sliceStep;
                    }
                    else if (vStartPt + sliceStep > GlobalVar.arc.Point1.X)
                    {
                        right = GlobalVar.arc.Point1.X;
                    }
                    else
                    {
                        right = vLayer.FacePt[k + 1].Point.X;
                    }

                    left = vStartPt;

                    // Corners go to the Slices constructor as left base, left top, right top,
                    // right base, the order in which the stability routines read Slice_pts.
                    vPoints[0] = new PointF((float)left, (float)GetBottomPoint(left));
                    vPoints[1] = new PointF((float)left, (float)GetTopPoint(left));
                    vPoints[2] = new PointF((float)right, (float)GetTopPoint(right));
                    vPoints[3] = new PointF((float)right, (float)GetBottomPoint(right));
                    //Prevent slice widths of 0 -------------------------
                    if (vPoints[3].X - vPoints[0].X < GlobalVar.Tolerance)
                    {
                        vStartPt = right;
                    }
                    else
                    {
                        PointF midPtBase = new PointF((vPoints[0].X + vPoints[3].X) / 2, (vPoints[0].Y + vPoints[3].Y) / 2);
                        PointF midPointTop = new PointF((vPoints[1].X + vPoints[2].X) / 2, (vPoints[1].Y + vPoints[2].Y) / 2);

                        // A base above the top is lowered to the top. That leaves zero height, so
                        // such a slice is not added.
                        if (midPtBase.Y >= midPointTop.Y)
                        {
                            midPtBase.Y = midPointTop.Y;
                        }

                        if (midPointTop.Y - midPtBase.Y > 0)
                        {
                            slices.Add(new Slices(slices.Count, vPoints[0], vPoints[1], vPoints[2], vPoints[3], sliceStep, midPtBase, midPointTop));
                        }

                        vStartPt = right;
                        if (vStartPt >= GlobalVar.arc.Point1.X)
                        {
                            break;
                        }
                    }

                    if (vStartPt >= endPt)
                    {
                        break;
                    }
                } while (vStartPt < GlobalVar.arc.Point1.X);

                // Global mode always moves to the next segment; compound mode moves on only when
                // this pass reached the end of the segment.
                if (k < vLayer.FacePt.Count - 1)
                {
                    if (GlobalVar.Global)
                    {
                        k += 1;
                    }
                    else
                    {
                        if (endPt == vLayer.FacePt[k + 1].Point.X)
                        {
                            k += 1;
                        }
                    }
                }

                if (right >= GlobalVar.arc.Point1.X || k + 1 == vLayer.FacePt.Count)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Cuts one region polygon along the vertical at pt. Crossings of top edges with StartPt.X
        /// ≤ pt &lt; EndPt.X go to vListUp, crossings of bottom edges to vListDwn, each
        /// interpolated and sorted upward. Only one piece per region comes back, pairing the lowest
        /// top crossing with the lowest bottom crossing. A region with no bottom crossing at pt
        /// returns nothing.
        /// </summary>
        private static IEnumerable<DSNLayerData> FindLayers(double pt, DSNLayerData layer)
        {
            List<double> vListUp = new List<double>();
            List<double> vListDwn = new List<double>();
            List<DSNLayerData> vTemp = new List<DSNLayerData>();

            foreach (GlobalLine vLine in layer.FaceLine)
            {
                if (vLine.Bottom)
                {
                    continue;
                }

                if (layer.LayerID == 0 && pt < layer.MinX)
                {
                    vListUp.Add(layer.FaceLine[0].StartPt.Y);
                    continue;
                }

                if (!(pt >= vLine.StartPt.X))
                {
                    continue;
                }

                if (pt >= vLine.EndPt.X)
                {
                    continue;
                }

                vListUp.Add(
                    (vLine.EndPt.Y - vLine.StartPt.Y) * (pt - vLine.StartPt.X) / (vLine.EndPt.X - vLine.StartPt.X) +
                    vLine.StartPt.Y);
            }

            foreach (GlobalLine vLine in layer.FaceLine)
            {
                if (!vLine.Bottom)
                {
                    continue;
                }

                if (layer.LayerID == 0 && pt < layer.MinX)
                {
                    vListDwn.Add(layer.FaceLine[layer.FaceLine.Count - 2].StartPt.Y);
                    continue;
                }

                if (!(pt >= vLine.StartPt.X))
                {
                    continue;
                }

                if (pt >= vLine.EndPt.X)
                {
                    continue;
                }

                vListDwn.Add(
                    (vLine.EndPt.Y - vLine.StartPt.Y) * (pt - vLine.StartPt.X) / (vLine.EndPt.X - vLine.StartPt.X) +
                    vLine.StartPt.Y);
            }

            vListUp.Sort(delegate (double p1, double p2) { return p1.CompareTo(p2); });
            vListDwn.Sort(delegate (double p1, double p2) { return p1.CompareTo(p2); });

            int vID = 0;
            string sName = "";

            for (int i = 0; i < vListDwn.Count; i++)
            {
                if (GT(vTemp.Count, 0) && layer.Name_ == sName)
                {
                    continue;
                }

                vTemp.Add(new DSNLayerData(vID, layer.Name_, vListUp[i], vListDwn[i], layer.Soils, 0.0));

                sName = layer.Name_;

            }

            return vTemp;

        }

        /// <summary>
        /// Vertical soil profile at xcoor. It takes the piece of every LayerData region whose
        /// MinX–MaxX range covers xcoor, keeps only pieces with top above bottom, and orders them
        /// with BubbleSort.MySort in ascending mode. LayerIDs are then renumbered from Count-1 down
        /// to 0 in list order.
        /// </summary>
        private List<DSNLayerData> DevelopListOfLayers(double xcoor)
        {
            List<DSNLayerData> vTempList = new List<DSNLayerData>();

            foreach (DSNLayerData vLayerData in GlobalVar.LayerData)
            {
                if (xcoor < vLayerData.MinX || xcoor > vLayerData.MaxX)
                {
                    continue;
                }

                vTempList.AddRange(FindLayers(xcoor, vLayerData).Where(f => f.TopPt > f.BottomPt));
            }

            const bool vAscending = true;
            vTempList = BubbleSort.MySort(vTempList, vAscending);

            int vID = vTempList.Count - 1;

            foreach (DSNLayerData vTemp in vTempList)
            {
                vTemp.LayerID = vID;
                vID -= 1;
            }

            return vTempList;
        }

        /// <summary>
        /// Water surface at pt.X, a polyline through W_ElevFront, W_ElevBack and W_ElevDrain,
        /// continuing through W_ElevMSEBack and W_Extent in non-gravity designs. Each piece is
        /// linear between its two breakpoints. Left of the front point the surface is flat at the
        /// front Y, and past the last point it is W_ElevBack.Y. Example: front (0,2), back (10,4)
        /// and X 5 give 4 − 5·2/10 = 3.
        /// </summary>
        private float GetWaterElevation(PointF pt)
        {
            if (pt.X <= SlopeStructure.GeoPts.W_ElevFront.X)
            {
                return SlopeStructure.GeoPts.W_ElevFront.Y;
            }

            if (pt.X < SlopeStructure.GeoPts.W_ElevBack.X)
            {
                return SlopeStructure.GeoPts.W_ElevBack.Y -
                       (SlopeStructure.GeoPts.W_ElevBack.X - pt.X) *
                       (SlopeStructure.GeoPts.W_ElevBack.Y - SlopeStructure.GeoPts.W_ElevFront.Y) /
                       (SlopeStructure.GeoPts.W_ElevBack.X - SlopeStructure.GeoPts.W_ElevFront.X);
            }

            if (pt.X < SlopeStructure.GeoPts.W_ElevDrain.X)
            {
                return SlopeStructure.GeoPts.W_ElevDrain.Y -
                       (SlopeStructure.GeoPts.W_ElevDrain.X - pt.X) *
                       (SlopeStructure.GeoPts.W_ElevDrain.Y - SlopeStructure.GeoPts.W_ElevBack.Y) /
                       (SlopeStructure.GeoPts.W_ElevDrain.X - SlopeStructure.GeoPts.W_ElevBack.X);
            }

            if (!GlobalVar.Gravity)
            {
                if (pt.X < SlopeStructure.GeoPts.W_ElevMSEBack.X)
                {
                    return SlopeStructure.GeoPts.W_ElevMSEBack.Y -
                           (SlopeStructure.GeoPts.W_ElevMSEBack.X - pt.X) *
                           (SlopeStructure.GeoPts.W_ElevMSEBack.Y - SlopeStructure.GeoPts.W_ElevDrain.Y) /
                           (SlopeStructure.GeoPts.W_ElevMSEBack.X - SlopeStructure.GeoPts.W_ElevDrain.X);
                }

                if (pt.X < SlopeStructure.GeoPts.W_Extent.X)
                {
                    return SlopeStructure.GeoPts.W_Extent.Y -
                           (SlopeStructure.GeoPts.W_Extent.X - pt.X) *
                           (SlopeStructure.GeoPts.W_Extent.Y - SlopeStructure.GeoPts.W_ElevMSEBack.Y) /
                           (SlopeStructure.GeoPts.W_Extent.X - SlopeStructure.GeoPts.W_ElevMSEBack.X);
                }
            }

            return SlopeStructure.GeoPts.W_ElevBack.Y;
        }

        /// <summary>
        /// Gives every slice its layers and weight. The region pieces at the base midpoint X are
        /// clipped between slice base and top and stacked: each new piece starts at the top of the
        /// last one kept (bLeft), so overlaps are not counted twice. Weight is thickness × width ×
        /// γ, with γsat − γw below the water line. Example: base 1, top 5, width 0.5, and pieces
        /// 0–3 at γ 18 and 3–6 at γ 19 give 2·0.5·18 + 2·0.5·19 = 37.
        /// </summary>
        private void SetLayerDataToSlices(IEnumerable<Slices> sliceData)
        {
            if (sliceData is null)
            {
                throw new ArgumentNullException(nameof(sliceData));
            }

            List<double> bLeft = new List<double>();
            double y1 = -10000;
            double y2 = -10000;
            double sumW = 0;
            double sumA = 0;
            double[] grossTotals = new double[2];

            foreach (Slices t in sliceData)
            {
                bLeft.Clear();
                sumW = 0;
                double vSliceArea = 0;

                List<DSNLayerData> vLayers = DevelopListOfLayers(t.MidBase.X);

                // A slice with no region at its X ends the whole pass, so later slices get no
                // layers and the arc totals are not written.
                if (vLayers.Count == 0)
                {
                    return;
                }

                int vLayersCount = vLayers.Count;

                foreach (DSNLayerData vLayer in vLayers)
                {
                    y1 = vLayer.TopPt;
                    y2 = vLayer.BottomPt;

                    if (y1 < t.MidBase.Y)
                    {
                        continue;
                    }

                    if (y1 < y2)
                    {
                        y1 = y2;
                    }

                    // Water applies only when it is enabled and the base midpoint lies below the
                    // front water elevation; otherwise -100 keeps the submerged branches below
                    // from matching.
                    if (SlopeStructure.Geometry.Water && t.MidBase.Y < SlopeStructure.GeoPts.W_ElevFront.Y)
                    {
                        t.MidWater = GetWaterElevation(t.MidBase);
                        t.HeightOfWater = t.MidWater;
                    }
                    else
                    {
                        t.MidWater = -100;
                    }

                    if (t.MidBase.Y >= vLayer.TopPt)
                    {
                        continue;
                    }

                    new Slices(t);

                    // Each piece is clipped to the slice top, and the first kept piece is also
                    // clipped to the slice base.
                    if (y1 > t.MidTop.Y)
                    {
                        y1 = t.MidTop.Y;
                    }

                    if (bLeft.Count > 0)
                    {
                        y2 = bLeft[bLeft.Count - 1];
                    }
                    else
                    {
                        if (y2 <= t.MidBase.Y)
                        {
                            y2 = t.MidBase.Y;
                        }
                    }

                    if (y2 >= y1)
                    {
                        continue;
                    }

                    if (y1 >= t.MidBase.Y)
                    {
                        bLeft.Add(y1);

                        t.LayerInfo.Add(new LayerInfo(vLayer.Soils, vLayer.Name_));

                        if (SlopeStructure.Geometry.Water)
                        {
                            // Example: a piece from 1 to 3 with water at 2 and width 0.5 adds
                            // 1·0.5·γ above the water and 1·0.5·(γsat − γw) below it.
                            if (t.MidWater > y2)
                            {
                                if (t.MidWater > y1)
                                {
                                    t.Weight += Math.Abs(y1 - y2) * t.SliceWidth * (vLayer.Soils.GammaSat - GlobalVar.GammaWater);
                                }
                                else
                                {
                                    t.Weight += Math.Abs(y1 - t.MidWater) * t.SliceWidth * vLayer.Soils.Gamma;
                                    t.Weight += Math.Abs(t.MidWater - y2) * t.SliceWidth * (vLayer.Soils.GammaSat - GlobalVar.GammaWater);
                                }
                            }
                            else
                            {
                                t.Weight += Math.Abs(y1 - y2) * t.SliceWidth * vLayer.Soils.Gamma;
                            }
                        }
                        else
                        {
                            t.Weight += (y1 - y2) * t.SliceWidth * vLayer.Soils.Gamma;
                        }
                        sumA += Math.Abs(y1 - y2) * t.SliceWidth;
                        vSliceArea += Math.Abs(y1 - y2) * t.SliceWidth;
                    }
                    // The slice's working soil is copied from its first recorded layer, the same
                    // layer the stability routines read for base strength.
                    t.Soil.Phi = t.LayerInfo[0].SoilLayer.Phi;
                    t.Soil.Coh = t.LayerInfo[0].SoilLayer.Coh;
                    t.Soil.Gamma = t.LayerInfo[0].SoilLayer.Gamma;
                    t.Soil.SoilZone = t.LayerInfo[0].SoilLayer.SoilZone;
                }

                sumW = t.Weight;

                //We did not intersect any DSNLayerData
                if (t.LayerInfo.Count == 0)
                {
                    if (GlobalVar.Global)
                    {
                        bLeft.Add(y1);

                        t.LayerInfo.Add(new LayerInfo(vLayers[vLayersCount - 1].Soils, vLayers[vLayersCount - 1].Name_));

                        t.Weight +=
                            (y1 - y2) * t.SliceWidth * vLayers[vLayersCount - 1].Soils.Gamma;

                        sumW += t.Weight;

                        sumA += (y1 - y2) * t.SliceWidth;
                    }
                    else
                    {
                        bLeft.Add(vLayers[vLayersCount - 1].TopPt);

                        t.LayerInfo.Add(new LayerInfo(vLayers[vLayersCount - 1].Soils, vLayers[vLayersCount - 1].Name_));

                        t.Weight +=
                            (y1 - y2) * t.SliceWidth * vLayers[vLayersCount - 1].Soils.Gamma;

                        sumW += t.Weight;

                        sumA += (y1 - y2) * t.SliceWidth;
                    }
                }

                // Gross totals use the full slice height × width regardless of layers; the second
                // total is weighted by the unit weight of LayerData[1], the leveling pad after
                // DefineRegions.
                grossTotals[0] += (t.MidTop.Y - t.MidBase.Y) * t.SliceWidth;
                grossTotals[1] += (t.MidTop.Y - t.MidBase.Y) * t.SliceWidth * GlobalVar.LayerData[1].Soils.Gamma;
            }

            GlobalVar.arc.TotalWeight = sumW;
            GlobalVar.arc.TotalArea = sumA;
            GlobalVar.arc.GrossArea[0] = grossTotals[0];
            GlobalVar.arc.GrossArea[1] = grossTotals[1];
        }

        /// <summary>
        /// Moves the arc's trial middle point to arccounter × increment from the chord midpoint,
        /// along direction atan(−1/chord slope), which is perpendicular to the chord, and refits
        /// the circle through it. Example: chord slope 0.5 gives atan(−2) and direction (0.447,
        /// −0.894), so arccounter 2 with increment 0.5 moves the point by (0.447, −0.894). A flat
        /// chord gives −1/0 = −∞, which is a straight-down step.
        /// </summary>
        public bool IncRadius(double increment)
        {
            // Increment the radius by the passed in increment
            PointF vpt = new PointF
            {
                X = (float)(GlobalVar.arc.AbMidPt.X + arccounter * increment * Math.Cos(Math.Atan(-1 / GlobalVar.arc.Angle))),
                Y = (float)(GlobalVar.arc.AbMidPt.Y + arccounter * increment * Math.Sin(Math.Atan(-1 / GlobalVar.arc.Angle)))
            };

            // A new arc object with the next ID replaces GlobalVar.arc, so an arc already stored
            // in CompoundData or GlobalData is not changed by the refit.
            GlobalVar.arc = new FailurePointData(GlobalVar.arc.ID + 1, GlobalVar.arc);
            FindCenters(vpt);

            // if the arc radius goes beyond the maximum radius...stop!
            if ((GlobalVar.SlopeDesign.SelectedRadiusMax > -1) && (GlobalVar.arc.Radius > GlobalVar.SlopeDesign.SelectedRadiusMax))
            {
                GlobalVar.arc.Radius = 0;
                return false;
            }
            // if we have a selected minimum radius of the arc and the current arc radius is less than the minimum radius
            // start over...
            else if (GlobalVar.SlopeDesign.SelectedRadiusMin > -1)
            {
                if (GlobalVar.arc.Radius < GlobalVar.SlopeDesign.SelectedRadiusMin)
                {
                    GlobalVar.arc.Radius = 0;
                }
                else if (!FindCenters(vpt))
                {
                    GlobalVar.arc.Radius = 0;
                }
            }
            // otherwise fail.
            else if (!FindCenters(vpt))
            {
                GlobalVar.arc.Radius = 0;
            }

            return true;
        }

        /// <summary>
        /// Circle through Point1, vpt2 and Point3. The center is where the perpendicular bisectors
        /// of Point1–vpt2 and vpt2–Point3 meet, and the radius is measured to Point3. Example:
        /// Point1 (10,5), vpt (4,0) and Point3 (0,0) give slopes 0.833 and 0, center (2, 8.5) and
        /// radius 8.73. It also stores the chord midpoint, the chord slope, and a curve point one
        /// radius from the center along the chord normal as Point2.
        /// </summary>
        public bool FindCenters(System.Drawing.PointF vpt2)
        {
            PointF vpt1 = new PointF(vpt2.X, vpt2.Y);
            PointF curvePt = new PointF(0, 0);
            double radius;
            PointF vCenter;

            PointF vMidPt = new PointF((GlobalVar.arc.Point1.X + GlobalVar.arc.Point3.X) / 2,
                (GlobalVar.arc.Point1.Y + GlobalVar.arc.Point3.Y) / 2);
            double m1 = (GlobalVar.arc.Point1.Y - GlobalVar.arc.Point3.Y) / (GlobalVar.arc.Point1.X - GlobalVar.arc.Point3.X);
            double m2 = -1 / m1;
            double m2c = (vpt1.Y - GlobalVar.arc.Point1.Y) / (vpt1.X - GlobalVar.arc.Point1.X);
            double m3 = 0;

            // m3 stays 0 when vpt is not right of Point3.
            if (GlobalVar.arc.Point3.X < vpt1.X)
            {
                m3 = (GlobalVar.arc.Point3.Y - vpt1.Y) / (GlobalVar.arc.Point3.X - vpt1.X);
            }

            double x = (m2c * m3 * (GlobalVar.arc.Point1.Y - GlobalVar.arc.Point3.Y) + m3 * (GlobalVar.arc.Point1.X + vpt1.X) - m2c * (vpt1.X + GlobalVar.arc.Point3.X)) / (2 * (m3 - m2c));
            double y = -1 / m2c * (x - (GlobalVar.arc.Point1.X + vpt1.X) / 2) + (GlobalVar.arc.Point1.Y + vpt1.Y) / 2;
            vCenter = new PointF((float)x, (float)y);

            radius = Math.Sqrt(Util.Square(x - GlobalVar.arc.Point3.X)
                   + Util.Square(y - GlobalVar.arc.Point3.Y));
            curvePt.X = (float)(vCenter.X + radius * Math.Cos(Math.Atan(m2)));
            curvePt.Y = (float)(vCenter.Y + radius * Math.Sin(Math.Atan(m2)));

            GlobalVar.arc.AbMidPt = vMidPt;
            GlobalVar.arc.Radius = radius;
            GlobalVar.arc.CenterPt = vCenter;
            GlobalVar.arc.Angle = m1;
            GlobalVar.arc.CurvePt = curvePt;
            GlobalVar.arc.Point2 = curvePt;

            // The fit is valid only with the center at or above Point1, and global mode also
            // rejects a curve point above Point1. The arc fields are written either way.
            if (GlobalVar.Global)
            {
                if (vCenter.Y < GlobalVar.arc.Point1.Y || curvePt.Y > GlobalVar.arc.Point1.Y)
                {
                    return false;
                }
            }
            else
            {
                if (vCenter.Y < GlobalVar.arc.Point1.Y)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Grows the current compound arc step by step. CallBishop slices and scores each trial. A
        /// trial with positive radius and a Bishop factor above 0.1 is stored with a copied list of
        /// its slices, its index in SlopeStructure.Slices, and its arc in CompoundData. The first
        /// weak or invalid trial ends the growth, and so does IncRadius zeroing the radius.
        /// </summary>
        public void CompoundDesign()
        {
            GlobalVar.compoundslicedata.Clear();
            SlopeStructure.SliceData.Clear();

            // The next IncRadius call steps two increments from the chord midpoint, one beyond the
            // starting trial.
            arccounter = 2;
            do
            {
                CallBishop();
                if (GlobalVar.arc.Radius <= 0 || GlobalVar.arc.MinBishopFs <= 0.1)
                {
                    break;
                }
                SlopeStructure.Slices.Add(new List<Slices>(GlobalVar.compoundslicedata));
                GlobalVar.arc.SliceData = SlopeStructure.Slices.Count - 1;
                SlopeStructure.CompoundData.Add(GlobalVar.arc);
                GlobalVar.compoundslicedata.Clear();
                IncRadius(GlobalVar.SlopeDesign.SearchIncrements);
                arccounter += 1;

            } while (GlobalVar.arc.Radius > 0);
        }

        /// <summary>
        /// Global counterpart of CompoundDesign. The step counter starts at the current bulge, the
        /// distance from chord midpoint to curve point divided by the increment and truncated, so
        /// growth continues from the starting arc; for example 3.7 / 0.5 gives 7. Every trial with
        /// positive radius and a factor above 0.001 is stored. Low factors do not stop the loop;
        /// only IncRadius zeroing the radius ends it. The method always returns true.
        /// </summary>
        public bool GlobalDesign()
        {
            GlobalVar.globalslicedata.Clear();
            double arcDistance = Math.Sqrt(Util.Square(GlobalVar.arc.CurvePt.X - GlobalVar.arc.AbMidPt.X) + Util.Square(GlobalVar.arc.CurvePt.Y - GlobalVar.arc.AbMidPt.Y));
            // A zero or negative increment is replaced by 1 in the shared settings, which also
            // changes every later step.
            if (GlobalVar.SlopeDesign.SearchIncrements <= 0)
            {
                GlobalVar.SlopeDesign.SearchIncrements = 1;
            }

            arccounter = (int)(arcDistance / GlobalVar.SlopeDesign.SearchIncrements);
            if (arcradius != 0)
            {
                GlobalVar.arc.Radius = arcradius;
            }

            do
            {

                CallBishop();

                if (GlobalVar.arc.Radius > 0 && GlobalVar.arc.MinBishopFs > 0.001f)
                {
                    GlobalVar.SlopeDesign.SlopeStructure.Slices.Add
                    (new List<Slices>(GlobalVar.globalslicedata));
                    GlobalVar.arc.Slices = GlobalVar.SlopeDesign.SlopeStructure.Slices[GlobalVar.SlopeDesign.SlopeStructure.Slices.Count - 1];
                    GlobalVar.arc.SliceData = GlobalVar.SlopeDesign.SlopeStructure.Slices.Count - 1;
                    GlobalVar.SlopeDesign.SlopeStructure.GlobalData.Add(GlobalVar.arc);

                }
                GlobalVar.globalslicedata.Clear();

                arccounter += 1;
                IncRadius(GlobalVar.SlopeDesign.SearchIncrements);

            } while (GlobalVar.arc.Radius > 0);
            return true;

        }

        public double CallNormalMethod(double rotation)
        {
            // Picks the scratch slice list that matches the current mode.
            return GlobalVar.Global ? NormalMethod(rotation, GlobalVar.globalslicedata) : NormalMethod(rotation, GlobalVar.compoundslicedata);
        }

        /// <summary>
        /// Call Bishop's Method of Slices to calculate the Selected failure plane's Factor of Safety
        /// </summary>
        /// <returns></returns>
        public double CallBishop()
        {
            // Developed the geometry of the sliced arc.  
            if (GlobalVar.Global)
            {
                // The order matters. CalculateSlices fills the scratch list, and
                // SetLayerDataToSlices gives those slices layers and weight. NormalMethod with
                // rotation 1 then stores the seed factor in arc.MinNormalFs, and Bishop iterates
                // from it with the structure's PercentRotation. The scratch list is appended to,
                // so callers clear it before each arc.
                CalculateSlices(GlobalVar.globalslicedata);
                SetLayerDataToSlices(GlobalVar.globalslicedata);
            }
            else
            {
                CalculateSlices(GlobalVar.compoundslicedata);
                SetLayerDataToSlices(GlobalVar.compoundslicedata);
            }
            CallNormalMethod(1);
            return GlobalVar.Global ? Bishop(SlopeStructure.PercentRotation, GlobalVar.globalslicedata) : Bishop(SlopeStructure.PercentRotation, GlobalVar.compoundslicedata);
        }

        /// <summary>
        /// Creates the region objects with their soils and empties GlobalVar.LayerData. Their
        /// outlines come later from DefineRegions, which refills LayerData. The wall gets the block
        /// face soil here, and the stability searches may replace it.
        /// </summary>
        public void MakeRegions()
        {
            GlobalVar.LayerData.Clear();

            Foundation = new DSNLayerData(1, "Foundation", SlopeStructure.FoundationSoil);
            Wall = new DSNLayerData(2, "Wall", SlopeStructure.BlockFace);
            LevelingPad = new DSNLayerData(3, "LevelingPad", SlopeStructure.LevelingPadSoil);
            ReinforcedFill = new DSNLayerData(4, "ReinforcedFill", SlopeStructure.InternalSoil);
            RetainedFill = new DSNLayerData(5, "RetainedFill", SlopeStructure.ExternalSoil);

            if (SlopeStructure.SelectFill)
            {
                RockFill = new DSNLayerData(6, "RockFill", SlopeStructure.InternalSoil);
            }
            else
            {
                RockFill = null;
            }
        }

        /// <summary>
        /// Back-of-wall outline from GradeTop downward. For each row i it adds the back corner of
        /// row i-1 at that row's origin Y, then the back of row i at the same Y, which makes a
        /// horizontal step. Example: rows at (0,2) with length 1 and (0.1,1.4) with length 1.2 add
        /// (1,2) and (1.3,2). The last point is pulled back to BottomBack.X if it lies past it, and
        /// BottomBack ends the list.
        /// </summary>
        public List<PointF> CalcBackofWall()
        {
            List<PointF> vPoints = new List<PointF>
            {
                SlopeStructure.GeoPts.GradeTop
            };

            int j = 0;

            for (int i = 1; i < SlopeStructure.WallRows.Count; i++)
            {
                if (SlopeStructure.WallRows[i].Length > SlopeStructure.WallRows[j].Length)
                {
                    vPoints.Add(new PointF((float)(SlopeStructure.WallRows[i - 1].BlockOrigin.X +
                                                   SlopeStructure.WallRows[i - 1].Length),
                        SlopeStructure.WallRows[i - 1].BlockOrigin.Y));
                    vPoints.Add(new PointF((float)(SlopeStructure.WallRows[i].BlockOrigin.X +
                                                   SlopeStructure.WallRows[i].Length),
                        SlopeStructure.WallRows[i - 1].BlockOrigin.Y));
                    j = i;
                }
                else
                {
                    vPoints.Add(new PointF((float)(SlopeStructure.WallRows[i - 1].BlockOrigin.X +
                                                   SlopeStructure.WallRows[i - 1].Length),
                        SlopeStructure.WallRows[i - 1].BlockOrigin.Y));
                    vPoints.Add(new PointF((float)(SlopeStructure.WallRows[i].BlockOrigin.X +
                                                   SlopeStructure.WallRows[i].Length),
                        SlopeStructure.WallRows[i - 1].BlockOrigin.Y));
                    j = i;
                }
            }

            if (vPoints[vPoints.Count - 1].X > SlopeStructure.GeoPts.BottomBack.X)
            {
                vPoints[vPoints.Count - 1] = new PointF(SlopeStructure.GeoPts.BottomBack.X, vPoints[vPoints.Count - 1].Y);
            }

            vPoints.Add(SlopeStructure.GeoPts.BottomBack);
            return vPoints;
        }

        /// <summary>
        /// Two-digit code. The tens digit places distance before SlopeToe.X (1), between SlopeToe.X
        /// and SlopeOff.X (2), or beyond (3), and the units digit does the same for maxDistance. A
        /// distance exactly at the toe counts as 1, but a maxDistance exactly at the toe counts as
        /// 3. Example: distance 2 and maxDistance 8 with toe 5 and SlopeOff 12 give 12.
        /// DefineRegions handles codes 11, 12, 13, 22, 23 and 33; other codes add no surface
        /// points.
        /// </summary>
        private int GetSlopePts(double distance, double maxDistance)
        {
            int vTemp;

            if (distance <= SlopeStructure.GeoPts.SlopeToe.X)
            {
                vTemp = 10;
            }
            else if (distance > SlopeStructure.GeoPts.SlopeToe.X && distance < SlopeStructure.GeoPts.SlopeOff.X)
            {
                vTemp = 20;
            }
            else
            {
                vTemp = 30;
            }

            if (maxDistance < SlopeStructure.GeoPts.SlopeToe.X)
            {
                vTemp += 1;
            }
            else if (maxDistance > SlopeStructure.GeoPts.SlopeToe.X && maxDistance < SlopeStructure.GeoPts.SlopeOff.X)
            {
                vTemp += 2;
            }
            else
            {
                vTemp += 3;
            }

            return vTemp;
        }

        /// <summary>
        /// Turns consecutive outline points into segments stored left to right. A segment running
        /// rightward is a top edge; one running leftward or straight down is reversed and flagged
        /// Bottom. FindLayers uses the flag to sort crossings into tops and bottoms, so an outline
        /// needs its upper edge traced left to right and its lower edge right to left.
        /// </summary>
        private static List<GlobalLine> CreateLines(List<FacePts> vpts)
        {
            List<GlobalLine> vLines = new List<GlobalLine>();

            for (int i = 1; i < vpts.Count; i++)
            {
                GlobalLine vLine = new GlobalLine();
                if (vpts[i].Point.X > vpts[i - 1].Point.X)
                {
                    vLine.StartPt = vpts[i - 1].Point;
                    vLine.EndPt = vpts[i].Point;
                    vLine.Bottom = false;
                }
                else
                {
                    vLine.StartPt = vpts[i].Point;
                    vLine.EndPt = vpts[i - 1].Point;
                    vLine.Bottom = true;
                }

                vLines.Add(vLine);
            }
            return vLines;
        }

        /// <summary>
        /// Widens vmin and vmax to the outline's X extent. Callers pass 0 for both, so MinX never
        /// exceeds 0 and MaxX never drops below 0; points from X 2 to X 9 give MinX 0 and MaxX 9.
        /// </summary>
        private static void SetMinMax(List<FacePts> vpoints, ref double vmin, ref double vmax)
        {
            foreach (FacePts vTemp in vpoints)
            {
                if (vTemp.Point.X < vmin)
                {
                    vmin = vTemp.Point.X;
                }
            }

            foreach (FacePts vTemp in vpoints)
            {
                if (vTemp.Point.X > vmax)
                {
                    vmax = vTemp.Point.X;
                }
            }
        }

        /// <summary>
        /// Builds every region outline from the geometry points, computes its segments and X range,
        /// and adds the regions to GlobalVar.LayerData in a fixed order. It must follow
        /// MakeRegions, which creates these objects, and run before the searches, because slicing,
        /// slice weights and the index-based soil lookups all read LayerData.
        /// </summary>
        public void DefineRegions()
        {
            int j = 0;
            GlobalVar.LayerData.Clear();

            // Foundation outline: the ground from the left edge to the embedment, down to the wall
            // base, dipping LpThickness under the pad area, out to MaxXBottom, then 20 ft down and
            // back to the left edge.
            Foundation.FacePt = new List<FacePts>
            {
                new FacePts(0, -1, 2, SlopeStructure.GeoPts.MinXBottom),
                new FacePts(1, 0, 2, SlopeStructure.GeoPts.ToeSlopeOffset),
                new FacePts(2, 1, 3, SlopeStructure.GeoPts.ToeSlopeBench),
                new FacePts(3, 2, 4, SlopeStructure.GeoPts.Embed),
                new FacePts(4, 3, 5,
                    new PointF(SlopeStructure.GeoPts.Embed.X, SlopeStructure.GeoPts.BottomFront.Y)),
                new FacePts(5, 3, 6,
                    new PointF((float)(SlopeStructure.GeoPts.BottomFront.X - Util.ft_mt(0.5)),
                        SlopeStructure.GeoPts.BottomFront.Y)),
                new FacePts(6, 3, 7,
                    new PointF(SlopeStructure.GeoPts.BottomFront.X,
                        (float)(SlopeStructure.GeoPts.BottomFront.Y - SlopeStructure.Geometry.LpThickness))),
                new FacePts(7, 3, 8,
                    new PointF(
                        (float)(SlopeStructure.GeoPts.BottomBack.X + SlopeStructure.Geometry.LpWidthRear),
                        (float)(SlopeStructure.GeoPts.BottomBack.Y - SlopeStructure.Geometry.LpThickness))),
                new FacePts(8, 3, 9,
                    new PointF(
                        (float)(SlopeStructure.GeoPts.BottomBack.X + SlopeStructure.Geometry.LpWidthRear +
                                Util.ft_mt(0.5)), SlopeStructure.GeoPts.BottomBack.Y)),
                new FacePts(9, 5, 10, SlopeStructure.GeoPts.MaxXBottom),
                new FacePts(10, 6, 11,
                    new PointF(SlopeStructure.GeoPts.MaxXBottom.X,
                        (float)(SlopeStructure.GeoPts.MaxXBottom.Y - Util.ft_mt(20)))),
                new FacePts(11, 7, 12,
                    new PointF(SlopeStructure.GeoPts.MinXBottom.X,
                        (float)(SlopeStructure.GeoPts.MinXBottom.Y - Util.ft_mt(20)))),
                new FacePts(12, 8, -1, SlopeStructure.GeoPts.MinXBottom)
            };

            Foundation.FaceLine = CreateLines(Foundation.FacePt);
            double vMinX = 0.0;
            double vMaxX = 0.0;
            SetMinMax(Foundation.FacePt, ref vMinX, ref vMaxX);
            Foundation.MinX = vMinX;
            Foundation.MaxX = vMaxX;

            // Leveling pad outline, LpThickness deep, reaching LpWidthFront ahead of the wall
            // front and LpWidthRear behind its back, with ends splayed out by 0.1 at the bottom.
            LevelingPad.FacePt = new List<FacePts>
            {
                new FacePts(0, -1, 1,
                    new PointF((float)(SlopeStructure.GeoPts.BottomFront.X - SlopeStructure.Geometry.LpWidthFront - 0.1), (float)(SlopeStructure.GeoPts.BottomFront.Y - SlopeStructure.Geometry.LpThickness))),
                new FacePts(1, 0, 2,
                    new PointF((float)(SlopeStructure.GeoPts.BottomFront.X - SlopeStructure.Geometry.LpWidthFront), SlopeStructure.GeoPts.BottomFront.Y)),
                new FacePts(2, 1, 3,
                    new PointF((float)(SlopeStructure.GeoPts.BottomBack.X + SlopeStructure.Geometry.LpWidthRear), SlopeStructure.GeoPts.BottomFront.Y)),
                new FacePts(3, 2, 4,
                    new PointF((float)(SlopeStructure.GeoPts.BottomBack.X + SlopeStructure.Geometry.LpWidthRear + 0.1), (float)(SlopeStructure.GeoPts.BottomFront.Y - SlopeStructure.Geometry.LpThickness))),
                new FacePts(4, 3, 5,
                    new PointF((float)(SlopeStructure.GeoPts.BottomFront.X - SlopeStructure.Geometry.LpWidthFront - 0.1), (float)(SlopeStructure.GeoPts.BottomFront.Y - SlopeStructure.Geometry.LpThickness)))
            };

            LevelingPad.FaceLine = CreateLines(LevelingPad.FacePt);
            vMinX = 0.0;
            vMaxX = 0.0;
            SetMinMax(LevelingPad.FacePt, ref vMinX, ref vMaxX);
            LevelingPad.MinX = vMinX;
            LevelingPad.MaxX = vMaxX;

            //Create the Wall
            Wall.FacePt = new List<FacePts>();

            // Wall outline: up the front to GradeTopFront, across to GradeTop, down the stepped
            // back from CalcBackofWall to BottomBack, and closed at the first point.
            Wall.FacePt.Add(new FacePts(0, -1, 2, SlopeStructure.GeoPts.BottomFront));
            Wall.FacePt.Add(new FacePts(1, 0, 2, SlopeStructure.GeoPts.GradeTopFront));
            Wall.FacePt.Add(new FacePts(2, 1, 3, SlopeStructure.GeoPts.GradeTop));
            List<PointF> backpts = CalcBackofWall();

            //Add the back of wall points
            int pointIdx = Wall.FacePt.Count;
            int slopeCase;
            for (int i = 0; i < backpts.Count; i++)
            {
                Wall.FacePt.Add(new FacePts(pointIdx, pointIdx - 1, pointIdx + 1, backpts[i]));
                pointIdx += 1;
            }

            Wall.FacePt.Add(new FacePts(pointIdx + 1, pointIdx - 1, -1, Wall.FacePt[0].Point));

            Wall.FaceLine = CreateLines(Wall.FacePt);
            vMinX = 0.0;
            vMaxX = 0.0;
            SetMinMax(Wall.FacePt, ref vMinX, ref vMaxX);
            Wall.MinX = vMinX;
            Wall.MaxX = vMaxX;

            //Create Reinforced Fill

            ReinforcedFill.FacePt = new List<FacePts>();

            pointIdx = 0;

            double extendCrushedStone = SlopeStructure.InternalSoil.CrushedStoneOffset;
            double extendBackFill;

            extendBackFill = 0;
            // Gravity layout: the reinforced fill starts at BottomBack, found in the wall outline
            // by exact point equality. It follows the wall's back upward, walking the wall points
            // in reverse, until it reaches GradeTop's elevation.
            if (GlobalVar.Gravity)
            {
                while (Wall.FacePt[pointIdx].Point != SlopeStructure.GeoPts.BottomBack)
                {
                    pointIdx += 1;
                }
                var j1 = 0;
                while (Wall.FacePt[pointIdx].Point.Y <= SlopeStructure.GeoPts.GradeTop.Y)
                {
                    ReinforcedFill.FacePt.Add
                        (new FacePts(j1, j1 + 1, j1 - 1, new PointF(Wall.FacePt[pointIdx].Point.X, Wall.FacePt[pointIdx].Point.Y)));

                    j1 += 1;

                    if (Wall.FacePt[pointIdx].Point.Y == SlopeStructure.GeoPts.GradeTop.Y)
                    {
                        break;
                    }

                    pointIdx -= 1;
                }

                extendBackFill = SlopeStructure.InternalSoil.CrushedStoneOffset;
                //If Trap is selected set CrushedStoneOffset to 0 and set BackFill to the difference between x-coors of point 1 and point 2
                if (GlobalVar.SlopeDesign.Section.VertInterface)
                {
                    extendCrushedStone = 0;
                    extendBackFill = SlopeStructure.GeoPts.BottomBack.X - SlopeStructure.GeoPts.GradeTop.X;
                    slopeCase = GetSlopePts(extendBackFill, SlopeStructure.GeoPts.MaxXTop.X);
                }
                else
                {
                    slopeCase = GetSlopePts(extendCrushedStone, SlopeStructure.GeoPts.MaxXTop.X);
                }

                ReinforcedFill.FacePt.Add
                    (new FacePts(j1, j1 + 1, j1 - 1, new PointF(SlopeStructure.GeoPts.GradeTop.X, SlopeStructure.GeoPts.GradeTop.Y)));
                // A positive extension adds a grade point that far behind GradeTop. The bottom
                // back corner sits extendCrushedStone past BottomBack, at the pad bottom when the
                // ForcesToBaseOfConcretePad preference and SelectFill are both set.
                if (extendBackFill > 0)
                {
                    j1 += 1;
                    ReinforcedFill.FacePt.Add
                        (new FacePts(j1, j1 + 1, j1 - 1, new PointF((float)(SlopeStructure.GeoPts.GradeTop.X + extendBackFill), SlopeStructure.GeoPts.GradeTop.Y)));
                }

                j1 += 1;

                if (GlobalVar.Preferences.ForcesToBaseOfConcretePad && SlopeStructure.SelectFill)
                {
                    ReinforcedFill.FacePt.Add
                        (new FacePts(j1, j1 + 1, j1 - 1, new PointF((float)(SlopeStructure.GeoPts.BottomBack.X + extendCrushedStone), SlopeStructure.GeoPts.BottomBackLvlPd.Y)));
                }
                else
                {
                    ReinforcedFill.FacePt.Add
                        (new FacePts(j1, j1 + 1, j1 - 1, new PointF((float)(SlopeStructure.GeoPts.BottomBack.X + extendCrushedStone), SlopeStructure.GeoPts.BottomBack.Y)));
                }
                j1 += 1;

                ReinforcedFill.FacePt.Add
                    (new FacePts(j1, j1 + 1, j1 - 1, ReinforcedFill.FacePt[0].Point));

                ReinforcedFill.FaceLine = CreateLines(ReinforcedFill.FacePt);
                vMinX = 0.0;
                vMaxX = 0.0;
                SetMinMax(ReinforcedFill.FacePt, ref vMinX, ref vMaxX);
                ReinforcedFill.MinX = vMinX;
                ReinforcedFill.MaxX = vMaxX;
            } // end of gravity analysis
            else
            {
                // Non-gravity layout: BottomBack, GradeTop, then ground surface points chosen by
                // the slope code of GradeTop.X and CalcReinEndTop.X, then CalcReinEndBottom,
                // closed at the first point.
                j = 0;
                ReinforcedFill.FacePt.Add
                    (new FacePts(j, -1, j + 1, SlopeStructure.GeoPts.BottomBack)); //To put back of wall at same position as the analysis
                j += 1;
                ReinforcedFill.FacePt.Add
                    (new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.GradeTop)); //Reinforced Fill Outline has reverse order to retainedfill
                j += 1;
                slopeCase = GetSlopePts(SlopeStructure.GeoPts.GradeTop.X, SlopeStructure.GeoPts.CalcReinEndTop.X);
                j += 1;
                switch (slopeCase)
                {
                    case 11:
                        ReinforcedFill.FacePt.Add
                            (new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.CalcReinEndTop));
                        j += 1;

                        break;
                    case 12:
                        ReinforcedFill.FacePt.Add
                            (new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.SlopeToe));
                        j += 1;
                        // Point on the slope line at the reinforcement end: Y = tanθ·(X −
                        // SlopeToe.X) + SlopeToe.Y. Example: tanθ 0.5, toe (3,2) and X 7 give 4.
                        ReinforcedFill.FacePt.Add
                            (new FacePts(j, j - 1, j + 1,
                                new PointF(SlopeStructure.GeoPts.CalcReinEndTop.X, (float)(Math.Tan(SlopeStructure.Geometry.SlopeAngle) * (SlopeStructure.GeoPts.CalcReinEndTop.X - SlopeStructure.GeoPts.SlopeToe.X) +
                                                                                           SlopeStructure.GeoPts.SlopeToe.Y))));
                        j += 1;

                        break;
                    case 13:
                        ReinforcedFill.FacePt.Add
                            (new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.SlopeToe));
                        j += 1;
                        ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.SlopeOff));
                        j += 1;
                        ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1, new PointF(SlopeStructure.GeoPts.CalcReinEndTop.X, SlopeStructure.GeoPts.SlopeOff.Y)));
                        j += 1;

                        break;
                    case 22:
                        ReinforcedFill.FacePt.Add
                            (new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.SlopeToe));
                        j += 1;
                        ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1, new PointF(SlopeStructure.GeoPts.CalcReinEndTop.X, (float)(Math.Tan(SlopeStructure.Geometry.SlopeAngle) * (SlopeStructure.GeoPts.CalcReinEndTop.X - SlopeStructure.GeoPts.SlopeToe.X) + SlopeStructure.GeoPts.SlopeToe.Y))));
                        j += 1;

                        break;
                    case 23:
                        ReinforcedFill.FacePt.Add
                            (new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.SlopeToe));
                        j += 1;
                        ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.SlopeOff));
                        j += 1;
                        ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1, new PointF(SlopeStructure.GeoPts.CalcReinEndTop.X, SlopeStructure.GeoPts.SlopeOff.Y)));
                        j += 1;

                        break;
                    case 33:
                        ReinforcedFill.FacePt.Add
                            (new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.CalcReinEndTop));
                        j += 1;

                        break;
                }


                ReinforcedFill.FacePt.Add
                    (new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.CalcReinEndBottom));
                ReinforcedFill.FacePt.Add
                    (new FacePts(j, j - 1, -1, ReinforcedFill.FacePt[0].Point));
                ReinforcedFill.FaceLine = CreateLines(ReinforcedFill.FacePt);
                vMinX = 0.0;
                vMaxX = 0.0;
                SetMinMax(ReinforcedFill.FacePt, ref vMinX, ref vMaxX);
                ReinforcedFill.MinX = vMinX;
                ReinforcedFill.MaxX = vMaxX;

            }
            // end of non-gravity (external stability) ReinforcedFill.FacePt() array

            //Create Retained Fill
            RetainedFill.FacePt = new List<FacePts>();
            // Finds the first reinforced fill point after index 0 at BottomBack's elevation by
            // exact float comparison; the retained fill shares the boundary from there.
            pointIdx = 1;
            while (ReinforcedFill.FacePt[pointIdx].Point.Y != SlopeStructure.GeoPts.BottomBack.Y)
            {
                pointIdx += 1;
            }

            if (GlobalVar.Gravity)
            {
                // Create Retained Fill slightly different for MSE vs Reinforced Slope
                // if it's an MSE wall do this.

                var k = 0;

                // Without rock fill, the retained fill follows the reinforced fill outline
                // backwards from that point up to GradeTop. When there is no backfill extension it
                // starts at the reinforced fill's first point instead. It then follows the ground
                // to MaxXTop, goes down to MaxXBottom and closes.
                if (!SlopeStructure.SelectFill)
                {
                    do
                    {
                        if (k == 0)
                        {
                            if (extendBackFill == 0)
                            {
                                RetainedFill.FacePt.Add
                                    (new FacePts(k, k + 1, k - 1, ReinforcedFill.FacePt[0].Point));
                            }
                            else
                            {
                                RetainedFill.FacePt.Add
                                    (new FacePts(k, k + 1, k - 1, ReinforcedFill.FacePt[pointIdx].Point));
                            }
                            k += 1;
                        }
                        else
                        {
                            RetainedFill.FacePt.Add
                                (new FacePts(k, k + 1, k - 1, ReinforcedFill.FacePt[pointIdx].Point));
                            k += 1;
                        }
                        if (ReinforcedFill.FacePt[pointIdx].Point == SlopeStructure.GeoPts.GradeTop)
                        {
                            break;
                        }

                        pointIdx -= 1;
                    } while (pointIdx >= 0);

                    pointIdx = ReinforcedFill.FacePt.Count - 3;

                    // Determine the position of the retained fill points based on the 
                    // offset.

                    slopeCase = GetSlopePts(ReinforcedFill.FacePt[3].Point.X, SlopeStructure.GeoPts.MaxXTop.X);
                    switch (slopeCase)
                    {
                        case 11:
                            RetainedFill.FacePt.Add
                                (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                            k += 1;

                            break;
                        case 12:
                            RetainedFill.FacePt.Add
                                (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeToe));
                            k += 1;
                            RetainedFill.FacePt.Add
                                (new FacePts(k, k + 1, k - 1, new PointF(SlopeStructure.GeoPts.MaxXTop.X, (float)(Math.Tan(SlopeStructure.Geometry.SlopeAngle) * (SlopeStructure.GeoPts.MaxXTop.X - SlopeStructure.GeoPts.SlopeToe.X) +
                                                                                                                   SlopeStructure.GeoPts.GradeTop.Y))));

                            k += 1;

                            break;
                        case 13:
                            RetainedFill.FacePt.Add
                                (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeToe));
                            k += 1;
                            RetainedFill.FacePt.Add(new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeOff));
                            k += 1;
                            RetainedFill.FacePt.Add(new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                            k += 1;

                            break;
                        case 22:
                            if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeToe.X)
                            {
                                RetainedFill.FacePt.Add
                                    (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeToe));
                            }

                            k += 1;
                            RetainedFill.FacePt.Add(new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                            k += 1;

                            break;
                        case 23:
                            if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeToe.X)
                            {
                                RetainedFill.FacePt.Add
                                    (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeToe));
                                k += 1;
                            }
                            RetainedFill.FacePt.Add(new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeOff));
                            k += 1;
                            RetainedFill.FacePt.Add(new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                            k += 1;

                            break;
                        case 33:
                            if (SlopeStructure.GeoPts.SlopeOff.X < SlopeStructure.GeoPts.MaxXTop.X)
                            {
                                if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeToe.X)
                                {
                                    RetainedFill.FacePt.Add
                                        (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeToe));
                                    k += 1;
                                    RetainedFill.FacePt.Add(new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeOff));
                                    k += 1;
                                    RetainedFill.FacePt.Add
                                        (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                                    k += 1;
                                }
                                else if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeOff.X)
                                {
                                    RetainedFill.FacePt.Add(new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeOff));
                                    k += 1;
                                    RetainedFill.FacePt.Add
                                        (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                                    k += 1;
                                }
                                else
                                {
                                    RetainedFill.FacePt.Add
                                        (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                                    k += 1;
                                }
                            }
                            else if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeToe.X)
                            {
                                RetainedFill.FacePt.Add
                                    (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeToe));
                                k += 1;
                                RetainedFill.FacePt.Add
                                    (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                                k += 1;
                            }
                            else if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeOff.X)
                            {
                                RetainedFill.FacePt.Add
                                    (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                                k += 1;
                            }
                            else
                            {
                                RetainedFill.FacePt.Add
                                    (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                                k += 1;
                            }
                            break;
                    }

                    RetainedFill.FacePt.Add
                        (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXBottom));
                    k += 1;
                    RetainedFill.FacePt.Add
                        (new FacePts(k, k + 1, -1, RetainedFill.FacePt[0].Point));

                }
                else
                {
                    if (SlopeStructure.SelectFill)
                    {
                        // Rock Fill is selected

                        RockFill.FacePt = new List<FacePts>();

                        // Rock fill outline from R_GradeTopOffset, adding R_SlopeToe and
                        // R_SlopeOffset where they apply. In each of the four variants it ends
                        // with R_SlopeIntercept, R_BottomBackOffset, R_BottomBack and the closing
                        // point.
                        RockFill.FacePt.Add
                            (new FacePts(0, -1, 1, SlopeStructure.GeoPts.R_GradeTopOffset));

                        if (SlopeStructure.GeoPts.R_SlopeToe.X != SlopeStructure.GeoPts.R_GradeTopOffset.X)
                        {
                            RockFill.FacePt.Add
                                (new FacePts(1, 0, 2, SlopeStructure.GeoPts.R_SlopeToe));
                            if (SlopeStructure.GeoPts.R_SlopeOffset.X > -1)
                            {
                                RockFill.FacePt.Add
                                    (new FacePts(2, 1, 3, SlopeStructure.GeoPts.R_SlopeOffset));

                                RockFill.FacePt.Add
                                    (new FacePts(3, 2, 4, SlopeStructure.GeoPts.R_SlopeIntercept));
                                RockFill.FacePt.Add
                                    (new FacePts(4, 3, 5, SlopeStructure.GeoPts.R_BottomBackOffset));
                                RockFill.FacePt.Add
                                    (new FacePts(5, 4, 6, SlopeStructure.GeoPts.R_BottomBack));

                                RockFill.FacePt.Add
                                     (new FacePts(6, 5, -1, RockFill.FacePt[0].Point));
                            }
                            else
                            {
                                // Dutch Slope
                                //No RockFill Benching needed at toe.
                                RockFill.FacePt.Add
                                    (new FacePts(2, 1, 3, SlopeStructure.GeoPts.R_SlopeIntercept));
                                RockFill.FacePt.Add
                                    (new FacePts(3, 2, 4, SlopeStructure.GeoPts.R_BottomBackOffset));
                                RockFill.FacePt.Add
                                    (new FacePts(4, 3, 5, SlopeStructure.GeoPts.R_BottomBack));

                                RockFill.FacePt.Add
                                    (new FacePts(5, 4, -1, RockFill.FacePt[0].Point));
                            }
                        }
                        else
                        {
                            if (SlopeStructure.GeoPts.R_SlopeOffset.X > SlopeStructure.GeoPts.R_SlopeToe.X)
                            {
                                // Dutch Slope
                                RockFill.FacePt.Add
                                    (new FacePts(1, 0, 2, SlopeStructure.GeoPts.R_SlopeOffset));

                                RockFill.FacePt.Add
                                    (new FacePts(2, 1, 3, SlopeStructure.GeoPts.R_SlopeIntercept));
                                RockFill.FacePt.Add
                                    (new FacePts(3, 2, 4, SlopeStructure.GeoPts.R_BottomBackOffset));
                                RockFill.FacePt.Add
                                    (new FacePts(4, 3, 5, SlopeStructure.GeoPts.R_BottomBack));

                                RockFill.FacePt.Add
                                    (new FacePts(5, 5, -1, RockFill.FacePt[0].Point));
                            }
                            else
                            {
                                // Dutch Slope with No RockFill Benching
                                RockFill.FacePt.Add
                                    (new FacePts(1, 0, 2, SlopeStructure.GeoPts.R_SlopeIntercept));
                                RockFill.FacePt.Add
                                    (new FacePts(2, 1, 3, SlopeStructure.GeoPts.R_BottomBackOffset));
                                RockFill.FacePt.Add
                                    (new FacePts(3, 2, 4, SlopeStructure.GeoPts.R_BottomBack));

                                RockFill.FacePt.Add
                                    (new FacePts(4, 3, -1, RockFill.FacePt[0].Point));
                            }
                        }
                        RockFill.FaceLine = CreateLines(RockFill.FacePt);
                        vMinX = 0.0;
                        vMaxX = 0.0;
                        SetMinMax(RockFill.FacePt, ref vMinX, ref vMaxX);
                        RockFill.MinX = vMinX;
                        RockFill.MaxX = vMaxX;

                    }

                    // Counting back from the end therefore picks R_BottomBack, R_BottomBackOffset
                    // and R_SlopeIntercept in every variant, so the retained fill begins along the
                    // rock fill's back boundary in reverse, and the slope code uses
                    // R_SlopeIntercept.X.
                    RetainedFill.FacePt.Add
                        (new FacePts(k, k + 1, k - 1, RockFill.FacePt[RockFill.FacePt.Count - 2].Point));
                    k += 1;

                    RetainedFill.FacePt.Add
                        (new FacePts(k, k + 1, k - 1, RockFill.FacePt[RockFill.FacePt.Count - 3].Point));
                    k += 1;

                    RetainedFill.FacePt.Add
                        (new FacePts(k, k + 1, k - 1, RockFill.FacePt[RockFill.FacePt.Count - 4].Point));

                    pointIdx = 1;

                    slopeCase = GetSlopePts(RockFill.FacePt[RockFill.FacePt.Count - 4].Point.X, SlopeStructure.GeoPts.MaxXTop.X);
                    switch (slopeCase)
                    {
                        case 11:
                            RetainedFill.FacePt.Add
                                (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                            k += 1;

                            break;
                        case 12:
                            RetainedFill.FacePt.Add
                                (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeToe));
                            k += 1;
                            RetainedFill.FacePt.Add
                                (new FacePts(k, k + 1, k - 1, new PointF(SlopeStructure.GeoPts.MaxXTop.X, (float)(Math.Tan(SlopeStructure.Geometry.SlopeAngle) * (SlopeStructure.GeoPts.MaxXTop.X - SlopeStructure.GeoPts.SlopeToe.X) +
                                                                                                                   SlopeStructure.GeoPts.GradeTop.Y))));
                            k += 1;

                            break;
                        case 13:
                            RetainedFill.FacePt.Add
                                (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeToe));
                            k += 1;
                            RetainedFill.FacePt.Add(new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeOff));
                            k += 1;
                            RetainedFill.FacePt.Add(new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                            k += 1;

                            break;
                        case 22:
                            if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeToe.X)
                            {
                                RetainedFill.FacePt.Add
                                    (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeToe));
                            }

                            k += 1;
                            RetainedFill.FacePt.Add(new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                            k += 1;

                            break;
                        case 23:
                            if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeToe.X)
                            {
                                RetainedFill.FacePt.Add
                                    (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeToe));
                                k += 1;
                            }
                            RetainedFill.FacePt.Add(new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeOff));
                            k += 1;
                            RetainedFill.FacePt.Add(new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                            k += 1;

                            break;
                        case 33:

                            // Slope Geometry.Off  < MaxXTop(point 19).X
                            if (SlopeStructure.GeoPts.SlopeOff.X < SlopeStructure.GeoPts.MaxXTop.X)
                            {
                                if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeToe.X)
                                {
                                    RetainedFill.FacePt.Add
                                        (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeToe));
                                    k += 1;
                                    RetainedFill.FacePt.Add(new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeOff));
                                    k += 1;
                                    RetainedFill.FacePt.Add
                                        (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                                    k += 1;
                                }
                                else if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeOff.X)
                                {
                                    RetainedFill.FacePt.Add(new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeOff));
                                    k += 1;
                                    RetainedFill.FacePt.Add
                                        (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                                    k += 1;
                                }
                                else
                                {
                                    RetainedFill.FacePt.Add
                                        (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                                    k += 1;
                                }

                            }
                            else if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeToe.X)
                            {
                                RetainedFill.FacePt.Add
                                    (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.SlopeToe));
                                k += 1;
                                RetainedFill.FacePt.Add
                                    (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                                k += 1;
                            }
                            else if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeOff.X)
                            {
                                RetainedFill.FacePt.Add
                                    (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                                k += 1;
                            }
                            else
                            {
                                RetainedFill.FacePt.Add
                                    (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXTop));
                                k += 1;
                            }
                            break;
                    }

                    RetainedFill.FacePt.Add
                        (new FacePts(k, k + 1, k - 1, SlopeStructure.GeoPts.MaxXBottom));
                    k += 1;
                    RetainedFill.FacePt.Add
                        (new FacePts(k, k + 1, -1, RetainedFill.FacePt[0].Point));

                }
                RetainedFill.FaceLine = CreateLines(RetainedFill.FacePt);
                vMinX = 0.0;
                vMaxX = 0.0;
                SetMinMax(RetainedFill.FacePt, ref vMinX, ref vMaxX);
                RetainedFill.MinX = vMinX;
                RetainedFill.MaxX = vMaxX;
            }
            else
            {
                //Non-Gravity Stuff
                j = 0;

                // The non-gravity retained fill starts at the two reinforced fill points before
                // its closing one, CalcReinEndBottom and the last surface point. It then follows
                // the ground to MaxXTop, goes down to MaxXBottom and closes.
                slopeCase = GetSlopePts(ReinforcedFill.FacePt[ReinforcedFill.FacePt.Count - 2].Point.X, SlopeStructure.GeoPts.MaxXTop.X);

                RetainedFill.FacePt.Add
                    (new FacePts(j, j + 1, j - 1, ReinforcedFill.FacePt[ReinforcedFill.FacePt.Count - 2].Point));
                RetainedFill.FacePt.Add
                    (new FacePts(j, j + 1, j - 1, ReinforcedFill.FacePt[ReinforcedFill.FacePt.Count - 3].Point));


                switch (slopeCase)
                {
                    case 11:
                        RetainedFill.FacePt.Add
                            (new FacePts(j, j + 1, j - 1, SlopeStructure.GeoPts.MaxXTop));
                        j += 1;

                        break;
                    case 12:
                        RetainedFill.FacePt.Add
                            (new FacePts(j, j + 1, j - 1, SlopeStructure.GeoPts.SlopeToe));
                        j += 1;
                        RetainedFill.FacePt.Add(new FacePts(j, j + 1, j - 1, SlopeStructure.GeoPts.MaxXTop));
                        j += 1;


                        break;
                    case 13:
                        RetainedFill.FacePt.Add
                            (new FacePts(j, j + 1, j - 1, SlopeStructure.GeoPts.SlopeToe));
                        j += 1;
                        RetainedFill.FacePt.Add(new FacePts(j, j + 1, j - 1, SlopeStructure.GeoPts.SlopeOff));
                        j += 1;
                        RetainedFill.FacePt.Add(new FacePts(j, j + 1, j - 1, SlopeStructure.GeoPts.MaxXTop));
                        j += 1;

                        break;
                    case 22:
                        RetainedFill.FacePt.Add(new FacePts(j, j + 1, j - 1, SlopeStructure.GeoPts.MaxXTop));
                        j += 1;

                        break;
                    case 23:
                        RetainedFill.FacePt.Add(new FacePts(j, j + 1, j - 1, SlopeStructure.GeoPts.SlopeOff));
                        j += 1;
                        RetainedFill.FacePt.Add(new FacePts(j, j + 1, j - 1, SlopeStructure.GeoPts.MaxXTop));
                        j += 1;

                        break;
                    case 33:
                        RetainedFill.FacePt.Add(new FacePts(j, j + 1, j - 1, SlopeStructure.GeoPts.MaxXTop));
                        j += 1;

                        break;
                }

                RetainedFill.FacePt.Add(new FacePts(j, j + 1, j - 1, SlopeStructure.GeoPts.MaxXBottom));
                j += 1;

                RetainedFill.FacePt.Add(new FacePts(j, j + 1, j - 1, RetainedFill.FacePt[0].Point));

                RetainedFill.FaceLine = CreateLines(RetainedFill.FacePt);
                vMinX = 0.0;
                vMaxX = 0.0;
                SetMinMax(RetainedFill.FacePt, ref vMinX, ref vMaxX);
                RetainedFill.MinX = vMinX;
                RetainedFill.MaxX = vMaxX;
            }

            // This order fixes the LayerData indices used elsewhere: 0 Foundation, 1 LevelingPad,
            // 2 Wall, 3 ReinforcedFill, 4 RetainedFill, 5 RockFill.
            GlobalVar.LayerData.Add(Foundation);
            GlobalVar.LayerData.Add(LevelingPad);
            GlobalVar.LayerData.Add(Wall);
            GlobalVar.LayerData.Add(ReinforcedFill);
            GlobalVar.LayerData.Add(RetainedFill);
            if (SlopeStructure.SelectFill)
            {
                GlobalVar.LayerData.Add(RockFill);
            }
        }

        /// <summary>
        /// Ground elevation behind the wall at X. It is flat at SlopeToe.Y before the toe or when
        /// there is no slope, flat at SlopeOff.Y past SlopeOff, and on the slope line in between.
        /// Example: toe (3,2), tanθ 0.5 and X 5 give 3.
        /// </summary>
        public PointF GetCoorOnEnterLine(double vXcoor)
        {
            if (vXcoor < SlopeStructure.GeoPts.SlopeToe.X || this.SlopeStructure.Geometry.SlopeAngle == 0)
            {
                return new PointF((float)vXcoor, SlopeStructure.GeoPts.SlopeToe.Y);
            }

            if (vXcoor > SlopeStructure.GeoPts.SlopeOff.X)
            {
                return new PointF((float)vXcoor, SlopeStructure.GeoPts.SlopeOff.Y);
            }

            return new PointF((float)vXcoor, (float)
                (SlopeStructure.GeoPts.SlopeToe.Y + (vXcoor - SlopeStructure.GeoPts.SlopeToe.X) * Math.Tan(SlopeStructure.Geometry.SlopeAngle)));
        }

        /// <summary>
        /// Entry points along the upper ground, spaced vincrement percent of GradeTop.Y apart; 5
        /// with GradeTop.Y 6 gives a step of 0.3. They start 1 ft past GradeTop (and past
        /// BottomBack in gravity designs) and continue while X stays below DepthOfSearch ×
        /// GradeTop.Y + GradeTop.X + the back limit. The do-while adds at least one point, and the
        /// step must be positive for the loop to reach its limit.
        /// </summary>
        public void DefineInputPoints(double vincrement)
        {
            _increment = vincrement / 100;

            if (EnterPts is null)
            {
                EnterPts = new List<PointF>();
            }
            else
            {
                EnterPts.Clear();
            }
            double vPt;
            if (GlobalVar.Gravity)
            {
                vPt = Math.Max(SlopeStructure.GeoPts.GradeTop.X, SlopeStructure.GeoPts.BottomBack.X) + Util.ft_mt(1);
            }
            else
            {
                vPt = SlopeStructure.GeoPts.GradeTop.X + Util.ft_mt(1);
            }
            double vIncrement = _increment * SlopeStructure.GeoPts.GradeTop.Y;
            double vMaxRight = 0;
            if (GlobalVar.Gravity)
            {
                vMaxRight = SlopeStructure.GeoPts.BottomBack.X;
            }
            else
            {
                vMaxRight = SlopeStructure.GeoPts.CalcReinEndBottom.X;
            }

            do
            {
                EnterPts.Add(GetCoorOnEnterLine(vPt));
                vPt += vIncrement;

            } while (vPt < SlopeStructure.DepthOfSearch * SlopeStructure.GeoPts.GradeTop.Y + SlopeStructure.GeoPts.GradeTop.X + vMaxRight);
        }

        /// <summary>
        /// Ground elevation in front of the wall. It is Embed.Y right of ToeSlopeBench or when
        /// there is no toe slope, on the toe slope between ToeSlopeOffset and the bench, and flat
        /// at the slope's lower end left of ToeSlopeOffset. Example: Embed.Y 0.6, bench X −1,
        /// offset X −4 and tanθ 0.5 give 0.1 at X −2 and 0.6 − 3·0.5 = −0.9 at X −6.
        /// </summary>
        public PointF GetCoorOnExitLine(double Xcoor)
        {
            if (Xcoor > SlopeStructure.GeoPts.ToeSlopeBench.X)
            {
                return new PointF((float)Xcoor, SlopeStructure.GeoPts.Embed.Y);
            }

            if (SlopeStructure.Geometry.ToeSlopeAngle == 0)
            {
                return new PointF((float)Xcoor, SlopeStructure.GeoPts.Embed.Y);
            }

            if (Xcoor < SlopeStructure.GeoPts.ToeSlopeOffset.X)
            {
                return new PointF((float)Xcoor, (float)(SlopeStructure.GeoPts.Embed.Y - (SlopeStructure.GeoPts.ToeSlopeBench.X - SlopeStructure.GeoPts.ToeSlopeOffset.X) * Math.Tan(SlopeStructure.Geometry.ToeSlopeAngle)));
            }
            else
            {
                return new PointF((float)Xcoor, (float)(SlopeStructure.GeoPts.Embed.Y + (Xcoor - SlopeStructure.GeoPts.ToeSlopeBench.X) * Math.Tan(SlopeStructure.Geometry.ToeSlopeAngle)));
            }
        }

        /// <summary>
        /// Exit points on the lower ground, starting 3 ft left of Embed.X and stepping left by
        /// vincrement percent of GradeTop.Y until X reaches −vDepth. vDepth is the larger of
        /// DepthOfSearch × GradeTop.Y and |ToeSlopeOffset.X|. A point is kept only if one more step
        /// still stays at or right of MinXBottom.X. FacePts is not touched here.
        /// </summary>
        public void DefineExitPoints(double vincrement)
        {
            if (ExitPts is null)
            {
                ExitPts = new List<PointF>();
            }
            else
            {
                ExitPts.Clear();
            }
            _increment = vincrement / 100;
            double vIncrement = _increment * SlopeStructure.GeoPts.GradeTop.Y;
            double vPoint = SlopeStructure.GeoPts.Embed.X - Util.ft_mt(3);
            double vDepth = 0;

            if (SlopeStructure.DepthOfSearch * SlopeStructure.GeoPts.GradeTop.Y < Math.Abs(SlopeStructure.GeoPts.ToeSlopeOffset.X))
            {
                vDepth = Math.Abs(SlopeStructure.GeoPts.ToeSlopeOffset.X);
            }
            else
            {
                vDepth = SlopeStructure.DepthOfSearch * SlopeStructure.GeoPts.GradeTop.Y;
            }

            do
            {
                if (vPoint - vIncrement < SlopeStructure.GeoPts.MinXBottom.X)
                {
                    vPoint -= vIncrement;
                    continue;
                }
                else
                {

                    ExitPts.Add(GetCoorOnExitLine(vPoint));
                    vPoint -= vIncrement;
                    continue;
                }
            } while (vPoint > -vDepth);
        }

        /// <summary>
        /// Global search. For each entry and exit pair, starting from the selected indices, it fits
        /// an arc through the entry point, a back point and the exit point, checks it with
        /// FindCenters, and lets GlobalDesign grow and score it into SlopeStructure.GlobalData. The
        /// back point starts at BottomBack and steps right by SearchIncrements until the line from
        /// it to the entry point is at least as steep as the chord, or until it reaches the entry
        /// X.
        /// </summary>
        public void Calc_Global_Stability(dSetProgessBar setprogressbar)
        {

            GlobalVar.Global = true;

            // Clear the previously calculated data
            SlopeStructure.GlobalData.Clear();

            // Assign the appropriate soils based on whether we are a reinforced slope or not
            if (SlopeStructure.noFace)
            {
                Wall.Soils = ReinforcedFill.Soils;
            }
            else
            {
                Wall.Soils = GlobalVar.SlopeDesign.Wall.Soils;
            }

            // Indices start at the selected one-based positions minus one. After the first entry
            // point the exit index restarts at 0, and the output filter walks it up to the
            // selected range.
            int entryIdx = 0, exitIdx = 0;

            if (GlobalVar.SlopeDesign.SelectedInput > 0)
            {
                entryIdx = GlobalVar.SlopeDesign.SelectedInput - 1;
            }

            if (GlobalVar.SlopeDesign.SelectedOutput > 0)
            {
                exitIdx = GlobalVar.SlopeDesign.SelectedOutput - 1;
            }

            PointF backPoint = SlopeStructure.GeoPts.BottomBack;

            do
            {
                int progress = (int)(((EnterPts[entryIdx].X - EnterPts[0].X) / (EnterPts[EnterPts.Count - 1].X - EnterPts[0].X)) * 100);

                if (progress <= 100)
                {
                    setprogressbar(progress);
                }

                do
                {
                    //Check for user defined input and output points
                    if (GlobalVar.SlopeDesign.SelectedInput > 0)
                    {
                        if (entryIdx < GlobalVar.SlopeDesign.SelectedInput - 1)
                        {
                            entryIdx += 1;
                            continue;
                        }
                        else if (entryIdx > GlobalVar.SlopeDesign.SelectedInputTo - 1)
                        {
                            // Leaving here advances to the next entry point with exitIdx back at 0.
                            break;
                        }
                    }
                    if (GlobalVar.SlopeDesign.SelectedOutput > 0)
                    {
                        if (exitIdx < GlobalVar.SlopeDesign.SelectedOutput - 1)
                        {
                            exitIdx += 1;
                            continue;
                        }
                        else if (exitIdx > GlobalVar.SlopeDesign.SelectedOutputTo - 1)
                        {
                            exitIdx += 1;
                            continue;
                        }
                    }

                    //  Neue Berechnung des Schnittpunktes der Kreismittelpunktlinie zur Geraden Kreis/Geländeoberfläche
                    //  Anfang

                    backPoint = SlopeStructure.GeoPts.BottomBack;
                    // Example: entry (10,6), exit (2,0), BottomBack (0,0) and increment 0.5 give a
                    // chord slope of 0.75 and a back-line slope of 0.6. The back point steps right
                    // to X 2, where 6/8 = 0.75 ends the walk. The walk needs SearchIncrements
                    // above zero, and GlobalDesign only replaces a non-positive value after the
                    // first walk.
                    double backPointSlope = (EnterPts[entryIdx].Y - backPoint.Y) /
                                  (EnterPts[entryIdx].X - backPoint.X);

                    double chordSlope = ((EnterPts[entryIdx].Y - ExitPts[exitIdx].Y) / (EnterPts[entryIdx].X - ExitPts[exitIdx].X));

                    // um eine genaue Berechnung zu haben durch nE iterationsschritte den geschnittenen punkt ermitteln
                    //
                    while (backPointSlope < chordSlope && ((EnterPts[entryIdx].X - backPoint.X) > 0))
                    {
                        backPoint.X += (float)GlobalVar.SlopeDesign.SearchIncrements;
                        backPointSlope = (EnterPts[entryIdx].Y - backPoint.Y) / (EnterPts[entryIdx].X - backPoint.X);
                    }
                    // ENDE

                    GlobalVar.arc = new FailurePointData(EnterPts[entryIdx], backPoint, ExitPts[exitIdx]);
                    GlobalVar.arc.ID += 1;

                    // An arc whose center falls below the entry point is skipped before any
                    // slicing.
                    if (!FindCenters(backPoint))
                    {
                        exitIdx += 1;
                        continue;
                    }

                    GlobalDesign();
                    exitIdx += 1;
                } while (exitIdx < ExitPts.Count);
                entryIdx += 1;
                exitIdx = 0;

            } while (entryIdx < EnterPts.Count);

            // Sorts ascending, so GlobalData[0] holds the lowest Bishop factor found.
            SlopeStructure.GlobalData.Sort(delegate (FailurePointData p1, FailurePointData p2) { return p1.MinBishopFs.CompareTo(p2.MinBishopFs); });
        }
    }
}
