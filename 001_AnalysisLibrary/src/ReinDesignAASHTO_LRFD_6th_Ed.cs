/*
 * Runs the reinforced segmental wall design for the AASHTO LRFD 6th edition method on top of the
 * 17th-edition class it derives from. The constructor installs AASHTO earth-pressure objects on
 * the wall and caches their load factors. Calculate then sets the maximum grid spacing from block
 * sizes, lays out the geogrid, and runs the reaction, pullout, sliding, overturning, eccentricity,
 * bearing, shear and bending checks in a set order. CalcReactions is the repeated core: geometry
 * points first, then earth forces (slope angles, wall friction, failure-plane intercepts), then
 * weights, forces, lever arms, moments and their sums. Seismic results depend on the shared
 * SeismicOn flag, which Calculate switches off and restores around static passes.
 */
using AnalysisLibrary.Routines;
using AnalysisLibrary;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Diagnostics.Eventing.Reader;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Runtime.CompilerServices;
using System.Resources;

namespace AnalysisLibrary
{
    /// <summary>
    /// The ReinDesignAASHTO_LRFD_6th_Ed class contains all of the logic for
    /// the MSW reinforced analysis based on the 6th edition of the american
    /// AASHTO LRFD bridge design specifications code.
    /// </summary>
    public partial class ReinDesignAASHTO_LRFD_6th_Ed : ReinDesignAASHTO_17th_Ed
    {
        /// <summary>
        /// Set in the constructor from the LoadFactors of the internal earth-pressure object.
        /// </summary>
        LoadFactors _loadFactors;

        /// <summary>
        /// Marks the section as LRFD 6th edition and replaces all four earth-pressure objects with
        /// AASHTO ones. The internal one gets false as its second argument; the external, level-pad
        /// and surcharge ones get true. Because base(section) runs first, anything the base
        /// constructor put in these four slots is overwritten here.
        /// </summary>
        public ReinDesignAASHTO_LRFD_6th_Ed(Section section)
            : base(section)
        {
            section.DesignMethod = TDesignMethod.LRFD_6th_Ed;
            section.WallStructure.InternalEP = new EarthPressureAASHTO(section.WallStructure, false);
            section.WallStructure.ExternalEP = new EarthPressureAASHTO(section.WallStructure, true);
            section.WallStructure.ExternalEP_lvlpad = new EarthPressureAASHTO(section.WallStructure, true);
            section.WallStructure.SurchargeEP = new EarthPressureAASHTO(section.WallStructure, true);
            // Read after InternalEP is replaced above, so the cached factors come from the new
            // AASHTO object.
            _loadFactors = section.WallStructure.InternalEP.LoadFactors;
        }

