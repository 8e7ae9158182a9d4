/*
 * Sizes and lays out a gravity wall made of stacked concrete units. The constructor picks a design
 * engine from the section's design method. SystemLayout runs that engine, then for each stage
 * picks a unit for the stage's own row and swaps in deeper units until the engine's ballast check
 * passes. UpdateAvailableTBlocks and UpdateAvailableLBlocks write height-dependent concrete and
 * granular volumes into GlobalVar.BlocksAvailable, and the rows copy these values when a unit is
 * swapped in. CreateLayoutBlocks fills a GravixStackCodeRecord and passes it by reference to
 * CreateStackCode, which builds a comma-separated code for one column from the top down to the
 * base.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using AnalysisLibrary;
using AnalysisLibrary.Routines;
using SystemsLibrary;

namespace SystemsLibrary
{
	/// <summary>
	/// Wall system whose design engine is held in Design. Most steps return early or do nothing
	/// when Design is null.
	/// </summary>
	public class GravixSystem : BlockSystem
	{
		/// <summary>
		/// Builds the design engine that SystemLayout, AdjustForMinLH and NewCalcMethod later
		/// drive. GlobalVar.Gravity is set whichever method is chosen.
		/// </summary>
		public GravixSystem(Section section)
		{
			// Design stays null when the design method is none of the two handled here.
			// AdjustForMinLH and NewCalcMethod then return without changing anything.
			Design = null;
			GlobalVar.Gravity = true;
			if (section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
            {
				Design = new GravityNCMA97Gravix(section);
			}
            else if (section.DesignMethod == TDesignMethod.LRFD_9th_Ed_App_B)
			{
				// LRFD seismic and seismic ASD both stand for this method and its Appendix B class.
				Design = new Gravity_LRFD_9th_Ed_App_B_Gravix(section);
			}
			GravixSystemRoutines.InitLines();
        }
        /// <summary>
        /// Scans GlobalVar.BlocksAvailable in list order and returns a new Row built from the first
        /// unit whose type starts with code and whose Depth_M is at least depth. The row's Blocks
        /// list holds a WallBlocks copy of that unit, and the row's Depth_M is taken from it.
        /// Returns null when no unit matches. For example, code "F" and depth 0.3 pick the first
        /// F-type unit at least 0.3 deep.
        /// </summary>
        private Row FindBlock(string code, double depth)
		{
			int i;
			string typePrefix;

			i = code.Length;
			foreach (BlockRec br in GlobalVar.BlocksAvailable)
			{
				// The type is cut to the length of code, so only the leading characters are
				// compared.
				typePrefix = br.Blktype.Substring(0, i);
				if (code == typePrefix)
				{
					if (br.Depth_M >= depth)
					{
						Row row = new Row(br);
						row.Blocks = new List<BlockRec>();
						row.Blocks.Add(new WallBlocks(br));
						row.Depth_M = br.Depth_M;
						return row;
					}
				}
			}

			return null;
		}

        /// <summary>
        /// Recomputes, at the given height, the concrete and granular volumes and centres of
        /// gravity of every unit whose type starts with T and whose second letter is not B. Custom1
        /// holds up to five comma-separated numbers: total area in square inches, then a height
        /// adjustment and three widths in inches. Missing trailing fields count as zero, and a
        /// field that is not a number makes double.Parse throw. Returns the index of the last unit
        /// updated, or -1 when none matched.
        /// </summary>
        public int UpdateAvailableTBlocks(double height)
        {
            int topindex = -1;
            for (int i = 0; i < GlobalVar.BlocksAvailable.Count; i++)
            {
                WallBlocks wb = GlobalVar.BlocksAvailable[i];
                if (wb.Blktype[0] == 'T' && wb.Blktype[1] != 'B')
                {
                    double depth = wb.Depth_M;
                    topindex = i;
                    string[] customValues = wb.Custom1.Split(',');
                    // ft2_mt2() converts from square feet to square metres, so the value is divided by 144.0 first.
                    double total_area = customValues.Length >= 1 ? Util.ft2_mt2(double.Parse(customValues[0]) / 144.0) : 0.0;
                    // Inches are divided by 12 to get feet, then converted to metres. The same
                    // conversion is used for the three widths below.
                    double height_adj = customValues.Length >= 2 ? Util.ft_mt(double.Parse(customValues[1]) / 12.0) : 0.0;
                    double widthT = customValues.Length >= 3 ? Util.ft_mt(double.Parse(customValues[2]) / 12.0) : 0.0;
                    double widthT2 = customValues.Length >= 4 ? Util.ft_mt(double.Parse(customValues[3]) / 12.0) : 0.0;
                    double wid3 = customValues.Length >= 5 ? Util.ft_mt(double.Parse(customValues[4]) / 12.0) : 0.0;
                    // hgt_blocky is the part of the unit depth above height_adj.
                    double hgt_blocky = depth - height_adj;
                    // pitch is the unit width plus the spacing gap, which is converted from inches
                    // to metres. The areas below are divided by it.
                    double pitch = wb.Width_M + Util.ft_mt(Util.in_ft(GlobalVar.SpacingGap));
                    // pitch cancels out of this expression, so vol_blockx is simply depth *
                    // height.
                    double vol_blockx = pitch * depth * height / pitch;
                    double area = total_area * height / pitch;
                    // area_avg uses the mean of widthT2 and wid3, times widthT and hgt_blocky,
                    // over pitch.
                    double area_avg = (widthT2 + wid3) / 2 * widthT * hgt_blocky / pitch;
                    // The area part acts at half of height_adj, and the block part at the middle
                    // of hgt_blocky measured above height_adj.
                    double MomSurch = area * wb.Density_M * (height_adj / 2);
                    double MomBlock = area_avg * wb.Density_M * (hgt_blocky / 2 + height_adj);
                    double WtBlock = (area + area_avg) * wb.Density_M;
                    // CGX is the weighted mean of the two lever arms. For example, area 1,
                    // area_avg 1, height_adj 0.2 and hgt_blocky 0.6 give (0.1 + 0.5) / 2 = 0.3,
                    // whatever the density. When both areas are zero, the division is 0/0 and
                    // gives NaN.
                    double CGX = (MomSurch + MomBlock) / WtBlock;
                    wb.Height_M = height;
                    wb.Concrete_Vol = area + area_avg;
                    wb.Concrete_CG = new PointF((float)CGX, 0F);
                    // Granular volume is what remains of the gross volume after the concrete. It
                    // goes negative if the concrete areas are larger than depth * height.
                    wb.Granular_V = vol_blockx - (area + area_avg);
                    // The granular centre sits at the same lever arm as the block part of the
                    // concrete.
                    wb.Granular_CG = new PointF((float)(hgt_blocky / 2 + height_adj), 0F);
                }
            }
            return topindex;
        }

		/// <summary>
		/// Does the same work as UpdateAvailableTBlocks for every unit whose type starts with L,
		/// with a third concrete part of (height - widthT) * widthT2 * hgt_blocky / pitch. Returns
		/// the index of the last L unit, or -1 when there is none.
		/// </summary>
		public int UpdateAvailableLBlocks(double height)
        {
            int topindex = -1;
            for (int i = 0; i < GlobalVar.BlocksAvailable.Count; i++)
            {
                WallBlocks wb = GlobalVar.BlocksAvailable[i];
                if (wb.Blktype[0] == 'L')
                {
                    double depth = wb.Depth_M;
                    topindex = i;
                    string[] customValues = wb.Custom1.Split(',');
                    // ft2_mt2() converts from square feet to square metres, so the value is divided by 144.0 first.
                    double total_area = customValues.Length >= 1 ? Util.ft2_mt2(double.Parse(customValues[0]) / 144.0) : 0.0;
                    double height_adj = customValues.Length >= 2 ? Util.ft_mt(double.Parse(customValues[1]) / 12.0) : 0.0;
                    double widthT = customValues.Length >= 3 ? Util.ft_mt(double.Parse(customValues[2]) / 12.0) : 0.0;
                    double widthT2 = customValues.Length >= 4 ? Util.ft_mt(double.Parse(customValues[3]) / 12.0) : 0.0;
                    double wid3 = customValues.Length >= 5 ? Util.ft_mt(double.Parse(customValues[4]) / 12.0) : 0.0;
                    double hgt_blocky = depth - height_adj;
                    double pitch = wb.Width_M + Util.ft_mt(Util.in_ft(GlobalVar.SpacingGap));
                    double vol_blockx = pitch * depth * height / pitch;
                    double area = total_area * height / pitch;
                    double area_avg = (widthT2 + wid3) / 2 * widthT * hgt_blocky / pitch;
                    double MomSurch = area * wb.Density_M * (height_adj / 2);
                    double MomBlock = area_avg * wb.Density_M * (hgt_blocky / 2 + height_adj);
                    // The third part uses the same lever arm as the block part. Its size turns
                    // negative when height is less than widthT.
                    double MomBlock2 = ((height - widthT) * widthT2 * hgt_blocky / pitch) * wb.Density_M * (hgt_blocky / 2 + height_adj);
                    double WtBlock = (area + area_avg + ((height - widthT) * widthT2 * hgt_blocky / pitch)) * wb.Density_M;
                    double CGX = (MomSurch + MomBlock + MomBlock2) / WtBlock;
                    wb.Height_M = height;
                    // The third part is added to the concrete volume and weight, and it is taken
                    // off the granular volume two lines below.
                    wb.Concrete_Vol = area + area_avg + ((height - widthT) * widthT2 * hgt_blocky / pitch);
                    wb.Concrete_CG = new PointF((float)CGX, 0F);
                    wb.Granular_V = vol_blockx - (area + area_avg + ((height - widthT) * widthT2 * hgt_blocky / pitch));
                    wb.Granular_CG = new PointF((float)(hgt_blocky / 2 + height_adj), 0F);
                }
            }
            return topindex;
        }

        /// <summary>
        /// Swaps the unit of row k in stage k for a list entry chosen by prefix and minimum depth,
        /// and returns that entry's index so NewCalcMethod can continue from it. When Design is
        /// null it returns 0 and changes nothing.
        /// </summary>
        private int AdjustForMinLH(string prefix, int k, Row newRow, double designHt, double mindepth)
        {
            if (Design == null)
            {
                return 0;
            }
            // The old unit's origin is saved so the replacement can be put at the same place.
            PointF origin = Design.Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin;
            int i = 0;
            // The search starts at the first unit whose first letter is prefix and whose depth
            // reaches mindepth. If none matches, i stays 0.
            for (int j = 0; j < GlobalVar.BlocksAvailable.Count; j++)
            {
                // Only the first letter is compared, so prefix is expected to be one character.
                if (GlobalVar.BlocksAvailable[j].Blktype.Substring(0, 1) == prefix && GlobalVar.BlocksAvailable[j].Depth_M >= mindepth)
                {
                    i = j;
                    break;
                }
            }
            // The ratio is the found row's length over the design height. For example, 1.2 over
            // 3.0 gives 0.4, which sends the search onward when MinLh is 0.5.
            if (newRow.Length / designHt < GlobalVar.Preferences.MinLh)
            {
                // The walk moves forward through entries of the same prefix. When an entry's depth
                // equals the current row length, it keeps advancing while depth over designHt is
                // still below MinLh. It stops at a change of prefix or at the last list entry.
                for (; i < GlobalVar.BlocksAvailable.Count - 1; i++)
                {
                    WallBlocks block = GlobalVar.BlocksAvailable[i];
                    if (block.Blktype.Substring(0, 1) != prefix)
                    {
                        break;
                    }
                    if (block.Depth_M == Design.Section.WallStructures[k].WallRows[k].Length)
                    {
                        block = GlobalVar.BlocksAvailable[i];
                        if (block.Blktype.Substring(0, 1) != prefix)
                        {
                            break;
                        }
                        if (block.Depth_M / designHt < GlobalVar.Preferences.MinLh)
                        {
                            while (block.Blktype.Substring(0, 1) == prefix && block.Depth_M / designHt < GlobalVar.Preferences.MinLh
                                   && i < GlobalVar.BlocksAvailable.Count - 1)
                            {
                                i++;
                                block = GlobalVar.BlocksAvailable[i];
                            }
                        }
                        break;
                    }
                    if (i >= GlobalVar.BlocksAvailable.Count - 1)
                    {
                        break;
                    }
                }
            }

            // Length and Density_M are treated as running totals over the row's units here, so the
            // old unit's values come off before it is removed, and the new unit's values go on
            // after it is added.
            Design.Section.WallStructures[k].WallRows[k].Length -= Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
            Design.Section.WallStructures[k].WallRows[k].Density_M -= Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
            Design.Section.WallStructures[k].WallRows[k].Blocks.Remove(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
            Design.Section.WallStructures[k].WallRows[k].Blocks.Add(new WallBlocks(GlobalVar.BlocksAvailable[i]));
            Design.Section.WallStructures[k].WallRows[k].BlockName = GlobalVar.BlocksAvailable[i].BlockName;
            Design.Section.WallStructures[k].WallRows[k].Length += Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
            Design.Section.WallStructures[k].WallRows[k].Density_M += Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
            Design.Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin = origin;
            Design.Section.WallStructures[k].WallRows[k].CopyBlock(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
            Design.Section.WallStructures[k].WallRows[k].Granular_V = Design.Section.WallStructures[k].WallRows[k].Blocks[0].Granular_V;

            return i;
        }

        /// <summary>
        /// Appends code to the comma-separated stack code. If the index is non-negative and layouts
        /// are being collected, it also records a layout at LeftX and thisy, and it draws the block
        /// through drawcallback when one is given. The baseblock argument is not used here.
        /// </summary>
        private void PlaceBlock(ref GravixStackCodeRecord gscr, string code, DrawGravixBlock drawcallback,
                                double thisy, double rotation, int index, bool baseblock)
        {
            // The first code has no leading comma. For example, "C" followed by "T001.50" gives
            // "C,T001.50".
            if (string.IsNullOrEmpty(gscr.StackCode))
            {
                gscr.StackCode += code;
            }
            else
            {
                gscr.StackCode += "," + code;
            }
            // A negative index, meaning the tag was not found, adds only the code.
            if (index >= 0)
            {
                BlockRec br = GlobalVar.BlocksAvailable[index];
                if (br != null)
                {
                    PointD pt = new PointD((float)gscr.LeftX, (float)thisy);
                    string blockname = br.DrawingName;
                    string blocklayer = br.LayerName;
                    BlockLabelType blocklabel = BlockLabelType.Normal;
                    if (gscr.BlockLayouts != null)
                    {
                        BlockLayout layout = new BlockLayout(br.Blktype, blockname, blocklayer, pt, blocklabel, code);
                        gscr.BlockLayouts.Add(layout);
                    }
                    if (drawcallback != null)
                    {
                        drawcallback(pt, rotation, blockname, blocklayer, 0.09f, gscr.Hashcode);
                    }
                }
            }
        }

        /// <summary>
        /// Brings both side heights into the range [halfBlock, blkheight] by taking off whole steps and
        /// then adding half-block steps. For example, with blkheight 12 and halfBlock 4, a height of 30
        /// becomes 6. The first argument is not used.
        /// </summary>
        private void GetLTHeight(ref GravixStackCodeRecord gscr, double blkheight, double halfBlock,
                                 bool first)
        {
            if (gscr.UseXFirst && gscr.First)
            {
                gscr.LeftSHeight -= blkheight * 1.5;
                gscr.RightSHeight -= blkheight * 1.5;
            }
            while (gscr.LeftSHeight > blkheight && gscr.RightSHeight > blkheight)
            {
                gscr.LeftSHeight -= blkheight;
                gscr.RightSHeight -= blkheight;
            }
            while (gscr.LeftSHeight < halfBlock || gscr.RightSHeight < halfBlock)
            {
                gscr.LeftSHeight += halfBlock;
                gscr.RightSHeight += halfBlock;
            }
        }

        /// <summary>
        /// Raises both side heights and the mean height by delta and returns delta. Callers use
        /// newy -= AdjustLTHeight(...), so newy + LeftSHeight stays equal to LeftYTop.
        /// </summary>
        private double AdjustLTHeight(ref GravixStackCodeRecord gscr, double delta)
        {
            gscr.LeftSHeight += delta;
            gscr.RightSHeight += delta;
            gscr.SHeight += delta;
            return delta;
        }

        /// <summary>
        /// Builds the stack code for one column, working from the top down. It places a C cap when
        /// the top unit is not TopLevel, then a T or L unit spanning from its own position to the
        /// top, then H, X and F units down to MinBase. Along the way it updates Bottom, First,
        /// PrevY, LastY, SHeight and DesignHeight in gscr, which carry over to a later call for the
        /// next column. With both callbacks null, only the code and these fields are produced.
        /// </summary>
        public void CreateStackCode(ref GravixStackCodeRecord gscr, CreateGravixLTBlock createcallback,
                                    DrawGravixBlock drawcallback)
        {
            // Heights are snapped in these steps. For example, BlockHeight 8 gives 4 and 12.
            double halfBlock = gscr.BlockHeight / 2.0;
            double blockAndHalf = gscr.BlockHeight * 1.5;
            string stackEntry = "";
            double newy = 0.0;
            gscr.StackCode = "";
            gscr.DesignHeight = 0.0;
            gscr.LeftSHeight = 0.0;
            gscr.RightSHeight = 0.0;
            List<LineD> lines = new List<LineD>();
            bool halfBlockFirst = false;
            bool justplaced = false;
            // With a plain top level, each top is raised to at least half a block.
            if (gscr.TopBlock == GravixTopBlockType.TopLevel)
            {
                if (Routines.LTE(gscr.LeftYTop, halfBlock))
                {
                    gscr.LeftYTop = halfBlock;
                }
                if (Routines.LTE(gscr.RightYTop, halfBlock))
                {
                    gscr.RightYTop = halfBlock;
                }
            }
            else
            {
                // With a cap unit, a top below 1.5 blocks is snapped to exactly one block or 1.5
                // blocks. With BlockHeight 8, a top of 7 becomes 8 and a top of 10 becomes 12.
                if (Routines.LT(gscr.LeftYTop, blockAndHalf))
                {
                    if (Routines.LTE(gscr.LeftYTop, gscr.BlockHeight))
                    {
                        gscr.LeftYTop = gscr.BlockHeight;
                    }
                    else
                    {
                        gscr.LeftYTop = blockAndHalf;
                    }
                }
                if (Routines.LT(gscr.RightYTop, blockAndHalf))
                {
                    if (Routines.LTE(gscr.RightYTop, gscr.BlockHeight))
                    {
                        gscr.RightYTop = gscr.BlockHeight;
                    }
                    else
                    {
                        gscr.RightYTop = blockAndHalf;
                    }
                }
                // Both tops are lowered by the part of the cap below its exposed face, so the T or
                // L unit ends under the cap.
                gscr.LeftYTop -= gscr.TopBlockOffset;
                gscr.RightYTop -= gscr.TopBlockOffset;
                // The cap is rotated to the slope between the two tops across the column width.
                // That rotation is written onto its layout entry as well.
                double angle = Math.Atan2(gscr.RightYTop - gscr.LeftYTop, gscr.RightX - gscr.LeftX);
                PlaceBlock(ref gscr, "C", drawcallback, gscr.LeftYTop, angle, GravixSystemRoutines.Tags.C00, false);
                if (gscr.BlockLayouts != null)
                {
                    gscr.BlockLayouts[gscr.BlockLayouts.Count - 1].Rotation = angle;
                }
                gscr.LastY = gscr.LeftYTop;
                // DesignHeight starts at the cap offset, and the heights of the units below are
                // added to it.
                gscr.DesignHeight = gscr.TopBlockOffset;
                // When both tops are within 1.5 blocks of Bottom, justplaced makes the later
                // branch step Bottom in half blocks instead of whole blocks.
                if (gscr.LeftYTop - gscr.Bottom < blockAndHalf && gscr.RightYTop - gscr.Bottom < blockAndHalf)
                {
                    justplaced = true;
                }
            }
            if (gscr.First)
            {
                // Clearing First sends later calls for the next columns into the other branches.
                gscr.First = false;
                // setup our desired min base height
                gscr.Bottom = gscr.MinBase - gscr.VerticalOffset;
                gscr.LeftSHeight = gscr.LeftYTop - gscr.Bottom;
                gscr.RightSHeight = gscr.RightYTop - gscr.Bottom;
                // setup our transitional height to the next block 
                if (gscr.XBlockWall)
                {
                    // With BlockHeight 8, both tops at 40 and Bottom 0, side heights run 40, 28,
                    // 16, 4 and stay at 4, because 4 is not below the half block. newy then
                    // becomes 36.
                    GetLTHeight(ref gscr, blockAndHalf, halfBlock, true);
                }
                else
                {
                    GetLTHeight(ref gscr, blockAndHalf, halfBlock, true);
                }
                // setup the new Y Position of the LT block which lays on the base course
                newy = gscr.LeftYTop - gscr.LeftSHeight;
                gscr.PrevY = newy;
            }
            else if (gscr.XBlockWall)
            {
                // These two loops keep Bottom on its block grid and leave it at or below MinBase,
                // but less than one block below it.
                while (gscr.Bottom < gscr.MinBase)
                {
                    gscr.Bottom += gscr.BlockHeight;
                }
                while (gscr.Bottom > gscr.MinBase)
                {
                    gscr.Bottom -= gscr.BlockHeight;
                }
                gscr.LeftSHeight = gscr.LeftYTop - gscr.Bottom;
                gscr.RightSHeight = gscr.RightYTop - gscr.Bottom;
                GetLTHeight(ref gscr, gscr.BlockHeight, halfBlock, false);
                newy = gscr.LeftYTop - gscr.LeftSHeight;
            }
            else
            {
                // This path uses the same snapping as above but in half-block steps. If both side
                // heights are then under half a block, Bottom drops one more half block.
                if (justplaced)
                {
                    while (gscr.Bottom < gscr.MinBase)
                    {
                        gscr.Bottom += halfBlock;
                    }
                    while (gscr.Bottom > gscr.MinBase)
                    {
                        gscr.Bottom -= halfBlock;
                    }
                    gscr.LeftSHeight = gscr.LeftYTop - gscr.Bottom;
                    gscr.RightSHeight = gscr.RightYTop - gscr.Bottom;
                    if (gscr.LeftSHeight < halfBlock && gscr.RightSHeight < halfBlock)
                    {
                        gscr.Bottom -= halfBlock;
                        gscr.LeftSHeight = gscr.LeftYTop - gscr.Bottom;
                        gscr.RightSHeight = gscr.RightYTop - gscr.Bottom;
                    }
                }
                else
                {
                    while (gscr.Bottom < gscr.MinBase)
                    {
                        gscr.Bottom += gscr.BlockHeight;
                    }
                    while (gscr.Bottom > gscr.MinBase)
                    {
                        gscr.Bottom -= gscr.BlockHeight;
                    }
                    gscr.LeftSHeight = gscr.LeftYTop - gscr.Bottom;
                    gscr.RightSHeight = gscr.RightYTop - gscr.Bottom;
                    GetLTHeight(ref gscr, gscr.BlockHeight, halfBlock, false);
                }
                newy = gscr.LeftYTop - gscr.LeftSHeight;
                if (!justplaced)
                {
                    // The previous column's position is compared with this one in half blocks. A
                    // difference of exactly one half block moves newy to match PrevY. For example,
                    // PrevY 20, newy 16 and halfBlock 4 give i = 1, so newy becomes 20.
                    int i = (int)Math.Round((gscr.PrevY - newy) / halfBlock);
                    if (i == 1)
                    {
                        newy += halfBlock;
                        gscr.LeftSHeight -= halfBlock;
                        gscr.RightSHeight -= halfBlock;
                    }
                    if (i == -1)
                    {
                        newy -= halfBlock;
                        gscr.LeftSHeight += halfBlock;
                        gscr.RightSHeight += halfBlock;
                    }
                }
                justplaced = false;
            }
            // Walls without X units keep each side height above half a block and at most 1.5
            // blocks by moving newy by one whole block. The low check runs first, then the high
            // check.
            if (!gscr.XBlockWall)
            {
                if (Routines.LTE(gscr.LeftSHeight, halfBlock) || Routines.LTE(gscr.RightSHeight, halfBlock))
                {
                    //Adjust down to slightly over half block height
                    newy -= gscr.BlockHeight;
                    gscr.LeftSHeight += gscr.BlockHeight;
                    gscr.RightSHeight += gscr.BlockHeight;
                }
                if (Routines.GT(gscr.LeftSHeight, blockAndHalf) || Routines.GT(gscr.RightSHeight, blockAndHalf))
                {
                    //Adjust up to slightly under 1.5 blocks height
                    newy += gscr.BlockHeight;
                    gscr.LeftSHeight -= gscr.BlockHeight;
                    gscr.RightSHeight -= gscr.BlockHeight;
                }
                // PrevY is saved for the next call's half-block comparison.
                gscr.PrevY = newy;
            }
            // Units are added only while a top is above MinBase. Otherwise the column gets at most
            // its cap.
            if (Routines.GT(gscr.LeftYTop, gscr.MinBase) || Routines.GT(gscr.RightYTop, gscr.MinBase))
            {
                gscr.SHeight = (gscr.LeftSHeight + gscr.RightSHeight) / 2.0;
                // Under a plain top level, a mean height below half a block is lowered by half a
                // block when an H unit exists, and then an H goes first below. Without an H unit,
                // it is lowered by a whole block.
                if (gscr.TopBlock == GravixTopBlockType.TopLevel && gscr.SHeight < halfBlock)
                {
                    if (GravixSystemRoutines.Tags.H00 >= 0)
                    {
                        halfBlockFirst = true;
                        newy -= AdjustLTHeight(ref gscr, halfBlock);
                    }
                    else
                    {
                        newy -= AdjustLTHeight(ref gscr, gscr.BlockHeight);
                    }
                }
                else if (gscr.LeftSHeight < halfBlock || gscr.RightSHeight < halfBlock)
                {
                    if (GravixSystemRoutines.Tags.H00 >= 0)
                    {
                        halfBlockFirst = true;
                        newy -= AdjustLTHeight(ref gscr, halfBlock);
                    }
                }

                string hashcode;
                if (gscr.TopBlock == GravixTopBlockType.TopLevel)
                {
                    // The stack entry is the prefix plus the mean height, scaled by 1/12 when in
                    // inches or by 1/1000 when in millimetres. For example, SHeight 18 in gives
                    // T001.50. The hashcode names the T or L unit made for this column.
                    hashcode = "T" + (gscr.Index + 1).ToString("000");
                    if (gscr.Inches)
                    {
                        stackEntry = "T" + (gscr.SHeight / 12.0).ToString("000.00");
                    }
                    else if (gscr.Millimeters)
                    {
                        stackEntry = "T" + (gscr.SHeight / Util.mttomm).ToString("000.00");
                    }
                    else
                    {
                        stackEntry = "T" + gscr.SHeight.ToString("000.00");
                    }
                }
                else
                {
                    hashcode = "L" + (gscr.Index + 1).ToString("000");
                    if (gscr.Inches)
                    {
                        stackEntry = "L" + (gscr.SHeight / 12.0).ToString("000.00");
                    }
                    else if (gscr.Millimeters)
                    {
                        stackEntry = "L" + (gscr.SHeight / Util.mttomm).ToString("000.00");
                    }
                    else
                    {
                        stackEntry = "L" + gscr.SHeight.ToString("000.00");
                    }
                }
                // The T or L unit is made for this column's heights and drawn under the hashcode,
                // only when both callbacks are given.
                if (createcallback != null && drawcallback != null)
                {
                    GravixSystemRoutines.AddStem(ref lines, gscr.BlockWidth, gscr.LeftSHeight, gscr.RightSHeight, gscr.TopBlock == GravixTopBlockType.TopLevel);
                    createcallback(hashcode, "_BlockTop", gscr.BlockWidth, gscr.LeftSHeight, gscr.RightSHeight, lines, null);
                    drawcallback(new PointD((float)gscr.LeftX, (float)newy), 0.0, hashcode, "_BlockTop", 0.09f, gscr.Hashcode);
                }
                // The stack entry is added without a draw callback, because the unit was already
                // drawn above under its hashcode.
                if (gscr.TopBlock == GravixTopBlockType.TopLevel)
                {
                    PlaceBlock(ref gscr, stackEntry, null, newy, 0.0, GravixSystemRoutines.Tags.T00, false);
                }
                else
                {
                    PlaceBlock(ref gscr, stackEntry, null, newy, 0.0, GravixSystemRoutines.Tags.L00, false);
                }
                // The side heights are kept on the T or L unit's layout entry.
                if (gscr.BlockLayouts != null)
                {
                    gscr.BlockLayouts[gscr.BlockLayouts.Count - 1].LeftHeight = gscr.LeftSHeight;
                    gscr.BlockLayouts[gscr.BlockLayouts.Count - 1].RightHeight = gscr.RightSHeight;
                }
                gscr.LastY = newy;
                gscr.DesignHeight += gscr.SHeight;
                if (newy > gscr.MinBase)
                {
                    // The span from newy down to MinBase is counted in half blocks and rounded up
                    // when the remainder exceeds 0.001. With halfBlock 4, a span of 20 gives 5 and
                    // a span of 22 gives 6.
                    int i = (int)Math.Truncate((newy - gscr.MinBase) / halfBlock);
                    if (Math.Abs((newy - gscr.MinBase) % halfBlock) > 0.001)
                    {
                        i++;
                    }
                    // Each pass takes units off the count: F covers 2 half blocks, X covers 3 and
                    // H covers 1. For example, 5 gives F then X, 6 gives F, F, F, and with X walls
                    // 7 gives X, F, F.
                    while (i > 0)
                    {
                        if (halfBlockFirst)
                        {
                            // After a leading H shift, a count of 1 ends with one H. A count above
                            // 3 places an H first and drops one. The flag is cleared either way,
                            // so this happens only once.
                            if (i == 1)
                            {
                                newy -= halfBlock;
                                PlaceBlock(ref gscr, "H", drawcallback, newy, 0.0, GravixSystemRoutines.Tags.H00, true);
                                gscr.DesignHeight += halfBlock;
                                gscr.LastY = newy;
                                break;
                            }
                            if (i > 3)
                            {
                                newy -= halfBlock;
                                PlaceBlock(ref gscr, "H", drawcallback, newy, 0.0, GravixSystemRoutines.Tags.H00, false);
                                gscr.DesignHeight += halfBlock;
                                gscr.LastY = newy;
                                i--;
                            }
                            halfBlockFirst = false;
                        }
                        if (i == 3)
                        {
                            newy -= gscr.BlockHeight + halfBlock;
                            PlaceBlock(ref gscr, "X", drawcallback, newy, 0.0, GravixSystemRoutines.Tags.X00, true);
                            gscr.DesignHeight += gscr.BlockHeight + halfBlock;
                            gscr.LastY = newy;
                            break;
                        }
                        // A count of 1 with no H unit falls through to an F, a full block, so the
                        // stack ends half a block below MinBase.
                        if (i == 1 && GravixSystemRoutines.Tags.H00 >= 0)
                        {
                            newy -= halfBlock;
                            PlaceBlock(ref gscr, "H", drawcallback, newy, 0.0, GravixSystemRoutines.Tags.H00, true);
                            // BlockHeight - halfBlock equals halfBlock, so DesignHeight grows by
                            // half a block.
                            gscr.DesignHeight += gscr.BlockHeight - halfBlock;
                            gscr.LastY = newy;
                            break;
                        }
                        if (i <= 2)
                        {
                            newy -= gscr.BlockHeight;
                            PlaceBlock(ref gscr, "F", drawcallback, newy, 0.0, GravixSystemRoutines.Tags.F00, true);
                            gscr.DesignHeight += gscr.BlockHeight;
                            gscr.LastY = newy;
                            break;
                        }
                        // In X-block walls, a count of 4 takes an F, leaving 2 for a closing F.
                        // Any other count above 4 takes an X.
                        if (gscr.XBlockWall)
                        {
                            if (i == 4)
                            {
                                newy -= gscr.BlockHeight;
                                PlaceBlock(ref gscr, "F", drawcallback, newy, 0.0, GravixSystemRoutines.Tags.F00, false);
                                gscr.DesignHeight += gscr.BlockHeight;
                                gscr.LastY = newy;
                                i -= 2;
                            }
                            else
                            {
                                newy -= gscr.BlockHeight + halfBlock;
                                PlaceBlock(ref gscr, "X", drawcallback, newy, 0.0, GravixSystemRoutines.Tags.X00, false);
                                gscr.DesignHeight += gscr.BlockHeight + halfBlock;
                                gscr.LastY = newy;
                                i -= 3;
                            }
                        }
                        else
                        {
                            newy -= gscr.BlockHeight;
                            PlaceBlock(ref gscr, "F", drawcallback, newy, 0.0, GravixSystemRoutines.Tags.F00, false);
                            gscr.DesignHeight += gscr.BlockHeight;
                            gscr.LastY = newy;
                            i -= 2;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The stack code of this system is built by CreateLayoutBlocks instead, so this returns an
        /// empty string.
        /// </summary>
        public override string SectionStackCode(double designht)
		{
			return "";
		}

		/// <summary>
		/// Sets up one level column one face block wide, with metric units and base level zero, and
		/// runs CreateStackCode with no callbacks. The code is stored in GlobalVar.StackCode and
		/// section.BlockStackCode. textHt and drawAll are not read here.
		/// </summary>
		public override void CreateLayoutBlocks(Section section, double textHt, bool drawAll)
		{
			GravixStackCodeRecord gscr = new GravixStackCodeRecord();

			gscr.Inches = false;
			gscr.Millimeters = false;
			gscr.BlockHeight = GlobalVar.FaceBlockHeight;
			gscr.BlockWidth = GlobalVar.FaceBlockWidth;
			gscr.VerticalOffset = 0.0D;
			gscr.UseXFirst = false;
			gscr.XBlockWall = false;
            // The kind of top unit is taken from the name of the first available unit. Names not
            // listed give TopLevel, and then no cap is placed.
            if (GlobalVar.BlocksAvailable[0].BlockName == "TB46")
				gscr.TopBlock = GravixTopBlockType.TB46;
			else if (GlobalVar.BlocksAvailable[0].BlockName == "TB45")
				gscr.TopBlock = GravixTopBlockType.TB45;
			else if (GlobalVar.BlocksAvailable[0].BlockName == "TB42")
				gscr.TopBlock = GravixTopBlockType.TB42;
			else if (GlobalVar.BlocksAvailable[0].BlockName == "TB36")
				gscr.TopBlock = GravixTopBlockType.TB36;
			else if (GlobalVar.BlocksAvailable[0].BlockName == "PP42")
				gscr.TopBlock = GravixTopBlockType.PP42;
			else if (GlobalVar.BlocksAvailable[0].BlockName == "E90")
				gscr.TopBlock = GravixTopBlockType.E90;
			else
				gscr.TopBlock = GravixTopBlockType.TopLevel;
			// The offset is the top unit's height less its exposed height, converted with
			// Util.ft_mt.
			gscr.TopBlockOffset = Util.ft_mt(GlobalVar.BlocksAvailable[0].Height_M - GlobalVar.BlocksAvailable[0].TopExpose);
			// setup some variables for block placments
			gscr.TopBlockHeight = Util.ft_mt(GlobalVar.BlocksAvailable[0].Height_M);
			gscr.First = true;
			gscr.Bottom = 0.0D;
			gscr.PrevY = 0.0D;
			gscr.LastY = 0.0D;
			gscr.StackCode = "";
			gscr.SHeight = 0.0D;
			gscr.DesignHeight = 0.0D;
			gscr.LeftSHeight = 0.0D;
			gscr.RightSHeight = 0.0D;
			gscr.LeftX = 0.0D;
			gscr.RightX = gscr.BlockWidth;
			// Both tops are set at the geometry height, so the column is level and the cap angle
			// is zero.
			gscr.LeftYTop = section.WallStructure.Geometry.Ht;
			gscr.RightYTop = gscr.LeftYTop;
			gscr.MinBase = 0.0D;
			gscr.DesignHeight = 0.0D;
			gscr.Index = 0;
			gscr.Hashcode = -1;
			// With no layout list, PlaceBlock records nothing and only appends codes.
			gscr.BlockLayouts = null;
			CreateStackCode(ref gscr, null, null);
			GlobalVar.StackCode = gscr.StackCode;
            try
            {
                section.BlockStackCode = gscr.StackCode;
            }
            catch (Exception e)
            {
                throw new Exception("Error: section.Design is null, " + e);
            }
		}

		/// <summary>
		/// Lays the wall out with the design engine. For a new design each stage k, from the top
		/// down, then gets the unit of its bottom row k: the top row a T unit (an L unit under a
		/// barrier), sized for the face block height, the rows below F units; each the unit that
		/// meets MinLh at the stage's design height, deepened until the stage passes. The row is
		/// carried into the later stages, and the last, full-height stage is left current.
		/// </summary>
		public override void SystemLayout(TCalcMode calc)
		{
			if (Design == null)
				return;
			Design.Layout(calc);
			if (calc != TCalcMode.cmNewCalc)
				return;
			// The volumes are refreshed at the face block height before any row copies a unit.
			UpdateAvailableTBlocks(GlobalVar.FaceBlockHeight);
			UpdateAvailableLBlocks(GlobalVar.FaceBlockHeight);
			// The top stage uses L units when the first available unit is a barrier, and T units
			// otherwise.
			string top = GravixSystemRoutines.IsBarrier(GlobalVar.BlocksAvailable[0].Blktype) ? "L" : "T";
			for (int k = 0; k < Design.Section.WallStructures.Count; k++)
			{
				string prefix = k == 0 ? top : "F";
				// The engine and the section are both pointed at stage k, so Calculate checks this
				// stage.
				Design.WallStructure = Design.Section.WallStructure = Design.Section.WallStructures[k];
				// The face block depth is the smallest unit depth allowed.
				Row newRow = FindBlock(prefix, GlobalVar.FaceBlocks[0].Depth_M);
				int blocki = AdjustForMinLH(prefix, k, newRow, Design.Section.WallStructures[k].Geometry.DesignHt, GlobalVar.FaceBlocks[0].Depth_M);
				NewCalcMethod(prefix, blocki, k, 0);
				// Every later stage shares this row object, so the chosen unit stays in place as
				// the stages below are sized.
				for (int m = k + 1; m < Design.Section.WallStructures.Count; m++)
					Design.Section.WallStructures[m].WallRows[k] = Design.Section.WallStructures[k].WallRows[k];
			}
		}

		/// <summary>
		/// Repeats the engine's ballast check on stage k. After each failure it moves row k to the
		/// next list entry when that entry has the same prefix, and otherwise puts the same unit
		/// back.
		/// </summary>
		private void NewCalcMethod(string prefix, int blocki, int k, int j)
		{
			double previousLength;

			if (Design == null)
				return;
			previousLength = 0.0;
			// previousLength is the length before the swap. When no deeper block exists, the same block is
			// put back and the length does not grow, which ends the loop.
			while (!Design.Calculate(TCalcMode.BallastCheck) && Design.Section.WallStructures[k].WallRows[k].Length > previousLength)
			{
				previousLength = Design.Section.WallStructures[k].WallRows[k].Length;
				PointF origin = Design.Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin;
				// Only the next list entry is tried, so deeper units are reached only while
				// entries of one prefix follow each other in the list.
				if (blocki < GlobalVar.BlocksAvailable.Count - 1 && GlobalVar.BlocksAvailable[blocki + 1].Blktype.Substring(0, 1) == prefix)
				{
					blocki++;
					Design.Section.WallStructures[k].WallRows[k].Length -= Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
					Design.Section.WallStructures[k].WallRows[k].Density_M -= Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
					Design.Section.WallStructures[k].WallRows[k].Blocks.Remove(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
					Design.Section.WallStructures[k].WallRows[k].Blocks.Add(new WallBlocks(GlobalVar.BlocksAvailable[blocki]));
					// Only this branch updates BlockName. The other branch keeps the unit, and its
					// name with it.
					Design.Section.WallStructures[k].WallRows[k].BlockName = GlobalVar.BlocksAvailable[blocki].BlockName;
					Design.Section.WallStructures[k].WallRows[k].Length += Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
					Design.Section.WallStructures[k].WallRows[k].Density_M += Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
				}
				else
				{
					Design.Section.WallStructures[k].WallRows[k].Length -= Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
					Design.Section.WallStructures[k].WallRows[k].Density_M -= Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
					Design.Section.WallStructures[k].WallRows[k].Blocks.Remove(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
					Design.Section.WallStructures[k].WallRows[k].Blocks.Add(new WallBlocks(GlobalVar.BlocksAvailable[blocki]));
					Design.Section.WallStructures[k].WallRows[k].Length += Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
					Design.Section.WallStructures[k].WallRows[k].Density_M += Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
				}
				// The saved origin, the copied unit data and its granular volume are applied after
				// either branch.
				Design.Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin = origin;
				Design.Section.WallStructures[k].WallRows[k].CopyBlock(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
				Design.Section.WallStructures[k].WallRows[k].Granular_V = Design.Section.WallStructures[k].WallRows[k].Blocks[0].Granular_V;
				j++;
			}
		}
	}
}
