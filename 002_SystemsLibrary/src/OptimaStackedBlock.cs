/*
 * Declares the Optima stacked-block types: a bool-returning creation delegate, a long-returning
 * drawing delegate, a mutable record of panel sizes, end-wall values and per-stack positions, and
 * enums for top block and panel kind. No methods are defined here; meaning comes from code that
 * fills and reads the record.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AnalysisLibrary;
namespace SystemsLibrary {
    public delegate bool CreateOptimaLTBlock(string bname, string lname, double width, double lheight, double rheight, List<LineD> lines, List<CircleD> circles);
    public delegate long DrawOptimaBlock(PointD point, double rotation, string bname, string lname, float lineweight, int hash);
    /// <summary>
    /// Unlike the Gravix, VELNONOR and SRW records, this one has no BlockLayouts list.
    /// </summary>
    public struct OptimaStackCodeRecord {
        /// <summary>
        /// Inches and Millimeters are separate flags; nothing in the struct keeps exactly one of
        /// them set.
        /// </summary>
        public bool Inches;
        public bool Millimeters;
        public double PanelHeightStd;
        public double PanelHeightHalf;
        public double PanelHeight5Q;
        public double PanelHeight3Q;
        public double PanelWidth;
        public double PanelStep;
        public OptimaTopBlockType TopBlock;
        /// <summary>
        /// FirstPanel and BottomPanel both start as PS, value 0, in a zero-initialized record.
        /// </summary>
        public OptimaPanelType FirstPanel;
        public double VerticalOffset;
        public double TopBlockOffset;
        public double TopBlockHeight;
        public double BlockGap;
        public double EndWallX;
        public double EndWallY;
        public double EndWallSlope;
        public double EndWallB;
        public bool PanelWidth8;
        public double LeftX;
        public double RightX;
        public double LeftYTop;
        public double RightYTop;
        public double MinBase;
        public int Index;
        public bool First;
        public double Bottom;
        public double Reference;
        public double LastY;
        public OptimaPanelType BottomPanel;
        public string StackCode;
        public double SHeight;
        public double DesignHeight;
        public double LeftSHeight;
        public double RightSHeight;
    }

    /// <summary>
    /// Same names and values as GravixTopBlockType without E90, but a separate type, so moving a
    /// value between them needs a cast.
    /// </summary>
    public enum OptimaTopBlockType {
        TopLevel,
        TB46,
        TB45,
        TB42,
        TB36,
        PP42,
    }
    public enum OptimaPanelType {
        PS,
        PH,
        P5,
        P3,
    }
}
