using System;
using System.Linq;

namespace AnalysisLibrary
{
    /// <summary>
    /// Geogrid reinforcing record data set
    /// </summary>
    public class GridRec
    {
        /// <summary>
        /// The backing fields hold strengths in kN/m. The public properties convert them on each
        /// get and set.
        /// </summary>
        private string _name;
        private double _tultM;
        private double _ltds;
        private double _tAllow;
        private double _stAllow;

        /// <summary>
        /// Geogrid Revision Date
        /// </summary>
        public DateTime RevisionDate { get; set; }

        /// <summary>
        /// Geogrid Internal Identifier
        /// </summary>
        public int GridId { get; set; }         //INT * 4

        /// <summary>
        /// Geogrid Key
        /// </summary>
        public string GeogridKey { get; set; }

        /// <summary>
        /// Geogrid Name
        /// </summary>
        public string Name      //CHR * 20
        {
            get
            { return _name.TrimEnd(); }

            set
            {
                // Pads short names to 20 characters, then keeps the first 19. Longer names are cut
                // to 19. A null value throws.
                if (value.Length < 19)
                {
                    // Example: "Grid 40" (7 characters) is padded to 20 and cut to 19. The getter
                    // trims the trailing spaces, so it returns "Grid 40".
                    for (int a = value.Length; a < 20; a++)
                        value = value + " ";
                }

                // Trailing spaces a caller puts in are lost, because the getter always trims them.
                _name = value.Substring(0, 19);
            }
        }

        /// <summary>
        /// Ultimate Tensile Strength
        /// </summary>
        public double Tult_M        //REAL * 4 units
        {
            // The getter converts from the stored kN/m and the setter converts back. Reading and
            // then writing the same value should round-trip.
            get { return Util.kNm_ppf(_tultM); }
            set { _tultM = Util.kNm(value); }
        }

        /// <summary>
        /// Reserved
        /// </summary>
        public double RFcr { get; set; }             //REAL * 4

        /// <summary>
        /// Reinforcing - pulling
        /// </summary>
        public double RFcncr { get; set; }              //REAL*4

        /// <summary>
        /// Reserved
        /// </summary>
        public double[] RFd { get; set; } = new double[2];                //REAL * (2*4)

        /// <summary>
        /// Reinforcing - pulling soil strain
        /// </summary>
        public double[] RFid { get; set; } = new double[3];               //Real *(3*4)

        /// <summary>
        /// Vendor
        /// </summary>
        public Vendor Vendor { get; set; }

        /// <summary>
        /// Long Term Design Strength
        /// </summary>
        public double Ltds      //REAL*4
        {
            get { return Util.kNm_ppf(_ltds); }
            set { _ltds = Util.kNm(value); }
        }

        /// <summary>
        /// Allowable T
        /// </summary>
        public double TAllow        //REAL*4
        {
            get { return Util.kNm_ppf(_tAllow); }
            set { _tAllow = Util.kNm(value); }
        }

        /// <summary>
        /// Satisfy T
        /// </summary>
        public double STAllow       //REAL*4
        {
            get { return Util.kNm_ppf(_stAllow); }
            set { _stAllow = Util.kNm(value); }
        }

        /// <summary>
        /// Connection creep factor
        /// </summary>
        public double ConnCreep { get; set; }        //REAL *4

        /// <summary>
        /// Pull Out coefficient of interaction
        /// </summary>
        public double Alpha {get; set;}

        /// <summary>
        /// Coefficient of interaction
        /// </summary>
        public double[] CiIdx { get; set; } = new double[4];            //REAL * (4*4)

        /// <summary>
        /// Coefficient of interaction
        /// </summary>
        public double[] CdIdx { get; set; } = new double[4];            //REAL * (4*4)

        public double TLot { get; set; }            //dsn v0.6 compatibility for Reinforced walls LOT

        public double TStrain_2prcnt { get; set; }  //SRW dsn compatibility for TStrain @ 2%

