/*
 * Holds one connection record. It has two slope and intercept pairs with a break value, a maximum
 * normal value, creep and rupture settings, a lot value, and links to a block record and a grid
 * record. The four _M properties convert on every access: the setter stores Util.kNm of the value
 * and the getter returns Util.kNm_ppf of the field. Copy, LoadObjectData and SaveObjectData move
 * the backing fields directly, with no conversion. Constructors build a record from raw values,
 * copy another record (optionally swapping its grid or block), or load from cSaveItems.
 */
using System;

namespace AnalysisLibrary
{
	public class ConnectionRec
	{
		public DateTime RevisionDate { get; set; }
		public int ID { get; set; }

		public double PeakSlope1 { get; set; }
		/// <summary>
		/// Holds the value after Util.kNm. Assigning property to property, as the copy constructors
		/// do, passes through both conversions, while Copy and the load and save methods use this
		/// field as stored.
		/// </summary>
		private double peakIntercept1_M;
		public double PeakIntercept1_M
		{
			get { return Util.kNm_ppf(peakIntercept1_M); }
			set { peakIntercept1_M = Util.kNm(value); }
		}

		private double peakBreak_M;
		public double PeakBreak_M
		{
			get { return Util.kNm_ppf(peakBreak_M); }
			set { peakBreak_M = Util.kNm(value); }
		}

		public double PeakSlope2 { get; set; }
		private double peakIntercept2_M;
		public double PeakIntercept2_M
		{
			get { return Util.kNm_ppf(peakIntercept2_M); }
			set { peakIntercept2_M = Util.kNm(value); }
		}

		private double maxNormal_M;
		public double MaxNormal_M
		{
			get { return Util.kNm_ppf(maxNormal_M); }
			set { maxNormal_M = Util.kNm(value); }
		}

		public BlockRec BlkRec { get; set; }

		public GridRec GridRec { get; set; }
		public double TLot { get; set; }
		public double ConnCreep { get; set; }
		public bool RuptureConn { get; set; }

		public ConnectionRec()
		{
		}

		/// <summary>
		/// Copies every value and assigns the source's GridRec and BlkRec as they are.
		/// </summary>
		public ConnectionRec(ConnectionRec vdata)
		{
			this.ID = vdata.ID;
			this.RevisionDate = vdata.RevisionDate;
			this.PeakSlope1 = vdata.PeakSlope1;
			this.PeakIntercept1_M = vdata.PeakIntercept1_M;
			this.PeakBreak_M = vdata.PeakBreak_M;
			this.PeakSlope2 = vdata.PeakSlope2;
			this.PeakIntercept2_M = vdata.PeakIntercept2_M;
			this.MaxNormal_M = vdata.MaxNormal_M;
			this.RuptureConn = vdata.RuptureConn;
			this.ConnCreep = vdata.ConnCreep;
			this.GridRec = vdata.GridRec;
			this.BlkRec = vdata.BlkRec;
			this.TLot = vdata.TLot;
		}

		/// <summary>
		/// Like the copy constructor, but takes the grid record from vgrid instead of the source.
		/// </summary>
		public ConnectionRec(ConnectionRec vdata, GridRec vgrid)
		{
			this.ID = vdata.ID;
			this.RevisionDate = vdata.RevisionDate;
			this.PeakSlope1 = vdata.PeakSlope1;
			this.PeakIntercept1_M = vdata.PeakIntercept1_M;
			this.PeakBreak_M = vdata.PeakBreak_M;
			this.PeakSlope2 = vdata.PeakSlope2;
			this.PeakIntercept2_M = vdata.PeakIntercept2_M;
			this.MaxNormal_M = vdata.MaxNormal_M;
			this.RuptureConn = vdata.RuptureConn;
			this.ConnCreep = vdata.ConnCreep;
			this.GridRec = vgrid;
			this.BlkRec = vdata.BlkRec;
			this.TLot = vdata.TLot;
		}

		/// <summary>
		/// Like the copy constructor, but takes the block record from vblock instead of the source.
		/// </summary>
		public ConnectionRec(ConnectionRec vdata, BlockRec vblock)
		{
			this.ID = vdata.ID;
			this.RevisionDate = vdata.RevisionDate;
			this.PeakSlope1 = vdata.PeakSlope1;
			this.PeakIntercept1_M = vdata.PeakIntercept1_M;
			this.PeakBreak_M = vdata.PeakBreak_M;
			this.PeakSlope2 = vdata.PeakSlope2;
			this.PeakIntercept2_M = vdata.PeakIntercept2_M;
			this.MaxNormal_M = vdata.MaxNormal_M;
			this.RuptureConn = vdata.RuptureConn;
			this.ConnCreep = vdata.ConnCreep;
			this.GridRec = vdata.GridRec;
			this.BlkRec = vblock;
			this.TLot = vdata.TLot;
		}

		// Constructor used for Database method of retreiving a connection Record
		public ConnectionRec(int _id, double _pkslope, double _pkint, double _pkbrk, double _pkslope2, double _pkint2, double _maxnorm, double _tlot)
		{
			this.ID = _id;
			// Stamps today's date. RuptureConn stays false, ConnCreep stays 0, and no block or
			// grid record is set.
			this.RevisionDate = DateTime.Today;

			this.PeakSlope1 = _pkslope;
			// enter pkint in kN: load and stored in english units
			this.PeakIntercept1_M = _pkint;
			this.PeakBreak_M = _pkbrk;
			this.PeakSlope2 = _pkslope2;
			this.PeakIntercept2_M = _pkint2;
			this.MaxNormal_M = _maxnorm;
			this.TLot = _tlot;

		}

