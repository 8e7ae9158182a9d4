/*
 * Holds numeric results for one analysis as plain mutable storage: one elevation, sixteen arrays
 * of 31 doubles, a long list of scalar totals and factors, and a set of TW_ properties. Nothing
 * here computes or checks a value; other code fills and reads the members directly. The two
 * persistence hooks are empty virtual methods, so building an instance from cSaveItems restores
 * nothing unless a subclass overrides LoadObjectData.
 */
using AnalysisLibrary;

namespace AnalysisLibrary
{
  public class ResultsTW
  {
    /// <summary>
    /// A single scalar; like every other double in this class it is 0.0 until something assigns it.
    /// </summary>
    public double
      elev
      ;
    /// <summary>
    /// Each array is allocated per instance with a fixed length of 31, so valid indexes run from 0
    /// to 30 and index 31 throws IndexOutOfRangeException. The class does nothing to keep the
    /// arrays in step with each other, and nothing resets them, so a reused instance keeps earlier
    /// values.
    /// </summary>
    public double[]
      Weight = new double[31]
      , WeightSeismic = new double[31]
      , Vert = new double[31]
      , Horiz = new double[31]
      , LenX = new double[31]
      , LenY = new double[31]
      , MomX = new double[31]
      , MomY = new double[31]
      , LenXC = new double[31]
      , LenYC = new double[31]
      , MomXC = new double[31]
      , MomYC = new double[31]
      , MomXUB = new double[31]
      , MomYUB = new double[31]
      , MomXCUB = new double[31]
      , MomYCUB = new double[31]
      ;
    /// <summary>
    /// These are public fields, not properties, so System.Text.Json skips them unless IncludeFields
    /// is set. None of them is derived from another here: a total such as SumV does not change when
    /// an entry in Vert changes.
    /// </summary>
    public double
    Weight_LvlPd,
    SumV,
    SumVSliding,
    SumVConcrete,
    SumVInfill,
    SumVBrg,
    SumV1,
    SumH,
    SumHs,
    SumVs,
    SumVsBrg,
    SumVs1,
    SumForcesDr,
    SumForcesDr1,
    SumForcesRe,
    SumForcesReConcrete,
    SumForcesReInfill,
    SumForcesRe1,
    SumVFndnLRFD_S1aSLDG,
    SumVFndnLRFD_S1AEcc,
    SumVFndnLRFD_S1A,
    SumVFndnLRFD_Service,
    SumVLRFD_S1aSldng,
    SumVLRFD_S1aSldngOnConcrete,
    SumVLRFD_S1aSldngOnInfill,
    SumVLRFD_S1aEcc,
    SumVLRFD_S1b,
    SumVFndnLRFD_S1b,
    SumVLRFD_Service,
    SumVsLRFD_S1a,
    SumVsLRFD_S1aSldng,
    SumVsLRFD_S1aEcc,
    SumVsLRFD_Pae_S1aSldg,
    SumVsLRFD_Pae_S1aEcc,
    SumVsLRFD_Pir_S1aSldg,
    SumVsLRFD_Pir_S1aEcc,
    SumVsLRFD_Pae_S1bSldg,
    SumVsLRFD_Pae_S1bEcc,
    SumVsLRFD_Pir_S1bSldg,
    SumVsLRFD_Pir_S1bEcc,
    SumVsLRFD_S1b,
    SumVsLRFD_Service,
    SumVsFndnLRFD_S1aSldg,
    SumVsFndnLRFD_S1aEcc,
    SumVsFndnLRFD_Pae_S1aSldg,
    SumVsFndnLRFD_Pae_S1aEcc,
    SumVsFndnLRFD_Pir_S1aSldg,
    SumVsFndnLRFD_Pir_S1aEcc,
    SumVsFndnLRFD_Pae_S1bSldg,
    SumVsFndnLRFD_Pae_S1bEcc,
    SumVsFndnLRFD_Pir_S1bSldg,
    SumVsFndnLRFD_Pir_S1bEcc,
    SumVsFndnLRFD_S1b,
    SumVsFndnLRFD_Service,
    SumForcesDrLRFD_S1a,
    SumForcesDrLRFD_S1aF,
    SumForcesReLRFD_S1a,
    SumForcesReLRFD_S1a_Concrete,
    SumForcesReLRFD_S1a_Infill,
    SumForcesReFndnLRFD_S1a,
    SumForcesDrLRFD_S1b,
    SumForcesDrLRFD_S1bF,
    SumForcesReLRFD_S1b,
    SumForcesReFndnLRFD_S1b,
    SumForcesDrLRFD_Service,
    SumForcesDrLRFD_ServiceF,
    SumForcesReLRFD_Service,
    SumForcesReFndnLRFD_Service,
    SumForcesDrSLRFD_S1a,
    SumForcesDrSLRFD_S1aF,
    SumForcesReSLRFD_S1a,
    SumForcesReFndnSLRFD_S1a,
    SumForcesReS_Pae_LRFD_S1a,
    SumForcesReS_Pae_LRFD_S1aF,
    SumForcesReSFndn_Pae_LRFD_S1a,
    SumForcesDrS_Pae_LRFD_S1a,
    SumForcesReS_Pae_LRFD_S1b,
    SumForcesReS_Pae_LRFD_S1bF,
    SumForcesReSFndn_Pae_LRFD_S1b,
    SumForcesDrS_Pae_LRFD_S1b,
    SumForcesReS_Pir_LRFD_S1a,
    SumForcesReS_Pir_LRFD_S1aF,
    SumForcesReSFndn_Pir_LRFD_S1a,
    SumForcesDrS_Pir_LRFD_S1a,
    SumForcesReS_Pir_LRFD_S1b,
    SumForcesReS_Pir_LRFD_S1bF,
    SumForcesReSFndn_Pir_LRFD_S1b,
    SumForcesDrS_Pir_LRFD_S1b,
    SumForcesDrSLRFD_S1b,
    SumForcesDrSLRFD_S1bF,
    SumForcesReSLRFD_S1b,
    SumForcesReFndnSLRFD_S1b,
    SumForcesDrSLRFD_Service,
    SumForcesDrSLRFD_ServiceF,
    SumForcesReSLRFD_Service,
    SumForcesReFndnSLRFD_Service,
    SumForcesDrS,
    SumForcesReS,
    SumForcesReSFndn,
    SumMo,
    SumMr,
    SumMoS,
    SumMrS,
    SumMomDr,
    SumMomRe,
    SumMomDrS,
    SumMomReS,
    SumMoC,
    SumMrC,
    SumMoSC,
    SumMrSC,
    SumMomDrC,
    SumMomReC,
    SumMomDrSC,
    SumMomReSC,
    SumMomDrLRFD_S1a,
    SumMomReLRFD_S1a,
    SumMomDrCLRFD_S1a,
    SumMomReCLRFD_S1a,
    SumMomDrLRFD_S1b,
    SumMomReLRFD_S1b,
    SumMomDrCLRFD_S1b,
    SumMomReCLRFD_S1b,
    SumMomDrLRFD_Service,
    SumMomReLRFD_Service,
    SumMomDrCLRFD_Service,
    SumMomReCLRFD_Service,
    SumMomDrSLRFD_S1a,
    SumMomDrSLRFD_Pae_S1a,
    SumMomDrSLRFD_Pir_S1a,
    SumMomDrCSLRFD_S1a,
    SumMomDrCSLRFD_Pae_S1a,
    SumMomDrCSLRFD_Pir_S1a,
    SumMomReSLRFD_S1a,
    SumMomReSLRFD_Pae_S1a,
    SumMomReSLRFD_Pir_S1a,
    SumMomReCSLRFD_S1a,
    SumMomReCSLRFD_Pae_S1a,
    SumMomReCSLRFD_Pir_S1a,
    SumMomDrSLRFD_S1b,
    SumMomDrCSLRFD_Pae_S1b,
    SumMomDrCSLRFD_Pir_S1b,
    SumMomReSLRFD_S1b,
    SumMomReCSLRFD_Pae_S1b,
    SumMomReCSLRFD_Pir_S1b,
    SumMomDrCSLRFD_S1b,
    SumMomReCSLRFD_S1b,
    SumMomDrSLRFD_Service,
    SumMomReSLRFD_Service,
    SumMomDrCSLRFD_Service,
    SumMomReCSLRFD_Service,
    Nc,
    Nq,
    Ng,
    Sc,
    Sq,
    Sg,
    Ncm,
    Nqm,
    Ngm,
    Cwq,
    Cwg,
    DepthCorrectionFactor,
    DrivingForce,
    ResistingForceS,
    ResistingForceS1,
    SumForceOnConcrete,
    SumForceOnInfill,
    DrivingForceS,
    ResistingMoment,
    DrivingMoment,
    ResistingMomentS,
    DrivingMomentS,
    ResistingMomentC,
    DrivingMomentC,
    ResistingMomentSC,
    DrivingMomentSC,
    FreinLength,
    BaseShear,
    BaseGridReduction,
    Bousinesq_Mom
  ;
    /// <summary>
    /// Auto-properties with no validation that also start at 0.0, so a value such as
    /// TW_FS_Overturning is only what a caller stored.
    /// </summary>
    public double TW_Height { get; set; }
    public double TW_Weight { get; set; }
    public double TW_CG { get; set; }
    public double TW_OverturningMoment_Pa { get; set; }
    public double TW_OverturningMoment_Pql { get; set; }
    public double TW_OverturningMoment_Pql2 { get; set; }
    public double TW_OverturningMoment_Pqd { get; set; }
    public double TW_OverturningMoment_Pqd2 { get; set; }
    public double TW_ResistingMoment { get; set; }
    public double TW_FS_Overturning { get; set; }

    // Constructors
    public ResultsTW() {}

    /// <summary>
    /// LoadObjectData is virtual, so a subclass override runs from this base constructor before the
    /// subclass constructor body has run. An override must not rely on state that the subclass body
    /// sets.
    /// </summary>
    public ResultsTW(cSaveItems items)
    {
      LoadObjectData(items);
    }

    /// <summary>
    /// Empty in this class: the items argument is ignored, null included, and no member changes.
    /// </summary>
    public virtual void LoadObjectData(cSaveItems items)
    {
    }

    /// <summary>
    /// Also empty, so nothing is written to items unless a subclass overrides it.
    /// </summary>
    public virtual void SaveObjectData(cSaveItems items)
    {
    }
  }
}
