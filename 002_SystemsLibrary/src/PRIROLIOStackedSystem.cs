/*
 * Produces the stack code and block layout for a stacked face built from "F" units.
 * CreateLayoutBlocks fills a stack-code record from the global face block size and the wall
 * height, and CreateStackCode walks it upward one block height at a time, alternating placed units
 * with "-" spacer courses. Where a stack's top or base differs between its left and right sides,
 * the middle-stack routine picks a cut unit whose two-digit code counts width steps of size
 * increment. The stack routines share instance fields (thisy, topy, spacer, increment and the
 * block-height values) that only CreateStackCode resets, so they must be reached through it.
 * SystemLayout runs the design engine and, for a new gravity design, swaps and deepens the unit in
 * row k of each stage k from the second on until the design check passes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AnalysisLibrary;
using static AnalysisLibrary.Routines.Routines;

namespace SystemsLibrary
{
    /// <summary>
    /// Stacked-unit BlockSystem whose stacks are written as comma-separated codes that start with
    /// the bottom y.
    /// </summary>
    public class PRIROLIOStackedSystem : BlockSystem
    {
        double bwd2;    //block width/2
        double bhd1;    //block height
        double bhd2;    //block height/2
        double bhd4;    //block height/4 (not currently used)

        /// <summary>
        /// Bottom of the stack being built, after Bottom has been moved by whole block heights to
        /// the highest value not above MinBase.
        /// </summary>
        double bottomv;
        /// <summary>
        /// Highest of the left, right and centre top y; every stack loop runs while thisy is at or
        /// below it.
        /// </summary>
        double topy;
        /// <summary>
        /// Y of the course being placed; CreateStackCode sets it to bottomv and the stack routines
        /// advance it by BlockHeight per course.
        /// </summary>
        double thisy;
        double thisy1;
        double thisy2;
        double thisy1t;
        /// <summary>
        /// When true the next course is written as a "-" spacer rather than a unit; each course
        /// flips it.
        /// </summary>
        bool spacer;
        /// <summary>
        /// Set true by CreateStackCode and cleared by the first spacer course in CreateBasketStack.
        /// </summary>
        bool bbase;
        bool cap;
        bool leftcap;
        bool rightcap;
        bool dobottom;
        /// <summary>
        /// Width step, Util.ConvertUnits_ft_in(0.5), counted by the two-digit number in a cut-unit
        /// code such as "F12r"; PlaceBlock scales the extender by the same value.
        /// </summary>
        double increment;
        double overlap;
        bool needcap;
        public PRIROLIOStackedSystem(Section section, bool gravity) : base(section, gravity)
        {
        }

        #region "Internal Functions"
        /// <summary>
        /// Returns a one-block Row for the first GlobalVar.BlocksAvailable entry whose type begins
        /// with code and whose Depth_M is at least depth, so catalog order decides between several
        /// matches; returns null when nothing matches.
        /// </summary>
        Row FindBlock(string code, double depth)
        {
            int len = code.Length;
            foreach (BlockRec br in GlobalVar.BlocksAvailable)
            {
                if (code == br.Blktype.Substring(0, len) && br.Depth_M >= depth)
                {
                    Row row = new Row(br);
                    row.Blocks = new List<BlockRec>();
                    row.Blocks.Add(new WallBlocks(br));
                    row.Depth_M = br.Depth_M;
                    return row;
                }
            }
            return null;
        }

        /// <summary>
        /// Accepts a code that starts with prefix followed by a digit, and by a second digit when a
        /// third character exists; characters after the third are not checked. For prefix "F":
        /// "F1", "F12" and "F12r" pass, while "F", "FX" and "G12" fail.
        /// </summary>
        bool BlockTypeValid(string code, string prefix)
        {
            if (code.Length < 2)
                return false;
            if (code.Substring(0, 1) != prefix)
                return false;
            if (code.Length > 1)
                if (!(Char.IsDigit(code[1])))
                    return false;
            if (code.Length > 2)
                if (!(Char.IsDigit(code[2])))
                    return false;
            return true;
        }

        /// <summary>
        /// Picks a catalog index for row k of stage k, installs that entry as the row's first block
        /// and returns the index so NewCalcMethod can step on from it. The starting index is the
        /// first entry with the prefix and at least mindepth depth, or 0 if none has both. Only
        /// when newRow.Length / designHt is below Preferences.MinLh does it search further: it
        /// looks for a valid prefixed entry whose depth equals the row's current Length, then moves
        /// to deeper valid entries until depth / designHt reaches MinLh or the valid run ends. With
        /// no Design it returns 0 and changes nothing.
        /// </summary>
        private int AdjustForMinLH(string prefix, int k, Row newRow, double designHt, double mindepth)
        {
            if (Design == null)
                return 0;
            // The replacement is built fresh from the catalog entry, so the current block's origin
            // is kept here and put back after the swap.
            PointF origin = Design.Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin;
            int i = 0;
            int bi;
            // get first block of this row to get minimum depth
            for (bi = 0; bi < GlobalVar.BlocksAvailable.Count; bi++)
            {
                if ((GlobalVar.BlocksAvailable[bi].Blktype.Substring(0, 1) == prefix) &&
                    (GlobalVar.BlocksAvailable[bi].Depth_M >= mindepth))
                {
                    i = bi;
                    break;
                }
            }
            // Example: designHt 10 and MinLh 0.6; a Length of 4 gives 0.4, so the search runs, and
            // a climb that starts at a depth-4 entry stops at the first following valid entry
            // whose depth is 6 or more.
            if ((newRow.Length / designHt) < GlobalVar.Preferences.MinLh)
            {
                while (i < GlobalVar.BlocksAvailable.Count - 1)
                {
                    WallBlocks block = GlobalVar.BlocksAvailable[i];
                    if (!(BlockTypeValid(block.Blktype, prefix)))
                        break;
                    if (block.Depth_M == Design.Section.WallStructures[k].WallRows[k].Length)
                    {
                        // found a block equal size to current row, look for bigger block
                        while ((block.Depth_M / designHt) < GlobalVar.Preferences.MinLh)
                        {
                            if (i < GlobalVar.BlocksAvailable.Count - 1)
                            {
                                if (BlockTypeValid(GlobalVar.BlocksAvailable[i + 1].Blktype, prefix))
                                {
                                    i++;
                                    block = GlobalVar.BlocksAvailable[i];
                                }
                                else
                                    break;
                            }
                            else
                                break;
                        }
                        // After the climb, whether or not MinLh was reached, the scan ends and i
                        // is the entry to install.
                        break;
                    }
                    i++;
                }
            }
            // The old block's depth and density are taken off before the swap and the new block's
            // are added after, so Length and Density_M stay sums over the row's blocks.
            Design.Section.WallStructures[k].WallRows[k].Length -=
                Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
            Design.Section.WallStructures[k].WallRows[k].Density_M -=
                Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
            Design.Section.WallStructures[k].WallRows[k].Blocks.Remove(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
            // Add puts the new block at the end of the list; the reads of Blocks[0] that follow
            // refer to it when the row held a single block before the swap.
            Design.Section.WallStructures[k].WallRows[k].Blocks.Add(new WallBlocks(GlobalVar.BlocksAvailable[i]));  // found a match
            Design.Section.WallStructures[k].WallRows[k].BlockName = GlobalVar.BlocksAvailable[i].BlockName;
            Design.Section.WallStructures[k].WallRows[k].Length +=
                Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
            Design.Section.WallStructures[k].WallRows[k].Density_M +=
                Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
            Design.Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin = origin;
            Design.Section.WallStructures[k].WallRows[k].CopyBlock(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
            // The row's Granular_V follows the installed block's value.
            Design.Section.WallStructures[k].WallRows[k].Granular_V = Design.Section.WallStructures[k].WallRows[k].Blocks[0].Granular_V;
            return i;
        }

        /// <summary>
        /// Maps a drawing layer to a fixed layer name. End and Corner share "_BlockCap" with Cap,
        /// and any other value returns given unchanged.
        /// </summary>
        private string GetLayerName(SRWLayer layer, string given)
        {
            string layerName = given;
            switch (layer)
            {
                case SRWLayer.Cap:
                    layerName = "_BlockCap";
                    break;
                case SRWLayer.Top:
                    layerName = "_BlockTop";
                    break;
                case SRWLayer.Wall:
                    layerName = "_BlockWall";
                    break;
                case SRWLayer.Base:
                    layerName = "_BlockBase";
                    break;
                case SRWLayer.Half:
                    layerName = "_BlockHalf";
                    break;
                case SRWLayer.End:
                    layerName = "_BlockCap";
                    break;
                case SRWLayer.Corner:
                    layerName = "_BlockCap";
                    break;
                default:
                    break;
            }
            return layerName;
        }


        /// <summary>
        /// Adds one unit to the stack. The code is appended to StackCode on every call, while a
        /// layout entry and a draw call happen only when index is non-negative and the catalog
        /// entry is not null. thisy is the course's bottom y, and xoff shifts the unit right from
        /// LeftX.
        /// </summary>
        private void PlaceBlock(ref PRIROLIOStackedStackCodeRecord bscr, string code,
            DrawPRIROLIOStackedBlock drawcallback, double xoff, double thisy, int index, SRWLayer layer)
        {
            double offset = 0;
            // Each call adds ",code", e.g. "0.80,-" becomes "0.80,-,F10r".
            bscr.StackCode += "," + code;
            string baseCode = code;
            // The side suffix is dropped only for the extender check: "F10r" is checked as "F10",
            // while the full code still goes into StackCode and the layout. "F" and
            // three-character codes pass through as they are.
            if (baseCode.Length == 4)  // strip l or r suffix
            {
                if (baseCode.EndsWith("l") || baseCode.EndsWith("r"))
                    baseCode = baseCode.Substring(0, 3);
            }
            if (index >= 0)
            {
                double x = (bscr.LeftX + xoff);
                BlockRec br = GlobalVar.BlocksAvailable[index];
                if (br != null)
                {
                    PointD loc = new PointD((float)(x), (float)(thisy + offset));
                    string bname = br.DrawingName;
                    int extender = 0;
                    // When the code carries a two-digit extender, the drawing name gets it
                    // appended, e.g. "_13". For a plain "F", extender stays 0 and the layout width below
                    // is 0.
                    if (StackedSystemRoutines.CheckForExtender(baseCode, 'F', out extender))
                        bname = bname + "_" + extender.ToString("D2");
                    string lname = br.LayerName;
                    // GetLayerName overrides the catalog layer for every named SRWLayer case, so
                    // the catalog layer name survives only for other values.
                    string layerstr = GetLayerName(layer, lname);
                    if (layerstr != lname)
                        lname = layerstr;
                    BlockLabelType lt = BlockLabelType.Normal;
                    // CreateLayoutBlocks sets BlockLayouts to null, so layouts are collected only
                    // when a caller supplies a list.
                    if (bscr.BlockLayouts != null)
                    {
                        // Example: an extender of 12 gives a layout width of 12 steps of
                        // ConvertUnits_ft_in(0.5).
                        double bwidth = extender * Util.ConvertUnits_ft_in(0.5);
                        BlockLayout layout = new BlockLayout(br.Blktype, bname, lname, loc, bwidth, lt, code);
                        // Both heights are the course bottom, so the recorded layout is level.
                        layout.LeftHeight = thisy;
                        layout.RightHeight = thisy;
                        bscr.BlockLayouts.Add(layout);
                    }
                    // The draw callback is optional; with null, only the code string and any
                    // layout entry are produced.
                    drawcallback?.Invoke(loc, 0, bname, lname, 0.09f, 0);
                }
            }
        }

        /// <summary>
        /// Builds the leftmost stack. Unlike the other stacks, it derives Bottom from MinBase plus
        /// VerticalOffset before snapping it, and it places only "F10r" units. Courses alternate
        /// between a spacer and a unit, starting from the spacer flag CreateStackCode set. A unit
        /// goes on the Top layer when its bottom is above both tops and on the Half layer
        /// otherwise. The loop ends past topy, or at a spacer course whose y is above LeftYTop and
        /// below RightYTop.
        /// </summary>
        private void CreateFirstStack(ref PRIROLIOStackedStackCodeRecord bscr,
            DrawPRIROLIOStackedBlock drawcallback)
        {
            // Example: MinBase 1, VerticalOffset 0.3 and BlockHeight 0.5 give a start of 1.3,
            // which is stepped down to 0.8, the highest 0.5 step from 1.3 that is not above
            // MinBase.
            bscr.Bottom = bscr.MinBase + bscr.VerticalOffset;
            while (bscr.Bottom < bscr.MinBase)
                bscr.Bottom += bscr.BlockHeight;
            while (bscr.Bottom > bscr.MinBase)
                bscr.Bottom -= bscr.BlockHeight;

            bottomv = bscr.Bottom;
            bscr.LeftSHeight = bscr.LeftYTop - bottomv;
            bscr.RightSHeight = bscr.RightYTop - bottomv;
            topy = System.Math.Max(System.Math.Max(bscr.LeftYTop, bscr.RightYTop), bscr.CenterYTop);

            thisy = bottomv;
            bscr.PrevY = thisy;
            bscr.TopStackY = thisy;
            bscr.BottomStackY = thisy;
            // Storing the opposite of the starting flag means a neighbouring stack an even number
            // of courses away starts on the other phase, so units and spacers alternate from stack
            // to stack.
            bscr.Spacer = !spacer;
            // The code begins with the bottom y to two decimals, e.g. "0.80"; each course then
            // adds ",-" or a unit code.
            bscr.StackCode = thisy.ToString("F2");
            // DesignHeight is measured from the snapped bottom to the centre top.
            bscr.DesignHeight = bscr.CenterYTop - bottomv;
            needcap = true;
            while (thisy <= topy)
            {
                if (spacer)
                {
                    // A spacer course at a level between the two tops ends this stack early.
                    if ((thisy > bscr.LeftYTop) && (thisy < bscr.RightYTop))
                        break;
                    else
                    {
                        bscr.StackCode += ",-";
                        bscr.TopStackY += bhd1;
                        bscr.SHeight += bhd1;
                        spacer = false;
                    }
                }
                else
                {
                    if ((thisy > bscr.LeftYTop) && (thisy > bscr.RightYTop))
                    {
                        PlaceBlock(ref bscr, "F10r", drawcallback, 0, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Top);
                    }
                    else
                    {
                        PlaceBlock(ref bscr, "F10r", drawcallback, 0, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Half);
                    }
                    bscr.TopStackY += bhd1;
                    bscr.SHeight += bhd1;
                    spacer = true;
                }
                thisy += bscr.BlockHeight;
                dobottom = false;
            }
        }

        /// <summary>
        /// Zeroes TopStackY and SHeight, then appends truncate(topy / BlockHeight) full "F" units
        /// on the Wall layer; e.g. topy 10 with BlockHeight 3 gives 3 units. It adds no spacers and
        /// passes the current thisy for every unit.
        /// </summary>
        private void CreateAnalysisCapStack(ref PRIROLIOStackedStackCodeRecord bscr,
            DrawPRIROLIOStackedBlock drawcallback)
        {
            int rowCount = (int)System.Math.Truncate(topy / bscr.BlockHeight);
            bscr.TopStackY = 0;
            bscr.SHeight = 0;
            for (int j = 0; j < rowCount; j++)
            {
                PlaceBlock(ref bscr, "F", drawcallback, 0, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Wall);
                bscr.TopStackY += bhd1;
                bscr.SHeight += bhd1;
            }
        }

        /// <summary>
        /// Builds a middle stack course by course from thisy up to topy. A spacer course writes
        /// ",-". A unit course tests the course bottom against the left and right tops and the
        /// course top against the left and right bases with GT. When those results differ between
        /// sides, it places a cut unit sized by linear interpolation along the boundary segment.
        /// The top cases are checked before the base cases. Otherwise it places a full "F", on the
        /// Top layer for a column and on the Wall layer elsewhere.
        /// </summary>
        private void CreateBasketStack(ref PRIROLIOStackedStackCodeRecord bscr,
            DrawPRIROLIOStackedBlock drawcallback)
        {
            while (thisy <= topy)
            {
                if (spacer)
                {
                    bscr.StackCode += ",-";
                    bscr.TopStackY += bhd1;
                    bscr.SHeight += bhd1;
                    spacer = false;
                    bbase = false;
                }
                else
                {
                    // Working copies of the column's corners; the point scans below replace them
                    // with the ends of the boundary segment around the course and leave the record
                    // unchanged.
                    double cxf = bscr.LeftX;
                    double cxt = bscr.RightX;
                    double cyf = bscr.LeftYTop;
                    double cyf1 = bscr.RightYTop;
                    double cyf2 = bscr.LeftYBase;
                    double cyf3 = bscr.RightYBase;
                    bool bl = GT(thisy, cyf);
                    bool br = GT(thisy, cyf1);
                    bool bl1 = GT(thisy + bhd1, cyf2);
                    bool br1 = GT(thisy + bhd1, cyf3);
                    double dy;
                    double dx1 = 0;
                    double we = 0;
                    double frac = 0;
                    // Here the left and right top results differ this way round: TopPoints are
                    // scanned left to right, each point passed becomes the segment start, and if
                    // no point ends the segment the right top is used as its end.
                    if (bl && !br)
                    {
                        bool found = false;
                        foreach (PointD pt in bscr.TopPoints)
                        {
                            if (GT(thisy, cyf) && !(GT(thisy, pt.Y)))
                            {
                                cxt = pt.X;
                                cyf1 = pt.Y;
                                found = true;
                                break;
                            }
                            else
                            {
                                cxf = pt.X;
                                cyf = pt.Y;
                            }
                        }
                        if (!found)
                        {
                            cxt = bscr.RightX;
                            cyf1 = bscr.RightYTop;
                        }
                        dy = cyf1 - cyf;
                        // When EQ(dy, 0) holds there is no slope to interpolate on, so a full unit
                        // is placed.
                        if (EQ(dy, 0))
                        {
                            PlaceBlock(ref bscr, "F", drawcallback, 0, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Top);
                        }
                        else
                        {
                            // Interpolates the x of the segment at thisy; we is that x measured
                            // from LeftX.
                            frac = (thisy - cyf) / dy;
                            dx1 = (cxt - cxf) * frac;
                            we = cxf - bscr.LeftX + dx1;
                            // ind counts increments from we to the right edge, plus one. Example:
                            // BlockWidth 18, increment 0.5 and we 12.2 give (18 − 12.2) / 0.5 =
                            // 11.6, so ind is 12, the code is "F12r", and the unit is offset 18 −
                            // 6 = 12 so its right edge meets RightX.
                            int ind = (int)System.Math.Truncate((bscr.BlockWidth - we) / this.increment) + 1;
                            // For ind 1 or 2 nothing is placed or appended, though the course
                            // height is still added below; an ind of 3 is raised to 4, and an ind
                            // outside 1 to 19 gives a full "F".
                            if ((ind > 0) && (ind < 20))
                            {
                                if (ind > 2)
                                {
                                    if (ind < 4)
                                        ind = 4;
                                    if (ind > 19)
                                        ind = 19;
                                    string tstr = "F" + ind.ToString("D2") + "r";
                                    we = bscr.BlockWidth - ind * increment;
                                    PlaceBlock(ref bscr, tstr, drawcallback, we, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Top);
                                }
                            }
                            else
                            {
                                PlaceBlock(ref bscr, "F", drawcallback, 0, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Top);
                            }
                        }
                    }
                    else if (!bl && br)
                    {
                        // Mirrored case: TopPoints are scanned from the right end, and the cut
                        // unit is an "l" code placed at offset 0 so it starts at LeftX.
                        for (int j = bscr.TopPoints.Count - 1; j >= 0; j--)
                        {
                            PointD pt = bscr.TopPoints[j];
                            if (!GT(thisy, cyf) && GT(thisy, pt.Y))
                            {
                                cxt = pt.X;
                                cyf1 = pt.Y;
                                break;
                            }
                            else
                            {
                                cxf = pt.X;
                                cyf = pt.Y;
                            }
                        }
                        dy = cyf - cyf1;
                        if (EQ(dy, 0))
                        {
                            PlaceBlock(ref bscr, "F", drawcallback, 0, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Top);
                        }
                        else
                        {
                            frac = (cyf - thisy) / dy;
                            dx1 = (cxt - cxf) * frac;
                            dx1 += cxf - bscr.LeftX;
                            // Example: dx1 3.2 with increment 0.5 gives 6 + 1 = 7, so the code is
                            // "F07l".
                            int ind = (int)System.Math.Truncate(dx1 / this.increment) + 1;
                            if ((ind > 0) && (ind < 20))
                            {
                                if (ind > 2)
                                {
                                    if (ind < 4)
                                        ind = 4;
                                    if (ind > 19)
                                        ind = 19;
                                    string tstr = "F" + ind.ToString("D2") + "l";
                                    PlaceBlock(ref bscr, tstr, drawcallback, 0, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Top);
                                }
                            }
                            else
                            {
                                PlaceBlock(ref bscr, "F", drawcallback, 0, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Top);
                            }
                        }
                    }
                    else if (!bl1 && br1)
                    {
                        bool found = false;
                        foreach (PointD pt in bscr.BottomPoints)
                        {
                            if (!GT(thisy + bhd1, cyf2) && GT(thisy + bhd1, pt.Y))
                            {
                                cxt = pt.X;
                                cyf3 = pt.Y;
                                found = true;
                                break;
                            }
                            else
                            {
                                cxf = pt.X;
                                cyf2 = pt.Y;
                            }
                        }
                        if (!found)
                        {
                            cxt = bscr.RightX;
                            cyf3 = bscr.RightYBase;
                        }
                        dy = cyf2 - cyf3;
                        if (EQ(dy, 0))
                            PlaceBlock(ref bscr, "F", drawcallback, 0, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Base);
                        else
                        {
                            // frac locates the course top between the segment ends, measured from
                            // cyf2.
                            frac = (cyf2 - (thisy + bhd1)) / dy;
                            dx1 = (cxt - cxf) * frac;
                            we = cxf - bscr.LeftX + dx1;
                            int ind = (int)System.Math.Truncate((bscr.BlockWidth - we) / this.increment) + 1;
                            if ((ind > 0) && (ind < 20))
                            {
                                if (ind > 2)
                                {
                                    if (ind < 4)
                                        ind = 4;
                                    if (ind > 19)
                                        ind = 19;
                                    string tstr = "F" + ind.ToString("D2") + "r";
                                    we = bscr.BlockWidth - ind * increment;
                                    PlaceBlock(ref bscr, tstr, drawcallback, we, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Base);
                                }
                            }
                            else
                            {
                                PlaceBlock(ref bscr, "F", drawcallback, 0, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Base);
                            }
                        }
                    }
                    else if (bl1 && !br1)
                    {
                        for (int j = bscr.BottomPoints.Count - 1; j >= 0; j--)
                        {
                            PointD pt = bscr.BottomPoints[j];
                            if (GT(thisy + bhd1, cyf2) && !(GT(thisy + bhd1, pt.Y)))
                            {
                                cxt = pt.X;
                                cyf3 = pt.Y;
                                break;
                            }
                            else
                            {
                                cxf = pt.X;
                                cyf2 = pt.Y;
                            }
                        }
                        dy = cyf3 - cyf2;
                        if (EQ(dy, 0))
                            PlaceBlock(ref bscr, "F", drawcallback, 0, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Base);
                        else
                        {
                            frac = (thisy + bhd1 - cyf2) / dy;
                            dx1 = (cxt - cxf) * frac;
                            dx1 += cxf - bscr.LeftX;
                            int ind = (int)System.Math.Truncate(dx1 / this.increment) + 1;
                            if ((ind > 0) && (ind < 20))
                            {
                                if (ind > 2)
                                {
                                    if (ind < 4)
                                        ind = 4;
                                    if (ind > 19)
                                        ind = 19;
                                    string tstr = "F" + ind.ToString("D2") + "l";
                                    PlaceBlock(ref bscr, tstr, drawcallback, 0, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Base);
                                }
                            }
                            else
                            {
                                PlaceBlock(ref bscr, "F", drawcallback, 0, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Base);
                            }
                        }
                    }
                    else if (bscr.Column)
                    {
                        PlaceBlock(ref bscr, "F", drawcallback, 0, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Top);
                    }
                    else
                    {
                        PlaceBlock(ref bscr, "F", drawcallback, 0, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Wall);
                    }
                    // Spacer and unit courses alike add one block height to TopStackY and SHeight.
                    bscr.TopStackY += bhd1;
                    bscr.SHeight += bhd1;
                    spacer = true;
                }
                thisy += bscr.BlockHeight;
            }
            // Takes back one block height so TopStackY ends at the bottom of the last course
            // rather than at its top.
            bscr.TopStackY -= bhd1;
        }

        /// <summary>
        /// Builds the rightmost stack as the mirror of CreateFirstStack: "F10l" units on the Top or
        /// Half layer. It ends past topy, or at a spacer course whose y is below LeftYTop and above
        /// RightYTop.
        /// </summary>
        private void CreateLastStack(ref PRIROLIOStackedStackCodeRecord bscr,
            DrawPRIROLIOStackedBlock drawcallback)
        {
            while (thisy <= topy)
            {
                if (spacer)
                {
                    if ((thisy < bscr.LeftYTop) && (thisy > bscr.RightYTop))
                        break;
                    else
                    {
                        bscr.StackCode += ",-";
                        bscr.TopStackY += bhd1;
                        bscr.SHeight += bhd1;
                        spacer = false;
                        dobottom = false;
                    }
                }
                else
                {
                    if ((thisy > bscr.LeftYTop) && (thisy > bscr.RightYTop))
                    {
                        PlaceBlock(ref bscr, "F10l", drawcallback, 0, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Top);
                    }
                    else
                    {
                        PlaceBlock(ref bscr, "F10l", drawcallback, 0, thisy, PRIROLIOStackedRoutines.Tags.F00, SRWLayer.Half);
                    }
                    bscr.TopStackY += bhd1;
                    bscr.SHeight += bhd1;
                    spacer = true;
                }
                thisy += bscr.BlockHeight;
                dobottom = false;
            }
        }
        #endregion
        #region "Stack Code Functions"
        /// <summary>
        /// Entry point for one stack. It resets the shared fields from bscr, then sends a First
        /// stack to CreateFirstStack, a Last stack to CreateLastStack and any other stack to
        /// CreateBasketStack. On return, bscr holds the stack code, the snapped bottom, the heights
        /// and the Spacer phase that the next stack reads.
        /// </summary>
        public void CreateStackCode(ref PRIROLIOStackedStackCodeRecord bscr,
            DrawPRIROLIOStackedBlock drawcallback)
        {
            bwd2 = bscr.BlockWidth / 2;
            bhd1 = bscr.BlockHeight;
            bhd2 = bscr.BlockHeight / 2;
            bhd4 = bscr.BlockHeight / 4;
            spacer = bscr.Spacer;
            increment = Util.ConvertUnits_ft_in(0.5);
            bbase = true;
            cap = false;
            leftcap = false;
            rightcap = false;
            dobottom = true;
            bottomv = 0;
            bscr.SHeight = 0;
            // A first stack computes its own bottom, so it is dispatched before the snap and
            // parity steps below.
            if (bscr.First)
            {
                CreateFirstStack(ref bscr, drawcallback);
                return;
            }
            // Moves Bottom by whole block heights to the highest value not above MinBase; e.g.
            // Bottom 0, MinBase 2.3 and height 1 step up to 3 and back to 2.
            while (bscr.Bottom < bscr.MinBase)
                bscr.Bottom += bscr.BlockHeight;
            while (bscr.Bottom > bscr.MinBase)
                bscr.Bottom -= bscr.BlockHeight;
            bottomv = bscr.Bottom;
            bscr.LeftSHeight = bscr.LeftYTop - bottomv;
            bscr.RightSHeight = bscr.RightYTop - bottomv;
            topy = System.Math.Max(System.Math.Max(bscr.LeftYTop, bscr.RightYTop), bscr.CenterYTop);
            // The spacer phase follows the number of courses from the previous stack's bottom. For
            // example, PrevY 0, bottomv 1.5 and height 0.5 give 3 courses, which is odd, so spacer
            // becomes the opposite of the stored flag. Abs makes a downward step's remainder of −1
            // count as odd too.
            if (System.Math.Abs((int)System.Math.Round((bscr.PrevY - bottomv) / bscr.BlockHeight) % 2) == 1)
                spacer = !bscr.Spacer;
            else
                spacer = bscr.Spacer;
            thisy = bottomv;
            bscr.PrevY = thisy;
            bscr.TopStackY = thisy;
            bscr.BottomStackY = thisy;
            // Stored for the next stack, which reads it in the parity step above.
            bscr.Spacer = !spacer;
            bscr.StackCode = thisy.ToString("F2");
            bscr.DesignHeight = bscr.CenterYTop - bottomv;

            dobottom = true;
            if (bscr.Last)
            {
                CreateLastStack(ref bscr, drawcallback);
                return;
            }
            CreateBasketStack(ref bscr, drawcallback);
        }
        public override string SectionStackCode(double designht)
        {
            return SingleColumnStackCode(designht);
        }

        /// <summary>
        /// Produces the stack code for a single level-topped column whose top is Ht minus CapOffset
        /// and that has no First or Last flag, so CreateStackCode runs the middle-stack routine
        /// without drawing or layouts. Example: a top of 10 and BlockHeight 2, starting on a
        /// spacer, give "0.00,-,F,-,F,-,F". The section height is then rewritten from DesignHeight
        /// plus the cap offset, and the code is saved to the section, GlobalVar.StackCode and
        /// StackCodes.txt.
        /// </summary>
        public override void CreateLayoutBlocks(Section section, double textHt, bool drawAll)
        {
            PRIROLIOStackedStackCodeRecord bscr = new PRIROLIOStackedStackCodeRecord();
            double bh = Util.ConvertUnits_ft_in(GlobalVar.FaceBlockHeight);
            double bw = Util.ConvertUnits_ft_in(GlobalVar.FaceBlockWidth);
            bscr.Inches = (GlobalVar.Preferences.DrawingUnitsUS == TDrawingUnitsUS.Inches ) && Util.EngUnits;
            bscr.Millimeters = (GlobalVar.Preferences.DrawingUnitsSI == TDrawingUnitsSI.Millimeter) && !Util.EngUnits;
            bscr.BlockHeight = bh;
            bscr.BlockWidth = bw;
            bscr.VerticalOffset = 0;
            // Reads the first catalog entry, so GlobalVar.BlocksAvailable must not be empty here.
            bscr.TopBlockOffset = Util.ConvertUnits_ft_in(GlobalVar.BlocksAvailable[0].Height_M - GlobalVar.BlocksAvailable[0].TopExpose);
            bscr.TopBlockHeight = Util.ft_mt(GlobalVar.BlocksAvailable[0].Height_M);
            bscr.Spacer = true;
            bscr.Bottom = 0;
            bscr.PrevY = 0;
            bscr.SHeight = 0;
            bscr.DesignHeight = 0;
            bscr.LeftSHeight = 0;
            bscr.RightSHeight = 0;
            bscr.First = false;
            bscr.Last = false;
            bscr.Column = false;
            bscr.StackCode = "";
            bscr.TopStackY = 0;
            bscr.BottomStackY = 0;
            bscr.LeftX = 0;
            bscr.RightX = bw;
            double offset = Util.ConvertUnits_ft_in(section.WallStructure.Geometry.CapOffset);
            bscr.LeftYTop = Util.ConvertUnits_ft_in(section.WallStructure.Geometry.Ht) - offset;
            bscr.RightYTop = bscr.LeftYTop;
            bscr.CenterYTop = bscr.LeftYTop;
            bscr.LeftYTop2 = bscr.LeftYTop;
            bscr.RightYTop2 = bscr.LeftYTop;
            bscr.LeftYBase = 0;
            bscr.RightYBase = 0;
            bscr.LeftYBase2 = 0;
            bscr.RightYBase2 = 0;
            bscr.MinBase = 0;
            bscr.InsideCornerLeft = false;
            bscr.InsideCornerRight = false;
            bscr.OutsideCornerLeft = false;
            bscr.OutsideCornerRight = false;
            bscr.DesignHeight = 0;
            bscr.Index = 0;
            bscr.BlockLayouts = null;
            bscr.TopPoints.Clear();
            bscr.BottomPoints.Clear();

            CreateStackCode(ref bscr, null);
            GlobalVar.StackCode = bscr.StackCode;
            section.BlockStackCode = bscr.StackCode;
            // Ht is written back from the stack's design height plus the cap offset taken off
            // above, converted with ConvertUnits_in_ft.
            section.WallStructure.Geometry.Ht = Util.ConvertUnits_in_ft(bscr.DesignHeight + offset);
            PrintStackCode(bscr);
        }

        /// <summary>
        /// Overwrites StackCodes.txt under GlobalVar.DefaultPath with a heading line followed by
        /// the code.
        /// </summary>
        private void PrintStackCode(PRIROLIOStackedStackCodeRecord sscr)
        {
            StreamWriter sw = new StreamWriter(GlobalVar.DefaultPath + @"\StackCodes.txt");
            sw.WriteLine("Stack Codes");
            sw.WriteLine(sscr.StackCode);
            sw.Flush();
            sw.Close();
        }

        #endregion
        #region "Other Functions"
        /// <summary>
        /// Returns truncate(height / block height) "F" codes joined by commas; e.g. height 7 with
        /// block height 2 gives "F,F,F". Unlike CreateStackCode, it has no leading y and no
        /// spacers. It also resets the shared block-size fields.
        /// </summary>
        private string SingleColumnStackCode(double height)
        {
            string retstr = "";
            double bh = Util.ConvertUnits_ft_in(GlobalVar.FaceBlockHeight);
            double bw = Util.ConvertUnits_ft_in(GlobalVar.FaceBlockWidth);
            bwd2 = bw / 2;
            bhd1 = bh;
            bhd2 = bh / 2;
            bhd4 = bh / 4;

            int nblocks = (int)System.Math.Truncate(height / bh);
            for (int j = 0; j < nblocks; j++)
            {
                retstr += (retstr == "" ? "F" : ",F");
            }
            return retstr;
        }

        /// <summary>
        /// Lays the wall out with the design engine. For a new design, each stage below the top
        /// row then gets the face unit for its bottom row that meets MinLh at the stage's design
        /// height, deepened until the stage passes; the row is carried into the later stages, and
        /// the last, full-height stage is left current.
        /// </summary>
        public override void SystemLayout(TCalcMode calc)
        {
            if (Design == null)
                return;
            Design.Layout(calc);
            // Row changes apply only to a new calculation with gravity; other modes keep the
            // engine's layout.
            if (calc != TCalcMode.cmNewCalc || !GlobalVar.Gravity)
                return;
            // Stage 0 is left as laid out; each later stage k has its row k replaced.
            for (int k = 1; k < Design.Section.WallStructures.Count; k++)
            {
                // Makes stage k current on both the design and its section before its row is
                // changed and checked.
                Design.WallStructure = Design.Section.WallStructure = Design.Section.WallStructures[k];
                // The search starts from the depth of the first face block.
                Row newRow = FindBlock("F", GlobalVar.FaceBlocks[0].Depth_M);
                int blocki = AdjustForMinLH("F", k, newRow, Design.Section.WallStructures[k].Geometry.DesignHt,
                    GlobalVar.FaceBlocks[0].Depth_M);
                NewCalcMethod("F", blocki, k, 0);
                // Later stages are assigned this row, so they start from the unit chosen for stage
                // k.
                for (int m = k + 1; m < Design.Section.WallStructures.Count; m++)
                    Design.Section.WallStructures[m].WallRows[k] = Design.Section.WallStructures[k].WallRows[k];
            }
        }

        /// <summary>
        /// Re-runs Design.Calculate(TCalcMode.Design) until it passes or j reaches 4, so starting
        /// from j 0 there are at most four unit changes. Each failed pass moves row k of stage k to
        /// the next catalog entry when that entry is still a valid prefixed type, and otherwise
        /// re-installs the current entry. Example: starting at index 5 with valid types up to index
        /// 7, the failures give 6, 7, 7, 7.
        /// </summary>
        private void NewCalcMethod(string prefix, int blocki, int k, int j)
        {
            if (Design == null)
                return;
            while (!Design.Calculate(TCalcMode.Design) && (j < 4))
            {
                // The origin is kept and put back after the swap, as in AdjustForMinLH.
                PointF origin = Design.Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin;
                if ((blocki < GlobalVar.BlocksAvailable.Count - 1) && (BlockTypeValid(GlobalVar.BlocksAvailable[blocki + 1].Blktype, prefix)))
                {
                    blocki++;
                    // Length and Density_M are adjusted around the swap so they stay sums over the
                    // row's blocks.
                    Design.Section.WallStructures[k].WallRows[k].Length -=
                        Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
                    Design.Section.WallStructures[k].WallRows[k].Density_M -=
                        Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
                    Design.Section.WallStructures[k].WallRows[k].Blocks.Remove(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
                    Design.Section.WallStructures[k].WallRows[k].Blocks.Add(new WallBlocks(GlobalVar.BlocksAvailable[blocki]));  // found a match
                    Design.Section.WallStructures[k].WallRows[k].BlockName = GlobalVar.BlocksAvailable[blocki].BlockName;
                    Design.Section.WallStructures[k].WallRows[k].Length +=
                        Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
                    Design.Section.WallStructures[k].WallRows[k].Density_M +=
                        Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
                }
                else
                {
                    Design.Section.WallStructures[k].WallRows[k].Length -=
                        Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
                    Design.Section.WallStructures[k].WallRows[k].Density_M -=
                        Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
                    Design.Section.WallStructures[k].WallRows[k].Blocks.Remove(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
                    Design.Section.WallStructures[k].WallRows[k].Blocks.Add(new WallBlocks(GlobalVar.BlocksAvailable[blocki]));  // found a match
                    Design.Section.WallStructures[k].WallRows[k].Length +=
                        Design.Section.WallStructures[k].WallRows[k].Blocks[0].Depth_M;
                    Design.Section.WallStructures[k].WallRows[k].Density_M +=
                        Design.Section.WallStructures[k].WallRows[k].Blocks[0].Density_M;
                }
                Design.Section.WallStructures[k].WallRows[k].Blocks[0].BlockOrigin = origin;
                Design.Section.WallStructures[k].WallRows[k].CopyBlock(Design.Section.WallStructures[k].WallRows[k].Blocks[0]);
                Design.Section.WallStructures[k].WallRows[k].Granular_V = Design.Section.WallStructures[k].WallRows[k].Blocks[0].Granular_V;
                j++;
            }
        }
        #endregion
    }
}