		// Second Constructor, used in the Old file access method of retreiving
		// a connection
		public ConnectionRec(int _connid, double _pkslope, double _pkint, double _pkbrk, double _pkslope2,
			double _pkint2, double _maxnorm,
			bool _rupconn, double _conncr, BlockRec vblk, GridRec vgrid, double _tlot)
		{
			// Also stamps today's date instead of taking one from the caller.
			this.RevisionDate = DateTime.Today;

			this.ID = _connid;
			this.PeakSlope1 = _pkslope;
			this.PeakIntercept1_M = _pkint;
			this.PeakBreak_M = _pkbrk;
			this.PeakSlope2 = _pkslope2;
			this.PeakIntercept2_M = _pkint2;
			this.MaxNormal_M = _maxnorm;
			this.RuptureConn = _rupconn;
			this.ConnCreep = _conncr;
			this.GridRec = vgrid;
			this.BlkRec = vblk;
			this.TLot = _tlot;
		}

		/// <summary>
		/// Copies backing fields without conversion. GridRec and BlkRec are filled through their
		/// own Copy methods, so both must already be set on this instance.
		/// </summary>
		public void Copy(ConnectionRec source)
		{
			this.RevisionDate = source.RevisionDate;
			this.ID = source.ID;
			this.PeakSlope1 = source.PeakSlope1;
			this.peakIntercept1_M = source.peakIntercept1_M;
			this.peakBreak_M = source.peakBreak_M;
			this.PeakSlope2 = source.PeakSlope2;
			this.peakIntercept2_M = source.peakIntercept2_M;
			this.maxNormal_M = source.maxNormal_M;
			this.RuptureConn = source.RuptureConn;
			this.ConnCreep = source.ConnCreep;
			this.GridRec.Copy(source.GridRec);
			this.BlkRec.Copy(source.BlkRec);
			this.TLot = source.TLot;
		}

		/// <summary>
		/// Builds a new BlockRec from the source's block and gives it the new vendor, so the
		/// source's block keeps its own vendor; GridRec is assigned as is.
		/// </summary>
		public void CopyToNewVendor(ConnectionRec source, Vendor vvendor)
		{
			this.RevisionDate = source.RevisionDate;
			this.ID = source.ID;
			this.PeakSlope1 = source.PeakSlope1;
			this.PeakIntercept1_M = source.PeakIntercept1_M;
			this.PeakBreak_M = source.PeakBreak_M;
			this.PeakSlope2 = source.PeakSlope2;
			this.PeakIntercept2_M = source.PeakIntercept2_M;
			this.MaxNormal_M = source.MaxNormal_M;
			this.RuptureConn = source.RuptureConn;
			this.ConnCreep = source.ConnCreep;
			this.GridRec = source.GridRec;
			this.BlkRec = new BlockRec(source.BlkRec);
			this.BlkRec.Vendor = vvendor;
			this.TLot = source.TLot;
		}

		public ConnectionRec(cSaveItems items)
		{
			this.LoadObjectData(items);
		}

		public void LoadObjectData(cSaveItems items)
		{
			if (items != null)
			{
				// Missing keys fall back to today's date, zero values, ConnCr 1.0 and TLot −1.0.
				this.RevisionDate = items.GetValue("Modified", DateTime.Today);
				this.ID = items.GetValue("ConnID", 0);
				this.PeakSlope1 = items.GetValue("PeakSlope1", 0.0);
				// Stored numbers go straight into the backing fields, matching what SaveObjectData
				// writes, so a save and load round trip applies no conversion.
				this.peakIntercept1_M = items.GetValue("PeakIntercept1", 0.0);
				this.peakBreak_M = items.GetValue("PeakBreak", 0.0);
				this.PeakSlope2 = items.GetValue("PeakSlope2", 0.0);
				this.peakIntercept2_M = items.GetValue("PeakIntercept2", 0.0);
				this.maxNormal_M = items.GetValue("MaxNormal", 0.0);
				this.RuptureConn = items.GetValue("RupConn", false);
				this.ConnCreep = items.GetValue("ConnCr", 1.0);
				this.TLot = items.GetValue("TLot", -1.0);
				// The block and grid records load from their own nested object entries.
				this.BlkRec = new BlockRec(items.GetObjectItems("BlkRec"));
				this.GridRec = new GridRec(items.GetObjectItems("GridRec"));
			}
		}

		public void SaveObjectData(cSaveItems items)
		{
			if (items != null)
			{
				// Any exception while saving sets GlobalVar.ConnectionNotSaved; values already
				// added stay in items.
				try
				{
					items.AddValue("Modified", this.RevisionDate);
					items.AddValue("ConnID", this.ID);
					items.AddValue("PeakSlope1", this.PeakSlope1);
					items.AddValue("PeakIntercept1", this.peakIntercept1_M);
					items.AddValue("PeakBreak", this.peakBreak_M);
					items.AddValue("PeakSlope2", this.PeakSlope2);
					items.AddValue("PeakIntercept2", this.peakIntercept2_M);
					items.AddValue("MaxNormal", this.maxNormal_M);
					items.AddValue("RupConn", this.RuptureConn);
					items.AddValue("ConnCr", this.ConnCreep);
					items.AddValue("TLot", this.TLot);
					this.BlkRec.SaveObjectData(items.AddObject("BlkRec"));
					this.GridRec.SaveObjectData(items.AddObject("GridRec"));
				}
				catch
				{
					GlobalVar.ConnectionNotSaved = true;
				}
			}
		}
	}
}
