/*
 * Holds one wall's geometry and load inputs as plain double and bool properties and moves them
 * around as a unit. The copy constructor and Copy clone another instance, LoadObjectData rebuilds
 * one from a cSaveItems store, and SaveObjectData writes it back under the same keys. Every
 * property is a value type, so a copy shares nothing with its source, and editing one instance
 * never shows through another. The full property list appears in the same order in the
 * declarations, Copy, LoadObjectData and SaveObjectData, and all four must stay in step.
 */
namespace AnalysisLibrary
{
    /// <summary>
    /// The wall's input geometry and loads for one design stage. Lengths and loads are in the
    /// active unit system, angles in radians. Every design stage holds its own copy, since each
    /// changes its own DesignHt.
    /// </summary>
    public class Geometry
    {
        /// <summary>
        /// No property checks its value when set, copied or loaded. A negative length, a zero
        /// increment or an out-of-range angle passes straight through to whatever reads it. Ht and
        /// DesignHt are separate values; the example sets both to the wall height.
        /// </summary>
        public double Ht { get; set; }
        public double DesignHt { get; set; }
        public double DesignHtExt { get; set; }
        /// <summary>
        /// Batter and Alpha are stored independently, and nothing here keeps one derived from the
        /// other.
        /// </summary>
        public double Batter { get; set; }
        public double Tilt { get; set; }
        /// <summary>
        /// The example sets Alpha to π/2 plus Batter, so a 7° batter gives 1.5708 + 0.1222 ≈ 1.6930
        /// rad. A caller that changes Batter must update Alpha itself.
        /// </summary>
        public double Alpha { get; set; }
        public double Embed { get; set; }
        public double BaseBlockOffset { get; set; }
        public double CapOffset { get; set; }
        public double BaseElevation { get; set; }
        public double TopElevation { get; set; }
        public double ParapetWallHeight { get; set; }
        public double ParapetWallWidth { get; set; }
        public double ParapetWallDensity { get; set; }
        public double SlopeAngle { get; set; }
        public double SlopeLength { get; set; }
        public double SlopeToeOffset { get; set; }
        public double ToeSlopeAngle { get; set; }
        public double ToeSlopeBench { get; set; }
        public double ToeSlopeLength { get; set; }
        /// <summary>
        /// The example sets thickness 0.5, width 2, and 0.5 each for the front and rear widths. The
        /// class stores the three widths as separate values and relates them in no way.
        /// </summary>
        public double LpThickness { get; set; }
        public double LpWidth { get; set; }
        public double LpWidthFront { get; set; }
        public double LpWidthRear { get; set; }
        /// <summary>
        /// The two live loads and the two dead loads are separate named properties rather than a
        /// list. A further load would need a new declaration plus a line each in Copy,
        /// LoadObjectData and SaveObjectData.
        /// </summary>
        public double LiveLoad { get; set; }
        public double LiveOffset { get; set; }
        public double LiveWidth { get; set; }
        public double LiveLoad2 { get; set; }
        public double LiveLoad2Offset { get; set; }
        public double LiveLoad2Width { get; set; }
        public double DeadLoad { get; set; }
        public double DeadOffset { get; set; }
        public double DeadWidth { get; set; }
        public double DeadLoadEmbedment { get; set; }
        public double DeadLoad2 { get; set; }
        /// <summary>
        /// Dead2Offset and Dead2Width leave out the "Load" that LiveLoad2Offset keeps. Each save
        /// key is the property name spelled out as a string, so renaming either property for
        /// consistency without keeping the old key string makes earlier saves load it as 0.
        /// </summary>
        public double Dead2Offset { get; set; }
        public double Dead2Width { get; set; }
        public double DeadLoad2Embedment { get; set; }
        public double UniformLoad { get; set; }
        public double HorizontalLoad { get; set; }
        public double ElevFront { get; set; }
        public double ElevBack { get; set; }
        public double ElevDrain { get; set; }
        public double DepthDrain { get; set; }
        public double ElevMSEBack { get; set; }
        public double MinLh { get; set; }
        public double MinLen { get; set; }
        public double Increment { get; set; }
        public double FixedLen { get; set; }
        public double MaxGridSpacing { get; set; }
        public double MinEmbedmentLength { get; set; }
        public double Rc { get; set; }
        public double ExternalEquivalentSlopeAngle { get; set; }
        public double InternalEquivalentSlopeAngle { get; set; }
        public double AASHTOEquivalentSlopeAngle { get; set; }
        /// <summary>
        /// These are the four bool properties. A new instance and a load with no saved value both
        /// leave them false.
        /// </summary>
        public bool Water { get; set; }
        public bool LiveLoadBoussinesq { get; set; }
        public bool LiveLoad2Boussinesq { get; set; }
        public bool OverrideSpacing { get; set; }

