/*
 * Works out the blocks of one stacked wall position from the base upward. TopBaseStackCodes sets
 * the base code, climbs one block height at a time to a provisional top code, and lets the Convert
 * method chosen by the static TopOption retag it, shift its elevation index or change the record's
 * cap top. A last pass walks each level from base index to top index, picks a tag from
 * StackData.Tags, places blocks through PlaceBlock and builds the stack code and count. The public
 * static fields carry working values between these steps, so one call must finish before another
 * starts.
 */
using System;
using AnalysisLibrary;
using AnalysisLibrary.Routines;

namespace SystemsLibrary
{
    public static class StackSystem
    {
        /// <summary>
        /// Chooses the Convert method in TopBaseStackCodes; it is a separate field from
        /// StackedSystemRoutines.TopOption, so setting one leaves the other unchanged.
        /// </summary>
        public static StackedTopOptionType TopOption;
        /// <summary>
        /// Set by TopBaseStackCodes during its climb and read when ConvertHalfOpenCap and
        /// ConvertHalfClosedCap reset the top code through Set.
        /// </summary>
        public static int eindex;
        /// <summary>
        /// Starts as the record's Spacer flag and flips on each climb step, so its final value
        /// tracks whether the step count was odd or even.
        /// </summary>
        public static bool dash;
        public static double thisy;
        public static double thisy2;
        /// <summary>
        /// Top heights less one block height; the climb ends once thisy reaches maxtop, the larger
        /// of lefty and righty.
        /// </summary>
        public static double lefty;
        public static double righty;
        public static double lefty2;
        public static double righty2;
        public static double maxtop;
        public static TagEnum TagCapTopFull = TagEnum.T2;
        public static TagEnum TagCapTopFullEnd = TagEnum.TH2;
        public static TagEnum TagCapTopHalf = TagEnum.T1;
        public static TagEnum TagCapTopHalfEnd = TagEnum.TH1;

