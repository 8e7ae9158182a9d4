/*
 * Keeps sets of float factors, one array per load or resistance kind named in the field comments,
 * and moves them between instances and a cSaveItems store. The copy constructor and Copy write
 * values element by element, over fixed counts of 5 or 3, into arrays the target already owns.
 * LoadObjectData instead replaces each array with the one GetValue returns. SaveObjectData and
 * LoadObjectData pair up on string keys. LoadFactorsStiffness adds five arrays and calls the base
 * version of each operation before handling its own.
 */
namespace AnalysisLibrary
{
    /// <summary>
    /// Each property is its own float array, sized by its initializer. The copy paths index these
    /// arrays with fixed counts, so if one is replaced by a shorter array, a later copy throws
    /// IndexOutOfRangeException.
    /// </summary>
    public class LoadFactors
    {
        public float[] GdDc { get; set; } = new float[5]; // dead load cyclic
        public float[] GdEh { get; set; } = new float[5]; // Earth Pressure (Horizontal)
        public float[] GdEv { get; set; } = new float[5]; // Earth Pressure (Vertical)
        public float[] GdEs { get; set; } = new float[6]; // Surcharge(Earth Pressure)
        public float[] GdEl { get; set; } = new float[5]; // Liquid Pressure
        public float[] GdLl { get; set; } = new float[6]; // Live load without impact
        public float[] GdLs { get; set; } = new float[5]; // Surcharge(Live load)
        public float[] GdPl { get; set; } = new float[5]; // Pore pressure
        public float[] GdEVcn { get; set; } = new float[5]; // Combination of earth + live + surcharge (Vertical)

        public float[] RfBr { get; set; } = new float[3]; //Base Resistance
        public float[] RfSl { get; set; } = new float[3]; //Connection Shear Resistence
        public float[] RfSlRein { get; set; } = new float[3]; //Connection Shear Resistence
        public float[] RfTen { get; set; } = new float[3]; //Connection Tensile Resistence
        public float[] RfPo { get; set; } = new float[3]; //Connection Pullout Resistence
        public float[] RfOt { get; set; } = new float[5]; //Lateral Overturning Stability
        public float[] RfGbr { get; set; } = new float[3]; //Base resistance against sliding for granular soil 
        public float[] RfGsl { get; set; } = new float[3]; //Inter-block shear bond strength
        public float[] RfGCipSl { get; set; } = new float[3]; //Connection Shear Resistence
        public float[] RfGssSl { get; set; } = new float[3]; //Connection Shear Resistence
        public float[] RfPs { get; set; } = new float[4]; // load Rotation Stability

        /// <summary>
        /// Every array keeps its initializer size with all elements zero. Several of these differ
        /// from the all-1.0 arrays that LoadObjectData passes to GetValue for the same fields.
        /// </summary>
        public LoadFactors()
        {

        }

