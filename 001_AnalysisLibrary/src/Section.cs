/*
 * Describes one wall section: its design method, block choices, grid names, option flags and wall
 * geometry object. It moves that state between instances, the cSaveItems store and the main ini
 * file. Three constructors build a section from a name, from a name plus a template, or from
 * another section, and Copy overwrites an existing one; each assigns a different subset of
 * members. LoadObjectData and SaveObjectData share keys that are not always the property names, so
 * the two must change together. SaveDefaults and ReadDefaults keep user defaults in the ini
 * Section group, and ReadDefaults writes into the section passed in rather than into this
 * instance.
 */
using AnalysisLibrary.Routines;
using System;
using System.Collections.Generic;

namespace AnalysisLibrary
{
  public class Section
  {
    /// <summary>
    /// Only the name-only constructor assigns this, and it sets it to null. The copy routines and
    /// LoadObjectData leave it as it is.
    /// </summary>
    public Design              Design;
    /// <summary>
    /// Image and ImageGlobal are raw byte buffers that no method here reads, copies or persists.
    /// </summary>
    public byte[]              Image;
    public byte[]              ImageGlobal;
    /// <summary>
    /// Backing store for WallStructures, which starts as an empty list. The setter stores whatever
    /// reference it is given, null included. No copy, load or save method here touches it, unlike
    /// the single WallStructure property.
    /// </summary>
    private List<WallStructure> wallStructures = new List<WallStructure>();

    //  Properties
    public bool                NCMAVerticalForceZero { get; set; }
    public bool                NCMAVerticalForceActive { get; set; }
    /// <summary>
    /// No method here copies, loads or saves MultiDepth.
    /// </summary>
    public bool                MultiDepth { get; set; }
    public bool                UniformDesign { get; set; }
    public string              SectionName { get; set; }
    public string              BlockStackCode { get; set; }
    /// <summary>
    /// Only Section(Section) assigns this, and it sets it to null; nothing here persists it.
    /// </summary>
    public BlockSystem         BlockSystem { get; set; }
    public TDesignMethod       DesignMethod { get; set; }
    public bool                MnDOTDesign { get; set; }
    /// <summary>
    /// This can be null after Section(string). Copy, SaveObjectData and SaveDefaults check for
    /// null. The two copy constructors share the source's list reference instead of copying it.
    /// </summary>
    public List<string>        BlockList { get; set; }
    /// <summary>
    /// In the ini file this is stored under OptimaBlkType. ReadDefaults falls back to 2 and
    /// LoadObjectData falls back to 1.
    /// </summary>
    public int                 BlockWidth { get; set; }
    public WallStructure       WallStructure { get; set; }
    public List<WallStructure> WallStructures
    {
      get
      {
        return wallStructures;
      }

      set
      {
        wallStructures = value;
      }
    }
    public double              Width { get; set; }
    public string              PrimaryGrid { get; set; }
    public string              SecondaryGrid { get; set; }
    public string              ThirdGrid { get; set; }
    /// <summary>
    /// Section(string, Section) copies ForthGrid and FifthGrid, and both are persisted, but Copy
    /// and Section(Section) leave them unchanged.
    /// </summary>
    public string              ForthGrid { get; set; }
    public string              FifthGrid { get; set; }
    public SlopeStructure      SlopeStructure { get; set; }
    public SlopeDesign         SlopeDesign { get; set; }
    public bool                ForceReinforcing { get; set; }
    /// <summary>
    /// Set only through SetDeleted; nothing here clears, copies or saves it.
    /// </summary>
    public bool                Deleted { get; set; }
    /// <summary>
    /// No copy, load or save method here touches PrintTrialWedge or TrialWedge.
    /// </summary>
    public bool                PrintTrialWedge { get; set; }
    public bool                ZeroDelta { get; set; }
    public bool                VertInterface { get; set; }
    public bool                TrialWedge { get; set; }
    public bool                EngUnits { get; set; }
    public bool                FrictionalConnection { get; set; }
    public bool                SelectFill { get; set; }
    public bool                Coulomb { get; set; }
    public bool                Boussinesq { get; set; }
    /// <summary>
    /// Persisted as the enum member name. Loading uses Enum.Parse, which throws for a name the enum
    /// does not define.
    /// </summary>
    public TUnitCapType        UnitCapType { get; set; }

