/*
 * Runs the AASHTO LRFD gravity wall check for one wall structure, then merges the results of all
 * wall structures in a section into the section's own wall structure. Calculate builds geometry,
 * soil blocks, weights, earth forces and moments in a fixed sequence and checks sliding and
 * eccentricity at the block base. When the design height reaches the bottom of the wall, it also
 * runs eccentricity, bearing and sliding at the leveling pad, with GlobalVar.Calc_Levelpd set true
 * while those checks run. Layout runs the inherited layout and then FinishLayout, which copies the
 * last wall structure's results onto Section.WallStructure and calls SearchForLowestFactors to
 * gather the smallest factors over every wall. A CSA subclass at the end sets its own design
 * method, sets up seismic during initialization and always reports bearing as passing.
 */
using System;
using AnalysisLibrary.Routines;
using AnalysisLibrary;

namespace AnalysisLibrary
{
    public partial class GravityAASHTOLRFDDesign : GravityAASHTO_17th_Ed
    {
        public override bool Calculate(TCalcMode calcMode)
        {
            // These two flags start true so that, when the pad block below is skipped, they cannot
            // fail the result combined at the end.
            bool slidingOnFoundationOK = true;
            bool eccentricityAtLevelingPadOK = true;
            // The flag is false for the block-base steps, is set true only while the pad checks
            // run, and is cleared again at the end of that block.
            GlobalVar.Calc_Levelpd = false;
            // Initialization comes first, then geometry from the back height of this wall
            // structure at the section's vertical interface.
            CalcInitialize(this.Section, this.WallStructure);
            double backHeight = Routines.Routines.GetBackHeight(this.WallStructure, this.Section.VertInterface);
            CalcGeometry(backHeight);
            
            // From here to SumMomentsCenter the steps run in a fixed sequence: soil blocks,
            // weights, earth forces, forces, centres of mass, lever lengths and moments, and
            // finally the sums that the sliding and eccentricity checks read.
            Routines.Routines.AddSoilBlocks(this.Section, this.WallStructure);
            CalcWeights();
            CalcEarthForces(this.WallStructure);
            // Seismic active pressure is computed only when seismic is on, after the static earth
            // forces and before the vertical and horizontal force steps.
            if (this.WallStructure.Seismic.SeismicOn) this.WallStructure.ExternalEP.CalcSeismicPa();
            CalcVerticals();
            CalcHorizontals(); 
            CalcCenterOfMassBlock();
            CalcCenterOfMassSoil2();
            CalcCenterOfMassSoil0();
            CalcLengths();
            CalcLengthsCenter();
            CalcMomentsCenter();
            SumForces();
            SumMomentsCenter();
            // These block-base results are the defaults. The grouted-first-row pad branch below
            // replaces slidingOK and eccOK with pad-level results, while the concrete pad branch
            // leaves them as they are.
            bool slidingOK = this.CalcSliding(); 
            bool eccOK = this.CalcEccentricity();
            // Bearing is checked only in the pad block, so outside it this stays true and has no
            // effect on the result.
            bool bearingOK = true;
            // The pad checks run only when rows exist and the design height is within half a block
            // of the full height. For example, with Ht 3.0 and a block height of 0.2, any DesignHt
            // of at least 2.9 counts as the bottom of the wall. A top-of-wall check stands on the
            // top layer, not on the pad, so it skips them, as the NCMA gravity check does.
            if (this.WallStructure.WallRows.Count > 0 && Routines.Routines.GTE(this.WallStructure.Geometry.DesignHt, (this.WallStructure.Geometry.Ht - (Routines.Routines.GetBlockHeight() / 2.0))) && (!GlobalVar.CheckTopOfWall))
            {
                GlobalVar.Calc_Levelpd = true;
                // The pad base length starts as the length of the last row in WallRows, and the
                // concrete pad branch replaces it.
                double baseLength = this.WallStructure.WallRows[this.WallStructure.WallRows.Count - 1].Length;
                // With a grouted first row and no pad, earth pressures are reset and the pad
                // eccentricity, bearing and base-block sliding results replace the block-base
                // ones.
                if (this.WallStructure.LevelingPad == LevelingPdTypes.lpFirstRowGroutedNoPad)
                {
                    SetEarthPressures();
                    // The chained assignment stores the pad eccentricity both as eccOK and as the
                    // pad flag, so it counts in both places in the final combination.
                    eccOK = eccentricityAtLevelingPadOK = CalEccentricityAtLevelingPad();
                    bearingOK = CalcBearing(baseLength);
                    slidingOK = CalcSlidingAtBaseBlock();
                    // This starts true so that, with the foundation-sliding preference off and
                    // seismic off, foundation sliding cannot fail the wall.
                    bool foundationSlidingOK = true;
                    if (GlobalVar.Preferences.SlidingOnFoundation)
                    {
                        foundationSlidingOK = slidingOnFoundationOK = CalcSlidingAtBaseOfLevelingPad();
                    }
                    // With seismic on, the seismic sliding result replaces the static
                    // foundation-sliding result held in foundationSlidingOK. It can only clear
                    // slidingOnFoundationOK, never set it back to true.
                    if (this.WallStructure.Seismic.SeismicOn) foundationSlidingOK = CalcSlidingForSeismic();
                    if (!foundationSlidingOK) slidingOnFoundationOK = false;
                }
                else if (this.WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                     // A pad at least LvlPadLimit thick is treated as a footing. Its base length
                     // adds the front and rear pad widths to the last row of the section's last
                     // wall structure, and the face angle goes to ExternalEP_lvlpad. For example,
                     // a 1.0 row with widths of 0.15 on each side gives 1.3.
                     if (this.WallStructure.Geometry.LpThickness >= GlobalVar.Preferences.LvlPadLimit)
                     {
                        baseLength = this.Section.WallStructures[this.Section.WallStructures.Count - 1].WallRows[this.Section.WallStructures[this.Section.WallStructures.Count - 1].WallRows.Count - 1].Length + this.WallStructure.Geometry.LpWidthFront + this.WallStructure.Geometry.LpWidthRear;
                        // The pad's bottom corners come from its thickness and the wall tilt: the
                        // front corner sits LpThickness below zero, and the back corner is offset
                        // by the cosine and sine of Tilt times a length.
                        this.WallStructure.GeoPts.BottomFrontLvlPd.Y = (float)(-this.WallStructure.Geometry.LpThickness);
                        this.WallStructure.GeoPts.BottomBackLvlPd.X = (float)(this.WallStructure.GeoPts.BottomFront.X + this.WallStructure.Geometry.LpWidthRear + Math.Cos(this.WallStructure.Geometry.Tilt) * baseLength);
                        this.WallStructure.GeoPts.BottomBackLvlPd.Y = (float)(this.WallStructure.GeoPts.BottomFrontLvlPd.Y - Math.Sin(this.WallStructure.Geometry.Tilt) * (baseLength + this.WallStructure.Geometry.LpWidthFront + this.WallStructure.Geometry.LpWidthRear));
                        this.WallStructure.ExternalEP_lvlpad.FFaceAngle = SetFaceAngle("External", true);
                    }
                    else
                    {
                        // A thinner pad uses the row length alone and sets the face angle on
                        // ExternalEP instead.
                        baseLength = this.Section.WallStructures[this.Section.WallStructures.Count - 1].WallRows[this.Section.WallStructures[this.Section.WallStructures.Count - 1].WallRows.Count - 1].Length;
                        this.WallStructure.GeoPts.BottomFrontLvlPd.Y = (float)(-this.WallStructure.Geometry.LpThickness);
                        // With a tilt of 0, the back corner is BottomFront.X plus the base length
                        // and lies level with the front corner, since the sine of 0 is 0.
                        this.WallStructure.GeoPts.BottomBackLvlPd.X = (float)(this.WallStructure.GeoPts.BottomFront.X + Math.Cos(this.WallStructure.Geometry.Tilt) * baseLength);
                        this.WallStructure.GeoPts.BottomBackLvlPd.Y = (float)(this.WallStructure.GeoPts.BottomFrontLvlPd.Y - Math.Sin(this.WallStructure.Geometry.Tilt) * baseLength);
                        this.WallStructure.ExternalEP.FFaceAngle = this.SetFaceAngle("External", true);
                    }
                    // With this preference, parameters are first moved to the base of the concrete
                    // pad and then the sliding, eccentricity and bearing checks run. Otherwise the
                    // external pressure height is reset to the wall's back height and the
                    // pressures are recomputed before the same three checks. In both cases the
                    // results go only into the pad flags and bearingOK.
                    if (GlobalVar.Preferences.ForcesToBaseOfConcretePad)
                    {
                        SetParametersForBaseOfLevelingPad();
                        slidingOnFoundationOK = CalcSlidingAtBaseOfLevelingPad();
                        eccentricityAtLevelingPadOK = CalEccentricityAtLevelingPad();
                        bearingOK = CalcBearing(baseLength);
                    }
                    else
                    {
                        this.WallStructure.ExternalEP.FLocalHeight = Routines.Routines.GetBackHeight(this.WallStructure, this.Section.VertInterface);
                        this.WallStructure.ExternalEP.FFaceAngle = this.SetFaceAngle("External", true);
                        SetEarthPressures();
                        eccentricityAtLevelingPadOK = CalEccentricityAtLevelingPad();
                        slidingOnFoundationOK = CalcSlidingAtBaseOfLevelingPad();
                        bearingOK = CalcBearing(baseLength);
                    }
                }
                // After the pad checks, the flag is cleared, DesignHt is set back to the full
                // height and earth pressures are recomputed, so the state left behind describes
                // the wall at full height rather than at the pad.
                GlobalVar.Calc_Levelpd = false;
                this.WallStructure.Geometry.DesignHt = this.WallStructure.Geometry.Ht;
                SetEarthPressures(); 
            }
            // The result is true only when every flag is true; for example, sliding and
            // eccentricity passing but bearing failing gives false at the last test.
            bool ret_val = slidingOK;
            if (ret_val)
            {
                if (!slidingOnFoundationOK | !eccentricityAtLevelingPadOK) ret_val = false;
                if (ret_val && !eccOK) ret_val = false;
                if (ret_val && !bearingOK) ret_val = false;
            }
            return ret_val;
        }