        /// <summary>
        /// A null source returns at once and leaves every array zeroed. Values are copied into this
        /// instance's own newly created arrays, so the two objects share no array and later edits
        /// to one do not show in the other. Each loop reads the source at a fixed count, so a
        /// source array shorter than that count throws.
        /// </summary>
        public LoadFactors(LoadFactors factors)
        {
            if (factors == null)
                return;
            for (int iCount = 0; iCount < 5; iCount++)
                GdDc[iCount] = factors.GdDc[iCount];

            for (int iCount = 0; iCount < 5; iCount++)
                GdEh[iCount] = factors.GdEh[iCount];

            for (int iCount = 0; iCount < 5; iCount++)
                GdEv[iCount] = factors.GdEv[iCount];

            for (int iCount = 0; iCount < 5; iCount++)
                GdEVcn[iCount] = factors.GdEVcn[iCount];

            for (int iCount = 0; iCount < 5; iCount++)
                GdEs[iCount] = factors.GdEs[iCount];

            for (int iCount = 0; iCount < 5; iCount++)
                GdEl[iCount] = factors.GdEl[iCount];

            for (int iCount = 0; iCount < 5; iCount++)
                GdLl[iCount] = factors.GdLl[iCount];

            for (int iCount = 0; iCount < 5; iCount++)
                GdLs[iCount] = factors.GdLs[iCount];

            for (int iCount = 0; iCount < 5; iCount++)
                GdPl[iCount] = factors.GdPl[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfBr[iCount] = factors.RfBr[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfSl[iCount] = factors.RfSl[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfSlRein[iCount] = factors.RfSlRein[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfTen[iCount] = factors.RfTen[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfPo[iCount] = factors.RfPo[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfOt[iCount] = factors.RfOt[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfGbr[iCount] = factors.RfGbr[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfGsl[iCount] = factors.RfGsl[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfGCipSl[iCount] = factors.RfGCipSl[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfGssSl[iCount] = factors.RfGssSl[iCount];
            for (int iCount = 0; iCount < 3; iCount++)
                RfPs[iCount] = factors.RfPs[iCount];

        }

        /// <summary>
        /// Unlike the copy constructor, this has no null check, so a null argument throws
        /// NullReferenceException. It writes into the arrays this instance already holds, and both
        /// the source and target arrays must have at least as many elements as each loop's count.
        /// LoadFactorsStiffness.Copy overloads this method rather than overriding it, so a call
        /// through a LoadFactors-typed reference runs only this method and leaves the extra arrays
        /// untouched.
        /// </summary>
        public virtual void Copy(LoadFactors factors)
        {
            for (int iCount = 0; iCount < 5; iCount++)
                GdDc[iCount] = factors.GdDc[iCount];

            for (int iCount = 0; iCount < 5; iCount++)
                GdEh[iCount] = factors.GdEh[iCount];

            for (int iCount = 0; iCount < 5; iCount++)
                GdEv[iCount] = factors.GdEv[iCount];

            for (int iCount = 0; iCount < 5; iCount++)
                GdEVcn[iCount] = factors.GdEVcn[iCount];

            for (int iCount = 0; iCount < 5; iCount++)
                GdEs[iCount] = factors.GdEs[iCount];

            for (int iCount = 0; iCount < 5; iCount++)
                GdEl[iCount] = factors.GdEl[iCount];

            for (int iCount = 0; iCount < 5; iCount++)
                GdLl[iCount] = factors.GdLl[iCount];

            for (int iCount = 0; iCount < 5; iCount++)
                GdLs[iCount] = factors.GdLs[iCount];

            for (int iCount = 0; iCount < 5; iCount++)
                GdPl[iCount] = factors.GdPl[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfBr[iCount] = factors.RfBr[iCount];
            RfBr[1] = factors.RfBr[1];
            RfBr[2] = factors.RfBr[2];

            for (int iCount = 0; iCount < 3; iCount++)
                RfSl[iCount] = factors.RfSl[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfSlRein[iCount] = factors.RfSlRein[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfTen[iCount] = factors.RfTen[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfPo[iCount] = factors.RfPo[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfOt[iCount] = factors.RfOt[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfGbr[iCount] = factors.RfGbr[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfGsl[iCount] = factors.RfGsl[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfGCipSl[iCount] = factors.RfGCipSl[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfGssSl[iCount] = factors.RfGssSl[iCount];
            for (int iCount = 0; iCount < 3; iCount++)
                RfPs[iCount] = factors.RfPs[iCount];

        }

        /// <summary>
        /// Calls the virtual LoadObjectData from the constructor. A null store leaves the zeroed
        /// initializer arrays in place.
        /// </summary>
        public LoadFactors(cSaveItems items)
        {
            LoadObjectData(items);
        }

        /// <summary>
        /// Each property is pointed at the array GetValue returns instead of being filled in place,
        /// so a reference taken earlier to an old array no longer follows this object. The second
        /// argument is all 1.0 for GdDc, GdEh, GdEv, GdEs, GdLl, RfGbr, RfGsl, RfGssSl, RfPs and
        /// RfGCipSl, and all zero for the other arrays.
        /// </summary>
        public virtual void LoadObjectData(cSaveItems items)
        {

            // Returning here before any assignment keeps the current arrays unchanged.
            if (items == null)

                return;

            GdDc = items.GetValue("GD_dc", new[] { 1.0f, 1.0f, 1.0f, 1.0f, 1.0f });
            GdEh = items.GetValue("GD_eh", new[] { 1.0f, 1.0f, 1.0f, 1.0f, 1.0f });
            GdEv = items.GetValue("GD_ev", new[] { 1.0f, 1.0f, 1.0f, 1.0f, 1.0f });
            GdEs = items.GetValue("GD_es", new[] { 1.0f, 1.0f, 1.0f, 1.0f, 1.0f });
            GdLl = items.GetValue("GD_ll", new[] { 1.0f, 1.0f, 1.0f, 1.0f, 1.0f });
            GdEl = items.GetValue("GD_el", new float[5]);
            GdLs = items.GetValue("GD_ls", new float[5]);
            GdPl = items.GetValue("GD_pl", new float[5]);
            GdEVcn = items.GetValue("GD_evcn", new float[5]);
            RfBr = items.GetValue("RF_br", new float[3]);
            RfSl = items.GetValue("RF_sl", new float[3]);
            RfSlRein = items.GetValue("RF_slrein", new float[3]);
            RfTen = items.GetValue("RF_ten", new float[3]);
            RfPo = items.GetValue("RF_po", new float[3]);
            RfOt = items.GetValue("RF_ot", new float[3]);
            RfGbr = items.GetValue("RF_gbr", new[] { 1.0f, 1.0f, 1.0f });
            RfGsl = items.GetValue("RF_gsl", new[] { 1.0f, 1.0f, 1.0f });
            RfGssSl = items.GetValue("RF_gsssl", new[] { 1.0f, 1.0f, 1.0f });
            RfPs = items.GetValue("RF_ps", new[] { 1.0f, 1.0f, 1.0f });
            RfGCipSl = items.GetValue("RF_gcipsl", new[] { 1.0f, 1.0f, 1.0f });
        }
        /// <summary>
        /// Writes each base array under the same key string that LoadObjectData reads. Renaming a
        /// key in only one of the two methods breaks the round trip. A null store writes nothing.
        /// </summary>
        public virtual void SaveObjectData(cSaveItems items)
        {
            if (items == null)
                return;
            items.AddValue("GD_dc", GdDc);
            items.AddValue("GD_eh", GdEh);
            items.AddValue("GD_ev", GdEv);
            items.AddValue("GD_es", GdEs);
            items.AddValue("GD_ll", GdLl);
            items.AddValue("GD_el", GdEl);
            items.AddValue("GD_ls", GdLs);
            items.AddValue("GD_pl", GdPl);
            items.AddValue("GD_evcn", GdEVcn);
            items.AddValue("RF_br", RfBr);
            items.AddValue("RF_sl", RfSl);
            items.AddValue("RF_slrein", RfSlRein);
            items.AddValue("RF_gbr", RfGbr);
            items.AddValue("RF_gsl", RfGsl);
            items.AddValue("RF_gcipsl", RfGCipSl);
            items.AddValue("RF_gsssl", RfGssSl);
            items.AddValue("RF_ps", RfPs);
            items.AddValue("RF_ten", RfTen);
            items.AddValue("RF_po", RfPo);
            items.AddValue("RF_ot", RfOt);
        }

    }

    /// <summary>
    /// Adds five arrays to the base set. In the copy constructor, Copy, LoadObjectData and
    /// SaveObjectData, the base version runs first and the extra arrays are handled after it.
    /// </summary>
    public class LoadFactorsStiffness : LoadFactors
    {
        public float[] GdSf { get; set; } = new float[5]; //Soil stiffness
        public float[] RfRr { get; set; } = new float[3]; //Roof pull resistance
        public float[] RfCr { get; set; } = new float[3]; //Combined pull resistance
        public float[] RfSf { get; set; } = new float[3]; //Second facing resistance
        public float[] GdEvCon { get; set; } = new float[5];

        /// <summary>
        /// The base constructor copies the inherited arrays first. If the source is null, the
        /// method then returns with the five extra arrays still zeroed.
        /// </summary>
        public LoadFactorsStiffness(LoadFactorsStiffness factorsStiffness)

            : base(factorsStiffness)
        {
            if (factorsStiffness == null)
                return;
            for (int iCount = 0; iCount < 5; iCount++)
                GdSf[iCount] = factorsStiffness.GdSf[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfRr[iCount] = factorsStiffness.RfRr[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfCr[iCount] = factorsStiffness.RfCr[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfSf[iCount] = factorsStiffness.RfSf[iCount];
            //GD_ev_con
            for (int iCount = 0; iCount < 5; iCount++)
                GdEvCon[iCount] = factorsStiffness.GdEvCon[iCount];

        }

        /// <summary>
        /// Which Copy runs depends on the argument's static type, and only this one copies the five
        /// extra arrays. base.Copy runs first, so a null argument throws there before any extra
        /// array is touched.
        /// </summary>
        public void Copy(LoadFactorsStiffness factorsStiffness)
        {
            base.Copy(factorsStiffness);
            for (int iCount = 0; iCount < 5; iCount++)
                GdSf[iCount] = factorsStiffness.GdSf[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfRr[iCount] = factorsStiffness.RfRr[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfCr[iCount] = factorsStiffness.RfCr[iCount];

            for (int iCount = 0; iCount < 3; iCount++)
                RfSf[iCount] = factorsStiffness.RfSf[iCount];
            for (int iCount = 0; iCount < 5; iCount++)
                GdEvCon[iCount] = factorsStiffness.GdEvCon[iCount];

        }

        public LoadFactorsStiffness()
        {
        }

        /// <summary>
        /// The parameterless base constructor runs first, so the inherited arrays start zeroed.
        /// Both the base and the extra arrays are then loaded through the sealed override below.
        /// </summary>
        public LoadFactorsStiffness(cSaveItems items)
        {
            LoadObjectData(items);
        }

        /// <summary>
        /// Sealed, so no further subclass can change what runs when the constructor above calls it.
        /// base.LoadObjectData already returns on null, but only this second check stops the extra
        /// GetValue calls from running on a null store.
        /// </summary>
        public sealed override void LoadObjectData(cSaveItems items)
        {
            base.LoadObjectData(items);
            if (items == null)
                return;
            // These keys use the property names instead of the base's GD_/RF_ form, and
            // SaveObjectData writes the same strings. GdSf and GdEvCon are given zero arrays as
            // the second argument, and the three Rf arrays are given 1.0 arrays.
            GdSf = items.GetValue("GdSf", new float[5]);
            GdEvCon = items.GetValue("GdEvCon", new float[5]);
            RfCr = items.GetValue("RfCr", new[] { 1.0f, 1.0f, 1.0f });
            RfRr = items.GetValue("RfRr", new[] { 1.0f, 1.0f, 1.0f });
            RfSf = items.GetValue("RfSf", new[] { 1.0f, 1.0f, 1.0f });
        }
        /// <summary>
        /// Base arrays are written before the extra ones, and a null store skips both.
        /// </summary>
        public override void SaveObjectData(cSaveItems items)
        {
            base.SaveObjectData(items);
            if (items != null)
            {
                items.AddValue("GdSf", GdSf);
                items.AddValue("GdEvCon", GdEvCon);
                items.AddValue("RfCr", RfCr);
                items.AddValue("RfRr", RfRr);
                items.AddValue("RfSf", RfSf);
            }
        }
    }
}
