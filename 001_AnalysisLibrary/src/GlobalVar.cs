using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection.Emit;

namespace AnalysisLibrary

{
    public class GlobalVar
    {
        /// <summary>
        /// 945 is the Unicode code point of small alpha. Other Greek letters are found by adding an
        /// offset to this base.
        /// </summary>
        public static int AsciiStart = 945;  //Greek alpha
        /// <summary>
        /// Greek capitals sit 32 code points below their small letters, e.g. 945 - 32 = 913 for
        /// capital alpha.
        /// </summary>
        public static int AsciiOffset = 32;  // Greek to lower case
        /// <summary>
        /// 945 + 19 = 964, the small tau code point. The offset is 19, not 18, because final sigma
        /// (962) takes a slot between rho and sigma.
        /// </summary>
        public static int Tau = AsciiStart + 19;   // Greek iota
        /// <summary>
        /// Listed in alphabet order. Because of final sigma, index i maps to code point 945 + i
        /// only up to Rho (index 16). From Sigma (index 17, code 963) on, it is 945 + i + 1.
        /// </summary>
        public static string[] GreekLetters = { "Alpha", "Beta", "Gamma", "Delta", "Epsilon", "Zeta", "Eta", "Theta", "Iota", "Kappa", "Lambda", "Mu", "Nu", "Xi", "Omicron", "Pi", "Rho", "Sigma", "Tau", "Upsilon", "Phi", "Chi", "Psi", "Omega" };
        public static int Err;
        /// <summary>
        /// Shared comparison margin for doubles. Use it instead of exact equality in geometry and
        /// strength checks.
        /// </summary>
        public const double Tolerance = 0.001;

        // Version for all reports
        public static int VersionMajor;
        public static int VersionMinor;
        public static int VersionBuild;
        public static int VersionRevision;
        /// <summary>
        /// Holds the assembled version used on reports. It is not built from the four parts above.
        /// </summary>
        public static Version _version;

        public static string _Owner;
        public static String SoftwareVendor;
        public static String SubVendor;

        public static string BlockVendorKey;
        public static TBlockID VendorBlockID = TBlockID.None;
        public static Vendor BlockVendor;
        public static List<Vendor> BlockVendors;
        public static List<Vendor> GeogridVendors;

        public static bool SkipLoadBlocks = false;
        public static bool SkipLoadGrids = false;
        public static bool ShowAllBlockChecks = false;
        public static string HelpNamespace;
        public static bool IsSRW = false;
        public static string GridVendor = "Other";

        public static string fname;                         // path to con file
        public static double maxcoh;                        // max cohesion

        /// <summary>
        /// Null until a trial wedge report is opened. Code writing the report must check for null
        /// first.
        /// </summary>
        public static FileStream fileOut = null;         // output file for trial wedge report
        /// <summary>
        /// Writes into fileOut. When closing, flush or dispose this writer before the stream so
        /// buffered text is not lost.
        /// </summary>
        public static StreamWriter sw = null;             // text writer  

        public static Preferences Preferences = null;
        public static LevelingPdTypes LevelingPad;
        public static FailurePointData arc;

        /// <summary>
        /// The master catalogue lists are null until loaded. A skipped load (SkipLoadBlocks,
        /// SkipLoadGrids) leaves them null, so readers must handle null as well as empty.
        /// </summary>
        public static List<BlockRec> AllBlocks = null;              // all block records
        public static List<GridRec> AllGrids = null;                // all geogrid records
        public static List<ConnectionRec> AllConnections = null;    // all connection records
        public static List<ShearRec> AllShear = null;               // all shear records
        public static List<Vendor> AllVendors = null;               // all vendors

        /// <summary>
        /// Filtered from the master lists for the current vendor and size. Rebuild them whenever
        /// the vendor or size changes.
        /// </summary>
        public static List<WallBlocks> BlocksAvailable = null;      // blocks available to the current vendor and size for fixed wall
        public static List<WallBlocks> BlocksAvailableNoAT = null;  // blocks available to the current vendor and size for semi-gravity wall
        public static List<Reinforcing> GridsAvailable = null;      // grids avaialble to the current vendor and size

        public static List<WallBlocks> CapBlocks = null;            // cap blocks avaialble to the current vendor and size
        public static List<WallBlocks> FaceBlocks = null;           // face blocks avaialble to the current vendor and size
        public static List<WallBlocks> BaseBlocks = null;           // base blocks avaialble to the current vendor and size
        public static List<WallBlocks> TrunkBlocks = null;          // trunk blocks avaialble to the current vendor and size (or semi-gravity functional block)
        public static List<WallBlocks> AnchorBlocks = null;         // anchor blocks avaialble to the current vendor and size (semi-gravity functional block)

        /// <summary>
        /// Unlike the lists above, these ignore vendor and size.
        /// </summary>
        public static List<WallBlocks> AllBlocksAvailable = null;   // all available walls independent of vendor and size 
        public static List<Reinforcing> AllGridsAvailable = null;   // all available grids independent of vendor and size 

