/*
 * Declares the VELNONOR stacked-block types: a bool-returning drawing delegate, a mutable
 * stack-code record with up to three top heights per side, base heights, corner flags and an
 * elevation index, a record of integer tags, and the top-option enum. No methods are defined here.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AnalysisLibrary;
namespace SystemsLibrary {
    public delegate bool DrawVELNONORStackedBlock(PointD point, double rotation, string bname, string lname, float lineweight, int hash);
    /// <summary>
    /// Assignment copies every field, but copies share the BlockLayouts list; a new record has
    /// TopOption None, ElevationIndex 0 and BlockLayouts null.
    /// </summary>
    public struct VELNONORStackedCodeRecord {
        public bool Inches;
        public bool Millimeters;
        public double BlockHeight;
        public double BlockWidth;
        public VELNONORStackedTopOptionType TopOption;
        /// <summary>
        /// TopFull and TopHalf are separate booleans; nothing in the struct links them to
        /// TopOption.
        /// </summary>
        public bool TopFull;
        public bool TopHalf;
        public double VerticalOffset;
        public double TopBlockOffset;
        public double TopBlockHeight;
        public double CapBlockHeight;
        public double LeftX;
        public double RightX;
        public double LeftYTop;
        public double LeftYTop2;
        public double LeftYTop3;
        public double CenterYTop;
        public double RightYTop;
        public double RightYTop2;
        public double RightYTop3;
        public double LeftYBase;
        public double LeftYBase2;
        public double RightYBase;
        public double RightYBase2;
        public double MinBase;
        public bool InsideCornerLeft;
        public bool InsideCornerRight;
        public bool OutsideCornerLeft;
        public bool OutsideCornerRight;
        /// <summary>
        /// NextOutsideCornerLeft and PrevOutsideCornerRight are plain booleans like the other
        /// corner flags and default to false.
        /// </summary>
        public bool NextOutsideCornerLeft;
        public bool PrevOutsideCornerRight;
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
        public int ElevationIndex;
        public List<BlockLayout> BlockLayouts;
    }
    /// <summary>
    /// Every field is an int that starts at 0 in a new record.
    /// </summary>
    public struct VELNONORTagRecord {
        public int C00;
        public int CH0;
        public int C0D;
        public int CLC;
        public int CRC;
        public int CLR;
        public int F00;
        public int F0H;
        public int FH0;
        public int FHH;
        public int FLC;
        public int FRC;
        public int FLR;
        public int FOC;
        public int HCB;
        public int B00;
        public int B0H;
        public int BH0;
        public int BLR;
        public int BHH;
        public int T00;
        public int T0H;
        public int TH0;
        public int THH;
        public int TLC;
        public int TRC;
        public int TLH;
        public int TRH;
        public int TLR;
        public int TRX;
        public int TLX;
        public int S00;
        public int SH0;
    }
    /// <summary>
    /// Values are explicit, so stored numbers stay fixed if members are reordered; TopBlock2412 is
    /// 3, which bitwise equals TopCap | TopBlock24, though the enum has no [Flags] attribute.
    /// </summary>
    public enum VELNONORStackedTopOptionType {
        None = 0,
        TopCap = 1,
        TopBlock24 = 2,
        TopBlock2412 = 3,
    }
}
