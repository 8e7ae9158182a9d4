/*
 * Declares the SRW stacked-block types: a long-returning drawing delegate, a mutable stack-code
 * record with left, center and right top and base heights, corner flags and per-stack positions, a
 * record of integer tags, a bit-flag enum of cap and top options, and a layer enum. There are no
 * methods here.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AnalysisLibrary;
namespace SystemsLibrary {
    public delegate long DrawSRWStackedBlock(PointD point, double rotation, string bname, string lname, float lineweight, int hash);
    /// <summary>
    /// As a struct it is copied on assignment, yet copies share one BlockLayouts list; a new record
    /// starts with TopOption NoneCap and BlockLayouts null.
    /// </summary>
    public struct SRWStackedStackCodeRecord {
        public bool Inches;
        public bool Millimeters;
        public double BlockHeight;
        public double BlockWidth;
        public StackedTopOptionType TopOption;
        public double VerticalOffset;
        public double TopBlockOffset;
        public double TopBlockHeight;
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
        public List<BlockLayout> BlockLayouts;
    }
    public struct SRWTagRecord {
        public int C00;
        public int C0D;
        public int CH0;
        public int C0H;
        public int CHH;
        public int F00;
        public int FH0;
        public int FH01;
        public int FLC;
        public int FLC1;
        public int FRC;
        public int FRC1;
        public int FQ1;
        public int FQ2;
        public int FQ3;
    }
    /// <summary>
    /// Members are powers of two and may be OR-ed; because NoneCap is 0, HasFlag(NoneCap) is true
    /// for every value, so test for no cap with == NoneCap.
    /// </summary>
    [Flags]
    public enum StackedTopOptionType {
        NoneCap = 0,
        FullCap = 1,
        DoubleCap = 2,
        HalfOpenCap = 4,
        HalfClosedCap = 8,
        DualSteppedCap = 16,
        AnalysisCap = 32,
        FullTop = 64,
        HalfEndTop = 128,
        /// <summary>
        /// HalfCaps = 2+4+8+16 = 30; (option &amp; HalfCaps) != 0 finds any of those four, e.g.
        /// FullCap|HalfOpenCap = 5 and 5 &amp; 30 = 4.
        /// </summary>
        HalfCaps = DoubleCap | HalfOpenCap | HalfClosedCap | DualSteppedCap,
    }
    public enum SRWLayer {
        Default,
        Cap,
        Top,
        Wall,
        Base,
        Half,
        End,
        Corner
    }
}