        public static Design GravityDesign = null;
        public static ReinforcedDesign ReinforcedDesign = null;
        public static SlopeDesign SlopeDesign = null;

        public static bool LayoutMode { get; set; }
        public static string LicenseData { get; set; }
        public static ProjectInfo Project = null;

        public static bool Gravity = true;          // flag for Gravity or Gravity-Reinforced
        /// <summary>
        /// Scale factor applied to drawings. At 1.0 one metre plots as one centimetre.
        /// </summary>
        public static double PlotScale = 1;         // in cm/m at 1.0

        public static bool Disclaim = true;         // show disclaimer
        public static bool Global = true;           // apply default properties to the new wall design change if not set then use the wall properties

        public static bool Prel_Design = true;      // set flag on report if true

        public static bool AdminMode = false;       // Set to true if from the EXE



        public static string DefaultPath { get; set; }
        public static string DefaultDataPath { get; set; }
        public static string DefaultReinforcingDataPath { get; set; }
        public static string DefaultMainDataPath { get; set; }
        public static string LocalDataPath { get; set; }
        public static string LocalReinforcingDataPath { get; set; }
        public static string LocalMainDataPath { get; set; }
        public static string DataSource { get; set; }
        public static string defaultRegPath { get; set; }
        public static string defaultFileName { get; set; }
        public static string DefaultProjectPath { get; set; }
        public static string LicenseFile { get; set; }
        public static double global_rho { get; set; }
        public static double global_lf_p { get; set; }
        public static double global_local_Ka { get; set; }
        public static double global_local_Kae { get; set; }
        public static List<Slices> compoundslicedata;
        public static List<Slices> globalslicedata;
        public static float FontSize;
        public static string helpProvider1_HelpNamespace;
        public static PointF PanelSize;
        public static bool NoReinforcingMessage { get; set; } = false;

        public static bool Calc_Levelpd = false;

        public static string Separater = "-";               // separator for naming the system
        public static string tDefBlock = "";                // default FaceBlock name

        /// <summary>
        /// Byte offset and leftover character count for reading a file in chunks. Both must be
        /// reset together before a new read.
        /// </summary>
        public static long _vposition = 0;                 // file index in bytes
        public static int _countleft = 0;                   // number of characters in buffer left

        public static string StackCode = "";                // stack type code (E,S,Q,M,W,G)
        public static bool UserStackCode = false;           // user flag to set the stack code
        public static bool EndCaps = false;                 // use end caps where defined
        public static bool NoFines = false;                 // provide 6in of NoFines fill behind blocks
        public static double NoFinesLength = 0;             // NoFines length behind the wall
        public static string FirstFace = "";                // first face (S, E, Q)
        public static double CapBlockHeight = 0;            // cap block height
        public static double TopBlockHeight = 0;            // top block height = face block + cap block
        public static double FaceBlockHeight = 0;           // face block height
        public static double FaceBlockWidth = 0;           // face block width (depth)
        public static double FacePadOffset = 0;             // difference in face to leveling pad centerline (Est/Q pattern)
        public static double SpacingGap = 0;                // vertical gap between cap blocks and face blocks
        public static bool UpdateCap = false;               // flag for Estimator if cap block overhang is changed
        public static bool SwapCorners = false;             // swap corner block replacing broken face and cap blocks
        public static string DesignName = "";               // designation of this wall: base, reinforced, slope
        public static bool ForceTrialWedge = false;         // used to force a trial wedge calculation if not already set
        public static bool TripleBlock = false;             // use triple blocks

        public static bool SeismicOn = false;               // seismic loading on

        //internal forces
        public static bool BaseFriction = false;            // check base friction
        //internal force options
        public static bool PrintColor = false;              // print color checkbox - calculation options dialog
        /// <summary>
        /// Null unless a DSN file is being recreated.
        /// </summary>
        public static System.Collections.Generic.List<DSNLayerData> LayerData = null;                // data from a DSN file to recreate

        //Users that use the Estimator Only dll
        public static bool Estimator = true;

        //Users that use the Designer Only dll
        public static bool Designer = true;

        public static double DegSaturation = 1.0;

        public static bool TrialWedge = false;
        public static bool NoteShow = true;



        /// <summary>
        /// Both lists start empty. Nothing here keeps their counts equal, so code that pairs them
        /// by index must add to both.
        /// </summary>
        public class trialWedgeFlag
        {
            public List<bool> trialWedge;
            public List<string> TWRow;

            public trialWedgeFlag()
            {
                trialWedge = new List<bool>();
                TWRow = new List<string>();
            }
        }
        

        public static trialWedgeFlag trialWedge = new trialWedgeFlag();

        /// <summary>
        /// Same shape as trialWedgeFlag, with its own separate instance and the same pairing rule
        /// between the two lists.
        /// </summary>
        public class TrialWedgeFlagExt
        {
            public List<bool> trialWedge;
            public List<string> TWRow;