        /// <summary>
        /// The Calculate method in this derived class allows for calculations that might
        /// be specific to the AASHTO LRFD standards
        /// </summary>
        /// <param name="calcMode"></param>
        /// <param name="reinforcing"></param>
        /// <returns>bool - were results found or not</returns>
        public override bool Calculate(TCalcMode calcMode, List<Reinforcing> reinforcing)
        {
            // A recalculation first rebuilds the wall from its current data; a new calculation
            // skips this.
            if (calcMode == TCalcMode.cmReCalc)
            {
                ReBuildWall(WallStructure);
            }

            double blockDepth;
            double blockHeight;

            if (WallStructure.WallRows[0].Height_M < 0.2)//If the first layer of blocks is less than 8 inches then use the actual blocks information in the calc rather than using my block spacing as the default top 2 layers
            {
                // Refreshes each available block from the entry FindBlock locates for the
                // configured vendor. It matches on block type when one is set and on the long name
                // otherwise. A negative index leaves the block as it was.
                foreach (WallBlocks bl in GlobalVar.BlocksAvailable)//set block information in the calc rather than using my block spacing as the default top 2 layers
                {
                    int index;
                    if (bl.Blktype != null)
                        index = Routines.Routines.FindBlock(GlobalVar.BlockVendor.CompanyName, bl.Blktype, GlobalVar.BlocksAvailable, true);
                    else
                        index = Routines.Routines.FindBlock(GlobalVar.BlockVendor.CompanyName, bl.LongName, GlobalVar.BlocksAvailable, false);

                    if (index >= 0)
                        bl.Copy(GlobalVar.BlocksAvailable[index]);

                }
            }
            // These two values drive every maximum-spacing rule below.
            blockDepth = Routines.Routines.GetBlockDepth();
            blockHeight = Routines.Routines.GetBlockHeight();

            // With the override, MaxGridSpacing is snapped to the nearest whole number of block
            // heights. For example, 0.65 with 0.2 m blocks gives round(3.25) = 3 blocks, so 0.6.
            if (WallStructure.Geometry.OverrideSpacing)
                WMaxSpacing = Math.Round(WallStructure.Geometry.MaxGridSpacing / blockHeight, 0) * blockHeight;
            else
            {
                // The else branch rounds 2 × depth to whole block heights: depth 0.3 m and height
                // 0.2 m give 3 blocks, so 0.6 m.
                if (2 * blockDepth > Util.ft_mt(8.0 / 3.0))//if 2 * block depth is greater than 2 feet 8 inches then use the block height for the spacing by calculating the actual max grid spacing based on the max grid spacing and checking with the if statment 
                {
                    int blockCount;
                    // Example: with 0.2 m blocks, 8/3 ft is about 0.813 m, giving round(4.06) = 4
                    // blocks = 0.8 m. That is under 0.813, so it stands; a count that rounded up
                    // past the limit is cut by one block.
                    blockCount = (int)Math.Round(Util.ft_mt(8.0 / 3.0) / blockHeight, 0);
                    WMaxSpacing = blockCount * blockHeight;
                    if (WMaxSpacing > Util.ft_mt(8.0 / 3.0))
                        WMaxSpacing = (blockCount - 1) * blockHeight;
                }
                else
                    WMaxSpacing = (int)Math.Round((2 * blockDepth) / blockHeight, 0) * blockHeight;

                // Applies to both default branches: a default larger than the user's
                // MaxGridSpacing is cut back to it.
                if (WMaxSpacing > WallStructure.Geometry.MaxGridSpacing)
                {
                    int blockCount;

                    // The user's MaxGridSpacing caps the default. Rounding to two decimals keeps
                    // float noise from dropping a block, and blockCount > 1 keeps at least one block
                    // of spacing.
                    blockCount = (int)Math.Round(WallStructure.Geometry.MaxGridSpacing / blockHeight, 0);
                    WMaxSpacing = blockCount * blockHeight;
                    // Example: MaxGridSpacing 0.55 with 0.2 m blocks gives round(2.75) = 3 blocks
                    // = 0.6 m. That exceeds 0.55, so the result drops to 2 blocks = 0.4 m.
                    if (Math.Round(WMaxSpacing, 2) > WallStructure.Geometry.MaxGridSpacing && blockCount > 1)
                        WMaxSpacing = (blockCount - 1) * blockHeight;

                    // If MaxGridSpacing is under half a block height, blockCount rounds to zero;
                    // spacing is never allowed below one block height.
                    if (WMaxSpacing < blockHeight)
                        WMaxSpacing = blockHeight;
                }
                // For this one vendor name, when four block heights are less than MaxGridSpacing,
                // the spacing becomes exactly four block heights. This replaces whatever was
                // worked out above, whether larger or smaller.
                if (GlobalVar.BlockVendor.CompanyName == "Envirolok" && blockHeight * 4 < WallStructure.Geometry.MaxGridSpacing)
                {
                    WMaxSpacing = blockHeight * 4;
                }
                
            }

            // Runs only after WMaxSpacing has its final value.
            CalcInitialize(Section, WallStructure);

            // The six grid fields are passed by ref, so InitializeGeogridLayers can replace them
            // as well as change them.
            Routines.Routines.InitializeGeogridLayers(Section, ref PrimGrid, ref SecGrid, ref ThirdGrid, ref ForthGrid, ref FifthGrid, ref IntermGrid);

            CalcCenterOfMassBlock();//new method to calculate the wall center of mass based on blocktypes w/ diff weights

            {
                // Holds the caller's seismic setting while static passes run with seismic switched
                // off.
                bool prevSeismic;

                // A new calculation designs the layout from scratch in this order: a minimum
                // length, a static layout pass, sliding-based reinforcement, a full set of static
                // checks, and finally raising all lengths to the design minimum.
                if (calcMode == TCalcMode.cmNewCalc)
                {
                    WallStructure.ResultData.FreinLength = SetMinimumReinforcementLength(WallStructure);
                    // A positive FixedLen replaces the computed minimum length outright.
                    if (WallStructure.Geometry.FixedLen > 0)
                        WallStructure.ResultData.FreinLength = WallStructure.Geometry.FixedLen;



                    prevSeismic = WallStructure.Seismic.SeismicOn;
                    // Seismic is forced off, so the base shear, the layout and the first reaction
                    // and pullout pass are all static.
                    WallStructure.Seismic.SeismicOn = false;

                    GetBaseShear();
                    SetGeogridLayout();

                    // An empty layout is a hard failure here, while the recalculation branch
                    // returns false instead.
                    if (WallStructure.Reinforcing.Count == 0)
                        throw new Exception("No Reinforcing has been calculated");

                    SetSlidingLength();

                    CalcReactions(0, WallStructure.ResultData.FreinLength);
                    CalcPullout(WallStructure);

                    // Seismic is restored only for CalcSlidingRein, then switched off again for
                    // the checks that follow.
                    WallStructure.Seismic.SeismicOn = prevSeismic;
                    CalcSlidingRein();

                    WallStructure.Seismic.SeismicOn = false;
                    // The second reaction pass uses the last reinforcing layer's length rather
                    // than FreinLength.
                    CalcReactions(0, WallStructure.Reinforcing[WallStructure.Reinforcing.Count - 1].Lngth);

                    CalcPullout(WallStructure);
                    CalcSliding();
                    CalcOverturning();
                    CalcEccentricity();
                    CalcBearing(Routines.Routines.GetBaseLength(WallStructure));
                    CalcShear();
                    CalcBending();

                    // The caller's seismic flag is restored before the final length adjustment.
                    WallStructure.Seismic.SeismicOn = prevSeismic;

                    SetSlidingLength();

                    // Any layer shorter than FreinLength is raised to it, so FreinLength becomes a
                    // floor for every layer. Longer layers are kept as they are.
                    foreach (Reinforcing r in WallStructure.Reinforcing)
                    {
                        if (r.Lngth < WallStructure.ResultData.FreinLength)
                            r.Lngth = WallStructure.ResultData.FreinLength;
                    }
                }
                else
                {
                    // Recalculation keeps the existing layout; only a positive FixedLen changes
                    // the design length at this point.
                    if (WallStructure.Geometry.FixedLen > 0)
                        WallStructure.ResultData.FreinLength = WallStructure.Geometry.FixedLen;

                    // Only the first layer is tested. If its length is zero, every layer gets
                    // MinLh × Ht, plus the last wall row's length when the O7HDepth preference is
                    // on; that sum is rounded to one decimal. Example: MinLh 0.7, Ht 4 and a last
                    // row of 0.3 give 3.1.
                    if (WallStructure.Reinforcing.Count > 0 && WallStructure.Reinforcing[0].Lngth == 0)
                    {
                        foreach (Reinforcing r in WallStructure.Reinforcing)
                        {
                            double length;
                            if (GlobalVar.Preferences.O7HDepth == true)
                            {
                                length = Math.Round(WallStructure.Geometry.MinLh * WallStructure.Geometry.Ht + WallStructure.WallRows[WallStructure.WallRows.Count - 1].Length, 1);
                            }
                            else
                            {
                                length = (WallStructure.Geometry.MinLh) * WallStructure.Geometry.Ht;
                            }
                            r.Lngth = length;
                        }
                    }
                    // The loop above does nothing on an empty list; with no layers, the
                    // recalculation reports no results.
                    if (WallStructure.Reinforcing.Count == 0)
                        return false;

                    // FreinLength is reset here from the last layer's length, whatever was
                    // assigned to it above.
                    WallStructure.ResultData.FreinLength = WallStructure.Reinforcing[WallStructure.Reinforcing.Count - 1].Lngth;
                    CalcReactions(0, WallStructure.ResultData.FreinLength);
                    SetGeogridLayout();

                    CalcSlidingRein();

                    CalcReactions(0, WallStructure.ResultData.FreinLength);

                    // The seismic external, internal and tension checks run only when seismic is
                    // on, and they come before sliding and overturning.
                    if (WallStructure.Seismic.SeismicOn)
                    {
                        CalcSeismicExt();
                        CalcSeismicInt();
                        CalcSeismicTension();
                    }

                    GetBaseShear();

                    CalcSliding();
                    CalcOverturning();

                    // With seismic on, a static reaction and pullout pass runs first. Pullout then
                    // runs again with the flag restored, on those static reactions. Without
                    // seismic, pullout runs once on the reactions from the earlier pass.
                    if (WallStructure.Seismic.SeismicOn)
                    {
                        bool savedSeismicOn = WallStructure.Seismic.SeismicOn;
                        WallStructure.Seismic.SeismicOn = false;
                        CalcReactions(0, WallStructure.ResultData.FreinLength);
                        CalcPullout(WallStructure);
                        WallStructure.Seismic.SeismicOn = savedSeismicOn;
                    }
                    CalcPullout(WallStructure);
                    CalcEccentricity();
                    CalcBearing(Routines.Routines.GetBaseLength(WallStructure));
                    CalcShear();
                    CalcBending();
                }

                // After either branch, reactions are recomputed for the whole wall with the design
                // length. With seismic on, this pass is static and the flag is restored
                // afterwards.
                if (WallStructure.Seismic.SeismicOn)
                {
                    bool savedSeismicOn = WallStructure.Seismic.SeismicOn;
                    WallStructure.Seismic.SeismicOn = false;
                    CalcReactions(0, WallStructure.ResultData.FreinLength);
                    WallStructure.Seismic.SeismicOn = savedSeismicOn;
                }
                else
                    CalcReactions(0, WallStructure.ResultData.FreinLength);

                // The weight, force, lever-arm and moment steps of CalcReactions run again, now
                // with the caller's seismic flag back in place.
                CalcWeights();
                CalcVerticals();
                CalcHorizontals();

                CalcLengths();                  
                CalcLengthsCenter();
                CalcMoments();
                CalcMomentsCenter();

                SumForces();
                SumMoments();
                SumMomentsCenter();

                // Reached on both branches; the only false result comes from an empty layout on
                // recalculation.
                return true;
            }
        }


