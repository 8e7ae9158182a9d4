/*
 * Holds the analysis, drawing and reporting settings of a wall design and moves them between two
 * stores: a cSaveItems key/value collection through LoadObjectData and SaveObjectData, and the
 * program's main INI file through SaveDefaults and ReadDefaults. The two stores use partly
 * different key names for the same property, for example ForceHt in the collection against
 * ForceHeight in the INI file, so each pair of methods has to be kept in step on its own. On
 * reading, missing entries get fixed defaults, and these defaults are not the same in the two
 * paths. The INI methods act on the Preferences passed to them, not on the instance they are
 * called on.
 */
using System.Globalization;

namespace AnalysisLibrary;

public class Preferences
{
    /// <summary>
    /// Both load paths only ever set Inches or Feet here, and only Millimeter or Meter on the SI
    /// property below.
    /// </summary>
    public TDrawingUnitsUS DrawingUnitsUS { get; set; }
    public TDrawingUnitsSI DrawingUnitsSI { get; set; }
    public bool SpecDelta { get; set; }
    public double Delta { get; set; }
    public bool RankineDesign { get; set; }
    public bool OldGraphic { get; set; }
    public bool BaseFriction { get; set; }
    public bool ForceHeight { get; set; }
    public bool PassiveResistance { get; set; }
    public bool PassiveAtLevelingPad { get; set; }
    public bool PartialCoverage { get; set; }
    /// <summary>
    /// MinEmbedmentDepth goes only through the INI defaults: SaveDefaults writes it and
    /// ReadDefaults reads it, while the cSaveItems methods leave it alone, so LoadObjectData keeps
    /// whatever value it already had.
    /// </summary>
    public bool MinEmbedmentDepth { get; set; }
    public bool MNDotSurcharge { get; set; }
    public bool MnDOTCheckBoxInSectionView { get; set; }
    public bool EccentricityCk { get; set; }
    public bool PrintColor { get; set; }
    public bool AsdLRFDCheck { get; set; }
    public bool PrelDesign { get; set; }
    public bool O7HDepth { get; set; }
    public bool NhiDesign { get; set; }
    public bool PassiveDepth { get; set; }
    public double DepthForPassive { get; set; }
    public bool ExcludeFaceShear { get; set; }
    public double SoilWedgePhi { get; set; }
    public double SoilWedgeDensity { get; set; }
    public double SoilWedgeVoidRatio { get; set; }
    public double SoilWedgeCohesion { get; set; }
    public double NoFinesPhi { get; set; }
    public double NoFinesCohesion { get; set; }
    public double NoFinesConcreteDensity { get; set; }
    public double LvlPadLimit { get; set; }
    public bool ZeroEmbedment { get; set; }
    public bool PifGravity { get; set; }
    public bool MakeGridsEqualLength { get; set; }
    public double MinGridIncrement { get; set; }
    public double MinDrawingGridIncrement { get; set; }
    /// <summary>
    /// The cSaveItems methods store this property, but SaveDefaults writes GlobalVar.SoftwareVendor
    /// under this name in its place, and ReadDefaults does not read it back.
    /// </summary>
    public string SoftwareVendor { get; set; }
    public bool ShowGridElev { get; set; }
    /// <summary>
    /// Like MinEmbedmentDepth, this flag is stored only in the INI defaults and is not part of the
    /// cSaveItems data.
    /// </summary>
    public bool BlockShearInTotalPullout { get; set; }
    /// <summary>
    /// Also stored only through SaveDefaults and ReadDefaults.
    /// </summary>
    public bool GridOnLevelingPad { get; set; }
    public bool ManualReCalc { get; set; }
    public bool ForcesToBaseOfConcretePad { get; set; }
    public bool DesignWithFullAnchors { get; set; }
    public bool TurnOffHints { get; set; }
    public bool DrawBlockLabels { get; set; }
    public double LevelingPadInteraction { get; set; }
    public bool ShowAllowableBearing { get; set; }
    public bool CheckAllUnits { get; set; }
    public bool DrawImageBlockLabels { get; set; }
    public double MinLh { get; set; }
    public string UserName { get; set; }
    public string UserImage { get; set; }
    public bool RemoveMinLengths { get; set; }
    public bool SlidingOnFoundation { get; set; }
    public string EstimatingForm { get; set; }
    public bool TrialWedge { get; set; }
    public bool UseEquivalentSlope { get; set; }
    public bool UseEquivalentSlopeStEachLayer { get; set; }
    public bool LimitFrictionAngleTo34Degrees { get; set; }
    public double IntermediateLength { get; set; }
    public double MatchLinesInPaperSpace { get; set; }
    public bool PrintWallNo { get; set; }
    /// <summary>
    /// In the INI file this value is kept per unit system, with a default of 100 for US units and 5
    /// for metric.
    /// </summary>
    public double maxCohesion { get; set; }
    public bool DrawGrid { get; set; }
    public bool HeightAtFace { get; set; }
    /// <summary>
    /// ReadDefaults parses this with int.Parse, so the INI entry must be a whole number. Both load
    /// paths default it to 2.
    /// </summary>
    public int MaxBottomSpacing { get; set; }
    public bool NoCohesionOnSliding { get; set; }
    public bool Bowles { get; set; }
    public bool Caltrans { get; set; }
    public bool IgnoreInterUnitShear { get; set; }
    /// <summary>
    /// Kept only in the cSaveItems data; the INI methods neither write nor read it.
    /// </summary>
    public bool ShowAllForces { get; set; }
    public bool Stationing { get; set; }
    public bool PrintDetailsForAllRows { get; set; }
    public bool SaveAsZipFile { get; set; }
    public bool ForceAASHTOConnCreep { get; set; }
    public bool FixedReinforcingSpacing { get; set; }
    public bool FullDepthTMax { get; set; }
    public bool ShowInfill { get; set; }
    /// <summary>
    /// Defaults to 0.8 in both load paths and is shared between unit systems in the INI file.
    /// </summary>
    public double Theta { get; set; }
    public bool PennDOT { get; set; }
    public bool ShowStationDimensions { get; set; }
    public bool ShowSoilWedge { get; set; }

