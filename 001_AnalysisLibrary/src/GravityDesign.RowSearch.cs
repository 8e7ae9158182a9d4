/*
 * Builds a gravity wall one row at a time, keeping one wall structure per row count, then finds
 * how many rows the wall needs and gathers the governing safety factors. CalcNextRows is the
 * driver. For each row it clones the current structure into Section.WallStructures and makes the
 * clone current. It then builds a row from the face, trunk and anchor lists (first row) or from
 * the previous structure's newest row, widens the row when its length-to-height ratio is below
 * Preferences.MinLh, and, when gravity is set, calls NewCalcMethod to retry Calculate while
 * swapping in deeper units. GetTotalCount uses CalcTiltHeight and GetBlockCount to count the rows,
 * and pick the cap, that a tilted, battered wall needs to reach Geometry.Ht.
 * SearchForLowestFactors, AddToMainWallStructures and CopyWallStructures write results back onto
 * the current or first structure through the shared Section, WallStructure and GlobalVar state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using AnalysisLibrary;
using System.Net.Configuration;
using System.Runtime.CompilerServices;

namespace AnalysisLibrary
{
    public partial class GravityDesign : WallDesign
    {
        /// <summary>
        /// gravity turns on widening and recalculation, totalCount is the number of rows to build,
        /// blkHt becomes each row's Height_M, and pty is the vertical position of the row being
        /// placed. The new row is read back as WallRows[i], so the current structure must already
        /// hold exactly i rows when each pass starts; index 0 is the row that exists before the
        /// call.
        /// </summary>
        public virtual void CalcNextRows(bool gravity, double totalCount, double blkHt, double pty)
        {
            // Index into GlobalVar.FaceBlocks of the current row's face unit; it carries over
            // between passes and is the starting point for NewCalcMethod's deeper-unit search.
            int faceI = 0;
            double trueTotalCount = totalCount;

            // Subtract last row if there are no cap blocks

            if(GlobalVar.CapBlocks.Count == 0)
            {
                // With no cap blocks the loop below builds one row fewer, so totalCount 10 gives
                // passes i = 1 to 9.
                trueTotalCount--;
            }

            // Starts at 1 because structure and row 0 already exist; each pass adds structure i,
            // whose newest row is WallRows[i].
            for (int i = 1; i <= trueTotalCount; i++)
            {
                int calcOver = 0;

                // Clones the current structure, appends it and makes it current on both the
                // section and this design, because the rest of the pass mixes WallStructure and
                // Section.WallStructure and both must refer to the new clone.
                Section.WallStructures.Add(new WallStructure(WallStructure, Section.DesignMethod));
                Section.WallStructure = Section.WallStructures[Section.WallStructures.Count - 1];
                WallStructure = Section.WallStructure;

                // The row takes its defaults from the first face block, but its block list starts
                // empty so that only the blocks added below make up the row.
                Row wallRow = new Row(GlobalVar.FaceBlocks[0] as BlockRec) { Blocks = new List<BlockRec>() };

                // Only the first row chooses its block set from the vendor and block lists; later
                // rows copy the blocks of the previous structure's newest row.
                if (i == 1)
                {
                    // The vendor-name checks are tried in order and the first match wins, so the
                    // more general check is tested before the longer name.
                    if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 12, "GravityStone"))
                    {
                        wallRow.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0] as WallBlocks));
                    }
                    else if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 22, "GravityStone Tradition"))
                    {
                        // When a block named Core is found at an index above zero, the row is a
                        // single face unit; otherwise the face unit is stacked with the first
                        // trunk and anchor units when those lists are non-empty.
                        if (Routines.Routines.FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.BlocksAvailable) > 0)
                        {
                            wallRow.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0] as WallBlocks));
                        }
                        else
                        {
                            wallRow.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0] as WallBlocks));
                            if (GlobalVar.TrunkBlocks.Count > 0)
                            {
                                wallRow.Blocks.Add(new WallBlocks(GlobalVar.TrunkBlocks[0] as WallBlocks));
                            }
                            if (GlobalVar.AnchorBlocks.Count > 0)
                            {
                                wallRow.Blocks.Add(new WallBlocks(GlobalVar.AnchorBlocks[0] as WallBlocks));
                            }
                        }
                    }
                    else
                    {
                        wallRow.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0] as WallBlocks));
                    }
                    // Sum of density × depth × height over the row's blocks; dividing it by length
                    // × height gives an area-weighted row density.
                    double densityAreaSum = 0;
                    for (int j = 0; j < wallRow.Blocks.Count; j++)
                    {
                        if (j == 0)
                        {
                            // The first block is placed at pty relative to the structure, and both
                            // origin fields take that same position.
                            wallRow.Blocks[0].BlockOriginVertical = Routines.Routines.GetNewPositionVertical(WallStructure, pty);
                            wallRow.Blocks[0].BlockOrigin = Routines.Routines.GetNewPositionVertical(WallStructure, pty);

                            wallRow.BlockOrigin = wallRow.Blocks[0].BlockOrigin;
                            wallRow.Height_M = wallRow.Blocks[0].Height_M;
                            wallRow.Length = wallRow.Blocks[0].Depth_M;
                            densityAreaSum = wallRow.Blocks[0].Density_M * wallRow.Blocks[j].Depth_M * wallRow.Blocks[j].Height_M;
                        }
                        else
                        {
                            // Each later block is offset from the previous block's vertical origin
                            // by its own depth, with Y set to the previous block's Y minus this
                            // block's height.
                            wallRow.Blocks[j].BlockOriginVertical = Routines.Routines.GetNewPositionVertical(wallRow.Blocks[j - 1].BlockOriginVertical, wallRow.Blocks[j].Depth_M, wallRow.Blocks[j - 1].BlockOriginVertical.Y - wallRow.Blocks[j].Height_M);
                            wallRow.Blocks[j].BlockOrigin = Routines.Routines.GetNewPositionVertical(WallStructure, wallRow.Blocks[j - 1].BlockOriginVertical, wallRow.Blocks[j].Depth_M, wallRow.Blocks[j].Depth_M, wallRow.Blocks[j - 1].BlockOriginVertical.Y - wallRow.Blocks[j].Height_M);

                            // BlockOrigin, Height_M and the per-block properties below are
                            // overwritten on every pass, so after the loop they hold the last
                            // block's values until the fixes after the loop.
                            wallRow.BlockOrigin = wallRow.Blocks[j].BlockOrigin;

                            wallRow.Height_M = wallRow.Blocks[j].Height_M;
                            wallRow.Length += wallRow.Blocks[j].Depth_M;

                            densityAreaSum = densityAreaSum + wallRow.Blocks[j].Density_M * wallRow.Blocks[j].Depth_M * wallRow.Blocks[j].Height_M;
                        }
                        // Assigns slope information
                        if (GlobalVar.TrunkBlocks.Count > 0)
                        {
                            // Slope values come from the first trunk block when any exist,
                            // otherwise from the first face block with StoneSlope taken as the
                            // angle whose tangent is the leveling-pad interaction. These
                            // assignments are later replaced by block 0's own values.
                            wallRow.Slope = GlobalVar.TrunkBlocks[0].Slope;
                            wallRow.Intercept_M = GlobalVar.TrunkBlocks[0].Intercept_M;
                            wallRow.StoneSlope = GlobalVar.TrunkBlocks[0].StoneSlope;
                            wallRow.StoneIntercept_M = GlobalVar.TrunkBlocks[0].StoneIntercept_M;
                        }
                        else
                        {
                            wallRow.Slope = GlobalVar.FaceBlocks[0].Slope;
                            wallRow.Intercept_M = GlobalVar.FaceBlocks[0].Intercept_M;
                            wallRow.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction);
                            wallRow.StoneIntercept_M = GlobalVar.FaceBlocks[0].StoneIntercept_M;
                        }

                        wallRow.Granular_V = wallRow.Blocks[j].Granular_V;

                        // Weighted density worked through: a 0.6 m deep block at 2000 and a 0.4 m
                        // block at 1500, both 0.2 m high, give (240 + 120) / (1.0 × 0.2) = 1800.
                        // The else branch below replaces it with the block's own density unless
                        // the block is DesignedByUnitMass.
                        wallRow.Density_M = densityAreaSum / (wallRow.Length * wallRow.Height_M);
                        wallRow.Concrete_CG = wallRow.Blocks[j].Concrete_CG;

                        wallRow.CenterOfGravity_M = wallRow.Blocks[j].CenterOfGravity_M;
                        wallRow.Concrete_Vol = wallRow.Blocks[j].Concrete_Vol;
                        if (wallRow.Blocks[j].DesignedByUnitMass)
                        {
                            wallRow.Concrete_Density = wallRow.Blocks[j].Concrete_Density;
                        }
                        else
                        {
                            wallRow.Density_M = wallRow.Blocks[j].Density_M;
                        }

                        wallRow.Granular_M = wallRow.Blocks[j].Granular_M;
                    }
                }
                else
                {
                    // Copies the blocks of row i-1 in structure i-1, which is the newest row of
                    // the previous pass, so each row starts from the layout of the row before it.
                    wallRow.Blocks = Routines.Routines.CopyBlocks(Section.WallStructures[i - 1].WallRows[i - 1].Blocks);
                    wallRow.Length = 0;
                    double densityAreaSum = 0;
                    double depth = 0;
                    for (int k = 0; k < wallRow.Blocks.Count; k++)
                    {
                        if (k == 0)
                        {
                            wallRow.Blocks[0].BlockOriginVertical = Routines.Routines.GetNewPositionVertical(WallStructure, pty);
                            wallRow.Blocks[0].BlockOrigin = Routines.Routines.GetNewPositionVertical(WallStructure, pty);
                        }
                        else
                        {
                            // In later rows every block keeps Y = pty and is shifted along by the
                            // previous block's depth.
                            wallRow.Blocks[k].BlockOriginVertical = Routines.Routines.GetNewPositionVertical(wallRow.Blocks[k - 1].BlockOriginVertical, wallRow.Blocks[k - 1].Depth_M, pty);
                            wallRow.Blocks[k].BlockOrigin = Routines.Routines.GetNewPositionVertical(WallStructure, wallRow.Blocks[k - 1].BlockOrigin, wallRow.Blocks[k - 1].Depth_M, wallRow.Blocks[k].Depth_M, pty);
                        }
                        wallRow.BlockOrigin = wallRow.Blocks[k].BlockOrigin;
                        wallRow.Height_M = wallRow.Blocks[k].Height_M;

                        depth += wallRow.Blocks[k].Depth_M;
                        wallRow.Granular_V = wallRow.Blocks[k].Granular_V;
                        densityAreaSum += (wallRow.Blocks[k].Density_M * wallRow.Blocks[k].Depth_M * wallRow.Blocks[k].Height_M);
                        wallRow.Concrete_CG = wallRow.Blocks[k].Concrete_CG;

                        wallRow.CenterOfGravity_M = wallRow.Blocks[k].CenterOfGravity_M;
                        wallRow.Concrete_Vol = wallRow.Blocks[k].Concrete_Vol;
                        if (wallRow.Blocks[k].DesignedByUnitMass)
                        {
                            wallRow.Concrete_Density = wallRow.Blocks[k].Concrete_Density;
                        }
                        else
                        {
                            wallRow.Density_M = wallRow.Blocks[k].Density_M;
                        }
                        wallRow.Granular_M = wallRow.Blocks[k].Granular_M;

                        // Assigns slope information
                        if (GlobalVar.TrunkBlocks.Count > 0)
                        {
                            wallRow.Slope = GlobalVar.TrunkBlocks[0].Slope;
                            wallRow.Intercept_M = GlobalVar.TrunkBlocks[0].Intercept_M;
                            wallRow.StoneSlope = GlobalVar.TrunkBlocks[0].StoneSlope;
                            wallRow.StoneIntercept_M = GlobalVar.TrunkBlocks[0].StoneIntercept_M;
                        }
                        else
                        {
                            wallRow.Slope = GlobalVar.FaceBlocks[0].Slope;
                            wallRow.Intercept_M = GlobalVar.FaceBlocks[0].Intercept_M;
                            wallRow.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction);
                            wallRow.StoneIntercept_M = GlobalVar.FaceBlocks[0].StoneIntercept_M;
                        }
                    }
                    // Same weighted density as in the first row, divided by the summed depth;
                    // Length is set only after the loop because the loop sums depth separately.
                    wallRow.Density_M = densityAreaSum / (depth * wallRow.Height_M);
                    wallRow.Length = depth;
                }

                // Looks up the vendor record by its index in AllVendors for the current company
                // name.
                wallRow.Vendor = GlobalVar.AllVendors[Routines.Routines.FindVendor(GlobalVar.BlockVendor.CompanyName)];
                wallRow.BlockName = wallRow.Blocks[0].BlockName;
                wallRow.LongName = wallRow.Blocks[0].LongName;
                wallRow.MetricName = wallRow.Blocks[0].MetricName;
                // The row height becomes blkHt, replacing the block heights used above. The slope
                // fields are then reset to block 0's values, overriding the trunk and face choices
                // made inside the loops.
                wallRow.Height_M = blkHt;
                wallRow.Slope = wallRow.Blocks[0].Slope;
                wallRow.Intercept_M = wallRow.Blocks[0].Intercept_M;
                wallRow.StoneSlope = wallRow.Blocks[0].StoneSlope;
                wallRow.StoneIntercept_M = wallRow.Blocks[0].StoneIntercept_M;
                wallRow.IsSRW = wallRow.Blocks[0].IsSRW;
                wallRow.HollowUnit = wallRow.Blocks[0].HollowUnit;
                wallRow.Blktype = wallRow.Blocks[0].Blktype;

                // Assigns it to the row width structure
                WallStructure.WallRows.Add(wallRow);

                // Resets the row origin and depth to the first block's values, replacing the last
                // block's origin left by the loop.
                WallStructure.WallRows[i].BlockOrigin = wallRow.Blocks[0].BlockOrigin;
                WallStructure.WallRows[i].Depth_M = wallRow.Blocks[0].Depth_M;
                // The length check ensures the name has more than 11 characters before the
                // 12-character comparison runs.
                if (GlobalVar.BlockVendor.CompanyName.Length > 11 && Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 12, "GravityStone"))
                {
                    // True when any available block's type starts with "A"; only then is the early
                    // widening below tried.
                    bool aHas = false;

                    foreach (WallBlocks blk in GlobalVar.BlocksAvailable)
                    {
                        if (blk.Blktype.Substring(0, 1) == "A")
                        {
                            aHas = true;
                            break;
                        }
                    }
                    // Any failure inside is rethrown as a plain Exception, with the original
                    // exception written into the message text rather than attached as
                    // InnerException.
                    try
                    {
                        // Calc's length-to-hieght aspect ratio & checks if the A blocks are present (for 1' & 2' blocks)
                        if (aHas && wallRow.Length / (WallStructure.Geometry.DesignHt + wallRow.Height_M) < GlobalVar.Preferences.MinLh)
                        {
                            // Stops at the first "A" block found. Rows whose first block is named
                            // CR, EG or MNI all make the same AddOrReplaceUnits call for this
                            // structure index; other names are left unchanged.
                            foreach (WallBlocks blk in GlobalVar.BlocksAvailable)
                            {
                                if(blk.Blktype.Substring(0, 1) == "A")
                                {
                                    if (wallRow.Blocks[0].BlockName == "CR")
                                    {
                                        Routines.Routines.AddOrReplaceUnits(i, Section.WallStructures, Section);
                                    }
                                    if (wallRow.Blocks[0].BlockName == "EG")
                                    {
                                        Routines.Routines.AddOrReplaceUnits(i, Section.WallStructures, Section);
                                    }
                                    if (wallRow.Blocks[0].BlockName == "MNI")
                                    {
                                        Routines.Routines.AddOrReplaceUnits(i, Section.WallStructures, Section);
                                    }

                                    break;
                                }
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        throw new Exception(String.Format("Can't find modular section: {0}", ex));
                    }
                }

                // Finds the face block whose type matches this row; when none matches, faceI keeps
                // its value from the previous pass.
                for (int j = 0; j < GlobalVar.FaceBlocks.Count; j++)
                {
                    if (GlobalVar.FaceBlocks[j].Blktype == WallStructure.WallRows[i].Blktype)
                    {
                        faceI = j;
                        break;
                    }
                }

                // Design height is the part of the wall above this row: Ht 3.0 with a row origin Y
                // of 0.6 gives 2.4.
                WallStructure.Geometry.DesignHt = WallStructure.Geometry.Ht - WallStructure.WallRows[i].BlockOrigin.Y;

                if (gravity)
                {
                    if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 10, "ULTRABLOCK"))
                    {
                        // Unlike the earlier check, this ratio uses DesignHt alone. A row whose
                        // first block is named 1 is widened with Full units, any other with Double
                        // units.
                        if (wallRow.Length / WallStructure.Geometry.DesignHt < GlobalVar.Preferences.MinLh)
                        {
                            if (wallRow.Blocks[0].BlockName == "1" || (wallRow.Blocks[0].BlockName == "1" && wallRow.Blocks.Count == 1 && i == 3))
                            {
                                Routines.Routines.AddOrReplaceUnits(i, Section.WallStructures[i], "Full", Section);
                            }
                            else
                            {
                                Routines.Routines.AddOrReplaceUnits(i, Section.WallStructures[i], "Double", Section);
                            }
                        }
                    }
                    else
                    {
                        if (wallRow.Length / WallStructure.Geometry.DesignHt < GlobalVar.Preferences.MinLh)
                        {
                            // The swap below replaces block 0 with a new object that has no
                            // placement, so the origin is saved here and restored afterwards.
                            PointF rowBlockOrigin = WallStructure.WallRows[i].Blocks[0].BlockOrigin;

                            if (faceI < GlobalVar.FaceBlocks.Count - 1)
                            {
                                // When an available block's depth equals the row length, faceI
                                // steps to the next face block and keeps stepping while depth /
                                // DesignHt stays below MinLh, stopping at the last face block.
                                // With face depths 0.3, 0.6, 0.9 and 1.2, DesignHt 2.0 and MinLh
                                // 0.5, it goes from 0 to 3, because 1.2 / 2.0 = 0.6 is the first
                                // ratio that passes. When no depth matches, faceI is left
                                // unchanged.
                                foreach (WallBlocks b in GlobalVar.BlocksAvailable)
                                {
                                    if (b.Depth_M == WallStructure.WallRows[i].Length)
                                    {
                                        faceI++;
                                        if (GlobalVar.FaceBlocks[faceI].Depth_M / WallStructure.Geometry.DesignHt < GlobalVar.Preferences.MinLh)
                                        {
                                            while ((GlobalVar.FaceBlocks[faceI].Depth_M / WallStructure.Geometry.DesignHt < GlobalVar.Preferences.MinLh) &&
                                                    faceI < GlobalVar.FaceBlocks.Count - 1)
                                            {
                                                faceI++;
                                            }
                                        }
                                        break;
                                    }
                                }
                                // Swaps units by subtracting the outgoing block's depth and
                                // density, removing it, appending the chosen face block and adding
                                // its depth and density back.
                                WallStructure.WallRows[i].Length -= WallStructure.WallRows[i].Blocks[0].Depth_M;
                                WallStructure.WallRows[i].Density_M -= WallStructure.WallRows[i].Blocks[0].Density_M;
                                WallStructure.WallRows[i].Blocks.Remove(WallStructure.WallRows[i].Blocks[0]);
                                WallStructure.WallRows[i].Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[faceI]));
                                WallStructure.WallRows[i].BlockName = GlobalVar.FaceBlocks[faceI].BlockName;
                                WallStructure.WallRows[i].Length += WallStructure.WallRows[i].Blocks[0].Depth_M;
                                WallStructure.WallRows[i].Density_M += WallStructure.WallRows[i].Blocks[0].Density_M;
                            }
                            else
                            {
                                // At the last face block there is no deeper unit, so the same face
                                // block is swapped in and BlockName is not changed.
                                WallStructure.WallRows[i].Length -= WallStructure.WallRows[i].Blocks[0].Depth_M;
                                WallStructure.WallRows[i].Density_M -= WallStructure.WallRows[i].Blocks[0].Density_M;
                                WallStructure.WallRows[i].Blocks.Remove(WallStructure.WallRows[i].Blocks[0]);
                                WallStructure.WallRows[i].Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[faceI]));
                                WallStructure.WallRows[i].Length += WallStructure.WallRows[i].Blocks[0].Depth_M;
                                WallStructure.WallRows[i].Density_M += WallStructure.WallRows[i].Blocks[0].Density_M;
                            }

                            WallStructure.WallRows[i].Blocks[0].BlockOrigin = rowBlockOrigin;
                            // A single-block row takes all its properties from that block through
                            // CopyBlock; a multi-block row gets its centre of gravity at half its
                            // length and the first block's origin.
                            if (WallStructure.WallRows[i].Blocks.Count == 1)
                            {
                                WallStructure.WallRows[i].CopyBlock(WallStructure.WallRows[i].Blocks[0]);
                            }
                            else
                            {
                                WallStructure.WallRows[i].CenterOfGravity_M = WallStructure.WallRows[i].Length / 2;
                                WallStructure.WallRows[i].BlockOrigin = WallStructure.WallRows[i].Blocks[0].BlockOrigin;
                            }
                            if (WallStructure.WallRows[i].DesignedByUnitMass)
                            {
                                WallStructure.WallRows[i].Granular_V = WallStructure.WallRows[i].Blocks[0].Granular_V;
                            }
                        }
                    }

                }
                if (gravity)
                {
                    calcOver = 0;

                    // The retry counter starts at 0, so NewCalcMethod makes at most four unit
                    // changes for this row.
                    NewCalcMethod(faceI, i, calcOver);
                }

                // Runs the triple-unit pass after every row, so later rows can change earlier
                // structures' units and overturning factors.
                if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 10, "ULTRABLOCK"))
                {
                    AddUnitsForUltraBlock();
                }
                Routines.Routines.NameWallLayers(Section.WallStructures); //Name layers of wall
                // Moves pty down by one face-block height projected through the tilt: 0.2 m at a
                // tilt of 0.1 rad lowers it by about 0.199 m.
                pty -= (float)(GlobalVar.FaceBlocks[0].Height_M * Math.Cos(WallStructure.Geometry.Tilt));
            }
        }

        /// <summary>
        /// Copies the geometry, soil, seismic and leveling-pad settings of the given structure into
        /// the first structure and makes that first structure current. DesignHt is clamped at zero,
        /// so Ht 3.0 with a first row at Y 3.2 gives 0 rather than −0.2.
        /// </summary>
        public virtual void AddToMainWallStructures(WallStructure wallStructure)
        {
            Section.WallStructures[0].Geometry.Copy(wallStructure.Geometry);
            Section.WallStructures[0].InternalSoil.Copy(wallStructure.InternalSoil);
            Section.WallStructures[0].ExternalSoil.Copy(wallStructure.ExternalSoil);
            Section.WallStructures[0].FoundationSoil.Copy(wallStructure.FoundationSoil);
            Section.WallStructures[0].Seismic.Copy(wallStructure.Seismic);
            Section.WallStructures[0].LevelingPad = wallStructure.LevelingPad;
            WallStructure = Section.WallStructures[0];
            Section.WallStructures[0].Geometry.DesignHt = (Section.WallStructures[0].Geometry.Ht - Section.WallStructures[0].WallRows[0].BlockOrigin.Y) > 0 ? Section.WallStructures[0].Geometry.Ht - Section.WallStructures[0].WallRows[0].BlockOrigin.Y : 0;
        }

        public virtual void CopyWallStructures(int k, int j)
        {
            if (k < Section.WallStructures.Count)
            {
                Section.WallStructures[k].Geometry.Copy(Section.WallStructures[k].Geometry);
                WallStructure = Section.WallStructures[k];
            }

            // The j argument is replaced, so the block refresh below always runs on the last
            // structure in the list.
            j = Section.WallStructures.Count - 1;

            for (int i = 0; i < Section.WallStructures[j].WallRows.Count; i++)
            {
                double slopeTransBlks = 0;
                double inteptTransBlks = 0;

                for (int l = 0; l < Section.WallStructures[j].WallRows[i].Blocks.Count; l++)
                {
                    // Looks up each block by LongName in the available catalogue and refreshes its
                    // Slope and Intercept_M from there; a negative index means not found and stops
                    // the call with an exception.
                    int index = Routines.Routines.FindBlock(GlobalVar.BlockVendor.CompanyName, Section.WallStructures[j].WallRows[i].Blocks[l].LongName, GlobalVar.BlocksAvailable);
                    if (index < 0)
                    {
                        throw new Exception(" " + Section.WallStructures[j].WallRows[i].Blocks[l].LongName + " block not found.");
                    }

                    Section.WallStructures[j].WallRows[i].Blocks[l].Slope = GlobalVar.BlocksAvailable[index].Slope;
                    Section.WallStructures[j].WallRows[i].Blocks[l].Intercept_M = GlobalVar.BlocksAvailable[index].Intercept_M;

                    slopeTransBlks += Math.Tan(Section.WallStructures[j].WallRows[i].Blocks[l].Slope);
                    inteptTransBlks += Section.WallStructures[j].WallRows[i].Blocks[l].Intercept_M * Section.WallStructures[j].WallRows[i].Blocks[l].Depth_M;
                }
            }


            // For an in-range k, row k of structure k is used because each structure's newest row
            // has the same index as the structure. DesignHt also subtracts BaseBlockOffset: Ht
            // 3.0, Y 0.4 and offset 0.1 give 2.5, which is passed to CalcGeometry.
            if (k < Section.WallStructures.Count)
            {
                WallStructure = Section.WallStructures[k];
                WallStructure.WallRows[k].BlockOrigin = Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin;
                WallStructure.Geometry.DesignHt = WallStructure.Geometry.Ht - WallStructure.WallRows[k].BlockOrigin.Y - WallStructure.Geometry.BaseBlockOffset;

                CalcGeometry(WallStructure.Geometry.DesignHt);
            }
        }

        /// <summary>
        /// Each minimum starts at 1000, so a factor stays 1000 when no structure qualifies.
        /// Overturning counts only positive values. Sliding and positive SlidingBase values feed
        /// one combined minimum. Seismic sliding is counted only when the current structure's
        /// SeismicOn flag is set. The results are written onto Section.WallStructure.
        /// </summary>
        public virtual void SearchForLowestFactors()
        {
            int lastWS = Section.WallStructures.Count - 1;
            double lowestOverturning = 1000;
            double lowestSliding = 1000;
            double lowestSeismicSliding = 1000;
            double lowestPullout = 1000;

            for (int i = 0; i < Section.WallStructures.Count; i++)
            {
                if (Section.WallStructures[i].OFoS.Gr_Overturning > 0 && Section.WallStructures[i].OFoS.Gr_Overturning < lowestOverturning)
                {
                    lowestOverturning = Section.WallStructures[i].OFoS.Gr_Overturning;
                }
                if (Section.WallStructures[i].OFoS.Sliding < lowestSliding)
                {
                    lowestSliding = Section.WallStructures[i].OFoS.Sliding;
                }
                if (Section.WallStructures[i].OFoS.SlidingBase < lowestSliding && Section.WallStructures[i].OFoS.SlidingBase > 0)
                {
                    lowestSliding = Section.WallStructures[i].OFoS.SlidingBase;
                }
                if (Section.WallStructures[i].OFoS.Pullout < lowestPullout)
                {
                    lowestPullout = Section.WallStructures[i].OFoS.Pullout;
                }
                if (Section.WallStructure.Seismic.SeismicOn && Section.WallStructures[i].seisOFoS.Sliding < lowestSeismicSliding)
                {
                    lowestSeismicSliding = Section.WallStructures[i].seisOFoS.Sliding;
                }
            }
            Section.WallStructure.OFoS.OverturningMin = lowestOverturning;
            Section.WallStructure.OFoS.Sliding = lowestSliding;
            Section.WallStructure.OFoS.Pullout = lowestPullout;
            // The stored seismic sliding is also capped by the last structure's seismic base
            // sliding.
            Section.WallStructure.seisOFoS.Sliding = Math.Min(lowestSeismicSliding, Section.WallStructures[lastWS].seisOFoS.SlidingBase);

            // The current structure's own value is cleared before the scan, so the result is the
            // largest EccMaxInternal above zero across all structures, or 0 when none is positive.
            Section.WallStructure.OFoS.EccMaxInternal = 0;
            for (int i = 0; i < Section.WallStructures.Count; i++)
            {
                if(Section.WallStructures[i].OFoS.EccMaxInternal > Section.WallStructure.OFoS.EccMaxInternal)
                {
                    Section.WallStructure.OFoS.EccMaxInternal = Section.WallStructures[i].OFoS.EccMaxInternal;
                }
            }
        }

        /// <summary>
        /// Calculate is evaluated before the j &lt; 4 test, so it runs on every pass: starting from
        /// j = 0 gives up to five Calculate calls with four unit changes between them. blocki is a
        /// local copy, so the caller's faceI does not advance.
        /// </summary>
        public virtual void NewCalcMethod(int blocki, int k, int j)
        {
            while (!Calculate(TCalcMode.cmNewCalc) && j < 4)
            {
                j += 1;

                // In this vendor branch a failed AddOrReplaceUnits ends the method at once,
                // without another Calculate. When no "A" block exists, j becomes 4 and the loop
                // ends after one more Calculate.
                if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 12, "GravityStone"))
                {
                    bool aHas = false;
                    foreach (WallBlocks blk in GlobalVar.BlocksAvailable)
                    {
                        if (blk.Blktype.Substring(0, 1) == "A")
                        {
                            aHas = true;
                            if (!Routines.Routines.AddOrReplaceUnits(k, Section.WallStructures, Section))
                            {
                                return;
                            }
                            break;
                        }
                    }
                    if (!aHas)
                    {
                        j = 4;
                    }
                }
                else if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 10, "ULTRABLOCK"))
                {
                    // The other named vendors replace units in structure k with a fixed unit name
                    // and are recalculated on the next pass.
                    Routines.Routines.AddOrReplaceUnits(k, Section.WallStructures[k], "Full", Section);
                }
                else if (GlobalVar.BlockVendor.CompanyName == "Envirolok")
                {
                    Routines.Routines.AddOrReplaceUnits(k, Section.WallStructures[k], "Standard", Section);
                }
                else if (GlobalVar.BlockVendor.CompanyName == "NoFines")
                {
                    Routines.Routines.AddOrReplaceUnits(k, Section.WallStructures[k], "No-Fines", Section);
                }
                else
                {
                    // For any other vendor, the first unit of row k is swapped for the next face
                    // block in the same way as in CalcNextRows, keeping its origin. At the last
                    // face block the same unit is swapped back in.
                    PointF rowBlockOrigin = Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin;
                    if (blocki < GlobalVar.FaceBlocks.Count - 1)
                    {
                        blocki += 1;
                        Section.WallStructures[k].WallRows[k].Length -= Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
                        Section.WallStructures[k].WallRows[k].Density_M -= Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
                        Section.WallStructures[k].WallRows[k].Blocks.Remove(Section.WallStructures[k].WallRows[k].Blocks[0]);
                        Section.WallStructures[k].WallRows[k].Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[blocki]));
                        Section.WallStructures[k].WallRows[k].BlockName = GlobalVar.FaceBlocks[blocki].BlockName;
                        Section.WallStructures[k].WallRows[k].Length += Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
                        Section.WallStructures[k].WallRows[k].Density_M += Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
                    }
                    else
                    {
                        Section.WallStructures[k].WallRows[k].Length -= Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
                        Section.WallStructures[k].WallRows[k].Density_M -= Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
                        Section.WallStructures[k].WallRows[k].Blocks.Remove(Section.WallStructures[k].WallRows[k].Blocks[0]);
                        Section.WallStructures[k].WallRows[k].Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[blocki]));
                        Section.WallStructures[k].WallRows[k].Length += Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
                        Section.WallStructures[k].WallRows[k].Density_M += Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
                    }
                    Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin = rowBlockOrigin;

                    if (Section.WallStructures[k].WallRows[k].Blocks.Count == 1)
                    {
                        Section.WallStructures[k].WallRows[k].CopyBlock(Section.WallStructures[k].WallRows[k].Blocks[0]);
                    }
                    else
                    {
                        Section.WallStructures[k].WallRows[k].CenterOfGravity_M = Section.WallStructures[k].WallRows[k].Length / 2;
                        Section.WallStructures[k].WallRows[k].BlockOrigin = Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin;
                    }
                    if (Section.WallStructures[k].WallRows[k].DesignedByUnitMass)
                    {
                        Section.WallStructures[k].WallRows[k].Granular_V = Section.WallStructures[k].WallRows[k].Blocks[0].Granular_V;
                    }
                }
            }
        }

        /// <summary>
        /// When triple units are enabled, structures from index 1 are scanned. Within each
        /// structure the scan stops after the first row that gets a replacement: either Full
        /// followed by Double above a Double row, or a Triple row above a Triple row. So each
        /// structure gets at most one replacement per call.
        /// </summary>
        public void AddUnitsForUltraBlock()
        {
            int lastWS;

            //Triple
            if (GlobalVar.TripleBlock)
            {
                for (int i = 1; i < Section.WallStructures.Count; i++)
                {
                    for (int j = 0; j < Section.WallStructures[i].WallRows.Count; j++)
                    {
                        if (Section.WallStructures[i].WallRows[j].Blocks.Count > 1)
                        {
                            if (Section.WallStructures[i].WallRows[j].Blocks[0].LongName == "Full"
                                && Section.WallStructures[i].WallRows[j].Blocks[1].LongName == "Double"
                                && Section.WallStructures[i].WallRows[j - 1].Blocks[0].LongName == "Double")
                            {
                                Routines.Routines.AddOrReplaceUnits(j, Section.WallStructures[i], "Full", "Triple", Section);
                                break;
                            }
                        }
                        else if (Section.WallStructures[i].WallRows[j].Blocks[0].LongName == "Triple"
                                && Section.WallStructures[i].WallRows[j - 1].Blocks[0].LongName == "Triple")
                        {
                            Routines.Routines.AddOrReplaceUnits(j, Section.WallStructures[i], "Full", "Triple", Section);
                            break;
                        }
                    }
                }
            }

            //Recalculate if type changed
            lastWS = Section.WallStructures.Count - 1;
            // In the last structure, each row that starts with Full followed by Double triggers a
            // fresh overturning factor for the structure one index lower, because structure i-1's
            // newest row is row i-1.
            for (int i = 0; i < Section.WallStructures[lastWS].WallRows.Count; i++)
            {
                if (Section.WallStructures[lastWS].WallRows[i].Blocks.Count > 1)
                {
                    if (Section.WallStructures[lastWS].WallRows[i].Blocks[0].LongName == "Full"
                                && Section.WallStructures[lastWS].WallRows[i].Blocks[1].LongName == "Double")
                    {
                        Section.WallStructures[i - 1].OFoS.Gr_Overturning = CalcTripleOT(i - 1);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the cap index (−1 when there are no caps), the row count and the tilted height
        /// reached. In each case it starts from GetBlockCount and adds rows until CalcTiltHeight's
        /// vertical result is no longer below Ht by Routines.LT.
        /// </summary>
        public virtual Tuple<int, int, double> GetTotalCount(double blkHt, int capCount, double baseOffset)
        {
            int trueTotalCount = 0;
            double ht = Section.WallStructure.Geometry.Ht;
            double tilt = Section.WallStructure.Geometry.Tilt;
            // Horizontal setback from the batter over one block height: 0.2 m × tan(0.1 rad) ≈
            // 0.02 m.
            double offset = AnalysisLibrary.Routines.Routines.GetBlockHeight() * Math.Tan(Section.WallStructure.Geometry.Batter);
            double wallHeight;
            double tiltHeight;

            if (capCount == 0)
            {
                Tuple<int, double> ct = GetBlockCount(ht, blkHt, Section.WallStructure.Geometry.CapOffset);
                trueTotalCount = ct.Item1;
                wallHeight = ct.Item2;
                tiltHeight = CalcTiltHeight(tilt, wallHeight, offset).Item2;

                while (Routines.Routines.LT(tiltHeight, ht))
                {
                    trueTotalCount += 1;
                    tiltHeight = CalcTiltHeight(tilt, (trueTotalCount * blkHt), offset).Item2;
                }

                return new Tuple<int, int, double>(-1, trueTotalCount, tiltHeight);
            }
            else if (capCount == 1)
            {
                // Item1 of this overload is used as the index of the chosen cap in CapBlocks; each
                // new candidate height adds that cap's height to the rows.
                Tuple<int, int, double> ct = GetBlockCount(ht, blkHt, GlobalVar.CapBlocks[0].Height_M, Section.WallStructure.Geometry.CapOffset);
                trueTotalCount = ct.Item2;
                wallHeight = ct.Item3;
                tiltHeight = CalcTiltHeight(tilt, wallHeight, offset).Item2;
                while (Routines.Routines.LT(tiltHeight + Section.WallStructure.Geometry.CapOffset, ht))
                {
                    trueTotalCount += 1;
                    tiltHeight = CalcTiltHeight(tilt, (trueTotalCount * blkHt) + GlobalVar.CapBlocks[ct.Item1].Height_M, offset).Item2;
                }

                return new Tuple<int, int, double>(ct.Item1, trueTotalCount, tiltHeight);
            }
            else
            {
                // Only the first two caps are compared by Height_M; when they are equal, index 1
                // counts as the larger cap.
                int largerCap, smallerCap;
                if (GlobalVar.CapBlocks[0].Height_M > GlobalVar.CapBlocks[1].Height_M)
                {
                    largerCap = 0;
                    smallerCap = 1;
                }
                else
                {
                    largerCap = 1;
                    smallerCap = 0;
                }

                Tuple<int, int, double> ct = GetBlockCount(ht, blkHt, smallerCap, largerCap, Section.WallStructure.Geometry.CapOffset);
                trueTotalCount = ct.Item2;
                wallHeight = ct.Item3;
                tiltHeight = CalcTiltHeight(tilt, wallHeight, offset).Item2;
                int capIndex = ct.Item1;

                // Here CapOffset goes through Util.in_ft before being added to the tilted height.
                while (Routines.Routines.LT(tiltHeight + Util.in_ft(Section.WallStructure.Geometry.CapOffset), ht))
                {
                    // From the smaller cap, the first step switches to the larger cap without
                    // adding a row; only once the larger cap is in use does each pass add a row.
                    // This way the cheaper height gain is tried first.
                    if (capIndex == smallerCap)
                    {
                        var ct0 = CalcTiltHeight(tilt, (trueTotalCount * blkHt + GlobalVar.CapBlocks[largerCap].Height_M), offset);
                        capIndex = largerCap;
                        tiltHeight = ct0.Item2;
                    }
                    else
                    {
                        trueTotalCount += 1;
                        tiltHeight = CalcTiltHeight(tilt, (trueTotalCount * blkHt + GlobalVar.CapBlocks[capIndex].Height_M), offset).Item2;
                    }
                }

                return new Tuple<int, int, double>(capIndex, trueTotalCount, tiltHeight);
            }
        }

        /// <summary>
        /// Treats the wall as a vector with horizontal part offset and vertical part height, turns
        /// it by tilt, and returns the rotated horizontal and vertical parts. Offset 0.2, height
        /// 2.0 and tilt 0 give (0.2, 2.0); a positive tilt lowers the vertical part. A zero height
        /// makes offset / height infinite, or NaN when offset is also zero.
        /// </summary>
        private Tuple<double, double> CalcTiltHeight(double tilt, double height, double offset)
        {
            // calculates the height of a wall due to the apparent compound height of batter and tilt
            double ang = Math.PI / 2 - Math.Atan(offset / height) - tilt;
            double xpt = Math.Sqrt(offset * offset + height * height) * Math.Cos(ang);
            double ypt = Math.Sqrt(offset * offset + height * height) * Math.Sin(ang);
            return new Tuple<double, double>(xpt, ypt);
        }

        private Tuple<int, double> GetBlockCount(double wallHeight, double blkHt, double capOffset)
        {
            double trueWallHeight;
            // Truncation rounds the row count down: wall 2.05 m, cap offset 0 and 0.2 m blocks
            // give 10.25 → 10 rows. 10 × 0.2 = 2.0 is below 2.05, so the count becomes 11 and the
            // returned height is 2.2. The returned height never includes capOffset.
            int totalCount = (int)Math.Truncate((wallHeight + capOffset) / blkHt); //rounds down
            // Keep the rounded-down count when it already reaches the wall height; otherwise add
            // a row. For 2.0 m with 0.2 m blocks, 10 × 0.2 = 2.0 reaches it, so 10 rows are used.
            if (Routines.Routines.GTE((totalCount * blkHt) + capOffset, wallHeight))
            {
                trueWallHeight = totalCount * blkHt;
            }
            else
            {
                totalCount += 1; //rows only
                trueWallHeight = totalCount * blkHt;
            }
            return new Tuple<int, double>(totalCount, trueWallHeight);
        }
    }
}
