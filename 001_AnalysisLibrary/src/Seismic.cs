/*
 * Holds the seismic inputs and intermediate values for a design as mutable properties and moves
 * them between instances and the cSaveItems store. A copy constructor and Copy duplicate another
 * instance. LoadObjectData and SaveObjectData read and write the same 21 keys, each named after
 * its property. FKvint, FKvext, FKh_global, FKh_d and DisplacementFull are never saved, so a
 * freshly loaded instance holds 0 for them.
 */
namespace AnalysisLibrary
{
  public class Seismic
  {
    // Properties
    public double FKvint { get; set; }
    public double FKhint { get; set; }
    public double FKvext { get; set; }
    public double FKhext { get; set; }
    public double FKh_global { get; set; }
    public bool   SeismicOn { get; set; }
    public double SeismicAm { get; set; }
    public double FKh_d { get; set; }
    public double Displacement { get; set; }
    public double DisplacementFull { get; set; }
    public bool   DisplacementMethod { get; set; }
    public double PGA { get; set; }
    public double Fpga { get; set; }
    public double Fpgv { get; set; }
    public double Fv { get; set; }
    public double S1 { get; set; }
    public double PGV { get; set; }
    public double ky { get; set; }
    public double kmax { get; set; }
    public double Beta { get; set; }
    public double Alpha { get; set; }
    public double kav { get; set; }
    public double logd { get; set; }
    public int    SeismicDesignMethod { get; set; }
    public string DesignEquation { get; set; }
    public bool   SeismicSimple { get; set; }

    // Constructors
    public Seismic() { }

    /// <summary>
    /// A null source leaves every property at its default (false, 0 or null) instead of throwing.
    /// FKh_d is not copied here, although Copy copies it.
    /// </summary>
    public Seismic(Seismic seismic) 
    {
      if(seismic == null)
        return;

      FKh_global = seismic.FKh_global;
      Displacement = seismic.Displacement;
      DisplacementFull = seismic.DisplacementFull;
      SeismicOn = seismic.SeismicOn;
      DisplacementMethod = seismic.DisplacementMethod;
      FKhext = seismic.FKhext;
      FKh_global = seismic.FKh_global;
      FKhint = seismic.FKhint;
      SeismicAm = seismic.SeismicAm;
      FKvext = seismic.FKvext;
      FKvint = seismic.FKvint;
      PGA = seismic.PGA;
      Fpga = seismic.Fpga;
      Fpgv = seismic.Fpgv;
      Fv = seismic.Fv;
      S1 = seismic.S1;
      PGV = seismic.PGV;
      ky = seismic.ky;
      kmax = seismic.kmax;
      Beta = seismic.Beta;
      Alpha = seismic.Alpha;
      logd = seismic.logd;
      SeismicDesignMethod = seismic.SeismicDesignMethod;
      DesignEquation = seismic.DesignEquation;
      SeismicSimple = seismic.SeismicSimple;
      kav = seismic.kav;
    }

    /// <summary>
    /// Null items produce an instance with every property at its default.
    /// </summary>
    public Seismic(cSaveItems items) 
    {
      LoadObjectData(items);
    }
    
    // Saves
    public void LoadObjectData(cSaveItems items)
    {
      // Returns early on null and leaves the current values untouched.
      if(items == null)
        return;

      SeismicOn = items.GetValue("SeismicOn", false);
      // When a key is missing, Displacement defaults to 3.0 and DisplacementMethod to true. The
      // rest default to false, 0, 0.0 or an empty DesignEquation.
      Displacement = items.GetValue("Displacement", 3.0);
      DisplacementMethod = items.GetValue("DisplacementMethod", true);
      PGA = items.GetValue("PGA", 0.0);
      Fpga = items.GetValue("Fpga", 0.0);
      Fpgv = items.GetValue("Fpgv", 0.0);
      Fv = items.GetValue("Fv", 0.0);
      S1 = items.GetValue("S1", 0.0);
      PGV = items.GetValue("PGV", 0.0);
      ky = items.GetValue("ky", 0.0);
      FKhint = items.GetValue("FKhint", 0.0);
      SeismicAm = items.GetValue("SeismicAm", 0.0);
      FKhext = items.GetValue("FKhext", 0.0);
      kmax = items.GetValue("kmax", 0.0);
      kav = items.GetValue("kav", 0.0);
      Beta = items.GetValue("Beta", 0.0);
      Alpha = items.GetValue("Alpha", 0.0);
      logd = items.GetValue("logd", 0.0);
      SeismicDesignMethod = items.GetValue("SeismicDesignMethod", 0);
      DesignEquation = items.GetValue("DesignEquation", "");
      SeismicSimple = items.GetValue("SeismicSimple", false);
    }

    public void SaveObjectData(cSaveItems items)
    {
      // Null items are ignored rather than causing a throw, which matches LoadObjectData.
      if(items != null)
      { 
        items.AddValue("SeismicOn", SeismicOn);
        items.AddValue("Displacement", Displacement);
        items.AddValue("DisplacementMethod", DisplacementMethod);
        items.AddValue("PGA", PGA);
        items.AddValue("Fpga", Fpga);
        items.AddValue("Fpgv", Fpgv);
        items.AddValue("Fv", Fv);
        items.AddValue("S1", S1);
        items.AddValue("PGV", PGV);
        items.AddValue("kmax", kmax);
        items.AddValue("kav", kav);
        items.AddValue("FKhint", FKhint);
        items.AddValue("SeismicAm", SeismicAm);
        items.AddValue("FKhext", FKhext);
        items.AddValue("ky", ky);
        items.AddValue("Beta", Beta);
        items.AddValue("Alpha", Alpha);
        items.AddValue("logd", logd);
        items.AddValue("SeismicDesignMethod", SeismicDesignMethod);
        items.AddValue("DesignEquation", DesignEquation);
        items.AddValue("SeismicSimple", SeismicSimple);
      }
    }

    /// <summary>
    /// Overwrites this instance from source without a null check, so a null source throws at the
    /// first read. It copies FKh_d but not DisplacementFull, the reverse of the copy constructor.
    /// </summary>
    public void Copy(Seismic source)
    {
      kmax = source.kmax;
      FKhint = source.FKhint;
      SeismicAm = source.SeismicAm;
      FKvint = source.FKvint;
      SeismicOn = source.SeismicOn;
      SeismicAm = source.SeismicAm;
      FKh_global = source.FKh_global;
      FKh_d = source.FKh_d;
      FKhext = source.FKhext;
      FKvext = source.FKvext;
      Displacement = source.Displacement;
      DisplacementMethod = source.DisplacementMethod;
      PGA = source.PGA;
      Fpga = source.Fpga;
      Fpgv = source.Fpgv;
      Fv = source.Fv;
      S1 = source.S1;
      PGV = source.PGV;
      ky = source.ky;
      kav = source.kav;
      Beta = source.Beta;
      Alpha = source.Alpha;
      logd = source.logd;
      SeismicDesignMethod = source.SeismicDesignMethod;
      DesignEquation = source.DesignEquation;
      SeismicSimple = source.SeismicSimple;
    }
  }
}
