/*
 * Builds a column's stack code and can record or draw each placed block. The code is a string made
 * of the aligned bottom elevation followed by one code per course. CreateStackCode is the entry
 * point: it resets the shared fields, aligns the column bottom, matches course parity to the
 * previous column and hands off to one builder per top option. Each builder climbs in steps of one
 * block height and calls PlaceBlock, which appends the code and, when asked, records a BlockLayout
 * or calls the draw callback. CreateLayoutBlocks and SingleColumnStackCode make single-column
 * codes for a whole section. SystemLayout runs the design engine and, for new gravity designs,
 * swaps the bottom face unit of each stage through AdjustForMinLH and NewCalcMethod until the
 * design check passes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using AnalysisLibrary;
using AnalysisLibrary.Routines;

namespace SystemsLibrary
{
    public class SRWStackedSystem : BlockSystem {

        /// <summary>
        /// Cached block sizes: bwd2 is half the block width, bhd1 the block height, and bhd2 and
        /// bhd4 a half and a quarter of it. CreateStackCode and SingleColumnStackCode both
        /// overwrite them before they are read.
        /// </summary>
        private double bwd2;
        private double bhd1;
        private double bhd2;
        private double bhd4;
        /// <summary>
        /// bottomv is the aligned column bottom and topy the highest of the left, right and centre
        /// tops. The course loops run while thisy, the bottom of the current course, stays at or
        /// under topy.
        /// </summary>
        private double bottomv;
        private double topy;
        private double thisy;
        /// <summary>
        /// Probe heights taken from thisy: thisy1 is one course up and thisy2 half a course up, or
        /// half a course down once a loop has ended. thisy1t is two courses up, except in
        /// CreateHalfOpenCapStack, where it is one.
        /// </summary>
        private double thisy1;
        private double thisy2;
        private double thisy1t;
        /// <summary>
        /// Course flags shared by the builders of one CreateStackCode call, which resets them
        /// first. spacer marks the next course as a spacer, bbase allows a B base block until a
        /// spacer or a straddling base clears it, dobottom does the same for BH blocks, needcap
        /// asks for a closing cap after the loop and halfcaps switches end columns to half caps.
        /// </summary>
        private bool spacer;
        private bool bbase;
        private bool cap;
        private bool leftcap;
        private bool rightcap;
        private bool dobottom;
        private bool halfcaps;
        private bool needcap;

        public SRWStackedSystem(Section section, bool gravity) : base(section, gravity) { }

        /// <summary>
        /// Returns a one-block row for the first entry, in list order, whose type starts with the
        /// given code and whose depth is at least the given depth, or null when none qualifies.
        /// Every block type must be at least as long as the code, or Substring throws. Example:
        /// code F and depth 0.3, with a list of F10 at 0.25 then F12 at 0.35, give a row built from
        /// F12 with Depth_M 0.35.
        /// </summary>
        private Row FindBlock(string code, double depth, List<WallBlocks> blocks) {
            int len = code.Length;

            foreach (BlockRec b in blocks)
                if (code == b.Blktype.Substring(0, len) && b.Depth_M >= depth) {
                    Row newrow = new Row(b) {
                        Blocks = new List<BlockRec>()
                    };
                    newrow.Blocks.Add(new WallBlocks(b));
                    newrow.Depth_M = b.Depth_M;
                    return newrow;
                }

            return null;
        }

        /// <summary>
        /// Accepts a code of two or more characters whose first character equals the prefix and
        /// whose second character, and third if present, are digits; anything after the third is
        /// not checked. With prefix F, the codes F1 and F12x pass, while F, FA and C12 fail. A
        /// prefix longer than one character never matches, because only one character is compared.
        /// </summary>
        private bool BlockTypeValid(string code, string prefix) {
            if (code.Length < 2)
                return false;

            if (code.Substring(0, 1) != prefix)
                return false;

            if (code.Length > 1 && !char.IsDigit(code[1]))
                return false;

            if (code.Length > 2 && !char.IsDigit(code[2]))
                return false;

            return true;
        }

        /// <summary>
        /// Replaces the first block of row k in stage k with a unit picked from the list and
        /// returns that unit's index. It returns 0 without changes when Design is null. The scan
        /// starts at the first unit with the prefix that is at least mindepth deep, or at index 0
        /// when none is. newRow must not be null, because its Length feeds the MinLh ratio.
        /// Example: a Length of 1.2 and a designHt of 3.0 give 0.4, so with MinLh 0.6 the scan
        /// below runs.
        /// </summary>
        private int AdjustForMinLH(string prefix, int k, Row newRow, double designHt, double mindepth,
                                    List<WallBlocks> blocks) {
            int firstFit,
                blocki;
            PointF blockOrigin;

            if (Design == null)
                return 0;

            // The origin of the block being replaced is saved so that the new unit can be put back
            // at the same spot.
            blockOrigin = Design.Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin;

            firstFit = 0;

            for (int j = 0; j < blocks.Count; j++)
                if (blocks[j].Blktype.Substring(0, 1) == prefix && blocks[j].Depth_M >= mindepth) {
                    firstFit = j;
                    break;
                }

            blocki = firstFit;

            // When the row's length-to-height ratio is under MinLh, the scan walks forward through
            // consecutive valid blocks of the same prefix. It stops at the first invalid type and
            // keeps the first block whose depth ratio meets MinLh.
            if (newRow.Length / designHt < GlobalVar.Preferences.MinLh) {
                for (int j = blocki + 1; j < blocks.Count; j++) {
                    WallBlocks block = blocks[j];

                    if (!BlockTypeValid(block.Blktype, prefix))
                        break;

                    if (blocks[blocki].Depth_M / designHt < GlobalVar.Preferences.MinLh)
                        blocki = j;
                }
            }

            // Swap the unit: remove the old block's depth and density from the row totals, drop
            // it, append the chosen unit and add its depth and density back. The reads of
            // Blocks[0] after the Add assume the row held only the one block, so the appended unit
            // is now first.
            Design.Section.WallStructures[k].WallRows[k].Length -= Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
            Design.Section.WallStructures[k].WallRows[k].Density_M -= Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
            Design.Section.WallStructures[k].WallRows[k].Blocks.Remove(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
            Design.Section.WallStructures[k].WallRows[k].Blocks.Add(new WallBlocks(blocks[blocki]));
            Design.Section.WallStructures[k].WallRows[k].BlockName = blocks[blocki].BlockName;
            Design.Section.WallStructures[k].WallRows[k].Length += Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
            Design.Section.WallStructures[k].WallRows[k].Density_M += Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
            // Restore the saved origin, then let the row copy its block data and granular value
            // from the new unit.
            Design.Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin = blockOrigin;
            Design.Section.WallStructures[k].WallRows[k].CopyBlock(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
            Design.Section.WallStructures[k].WallRows[k].Granular_V = Design.Section.WallStructures[k].WallRows[k].Blocks[0].Granular_V;

            return blocki;
        }

        /// <summary>
        /// Returns true when the base line straddles thisy, meaning one side has a base point above
        /// it while the other side has one below. Example: left base points at 10 and 12, right
        /// base points at 4 and 6, and thisy at 8 make leftAbove and rightBelow true, so the result
        /// is true. The builders clear bbase on true, so no B block is placed at that course.
        /// </summary>
        private bool CheckHalfVisibleBase(double lefty2, double lefty, double righty, double righty2, double thisy) {
            bool leftAbove, leftBelow, rightAbove, rightBelow;

            leftAbove = (lefty2 > thisy) || (lefty > thisy);
            leftBelow = (lefty2 < thisy) || (lefty < thisy);
            rightAbove = (righty > thisy) || (righty2 > thisy);
            rightBelow = (righty2 < thisy) || (righty < thisy);

            return (leftAbove && rightBelow) || (leftBelow && rightAbove);
        }

        /// <summary>
        /// Maps a stacking layer to its default drawing layer name. End and Corner share the cap
        /// layer, and Default or any unlisted value keeps the given name.
        /// </summary>
        private string GetLayerName(SRWLayer layer, string given) {
            string found = given;

            switch(layer) {
                case SRWLayer.Cap:  found = "_BlockCap"; break;
                case SRWLayer.Top:  found = "_BlockTop"; break;
                case SRWLayer.Wall: found = "_BlockWall"; break;
                case SRWLayer.Base: found = "_BlockBase"; break;
                case SRWLayer.Half: found = "_BlockHalf"; break;
                case SRWLayer.End:  found = "_BlockCap"; break;
                case SRWLayer.Corner: found = "_BlockCap"; break;
            }

            return found;
        }

        /// <summary>
        /// Appends the code to the stack code in every case. Only when index is not negative and
        /// the catalogue entry is not null does it work out where and how to draw the block, add a
        /// BlockLayout if the record keeps a list and call the draw callback if one is given. A
        /// negative tag index therefore still writes the course into the code but records and draws
        /// nothing.
        /// </summary>
        private void PlaceBlock(ref SRWStackedStackCodeRecord sscr, string code, DrawSRWStackedBlock drawcallback,
                                double xoff, double thisy, int index, SRWLayer layer) {
            sscr.StackCode += "," + code;

            BlockLabelType rightCornerLabel = BlockLabelType.Normal;
            BlockLabelType leftCornerLabel = BlockLabelType.Normal;

            if (index >= 0) {
                // Full blocks at an outside corner take a corner unit in place of the given index
                // when that tag exists, that is, when it is above -1. SwapCorners decides whether
                // a left corner gets the FLC or the FRC unit. If both corner flags are set, the
                // right-corner test runs last and wins.
                if (code == "F") {
                    if (GlobalVar.SwapCorners) {
                        if (sscr.OutsideCornerLeft && SRWStackedRoutines.Tags.FLC > -1)
                            index = SRWStackedRoutines.Tags.FLC;

                        if (sscr.OutsideCornerRight && SRWStackedRoutines.Tags.FRC > -1)
                            index = SRWStackedRoutines.Tags.FRC;
                    }
                    else {
                        if (sscr.OutsideCornerLeft && SRWStackedRoutines.Tags.FRC > -1)
                            index = SRWStackedRoutines.Tags.FRC;

                        if (sscr.OutsideCornerRight && SRWStackedRoutines.Tags.FLC > -1)
                            index = SRWStackedRoutines.Tags.FLC;
                    }
                }

                // The index, possibly changed to a corner tag above, must lie inside
                // BlocksAvailable.
                BlockRec br = GlobalVar.BlocksAvailable[index];

                if (br != null) {
                    // Right half caps are shifted left by the gap between half the converted face
                    // block width and bwd2, so the shift is zero only when the two agree.
                    if (code == "CHr") xoff -= Util.ConvertUnits_ft_in(GlobalVar.FaceBlockWidth / 2) - bwd2;

                    // The x position is the column's left edge plus the offset; the y position is
                    // the course bottom the caller passes.
                    PointD blockPoint = new PointD((float)(sscr.LeftX + xoff), (float)thisy);
                    string drawingName = br.DrawingName;
                    string layername = br.LayerName;
                    BlockLabelType thisLabelType = BlockLabelType.Normal;

                    string defaultLayerName = GetLayerName(layer, layername);

                    // Corner label types also follow SwapCorners: without it, a left outside
                    // corner looks for a RightCorner option and a right outside corner looks for a
                    // LeftCorner option.
                    leftCornerLabel = GlobalVar.SwapCorners ? BlockLabelType.LeftCorner : BlockLabelType.RightCorner;
                    rightCornerLabel = GlobalVar.SwapCorners ? BlockLabelType.RightCorner : BlockLabelType.LeftCorner;

                    // Only the first matching option is used. Inside corners keep their own label
                    // type, and outside corners switch the drawing but are labelled Normal. The
                    // last test swaps in a Normal option whose layer is the one the stacking layer
                    // maps to, but only when the block's own layer differs from it.
                    foreach (LabelOption option in br.LabelOptions) {
                        if (sscr.InsideCornerLeft && option.LabelType == BlockLabelType.InsideCornerLeft) {
                            drawingName = option.DrawingName;
                            layername = option.LayerName;
                            thisLabelType = option.LabelType;
                            break;
                        }

                        if (sscr.InsideCornerRight && option.LabelType == BlockLabelType.InsideCornerRight) {
                            drawingName = option.DrawingName;
                            layername = option.LayerName;
                            thisLabelType = option.LabelType;
                            break;
                        }

                        if (sscr.OutsideCornerLeft && option.LabelType == leftCornerLabel) {
                            drawingName = option.DrawingName;
                            layername = option.LayerName;
                            thisLabelType = BlockLabelType.Normal;
                            break;
                        }

                        if (sscr.OutsideCornerRight && option.LabelType == rightCornerLabel) {
                            drawingName = option.DrawingName;
                            layername = option.LayerName;
                            thisLabelType = BlockLabelType.Normal;
                            break;
                        }

                        if (layername != defaultLayerName && defaultLayerName == option.LayerName &&
                            option.LabelType == BlockLabelType.Normal) {
                            drawingName = option.DrawingName;
                            layername = option.LayerName;
                            thisLabelType = option.LabelType;
                            break;
                        }
                    }

                    // A null BlockLayouts list, as CreateLayoutBlocks passes, means only the code
                    // string is built.
                    if (sscr.BlockLayouts != null) {
                        BlockLayout blockLayout = new BlockLayout(br.Blktype, drawingName, layername, blockPoint,
                            thisLabelType, code);
                        sscr.BlockLayouts.Add(blockLayout);
                    }

                    if (drawcallback != null)
                        drawcallback(blockPoint, 0, drawingName, layername, .09f, 0);
                }
            }
        }

        /// <summary>
        /// Builds the first column, with FH or BH blocks alternating with spacer courses and topped
        /// by a CH or CHr cap. The bottom alignment and the record setup for this column happen
        /// here. For other columns, CreateStackCode does that work itself after a parity check.
        /// </summary>
        private void CreateFirstStack(ref SRWStackedStackCodeRecord sscr, DrawSRWStackedBlock drawcallback,
                                      bool analysis) {
            int ch_index = SRWStackedRoutines.Tags.CH0;
            int fh_index = SRWStackedRoutines.Tags.FH0;
            int bh_index = SRWStackedRoutines.Tags.FH0;

            // With the SRW_API_Windows stack method, every cap, full and base unit of this column
            // is drawn from the FQ2 tag.
            if (GlobalVar.BlockVendor.BlockType.StackMethod == TStackMethod.SRW_API_Windows) {
                ch_index = SRWStackedRoutines.Tags.FQ2;
                fh_index = SRWStackedRoutines.Tags.FQ2;
                bh_index = SRWStackedRoutines.Tags.FQ2;
            }

            // Align the bottom to the largest value not above MinBase that lies a whole number of
            // block heights from MinBase plus VerticalOffset. Example: MinBase 0, offset 5 and
            // height 8 give 5 and then -3; an offset of -5 gives 3 and then -5. BlockHeight must
            // be positive, or these loops never end.
            sscr.Bottom = sscr.MinBase + sscr.VerticalOffset;

            while (sscr.Bottom < sscr.MinBase)
                sscr.Bottom += sscr.BlockHeight;

            while (sscr.Bottom > sscr.MinBase)
                sscr.Bottom -= sscr.BlockHeight;

            bottomv = sscr.Bottom;

            // These are the exposed heights of the left and right edges over the aligned bottom.
            sscr.LeftSHeight = sscr.LeftYTop - bottomv;
            sscr.RightSHeight = sscr.RightYTop - bottomv;

            topy = Math.Max(Math.Max(sscr.LeftYTop, sscr.RightYTop), sscr.CenterYTop);

            // In analysis mode, spacer courses are written as F, so the trailing '-' checks never
            // fire there.
            string spacerCode = analysis ? "F" : "-";

            thisy = bottomv;
            sscr.PrevY = thisy;
            sscr.TopStackY = thisy;
            sscr.BottomStackY = thisy;
            // The record keeps the opposite of the starting spacer flag; the next column reads it
            // back through the parity test in CreateStackCode.
            sscr.Spacer = !spacer;
            // The code starts with the bottom elevation to two decimals, for example -3.00, before
            // any course codes.
            sscr.StackCode = thisy.ToString("F2");
            sscr.DesignHeight = sscr.CenterYTop - bottomv;

            needcap = true;

            // Each pass handles one course and moves thisy up one block height. Spacer and block
            // courses alternate because each branch flips spacer.
            while (thisy <= topy) {
                if (spacer) {
                    sscr.StackCode += "," + spacerCode;
                    // Spacer courses add height in the same way as blocks.
                    sscr.TopStackY += bhd1;
                    sscr.SHeight += bhd1;
                    spacer = false;

                    BlockLayout bl = new BlockLayout("-", "", "", null, BlockLabelType.Normal, spacerCode) {
                        ColumnIndex = sscr.Index,
                        StackCode = "-"
                    };

                    sscr.BlockLayouts?.Add(bl);
                }
                else {
                    thisy1 = thisy + bhd1;
                    thisy2 = thisy + bhd2;

                    // With half caps, a CHr cap goes in once the half-course mark clears both edge
                    // tops. The cap adds no height, and the loop keeps going.
                    if (halfcaps) {
                        if (thisy2 > sscr.LeftYTop && thisy2 > sscr.RightYTop) {
                            PlaceBlock(ref sscr, "CHr", drawcallback, 0, thisy, ch_index, SRWLayer.Default);
                            needcap = false;
                        }
                        else {
                            // dobottom is true only during the first pass, so BH appears only when
                            // the first course is a block.
                            if (dobottom)
                                PlaceBlock(ref sscr, "BH", drawcallback, 0, thisy, bh_index, SRWLayer.Base);
                            else
                                PlaceBlock(ref sscr, "FH", drawcallback, 0, thisy, fh_index, SRWLayer.Half);

                            sscr.TopStackY += bhd1;
                            sscr.SHeight += bhd1;
                        }
                    }
                    else if (thisy1 > sscr.LeftYTop && thisy1 > sscr.RightYTop) {
                        // This course's top clears both edge tops, so it becomes the top block: CH
                        // for FullCap and FH on the top layer for the other options.
                        if (sscr.TopOption == StackedTopOptionType.NoneCap)
                            PlaceBlock(ref sscr, "FH", drawcallback, 0, thisy, fh_index, SRWLayer.Top);
                        else if (sscr.TopOption == StackedTopOptionType.FullCap)
                            PlaceBlock(ref sscr, "CH", drawcallback, 0, thisy, ch_index, SRWLayer.Cap);
                        else
                            PlaceBlock(ref sscr, "FH", drawcallback, 0, thisy, fh_index, SRWLayer.Top);

                        // The top course raises TopStackY but not SHeight here, unlike the same
                        // branch in CreateLastStack.
                        sscr.TopStackY += bhd1;
                    }
                    else {
                        if (dobottom)
                            PlaceBlock(ref sscr, "BH", drawcallback, 0, thisy, bh_index, SRWLayer.Base);
                        else
                            PlaceBlock(ref sscr, "FH", drawcallback, 0, thisy, fh_index, SRWLayer.Half);

                        sscr.TopStackY += bhd1;
                        sscr.SHeight += bhd1;
                    }

                    spacer = true;
                }

                thisy += sscr.BlockHeight;

                // Cleared after the first pass, whatever that pass placed.
                dobottom = false;
            }

            // None of these three options adds a trailing cap.
            if (sscr.TopOption == StackedTopOptionType.NoneCap)
                return;

            if (sscr.TopOption == StackedTopOptionType.FullCap)
                return;

            if (sscr.TopOption == StackedTopOptionType.DualSteppedCap)
                return;

            // A closing CHr is added when no cap has been placed and the code does not end with
            // FH. thisy is now one course past the last one, so thisy2 is half a course below it.
            // Example: thisy 40, height 8, thisy2 36, left top 38, right top 39 and centre top 35
            // make a false and both b and c true, so the cap is placed.
            if (needcap && !sscr.StackCode.EndsWith(",FH")) {
                thisy2 = thisy - bhd2;
                bool a = thisy2 < sscr.CenterYTop;
                bool b = (thisy > sscr.LeftYTop && thisy2 < sscr.LeftYTop);
                bool c = (thisy > sscr.RightYTop) && (thisy2 < sscr.RightYTop);

                if (((!a && b && c) || (a && (b || c)))) {
                    PlaceBlock(ref sscr, "CHr", drawcallback, 0, thisy, ch_index, SRWLayer.Default);
                }
            }

            // A trailing spacer is taken back off the top height, as in every builder that ends
            // this way.
            if (sscr.StackCode.EndsWith("-"))
                sscr.TopStackY -= bhd1;
        }

        /// <summary>
        /// Stacks F blocks with spacers for inner columns of any top option that has no builder of
        /// its own, including NoneCap and FullCap. A B base block can only be the first course. The
        /// course whose top clears an edge top and the centre top ends the column at once, with a
        /// CD cap for FullCap, an F block with its height for NoneCap, or nothing for the other
        /// options.
        /// </summary>
        private void CreateNoCapsStack(ref SRWStackedStackCodeRecord sscr, DrawSRWStackedBlock drawcallback,
                                       bool analysis) {
            string spacerCode = analysis ? "F" : "-";

            int f00_index = SRWStackedRoutines.Tags.F00;

            while (thisy <= topy) {
                if (spacer) {
                    sscr.StackCode += "," + spacerCode;
                    sscr.TopStackY += bhd1;
                    sscr.SHeight += bhd1;
                    spacer = false;
                    // After a spacer, no later course may be a base block.
                    bbase = false;

                    BlockLayout bl = new BlockLayout("-", "", "", null, BlockLabelType.Normal, spacerCode) {
                        ColumnIndex = sscr.Index,
                        StackCode = "-",
                    };

                    sscr.BlockLayouts?.Add(bl);
                }
                else {
                    thisy1 = thisy + bhd1;

                    // thisy1t is two courses above thisy. When one more course would clear an edge
                    // top, FullCap places this block on the top layer.
                    thisy1t = thisy + bhd1 + bhd1;

                    if (CheckHalfVisibleBase(sscr.LeftYBase2, sscr.LeftYBase, sscr.RightYBase, sscr.RightYBase2, thisy)) {
                        bbase = false;
                    }

                    bool a = thisy1t > sscr.LeftYTop || thisy1t > sscr.RightYTop;
                    bool b = thisy1 > sscr.LeftYTop || thisy1 > sscr.RightYTop;
                    bool c = thisy1 > sscr.CenterYTop;

                    if (bbase) {
                        PlaceBlock(ref sscr, "B", drawcallback, 0, thisy, f00_index, SRWLayer.Base);
                    }
                    else if (b && c) {
                        if (sscr.TopOption == StackedTopOptionType.FullCap)
                            PlaceBlock(ref sscr, "CD", drawcallback, 0, thisy, SRWStackedRoutines.Tags.C0D, SRWLayer.Cap);
                        else if (sscr.TopOption == StackedTopOptionType.NoneCap) {
                            PlaceBlock(ref sscr, "F", drawcallback, 0, thisy, f00_index, SRWLayer.Top);
                            sscr.TopStackY += bhd1;
                            sscr.SHeight += bhd1;
                        }

                        // Returning here skips the trailing spacer check and any further courses.
                        return;
                    }
                    else if (a && sscr.TopOption == StackedTopOptionType.FullCap)
                        PlaceBlock(ref sscr, "F", drawcallback, 0, thisy, f00_index, SRWLayer.Top);
                    else
                        PlaceBlock(ref sscr, "F", drawcallback, 0, thisy, f00_index,
                                   sscr.Column ? SRWLayer.Top : SRWLayer.Wall);

                    // Base and full blocks both add a course of height; the CD cap returned above
                    // without adding any.
                    sscr.TopStackY += bhd1;
                    sscr.SHeight += bhd1;

                    spacer = true;
                }

                thisy += sscr.BlockHeight;
            }
        }

        /// <summary>
        /// Stacks F blocks and spacers and caps an inner column with one or two C blocks where the
        /// half-course mark meets the edge tops. Layer choice for full blocks looks at the second
        /// edge tops, LeftYTop2 and RightYTop2.
        /// </summary>
        private void CreateDoubleCapStack(ref SRWStackedStackCodeRecord sscr, DrawSRWStackedBlock drawcallback,
                                          bool analysis) {
            string spacerCode = analysis ? "F" : "-";

            needcap = true;

            while (thisy <= topy) {
                if (spacer) {
                    sscr.StackCode += "," + spacerCode;
                    sscr.TopStackY += bhd1;
                    sscr.SHeight += bhd1;
                    spacer = false;
                    bbase = false;
                    dobottom = false;

                    BlockLayout bl = new BlockLayout("-", "", "", null, BlockLabelType.Normal, spacerCode) {
                        ColumnIndex = sscr.Index,
                        StackCode = "-"
                    };

                    sscr.BlockLayouts?.Add(bl);
                }
                else {
                    if (CheckHalfVisibleBase(sscr.LeftYBase2, sscr.LeftYBase, sscr.RightYBase, sscr.RightYBase2, thisy)) {
                        bbase = false;
                    }

                    thisy1t = thisy + bhd1 + bhd1;
                    thisy2 = thisy + bhd2;

                    // a means the half mark clears either edge top. d means it lies between the
                    // two, so one edge is higher than the other.
                    bool a = thisy2 > sscr.LeftYTop || thisy2 > sscr.RightYTop;
                    bool b = thisy2 > sscr.LeftYTop && thisy2 < sscr.RightYTop;
                    bool c = thisy2 < sscr.LeftYTop && thisy2 > sscr.RightYTop;
                    bool d = b || c;

                    if (bbase) {
                        PlaceBlock(ref sscr, "B", drawcallback, 0, thisy, SRWStackedRoutines.Tags.F00, SRWLayer.Base);
                        sscr.TopStackY += bhd1;
                        sscr.SHeight += bhd1;
                    }
                    else if (a && !d) {
                        // Both edges are cleared, so one C goes in with no height.
                        PlaceBlock(ref sscr, "C", drawcallback, 0, thisy, SRWStackedRoutines.Tags.C00,
                                   SRWLayer.Default);
                        needcap = false;
                    }
                    else if (d) {
                        // Between the edges, one C goes here and a second C half a course higher,
                        // so the cap follows the step. Caps add no height.
                        PlaceBlock(ref sscr, "C", drawcallback, 0, thisy, SRWStackedRoutines.Tags.C00,
                                   SRWLayer.Default);
                        PlaceBlock(ref sscr, "C", drawcallback, 0, thisy + bhd2, SRWStackedRoutines.Tags.C00,
                                   SRWLayer.Default);
                        needcap = false;
                    }
                    else {
                        // thisy2 is now one and a half courses above thisy. A full block whose
                        // probe clears either second top goes on the top layer, as does every
                        // block of a Column.
                        thisy2 += bhd1;

                        a = thisy2 > sscr.LeftYTop2 || thisy2 > sscr.RightYTop2;
                        b = thisy2 > sscr.LeftYTop2 && thisy2 < sscr.RightYTop2;
                        c = thisy2 < sscr.LeftYTop2 && thisy2 > sscr.RightYTop2;

                        if (sscr.Column || a || b || c)
                            PlaceBlock(ref sscr, "F", drawcallback, 0, thisy, SRWStackedRoutines.Tags.F00,
                                       SRWLayer.Top);
                        else
                            PlaceBlock(ref sscr, "F", drawcallback, 0, thisy, SRWStackedRoutines.Tags.F00,
                                       SRWLayer.Wall);

                        sscr.TopStackY += bhd1;
                        sscr.SHeight += bhd1;
                    }

                    spacer = true;
                }

                thisy += sscr.BlockHeight;
            }

            // This trailing cap test is the same as in CreateFirstStack, but with a C and a check
            // against a trailing ,F. In analysis mode every spacer also writes F, so the check
            // matches after spacer courses as well.
            if (needcap && !sscr.StackCode.EndsWith(",F")) {
                thisy2 = thisy - bhd2;
                bool a = thisy2 < sscr.CenterYTop;
                bool b = thisy > sscr.LeftYTop && thisy2 < sscr.LeftYTop;
                bool c = thisy > sscr.RightYTop && thisy2 < sscr.RightYTop;

                if (!a && b && c || a && (b || c)) {
                    PlaceBlock(ref sscr, "C", drawcallback, 0, thisy, SRWStackedRoutines.Tags.C00, SRWLayer.Default);
                }
            }

            if (sscr.StackCode.EndsWith("-"))
                sscr.TopStackY -= bhd1;
        }

        /// <summary>
        /// Stacks full blocks and spacers until a block course would have all three tops at or
        /// below its half mark. It then stops and chooses a left half cap, a right half cap or a
        /// full cap. needcap is not reset here; CreateStackCode sets it true for this option.
        /// </summary>
        private void CreateHalfOpenCapStack(ref SRWStackedStackCodeRecord sscr, DrawSRWStackedBlock drawcallback,
                                            bool analysis) {
            string spacerCode = analysis ? "F" : "-";

            while (thisy <= topy) {
                if (spacer) {
                    sscr.StackCode += "," + spacerCode;
                    sscr.TopStackY += bhd1;
                    sscr.SHeight += bhd1;
                    spacer = false;
                    bbase = false;
                    dobottom = false;

                    BlockLayout bl = new BlockLayout("-", "", "", null, BlockLabelType.Normal, spacerCode) {
                        ColumnIndex = sscr.Index,
                        StackCode = "-"
                    };

                    sscr.BlockLayouts?.Add(bl);
                }
                else {
                    if (CheckHalfVisibleBase(sscr.LeftYBase2, sscr.LeftYBase, sscr.RightYBase, sscr.RightYBase2, thisy)) {
                        bbase = false;
                    }

                    thisy2 = thisy + bhd2;

                    // cap means the half mark is at or above the left, centre and right tops.
                    cap = ((sscr.LeftYTop <= thisy2) && (sscr.CenterYTop <= thisy2) && (sscr.RightYTop <= thisy2));

                    if (bbase) {
                        PlaceBlock(ref sscr, "B", drawcallback, 0, thisy, SRWStackedRoutines.Tags.F00, SRWLayer.Base);
                        sscr.TopStackY += bhd1;
                        sscr.SHeight += bhd1;
                    }
                    else if (cap) {
                        // Leaving here skips setting spacer, so spacer is false at the end check.
                        // thisy is not advanced, so thisy2 there is half a course below this
                        // course's bottom.
                        break;
                    }
                    else {
                        thisy1t = thisy + bhd1;

                        // Blocks whose top clears either second top are coded T on the top layer;
                        // the others are F on the wall layer.
                        bool b = thisy1t > sscr.LeftYTop2 || thisy1t > sscr.RightYTop2;

                        if (sscr.Column || b)
                            PlaceBlock(ref sscr, "T", drawcallback, 0, thisy, SRWStackedRoutines.Tags.F00,
                                       SRWLayer.Top);
                        else
                            PlaceBlock(ref sscr, "F", drawcallback, 0, thisy, SRWStackedRoutines.Tags.F00,
                                       SRWLayer.Wall);

                        sscr.TopStackY += bhd1;
                        sscr.SHeight += bhd1;
                    }

                    spacer = true;
                }

                thisy += sscr.BlockHeight;
            }

            // A false spacer means the last pass was either a spacer or the break above.
            if (!spacer) {
                thisy2 = thisy - bhd2;

                bool a = sscr.LeftYTop2 >= thisy2;
                bool b = sscr.LeftYTop >= thisy2;
                bool c = sscr.CenterYTop >= thisy2;
                bool d = sscr.RightYTop >= thisy2;
                bool e = sscr.RightYTop2 >= thisy2;

                // No top reaches the probe, so there is nothing to cap.
                if (!a && !b && !c && !d && !e)
                    needcap = false;

                if (needcap) {
                    // leftcap means only the left side reaches the probe and the centre does not
                    // rise past it; rightcap is the mirror case. First and last columns always
                    // take CHl. The right half cap is offset by half a block width.
                    leftcap = (b || a) && (sscr.CenterYTop <= thisy2) && (!d && !e);
                    rightcap = !b && !a && (sscr.CenterYTop <= thisy2) && (d || e);

                    if (sscr.First || sscr.Last || leftcap)
                        PlaceBlock(ref sscr, "CHl", drawcallback, 0, thisy, SRWStackedRoutines.Tags.CH0,
                                   SRWLayer.Default);
                    else if (rightcap)
                        PlaceBlock(ref sscr, "CHr", drawcallback, bwd2, thisy, SRWStackedRoutines.Tags.CH0,
                                   SRWLayer.Default);
                    else
                        PlaceBlock(ref sscr, "C", drawcallback, 0, thisy, SRWStackedRoutines.Tags.C00,
                                   SRWLayer.Default);
                }
            }

            if (sscr.StackCode.EndsWith("-"))
                sscr.TopStackY -= bhd1;
        }

        /// <summary>
        /// Works like CreateDoubleCapStack, but where the half mark falls between the edge tops it
        /// adds a C and then a half cap half a course higher on the higher side. That cap is CHl
        /// when the left top is higher and CHr, offset by half a block, when the right top is.
        /// </summary>
        private void CreateHalfClosedCapStack(ref SRWStackedStackCodeRecord sscr, DrawSRWStackedBlock drawcallback,
                                              bool analysis) {
            string spacerCode = analysis ? "F" : "-";

            needcap = true;

            while (thisy <= topy) {
                if (spacer) {
                    sscr.StackCode += "," + spacerCode;
                    sscr.TopStackY += bhd1;
                    sscr.SHeight += bhd1;
                    spacer = false;
                    bbase = false;
                    dobottom = false;

                    BlockLayout bl = new BlockLayout("-", "", "", null, BlockLabelType.Normal, spacerCode) {
                        ColumnIndex = sscr.Index,
                        StackCode = "-"
                    };

                    sscr.BlockLayouts?.Add(bl);
                }
                else {
                    if (CheckHalfVisibleBase(sscr.LeftYBase2, sscr.LeftYBase, sscr.RightYBase, sscr.RightYBase2, thisy)) {
                        bbase = false;
                    }

                    thisy1t = thisy + bhd1 + bhd1;
                    thisy2 = thisy + bhd2;

                    bool a = thisy1t > sscr.LeftYTop || thisy1t > sscr.RightYTop;
                    bool b = thisy2 > sscr.LeftYTop || thisy2 > sscr.RightYTop;
                    bool c = thisy2 < sscr.LeftYTop && thisy2 > sscr.RightYTop;
                    bool d = thisy2 > sscr.LeftYTop && thisy2 < sscr.RightYTop;
                    bool e = c || d;

                    if (bbase) {
                        PlaceBlock(ref sscr, "B", drawcallback, 0, thisy, SRWStackedRoutines.Tags.F00, SRWLayer.Base);
                        sscr.TopStackY += bhd1;
                        sscr.SHeight += bhd1;
                    }
                    else if (b && !e) {
                        // The half mark clears an edge top without falling between them, so one C
                        // goes in with no height.
                        PlaceBlock(ref sscr, "C", drawcallback, 0, thisy, SRWStackedRoutines.Tags.C00,
                                   SRWLayer.Default);
                        needcap = false;
                    }
                    else if (e) {
                        PlaceBlock(ref sscr, "C", drawcallback, 0, thisy, SRWStackedRoutines.Tags.C00,
                                   SRWLayer.Default);

                        if (c) PlaceBlock(ref sscr, "CHl", drawcallback, 0, thisy + bhd2, SRWStackedRoutines.Tags.CH0,
                                          SRWLayer.Default);
                        else if (d) PlaceBlock(ref sscr, "CHr", drawcallback, bwd2, thisy + bhd2,
                                               SRWStackedRoutines.Tags.CH0, SRWLayer.Default);

                        needcap = false;
                    }
                    else {
                        // Probe one and a half courses up against the second tops to choose the
                        // top or wall layer.
                        thisy2 += bhd1;

                        b = thisy2 > sscr.LeftYTop2 || thisy2 > sscr.RightYTop2;
                        c = thisy2 > sscr.LeftYTop2 && thisy2 < sscr.RightYTop2;
                        d = thisy2 < sscr.LeftYTop2 && thisy2 > sscr.RightYTop2;

                        if (sscr.Column || b || c || d)
                            PlaceBlock(ref sscr, "F", drawcallback, 0, thisy, SRWStackedRoutines.Tags.F00,
                                       SRWLayer.Top);
                        else
                            PlaceBlock(ref sscr, "F", drawcallback, 0, thisy, SRWStackedRoutines.Tags.F00,
                                       SRWLayer.Wall);

                        sscr.TopStackY += bhd1;
                        sscr.SHeight += bhd1;
                    }

                    spacer = true;
                }

                thisy += sscr.BlockHeight;
            }

            // This trailing cap test is shared with CreateDoubleCapStack.
            if (needcap && !sscr.StackCode.EndsWith(",F")) {
                thisy2 = thisy - bhd2;
                bool a = thisy2 < sscr.CenterYTop;
                bool b = thisy > sscr.LeftYTop && thisy2 < sscr.LeftYTop;
                bool c = thisy > sscr.RightYTop && thisy2 < sscr.RightYTop;

                if (!a && b && c || a && (b || c)) {
                    PlaceBlock(ref sscr, "C", drawcallback, 0, thisy, SRWStackedRoutines.Tags.C00, SRWLayer.Default);
                }
            }

            if (sscr.StackCode.EndsWith("-"))
                sscr.TopStackY -= bhd1;
        }

        /// <summary>
        /// Stacks full blocks and spacers and ends the column with one cap. The cap is C once the
        /// half mark clears both edge tops; otherwise it is CD once a course top clears an edge top
        /// and the centre top. Both caps break out of the loop at once, add no height and skip
        /// setting spacer.
        /// </summary>
        private void CreateSteppedCapStack(ref SRWStackedStackCodeRecord sscr, DrawSRWStackedBlock drawcallback,
                                           bool analysis) {
            string spacerCode = analysis ? "F" : "-";

            while (thisy <= topy) {
                if (spacer) {
                    sscr.StackCode += "," + spacerCode;
                    sscr.TopStackY += bhd1;
                    sscr.SHeight += bhd1;
                    spacer = false;
                    bbase = false;
                    dobottom = false;

                    BlockLayout bl = new BlockLayout("-", "", "", null, BlockLabelType.Normal, spacerCode) {
                        ColumnIndex = sscr.Index,
                        StackCode = "-"
                    };

                    sscr.BlockLayouts?.Add(bl);
                }
                else {
                    thisy1 = thisy + bhd1;
                    thisy2 = thisy + bhd2;

                    if (CheckHalfVisibleBase(sscr.LeftYBase2, sscr.LeftYBase, sscr.RightYBase, sscr.RightYBase2, thisy)) {
                        bbase = false;
                    }

                    // a is checked first, so C wins when both conditions hold.
                    bool a = thisy2 > sscr.LeftYTop && thisy2 > sscr.RightYTop;
                    bool b = thisy1 > sscr.LeftYTop || thisy1 > sscr.RightYTop;
                    bool c = thisy1 > sscr.CenterYTop;

                    if (bbase) {
                        PlaceBlock(ref sscr, "B", drawcallback, 0, thisy, SRWStackedRoutines.Tags.F00, SRWLayer.Base);
                        sscr.TopStackY += bhd1;
                        sscr.SHeight += bhd1;
                    }
                    else {
                        if (a) {
                            PlaceBlock(ref sscr, "C", drawcallback, 0, thisy, SRWStackedRoutines.Tags.C00,
                                       SRWLayer.Default);
                            break;
                        }
                        else if (b && c) {
                            PlaceBlock(ref sscr, "CD", drawcallback, 0, thisy, SRWStackedRoutines.Tags.C0D,
                                       SRWLayer.Cap);
                            break;
                        }
                        else {
                            thisy1t = thisy + bhd1 + bhd1;

                            // d means a block whose next course would clear either edge top; such
                            // a block goes on the top layer.
                            bool d = thisy1t > sscr.LeftYTop || thisy1t > sscr.RightYTop;

                            if (sscr.Column || d)
                                PlaceBlock(ref sscr, "F", drawcallback, 0, thisy, SRWStackedRoutines.Tags.F00,
                                           SRWLayer.Top);
                            else
                                PlaceBlock(ref sscr, "F", drawcallback, 0, thisy, SRWStackedRoutines.Tags.F00,
                                           SRWLayer.Wall);

                            sscr.TopStackY += bhd1;
                            sscr.SHeight += bhd1;
                        }
                    }

                    spacer = true;
                }

                thisy += sscr.BlockHeight;
            }

            if (sscr.StackCode.EndsWith("-"))
                sscr.TopStackY -= bhd1;
        }

        /// <summary>
        /// Writes whole F courses up to topy, then a cap chosen by which cap tags exist. Height is
        /// measured from zero rather than from the aligned bottom. Example: topy 100 and block
        /// height 8 give 12 courses and an SHeight of 96; the 4 left over is not more than half a
        /// course, so with both tags a C follows.
        /// </summary>
        private void CreateAnalysisCapStack(ref SRWStackedStackCodeRecord sscr, DrawSRWStackedBlock drawcallback) {
            // Truncation drops any part course, and a topy below one block height places no F
            // blocks.
            int courses = (int)Math.Truncate(topy / sscr.BlockHeight);
            sscr.TopStackY = 0;
            sscr.SHeight = 0;

            for (int t = 0; t < courses; t++) {
                PlaceBlock(ref sscr, "F", drawcallback, 0, thisy, SRWStackedRoutines.Tags.F00, SRWLayer.Wall);
                sscr.TopStackY += bhd1;
                sscr.SHeight += bhd1;
            }

            // With both caps available, CD is used when more than half a course is left, and C
            // otherwise.
            if ((SRWStackedRoutines.Tags.C00 >= 0) && (SRWStackedRoutines.Tags.C0D >= 0)) {
                if (topy - sscr.SHeight > bhd2) {
                    PlaceBlock(ref sscr, "CD", drawcallback, 0, thisy, SRWStackedRoutines.Tags.C0D, SRWLayer.Cap);
                }
                else {
                    PlaceBlock(ref sscr, "C", drawcallback, 0, thisy, SRWStackedRoutines.Tags.C00, SRWLayer.Cap);
                }
            }
            else if ((SRWStackedRoutines.Tags.C00 >= 0) && (SRWStackedRoutines.Tags.C0D < 0)) {
                // With only C available, more than half a course left earns one more F under it,
                // and that F is counted in the heights.
                if (topy - sscr.SHeight > bhd2) {
                    PlaceBlock(ref sscr, "F", drawcallback, 0, thisy, SRWStackedRoutines.Tags.F00, SRWLayer.Wall);
                    PlaceBlock(ref sscr, "C", drawcallback, 0, thisy, SRWStackedRoutines.Tags.C00, SRWLayer.Cap);
                    sscr.TopStackY += bhd1;
                    sscr.SHeight += bhd1;
                }
                else {
                    PlaceBlock(ref sscr, "C", drawcallback, 0, thisy, SRWStackedRoutines.Tags.C00, SRWLayer.Cap);
                }
            }
            else if ((SRWStackedRoutines.Tags.C00 < 0) && (SRWStackedRoutines.Tags.C0D >= 0)) {
                // With only CD available, the cap is always CD.
                PlaceBlock(ref sscr, "CD", drawcallback, 0, thisy, SRWStackedRoutines.Tags.C0D, SRWLayer.Cap);
            }
            else {
                // With no cap tags, a T block goes on the wall layer.
                PlaceBlock(ref sscr, "T", drawcallback, 0, thisy, SRWStackedRoutines.Tags.F00, SRWLayer.Wall);
            }
        }

        /// <summary>
        /// Mirrors CreateFirstStack for the last column, using CHl caps where the first column uses
        /// CHr. It starts from the bottom, parity and record that CreateStackCode has set up. In
        /// the branch without half caps, the top block and the lower blocks both add a course of
        /// height, and a FullCap top is CH.
        /// </summary>
        private void CreateLastStack(ref SRWStackedStackCodeRecord sscr, DrawSRWStackedBlock drawcallback,
                                     bool analysis) {
            string spacerCode = analysis ? "F" : "-";

            int ch_index = SRWStackedRoutines.Tags.CH0;
            int fh_index = SRWStackedRoutines.Tags.FH0;
            int bh_index = SRWStackedRoutines.Tags.FH0;

            if (GlobalVar.BlockVendor.BlockType.StackMethod == TStackMethod.SRW_API_Windows) {
                ch_index = SRWStackedRoutines.Tags.FQ2;
                fh_index = SRWStackedRoutines.Tags.FQ2;
                bh_index = SRWStackedRoutines.Tags.FQ2;
            }

            needcap = true;

            while (thisy <= topy) {
                if (spacer) {
                    sscr.StackCode += "," + spacerCode;
                    sscr.TopStackY += bhd1;
                    sscr.SHeight += bhd1;
                    spacer = false;
                    // dobottom is also cleared after a spacer, so BH appears only when the first
                    // pass is a block.
                    dobottom = false;

                    BlockLayout bl = new BlockLayout("-", "", "", null, BlockLabelType.Normal, spacerCode) {
                        ColumnIndex = sscr.Index,
                        StackCode = "-"
                    };

                    sscr.BlockLayouts?.Add(bl);
                }
                else {
                    thisy1 = thisy + bhd1;
                    thisy2 = thisy + bhd2;

                    // CHl goes in once the half mark clears both edge tops; the cap adds no
                    // height.
                    if (halfcaps) {
                        if (thisy2 > sscr.LeftYTop && thisy2 > sscr.RightYTop) {
                            PlaceBlock(ref sscr, "CHl", drawcallback, 0, thisy, ch_index, SRWLayer.Default);
                            needcap = false;
                        }
                        else {
                            if (dobottom)
                                PlaceBlock(ref sscr, "BH", drawcallback, 0, thisy, bh_index, SRWLayer.Base);
                            else
                                PlaceBlock(ref sscr, "FH", drawcallback, 0, thisy, fh_index, SRWLayer.Half);

                            sscr.TopStackY += bhd1;
                            sscr.SHeight += bhd1;
                        }
                    }
                    else {
                        // Here a top course clears both edge tops; for this column every option
                        // except FullCap uses FH on the top layer.
                        if (thisy1 > sscr.LeftYTop && thisy1 > sscr.RightYTop) {
                            if (sscr.TopOption == StackedTopOptionType.FullCap)
                                PlaceBlock(ref sscr, "CH", drawcallback, 0, thisy, ch_index, SRWLayer.Cap);
                            else
                                PlaceBlock(ref sscr, "FH", drawcallback, 0, thisy, fh_index, SRWLayer.Top);
                        }
                        else {
                            if (dobottom)
                                PlaceBlock(ref sscr, "BH", drawcallback, 0, thisy, bh_index, SRWLayer.Base);
                            else
                                PlaceBlock(ref sscr, "FH", drawcallback, 0, thisy, fh_index, SRWLayer.Half);
                        }

                        sscr.TopStackY += bhd1;
                        sscr.SHeight += bhd1;
                    }

                    spacer = true;
                }

                thisy += sscr.BlockHeight;

                dobottom = false;
            }

            if (sscr.TopOption == StackedTopOptionType.NoneCap)
                return;

            if (sscr.TopOption == StackedTopOptionType.FullCap)
                return;

            if (sscr.TopOption == StackedTopOptionType.DualSteppedCap)
                return;

            // This trailing CHl test is the same as CreateFirstStack's.
            if (needcap && !sscr.StackCode.EndsWith(",FH")) {
                thisy2 = thisy - bhd2;
                bool a = thisy2 < sscr.CenterYTop;
                bool b = (thisy > sscr.LeftYTop && thisy2 < sscr.LeftYTop);
                bool c = (thisy > sscr.RightYTop && thisy2 < sscr.RightYTop);

                if (((!a && b && c) || (a && (b || c)))) {
                    PlaceBlock(ref sscr, "CHl", drawcallback, 0, thisy, ch_index, SRWLayer.Default);
                }
            }

            if (sscr.StackCode.EndsWith("-"))
                sscr.TopStackY -= bhd1;
        }

        /// <summary>
        /// The entry point for one column. It refreshes the cached sizes and every course flag,
        /// then either lets CreateFirstStack do everything or aligns the bottom and course parity
        /// itself and picks a builder. Last is tested before any top option, then DoubleCap,
        /// HalfOpenCap, HalfClosedCap, DualSteppedCap and AnalysisCap, with CreateNoCapsStack for
        /// the rest.
        /// </summary>
        public void CreateStackCode(ref SRWStackedStackCodeRecord sscr, DrawSRWStackedBlock drawcallback,
                                    bool analysis) {
            bwd2 = sscr.BlockWidth / 2;
            bhd1 = sscr.BlockHeight;
            bhd2 = sscr.BlockHeight / 2;
            bhd4 = sscr.BlockHeight / 4;
            spacer = sscr.Spacer;
            // Only HalfOpenCap starts with needcap set; the other builders that read it set it
            // themselves.
            needcap = sscr.TopOption == StackedTopOptionType.HalfOpenCap;
            // TopOption is tested as a bit set here. Any option that shares a bit with
            // HalfCaps switches the first and last columns to half blocks.
            halfcaps = (sscr.TopOption & StackedTopOptionType.HalfCaps) > 0;
            bbase = true;
            cap = false;
            leftcap = false;
            rightcap = false;
            dobottom = true;
            bottomv = 0;
            sscr.SHeight = 0;

            if (sscr.First)
                CreateFirstStack(ref sscr, drawcallback, analysis);
            else {
                // This is the same alignment as in CreateFirstStack: the largest value not above
                // MinBase that lies a whole number of block heights from the incoming Bottom.
                while (sscr.Bottom < sscr.MinBase)
                    sscr.Bottom += sscr.BlockHeight;

                while (sscr.Bottom > sscr.MinBase)
                    sscr.Bottom -= sscr.BlockHeight;

                bottomv = sscr.Bottom;
                sscr.LeftSHeight = sscr.LeftYTop - bottomv;
                sscr.RightSHeight = sscr.RightYTop - bottomv;
                topy = Math.Max(Math.Max(sscr.LeftYTop, sscr.RightYTop), sscr.CenterYTop);

                // Keep this column's courses in step with the previous column, whose bottom PrevY
                // still holds. An odd number of courses between the two bottoms flips the stored
                // flag. Example: PrevY 16, bottomv 8 and height 8 give 1, which is odd, so spacer
                // becomes !sscr.Spacer; 24 and 8 give 2, which is even, so the flag is kept.
                if (Math.Abs(((int)Math.Round((sscr.PrevY - bottomv) / sscr.BlockHeight)) % 2) == 1)
                    spacer = !sscr.Spacer;
                else
                    spacer = sscr.Spacer;

                thisy = bottomv;
                sscr.PrevY = thisy;
                sscr.TopStackY = thisy;
                sscr.BottomStackY = thisy;
                // Stored inverted, as in CreateFirstStack, for the next column to read.
                sscr.Spacer = !spacer;
                sscr.StackCode = thisy.ToString("F2");
                sscr.DesignHeight = sscr.CenterYTop - bottomv;

                dobottom = true;

                if (sscr.Last)
                    CreateLastStack(ref sscr, drawcallback, analysis);
                else if (sscr.TopOption == StackedTopOptionType.DoubleCap)
                    CreateDoubleCapStack(ref sscr, drawcallback, analysis);
                else if (sscr.TopOption == StackedTopOptionType.HalfOpenCap)
                    CreateHalfOpenCapStack(ref sscr, drawcallback, analysis);
                else if (sscr.TopOption == StackedTopOptionType.HalfClosedCap)
                    CreateHalfClosedCapStack(ref sscr, drawcallback, analysis);
                else if (sscr.TopOption == StackedTopOptionType.DualSteppedCap)
                    CreateSteppedCapStack(ref sscr, drawcallback, analysis);
                else if (sscr.TopOption == StackedTopOptionType.AnalysisCap)
                    CreateAnalysisCapStack(ref sscr, drawcallback);
                else
                    CreateNoCapsStack(ref sscr, drawcallback, analysis);
            }

            // A trailing spacer is taken off SHeight for every option except NoneCap.
            if (sscr.TopOption != StackedTopOptionType.NoneCap && sscr.StackCode.EndsWith("-"))
                sscr.SHeight -= sscr.BlockHeight;
        }

        /// <summary>
        /// The design height is passed through to SingleColumnStackCode.
        /// </summary>
        public override string SectionStackCode(double designht) {
            return SingleColumnStackCode(designht);
        }

        /// <summary>
        /// Builds the section's stack code as one analysis column. The record uses AnalysisCap with
        /// First and Last false, a zero base, all five tops at the wall height less the cap offset,
        /// no layout list and no draw callback. The result goes to GlobalVar.StackCode, to the
        /// section and to StackCodes.txt in the default path, which is replaced with a title line
        /// and the code.
        /// </summary>
        public override void CreateLayoutBlocks(Section section, double textHt, bool drawAll) {
            double capOffset = Util.ConvertUnits_ft_in(section.WallStructure.Geometry.CapOffset);
            SRWStackedStackCodeRecord record = new SRWStackedStackCodeRecord();

            double height = Util.ConvertUnits_ft_in(GlobalVar.FaceBlockHeight);
            double width = Util.ConvertUnits_ft_in(GlobalVar.FaceBlockWidth);

            record.Inches = GlobalVar.Preferences.DrawingUnitsUS == TDrawingUnitsUS.Inches && Util.EngUnits;
            record.Millimeters = GlobalVar.Preferences.DrawingUnitsSI == TDrawingUnitsSI.Millimeter && !Util.EngUnits;
            record.BlockHeight = height;
            record.BlockWidth = width;
            record.VerticalOffset = 0;
            record.TopOption = StackedTopOptionType.AnalysisCap;
            // TopBlockOffset is the unexposed part of the first catalogue block's height, in
            // display units.
            record.TopBlockOffset = Util.ConvertUnits_ft_in(GlobalVar.BlocksAvailable[0].Height_M
                                                            - GlobalVar.BlocksAvailable[0].TopExpose);
            record.TopBlockHeight = Util.ft_mt(GlobalVar.BlocksAvailable[0].Height_M);
            record.Spacer = true;
            record.Bottom = 0;
            record.PrevY = 0;
            record.SHeight = 0;
            record.DesignHeight = 0;
            record.LeftSHeight = 0;
            record.RightSHeight = 0;
            record.First = false;
            record.Last = false;
            record.Column = false;
            record.StackCode = "";
            record.TopStackY = 0;
            record.BottomStackY = 0;
            record.LeftX = 0;
            record.RightX = width;
            record.LeftYTop = Util.ConvertUnits_ft_in(section.WallStructure.Geometry.Ht) - capOffset;
            record.RightYTop = record.LeftYTop;
            record.CenterYTop = record.LeftYTop;
            record.LeftYTop2 = record.LeftYTop;
            record.RightYTop2 = record.LeftYTop;
            record.LeftYBase = 0;
            record.RightYBase = 0;
            record.LeftYBase2 = 0;
            record.RightYBase2 = 0;
            record.MinBase = 0;
            record.InsideCornerLeft = false;
            record.InsideCornerRight = false;
            record.OutsideCornerLeft = false;
            record.OutsideCornerRight = false;
            record.DesignHeight = 0;
            record.Index = 0;
            record.BlockLayouts = null;

            // With Bottom and MinBase both 0, the aligned bottom stays 0, so the code starts with
            // 0.00 and topy is the wall height less the cap offset.
            CreateStackCode(ref record, null, true);

            GlobalVar.StackCode = record.StackCode;
            section.BlockStackCode = record.StackCode;

            // Opening the writer with only a path overwrites any earlier StackCodes.txt.
            StreamWriter writer = new StreamWriter(GlobalVar.DefaultPath + "\\StackCodes.txt");
            writer.WriteLine("Stack Codes");
            writer.WriteLine(record.StackCode);
            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Builds a code for a single column of the given height, with no bottom elevation prefix:
        /// whole F courses, then a cap code chosen by which cap tags exist. It also refreshes the
        /// cached block sizes. Example: height 100 and block height 8 give 12 F codes and 96; with
        /// both tags the remaining 4 is not more than half a course, so C00 ends the code.
        /// </summary>
        private string SingleColumnStackCode(double height) {
            string code = "";
            double bheight = Util.ConvertUnits_ft_in(GlobalVar.FaceBlockHeight);
            double bwidth = Util.ConvertUnits_ft_in(GlobalVar.FaceBlockWidth);
            bwd2 = bwidth / 2;
            bhd1 = bheight;
            bhd2 = bheight / 2;
            bhd4 = bheight / 4;

            int courses = (int)Math.Truncate(height / bheight);

            double stackHeight = 0;

            for (int j = 0; j < courses; j++) {
                // The first code goes in without a leading comma.
                code += code == "" ? "F" : ",F";
                stackHeight += bhd1;
            }

            if ((SRWStackedRoutines.Tags.C00 >= 0) && (SRWStackedRoutines.Tags.C0D >= 0)) {
                if (height - stackHeight > bhd2) {
                    code += code == "" ? "C0D" : ",C0D";
                }
                else {
                    code += code == "" ? "C00" : ",C00";
                }
            }
            else if ((SRWStackedRoutines.Tags.C00 >= 0) && (SRWStackedRoutines.Tags.C0D < 0)) {
                // With only C00 available, more than half a course left adds one more F under the
                // cap.
                if (height - stackHeight > bhd2) {
                    code += code == "" ? "F" : ",F";
                    code += code == "" ? "C00" : ",C00";
                    stackHeight += bhd1;
                }
                else {
                    code += code == "" ? "C00" : ",C00";
                }
            }
            else if ((SRWStackedRoutines.Tags.C00 < 0) && (SRWStackedRoutines.Tags.C0D >= 0)) {
                // With only C0D available, a height of a whole number of courses turns the last F
                // into C0D, so F,F,F becomes F,F,C0D; otherwise C0D is appended.
                if (Routines.EQ(height, courses * bheight)) {
                    if (code.EndsWith("F"))
                        code = code.Remove(code.Length - 1, 1) + "C0D";
                    else
                        code += code == "" ? "C0D" : ",C0D";
                }
                else {
                    code += code == "" ? "C0D" : ",C0D";
                }
            }
            else if (Routines.GT(height, courses * bheight)) {
                // With no cap tags, a T is added only when Routines.GT reports the height as above
                // the whole courses.
                code += code == "" ? "T" : ",T";
            }

            return code;
        }

        /// <summary>
        /// Lays the wall out with the design engine. For a new design, each stage below the top
        /// row then gets the face unit for its bottom row that meets MinLh at the stage's design
        /// height, deepened until the stage passes; the row is carried into the later stages, and
        /// the last, full-height stage is left current.
        /// </summary>
        public override void SystemLayout(TCalcMode calc) {
            if (Design == null)
                return;

            // The engine lays the wall out in every mode; the unit swap below runs only for a new
            // calculation with gravity on.
            Design.Layout(calc);

            if (calc != TCalcMode.cmNewCalc || !GlobalVar.Gravity)
                return;

            // Stage 0 is left as laid out. Stage k works on its own row k, and that stage becomes
            // the current wall structure for both Design and its section.
            for (int k = 1; k < Design.Section.WallStructures.Count; k++) {
                Design.WallStructure = Design.Section.WallStructure = Design.Section.WallStructures[k];
                // The starting row is the first F unit at least as deep as the first face block.
                // The list must hold such a unit, because AdjustForMinLH reads the row's Length.
                Row newRow = FindBlock("F", GlobalVar.FaceBlocks[0].Depth_M, GlobalVar.BlocksAvailable);
                int blocki = AdjustForMinLH("F", k, newRow, Design.Section.WallStructures[k].Geometry.DesignHt,
                                            GlobalVar.FaceBlocks[0].Depth_M, GlobalVar.BlocksAvailable);
                // Retries with the next unit in the list until the design check passes.
                NewCalcMethod("F", blocki, k, 0, GlobalVar.BlocksAvailable);

                // Each later stage gets this stage's chosen row k at index k, so those stages are
                // checked with it in place.
                for (int m = k + 1; m < Design.Section.WallStructures.Count; m++)
                    Design.Section.WallStructures[m].WallRows[k] = Design.Section.WallStructures[k].WallRows[k];
            }
        }

        private void NewCalcMethod(string prefix, int blocki, int k, int j, List<WallBlocks> blocks) {
            if (Design == null)
                return;

            while (!Design.Calculate(TCalcMode.Normal) && j < 4) {
                // NewCalcMethod runs the design check and, while the check fails, moves row k of
                // stage k to the next unit in the list if that unit has a valid code for the
                // prefix. Otherwise it rebuilds the row with the same unit. j counts swaps and the
                // loop stops at 4, so starting from 0, Calculate runs at most five times. The
                // origin is saved so that the replacement keeps the old block's position.
                PointF blockOrigin = Design.Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin;

                // The next unit must exist, and its code must pass BlockTypeValid for the prefix.
                if (blocki < blocks.Count - 1 && BlockTypeValid(blocks[blocki + 1].Blktype, prefix)) {
                    blocki++;

                    Design.Section.WallStructures[k].WallRows[k].Length -= Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
                    Design.Section.WallStructures[k].WallRows[k].Density_M -= Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
                    Design.Section.WallStructures[k].WallRows[k].Blocks.Remove(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
                    Design.Section.WallStructures[k].WallRows[k].Blocks.Add(new WallBlocks(blocks[blocki]));
                    Design.Section.WallStructures[k].WallRows[k].BlockName = blocks[blocki].BlockName;
                    Design.Section.WallStructures[k].WallRows[k].Length += Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
                    Design.Section.WallStructures[k].WallRows[k].Density_M += Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
                }
                else {
                    // With no valid next unit, the same unit is put back: the totals and block
                    // data are rebuilt, but BlockName is not set again.
                    Design.Section.WallStructures[k].WallRows[k].Length -= Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
                    Design.Section.WallStructures[k].WallRows[k].Density_M -= Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
                    Design.Section.WallStructures[k].WallRows[k].Blocks.Remove(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
                    Design.Section.WallStructures[k].WallRows[k].Blocks.Add(new WallBlocks(blocks[blocki]));
                    Design.Section.WallStructures[k].WallRows[k].Length += Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
                    Design.Section.WallStructures[k].WallRows[k].Density_M += Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
                }

                Design.Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin = blockOrigin;
                Design.Section.WallStructures[k].WallRows[k].CopyBlock(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
                Design.Section.WallStructures[k].WallRows[k].Granular_V = Design.Section.WallStructures[k].WallRows[k].Blocks[0].Granular_V;

                j++;
            }
        }
    }
}
