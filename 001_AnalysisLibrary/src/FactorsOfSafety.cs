/*
 * Holds the factor-of-safety limits and computed margins for a wall check: sliding, overturning,
 * bearing, eccentricity, bending, shear, connection and pullout, with separate members for the
 * S1a, S1b, service, Pae and Pir cases. The constructors set all-zero, static or seismic limits,
 * or copy a subset from another instance. Copy transfers a wider set, and CopyOldData and
 * CopySeismic overwrite the core limits with fixed constants. LoadObjectData and SaveObjectData
 * move thirteen core values to and from a cSaveItems store by string key, so a key renamed in one
 * must be renamed in the other.
 */
using System.Runtime.Serialization;

namespace AnalysisLibrary
{
    public class FactorsOfSafety
    {
        public double BearingLRFD_S1b;
        public double BearingLRFD_Pae_S1b;
        public double BearingLRFD_Pir_S1b;

        public double Eccentricity_Pae_S1a;
        public double Eccentricity_Pir_S1a;
        public double Eccentricity_Pae_S1aF;
        public double Eccentricity_Pir_S1aF;

        public double Eccentricity_Pae_S1b;
        public double Eccentricity_Pir_S1b;
        public double Eccentricity_Pae_S1bF;
        public double Eccentricity_Pir_S1bF;

        public double EccLRFD_S1a;
        public double EccLRFD_Pae_S1a;
        public double EccLRFD_Pir_S1a;

        public double EccLRFD_S1b;
        public double EccLRFD_Pae_S1b;
        public double EccLRFD_Pir_S1b;

        /// <summary>
        /// OptionalField lets formatter-based deserialization accept a stream that lacks this
        /// field, which then stays zero.
        /// </summary>
        [OptionalField] double slidingrein;
        public double SlidingReinPae;
        public double SlidingReinPir;
        /// <summary>
        /// Values above 100 are stored as 100, so 250 reads back as 100; smaller values, including
        /// negatives, pass through unchanged.
        /// </summary>
        public double SlidingRein
        {
            get { return slidingrein; }
            set
            {
                slidingrein = value > 100 ? 100.00 : value; 
            }
        }

        /// <summary>
        /// Same cap as SlidingRein: anything over 100 is stored as 100.
        /// </summary>
        double slidingfndn;
        public double SlidingFndn
        {
            get { return slidingfndn; }
            set
            {
                slidingfndn = value > 100 ? 100.00 : value;
            }
        }

        /// <summary>
        /// Unlike SlidingRein, SlidingFndn and SlidingBase, this property has no cap at 100.
        /// </summary>
        public double Sliding { get; set; }

        double overturningmin;
        /// <summary>
        /// Backing field for SlidingBase, capped at 100 by its setter.
        /// </summary>
        double slidingbase;
        public double SlidingBase {
            get { return slidingbase; }
            set
            {
                slidingbase = value > 100 ? 100.00 : value;
            }
        }

        public double Gr_Overturning { get; set; }
        public double Gr_Overturning_Internal { get; set; }
        public double Overturning { get; set; }
        public double OverturningMin{ get; set; }
        public double Overturning2 { get; set; }
        public double Bearing { get; set; }
        public double BearingWSurcharge { get; set; }
        public double Bearing_GR { get; set; }
        public double BearingLRFD_Service { get; set; }
        public double sBearingLRFD_Service { get; set; }
        public double Eccentricity { get; set; }
        public double EccentricityWall { get; set; }
        public double Eccentricity_S1a { get; set; }
        public double Eccentricity_S1b { get; set; }
        public double Eccentricity_Service { get; set; }
        public double Eccentricity_S1aF { get; set; }
        public double Eccentricity_S1bF { get; set; }
        public double Eccentricity_ServiceF { get; set; }
        public double EccMaxInternal { get; set; }
        public double EccentricityNoSurcharge { get; set; }
        public double EccLRFD_S1bF { get; set; }
        public double EccLRFD_Pae_S1bF { get; set; }
        public double EccLRFD_Pir_S1bF { get; set; }
        public double EccLRFD_Service { get; set; }
        public double EccLRFD_S1aF { get; set; }
        public double EccLRFD_Pae_S1aF { get; set; }
        public double EccLRFD_Pir_S1aF { get; set; }
        public double EccLRFD_ServiceF { get; set; }