        /// <summary>
        /// Leaves every double at 0 and every bool false. The example never builds one itself; it
        /// edits the Geometry its WallStructure already holds.
        /// </summary>
        public Geometry()
        {
        }

        /// <summary>
        /// Copy constructor. A null argument leaves every property at its type default.
        /// </summary>
        public Geometry(Geometry geometry)
        {
            // Without this check Copy would read from null and throw NullReferenceException, so a
            // null argument must be stopped here.
            if (geometry == null)
                return;
            Copy(geometry);
        }

        /// <summary>
        /// Builds the geometry from saved project items; a null items argument leaves the defaults.
        /// </summary>
        public Geometry(cSaveItems items)
        {
            // No null check is needed here because LoadObjectData returns at once on null, leaving
            // the type defaults.
            LoadObjectData(items);
        }

        /// <summary>
        /// Overwrites every property of this instance with the values from source.
        /// </summary>
        public void Copy(Geometry source)
        {
            // Assigns member by member, so it can overwrite an instance that already exists, which
            // the copy constructor relies on. source must not be null, because the first read
            // throws NullReferenceException. A property added to the class but not listed here
            // keeps the target's old value after a copy.
            Ht = source.Ht;
            DesignHt = source.DesignHt;
            DesignHtExt = source.DesignHtExt;
            Batter = source.Batter;
            Tilt = source.Tilt;
            Alpha = source.Alpha;
            Embed = source.Embed;
            BaseBlockOffset = source.BaseBlockOffset;
            CapOffset = source.CapOffset;
            BaseElevation = source.BaseElevation;
            TopElevation = source.TopElevation;
            ParapetWallHeight = source.ParapetWallHeight;
            ParapetWallWidth = source.ParapetWallWidth;
            ParapetWallDensity = source.ParapetWallDensity;
            SlopeAngle = source.SlopeAngle;
            SlopeLength = source.SlopeLength;
            SlopeToeOffset = source.SlopeToeOffset;
            ToeSlopeAngle = source.ToeSlopeAngle;
            ToeSlopeBench = source.ToeSlopeBench;
            ToeSlopeLength = source.ToeSlopeLength;
            LpThickness = source.LpThickness;
            LpWidth = source.LpWidth;
            LpWidthFront = source.LpWidthFront;
            LpWidthRear = source.LpWidthRear;
            LiveLoad = source.LiveLoad;
            LiveOffset = source.LiveOffset;
            LiveWidth = source.LiveWidth;
            LiveLoad2 = source.LiveLoad2;
            LiveLoad2Offset = source.LiveLoad2Offset;
            LiveLoad2Width = source.LiveLoad2Width;
            DeadLoad = source.DeadLoad;
            DeadOffset = source.DeadOffset;
            DeadWidth = source.DeadWidth;
            DeadLoadEmbedment = source.DeadLoadEmbedment;
            DeadLoad2 = source.DeadLoad2;
            Dead2Offset = source.Dead2Offset;
            Dead2Width = source.Dead2Width;
            DeadLoad2Embedment = source.DeadLoad2Embedment;
            UniformLoad = source.UniformLoad;
            HorizontalLoad = source.HorizontalLoad;
            ElevFront = source.ElevFront;
            ElevBack = source.ElevBack;
            ElevDrain = source.ElevDrain;
            DepthDrain = source.DepthDrain;
            ElevMSEBack = source.ElevMSEBack;
            MinLh = source.MinLh;
            MinLen = source.MinLen;
            Increment = source.Increment;
            FixedLen = source.FixedLen;
            MaxGridSpacing = source.MaxGridSpacing;
            MinEmbedmentLength = source.MinEmbedmentLength;
            Rc = source.Rc;
            ExternalEquivalentSlopeAngle = source.ExternalEquivalentSlopeAngle;
            InternalEquivalentSlopeAngle = source.InternalEquivalentSlopeAngle;
            AASHTOEquivalentSlopeAngle = source.AASHTOEquivalentSlopeAngle;
            Water = source.Water;
            LiveLoadBoussinesq = source.LiveLoadBoussinesq;
            LiveLoad2Boussinesq = source.LiveLoad2Boussinesq;
            OverrideSpacing = source.OverrideSpacing;
        }

