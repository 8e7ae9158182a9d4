/*
 * Holds one shear record: an ID, a revision date, a slope, three values kept in backing fields,
 * and links to a BlockRec and a GridRec. The three _M properties pass values through Util.kNm2
 * when set and Util.kNm2_psf when read. The copy constructors and the save/load pair move the
 * backing fields directly, so the stored and saved numbers are the converted ones. Save and load
 * go through cSaveItems under fixed key names, with BlkRec and GridRec nested as child objects.
 */
using System;

namespace AnalysisLibrary
{
    public class ShearRec
    {
        public DateTime RevisionDate { get; set; }
        public int ShearID { get; set; }
        public double Slope { get; set; }
        private double intercept_m;
        public double Intercept_M { get { return Util.kNm2_psf(intercept_m); } set { intercept_m = Util.kNm2(value); } }
        private double maxNormal_m;
        private double peakShearCapacity_m;
        public double PeakShearCapacity_M { get { return Util.kNm2_psf(peakShearCapacity_m); } set { peakShearCapacity_m = Util.kNm2(value); } }
        public double MaxNormal_M { get { return Util.kNm2_psf(maxNormal_m); } set { maxNormal_m = Util.kNm2(value); } }
        public BlockRec BlkRec { get; set; }
        public GridRec GridRec { get; set; }

        public ShearRec() { }
        /// <summary>
        /// BlkRec is assigned, not rebuilt, so both records share the same BlockRec.
        /// CopyToNewVendor is the path that builds a separate one.
        /// </summary>
        public ShearRec(ShearRec vrec)
        {
            RevisionDate = vrec.RevisionDate;
            ShearID = vrec.ShearID;
            Slope = vrec.Slope;
            intercept_m = vrec.intercept_m;
            maxNormal_m = vrec.maxNormal_m;
            peakShearCapacity_m = vrec.peakShearCapacity_m;
            GridRec = vrec.GridRec;
            BlkRec = vrec.BlkRec;
        }
        /// <summary>
        /// Takes the date, slope, backing values and block from vrec, and the grid from vgrid.
        /// </summary>
        public ShearRec(ShearRec vrec, GridRec vgrid)
        {
            RevisionDate = vrec.RevisionDate;
            Slope = vrec.Slope;
            intercept_m = vrec.intercept_m;
            maxNormal_m = vrec.maxNormal_m;
            peakShearCapacity_m = vrec.peakShearCapacity_m;
            GridRec = vgrid;
            BlkRec = vrec.BlkRec;
        }

        /// <summary>
        /// Same copy as above, except that the block comes from vblock and the grid from vrec.
        /// </summary>
        public ShearRec(ShearRec vrec, BlockRec vblock)
        {
            ShearID = vrec.ShearID;
            RevisionDate = vrec.RevisionDate;
            Slope = vrec.Slope;
            intercept_m = vrec.intercept_m;
            maxNormal_m = vrec.maxNormal_m;
            peakShearCapacity_m = vrec.peakShearCapacity_m;
            GridRec = vrec.GridRec;
            BlkRec = vblock;
        }


        /// <summary>
        /// vint and vmax go through the Intercept_M and MaxNormal_M setters, so they pass through
        /// Util.kNm2 on the way in. The peak capacity stays at 0 and the date is set to today.
        /// </summary>
        public ShearRec(int vID, double vslope, double vint, double vmax, GridRec vgrid, BlockRec vblock)
        {
            RevisionDate = DateTime.Today;
            ShearID = vID;
            Slope = vslope;
            Intercept_M = vint;
            MaxNormal_M = vmax;
            GridRec = vgrid;
            BlkRec = vblock;
        }


        public void Copy(ShearRec source)
        {

        }

        /// <summary>
        /// Reads each _M value through its getter and writes it through its setter, so each backing
        /// field ends up as kNm2(kNm2_psf(field)) of the source. BlkRec is rebuilt with the
        /// BlockRec copy constructor before Vendor is set, so the change lands on the new object
        /// and not on source.BlkRec.
        /// </summary>
        public void CopyToNewVendor(ShearRec source, Vendor vvendor)
        {
            RevisionDate = source.RevisionDate;
            ShearID = source.ShearID;
            Slope = source.Slope;
            Intercept_M = source.Intercept_M;
            MaxNormal_M = source.MaxNormal_M;
            PeakShearCapacity_M = source.PeakShearCapacity_M;
            GridRec = source.GridRec;
            BlkRec = new BlockRec(source.BlkRec);
            BlkRec.Vendor = vvendor;
        }

        public ShearRec(cSaveItems items)
        {
            LoadObjectData(items);
        }
        /// <summary>
        /// A null items leaves every field as it was. Missing or wrongly typed keys fall back to
        /// the defaults given here (today, 0, 0.0). The backing fields receive the stored numbers
        /// with no Util conversion, matching SaveObjectData.
        /// </summary>
        public void LoadObjectData(cSaveItems items)
        {
            if (items != null)
            {
                RevisionDate = items.GetValue("Modified", DateTime.Today);
                ShearID = items.GetValue("ShearID", 0);
                Slope = items.GetValue("Slope", 0.0);
                intercept_m = items.GetValue("Intercept_M", 0.0);
                maxNormal_m = items.GetValue("MaxNormal_M", 0.0);
                peakShearCapacity_m = items.GetValue("PeakShearCapacity_M", 0.0);
                // GetObjectItems gives null when the key is missing or is not an object entry, and
                // that null is passed straight to the BlockRec and GridRec constructors.
                BlkRec = new BlockRec(items.GetObjectItems("BlkRec"));
                GridRec = new GridRec(items.GetObjectItems("GridRec"));
            }
        }

        /// <summary>
        /// Writes the backing fields, not the _M properties, so the file holds the internal
        /// numbers. The key names must match those read in LoadObjectData.
        /// </summary>
        public void SaveObjectData(cSaveItems items)
        {
            // Any exception ends the save silently, and keys added before it stay in items. For
            // example, a failure inside BlkRec.SaveObjectData still leaves the six plain values
            // written.
            try
            {
                if (items != null)
                {
                    items.AddValue("Modified", RevisionDate);
                    items.AddValue("ShearID", ShearID);
                    items.AddValue("Slope", Slope);
                    items.AddValue("Intercept_M", intercept_m);
                    items.AddValue("MaxNormal_M", maxNormal_m);
                    items.AddValue("PeakShearCapacity_M", peakShearCapacity_m);
                    BlkRec.SaveObjectData(items.AddObject("BlkRec"));
                    GridRec.SaveObjectData(items.AddObject("GridRec"));
                }
            }
            catch (Exception e)
            { string str = e.ToString(); }
        }

    }
}