        /// <summary>
        /// Recomputes earth pressures and all force and moment sums for the current wall structure
        /// without geometry, seismic pressure or any checks. Unlike Calculate, soil blocks are
        /// added before CalcInitialize, earth forces come before weights, and the non-centre
        /// moments and their sums are computed as well as the centre ones.
        /// </summary>
        public override void SetEarthPressuresAtLevelingPad()
        {
            Routines.Routines.AddSoilBlocks(this.Section, this.WallStructure);
            CalcInitialize(this.Section, this.WallStructure);
            CalcEarthForces(this.WallStructure);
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
        public override void Layout(TCalcMode calc)
        {
            // The inherited layout runs first; FinishLayout then reads the section's wall
            // structures.
            base.Layout(calc);
            FinishLayout();
        }
        public override void FinishLayout()
        {
            // The last wall structure in the section is the source for the values copied onto
            // Section.WallStructure below.
            int wallIndex = this.Section.WallStructures.Count - 1;
            CopySoilBlocksLevelingPad();

            // GeoPts
            this.Section.WallStructure.GeoPts.Copy(this.Section.WallStructures[wallIndex].GeoPts);

            // Any exception while copying the two factor-of-safety sets is caught and ignored, and
            // layout goes on with whatever was copied.
            try
            {
                this.Section.WallStructure.OFoS.Copy(this.Section.WallStructures[wallIndex].OFoS);
                this.Section.WallStructure.seisOFoS.Copy(this.Section.WallStructures[wallIndex].seisOFoS);
            }
            catch {; }

            // Seismic
            this.Section.WallStructure.Seismic.Copy(this.Section.WallStructures[wallIndex].Seismic);

            // These two seismic foundation sliding values are also assigned directly from the last
            // wall, in addition to the seisOFoS copy above.
            this.Section.WallStructure.seisOFoS.SlidingPirFndn = this.Section.WallStructures[wallIndex].seisOFoS.SlidingPirFndn;
            this.Section.WallStructure.seisOFoS.SlidingPaeFndn = this.Section.WallStructures[wallIndex].seisOFoS.SlidingPaeFndn;

            // Bearing
            this.Section.WallStructure.Bearing = this.Section.WallStructures[wallIndex].Bearing;
            this.Section.WallStructure.BearingLRFD_S1b = this.Section.WallStructures[wallIndex].BearingLRFD_S1b;
            this.Section.WallStructure.BearingLRFD_Service = this.Section.WallStructures[wallIndex].BearingLRFD_Service;

            this.Section.WallStructure.AppliedBearingS1b = this.Section.WallStructures[wallIndex].AppliedBearingS1b;
            this.Section.WallStructure.BearingService = this.Section.WallStructures[wallIndex].BearingService;

            this.Section.WallStructure.sBearing = this.Section.WallStructures[wallIndex].sBearing;
            this.Section.WallStructure.sBearing = this.Section.WallStructures[wallIndex].sBearing;
            this.Section.WallStructure.QrS1b = this.Section.WallStructures[wallIndex].QrS1b;
            this.Section.WallStructure.QrsS1b = this.Section.WallStructures[wallIndex].QrsS1b;
            this.Section.WallStructure.Qrs_Pae_S1b = this.Section.WallStructures[wallIndex].Qrs_Pae_S1b;
            this.Section.WallStructure.Qrs_Pir_S1b = this.Section.WallStructures[wallIndex].Qrs_Pir_S1b;
            this.Section.WallStructure.sBearingLRFD_Pae_S1b = this.Section.WallStructures[wallIndex].sBearingLRFD_Pae_S1b;
            this.Section.WallStructure.sBearingLRFD_Pir_S1b = this.Section.WallStructures[wallIndex].sBearingLRFD_Pir_S1b;

            // Both sets of external earth pressure values and the leveling pad soil are copied
            // from the last wall structure.
            this.Section.WallStructure.ExternalEP.Copy(this.Section.WallStructures[wallIndex].ExternalEP);
            this.Section.WallStructure.ExternalEP_lvlpad.Copy(this.Section.WallStructures[wallIndex].ExternalEP_lvlpad);
            this.Section.WallStructure.LevelingPadSoil.Copy(this.Section.WallStructures[wallIndex].LevelingPadSoil);

            this.Section.WallStructure.ResultData = this.Section.WallStructures[wallIndex].ResultData;
            this.Section.WallStructure.ResultData_LvlPd = this.Section.WallStructures[wallIndex].ResultData_LvlPd;

            this.Section.WallStructure.SoilBlocks = this.Section.WallStructures[wallIndex].SoilBlocks;
            this.Section.WallStructure.ExternalEP.FPpassiveWall = this.Section.WallStructures[wallIndex].ExternalEP.FPpassiveWall;
            this.Section.WallStructure.GeoPts.Copy(this.Section.WallStructures[wallIndex].GeoPts); // do this last
            // The lowest factors are gathered after the copies. The lines that follow then
            // overwrite eccentricity, bearing and capacity values with the last wall's own values.
            SearchForLowestFactors();

            this.Section.WallStructure.OFoS.Eccentricity_S1a = this.Section.WallStructures[this.Section.WallStructures.Count - 1].OFoS.Eccentricity_S1a;
            this.Section.WallStructure.OFoS.Eccentricity_S1b = this.Section.WallStructures[this.Section.WallStructures.Count - 1].OFoS.Eccentricity_S1b;
            this.Section.WallStructure.OFoS.Eccentricity_Service = this.Section.WallStructures[this.Section.WallStructures.Count - 1].OFoS.Eccentricity_Service;

            this.Section.WallStructure.BearingLRFD_S1b = this.Section.WallStructures[this.Section.WallStructures.Count - 1].BearingLRFD_S1b;
            this.Section.WallStructure.BearingLRFD_Service = this.Section.WallStructures[this.Section.WallStructures.Count - 1].BearingLRFD_Service;

            this.Section.WallStructure.sBearingLRFD_S1b = this.Section.WallStructures[this.Section.WallStructures.Count - 1].sBearingLRFD_S1b;
            this.Section.WallStructure.sBearingLRFD_Service = this.Section.WallStructures[this.Section.WallStructures.Count - 1].sBearingLRFD_Service;

            this.Section.WallStructure.QrS1b = this.Section.WallStructures[this.Section.WallStructures.Count - 1].QrS1b;
            this.Section.WallStructure.QrService = this.Section.WallStructures[this.Section.WallStructures.Count - 1].QrService;

            // Gr_Overturning receives the minimum overturning factor that SearchForLowestFactors
            // just stored, while Overturning takes the last wall's own Gr_Overturning.
            this.Section.WallStructure.OFoS.Gr_Overturning = this.Section.WallStructure.OFoS.OverturningMin;
            this.Section.WallStructure.OFoS.Overturning = this.Section.WallStructures[wallIndex].OFoS.Gr_Overturning;

            // Design heights and hinge height are taken from the last wall structure.
            this.Section.WallStructure.Geometry.DesignHt = this.Section.WallStructures[wallIndex].Geometry.DesignHt;
            this.Section.WallStructure.Geometry.DesignHtExt = this.Section.WallStructures[wallIndex].Geometry.DesignHtExt;
            this.Section.WallStructure.HingeHeight = this.Section.WallStructures[wallIndex].HingeHeight;
        }
        /// <summary>
        /// Scans every wall structure in the section and stores the smallest factors of safety on
        /// Section.WallStructure. Each running minimum starts at 1000, which is above any real
        /// factor. For example, walls with overturning factors of 2.1 and 1.6 leave OverturningMin
        /// at 1.6.
        /// </summary>
        public override void SearchForLowestFactors()
        {
            int lastWall = this.Section.WallStructures.Count - 1;
            double LowestOverturnFactor = 1000;
            double LowestSlidingFactor = 1000;
            double LowestPirSlidingFactor = 1000;
            double LowestSlidingAtFndnFactor = 1000;
            double LowestPulloutFactor = 1000;

            // Calculate the worst case from each of the walls for the user reports
            for (int i = 0; i < this.Section.WallStructures.Count; i++)
            {
                if (this.Section.WallStructures[i].OFoS.Gr_Overturning < LowestOverturnFactor)
                {
                    LowestOverturnFactor = this.Section.WallStructures[i].OFoS.Gr_Overturning;
                }
                if (this.Section.WallStructures[i].OFoS.Pullout < LowestPulloutFactor)
                {
                    LowestPulloutFactor = this.Section.WallStructures[i].OFoS.Pullout;
                }

                // The seismic test reads the section's own wall structure rather than wall i, so
                // every wall takes the same branch. With seismic on, the Pae and Pir sliding
                // minima are tracked separately and written out on each pass, and each wall's
                // seismic Sliding is set to the smaller of its two values. Without seismic, only
                // positive static sliding factors count.
                if (this.Section.WallStructure.Seismic.SeismicOn)
                {
                    if (this.Section.WallStructures[i].seisOFoS.SlidingPae < LowestSlidingFactor)
                        LowestSlidingFactor = this.Section.WallStructures[i].seisOFoS.SlidingPae;

                    this.Section.WallStructure.seisOFoS.SlidingMinPae = LowestSlidingFactor;
                    if (this.Section.WallStructures[i].seisOFoS.SlidingPir < LowestPirSlidingFactor)
                        LowestPirSlidingFactor = this.Section.WallStructures[i].seisOFoS.SlidingPir;

                    this.Section.WallStructure.seisOFoS.SlidingMinPir = LowestPirSlidingFactor;
                    this.Section.WallStructures[i].seisOFoS.Sliding = Math.Min(this.Section.WallStructures[i].seisOFoS.SlidingPae, this.Section.WallStructures[i].seisOFoS.SlidingPir);
                }

                else if (this.Section.WallStructures[i].OFoS.Sliding < LowestSlidingFactor && this.Section.WallStructures[i].OFoS.Sliding > 0)
                    LowestSlidingFactor = this.Section.WallStructures[i].OFoS.Sliding;

                // For LRFD methods, every wall except the last takes its internal eccentricity
                // maximum from its S1a eccentricity.
                if (i < (this.Section.WallStructures.Count - 1) && Routines.Routines.IsLRFDMethod(this.Section))
                {
                    this.Section.WallStructures[i].OFoS.EccMaxInternal = this.Section.WallStructures[i].OFoS.Eccentricity_S1a;//for internal stability it is s1AEcc
                }
            } // for all wallStructures

            // Assign the worst values to the data structures
            this.Section.WallStructure.OFoS.OverturningMin = LowestOverturnFactor;
            this.Section.WallStructure.OFoS.Pullout = LowestPulloutFactor;
            // Base and foundation sliding come from the last wall alone, not from the scan.
            this.Section.WallStructure.OFoS.SlidingBase = this.Section.WallStructures[lastWall].OFoS.SlidingBase;
            this.Section.WallStructure.OFoS.SlidingFndn = this.Section.WallStructures[lastWall].OFoS.SlidingFndn; ;

            if (this.Section.WallStructure.Seismic.SeismicOn)
                this.Section.WallStructure.seisOFoS.Sliding = Math.Min(LowestSlidingFactor, LowestPirSlidingFactor);

            // Without seismic, LowestPirSlidingFactor and LowestSlidingAtFndnFactor stay at 1000.
            // OFoS.Sliding therefore ends as the smallest positive static sliding factor, or 1000
            // when none is positive.
            if (!this.Section.WallStructure.Seismic.SeismicOn)
            {
                this.Section.WallStructure.OFoS.Sliding = Math.Min(LowestSlidingFactor, LowestPirSlidingFactor);
                this.Section.WallStructure.OFoS.Sliding = Math.Min(this.Section.WallStructure.OFoS.Sliding, LowestSlidingAtFndnFactor);
            }


            // Reset to zero before the scan, so the result is the largest EccMaxInternal over all
            // walls, or 0 if none is positive.
            this.Section.WallStructure.OFoS.EccMaxInternal = 0;

            for (int i = 0; i < this.Section.WallStructures.Count; i++)
            {
                if (this.Section.WallStructures[i].OFoS.EccMaxInternal > this.Section.WallStructure.OFoS.EccMaxInternal)
                    this.Section.WallStructure.OFoS.EccMaxInternal = this.Section.WallStructures[i].OFoS.EccMaxInternal;
            }
        }

        /// <summary>
        /// Computes eccentricity ratios at the leveling pad for the S1a, S1b and Service cases and
        /// returns whether they are within the limit. CalcEcc receives the resisting and driving
        /// moment sums and a vertical sum for each case, and the result is divided by the base
        /// width. For example, an eccentricity of 0.2 over a width of 1.25 gives 0.16.
        /// </summary>
        public override bool CalEccentricityAtLevelingPad()
        {
            // Base reactions are computed before the results data is read.
            CalcBaseReactions();  // we our at the base so get what we need
            bool retval = false;
            double lengthRow;
            Results decData = Routines.Routines.GetResultsData( this.WallStructure);

            int n = this.WallStructure.WallRows.Count - 1;
            // When pad calculation applies, the ratios use the pad width LpWidth and the
            // foundation vertical sums. Otherwise they use the last row's length and, for S1a, the
            // wall's vertical sum.
            if (Routines.Routines.GetCalcLevelingPad(this.WallStructure))
            {
                lengthRow = (this.WallStructure.Geometry.LpWidth);

                // bump this over for the leveling pad parameters if this is a footing
                this.WallStructure.OFoS.EccLRFD_S1aF = CalcEcc(decData.SumMomReCLRFD_S1a, decData.SumMomDrCLRFD_S1a, decData.SumVFndnLRFD_S1AEcc);
                this.WallStructure.OFoS.Eccentricity_S1aF = this.WallStructure.OFoS.EccLRFD_S1aF / lengthRow;

                this.WallStructure.OFoS.EccLRFD_S1bF = CalcEcc(decData.SumMomReCLRFD_S1b, decData.SumMomDrCLRFD_S1b, decData.SumVFndnLRFD_S1b);
                this.WallStructure.OFoS.Eccentricity_S1bF = this.WallStructure.OFoS.EccLRFD_S1bF / lengthRow;

                this.WallStructure.OFoS.EccLRFD_ServiceF = CalcEcc(decData.SumMomReCLRFD_Service, decData.SumMomDrCLRFD_Service, decData.SumVFndnLRFD_Service);
                this.WallStructure.OFoS.Eccentricity_ServiceF = this.WallStructure.OFoS.EccLRFD_ServiceF / lengthRow;

                // EccentricityNoSurcharge is the moment difference over the vertical sum and is
                // not divided by a width. A pad at least LvlPadLimit thick uses the
                // SumMomDrLRFD_S1a driving sum in place of SumMomDrCLRFD_S1a.
                if (this.WallStructure.LevelingPad == LevelingPdTypes.lpFirstRowGroutedNoPad || this.WallStructure.Geometry.LpThickness < GlobalVar.Preferences.LvlPadLimit)
                {
                    this.WallStructure.OFoS.EccentricityNoSurcharge = (decData.SumMomReCLRFD_S1a - decData.SumMomDrCLRFD_S1a) / (decData.SumVFndnLRFD_S1AEcc);
                }
                else
                {
                    this.WallStructure.OFoS.EccentricityNoSurcharge = (decData.SumMomReCLRFD_S1a - decData.SumMomDrLRFD_S1a) / (decData.SumVFndnLRFD_S1AEcc );
                }
            }
            else
            {
                lengthRow = (this.WallStructure.WallRows[n].Length);

                this.WallStructure.OFoS.EccLRFD_S1aF = CalcEcc(decData.SumMomReCLRFD_S1a, decData.SumMomDrCLRFD_S1a, decData.SumVLRFD_S1aEcc);
                this.WallStructure.OFoS.Eccentricity_S1aF = this.WallStructure.OFoS.EccLRFD_S1aF / lengthRow;

                this.WallStructure.OFoS.EccLRFD_S1bF = CalcEcc(decData.SumMomReCLRFD_S1b, decData.SumMomDrCLRFD_S1b, decData.SumVFndnLRFD_S1b);
                this.WallStructure.OFoS.Eccentricity_S1bF = this.WallStructure.OFoS.EccLRFD_S1bF / lengthRow;

                this.WallStructure.OFoS.EccLRFD_ServiceF = CalcEcc(decData.SumMomReCLRFD_Service, decData.SumMomDrCLRFD_Service, decData.SumVFndnLRFD_Service);
                this.WallStructure.OFoS.Eccentricity_ServiceF = this.WallStructure.OFoS.EccLRFD_ServiceF / lengthRow;
                this.WallStructure.OFoS.EccentricityNoSurcharge = (decData.SumMomReCLRFD_S1a - decData.SumMomDrCLRFD_S1a) / decData.SumVLRFD_S1aEcc;
            }

            // With seismic on, the seismic pad ratios divide the stored seismic eccentricities by
            // the last row's length, and any exception there is ignored. With more than one row,
            // the check passes when both ratios are within IFoS.Eccentricity.
            if (this.WallStructure.Seismic.SeismicOn)
            {
                // do the eccentricities for the seismic cases for lp
                try
                {
                    this.WallStructure.seisOFoS.Eccentricity_Pae_S1aF = this.WallStructure.seisOFoS.EccLRFD_Pae_S1a / this.WallStructure.WallRows[n].Length;
                    this.WallStructure.seisOFoS.Eccentricity_Pir_S1aF = this.WallStructure.seisOFoS.EccLRFD_Pir_S1a / this.WallStructure.WallRows[n].Length;
                }
                catch
                {
                }
                if (this.WallStructure.WallRows.Count > 1)
                    retval = this.WallStructure.seisOFoS.Eccentricity_Pae_S1aF <= this.WallStructure.IFoS.Eccentricity && this.WallStructure.seisOFoS.Eccentricity_Pir_S1aF <= this.WallStructure.IFoS.Eccentricity;
            }
            // If the seismic test did not already pass, the static S1a ratio is rounded to two
            // decimals and must be strictly below IFoS.Eccentricity. For example, 0.254 rounds to
            // 0.25, which fails against a limit of 0.25.
            if (!retval)
            {
                if (System.Math.Round(this.WallStructure.OFoS.Eccentricity_S1aF, 2) < this.WallStructure.IFoS.Eccentricity) retval = true;
            }
            return retval;
        }
    }

    #region 'Gravity_LRFD_6th

    /// <summary>
    /// CSA S6 6th edition variant of the LRFD 6th edition gravity design.
    /// </summary>
    public class GravityCsa_LRFD_6th_Ed : Gravity_LRFD_6th_Ed
    {
        public GravityCsa_LRFD_6th_Ed(Section section) : base(section)
        {
            this.Section.DesignMethod = TDesignMethod.CAN_CSA_S6_6th_Ed;
        }

        /// <summary>
        /// Runs the parent initialization, then sets up seismic values when seismic is on.
        /// </summary>
        public override void CalcInitialize(Section section, WallStructure wallStructure)
        {
            base.CalcInitialize(section, wallStructure); // call the parent
            if (this.WallStructure.Seismic.SeismicOn)
            {
                SetupSeismic();
            }
        }
        /// <summary>
        /// The inherited bearing calculation still runs and stores its values, but bearing is
        /// always reported as passing, so in Calculate bearing never fails the result for this
        /// method.
        /// </summary>
        public override bool CalcBearing(double baseLength)
        {
            base.CalcBearing(baseLength);
            return true;
        }
    }



    #endregion
}