    //Constructors
    public Section()
    {
    }
        /// <summary>
        /// Builds a section from a template under a new name, and throws if section is null.
        /// WallStructure is rebuilt through WallStructure(wall, method) using the template's design
        /// method. BlockList is the same list object as the template's, so adding a block to one
        /// shows up in the other.
        /// </summary>
        public Section(string name, Section section)
        {
            SectionName = name;
            BlockStackCode = section.BlockStackCode;
            DesignMethod = section.DesignMethod;
            WallStructure = new WallStructure(section.WallStructure, section.DesignMethod);
            BlockList = section.BlockList;
            BlockWidth = section.BlockWidth;
            Width = section.Width;

            // EngUnits comes from the current global Util.EngUnits, not from the template.
            EngUnits = Util.EngUnits;

            VertInterface = section.VertInterface;
            NCMAVerticalForceActive = section.NCMAVerticalForceActive;
            NCMAVerticalForceZero = section.NCMAVerticalForceZero;
            ZeroDelta = section.ZeroDelta;
            UniformDesign = section.UniformDesign;
            ForceReinforcing = section.ForceReinforcing;
            SelectFill = section.SelectFill;
            PrimaryGrid = section.PrimaryGrid;
            SecondaryGrid = section.SecondaryGrid;
            ThirdGrid = section.ThirdGrid;
            ForthGrid = section.ForthGrid;
            FifthGrid = section.FifthGrid;
            FrictionalConnection = section.FrictionalConnection;
            MnDOTDesign = section.MnDOTDesign;
            Coulomb = section.Coulomb;
            Boussinesq = section.Boussinesq;
            UnitCapType = section.UnitCapType;
        }

        // New Section
        public Section(string name)
        {
            // A new empty section has design method None, a fresh default wall and no BlockList,
            // which stays null. All other flags are false and all numbers are 0.
            SectionName = name;
            BlockStackCode = "";
            WallStructure = new WallStructure();
            DesignMethod = TDesignMethod.None;
            Design = null;

            EngUnits = Util.EngUnits;
        }

        /// <summary>
        /// Copies a section and keeps its name. Any member not assigned below keeps its default,
        /// for example Width and ZeroDelta.
        /// </summary>
        public Section(Section section)
        {
            SectionName = section.SectionName;
            BlockStackCode = section.BlockStackCode;
            DesignMethod = section.DesignMethod;
            BlockSystem = null;
            WallStructure = new WallStructure(section.WallStructure, section.DesignMethod);
            BlockList = section.BlockList;
            BlockWidth = section.BlockWidth;

            EngUnits = Util.EngUnits;

            VertInterface = section.VertInterface;
            NCMAVerticalForceActive = section.NCMAVerticalForceActive;
            NCMAVerticalForceZero = section.NCMAVerticalForceZero;
            ForceReinforcing = section.ForceReinforcing;
            SelectFill = section.SelectFill;
            PrimaryGrid = section.PrimaryGrid;
            SecondaryGrid = section.SecondaryGrid;
            ThirdGrid = section.ThirdGrid;
            FrictionalConnection = section.FrictionalConnection;
            MnDOTDesign = section.MnDOTDesign;
            UnitCapType = section.UnitCapType;
        }

    /// <summary>
    /// Only marks the section as deleted; it does not remove it from anything.
    /// </summary>
    public virtual void SetDeleted()
    {
      Deleted = true;
    }

