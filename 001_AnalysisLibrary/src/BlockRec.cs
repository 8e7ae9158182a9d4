/*
 * Holds one block record's geometry, material and strength values plus its label options, and
 * moves them between records and cSaveItems stores. Most numeric properties keep a private backing
 * field. Their setters pass the input through a Util call such as Util.mt or Util.kNm3, and their
 * getters pass the field through a matching reverse-named call such as Util.mt_ft. The copy
 * constructor, Copy, Update, LoadObjectData and SaveObjectData move the backing fields themselves,
 * so stored values carry over without conversion. LoadObjectData and SaveObjectData must agree key
 * by key, and several keys differ from the property names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace AnalysisLibrary
{
    public class BlockRec
    {
        public int ID { get; set; }
        public string BlockKey { get; set; }
        public string BlockName { get; set; }
        public string LongName { get; set; }
        public string MetricName { get; set; }
        public string PictureName { get; set; }
        public string DrawingName { get; set; }
        public string LayerName { get; set; }
        public string UnitOutline { get; set; }
        public string Custom1 { get; set; }
        public string TopOptions { get; set; }
        /// <summary>
        /// Each private backing field holds what the setter's Util call produced. The copy, update,
        /// load and save code assigns these fields directly, so values move between records and
        /// saved data without passing through Util again.
        /// </summary>
        private double depth_m;
        public double Depth_M
        {
            get { return Util.mt_ft(depth_m); }
            set { depth_m = Util.mt(value); }
        }
        private double height_m;
        public double Height_M
        {
            get { return Util.mt_ft(height_m); }
            set { height_m = Util.mt(value); }
        }
        private double width_m;
        public double Width_M
        {
            get { return Util.mt_ft(width_m); }
            set { width_m = Util.mt(value); }
        }
        public string TopExposed { get; set; }
        private double topexpose;
        public double TopExpose
        {
            get { return Util.mt_ft(topexpose); }
            set { topexpose = Util.mt(value); }
        }
        private double concrete_vol;
        public double Concrete_Vol
        {
            get { return Util.mt3_ft3(concrete_vol); }
            set { concrete_vol = Util.mt3(value); }
        }
        private double concrete_density;
        public double Concrete_Density
        {
            get { return Util.kNm3_pcf(concrete_density); }
            set { concrete_density = Util.kNm3(value); }
        }
        /// <summary>
        /// Returns a new PointF with each coordinate passed through Util.mt_ft and narrowed to
        /// float. Because PointF is a struct, a change to the returned value never reaches the
        /// record, so assign a whole PointF to update it.
        /// </summary>
        private PointF concrete_cg;
        public PointF Concrete_CG
        {
            get { return new PointF((float)Util.mt_ft(concrete_cg.X), (float)Util.mt_ft(concrete_cg.Y)); }
            set
            {
                // Writes X and Y into the backing struct one at a time, each through Util.mt and
                // cast to float.
                concrete_cg.X = (float)Util.mt(value.X);
                concrete_cg.Y = (float)Util.mt(value.Y);
            }
        }
        private double density_m;
        public double Density_M
        {
            get { return Util.kNm3_pcf(density_m); }
            set { density_m = Util.kNm3(value); }
        }
        private double centerofgravity_m;
        public double CenterOfGravity_M
        {
            get
            {
                // A stored value of exactly zero is treated as unset, and the getter falls back to
                // half the depth: with depth_m 0.6 and a stored 0 it returns Util.mt_ft(0.3). Any
                // nonzero value, however small, is returned as stored.
                if (centerofgravity_m == 0)
                {
                    return Util.mt_ft(depth_m / 2.0);
                }
                return Util.mt_ft(centerofgravity_m);
            }
            set { centerofgravity_m = Util.mt(value); }
        }
        /// <summary>
        /// Batter, Batter1, Batter2, Slope, StoneSlope and ConcreteSlope have no backing field and
        /// are stored and returned exactly as set.
        /// </summary>
        public double Batter { get; set; }
        public double Batter1 { get; set; }
        public double Batter2 { get; set; }
        public double Slope { get; set; }
        private double intercept_m;
        public double Intercept_M
        {
            get { return Util.kNm2_psf(intercept_m); }
            set { intercept_m = Util.kNm2(value); }
        }
        private double maxshearnormal_m;
        public double MaxShearNormal_M
        {
            get { return Util.kNm2_psf(maxshearnormal_m); }
            set { maxshearnormal_m = Util.kNm2(value); }
        }
        public double StoneSlope { get; set; }
        private double stoneintercept_m;
        public double StoneIntercept_M
        {
            get { return Util.kNm2_psf(stoneintercept_m); }
            set { stoneintercept_m = Util.kNm2(value); }
        }
        public double ConcreteSlope { get; set; }
        private double concreteintercept_m;
        public double ConcreteIntercept_M
        {
            get { return Util.kNm2_psf(concreteintercept_m); }
            set { concreteintercept_m = Util.kNm2(value); }
        }

        private double granular_v;
        public double Granular_V
        {
            get { return Util.mt3_ft3(granular_v); }
            set { granular_v = Util.mt3(value); }
        }
        private double granular_m;
        public double Granular_M
        {
            get { return Util.kNm3_pcf(granular_m); }
            set { granular_m = Util.kNm3(value); }
        }
        private double voidarea_m;
        public double VoidArea_M
        {
            get { return Util.mt3_ft3(voidarea_m); }
            set { voidarea_m = Util.mt3(value); }
        }
        private PointF _granularCg;
        public PointF Granular_CG
        {
            get { return new PointF((float)Util.mt_ft(_granularCg.X), (float)Util.mt_ft(_granularCg.Y)); }
            set
            {
                _granularCg.X = (float)Util.mt(value.X);
                _granularCg.Y = (float)Util.mt(value.Y);
            }
        }

        private double _modulus;
        public double Modulus
        {
            get { return Util.psi_GPa(_modulus); }
            // The setter checks Util.EngUnits, but the getter always applies Util.psi_GPa. With
            // EngUnits true the value is stored unchanged; with it false the value is multiplied,
            // so setting 2.0 stores 290075.4.
            set { _modulus = Util.EngUnits ? value : value * 145037.7; }
        }
        public string Color { get; set; }
        public bool BlockFlags { get; set; }
        public Vendor Vendor { get; set; }
        public string VendorKey { get; set; }
        public PointF BlockOriginVertical { get; set; }
        public PointF BlockOrigin { get; set; }
        public string Blktype { get; set; }
        public string BlkTypeFollow { get; set; }
        public string SortOrder { get; set; }
        public bool StackCodeSystem { get; set; }
        public string SoftwareSupplier { get; set; }
        public bool HollowUnit { get; set; }
        public bool HasBaseBlock { get; set; }
        public bool IsSRW { get; set; }
        public bool DesignedByUnitMass { get; set; }
        public bool MultiDepth { get; set; }
        public string BlockModel { get; set; }
        public bool Used { get; set; }
        public DateTime RevisionDate { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Private points used only by Get_point. No constructor, copy, update, load or save method
        /// here touches them, so a new record starts with both at (0, 0).
        /// </summary>
        PointF BasePt;
        PointF OffSet;

        /// <summary>
        /// A public field, not a property. Every constructor that runs to completion creates it.
        /// The copy paths fill it with the source's own LabelOption objects rather than new ones,
        /// so an edit to a label through one record shows in the other.
        /// </summary>
        public List<LabelOption> LabelOptions;

        public BlockRec()
        {
            if (LabelOptions == null)
            {
                LabelOptions = new List<LabelOption>();
            }
        }

        /// <summary>
        /// Builds a new record from blocks by reading its backing fields directly.
        /// BlockOriginVertical, Used, BasePt and OffSet are not copied and keep their defaults.
        /// </summary>
        public BlockRec(BlockRec blocks)
        {
            // A null source returns before LabelOptions is created, which leaves an empty record
            // whose LabelOptions is null.
            if (blocks == null)
            {
                return;
            }

            if (LabelOptions == null)
            {
                LabelOptions = new List<LabelOption>();
            }

            ID = blocks.ID;
            BlockKey = blocks.BlockKey;
            BlockName = blocks.BlockName;
            // Each text field is read inside its own try block. If reading throws, that field is
            // set to an empty string and copying goes on with the next one.
            try
            {
                LongName = blocks.LongName;
            }
            catch
            {
                LongName = "";
            }
            try
            {
                MetricName = blocks.MetricName;
            }
            catch
            {
                MetricName = "";
            }
            try
            {
                PictureName = blocks.PictureName;
            }
            catch
            {
                PictureName = "";
            }
            try
            {
                DrawingName = blocks.DrawingName;
            }
            catch
            {
                DrawingName = "";
            }
            try
            {
                LayerName = blocks.LayerName;
            }
            catch
            {
                LayerName = "";
            }
            try
            {
                UnitOutline = blocks.UnitOutline;
            }
            catch
            {
                UnitOutline = "";
            }
            try
            {
                Custom1 = blocks.Custom1;
            }
            catch
            {
                Custom1 = "";
            }
            try
            {
                TopOptions = blocks.TopOptions;
            }
            catch
            {
                TopOptions = "";
            }
            height_m = blocks.height_m;
            width_m = blocks.width_m;
            depth_m = blocks.depth_m;
            TopExposed = blocks.TopExposed;
            topexpose = blocks.topexpose;
            concrete_vol = blocks.concrete_vol;
            concrete_cg = blocks.concrete_cg;
            concrete_density = blocks.concrete_density;
            density_m = blocks.density_m;
            centerofgravity_m = blocks.centerofgravity_m;
            // A source centre of gravity below 0.1 in stored form, including 0 and negatives, is
            // replaced by the X of the source's concrete centre of gravity: a source holding 0.05
            // with concrete_cg.X 0.4 gives 0.4.
            if (blocks.centerofgravity_m < .1)
            {
                centerofgravity_m = blocks.concrete_cg.X;
            }
            Batter = blocks.Batter;
            Batter1 = blocks.Batter1;
            Batter2 = blocks.Batter2;
            Slope = blocks.Slope;
            intercept_m = blocks.intercept_m;
            maxshearnormal_m = blocks.maxshearnormal_m;
            StoneSlope = blocks.StoneSlope;
            stoneintercept_m = blocks.stoneintercept_m;
            ConcreteSlope = blocks.ConcreteSlope;
            concreteintercept_m = blocks.concreteintercept_m;
            BlockFlags = blocks.BlockFlags;
            granular_v = blocks.granular_v;
            granular_m = blocks.granular_m;
            _granularCg = blocks._granularCg;
            voidarea_m = blocks.voidarea_m;
            BlockOrigin = blocks.BlockOrigin;
            Blktype = blocks.Blktype;
            BlkTypeFollow = blocks.BlkTypeFollow;
            SortOrder = blocks.SortOrder;
            Vendor = blocks.Vendor;
            VendorKey = blocks.VendorKey;
            SoftwareSupplier = blocks.SoftwareSupplier;
            HollowUnit = blocks.HollowUnit;
            HasBaseBlock = blocks.HasBaseBlock;
            IsSRW = blocks.IsSRW;
            DesignedByUnitMass = blocks.DesignedByUnitMass;
            MultiDepth = blocks.MultiDepth;
            BlockModel = blocks.BlockModel;
            _modulus = blocks._modulus;
            Description = blocks.Description;
            Color = blocks.Color;
            StackCodeSystem = blocks.StackCodeSystem;
            // The list is cleared first, then filled with the source's LabelOption references in
            // the same order.
            LabelOptions.Clear();
            foreach (LabelOption lo in blocks.LabelOptions)
            {
                LabelOptions.Add(lo);
            }
            RevisionDate = blocks.RevisionDate;
        }

        /// <summary>
        /// Overwrites this record from source, which must not be null. ID, key, the name and text
        /// fields, SoftwareSupplier and Color are always copied; everything else is copied only
        /// when the height test passes. LabelOptions is created first so the Clear below has a list
        /// to work on.
        /// </summary>
        public void Copy(BlockRec source)
        {
            if (LabelOptions == null)
            {
                LabelOptions = new List<LabelOption>();
            }

            ID = source.ID;
            BlockKey = source.BlockKey;
            BlockName = source.BlockName;
            LongName = source.LongName;
            MetricName = source.MetricName;
            PictureName = source.PictureName;
            DrawingName = source.DrawingName;
            LayerName = source.LayerName;
            UnitOutline = source.UnitOutline;
            Custom1 = source.Custom1;
            TopOptions = source.TopOptions;
            SoftwareSupplier = source.SoftwareSupplier;
            Color = source.Color;
            // Height_M is read through the getter here, so the converted height is compared with
            // Util.ft_mt(0.2f). When it is not greater, every dimension, strength, flag, vendor
            // and label value in this record keeps its current content; a source with zero height,
            // for example, changes only the identity and text fields.
            if (source.Height_M > Util.ft_mt(0.2f))
            {
                depth_m = source.depth_m;
                height_m = source.height_m;
                width_m = source.width_m;
                TopExposed = source.TopExposed;
                topexpose = source.topexpose;
                density_m = source.density_m;
                concrete_cg = source.concrete_cg;
                concrete_vol = source.concrete_vol;
                concrete_density = source.concrete_density;
                granular_v = source.granular_v;
                granular_m = source.granular_m;
                _granularCg = source._granularCg;
                centerofgravity_m = source.centerofgravity_m;
                Slope = source.Slope;
                intercept_m = source.intercept_m;
                maxshearnormal_m = source.maxshearnormal_m;
                StoneSlope = source.StoneSlope;
                stoneintercept_m = source.stoneintercept_m;
                ConcreteSlope = source.ConcreteSlope;
                concreteintercept_m = source.concreteintercept_m;
                BlockFlags = source.BlockFlags;
                voidarea_m = source.voidarea_m;
                BlockOrigin = source.BlockOrigin;
                Blktype = source.Blktype;
                BlkTypeFollow = source.BlkTypeFollow;
                SortOrder = source.SortOrder;
                Batter = source.Batter;
                Batter1 = source.Batter1;
                Batter2 = source.Batter2;
                Vendor = source.Vendor;
                VendorKey = source.VendorKey;
                IsSRW = source.IsSRW;
                HollowUnit = source.HollowUnit;
                HasBaseBlock = source.HasBaseBlock;
                DesignedByUnitMass = source.DesignedByUnitMass;
                MultiDepth = source.MultiDepth;
                BlockModel = source.BlockModel;
                _modulus = source._modulus;
                Description = source.Description;
                StackCodeSystem = source.StackCodeSystem;
                // As in the copy constructor, the source's LabelOption objects are shared, not
                // copied.
                LabelOptions.Clear();
                foreach (LabelOption lo in source.LabelOptions)
                {
                    LabelOptions.Add(lo);
                }
                RevisionDate = source.RevisionDate;
            }
        }

        /// <summary>
        /// Copies source into original and never reads or changes the instance it is called on, so
        /// any BlockRec can serve as the receiver. Both arguments must be non-null. LabelOptions,
        /// RevisionDate, BlockOriginVertical and Used are not transferred, so original keeps its
        /// own labels and date.
        /// </summary>
        public void Update(BlockRec original, BlockRec source)
        {
           
            original.ID = source.ID;
            original.BlockKey = source.BlockKey;
            original.BlockName = source.BlockName;
            original.LongName = source.LongName;
            original.MetricName = source.MetricName;
            original.PictureName = source.PictureName;
            original.DrawingName = source.DrawingName;
            original.LayerName = source.LayerName;
            original.UnitOutline = source.UnitOutline;
            original.Custom1 = source.Custom1;
            original.TopOptions = source.TopOptions;
            original.depth_m = source.depth_m;
            original.height_m = source.height_m;
            original.width_m = source.width_m;
            original.TopExposed = source.TopExposed;
            original.topexpose = source.topexpose;
            original.density_m = source.density_m;
            original.concrete_cg = source.concrete_cg;
            original.concrete_vol = source.concrete_vol;
            original.concrete_density = source.concrete_density;
            original.granular_v = source.granular_v;
            original.granular_m = source.granular_m;
            original._granularCg = source._granularCg;
            // The centre of gravity is not copied but reset to half the source depth: a source
            // with depth_m 0.6 gives original 0.3, whatever centre of gravity the source held.
            original.centerofgravity_m = source.depth_m / 2;
            original.Slope = source.Slope;
            original.intercept_m = source.intercept_m;
            original.maxshearnormal_m = source.maxshearnormal_m;
            original.StoneSlope = source.StoneSlope;
            original.stoneintercept_m = source.stoneintercept_m;
            original.ConcreteSlope = source.ConcreteSlope;
            original.concreteintercept_m = source.concreteintercept_m;
            original.BlockFlags = source.BlockFlags;
            original.voidarea_m = source.voidarea_m;
            original.BlockOrigin = source.BlockOrigin;
            original.Blktype = source.Blktype;
            original.Vendor = source.Vendor;
            original.VendorKey = source.VendorKey;
            original.BlkTypeFollow = source.BlkTypeFollow;
            original.SortOrder = source.SortOrder;
            original.Batter = source.Batter;
            original.Batter1 = source.Batter1;
            original.Batter2 = source.Batter2;
            original.SoftwareSupplier = source.SoftwareSupplier;
            original.HollowUnit = source.HollowUnit;
            original.HasBaseBlock = source.HasBaseBlock;
            original.IsSRW = source.IsSRW;
            original.DesignedByUnitMass = source.DesignedByUnitMass;
            original.MultiDepth = source.MultiDepth;
            original.BlockModel = source.BlockModel;
            original._modulus = source._modulus;
            original.Description = source.Description;
            original.Color = source.Color;
            original.StackCodeSystem = source.StackCodeSystem;
        }

        /// <summary>
        /// LabelOptions must exist before LoadObjectData runs, because loading appends each saved
        /// label to it.
        /// </summary>
        public BlockRec(cSaveItems items)
        {
            if (LabelOptions == null)
            {
                LabelOptions = new List<LabelOption>();
            }

            LoadObjectData(items);
        }

        /// <summary>
        /// Reads each value from items straight into the backing fields, with no Util conversion,
        /// using the keys SaveObjectData writes. A null items does nothing. Labels are appended to
        /// LabelOptions without clearing it first, so calling this on a record that already has
        /// labels adds to them.
        /// </summary>
        public virtual void LoadObjectData(cSaveItems items)
        {
            if (items != null)
            {
                // Several keys differ from the property names: BlockID holds ID, Name holds
                // BlockName, Origin holds BlockOrigin, Version holds StackCodeSystem and BlockType
                // holds BlockModel. A rename on either side must be made in both methods.
                ID = items.GetValue("BlockID", 0);
                BlockKey = items.GetValue("BlockKey", "") ?? "";
                BlockName = items.GetValue("Name", "") ?? "";
                LongName = items.GetValue("LongName", "") ?? "";
                MetricName = items.GetValue("MetricName", "") ?? "";
                PictureName = items.GetValue("PictureName", "") ?? "";
                DrawingName = items.GetValue("DrawingName", "") ?? "";
                LayerName = items.GetValue("LayerName", "") ?? "";
                UnitOutline = items.GetValue("UnitOutline", "") ?? "";
                Custom1 = items.GetValue("Custom1", "") ?? "";
                TopOptions = items.GetValue("TopOptions", "") ?? "";
                depth_m = items.GetValue("Depth_M", 0.0);
                height_m = items.GetValue("Height_M", 0.0);
                width_m = items.GetValue("Width_M", 0.0);
                TopExposed = items.GetValue("TopExposed", "");
                topexpose = items.GetValue("TopExpose", 0.0);
                density_m = items.GetValue("Density_M", 0.0);
                Batter = items.GetValue("Batter", 0.0);
                Batter1 = items.GetValue("Batter1", 0.0);
                Batter2 = items.GetValue("Batter2", 0.0);
                concrete_vol = items.GetValue("ConcreteVol", 0.0);
                concrete_cg = items.GetValue("ConcreteCG", new PointF(0f, 0f));
                concrete_density = items.GetValue("ConcreteDensity", 0.0);
                Batter1 = items.GetValue("Batter1", 0.0);
                Batter2 = items.GetValue("Batter2", 0.0);
                granular_v = items.GetValue("Granular_V", 0.0);
                granular_m = items.GetValue("Granular_M", 0.0);
                _granularCg = items.GetValue("GranularCG", new PointF(0, 0));
                // A loaded 0 here makes CenterOfGravity_M fall back to half the depth when it is
                // read.
                centerofgravity_m = items.GetValue("CenterofGravity_M", 0.0);
                Slope = items.GetValue("Slope", 0.0);
                intercept_m = items.GetValue("Intercept_M", 0.0);
                maxshearnormal_m = items.GetValue("maxshearnormal_m", 0.0);
                StoneSlope = items.GetValue("StoneSlope", 0.0);
                stoneintercept_m = items.GetValue("StoneIntercept_M", 0.0);
                ConcreteSlope = items.GetValue("ConcreteSlope", 0.0);
                concreteintercept_m = items.GetValue("ConcreteIntercept_M", 0.0);
                BlockFlags = items.GetValue("BlockFlags", false);
                voidarea_m = items.GetValue("VoidArea_M", 0.0);
                BlockOrigin = items.GetValue("Origin", new PointF(0f, 0f));
                Blktype = items.GetValue("Blktype", "");
                BlkTypeFollow = items.GetValue("BlkTypeFollow", "");
                SortOrder = items.GetValue("SortOrder", "");
                // Vendor is rebuilt from the nested item set saved under the key Vendor, which
                // matches the AddObject call in SaveObjectData.
                Vendor = new Vendor(items.GetObjectItems("Vendor"));
                VendorKey = items.GetValue("VendorKey", "");
                StackCodeSystem = items.GetValue("Version", false);
                SoftwareSupplier = items.GetValue("SoftwareSupplier", "");
                HollowUnit = items.GetValue("HollowUnit", false);
                HasBaseBlock = items.GetValue("hasBaseBlock", false);
                IsSRW = items.GetValue("IsSRW", false);
                DesignedByUnitMass = items.GetValue("DesignedByUnitMass", false);
                MultiDepth = items.GetValue("MultiDepth", false);
                BlockModel = items.GetValue("BlockType", "");
                _modulus = items.GetValue("modulus", 0.0);
                Description = items.GetValue("Description", "");
                // Color passes black as its fallback, unlike the other text fields, which pass an
                // empty string.
                Color = items.GetValue("Color", "black");
                // The count is read as a 16-bit value, matching the Int16 that SaveObjectData
                // writes. It drives a loop over the nested sets label_0 up to label_(count - 1);
                // with a count of 3 the keys are label_0, label_1 and label_2.
                Int16 labelCount = items.GetValue("labelCount", (short)0);
                for (int i = 0; i < labelCount; i++)
                {
                    string labelKey = "label_" + i.ToString();
                    LabelOption lo = new LabelOption(items.GetObjectItems(labelKey));
                    LabelOptions.Add(lo);
                }
                // Today's date, taken at load time, is passed as the fallback.
                RevisionDate = items.GetValue("RevisionDate", System.DateTime.Today);
            }
        }

        /// <summary>
        /// Writes this record into items under the keys LoadObjectData reads, storing the backing
        /// fields as they are. A null items writes nothing. Vendor must be set, because its own
        /// SaveObjectData is called to fill a nested set.
        /// </summary>
        public virtual void SaveObjectData(cSaveItems items)
        {
            if (items == null)
            {
                return;
            }

            items.AddValue("BlockID", ID);
            // BlockKey and BlockName are skipped when null, so their keys are left out of the
            // saved data. The other text fields below write an empty string instead.
            if (BlockKey != null)
            {
                items.AddValue("BlockKey", BlockKey);
            }
            if (BlockName != null)
            {
                items.AddValue("Name", BlockName);
            }
            if (LongName != null)
            {
                items.AddValue("LongName", LongName);
            }
            else
            {
                items.AddValue("LongName", "");
            }
            if (MetricName != null)
            {
                items.AddValue("MetricName", MetricName);
            }
            else
            {
                items.AddValue("MetricName", "");
            }
            if (PictureName != null)
            {
                items.AddValue("PictureName", PictureName);
            }
            else
            {
                items.AddValue("PictureName", "");
            }
            if (DrawingName != null)
            {
                items.AddValue("DrawingName", DrawingName);
            }
            else
            {
                items.AddValue("DrawingName", "");
            }
            if (LayerName != null)
            {
                items.AddValue("LayerName", LayerName);
            }
            else
            {
                items.AddValue("LayerName", "");
            }
            if (UnitOutline != null)
            {
                items.AddValue("UnitOutline", UnitOutline);
            }
            else
            {
                items.AddValue("UnitOutline", "");
            }
            if (Custom1 != null)
            {
                items.AddValue("Custom1", Custom1);
            }
            else
            {
                items.AddValue("Custom1", "");
            }
            if (TopOptions != null)
            {
                items.AddValue("TopOptions", TopOptions);
            }
            else
            {
                items.AddValue("TopOptions", "");
            }
            items.AddValue("Depth_M", depth_m);
            items.AddValue("Height_M", height_m);
            items.AddValue("Width_M", width_m);
            items.AddValue("TopExposed", TopExposed);
            items.AddValue("TopExpose", topexpose);
            items.AddValue("Density_M", density_m);
            items.AddValue("ConcreteVol", concrete_vol);
            items.AddValue("ConcreteCG", concrete_cg);
            items.AddValue("ConcreteDensity", concrete_density);
            items.AddValue("Batter", Batter);
            items.AddValue("Batter1", Batter1);
            items.AddValue("Batter2", Batter2);
            items.AddValue("Granular_V", granular_v);
            items.AddValue("Granular_M", granular_m);
            items.AddValue("GranularCG", _granularCg);
            items.AddValue("CenterofGravity_M", centerofgravity_m);
            items.AddValue("Slope", Slope);
            items.AddValue("Intercept_M", intercept_m);
            items.AddValue("maxshearnormal_m", maxshearnormal_m);
            items.AddValue("StoneSlope", StoneSlope);
            items.AddValue("StoneIntercept_M", stoneintercept_m);
            items.AddValue("ConcreteSlope", ConcreteSlope);
            items.AddValue("ConcreteIntercept_M", concreteintercept_m);
            items.AddValue("BlockFlags", BlockFlags);
            items.AddValue("VoidArea_M", voidarea_m);
            items.AddValue("Origin", BlockOrigin);
            items.AddValue("Blktype", Blktype);
            items.AddValue("BlkTypeFollow", BlkTypeFollow);
            items.AddValue("SortOrder", SortOrder);
            Vendor.SaveObjectData(items.AddObject("Vendor"));
            items.AddValue("VendorKey", VendorKey);
            items.AddValue("Version", StackCodeSystem);
            items.AddValue("SoftwareSupplier", SoftwareSupplier);
            items.AddValue("HollowUnit", HollowUnit);
            items.AddValue("hasBaseBlock", HasBaseBlock);
            items.AddValue("IsSRW", IsSRW);
            items.AddValue("DesignedByUnitMass", DesignedByUnitMass);
            items.AddValue("MultiDepth", MultiDepth);
            items.AddValue("BlockType", BlockModel);
            items.AddValue("modulus", _modulus);
            items.AddValue("Description", Description);
            items.AddValue("Color", Color);
            //labels
            if (LabelOptions == null)
            {
                items.AddValue("labelCount", (Int16)0);
            }
            else
            {
                items.AddValue("labelCount", (Int16)LabelOptions.Count);
            }
            // i numbers the labels from 0 in list order, so a reload restores them in the same
            // order.
            int i = 0;
            foreach (LabelOption lo in LabelOptions)
            {
                string labelKey = "label_" + i.ToString() ;
                lo.SaveObjectData(items.AddObject(labelKey));
                ++i;
            }
            items.AddValue("RevisionDate", RevisionDate);
        }

        /// <summary>
        /// Adds x plus OffSet.X to BasePt.X, and subtracts y plus OffSet.Y from BasePt.Y, so y runs
        /// in the opposite direction. With BasePt (10, 100), OffSet (2, 3), x 5 and y 7 the result
        /// is (17, 90).
        /// </summary>
        public PointF Get_point(float x, float y)
        {
            return new PointF(BasePt.X + (x + OffSet.X), BasePt.Y - (y + OffSet.Y));
        }
    }

}
