/*
 * Holds the named PointF coordinates of one wall cross-section: base and grade points, load widths
 * and offsets, reinforcement and failure-plane points, and two groups of water points. It also
 * holds a water flag and double-valued elevations and depths. Being a mutable struct, it is copied
 * whole on assignment and when passed by value, so changes made to a copy never reach the
 * original. Copy overwrites a chosen subset of points in place and leaves every other member of
 * the target as it was.
 */
using System.Drawing;

namespace AnalysisLibrary
{
    /// <summary>
    /// A default instance has every point at (0,0), the water flag false and all elevations and
    /// depths at 0.
    /// </summary>
    public struct GeometryPoints
    {
        /// <summary>
        /// Coordinates are single-precision PointF values, while the water elevations and depths
        /// further down are kept as doubles.
        /// </summary>
        public PointF BottomFront;
        public PointF BottomBack;
        public PointF GradeTopFront;
        public PointF GradeTop;
        public PointF GradeTopBackHt;
        public PointF GradeZeroPt;
        public PointF Embed;
        public PointF SlopeToe;
        public PointF SlopeInt;
        public PointF SlopeOff;
        public PointF FailurePlaneEnter;
        public PointF FailurePlaneExit;

        public PointF LLWidth;
        public PointF LL2Width;
        public PointF DLWidth;
        public PointF DL2Width;
        public PointF UniformWidth;
        public PointF UniformWidth2;
        public PointF UniformWidth3;

        public PointF LLOffset;
        public PointF LL2Offset;
        public PointF DLOffset;
        public PointF DL2Offset;
        public PointF UniformOffset;
        public PointF UniformOffset2;
        public PointF UniformOffset3;
        public PointF MaxXTop;
        public PointF MaxXBottom;
        public PointF MinXBottom;
        public PointF ToeSlopeOffset;
        public PointF ToeSlopeBench;
        /// <summary>
        /// Copy does not assign ToeMinimum, so a target keeps its own value for it.
        /// </summary>
        public PointF ToeMinimum;
        public PointF Pts8;
        public PointF ReinEndTop;
        public PointF ReinEndBottom;
        public PointF CalcVertBack;
        public PointF TwoHMarker;
        public PointF CalcBottomFront;
        public PointF CalcReinEndBottom;
        public PointF CalcReinEndTop;
        public PointF CalcSlopeInt;
        public PointF FPLinesInt;
        public PointF FPLinesExt;
        public PointF BottomFrontLvlPd;
        public PointF BottomBackLvlPd;
        public PointF R_BottomBack;
        public PointF R_BottomBackOffset;
        public PointF R_SlopeIntercept;
        public PointF R_SlopeOffset;
        public PointF R_SlopeToe;
        public PointF R_GradeTopOffset;
        //Water structure
        public PointF P_Origin;
        public PointF P_TopFront;              // water calcs point for structure at (0,0)
        public PointF P_TopBack;               // water calcs	 
        public PointF P_OriginBack;            // water calcs		 
        /// <summary>
        /// The water flag and the five doubles are private and reached only through the properties
        /// below; Copy never writes them, so only the setters or whole-struct assignment change
        /// them.
        /// </summary>
        bool _water;
        double _elevFront;
        double _elevBack;
        double _elevMSEBack;
        double _depthDrain;
        double _depthMSEBack;
        public PointF CrackEnter;
        public PointF CrackExit;
        // water elevation structure
        public PointF W_Origin;
        public PointF W_ElevFront;
        public PointF W_ElevBack;
        public PointF W_ElevDrain;
        public PointF W_ElevMSEBack;
        public PointF W_Extent;

        public bool water
        {
            // The readonly getters can be read through an in parameter or a readonly field without
            // the compiler taking a defensive copy of the whole struct.
            readonly get { return _water; }
            set { _water = value; }
        }