    /// <summary>
    /// Leaves every property at its type default (false, 0, or null for strings) until a load
    /// method or the caller sets it.
    /// </summary>
    public Preferences() { }

    /// <summary>
    /// Builds the settings from saved data. With a null collection the result matches the
    /// parameterless constructor, because LoadObjectData returns at once.
    /// </summary>
    public Preferences(cSaveItems items)
    {
        LoadObjectData(items);
    }

    /// <summary>
    /// Reads each property from the collection by key and uses the second argument when the key is
    /// absent. The literal type of each default matches its property: 0d and 30d for doubles, and 2
    /// for the int MaxBottomSpacing. Properties without a line here keep their current values.
    /// </summary>
    public void LoadObjectData(cSaveItems items)
    {
        // A null collection leaves every property untouched.
        if (items == null)
            return;

        SpecDelta = items.GetValue("SpecDelta", false);
        Delta = items.GetValue("Delta", 0d);
        RankineDesign = items.GetValue("RankineDesign", false);
        OldGraphic = items.GetValue("OldGraphic", false);
        BaseFriction = items.GetValue("BaseFriction", false);
        // Several keys here differ from the property names: ForceHt, Passive, ASD_LRFDCheck,
        // O7_Depth, NHIDesign, Pif_Gravity, GridsEqualLength, NoFinesConcrete, MinL_H and
        // WallWidthInPaperSpace. SaveObjectData writes the same keys, so renaming one means
        // changing both methods.
        ForceHeight = items.GetValue("ForceHt", false);
        PassiveResistance = items.GetValue("Passive", false);
        PassiveAtLevelingPad = items.GetValue("PassiveAtLevelingPad", false);
        PartialCoverage = items.GetValue("PartialCoverage", false);
        EccentricityCk = items.GetValue("EccentricityCk", false);
        PrintColor = items.GetValue("PrintColor", false);
        AsdLRFDCheck = items.GetValue("ASD_LRFDCheck", false);
        O7HDepth = items.GetValue("O7_Depth", false);
        ForcesToBaseOfConcretePad = items.GetValue("ForcesToBaseOfConcretePad", false);
        NhiDesign = items.GetValue("NHIDesign", false);
        PassiveDepth = items.GetValue("PassiveDepth", false);
        DepthForPassive = items.GetValue("DepthForPassive", 0d);
        ExcludeFaceShear = items.GetValue("ExcludeFaceShear", false);
        IgnoreInterUnitShear = items.GetValue("IgnoreInterUnitShear", false);
        // The soil defaults on this path are not those of ReadDefaults. A project without this key
        // gets 30, while the INI path falls back to 34.
        SoilWedgePhi = items.GetValue("SoilWedgePhi", 30d);
        // The default density is the result of Util.pcf_kNm3(100d), the same expression
        // ReadDefaults falls back to for both densities.
        SoilWedgeDensity = items.GetValue("SoilWedgeDensity", Util.pcf_kNm3(100d));
        SoilWedgeVoidRatio = items.GetValue("SoilWedgeVoidRatio", 0.4);
        SoilWedgeCohesion = items.GetValue("SoilWedgeCohesion", 0d);
        NoFinesPhi = items.GetValue("NoFinesPhi", 45d);
        NoFinesConcreteDensity = items.GetValue("NoFinesConcrete", Util.pcf_kNm3(100d));
        NoFinesCohesion = items.GetValue("NoFinesCohesion", 1000d);
        ZeroEmbedment = items.GetValue("ZeroEmbedment", false);
        PifGravity = items.GetValue("Pif_Gravity", false);
        MakeGridsEqualLength = items.GetValue("GridsEqualLength", false);
        // A missing key gives Util.in_ft(6d) and Util.in_ft(1d) here, while ReadDefaults uses the
        // plain numbers 0.5 and 2 instead.
        MinGridIncrement = items.GetValue("MinGridIncrement", Util.in_ft(6d));
        MinDrawingGridIncrement = items.GetValue("MinDrawingGridIncrement", Util.in_ft(1d));
        // The drawing units come back as text through GetEnumValue and are matched by exact name.
        // Only the text Inches gives Inches; any other stored text, including a misspelling, gives
        // Feet.
        string raw = items.GetEnumValue("DrawingUnitsUS", TDrawingUnitsUS.Inches.ToString());
        DrawingUnitsUS = raw == TDrawingUnitsUS.Inches.ToString() ? TDrawingUnitsUS.Inches : TDrawingUnitsUS.Feet;
        // In the same way, only the exact text Millimeter gives Millimeter, and everything else
        // gives Meter.
        raw = items.GetEnumValue("DrawingUnitsSI", TDrawingUnitsSI.Millimeter.ToString());
        DrawingUnitsSI = raw == TDrawingUnitsSI.Millimeter.ToString() ? TDrawingUnitsSI.Millimeter : TDrawingUnitsSI.Meter;
        SoftwareVendor = items.GetValue("SoftwareVendor", "");
        DesignWithFullAnchors = items.GetValue("DesignWithFullAnchors", false);
        // IntermediateLength and MatchLinesInPaperSpace default through Util.ft_mt, so missing
        // keys give Util.ft_mt(6d) and Util.ft_mt(120d).
        IntermediateLength = items.GetValue("IntermediateLength", Util.ft_mt(6d));
        TurnOffHints = items.GetValue("TurnOffHints", false);
        // DrawBlockLabels, PrelDesign, Bowles and ForceAASHTOConnCreep are the only flags on this
        // path that default to true; every other flag defaults to false.
        DrawBlockLabels = items.GetValue("DrawBlockLabels", true);
        ShowAllowableBearing = items.GetValue("ShowAllowableBearing", false);
        ShowAllForces = items.GetValue("ShowAllForces", false);
        Stationing = items.GetValue("Stationing", false);
        DrawImageBlockLabels = items.GetValue("DrawImageBlockLabels", false);
        // With the default of 0.35, a missing key ends at the same value ReadDefaults gives MinLh.
        MinLh = items.GetValue("MinL_H", 0.35);
        UserName = items.GetValue("UserName", "");
        UserImage = items.GetValue("UserImage", "");
        PrelDesign = items.GetValue("PrelDesign", true);
        RemoveMinLengths = items.GetValue("RemoveMinLengths", false);
        SlidingOnFoundation = items.GetValue("SlidingOnFoundation", false);
        EstimatingForm = items.GetValue("EstimatingForm", "");
        TrialWedge = items.GetValue("TrialWedge", false);
        UseEquivalentSlope = items.GetValue("UseEquivalentSlope", false);
        UseEquivalentSlopeStEachLayer = items.GetValue("UseEquivalentSlopeStEachLayer", false);
        LimitFrictionAngleTo34Degrees = items.GetValue("LimitFrictionAngleTo34Degrees", false);
        MatchLinesInPaperSpace = items.GetValue("WallWidthInPaperSpace", Util.ft_mt(120d));
        PrintWallNo = items.GetValue("PrintWallNo", false);
        maxCohesion = items.GetValue("maxCohesion", 100d);
        DrawGrid = items.GetValue("DrawGrid", false);
        HeightAtFace = items.GetValue("HeightAtFace", false);
        MaxBottomSpacing = items.GetValue("MaxBottomSpacing", 2);
        NoCohesionOnSliding = items.GetValue("NoCohesionOnSliding", false);
        Bowles = items.GetValue("Bowles", true);
        Caltrans = items.GetValue("Caltrans", false);
        SaveAsZipFile = items.GetValue("SaveAsZipFile", false);
        ForceAASHTOConnCreep = items.GetValue("ForceAASHTOConnCreep", true);
        FixedReinforcingSpacing = items.GetValue("FixedReinforcingSpacing", false);
        FullDepthTMax = items.GetValue("FullDepthTMax", false);
        ShowInfill = items.GetValue("ShowInfill", false);
        Theta = items.GetValue("Theta", 0.8);
        PennDOT = items.GetValue("PennDOT", false);
        ShowStationDimensions = items.GetValue("ShowStationDimensions", false);
        ShowSoilWedge = items.GetValue("ShowSoilWedge", false);
    }

