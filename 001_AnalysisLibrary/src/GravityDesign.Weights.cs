/*
 * Works out the self-weight of a segmental gravity wall and the surcharges that bear on it, and
 * writes them into numbered slots of a Results weight array. CalcWeights drives the process. It
 * clears the slots and, for steep walls, calls CalcCenterOfMass to find the row where the mass
 * starts to overhang. It then walks the wall rows from the base index down to row 0 and adds
 * block, gravel and soil weights, choosing a branch from the block vendor's name or the unit-mass
 * flag. Last, it clips each strip load to the back of the mass. Everything is read from and
 * written to the shared WallStructure, Section and GlobalVar state, so per-row values written by
 * one call feed the next CalcCenterOfMass call.
 */
using System;
using System.Drawing;
using AnalysisLibrary;

namespace AnalysisLibrary
{
    public partial class GravityDesign : WallDesign
    {
        /// <summary>
        /// Sets up to three uniform-load strips (offset to width) for the current load case. Each
        /// strip runs from the face of the wall at grade level. Cases with live loads break the
        /// surface into pieces around them: B1 runs from the face to LLOffset and then from LLWidth
        /// to MaxXTop. Cases that write only one strip leave the second and third strip points as
        /// they were.
        /// </summary>
        private void GetUniformLoadWidths()
        {
            // The case string from GetLoadCase picks the layout. Cases A and B3, and any
            // unrecognised value, fall through to the same single strip from the face to MaxXTop.
            switch (Routines.Routines.GetLoadCase(WallStructure))
            {
                case "A":
                    {
                        WallStructure.GeoPts.UniformOffset.X = GetFaceOfWall(); //GeoPts.SlopeToe.X gave incorrect result for vertical interface with no slope
                        WallStructure.GeoPts.UniformOffset.Y = WallStructure.GeoPts.GradeTop.Y;
                        WallStructure.GeoPts.UniformWidth.X = WallStructure.GeoPts.MaxXTop.X;
                        WallStructure.GeoPts.UniformWidth.Y = WallStructure.GeoPts.MaxXTop.Y;
                        break;
                    }
                case "B1":
                    {
                        WallStructure.GeoPts.UniformOffset.X = GetFaceOfWall();
                        WallStructure.GeoPts.UniformOffset.Y = WallStructure.GeoPts.GradeTop.Y;
                        WallStructure.GeoPts.UniformWidth.X = WallStructure.GeoPts.LLOffset.X;
                        WallStructure.GeoPts.UniformWidth.Y = WallStructure.GeoPts.LLOffset.Y;
                        WallStructure.GeoPts.UniformOffset2.X = WallStructure.GeoPts.LLWidth.X;
                        WallStructure.GeoPts.UniformOffset2.Y = WallStructure.GeoPts.LLWidth.Y;
                        WallStructure.GeoPts.UniformWidth2.X = WallStructure.GeoPts.MaxXTop.X;
                        WallStructure.GeoPts.UniformWidth2.Y = WallStructure.GeoPts.MaxXTop.Y;

                        break;
                    }
                // Same layout as B1, but the gap is placed around the second live load's LL2Offset
                // to LL2Width span.
                case "B2":
                    {
                        WallStructure.GeoPts.UniformOffset.X = GetFaceOfWall();
                        WallStructure.GeoPts.UniformOffset.Y = WallStructure.GeoPts.GradeTop.Y;
                        WallStructure.GeoPts.UniformWidth.X = WallStructure.GeoPts.LL2Offset.X;
                        WallStructure.GeoPts.UniformWidth.Y = WallStructure.GeoPts.LL2Offset.Y;
                        WallStructure.GeoPts.UniformOffset2.X = WallStructure.GeoPts.LL2Width.X;
                        WallStructure.GeoPts.UniformOffset2.Y = WallStructure.GeoPts.LL2Width.Y;
                        WallStructure.GeoPts.UniformWidth2.X = WallStructure.GeoPts.MaxXTop.X;
                        WallStructure.GeoPts.UniformWidth2.Y = WallStructure.GeoPts.MaxXTop.Y;
                        break;
                    }
                case "B3":
                    {
                        WallStructure.GeoPts.UniformOffset.X = GetFaceOfWall();
                        WallStructure.GeoPts.UniformOffset.Y = WallStructure.GeoPts.GradeTop.Y;
                        WallStructure.GeoPts.UniformWidth.X = WallStructure.GeoPts.MaxXTop.X;
                        WallStructure.GeoPts.UniformWidth.Y = WallStructure.GeoPts.MaxXTop.Y;
                        break;
                    }
                // Both live loads are present, so the surface is split into three strips: face to
                // LLOffset, LLWidth to LL2Offset, and LL2Width to MaxXTop. This is the only case
                // that writes UniformOffset3 and UniformWidth3.
                case "C12":
                    {
                        WallStructure.GeoPts.UniformOffset.X = GetFaceOfWall();
                        WallStructure.GeoPts.UniformOffset.Y = WallStructure.GeoPts.GradeTop.Y;
                        WallStructure.GeoPts.UniformWidth.X = WallStructure.GeoPts.LLOffset.X;
                        WallStructure.GeoPts.UniformWidth.Y = WallStructure.GeoPts.LLOffset.Y;
                        WallStructure.GeoPts.UniformOffset2.X = WallStructure.GeoPts.LLWidth.X;
                        WallStructure.GeoPts.UniformOffset2.Y = WallStructure.GeoPts.LLWidth.Y;
                        WallStructure.GeoPts.UniformWidth2.X = WallStructure.GeoPts.LL2Offset.X;
                        WallStructure.GeoPts.UniformWidth2.Y = WallStructure.GeoPts.LL2Offset.Y;
                        WallStructure.GeoPts.UniformOffset3.X = WallStructure.GeoPts.LL2Width.X;
                        WallStructure.GeoPts.UniformOffset3.Y = WallStructure.GeoPts.LL2Width.Y;
                        WallStructure.GeoPts.UniformWidth3.X = WallStructure.GeoPts.MaxXTop.X;
                        WallStructure.GeoPts.UniformWidth3.Y = WallStructure.GeoPts.MaxXTop.Y;
                        break;
                    }
                default:
                    {
                        WallStructure.GeoPts.UniformOffset.X = GetFaceOfWall();
                        WallStructure.GeoPts.UniformOffset.Y = WallStructure.GeoPts.GradeTop.Y;
                        WallStructure.GeoPts.UniformWidth.X = WallStructure.GeoPts.MaxXTop.X;
                        WallStructure.GeoPts.UniformWidth.Y = WallStructure.GeoPts.MaxXTop.Y;
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns the height at which a battered wall of blocks hinges. Since dblAvgBlockDepth is
        /// half the depth, the expression reduces to (blockDepth -
        /// blockHt·tan(batter))·cos(tilt)/tan(batter+tilt). For example, blockHt 0.2, blockDepth
        /// 0.6, batter 0.1 rad and tilt 0 give (0.6 - 0.02)/0.1003 ≈ 5.78.
        /// </summary>
        public virtual double GetHingeHeight(double blockHt, double blockDepth)
        {
            double dblHingeHt = 0;
            double dblAvgBlockDepth = blockDepth / 2;

            // The guard keeps tan(batter+tilt) away from zero. A vertical wall (sum 0) would
            // divide by zero, so it falls back to the full design height.
            if (WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt > 0)
            {
                dblHingeHt = 2 * (blockDepth - dblAvgBlockDepth - 0.5 * blockHt * Math.Tan(WallStructure.Geometry.Batter)) * Math.Cos(WallStructure.Geometry.Tilt) / Math.Tan(WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt);
            }
            else
            {
                dblHingeHt = WallStructure.Geometry.DesignHt;
            }

            return dblHingeHt;
        }

        /// <summary>
        /// Fills the Results weight slots for the current section. Slot 0 is gravel, 1 is blocks, 2
        /// is soil, 5 and 6 are sloped and flat soil overburden, 7 and 11 are the two live loads, 8
        /// is dead load, 10 is the parapet and 19 is the uniform load. It also writes per-row
        /// volumes, centres of gravity and lengths back onto WallStructure.WallRows for the first
        /// branch and the unit-mass branch.
        /// </summary>
        public virtual void CalcWeights()
        {
            double dblWeightBlocks = 0;
            double dblWeightBlocks_Concrete = 0;
            double dblWeightBlocks_Granular = 0;
            double dblGranularVol = 0;
            double soilWeight = 0;
            double gravelMoment = 0, concreteMoment = 0, granularMomentSum = 0;
            double concreteMomentSum = 0, rowLength = 0, soilMomentSum = 0;
            double dblBlockWt_Granular = 0, dblBlockWt_Concrete = 0;
            // intIndex is the first row visited. The row loop counts down from it to row 0, and
            // the soil-block loop counts up to it.
            int intIndex = Routines.Routines.GetBaseIndex(WallStructure);
            
            Results resultData = Routines.Routines.GetResultsData(WallStructure);
            Routines.Routines.GetEarthPressureExternal(WallStructure);
            // Slots 0 to 11 are zeroed here because the branches below use += on the local sums
            // and only assign the slots that apply.
            ResetWeights(resultData);


            // Stays -1 unless a top design check is on, in which case the wall block count
            // replaces intIndex as the start row.
            int TopBlockRow = -1;
            if (WallStructure.TopDesignCheck)
            {
                TopBlockRow = Routines.Routines.GetWallBlockCount(WallStructure);
            }

 
            int intAdjHold = 0;
            double dblCGHold = 0;
            // The hinge search runs only when batter plus tilt exceeds 8 degrees. intAdjHold
            // receives the row index where the accumulated centre of mass passes the base row's
            // length. Otherwise it stays 0.
            if (WallStructure.Geometry.Batter + WallStructure.Geometry.Tilt > Util.Radians(8))
            {
                for (int i = intIndex; i >= 0; i--)
                {
                    CalcCenterOfMass(ref intAdjHold, ref dblCGHold);  //Shift to conservative case to accommodate pullouts
                }
            }
            // The start row is swapped after the hinge search, so CalcCenterOfMass always works on
            // all rows, while the weight loop starts from the top-check row.
            if (WallStructure.TopDesignCheck)		//Check for top design check
            {
                intIndex = TopBlockRow;	
            }
            // Soil blocks are summed from the hinge row onward. With no hinge search this is 0, so
            // every soil block up to intIndex is counted.
            int soilStartRow = intAdjHold;

            for (int i = intIndex; i >= 0; i--)
            {
                // With a vertical interface, every row takes its geometry from the start row.
                // Otherwise each row uses its own index.
                int intGeoIndex = 0;
                if (Section.VertInterface == true)
                {
                    intGeoIndex = intIndex;
                }
                else
                {
                    intGeoIndex = i;
                }
                double dblAreaAboveWall;

                // The soil wedge above the wall is added once: on the first pass for a vertical
                // interface, or on row 0 otherwise. Only the unit-mass branch below uses
                // dblAreaAboveWall.
                if (Section.VertInterface == true && i == intIndex)
                {
                    dblAreaAboveWall = GetAreaAboveWall(WallStructure, WallStructure.WallRows[intGeoIndex].Blocks[0].Depth_M);
                }
                else if (Section.VertInterface == false && intGeoIndex == 0)
                {
                    dblAreaAboveWall = GetAreaAboveWall(WallStructure, WallStructure.WallRows[intGeoIndex].Blocks[0].Depth_M);
                }
                else
                {
                    dblAreaAboveWall = 0;
                }
               
             
                PointF BlockOrigin = WallStructure.WallRows[intIndex].Blocks[0].BlockOrigin;
                
               
                // First vendor-name branch. Each row may hold one or two blocks, and each block's
                // gravel and concrete weights are summed with a lever arm of half the block depth.
                if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(),0,12, "GRAVITYSTONE") == true)
                {
                    dblBlockWt_Granular = 0;
                    dblBlockWt_Concrete = 0;
                    // The row length and the weight subtotals restart for each row, but
                    // dblGranularVol, granularMomentSum and concreteMomentSum keep growing across rows. The per-row
                    // centre of gravity below is therefore built from running sums.
                    rowLength = 0;
                    foreach (BlockRec CurBlock in WallStructure.WallRows[i].Blocks)
                    {
                        //Rows of Gravity Stone can have single blocks or 2 blocks in a row		
                        if (CurBlock.Concrete_Vol == 0)
                        {
                            // A block with no concrete volume takes its concrete and granular
                            // volumes from the catalogue entry with the same long name. If
                            // FindBlock returns -1, the block keeps zero volumes and adds only the
                            // gravel in its gross section.
                            int intIndexB = Routines.Routines.FindBlock(GlobalVar.BlockVendor.CompanyName, CurBlock.LongName, GlobalVar.BlocksAvailable);
                            if (intIndexB > -1)
                            {
                                CurBlock.Concrete_Vol = GlobalVar.BlocksAvailable[intIndexB].Concrete_Vol; //material index = block type									
                                CurBlock.Granular_V = GlobalVar.BlocksAvailable[intIndexB].Granular_V;
                            }
                        }
                        double gravelWtHold = 0;
                        // Blocks named EG carry their gravel volume directly. Any other block's
                        // gravel is its gross section minus concrete: height 0.3 and depth 0.6
                        // with concrete 0.1 leave 0.08 of gravel.
                        if (CurBlock.BlockName == "EG")
                        {
                            dblGranularVol += CurBlock.Granular_V;
                            gravelWtHold = (CurBlock.Granular_V * Routines.Routines.GetGravelBouyantWeight(WallStructure, WallStructure.WallRows[i]));
                        }
                        else
                        {
                            dblGranularVol += (CurBlock.Height_M * CurBlock.Depth_M) - CurBlock.Concrete_Vol;
                            if (dblGranularVol < 0) { dblGranularVol = 0; }
                            // A block whose concrete volume exceeds its gross section gets zero
                            // gravel weight instead of a negative one.
                            if ((CurBlock.Height_M * CurBlock.Depth_M) - CurBlock.Concrete_Vol < 0) 
                            {
                                gravelWtHold = 0;
                            }
                            else
                            {
                                gravelWtHold = (CurBlock.Height_M * CurBlock.Depth_M - CurBlock.Concrete_Vol) * Routines.Routines.GetGravelBouyantWeight(WallStructure, WallStructure.WallRows[i]);
                            }
                        }
                        // Concrete uses the block's buoyant weight and gravel uses the gravel
                        // buoyant weight. Both are taken per row, so a submerged row can weigh
                        // less than a dry one.
                        double concreteWtHold = CurBlock.Concrete_Vol * Routines.Routines.GetBlockBouyantWeight(WallStructure, WallStructure.WallRows[i]);
                        rowLength += CurBlock.Depth_M;			   
                        // Both materials are centred at mid-depth, so each moment is weight ×
                        // depth/2. For example, a 0.6 deep block with 5 kN of concrete adds 1.5 to
                        // concreteMomentSum.
                        double gravelCGHold = CurBlock.Depth_M / 2;
                        double concreteCGHold = CurBlock.Depth_M / 2;

                        gravelMoment = gravelCGHold * gravelWtHold;
                        concreteMoment = concreteCGHold * concreteWtHold;

                        dblWeightBlocks_Concrete += concreteWtHold;
                        dblWeightBlocks_Granular += gravelWtHold;
                        concreteMomentSum += concreteMoment;
                        granularMomentSum += gravelMoment;
                        dblBlockWt_Granular += gravelWtHold;
                        dblBlockWt_Concrete += concreteWtHold;

                    }//end For

                    //Finish up for Gravity Stone Variant
                    WallStructure.WallRows[i].Granular_V = dblGranularVol;
                    // With no granular weight so far, the granular centre is set to the origin and
                    // Granular_V keeps the running volume.
                    if (dblWeightBlocks_Granular == 0)
                    {
                        WallStructure.WallRows[i].Granular_CG = new PointF(0, 0);
                    }
                    else
                    {
                        WallStructure.WallRows[i].Granular_CG = new PointF(Convert.ToSingle(rowLength / 2), (float)(WallStructure.WallRows[i].BlockOrigin.Y + WallStructure.WallRows[i].Height_M / 2));
                        // Granular_V is replaced by this row's gravel weight divided by
                        // Granular_M. CalcCenterOfMass multiplies Granular_V by Granular_M again
                        // to get back the weight.
                        WallStructure.WallRows[i].Granular_V = dblBlockWt_Granular / WallStructure.WallRows[i].Granular_M; //Air_Density = 0 - so const wt unaffected									
                    }
                    WallStructure.WallRows[i].Length = Convert.ToSingle(rowLength);
                    WallStructure.WallRows[i].Concrete_CG = new PointF(Convert.ToSingle(rowLength / 2), (float)(WallStructure.WallRows[i].BlockOrigin.Y + WallStructure.WallRows[i].Height_M / 2));
                    // The stored concrete volume is back-calculated from the buoyant concrete
                    // weight and the row density, not summed from the block volumes.
                    WallStructure.WallRows[i].Concrete_Vol = dblBlockWt_Concrete / WallStructure.WallRows[i].Density_M;
                    // If both running weight totals are zero, this is 0/0 and stores NaN as the
                    // row's centre of gravity.
                    WallStructure.WallRows[i].CenterOfGravity_M = (concreteMomentSum + granularMomentSum) / (dblWeightBlocks_Granular + dblWeightBlocks_Concrete);
                    WallStructure.WallRows[i].Slope = WallStructure.WallRows[i].Blocks[0].Slope;
                    WallStructure.WallRows[i].Intercept_M = WallStructure.WallRows[i].Blocks[0].Intercept_M;
   

                }//end if Gravity Stone			
                else if (GlobalVar.BlocksAvailable[0].DesignedByUnitMass)
                {
                    //Used with user defined materials for weight input.
                    double BlockWt = WallStructure.WallRows[i].Blocks[0].Concrete_Vol * Routines.Routines.GetBlockBouyantWeight(WallStructure, WallStructure.WallRows[i]);
                    dblWeightBlocks_Concrete += BlockWt;
                    
                    // A missing gravel volume is filled in as gross block volume less concrete.
                    // The result is written back to the block and the row, so later calls skip
                    // this step.
                    if (WallStructure.WallRows[i].Blocks[0].Granular_V == 0)
                    {
                        // Gross section is height × depth of the first block. For example, 0.3 ×
                        // 0.6 = 0.18, less concrete 0.1, leaves 0.08 of gravel.
                        double V = WallStructure.WallRows[i].Blocks[0].Height_M * WallStructure.WallRows[i].Blocks[0].Depth_M;
                        WallStructure.WallRows[i].Blocks[0].Granular_V = V - WallStructure.WallRows[i].Blocks[0].Concrete_Vol;
                        WallStructure.WallRows[i].Granular_V = WallStructure.WallRows[i].Blocks[0].Granular_V;
                    }

                    //Gravel is stored in Granular_V
                    double dblGravelWt = (WallStructure.WallRows[i].Blocks[0].Granular_V + dblAreaAboveWall) * Routines.Routines.GetGravelBouyantWeight(WallStructure, WallStructure.WallRows[i]);
                    dblWeightBlocks_Granular += dblGravelWt;

                    WallStructure.WallRows[i].Concrete_CG = WallStructure.WallRows[i].Blocks[0].Concrete_CG;
                    WallStructure.WallRows[i].Granular_CG = WallStructure.WallRows[i].Blocks[0].Granular_CG;
                }				
                else if (GlobalVar.BlockVendor.CompanyName == "NoFines")
                {
                    foreach (BlockRec CurBlock in WallStructure.WallRows[i].Blocks)
                    {
                        // Each block's volume times density is divided by the first block's width,
                        // which gives weight per unit run. For example, a 0.5 × 1.2 × 0.6 block at
                        // density 22 contributes 7.92/1.2 = 6.6.
                        dblWeightBlocks_Concrete += (CurBlock.Height_M * CurBlock.Width_M * CurBlock.Depth_M * CurBlock.Density_M) / WallStructure.WallRows[i].Blocks[0].Width_M;
                    }//end ForEach
                }
                else if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName,0, 7,"Baskets") == true)
                {
                    foreach (BlockRec CurBlock in WallStructure.WallRows[i].Blocks)
                    {
                        // Same per-unit-width sum as the branch above, but the unit weight is the
                        // infill soil gamma instead of the block density.
                        dblWeightBlocks_Concrete += (CurBlock.Height_M * CurBlock.Width_M * CurBlock.Depth_M * WallStructure.InFillSoil.Gamma) / WallStructure.WallRows[i].Blocks[0].Width_M;
                    }//end ForEach
                }				
                else if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName,0, 10,"ULTRABLOCK") == true)
                {
                    // For this branch and the next, the row is treated as a solid rectangle of
                    // height × length at the row density, with its centre at half the length.
                    WallStructure.WallRows[i].CenterOfGravity_M = WallStructure.WallRows[i].Length / 2;
                    dblWeightBlocks += WallStructure.WallRows[i].Height_M * WallStructure.WallRows[i].Length * WallStructure.WallRows[i].Density_M;
                }//end if UltraBlock
                else if (GlobalVar.BlockVendor.CompanyName == "Envirolok")
                {
                    WallStructure.WallRows[i].CenterOfGravity_M = WallStructure.WallRows[i].Length / 2;
                    double BlockWt = WallStructure.WallRows[i].Height_M * WallStructure.WallRows[i].Length * WallStructure.WallRows[i].Density_M;
                    dblWeightBlocks += BlockWt;
                }//end if Envirolok	
                else if (Routines.Routines.ReturnValueBaskets() || Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(),0, 8, "BASELOK GEOCELL") == true)
                {
                    // The row's density is overwritten with the internal soil gamma before
                    // weighing. The new value stays on the row after this call.
                    WallStructure.WallRows[i].Density_M = WallStructure.InternalSoil.Gamma;
                    WallStructure.WallRows[i].CenterOfGravity_M = WallStructure.WallRows[i].Length / 2;
                    double BlockWt = WallStructure.WallRows[i].Height_M * WallStructure.WallRows[i].Length * WallStructure.WallRows[i].Density_M;
                    dblWeightBlocks += BlockWt;
                }
                else
                {
                    // Fallback for any other vendor: a solid rectangle at the block buoyant unit
                    // weight. It sets no row centre of gravity.
                    dblWeightBlocks += WallStructure.WallRows[i].Height_M * WallStructure.WallRows[i].Length * Routines.Routines.GetBlockBouyantWeight(WallStructure, WallStructure.WallRows[i]);
                }
            }//end For each wall row
            // For a top design check the soil weight is forced to zero. For Gravity Stone and
            // Magnum Stone, slot 2 is later set again to soilWeight, which is still zero here.
            if (WallStructure.TopDesignCheck)
            {
                resultData.Weight[2] = 0; //There is no soil over top row of blocks.  Forces soil weight to be zero. 
            }
            else
            {
                if (GlobalVar.Gravity == true && WallStructure.SoilBlocks.Count > 0)
                {
                    // Soil blocks are summed from the hinge row index up to intIndex, and the loop
                    // stops at the end of the list. soilMomentSum builds up a soil moment that is not
                    // used after this loop.
                    for (int i = soilStartRow; i <= intIndex; i++)									
                    {
                        //Counter limited so not to access soilblocks index out of bounds.
                        if (i > WallStructure.SoilBlocks.Count - 1)
                        {
                            break;
                        }
                        // Each soil block's weight is stored on the block itself as area times
                        // soil buoyant unit weight, and also added to the slot 2 total.
                        WallStructure.SoilBlocks[i].Weight = WallStructure.SoilBlocks[i].Area * Routines.Routines.GetSoilBouyantWeight(WallStructure, WallStructure.SoilBlocks[i]);
                        soilWeight += WallStructure.SoilBlocks[i].Weight;
                        soilMomentSum += WallStructure.SoilBlocks[i].Weight * WallStructure.SoilBlocks[i].Centroid.X;
                    }
                    resultData.Weight[2] = soilWeight;
                }
            }
            // The same vendor test as in the row loop decides how the totals are split. This
            // branch and the next two put gravel in slot 0, concrete in slot 1 and soil in slot 2.
            // The unit-mass test here reads WallRows[0] rather than the catalogue's first entry.
            if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 12,"GRAVITYSTONE") == true)
            {
                resultData.Weight[1] = dblWeightBlocks_Concrete; //[1]=Block Weights
                resultData.Weight[0] = dblWeightBlocks_Granular; //[0]=gravel weights
                resultData.Weight[2] = soilWeight;

            }
            else if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(),0,11,"MAGNUMSTONE") == true)
            {
                resultData.Weight[1] = dblWeightBlocks_Concrete; //[1]=Block Weights
                resultData.Weight[0] = dblWeightBlocks_Granular; //[0]=gravel weights
                resultData.Weight[2] = soilWeight;

            }

            else if (WallStructure.WallRows[0].DesignedByUnitMass)
            {
                resultData.Weight[1] = dblWeightBlocks_Concrete; //[1]=Block Weights
                resultData.Weight[0] = dblWeightBlocks_Granular; //[0]=gravel weights
                resultData.Weight[2] = soilWeight;

            }
            else if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, "NoFines") == true)
            {
                resultData.Weight[1] = dblWeightBlocks_Concrete; //[1]=Block Weights
            }
            else
            {
                // All branches that sum into dblWeightBlocks report through slot 1. Slot 0 keeps
                // its reset value of zero.
                resultData.Weight[1] = dblWeightBlocks; //[1]=Block Weights
            }

            // In gravity mode, surcharges are clipped to the back of the wall mass. Otherwise they
            // are clipped to CalcReinEndBottom.X.
            if (GlobalVar.Gravity == true)
            {
                // The back of the mass is the designed bottom-back corner for a vertical
                // interface, and the grade top point otherwise.
                double designedBottomBackX = 0;
                if (Section.VertInterface)
                {
                    designedBottomBackX = WallStructure.GeoPts.BottomBack.X;
                }
                else
                {
                    designedBottomBackX = WallStructure.GeoPts.GradeTop.X;
                }

                // Sloped overburden counts only with a vertical interface and only when the back
                // lies past the slope toe.
                if (Section.VertInterface == true && designedBottomBackX > WallStructure.GeoPts.SlopeToe.X)
                {
                    //this only counts as a overburden if its on the back of a reinforced fill section
                    if (designedBottomBackX < WallStructure.GeoPts.SlopeOff.X)
                    {
                        // Triangle of base b = back - SlopeToe.X and height b·tan(slope). With b =
                        // 2, tan(slope) = 0.5 and gamma 19, the weight is 0.5 × 2 × 1 × 19 = 19.
                        WallStructure.ResultData.Weight[5] = 0.5 * (designedBottomBackX - WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle) * (designedBottomBackX - WallStructure.GeoPts.SlopeToe.X) * WallStructure.ExternalSoil.Gamma;
                    }
                    else
                    {
                        // When the back lies beyond the slope crest, the whole triangle from toe
                        // to crest is counted using the crest rise directly.
                        WallStructure.ResultData.Weight[5] = 0.5 * (WallStructure.GeoPts.SlopeOff.X - WallStructure.GeoPts.SlopeToe.X) * (WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.SlopeToe.Y) * WallStructure.ExternalSoil.Gamma;
                    }
                }
                // Slot 6 holds the flat-topped block of soil between the slope crest and the back
                // of the mass. Slots 5 and 6 are written to WallStructure.ResultData rather than
                // resultData.
                if (Section.VertInterface == true && WallStructure.GeoPts.SlopeOff.X < designedBottomBackX)
                {
                    // Rectangle of width back - SlopeOff.X and height equal to the crest rise
                    // above grade. For example, 1.5 × 1.0 × gamma 19 = 28.5.
                    WallStructure.ResultData.Weight[6] = (designedBottomBackX - WallStructure.GeoPts.SlopeOff.X) * (WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.GradeTop.Y) * WallStructure.ExternalSoil.Gamma;
                }
                // The live load counts from LLOffset up to whichever is nearer, the back of the
                // mass or LLWidth. With offset 1, width 3, back 2 and load 10, slot 7 gets 10. The
                // formula is the same whether or not the slope angle is zero.
                if (WallStructure.Geometry.LiveLoad > 0 && WallStructure.GeoPts.LLOffset.X < designedBottomBackX)
                {
                    if (WallStructure.Geometry.SlopeAngle != 0)
                    {
                        if (designedBottomBackX < WallStructure.GeoPts.LLWidth.X)
                        {
                            resultData.Weight[7] = (designedBottomBackX - WallStructure.GeoPts.LLOffset.X) * WallStructure.Geometry.LiveLoad;
                        }
                        else
                        {
                            resultData.Weight[7] = (WallStructure.GeoPts.LLWidth.X - WallStructure.GeoPts.LLOffset.X) * WallStructure.Geometry.LiveLoad;
                        }
                    }
                    else
                    {
                        if (designedBottomBackX < WallStructure.GeoPts.LLWidth.X)
                        {
                            resultData.Weight[7] = (designedBottomBackX - WallStructure.GeoPts.LLOffset.X) * WallStructure.Geometry.LiveLoad;
                        }
                        else
                        {
                            resultData.Weight[7] = (WallStructure.GeoPts.LLWidth.X - WallStructure.GeoPts.LLOffset.X) * WallStructure.Geometry.LiveLoad;
                        }
                    }
                }
                // Same clipping as the first live load, applied to the second live-load strip and
                // stored in slot 11.
                if (WallStructure.Geometry.LiveLoad2 > 0 && WallStructure.GeoPts.LL2Offset.X < designedBottomBackX)
                {
                    if (WallStructure.Geometry.SlopeAngle != 0)
                    {
                        if (designedBottomBackX < WallStructure.GeoPts.LL2Width.X)
                        {
                            resultData.Weight[11] = (designedBottomBackX - WallStructure.GeoPts.LL2Offset.X) * WallStructure.Geometry.LiveLoad2;
                        }
                        else
                        {
                            resultData.Weight[11] = (WallStructure.GeoPts.LL2Width.X - WallStructure.GeoPts.LL2Offset.X) * WallStructure.Geometry.LiveLoad2;
                        }
                    }
                    else
                    {
                        if (designedBottomBackX < WallStructure.GeoPts.LL2Width.X)
                        {
                            resultData.Weight[11] = (designedBottomBackX - WallStructure.GeoPts.LL2Offset.X) * WallStructure.Geometry.LiveLoad2;
                        }
                        else
                        {
                            resultData.Weight[11] = (WallStructure.GeoPts.LL2Width.X - WallStructure.GeoPts.LL2Offset.X) * WallStructure.Geometry.LiveLoad2;
                        }
                    }
                }

                // Slot 8 is zeroed first, so it stays zero when there is no dead load or when the
                // load starts at or behind the back of the mass.
                resultData.Weight[8] = 0;
                if (WallStructure.Geometry.DeadLoad > 0 && WallStructure.GeoPts.DLOffset.X < designedBottomBackX)
                {
                    if (WallStructure.Geometry.SlopeAngle != 0)
                    {
                        if (designedBottomBackX < WallStructure.GeoPts.DLWidth.X)
                        {
                            resultData.Weight[8] = (designedBottomBackX - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad;
                        }
                        else
                        {
                            resultData.Weight[8] = (WallStructure.GeoPts.DLWidth.X - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad;
                        }
                    }
                    else
                    {
                        if (designedBottomBackX < WallStructure.GeoPts.DLWidth.X)
                        {
                            resultData.Weight[8] = (designedBottomBackX - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad;
                        }
                        else
                        {
                            resultData.Weight[8] = (WallStructure.GeoPts.DLWidth.X - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad;
                        }
                    }
                }

                // For a top design check, the top-wall weight is the gravel plus block slots. Slot
                // 2 was forced to zero above, so no soil is included.
                if (WallStructure.TopDesignCheck)
                {
                    resultData.TW_Weight = resultData.Weight[0] + resultData.Weight[1];
                    resultData.TW_CG = Routines.Routines.GetBlockCenterOfGravity();
                }
            }
            else
            {
                // Slots 7 and 11 are zeroed again before the reinforced-end clipping below
                // replaces them.
                resultData.Weight[7] = 0;
                resultData.Weight[11] = 0;

                // Both outcomes of this test compute the same clipped width against
                // CalcReinEndBottom.X. The test only matters for how the load strip is bounded.
                if (WallStructure.Geometry.LiveLoad > 0 && WallStructure.GeoPts.LLOffset.X < WallStructure.GeoPts.CalcReinEndBottom.X)
                {
                    if (WallStructure.GeoPts.CalcReinEndBottom.X < WallStructure.GeoPts.LLWidth.X)
                    {
                        resultData.Weight[7] = (WallStructure.GeoPts.CalcReinEndBottom.X - WallStructure.GeoPts.LLOffset.X) * WallStructure.Geometry.LiveLoad;
                    }
                    else
                    {
                        resultData.Weight[7] = (WallStructure.GeoPts.LLWidth.X - WallStructure.GeoPts.LLOffset.X) * WallStructure.Geometry.LiveLoad;
                    }
                }
                else
                {
                    if (WallStructure.GeoPts.CalcReinEndBottom.X < WallStructure.GeoPts.LLWidth.X)
                    {
                        resultData.Weight[7] = (WallStructure.GeoPts.CalcReinEndBottom.X - WallStructure.GeoPts.LLOffset.X) * WallStructure.Geometry.LiveLoad;
                    }
                    else
                    {
                        resultData.Weight[7] = (WallStructure.GeoPts.LLWidth.X - WallStructure.GeoPts.LLOffset.X) * WallStructure.Geometry.LiveLoad;
                    }
                }
                if (WallStructure.Geometry.LiveLoad2 > 0 && WallStructure.GeoPts.LL2Offset.X < WallStructure.GeoPts.CalcReinEndBottom.X)
                {
                    if (WallStructure.GeoPts.CalcReinEndBottom.X < WallStructure.GeoPts.LL2Width.X)
                    {
                        resultData.Weight[11] = (WallStructure.GeoPts.CalcReinEndBottom.X - WallStructure.GeoPts.LL2Offset.X) * WallStructure.Geometry.LiveLoad2;
                    }
                    else
                    {
                        resultData.Weight[11] = (WallStructure.GeoPts.LL2Width.X - WallStructure.GeoPts.LL2Offset.X) * WallStructure.Geometry.LiveLoad2;
                    }
                }
                else
                {
                    if (WallStructure.GeoPts.CalcReinEndBottom.X < WallStructure.GeoPts.LL2Width.X)
                    {
                        resultData.Weight[11] = (WallStructure.GeoPts.CalcReinEndBottom.X - WallStructure.GeoPts.LL2Offset.X) * WallStructure.Geometry.LiveLoad2;
                    }
                    else
                    {
                        resultData.Weight[11] = (WallStructure.GeoPts.LL2Width.X - WallStructure.GeoPts.LL2Offset.X) * WallStructure.Geometry.LiveLoad2;
                    }
                }

                resultData.Weight[8] = 0;
                if (WallStructure.Geometry.DeadLoad > 0 && WallStructure.GeoPts.DLOffset.X < WallStructure.GeoPts.CalcReinEndBottom.X)
                {
                    if (WallStructure.GeoPts.CalcReinEndBottom.X < WallStructure.GeoPts.DLWidth.X)
                    {
                        resultData.Weight[8] = (WallStructure.GeoPts.CalcReinEndBottom.X - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad;
                    }
                    else
                    {
                        resultData.Weight[8] = (WallStructure.GeoPts.DLWidth.X - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad;
                    }
                }
                else
                {
                    if (WallStructure.GeoPts.CalcReinEndBottom.X < WallStructure.GeoPts.DLWidth.X)
                    {
                        resultData.Weight[8] = (WallStructure.GeoPts.CalcReinEndBottom.X - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad;
                    }
                    else
                    {
                        resultData.Weight[8] = (WallStructure.GeoPts.DLWidth.X - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad;
                    }
                }
                // The uniform load is added into slot 19 rather than assigned, and slot 19 is
                // outside the range that ResetWeights clears.
                if (WallStructure.Geometry.UniformLoad > 0 && WallStructure.GeoPts.UniformOffset.X < WallStructure.GeoPts.CalcReinEndBottom.X)
                {
                    if (WallStructure.GeoPts.CalcReinEndBottom.X < WallStructure.GeoPts.UniformOffset2.X)
                    {
                        resultData.Weight[19] += (WallStructure.GeoPts.CalcReinEndBottom.X - WallStructure.GeoPts.UniformOffset.X) * WallStructure.Geometry.UniformLoad;
                    }
                    else
                    {
                        resultData.Weight[19] += (WallStructure.GeoPts.UniformWidth.X - WallStructure.GeoPts.UniformOffset.X) * WallStructure.Geometry.UniformLoad;
                    }
                }
                else
                {
                    if (WallStructure.GeoPts.CalcReinEndBottom.X < WallStructure.GeoPts.UniformOffset2.X)
                    {
                        resultData.Weight[19] += (WallStructure.GeoPts.CalcReinEndBottom.X - WallStructure.GeoPts.UniformOffset.X) * WallStructure.Geometry.UniformLoad;
                    }
                    else
                    {
                        resultData.Weight[19] += (WallStructure.GeoPts.UniformWidth.X - WallStructure.GeoPts.UniformOffset.X) * WallStructure.Geometry.UniformLoad;
                    }
                }
                // The parapet weight is height × width × density. It is set only on the
                // non-gravity path.
                resultData.Weight[10] = WallStructure.Geometry.ParapetWallHeight * WallStructure.Geometry.ParapetWallWidth * WallStructure.Geometry.ParapetWallDensity;
            }
        }
        /// <summary>
        /// Returns the triangular area of soil that rises above the design height behind the wall,
        /// or 0 when no back height is found.
        /// </summary>
        private double GetAreaAboveWall(WallStructure wallStructureRef, double depth)
        {
            double area = 0;
            double backHeight = 0;

            // The back height is read only for a vertical interface or a zero face angle. In every
            // other case backHeight stays 0 and the method returns 0.
            if(Section.VertInterface || wallStructureRef.ExternalEP.FFaceAngle == 0)
            {
                backHeight = wallStructureRef.ExternalEP.GetBackHeight(wallStructureRef); ;
            }
            
            if (backHeight <= 0)
                return 0;

            // Half of rise times run. With backHeight 4, DesignHt 3, depth 0.6 and SlopeToe.X 0,
            // this gives 1 × 0.6/2 = 0.3. A negative rise or run is clamped to zero.
            area = (backHeight - wallStructureRef.Geometry.DesignHt) * (depth - wallStructureRef.GeoPts.SlopeToe.X) / 2;
            if (area < 0)
                area = 0;
            return area;
        }

        private void ResetWeights(Results resultData)
        {
            // Only slots 0 to 11 are cleared. Higher slots keep their previous values.
            for (int i = 0; i < 12; i++)
            {
                resultData.Weight[i] = 0;
            }
        }
        /// <summary>
        /// Builds a running centre of mass from the last row toward row 0, with lever arms measured
        /// from the last row's block origin. It stops at the first row, other than row 0, that
        /// pushes the centre past the last row's length. That row's index plus one is returned in
        /// hingeHt. CG keeps the last centre that stayed within the base.
        /// </summary>
        public virtual void CalcCenterOfMass(ref int hingeHt, ref double CG)
        {
            double momentSum = 0;
            double weightSum = 0;
            // The last row is the reference for all horizontal distances and for the overhang
            // limit in the break test.
            int intLastRow = WallStructure.WallRows.Count - 1;
            double dblDistX;

            for (int i = intLastRow; i >= 0; i--)
            {
                double dblDist = WallStructure.WallRows[i].CenterOfGravity_M;
                // The granular lever arm is the row offset plus the row's granular centre, shifted
                // by Y·tan(tilt) so the centre follows the tilted wall.
                dblDistX = WallStructure.WallRows[i].BlockOrigin.X - WallStructure.WallRows[intLastRow].BlockOrigin.X + WallStructure.WallRows[i].Granular_CG.X + (WallStructure.WallRows[i].Granular_CG.Y * Math.Tan(WallStructure.Geometry.Tilt));

                double dblWeightBlocks_Granular = 0;
                double dblWeightBlocks = 0;
                double angle = Math.Atan(WallStructure.WallRows[i].Height_M / 2 / WallStructure.WallRows[i].CenterOfGravity_M) - WallStructure.Geometry.Tilt; //Only used for Gravitystone, which have a single block

                if (WallStructure.WallRows[i].Blocks[0].DesignedByUnitMass)
                {
                    dblWeightBlocks = WallStructure.WallRows[i].Blocks[0].Concrete_Vol * WallStructure.WallRows[i].Blocks[0].Concrete_Density;
                    angle = Math.Atan(WallStructure.WallRows[i].Height_M / 2 / WallStructure.WallRows[i].Concrete_CG.X) - WallStructure.Geometry.Tilt;
                    // The lever arm is the (h/2, Concrete_CG.X) offset projected through the tilt.
                    // With h 0.2, CG.X 0.3 and tilt 0, the angle is atan(0.333), so 0.316 ×
                    // cos(0.322) = 0.3, which is the CG unchanged. A positive tilt shortens the
                    // arm.
                    dblDist = Math.Sqrt(Util.Square(WallStructure.WallRows[i].Height_M / 2) + Util.Square(WallStructure.WallRows[i].Concrete_CG.X)) * Math.Cos(angle);
                }
                else
                {
                    // Rows that are not unit-mass are weighed as solid rectangles at the block
                    // buoyant unit weight and keep CenterOfGravity_M as their arm.
                    dblWeightBlocks = WallStructure.WallRows[i].Height_M * WallStructure.WallRows[i].Length *
                        Routines.Routines.GetBlockBouyantWeight(WallStructure, WallStructure.WallRows[i]);
                }
                // Granular weight enters both the moment and the total weight on every row.
                dblWeightBlocks_Granular = WallStructure.WallRows[i].Granular_V * WallStructure.WallRows[i].Granular_M;
                // Granular_V × Granular_M gives back the granular weight that CalcWeights stored
                // as Granular_V.
                momentSum += (WallStructure.WallRows[i].Blocks[0].BlockOrigin.X - WallStructure.WallRows[intLastRow].Blocks[0].BlockOrigin.X + dblDist) * dblWeightBlocks +
                    WallStructure.WallRows[i].Granular_V * WallStructure.WallRows[i].Granular_M * dblDistX;
                weightSum += dblWeightBlocks + dblWeightBlocks_Granular;
                // The centre is recomputed after each row. Y is fixed at half the design height,
                // and an empty or weightless wall gives (0, 0).
                if (weightSum > 0)
                {
                    WallStructure.CenterOfMass.X = momentSum / weightSum;
                    WallStructure.CenterOfMass.Y = WallStructure.Geometry.DesignHt / 2;
                }
                else
                {
                    WallStructure.CenterOfMass.X = 0;
                    WallStructure.CenterOfMass.Y = 0;
                }

                // Row 0 never triggers the break. If no row passes the limit, hingeHt ends at 0
                // and CG holds the centre over all rows.
                if (i > 0 && WallStructure.CenterOfMass.X > WallStructure.WallRows[intLastRow].Length)
                {
                    hingeHt = i + 1;
                    break;
                }
                hingeHt = i;
                CG = WallStructure.CenterOfMass.X;
            }
            // HingeHeight is set only when the design height reaches the wall height at two
            // decimals. It counts the rows from hingeHt to the last row and multiplies by the last
            // row's height: with last row 9 and hingeHt 6, 4 rows × 0.2 = 0.8.
            if (Math.Round(WallStructure.Geometry.DesignHt, 2) >= Math.Round(WallStructure.Geometry.Ht, 2))
            {
                WallStructure.HingeHeight = (intLastRow - hingeHt + 1) * WallStructure.WallRows[intLastRow].Height_M;
            }
        }
    }
}