        /// <summary>
        /// Reads each value by the key SaveObjectData writes; an absent key takes its type default.
        /// </summary>
        public void LoadObjectData(cSaveItems items)
        {
            if (items == null)
                return;
            // Every property is overwritten, so reloading an instance that was already used keeps
            // nothing from its earlier state. The key strings are typed separately from those in
            // SaveObjectData, and a mismatch on either side loads the fallback instead of the
            // saved value.
            Ht = items.GetValue("Ht", 0.0);
            DesignHt = items.GetValue("DesignHt", 0.0);
            DesignHtExt = items.GetValue("DesignHtExt", 0.0);
            Batter = items.GetValue("Batter", 0.0);
            Tilt = items.GetValue("Tilt", 0.0);
            Alpha = items.GetValue("Alpha", 0.0);
            Embed = items.GetValue("Embed", 0.0);
            BaseBlockOffset = items.GetValue("BaseBlockOffset", 0.0);
            CapOffset = items.GetValue("CapOffset", 0.0);
            BaseElevation = items.GetValue("BaseElevation", 0.0);
            TopElevation = items.GetValue("TopElevation", 0.0);
            ParapetWallHeight = items.GetValue("ParapetWallHeight", 0.0);
            ParapetWallWidth = items.GetValue("ParapetWallWidth", 0.0);
            ParapetWallDensity = items.GetValue("ParapetWallDensity", 0.0);
            SlopeAngle = items.GetValue("SlopeAngle", 0.0);
            SlopeLength = items.GetValue("SlopeLength", 0.0);
            SlopeToeOffset = items.GetValue("SlopeToeOffset", 0.0);
            ToeSlopeAngle = items.GetValue("ToeSlopeAngle", 0.0);
            ToeSlopeBench = items.GetValue("ToeSlopeBench", 0.0);
            ToeSlopeLength = items.GetValue("ToeSlopeLength", 0.0);
            LpThickness = items.GetValue("LpThickness", 0.0);
            LpWidth = items.GetValue("LpWidth", 0.0);
            LpWidthFront = items.GetValue("LpWidthFront", 0.0);
            LpWidthRear = items.GetValue("LpWidthRear", 0.0);
            LiveLoad = items.GetValue("LiveLoad", 0.0);
            LiveOffset = items.GetValue("LiveOffset", 0.0);
            LiveWidth = items.GetValue("LiveWidth", 0.0);
            LiveLoad2 = items.GetValue("LiveLoad2", 0.0);
            LiveLoad2Offset = items.GetValue("LiveLoad2Offset", 0.0);
            LiveLoad2Width = items.GetValue("LiveLoad2Width", 0.0);
            DeadLoad = items.GetValue("DeadLoad", 0.0);
            DeadOffset = items.GetValue("DeadOffset", 0.0);
            DeadWidth = items.GetValue("DeadWidth", 0.0);
            DeadLoadEmbedment = items.GetValue("DeadLoadEmbedment", 0.0);
            DeadLoad2 = items.GetValue("DeadLoad2", 0.0);
            Dead2Offset = items.GetValue("Dead2Offset", 0.0);
            Dead2Width = items.GetValue("Dead2Width", 0.0);
            DeadLoad2Embedment = items.GetValue("DeadLoad2Embedment", 0.0);
            UniformLoad = items.GetValue("UniformLoad", 0.0);
            HorizontalLoad = items.GetValue("HorizontalLoad", 0.0);
            ElevFront = items.GetValue("ElevFront", 0.0);
            ElevBack = items.GetValue("ElevBack", 0.0);
            ElevDrain = items.GetValue("ElevDrain", 0.0);
            DepthDrain = items.GetValue("DepthDrain", 0.0);
            ElevMSEBack = items.GetValue("ElevMSEBack", 0.0);
            MinLh = items.GetValue("MinLh", 0.0);
            MinLen = items.GetValue("MinLen", 0.0);
            Increment = items.GetValue("Increment", 0.0);
            FixedLen = items.GetValue("FixedLen", 0.0);
            MaxGridSpacing = items.GetValue("MaxGridSpacing", 0.0);
            MinEmbedmentLength = items.GetValue("MinEmbedmentLength", 0.0);
            Rc = items.GetValue("Rc", 0.0);
            ExternalEquivalentSlopeAngle = items.GetValue("ExternalEquivalentSlopeAngle", 0.0);
            InternalEquivalentSlopeAngle = items.GetValue("InternalEquivalentSlopeAngle", 0.0);
            AASHTOEquivalentSlopeAngle = items.GetValue("AASHTOEquivalentSlopeAngle", 0.0);
            Water = items.GetValue("Water", false);
            LiveLoadBoussinesq = items.GetValue("LiveLoadBoussinesq", false);
            LiveLoad2Boussinesq = items.GetValue("LiveLoad2Boussinesq", false);
            OverrideSpacing = items.GetValue("OverrideSpacing", false);
        }

