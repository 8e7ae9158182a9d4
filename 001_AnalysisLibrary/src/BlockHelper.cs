/*
 * Holds the data used to stack and draw wall blocks and to choose a design engine for a section.
 * StackBlock keeps one block's elevation, tag and Y values, with -1 meaning "not set". StackData
 * builds a static table of TagRecord entries that map a stack code to a drawing block type.
 * BlockLayout describes one block to draw and round-trips its fields through cSaveItems by key
 * name. BlockSystem is the abstract base that picks a Design object from the section's design
 * method and the gravity flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace AnalysisLibrary
{
    #region StackBlock Class

    /// <summary>
    /// Per-block stacking state; every Y value starts at -1 so callers can tell an unset height
    /// from a real one.
    /// </summary>
    public class StackBlock
    {
        public int ElevationIndex { get; set; } = -1; //< 0 --> need to define backlled block
        public TagEnum TagIndex { get; set; } = TagEnum.Dash;
        public double BlockY { get; set; } = -1;
        public double LeftY { get; set; } = -1;
        public double RightY { get; set; } = -1;
        public double LeftY2 { get; set; } = -1;
        public double RightY2 { get; set; } = -1;
        public double CenterY { get; set; } = -1;

        public StackBlock() { }
        public StackBlock(int eindex, TagEnum tindex) { ElevationIndex = eindex; TagIndex = tindex; }
        /// <summary>
        /// Resets all Y values to -1 along with the new indices, so a reused instance carries no
        /// heights from its previous block.
        /// </summary>
        public void Set(int eindex, TagEnum tindex)
        {
            ElevationIndex = eindex;
            TagIndex = tindex;
            BlockY = -1;
            LeftY = -1;
            RightY = -1;
            LeftY2 = -1;
            RightY2 = -1;
            CenterY = -1;
        }
        /// <summary>
        /// Overwrites every field at once; unlike the two-argument overload, nothing is reset to -1
        /// unless the caller passes -1.
        /// </summary>
        public void Set(int eindex, TagEnum tindex, double blocky, double lefty, double righty, double lefty2, double righty2, double centery)
        {
            ElevationIndex = eindex;
            TagIndex = tindex;
            BlockY = blocky;
            LeftY = lefty;
            RightY = righty;
            LeftY2 = lefty2;
            RightY2 = righty2;
            CenterY = centery;
        }
    }

    #endregion

    #region TagRecord Class
    /// <summary>
    /// Pairs a stack code with the block type used in drawing, plus x-offset flags for the normal
    /// and the "U" variant.
    /// </summary>
    public class TagRecord
    {
        public TagRecord(string scode, string btype,  bool xoffset, bool xoffsetu)
        {
            StackCode = scode;
            BlockType = btype;
            // Both block indices start at -1 because the constructor has no parameter for them;
            // they are set later by assignment.
            BlockIndex = BlockIndexU = -1;
            BlockXOffset = xoffset;
            BlockXOffsetU = xoffsetu;
        }
        public string StackCode { get; set; } //< stack code ex) CH, CHl, CHr, etc.
        public string BlockType { get; set; } //< block type used in drawing. ex) C00, FH0, etc.
        public int BlockIndex { get; set; }
        public int BlockIndexU { get; set; }
        public bool BlockXOffset { get; set; } //< if true, x-offset determined by back slope.
        public bool BlockXOffsetU { get; set; }
    }
    #endregion
    #region StackData static Class
    /// <summary>
    /// Shared, static tag table and corner tag indices; being static, every caller sees the same
    /// list and values.
    /// </summary>
    public static class StackData
    {
        public static List<TagRecord> Tags = new List<TagRecord>();

        /// <summary>
        /// Corner tag fields start at -1 and are not assigned anywhere in this class.
        /// </summary>
        public static int LeftTopCornerTag = -1;
        public static int RightTopCornerTag = -1;
        public static int LeftFaceCornerTag = -1;
        public static int RightFaceCornerTag = -1;
        public static int LeftBaseCornerTag = -1;
        public static int RightBaseCornerTag = -1;

        public static void CreateTags()
        {
            // Clearing first makes CreateTags safe to call more than once without duplicating
            // entries.
            Tags.Clear();
            Tags.Add(new TagRecord("-", "", false, false));
            Tags.Add(new TagRecord("C", "C00", false, false));
            Tags.Add(new TagRecord("CH", "C00", false, false));
            Tags.Add(new TagRecord("CU", "C0H", false, true));
            Tags.Add(new TagRecord("CHl", "C00", false, false));
            Tags.Add(new TagRecord("CHr", "C00", true, false));
            Tags.Add(new TagRecord("CD", "C0D", false, false));
            Tags.Add(new TagRecord("C,C", "C00", false, false));
            Tags.Add(new TagRecord("C,CHl", "C00", false, false));
            Tags.Add(new TagRecord("C,CHr", "C00", false, true));
            // "C" appears at positions 1, 10 and 11; each entry holds its own slot, so removing
            // any one would shift the position of every entry after it.
            Tags.Add(new TagRecord("C", "C00", false, false));
            Tags.Add(new TagRecord("C", "C00", false, false));
            Tags.Add(new TagRecord("F", "F00", false, false));
            Tags.Add(new TagRecord("FH", "FH0", false, false));
            Tags.Add(new TagRecord("T", "T00", false, false));
            Tags.Add(new TagRecord("TH", "TH0", false, false));
            Tags.Add(new TagRecord("T2", "T00", false, false));
            Tags.Add(new TagRecord("TH2", "TH0", false, false));
            Tags.Add(new TagRecord("T1", "T0H", false, false));
            Tags.Add(new TagRecord("TH1", "THH", false, false));
            Tags.Add(new TagRecord("B", "B00", false, false));
            Tags.Add(new TagRecord("BH", "BH0", false, false));
        }
    }
    #endregion

    /// <summary>
    /// One block placed in the drawing: type, source drawing, layer, size, rotation, insertion
    /// point and label, plus column/block indices and a long handle.
    /// </summary>
    public class BlockLayout
    {
        public string BlkType { get; set; } //< Block type name to draw
        public string BlkTypeOutside { get; set; } //< block type name outside in the drawing in `final` stage.
        public string DrawingName { get; set; } //< Drawing file containing block type to draw
        public string LayerName { get; set; } //< Layer to draw the block
        public double LeftHeight { get; set; } //< Block height at the left side
        public double RightHeight { get; set; } //< Block height at the right side
        public double Rotation { get; set; } //< Block rotation 
        public PointD Location { get; set; } //< Block insertion location
        public double CutWidth { get; set; }
        public BlockLabelType LabelType { get; set; } //< block elevation or dimension
        public int ColumnIndex { get; set; }
        public int BlockIndex { get; set; }
        /// <summary>
        /// block type code such as 'C', 'CH', etc.
        /// </summary>
        public string StackCode { get; set; }
        public long Handle { get; set; }
        public bool DoNotMerge { get; set; } = false;
        /// <summary>
        /// Default state: empty strings, zero sizes and rotation, a new origin point, Normal label,
        /// indices of -1 and a zero handle; CutWidth keeps its default of 0.
        /// </summary>
        public BlockLayout()
        {
            BlkType = "";
            BlkTypeOutside = "";
            DrawingName = "";
            LayerName = "";
            LeftHeight = 0;
            RightHeight = 0;
            Rotation = 0;
            Location = new PointD(0, 0);
            LabelType = BlockLabelType.Normal;
            ColumnIndex = -1;
            BlockIndex = -1;
            StackCode = "";
            Handle = 0;
            DoNotMerge = false;
        }

        /// <summary>
        /// The three parameterised constructors differ only in whether they also take a block index
        /// or a cut width; each sets BlkTypeOutside equal to the block type.
        /// </summary>
        public BlockLayout(string btype, string dname, string lname, PointD location, BlockLabelType labeltype, string code)
        {
            BlkType = btype;
            BlkTypeOutside = btype;
            DrawingName = dname;
            LayerName = lname;
            Location = location;
            CutWidth = 0;
            LabelType = labeltype;
            LeftHeight = 0;
            RightHeight = 0;
            Rotation = 0;
            ColumnIndex = -1;
            BlockIndex = -1;
            StackCode = code;
            Handle = 0;
            DoNotMerge = false;
        }

        /// <summary>
        /// Same as the previous constructor except BlockIndex comes from the caller instead of -1.
        /// </summary>
        public BlockLayout(string btype, string dname, string lname, PointD location, BlockLabelType labeltype, string code, int blockindex)
        {
            BlkType = btype;
            BlkTypeOutside = btype;
            DrawingName = dname;
            LayerName = lname;
            Location = location;
            CutWidth = 0;
            LabelType = labeltype;
            LeftHeight = 0;
            RightHeight = 0;
            Rotation = 0;
            ColumnIndex = -1;
            BlockIndex = blockindex;
            StackCode = code;
            Handle = 0;
            DoNotMerge = false;
        }

        /// <summary>
        /// Same as the first parameterised constructor except CutWidth is taken from width instead
        /// of 0.
        /// </summary>
        public BlockLayout(string btype, string dname, string lname, PointD location, double width, BlockLabelType labeltype, string code)
        {
            BlkType = btype;
            BlkTypeOutside = btype;
            DrawingName = dname;
            LayerName = lname;
            Location = location;
            CutWidth = width;
            LabelType = labeltype;
            LeftHeight = 0;
            RightHeight = 0;
            Rotation = 0;
            ColumnIndex = -1;
            BlockIndex = -1;
            StackCode = code;
            Handle = 0;
            DoNotMerge = false;
        }
        
        /// <summary>
        /// Restores every field from items by the same keys SaveBlockLayoutData writes; with a null
        /// items object nothing changes.
        /// </summary>
        public void LoadBlockLayoutData(cSaveItems items)
        {
            if (items != null)
            {
                // String reads are coalesced with "" so a stored null never reaches the string
                // properties.
                BlkType = items.GetValue("BlkType", "") ?? "";
                BlkTypeOutside = items.GetValue("BlkTypeOutside", "") ?? "";
                DrawingName = items.GetValue("DrawingName", "") ?? "";
                LayerName = items.GetValue("LayerName", "") ?? "";
                LeftHeight = items.GetValue("LeftHeight", 0.0);
                RightHeight = items.GetValue("RightHeight", 0.0);
                Rotation = items.GetValue("Rotation", 0.0);
                // Writes into the existing Location object rather than creating a new one.
                Location.X = items.GetValue("LocationX", 0.0);
                Location.Y = items.GetValue("LocationY", 0.0);
                // CutWidth is stored under the key "Width", so renaming either side breaks files
                // saved with the other.
                CutWidth = items.GetValue("Width", 0.0);
                // LabelType is stored by enum name; Enum.Parse throws if the stored name is not a
                // BlockLabelType member, e.g. a name from a renamed member.
                string labelTypeName = items.GetEnumValue("LabelType", BlockLabelType.Normal.ToString());
                LabelType = (BlockLabelType)Enum.Parse(typeof(BlockLabelType), labelTypeName);
                ColumnIndex = items.GetValue("ColumnIndex", -1);
                BlockIndex = items.GetValue("BlockIndex", -1);
                StackCode = items.GetValue("StackCode", "") ?? "";
                Handle = items.GetValue("Handle", 0L);
                DoNotMerge = items.GetValue("DoNotMerge", false);
            }
        }

        /// <summary>
        /// Writes each field under a fixed key; the key names must stay identical to those read in
        /// LoadBlockLayoutData.
        /// </summary>
        public void SaveBlockLayoutData(cSaveItems items)
        {
            items.AddValue("BlkType", BlkType);
            items.AddValue("BlkTypeOutside", BlkTypeOutside);
            items.AddValue("DrawingName", DrawingName);
            items.AddValue("LayerName", LayerName);
            items.AddValue("LeftHeight", LeftHeight);
            items.AddValue("RightHeight", RightHeight);
            items.AddValue("Rotation", Rotation);
            // With a null Location no coordinates are written, and a later load falls back to 0.0
            // for both.
            if (Location != null)
            {
                items.AddValue("LocationX", Location.X);
                items.AddValue("LocationY", Location.Y);
            }
            items.AddValue("Width", CutWidth);
            items.AddEnumValue("LabelType", LabelType.ToString());
            items.AddValue("ColumnIndex", ColumnIndex);
            items.AddValue("BlockIndex", BlockIndex);
            items.AddValue("StackCode", StackCode);
            items.AddValue("Handle", Handle);
            items.AddValue("DoNotMerge", DoNotMerge);
        }
    }

    /// <summary>
    /// Base for block systems; subclasses provide the stack code for a design height, block layout
    /// for a section, and the system layout for a calculation mode.
    /// </summary>
    public abstract class BlockSystem
    {
        /// <summary>
        /// Stays null when the section's design method matches none of the branches in the
        /// constructor below.
        /// </summary>
        public Design Design;
        public abstract string SectionStackCode(double designht);
        /// <summary>
        /// sorting is required before this routine is called.
        /// <seealso cref="Section.SortPassLines()"/>
        /// </summary>
        public abstract void CreateLayoutBlocks(Section section, double textHt, bool drawAll);
        public abstract void SystemLayout(TCalcMode calc);

        protected BlockSystem()
        {
            Design = null;
        }
        /// <summary>
        /// Besides picking Design, this constructor sets the global GlobalVar.Gravity, so building
        /// a system changes that shared flag for all later code.
        /// </summary>
        protected BlockSystem(Section section, bool gravity)
        {
            Design = null;
            GlobalVar.Gravity = gravity;
            // Each design method maps to a pair of classes: the gravity one when gravity is true,
            // otherwise the reinforced ("ReinDesign") one; for example LRFD_7th_Ed with gravity
            // false gives ReinDesignAASHTO_LRFD_7th_Ed.
            if (section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
            {
                if (gravity == true)
                    Design = new GravityNCMA97(section);
                else
                    Design = new ReinDesignNCMA09(section);
            }
            else if (section.DesignMethod == TDesignMethod.AASHTO_17th_Ed)
            {
                if (gravity)
                    Design = new GravityAASHTO_17th_Ed(section);
                else
                    Design = new ReinDesignAASHTO_17th_Ed(section);
            }
            else if (section.DesignMethod == TDesignMethod.LRFD_6th_Ed)
            {
                if (gravity)
                    Design = new Gravity_LRFD_6th_Ed(section);
                else
                    Design = new ReinDesignAASHTO_LRFD_6th_Ed(section);
            }
            else if (section.DesignMethod == TDesignMethod.LRFD_7th_Ed)
            {
                if (gravity)
                    Design = new Gravity_LRFD_7th_Ed(section);
                else
                    Design = new ReinDesignAASHTO_LRFD_7th_Ed(section);
            }
            else if (section.DesignMethod == TDesignMethod.LRFD_9th_Ed)
            {
                if (gravity)
                    Design = new Gravity_LRFD_9th_Ed(section);
                else
                    Design = new ReinDesignAASHTO_LRFD_9th_Ed(section);
            }
            else if (section.DesignMethod == TDesignMethod.LRFD_9th_Ed_App_B)
            {
                if (gravity)
                    Design = new Gravity_LRFD_9th_Ed_App_B(section);
                else
                    Design = new ReinDesignAASHTO_LRFD_9th_Ed_App_B(section);
            }
            else if (section.DesignMethod == TDesignMethod.LRFD_10th_Ed)
            {
                if (gravity)
                    Design = new Gravity_LRFD_10th_Ed(section);
                else
                    Design = new ReinDesignAASHTO_LRFD_10th_Ed(section);
            }
            else if (section.DesignMethod == TDesignMethod.LRFD_10th_Ed_App_B)
            {
                if (gravity)
                    Design = new Gravity_LRFD_10th_Ed_App_B(section);
                else
                    Design = new ReinDesignAASHTO_LRFD_10th_Ed_App_B(section);
            }
            else if (section.DesignMethod == TDesignMethod.CAN_CSA_S6_6th_Ed)
            {
                // The CSA method is the last branch; any other design method leaves Design null.
                if (gravity)
                    Design = new GravityCsa_LRFD_6th_Ed(section);
                else
                    Design = new ReinDesignCSA_LRFD_6th_Ed(section);
            }
        }
    }

}
