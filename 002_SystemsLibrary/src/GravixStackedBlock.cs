/*
 * Declares only data shapes for Gravix stacked blocks: a creation delegate returning bool and a
 * drawing delegate returning long, a mutable stack-code record of dimensions and layout positions,
 * a record of integer tags, and the top-block choices. Nothing here runs; behavior comes from the
 * methods bound to the delegates.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AnalysisLibrary;
namespace SystemsLibrary {
    public delegate bool CreateGravixLTBlock(string bname, string lname, double width, double lheight, double rheight, List<LineD> lines, List<CircleD> circles);
    public delegate long DrawGravixBlock(PointD point, double rotation, string bname, string lname, float lineweight, int hash);
    /// <summary>
    /// Being a struct, assignment copies each field, but BlockLayouts copies only the list
    /// reference, so both copies edit the same layouts.
    /// </summary>
    public struct GravixStackCodeRecord {
        public bool Inches;
        public bool Millimeters;
        public double BlockHeight;
        public double BlockWidth;
        /// <summary>
        /// A zero-initialized record has TopBlock at TopLevel, the member with value 0.
        /// </summary>
        public GravixTopBlockType TopBlock;
        public double VerticalOffset;
        public double TopBlockOffset;
        public double TopBlockHeight;
        public bool UseXFirst;
        public bool XBlockWall;
        public double LeftX;
        public double RightX;
        public double LeftYTop;
        public double RightYTop;
        public double MinBase;
        public int Hashcode;
        public int Index;
        public bool First;
        public double Bottom;
        public double PrevY;
        public double LastY;
        public string StackCode;
        public double SHeight;
        public double DesignHeight;
        public double LeftSHeight;
        public double RightSHeight;
        public List<BlockLayout> BlockLayouts;
    }

    public struct GravixTagRecord {
        public int C00;
        public int L00;
        public int T00;
        public int P00;
        public int F00;
        public int X00;
        public int H00;
    }

    public enum GravixTopBlockType {
        TopLevel,
        TB46,
        TB45,
        TB42,
        TB36,
        PP42,
        E90
    }
}