    /// <summary>
    /// Writes every property that LoadObjectData reads, under the same keys, so the two methods
    /// stay matched key for key. The order of writes does not have to follow the order of reads.
    /// </summary>
    public void SaveObjectData(cSaveItems items)
    {
        // A null collection makes the call do nothing.
        if (items == null)
            return;

        items.AddValue("SpecDelta", SpecDelta);
        items.AddValue("Delta", Delta);
        items.AddValue("RankineDesign", RankineDesign);
        items.AddValue("OldGraphic", OldGraphic);
        items.AddValue("BaseFriction", BaseFriction);
        items.AddValue("ForceHt", ForceHeight);
        items.AddValue("TDrawingUnitsUS", DrawingUnitsUS.ToString());
        items.AddValue("Passive", PassiveResistance);
        items.AddValue("PassiveAtLevelingPad", PassiveAtLevelingPad);
        items.AddValue("PartialCoverage", PartialCoverage);
        items.AddValue("EccentricityCk", EccentricityCk);
        items.AddValue("PrintColor", PrintColor);
        items.AddValue("ASD_LRFDCheck", AsdLRFDCheck);
        items.AddValue("O7_Depth", O7HDepth);
        items.AddValue("NHIDesign", NhiDesign);
        items.AddValue("ForcesToBaseOfConcretePad", ForcesToBaseOfConcretePad);
        items.AddValue("PassiveDepth", PassiveDepth);
        items.AddValue("DepthForPassive", DepthForPassive);
        items.AddValue("ExcludeFaceShear", ExcludeFaceShear);
        items.AddValue("IgnoreInterUnitShear", IgnoreInterUnitShear);
        items.AddValue("SoilWedgePhi", SoilWedgePhi);
        items.AddValue("SoilWedgeCohesion", SoilWedgeCohesion);
        items.AddValue("SoilWedgeDensity", SoilWedgeDensity);
        items.AddValue("SoilWedgeVoidRatio", SoilWedgeVoidRatio);
        items.AddValue("NoFinesPhi", NoFinesPhi);
        items.AddValue("NoFinesCohesion", NoFinesCohesion);
        items.AddValue("NoFinesConcrete", NoFinesConcreteDensity);
        items.AddValue("ZeroEmbedment", ZeroEmbedment);
        items.AddValue("Pif_Gravity", PifGravity);
        items.AddValue("GridsEqualLength", MakeGridsEqualLength);
        items.AddValue("MinGridIncrement", MinGridIncrement);
        items.AddValue("MinDrawingGridIncrement", MinDrawingGridIncrement);
        // The drawing units are written as their enum names, which LoadObjectData compares against
        // Inches and Millimeter.
        items.AddEnumValue("DrawingUnitsUS", DrawingUnitsUS.ToString());
        items.AddEnumValue("DrawingUnitsSI", DrawingUnitsSI.ToString());
        items.AddValue("SoftwareVendor", SoftwareVendor);
        items.AddValue("DesignWithFullAnchors", DesignWithFullAnchors);
        items.AddValue("IntermediateLength", IntermediateLength);
        items.AddValue("TurnOffHints", TurnOffHints);
        items.AddValue("DrawBlockLabels", DrawBlockLabels);
        items.AddValue("ShowAllowableBearing", ShowAllowableBearing);
        items.AddValue("ShowAllForces", ShowAllForces);
        items.AddValue("Stationing", Stationing);
        items.AddValue("DrawImageBlockLabels", DrawImageBlockLabels);
        items.AddValue("MinL_H", MinLh);
        items.AddValue("UserName", UserName);
        items.AddValue("UserImage", UserImage);
        items.AddValue("PrelDesign", PrelDesign);
        items.AddValue("RemoveMinLengths", RemoveMinLengths);
        items.AddValue("SlidingOnFoundation", SlidingOnFoundation);
        items.AddValue("EstimatingForm", EstimatingForm);
        items.AddValue("TrialWedge", TrialWedge);
        items.AddValue("UseEquivalentSlope", UseEquivalentSlope);
        items.AddValue("UseEquivalentSlopeStEachLayer", UseEquivalentSlopeStEachLayer);
        items.AddValue("LimitFrictionAngleTo34Degrees", LimitFrictionAngleTo34Degrees);
        items.AddValue("WallWidthInPaperSpace", MatchLinesInPaperSpace);
        items.AddValue("PrintWallNo", PrintWallNo);
        items.AddValue("maxCohesion", maxCohesion);
        items.AddValue("DrawGrid", DrawGrid);
        items.AddValue("HeightAtFace", HeightAtFace);
        items.AddValue("MaxBottomSpacing", MaxBottomSpacing);
        items.AddValue("NoCohesionOnSliding", NoCohesionOnSliding);
        items.AddValue("Bowles", Bowles);
        items.AddValue("Caltrans", Caltrans);
        items.AddValue("SaveAsZipFile", SaveAsZipFile);
        items.AddValue("ForceAASHTOConnCreep", ForceAASHTOConnCreep);
        items.AddValue("FixedReinforcingSpacing", FixedReinforcingSpacing);
        items.AddValue("FullDepthTMax", FullDepthTMax);
        items.AddValue("ShowInfill", ShowInfill);
        items.AddValue("Theta", Theta);
        items.AddValue("PennDOT", PennDOT);
        items.AddValue("ShowStationDimensions", ShowStationDimensions);
        items.AddValue("ShowSoilWedge", ShowSoilWedge);
    }