        /// <summary>
        /// Initialize a new instance of the <see cref="GridRec"/> class.
        /// </summary>
        public GridRec()
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="GridRec"/> class.
        /// </summary>
        /// <param name="data"></param>
        public GridRec(GridRec data)
        {
            // Ltds, TAllow and STAllow are copied as raw kN/m fields, so they go through no conversion.
            RevisionDate = data.RevisionDate;
            GridId = data.GridId;
            GeogridKey = data.GeogridKey;
            Name = data.Name;
            Tult_M = data.Tult_M;     //kN/m/m
            RFcr = data.RFcr;
            // The RFd array is cloned from the source. The other arrays are copied
            // element by element into this record's own arrays.
            RFd = (double[])data.RFd?.Clone();
            RFid[0] = data.RFid[0];
            RFid[1] = data.RFid[1];
            RFid[2] = data.RFid[2];
            CiIdx[0] = data.CiIdx[0];
            CiIdx[1] = data.CiIdx[1];
            CiIdx[2] = data.CiIdx[2];
            CiIdx[3] = data.CiIdx[3];
            CdIdx[0] = data.CdIdx[0];
            CdIdx[1] = data.CdIdx[1];
            CdIdx[2] = data.CdIdx[2];
            CdIdx[3] = data.CdIdx[3];
            Alpha = data.Alpha;
            this.Vendor = data.Vendor;
            ConnCreep = data.ConnCreep;
            TLot = data.TLot;
            TStrain_2prcnt = data.TStrain_2prcnt;
            _ltds = data._ltds;         //kN/m
            _tAllow = data._tAllow;     //kN/m
            _stAllow = data._stAllow;   //kN/m
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="GridRec"/> class.
        /// </summary>
        /// <param name="vid">Grid Sequence Id</param>
        /// <param name="_name">Grid Name</param>
        /// <param name="_tult">Ult Tensile Strength</param>
        /// <param name="_rfcr">Reduction Factor Creep</param>
        /// <param name="_rfd_NCMA">Reduction Factor NCMA Code</param>
        /// <param name="_rfd_AASHTO">Reduction Factor AASSHTO</param>
        /// <param name="_rfid_silt">Reduction Factor for Silty Soils</param>
        /// <param name="_rfid_sand" >Reduction Factor for Sandy soils</param>
        /// <param name="_rfid_gravel">Reduction Factor for Gravel Soils</param>
        /// <param name="_ci0">Decay Coefficient Ci[0]</param>
        /// <param name="_ci1">Decay Coefficient Ci[1]</param>
        /// <param name="_ci2">Decay Coefficient Ci[2]</param>
        /// <param name="_ci3">Decay Coefficient Ci[3]</param>
        /// <param name="_cd0">Adherence Coefficient Cd[0]</param>
        /// <param name="_cd1">Adherence Coefficient Cd[1]</param>
        /// <param name="_cd2">Adherence Coefficient Cd[2]</param>
        /// <param name="_cd3">Adherence Coefficient Cd[3]</param>
        /// <param name="_alpha">Alpha Pull Out Coefficient</param>
        /// <param name="_vendor">Vendor</param>
        /// <param name="_connCreep">Connection Creep</param>
        public GridRec(int vid, string _name, double _tult, double _rfcr, double _rfd_NCMA, double _rfd_AASHTO, double _rfid_silt, double _rfid_sand, double _rfid_gravel, double _ci0, double _ci1, double _ci2, double _ci3, double _cd0, double _cd1, double _cd2, double _cd3, double _alpha, Vendor _vendor, double _connCreep, double lot, double _tstrain_2prcnt)
        {
            // A new record is stamped with today's date and an empty key. GridId comes from the
            // caller.
            RevisionDate = DateTime.Today;
            GridId = vid;
            GeogridKey = "";
            Name = _name;
            Tult_M = _tult;
            RFcr = _rfcr;
            RFd[0] = _rfd_NCMA;
            RFd[1] = _rfd_AASHTO;
            RFid[0] = _rfid_silt;
            RFid[1] = _rfid_sand;
            RFid[2] = _rfid_gravel;
            CiIdx[0] = _ci0;
            CiIdx[1] = _ci1;
            CiIdx[2] = _ci2;
            CiIdx[3] = _ci3;
            CdIdx[0] = _cd0;
            CdIdx[1] = _cd1;
            CdIdx[2] = _cd2;
            CdIdx[3] = _cd3;
            this.Vendor = _vendor;
            Alpha = _alpha;
            TLot = lot;
            ConnCreep = _connCreep;
            TStrain_2prcnt = _tstrain_2prcnt;
        }

        /// <summary>
        /// Copy assignment
        /// </summary>
        /// <param name="source">Source object to set equal to this one.</param>
        public void Copy(GridRec source)
        {
            // GridId, GeogridKey and Vendor are not copied, so the target keeps its own identity
            // and vendor.
            RevisionDate = source.RevisionDate;
            Name = source.Name;
            Tult_M = source.Tult_M;     //kN/m/m 
            RFcr = source.RFcr;
            RFd[0] = source.RFd[0];
            RFd[1] = source.RFd[1];
            RFid[0] = source.RFid[0];
            RFid[1] = source.RFid[1];
            RFid[2] = source.RFid[2];
            CiIdx[0] = source.CiIdx[0];
            CiIdx[1] = source.CiIdx[1];
            CiIdx[2] = source.CiIdx[2];
            CiIdx[3] = source.CiIdx[3];
            CdIdx[0] = source.CdIdx[0];
            CdIdx[1] = source.CdIdx[1];
            CdIdx[2] = source.CdIdx[2];
            CdIdx[3] = source.CdIdx[3];
            // Ltds passes through the property conversion both ways. The two lines below copy raw
            // kN/m fields, so those values go through no conversion.
            Ltds = source.Ltds;     //kN/m
            // STAllow is copied here but is never saved or loaded.
            _tAllow = source._tAllow;    //kN/m
            _stAllow = source._stAllow;    //kN/m
            ConnCreep = source.ConnCreep;
            Alpha = source.Alpha;
            TLot = source.TLot;
            TStrain_2prcnt = source.TStrain_2prcnt;
      
        }

        /// <summary>
        /// Load data from save items
        /// </summary>
        /// <param name="items"></param>
        public GridRec(cSaveItems items)
        {
            LoadObjectData(items);
        }

        /// <summary>
        /// Loads object data.
        /// </summary>
        /// <param name="items"></param>
        public virtual void LoadObjectData(cSaveItems items)
        {
            // With null items the record keeps its current values.
            if (items == null) return;

            RevisionDate = items.GetValue("Modified", DateTime.Today);
            GridId = items.GetValue("GridID", 0);
            GeogridKey = items.GetValue("GeogridKey", "");
            Name = items.GetValue("Name", "");
            // The file holds the raw kN/m fields, so no unit conversion is applied on load.
            _tultM = items.GetValue("Tult_M", 0.0);
            RFcr = items.GetValue("RFcr", 0.0);
            // Arrays from the file replace the defaults. Their lengths come from the file, not
            // from the sizes allocated above.
            RFd = items.GetValue("RFd", new double[2]);
            RFid = items.GetValue("RFid", new double[3]);
            CiIdx = items.GetValue("Ci", new double[4]);
            CdIdx = items.GetValue("Cd", new double[4]);
            ConnCreep = items.GetValue("ConnCr", 0.0);
            Alpha = items.GetValue("Alpha", 0.0);
            // A missing LTDS, TAllow, TLot or TStrain_2prcnt defaults to 1.0, not 0.
            _ltds = items.GetValue("LTDS", 1.0);
            _tAllow = items.GetValue("TAllow", 1.0);
            // A new Vendor is always built from the stored sub-items.
            this.Vendor = new Vendor(items.GetObjectItems("Vendor"));
            TLot = items.GetValue("TLot", 1.0);
            TStrain_2prcnt = items.GetValue("TStrain_2prcnt", 1.0);
         }

        /// <summary>
        /// Saves object data.
        /// </summary>
        /// <param name="items"></param>
        public virtual void SaveObjectData(cSaveItems items)
        {
            // The keys must match those read in LoadObjectData.
            if (items == null) return;

            items.AddValue("Modified", RevisionDate);
            items.AddValue("GridID", GridId);
            items.AddValue("GeogridKey", GeogridKey);
            items.AddValue("Name", Name);
            // Stores the raw kN/m field, mirroring the load.
            items.AddValue("Tult_M", _tultM);
            items.AddValue("RFcr", RFcr);
            items.AddValue("RFd", RFd);
            items.AddValue("RFid", RFid);
            items.AddValue("Ci", CiIdx);
            items.AddValue("Cd", CdIdx);
            items.AddValue("ConnCr", ConnCreep);
            items.AddValue("LTDS", _ltds);
            items.AddValue("TAllow", _tAllow);
            items.AddValue("Alpha", Alpha);
            this.Vendor.SaveObjectData(items.AddObject("Vendor"));
            items.AddValue("TLot", TLot);
            items.AddValue("TStrain_2prcnt", TStrain_2prcnt);
        }
    }
}
