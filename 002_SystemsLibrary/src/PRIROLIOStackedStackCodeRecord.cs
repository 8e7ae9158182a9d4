/*
 * A mutable record of the figures for one stacked position: unit flags, block size and offsets,
 * top and base heights at the left, centre and right, corner and position flags, stack heights,
 * and lists of top points, bottom points and block layouts. Other code fills and reads the public
 * fields; the record itself only prepares its two point lists.
 */
using System;
using System.Collections.Generic;
using AnalysisLibrary;

namespace SystemsLibrary
{
    public class PRIROLIOStackedStackCodeRecord
    {
        public bool Inches;
        public bool Millimeters;
        public double BlockHeight;
        public double BlockWidth;
        public double VerticalOffset;
        public double TopBlockOffset;
        public double TopBlockHeight;
        public double OverlapOffset;	// Stacked
        public double LeftX;
        public double RightX;
        public double LeftYTop;
        public double LeftYTop2;
        public double CenterYTop;
        public double RightYTop;
        public double RightYTop2;
        public double LeftYBase;
        public double LeftYBase2;
        public double RightYBase;
        public double RightYBase2;
        public double MinBase;
        public bool InsideCornerLeft;
        public bool InsideCornerRight;
        public bool OutsideCornerLeft;
        public bool OutsideCornerRight;
        public int Index;
        public bool First;
        public bool Last;
        public bool Spacer;
        public bool Column;
        public double Bottom;
        public double PrevY;
        public string StackCode;
        public double TopStackY;
        public double BottomStackY;
        public double SHeight;
        public double DesignHeight;
        public double LeftSHeight;
        public double RightSHeight;
        public List<PointD> TopPoints;
        public List<PointD> BottomPoints;
        public List<BlockLayout> BlockLayouts;
        /// <summary>
        /// Both point lists start empty, while BlockLayouts stays null until a caller assigns a
        /// list.
        /// </summary>
        public PRIROLIOStackedStackCodeRecord()
        {
            this.TopPoints = new List<PointD>();
            this.BottomPoints = new List<PointD>();
        }
    }
}