        public double ElevFront
        {
            readonly get { return _elevFront; }
            set { _elevFront = value; }
        }
        public double ElevBack
        {
            readonly get { return _elevBack; }
            set { _elevBack = value; }
        }
        public double ElevMSEBack
        {
            readonly get { return _elevMSEBack; }
            set { _elevMSEBack = value; }
        }
        public double DepthDrain
        {
            readonly get { return _depthDrain; }
            set { _depthDrain = value; }
        }
        public double DepthMSEBack
        {
            readonly get { return _depthMSEBack; }
            set { _depthMSEBack = value; }
        }

        /// <summary>
        /// Copies only the points listed. GradeTopBackHt, GradeZeroPt, the FailurePlane and Crack
        /// points and the water flag and elevations keep their old values in the target.
        /// </summary>
        public void Copy(GeometryPoints source)
        {
            // The source arrives as a by-value copy, so this method cannot change the caller's
            // struct. Writes land on this instance; if it was reached through a list indexer or a
            // property, they land on a temporary copy and are lost.
            R_BottomBack = source.R_BottomBack;
            BottomFront = source.BottomFront;
            BottomBack = source.BottomBack;
            BottomFrontLvlPd = source.BottomFrontLvlPd;
            BottomBackLvlPd = source.BottomBackLvlPd;
            GradeTop = source.GradeTop;
            GradeTopFront = source.GradeTopFront;
            SlopeToe = source.SlopeToe;
            SlopeInt = source.SlopeInt;
            SlopeOff = source.SlopeOff;
            LLWidth = source.LLWidth;
            DLWidth = source.DLWidth;
            LL2Width = source.LL2Width;
            DL2Width = source.DL2Width;
            UniformWidth = source.UniformWidth;
            UniformWidth2 = source.UniformWidth2;
            UniformWidth3 = source.UniformWidth3;
            FPLinesInt = source.FPLinesInt;
            FPLinesExt = source.FPLinesExt;
            LLOffset = source.LLOffset;
            DLOffset = source.DLOffset;
            LL2Offset = source.LL2Offset;
            DL2Offset = source.DL2Offset;
            UniformOffset = source.UniformOffset;
            UniformOffset2 = source.UniformOffset2;
            UniformOffset3 = source.UniformOffset3;
            Embed = source.Embed;
            MaxXTop = source.MaxXTop;
            MaxXBottom = source.MaxXBottom;
            MinXBottom = source.MinXBottom;
            Pts8 = source.Pts8;
            ReinEndTop = source.ReinEndTop;
            ReinEndBottom = source.ReinEndBottom;
            CalcVertBack = source.CalcVertBack;
            TwoHMarker = source.TwoHMarker;
            CalcBottomFront = source.CalcBottomFront;
            CalcReinEndBottom = source.CalcReinEndBottom;
            CalcReinEndTop = source.CalcReinEndTop;
            CalcSlopeInt = source.CalcSlopeInt;
            FPLinesInt = source.FPLinesInt;
            FPLinesExt = source.FPLinesExt;
            ToeSlopeBench = source.ToeSlopeBench;
            ToeSlopeOffset = source.ToeSlopeOffset;
            R_BottomBack = source.R_BottomBack;
            R_BottomBackOffset = source.R_BottomBackOffset;
            R_SlopeIntercept = source.R_SlopeIntercept;
            R_SlopeOffset = source.R_SlopeOffset;
            R_SlopeToe = source.R_SlopeToe;
            R_GradeTopOffset = source.R_GradeTopOffset;
            // Water Geometry points
            P_Origin = source.P_Origin;
            // DepthDrain and DepthMSEBack are also left unchanged, even though the water points
            // beside them are copied.
            P_TopFront = source.P_TopFront;
            P_TopBack = source.P_TopBack;
            P_OriginBack = source.P_OriginBack;
    
            W_Origin = source.W_Origin;
            W_ElevFront = source.W_ElevFront;
            W_ElevBack = source.W_ElevBack;
            W_ElevDrain = source.W_ElevDrain;
            W_ElevMSEBack = source.W_ElevMSEBack;
            W_Extent = source.W_Extent;
        }
    }
}
