/*
 * Gathers the inputs and results of one earth-structure analysis in public fields and properties.
 * These cover earth pressures, soil sets, geometry, factors of safety, load factors, bearing and
 * pullout values, and the lists of wall rows, soil blocks and reinforcing. It has no methods of
 * its own. Other code fills and reads the members directly and decides the order in which they are
 * set.
 */
using System.Collections.Generic;

namespace AnalysisLibrary
{
  public class EarthStructure
  {
    public EarthPressure InternalEP;
    public EarthPressure ExternalEP;
    /// <summary>
    /// Kept apart from ExternalEP, like SoilBlocksLvlpad and ResultData_LvlPd, so a second set of
    /// values can sit beside the main one.
    /// </summary>
    public EarthPressure ExternalEP_lvlpad;
    public EarthPressure SurchargeEP;
    public double HingeHeight;
    public int DesignEqn;
    public Geometry Geometry;
    public GeometryPoints GeoPts;
    public Soils InternalSoil;
    public Soils ExternalSoil;
    public Soils FoundationSoil;
    public Soils LevelingPadSoil;
    public Soils SurchargeSoil;
    public Soils InFillSoil;
    public Soils SoilWedgeSoil;
    public Soils ZeroSoil;
    public bool SelectFill;
    public bool CrushStoneOverBlock; // only crushed stone can be used above the blocks
    public LevelingPdTypes LevelingPad;
    public TCalcMode CalcMode;
    public PointD CenterOfMass;
    public PointD CenterOfMassBlocks;
    public PointD CenterOfMassSoil;
    public PointD CenterOfMassSoilWedge;
    public FactorsOfSafety OFoS;
    public FactorsOfSafety IFoS;
    public FactorsOfSafety seisOFoS;
    public FactorsOfSafety seisIFoS;
    public LoadFactors LoadFactors;
    public double QrS1b { get; set; }
    public double Bearing { get; set; }
    public double AppliedBearingS1b { get; set; }
    public double BearingService { get; set; }
    public double BearingWSurcharge { get; set; }
    public double sBearing { get; set; }
    public double AppliedsBearing { get; set; }
    public double Qult { get; set; }
    public double QultWSurcharge { get; set; }
    public double Qults { get; set; }
    public double QrService { get; set; }
    public double QrsS1b { get; set; }
    public double QrsService { get; set; }
    public double BearingLRFD_S1b { get; set; }
    public double BearingLRFD_Service { get; set; }
    public double sBearingLRFD_Service { get; set; }
    public Seismic Seismic;
    public string BlkVendor;
    public string GrdVendor;
    public double TotalPullout { get; set; }
    public double TotalPulloutS { get; set; }
    public double BaseShear { get; set; }
    public List<Row> WallRows; // the wall rows and returns drawn left to right
    public List<SoilBlock> SoilBlocks;
    public List<SoilBlock> SoilBlocksLvlpad;
    public List<Reinforcing> Reinforcing;
    public Results ResultData;
    public Results ResultData_LvlPd;
    public bool TopDesignCheck;
    public List<ClassLgSpiralPts> PrimaryPts;
    public List<ClassLgSpiralPts> SecondaryPts;
    public double sBearingLRFD_S1b;
    public double sBearingLRFD_Pae_S1b;
    public double sBearingLRFD_Pir_S1b;

    public double Qrs_Pae_S1b;
    public double Qrs_Pir_S1b;

    /// <summary>
    /// Leaves every member at its default. References such as Geometry, WallRows and the four
    /// FactorsOfSafety fields are null, numbers are zero and flags are false, so callers must
    /// create the lists and objects before use.
    /// </summary>
    public EarthStructure()
    {
    }
  }
}
