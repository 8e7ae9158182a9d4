/*
 * Shared enumerations, a stack record struct and callback delegate types used across the analysis
 * library. Several enums are [Flags] sets in which each member owns one bit and named groups OR
 * those bits together, so one AND tests membership in a whole family of block types, wrap options
 * or design methods. Other enums rely on implicit 0-based ordering, or on explicit values that
 * line up with a sibling enum. Some also declare aliases that share a value with an earlier
 * member.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AnalysisLibrary
{
    public enum TProperties { height, width, depth, weight, batter, voids, batterSetback, faceArea }
    public enum TReinTypes { rfprimary, rfsecondary, rfthird, rfforth, rffifth, rfnone }
    /// <summary>
    /// Each block type takes its own single bit, None included at 0x0001 rather than zero, so
    /// values combine with | and a test such as (id &amp; TBlockID.Stacked_MSVB) != 0 is true for
    /// either MS_Stacked or VB_Stacked.
    /// </summary>
    [Flags]
    public enum TBlockID { None = 0x0001, EWP_Gravix = 0x0002, EWP_Optima = 0x0004, MS_Stacked = 0x0008,
                            MS_Classic = 0x0010, VB_Stacked = 0x0020, VB_Classic = 0x0040,
                            SRW_Stacked = 0x0080, SRW_Classic = 0x0100, VELNONOR_Stacked = 0x0200,
                            VELNONOR_Classic = 0x0400, PRIROLIO_Stacked = 0x0800,
                            /// <summary>
                            /// UltraBlock skips bits 0x1000 and 0x2000. Stacked_EWP is 0x0006,
                            /// Stacked_VELNONOR is 0x0228 and Stacked_MSVB is 0x0028, so one AND tests a
                            /// whole group.
                            /// </summary>
                            UltraBlock = 0x4000, Stacked_EWP = EWP_Gravix | EWP_Optima,
                            Stacked_VELNONOR = VELNONOR_Stacked | MS_Stacked | VB_Stacked, Stacked_MSVB = MS_Stacked | VB_Stacked}
    /// <summary>
    /// SecWrap (0x3) is Secondary | SecondaryPrimary and PriWrap (0x6) is SecondaryPrimary |
    /// PrimaryOnly, so SecondaryPrimary belongs to both groups, and HasFlag(SecWrap) is true only
    /// when both of its bits are set.
    /// </summary>
    [Flags]
    public enum TWrapOption { None = 0x0, Secondary = 0x1, SecondaryPrimary = 0x2, PrimaryOnly = 0x4, SecWrap = 0x3, PriWrap = 0x6 }
    /// <summary>
    /// Members take implicit values 0 to 32 in listed order, and each numeric suffix equals that
    /// value, for example HydroDrivingW22 is 22. Inserting a member anywhere but the end would
    /// shift every later value away from its suffix.
    /// </summary>
    public enum TLoads {InfillSoilW0, BlockFaceW1, SoilWedgeW2, MSESoil3, MSESoil4, MSESoil5, MSESoil6, LiveLoadOverMassW7, DeadLoadOverMassW8, ExtEarthPressureW9, ExtLiveLoadW10, ExtDeadLoadW11,
                        SeismicPifW12, SeismicPirW13, Seismic1W14, Seismic2W15, SeisimcPae16, Blank1W17, LvlPadDeadLoadW18, UniformExtDLW19, UniformIntDLW20, ParapetWallW21, HydroDrivingW22, HydroResistingW23, 
                        PassiveReistingW24, LiveLoad2W25, LiveLoad2OverMassW26, HorizRailLoadW27, UniformLoadOverMass28, DeadLoad2OverMassW29, ExtDeadLoad2W30, CohesionW31, ExtCohesionW32, }
    public enum TLayers { Fndn, LevelingPad, Wall, ReinforcedFill, RetainedFill, RockFill }
    // Soil: Sand = 2, Silt/SandyClay = 3, Clay = 4
    public enum TSoilNames { CrushedStone, SelectFill, Sand, Silt_SandyClay, Clay, LevelingPad }
    /// <summary>
    /// The explicit values match TSoilNames position for position, with SandGravel sharing 1 with
    /// SelectFill. A cast between the two enums therefore keeps the soil, even though this list is
    /// written in reverse order.
    /// </summary>
    public enum TSoils { Clay = 4, Silt_SandyClay = 3, Sand = 2, SandGravel = 1, CrushedStone = 0, LevelingPad = 5}
    public enum TLayerTypes { lyFndn, lyLevelingPad, lyBlock, Reinforced, lyRetained}
    /// <summary>
    /// Normal, Text, Design and BallastCheck all equal cmReCalc (2), so at run time they can't be
    /// told apart, and a switch can't give two of them separate case labels.
    /// </summary>
    public enum TCalcMode {cmNone, cmNewCalc, cmReCalc, Normal = cmReCalc, Text = cmReCalc, Design = cmReCalc, BallastCheck = cmReCalc}

    // Soil Layers
    public enum TSoilZones { Reinforced, Retained, Foundation, InFill, SoilWedge, LevelingPad }
    #region Column_Indices
    /// <summary>
    /// A value type, so assigning or passing a record copies its fields; the BlockLayouts list
    /// reference is copied too, and both copies then share one list.
    /// </summary>
    public struct StackCodeRecord
    {
        public int Index;
        public double LeftX;
        public double RightX;
        public double BlkHeight;
        public double BlkWidth;
        public double CapHeight;
        public double TopHeight;
        public double CapOffset;
        public bool LeftEnd;
        public bool RightEnd;
        public double TopYL;
        public double TopYR;
        public double TopYC;
        public double TopYL2;
        public double TopYR2;
        public double BaseYL;
        public double BaseYR;
        public double BaseYL2;
        public double BaseYR2;
        public int TopLeftIndex;
        public int TopRightIndex;
        public int BaseLeftIndex;
        public int BaseRightIndex;
        public bool InsideCornerLeft;
        public bool InsideCornerRight;
        public bool OutsideCornerLeft;
        public bool OutsideCornerRight;
        public string StackCode;
        public int StackCount;
        public bool Spacer;
        public double Bottom;
        public double CapTop;
        public int ElevIndex;
        /// <summary>
        /// This is null in a default-constructed record, so code must allocate the list before
        /// adding layouts.
        /// </summary>
        public System.Collections.Generic.List<BlockLayout> BlockLayouts;
    }
    #endregion //Columns Index
    public enum TUnitCapType { uscUnknown, ucsNone, ucsDouble, ucsHalfOpen, ucsHalfClosed, ucsVELNONORStepped, ucsDualStepped }
    public enum TUnitCapSize { ucsNone, ucsHalf, ucsFull }
    public enum TextAlign
    {
        Left = 0,                   //Text is left-justified
        Center = 1,                 //Text is centered
        Right = 2,                  //Text is right-justified
        Top = 3,
        Bottom = 4,
        BottomLeft = 5,
        BottomRight = 6,
        CCW90Left = 7,              // Left, Rotate 90 CCW
        CCW90Right = 8,             // Right Rotate 90 CCW
        TopLeft = 9,                // Top left justified
        TopCenter = 10,             // Top center justified
        TopRight = 11,              // Top right justified
        Middle = 12                 // True middle -- with rotate operations
    }
    /// <summary>
    /// The first 22 names take values 0 to 21 in order, and the descriptive names after them are
    /// aliases sharing those values. For example, TopBlockDouble equals CDC, which is 7, and
    /// StraightBaseBlockEnd equals BH0, which is 21.
    /// </summary>
    public enum TagEnum { Dash, C00, CH0, C0U, CHl, CHr, C0D, CDC, CDL, CDR, COL, COR, F00, FH0, T00, TH0, T2, TH2, T1, TH1, B00, BH0,
        BaseBlock = Dash, TopBlock = C00, TopBlockEnd = CH0, TopBlockOutLeft = CHl, TopBlockOutRight = CHr, TopBlockDouble = CDC, BaseClosedCapLeftUp = CDL, BaseClosedCapRightUp = CDR,
        DashBlock = F00, DashBlockEnd = FH0, BaseFullTop = T00, BaseFullTopEnd = TH0, StraightBaseBlock = B00, StraightBaseBlockEnd = BH0 }
    public delegate void dChangeSectionName(string text);
    public delegate bool dSetProgessBar(int value);
    public delegate void dSetDesignLabel(TDesignMethod method);
    public delegate void dSetDesignMethodColors(TDesignMethod method);
    public delegate void dCloseSplashScreen(bool closeSplashScreen);
    public delegate void dDefineSections(string programName);
    public delegate void dtslDesignMethod(string text);
    public delegate void dGetDesignMethod(Section section);
    public delegate void dTurn_pnlBlocksOff(bool pnlBlocks_On);
    public delegate void dTurn_splInputsOff(bool splInput_On);
    public delegate void dTurn_pnlInputOff(bool pnlInput_On);
    public delegate void dTurn_pnlGeogridsOff(bool pnlGeogrids_On);
    public delegate void dRemoveSections(int idx);
    public delegate void dSetTabControl(int idx);
    public delegate bool dSetUpCalc(TCalcMode calcMode);
    public enum TSeismicDesignMethod { Am_Method, Kavazanjian_eqn, NCHRP_611_Displ, AASHTO_Displacement}
    #region Models
    public enum TDesignCalc { BasicMethod, Coh_Seismic }
    /// <summary>
    /// Every edition owns one bit. The groups OR those bits: AASHTO_AASHTO is 0x1FE, AASHTO_LRFD is
    /// 0x1FC (the same set minus AASHTO_17th_Ed), and AASHTO_LRFD_Stiffness is 0xA0 (LRFD_9th_Ed |
    /// LRFD_10th_Ed). The short names AASHTO, LRFD, Stiffness and SimplifiedStiffness are aliases
    /// of these groups.
    /// </summary>
    [Flags]
    public enum TDesignMethod { None = 0, NCMA_09_3rd_Ed= 0x1, AASHTO_17th_Ed = 0x02, LRFD_6th_Ed = 0x04, LRFD_7th_Ed = 0x08, 
        LRFD_9th_Ed_App_B = 0x10, LRFD_9th_Ed = 0x20, LRFD_10th_Ed_App_B = 0x40, LRFD_10th_Ed = 0x80, CAN_CSA_S6_6th_Ed = 0x0100,
        AS_4678 = 0x0200, AASHTO_AASHTO = AASHTO_17th_Ed | LRFD_6th_Ed | LRFD_7th_Ed | LRFD_9th_Ed_App_B | LRFD_9th_Ed | LRFD_10th_Ed_App_B | LRFD_10th_Ed | CAN_CSA_S6_6th_Ed, AASHTO_LRFD = LRFD_6th_Ed | LRFD_7th_Ed |LRFD_9th_Ed_App_B |LRFD_9th_Ed |LRFD_10th_Ed_App_B | LRFD_10th_Ed | CAN_CSA_S6_6th_Ed, AASHTO_LRFD_Stiffness = LRFD_9th_Ed | LRFD_10th_Ed,
        Stiffness = AASHTO_LRFD_Stiffness, SimplifiedStiffness = AASHTO_LRFD_Stiffness, AASHTO = AASHTO_AASHTO, LRFD = AASHTO_LRFD, Ledge = 0x0400, LRFD_8th_Ed = 0x0800 }
    public enum TStackMethod { None, SRW, VELNONOR, PRIROLIO, GVX, OPT, SRW_API_Windows }

    public enum TStructuralClassification { C, B, A }
    public enum TLFTypes { lfStrMax, lfStrMin, lfEQMax, lfEQMin, lfService }
    public enum LevelingPdTypes { lpGravel, lpConcrete, lpNone, lpStone, lpCrushedStone, lpRubble, lpFirstRowGroutedNoPad }
    public enum TRFTypes { rfStatic, rfSeismic, rfService}

    // Add AASHTO LRFD Service Life Table
    public enum TASLFTypes { lfStr, lfService }
    public enum TASSLTypes { yr30, yr100 } // Service Life
    public enum TASServiceLife { _30Year, _100Year }
    public enum TASServiceState { Strength, Stability, Service, Seismic }
    public enum TASLoadCase { DeadLoad_G1, DeadLoadDriving_G2, DeadLoadSurcharge_G3, DeadLoadToe_G4, Live_Q1, LiveLoadDriving_Q2, LiveLoadToe_Q3 }
    public enum TASLogCycles { _zero, _one, _1_5, _2 } // 0, 1, 1.5, 2
    public enum TASSCTypes { A, B, C } //soil classes from a to c
    public enum TASFillTypes { Class1, Class2, Uncontrolled, InSitu }
    /// <summary>
    /// This lists the same four positions as TASFillTypes, so a cast between the two maps Class1 to
    /// Class1 and Uncontrolled to UncontrolledFill.
    /// </summary>
    public enum TASSliding { Class1, Class2,UncontrolledFill, InSitu } // Sliding Resistance
    public enum TASPullout { Class1, Class2, insitu } // Pullout Backfill
    public enum TASExtrapolation { NoExtrapolation, _1LogCycle, Polyester, Polyethylene, Polypropylene }
    /// <summary>
    /// Polyester is 0 here but 2 in TASExtrapolation, so converting between the two enums by cast
    /// would pick the wrong member.
    /// </summary>
    public enum TASCreepReduction { Polyester, Polyethylene, Polypropylene }
    public enum TASGeogridStr { GuranteedMinimum, GuranteedCharacteristic }


    public enum TSoilTypes { stClay, stSilty, stSand, stStone}

    #endregion
}