    /// <summary>
    /// Writes the given settings as defaults into the main INI file, under the Preference section.
    /// Values that depend on the unit system go under a key prefixed US_ or metric_, chosen from
    /// Util.EngUnits, so US and metric defaults sit side by side; all other entries share one key.
    /// ReadDefaults must use the same key names and prefixes to read them back.
    /// </summary>
    public virtual void SaveDefaults(Preferences preferences)
    {
        string prefix = "US_";
        // For example, with metric units SoilWedgePhi is written as metric_SoilWedgePhi, and any
        // existing US_SoilWedgePhi entry is left as it was.
        if (!Util.EngUnits) prefix = "metric_";

        // The file is opened through Util.OpenMainIni on each call. It is separate from the
        // cSaveItems collection that LoadObjectData and SaveObjectData use.
        IniFile ini = Util.OpenMainIni();

        // Records the current culture's decimal separator in its own TestUnits section, next to
        // the preferences.
        ini.IniWriteValue("TestUnits", "Separator", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);

        // Flags are written with bool.ToString, which gives True or False. bool.Parse in
        // ReadDefaults accepts these whatever their case.
        ini.IniWriteValue("Preference", "ForceHeight", preferences.ForceHeight.ToString());
        ini.IniWriteValue("Preference", "SpecDelta", preferences.SpecDelta.ToString());
        // Delta alone uses the F2 format, which rounds to two decimals in the current culture. For
        // example, 12.5 is written as 12.50, or as 12,50 where the separator is a comma.
        ini.IniWriteValue("Preference", "Delta", preferences.Delta.ToString("F2"));
        ini.IniWriteValue("Preference", "RankineDesign", preferences.RankineDesign.ToString());
        ini.IniWriteValue("Preference", "BaseFriction", preferences.BaseFriction.ToString());
        ini.IniWriteValue("Preference", "PassiveResistance", preferences.PassiveResistance.ToString());
        ini.IniWriteValue("Preference", "PassiveAtLevelingPad", preferences.PassiveAtLevelingPad.ToString());
        ini.IniWriteValue("Preference", "PassiveDepth", preferences.PassiveDepth.ToString());
        // Most numbers are written with the invariant culture, so they use a point as separator
        // whatever the locale.
        ini.IniWriteValue("Preference", prefix + "DepthForPassive",
            preferences.DepthForPassive.ToString(CultureInfo.InvariantCulture));
        ini.IniWriteValue("Preference", "O7HDepth", preferences.O7HDepth.ToString());
        ini.IniWriteValue("Preference", "ExcludeFaceShear", preferences.ExcludeFaceShear.ToString());
        ini.IniWriteValue("Preference", "IgnoreInterUnitShear", preferences.IgnoreInterUnitShear.ToString());

        ini.IniWriteValue("Preference", "ZeroEmbedment", preferences.ZeroEmbedment.ToString());
        ini.IniWriteValue("Preference", "PifGravity", preferences.PifGravity.ToString());
        ini.IniWriteValue("Preference", "BlockShearInTotalPullout", preferences.BlockShearInTotalPullout.ToString());
        ini.IniWriteValue("Preference", "ForcesToBaseOfConcretePad",
            preferences.ForcesToBaseOfConcretePad.ToString());
        ini.IniWriteValue("Preference", "ShowAllowableBearing", preferences.ShowAllowableBearing.ToString());
        ini.IniWriteValue("Preference", "EccentricityCk", preferences.EccentricityCk.ToString());
        ini.IniWriteValue("Preference", "PartialCoverage", preferences.PartialCoverage.ToString());
        ini.IniWriteValue("Preference", "MinEmbedmentDepth", preferences.MinEmbedmentDepth.ToString());

        // The soil wedge and no-fines values carry the unit prefix, so changing Util.EngUnits
        // makes both methods use a different set of entries.
        ini.IniWriteValue("Preference", prefix + "SoilWedgePhi",
            preferences.SoilWedgePhi.ToString(CultureInfo.InvariantCulture));
        ini.IniWriteValue("Preference", prefix + "SoilWedgeCohesion",
            preferences.SoilWedgeCohesion.ToString(CultureInfo.InvariantCulture));
        ini.IniWriteValue("Preference", prefix + "SoilWedgeDensity",
            preferences.SoilWedgeDensity.ToString(CultureInfo.InvariantCulture));
        ini.IniWriteValue("Preference", prefix + "SoilWedgeVoidRatio",
            preferences.SoilWedgeVoidRatio.ToString(CultureInfo.InvariantCulture));
        ini.IniWriteValue("Preference", prefix + "NoFinesPhi",
            preferences.NoFinesPhi.ToString(CultureInfo.InvariantCulture));
        ini.IniWriteValue("Preference", prefix + "NoFinesCohesion",
            preferences.NoFinesCohesion.ToString(CultureInfo.InvariantCulture));
        ini.IniWriteValue("Preference", prefix + "NoFinesConcrete",
            preferences.NoFinesConcreteDensity.ToString(CultureInfo.InvariantCulture));

        ini.IniWriteValue("Preference", "AsdLRFDCheck", preferences.AsdLRFDCheck.ToString());
        ini.IniWriteValue("Preference", "NhiDesign", preferences.NhiDesign.ToString());
        ini.IniWriteValue("Preference", "PrelDesign", preferences.PrelDesign.ToString());
        ini.IniWriteValue("Preference", "MakeGridsEqualLength", preferences.MakeGridsEqualLength.ToString());
        // MinLh has no prefix, so one stored value serves both unit systems.
        ini.IniWriteValue("Preference", "MinLh", preferences.MinLh.ToString(CultureInfo.InvariantCulture));

        // Both grid increments are prefixed, so their US and metric defaults are stored apart.
        ini.IniWriteValue("Preference", prefix + "MinGridIncrement",
            preferences.MinGridIncrement.ToString(CultureInfo.InvariantCulture));
        ini.IniWriteValue("Preference", prefix + "MinDrawingGridIncrement",
            preferences.MinDrawingGridIncrement.ToString(CultureInfo.InvariantCulture));
        ini.IniWriteValue("Preference", "GridOnLevelingPad", preferences.GridOnLevelingPad.ToString());

        ini.IniWriteValue("Preference", prefix + "IntermediateLength",
            preferences.IntermediateLength.ToString(CultureInfo.InvariantCulture));
        ini.IniWriteValue("Preference", "TurnOffHints", preferences.TurnOffHints.ToString());
        ini.IniWriteValue("Preference", "PrintColor", preferences.PrintColor.ToString());
        ini.IniWriteValue("Preference", "DrawBlockLabels", preferences.DrawBlockLabels.ToString());
        ini.IniWriteValue("Preference", "DrawImageBlockLabels", preferences.DrawImageBlockLabels.ToString());
        // The vendor value comes from GlobalVar.SoftwareVendor, not from the preferences argument.
        ini.IniWriteValue("Preference", "SoftwareVendor", GlobalVar.SoftwareVendor);
        // The enum names written here (Inches or Feet, Millimeter or Meter) are the exact texts
        // ReadDefaults compares against.
        ini.IniWriteValue("Preference", "DrawingUnitsUS", preferences.DrawingUnitsUS.ToString());
        ini.IniWriteValue("Preference", "DrawingUnitsSI", preferences.DrawingUnitsSI.ToString());

        ini.IniWriteValue("Preference", "UserName", preferences.UserName);
        ini.IniWriteValue("Preference", "UserImage", preferences.UserImage);

        ini.IniWriteValue("Preference", "RemoveMinLengths", preferences.RemoveMinLengths.ToString());
        ini.IniWriteValue("Preference", "SlidingOnFoundation", preferences.SlidingOnFoundation.ToString());
        // When EstimatingForm is null nothing is written, so any entry already in the file stays
        // unchanged.
        if (preferences.EstimatingForm != null)
            ini.IniWriteValue("Preference", "EstimatingForm", preferences.EstimatingForm.ToString());
        ini.IniWriteValue("Preference", "TrialWedge", preferences.TrialWedge.ToString());
        ini.IniWriteValue("Preference", "UseEquivalentSlope", preferences.UseEquivalentSlope.ToString());
        ini.IniWriteValue("Preference", "UseEquivalentSlopeStEachLayer", preferences.UseEquivalentSlopeStEachLayer.ToString());
        ini.IniWriteValue("Preference", "LimitFrictionAngleTo34Degrees", preferences.LimitFrictionAngleTo34Degrees.ToString());

        // This value and maxCohesion are written with plain ToString, which formats them in the
        // current culture rather than the invariant one.
        ini.IniWriteValue("Preference", "MatchLinesInPaperSpace", preferences.MatchLinesInPaperSpace.ToString());
        ini.IniWriteValue("Preference", "PrintWallNo", preferences.PrintWallNo.ToString());

        // maxCohesion is stored per unit system, matching the prefixed read with its
        // unit-dependent default.
        ini.IniWriteValue("Preference", prefix + "maxCohesion", preferences.maxCohesion.ToString());
        ini.IniWriteValue("Preference", "DrawGrid", preferences.DrawGrid.ToString());
        ini.IniWriteValue("Preference", "HeightAtFace", preferences.HeightAtFace.ToString());
        ini.IniWriteValue("Preference", "MaxBottomSpacing", preferences.MaxBottomSpacing.ToString());
        ini.IniWriteValue("Preference", "NoCohesionOnSliding", preferences.NoCohesionOnSliding.ToString());
        ini.IniWriteValue("Preference", "Bowles", preferences.Bowles.ToString());
        ini.IniWriteValue("Preference", "Caltrans", preferences.Caltrans.ToString());
        ini.IniWriteValue("Preference", "Stationing", preferences.Stationing.ToString());
        ini.IniWriteValue("Preference", "SaveAsZipFile", preferences.SaveAsZipFile.ToString());
        ini.IniWriteValue("Preference", "ForceAASHTOConnCreep", preferences.ForceAASHTOConnCreep.ToString());
        ini.IniWriteValue("Preference", "FixedReinforcingSpacing", preferences.FixedReinforcingSpacing.ToString());
        ini.IniWriteValue("Preference", "FullDepthTMax", preferences.FullDepthTMax.ToString());
        ini.IniWriteValue("Preference", "ShowInfill", preferences.ShowInfill.ToString());
        ini.IniWriteValue("Preference", "Theta", preferences.Theta.ToString(CultureInfo.InvariantCulture));
        ini.IniWriteValue("Preference", "PennDOT", preferences.PennDOT.ToString());
        ini.IniWriteValue("Preference", "ShowStationDimensions", preferences.ShowStationDimensions.ToString());
        ini.IniWriteValue("Preference", "ShowSoilWedge", preferences.ShowSoilWedge.ToString());
    }