            public TrialWedgeFlagExt()
            {
                trialWedge = new List<bool>();
                TWRow = new List<string>();
            }
        }

        public static TrialWedgeFlagExt trialWedgeExt = new TrialWedgeFlagExt();

        /// <summary>
        /// The header values are fixed once constructed. Only the detail rows in TwDetails grow as
        /// wedges are added.
        /// </summary>
        public class TrialWedgePrint
        {
            public string Title { get; }
            public string Internal { get;  }
            public double BaseDistance { get; }
            public double YDistance { get; }
            public List<TrialWedgePrintDetails> TwDetails { get; set; }
            /// <summary>
            /// TwDetails starts as an empty list, never null, so rows can be added right away.
            /// </summary>
            public TrialWedgePrint(string title, string @internal, double baseDistance, double yDistance)
            {
                Title = title;
                Internal = @internal;
                BaseDistance = baseDistance;
                YDistance = yDistance;
                TwDetails = new List<TrialWedgePrintDetails>();
            }
        }

        /// <summary>
        /// One row of a static trial wedge table, one per trial angle.
        /// </summary>
        public class TrialWedgePrintDetails
        {
            public int Wedge { get; set; }
            public double YDistance { get; set; }
            public double Rho { get; set; }
            public double W { get; set; }
            public double Length { get; set; }
            public double Qll { get; set; }
            public double Qll2 { get; set; }
            public double Dl { get; set; }
            public double Dl2 { get; set; }
            public double Fpa { get; set; }
            public double FpaS { get; set; }
            public double fpaS2 { get; set; }
            public double fpaSd { get; set; }
            public double fpaSd2 { get; set; }
            public double fpaSUniform { get; set; }
            public double fpaC { get; set; }
            public double FpaT { get; set; }
            public double FKa { get; set; }
        }
        public static List<TrialWedgePrint> TrialWedgeInternal;
        public static List<TrialWedgePrint> TrialWedgeExternal;

        /// <summary>
        /// Seismic counterpart of TrialWedgePrint. Its detail rows add the seismic terms.
        /// </summary>
        public class TrialWedgePrintSeismic
        {
            public string Title { get; }
            public string Internal { get; }
            public double BaseDistance { get; }
            public double YDistance { get; }
            public List<TrialWedgePrintDetailsSeismic> TwDetailsSeismic { get; set; }
            public TrialWedgePrintSeismic(string title, string @internal, double baseDistance, double yDistance)
            {
                Title = title;
                Internal = @internal;
                BaseDistance = baseDistance;
                YDistance = yDistance;
                TwDetailsSeismic = new List<TrialWedgePrintDetailsSeismic>();
            }
        }

        public class TrialWedgePrintDetailsSeismic
        {
            public int Wedge { get; set; }
            public double YDistance { get; set; }
            public double Rho { get; set; }
            public double Theta { get; set; }
            public double W { get; set; }
            public double Length { get; set; }
            public double Qll { get; set; }
            public double Qll2 { get; set; }
            public double Dl { get; set; }
            public double Dl2 { get; set; }
            public double Fpa { get; set; }
            public double Fpae { get; set; }
            public double FpaS { get; set; }
            public double fpaS2 { get; set; }
            public double fpaSd { get; set; }
            public double fpaSd2 { get; set; }
            public double fpaSUniform { get; set; }
            public double fpaC { get; set; }
            public double FpaT { get; set; }
            public double FpaTs { get; set; }
            public double FKa { get; set; }
            public double FKae { get; set; }
        }
        public static List<TrialWedgePrintSeismic> TrialWedgeInternalSeismic;
        public static List<TrialWedgePrintSeismic> TrialWedgeExternalSeismic;

        public static bool PrintTrialWedge { get; set; }

        /// <summary>
        /// Unit weight of water, 62.4 pcf, converted to about 9.8 kN/m³. It is recomputed on every
        /// read.
        /// </summary>
        public static double GammaWater { get { return Util.pcf_kNm3(62.4f); } }
        /// <summary>
        /// Gets or sets the revised update date on this data file.
        /// </summary>
        public static DateTime UpdateDate { get; set; }

        /// <summary>
        /// Gets or sets whether many depth wall is being created. This is for gravity walls.
        /// </summary>
        public static bool MultiDepthWall { get; set; }

        /// <summary>
        /// Gets or sets whether a reinforcement length needs a note on it. This is under the connection conditions.
        /// </summary>
        public static bool NoteOnReinforcementLengths { get; set; }

        /// <summary>
        /// Whether the user has overriden the min reinforcement length allowed.
        /// </summary>
        public static bool OverrideNoteOnReinforcementLengths { get; set; }

        /// <summary>
        /// Settable only inside this assembly.
        /// </summary>
        public static bool ConnectionNotSaved { get; internal set; }
        public static List<BlockLabel> Blockslabels { get; internal set; }

        public static bool CheckTopOfWall { get; set; }
    }
}