        public double SlidingPae { get; set; }
        public double SlidingPir { get; set; }
        public double SlidingPaeBase { get; set; }
        public double SlidingPirBase { get; set; }
        public double SlidingPaeFndn { get; set; }
        public double SlidingPirFndn { get; set; }
        public double SlidingMinPae { get; set; }
        public double SlidingMinPir { get; set; }
        public double Bending { get; set; }
        public double Shear { get; set; }
        public double ConnPeak { get; set; }
        public double Uncertainty { get; set; }

        //report results
        public double Pullout { get; set; }
        public double SPullout { get; set; }

        /// <summary>
        /// Sets the core limits to zero; the remaining members are zero by default as well.
        /// </summary>
        public FactorsOfSafety()
        {
            Sliding = 0;
            Overturning = 0;
            Bearing = 0;
            Eccentricity = 0;
            EccentricityWall = 0;
            Bending = 0;
            Shear = 0;
            ConnPeak = 0;
            Uncertainty = 0;
            Pullout = 0;
            Gr_Overturning = 0;
            Gr_Overturning_Internal = 0;
            Bearing_GR = 0;
        }

        /// <summary>
        /// Chooses static or seismic limits. The seismic branch scales each static value by 0.75,
        /// for example sliding 1.5 × 0.75 = 1.125 and overturning 2 × 0.75 = 1.5.
        /// </summary>
        public FactorsOfSafety(bool seismic)
        {
            if (seismic)
            {
                // SP2020-01 State Supplemental Information for Seismic Design of Retaining Walls and Abutments changed to phi = 0.75
                // though LRFD 11.5.6.1 limits sliding and overturning to phi=1, phi=0.75 is assumed for direct comparison to GEC-11
                Sliding = 0.75 * 1.5;
                Overturning = 0.75 * 2;
                Bearing = 0.75 * 2;
                // The eccentricity limits shrink as well: 0.25 becomes 0.1875 and 0.375 becomes
                // 0.28125.
                Eccentricity = 0.75 * 0.25;
                EccentricityWall = 0.75 * 0.375;
                Bending = 0.75 * 1.5;
                Shear = 0.75 * 1.5;
                ConnPeak = 0.75 * 1.5;
                Uncertainty = 0.75 * 1.5;
                Pullout = 0.75 * 1.5;
                Gr_Overturning = 0.75 * 1.5;
                Gr_Overturning_Internal = 0.75 * 1.5;
                Bearing_GR = 0.75 * 2;
              }
            else
            {
                Sliding = 1.5;
                Overturning = 2.0;
                Bearing = 2.0;
                Eccentricity = 0.25;  // basesize / 4
                EccentricityWall = 0.375;  // basesize  / 4 and no pore water at geofabric
                Bending = 1.5;
                Shear = 1.5;
                ConnPeak = 1.5; // was 1.25; changed to LRFD 11.5.6.1.1 for walls
                Uncertainty = 1.5; // was 1.25; changed to combat 1.3D + 1.67E + 1.0L = 1.5
                Pullout = 1.5;
                Gr_Overturning = 1.5;
                Gr_Overturning_Internal = 1.5;
                Bearing_GR = 2.0;
            }
        }

