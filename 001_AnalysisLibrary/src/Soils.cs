namespace AnalysisLibrary
{
    /// <summary>
    /// One soil zone's strength, weight and bearing values for retaining-wall analysis. Phi and
    /// CrushedStoneAngle are held in radians, since every default for them is passed through
    /// Util.Radians. Coh and Gamma are in the active unit system, which is why the defaults file
    /// keys them with a US_ or metric_ prefix.
    /// </summary>
    public class Soils
    {
        public string SoilZone { get; set; }
        public double Phi { get; set; }
        public double Coh { get; set; }
        public double Gamma { get; set; }
        public double VoidRatio { get; set; }

        /// <summary>
        /// Saturated unit weight from specific gravity Gs and void ratio e: GammaWater × (Gs + e) /
        /// (1 + e). With the defaults Gs = 2.68 and e = 0.4 this is 3.08 / 1.4 = 2.2 × GammaWater.
        /// It is computed on every read and never stored, so it follows later changes to
        /// SpecificGravity or VoidRatio. An e of -1 divides by zero, which is why SaveDefaults
        /// replaces non-positive void ratios before it reads this value.
        /// </summary>
        public double GammaSat { get {return (GlobalVar.GammaWater * (SpecificGravity + VoidRatio) / (1 + VoidRatio)); } }

        public double FrictionFactors { get; set; }
        public bool UseFrictionFactors { get; set; }
        public double CrushedStoneAngle { get; set; }
        public double CrushedStoneOffset { get; set; }
        public string FillTypes { get; set; }
        public double SpecificGravity { get; set; }
        public double AllowableBearing { get; set; }
        public double AllowableBearingSeis { get; set; }
        public double InteractionCoef { get; set; }
        /// <summary>
        /// Index of the soil source chosen for this zone, using the numbering listed below.
        /// ReadDefaults falls back to a zone-specific value when the defaults file has no entry.
        /// </summary>
        public int SelectedSoilItemIndex { get; set; }
        // 0 - Select from library(from external file)
        // 1 - internalSoil
        // 2 - externalSoil
        // 3 - foreSoil
        // 4 - inFillSoil
        // 5 - levelingPad

        public Soils()
        {
        }

        /// <summary>
        /// Copy constructor. A null argument is accepted and leaves every property at its type
        /// default: zero, false or null. GammaSat is not copied because it is derived from the
        /// copied SpecificGravity and VoidRatio.
        /// </summary>
        public Soils(Soils soils)
        {
            // Returning here makes new Soils(null) equivalent to new Soils(), instead of throwing
            // on the first member access.
            if (soils == null)
                return;

            SoilZone = soils.SoilZone;
            Phi = soils.Phi;
            Coh = soils.Coh;
            Gamma = soils.Gamma;
            VoidRatio = soils.VoidRatio;
            CrushedStoneAngle = soils.CrushedStoneAngle;
            CrushedStoneOffset = soils.CrushedStoneOffset;
            FillTypes = soils.FillTypes;
            FrictionFactors = soils.FrictionFactors;
            UseFrictionFactors = soils.UseFrictionFactors;
            SpecificGravity = soils.SpecificGravity;
            AllowableBearing = soils.AllowableBearing;
            AllowableBearingSeis = soils.AllowableBearingSeis;
            InteractionCoef = soils.InteractionCoef;
            SelectedSoilItemIndex = soils.SelectedSoilItemIndex;
        }

        /// <summary>
        /// Builds a soil from its main parameters. phi is expected in radians, to match the rest of
        /// the class. FrictionFactors starts at 1 with UseFrictionFactors off. The bearing,
        /// crushed-stone and interaction values stay at zero, and FillTypes stays null.
        /// </summary>
        public Soils(double phi, double vc, double gamma, string name, double voidRatio, double specificGravity)
        {
            SoilZone = name;
            Phi = phi;
            Coh = vc;
            Gamma = gamma;
            VoidRatio = voidRatio;
            FrictionFactors = 1;
            UseFrictionFactors = false;
            SpecificGravity = specificGravity;
        }

        /// <summary>
        /// Same as the six-argument constructor, but also sets the fill type label.
        /// </summary>
        public Soils(double phi, double vc, double gamma, string name, double voidRatio, string fillType, double specificGravity)
        {
            SoilZone = name;
            Phi = phi;
            Coh = vc;
            Gamma = gamma;
            VoidRatio = voidRatio;
            FillTypes = fillType;
            FrictionFactors = 1;
            UseFrictionFactors = false;
            SpecificGravity = specificGravity;
        }

        /// <summary>
        /// Overwrites every stored property of this instance with the values from source, using the
        /// same member list as the copy constructor. Unlike that constructor, a null source throws
        /// NullReferenceException, because there is no guard.
        /// </summary>
        public void Copy(Soils source)
        {
            SoilZone = source.SoilZone;
            Phi = source.Phi;
            Coh = source.Coh;
            Gamma = source.Gamma;
            VoidRatio = source.VoidRatio;
            CrushedStoneAngle = source.CrushedStoneAngle;
            CrushedStoneOffset = source.CrushedStoneOffset;
            FillTypes = source.FillTypes;
            FrictionFactors = source.FrictionFactors;
            UseFrictionFactors = source.UseFrictionFactors;
            SpecificGravity = source.SpecificGravity;
            AllowableBearing = source.AllowableBearing;
            AllowableBearingSeis = source.AllowableBearingSeis;
            InteractionCoef = source.InteractionCoef;
            SelectedSoilItemIndex = source.SelectedSoilItemIndex;
        }

        /// <summary>
        /// Builds a soil from saved project items. A null items argument leaves every property at
        /// its type default, because LoadObjectData returns early.
        /// </summary>
        public Soils(cSaveItems items)
        {
            LoadObjectData(items);
        }

        /// <summary>
        /// Reads each value by the key SaveObjectData writes. Any key absent from the file takes
        /// the literal default given here, so a project saved before a key existed still loads. The
        /// key strings must stay identical to those in SaveObjectData, including the lower-case
        /// "voidRatio".
        /// </summary>
        public void LoadObjectData(cSaveItems items)
        {
            if (items == null)
                return;
            SoilZone = items.GetValue("SoilZone", "");
            // The default friction angle is 30 degrees, stored in radians (about 0.5236).
            Phi = items.GetValue("Phi", Util.Radians(30));
            Coh = items.GetValue("Coh", 0.0);
            Gamma = items.GetValue("Gamma", 120.0);
            VoidRatio = items.GetValue("voidRatio", 0.4);
            // The default crushed-stone angle is 45 degrees, stored in radians (about 0.7854).
            CrushedStoneAngle = items.GetValue("CrushedStoneAngle", Util.Radians(45));
            // The default offset is a one-foot value passed through Util.ft_mt.
            CrushedStoneOffset = items.GetValue("CrushedStoneOffset", Util.ft_mt(1));
            items.GetEnumValue("LevelingPad", LevelingPdTypes.lpGravel.ToString());
            FillTypes = items.GetValue("FillTypes", "Class 2");
            FrictionFactors = items.GetValue("FrictionFactors", 1.0);
            UseFrictionFactors = items.GetValue("UseFrictionFactors", false);
            // The default specific gravity of 2.68 matches the default used throughout
            // ReadDefaults.
            SpecificGravity = items.GetValue("SpecificGravity", 2.68);
            AllowableBearing = items.GetValue("AllowableBearing", 0.0);
            AllowableBearingSeis = items.GetValue("AllowableBearingSeis", 0.0);
            SelectedSoilItemIndex = items.GetValue("SelectedSoilItemIndex", 0);
        }

        /// <summary>
        /// Writes the stored properties under the keys LoadObjectData reads. GammaSat is not
        /// written, because loading recomputes it from SpecificGravity and VoidRatio. A null items
        /// argument writes nothing.
        /// </summary>
        public void SaveObjectData(cSaveItems items)
        {
            if (items == null)
                return;
            items.AddValue("SoilZone", SoilZone);
            items.AddValue("Phi", Phi);
            items.AddValue("Coh", Coh);
            items.AddValue("Gamma", Gamma);
            // The key is lower-case "voidRatio", unlike the property name. Renaming it would make
            // older files fall back to the 0.4 default on load.
            items.AddValue("voidRatio", VoidRatio);
            items.AddValue("CrushedStoneAngle", CrushedStoneAngle);
            items.AddValue("CrushedStoneOffset", CrushedStoneOffset);
            items.AddValue("FillTypes", FillTypes);
            items.AddValue("FrictionFactors", FrictionFactors);
            items.AddValue("UseFrictionFactors", UseFrictionFactors);
            items.AddValue("SpecificGravity", SpecificGravity);
            items.AddValue("AllowableBearing", AllowableBearing);
            items.AddValue("AllowableBearingSeis", AllowableBearingSeis);
            items.AddValue("SelectedSoilItemIndex", SelectedSoilItemIndex);
        }
        
        /// <summary>
        /// Read Soils from User defaults 
        /// set default SelectedSoilItemIndex
        /// 0 - Select from library(from external file)
        /// 1 - internalSoil
        /// 2 - externalSoil
        /// 3 - foundationSoil 
        /// 4 - inFillSoil
        /// 5 - levelingPad
        /// </summary>
        /// <param name="soil"></param>
        /// <param name="soilZone"></param>
        public void ReadDefaults(Soils soil, string soilZone)
        {
            // Coh and Gamma keys get this prefix so that US and metric defaults are stored side by
            // side. Phi, VoidRatio and SpecificGravity are written without a prefix because they
            // are the same in both systems.
            string unitsStr = Util.EngUnits ? "US_" : "metric_";

            // Every value read below is passed through Parser.CodeParser. SelectedSoilItemIndex
            // values are the exception: they go through int.Parse, which throws FormatException if
            // the stored text is not a plain integer.
            ParserClass Parser = new ParserClass();
            IniFile fIni = Util.OpenMainIni();

            // These are the same two densities expressed in each unit system: 135 pcf is about
            // 21.2 kN/m³ and 120 pcf is about 18.85 kN/m³. They are used only when the defaults
            // file has no entry for the key being read.
            double heavyDefaultGamma = Util.EngUnits ? 135 : 21.2;
            double defaultGamma = Util.EngUnits ? 120 : 18.85;

            // This check comes after the defaults file is opened, so that file is opened even for
            // a null zone. Neither a null zone nor a zone name with no matching case changes soil.
            if (soilZone == null) return;

            // Each case reads only the fields stored for that zone. Fields a case does not read
            // keep whatever value soil already held.
            switch (soilZone)
            {
                // Phi defaults are written with the invariant culture, so a decimal point is used
                // whatever the machine locale.
                case "internalSoil":
                    //
                    //Restore the value of Phi from the defaults file
                    //
                    soil.Phi = Parser.CodeParser(fIni.IniReadValue("Soils", "internalSoilsPhi", Util.Radians(30).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of Coh from the defaults file
                    //
                    soil.Coh = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "internalSoilsCoh", "0"));
                    //
                    //Restore the value of Gamma from the defaults file
                    //
                    soil.Gamma = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "internalSoilsGamma", defaultGamma.ToString()));
                    //
                    //Restore the value of internalSoil VoidRatio from the defaults file
                    //
                    soil.VoidRatio = Parser.CodeParser(fIni.IniReadValue("Soils", "internalSoilsVoidRatio", "0.4"));
                    //
                    //Restore the value of internalSoil SpecificGravity from the defaults file
                    //
                    soil.SpecificGravity = Parser.CodeParser(fIni.IniReadValue("Soils", "SpecificGravity", "2.68"));
                    //
                    //Restore the value of CrushedStoneAngle from the defaults file
                    //
                    soil.CrushedStoneAngle = Parser.CodeParser(fIni.IniReadValue("Soils", "CrushedStoneAngle", Util.Radians(45).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of CrushedStoneOffset from the defaults file
                    //
                    soil.CrushedStoneOffset = Parser.CodeParser(fIni.IniReadValue("Soils", "CrushedStoneOffset", Util.ft_mt(1).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of internalSoil SelectedSoilItemIndex from the defaults file
                    //
                    soil.SelectedSoilItemIndex = int.Parse(fIni.IniReadValue("Soils", "InternalSoilItemIndex", "1"));
                    // SpecificGravity is read from one shared key that has no zone in its name, so
                    // every zone that uses that key gets the same value.
                    break;

                case "externalSoil":
                    //
                    //Restore the value of Phi from the defaults file
                    //
                    soil.Phi = Parser.CodeParser(fIni.IniReadValue("Soils", "externalSoilsPhi", Util.Radians(30).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of Coh from the defaults file
                    //
                    soil.Coh = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "externalSoilsCoh", "0"));
                    //
                    //Restore the value of Gamma from the defaults file
                    //
                    soil.Gamma = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "externalSoilsGamma", defaultGamma.ToString()));
                    //
                    //Restore the value of externalSoil VoidRatio from the defaults file
                    //
                    soil.VoidRatio = Parser.CodeParser(fIni.IniReadValue("Soils", "externalSoilsVoidRatio", "0.4"));
                    //
                    //Restore the value of externalSoil SpecificGravity from the defaults file
                    //
                    soil.SpecificGravity = Parser.CodeParser(fIni.IniReadValue("Soils", "SpecificGravity", "2.68"));
                    //
                    //Restore the value of externalSoil SelectedSoilItemIndex from the defaults file
                    //
                    soil.SelectedSoilItemIndex = int.Parse(fIni.IniReadValue("Soils", "ExternalSoilItemIndex", "2"));
                    break;

                // FrictionFactors is read from an unprefixed key that foundationSoil, inFillSoil
                // and defaultFoundationSoil share, with a default of 0.7. By contrast, the
                // constructors start FrictionFactors at 1.
                case "foundationSoil":
                    //
                    //Restore the value of Phi from the defaults file
                    //
                    soil.Phi = Parser.CodeParser(fIni.IniReadValue("Soils", "foundationSoilsPhi", Util.Radians(30).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of Coh from the defaults file
                    //
                    soil.Coh = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "foundationSoilsCoh", "0"));
                    //
                    //Restore the value of Gamma from the defaults file
                    //
                    soil.Gamma = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "foundationSoilsGamma", defaultGamma.ToString()));
                    //
                    //Restore the value of foundationSoil VoidRatio from the defaults file
                    //
                    soil.VoidRatio = Parser.CodeParser(fIni.IniReadValue("Soils", "foundationSoilsVoidRatio", "0.4"));
                    //
                    //Restore the value of foundationSoil FrictionFactors from the defaults file
                    //
                    soil.FrictionFactors = Parser.CodeParser(fIni.IniReadValue("Soils", "FrictionFactors", "0.7"));
                    //
                    //Restore the value of foundationSoil SpecificGravity from the defaults file
                    //
                    soil.SpecificGravity = Parser.CodeParser(fIni.IniReadValue("Soils", "SpecificGravity", "2.68"));
                    //
                    //Restore the value of foundationSoil SelectedSoilItemIndex from the defaults file
                    //
                    soil.SelectedSoilItemIndex = int.Parse(fIni.IniReadValue("Soils", "FoundationSoilItemIndex", "2"));
                    break;

                // A gravel leveling pad defaults to a 40 degree friction angle and the heavier 135
                // pcf / 21.2 kN/m³ unit weight.
                case "levelingPadGravel":
                    //
                    //Restore the value of Phi from the defaults file
                    //
                    soil.Phi = Parser.CodeParser(fIni.IniReadValue("Soils", "levelingPadSoilsPhi", Util.Radians(40).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of Coh from the defaults file
                    //
                    soil.Coh = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "levelingPadSoilsCoh", "0"));
                    //
                    //Restore the value of Gamma from the defaults file
                    //
                    soil.Gamma = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "levelingPadSoilsGamma", heavyDefaultGamma.ToString()));
                    //
                    //Restore the value of levelingPadSoil SelectedSoilItemIndex from the defaults file
                    //
                    soil.SelectedSoilItemIndex = int.Parse(fIni.IniReadValue("Soils", "LevelingPadSoilItemIndex", "5"));
                    //
                    //Restore the value of levelingPadSoil SpecificGravity from the defaults file
                    //
                    soil.SpecificGravity = Parser.CodeParser(fIni.IniReadValue("Soils", "SpecificGravity", "2.68"));
                    //
                    //Restore the value of levelingPadSoil VoidRatio from the defaults file
                    //
                    soil.VoidRatio = Parser.CodeParser(fIni.IniReadValue("Soils", "levelingPadSoilsVoidRatio", "0.4"));
                    break;

                // A concrete leveling pad has its own Concrete-suffixed keys, so that its values
                // do not share storage with a gravel pad's values.
                case "levelingPadConcrete":
                    //
                    //Restore the value of Phi from the defaults file
                    //
                    soil.Phi = Parser.CodeParser(fIni.IniReadValue("Soils", "levelingPadSoilsPhiConcrete", Util.Radians(40).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of Coh from the defaults file
                    //
                    soil.Coh = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "levelingPadSoilsCohConcrete", Util.psf_kNm2(28800).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of Gamma from the defaults file
                    //
                    soil.Gamma = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "levelingPadSoilsGammaConcrete", Util.pcf_kNm3(140).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of levelingPadSoil VoidRatio from the defaults file
                    //
                    soil.VoidRatio = Parser.CodeParser(fIni.IniReadValue("Soils", "levelingPadSoilsVoidRatio", "0.4"));
                    //
                    //Restore the value of concreteSoil SelectedSoilItemIndex from the defaults file
                    //
                    soil.SelectedSoilItemIndex = int.Parse(fIni.IniReadValue("Soils", "LevelingPadSoilItemIndex", "5"));
                    break;

                // The surcharge zone stores only a unit weight. Every other field of soil is left
                // as it was.
                case "surchargeSoil":
                    //
                    //Restore the value of Gamma from the defaults file
                    //
                    soil.Gamma = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "SurchargeSoilGamma", defaultGamma.ToString()));

                    break;

                case "inFillSoil":
                    //
                    //Restore the value of Phi from the defaults file
                    //
                    soil.Phi = Parser.CodeParser(fIni.IniReadValue("Soils", "inFillSoilsPhi", Util.Radians(30).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of Coh from the defaults file
                    //
                    soil.Coh = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "inFillSoilsCoh", "0"));
                    //
                    //Restore the value of Gamma from the defaults file
                    //
                    soil.Gamma = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "inFillSoilsGamma", defaultGamma.ToString()));
                    //
                    //Restore the value of inFillSoil VoidRatio from the defaults file
                    //
                    soil.VoidRatio = Parser.CodeParser(fIni.IniReadValue("Soils", "inFillSoilsVoidRatio", "0.4"));
                    //
                    //Restore the value of inFillSoil FrictionFactors from the defaults file
                    //
                    soil.FrictionFactors = Parser.CodeParser(fIni.IniReadValue("Soils", "FrictionFactors", "0.7"));
                    //
                    //Restore the value of inFillSoil SpecificGravity from the defaults file
                    //
                    soil.SpecificGravity = Parser.CodeParser(fIni.IniReadValue("Soils", "SpecificGravity", "2.68"));
                    //
                    //Restore the value of inFillSoil SelectedSoilItemIndex from the defaults file
                    //
                    soil.SelectedSoilItemIndex = int.Parse(fIni.IniReadValue("Soils", "inFillSoilItemIndex", "0"));
                    break;

                case "drainZoneSoil":
                    //
                    //Restore the value of Phi from the defaults file
                    //
                    soil.Phi = Parser.CodeParser(fIni.IniReadValue("Soils", "drainZonePhi", Util.Radians(34).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of Coh from the defaults file
                    //
                    soil.Coh = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "drainZoneCoh", "0"));
                    //
                    //Restore the value of Gamma from the defaults file
                    //
                    soil.Gamma = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "drainZoneGamma", defaultGamma.ToString()));
                    //
                    //Restore the value of drainZoneSoil VoidRatio from the defaults file
                    //
                    soil.VoidRatio = Parser.CodeParser(fIni.IniReadValue("Soils", "drainZoneVoidRatio", "0.4"));
                    //
                    //Restore the value of drainZoneSoil SelectedSoilItemIndex from the defaults file
                    //
                    soil.SelectedSoilItemIndex = int.Parse(fIni.IniReadValue("Soils", "drainZoneType", "4"));
                    //
                    //Restore the value of drainZoneSoil SpecificGravity from the defaults file
                    //
                    soil.SpecificGravity = Parser.CodeParser(fIni.IniReadValue("Soils", "SpecificGravity", "2.68"));

                    break;

                // The void ratio fallback here is soil's current VoidRatio, not a fixed 0.4, so a
                // missing key leaves that value unchanged.
                case "defaultInternalSoil":
                    //
                    //Restore the value of Phi from the defaults file
                    //
                    soil.Phi = Parser.CodeParser(fIni.IniReadValue("Soils", "defaultInternalSoilsPhi", Util.Radians(30).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of Coh from the defaults file
                    //
                    soil.Coh = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "defaultInternalSoilsCoh", "0"));
                    //
                    //Restore the value of Gamma from the defaults file
                    //
                    soil.Gamma = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "defaultInternalSoilsGamma", defaultGamma.ToString()));
                    //
                    //Restore the value of defaultInternalSoil VoidRatio from the defaults file
                    //
                    soil.VoidRatio = Parser.CodeParser(fIni.IniReadValue("Soils", "defaultInternalSoilsVoidRatio", soil.VoidRatio.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of internalSoil SpecificGravity from the defaults file
                    //
                    soil.SpecificGravity = Parser.CodeParser(fIni.IniReadValue("Soils", "SpecificGravity", "2.68"));
                    //
                    //Restore the value of internalSoil SelectedSoilItemIndex from the defaults file
                    //
                    soil.SelectedSoilItemIndex = int.Parse(fIni.IniReadValue("Soils", "defaultInternalSoilsType", "1"));
                    //
                    //Restore the value of CrushedStoneAngle from the defaults file
                    //
                    soil.CrushedStoneAngle = Parser.CodeParser(fIni.IniReadValue("Soils", "CrushedStoneAngle", Util.Radians(45).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of CrushedStoneOffset from the defaults file
                    //
                    soil.CrushedStoneOffset = Parser.CodeParser(fIni.IniReadValue("Soils", "CrushedStoneOffset", Util.ft_mt(1).ToString(System.Globalization.CultureInfo.InvariantCulture)));

                    break;

                case "defaultExternalSoil":
                    //
                    //Restore the value of Phi from the defaults file
                    //
                    soil.Phi = Parser.CodeParser(fIni.IniReadValue("Soils", "defaultExternalSoilsPhi", Util.Radians(30).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of Coh from the defaults file
                    //
                    soil.Coh = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "defaultExternalSoilsCoh", "0"));
                    //
                    //Restore the value of Gamma from the defaults file
                    //
                    soil.Gamma = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "defaultExternalSoilsGamma", defaultGamma.ToString()));
                    //
                    //Restore the value of defaultExternalSoil VoidRatio from the defaults file
                    //
                    soil.VoidRatio = Parser.CodeParser(fIni.IniReadValue("Soils", "defaultExternalSoilsVoidRatio", "0.4"));
                    //
                    //Restore the value of defaultExternalSoil SelectedSoilItemIndex from the defaults file
                    //
                    soil.SelectedSoilItemIndex = int.Parse(fIni.IniReadValue("Soils", "defaultExternalSoilsType", "1"));
                    //
                    //Restore the value of defaultExternalSoil SpecificGravity from the defaults file
                    //
                    soil.SpecificGravity = Parser.CodeParser(fIni.IniReadValue("Soils", "SpecificGravity", "2.68"));
                    break;

                case "defaultFoundationSoil":
                    //
                    //Restore the value of Phi from the defaults file
                    //
                    soil.Phi = Parser.CodeParser(fIni.IniReadValue("Soils", "defaultFoundationSoilsPhi", Util.Radians(30).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of Coh from the defaults file
                    //
                    soil.Coh = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "defaultFoundationSoilsCoh", "0"));
                    //
                    //Restore the value of Gamma from the defaults file
                    //
                    soil.Gamma = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "defaultFoundationSoilsGamma", defaultGamma.ToString()));
                    //
                    //Restore the value of defaultFoundationSoil VoidRatio from the defaults file
                    //
                    soil.VoidRatio = Parser.CodeParser(fIni.IniReadValue("Soils", "defaultFoundationSoilsVoidRatio", "0.4"));
                    //
                    //Restore the value of defaultFoundationSoil SelectedSoilItemIndex from the defaults file
                    //
                    soil.SelectedSoilItemIndex = int.Parse(fIni.IniReadValue("Soils", "defaultFoundationSoilsType", "1"));
                    //
                    //Restore the value of defaultFoundationSoil FrictionFactors from the defaults file
                    //
                    soil.FrictionFactors = Parser.CodeParser(fIni.IniReadValue("Soils", "FrictionFactors", "0.7"));

                    //
                    //Restore the value of defaultFoundationSoil SpecificGravity from the defaults file
                    //
                    soil.SpecificGravity = Parser.CodeParser(fIni.IniReadValue("Soils", "SpecificGravity", "2.68"));
                    break;

                // The void ratio fallback is soil's current value. Specific gravity for this zone
                // comes from the separate defaultSpecificGravity key.
                case "defaultInFillSoil":
                    //
                    //Restore the value of Phi from the defaults file
                    //
                    soil.Phi = Parser.CodeParser(fIni.IniReadValue("Soils", "defaultInFillSoilsPhi", Util.Radians(30).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of Coh from the defaults file
                    //
                    soil.Coh = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "defaultInFillSoilsCoh", "0"));
                    //
                    //Restore the value of Gamma from the defaults file
                    //
                    soil.Gamma = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "defaultInFillSoilsGamma", defaultGamma.ToString()));
                    //
                    //Restore the value of defaultInFillSoil VoidRatio from the defaults file
                    //
                    soil.VoidRatio = Parser.CodeParser(fIni.IniReadValue("Soils", "defaultInFillSoilsVoidRatio", soil.VoidRatio.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of defaultInFillSoil SelectedSoilItemIndex from the defaults file
                    //
                    soil.SelectedSoilItemIndex = int.Parse(fIni.IniReadValue("Soils", "defaultInFillSoilsType", "4"));
                    //
                    //Restore the value of defaultInFillSoil SpecificGravity from the defaults file
                    //
                    soil.SpecificGravity = Parser.CodeParser(fIni.IniReadValue("Soils", "defaultSpecificGravity", "2.68"));
                    break;

                case "defaultLevelingPadGravel":
                    //
                    //Restore the value of Phi from the defaults file
                    //
                    soil.Phi = Parser.CodeParser(fIni.IniReadValue("Soils", "defaultLevelingPadSoilsPhi", Util.Radians(40).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of Coh from the defaults file
                    //
                    soil.Coh = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "defaultLevelingPadSoilsCoh", "0"));
                    //
                    //Restore the value of Gamma from the defaults file
                    //
                    soil.Gamma = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "defaultLevelingPadSoilsGamma", heavyDefaultGamma.ToString()));
                    //
                    //Restore the value of defaultLevelingSoil VoidRatio from the defaults file
                    //
                    soil.VoidRatio = Parser.CodeParser(fIni.IniReadValue("Soils", "defaultLevelingVoidRatio", "0.4"));
                    //
                    //Restore the value of defaultLevelingSoil SelectedSoilItemIndex from the defaults file
                    //
                    soil.SelectedSoilItemIndex = int.Parse(fIni.IniReadValue("Soils", "defaultLevelingPadSoilsType", "5"));
                    break;

                case "defaultLevelingPadConcrete":
                    //
                    //Restore the value of Phi from the defaults file
                    //
                    soil.Phi = Parser.CodeParser(fIni.IniReadValue("Soils", "defaultLevelingPadSoilsPhiConcrete", Util.Radians(40).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of Coh from the defaults file
                    //
                    soil.Coh = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "defaultLevelingPadSoilsCohConcrete", Util.psf_kNm2(28800).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of Gamma from the defaults file
                    //
                    soil.Gamma = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "defaultLevelingPadSoilsGammaConcrete", Util.pcf_kNm3(140).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of defaultLevelingSoil VoidRatio from the defaults file
                    //
                    soil.VoidRatio = Parser.CodeParser(fIni.IniReadValue("Soils", "defaultLevelingVoidRatio", "0.4"));
                    //
                    //Restore the value of defaultLevelingSoil SelectedSoilItemIndex from the defaults file
                    //
                    soil.SelectedSoilItemIndex = int.Parse(fIni.IniReadValue("Soils", "defaultLevelingPadSoilsType", "5"));
                    break;

                // This case reads specific gravity from defaultSpecificGravity, not from the
                // shared SpecificGravity key.
                case "defaultdrainZoneSoil":
                    //
                    //Restore the value of Phi from the defaults file
                    //
                    soil.Phi = Parser.CodeParser(fIni.IniReadValue("Soils", "defaultdrainZonePhi", Util.Radians(34).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    //
                    //Restore the value of Coh from the defaults file
                    //
                    soil.Coh = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "defaultdrainZoneCoh", "0"));
                    //
                    //Restore the value of Gamma from the defaults file
                    //
                    soil.Gamma = Parser.CodeParser(fIni.IniReadValue("Soils", unitsStr + "defaultdrainZoneGamma", defaultGamma.ToString()));
                    //
                    //Restore the value of defaultdrainZoneSoil VoidRatio from the defaults file
                    //
                    soil.VoidRatio = Parser.CodeParser(fIni.IniReadValue("Soils", "defaultdrainZoneVoidRatio", "0.4"));
                    //
                    //Restore the value of defaultdrainZoneSoil SelectedSoilItemIndex from the defaults file
                    //
                    soil.SelectedSoilItemIndex = int.Parse(fIni.IniReadValue("Soils", "defaultdrainZoneType", "5"));
                    //
                    //Restore the value of defaultdrainZoneSoil SpecificGravity from the defaults file
                    //
                    soil.SpecificGravity = Parser.CodeParser(fIni.IniReadValue("Soils", "defaultSpecificGravity", "2.68"));
                    break;
            }
        }

        /// <summary>
        /// Saving soil defaults to user defaults file
        /// </summary>
        /// <param name="soil"></param>
        /// <param name="soilZone"></param>
        public void SaveDefaults(Soils soil, string soilZone)
        {
            // The prefix must be built exactly as in ReadDefaults, or values saved here would not
            // be found when they are read back.
            string unitsStr = !Util.EngUnits ? "metric_" : "US_";

            IniFile fIni = Util.OpenMainIni();

            // As in ReadDefaults, a null zone or an unmatched zone name writes nothing.
            if (soilZone == null) return;

            // Every number is written with the invariant culture, so the file always uses a
            // decimal point and can be read back on any locale.
            switch (soilZone)
            {
                // Saving a zone overwrites the shared SpecificGravity key, so the most recent save
                // sets that value for every zone that reads it.
                case "internalSoil":
                    //
                    //Save the value of internalSoilsPhi to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "internalSoilsPhi", soil.Phi.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of internalSoilsCoh to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "internalSoilsCoh", soil.Coh.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of internalSoilsGamma to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "internalSoilsGamma", soil.Gamma.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of internalSoilVoidRatio to the defaults file
                    //
                    soil.VoidRatio = soil.VoidRatio > 0 ? soil.VoidRatio : 0.4;
                    // The write order matters: the void ratio is corrected first, then written,
                    // and only then is GammaSat read on the next line. A zero or negative void
                    // ratio is replaced by 0.4 on the caller's soil object itself, not only in the
                    // file. For example, e = 0 becomes 0.4, and the saved GammaSat becomes 2.2 ×
                    // GammaWater when Gs = 2.68.
                    fIni.IniWriteValue("Soils", "internalSoilsVoidRatio", soil.VoidRatio.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    // GammaSat is saved for information only; ReadDefaults never reads this key.
                    fIni.IniWriteValue("Soils", unitsStr + "internalSoilsGammaSat", soil.GammaSat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of internalSoilType to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "internalSoilsType", soil.SelectedSoilItemIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of internalSoilSpecificGravity to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of CrushedStoneAngle to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "CrushedStoneAngle", soil.CrushedStoneAngle.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of CrushedStoneOffset to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "CrushedStoneOffset", soil.CrushedStoneOffset.ToString(System.Globalization.CultureInfo.InvariantCulture));

                    // This writes the key that ReadDefaults reads back for the internalSoil index.
                    // The internalSoilsType key above holds the same number.
                    fIni.IniWriteValue("Soils", "InternalSoilItemIndex", soil.SelectedSoilItemIndex.ToString());
                    break;

                case "externalSoil":
                    //
                    //Save the value of externalSoilsPhi to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "externalSoilsPhi", soil.Phi.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of externalSoilsCoh to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "externalSoilsCoh", soil.Coh.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of externalSoilsGamma to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "externalSoilsGamma", soil.Gamma.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of externalSoilVoidRatio to the defaults file
                    //
                    soil.VoidRatio = soil.VoidRatio > 0 ? soil.VoidRatio : 0.4;
                    fIni.IniWriteValue("Soils", "externalSoilsVoidRatio", soil.VoidRatio.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    fIni.IniWriteValue("Soils", unitsStr + " externalSoilsGammaSat", soil.GammaSat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of externalSoilType to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "externalSoilsType", soil.SelectedSoilItemIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of externalSoilSpecificGravity to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of externalSoilSelectedSoilItemIndex to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "ExternalSoilItemIndex", soil.SelectedSoilItemIndex.ToString());
                    break;

                case "foundationSoil":
                    //
                    //Save the value of foundSoilsPhi to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "foundationSoilsPhi", soil.Phi.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of foundSoilsCoh to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "foundationSoilsCoh", soil.Coh.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of foundSoilsGamma to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "foundationSoilsGamma", soil.Gamma.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of foundationSoilVoidRatio to the defaults file
                    //
                    soil.VoidRatio = soil.VoidRatio > 0 ? soil.VoidRatio : 0.4;
                    // As in the internalSoil case, the void ratio is made positive before GammaSat
                    // is computed from it on the next line.
                    fIni.IniWriteValue("Soils", "foundationSoilsVoidRatio", soil.VoidRatio.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    fIni.IniWriteValue("Soils", unitsStr + "foundationSoilsGammaSat", soil.GammaSat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of foundationSoilType to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "foundationSoilsType", soil.SelectedSoilItemIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of FrictionFactors to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "FrictionFactors", soil.FrictionFactors.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of foundationSoilSpecificGravity to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of foundationSoilSelectedSoilItemIndex to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "FoundationSoilItemIndex", soil.SelectedSoilItemIndex.ToString());
                    break;

                case "levelingPadGravel":
                    //
                    //Save the value of levelingPadSoilsPhi to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "levelingPadSoilsPhi", soil.Phi.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of levelingPadSoilsCoh to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "levelingPadSoilsCoh", soil.Coh.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of levelingPadSoilsGamma to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "levelingPadSoilsGamma", soil.Gamma.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of levelingPadSoilsVoidRatio to the defaults file
                    //
                    soil.VoidRatio = soil.VoidRatio > 0 ? soil.VoidRatio : 0.4;
                    fIni.IniWriteValue("Soils", "levelingPadSoilsVoidRatio", soil.VoidRatio.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    fIni.IniWriteValue("Soils", unitsStr + "levelingPadSoilsGammaSat", soil.GammaSat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of levelingPadSoilsType to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "levelingPadSoilsType", soil.SelectedSoilItemIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of levelingPadSoilsSpecificGravity to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of levelingPadSoilsSelectedSoilItemIndex to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "LevelingPadSoilItemIndex", soil.SelectedSoilItemIndex.ToString());
                    break;

                case "levelingPadConcrete":
                    //
                    //Save the value of levelingPadSoilsPhi to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "levelingPadSoilsPhiConcrete", soil.Phi.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of levelingPadSoilsCoh to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "levelingPadSoilsCohConcrete", soil.Coh.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of levelingPadSoilsGamma to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "levelingPadSoilsGammaConcrete", soil.Gamma.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of levelingPadSoilsVoidRatio to the defaults file
                    //
                    soil.VoidRatio = soil.VoidRatio > 0 ? soil.VoidRatio : 0.4;
                    fIni.IniWriteValue("Soils", "levelingPadSoilsVoidRatio", soil.VoidRatio.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    fIni.IniWriteValue("Soils", unitsStr + "levelingPadSoilsGammaSat", soil.GammaSat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of concreteSoilSpecificGravity to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    break;

                // Only Gamma is saved for the surcharge zone, which matches the one field
                // ReadDefaults restores for it.
                case "surchargeSoil":
                    //
                    //Save the value of surchargeSoilsGamma to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "SurchargeSoilGamma", soil.Gamma.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    break;

                case "inFillSoil":
                    //
                    //Save the value of inFillSoilsPhi to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "inFillSoilsPhi", soil.Phi.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of inFillSoilsCoh to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "inFillSoilsCoh", soil.Coh.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of inFillSoilsGamma to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "inFillSoilsGamma", soil.Gamma.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of inFillSoilsVoidRatio to the defaults file
                    //
                    soil.VoidRatio = soil.VoidRatio > 0 ? soil.VoidRatio : 0.4;
                    // The void ratio is corrected before it is saved and before the derived
                    // GammaSat is written on the next line.
                    fIni.IniWriteValue("Soils", "inFillSoilsVoidRatio", soil.VoidRatio.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    fIni.IniWriteValue("Soils", unitsStr + "inFillSoilsGammaSat", soil.GammaSat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of inFillSoilsType to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "inFillSoilsSoilsType", soil.SelectedSoilItemIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of inFillSoilsSpecificGravity to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of inFillSoilSelectedSoilItemIndex to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "inFillSoilItemIndex", soil.SelectedSoilItemIndex.ToString());
                    break;

                case "drainZoneSoil":
                    //
                    //Save the value of drainZonePhi to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "drainZonePhi", soil.Phi.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of drainZoneCoh to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "drainZoneCoh", soil.Coh.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of drainZoneGamma to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "drainZoneGamma", soil.Gamma.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of drainZoneVoidRatio to the defaults file
                    //
                    soil.VoidRatio = soil.VoidRatio > 0 ? soil.VoidRatio : 0.4;
                    fIni.IniWriteValue("Soils", "drainZoneVoidRatio", soil.VoidRatio.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    fIni.IniWriteValue("Soils", unitsStr + "drainZoneGammaSat", soil.GammaSat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of drainZoneSoilType to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "drainZoneType", soil.SelectedSoilItemIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of drainZoneSpecificGravity to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(System.Globalization.CultureInfo.InvariantCulture));

                    break;
                case "defaultInternalSoil":
                    //
                    //Save the value of internalSoilsPhi to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "defaultInternalSoilsPhi", soil.Phi.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of internalSoilsCoh to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "defaultInternalSoilsCoh", soil.Coh.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of internalSoilsGamma to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "defaultInternalSoilsGamma", soil.Gamma.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of internalSoilVoidRatio to the defaults file
                    //
                    soil.VoidRatio = soil.VoidRatio > 0 ? soil.VoidRatio : 0.4;
                    fIni.IniWriteValue("Soils", "defaultInternalSoilsVoidRatio", soil.VoidRatio.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    fIni.IniWriteValue("Soils", unitsStr + "defaultInternalSoilsGammaSat", soil.GammaSat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of internalSoilType to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "defaultInternalSoilsType", soil.SelectedSoilItemIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of internalSoilSpecificGravity to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    break;

                case "defaultExternalSoil":
                    //
                    //Save the value of externalSoilsPhi to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "defaultExternalSoilsPhi", soil.Phi.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of externalSoilsCoh to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "defaultExternalSoilsCoh", soil.Coh.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of externalSoilsGamma to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "defaultExternalSoilsGamma", soil.Gamma.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of externalSoilVoidRatio to the defaults file
                    //
                    soil.VoidRatio = soil.VoidRatio > 0 ? soil.VoidRatio : 0.4;
                    fIni.IniWriteValue("Soils", "defaultExternalSoilsVoidRatio", soil.VoidRatio.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    fIni.IniWriteValue("Soils", unitsStr + "defaultExternalSoilsGammaSat", soil.GammaSat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of externalSoilType to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "defaultExternalSoilsType", soil.SelectedSoilItemIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of externalSoilSpecificGravity to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    break;

                case "defaultFoundationSoil":
                    //
                    //Save the value of foundSoilsPhi to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "defaultFoundationSoilsPhi", soil.Phi.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of foundSoilsCoh to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "defaultFoundationSoilsCoh", soil.Coh.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of foundSoilsGamma to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "defaultFoundationSoilsGamma", soil.Gamma.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of foundationSoilVoidRatio to the defaults file
                    //
                    soil.VoidRatio = soil.VoidRatio > 0 ? soil.VoidRatio : 0.4;
                    fIni.IniWriteValue("Soils", "defaultFoundationSoilsVoidRatio", soil.VoidRatio.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    fIni.IniWriteValue("Soils", unitsStr + "defaultFoundationSoilsGammaSat", soil.GammaSat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of foundationSoilType to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "defaultFoundationSoilsType", soil.SelectedSoilItemIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of FrictionFactors to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "FrictionFactors", soil.FrictionFactors.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of foundationSoilSpecificGravity to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    break;

                case "defaultdrainZoneSoil":
                    //
                    //Save the value of drainZonePhi to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "defaultdrainZonePhi", soil.Phi.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of drainZoneCoh to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "defaultdrainZoneCoh", soil.Coh.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of drainZoneGamma to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "defaultdrainZoneGamma", soil.Gamma.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of drainZoneVoidRatio to the defaults file
                    //
                    soil.VoidRatio = soil.VoidRatio > 0 ? soil.VoidRatio : 0.4;
                    // The void ratio is corrected before it is saved and before the derived
                    // GammaSat is written on the next line.
                    fIni.IniWriteValue("Soils", "defaultdrainZoneVoidRatio", soil.VoidRatio.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    fIni.IniWriteValue("Soils", unitsStr + "defaultdrainZoneGammaSat", soil.GammaSat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of drainZoneType to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "defaultdrainZoneType", soil.SelectedSoilItemIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of drainZoneSpecificGravity to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "defaultSpecificGravity", soil.SpecificGravity.ToString(System.Globalization.CultureInfo.InvariantCulture));

                    break;
                // No void ratio or GammaSat is saved for the default gravel leveling pad, so its
                // stored void ratio is not corrected here.
                case "defaultLevelingPadGravel":
                    //
                    //Save the value of levelingPadSoilsPhi to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "defaultLevelingPadSoilsPhi", soil.Phi.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of levelingPadSoilsCoh to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "defaultLevelingPadSoilsCoh", soil.Coh.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of levelingPadSoilsGamma to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "defaultLevelingPadSoilsGamma", soil.Gamma.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of levelingPadSoilsType to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "defaultLevelingPadSoilsType", soil.SelectedSoilItemIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of levelingPadSoilsSpecificGravity to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    break;

                // No void ratio or GammaSat is saved for the default concrete leveling pad.
                case "defaultLevelingPadConcrete":
                    //
                    //Save the value of levelingPadSoilsPhi to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "defaultLevelingPadSoilsPhiConcrete", soil.Phi.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of levelingPadSoilsCoh to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "defaultLevelingPadSoilsCohConcrete", soil.Coh.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of levelingPadSoilsGamma to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "defaultLevelingPadSoilsGammaConcrete", soil.Gamma.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of levelingPadSoilsType to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "defaultLevelingPadSoilsType", soil.SelectedSoilItemIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of levelingPadSoilsSpecificGravity to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    break;

                case "defaultInFillSoil":
                    //
                    //Save the value of inFillSoilsPhi to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "defaultInFillSoilsPhi", soil.Phi.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of inFillSoilsCoh to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "defaultInFillSoilsCoh", soil.Coh.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of inFillSoilsGamma to the defaults file
                    //
                    fIni.IniWriteValue("Soils", unitsStr + "defaultInFillSoilsGamma", soil.Gamma.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of inFillSoilsVoidRatio to the defaults file
                    //
                    soil.VoidRatio = soil.VoidRatio > 0 ? soil.VoidRatio : 0.4;
                    // The void ratio is corrected before it is saved and before the derived
                    // GammaSat is written on the next line.
                    fIni.IniWriteValue("Soils", "defaultInFillSoilsVoidRatio", soil.VoidRatio.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    fIni.IniWriteValue("Soils", unitsStr + "defaultInFillSoilsGammaSat", soil.GammaSat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of inFillSoilsType to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "defaultInFillSoilsType", soil.SelectedSoilItemIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    //
                    //Save the value of inFillSoilsSpecificGravity to the defaults file
                    //
                    fIni.IniWriteValue("Soils", "defaultSpecificGravity", soil.SpecificGravity.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    break;

            }
        }
    }
}
