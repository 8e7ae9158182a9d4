/*
 * Holds one reinforcement layer of an analysis. It extends GridRec with placement (origin, length,
 * spacing), connection and shear records, and static and seismic factors of safety, plus many
 * design, pullout and pressure results that other code fills through plain setters. Constructors
 * take product values from a GridRec, copy input values from another Reinforcing, or rebuild the
 * layer from a cSaveItems store. LoadObjectData and SaveObjectData let GridRec handle its own
 * fields first and then read or write this class's inputs under fixed keys, so both sides must use
 * the same key names. The results declared here, such as the Tmax values and pullout lengths, are
 * neither copied nor persisted, so they start at zero or null in every new instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace AnalysisLibrary
{
    /// <summary>
    /// A class that contains information about a reinforcement layer.
    /// </summary>
    public class Reinforcing : GridRec
    {
        /// <summary>
        /// Tmaxi, Slocal, JtensileStiffness and PHIlocal are public fields rather than properties.
        /// No constructor sets them and nothing persists them, so Tmaxi and JtensileStiffness start
        /// null.
        /// </summary>
        public List<List<double>> Tmaxi;
        public double Slocal;
        public List<double> JtensileStiffness;
        public double PHIlocal;
	    // Ta=T*Ltds*Rc
        /// <summary>
        /// RC reduction for splices
        /// </summary>
        public double Rc { get; set; }
        /// <summary>
        /// The constructors that take a Reinforcing always create both sets fresh, passing false
        /// for static and true for seismic, rather than copying them from the source. Loading
        /// restores them from the "FoS" and "SeisFoS" groups.
        /// </summary>
        public FactorsOfSafety OFoS { get; set; }
        public FactorsOfSafety SeisOFoS { get; set; }
        /// <summary>
        /// These placement inputs are saved as "Origin", "Length" and "Sv". On load they default to
        /// (0,0), 10.0 and 1.0 when the key is absent. The three-argument constructor does not copy
        /// them, so there they start at zero.
        /// </summary>
        public PointF ReinOrigin { get; set; }
        public double Lngth { get; set; }
        public double Sv { get; set; }

        #region Tmaxes
        #region "Design Calculations"
        /// <summary>Maximum ~capacity at a depth (not a required).</summary>
        public double Dtmax { get; set; }

        /// <summary>
        /// RF_d, RF_id, Ci and Cd are copied by the Reinforcing constructors and persisted, with Ci
        /// and Cd stored under "Ci_r" and "Cd_r". Each loads as 1.0 when its key is missing.
        /// </summary>
        public double RF_d { get; set; }
        public double RF_id { get; set; }

        public double Ci { get; set; }
        public double Cd { get; set; }
        public double Tultconn { get; set; }
        public double TultCrConn { get; set; }
        public double CRu { get; set; }
        public double CRru { get; set; }
        public double CRcr { get; set; }

        #endregion

        #region Connection
        /// <summary>Multiplication factor: tensile strength to connection strength</summary>
        public double Conn { get; set; }
        /// <summary>Multiplication factor: tensile to connection strength</summary>
        public double SConn { get; set; }

        #endregion

        #region Static Strengths

        // long term sd
        /// <summary>
        /// Tall_d
        /// </summary>
        public double Srs_tn { get; set; }
        // long term sd
        /// <summary>
        /// Tall_c
        /// </summary>
        public double Srt_tn { get; set; }

        // long term 2year
        public double Srs_po { get; set; }
        // long term 2year
        public double Srt_po { get; set; }

        // long term 100year
        public double Srs_cn { get; set; }
        // long term 100year
        public double Srt_cn { get; set; }

        #endregion
        /// <summary>
        /// Index is neither copied nor saved, so each new instance starts at 0 until the caller
        /// assigns it.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        ///  This Tmax is used in Tiered Wall
        /// </summary>
        public double Tmax { get; set; }
        /// <summary>
        ///  Tmax with no CDiD, used in pullout
        /// </summary>
        public double Tmax_po { get; set; }
        /// <summary>
        /// This Tmax is used to make adjustments for spliced columns
        /// </summary>
        public double Ttotal { get; set; }
        public double Tmax_Pqslp { get; set; }
        public double Tmax_cn { get; set; }

        /// <summary>
        /// These per-point result lists start null after every constructor, so they must be
        /// assigned before anything indexes into them.
        /// </summary>
        public List<List<double>> Tmax_poi { get; set; }
        public List<List<double>> Ttotali { get; set; }
        public List<List<double>> Tmax_Pqslpi { get; set; }

        public double Tult_tn { get; set; }
        public double Tult_cn { get; set; }
        public double Tult_po { get; set; }
        public double Strain { get; set; }
        public double Pullout { get; set; }
        public double LocalPullout { get; set; }
        public double SPullout { get; set; }
        public double SpulloutIntermediate { get; set; }
        public double Ta_FS { get; set; }
        public double Le { get; set; }
        public double LeLocal { get; set; }
        public double LeLocalInFront { get; set; }
        public bool IsOnBlockLayer { get; set; }
        public double Slope { get; set; }
        #region Tmaxi
        /// <summary>
        /// The setter stores the value after passing it through Util.kNm2_psf, and the getter
        /// passes the stored value through Util.kNm2. For a value set to read back unchanged, the
        /// two conversions must remain inverses of each other.
        /// </summary>
        public double Intercept_M
        {
            get { return Util.kNm2(_intercept_m); }
            set { _intercept_m = Util.kNm2_psf(value); }
        }

        /// <summary>
        /// This is the backing value for Intercept_M. It is neither copied by the constructors nor
        /// saved, so each instance starts with 0 here.
        /// </summary>
        double _intercept_m;

        public double Tmax_Pa { get; set; }
        public double Tmax_Paw1 { get; set; }
        public double Tmax_Paw2 { get; set; }
        public double Tmax_Paw3 { get; set; }
        public double Tmax_Pqll { get; set; }
        public double Tmax_Pqll2 { get; set; }
        public double Tmax_Pqdl { get; set; }
        public double Tmax_Pqdl2 { get; set; }
        public double Tmax_PqUnformdl { get; set; }
        public double Tmax_PaC { get; set; }
        public double Tmax_Water { get; set; }

        public double Tult_Pqll { get; set; }
        public double Tult_Pqll2 { get; set; }

        public double TmaxCn_Pqll { get; set; }
        public double TmaxCn_Pqll2 { get; set; }
        public double TmaxCn_Pqdl { get; set; }
        public double TmaxCn_Pqdl2 { get; set; }
        public double TmaxCn_PqUnformdl { get; set; }
        public double TmaxCn_PaC { get; set; }
        public double TmaxCn_Water { get; set; }

        public List<List<double>> Tmax_Pai { get; set; }
        public List<List<double>> Tmax_Paw1i { get; set; }
        public List<List<double>> Tmax_Paw2i { get; set; }
        public List<List<double>> Tmax_Paw3i { get; set; }
        public List<List<double>> Tmax_Paslli { get; set; }
        public List<List<double>> Tmax_Pasll2i { get; set; }
        public List<List<double>> Tmax_Pasdli { get; set; }
        public List<List<double>> Tmax_Pasdl2i { get; set; }
        public List<List<double>> Tmax_PasUnformdli { get; set; }
        public List<List<double>> Tmax_PaCi { get; set; }
        public List<List<double>> Tmax_Wateri { get; set; }

        public List<List<double>> Tult_Paslli { get; set; }
        public List<List<double>> Tult_Pasll2i { get; set; }
        #endregion

        #endregion

        /// <summary>
        /// These external pressure and depth values are not set or saved in this class, so they
        /// default to 0.
        /// </summary>
        public double PaExt { get; set; }
        public double PacExt { get; set; }
        public double PqExt { get; set; }
        public double Pq2Ext { get; set; }
        public double PqdExt { get; set; }
        public double Pqd2Ext { get; set; }
        public double PqUniformExt { get; set; }
        public double DepthExternal { get; set; }

        public double FaceShear { get; set; }
        public double FRresisting { get; set; }
        public double FDriving { get; set; } // No longer used
        public double Tmd { get; set; } // No longer used

        public double Ka { get; set; }
        public double Pa { get; set; }
        public double Pas { get; set; }
        public double Pas2 { get; set; }
        public double Pasd { get; set; }
        /// <summary>
        /// Saved as its integer value under "Reintype". Loading casts the stored int back without a
        /// range check, so an unknown number becomes an undefined enum value and a missing key
        /// becomes (TReinTypes)0.
        /// </summary>
        public TReinTypes Reintype { get; set; }
        public ConnectionRec ConnRec { get; set; }
        public ShearRec ShearRec { get; set; }

        #region Wiring Lengths

        /// <summary>
        /// The section, normal-force and angle values below are not set by any constructor or
        /// persisted, so they start at 0.
        /// </summary>
        public double VertSection { get; set; }
        public double VertTop { get; set; }
        public double VertBottom { get; set; }
        public double VertCenter { get; set; }
        public double VertSectionInterm { get; set; }
        public double VertTopInterm { get; set; }
        public double VertBottomInterm { get; set; }
        public double VertCenterInterm { get; set; }

        public double Rho { get; set; }
        public double Normal { get; set; }
        public double NormalSliding { get; set; }
        public double NormalPullout { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this grid is an intermediate grid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is an intermediate geogrid; otherwise, <c>false</c>.
        /// </value>
        public bool Intermediate { get; set; }

        public double Sglobal { get; set; }
        public double Ji { get; set; }
        public double Jave { get; set; }
        public double Ff { get; set; }
        public double PHIfb { get; set; }
        public double PHIg { get; set; }
        public double PHIfs { get; set; }
        public double PHIc { get; set; }
        public double zb { get; set; }

        double ch { get; set; }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Reinforcing"/> class.
        /// </summary>
        public Reinforcing() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Reinforcing"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public Reinforcing(GridRec value)
        {
            // Only product values are taken from the GridRec. ConnRec, ShearRec, OFoS, SeisOFoS,
            // TAllow and the placement inputs are not set here and stay at their defaults until
            // assigned.
            GridId = value.GridId;
            GeogridKey = value.GeogridKey;
            Name = value.Name;
            Tult_M = value.Tult_M;
            RFcr = value.RFcr;
            RFd = value.RFd;
            RFid = value.RFid;
            Ltds = value.Ltds;
            Vendor = value.Vendor;
            CiIdx = value.CiIdx;
            CdIdx = value.CdIdx;
            Alpha = value.Alpha;
            // Rc starts at 1.0, the same value LoadObjectData uses when the "Rc" key is missing.
            Rc = 1.0;
            TStrain_2prcnt = value.TStrain_2prcnt;
        }

        /// <summary>
        /// Copies product and reduction values from reinforcing but takes connection and shear data
        /// from the arguments. ReinOrigin, Lngth, Sv and Reintype are not copied and keep their
        /// defaults.
        /// </summary>
        public Reinforcing(Reinforcing reinforcing, ConnectionRec connection, ShearRec shear)
        {
            GridId = reinforcing.GridId;
            GeogridKey = reinforcing.GeogridKey;
            Name = reinforcing.Name;
            Tult_M = reinforcing.Tult_M;
            RFcr = reinforcing.RFcr;
            RFd = reinforcing.RFd;
            RFid = reinforcing.RFid;
            RF_d = reinforcing.RF_d;
            RF_id = reinforcing.RF_id;
            CiIdx = reinforcing.CiIdx;
            CdIdx = reinforcing.CdIdx;
            Ci = reinforcing.Ci;
            Cd = reinforcing.Cd;
            Alpha = reinforcing.Alpha;

            Ltds = reinforcing.Ltds;
            TAllow = reinforcing.TAllow;

            // Each record is built through its own constructor from the argument, whereas the
            // single-argument copy constructor assigns the source's records directly.
            ConnRec = new ConnectionRec(connection);
            ShearRec = new ShearRec(shear);
            OFoS = new FactorsOfSafety(false);
            SeisOFoS = new FactorsOfSafety(true);
            Vendor = reinforcing.Vendor;
            Rc = reinforcing.Rc;
            TStrain_2prcnt = reinforcing.TStrain_2prcnt;
            Intermediate = reinforcing.Intermediate;
            IsOnBlockLayer = reinforcing.IsOnBlockLayer;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Reinforcing"/> class.
        /// </summary>
        /// <param name="reinforcing">The reinforcing.</param>
        public Reinforcing(Reinforcing reinforcing)
        {
            // A null source returns early, leaving every property at its default, with ConnRec,
            // ShearRec, OFoS and SeisOFoS null.
            if (reinforcing == null)
                return;
            GridId = reinforcing.GridId;
            GeogridKey = reinforcing.GeogridKey;
            Name = reinforcing.Name;
            Tult_M = reinforcing.Tult_M;
            RFcr = reinforcing.RFcr;
            RFd = reinforcing.RFd;
            RFid = reinforcing.RFid;
            CiIdx = reinforcing.CiIdx;
            CdIdx = reinforcing.CdIdx;
            RF_d = reinforcing.RF_d;
            RF_id = reinforcing.RF_id;
            Ci = reinforcing.Ci;
            Cd = reinforcing.Cd;
            Alpha = reinforcing.Alpha;

            Ltds = reinforcing.Ltds;
            TAllow = reinforcing.TAllow;

            // Connection and shear records are assigned straight from the source here, while the
            // three-argument constructor builds new ones from its arguments.
            ConnRec = reinforcing.ConnRec;
            ShearRec = reinforcing.ShearRec;
            // Unlike the three-argument constructor, placement and Reintype are carried over as
            // well.
            ReinOrigin = reinforcing.ReinOrigin;
            Lngth = reinforcing.Lngth;
            Sv = reinforcing.Sv;
            Reintype = reinforcing.Reintype;
            OFoS = new FactorsOfSafety(false);
            SeisOFoS = new FactorsOfSafety(true);
            Vendor = reinforcing.Vendor;
            Rc = reinforcing.Rc;
            TStrain_2prcnt = reinforcing.TStrain_2prcnt;
            Intermediate = reinforcing.Intermediate;
            IsOnBlockLayer = reinforcing.IsOnBlockLayer;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Reinforcing" /> class.
        /// </summary>
        /// <param name="reinforcing">The reinforcing.</param>
        public Reinforcing(Reinforcing reinforcing, Vendor newVendor)
        {
            // Unlike the copy constructor, a null source throws instead of returning.
            GridId = reinforcing.GridId;
            GeogridKey = reinforcing.GeogridKey;
            Name = reinforcing.Name;
            Tult_M = reinforcing.Tult_M;
            RFcr = reinforcing.RFcr;
            RFd = reinforcing.RFd;
            RFid = reinforcing.RFid;
            CiIdx = reinforcing.CiIdx;
            CdIdx = reinforcing.CdIdx;
            RF_d = reinforcing.RF_d;
            RF_id = reinforcing.RF_id;
            Ci = reinforcing.Ci;
            Cd = reinforcing.Cd;
            Alpha = reinforcing.Alpha;

            Ltds = reinforcing.Ltds;
            TAllow = reinforcing.TAllow;

            ConnRec = reinforcing.ConnRec;
            ShearRec = reinforcing.ShearRec;
            ReinOrigin = reinforcing.ReinOrigin;
            Lngth = reinforcing.Lngth;
            Sv = reinforcing.Sv;
            Reintype = reinforcing.Reintype;
            OFoS = new FactorsOfSafety(false);
            SeisOFoS = new FactorsOfSafety(true);
            // This is the only difference from the single-argument copy: Vendor comes from
            // newVendor instead of from the source.
            Vendor = newVendor;
            Rc = reinforcing.Rc;
            TStrain_2prcnt = reinforcing.TStrain_2prcnt;
            Intermediate = reinforcing.Intermediate;
            IsOnBlockLayer = reinforcing.IsOnBlockLayer;
        }
        public Reinforcing(cSaveItems items)
        {
            // With no explicit base call, GridRec's parameterless constructor runs first. A null
            // items then leaves everything at its defaults, because LoadObjectData returns early.
            LoadObjectData(items);
        }

        public override void LoadObjectData(cSaveItems items)
        {
            if (items == null)
                return;

            // GridRec's own fields load first. The lines below read only this class's keys, each
            // with a fallback used when the key is absent.
            base.LoadObjectData(items);

            ReinOrigin = items.GetValue("Origin", new PointF(0, 0));
            Lngth = items.GetValue("Length", 10.0);
            Sv = items.GetValue("Sv", 1.0);
            // Connection, shear, both factor-of-safety sets and Vendor are always replaced with
            // new objects built from their sub-groups, so any records held before the call are
            // discarded.
            ConnRec = new ConnectionRec(items.GetObjectItems("Connection"));
            ShearRec = new ShearRec(items.GetObjectItems("Shear"));
            Rc = items.GetValue("Rc", 1.0);
            RF_d = items.GetValue("RF_d", 1.0);
            RF_id = items.GetValue("RF_id", 1.0);
            // The keys "Ci_r" and "Cd_r" differ from the property names, and SaveObjectData writes
            // the same keys. Renaming either side would make stored values load as the 1.0 default
            // without any error.
            Ci = items.GetValue("Ci_r", 1.0);
            Cd = items.GetValue("Cd_r", 1.0);
            OFoS = new FactorsOfSafety(items.GetObjectItems("FoS"));
            SeisOFoS = new FactorsOfSafety(items.GetObjectItems("SeisFoS"));
            Vendor = new Vendor(items.GetObjectItems("Vendor"));
            Intermediate = items.GetValue("Intermediate", false);
            IsOnBlockLayer = items.GetValue("IsOnBlockLayer", false);
            Reintype = (TReinTypes)items.GetValue("Reintype", 0);
        }

        /// <summary>
        /// Requires ConnRec, ShearRec, OFoS and SeisOFoS to be set, because their SaveObjectData is
        /// called directly. Instances built from a GridRec, or from a null source, leave them null.
        /// </summary>
        public override void SaveObjectData(cSaveItems items)
        {
            if (items == null)
                return;

            // Base fields are written first, matching the order in which LoadObjectData reads
            // them.
            base.SaveObjectData(items);

            items.AddValue("Origin", ReinOrigin);
            items.AddValue("Length", Lngth);
            items.AddValue("Sv", Sv);
            // Each nested record writes into its own sub-group created by AddObject, under the
            // same name LoadObjectData passes to GetObjectItems.
            ConnRec.SaveObjectData(items.AddObject("Connection"));
            ShearRec.SaveObjectData(items.AddObject("Shear"));
            items.AddValue("RF_d", RF_d);
            items.AddValue("RF_id", RF_id);
            items.AddValue("Ci_r", Ci);
            items.AddValue("Cd_r", Cd);
            items.AddValue("Rc", Rc);
            OFoS.SaveObjectData(items.AddObject("FoS"));
            SeisOFoS.SaveObjectData(items.AddObject("SeisFoS"));
            items.AddValue("Intermediate", Intermediate);
            items.AddValue("IsOnBlockLayer", IsOnBlockLayer);
            // Stored as an int so LoadObjectData can read it with GetValue and cast it back.
            items.AddValue("Reintype", (int)Reintype);
        }
    }
}