    /// <summary>
    /// Overwrites this section from another but keeps SectionName. The block names are copied into
    /// a new list, so the two lists are independent afterward. WallStructure is assigned by
    /// reference, so both sections then share one wall object and a change made through either
    /// affects both.
    /// </summary>
    public virtual void Copy(Section section)
    {
      DesignMethod = section.DesignMethod;
      BlockStackCode = section.BlockStackCode;
      BlockList = new List<string>();
      // A null source list counts as zero blocks, which leaves this section with an empty list
      // rather than null.
      var count = section.BlockList?.Count ?? 0;

      for (var i = 0; i < count; i++)
      {
        BlockList.Add(section.BlockList[i]);
      }

      BlockWidth = section.BlockWidth;
      Width = section.Width;
      PrimaryGrid = section.PrimaryGrid;
      SecondaryGrid = section.SecondaryGrid;
      ThirdGrid = section.ThirdGrid;
      WallStructure = section.WallStructure;

      ZeroDelta = section.ZeroDelta;
      VertInterface = section.VertInterface;
      NCMAVerticalForceZero = section.NCMAVerticalForceZero;
      NCMAVerticalForceActive = section.NCMAVerticalForceActive;
      SelectFill = section.SelectFill;
      FrictionalConnection = section.FrictionalConnection;
      MnDOTDesign = section.MnDOTDesign;
      Coulomb = section.Coulomb;
      Boussinesq = section.Boussinesq;
      UnitCapType = section.UnitCapType;
    }

    //  Constructors
    public Section(cSaveItems items)
    {
      // Delegates to the virtual LoadObjectData, so a subclass override runs before the subclass
      // constructor body.
      LoadObjectData(items);
    }