    /// <summary>
    /// Loads the defaults from the main INI file into the given preferences and mirrors
    /// SaveDefaults. Each entry is read with a default string that stands in when the key is
    /// absent. Flags are then converted with bool.Parse, numbers with ParserClass.CodeParser,
    /// MaxBottomSpacing with int.Parse, and strings are taken as they are. bool.Parse and int.Parse
    /// throw a FormatException on text they cannot parse, which stops the load partway with the
    /// earlier properties already set.
    /// </summary>
    public virtual void ReadDefaults(Preferences preferences)
    {
        string prefix = "US_";
        IniFile ini = Util.OpenMainIni();
        ParserClass parser = new ParserClass();

        // The prefix is set before the first prefixed read, so the unit-specific keys match those
        // SaveDefaults wrote under the same unit system.
        if (!Util.EngUnits) prefix = "metric_";

        preferences.ForceHeight = bool.Parse(ini.IniReadValue("Preference", "ForceHeight", "false"));
        preferences.SpecDelta = bool.Parse(ini.IniReadValue("Preference", "SpecDelta", "false"));
        preferences.Delta = parser.CodeParser(ini.IniReadValue("Preference", "Delta", "0.0"));
        preferences.RankineDesign = bool.Parse(ini.IniReadValue("Preference", "RankineDesign", "false"));
        // On this path BaseFriction, PassiveResistance, PassiveAtLevelingPad, EccentricityCk,
        // PrelDesign, MakeGridsEqualLength, PrintColor, DrawBlockLabels, Bowles, SaveAsZipFile,
        // ForceAASHTOConnCreep and FullDepthTMax default to true. In LoadObjectData only four of
        // these do.
        preferences.BaseFriction = bool.Parse(ini.IniReadValue("Preference", "BaseFriction", "true"));
        preferences.PassiveResistance = bool.Parse(ini.IniReadValue("Preference", "PassiveResistance", "true"));
        preferences.PassiveDepth = bool.Parse(ini.IniReadValue("Preference", "PassiveDepth", "false"));
        preferences.DepthForPassive =
            parser.CodeParser(ini.IniReadValue("Preference", prefix + "DepthForPassive", "2"));
        preferences.PassiveAtLevelingPad = bool.Parse(ini.IniReadValue("Preference", "PassiveAtLevelingPad", "true"));
        // A depth read as zero or negative is replaced by Util.ft_mt(2d). A missing key instead
        // gives whatever CodeParser makes of the text 2.
        if (preferences.DepthForPassive <= 0d) preferences.DepthForPassive = Util.ft_mt(2d);
        preferences.O7HDepth = bool.Parse(ini.IniReadValue("Preference", "O7HDepth", "false"));
        preferences.ExcludeFaceShear = bool.Parse(ini.IniReadValue("Preference", "ExcludeFaceShear", "false"));
        preferences.IgnoreInterUnitShear = bool.Parse(ini.IniReadValue("Preference", "IgnoreInterUnitShear", "false"));

        preferences.ZeroEmbedment = bool.Parse(ini.IniReadValue("Preference", "ZeroEmbedment", "false"));
        preferences.PifGravity = bool.Parse(ini.IniReadValue("Preference", "PifGravity", "false"));
        preferences.BlockShearInTotalPullout =
            bool.Parse(ini.IniReadValue("Preference", "BlockShearInTotalPullout", "false"));
        preferences.ForcesToBaseOfConcretePad =
            bool.Parse(ini.IniReadValue("Preference", "ForcesToBaseOfConcretePad", "false"));
        preferences.ShowAllowableBearing =
            bool.Parse(ini.IniReadValue("Preference", "ShowAllowableBearing", "false"));
        preferences.EccentricityCk = bool.Parse(ini.IniReadValue("Preference", "EccentricityCk", "true"));
        preferences.PartialCoverage = bool.Parse(ini.IniReadValue("Preference", "PartialCoverage", "false"));
        preferences.MinEmbedmentDepth = bool.Parse(ini.IniReadValue("Preference", "MinEmbedmentDepth", "false"));

        // The soil wedge friction angle defaults to 34 here, not the 30 used by LoadObjectData.
        preferences.SoilWedgePhi =
            parser.CodeParser(ini.IniReadValue("Preference", prefix + "SoilWedgePhi", "34"));
        preferences.SoilWedgeCohesion =
            parser.CodeParser(ini.IniReadValue("Preference", prefix + "SoilWedgeCohesion", "0"));
        preferences.SoilWedgeDensity =
            parser.CodeParser(ini.IniReadValue("Preference", prefix + "SoilWedgeDensity", Util.pcf_kNm3(100d).ToString(CultureInfo.InvariantCulture)));
        // Any density at or below zero read from the file is replaced by Util.pcf_kNm3(100d), the
        // same value used when the key is missing.
        if (preferences.SoilWedgeDensity <= 0d) preferences.SoilWedgeDensity = Util.pcf_kNm3(100d);
        preferences.SoilWedgeVoidRatio =
            parser.CodeParser(ini.IniReadValue("Preference", prefix + "SoilWedgeVoidRatio", "0.4"));
        preferences.NoFinesPhi =
            parser.CodeParser(ini.IniReadValue("Preference", prefix + "NoFinesPhi", "45"));
        preferences.NoFinesCohesion =
            parser.CodeParser(ini.IniReadValue("Preference", prefix + "NoFinesCohesion", "1000"));
        preferences.NoFinesConcreteDensity =
            parser.CodeParser(ini.IniReadValue("Preference", prefix + "NoFinesConcrete", Util.pcf_kNm3(100d).ToString(CultureInfo.InvariantCulture)));
        // The no-fines density gets the same guard and the same fallback as the soil wedge
        // density.
        if (preferences.NoFinesConcreteDensity <= 0d) preferences.NoFinesConcreteDensity = Util.pcf_kNm3(100d);

        preferences.AsdLRFDCheck = bool.Parse(ini.IniReadValue("Preference", "AsdLRFDCheck", "false"));
        preferences.NhiDesign = bool.Parse(ini.IniReadValue("Preference", "NhiDesign", "false"));
        preferences.PrelDesign = bool.Parse(ini.IniReadValue("Preference", "PrelDesign", "true"));
        preferences.MakeGridsEqualLength =
            bool.Parse(ini.IniReadValue("Preference", "MakeGridsEqualLength", "true"));
        // This first read of MinLh, with default 40, is overwritten by the second read further
        // down, so only that later read decides the value.
        preferences.MinLh = parser.CodeParser(ini.IniReadValue("Preference", "MinLh", "40"));

        // MinGridIncrement falls back to 0.5 both when the key is missing and when the stored
        // value is zero or negative. For example, a stored -1 ends as 0.5.
        preferences.MinGridIncrement = parser.CodeParser(
            ini.IniReadValue("Preference", prefix + "MinGridIncrement",
                0.5.ToString(CultureInfo.InvariantCulture)));
        if (preferences.MinGridIncrement <= 0d)
            preferences.MinGridIncrement = parser.CodeParser(
                0.5.ToString(CultureInfo.InvariantCulture));

        // MinDrawingGridIncrement defaults to 2 when the key is missing, but to 1 when the stored
        // value is zero or negative, so a stored 0 ends as 1, not 2.
        preferences.MinDrawingGridIncrement = parser.CodeParser(
            ini.IniReadValue("Preference", prefix + "MinDrawingGridIncrement",
                2d.ToString(CultureInfo.InvariantCulture)));
        if (preferences.MinDrawingGridIncrement <= 0d)
            preferences.MinDrawingGridIncrement = parser.CodeParser(
                1d.ToString(CultureInfo.InvariantCulture));

        preferences.GridOnLevelingPad = bool.Parse(ini.IniReadValue("Preference", "GridOnLevelingPad", "false"));

        // The missing-key default is the bare number 6, with no unit conversion, while
        // LoadObjectData uses Util.ft_mt(6d).
        preferences.IntermediateLength = parser.CodeParser(
            ini.IniReadValue("Preference", prefix + "IntermediateLength",
                6.ToString()));
        preferences.TurnOffHints = bool.Parse(ini.IniReadValue("Preference", "TurnOffHints", "false"));
        preferences.PrintColor = bool.Parse(ini.IniReadValue("Preference", "PrintColor", "true"));
        preferences.DrawBlockLabels = bool.Parse(ini.IniReadValue("Preference", "DrawBlockLabels", "true"));
        preferences.DrawImageBlockLabels =
            bool.Parse(ini.IniReadValue("Preference", "DrawImageBlockLabels", "false"));
        // The string comparison is exact and case-sensitive, so only Inches maps to Inches. Any
        // other text, including inches in lower case, gives Feet.
        preferences.DrawingUnitsUS =
            ini.IniReadValue("Preference", "DrawingUnitsUS", "Inches") == "Inches"
                ? TDrawingUnitsUS.Inches
                : TDrawingUnitsUS.Feet;
        preferences.DrawingUnitsSI =
            ini.IniReadValue("Preference", "DrawingUnitsSI", "Millimeter") == "Millimeter"
                ? TDrawingUnitsSI.Millimeter
                : TDrawingUnitsSI.Meter;
        // This second read of MinLh overwrites the earlier one, so a missing key ends at 0.35
        // rather than 40.
        preferences.MinLh = parser.CodeParser(ini.IniReadValue("Preference", "MinLh",
            0.35.ToString(CultureInfo.InvariantCulture)));
        // Strings are taken as read, with no parsing. EstimatingForm defaults to the text false
        // rather than to an empty string.
        preferences.UserName = ini.IniReadValue("Preference", "UserName", "");
        preferences.UserImage = ini.IniReadValue("Preference", "UserImage", "");
        preferences.RemoveMinLengths = bool.Parse(ini.IniReadValue("Preference", "RemoveMinLengths", "false"));
        preferences.SlidingOnFoundation = bool.Parse(ini.IniReadValue("Preference", "SlidingOnFoundation", "false"));
        preferences.EstimatingForm = ini.IniReadValue("Preference", "EstimatingForm", "false");
        preferences.TrialWedge = bool.Parse(ini.IniReadValue("Preference", "TrialWedge", "false"));
        preferences.UseEquivalentSlope = bool.Parse(ini.IniReadValue("Preference", "UseEquivalentSlope", "false"));
        preferences.UseEquivalentSlopeStEachLayer = bool.Parse(ini.IniReadValue("Preference", "UseEquivalentSlopeStEachLayer", "false"));
        preferences.LimitFrictionAngleTo34Degrees = bool.Parse(ini.IniReadValue("Preference", "LimitFrictionAngleTo34Degrees", "false"));
        // The key has no prefix and defaults to 120, so the same number serves both unit systems.
        // LoadObjectData defaults this property to Util.ft_mt(120d) instead.
        preferences.MatchLinesInPaperSpace =
            parser.CodeParser(ini.IniReadValue("Preference", "MatchLinesInPaperSpace", "120"));
        preferences.PrintWallNo = bool.Parse(ini.IniReadValue("Preference", "PrintWallNo", "false"));
        // maxCohesion is both prefixed and given a default that depends on the unit system: 100
        // for US units, 5 for metric.
        if (Util.EngUnits)
            preferences.maxCohesion = parser.CodeParser(ini.IniReadValue("Preference", prefix + "maxCohesion",
                "100"));
        else
            preferences.maxCohesion = parser.CodeParser(ini.IniReadValue("Preference", prefix + "maxCohesion",
                "5"));
        preferences.DrawGrid = bool.Parse(ini.IniReadValue("Preference", "DrawGrid", "false"));
        preferences.HeightAtFace = bool.Parse(ini.IniReadValue("Preference", "HeightAtFace", "false"));
        // int.Parse throws on text that is not a whole number, such as 2.5, and that stops the
        // rest of the load.
        preferences.MaxBottomSpacing = int.Parse(ini.IniReadValue("Preference", "MaxBottomSpacing", "2"));
        preferences.NoCohesionOnSliding = bool.Parse(ini.IniReadValue("Preference", "NoCohesionOnSliding", "false"));
        preferences.Bowles = bool.Parse(ini.IniReadValue("Preference", "Bowles", "true"));
        preferences.Caltrans = bool.Parse(ini.IniReadValue("Preference", "Caltrans", "false"));
        preferences.Stationing = bool.Parse(ini.IniReadValue("Preference", "Stationing", "false"));
        preferences.SaveAsZipFile = bool.Parse(ini.IniReadValue("Preference", "SaveAsZipFile", "true"));
        preferences.ForceAASHTOConnCreep =
            bool.Parse(ini.IniReadValue("Preference", "ForceAASHTOConnCreep", "true"));
        preferences.FixedReinforcingSpacing =
            bool.Parse(ini.IniReadValue("Preference", "FixedReinforcingSpacing", "false"));
        preferences.FullDepthTMax = bool.Parse(ini.IniReadValue("Preference", "FullDepthTMax", "true"));
        preferences.ShowInfill = bool.Parse(ini.IniReadValue("Preference", "ShowInfill", "false"));
        // Theta uses an unprefixed key, so US and metric share one stored value.
        preferences.Theta = parser.CodeParser(ini.IniReadValue("Preference", "Theta", "0.8"));
        preferences.PennDOT = bool.Parse(ini.IniReadValue("Preference", "PennDOT", "false"));
        preferences.ShowStationDimensions =
            bool.Parse(ini.IniReadValue("Preference", "ShowStationDimensions", "false"));
        preferences.ShowSoilWedge = bool.Parse(ini.IniReadValue("Preference", "ShowSoilWedge", "false"));
    }
}
