/*
 * Builds comma-separated stack codes and block layouts for stacked retaining wall columns, and for
 * new gravity designs picks the face block of each lower stage. CreateStackCode walks a column
 * course by course from an aligned bottom, alternating spacer and block courses. It calls
 * PlaceBlock, which appends each code and, when a block tag is valid, records a BlockLayout and
 * calls the draw callback. SectionStackCode and CreateLayoutBlocks fill a
 * VELNONORStackedCodeRecord for one flat column and run CreateStackCode in analysis mode.
 * SystemLayout runs the design layout, then FindBlock, AdjustForMinLH and NewCalcMethod swap the
 * first block of each stage's row until the calculation passes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using AnalysisLibrary;
using AnalysisLibrary.Routines;
using static AnalysisLibrary.Routines.Routines;

namespace SystemsLibrary
{
    /// <summary>
    /// Holds no fields of its own; the methods work on the ref VELNONORStackedCodeRecord passed in,
    /// the inherited Design, and the static GlobalVar and VELNONORStackedRoutines state, including
    /// the Tags indices into GlobalVar.BlocksAvailable.
    /// </summary>
    public class VELNONORStackedSystem : BlockSystem
    {
        // =====================================================================
        // VELNONORStackedSystem - stack code generation and layout for VELNONOR
        // stacked retaining wall systems.
        // =====================================================================
        public VELNONORStackedSystem(Section section, bool gravity) : base(section, gravity)
        {
        }

        // -------------------------------------------------------------------------
        // FindBlock - find the first block whose type starts with code and is deep enough
        // -------------------------------------------------------------------------
        private Row FindBlock(string code, double depth)
        {
            // Scans GlobalVar.BlocksAvailable in list order and returns a new one-block Row for
            // the first match, or null when nothing qualifies, so callers must handle a null
            // result.
            int codeLen = code.Length;
            foreach (BlockRec br in GlobalVar.BlocksAvailable) {
                // A one-character code must also pass CheckForExtender for that character; longer
                // codes skip this check and match on prefix and depth alone.
                if (codeLen == 1 && !StackedSystemRoutines.CheckForExtender(br.Blktype, code[0])) continue;
                // Each Blktype must be at least as long as code, since Substring throws
                // ArgumentOutOfRangeException otherwise. Example: code "F" with depth 0.3 returns
                // the first extender whose type starts with F and whose Depth_M is at least 0.3.
                if (code == br.Blktype.Substring(0, codeLen) && br.Depth_M >= depth) {
                    Row rw = new Row(br);
                    rw.Blocks = new List<BlockRec>();
                    rw.Blocks.Add(new WallBlocks(br));
                    // The row depth equals the block depth because the row holds only this one
                    // block.
                    rw.Depth_M = br.Depth_M;
                    return rw;
                }
            }
            return null;
        }

        // -------------------------------------------------------------------------
        // AdjustForMinLH - shared logic for adjusting layout for min LH
        // -------------------------------------------------------------------------
        private int AdjustForMinLH(string prefix, int k, Row newRow, double designHt, double mindepth)
        {
            // Returns index 0 without touching any row when no design is loaded.
            if (Design == null) return 0;
            // The first block's origin is saved here so the replacement block can be given the
            // same position after the swap below.
            PointF origin = Design.Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin;
            // Stays 0 when no entry passes the search below, so the first list entry becomes the
            // fallback block.
            int newBlockIndex = 0;
            for (int i = 0; i < GlobalVar.BlocksAvailable.Count; i++) {
                BlockRec br = GlobalVar.BlocksAvailable[i];
                // First candidate: an extender of prefix whose first character equals prefix and
                // whose depth reaches mindepth. Because only one character is compared, a longer
                // prefix never matches.
                if (StackedSystemRoutines.CheckForExtender(br.Blktype, prefix[0]) &&
                    br.Blktype.Substring(0, 1) == prefix && br.Depth_M >= mindepth)
                { newBlockIndex = i; break; }
            }
            // A deeper block is sought only when the found row's length over the design height
            // falls below the MinLh preference. Example: Length 1.2 over designHt 3.0 gives 0.4,
            // below a MinLh of 0.6, so the search runs. newRow is read without a null check, so it
            // must be a found row.
            if (newRow.Length / designHt < GlobalVar.Preferences.MinLh) {
                // Walks forward through consecutive entries of the same prefix, stopping one short
                // of the list end, looking for the entry whose depth equals the current row
                // length.
                for (; newBlockIndex < GlobalVar.BlocksAvailable.Count - 1; newBlockIndex++) {
                    BlockRec br = GlobalVar.BlocksAvailable[newBlockIndex];
                    if (br.Blktype.Substring(0, 1) != prefix) break;
                    if (br.Depth_M == Design.Section.WallStructures[k].WallRows[k].Length) {
                        br = GlobalVar.BlocksAvailable[newBlockIndex];
                        if (br.Blktype.Substring(0, 1) != prefix) break;
                        // From that entry, steps to the next block while the depth ratio stays
                        // below MinLh and the next entry is still an extender of prefix. Example:
                        // depth 1.2 over 3.0 gives 0.4 < 0.6, so it moves on; a next depth of 1.8
                        // gives 0.6 and ends the climb.
                        if (br.Depth_M / designHt < GlobalVar.Preferences.MinLh) {
                            while (br.Blktype.Substring(0, 1) == prefix && br.Depth_M / designHt < GlobalVar.Preferences.MinLh) {
                                if (newBlockIndex >= GlobalVar.BlocksAvailable.Count - 1 ||
                                    !StackedSystemRoutines.CheckForExtender(GlobalVar.BlocksAvailable[newBlockIndex + 1].Blktype, prefix[0])) break;
                                newBlockIndex++;
                                br = GlobalVar.BlocksAvailable[newBlockIndex];
                            }
                        }
                        // Once the entry matching the row length is handled, the walk ends whether
                        // or not the climb moved.
                        break;
                    }
                    if (newBlockIndex >= GlobalVar.BlocksAvailable.Count - 1) break;
                }
            }
            // Swaps the row's first block. The old depth and density are taken off the row totals
            // before removal and the new block's added after, so Length and Density_M keep summing
            // the row's blocks.
            Design.Section.WallStructures[k].WallRows[k].Length -= Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
            Design.Section.WallStructures[k].WallRows[k].Density_M -= Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
            Design.Section.WallStructures[k].WallRows[k].Blocks.Remove(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
            // With a single-block row the appended block becomes Blocks[0], which the following
            // lines read for the totals, origin and granular value.
            Design.Section.WallStructures[k].WallRows[k].Blocks.Add(new WallBlocks(GlobalVar.BlocksAvailable[newBlockIndex]));
            Design.Section.WallStructures[k].WallRows[k].BlockName = GlobalVar.BlocksAvailable[newBlockIndex].BlockName;
            Design.Section.WallStructures[k].WallRows[k].Length += Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
            Design.Section.WallStructures[k].WallRows[k].Density_M += Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
            // Restores the saved origin, then CopyBlock and Granular_V refresh the row's data from
            // the new block.
            Design.Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin = origin;
            Design.Section.WallStructures[k].WallRows[k].CopyBlock(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
            Design.Section.WallStructures[k].WallRows[k].Granular_V = Design.Section.WallStructures[k].WallRows[k].Blocks[0].Granular_V;
            // The returned index is the starting point that NewCalcMethod steps onward from when
            // the calculation still fails.
            return newBlockIndex;
        }

        // -------------------------------------------------------------------------
        // Geometry helpers
        // -------------------------------------------------------------------------
        private bool CheckHalfVisibleBase(double lefty2, double lefty, double righty, double righty2, double thisy)
        {
            // True when the base elevations straddle thisy, with one side reaching above it and
            // the other below. Example: left bases 0 and 0, right bases 0.6 and 0.6 and thisy 0.3
            // give leftBelow and rightAbove, so true; all bases equal to thisy give false.
            bool leftAbove = lefty2 > thisy || lefty > thisy;
            bool leftBelow = lefty2 < thisy || lefty < thisy;
            bool rightAbove = righty > thisy || righty2 > thisy;
            bool rightBelow = righty2 < thisy || righty < thisy;
            return (leftAbove && rightBelow) || (leftBelow && rightAbove);
        }

        private string GetLayerName(SRWLayer layer, string given)
        {
            // A layer value not listed keeps the given name; End and Corner share the cap layer
            // name.
            string layerName = given;
            switch (layer) {
                case SRWLayer.Cap:    layerName = "_BlockCap";  break;
                case SRWLayer.Top:    layerName = "_BlockTop";  break;
                case SRWLayer.Wall:   layerName = "_BlockWall"; break;
                case SRWLayer.Base:   layerName = "_BlockBase"; break;
                case SRWLayer.Half:   layerName = "_BlockHalf"; break;
                case SRWLayer.End:    layerName = "_BlockCap";  break;
                case SRWLayer.Corner: layerName = "_BlockCap";  break;
            }
            return layerName;
        }

        // -------------------------------------------------------------------------
        // SetTopOption - scan available blocks for cap/half/full top types
        // -------------------------------------------------------------------------
        public void SetTopOption(ref VELNONORStackedTopOptionType topoption, ref double capheight, ref bool topfull, ref bool tophalf)
        {
            // Order matters: the first C00 or C0D entry ends the scan and clears both top flags,
            // even flags set by T00 or T0H entries earlier in the list.
            foreach (WallBlocks wb in GlobalVar.BlocksAvailable) {
                if (wb.Blktype == "C00" || wb.Blktype == "C0D") {
                    // Cap height goes through ConvertUnits_ft_in, the same conversion the callers
                    // apply to face block height and width.
                    capheight = Util.ConvertUnits_ft_in(wb.Height_M);
                    topoption = VELNONORStackedTopOptionType.TopCap;
                    topfull = false;
                    tophalf = false;
                    return;
                }
                // Without a cap entry, topoption keeps the caller's value and only the two flags
                // can change.
                if (wb.Blktype == "T00") topfull = true;
                if (wb.Blktype == "T0H") tophalf = true;
            }
        }

        // -------------------------------------------------------------------------
        // PlaceBlock - appends code, finds block tag, calls drawcallback, appends to layout list
        // -------------------------------------------------------------------------
        private void PlaceBlock(ref VELNONORStackedCodeRecord pscr, string code, DrawVELNONORStackedBlock drawcallback, double xoff, double thisy, int index, SRWLayer layer)
        {
            // The code is appended before the tag check, so a missing block tag still leaves its
            // code in the stack code, with no layout and no drawing.
            pscr.StackCode += "," + code;
            BlockLabelType rightCornerLabel = 0;
            // A negative index marks a block type that the Tags lookup did not find in the
            // available list.
            if (index >= 0) {
                WallBlocks blk = GlobalVar.BlocksAvailable[index];
                if (blk != null) {
                    // X is the column's left edge plus xoff; y is the course elevation passed in.
                    PointD position = new PointD((float)(pscr.LeftX + xoff), (float)thisy);
                    string blockName = blk.DrawingName;
                    string layerName = blk.LayerName;
                    BlockLabelType labelType = 0;
                    // The layer this placement should use. A label is substituted for it only when
                    // the block's own layer differs.
                    string requiredLayer = GetLayerName(layer, layerName);
                    // SwapCorners exchanges which of LeftCorner and RightCorner counts as the left
                    // outside-corner label.
                    BlockLabelType leftCornerLabel = GlobalVar.SwapCorners ? BlockLabelType.LeftCorner : BlockLabelType.RightCorner;
                    rightCornerLabel = GlobalVar.SwapCorners ? BlockLabelType.RightCorner : BlockLabelType.LeftCorner;
                    // The first matching label wins. Inside-corner labels keep their label type,
                    // outside-corner labels are recorded as Normal, and a plain label is taken
                    // only to move the block onto requiredLayer.
                    foreach (LabelOption label in blk.LabelOptions) {
                        if (pscr.InsideCornerLeft && label.LabelType == BlockLabelType.InsideCornerLeft) {
                            blockName = label.DrawingName; layerName = label.LayerName; labelType = label.LabelType; break;
                        }
                        if (pscr.InsideCornerRight && label.LabelType == BlockLabelType.InsideCornerRight) {
                            blockName = label.DrawingName; layerName = label.LayerName; labelType = label.LabelType; break;
                        }
                        if (pscr.OutsideCornerLeft && (label.LabelType == leftCornerLabel || label.LabelType == BlockLabelType.OutsideCornerLeft)) {
                            blockName = label.DrawingName; layerName = label.LayerName;
                            labelType = BlockLabelType.Normal; break;
                        }
                        if (pscr.OutsideCornerRight && (label.LabelType == rightCornerLabel || label.LabelType == BlockLabelType.OutsideCornerRight)) {
                            blockName = label.DrawingName; layerName = label.LayerName;
                            labelType = BlockLabelType.Normal; break;
                        }
                        if (layerName != requiredLayer && requiredLayer == label.LayerName) {
                            blockName = label.DrawingName; layerName = label.LayerName; break;
                        }
                    }
                    // BlockLayouts may be null, as SectionStackCode and CreateLayoutBlocks set it,
                    // and then only the stack code is collected.
                    if (pscr.BlockLayouts != null) {
                        BlockLayout bl = new BlockLayout(blk.Blktype, blockName, layerName, position, labelType, code);
                        // ColumnIndex and BlockIndex tie the layout back to its column and to its
                        // BlocksAvailable entry.
                        bl.ColumnIndex = pscr.Index;
                        bl.BlockIndex = index;
                        bl.StackCode = code;
                        pscr.BlockLayouts.Add(bl);
                    }
                    // The callback gets the drawing and layer names after any label substitution,
                    // not the block defaults.
                    if (drawcallback != null)
                        drawcallback(position, 0, blockName, layerName, 0.09f, 0);
                }
            }
        }

        public void PlaceLeftRightCap(ref VELNONORStackedCodeRecord pscr, string code, DrawVELNONORStackedBlock drawcallback, double xoff, double thisy)
        {
            // Prefers the CH0 block under the side code and falls back to C0D recorded as "C0D".
            // With neither tag nothing is placed and the stack code is unchanged. Codes other than
            // CHr and CHl do nothing.
            if (code == "CHr") {
                if (VELNONORStackedRoutines.Tags.CH0 >= 0)
                    PlaceBlock(ref pscr, "CHr", drawcallback, xoff, thisy, VELNONORStackedRoutines.Tags.CH0, SRWLayer.Cap);
                else if (VELNONORStackedRoutines.Tags.C0D >= 0)
                    PlaceBlock(ref pscr, "C0D", drawcallback, xoff, thisy, VELNONORStackedRoutines.Tags.C0D, SRWLayer.Cap);
            }
            if (code == "CHl") {
                if (VELNONORStackedRoutines.Tags.CH0 >= 0)
                    PlaceBlock(ref pscr, "CHl", drawcallback, xoff, thisy, VELNONORStackedRoutines.Tags.CH0, SRWLayer.Cap);
                else if (VELNONORStackedRoutines.Tags.C0D >= 0)
                    PlaceBlock(ref pscr, "C0D", drawcallback, xoff, thisy, VELNONORStackedRoutines.Tags.C0D, SRWLayer.Cap);
            }
        }

        // -------------------------------------------------------------------------
        // CreateStackCode - core algorithm
        // -------------------------------------------------------------------------
        public void CreateStackCode(ref VELNONORStackedCodeRecord pscr, DrawVELNONORStackedBlock drawcallback, bool analysis)
        {
            // In analysis mode spacer courses are written as F, otherwise as -, which the final
            // SHeight adjustment checks for.
            string space = analysis ? "F" : "-";
            double blockHeight = pscr.BlockHeight;
            double halfheight = pscr.BlockHeight / 2.0;
            double capheight = pscr.CapBlockHeight;
            double bottom = 0;
            double topLimit;
            double checky = 0;
            bool spacer = pscr.Spacer;
            bool allok = true;
            bool dohalftop = false, dofulltop = false, dolefttop = false, dorighttop = false;
            bool notop = false, firstCourse = true;
            // Starts true only for cap tops; the final cap step clears it when no top reaches the
            // cap line.
            bool havetopblock = (pscr.TopOption == VELNONORStackedTopOptionType.TopCap);

            // The first column sets the bottom grid. The else branch reads Bottom, PrevY and
            // Spacer as the previous call left them, so columns must go through the same record in
            // order.
            if (pscr.First) {
                // Bottom ends at the highest level at or below MinBase that is VerticalOffset
                // shifted by whole block heights. Example: MinBase 0, offset 0.5 and height 0.667:
                // 0.5 is above 0, so one step down gives -0.167.
                pscr.Bottom = pscr.MinBase + pscr.VerticalOffset;
                while (pscr.Bottom < pscr.MinBase) pscr.Bottom += pscr.BlockHeight;
                while (pscr.Bottom > pscr.MinBase) pscr.Bottom -= pscr.BlockHeight;
                bottom = pscr.Bottom;
                pscr.LeftSHeight = pscr.LeftYTop - bottom;
                pscr.RightSHeight = pscr.RightYTop - bottom;
                // Courses are laid while checky stays at or below the highest of the three tops.
                double maxtop = Math.Max(Math.Max(pscr.LeftYTop, pscr.RightYTop), pscr.CenterYTop);
                checky = bottom;
                // PrevY keeps this column's bottom for the next column's parity check.
                pscr.PrevY = checky;
                pscr.TopStackY = checky;
                pscr.BottomStackY = checky;
                // Stored inverted so that a next column an even number of courses away starts in
                // the opposite state, which staggers the courses.
                pscr.Spacer = !spacer;
                // The stack code begins with the bottom elevation to two decimals, followed by one
                // entry per course.
                pscr.StackCode = checky.ToString("F2");
                pscr.DesignHeight = pscr.CenterYTop - bottom;
                // checky rises one block height every pass, so spacer and block courses alternate;
                // a spacer adds to TopStackY and SHeight just as a block does.
                while (checky <= maxtop) {
                    if (spacer) {
                        pscr.StackCode += "," + space;
                        pscr.TopStackY += blockHeight;
                        pscr.SHeight += blockHeight;
                        spacer = false;
                        // Spacer layouts have no block name, layer or position, only the space
                        // code as label and - as StackCode.
                        BlockLayout bl = new BlockLayout("-", "", "", null, 0, space);
                        bl.ColumnIndex = pscr.Index;
                        bl.StackCode = "-";
                        pscr.BlockLayouts?.Add(bl);
                    } else {
                        // An outside corner on the left shifts every block in this column half a
                        // block width to the right.
                        double xoff = pscr.OutsideCornerLeft ? pscr.BlockWidth / 2.0 : 0.0;
                        if (pscr.TopOption == VELNONORStackedTopOptionType.TopCap) {
                            // When both side tops are below the cap height above this course, a
                            // cap goes here and adds no height. The loop still continues upward.
                            if (pscr.LeftYTop < checky + capheight && pscr.RightYTop < checky + capheight)
                                PlaceLeftRightCap(ref pscr, "CHr", drawcallback, xoff, checky);
                            else {
                                // BH is used only on the loop's first pass and only when the BH0
                                // tag exists. firstCourse is cleared after every pass, so a first
                                // spacer course rules BH out.
                                if ((firstCourse && VELNONORStackedRoutines.Tags.BH0 >= 0))
                                    PlaceBlock(ref pscr, "BH", drawcallback, xoff, checky, VELNONORStackedRoutines.Tags.BH0, SRWLayer.Base);
                                else
                                    PlaceBlock(ref pscr, "FH", drawcallback, xoff, checky, VELNONORStackedRoutines.Tags.FH0, SRWLayer.Wall);
                                pscr.TopStackY += blockHeight; pscr.SHeight += blockHeight;
                            }
                        } else {
                            // A half top is tried before a full top; either ends the loop without
                            // advancing checky.
                            if (pscr.TopHalf && pscr.LeftYTop < checky + halfheight && pscr.RightYTop < checky + halfheight) {
                                PlaceBlock(ref pscr, "TH1", drawcallback, xoff, checky, VELNONORStackedRoutines.Tags.THH, SRWLayer.Top); break;
                            } else if (pscr.TopFull && pscr.LeftYTop < checky + blockHeight && pscr.RightYTop < checky + blockHeight) {
                                PlaceBlock(ref pscr, "TH2", drawcallback, xoff, checky, VELNONORStackedRoutines.Tags.TH0, SRWLayer.Top); break;
                            } else {
                                if (firstCourse && VELNONORStackedRoutines.Tags.BH0 >= 0)
                                    PlaceBlock(ref pscr, "BH", drawcallback, xoff, checky, VELNONORStackedRoutines.Tags.BH0, SRWLayer.Base);
                                else
                                    PlaceBlock(ref pscr, "FH", drawcallback, xoff, checky, VELNONORStackedRoutines.Tags.FH0, SRWLayer.Wall);
                                pscr.TopStackY += blockHeight; pscr.SHeight += blockHeight;
                            }
                        }
                        spacer = true;
                    }
                    checky += pscr.BlockHeight;
                    firstCourse = false;
                }
            } else {
                // test is Bottom moved onto the highest grid level at or below RightYBase2. Only
                // when that differs from Bottom is Bottom realigned to MinBase, counting each step
                // in ElevationIndex. Example: Bottom 0, height 0.667 and RightYBase2 0.667 give
                // test 0.667; with MinBase 0.667 Bottom rises once and ElevationIndex gains 1.
                double test = pscr.Bottom;
                while (test < pscr.RightYBase2) test += pscr.BlockHeight;
                while (test > pscr.RightYBase2) test -= pscr.BlockHeight;
                if (test != pscr.Bottom) {
                    while (pscr.Bottom < pscr.MinBase) { pscr.Bottom += pscr.BlockHeight; pscr.ElevationIndex++; }
                    while (pscr.Bottom > pscr.MinBase) { pscr.Bottom -= pscr.BlockHeight; pscr.ElevationIndex--; }
                }
                bottom = pscr.Bottom;
                pscr.LeftSHeight = pscr.LeftYTop - bottom;
                pscr.RightSHeight = pscr.RightYTop - bottom;
                double lefttop2, righttop2;
                // With a cap, the second tops also count toward the climb limit, so the stack can
                // rise to a higher neighbouring top; without one, only the side and center tops
                // count.
                if (pscr.TopOption == VELNONORStackedTopOptionType.TopCap) {
                    lefttop2 = Math.Max(pscr.LeftYTop, pscr.LeftYTop2);
                    righttop2 = Math.Max(pscr.RightYTop, pscr.RightYTop2);
                } else {
                    lefttop2 = pscr.LeftYTop; righttop2 = pscr.RightYTop;
                }
                double maxtop = Math.Max(Math.Max(lefttop2, righttop2), pscr.CenterYTop);
                // The parity of the course count between the previous column's bottom and this one
                // sets the start state; Math.Abs turns a negative remainder into 1. Example: PrevY
                // 0 and bottom -0.667 give -1, odd, so spacer is the opposite of the stored value.
                if (Math.Abs((int)Math.Round((pscr.PrevY - bottom) / pscr.BlockHeight) % 2) == 1)
                    spacer = !pscr.Spacer;
                else
                    spacer = pscr.Spacer;
                checky = bottom;
                pscr.PrevY = checky;
                pscr.TopStackY = checky;
                pscr.BottomStackY = checky;
                pscr.Spacer = !spacer;
                pscr.StackCode = checky.ToString("F2");
                pscr.DesignHeight = pscr.CenterYTop - bottom;
                firstCourse = true;
                while (checky <= maxtop) {
                    // Once any course sits where the bases straddle it, allok stays false for the
                    // rest of the column.
                    if (CheckHalfVisibleBase(pscr.LeftYBase2, pscr.LeftYBase, pscr.RightYBase, pscr.RightYBase2, checky)) allok = false;
                    notop = false; dohalftop = false; dofulltop = false;
                    if (pscr.TopOption == VELNONORStackedTopOptionType.TopCap) {
                        topLimit = checky + capheight;
                        // notop means a cap set on this course would reach all three tops, so no
                        // further block is needed. An outside corner also requires the opposite
                        // side's second top to be within reach.
                        notop = pscr.LeftYTop <= topLimit && pscr.CenterYTop <= topLimit && pscr.RightYTop <= topLimit;
                        if (pscr.OutsideCornerLeft) notop = notop && pscr.RightYTop2 <= topLimit;
                        if (pscr.OutsideCornerRight) notop = notop && pscr.LeftYTop2 <= topLimit;
                    } else {
                        topLimit = checky + blockHeight;
                        double halfLimit = checky + halfheight;
                        // A half top needs the half-height line to pass both side tops. A full top
                        // needs the full line to pass either side top while the center top stays
                        // below that line.
                        dohalftop = pscr.TopHalf && halfLimit > pscr.LeftYTop && halfLimit > pscr.RightYTop;
                        dofulltop = pscr.TopFull && (topLimit > pscr.LeftYTop || topLimit > pscr.RightYTop);
                        if (dofulltop && pscr.CenterYTop >= topLimit) dofulltop = false;
                    }
                    if (spacer) {
                        pscr.StackCode += "," + space;
                        pscr.TopStackY += blockHeight; pscr.SHeight += blockHeight;
                        // A spacer also clears allok and firstCourse, so only the course before the
                        // first spacer can take a base or BH block.
                        spacer = false; allok = false; firstCourse = false;
                        BlockLayout bl = new BlockLayout("-", "", "", null, 0, space);
                        bl.ColumnIndex = pscr.Index;
                        pscr.BlockLayouts?.Add(bl);
                    } else {
                        // The last column repeats the first column's rules, with no x offset and
                        // the left-side cap code.
                        if (pscr.Last) {
                            if (pscr.TopOption == VELNONORStackedTopOptionType.TopCap) {
                                if (pscr.LeftYTop < checky + capheight && pscr.RightYTop < checky + capheight)
                                    PlaceLeftRightCap(ref pscr, "CHl", drawcallback, 0.0, checky);
                                else {
                                    if (firstCourse && VELNONORStackedRoutines.Tags.BH0 >= 0)
                                        PlaceBlock(ref pscr, "BH", drawcallback, 0, checky, VELNONORStackedRoutines.Tags.BH0, SRWLayer.Base);
                                    else
                                        PlaceBlock(ref pscr, "FH", drawcallback, 0, checky, VELNONORStackedRoutines.Tags.FH0, SRWLayer.Wall);
                                    pscr.TopStackY += blockHeight; pscr.SHeight += blockHeight;
                                }
                            } else {
                                if (pscr.TopHalf && pscr.LeftYTop < checky + halfheight && pscr.RightYTop < checky + halfheight) {
                                    PlaceBlock(ref pscr, "TH1", drawcallback, 0, checky, VELNONORStackedRoutines.Tags.THH, SRWLayer.Top); break;
                                } else if (pscr.TopFull && pscr.LeftYTop < checky + blockHeight && pscr.RightYTop < checky + blockHeight) {
                                    PlaceBlock(ref pscr, "TH2", drawcallback, 0, checky, VELNONORStackedRoutines.Tags.TH0, SRWLayer.Top); break;
                                } else {
                                    if (firstCourse && VELNONORStackedRoutines.Tags.BH0 >= 0)
                                        PlaceBlock(ref pscr, "BH", drawcallback, 0, checky, VELNONORStackedRoutines.Tags.BH0, SRWLayer.Base);
                                    else
                                        PlaceBlock(ref pscr, "FH", drawcallback, 0, checky, VELNONORStackedRoutines.Tags.FH0, SRWLayer.Wall);
                                    pscr.TopStackY += blockHeight; pscr.SHeight += blockHeight;
                                }
                            }
                            // Here firstCourse is cleared after each block course; in the other
                            // columns it is cleared only by a spacer.
                            firstCourse = false;
                        } else if (allok) {
                            // topLimit holds the cap or full-block height limit set above for this
                            // course. With no cap, the stack finishes with a full top once it
                            // passes the highest top.
                            if (pscr.TopOption != VELNONORStackedTopOptionType.TopCap && topLimit > maxtop) {
                                // T2 adds to TopStackY only and leaves SHeight unchanged, unlike
                                // the other block courses.
                                PlaceBlock(ref pscr, "T2", drawcallback, 0, checky, VELNONORStackedRoutines.Tags.T00, SRWLayer.Top);
                                pscr.TopStackY += blockHeight;
                            } else {
                                // Base courses use B00 when it exists, else an F00 block placed on
                                // the base layer.
                                if (VELNONORStackedRoutines.Tags.B00 >= 0)
                                    PlaceBlock(ref pscr, "B", drawcallback, 0, checky, VELNONORStackedRoutines.Tags.B00, SRWLayer.Base);
                                else
                                    PlaceBlock(ref pscr, "F", drawcallback, 0, checky, VELNONORStackedRoutines.Tags.F00, SRWLayer.Base);
                                pscr.TopStackY += blockHeight; pscr.SHeight += blockHeight;
                            }
                        } else if (notop) { break; }
                        else {
                            // The remaining courses end the stack with a half or full top when one
                            // fits; otherwise they add a wall F block and continue.
                            if (dohalftop) { PlaceBlock(ref pscr, "T1", drawcallback, 0, checky, VELNONORStackedRoutines.Tags.T0H, SRWLayer.Top); break; }
                            else if (dofulltop) { PlaceBlock(ref pscr, "T2", drawcallback, 0, checky, VELNONORStackedRoutines.Tags.T00, SRWLayer.Top); break; }
                            else {
                                PlaceBlock(ref pscr, "F", drawcallback, 0, checky, VELNONORStackedRoutines.Tags.F00, SRWLayer.Wall);
                                pscr.TopStackY += blockHeight; pscr.SHeight += blockHeight;
                            }
                        }
                        spacer = true;
                    }
                    checky += pscr.BlockHeight;
                }
            }

            // Top cap logic
            if (analysis && pscr.TopOption == VELNONORStackedTopOptionType.TopCap) {
                // In analysis mode a plain cap goes at the final checky, C00 before C0D, without
                // the side checks below.
                if (VELNONORStackedRoutines.Tags.C00 >= 0) PlaceBlock(ref pscr, "C00", drawcallback, 0, checky, VELNONORStackedRoutines.Tags.C00, SRWLayer.Cap);
                else if (VELNONORStackedRoutines.Tags.C0D >= 0) PlaceBlock(ref pscr, "C0D", drawcallback, 0, checky, VELNONORStackedRoutines.Tags.C0D, SRWLayer.Cap);
            } else if (!spacer && pscr.TopOption == VELNONORStackedTopOptionType.TopCap) {
                // capLine is the height a cap reaches when set on the last placed block course, one
                // course below checky.
                double capLine = checky - blockHeight + capheight;
                // Each flag tells whether one of the five tops reaches capLine; if none reaches
                // it, no cap is placed.
                bool cap1=pscr.LeftYTop2>=capLine, cap2=pscr.LeftYTop>=capLine, cap3=pscr.CenterYTop>=capLine;
                bool cap4=pscr.RightYTop>=capLine, cap5=pscr.RightYTop2>=capLine;
                if (!cap1 && !cap2 && !cap3 && !cap4 && !cap5) havetopblock = false;
                if (havetopblock) {
                    // A side cap is chosen when only that side's tops reach the line and the
                    // center does not rise above it; the right cap is shifted half a block width.
                    // First and last columns take the left-side cap code whenever a cap is placed.
                    dolefttop = (cap2 || cap1) && pscr.CenterYTop <= capLine && !cap4 && !cap5;
                    dorighttop = !cap2 && !cap1 && pscr.CenterYTop <= capLine && (cap4 || cap5);
                    if (pscr.First || pscr.Last || dolefttop)
                        PlaceLeftRightCap(ref pscr, "CHl", drawcallback, 0.0, checky);
                    else if (dorighttop)
                        PlaceLeftRightCap(ref pscr, "CHr", drawcallback, pscr.BlockWidth / 2.0, checky);
                    else if (VELNONORStackedRoutines.Tags.C00 >= 0)
                        PlaceBlock(ref pscr, "C00", drawcallback, 0, checky, VELNONORStackedRoutines.Tags.C00, SRWLayer.Cap);
                    else if (VELNONORStackedRoutines.Tags.C0D >= 0)
                        PlaceBlock(ref pscr, "C0D", drawcallback, 0, checky, VELNONORStackedRoutines.Tags.C0D, SRWLayer.Cap);
                }
            }
            // A trailing - spacer is taken off SHeight, so the height ends at the last block.
            // Analysis codes write F for spacers and keep the height.
            if (pscr.StackCode.EndsWith("-")) { pscr.SHeight -= pscr.BlockHeight; }
        }

        // -------------------------------------------------------------------------
        // StackCode helpers
        // -------------------------------------------------------------------------
        private string ReplaceCode(string sc, string oldcode, string newcode)
        {
            // Only the suffix is compared: a matching last entry is swapped, otherwise newcode is
            // appended after a comma. Example: "F,F,F" with F to T00 gives "F,F,T00"; an empty
            // string gives "T00".
            int len = oldcode.Length;
            if (sc.EndsWith(oldcode))
                return sc.Remove(sc.Length - len, len) + newcode;
            if (sc != "") return sc + "," + newcode;
            return newcode;
        }

        private double GetBlockHeight(int tag)
        {
            // -1 marks a missing tag, so the caller's remainder comparisons see the absent block
            // as having negative height.
            if (tag >= 0) return Util.ConvertUnits_ft_in(GlobalVar.BlocksAvailable[tag].Height_M);
            return -1.0;
        }

        // -------------------------------------------------------------------------
        // SectionStackCode
        // -------------------------------------------------------------------------
        public override string SectionStackCode(double designht)
        {
            // Builds a record for a single flat column of height designht. Every top equals
            // designht, every base is 0, and the column is neither first nor last.
            VELNONORStackedCodeRecord pscr = new VELNONORStackedCodeRecord();
            double bh = Util.ConvertUnits_ft_in(GlobalVar.FaceBlockHeight);
            double bw = Util.ConvertUnits_ft_in(GlobalVar.FaceBlockWidth);

            pscr.Inches = (GlobalVar.Preferences.DrawingUnitsUS == TDrawingUnitsUS.Inches) && Util.EngUnits;
            pscr.Millimeters = (GlobalVar.Preferences.DrawingUnitsSI == TDrawingUnitsSI.Millimeter) && !Util.EngUnits;
            pscr.BlockHeight = bh;
            pscr.BlockWidth = bw;
            pscr.VerticalOffset = 0;
            pscr.TopOption = VELNONORStackedTopOptionType.TopBlock2412;
            pscr.CapBlockHeight = 0;
            pscr.TopFull = false;
            pscr.TopHalf = false;
            SetTopOption(ref pscr.TopOption, ref pscr.CapBlockHeight, ref pscr.TopFull, ref pscr.TopHalf);
            // TopBlockOffset and TopBlockHeight come from the first available block, so the list
            // must not be empty.
            pscr.TopBlockOffset = Util.ConvertUnits_ft_in(GlobalVar.BlocksAvailable[0].Height_M - GlobalVar.BlocksAvailable[0].TopExpose);
            pscr.TopBlockHeight = Util.ft_mt(GlobalVar.BlocksAvailable[0].Height_M);
            pscr.Spacer = true; pscr.Bottom = 0; pscr.PrevY = 0; pscr.SHeight = 0;
            pscr.DesignHeight = 0; pscr.LeftSHeight = 0; pscr.RightSHeight = 0;
            pscr.First = false; pscr.Last = false; pscr.Column = false;
            pscr.StackCode = ""; pscr.TopStackY = 0; pscr.BottomStackY = 0;
            pscr.LeftX = 0; pscr.RightX = bw;
            pscr.LeftYTop = designht; pscr.RightYTop = designht; pscr.CenterYTop = designht;
            pscr.LeftYTop2 = designht; pscr.RightYTop2 = designht;
            pscr.LeftYTop3 = designht; pscr.RightYTop3 = designht;
            pscr.LeftYBase = 0; pscr.RightYBase = 0; pscr.LeftYBase2 = 0; pscr.RightYBase2 = 0;
            pscr.MinBase = 0; pscr.InsideCornerLeft = false; pscr.InsideCornerRight = false;
            pscr.OutsideCornerLeft = false; pscr.OutsideCornerRight = false;
            pscr.NextOutsideCornerLeft = false; pscr.PrevOutsideCornerRight = false;
            // A null BlockLayouts list and the null callback below mean only the stack code is
            // produced.
            pscr.DesignHeight = 0; pscr.Index = 0; pscr.BlockLayouts = null; pscr.ElevationIndex = 0;
            // With all bases at 0 the bottom stays 0 and the parity is even, so spacer takes the
            // stored true and the first course is a spacer. Example with no cap or top tags,
            // designht 2.0 and height 0.5: courses 0, 1.0 and 2.0 are F spacers and 0.5 and 1.5
            // are F blocks, giving "0.00,F,F,F,F,F".
            CreateStackCode(ref pscr, null, true);
            return pscr.StackCode;
        }

        // -------------------------------------------------------------------------
        // CreateLayoutBlocks
        // -------------------------------------------------------------------------
        public override void CreateLayoutBlocks(Section section, double textHt, bool drawAll)
        {
            VELNONORStackedCodeRecord pscr = new VELNONORStackedCodeRecord();
            double bh = Util.ConvertUnits_ft_in(GlobalVar.FaceBlockHeight);
            double bw = Util.ConvertUnits_ft_in(GlobalVar.FaceBlockWidth);
            // A zero height is rejected because every alignment and course loop in CreateStackCode
            // steps by this height.
            if (bh == 0) throw new Exception("Face Block Height is zero.");
            pscr.Inches = (GlobalVar.Preferences.DrawingUnitsUS == TDrawingUnitsUS.Inches) && Util.EngUnits;
            pscr.Millimeters = (GlobalVar.Preferences.DrawingUnitsSI == TDrawingUnitsSI.Millimeter) && !Util.EngUnits;
            pscr.BlockHeight = bh;
            pscr.BlockWidth = bw;
            pscr.VerticalOffset = 0;
            pscr.TopOption = VELNONORStackedTopOptionType.TopBlock2412;
            pscr.CapBlockHeight = 0;
            pscr.TopFull = false;
            pscr.TopHalf = false;
            SetTopOption(ref pscr.TopOption, ref pscr.CapBlockHeight, ref pscr.TopFull, ref pscr.TopHalf);
            pscr.TopBlockOffset = Util.ConvertUnits_ft_in(GlobalVar.BlocksAvailable[0].Height_M - GlobalVar.BlocksAvailable[0].TopExpose);
            pscr.TopBlockHeight = Util.ft_mt(GlobalVar.BlocksAvailable[0].Height_M);
            pscr.Spacer = true; pscr.Bottom = 0; pscr.PrevY = 0; pscr.SHeight = 0;
            pscr.DesignHeight = 0; pscr.LeftSHeight = 0; pscr.RightSHeight = 0;
            pscr.First = false; pscr.Last = false; pscr.Column = false;
            pscr.StackCode = ""; pscr.TopStackY = 0; pscr.BottomStackY = 0;
            pscr.LeftX = 0; pscr.RightX = bw;
            // The stack's top is the wall height less the cap offset, and every top field gets
            // that value.
            double capoff = Util.ConvertUnits_ft_in(section.WallStructure.Geometry.CapOffset);
            pscr.LeftYTop = Util.ConvertUnits_ft_in(section.WallStructure.Geometry.Ht) - capoff;
            pscr.RightYTop = pscr.LeftYTop; pscr.CenterYTop = pscr.LeftYTop;
            pscr.LeftYTop2 = pscr.LeftYTop; pscr.RightYTop2 = pscr.LeftYTop;
            pscr.LeftYTop3 = pscr.LeftYTop; pscr.RightYTop3 = pscr.LeftYTop;
            pscr.LeftYBase = 0; pscr.RightYBase = 0; pscr.LeftYBase2 = 0; pscr.RightYBase2 = 0;
            pscr.MinBase = 0; pscr.InsideCornerLeft = false; pscr.InsideCornerRight = false;
            pscr.OutsideCornerLeft = false; pscr.OutsideCornerRight = false;
            pscr.NextOutsideCornerLeft = false; pscr.PrevOutsideCornerRight = false;
            pscr.DesignHeight = 0; pscr.Index = 0; pscr.BlockLayouts = null; pscr.ElevationIndex = 0;
            CreateStackCode(ref pscr, null, true);
            // The code is stored both globally and on the section, then written to disk.
            GlobalVar.StackCode = section.BlockStackCode = pscr.StackCode;
            PrintStackCode(pscr);
        }

        private void PrintStackCode(VELNONORStackedCodeRecord pscr)
        {
            // Creates or overwrites StackCodes.txt in the default path with a title line and then
            // the code.
            StreamWriter sw = new StreamWriter(GlobalVar.DefaultPath + "\\StackCodes.txt");
            sw.WriteLine("Stack Codes");
            sw.WriteLine(pscr.StackCode);
            sw.Flush(); sw.Close();
        }

        // -------------------------------------------------------------------------
        // SingleColumnStackCode
        // -------------------------------------------------------------------------
        private string SingleColumnStackCode(double height)
        {
            string stackcode = "";
            double bh = Util.ConvertUnits_ft_in(GlobalVar.FaceBlockHeight);
            double bw = Util.ConvertUnits_ft_in(GlobalVar.FaceBlockWidth);
            double capblockheight = 0, capblockend = 0, halfblockheight = 0;
            VELNONORStackedTopOptionType topOption = VELNONORStackedTopOptionType.None;
            // Caps take precedence over top blocks. The chosen option is also written to the
            // shared VELNONORStackedRoutines.TopOption.
            if (VELNONORStackedRoutines.Tags.C00 >= 0 || VELNONORStackedRoutines.Tags.C0D >= 0) {
                topOption = VELNONORStackedTopOptionType.TopCap;
                capblockheight = GetBlockHeight(VELNONORStackedRoutines.Tags.C00);
                capblockend = GetBlockHeight(VELNONORStackedRoutines.Tags.C0D);
            } else if (VELNONORStackedRoutines.Tags.T00 >= 0) {
                // With T00 present, the option depends on whether F0H exists.
                topOption = VELNONORStackedRoutines.Tags.F0H >= 0 ? VELNONORStackedTopOptionType.TopBlock2412 : VELNONORStackedTopOptionType.TopBlock24;
                GetBlockHeight(VELNONORStackedRoutines.Tags.T00);
                halfblockheight = GetBlockHeight(VELNONORStackedRoutines.Tags.T0H);
            }
            VELNONORStackedRoutines.TopOption = topOption;
            // Only whole courses count. Example: height 1.7 over 0.5 gives 3.4, truncated to 3, so
            // the code is "F,F,F" with stackHeight 1.5 and 0.2 left for the top.
            int courses = (int)Math.Truncate(height / bh);
            double stackHeight = 0.0;
            for (int r = 0; r < courses; r++) { stackcode += stackcode == "" ? "F" : ",F"; stackHeight += bh; }
            // With both caps, a remainder taller than the C0D height gets C0D, otherwise C00.
            if (VELNONORStackedRoutines.Tags.C00 >= 0 && VELNONORStackedRoutines.Tags.C0D >= 0) {
                if ((height - stackHeight) > capblockend) stackcode += stackcode == "" ? "C0D" : ",C0D";
                else stackcode += stackcode == "" ? "C00" : ",C00";
            } else if (VELNONORStackedRoutines.Tags.C00 >= 0 && VELNONORStackedRoutines.Tags.C0D < 0) {
                // With only C00, a remainder taller than the cap adds one more F before the cap.
                if ((height - stackHeight) > capblockheight) {
                    stackcode += stackcode == "" ? "F" : ",F"; stackcode += stackcode == "" ? "C00" : ",C00"; stackHeight += bh;
                } else stackcode += stackcode == "" ? "C00" : ",C00";
            } else if (VELNONORStackedRoutines.Tags.C00 < 0 && VELNONORStackedRoutines.Tags.C0D >= 0) {
                // With only C0D, a height that EQ matches to whole courses turns the last F into
                // C0D instead of adding an entry.
                if (EQ(height, courses * bh)) stackcode = ReplaceCode(stackcode, "F", "C0D");
                else stackcode += stackcode == "" ? "C0D" : ",C0D";
            } else if (VELNONORStackedRoutines.Tags.T00 >= 0) {
                // For tops, a whole-course height replaces the last F with T00. Otherwise T00 is
                // appended, or T0H when the remainder is no taller than the half block.
                if (VELNONORStackedRoutines.Tags.T0H >= 0) {
                    if ((height - stackHeight) > halfblockheight) {
                        if (EQ(height, courses * bh)) stackcode = ReplaceCode(stackcode, "F", "T00");
                        else stackcode += stackcode == "" ? "T00" : ",T00";
                    } else {
                        if (EQ(height, courses * bh)) stackcode = ReplaceCode(stackcode, "F", "T00");
                        else stackcode += stackcode == "" ? "T0H" : ",T0H";
                    }
                } else {
                    if (EQ(height, courses * bh)) stackcode = ReplaceCode(stackcode, "F", "T00");
                    else stackcode += stackcode == "" ? "T00" : ",T00";
                }
            } else {
                // With no cap or top tags, a T is appended only when the height exceeds the whole
                // courses.
                if (GT(height, courses * bh)) stackcode += stackcode == "" ? "T" : ",T";
            }
            return stackcode;
        }

        // -------------------------------------------------------------------------
        // SystemLayout - engine layout, then for a new design each stage below the top row gets
        // the face unit for its bottom row that meets MinLh at the stage's design height,
        // deepened until the stage passes. The row is carried into the later stages, and the
        // last, full-height stage is left current.
        // -------------------------------------------------------------------------
        public override void SystemLayout(TCalcMode calc)
        {
            if (Design == null) return;
            Design.Layout(calc);
            // Stage reworking runs only for a new calculation of a gravity design.
            if (calc != TCalcMode.cmNewCalc || !GlobalVar.Gravity) return;
            // Stage 0 keeps the engine's layout. Each later stage k is made current on both Design
            // and Section before its row k is reworked.
            for (int k = 1; k < Design.Section.WallStructures.Count; k++) {
                Design.WallStructure = Design.Section.WallStructure = Design.Section.WallStructures[k];
                // The search starts from the depth of the first face block.
                Row newRow = FindBlock("F", GlobalVar.FaceBlocks[0].Depth_M);
                int blocki = AdjustForMinLH("F", k, newRow, Design.Section.WallStructures[k].Geometry.DesignHt, GlobalVar.FaceBlocks[0].Depth_M);
                NewCalcMethod("F", blocki, k, 0);
                // Later stages receive this stage's reworked row k before their own turn.
                for (int m = k + 1; m < Design.Section.WallStructures.Count; m++)
                    Design.Section.WallStructures[m].WallRows[k] = Design.Section.WallStructures[k].WallRows[k];
            }
        }

        // -------------------------------------------------------------------------
        // NewCalcMethod
        // -------------------------------------------------------------------------
        private void NewCalcMethod(string prefix, int blocki, int k, int j)
        {
            if (Design == null) return;
            // Calculate runs before the count test, so with j starting at 0 it runs at most five
            // times with at most four swaps between runs. The loop ends as soon as a calculation
            // passes.
            while (!Design.Calculate(TCalcMode.Text) && j < 4) {
                PointF origin = Design.Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin;
                // Steps to the next list entry only while it is an extender of prefix. Otherwise
                // the current block is swapped in again, and BlockName is left as it was.
                if (blocki < GlobalVar.BlocksAvailable.Count - 1 && StackedSystemRoutines.CheckForExtender(GlobalVar.BlocksAvailable[blocki + 1].Blktype, prefix[0])) {
                    blocki++;
                    Design.Section.WallStructures[k].WallRows[k].Length -= Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
                    Design.Section.WallStructures[k].WallRows[k].Density_M -= Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
                    Design.Section.WallStructures[k].WallRows[k].Blocks.Remove(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
                    Design.Section.WallStructures[k].WallRows[k].Blocks.Add(new WallBlocks(GlobalVar.BlocksAvailable[blocki]));
                    Design.Section.WallStructures[k].WallRows[k].BlockName = GlobalVar.BlocksAvailable[blocki].BlockName;
                    Design.Section.WallStructures[k].WallRows[k].Length += Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
                    Design.Section.WallStructures[k].WallRows[k].Density_M += Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
                } else {
                    Design.Section.WallStructures[k].WallRows[k].Length -= Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
                    Design.Section.WallStructures[k].WallRows[k].Density_M -= Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
                    Design.Section.WallStructures[k].WallRows[k].Blocks.Remove(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
                    Design.Section.WallStructures[k].WallRows[k].Blocks.Add(new WallBlocks(GlobalVar.BlocksAvailable[blocki]));
                    Design.Section.WallStructures[k].WallRows[k].Length += Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
                    Design.Section.WallStructures[k].WallRows[k].Density_M += Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
                }
                // The saved origin and the refreshed row data keep the stage's geometry in place
                // for the next Calculate.
                Design.Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin = origin;
                Design.Section.WallStructures[k].WallRows[k].CopyBlock(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
                Design.Section.WallStructures[k].WallRows[k].Granular_V = Design.Section.WallStructures[k].WallRows[k].Blocks[0].Granular_V;
                j++;
            }
        }
    } // end class VELNONORStackedSystem
} // end namespace SystemsLibrary