    public virtual void LoadObjectData(cSaveItems items)
    {
      // With null items nothing is loaded and every member keeps its default, so WallStructure
      // stays null.
      if (items == null)
      {
        return;
      }

      SectionName = items.GetValue("SectionName", "");
      // When the key is missing, the name NCMA_09_3rd_Ed is used. Routines.GetDesignMethod then
      // maps the string to the enum.
      var designMethodString = items.GetEnumValue("DesignMethod", TDesignMethod.NCMA_09_3rd_Ed.ToString());
      DesignMethod = Routines.Routines.GetDesignMethod(designMethodString);
      BlockStackCode = items.GetValue("BlockStackCode", "");
      BlockList = new List<string>();
      // Block names are stored as a count under BlockList plus one key per index. A saved list of
      // two gives BlockList=2, BlockList_0 and BlockList_1, and this loop reads them back in
      // order. A missing count gives an empty list.
      var count = items.GetValue("BlockList", 0);

      for (var i = 0; i < count; i++)
      {
        var blockName = items.GetValue("BlockList_" + i, "");
        BlockList.Add(blockName);
      }

      BlockWidth = items.GetValue("BlockWidth", 1);
      Width = items.GetValue("Width", 1.0);
      // Grid names use the short keys Primary, Second, Third, Forth and Fifth, which match
      // SaveObjectData.
      PrimaryGrid = items.GetValue("Primary", "");
      SecondaryGrid = items.GetValue("Second", "");
      ThirdGrid = items.GetValue("Third", "");
      ForthGrid = items.GetValue("Forth", "");
      FifthGrid = items.GetValue("Fifth", "");
      // The wall is read from the nested TheWall object that SaveObjectData writes with AddObject.
      WallStructure = new WallStructure(items.GetObjectItems("TheWall"));

      ZeroDelta = items.GetValue("ZeroDelta", false);
      VertInterface = items.GetValue("VertInterface", false);
      EngUnits = items.GetValue("EngUnits", true);
      // Two keys differ from their properties: NCMAIgnoreVForce holds NCMAVerticalForceZero and
      // NCMAIncludeVForce holds NCMAVerticalForceActive. When keys are absent, ignore is true,
      // include is false, EngUnits is true and Coulomb is true.
      NCMAVerticalForceZero = items.GetValue("NCMAIgnoreVForce", true);
      NCMAVerticalForceActive = items.GetValue("NCMAIncludeVForce", false);
      UniformDesign = items.GetValue("UniformDesign", false);
      ForceReinforcing = items.GetValue("ForceReinforcing", false);
      SelectFill = items.GetValue("SelectFill", false);
      FrictionalConnection = items.GetValue("FrictionalConnection", false);
      MnDOTDesign = items.GetValue("MnDOTDesign", false);
      Coulomb = items.GetValue("Coulomb", true);
      Boussinesq = items.GetValue("Boussinesq", false);
      var unitCapTypeName = items.GetEnumValue("UnitCapType", TUnitCapType.ucsNone.ToString());
      UnitCapType = (TUnitCapType)Enum.Parse(typeof(TUnitCapType), unitCapTypeName);
    }
        /// <summary>
        /// The counterpart of LoadObjectData: every key written here is read back there under the
        /// same name. Renaming a key on one side stops saved data from loading into that member.
        /// </summary>
        public virtual void SaveObjectData(cSaveItems items)
        {
            items.AddValue("SectionName", SectionName);
            items.AddEnumValue("DesignMethod", DesignMethod.ToString());
            items.AddValue("BlockStackCode", BlockStackCode);

            // When BlockList is null no count is written, so LoadObjectData reads a count of 0 and
            // builds an empty list.
            if (BlockList != null)
            {
                items.AddValue("BlockList", BlockList.Count);

                for (int i = 0; i < BlockList.Count; i++)
                {
                    items.AddValue("BlockList_" + i, BlockList[i]);
                }
            }

            items.AddValue("BlockWidth", BlockWidth);
            items.AddValue("Width", Width);
            items.AddValue("Primary", PrimaryGrid);
            items.AddValue("Second", SecondaryGrid);
            items.AddValue("Third", ThirdGrid);
            items.AddValue("Forth", ForthGrid);
            items.AddValue("Fifth", FifthGrid);

            // WallStructure must be set at this point. Its data goes into a child object named
            // TheWall.
            WallStructure.SaveObjectData(items.AddObject("TheWall"));

            items.AddValue("ZeroDelta", ZeroDelta);
            items.AddValue("VertInterface", VertInterface);
            items.AddValue("EngUnits", EngUnits);
            items.AddValue("NCMAIgnoreVForce", NCMAVerticalForceZero);
            items.AddValue("NCMAIncludeVForce", NCMAVerticalForceActive);
            items.AddValue("ForceReinforcing", ForceReinforcing);
            items.AddValue("SelectFill", SelectFill);
            items.AddValue("UniformDesign", UniformDesign);
            items.AddValue("FrictionalConnection", FrictionalConnection);
            items.AddValue("MnDOTDesign", MnDOTDesign);
            items.AddValue("Coulomb", Coulomb);
            items.AddValue("Boussinesq", Boussinesq);
            items.AddEnumValue("UnitCapType", UnitCapType.ToString());
        }
        //  Inifile
        public virtual void SaveDefaults(Section section)
        {
            // Writes the given section's choices into the ini Section group. DesignMethod is
            // written as its enum name, which is the text ReadDefaults switches on.
            var iniFile = Util.OpenMainIni();
            iniFile.IniWriteValue("Section", "SECTIONNAME", section.SectionName);
            iniFile.IniWriteValue("Section", "DESIGNMETHOD", Convert.ToString(section.DesignMethod));
            iniFile.IniWriteValue("Section", "ForceReinforcing", section.ForceReinforcing.ToString());
            iniFile.IniWriteValue("Section", "ZeroDelta", section.ZeroDelta.ToString());
            iniFile.IniWriteValue("Section", "NCMAVerticalForceZero", section.NCMAVerticalForceZero.ToString());
            iniFile.IniWriteValue("Section", "NCMAVerticalForceActive", section.NCMAVerticalForceActive.ToString());
            iniFile.IniWriteValue("Section", "SelectFill", section.SelectFill.ToString());
            iniFile.IniWriteValue("Section", "UniformDesign", section.UniformDesign.ToString());

            // Block entries come from this instance's BlockList, not from the section argument.
            // They are written only when GlobalVar.BlocksAvailable is set, each under a key of the
            // vendor company name followed by the block name, with value "true". No block is ever
            // written as false here.
            if ((GlobalVar.BlocksAvailable != null) && (BlockList != null))
            {
                foreach (var s in BlockList)
                {
                    iniFile.IniWriteValue("Section", GlobalVar.BlockVendor.CompanyName + Convert.ToString(s), "true");
                }
            }
      
            // BlockWidth goes under the key OptimaBlkType.
            iniFile.IniWriteValue("Section", "OptimaBlkType", section.BlockWidth.ToString());
            iniFile.IniWriteValue("Section", "MnDOTDesign", section.MnDOTDesign.ToString());
            iniFile.IniWriteValue("Section", "UnitCapType", section.UnitCapType.ToString());
        }

