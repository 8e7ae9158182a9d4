/*
 * Lays out a gravity retaining wall as a series of stages and checks each one for sliding and
 * overturning. Each stage is a WallStructure in Section.WallStructures that holds the rows from
 * the top down to one row. On a new calculation, CalcFirstRow places the top unit and creates the
 * first stage, and CalcNextRows continues the layout from the height it leaves. On a
 * recalculation, ReBuildWall rebuilds the stages from the current rows and Calculate runs on each
 * stage in turn. Calculate reads and changes the current WallStructure, and FinishLayout then
 * copies the results of the last, full-height stage into Section.WallStructure.
 */
using AnalysisLibrary.Routines;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AnalysisLibrary
{
    public partial class GravityDesign : WallDesign
    {
        /// <summary>
        /// Ignores the reinforcing list and runs the plain gravity check, because a gravity wall
        /// carries no reinforcing.
        /// </summary>
        public override bool Calculate(TCalcMode calcMode, List<Reinforcing> reinforcing)
        {
            return Calculate(calcMode);
        }

        public override bool Calculate(TCalcMode calcMode)
        {
            // Both flags start true, and each failed check later clears passed. padSlidingOk stays
            // true whenever the leveling-pad checks are skipped, so the final pad test can only
            // fail the wall after those checks have actually run.
            bool passed = true;
            bool padSlidingOk = true;
            // With manual recalculation on, the method reports a pass without computing anything,
            // so the stage keeps whatever values it held before.
            if (GlobalVar.Preferences.ManualReCalc)
                return true;


            // Sets up the current stage and then builds its geometry from the back height at the
            // vertical interface. Soil blocks are added only after the geometry exists.
            CalcInitialize(Section, WallStructure);

            double GeoHeight = AnalysisLibrary.Routines.Routines.GetBackHeight(WallStructure, Section.VertInterface);
            CalcGeometry(GeoHeight);
            AnalysisLibrary.Routines.Routines.AddSoilBlocks(Section, WallStructure);

            // Weights and earth forces come first, then their vertical and horizontal parts,
            // centres of mass, lever lengths and moments. The three Sum calls come last.
            // SetEarthPressuresAtLevelingPad repeats most of this sequence, but without the
            // seismic Pa step.
            CalcWeights();
            CalcEarthForces(WallStructure);
            WallStructure.ExternalEP.CalcSeismicPa();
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


            // The sliding result at the block base is kept apart from the pad result.
            // overturningOk may be replaced below by a check made at the pad base.
            bool slidingOk = CalcSliding();

            bool overturningOk = CalcOverturning();
            CalcEccentricity();

            //calc factors at base of level pad for concrete/stones, if segmental eligble, just calc overturning
            if (AnalysisLibrary.Routines.Routines.GTE(Math.Round(WallStructure.Geometry.DesignHt, 2), WallStructure.Geometry.Ht - AnalysisLibrary.Routines.Routines.GetBlockHeight() / 2) && (!GlobalVar.CheckTopOfWall))
            {
                // The pad checks run only for the bottom stage. That is the case when the rounded
                // DesignHt is within half a block height of Ht; for example, with Ht 3.0 and a
                // block height of 0.2, DesignHt must reach 2.9. Calc_Levelpd is raised only while
                // these checks run and is lowered again before the block ends.
                GlobalVar.Calc_Levelpd = true;
                // lastRowLength is the length of the last row of this stage.
                double lastRowLength = WallStructure.WallRows[WallStructure.WallRows.Count - 1].Length;

                // A concrete pad at least LvlPadLimit thick gets its own geometry and pressures. A
                // thinner pad keeps the block-base geometry and only reruns pressures and
                // eccentricity.
                if (WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                    if (WallStructure.Geometry.LpThickness >= GlobalVar.Preferences.LvlPadLimit)
                    {
                        if (GlobalVar.Preferences.ForcesToBaseOfConcretePad) // added 10/1/17
                        {
                            // The front of the pad bottom lies LpThickness below the origin. The
                            // back X adds the rear pad width and the horizontal run of the last
                            // row. The back Y drops by sin(tilt) times the last row plus both pad
                            // widths. Example: thickness 0.15, tilt 0.1 rad, row 1.0 and widths
                            // 0.15 each give Y = -0.15 - 0.0998*1.3 ≈ -0.28.
                            WallStructure.GeoPts.BottomFrontLvlPd.Y = (float)(-WallStructure.Geometry.LpThickness);
                            WallStructure.GeoPts.BottomBackLvlPd.X = (float)(WallStructure.GeoPts.BottomFront.X + WallStructure.Geometry.LpWidthRear + Math.Cos(WallStructure.Geometry.Tilt) * lastRowLength);
                            WallStructure.GeoPts.BottomBackLvlPd.Y = (float)(WallStructure.GeoPts.BottomFrontLvlPd.Y - Math.Sin(WallStructure.Geometry.Tilt) * (lastRowLength + WallStructure.Geometry.LpWidthFront + WallStructure.Geometry.LpWidthRear));

                            WallStructure.Geometry.DesignHt = WallStructure.Geometry.Ht + WallStructure.Geometry.LpThickness;

                            // The face angle is set on the pad pressure object, and soil blocks
                            // are rebuilt for the moved pad corners before forces are recomputed.
                            WallStructure.ExternalEP_lvlpad.FFaceAngle = SetFaceAngle("External", true);
                            AnalysisLibrary.Routines.Routines.AddSoilBlocks(Section, WallStructure);

                            SetEarthPressuresAtLevelingPad();

                            CalEccentricityAtLevelingPad();
                            // Pad sliding is kept in its own flag. Overturning and bearing are
                            // then recomputed with the pad-base forces.
                            padSlidingOk = CalcSlidingAtBaseOfLevelingPad();
                            overturningOk = CalcOverturning();
                            CalcBearing(lastRowLength);  // v15.2.1
                        }
                        else
                        {
                            // In this branch only the back X of the pad bottom moves. The Y values
                            // and DesignHt stay as they were, and SetEarthPressures runs instead
                            // of the full recomputation.
                            WallStructure.GeoPts.BottomBackLvlPd.X = (float)(WallStructure.GeoPts.BottomFront.X + WallStructure.Geometry.LpWidthRear + Math.Cos(WallStructure.Geometry.Tilt) * lastRowLength);

                            WallStructure.ExternalEP_lvlpad.FFaceAngle = SetFaceAngle("External", true);
                            AnalysisLibrary.Routines.Routines.AddSoilBlocks(Section, WallStructure);

                            SetEarthPressures(); // (v26) - atLevelingPad

                            CalEccentricityAtLevelingPad();
                            padSlidingOk = CalcSlidingAtBaseOfLevelingPad();
                            overturningOk = CalcOverturning();
                            CalcBearing(lastRowLength);  // v15.2.1
                        }
                    }
                    else
                    {

                        // For a thin pad the face angle goes on ExternalEP rather than
                        // ExternalEP_lvlpad, and the ordinary CalcEccentricity is used.
                        WallStructure.ExternalEP.FFaceAngle = SetFaceAngle("External", true);
                        AnalysisLibrary.Routines.Routines.AddSoilBlocks(Section, WallStructure);

                        SetEarthPressures();

                        CalcEccentricity();
                        padSlidingOk = CalcSlidingAtBaseOfLevelingPad();
                        overturningOk = CalcOverturning();
                        CalcBearing(lastRowLength);  // v15.2.1
                    }
                }
                else // 2/24/13
                {
                    // A pad that is not concrete is checked for sliding at its base only when
                    // SlidingOnFoundation is set; otherwise padSlidingOk stays true. Bearing is
                    // computed either way.
                    if (GlobalVar.Preferences.SlidingOnFoundation)  // added 10/1/17
                        padSlidingOk = CalcSlidingAtBaseOfLevelingPad();
                    CalcBearing(lastRowLength);  // v15.2.1
                }
                GlobalVar.Calc_Levelpd = false;
                WallStructure.Geometry.DesignHt = WallStructure.Geometry.Ht;
            }
            if (!overturningOk)
                passed = false;
            // A failed pad sliding check fails the wall only when BottomBack.Y is at or below
            // Util.ft_mt(0.1). A base higher than that ignores the pad result.
            if ((WallStructure.GeoPts.BottomBack.Y <= Util.ft_mt(0.1)) && (!padSlidingOk)) // 12/2/17
                passed = false;
            if (!slidingOk)
                passed = false;

            // The result is true only when overturning and block-base sliding pass, and pad
            // sliding either passes or does not apply.
            return passed;
        }

        /// <summary>
        /// Builds one stage per row, so stage j holds rows 0 to j of the source wall. Each row's
        /// Granular_M, and that of its first block, is set from the infill soil weight when it is
        /// positive, and from the soil wedge weight otherwise. For example, an infill Gamma of 0
        /// gives the soil wedge Gamma.
        /// </summary>
        public virtual void ReBuildWall(WallStructure wallStructure)
        {
            // Clearing first keeps stage index j equal to row index j. The code below depends on
            // that when it indexes Section.WallStructures[j].
            Section.WallStructures.Clear(); //Just to be sure

            for (int j = 0; j < wallStructure.WallRows.Count; j++)
            {
                Section.WallStructures.Add(new WallStructure(Section.WallStructure, Section.DesignMethod));

                Section.WallStructures[j].WallRows.Clear();
                for (int i = 0; i <= j; i++)
                {
                    Section.WallStructures[j].WallRows.Add(wallStructure.WallRows[i]);

                    if (wallStructure.InFillSoil.Gamma > 0)
                    {
                        wallStructure.WallRows[i].Blocks[0].Granular_M = wallStructure.InFillSoil.Gamma;
                        wallStructure.WallRows[i].Granular_M = wallStructure.InFillSoil.Gamma;
                    }
                    else
                    {
                        wallStructure.WallRows[i].Blocks[0].Granular_M = wallStructure.SoilWedgeSoil.Gamma;
                        wallStructure.WallRows[i].Granular_M = wallStructure.SoilWedgeSoil.Gamma;
                    }
                }

                // The design height of a stage runs from the top down to its lowest row's first
                // block origin. Example: Ht 2.0 and origin Y 0.6 give a DesignHt of 1.4.
                Section.WallStructures[j].Geometry.DesignHt = Section.WallStructures[j].Geometry.Ht - wallStructure.WallRows[j].Blocks[0].BlockOrigin.Y;
                // if the top block isn't full height, need to check the block origin with the base of the lowest block
                //     when you go to the next layer or you will have a step incorrectly.

                if (wallStructure.WallRows[j].Blocks[0].BlockOrigin != wallStructure.WallRows[j].BlockOrigin)
                    Section.WallStructures[j].WallRows[j].BlockOrigin = wallStructure.WallRows[j].Blocks[0].BlockOrigin;

                // Each stage takes the source wall's pad type, fill options, vendor, soils,
                // factors of safety and seismic settings by assignment.
                Section.WallStructures[j].LevelingPad = wallStructure.LevelingPad;
                Section.WallStructures[j].SelectFill = wallStructure.SelectFill;
                Section.WallStructures[j].CrushStoneOverBlock = wallStructure.CrushStoneOverBlock;
                Section.WallStructures[j].BlkVendor = wallStructure.BlkVendor;
                Section.WallStructures[j].InternalSoil = wallStructure.InternalSoil;
                Section.WallStructures[j].ExternalSoil = wallStructure.ExternalSoil;
                Section.WallStructures[j].FoundationSoil = wallStructure.FoundationSoil;
                Section.WallStructures[j].LevelingPadSoil = wallStructure.LevelingPadSoil;
                Section.WallStructures[j].InFillSoil = wallStructure.InFillSoil;
                Section.WallStructures[j].SoilWedgeSoil = wallStructure.SoilWedgeSoil;
                Section.WallStructures[j].IFoS = wallStructure.IFoS;
                Section.WallStructures[j].seisIFoS = wallStructure.seisIFoS;
                Section.WallStructures[j].Seismic = wallStructure.Seismic;
            }
        }

        /// <summary>
        /// Recomputes forces and moments after the geometry has been moved to the pad base. Soil
        /// blocks are added before initializing, earth forces come before weights, and neither
        /// CalcGeometry nor the seismic Pa step runs here.
        /// </summary>
        public virtual void SetEarthPressuresAtLevelingPad()
        {
            AnalysisLibrary.Routines.Routines.AddSoilBlocks(Section, WallStructure);
            CalcInitialize(Section, WallStructure);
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
        /// useCap and vertY are only used on the new-layout path.
        /// </summary>
        public override void Layout(TCalcMode calc)
        {
            bool useCap;
            double vertY;

            // A recalculation rebuilds the stages from the current rows; a missing wall leaves
            // the stages as they are. Otherwise reinforcing is cleared, because a gravity wall has none.
            if ((calc == TCalcMode.cmReCalc) || (Section.WallStructure == null))
            { if (Section.WallStructure != null) ReBuildWall(Section.WallStructure); }
            else
            {
                Section.WallStructure.Reinforcing.Clear();
            }
            // A new layout builds the rows and stages from nothing. Any other mode recomputes the
            // stages that already exist.
            if (calc == TCalcMode.cmNewCalc)
            {
                {
                    // A face block height of zero means no block is selected, so the layout stops
                    // with an exception.
                    double currHeight = GlobalVar.FaceBlockHeight;
                    useCap = AnalysisLibrary.Routines.Routines.GetUseCap();

                    if (currHeight == 0)
                        throw new System.Exception("No Block Selected");

                    double baseBlockOffset = Section.WallStructure.Geometry.BaseBlockOffset;
                    // CapBlocks is filled from the cap list that GetCapCount returns.
                    // GetTotalCount returns the cap index, the total row count and a starting
                    // height.
                    GlobalVar.CapBlocks = GetCapCount().Item1;
                    Tuple<int, int, double> t = GetTotalCount(currHeight, GlobalVar.CapBlocks.Count, baseBlockOffset);
                    int capUnit = t.Item1;
                    int totalCount = t.Item2;
                    // The first row's position starts from the returned height, less the base
                    // offset, less the top unit's height times cos(tilt). Example: tilt 0, height
                    // 2.0, offset 0.1 and a cap of 0.1 give vertY = 1.8.
                    vertY = t.Item3 - baseBlockOffset;
                    if (GlobalVar.CapBlocks.Count == 0)
                        vertY -= GlobalVar.FaceBlocks[0].Height_M * Math.Cos(Section.WallStructure.Geometry.Tilt);
                    else
                        vertY -= GlobalVar.CapBlocks[t.Item1].Height_M * Math.Cos(Section.WallStructure.Geometry.Tilt);  // Fixed cap height

                    // CalcFirstRow lowers vertY through ref, so CalcNextRows starts below the
                    // first row.
                    CalcFirstRow(true, totalCount, capUnit, currHeight, useCap, ref vertY);
                    CalcNextRows(true, totalCount, currHeight, vertY);



                    // Section.WallStructure takes its geometry points from the last stage built.
                    int lastindx = Section.WallStructures.Count - 1;
                    Section.WallStructure.GeoPts.Copy(Section.WallStructures[lastindx].GeoPts);
                }
            }
            else
            {
                // Each stage is made current in both Section.WallStructure and the inherited
                // WallStructure field before Calculate runs, because Calculate works on
                // WallStructure. The pass or fail result is not kept.
                for (int i = 0; i < Section.WallStructures.Count; i++)
                {
                    Section.WallStructure = Section.WallStructures[i];
                    WallStructure = Section.WallStructure;
                    Calculate(TCalcMode.cmReCalc);
                }
            }
            // The last stage is the full-height wall and becomes current. With no stages, the
            // index is -1 and the List indexer throws.
            Section.WallStructure = Section.WallStructures[Section.WallStructures.Count - 1]; // since this would be the same wall, just when we created a new one; //10/1/2012

            // The design height is reset to the full wall height and the geometry rebuilt from it
            // before the layers are named and the results gathered.
            Section.WallStructure.Geometry.DesignHt = Section.WallStructure.Geometry.Ht;
            CalcGeometry(Section.WallStructure.Geometry.DesignHt);
            AnalysisLibrary.Routines.Routines.NameWallLayers(Section.WallStructures);
            FinishLayout();
        }

        /// <summary>
        /// Sets the same pad-base geometry as the thick-pad branch of Calculate, but takes its row
        /// length from the tallest stage. It also sets FLocalHeight and leaves DesignHt at Ht plus
        /// the pad thickness.
        /// </summary>
        public void SetParametersForBaseOfLevelingPad()
        {
            // lastRowLength is the length of the last row of the tallest stage.
            double lastRowLength = Section.WallStructures[Section.WallStructures.Count - 1].WallRows[Section.WallStructures[Section.WallStructures.Count - 1].WallRows.Count - 1].Length;

            WallStructure.GeoPts.BottomFrontLvlPd.Y = (float)(- WallStructure.Geometry.LpThickness);
            WallStructure.GeoPts.BottomBackLvlPd.X = (float)(WallStructure.GeoPts.BottomFront.X+ WallStructure.Geometry.LpWidthRear + Math.Cos(WallStructure.Geometry.Tilt) * lastRowLength);
            WallStructure.GeoPts.BottomBackLvlPd.Y = (float)(WallStructure.GeoPts.BottomFrontLvlPd.Y - Math.Sin(WallStructure.Geometry.Tilt) * (lastRowLength + WallStructure.Geometry.LpWidthFront + WallStructure.Geometry.LpWidthRear));

            WallStructure.ExternalEP_lvlpad.FLocalHeight = WallStructure.Geometry.Ht + WallStructure.Geometry.LpThickness;
            WallStructure.Geometry.DesignHt = WallStructure.Geometry.Ht + WallStructure.Geometry.LpThickness;

            WallStructure.ExternalEP_lvlpad.FFaceAngle = SetFaceAngle("External", true);
            SetEarthPressuresAtLevelingPad();
        }
        //--------------------------------------------------------------------------//
        // Public Shared Functions
        //

        public static Tuple<List<WallBlocks>, List<string>> GetCapCount()
        {
            // The two lists stay parallel: the name at each index belongs to the cap at the same
            // index.
            List<WallBlocks> OutCaps = new List<WallBlocks>();
            List<string> capsNames = new List<string>();

            foreach (WallBlocks cap in GlobalVar.BlocksAvailable)
            {
                int h = 0;

                // Caps are picked by Blktype code: a leading letter followed by a one- or
                // two-digit number, which is parsed as h. For this vendor the codes start with "C"
                // or "T"; for other vendors they start with "C" but not "CH". A code that is not
                // numeric after its first letter, such as the deep cap C0D, leaves h at 0.
                if (AnalysisLibrary.Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 11, "MAGNUMSTONE"))
                {
                    // A two-character code such as C8 parses one digit, giving h = 8. A longer
                    // code such as C12 parses the next two characters, giving h = 12. Substring
                    // throws on codes shorter than these checks need.
                    if (cap.Blktype.Substring(0, 1) == "C" || cap.Blktype.Substring(0, 1) == "T")
                    {
                        if (cap.Blktype.Length == 2)
                            int.TryParse(cap.Blktype.Substring(1, 1), out h);
                        else
                            int.TryParse(cap.Blktype.Substring(1, 2), out h);

                        // The name comes from GetCapName for the parsed number, so a code that
                        // parsed to 0 still gets a name looked up for 0.
                        capsNames.Add(AnalysisLibrary.Routines.Routines.GetCapName(h, GlobalVar.BlocksAvailable));
                        OutCaps.Add(cap);
                    }
                }
                else if (cap.Blktype.Substring(0, 1) == "C" && cap.Blktype.Substring(1, 1) != "H")
                {
                    if (cap.Blktype.Length == 2)
                        int.TryParse(cap.Blktype.Substring(1, 1), out h);
                    else
                        int.TryParse(cap.Blktype.Substring(1, 2), out h);

                    capsNames.Add(AnalysisLibrary.Routines.Routines.GetCapName(h, GlobalVar.BlocksAvailable));
                    OutCaps.Add(cap);
                }
            }
            return new Tuple<List<WallBlocks>, List<string>>(OutCaps, capsNames);
        }

        public virtual void FinishLayout()
        {
            // Missing factor-of-safety objects are created first, ordinary and seismic. Any
            // exception in this block is swallowed, so the copies below still run.
            try
            {
                if (Section.WallStructure.OFoS == null)
                    Section.WallStructure.OFoS = new FactorsOfSafety(false);
                if (Section.WallStructure.seisOFoS == null)
                    Section.WallStructure.seisOFoS = new FactorsOfSafety(true);
                Section.WallStructure.OFoS.Copy(Section.WallStructures[Section.WallStructures.Count - 1].OFoS);
                Section.WallStructure.seisOFoS.Copy(Section.WallStructures[Section.WallStructures.Count - 1].seisOFoS);
            }
            catch
            {
            }
            Section.WallStructure.Seismic.Copy(Section.WallStructures[Section.WallStructures.Count - 1].Seismic);
            Section.WallStructure.Bearing = Section.WallStructures[Section.WallStructures.Count - 1].Bearing;
            Section.WallStructure.sBearing = Section.WallStructures[Section.WallStructures.Count - 1].sBearing;
            Section.WallStructure.Qult = Section.WallStructures[Section.WallStructures.Count - 1].Qult;
            Section.WallStructure.Qults = Section.WallStructures[Section.WallStructures.Count - 1].Qults;
            Section.WallStructure.ExternalEP.Copy(Section.WallStructures[Section.WallStructures.Count - 1].ExternalEP); // 4/3/13 needed these two lines in order for new Wall data (Pa etc.) to be used
            Section.WallStructure.ExternalEP_lvlpad.Copy(Section.WallStructures[Section.WallStructures.Count - 1].ExternalEP_lvlpad);
            Section.WallStructure.LevelingPadSoil.Copy(Section.WallStructures[Section.WallStructures.Count - 1].LevelingPadSoil);  // (v24)
            // The result data is assigned rather than copied, unlike the Copy calls above.
            Section.WallStructure.ResultData = Section.WallStructures[Section.WallStructures.Count - 1].ResultData;
            Section.WallStructure.ResultData_LvlPd = Section.WallStructures[Section.WallStructures.Count - 1].ResultData_LvlPd;

            // v19 - v1.0 - added passive wall params - must move from AS-Class to local
            Section.WallStructure.ExternalEP.FPpassiveWall = Section.WallStructures[Section.WallStructures.Count - 1].ExternalEP.FPpassiveWall;

            Section.WallStructure.GeoPts.Copy(Section.WallStructures[Section.WallStructures.Count - 1].GeoPts);
            // The lowest factors are searched after the geometry points are copied, and the hinge
            // height and external design height are taken from the last stage afterwards.
            SearchForLowestFactors();
            Section.WallStructure.HingeHeight = (Section.WallStructures[Section.WallStructures.Count - 1].HingeHeight);
            Section.WallStructure.Geometry.DesignHtExt = (Section.WallStructures[Section.WallStructures.Count - 1].Geometry.DesignHtExt);
        }

        public void CopySoilBlocksLevelingPad()
        {
        }

        public void CopySoilBlocks()
        {
        }

        /// <summary>
        /// Builds the top row from the cap unit when caps exist and from the first face block
        /// otherwise. It then creates the first stage holding just that row, moves pty down for the
        /// next row and, for a gravity wall, checks that stage.
        /// </summary>
        public virtual void CalcFirstRow(bool gravity, double totalCount, int capUnit, double blkHt, bool useCap, ref double pty)
        {
            Row row;

            if (GlobalVar.CapBlocks.Count > 0)
                row = new Row(GlobalVar.CapBlocks[capUnit]);
            else
                row = new Row(GlobalVar.FaceBlocks[0]);
            row.Blocks = new List<BlockRec>();
            // For the vendor matched on the first 10 characters of its name, useCap alone picks
            // the block. If useCap is true while CapBlocks is empty, the index throws.
            if (AnalysisLibrary.Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 10, "ULTRABLOCK"))
            {
                if (useCap)
                    row.Blocks.Add(new WallBlocks(GlobalVar.CapBlocks[capUnit]));
                else
                    row.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
            }
            else
            {
                if (GlobalVar.CapBlocks.Count > 0)
                    row.Blocks.Add(new WallBlocks(GlobalVar.CapBlocks[capUnit]));
                else
                    row.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
            }
            // Both origins come from the same vertical position at pty, and the row takes its
            // origin, slopes and intercepts from that block.
            row.Blocks[0].BlockOriginVertical = AnalysisLibrary.Routines.Routines.GetNewPositionVertical(Section.WallStructure, pty);
            row.Blocks[0].BlockOrigin = AnalysisLibrary.Routines.Routines.GetNewPositionVertical(Section.WallStructure, pty);	//this took a while to figure out! 8/30/2012

            row.BlockOrigin = row.Blocks[0].BlockOrigin;
            // changed below to be block properties
            row.Slope = row.Blocks[0].Slope;
            row.Intercept_M = row.Blocks[0].Intercept_M;
            row.StoneSlope = row.Blocks[0].StoneSlope;
            row.StoneIntercept_M = row.Blocks[0].StoneIntercept_M;
            // A block designed by unit mass passes its concrete density; any other block passes
            // Density_M.
            if (row.Blocks[0].DesignedByUnitMass)
                row.Concrete_Density = row.Blocks[0].Concrete_Density;
            else
                row.Density_M = row.Blocks[0].Density_M;
            row.Granular_M = row.Blocks[0].Granular_M;

            // pty drops by the face block height times cos(tilt), even when the row is a cap.
            // Example: a face height of 0.2 at tilt 0 lowers pty by 0.2.
            pty = pty - GlobalVar.FaceBlocks[0].Height_M * Math.Cos(Section.WallStructure.Geometry.Tilt);

            // The new stage is built from the current wall and made current. Index 0 is used, so
            // it is taken as the first stage in the list.
            Section.WallStructures.Add(new WallStructure(Section.WallStructure, Section.DesignMethod));
            Section.WallStructure = Section.WallStructures[0];
            WallStructure = Section.WallStructure;
            WallStructure.WallRows.Add(row);
            WallStructure.WallRows[0].Blocks[0].Vendor = GlobalVar.AllVendors[AnalysisLibrary.Routines.Routines.FindVendor(GlobalVar.BlockVendor.CompanyName)];
            WallStructure.WallRows[0].BlockOrigin = row.Blocks[0].BlockOrigin;
            WallStructure.WallRows[0].CopyBlock(row.Blocks[0]);
            // The stage's design height runs from the top of the wall down to this row's origin.
            WallStructure.Geometry.DesignHt = WallStructure.Geometry.Ht - row.BlockOrigin.Y;
            if(gravity)
                Calculate(TCalcMode.cmNewCalc);

        }
    }
}