        /// <summary>
        /// Cap, End and Corner all map to the same name; any other layer, such as Default, returns
        /// the given name unchanged.
        /// </summary>
        public static string GetLayerName(SRWLayer layer, string given)
        {
            string result = given;
            switch (layer)
            {
                case SRWLayer.Cap:
                    result = "_BlockCap";
                    break;
                case SRWLayer.Top:
                    result = "_BlockTop";
                    break;
                case SRWLayer.Wall:
                    result = "_BlockWall";
                    break;
                case SRWLayer.Base:
                    result = "_BlockBase";
                    break;
                case SRWLayer.Half:
                    result = "_BlockHalf";
                    break;
                case SRWLayer.End:
                    result = "_BlockCap";
                    break;
                case SRWLayer.Corner:
                    result = "_BlockCap";
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Adds one block layout for a tag at height thisy, the parameter rather than the static
        /// field of that name. The upper flag switches to the tag's upper block index and upper
        /// x-offset flag; with that flag set the x is LeftX plus half a block width, e.g. LeftX 100
        /// and BlkWidth 40 give 120. A negative index, a null block entry or a null BlockLayouts
        /// list adds nothing.
        /// </summary>
        public static void PlaceBlock(StackCodeRecord scr, TagRecord tag, double thisy, SRWLayer layer, int eindex, bool upper)
        {
            int ix = tag.BlockIndex;
            double offset = 0.0;
            bool xoff = (upper) ? tag.BlockXOffsetU : tag.BlockXOffset;
            if (upper)
                ix = tag.BlockIndexU;
            if (xoff)
                offset = scr.BlkWidth / 2;
            if (ix >= 0)
            {
                BlockRec blkr = (BlockRec)GlobalVar.BlocksAvailable[ix];
                if (blkr != null)
                {
                    PointD position = new PointD(((float)scr.LeftX + offset), (double)((float)thisy));
                    string sDrawingName = blkr.DrawingName;
                    string sDrawingLayer = blkr.LayerName;
                    BlockLabelType labeltype = BlockLabelType.Normal;
                    string side_layer = GetLayerName(layer, blkr.LayerName);
                    // SwapCorners exchanges which corner label type counts as outside left or
                    // outside right; the explicit OutsideCornerLeft and OutsideCornerRight types
                    // match either way.
                    BlockLabelType swap_left = (GlobalVar.SwapCorners) ? BlockLabelType.LeftCorner : BlockLabelType.RightCorner;
                    BlockLabelType swap_right = (GlobalVar.SwapCorners) ? BlockLabelType.RightCorner : BlockLabelType.LeftCorner;
                    // Each match breaks out, so the earliest option that meets any enabled test
                    // wins; outside corners keep the Normal label type while the other matches
                    // copy the option's type.
                    foreach (LabelOption lo in blkr.LabelOptions)
                    {
                        if (scr.InsideCornerLeft)
                        {
                            if ((lo.LabelType == BlockLabelType.InsideCornerLeft) || (lo.LabelType == BlockLabelType.InsideCornerLeftSB))
                            {
                                sDrawingName = lo.DrawingName;
                                sDrawingLayer = lo.LayerName;
                                labeltype = lo.LabelType;
                                break;
                            }
                        }
                        if (scr.InsideCornerRight)
                        {
                            if ((lo.LabelType == BlockLabelType.InsideCornerRight) || (lo.LabelType == BlockLabelType.InsideCornerRightSB))
                            {
                                sDrawingName = lo.DrawingName;
                                sDrawingLayer = lo.LayerName;
                                labeltype = lo.LabelType;
                                break;
                            }
                        }
                        if (scr.OutsideCornerLeft)
                        {
                            if ((lo.LabelType == swap_left) || (lo.LabelType == BlockLabelType.OutsideCornerLeft))
                            {
                                sDrawingName = lo.DrawingName;
                                sDrawingLayer = lo.LayerName;
                                labeltype = BlockLabelType.Normal;
                                break;
                            }
                        }
                        if (scr.OutsideCornerRight)
                        {
                            if ((lo.LabelType == swap_right) || (lo.LabelType == BlockLabelType.OutsideCornerRight))
                            {
                                sDrawingName = lo.DrawingName;
                                sDrawingLayer = lo.LayerName;
                                labeltype = BlockLabelType.Normal;
                                break;
                            }
                        }
                        // sDrawingLayer only changes just before a break, so here it still equals
                        // the block's layer; with the Default layer side_layer equals it too and
                        // this test fails.
                        if (sDrawingLayer != side_layer)
                        {
                            if ((side_layer == lo.LayerName) && (lo.LabelType == BlockLabelType.Normal))
                            {
                                sDrawingName = lo.DrawingName;
                                sDrawingLayer = lo.LayerName;
                                labeltype = lo.LabelType;
                                break;
                            }
                        }
                    }
                    if (scr.BlockLayouts != null)
                    {
                        BlockLayout layout = new BlockLayout(blkr.Blktype, sDrawingName, sDrawingLayer, position, labeltype, tag.StackCode, ix);
                        scr.BlockLayouts.Add(layout);
                    }
                }
            }
        }// PlaceBlock//

        /// <summary>
        /// Retags the top code for the half open cap option; capy is BlockY plus the cap height and
        /// ty is BlockY plus the block height. A base block gains one elevation index and becomes a
        /// top, out-left or out-right block when its heights fall on set sides of these lines. Any
        /// other top code is reset through Set with the static eindex when LeftY and RightY are
        /// both less than capy.
        /// </summary>
        public static void ConvertHalfOpenCap(ref StackCodeRecord scr, ref StackBlock topcode, bool wallend)
        {
            scr.CapTop = scr.CapHeight;
            double capy = topcode.BlockY + scr.CapHeight;
            double ty = topcode.BlockY + scr.BlkHeight;
            if (topcode.TagIndex == TagEnum.BaseBlock)
            {	//straight block
                bool top_left_above_cap = topcode.LeftY2 < capy;
                bool top_right_above_cap = topcode.RightY2 < capy;
                bool top_left_below_cap = topcode.LeftY2 > ty;
                bool top_right_below_cap = topcode.RightY2 > ty;
                bool center_below_cap = topcode.CenterY > capy; 
                // E.g. BlockY 10, cap height 2 and block height 8 give capy 12 and ty 18; LeftY2
                // 11, CenterY 13 and RightY2 19 meet the first pattern.
                if ((top_left_above_cap && center_below_cap && top_right_below_cap)
                || (top_left_below_cap && center_below_cap && top_right_above_cap))
                {
                    ++topcode.ElevationIndex;
                    topcode.TagIndex = ( wallend) ? TagEnum.TopBlockEnd : TagEnum.TopBlock;
                }
                else
                {
                    // The flags are recomputed against capy alone with the centre test reversed; a
                    // centre less than capy with LeftY2 and RightY2 split around it picks out-left
                    // or out-right.
                    center_below_cap = topcode.CenterY < capy;
                    top_left_above_cap = topcode.LeftY2 < capy; 
                    top_right_below_cap = topcode.RightY2 > capy;
                    top_left_below_cap = topcode.LeftY2 > capy; 
                    top_right_above_cap = topcode.RightY2 < capy;
                    if (top_left_above_cap && center_below_cap && top_right_below_cap)
                    {
                        ++topcode.ElevationIndex;
                        topcode.TagIndex = TagEnum.TopBlockOutLeft;
                    }
                    else if (top_left_below_cap && center_below_cap && top_right_above_cap)
                    {
                        ++topcode.ElevationIndex;
                        topcode.TagIndex = TagEnum.TopBlockOutRight;
                    }
                    else
                    {
                        // Failing those, LeftY or RightY greater than capy still gives a plain top
                        // block one index higher.
                        bool top_left_below_top = topcode.LeftY > capy;
                        bool top_right_below_top = topcode.RightY > capy;
                        if (top_left_below_top || top_right_below_top)
                        {
                            ++topcode.ElevationIndex;
                            topcode.TagIndex = (wallend) ? TagEnum.TopBlockEnd : TagEnum.TopBlock;
                        }
                    }
                }
            }
            else
            {
                bool top_left_above_top = topcode.LeftY < capy;
                bool top_right_above_top = topcode.RightY < capy;
                if (top_left_above_top && top_right_above_top)
                {
                    topcode.Set(eindex, (wallend) ? TagEnum.TopBlockEnd : TagEnum.TopBlock);
                }
            }
        }// ConvertHalfOpenCap//
        /// <summary>
        /// Retags the top code for the half closed cap option, with capy at BlockY plus the cap
        /// height. A base block may gain one elevation index and become a top block; any other top
        /// code may take a closed cap up tag or be reset through Set with the static eindex to the
        /// non-end top block whatever wallend is.
        /// </summary>
        public static void ConvertHalfClosedCap(ref StackCodeRecord scr, ref StackBlock topcode, bool wallend)
        {
            scr.CapTop = scr.CapHeight;
            double capy = topcode.BlockY + scr.CapHeight;
            if (topcode.TagIndex == TagEnum.BaseBlock)
            {	//straight block
                bool left_below_cap = (topcode.LeftY > capy);
                bool right_below_cap = (topcode.RightY > capy);
                bool top_left_above_cap = topcode.LeftY2 < capy;
                bool top_left_below_cap = topcode.LeftY < capy;
                bool top_right_below_cap = topcode.RightY > capy;
                bool top_right_above_cap = topcode.RightY2 < capy;
                bool top_right_above_cap1 = topcode.RightY < capy;
                bool top_left_below_cap1 = topcode.LeftY > capy;
                // && binds tighter than ||, so this is four alternatives; the third needs RightY
                // greater than capy and the fourth LeftY greater than capy, so the test holds
                // exactly when LeftY or RightY is greater than capy.
                if (left_below_cap || right_below_cap
                || top_left_above_cap && top_left_below_cap && top_right_below_cap
                || top_left_below_cap1 && top_right_above_cap1 && top_right_above_cap)
                {
                    ++topcode.ElevationIndex;
                    topcode.TagIndex = (wallend) ? TagEnum.TopBlockEnd : TagEnum.TopBlock;
                }
            }
            else
            {
                bool top_left_below_cap = topcode.LeftY < capy;
                bool top_right_below_cap = topcode.RightY2 > capy;
                bool top_left_above_top = topcode.LeftY2 > capy;
                bool top_right_above_cap = topcode.RightY < capy;
                bool center_above_cap = (topcode.CenterY < capy);
                // Checked in order: right-up needs LeftY and CenterY less than capy with RightY2
                // greater; left-up is the mirror; LeftY and RightY both less than capy reset to a
                // top block.
                if (top_left_below_cap && center_above_cap && top_right_below_cap)
                {
                    topcode.TagIndex = TagEnum.BaseClosedCapRightUp;
                }
                else if (top_left_above_top && center_above_cap && top_right_above_cap)
                {
                    topcode.TagIndex = TagEnum.BaseClosedCapLeftUp;
                }
                else if (top_left_below_cap && top_right_above_cap)
                {
                    topcode.Set(eindex, TagEnum.TopBlock);
                }
            }
        }// ConvertHalfClosedCap//
        /// <summary>
        /// Retags the top code for the double cap option with Routines comparisons. A base block
        /// gains one elevation index when LeftY or RightY plus the cap offset equals ty (e.g.
        /// BlockY 10, block height 8, offset 3 and LeftY 15 give 18), when the centre passes GTE
        /// against capy, or when the centre and exactly one of LeftY2 and RightY2 pass LTE against
        /// ty. Any other top code becomes a top block if LeftY and RightY both pass LTE against
        /// capy, or a double top block with a doubled cap top if exactly one does.
        /// </summary>
        public static void ConvertDoubleCap(ref StackCodeRecord scr, ref StackBlock topcode, bool wallend)
        {
            scr.CapTop = scr.CapHeight;
            double capy = topcode.BlockY + scr.CapHeight;
            double ty = topcode.BlockY + scr.BlkHeight;
            bool left_equal_top = Routines.EQ((topcode.LeftY + scr.CapOffset), ty);
            bool right_equal_top = Routines.EQ((topcode.RightY + scr.CapOffset), ty);
            if (topcode.TagIndex == TagEnum.BaseBlock)
            {	//straight block
                bool top_left_above_top = Routines.LTE(topcode.LeftY2, ty);
                bool center_above_top = Routines.LTE(topcode.CenterY, ty);
                bool top_right_above_top = Routines.LTE(topcode.RightY2, ty);
                bool center_below_cap = Routines.GTE(topcode.CenterY, capy);
                if ((left_equal_top) || (right_equal_top) || (center_below_cap))
                {
                    ++topcode.ElevationIndex;
                    topcode.TagIndex = (wallend) ? TagEnum.TopBlockEnd : TagEnum.TopBlock;
                }
                else if ((top_left_above_top && center_above_top && !top_right_above_top)
                || (!top_left_above_top && center_above_top && top_right_above_top))
                {
                    ++topcode.ElevationIndex;
                    topcode.TagIndex = (wallend) ? TagEnum.TopBlockEnd : TagEnum.TopBlock;
                }
            }
            else
            {
                bool top_left_above_top = Routines.LTE(topcode.LeftY, capy);
                bool top_right_above_top = Routines.LTE(topcode.RightY, capy);
                if (top_left_above_top && top_right_above_top)
                {
                    topcode.TagIndex = (wallend) ? TagEnum.TopBlockEnd : TagEnum.TopBlock;
                }
                else if ((top_left_above_top && !top_right_above_top)
                || (!top_left_above_top && top_right_above_top))
                {
                    topcode.TagIndex = TagEnum.TopBlockDouble;
                    scr.CapTop = scr.CapHeight * 2;
                }
            }
        }// ConvertDoubleCap//
        /// <summary>
        /// Serves both FullTop and FullCap; the cap top is the cap height for FullCap and the
        /// record's top height for FullTop. Unlike the other Convert methods a base block loses one
        /// elevation index, when the centre and exactly one of LeftY and RightY are less than
        /// BlockY. Any other top code is retagged when LeftY and RightY are both less than BlockY
        /// plus the block height.
        /// </summary>
        public static void ConvertFullCap(ref StackCodeRecord scr, ref StackBlock topcode, bool wallend)
        {
            scr.CapTop = (TopOption == StackedTopOptionType.FullCap) ? scr.CapHeight : scr.TopHeight;
            if (topcode.TagIndex == TagEnum.BaseBlock)
            {	//straight block
                bool top_left_above_base = topcode.LeftY < topcode.BlockY;
                bool center_above_base = topcode.CenterY < topcode.BlockY;
                bool top_right_above_base = topcode.RightY < topcode.BlockY;
                if ((top_left_above_base && center_above_base && !top_right_above_base)
                || (!top_left_above_base && center_above_base && top_right_above_base))
                {
                    --topcode.ElevationIndex;
                    topcode.TagIndex = (wallend) ? ((TopOption == StackedTopOptionType.FullCap) ? TagEnum.TopBlockEnd : TagEnum.BaseFullTopEnd) 
                                                : ((TopOption == StackedTopOptionType.FullCap) ? TagEnum.TopBlock : TagEnum.BaseFullTop);
                }
            }
            else
            {
                double ty = topcode.BlockY + scr.BlkHeight;
                bool top_left_above_base = topcode.LeftY < ty;
                bool top_right_above_base = topcode.RightY < ty;
                if (top_left_above_base && top_right_above_base)
                {
                    // This tests FullTop where the base branch tests FullCap; since
                    // TopBaseStackCodes calls this only for those two options, both branches pick
                    // the same tags.
                    topcode.TagIndex = (wallend) ? ((TopOption == StackedTopOptionType.FullTop) ? TagEnum.BaseFullTopEnd : TagEnum.TopBlockEnd)
                                                : ((TopOption == StackedTopOptionType.FullCap) ? TagEnum.TopBlock : TagEnum.BaseFullTop);
                }
            }
        }// ConvertFullCap//
        /// <summary>
        /// Uses the configurable TagCap fields, which start at the full and half top tags.
        /// </summary>
        public static void ConvertSteppedCap(ref StackCodeRecord scr, ref StackBlock topcode, bool wallend)
        {
            // A base block whose centre and exactly one of LeftY and RightY are less than BlockY
            // loses one elevation index and takes TagCapTopFull, with no end form, and a doubled
            // cap top. Other top codes take the half tag when LeftY and RightY are both less than
            // BlockY plus the cap height, or the full tag and a doubled cap top when both are less
            // than BlockY plus the block height at neither end.
            scr.CapTop = scr.CapHeight;
            if (topcode.TagIndex == TagEnum.BaseBlock)
            {	//straight block
                bool top_left_above_base = topcode.LeftY < topcode.BlockY;
                bool center_above_base = topcode.CenterY < topcode.BlockY;
                bool top_right_above_base = topcode.RightY < topcode.BlockY;
                if ((top_left_above_base && center_above_base && !top_right_above_base)
                || (!top_left_above_base && center_above_base && top_right_above_base))
                {
                    --topcode.ElevationIndex;
                    topcode.TagIndex = TagCapTopFull;
                    scr.CapTop = scr.CapHeight * 2;
                }
            }
            else
            {
                double capy = topcode.BlockY + scr.CapHeight;
                double cap2y = topcode.BlockY + scr.BlkHeight;
                bool top_left_above_top_cap = topcode.LeftY < capy;
                bool top_left_above_top_cap2 = topcode.LeftY < cap2y;
                bool top_right_above_top_cap = topcode.RightY < capy;
                bool top_right_above_top_cap2 = topcode.RightY < cap2y;
                if (top_left_above_top_cap && top_right_above_top_cap)
                {
                    topcode.TagIndex = (wallend) ? TagCapTopHalfEnd : TagCapTopHalf;
                }
                else if (top_left_above_top_cap2 && top_right_above_top_cap2 && !scr.LeftEnd && !scr.RightEnd)
                {
                    topcode.TagIndex = (wallend) ? TagCapTopFullEnd : TagCapTopFull;
                    scr.CapTop = scr.CapHeight * 2;
                }
            }
        }// ConvertSteppedCap//
        /// <summary>
        /// Retags the top code for the half end top option, every comparison by Routines.LTE, with
        /// topy at BlockY plus the block height. A base block gains one elevation index and becomes
        /// an out-left or out-right block when LeftY and RightY pass against topy but one of LeftY2
        /// and RightY2 fails; other top codes compare with BlockY and keep their index.
        /// </summary>
        public static void ConvertHalfEndTop(ref StackCodeRecord scr, ref StackBlock topcode, bool wallend)
        {
            scr.CapTop = scr.CapHeight;
            double topy = topcode.BlockY + scr.BlkHeight;
            if (topcode.TagIndex == TagEnum.BaseBlock)
            {	//straight block
                bool top_left_above_top2 = Routines.LTE(topcode.LeftY2, topy);
                bool top_left_above_top1 = Routines.LTE(topcode.LeftY, topy);
                bool top_right_above_top1 = Routines.LTE(topcode.RightY, topy);
                bool top_right_above_top2 = Routines.LTE(topcode.RightY2, topy);
                if (top_left_above_top1 && top_right_above_top1 && !top_right_above_top2)
                {
                    ++topcode.ElevationIndex;
                    // A failing RightY2 gives out-right at the left end and out-left elsewhere; a
                    // failing LeftY2, tested next, always gives out-right.
                    topcode.TagIndex = (scr.LeftEnd) ? TagEnum.TopBlockOutRight : TagEnum.TopBlockOutLeft;
                }
                else if (!top_left_above_top2 && top_left_above_top1 && top_right_above_top1)
                {
                    ++topcode.ElevationIndex;
                    topcode.TagIndex = TagEnum.TopBlockOutRight;
                }
            }
            else
            {
                bool top_left_above_base = Routines.LTE(topcode.LeftY, topy);
                bool top_left_above_top = Routines.LTE(topcode.LeftY, topcode.BlockY);
                bool center_above_top = Routines.LTE(topcode.CenterY, topcode.BlockY);
                bool top_right_above_top = Routines.LTE(topcode.RightY, topcode.BlockY);
                bool top_right_above_base = Routines.LTE(topcode.RightY, topy);
                // Centre and LeftY passing against BlockY with RightY failing gives out-left, or
                // out-right at a wall end; the mirror always gives out-right; otherwise LeftY and
                // RightY passing against topy give a top block, or out-right at a wall end.
                if (top_left_above_top && center_above_top && !top_right_above_top)
                {
                    topcode.TagIndex = (wallend) ? TagEnum.TopBlockOutRight : TagEnum.TopBlockOutLeft;
                }
                else if (!top_left_above_top && center_above_top && top_right_above_top)
                {
                    topcode.TagIndex = TagEnum.TopBlockOutRight;
                }
                else if (top_left_above_base && top_right_above_base)
                {
                    topcode.TagIndex = (wallend) ? TagEnum.TopBlockOutRight : TagEnum.TopBlock;
                }
            }
        }// ConvertHalfEndTop//
        /// <summary>
        /// Reads and overwrites the static working fields, and adds to StackCount and StackCode
        /// without clearing them first.
        /// </summary>
        public static void TopBaseStackCodes(ref StackCodeRecord scr, ref StackBlock topcode, ref StackBlock basecode)
        {
            bool wallend = (scr.LeftEnd || scr.RightEnd);
            // Spacer positions use the plain base block; others use straight base blocks, in their
            // end form at either end.
            TagEnum base_block_tag_index = (scr.Spacer) ? TagEnum.BaseBlock
                                                    : (scr.LeftEnd || scr.RightEnd) ? TagEnum.StraightBaseBlockEnd
                                                    : TagEnum.StraightBaseBlock;
            basecode.Set(scr.ElevIndex, base_block_tag_index);
            dash = scr.Spacer;
            thisy = scr.Bottom;
            lefty = scr.TopYL - scr.BlkHeight;
            righty = scr.TopYR - scr.BlkHeight;
            lefty2 = scr.TopYL2 - scr.BlkHeight;
            righty2 = scr.TopYR2 - scr.BlkHeight;
            maxtop = Math.Max(lefty, righty);
            eindex = scr.ElevIndex;
            // E.g. Bottom 0, block height 8, TopYL 30 and TopYR 20 give maxtop 22; thisy steps 0,
            // 8, 16, 24, so eindex rises by 3 and dash flips three times. With Bottom already at
            // or past maxtop nothing changes; otherwise the block height must be greater than zero
            // or the loop never ends.
            while (thisy < maxtop)
            {	// top level block
                thisy += scr.BlkHeight;
                dash = !dash;
                ++eindex;
            }
            // Set also records thisy and the five top heights, which the Convert step compares.
            // With dash set the tag is a dash block while thisy is less than lefty or righty, else
            // a base block.
            if (dash)
            {
                if (thisy < lefty || thisy < righty)
                {
                    topcode.Set(eindex, (wallend) ? TagEnum.DashBlockEnd : TagEnum.DashBlock, thisy, scr.TopYL, scr.TopYR, scr.TopYL2, scr.TopYR2, scr.TopYC);
                }
                else
                {
                    topcode.Set(eindex, TagEnum.BaseBlock, thisy, scr.TopYL, scr.TopYR, scr.TopYL2, scr.TopYR2, scr.TopYC);
                }
            }
            else
            {
                // Without dash the tag is always a dash block; the end form is used only at a wall
                // end whose level top, thisy plus one block, exceeds TopYC and at least one of
                // TopYL and TopYR.
                double ty = thisy + scr.BlkHeight;
                bool top_left_above_top = ty > scr.TopYL;
                bool top_right_above_top = ty > scr.TopYR;
                bool center_above_top = ty > scr.TopYC;
                if ((top_left_above_top || top_right_above_top) && center_above_top)
                {
                    topcode.Set(eindex, (wallend) ? TagEnum.DashBlockEnd : TagEnum.DashBlock, thisy, scr.TopYL, scr.TopYR, scr.TopYL2, scr.TopYR2, scr.TopYC);
                }
                else
                {
                    topcode.Set(eindex, TagEnum.DashBlock, thisy, scr.TopYL, scr.TopYR, scr.TopYL2, scr.TopYR2, scr.TopYC);
                }
            }
            // Options with no case, such as NoneCap, leave the provisional top code as set.
            switch (TopOption)
            {
                case StackedTopOptionType.FullTop:
                case StackedTopOptionType.FullCap:
                    ConvertFullCap(ref scr, ref topcode, wallend);
                    break;
                case StackedTopOptionType.HalfOpenCap:
                    ConvertHalfOpenCap(ref scr, ref topcode, wallend);
                    break;
                case StackedTopOptionType.HalfClosedCap:
                    ConvertHalfClosedCap(ref scr, ref topcode, wallend);
                    break;
                case StackedTopOptionType.DoubleCap:
                    ConvertDoubleCap(ref scr, ref topcode, wallend);
                    break;
                case StackedTopOptionType.DualSteppedCap:
                    ConvertSteppedCap(ref scr, ref topcode, wallend);
                    break;
                case StackedTopOptionType.HalfEndTop:
                    ConvertHalfEndTop(ref scr, ref topcode, wallend);
                    break;
                default:
                    break;
            }
            // tag carries over between iterations, so the middle-level tests read the tag chosen
            // for the level beneath.
            TagRecord tag = StackData.Tags[0];  // dash
            int top_index = topcode.ElevationIndex;
            int bot_index = basecode.ElevationIndex;
            // The pass restarts at Bottom; if a Convert step left the top index below the base
            // index, nothing is placed or appended.
            thisy = scr.Bottom;
            for (int i = bot_index; i <= top_index; i++)
            {
                if (i == bot_index)
                {	// add count of base block tag
                    ++scr.StackCount;
                    tag = StackData.Tags[(int)basecode.TagIndex];
                }
                else
                {
                    // The top level counts only when its code starts with F; the base and every
                    // middle level always count.
                    if (i == top_index)
                    {	// do top block tag
                        tag = StackData.Tags[(int)topcode.TagIndex];
                        if (tag.StackCode.StartsWith("F"))
                            ++scr.StackCount;
                    }
                    else if (!tag.StackCode.Equals("-"))
                    {	// Dash as bottom block
                        // Middle levels alternate: a dash after any non-dash code, then a dash
                        // block tag, or its end form, after a dash.
                        ++scr.StackCount;
                        tag = StackData.Tags[0];  // dash
                    }
                    else
                    {
                        ++scr.StackCount;
                        TagEnum indexKeyOptionNonEnd = TagEnum.DashBlock;
                        TagEnum indexKeyOptionEnd = TagEnum.DashBlockEnd;
                        // Only the level right after a dash base is checked. E.g. BaseYL 5, BaseYR
                        // 20 and thisy 8: left is less than thisy, the centre 12.5 and right are
                        // not, so straight base tags replace the dash block tags.
                        if (i == (bot_index + 1))
                        {   // check if lower block should be lifted (not the dash option only)
                            double bottom_left_dash = scr.BaseYL;
                            double bottom_right_dash = scr.BaseYR;
                            double bottom_center_dash = ((scr.BaseYL + scr.BaseYR) / 2);
                            bool left_above_dash_one = (bottom_left_dash < thisy);
                            bool right_above_dash_one = (bottom_right_dash < thisy);
                            bool center_below_dash_one = (bottom_center_dash < thisy);
                            if ((left_above_dash_one && !center_below_dash_one && !right_above_dash_one)
                             || (!left_above_dash_one && !center_below_dash_one && right_above_dash_one))
                            {   // lift the lower block 1 block high
                                indexKeyOptionNonEnd = TagEnum.StraightBaseBlock;
                                indexKeyOptionEnd = TagEnum.StraightBaseBlockEnd;
                            }
                        }
                        if (scr.LeftEnd || scr.RightEnd)
                        {
                            tag = StackData.Tags[(int)indexKeyOptionEnd];
                        }
                        else
                        {
                            tag = StackData.Tags[(int)indexKeyOptionNonEnd];
                        }
                    }
                }
                // Dash levels add a placeholder layout with no drawing, no position and block
                // index -1.
                if (tag.StackCode == "-")
                {
                    BlockLayout layout = new BlockLayout("-", "", "", null, BlockLabelType.Normal, "-", -1);
                    scr.BlockLayouts?.Add(layout);
                }
                else
                {
                    PlaceBlock(scr, tag, thisy, SRWLayer.Default, i, false);
                    // These cap codes also place the tag's upper block at thisy plus the cap
                    // height.
                    if (tag.StackCode == "C,C")
                    {
                        PlaceBlock(scr, tag, (thisy + scr.CapHeight), SRWLayer.Default, i, true);
                    }
                    if (tag.StackCode == "C,CHl")
                    {
                        PlaceBlock(scr, tag, (thisy + scr.CapHeight), SRWLayer.Default, i, true);
                    }
                    if (tag.StackCode == "C,CHr")
                    {
                        PlaceBlock(scr, tag, (thisy + scr.CapHeight), SRWLayer.Default, i, true);
                    }
                }
                scr.StackCode += "," + tag.StackCode;
                thisy += scr.BlkHeight;
            }
            // NoneCap counts every level whatever its code; e.g. base index 2 and top index 5 give
            // 4.
            if (TopOption == StackedTopOptionType.NoneCap)
            {
                scr.StackCount = (top_index - bot_index) + 1;
            }
            // Only one trailing dash is removed, e.g. ",X,-" becomes ",X".
            if (scr.StackCode.EndsWith(",-"))
            {
                int count = scr.StackCode.Length;
                scr.StackCode = scr.StackCode.Substring(0, (count - 2));
            }
        }//TopBaseStackCodes//
    }
}
// End of file.