        /// <summary>
        /// Copies the core limits, the S1a and S1b eccentricity values and EccLRFD_S1b, while the
        /// Pae, Pir and other LRFD members stay zero. A null argument returns early and leaves
        /// every member at zero. SlidingFndn and SlidingBase pass through their capping setters.
        /// </summary>
        public FactorsOfSafety(FactorsOfSafety fos)
        {
            if (fos == null)
                return;
            Sliding = fos.Sliding;
            Overturning = fos.Overturning;
            Overturning2 = fos.Overturning2;
            Gr_Overturning = fos.Gr_Overturning;
            Gr_Overturning_Internal= fos.Gr_Overturning_Internal; 
            Bearing = fos.Bearing;
            Bearing_GR = fos.Bearing_GR;
            Eccentricity = fos.Eccentricity;
            EccentricityWall = fos.EccentricityWall;

            Eccentricity_S1a = fos.Eccentricity_S1a;
            Eccentricity_S1b = fos.Eccentricity_S1b;
            Eccentricity_S1aF = fos.Eccentricity_S1aF;
            Eccentricity_S1bF = fos.Eccentricity_S1bF;

            Eccentricity = fos.Eccentricity;
            EccLRFD_S1b = fos.EccLRFD_S1b;
            SlidingFndn = fos.SlidingFndn;
            SlidingBase = fos.SlidingBase;
            Pullout = fos.Pullout;
            Bending = fos.Bending;
            Shear = fos.Shear;
            ConnPeak = fos.ConnPeak;
            Uncertainty = fos.Uncertainty;
        }

        /// <summary>
        /// Copies a wider set than the copy constructor, including the Pae and Pir sliding and
        /// eccentricity values, and the capped properties apply their limit of 100 again on the way
        /// in. The source is read without a null check, so a null argument throws
        /// NullReferenceException.
        /// </summary>
        public void Copy(FactorsOfSafety source)
        {
            Sliding = source.Sliding;
            SlidingFndn = source.SlidingFndn;
            SlidingBase = source.SlidingBase;
            SlidingPae = source.SlidingPae;
            SlidingPaeFndn = source.SlidingPaeFndn;
            SlidingPir = source.SlidingPir;
            SlidingPirFndn = source.SlidingPirFndn;

            Gr_Overturning = source.Gr_Overturning;
            Gr_Overturning_Internal = source.Gr_Overturning_Internal;
            Overturning = source.Overturning;
            Overturning2 = source.Overturning2;
            Bearing = source.Bearing;
            BearingWSurcharge = source.BearingWSurcharge;
            Bearing_GR = source.Bearing_GR;
            BearingLRFD_S1b = source.BearingLRFD_S1b;
            BearingLRFD_Pae_S1b = source.BearingLRFD_Pae_S1b;
            BearingLRFD_Pir_S1b = source.BearingLRFD_Pir_S1b;

            Eccentricity = source.Eccentricity;
            EccentricityWall = source.EccentricityWall;
            Eccentricity = source.Eccentricity;

            EccLRFD_S1a = source.EccLRFD_S1a;
            EccLRFD_Pae_S1a = source.EccLRFD_Pae_S1a;
            EccLRFD_Pir_S1a = source.EccLRFD_Pir_S1a;

            EccLRFD_S1aF = source.EccLRFD_S1aF;
            EccLRFD_Pae_S1aF = source.EccLRFD_Pae_S1aF;
            EccLRFD_Pir_S1aF = source.EccLRFD_Pir_S1aF;

            EccLRFD_S1b = source.EccLRFD_S1b;

            EccLRFD_S1aF = source.EccLRFD_S1aF;
            EccLRFD_S1bF = source.EccLRFD_S1bF;

            Eccentricity_S1a = source.Eccentricity_S1a;
            Eccentricity_Pae_S1a = source.Eccentricity_Pae_S1a;
            Eccentricity_Pir_S1a = source.Eccentricity_Pir_S1a;
            Eccentricity_S1a = source.Eccentricity_S1a;
            Eccentricity_S1b = source.Eccentricity_S1b;
            Eccentricity_S1aF = source.Eccentricity_S1aF;
            Eccentricity_Pae_S1aF = source.Eccentricity_Pae_S1aF;
            Eccentricity_Pir_S1aF = source.Eccentricity_Pir_S1aF;

            Eccentricity_S1bF = source.Eccentricity_S1bF;
            EccentricityNoSurcharge = source.EccentricityNoSurcharge;

            SlidingRein = source.SlidingRein;
            Bending = source.Bending;
            Shear = source.Shear;
            ConnPeak = source.ConnPeak;
            Uncertainty = source.Uncertainty;
            Pullout = source.Pullout;
            SPullout = source.SPullout;
            // Assigns the private backing field directly, which the language allows because the
            // source is the same class.
            overturningmin = source.overturningmin;
        }