        /// <summary>
        /// Writes every property under its own name. A null items argument writes nothing.
        /// </summary>
        public void SaveObjectData(cSaveItems items)
        {
            if (items == null)
                return;
            // Values go out exactly as held; no unit conversion happens here. A store saved while
            // one unit system is active therefore holds numbers in that system. Each key string
            // must match the one LoadObjectData reads.
            items.AddValue("Ht", Ht);
            items.AddValue("DesignHt", DesignHt);
            items.AddValue("DesignHtExt", DesignHtExt);
            items.AddValue("Batter", Batter);
            items.AddValue("Tilt", Tilt);
            items.AddValue("Alpha", Alpha);
            items.AddValue("Embed", Embed);
            items.AddValue("BaseBlockOffset", BaseBlockOffset);
            items.AddValue("CapOffset", CapOffset);
            items.AddValue("BaseElevation", BaseElevation);
            items.AddValue("TopElevation", TopElevation);
            items.AddValue("ParapetWallHeight", ParapetWallHeight);
            items.AddValue("ParapetWallWidth", ParapetWallWidth);
            items.AddValue("ParapetWallDensity", ParapetWallDensity);
            items.AddValue("SlopeAngle", SlopeAngle);
            items.AddValue("SlopeLength", SlopeLength);
            items.AddValue("SlopeToeOffset", SlopeToeOffset);
            items.AddValue("ToeSlopeAngle", ToeSlopeAngle);
            items.AddValue("ToeSlopeBench", ToeSlopeBench);
            items.AddValue("ToeSlopeLength", ToeSlopeLength);
            items.AddValue("LpThickness", LpThickness);
            items.AddValue("LpWidth", LpWidth);
            items.AddValue("LpWidthFront", LpWidthFront);
            items.AddValue("LpWidthRear", LpWidthRear);
            items.AddValue("LiveLoad", LiveLoad);
            items.AddValue("LiveOffset", LiveOffset);
            items.AddValue("LiveWidth", LiveWidth);
            items.AddValue("LiveLoad2", LiveLoad2);
            items.AddValue("LiveLoad2Offset", LiveLoad2Offset);
            items.AddValue("LiveLoad2Width", LiveLoad2Width);
            items.AddValue("DeadLoad", DeadLoad);
            items.AddValue("DeadOffset", DeadOffset);
            items.AddValue("DeadWidth", DeadWidth);
            items.AddValue("DeadLoadEmbedment", DeadLoadEmbedment);
            items.AddValue("DeadLoad2", DeadLoad2);
            items.AddValue("Dead2Offset", Dead2Offset);
            items.AddValue("Dead2Width", Dead2Width);
            items.AddValue("DeadLoad2Embedment", DeadLoad2Embedment);
            items.AddValue("UniformLoad", UniformLoad);
            items.AddValue("HorizontalLoad", HorizontalLoad);
            items.AddValue("ElevFront", ElevFront);
            items.AddValue("ElevBack", ElevBack);
            items.AddValue("ElevDrain", ElevDrain);
            items.AddValue("DepthDrain", DepthDrain);
            items.AddValue("ElevMSEBack", ElevMSEBack);
            items.AddValue("MinLh", MinLh);
            items.AddValue("MinLen", MinLen);
            items.AddValue("Increment", Increment);
            items.AddValue("FixedLen", FixedLen);
            items.AddValue("MaxGridSpacing", MaxGridSpacing);
            items.AddValue("MinEmbedmentLength", MinEmbedmentLength);
            items.AddValue("Rc", Rc);
            items.AddValue("ExternalEquivalentSlopeAngle", ExternalEquivalentSlopeAngle);
            items.AddValue("InternalEquivalentSlopeAngle", InternalEquivalentSlopeAngle);
            items.AddValue("AASHTOEquivalentSlopeAngle", AASHTOEquivalentSlopeAngle);
            items.AddValue("Water", Water);
            items.AddValue("LiveLoadBoussinesq", LiveLoadBoussinesq);
            items.AddValue("LiveLoad2Boussinesq", LiveLoad2Boussinesq);
            items.AddValue("OverrideSpacing", OverrideSpacing);
        }
    }
}
