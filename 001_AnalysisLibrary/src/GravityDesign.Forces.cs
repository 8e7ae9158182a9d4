/*
 * Computes the composite centres of gravity of the wall blocks and the retained soil, then fills
 * the vertical and horizontal force components and their lever arms in the Results arrays taken
 * from the wall structure. The centre-of-mass methods write into CenterOfMassBlocks,
 * CenterOfMassSoilWedge and CenterOfMassSoil on WallStructure. CalcVerticals and CalcHorizontals
 * read the earth pressures from GetEarthPressureExternal and resolve each one with the sine or
 * cosine of ResultAngle. Each slot number in Vert, Horiz, LenX and LenY stands for one force
 * component, and the methods here rely on that numbering matching. CalcVerticals copies Weight
 * slots into Vert, so the weights must be set before it runs, and CalcSeismicMass reads Vert, so
 * it must run after CalcVerticals.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text.Json;
using AnalysisLibrary;

namespace AnalysisLibrary
{
    public partial class GravityDesign : WallDesign
    {
        /// <summary>
        /// Works out the weight-weighted horizontal centroid of the block rows from row 0 up to and
        /// including LastBlockIdx, and stores it in CenterOfMassBlocks. The Y coordinate is half
        /// the design height and is not weighted. Rows with unset CG values get defaults written
        /// back into the row data. Example: rows weighing 10 and 30 with horizontal CGs at 0.2 and
        /// 0.6 give (10·0.2 + 30·0.6)/40 = 0.5.
        /// </summary>
        public virtual void CalcCenterOfMassBlock()
        {
            // Calculates the volume weighted horizontal CG of all the blocks
            // This is the X co-ordinate of the Composite Volume Weighted Horizontal CG

            double WallSumHorMoment = 0;
            double WallSumVerWeight = 0;

            // The loop stops at the base index unless TopDesignCheck is set, in which case it runs
            // to the wall block count.
            int ZeroPointIdx = Routines.Routines.GetBaseIndex(this.WallStructure);
            int LastBlockIdx;

            if (this.WallStructure.TopDesignCheck)
            {
                LastBlockIdx = Routines.Routines.GetWallBlockCount(this.WallStructure);
            }
            else
            {
                LastBlockIdx = ZeroPointIdx;
            }

            // The bound uses <=, so the row at LastBlockIdx is included and WallRows must contain
            // that index.
            for (int Idx = 0; Idx <= LastBlockIdx; Idx++)
            {
                // An X of zero counts as unset, so the concrete CG defaults to the middle of the
                // row. For example, depth 0.6 and height 0.3 give (0.3, 0.15).
                if (this.WallStructure.WallRows[Idx].Concrete_CG.X == 0)
                {
                    this.WallStructure.WallRows[Idx].Concrete_CG = new PointF(Convert.ToSingle(this.WallStructure.WallRows[Idx].Depth_M) / 2,
                                                                              Convert.ToSingle(this.WallStructure.WallRows[Idx].Height_M) / 2);
                }
                // A zero centre of gravity also counts as unset and defaults to half the row
                // length. This must happen before the tilt routine below reads the row.
                if (this.WallStructure.WallRows[Idx].CenterOfGravity_M == 0)
                {
                    this.WallStructure.WallRows[Idx].CenterOfGravity_M = this.WallStructure.WallRows[Idx].Length / 2;
                }

                // Only Item1 of the tilt routine's result, the horizontal CG, is used for this
                // centroid.
                double BlockHorzCG = Routines.Routines.GetBlockCGDueToTilt(Idx, LastBlockIdx, this.WallStructure).Item1;
                double BlockVerWeight;

                // Use the Unit Mass weight of the block if designed by Unit Mass
                if (this.WallStructure.WallRows[Idx].Blocks[0].DesignedByUnitMass)
                {
                    // Unit-mass rows take their weight from the first block's volume times its
                    // density, so Blocks must hold at least one element.
                    BlockVerWeight = this.WallStructure.WallRows[Idx].Blocks[0].Concrete_Vol
                        * this.WallStructure.WallRows[Idx].Blocks[0].Concrete_Density;
                }
                else
                {
                    // Other rows use height times length times the buoyant unit weight from
                    // GetBlockBouyantWeight.
                    BlockVerWeight = this.WallStructure.WallRows[Idx].Height_M * this.WallStructure.WallRows[Idx].Length
                        * Routines.Routines.GetBlockBouyantWeight(this.WallStructure, this.WallStructure.WallRows[Idx]);
                }


                // The moment and weight sums are kept separately so that the centroid can be taken
                // as their ratio after the loop.
                WallSumHorMoment += BlockHorzCG * BlockVerWeight;
                WallSumVerWeight += BlockVerWeight;
            }

            // If no row adds any weight, both coordinates fall back to zero instead of dividing by
            // zero.
            if (WallSumVerWeight > 0)
            {
                this.WallStructure.CenterOfMassBlocks.X = Convert.ToSingle(WallSumHorMoment / WallSumVerWeight);
                this.WallStructure.CenterOfMassBlocks.Y = Convert.ToSingle(this.WallStructure.Geometry.DesignHt / 2);
            }
            else
            {
                this.WallStructure.CenterOfMassBlocks.X = 0;
                this.WallStructure.CenterOfMassBlocks.Y = 0;
            }
        }

        /// <summary>
        /// Works out the weight-weighted horizontal centroid of the soil wedge blocks and stores it
        /// in CenterOfMassSoilWedge, with Y set to half the design height. The loop bound is &lt;
        /// LastBlockIdx, so the row at LastBlockIdx is not counted here, unlike the block method.
        /// Example: soil weights 4 and 12 at horizontal CGs 1.0 and 1.4 give (4 + 16.8)/16 = 1.3.
        /// </summary>
        public virtual void CalcCenterOfMassSoil2()
        {
            // Calculates the area weighted horizontal CG of all the soil blocks
            // This is the X co-ordinate of the Composite Area Weighted Horizontal CG of the Soil Blocks

            double sumSoilWeight = 0;
            double SumHorMoment = 0;
            double SumVerMoment = 0;
            double SoilHorzCG, SoilVertCG, soilWeight;

            int ZeroPointIdx = Routines.Routines.GetBaseIndex(this.WallStructure);
            int LastBlockIdx;

            if (this.WallStructure.TopDesignCheck)
            {
                LastBlockIdx = Routines.Routines.GetWallBlockCount(this.WallStructure);
            }
            else
            {
                LastBlockIdx = ZeroPointIdx;
            }

            // GetCalcLevelingPad selects whether the leveling-pad soil list or the ordinary soil
            // list is summed. The Count checks only guard against an empty list, and the chosen
            // list still needs entries up to LastBlockIdx - 1.
            if (Routines.Routines.GetCalcLevelingPad(this.WallStructure))
            {
                if (this.WallStructure.SoilBlocksLvlpad.Count > 0)
                {
                    for (int Idx = 0; Idx < LastBlockIdx; Idx++)
                    {
                        // The tilt routine returns the horizontal and vertical CGs of the wedge
                        // for this row as Item1 and Item2.
                        var wallSumMoments = Routines.Routines.GetSoilWedgeCGDueToTilt(Idx, LastBlockIdx, this.WallStructure);
                        SoilHorzCG = wallSumMoments.Item1;                       
                        SoilVertCG = wallSumMoments.Item2;                        

                        // With Forward Soil Wedge dA already includes the A1 + A2
                        soilWeight = this.WallStructure.SoilBlocksLvlpad[Idx].Area *
                            Routines.Routines.GetSoilBouyantWeight(this.WallStructure,
                            this.WallStructure.SoilBlocksLvlpad[Idx]);
                        // Each CG is weighted by the soil weight, which is the wedge area times
                        // the buoyant unit weight from GetSoilBouyantWeight.
                        SumHorMoment += SoilHorzCG * soilWeight;
                        SumVerMoment += SoilVertCG * soilWeight;
                        sumSoilWeight += soilWeight;
                    }
                }
            }
            else if (this.WallStructure.SoilBlocks.Count > 0)
            {
                // Same accumulation as the leveling-pad branch, but reading SoilBlocks.
                for (int Idx = 0; Idx < LastBlockIdx; Idx++)
                {
                    var wallSumMoments = Routines.Routines.GetSoilWedgeCGDueToTilt(Idx, LastBlockIdx, this.WallStructure);
                    SoilHorzCG = wallSumMoments.Item1;
                    SoilVertCG = wallSumMoments.Item2;

                    // With Forward Soil Wedge dA already includes the A1 + A2

                    soilWeight = this.WallStructure.SoilBlocks[Idx].Area
                        * Routines.Routines.GetSoilBouyantWeight(this.WallStructure,
                        this.WallStructure.SoilBlocks[Idx]);

                    SumHorMoment += SoilHorzCG * soilWeight;
                    SumVerMoment += SoilVertCG * soilWeight;
                    sumSoilWeight += soilWeight;
                }
            }

            // With zero total soil weight the centroid is reported as the origin, which avoids
            // dividing by zero.
            if (sumSoilWeight > 0)
            {
                this.WallStructure.CenterOfMassSoilWedge.X = Convert.ToSingle(SumHorMoment / sumSoilWeight);
                this.WallStructure.CenterOfMassSoilWedge.Y = Convert.ToSingle(this.WallStructure.Geometry.DesignHt / 2);
            }
            else
            {
                this.WallStructure.CenterOfMassSoilWedge.X = 0;
                this.WallStructure.CenterOfMassSoilWedge.Y = 0;
            }
        }

        /// <summary>
        /// Works out the weight-weighted centroid of the granular soil in the rows, both X and Y,
        /// and stores it in CenterOfMassSoil. The loop runs from LastBlockIdx down to 0, and that
        /// order does not change the sums. Example: rows weighing 2 and 6 at X = 1.0 and 0.5 give X
        /// = (2 + 3)/8 = 0.625.
        /// </summary>
        public virtual void CalcCenterOfMassSoil0()
        {
            // Calculates the horizontal mass weighted CG of all the soil blocks
            // This is the X co-ordinate of the Composite Mass Weighted Horizontal CG of the Soil Blocks

            double WallSumHorMoment = 0;
            double WallSumVerMoment = 0;
            double WallSumVerWeight = 0;


            int ZeroPointIdx = Routines.Routines.GetBaseIndex(this.WallStructure);
            int LastBlockIdx;

            if (this.WallStructure.TopDesignCheck)
            {
                LastBlockIdx = Routines.Routines.GetWallBlockCount(this.WallStructure);
            }
            else
            {
                LastBlockIdx = ZeroPointIdx;
            }

            // The Count check only covers an empty list, and rows up to LastBlockIdx must still
            // exist.
            if (this.WallStructure.WallRows.Count > 0)
            {
                for (int Idx = LastBlockIdx; Idx >= 0; Idx--)
                {
                    var wallSumMoments = Routines.Routines.GetSoilCGDueToTilt(Idx, LastBlockIdx, this.WallStructure);
                    double HorzSoilCG = wallSumMoments.Item1;
                    double VertSoilCG = wallSumMoments.Item2;

                    // A row's soil weight is the product of Granular_V and Granular_M, and both
                    // moment sums use that same product.
                    WallSumVerWeight += this.WallStructure.WallRows[Idx].Granular_V * this.WallStructure.WallRows[Idx].Granular_M;
                    WallSumHorMoment += this.WallStructure.WallRows[Idx].Granular_V * this.WallStructure.WallRows[Idx].Granular_M * HorzSoilCG;
                    WallSumVerMoment += this.WallStructure.WallRows[Idx].Granular_V * this.WallStructure.WallRows[Idx].Granular_M * VertSoilCG;
                }
            }

            // Both coordinates are ratios of moment to weight here, and both are zero when there
            // is no weight.
            if (WallSumVerWeight > 0)
            {
                this.WallStructure.CenterOfMassSoil.X = Convert.ToSingle(WallSumHorMoment / WallSumVerWeight);
                this.WallStructure.CenterOfMassSoil.Y = Convert.ToSingle(WallSumVerMoment / WallSumVerWeight);
            }
            else
            {
                this.WallStructure.CenterOfMassSoil.X = 0;
                this.WallStructure.CenterOfMassSoil.Y = 0;
            }
        }

        /// <summary>
        /// Fills the vertical force slots. It copies the self-weights from Weight, resolves each
        /// earth pressure by sin(ResultAngle), lets cohesion FPaC cancel part or all of them, may
        /// zero them through ZeroDeltaCheck, and then adds seismic, leveling pad and parapet terms.
        /// Water at the back switches the soil pressure from FPa to the three water components
        /// FPaw1 to FPaw3.
        /// </summary>
        public virtual void CalcVerticals()
        {
            Results wallResults = Routines.Routines.GetResultsData(this.WallStructure);
            // FPaT is assigned on this EarthPressure object in the cohesion branches below.
            EarthPressure groundForces = Routines.Routines.GetEarthPressureExternal(this.WallStructure); // From USER INPUT

            // The -1 stays only when water is present, and the water components take its place in
            // every sum below.
            double ExternalEPEqSoil = -1;
            double ExternalEPW1 = 0, ExternalEPW2 = 0, ExternalEPW3 = 0;
            double ExternalEPQ_LL = groundForces.FPqLL;
            double ExternalEPQ_LL2 = groundForces.FPqLL2;
            double ExternalEPSUni = groundForces.FPaSUniform;
            double ExternalEPQ_DL = groundForces.FPqDL;
            double ExternalEPQ_DL2 = groundForces.FPqDL2;


            // Water counts only when the Water flag is set and the back water elevation is above
            // zero.
            if (this.WallStructure.Geometry.Water && this.WallStructure.GeoPts.W_ElevBack.Y > 0)
            {
                ExternalEPEqSoil = -1;

                ExternalEPW1 = groundForces.FPaw1;
                ExternalEPW2 = groundForces.FPaw2;
                ExternalEPW3 = groundForces.FPaw3;
            }
            else
            {
                ExternalEPEqSoil = groundForces.FPa;
            }

            double ExternalEPFPaC = groundForces.FPaC;
            bool ZeroDeltaCheck = false;

            // Weight slots 0 to 8, 26, 28 and 29 are copied straight into Vert, because
            // self-weights act fully vertically.
            wallResults.Vert[0] = wallResults.Weight[0];
            wallResults.Vert[1] = wallResults.Weight[1];
            wallResults.Vert[2] = wallResults.Weight[2];

            // Slot 2 is clamped so that a negative weight is not carried into the vertical total.
            if (wallResults.Vert[2] < 0)
            {
                wallResults.Vert[2] = 0;
            }

            wallResults.Vert[3] = wallResults.Weight[3];
            wallResults.Vert[4] = wallResults.Weight[4];
            wallResults.Vert[5] = wallResults.Weight[5];
            wallResults.Vert[6] = wallResults.Weight[6];

            wallResults.Vert[7] = wallResults.Weight[7];
            wallResults.Vert[26] = wallResults.Weight[26];
            wallResults.Vert[8] = wallResults.Weight[8];
            wallResults.Vert[29] = wallResults.Weight[29];
            wallResults.Vert[28] = wallResults.Weight[28];

            // Under NCMA_09_3rd_Ed the flag becomes true only when NCMAVerticalForceZero is set
            // and the face angle is zero or more. Otherwise it stays false.
            if (this.Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
            {
                if (this.Section.NCMAVerticalForceZero && groundForces.FFaceAngle >= 0)
                {
                    ZeroDeltaCheck = true;
                }
                else if (Routines.Routines.GetBlockMultiDepth(this.Section, this.WallStructure))
                {
                    ZeroDeltaCheck = false;
                }
            }
            else
            {
                // For every other method, each available block whose type starts with "F" and is
                // multi-depth sets the flag. It is false when the bottom row is longer than row 1
                // and there is no vertical interface, and Section.ZeroDelta otherwise. The
                // conditions do not depend on the block, so any one matching block decides the
                // result. Substring(0, 1) needs a non-empty Blktype.
                foreach (WallBlocks wallBlock in GlobalVar.BlocksAvailable)
                {
                    if (wallBlock.Blktype.Substring(0, 1) == "F")
                    {
                        if (wallBlock.MultiDepth)
                        {
                            if (this.WallStructure.WallRows.Count > 1 && this.WallStructure.WallRows[this.WallStructure.WallRows.Count - 1].Length
                                > this.WallStructure.WallRows[1].Length && !this.Section.VertInterface)
                            {
                                ZeroDeltaCheck = false;
                            }
                            else
                            {
                                ZeroDeltaCheck = this.Section.ZeroDelta;
                            }
                        }
                    }
                }
            }

            // With cohesion, FPaC is set against the sum of the pressures. When the net is zero or
            // less, the earth pressure verticals are all zeroed.
            if (groundForces.FPaC > 0)
            {
                if (this.WallStructure.Geometry.Water && this.WallStructure.GeoPts.W_ElevBack.Y > 0)
                {
                    if ((ExternalEPW1 + ExternalEPW2 + ExternalEPW3 + ExternalEPQ_LL + ExternalEPQ_LL2 + ExternalEPQ_DL + ExternalEPQ_DL2 + ExternalEPSUni - groundForces.FPaC) <= 0)
                    {
                        wallResults.Vert[9] = 0;
                        wallResults.Vert[10] = 0;
                        wallResults.Vert[11] = 0;
                        wallResults.Vert[30] = 0;
                        wallResults.Vert[19] = 0;
                        wallResults.Vert[25] = 0;
                    }
                    else
                    {
                        // Calculates the Proportion of FPaC used to offset each of the EP forces EqSoil, Q_LL, Q_DL, SUni & FPaC
                        double AboveBasePw = this.WallStructure.Geometry.Ht - this.WallStructure.GeoPts.W_ElevBack.Y;
                        
                        // The doubles are passed without ref, so the locals used in the sine terms
                        // below keep their earlier values.
                        Routines.Routines.DistributeFPaCWater(
                            ExternalEPW1,
                            ExternalEPW2,
                            ExternalEPW3,
                            ExternalEPQ_LL,
                            ExternalEPQ_LL2,
                            ExternalEPQ_DL,
                            ExternalEPQ_DL2,
                            ExternalEPFPaC,
                            AboveBasePw,
                            this.WallStructure.Geometry.DesignHt);

                            // FPaT is the net of water, surcharge and uniform pressures minus
                            // cohesion. For example, 8 + 2 + 1 - 3 = 8.
                            groundForces.FPaT = ExternalEPW1 + ExternalEPW2 + ExternalEPW3 + ExternalEPQ_LL + ExternalEPQ_LL2
                                + ExternalEPQ_DL + ExternalEPQ_DL2 + ExternalEPSUni - groundForces.FPaC;



                        // The water components are summed and resolved together into slot 9, with
                        // each load term going to its own slot.
                        wallResults.Vert[9] = (ExternalEPW1 + ExternalEPW2 + ExternalEPW3) * Math.Sin(groundForces.ResultAngle);
                        wallResults.Vert[11] = ExternalEPQ_DL * Math.Sin(groundForces.ResultAngle);
                        wallResults.Vert[30] = ExternalEPQ_DL2 * Math.Sin(groundForces.ResultAngle);
                        wallResults.Vert[10] = ExternalEPQ_LL * Math.Sin(groundForces.ResultAngle);
                        wallResults.Vert[25] = ExternalEPQ_LL2 * Math.Sin(groundForces.ResultAngle);
                        wallResults.Vert[31] = ExternalEPFPaC * Math.Sin(groundForces.ResultAngle);
                    }
                }
                else
                {
                    // In the dry case the vertical part of cohesion still goes into slot 31 even
                    // when cohesion cancels everything else.
                    if ((ExternalEPEqSoil + ExternalEPQ_LL + ExternalEPQ_LL2 + ExternalEPQ_DL + ExternalEPQ_DL2 + ExternalEPSUni - groundForces.FPaC) <= 0)
                    {
                        wallResults.Vert[9] = 0;
                        wallResults.Vert[10] = 0;
                        wallResults.Vert[11] = 0;
                        wallResults.Vert[30] = 0;
                        wallResults.Vert[19] = 0;
                        wallResults.Vert[25] = 0;
                        wallResults.Vert[31] = ExternalEPFPaC * Math.Sin(groundForces.ResultAngle);
                    }
                    else
                    {
                        // Calculates the Proportion of FPaC used to offset each of the EP forces EqSoil, Q_LL, Q_DL, SUni & FPaC

                        var distribute = Routines.Routines.DistributeFPaC(ExternalEPEqSoil, ExternalEPQ_LL, ExternalEPQ_LL2, ExternalEPQ_DL, ExternalEPQ_DL2, ExternalEPFPaC, this.WallStructure.Geometry.DesignHt);

                        // DistributeFPaC returns six values that replace soil, both live loads,
                        // both dead loads and cohesion, in that tuple order, before they are
                        // resolved.
                        ExternalEPEqSoil = distribute.Item1;
                        ExternalEPQ_LL = distribute.Item2;
                        ExternalEPQ_LL2 = distribute.Item3;
                        ExternalEPQ_DL = distribute.Item4;
                        ExternalEPQ_DL2 = distribute.Item5;
                        ExternalEPFPaC = distribute.Item6;

                        groundForces.FPaT = ExternalEPEqSoil + ExternalEPQ_LL + ExternalEPQ_LL2 + ExternalEPQ_DL + ExternalEPQ_DL2  + ExternalEPSUni - groundForces.FPaC;


                        // Each vertical is force times sin(ResultAngle). For example, FPa = 10
                        // with ResultAngle 0.2 rad gives about 1.99.
                        wallResults.Vert[9] = ExternalEPEqSoil * Math.Sin(groundForces.ResultAngle);
                        wallResults.Vert[11] = ExternalEPQ_DL * Math.Sin(groundForces.ResultAngle);
                        wallResults.Vert[30] = ExternalEPQ_DL2 * Math.Sin(groundForces.ResultAngle);
                        wallResults.Vert[10] = ExternalEPQ_LL * Math.Sin(groundForces.ResultAngle);
                        wallResults.Vert[25] = ExternalEPQ_LL2 * Math.Sin(groundForces.ResultAngle);
                        wallResults.Vert[31] = ExternalEPFPaC * Math.Sin(groundForces.ResultAngle);
                    }
                }


            }
            else
            {
                // Without cohesion the raw pressures are resolved directly, using the water sum
                // when water is present and FPa otherwise.
                if (this.WallStructure.Geometry.Water && this.WallStructure.GeoPts.W_ElevBack.Y > 0)

                {
                    wallResults.Vert[9] = (groundForces.FPaw1 + groundForces.FPaw2 + groundForces.FPaw3) * Math.Sin(groundForces.ResultAngle);
                }
                else
                {
                    wallResults.Vert[9] = groundForces.FPa * Math.Sin(groundForces.ResultAngle);
                }
                

                wallResults.Vert[11] = groundForces.FPqDL * Math.Sin(groundForces.ResultAngle);
                wallResults.Vert[30] = groundForces.FPqDL2 * Math.Sin(groundForces.ResultAngle);
                // The uniform surcharge vertical goes into slot 19 only in this no-cohesion
                // branch.
                wallResults.Vert[19] = groundForces.FPaSUniform * Math.Sin(groundForces.ResultAngle);

                // Boussinesq Check - Start
                if (groundForces.FPqLL > 0 && !this.WallStructure.Geometry.LiveLoadBoussinesq)
                {
                    // A live load gets a vertical component only when it is positive and not
                    // handled by Boussinesq; otherwise its slot is zeroed.
                    wallResults.Vert[10] = groundForces.FPqLL * Math.Sin(groundForces.ResultAngle);
                }
                else
                {
                    wallResults.Vert[10] = 0;
                }

                if (groundForces.FPqLL2 > 0 && !this.WallStructure.Geometry.LiveLoad2Boussinesq)
                {
                    wallResults.Vert[25] = groundForces.FPqLL2 * Math.Sin(groundForces.ResultAngle);
                }
                else
                {
                    wallResults.Vert[25] = 0;
                }
                // Boussinesq Check - End
            }

            // In Gravity mode, ZeroDeltaCheck removes the earth-pressure verticals, slots 9 to 11,
            // 19, 25 and 30, unless the block is multi-depth with a face angle of zero or more.
            if (GlobalVar.Gravity)
            {
                if (!Routines.Routines.GetBlockMultiDepth(this.Section, this.WallStructure) || !(groundForces.FFaceAngle >= 0))
                {
                    if (ZeroDeltaCheck)
                    {
                        wallResults.Vert[9] = 0;
                        wallResults.Vert[10] = 0;
                        wallResults.Vert[11] = 0;
                        wallResults.Vert[30] = 0;
                        wallResults.Vert[19] = 0;
                        wallResults.Vert[25] = 0;
                    }
                }
            }

            //Seismic With Gravity
            if (this.WallStructure.Seismic.SeismicOn)
            {
                // With seismic on, only the dynamic pressure FPae gets a vertical component, in
                // slot 16. Slots 12 to 15 and 17 are zeroed.
                wallResults.Vert[12] = 0;
                wallResults.Vert[13] = 0;
                wallResults.Vert[14] = 0;
                wallResults.Vert[15] = 0;
                wallResults.Vert[16] = groundForces.FPae * Math.Sin(groundForces.ResultAngle);
                wallResults.Vert[17] = 0;
            }

            if (GlobalVar.Gravity)
            {
                // The leveling pad weight goes into slot 18 only in Gravity mode and is zero
                // otherwise.
                double LPLength = 0;

                if (Routines.Routines.GetCalcLevelingPad(this.WallStructure))
                {
                    // Pad weight is length times thickness times the buoyant unit weight in Item2,
                    // where length is the bottom row length plus the front and rear widths. For
                    // example, (1.2 + 0.15 + 0.15) · 0.15 · 22 = 4.95.
                    LPLength = this.WallStructure.WallRows[this.WallStructure.WallRows.Count - 1].Length
                        + this.WallStructure.Geometry.LpWidthFront
                        + this.WallStructure.Geometry.LpWidthRear;
                    var concGrav = Routines.Routines.GetLevelingPadBouyantWeight(this.WallStructure, this.WallStructure.WallRows);
                    wallResults.Vert[18] = LPLength * this.WallStructure.Geometry.LpThickness * concGrav.Item2;
                }
                else if (this.WallStructure.Geometry.DesignHt > this.WallStructure.Geometry.Ht - 0.1)
                {

                    // This branch applies when the design height is within 0.1 of the full height.
                    // A concrete pad adds both widths, while other pads add half the thickness to
                    // the bottom row length.
                    if (this.WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
                    {
                        LPLength = this.WallStructure.WallRows[this.WallStructure.WallRows.Count - 1].Length
                            + this.WallStructure.Geometry.LpWidthFront
                            + this.WallStructure.Geometry.LpWidthRear;
                    }
                    else
                    {
                        LPLength = this.WallStructure.WallRows[this.WallStructure.WallRows.Count - 1].Length
                            + this.WallStructure.Geometry.LpThickness / 2;
                    }

                    if (this.WallStructure.LevelingPad == LevelingPdTypes.lpRubble)
                    {
                        var concGrav = Routines.Routines.GetLevelingPadBouyantWeight(this.WallStructure, this.WallStructure.WallRows);
                        wallResults.Vert[18] = LPLength * this.WallStructure.Geometry.LpThickness * concGrav.Item2;
                    }
                    else
                    {
                        var concGrav = Routines.Routines.GetLevelingPadBouyantWeight(this.WallStructure, this.WallStructure.WallRows);
                        wallResults.Vert[18] = LPLength * this.WallStructure.Geometry.LpThickness * concGrav.Item2;
                    }

                    // The pad length is stored as LpWidth for later use of the geometry.
                    this.WallStructure.Geometry.LpWidth = LPLength;
                }
                else
                {
                    wallResults.Vert[18] = 0;
                }
            }
            else
            {
                wallResults.Vert[18] = 0;
            }

            // Without cohesion, Vert[31] is set to the undistributed cohesion force FPaC. With
            // cohesion, the value assigned by the cohesion branches above is kept.
            if (groundForces.FPaC <= 0)
            {
                // This value is stored without resolving it by ResultAngle.
                wallResults.Vert[31] = groundForces.FPaC;
            }

            //Parapet CALCS

            wallResults.Vert[21] = this.WallStructure.Geometry.ParapetWallHeight * this.WallStructure.Geometry.ParapetWallWidth
                * this.WallStructure.Geometry.ParapetWallDensity;

            // Wind and Seismic Forces on Parapet
            wallResults.Vert[22] = 0;
            // Slots 22 and 23 are reset to zero on every run.
            wallResults.Vert[23] = 0;
        }

        /// <summary>
        /// Returns the sum of Vert[1] and Vert[2] when vidx is 1 and zero for any other value. It
        /// is converted to single precision before being returned as a double, so CalcVerticals
        /// must already have filled those slots. Example: 12.5 + 3 = 15.5.
        /// </summary>
        public virtual double CalcSeismicMass(int vidx)

        {
            Results wallResults = Routines.Routines.GetResultsData(this.WallStructure);
            if (vidx == 1)
            {
                return Convert.ToSingle(wallResults.Vert[1] + wallResults.Vert[2]);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Fills the horizontal force slots. It first computes the seismic total FPaTSeismic, then
        /// clears Horiz 0 to 29 and resolves each pressure by cos(ResultAngle). It then overrides
        /// slot 9 and its neighbours for water and for cohesion, sets the passive resistance from
        /// preferences, and writes the water forces and seismic terms. Boussinesq live loads are
        /// stored without the cosine.
        /// </summary>
        public virtual void CalcHorizontals()
        {
            Results wallResults = Routines.Routines.GetResultsData(this.WallStructure);
            EarthPressure groundForces = Routines.Routines.GetEarthPressureExternal(this.WallStructure); // From USER INPUT

            //Results.FPaw1 .. Results.FPpassiveWall will come from user input routines

            /* local variables*/
            double ExternalEPFPa = 0;
            double ExternalEPFPaw1 = 0;
            double ExternalEPFPaw2 = 0;
            double ExternalEPFPaw3 = 0;
            double ExternalEPFPqLL = groundForces.FPqLL;
            double ExternalEPFPqLL2 = groundForces.FPqLL2;
            double ExternalEPFPaSUniform = groundForces.FPaSUniform;
            double ExternalEPFPqDL = groundForces.FPqDL;
            double ExternalEPFPqDL2 = groundForces.FPqDL2;
            double ExternalEPFPaC = groundForces.FPaC;
            double ExternalEPFPhor = groundForces.FPhor;
            double ExternalEPFPpassiveWall = groundForces.FPpassiveWall;
            double ExternalEPFPae = groundForces.FPae;
            double ExternalEPFPif = groundForces.FPif;

            // When water is above the base, the three water components stand in for FPa. FPa stays
            // zero in the locals, so branches that read the locals get no dry soil pressure.
            if (Routines.Routines.CheckForWaterAboveBase(this.WallStructure))
            {
                ExternalEPFPaw1 = groundForces.FPaw1;
                ExternalEPFPaw2 = groundForces.FPaw2;
                ExternalEPFPaw3 = groundForces.FPaw3;

                if (this.WallStructure.Seismic.SeismicOn)
                {
                    // The seismic total adds every driving pressure and the water difference FPwd
                    // - FPwr, and subtracts cohesion and passive wall resistance. With seismic off
                    // it is zero.
                    groundForces.FPaTSeismic = ExternalEPFPaw1 + ExternalEPFPaw2
                                + ExternalEPFPaw3 + ExternalEPFPae
                                + ExternalEPFPif + ExternalEPFPqLL
                                + ExternalEPFPqLL2 + ExternalEPFPaSUniform
                                + ExternalEPFPqDL + ExternalEPFPqDL2
                                - ExternalEPFPaC + ExternalEPFPhor
                                - ExternalEPFPpassiveWall
                                + (groundForces.FPwd - groundForces.FPwr);
                }
                else
                {
                    groundForces.FPaTSeismic = 0;
                }

            }
            else
            {
                ExternalEPFPa = groundForces.FPa;
                if (this.WallStructure.Seismic.SeismicOn)
                {
                    groundForces.FPaTSeismic = ExternalEPFPa + ExternalEPFPae
                                + ExternalEPFPif + ExternalEPFPqLL
                                + ExternalEPFPqLL2 + ExternalEPFPaSUniform
                                + ExternalEPFPqDL + ExternalEPFPqDL2
                                - ExternalEPFPaC + ExternalEPFPhor
                                - ExternalEPFPpassiveWall
                                + (groundForces.FPwd - groundForces.FPwr);
                }
                else
                {
                    groundForces.FPaTSeismic = 0;
                }
            }


            // Only slots 0 to 29 are cleared. Slots 30 and 32 are assigned in both branches below.
            for (int i = 0; i < 30; i++)
            {
                wallResults.Horiz[i] = 0;
            }

            // The leveling-pad branch reads FPa and the loads straight from groundForces, while
            // the other branch uses the locals set above.
            if (Routines.Routines.GetCalcLevelingPad(this.WallStructure))
            {
                wallResults.Horiz[9] = groundForces.FPa * System.Math.Cos(groundForces.ResultAngle);
                wallResults.Horiz[11] = groundForces.FPqDL * System.Math.Cos(groundForces.ResultAngle);
                wallResults.Horiz[30] = groundForces.FPqDL2 * System.Math.Cos(groundForces.ResultAngle);
                wallResults.Horiz[19] = groundForces.FPaSUniform * System.Math.Cos(groundForces.ResultAngle);
                wallResults.Horiz[32] = groundForces.FPaC * System.Math.Cos(groundForces.ResultAngle);

                // Boussinesq Check - Start
                if (!this.WallStructure.Geometry.LiveLoadBoussinesq)
                {
                    wallResults.Horiz[10] = groundForces.FPqLL * Math.Cos(groundForces.ResultAngle);
                }
                else
                {
                    // With Boussinesq on, the live load is taken as already horizontal and is not
                    // multiplied by the cosine.
                    wallResults.Horiz[10] = groundForces.FPqLL;
                }
                
                if (!this.WallStructure.Geometry.LiveLoad2Boussinesq)
                {
                    wallResults.Horiz[25] = groundForces.FPqLL2 * Math.Cos(groundForces.ResultAngle);
                }
                else
                {
                    wallResults.Horiz[25] = groundForces.FPqLL2;
                }
                // Boussinesq Check - End
                wallResults.Horiz[24] = ExternalEPFPpassiveWall;
                wallResults.Horiz[27] = ExternalEPFPhor;
                // From User Input


                if (this.WallStructure.Seismic.SeismicOn)
                {
                    // FPif, FPir and FPib are stored as given, while FPae and FPidl are resolved
                    // by the cosine.
                    wallResults.Horiz[12] = ExternalEPFPif;
                    wallResults.Horiz[13] = groundForces.FPir;
                    wallResults.Horiz[15] = groundForces.FPib;
                    wallResults.Horiz[16] = ExternalEPFPae * Math.Cos(groundForces.ResultAngle);
                    wallResults.Horiz[17] = groundForces.FPidl * Math.Cos(groundForces.ResultAngle);
                }
            }
            else
            {
                wallResults.Horiz[9] = ExternalEPFPa * Math.Cos(groundForces.ResultAngle);
                wallResults.Horiz[11] = ExternalEPFPqDL * Math.Cos(groundForces.ResultAngle);
                wallResults.Horiz[30] = ExternalEPFPqDL2 * Math.Cos(groundForces.ResultAngle);
                wallResults.Horiz[19] = ExternalEPFPaSUniform * Math.Cos(groundForces.ResultAngle);
                wallResults.Horiz[32] = groundForces.FPaC * Math.Cos(groundForces.ResultAngle);

                // Boussinesq Check - Start
                if (!this.WallStructure.Geometry.LiveLoadBoussinesq)
                {
                    wallResults.Horiz[10] = ExternalEPFPqLL * Math.Cos(groundForces.ResultAngle);
                }
                else
                {
                    wallResults.Horiz[10] = ExternalEPFPqLL;
                }

                if (!this.WallStructure.Geometry.LiveLoad2Boussinesq)
                {
                    wallResults.Horiz[25] = ExternalEPFPqLL2 * Math.Cos(groundForces.ResultAngle);
                }
                else
                {
                    wallResults.Horiz[25] = ExternalEPFPqLL2;
                }
                // Boussinesq Check - End

                wallResults.Horiz[27] = ExternalEPFPhor;


                if (this.WallStructure.Seismic.SeismicOn)
                {
                    wallResults.Horiz[12] = ExternalEPFPif;
                    wallResults.Horiz[13] = groundForces.FPir;
                    wallResults.Horiz[15] = groundForces.FPib;
                    wallResults.Horiz[16] = ExternalEPFPae * Math.Cos(groundForces.ResultAngle);
                    wallResults.Horiz[17] = groundForces.FPidl * Math.Cos(groundForces.ResultAngle);
                }
            }


            // Water value
            if (Routines.Routines.CheckForWaterAboveBase(this.WallStructure))
            {
                // With water, slot 9 is replaced by the resolved sum of the three water components
                // and clamped at zero.
                wallResults.Horiz[9] = (ExternalEPFPaw1 + ExternalEPFPaw2 + ExternalEPFPaw3) * Math.Cos(groundForces.ResultAngle);

                if (wallResults.Horiz[9] < 0)
                {
                    wallResults.Horiz[9] = 0;
                }

                // Cohesion with water is tested against the water and load sum plus the net water
                // force FPwd - FPwr. When the result is not positive, all earth-pressure
                // horizontals are zeroed.
                if (ExternalEPFPaC > 0)
                {
                    if (ExternalEPFPaw1 + ExternalEPFPaw2 + ExternalEPFPaw3 + ExternalEPFPqLL + ExternalEPFPaSUniform + ExternalEPFPqDL + ExternalEPFPqDL2
                        + (groundForces.FPwd - groundForces.FPwr) - ExternalEPFPaC > 0)
                    {
                        // Calculates the Proportion of FPaC used to offset each of the EP forces EqSoil, Q_LL, Q_DL 
                        double AboveBasePw = WallStructure.Geometry.Ht - WallStructure.GeoPts.W_ElevBack.Y;


                        // The arguments are doubles passed by value, so the horizontals below are
                        // resolved from the locals as they stood.
                        Routines.Routines.DistributeFPaCWater(
                            ExternalEPFPaw1,
                            ExternalEPFPaw2,
                            ExternalEPFPaw3,
                            ExternalEPFPqLL,
                            ExternalEPFPqLL2,
                            ExternalEPFPqDL,
                            ExternalEPFPqDL2,
                            ExternalEPFPaC,          
                            AboveBasePw,
                            WallStructure.Geometry.DesignHt);

                        // FPaT leaves out the FPwd - FPwr term that the test above included.
                        groundForces.FPaT = ExternalEPFPaw1 + ExternalEPFPaw2 + ExternalEPFPaw3 + ExternalEPFPqLL + ExternalEPFPqLL2
                            + ExternalEPFPqDL + ExternalEPFPqDL2 + ExternalEPFPaSUniform - ExternalEPFPaC;

                        wallResults.Horiz[9] = (ExternalEPFPaw1 + ExternalEPFPaw2 + ExternalEPFPaw3) * Math.Cos(groundForces.ResultAngle);
                        wallResults.Horiz[11] = ExternalEPFPqDL * Math.Cos(groundForces.ResultAngle);
                        wallResults.Horiz[30] = ExternalEPFPqDL2 * Math.Cos(groundForces.ResultAngle);
                        wallResults.Horiz[19] = ExternalEPFPaSUniform * Math.Cos(groundForces.ResultAngle);

                        // Boussinesq Check - Start
                        if (!this.WallStructure.Geometry.LiveLoadBoussinesq)
                        {
                            wallResults.Horiz[10] = ExternalEPFPqLL * Math.Cos(groundForces.ResultAngle);
                        }
                        else
                        {
                            wallResults.Horiz[10] = ExternalEPFPqLL;
                        }

                        if (!this.WallStructure.Geometry.LiveLoad2Boussinesq)
                        {
                            wallResults.Horiz[25] = ExternalEPFPqLL2 * Math.Cos(groundForces.ResultAngle);
                        }
                        else
                        {
                            wallResults.Horiz[25] = ExternalEPFPqLL2;
                        }
                        // Boussinesq Check - End
                    }
                    else
                    {
                        wallResults.Horiz[9] = 0;
                        wallResults.Horiz[10] = 0;
                        wallResults.Horiz[11] = 0;
                        wallResults.Horiz[30] = 0;
                        wallResults.Horiz[19] = 0;
                        wallResults.Horiz[25] = 0;
                    }
                }
            }
            else if (ExternalEPFPaC > 0)
            {
                //Limits the ExternalEPFPaC used in a FBD to the force applied to that block and not cumulative

                // Calculates the Proportion of FPaC used to offset each of the EP forces EqSoil, Q_LL, Q_DL 
                var distribute = Routines.Routines.DistributeFPaC(
                    ExternalEPFPa,
                    ExternalEPFPqLL, ExternalEPFPqLL2,
                    ExternalEPFPqDL, ExternalEPFPqDL2, ExternalEPFPaC,
                    WallStructure.Geometry.DesignHt);
                // The dry cohesion case replaces each component with its share from DistributeFPaC
                // before the horizontals are resolved.
                ExternalEPFPa = distribute.Item1;
                ExternalEPFPqLL = distribute.Item2;
                ExternalEPFPqLL2 = distribute.Item3;
                ExternalEPFPqDL = distribute.Item4;
                ExternalEPFPqDL2 = distribute.Item5;
                ExternalEPFPaC = distribute.Item6;

                // When the net after cohesion is positive, FPaT is stored. Both branches resolve
                // the same distributed components by the cosine.
                if (ExternalEPFPa + ExternalEPFPqLL + ExternalEPFPqLL2 + ExternalEPFPqDL + ExternalEPFPqDL2 + ExternalEPFPaSUniform - ExternalEPFPaC > 0)
                {
                    groundForces.FPaT = ExternalEPFPa + ExternalEPFPqLL + ExternalEPFPqLL2 
                        + ExternalEPFPqDL + ExternalEPFPqDL2 + ExternalEPFPaSUniform - ExternalEPFPaC;

                    wallResults.Horiz[9] = ExternalEPFPa * Math.Cos(groundForces.ResultAngle);
                    wallResults.Horiz[11] = ExternalEPFPqDL * Math.Cos(groundForces.ResultAngle);
                    wallResults.Horiz[30] = ExternalEPFPqDL2 * Math.Cos(groundForces.ResultAngle);
                    wallResults.Horiz[10] = ExternalEPFPqLL * Math.Cos(groundForces.ResultAngle);
                    wallResults.Horiz[25] = ExternalEPFPqLL2 * Math.Cos(groundForces.ResultAngle);
                    wallResults.Horiz[19] = ExternalEPFPaSUniform * Math.Cos(groundForces.ResultAngle);
                    wallResults.Horiz[32] = groundForces.FPaC * Math.Cos(groundForces.ResultAngle);

                    // Boussinesq Check - Start
                    if (!this.WallStructure.Geometry.LiveLoadBoussinesq)
                    {
                        wallResults.Horiz[10] = ExternalEPFPqLL * Math.Cos(groundForces.ResultAngle);
                    }
                    else
                    {
                        wallResults.Horiz[10] = ExternalEPFPqLL;
                    }

                    if (!this.WallStructure.Geometry.LiveLoad2Boussinesq)
                    {
                        wallResults.Horiz[25] = ExternalEPFPqLL2 * Math.Cos(groundForces.ResultAngle);
                    }
                    else
                    {
                        wallResults.Horiz[25] = ExternalEPFPqLL2;
                    }
                    // Boussinesq Check - End
                }
                else
                {
                    // In the net-zero case the horizontals are still written from the distributed
                    // values, and the seismic slots 16 and 17 shrink to a token 0.1 when they are
                    // positive.
                    wallResults.Horiz[9] = ExternalEPFPa * Math.Cos(groundForces.ResultAngle);
                    wallResults.Horiz[11] = ExternalEPFPqDL * Math.Cos(groundForces.ResultAngle);
                    wallResults.Horiz[30] = ExternalEPFPqDL2 * Math.Cos(groundForces.ResultAngle);
                    wallResults.Horiz[10] = ExternalEPFPqLL * Math.Cos(groundForces.ResultAngle);
                    wallResults.Horiz[25] = ExternalEPFPqLL2 * Math.Cos(groundForces.ResultAngle);
                    wallResults.Horiz[19] = ExternalEPFPaSUniform * Math.Cos(groundForces.ResultAngle);
                    wallResults.Horiz[32] = groundForces.FPaC * Math.Cos(groundForces.ResultAngle);

                    wallResults.Horiz[16] = wallResults.Horiz[16] > 0 ? 0.1 : 0; // set 0.1 kN applied in FBD
                    wallResults.Horiz[17] = wallResults.Horiz[17] > 0 ? 0.1 : 0; // set 0.1 kN applied in FBD
                }
            }

            if (GlobalVar.Preferences.PassiveDepth)
            {
                // Passive resistance applies only when the design height is below Ht - Embed by at
                // least DepthForPassive. Example: Ht 3, Embed 0.5 gives 2.5, and DesignHt 3 with
                // DepthForPassive 0.2 gives a margin of 0.3, so CalcPpWall is used.
                double ele = this.WallStructure.Geometry.Ht - this.WallStructure.Geometry.Embed;
                double depthForPassiveDiff = this.WallStructure.Geometry.DesignHt - ele - GlobalVar.Preferences.DepthForPassive;
                wallResults.LenY[24] = depthForPassiveDiff / 3;
                
                if (WallStructure.Geometry.DesignHt > ele && depthForPassiveDiff >= 0)
                {
                    wallResults.Horiz[24] = groundForces.CalcPpWall(this.WallStructure, true); 
                }
                else
                {
                    wallResults.Horiz[24] = 0;
                }
            }
            else
            {
                wallResults.Horiz[24] = 0;
            }

            // The passive arm is set from DepthForPassive alone here, with no horizontal offset.
            wallResults.LenX[24] = 0;
            wallResults.LenY[24] = GlobalVar.Preferences.DepthForPassive / 3;

            
            // The parapet horizontal is reset to zero.
            wallResults.Horiz[21] = 0;

            if (Routines.Routines.CheckForWaterAboveBase(this.WallStructure))
            {
                // The water force in slot 22 is the sum FPwd + FPwr, while the totals above use
                // their difference.
                wallResults.Horiz[22] = groundForces.FPwd + groundForces.FPwr;
            }

            if (this.WallStructure.Seismic.SeismicOn)
            {
                // These seismic values are written through WallStructure.ResultData and
                // ExternalEP. Slot 14 comes from FPis only here, and slot 17 is reset to zero.
                WallStructure.ResultData.Horiz[12] = WallStructure.ExternalEP.FPif;
                WallStructure.ResultData.Horiz[13] = WallStructure.ExternalEP.FPir;
                WallStructure.ResultData.Horiz[14] = WallStructure.ExternalEP.FPis;
                WallStructure.ResultData.Horiz[15] = WallStructure.ExternalEP.FPib;
                WallStructure.ResultData.Horiz[17] = 0;
            }
        }

        /// <summary>
        /// Returns a lever arm for the water forces. H4 is the height above the back water level,
        /// limited to the range 0 to the design height, and H5 and H6 are the rest of the design
        /// height. The result is zero when all heights are zero. When there is no water pressure it
        /// is H4/3.
        /// </summary>
        public virtual double CalcEquivalentHt()
        {
            double result = 0;
            // Calcs H4 + H5 + H6 equivalent height;
            EarthPressure groundForces = Routines.Routines.GetEarthPressureExternal(this.WallStructure); // From USER INPUT

            double pw1 = groundForces.FPaw1;
            double pw2 = groundForces.FPaw2;
            double pw3 = groundForces.FPaw3;

            // Example: Ht 4 and a water Y of 1.5 give H3 = 2.5. With design height 2, H4 is capped
            // at 2 and H5 becomes 0.
            double H3 = this.WallStructure.Geometry.Ht - Section.WallStructure.GeoPts.W_ElevBack.Y;
            double H4 = H3;

            if (H3 <= 0)
            {
                H4 = 0;
            }
            else if (H3 >= this.WallStructure.Geometry.DesignHt)
            {
                H4 = this.WallStructure.Geometry.DesignHt;
            }

            double H5 = this.WallStructure.Geometry.DesignHt - H4;
            double H6 = H5;

            if ((H4 + H5 + H6) > 0)
            {
                if ((pw1 + pw2 + pw3) <= 0)
                {
                    result = H4 / 3;
                }
                else
                {
                    // This is the lever arm of the combined water forces, taken as a
                    // force-weighted average of each component's centroid height. Example: pw1 =
                    // 6, pw2 = 3, pw3 = 1, H4 = 3, H5 = H6 = 2 gives (6·3 + 3·1 + 1·0.667)/10 ≈
                    // 2.17.
                    result = (pw1 * (H5 + H4 / 3) + pw2 * H5 / 2 + pw3 * H6 / 3) / (pw1 + pw2 + pw3);
                }
            }

            return result;
        }

        /// <summary>
        /// Fills LenX and LenY with the lever arms for each force slot. Internal lengths come
        /// first, then external lengths from one of three routines, chosen by design height and pad
        /// settings. After that come the fixed slots for the pad, surcharge copies, parapet,
        /// passive and water.
        /// </summary>
        public virtual void CalcLengths()
        {
            // GetZeroPoint returns the base row index used by every length routine called here.
            int ZeroPointIdx = GetZeroPoint(WallStructure.Geometry.DesignHt);

            EarthPressure groundForces = Routines.Routines.GetEarthPressureExternal(this.WallStructure); // From USER INPUT

            Results wallResults = Routines.Routines.GetResultsData(this.WallStructure);

            CalcInternalLengthsGravity(wallResults, WallStructure, ZeroPointIdx);

            // Full-height or TopDesignCheck cases measure external arms directly. Otherwise arms
            // go to the base of a calculated concrete pad or to the top of the leveling pad.
            if (Routines.Routines.GTE(WallStructure.Geometry.Ht, WallStructure.Geometry.DesignHt) || WallStructure.TopDesignCheck)
            {
                CalcLengthsForExternalForces(wallResults,WallStructure, ZeroPointIdx);
            }
            else if (Routines.Routines.GetCalcLevelingPad(this.WallStructure))
            {
                CalcLengthsToBaseOfConcretePad(wallResults, WallStructure);
            }
            else
            {
                CalcExternalLengthsToTopOfLevelingPad(wallResults,WallStructure, ZeroPointIdx);
            }

            // The pad weight acts at half the distance between the back and front bottom pad
            // points, at zero height.
            wallResults.LenX[18] = (WallStructure.GeoPts.BottomBackLvlPd.X - WallStructure.GeoPts.BottomFrontLvlPd.X) / 2;
            wallResults.LenY[18] = 0;

            // Slots 19 and 20 share slot 10's arm, so they must be assigned after the routine that
            // sets slot 10.
            wallResults.LenX[19] = wallResults.LenX[10];
            wallResults.LenY[19] = wallResults.LenY[10];

            wallResults.LenX[20] = wallResults.LenX[10];
            wallResults.LenY[20] = wallResults.LenY[10];

            // The parapet weight acts at its mid-width from P_Origin.
            wallResults.LenX[21] = WallStructure.GeoPts.P_Origin.X + WallStructure.Geometry.ParapetWallWidth / 2;
            wallResults.LenY[21] = WallStructure.GeoPts.P_Origin.Y;

            wallResults.LenX[24] = 0;
            // The passive arm is a third of the embedment that lies below DepthForPassive. For
            // example, Embed 0.6 with DepthForPassive 0.3 gives 0.1, and it is zero when
            // DepthForPassive reaches Embed.
            wallResults.LenY[24] = GlobalVar.Preferences.DepthForPassive < WallStructure.Geometry.Embed 
                ? (WallStructure.Geometry.Embed - GlobalVar.Preferences.DepthForPassive) / 3
                : 0;
        
            // Water arms come from CalcLengthsWithWater, and without water slot 22 has zero arms.
            if (WallStructure.Geometry.Water)
            {
                CalcLengthsWithWater(wallResults, WallStructure, ZeroPointIdx);
            }
            else
            {
                wallResults.LenX[22] = 0;
                wallResults.LenY[22] = 0;
            }
        }

        /// <summary>
        /// Returns the base index that GetBaseIndex reports for the current wall structure.
        /// </summary>
        private int GetZeroPoint(double designHt)
        {

            return Routines.Routines.GetBaseIndex(WallStructure);
        }

    }
}