        /// <summary>
        /// Sets the designed lenth of the reinforcement taking into account
        /// a variety of conditions that must be met.
        /// </summary>
        /// <returns></returns>
        public override double SetMinimumReinforcementLength(WallStructure wallStructure)
        {
            double length;

            // For NCMA, MinLh × Ht is rounded to the nearest Increment and raised one Increment if
            // that falls short. Example: 0.7 × 5 = 3.5 with Increment 0.3 gives 12 × 0.3 = 3.6. A
            // MinLen at or above MinLh × Ht is used as it stands.
            if (Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                if (wallStructure.Geometry.MinLen < wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht)
                {
                    length = Math.Round(wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht / wallStructure.Geometry.Increment) * wallStructure.Geometry.Increment;
                    if (length < wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht)
                        length = length + wallStructure.Geometry.Increment;

                }
                else
                    length = wallStructure.Geometry.MinLen;
            else
            {

                // Other methods round MinLh × Ht up to the next Increment. For example, with MinLh
                // 0.7, Ht 5 and Increment 0.3: 3.5/0.3 = 11.67, Math.Floor gives 11, the remainder
                // 0.2 is above zero, so the result is 12 × 0.3 = 3.6.
                double incrementCount = (int)Math.Floor(wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht / wallStructure.Geometry.Increment);
                double val;
                // With O7HDepth on, the last wall row's length is added after rounding up to a
                // whole Increment.
                if (GlobalVar.Preferences.O7HDepth == true)
                {
                    if ((wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht) % wallStructure.Geometry.Increment > 0)
                    {
                        val = (incrementCount + 1) * wallStructure.Geometry.Increment + wallStructure.WallRows[wallStructure.WallRows.Count-1].Length;
                    }
                    else
                    {
                        val = incrementCount * wallStructure.Geometry.Increment + wallStructure.WallRows[wallStructure.WallRows.Count - 1].Length;
                    }
                }
                else
                {
                    if ((wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht) % wallStructure.Geometry.Increment > 0)
                    {
                        val = (incrementCount + 1) * wallStructure.Geometry.Increment;
                    }
                    else
                    {
                        val = incrementCount * wallStructure.Geometry.Increment;
                    }
                }
                
                if (Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                    val = (int)(val / wallStructure.Geometry.Increment) * wallStructure.Geometry.Increment;
                // Rounding to one decimal can move val slightly below MinLh × Ht when Increment
                // has more than one decimal; the loops below then step it back up.
                val = Math.Round(val, 1);

                length = val;
                // Both loops add whole Increments, first until MinLh × Ht is reached and then
                // until MinLen is, and length follows val. Example: val 3.6, MinLen 4.0, Increment
                // 0.3 steps to 3.9 and then 4.2. These steps are not rounded again.
                while (wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht > val)
                {
                    val = val + wallStructure.Geometry.Increment;
                    length = val;
                }

                while (wallStructure.Geometry.MinLen > val)
                {
                    val = val + wallStructure.Geometry.Increment;
                    length = val;
                }
            }
            return length;
        }

        /// <summary>
        /// Computes the force and moment picture for a given height and reinforcement length.
        /// Geometry comes first because the earth-force step reads the geometry points it writes,
        /// such as CalcSlopeInt. Calculate calls this with height 0 for the whole wall.
        /// </summary>
        public override void CalcReactions(double height, double length)
        {
            CalcGeometry(height, length);
            CalcEarthForces(height);

            CalcWeights();
            CalcVerticals();
            CalcHorizontals();

            // Called on every pass, whatever SeismicOn is set to.
            WallStructure.ExternalEP.CalcSeismicPa();

            CalcLengths();
            CalcLengthsCenter();
            CalcMoments();
            CalcMomentsCenter();

            SumForces();
            SumMoments();
            SumMomentsCenter();
        }

        /// <summary>
        /// Adds the points the AASHTO checks use to the base geometry: the grade top, the
        /// reinforcement end points in both real and calculation coordinates, the slope intercept
        /// of the face line, and the heights at the back of the reinforced mass.
        /// </summary>
        public override void CalcGeometry(double localHt, double length)
        {
            base.CalcGeometry(localHt, length);

            EarthPressure ep = Routines.Routines.GetEarthPressureExternal(WallStructure);//GetEarthPressureExternal method gets the epd using the index int into list WallStructure.EP

            // When the first two rows have the same length, GradeTop.X is moved to the end of the
            // first of them that reaches past it, measured along the tilt. A positive Tilt adds
            // the WallRows[0] height × tan(Tilt) in either case.
            if (WallStructure.WallRows.Count > 1 && WallStructure.WallRows[0].Length == WallStructure.WallRows[1].Length)
            {
                if (WallStructure.WallRows[0].Length + WallStructure.WallRows[0].BlockOrigin.X > WallStructure.GeoPts.GradeTop.X)
                {
                    WallStructure.GeoPts.GradeTop.X = (float)(WallStructure.WallRows[0].Length * Math.Cos(WallStructure.Geometry.Tilt) + WallStructure.WallRows[0].BlockOrigin.X);
                    if (WallStructure.Geometry.Tilt > 0)
                        WallStructure.GeoPts.GradeTop.X = WallStructure.GeoPts.GradeTop.X + (float)(WallStructure.WallRows[0].Height_M * Math.Tan(WallStructure.Geometry.Tilt));

                }
                else if (WallStructure.WallRows[1].Length + WallStructure.WallRows[1].BlockOrigin.X > WallStructure.GeoPts.GradeTop.X)
                {
                    WallStructure.GeoPts.GradeTop.X = (float)(WallStructure.WallRows[1].Length * Math.Cos(WallStructure.Geometry.Tilt) + WallStructure.WallRows[1].BlockOrigin.X);
                    if (WallStructure.Geometry.Tilt > 0)
                        WallStructure.GeoPts.GradeTop.X = WallStructure.GeoPts.GradeTop.X + (float)(WallStructure.WallRows[0].Height_M * Math.Tan(WallStructure.Geometry.Tilt));

                }
            }

            // WallRows[1] is used when there are at least two rows. ReinEndTop subtracts this
            // length, and CalcReinEndBottom.X is never allowed below it.
            double topBlockLength;
            if (WallStructure.WallRows.Count > 1)
                topBlockLength = WallStructure.WallRows[1].Length;
            else
                topBlockLength = WallStructure.WallRows[0].Length;

            // slopeTan holds tan(SlopeAngle), a gradient rather than an angle. It is used to
            // get heights along the backslope.
            double slopeTan = Math.Tan(WallStructure.Geometry.SlopeAngle);

            // The calculation base point is copied from BottomBack, not BottomFront.
            WallStructure.GeoPts.CalcBottomFront.X = WallStructure.GeoPts.BottomBack.X;
            WallStructure.GeoPts.CalcBottomFront.Y = WallStructure.GeoPts.BottomBack.Y;

            // ReinEndBottom is offset from BottomFront. The Calc points below instead use the bare
            // length as their X.
            WallStructure.GeoPts.ReinEndBottom.X = ((float)(WallStructure.GeoPts.BottomFront.X + length));
            WallStructure.GeoPts.ReinEndBottom.Y = WallStructure.GeoPts.BottomBack.Y;

            WallStructure.GeoPts.ReinEndTop.X = ((float)(WallStructure.GeoPts.GradeTopFront.X + length - topBlockLength));
            WallStructure.GeoPts.ReinEndTop.Y = WallStructure.GeoPts.GradeTop.Y;

            // Example: length 1.0 with a topBlockLength of 1.2 gives 1.2, so the calculation end
            // never sits inside that row.
            WallStructure.GeoPts.CalcReinEndBottom.X = (float)(length);
            if (WallStructure.GeoPts.CalcReinEndBottom.X < (float)(topBlockLength))
                WallStructure.GeoPts.CalcReinEndBottom.X = (float)(topBlockLength);
            WallStructure.GeoPts.CalcReinEndBottom.Y = WallStructure.GeoPts.CalcBottomFront.Y;

            // The top end is moved back by Ht × tan of the external face angle. A 0.1 rad face
            // angle with Ht 5 adds about 0.50.
            WallStructure.GeoPts.CalcReinEndTop.X = (float)(WallStructure.GeoPts.CalcReinEndBottom.X + (Math.Tan(WallStructure.ExternalEP.FFaceAngle) * WallStructure.Geometry.Ht));
            WallStructure.GeoPts.CalcReinEndTop.Y = WallStructure.GeoPts.ReinEndTop.Y;

            double faceAngle = ep.FFaceAngle;

            // Below a 10° batter, the slope intercept is found from a vertical line (π/2);
            // otherwise the line is leaned back by the face angle.
            if (WallStructure.Geometry.Batter < Util.Radians(10))
                WallStructure.GeoPts.CalcSlopeInt = ep.FindSlopeIntercept(WallStructure, Math.PI / 2, false);
            else
                WallStructure.GeoPts.CalcSlopeInt = ep.FindSlopeIntercept(WallStructure, (Math.PI / 2) - faceAngle, false);

            // In reinforced mode, the internal local height is measured down from the top and the
            // external one comes from GetBackHeight. In gravity mode it is the slope intercept
            // height plus the rise of the last row along the tilt.
            if (!GlobalVar.Gravity)
            {
                WallStructure.InternalEP.FLocalHeight = (WallStructure.Geometry.Ht) - localHt;
                ep.FLocalHeight = Routines.Routines.GetBackHeight(WallStructure, false);
            }
            else
                ep.FLocalHeight = WallStructure.GeoPts.SlopeInt.Y + Math.Sin(WallStructure.Geometry.Tilt) * WallStructure.WallRows[WallStructure.WallRows.Count - 1].Length;


            // CalcVertBack sits above ReinEndBottom. If the slope crest lies beyond ReinEndTop,
            // its height is read off the slope line from SlopeToe: X 4, toe X 1, slope 0.5 and
            // GradeTop.Y 3 give 4.5. Otherwise the crest height is used.
            WallStructure.GeoPts.CalcVertBack.X = WallStructure.GeoPts.ReinEndBottom.X;
            if (WallStructure.GeoPts.SlopeOff.X > WallStructure.GeoPts.ReinEndTop.X)
                WallStructure.GeoPts.CalcVertBack.Y = (float)((WallStructure.GeoPts.ReinEndBottom.X - WallStructure.GeoPts.SlopeToe.X) * slopeTan + WallStructure.GeoPts.GradeTop.Y);
            else
                WallStructure.GeoPts.CalcVertBack.Y = WallStructure.GeoPts.SlopeOff.Y;
        }

        /// <summary>
        /// Most important piece here is the rho angle being set in the WallStructure.EP.
        ///1. Calculate aprox eq slope angle- uses CalcEquivSlopeAngle method
        ///2. Determine reinforcement slope angle
        ///3. Calculate ledge surcharge stresses
        ///4. Calculate EP (this is the important piece)
        ///5. Find slope int/end points
        ///6. Caluclate PA if seismic
        /// </summary>
        /// <param name="localHt"></param>
        public override void CalcEarthForces(double localHt)
        {
            // Both earth-pressure objects receive soil strength and unit weights; the submerged
            // weight is the saturated weight minus the unit weight of water.
            WallStructure.InternalEP.FPhi = WallStructure.InternalSoil.Phi;
            WallStructure.InternalEP.FCoh = WallStructure.InternalSoil.Coh;
            WallStructure.InternalEP.FGamma = WallStructure.InternalSoil.Gamma;
            WallStructure.InternalEP.FGammaSub = WallStructure.InternalSoil.GammaSat - GlobalVar.GammaWater;
            WallStructure.InternalEP.FFillType = WallStructure.InternalSoil.FillTypes;

            WallStructure.ExternalEP.FPhi = WallStructure.ExternalSoil.Phi;
            WallStructure.ExternalEP.FCoh = WallStructure.ExternalSoil.Coh;
            WallStructure.ExternalEP.FGamma = WallStructure.ExternalSoil.Gamma;
            WallStructure.ExternalEP.FGammaSub = WallStructure.ExternalSoil.GammaSat - GlobalVar.GammaWater;
            WallStructure.ExternalEP.FFillType = WallStructure.ExternalSoil.FillTypes;

            // With equivalent slope on, the internal-zone equivalent angle is computed once and
            // reused later for InternalEP's slope.
            if (GlobalVar.Preferences.UseEquivalentSlope)
            {
                WallStructure.Geometry.AASHTOEquivalentSlopeAngle = CalcEquivalentSlopeAngle(WallStructure, true);
                // A flat backslope gives zero wall friction on both sides. Otherwise the external
                // friction is set equal to the external slope angle chosen next.
                if (WallStructure.Geometry.SlopeAngle == 0)
                {
                    WallStructure.InternalEP.FDelta = 0;
                    WallStructure.ExternalEP.FDelta = 0;
                }
                else
                {
                    // The equivalent slope is used when the crest lies nearer than 2 ×
                    // CalcSlopeInt.Y plus the last layer's length; farther out, the real slope
                    // angle is used.
                    if (WallStructure.GeoPts.SlopeOff.X < 2 * WallStructure.GeoPts.CalcSlopeInt.Y + WallStructure.Reinforcing[WallStructure.Reinforcing.Count - 1].Lngth)
                        WallStructure.ExternalEP.FSlopeAngle = CalcEquivalentSlopeAngle(WallStructure, true);
                    else
                        // if there's no slope for the second slope from the second block don't calc as per AASHTO.
                        WallStructure.ExternalEP.FSlopeAngle = WallStructure.Geometry.SlopeAngle;

                    WallStructure.ExternalEP.FDelta = WallStructure.ExternalEP.FSlopeAngle;

                }
                // A specified delta replaces the external friction with Delta × external phi,
                // overriding the slope-based value.
                if (GlobalVar.Preferences.SpecDelta)
                    WallStructure.ExternalEP.FDelta = GlobalVar.Preferences.Delta * WallStructure.ExternalSoil.Phi;//* effects above direct friction input angle
                // Internal friction is half the internal phi for batters of 10° or more, but zero
                // when ReturnValueBaskets or ReturnValueGeoWeb is true. Smaller batters get zero.
                if (WallStructure.Geometry.Batter >= Util.Radians(10))
                {
                    if (Routines.Routines.ReturnValueBaskets() || Routines.Routines.ReturnValueGeoWeb())
                    {
                        WallStructure.InternalEP.FDelta = 0 * WallStructure.InternalSoil.Phi;
                    }
                    else
                    {
                        WallStructure.InternalEP.FDelta = 0.5 * WallStructure.InternalSoil.Phi;
                    }
                }
                else
                {
                    WallStructure.InternalEP.FDelta = 0;
                }

                // The resultant angle is friction minus face angle, clamped at zero. Delta 0.3 rad
                // with a face angle of 0.1 gives 0.2; a face angle of 0.4 gives 0.
                if (WallStructure.ExternalEP.FDelta - WallStructure.ExternalEP.FFaceAngle > 0)
                    WallStructure.ExternalEP.ResultAngle = WallStructure.ExternalEP.FDelta - WallStructure.ExternalEP.FFaceAngle;
                else
                    WallStructure.ExternalEP.ResultAngle = 0;

                if (WallStructure.InternalEP.FDelta - WallStructure.InternalEP.FFaceAngle > 0)
                    WallStructure.InternalEP.ResultAngle = WallStructure.InternalEP.FDelta - WallStructure.InternalEP.FFaceAngle;
                else
                    WallStructure.InternalEP.ResultAngle = 0;

                // In this branch InternalEP always takes the AASHTO equivalent angle; the branches
                // below set it to the same value and choose the external slope.
                WallStructure.InternalEP.FSlopeAngle = WallStructure.Geometry.AASHTOEquivalentSlopeAngle;

                if (GlobalVar.Preferences.UseEquivalentSlopeStEachLayer) //Two zone equivalent slopes
                {
                    // checkingInternal is true when FindReinforcingIndex finds a layer for
                    // DesignHt. Only then, and only on a sloped backfill, is the external angle
                    // chosen again.
                    bool checkingInternal = !(Routines.Routines.FindReinforcingIndex(WallStructure, WallStructure.Geometry.DesignHt, WallStructure.Reinforcing) == -1);

                    WallStructure.InternalEP.FSlopeAngle = WallStructure.Geometry.AASHTOEquivalentSlopeAngle;
                    WallStructure.Geometry.InternalEquivalentSlopeAngle = WallStructure.InternalEP.FSlopeAngle;

                    if (checkingInternal && WallStructure.Geometry.SlopeAngle != 0)
                    {

                        // A crest before GradeTop gives an external angle of zero. A crest beyond
                        // twice the back height at full design height gives the real slope angle.
                        // Any other case uses the external equivalent slope.
                        if (WallStructure.GeoPts.SlopeOff.X < WallStructure.GeoPts.GradeTop.X)
                        {
                            WallStructure.ExternalEP.FSlopeAngle = 0;
                            WallStructure.Geometry.ExternalEquivalentSlopeAngle = WallStructure.ExternalEP.FSlopeAngle;
                        }
                        else if (WallStructure.GeoPts.SlopeOff.X > 2 * Routines.Routines.GetBackHeight(WallStructure, false) && Routines.Routines.EQ(WallStructure.Geometry.DesignHt, WallStructure.Geometry.Ht))
                        {
                            WallStructure.ExternalEP.FSlopeAngle = WallStructure.Geometry.SlopeAngle;
                            WallStructure.Geometry.ExternalEquivalentSlopeAngle = WallStructure.ExternalEP.FSlopeAngle;
                        }
                        else
                        {
                            WallStructure.ExternalEP.FSlopeAngle = CalcEquivalentSlopeAngle(WallStructure, false);
                            WallStructure.Geometry.ExternalEquivalentSlopeAngle = WallStructure.ExternalEP.FSlopeAngle;
                        }
                    }
                }
                else //One zone equivalent slopes
                {
                    // One-zone mode changes angles only when DesignHt equals Ht by EQ; at other
                    // heights the values set above stand.
                    if (Routines.Routines.EQ(WallStructure.Geometry.DesignHt, WallStructure.Geometry.Ht))
                    {
                        WallStructure.InternalEP.FSlopeAngle = WallStructure.Geometry.AASHTOEquivalentSlopeAngle;
                        WallStructure.Geometry.InternalEquivalentSlopeAngle = WallStructure.InternalEP.FSlopeAngle;

                        if (WallStructure.Geometry.SlopeAngle != 0)
                        {
                            if (WallStructure.GeoPts.SlopeOff.X < WallStructure.GeoPts.GradeTop.X)
                            {
                                WallStructure.ExternalEP.FSlopeAngle = 0;
                                WallStructure.Geometry.ExternalEquivalentSlopeAngle = WallStructure.ExternalEP.FSlopeAngle;
                            }
                            else if (WallStructure.GeoPts.SlopeOff.X > 2 * Routines.Routines.GetBackHeight(WallStructure, false) && Routines.Routines.EQ(WallStructure.Geometry.DesignHt, WallStructure.Geometry.Ht))
                            {
                                WallStructure.ExternalEP.FSlopeAngle = WallStructure.Geometry.SlopeAngle;
                                WallStructure.Geometry.ExternalEquivalentSlopeAngle = WallStructure.ExternalEP.FSlopeAngle;
                            }
                            else
                            {
                                WallStructure.ExternalEP.FSlopeAngle = CalcEquivalentSlopeAngle(WallStructure, false);
                                WallStructure.Geometry.ExternalEquivalentSlopeAngle = WallStructure.ExternalEP.FSlopeAngle;
                            }
                        }
                        else
                        {
                            // A flat backslope leaves the external slope at zero.
                            WallStructure.ExternalEP.FSlopeAngle = (0);
                            WallStructure.Geometry.ExternalEquivalentSlopeAngle = WallStructure.ExternalEP.FSlopeAngle;
                        }
                    }
                }
            }    //End using equivalent slope
            else
            {
                // Without equivalent slope, external friction equals the backslope angle when
                // DesignMethod shares a bit with the combined LRFD 6th, 7th and 9th values, and
                // zero otherwise. Internal friction is always zero on this path.
                if (((int)Section.DesignMethod & (Convert.ToInt32(TDesignMethod.LRFD_6th_Ed) + Convert.ToInt32(TDesignMethod.LRFD_7th_Ed) + Convert.ToInt32(TDesignMethod.LRFD_9th_Ed))) > 0)
                    WallStructure.ExternalEP.FDelta = WallStructure.Geometry.SlopeAngle;
                else
                    WallStructure.ExternalEP.FDelta = ((0)) * Math.Min(WallStructure.InternalSoil.Phi, WallStructure.ExternalSoil.Phi);
                if (GlobalVar.Preferences.SpecDelta)
                    WallStructure.ExternalEP.FDelta = GlobalVar.Preferences.Delta * WallStructure.ExternalSoil.Phi;//* effects above direct friction input angle
                WallStructure.InternalEP.FDelta = ((0));

                if (WallStructure.ExternalEP.FDelta - WallStructure.ExternalEP.FFaceAngle > 0)
                    WallStructure.ExternalEP.ResultAngle = WallStructure.ExternalEP.FDelta - WallStructure.ExternalEP.FFaceAngle;
                else
                    WallStructure.ExternalEP.ResultAngle = 0;

                if (WallStructure.InternalEP.FDelta - WallStructure.InternalEP.FFaceAngle > 0)
                    WallStructure.InternalEP.ResultAngle = WallStructure.InternalEP.FDelta - WallStructure.InternalEP.FFaceAngle;
                else
                    WallStructure.InternalEP.ResultAngle = 0;
            }

            // Earth pressures are computed only after the friction, slope and resultant angles are
            // set; FRho is read only after these calls.
            WallStructure.ExternalEP.CalcEarthPressure(localHt);
            WallStructure.InternalEP.CalcEarthPressure(localHt);

            // Failure-plane intercepts are found only for the whole wall (localHt 0). Gravity
            // walls use FRho for both planes and return early.
            if (localHt == 0)
            {
                WallStructure.GeoPts.FPLinesInt = WallStructure.InternalEP.FindSlopeIntercept(WallStructure, WallStructure.InternalEP.FRho, true);
                if (GlobalVar.Gravity)
                {
                    WallStructure.GeoPts.FPLinesExt = WallStructure.ExternalEP.FindSlopeIntercept(WallStructure, WallStructure.ExternalEP.FRho, false);
                    return;
                }

                // When trial wedge is off and DesignMethod matches one of the listed methods, the
                // internal plane is fixed at 45° + phi/2; phi 0.524 rad gives about 1.047 rad.
                // Otherwise the internal FRho is used.
                if (!GlobalVar.Preferences.TrialWedge && (((int)Section.DesignMethod & (Convert.ToInt32(TDesignMethod.LRFD_6th_Ed) + Convert.ToInt32(TDesignMethod.LRFD_7th_Ed) + Convert.ToInt32(TDesignMethod.LRFD_8th_Ed) + Convert.ToInt32(TDesignMethod.NCMA_09_3rd_Ed))) > 0)) //Trial Wedges
                {
                    WallStructure.GeoPts.FPLinesInt = WallStructure.InternalEP.FindSlopeIntercept(WallStructure, (Math.PI / 4) + WallStructure.InternalSoil.Phi / 2, true);//NCMA assumes 45+ Phi/2
                }

                else // internal slope will also need to hold true where there is a potential third zone where external active wedge could be more critical being at the 45 + phi/2 angle
                {
                    WallStructure.GeoPts.FPLinesInt = WallStructure.InternalEP.FindSlopeIntercept(WallStructure, WallStructure.InternalEP.FRho, true);

                }
                // The external plane always uses the external FRho.
                WallStructure.GeoPts.FPLinesExt = WallStructure.ExternalEP.FindSlopeIntercept(WallStructure, WallStructure.ExternalEP.FRho, false);
            }
        }

        /// <summary>
        /// Calculate the equivalent slope angle
        /// </summary>
        /// <param name="wallStructureRef"></param>
        /// <param name="intZone"></param>
        /// <returns>double</returns>
        public override double CalcEquivalentSlopeAngle(WallStructure wallStructureRef, bool intZone)
        {
            GeometryPoints gp = wallStructureRef.GeoPts;
            double angle;
            PointF startPt;
            float endX, endY;

            PointF endPt = new System.Drawing.PointF(0, 0);

            // Internal zone: the line starts at GradeTop and runs 2 × GradeTop.Y horizontally. Its
            // end height is the crest height if the crest comes first, and otherwise the slope
            // height at that X.
            if (intZone)
            {//Equiv slope on internal side where Bf is equal to or greater than 2Hv

                startPt = new System.Drawing.PointF(gp.GradeTop.X, gp.GradeTop.Y);
                endX = startPt.Y * 2 + gp.GradeTop.X;
                if (gp.SlopeOff.X < endX)
                    endY = gp.SlopeOff.Y;
                else
                    endY = (float)((endX - gp.SlopeToe.X) * Math.Tan(wallStructureRef.Geometry.SlopeAngle) + gp.SlopeToe.Y);//new SlopeOff.Y
                endPt = new System.Drawing.PointF(endX, endY);

                // A flat slope gives zero, and a slope that starts at GradeTop and runs past endX
                // gives its true angle. Otherwise the chord angle is used: GradeTop (1, 3) with
                // the crest at (4, 4.5) gives endX 7 and atan(1.5 / 6), about 0.245 rad.
                if (wallStructureRef.Geometry.SlopeAngle == 0)
                    return 0;
                else if (Routines.Routines.EQ(gp.SlopeToe.X, gp.GradeTop.X) && gp.SlopeOff.X >= endX)
                    return wallStructureRef.Geometry.SlopeAngle;
                else if (gp.SlopeOff.X >= endPt.X)
                    angle = Math.Atan((double)((endPt.Y - startPt.Y) / (endPt.X - startPt.X)));
                else
                    angle = Math.Atan((double)((gp.SlopeOff.Y - startPt.Y) / (endPt.X - startPt.X)));

                return angle;

            }
            else //Equiv slope on external side
            {
                // Bse X = ReinEndBottom.X, Bf X = CalcSlopeInt.X, Base Y = 0?
                startPt = GetPointAtBackOfMass(wallStructureRef);
                // External zone: the line starts at the back of the reinforced mass and runs 2 ×
                // that point's height beyond CalcReinEndBottom.X.
                endX = startPt.Y * 2 + gp.CalcReinEndBottom.X;

                // The first two branches give the same crest height; only a crest beyond endX is
                // read from the slope line.
                if (gp.SlopeOff.X <= gp.CalcReinEndBottom.X)
                    endY = gp.SlopeOff.Y;
                else if (gp.SlopeOff.X < endX)
                    endY = gp.SlopeOff.Y;
                else
                    endY = (float)((endX - gp.SlopeToe.X) * Math.Tan(wallStructureRef.Geometry.SlopeAngle) + gp.SlopeToe.Y);

                endPt = new System.Drawing.PointF(endX, endY);

                // Zero when the slope is flat or the crest is at or before the reinforcement end.
                // The true angle when the slope starts at or before that end and runs past endX.
                // The chord angle otherwise.
                if (wallStructureRef.Geometry.SlopeAngle == 0 || gp.SlopeOff.X <= gp.CalcReinEndBottom.X)
                    return 0;
                else if (gp.SlopeToe.X <= gp.CalcReinEndBottom.X && gp.SlopeOff.X >= endX)
                    return wallStructureRef.Geometry.SlopeAngle;
                else if (gp.SlopeToe.X <= gp.CalcReinEndBottom.X)
                {
                    if (gp.SlopeOff.X >= endPt.X)
                        angle = Math.Atan((double)((endPt.Y - startPt.Y) / (endPt.X - startPt.X)));
                    else
                        angle = Math.Atan((double)((gp.SlopeOff.Y - startPt.Y) / (endPt.X - startPt.X)));
                    return angle;
                }
                else
                {
                    angle = Math.Atan((double)((endPt.Y - startPt.Y) / (endPt.X - startPt.X)));
                    return angle;
                }
            }
        }

        /// <summary>
        /// Returns the ground point above ReinEndBottom. It lies on the slope line when the toe is
        /// at or before ReinEndBottom and the crest beyond it, and at toe height when the toe lies
        /// beyond it. It stays (0, 0) when the crest is at or before ReinEndBottom.
        /// </summary>
        PointF GetPointAtBackOfMass(WallStructure wallStructureRef)
        {
            PointF point = new System.Drawing.PointF(0, 0);

            GeometryPoints gp = wallStructureRef.GeoPts;

            if (gp.SlopeToe.X <= gp.ReinEndBottom.X && gp.SlopeOff.X > gp.ReinEndBottom.X)
                point = new System.Drawing.PointF(gp.ReinEndBottom.X, (float)((gp.ReinEndBottom.X - gp.SlopeToe.X) * Math.Tan(wallStructureRef.Geometry.SlopeAngle) + gp.GradeTop.Y));
            else if (gp.SlopeToe.X > gp.ReinEndBottom.X)
                point = new System.Drawing.PointF(gp.ReinEndBottom.X, gp.SlopeToe.Y);

            return point;
        }
    }
}