        /// <summary>
        /// Reads ini defaults into the section argument, not into this instance. SECTIONNAME and
        /// the block keys written by SaveDefaults are not read back here.
        /// </summary>
        public virtual void ReadDefaults(Section section)
        {
            // Sets the global UpdateCap flag before any reading, so it stays set even if a parse
            // below throws.
            GlobalVar.UpdateCap = true;
            var iniFile = Util.OpenMainIni();

            // Any value not named in a case, including an empty or misspelled one, falls to the
            // default branch and gives NCMA_09_3rd_Ed, the same as a missing key.
            switch (iniFile.IniReadValue("Section", "DESIGNMETHOD", "NCMA_09_3rd_Ed"))
            {
                case "NCMA_09_3rd_Ed":
                    section.DesignMethod = TDesignMethod.NCMA_09_3rd_Ed;
                    break;

                case "AASHTO_17th_Ed":
                    section.DesignMethod = TDesignMethod.AASHTO_17th_Ed;
                    break;

                case "LRFD_6th_Ed":
                    section.DesignMethod = TDesignMethod.LRFD_6th_Ed;
                    break;

        case "LRFD_7th_Ed":
          section.DesignMethod = TDesignMethod.LRFD_7th_Ed;
          break;

        case "LRFD_9th_Ed":
          section.DesignMethod = TDesignMethod.LRFD_9th_Ed;
          break;

        case "LRFD_9th_Ed_App_B":
          section.DesignMethod = TDesignMethod.LRFD_9th_Ed_App_B;
          break;

        case "LRFD_10th_Ed":
          section.DesignMethod = TDesignMethod.LRFD_10th_Ed;
          break;

        case "LRFD_10th_Ed_App_B":
          section.DesignMethod = TDesignMethod.LRFD_10th_Ed_App_B;
          break;

        case "CAN_CSA_S6_6th_Ed":
          section.DesignMethod = TDesignMethod.CAN_CSA_S6_6th_Ed;
          break;

        case "AS_4678":
          section.DesignMethod = TDesignMethod.AS_4678;
          break;

                default:
                    section.DesignMethod = TDesignMethod.NCMA_09_3rd_Ed;
                    break;
            }

            // bool.Parse accepts only true or false, ignoring case, and throws FormatException on
            // any other text. int.Parse and Enum.Parse below also throw on bad text, and the
            // settings after the failing line are left unread.
            section.ForceReinforcing = bool.Parse(iniFile.IniReadValue("Section", "ForceReinforcing", "false"));
            // ZeroDelta defaults to true here, while LoadObjectData defaults it to false.
            section.ZeroDelta = bool.Parse(iniFile.IniReadValue("Section", "ZeroDelta", "true"));
            section.NCMAVerticalForceZero = bool.Parse(iniFile.IniReadValue("Section", "NCMAVerticalForceZero", "true"));
            section.NCMAVerticalForceActive = bool.Parse(iniFile.IniReadValue("Section", "NCMAVerticalForceActive", "false"));
            section.SelectFill = bool.Parse(iniFile.IniReadValue("Section", "SelectFill", "false"));
            section.UniformDesign = bool.Parse(iniFile.IniReadValue("Section", "UniformDesign", "false"));
            section.MnDOTDesign = bool.Parse(iniFile.IniReadValue("Section", "MnDOTDesign", "false"));
            // A missing OptimaBlkType gives a block width of 2.
            section.BlockWidth = int.Parse(iniFile.IniReadValue("Section", "OptimaBlkType", "2"));
            section.UnitCapType = (TUnitCapType)Enum.Parse(typeof(TUnitCapType), iniFile.IniReadValue("Section", "UnitCapType", "ucsNone"));
        }
    }
}