        /// <summary>
        /// Resets the core limits to the same fixed constants the non-seismic constructor uses;
        /// members not listed here keep their current values.
        /// </summary>
        public void CopyOldData(FactorsOfSafety source)
        {
            Sliding = 1.5;
            Overturning = 2;
            Gr_Overturning = 1.5;
            Gr_Overturning_Internal = 1.5;
            Bearing = 2;
            Bearing_GR = 2;
            Eccentricity = 0.25;
            EccentricityWall = 0.375;
            Bending = 1.5;
            Shear = 1.5;
            ConnPeak = 1.5;
            Uncertainty = 1.5;
            Pullout = 1.5;
        }

        /// <summary>
        /// Sets fixed seismic constants. Sliding, the structural limits and pullout are 1.5 × 0.75
        /// = 1.125 and overturning is 2 × 0.75 = 1.5, while Bearing, Bearing_GR and both
        /// eccentricity limits hold 2, 2, 0.25 and 0.375.
        /// </summary>
        public void CopySeismic(FactorsOfSafety source)
        {
            Sliding = 1.125;
            Overturning = 1.5;
            Gr_Overturning = 1.125;
            Gr_Overturning_Internal = 1.125;
            Bearing = 2;
            Bearing_GR = 2;
            Eccentricity = 0.25;
            EccentricityWall = 0.375;
            Bending = 1.125;
            Shear = 1.125;
            ConnPeak = 1.125;
            Uncertainty = 1.125;
            Pullout = 1.125;
        }

        /// <summary>
        /// Builds from saved data; with a null store every member stays zero because LoadObjectData
        /// returns early.
        /// </summary>
        public FactorsOfSafety(cSaveItems items)
        {
            LoadObjectData(items);
        }

        /// <summary>
        /// Reads each limit by key with 1.0 passed as the fallback. Bearing_GR is read twice, first
        /// under "Bearing_GR" and then under "BearingGR". The second read overwrites the first, and
        /// it uses the key that SaveObjectData writes.
        /// </summary>
        public void LoadObjectData(cSaveItems items)
        {
            if (items == null)
                return;

            Sliding = items.GetValue("Sliding", 1.0);
            Overturning = items.GetValue("Overturning", 1.0);
            Gr_Overturning = items.GetValue("Gr_Overturning", 1.0);
            Bearing = items.GetValue("Bearing", 1.0);
            Bearing_GR = items.GetValue("Bearing_GR", 1.0);
            Shear = items.GetValue("Shear", 1.0);
            Bending = items.GetValue("Bending", 1.0);
            Uncertainty = items.GetValue("Uncertainty", 1.0);
            Pullout = items.GetValue("Pullout", 1.0);
            ConnPeak = items.GetValue("ConnPeak", 1.0);
            Bearing_GR = items.GetValue("BearingGR", 1.0);
            Gr_Overturning_Internal = items.GetValue("Gr_Overturning_Internal", 1.0);
            // The eccentricity limits use the short keys "Ecc" and "EccWall", which must match
            // SaveObjectData.
            Eccentricity = items.GetValue("Ecc", 1.0);
            EccentricityWall = items.GetValue("EccWall", 1.0);
        }

        /// <summary>
        /// Writes the thirteen core limits by key; the Pae, Pir and LRFD members are not written.
        /// </summary>
        public void SaveObjectData(cSaveItems items)
        {
            // A null store is ignored and nothing is written.
            if (items == null)
                return;

            items.AddValue("Sliding", Sliding);
            items.AddValue("Overturning", Overturning);
            items.AddValue("Gr_Overturning", Gr_Overturning);
            items.AddValue("Gr_Overturning_Internal", Gr_Overturning_Internal);
            items.AddValue("Bearing", Bearing);
            items.AddValue("BearingGR", Bearing_GR);
            items.AddValue("Shear", Shear);
            items.AddValue("Bending", Bending);
            items.AddValue("Uncertainty", Uncertainty);
            items.AddValue("Pullout", Pullout);
            items.AddValue("ConnPeak", ConnPeak);
            items.AddValue("Ecc", Eccentricity);
            items.AddValue("EccWall", EccentricityWall);
        }
    }
}
