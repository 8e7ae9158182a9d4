/*
 * Computes seismic LRFD sliding factors of safety for a segmental wall at three interfaces:
 * between blocks, at the foundation under a concrete pad, and at the base of the leveling pad.
 * Resisting force is built as factored normal load times a friction coefficient, with cohesion
 * over a length, a hydrostatic resisting deduction and factored passive pressure added where each
 * interface calls for them. That total is divided by a driving total already held in the result
 * data. The first two methods call their base versions first and write ratios to
 * WallStructure.seisOFoS. The third reads result and earth-pressure objects through Routines and
 * writes WallStructure.OFoS. Each method returns whether its check passes.
 */
using System;
using System.Linq;
using AnalysisLibrary.Routines;

namespace AnalysisLibrary
{
    public partial class GravityAASHTOLRFDDesign : GravityAASHTO_17th_Ed
    {
        /// <summary>
        /// Checks seismic sliding between blocks for two load cases, Pae and Pir, which share one
        /// inter-unit shear and one passive term; the check fails if either ratio, rounded to two
        /// places, is below 1.
        /// </summary>
        public override bool CalcSlidingForSeismicBlockBlock()
        {
            base.CalcSlidingForSeismicBlockBlock();
            bool OK = true;
            // Taking Atan here means the Tan calls below give back a friction coefficient of
            // exactly 0.6.
            double phiBI = Math.Atan(0.6);

            double interUnitShear;
            // Shear is taken from the last wall row, so WallRows must hold at least one row; when
            // the vendor name check passes it is multiplied by that row's block count, e.g.
            // Intercept_M 1.5 with 4 blocks gives 6.
            if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 10, "ULTRABLOCK"))
            {
                interUnitShear = this.WallStructure.WallRows[this.WallStructure.WallRows.Count - 1].Intercept_M * this.WallStructure.WallRows[this.WallStructure.WallRows.Count - 1].Blocks.Count;
            }
            else
            {
                interUnitShear = this.WallStructure.WallRows[this.WallStructure.WallRows.Count - 1].Intercept_M;
            }

            // The trailing "* 1" leaves the value unchanged. Example: SumVs = 50 and interUnitShear = 2
            // give 50 * 0.6 + 2 = 32.
            this.WallStructure.ResultData.SumForcesReS_Pae_LRFD_S1a = (this.WallStructure.ResultData.SumVsLRFD_Pae_S1aSldg * Math.Tan(phiBI) + interUnitShear) * 1;
            this.WallStructure.ResultData.SumForcesReS_Pir_LRFD_S1a = (this.WallStructure.ResultData.SumVsLRFD_Pir_S1aSldg * Math.Tan(phiBI) + interUnitShear) * 1;

            // Both cases get the same passive term, CalcPp scaled by the static RfPs factor.
            this.WallStructure.ResultData.SumForcesReS_Pae_LRFD_S1a += this.WallStructure.ExternalEP.CalcPp(this.WallStructure) * this.WallStructure.LoadFactors.RfPs[(int)TRFTypes.rfStatic];
            this.WallStructure.ResultData.SumForcesReS_Pir_LRFD_S1a += this.WallStructure.ExternalEP.CalcPp(this.WallStructure) * this.WallStructure.LoadFactors.RfPs[(int)TRFTypes.rfStatic];

            // A zero driving total gives Infinity, or NaN when resisting is also zero; NaN
            // compares false below, so it does not set OK to false.
            this.WallStructure.seisOFoS.SlidingPae = (this.WallStructure.ResultData.SumForcesReS_Pae_LRFD_S1a / this.WallStructure.ResultData.SumForcesDrS_Pae_LRFD_S1a);
            this.WallStructure.seisOFoS.SlidingPir = (this.WallStructure.ResultData.SumForcesReS_Pir_LRFD_S1a / this.WallStructure.ResultData.SumForcesDrS_Pir_LRFD_S1a);
            // Rounding first means 0.996 becomes 1.00 and passes, while 0.994 becomes 0.99 and
            // fails.
            if ((Math.Round(this.WallStructure.seisOFoS.SlidingPae, 2) < 1) || (Math.Round(this.WallStructure.seisOFoS.SlidingPir, 2) < 1))
            {
                OK = false;
            }

            return OK;
        }

        /// <summary>
        /// Runs only for a concrete leveling pad; any other pad type returns true without writing a
        /// ratio. GetCalcLevelingPad chooses between a pad check stored in ResultData_LvlPd and a
        /// base check with fixed friction stored in ResultData.
        /// </summary>
        public override bool CalcSlidingForSeismicFoundation()
        {
            base.CalcSlidingForSeismicFoundation();
            bool OK = true;
            if (this.WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                // Math.Tan takes radians, so Phi is used here as an angle in radians.
                double frictionCoefficient = Math.Tan(this.WallStructure.FoundationSoil.Phi);
                if (Routines.Routines.GetCalcLevelingPad(this.WallStructure))
                {
                    // Friction plus cohesion over BottomBack.X plus FPp, all scaled by the static
                    // RfGssSl factor; e.g. V 100, tan 0.5, Coh 10, X 2, FPp 5 and factor 0.9 give
                    // (50 + 20 + 5) * 0.9 = 67.5.
                    this.WallStructure.ResultData_LvlPd.SumForcesReFndnSLRFD_S1a = ((this.WallStructure.ResultData.SumVsFndnLRFD_S1aSldg * frictionCoefficient) + (this.WallStructure.FoundationSoil.Coh * this.WallStructure.GeoPts.BottomBack.X) + this.WallStructure.ExternalEP.FPp) * this.WallStructure.LoadFactors.RfGssSl[(int)TRFTypes.rfStatic];
                    // The hydrostatic resisting term is subtracted after factoring, so it is not
                    // scaled.
                    this.WallStructure.ResultData_LvlPd.SumForcesReFndnSLRFD_S1a = this.WallStructure.ResultData_LvlPd.SumForcesReFndnSLRFD_S1a - this.WallStructure.ResultData_LvlPd.Horiz[(int)TLoads.HydroResistingW23];
                    // CalcPp is added on top of the FPp already inside the factored sum.
                    this.WallStructure.ResultData_LvlPd.SumForcesReFndnSLRFD_S1a = this.WallStructure.ResultData_LvlPd.SumForcesReFndnSLRFD_S1a + (this.WallStructure.ExternalEP.CalcPp(this.WallStructure) * this.WallStructure.LoadFactors.RfPs[(int)TRFTypes.rfStatic]);
                    this.WallStructure.seisOFoS.SlidingFndn = (this.WallStructure.ResultData_LvlPd.SumForcesReFndnSLRFD_S1a / this.WallStructure.ResultData.SumForcesDrSLRFD_S1a);
                    // Unlike the block check, the ratio is not rounded, so 0.999 fails.
                    if (this.WallStructure.seisOFoS.SlidingFndn < 1)
                    {
                        OK = false;
                    }
                }
                else
                {
                    // In this branch foundation soil phi is not used. A fixed friction factor of
                    // 0.6 applies and cohesion is zero.
                    frictionCoefficient = 0.6;
                    double cohesion = 0;
                    this.WallStructure.ResultData.SumForcesReSLRFD_S1a = (this.WallStructure.ResultData.SumVsLRFD_S1aSldng * frictionCoefficient + cohesion * this.WallStructure.GeoPts.BottomBack.X) * this.WallStructure.LoadFactors.RfGsl[(int)TRFTypes.rfStatic];
                    this.WallStructure.ResultData.SumForcesReSLRFD_S1a = this.WallStructure.ResultData.SumForcesReSLRFD_S1a - this.WallStructure.ResultData.Horiz[(int)TLoads.HydroResistingW23];
                    // This branch takes its passive term from CalcPpWall with false rather than
                    // from CalcPp.
                    this.WallStructure.ResultData.SumForcesReSLRFD_S1a = this.WallStructure.ResultData.SumForcesReSLRFD_S1a + (this.WallStructure.ExternalEP.CalcPpWall(this.WallStructure, false) * this.WallStructure.LoadFactors.RfPs[(int)TRFTypes.rfStatic]);
                    this.WallStructure.seisOFoS.SlidingBase = (this.WallStructure.ResultData.SumForcesReSLRFD_S1a / this.WallStructure.ResultData.SumForcesDrSLRFD_S1a);
                    this.WallStructure.seisOFoS.Sliding = this.WallStructure.seisOFoS.SlidingBase;
                    if (this.WallStructure.seisOFoS.SlidingBase < 1)
                    {
                        OK = false;
                    }
                }
            }

            return OK;
        }

        /// <summary>
        /// Returns false when GlobalVar.Calc_Levelpd is off, and true without computing when the
        /// pad is not concrete and SlidingOnFoundation is off; otherwise it returns whether
        /// OFoS.SlidingFndn exceeds 1.
        /// </summary>
        public override bool CalcSlidingAtBaseOfLevelingPad()
        {
            if (!GlobalVar.Calc_Levelpd)
            {
                return false;
            }

            Results rs = Routines.Routines.GetResultsData(this.WallStructure);
            EarthPressure ep = Routines.Routines.GetEarthPressureExternal(this.WallStructure);

            // Friction factors take precedence over pad type; then a concrete pad uses foundation
            // phi; otherwise the soil with the larger resistance supplies phi.
            double frictionAngle;
            if (this.WallStructure.FoundationSoil.UseFrictionFactors)
            {
                // In this branch frictionAngle is Atan of a factor, an angle, so Tan(frictionAngle) later gives back the
                // factor. The other branches assign phi directly, also as an angle.
                frictionAngle = Math.Atan(this.WallStructure.FoundationSoil.FrictionFactors);
            }
            else if (this.WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                frictionAngle = this.WallStructure.FoundationSoil.Phi;
            }
            else
            {
                //stronger soil controls
                double resPad = rs.SumVFndnLRFD_S1aSLDG * Math.Tan(this.WallStructure.LevelingPadSoil.Phi);
                // Pad resistance counts friction only, while foundation resistance adds cohesion
                // over LpWidth + LpThickness; e.g. V 100 and pad tan 0.7 give 70, while foundation
                // tan 0.5 with Coh 10 over 2.5 gives 50 + 25 = 75, so foundation phi is kept. A
                // tie also keeps foundation phi.
                double resFoundation = rs.SumVFndnLRFD_S1aSLDG * Math.Tan(this.WallStructure.FoundationSoil.Phi) + ((this.WallStructure.Geometry.LpWidth + this.WallStructure.Geometry.LpThickness) * this.WallStructure.FoundationSoil.Coh);
                if (resPad > resFoundation)
                {
                    frictionAngle = this.WallStructure.LevelingPadSoil.Phi;
                }
                else
                {
                    frictionAngle = this.WallStructure.FoundationSoil.Phi;
                }
            }

            if (this.WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                if (Routines.Routines.GetCalcLevelingPad(this.WallStructure))
                {
                    // The cohesion length spans the pad: BottomBackLvlPd.X plus the front and rear
                    // pad widths.
                    double TotalLength = this.WallStructure.GeoPts.BottomBackLvlPd.X + this.WallStructure.Geometry.LpWidthFront + this.WallStructure.Geometry.LpWidthRear;
                    // The seismic RfGCipSl factor scales both friction and cohesion here.
                    rs.SumForcesReFndnLRFD_S1a = (rs.SumVFndnLRFD_S1aSLDG * Math.Tan(frictionAngle) + this.WallStructure.FoundationSoil.Coh * TotalLength) * this.WallStructure.LoadFactors.RfGCipSl[(int)TRFTypes.rfSeismic];
                    rs.SumForcesReFndnLRFD_S1a = rs.SumForcesReFndnLRFD_S1a - rs.Horiz[(int)TLoads.HydroResistingW23];
                    // Passive is added only when PassiveResistance is on; PassiveDepth selects
                    // CalcPpWall, otherwise CalcPp needs SlidingOnFoundation, so with both off no
                    // passive term is added.
                    if (GlobalVar.Preferences.PassiveResistance)
                    {
                        if (GlobalVar.Preferences.PassiveDepth)
                        {
                            rs.SumForcesReFndnLRFD_S1a = rs.SumForcesReFndnLRFD_S1a + (ep.CalcPpWall(this.WallStructure, false) * this.WallStructure.LoadFactors.RfPs[(int)TRFTypes.rfSeismic]);
                        }
                        else if (GlobalVar.Preferences.SlidingOnFoundation)
                        {
                            rs.SumForcesReFndnLRFD_S1a = rs.SumForcesReFndnLRFD_S1a + (ep.CalcPp(this.WallStructure) * this.WallStructure.LoadFactors.RfPs[(int)TRFTypes.rfSeismic]);
                        }
                    }
                    // Divides by SumForcesDrLRFD_S1aF, while the other branches divide by
                    // SumForcesDrLRFD_S1a.
                    this.WallStructure.OFoS.SlidingFndn = rs.SumForcesReFndnLRFD_S1a / rs.SumForcesDrLRFD_S1aF;
                }
                else
                {
                    // The cohesion length here is the last wall row's width plus the pad
                    // thickness.
                    double TotalLength = this.WallStructure.WallRows[this.WallStructure.WallRows.Count - 1].Width_M + this.WallStructure.Geometry.LpThickness;
                    rs.SumForcesReFndnLRFD_S1a = (rs.SumVFndnLRFD_S1aSLDG * Math.Tan(frictionAngle) + this.WallStructure.FoundationSoil.Coh * TotalLength) * this.WallStructure.LoadFactors.RfGCipSl[(int)TRFTypes.rfSeismic];
                    // In this form RfGCipSl scales only the cohesion term and friction stays
                    // unfactored; e.g. V 100, tan 0.5, Coh 10, length 1.5 and factor 0.8 give 50 +
                    // 12 = 62.
                    rs.SumForcesReFndnLRFD_S1a = (rs.SumVFndnLRFD_S1aSLDG * Math.Tan(frictionAngle)) + (this.WallStructure.FoundationSoil.Coh * TotalLength * this.WallStructure.LoadFactors.RfGCipSl[(int)TRFTypes.rfSeismic]);
                    rs.SumForcesReFndnLRFD_S1a = rs.SumForcesReFndnLRFD_S1a - rs.Horiz[(int)TLoads.HydroResistingW23];
                    if (GlobalVar.Preferences.PassiveResistance)
                    {
                        if (GlobalVar.Preferences.PassiveDepth)
                        {
                            rs.SumForcesReFndnLRFD_S1a = rs.SumForcesReFndnLRFD_S1a + (ep.CalcPpWall(this.WallStructure, false) * this.WallStructure.LoadFactors.RfPs[(int)TRFTypes.rfSeismic]);
                        }
                        else if (GlobalVar.Preferences.SlidingOnFoundation)
                        {
                            rs.SumForcesReFndnLRFD_S1a = rs.SumForcesReFndnLRFD_S1a + (ep.CalcPp(this.WallStructure) * this.WallStructure.LoadFactors.RfPs[(int)TRFTypes.rfSeismic]);
                        }
                    }
                    this.WallStructure.OFoS.SlidingFndn = rs.SumForcesReFndnLRFD_S1a / rs.SumForcesDrLRFD_S1a;
                }
            }
            else
            {
                // In this branch the cohesion of both soils acts over LpWidth + LpThickness.
                double TotalLength = this.WallStructure.Geometry.LpWidth + this.WallStructure.Geometry.LpThickness;
                if (!GlobalVar.Preferences.SlidingOnFoundation)
                {
                    // Returns before any total or factor of safety is written, so OFoS keeps
                    // whatever values it already had.
                    return true;
                }
                if (Routines.Routines.GTE(this.WallStructure.Geometry.DesignHt , this.WallStructure.Geometry.Ht) && this.WallStructure.FoundationSoil.UseFrictionFactors)
                {
                    rs.SumForcesReFndnLRFD_S1a = rs.SumVFndnLRFD_S1aSLDG * this.WallStructure.FoundationSoil.FrictionFactors * this.WallStructure.LoadFactors.RfGsl[(int)TRFTypes.rfSeismic];
                }
                else
                {
                    rs.SumForcesReFndnLRFD_S1a = (rs.SumVFndnLRFD_S1aSLDG * Math.Tan(this.WallStructure.LevelingPadSoil.Phi) + TotalLength * this.WallStructure.LevelingPadSoil.Coh) * this.WallStructure.LoadFactors.RfGsl[(int)TRFTypes.rfSeismic];
                    rs.SumForcesReFndnLRFD_S1a = rs.SumForcesReFndnLRFD_S1a - rs.Horiz[(int)TLoads.HydroResistingW23];
                }
                if (GlobalVar.Preferences.PassiveResistance)
                {
                    if (GlobalVar.Preferences.PassiveDepth)
                    {
                        rs.SumForcesReFndnLRFD_S1a = rs.SumForcesReFndnLRFD_S1a + (ep.CalcPpWall(this.WallStructure, false) * this.WallStructure.LoadFactors.RfPs[(int)TRFTypes.rfSeismic]);
                    }
                    else if (GlobalVar.Preferences.SlidingOnFoundation)
                    {
                        rs.SumForcesReFndnLRFD_S1a = rs.SumForcesReFndnLRFD_S1a + (ep.CalcPp(this.WallStructure) * this.WallStructure.LoadFactors.RfPs[(int)TRFTypes.rfSeismic]);
                    }
                }

                double FndnLRFD;
                // NoCohesionOnSliding drops cohesion from the foundation term only; the pad term
                // below keeps pad cohesion.
                if (GlobalVar.Preferences.NoCohesionOnSliding)
                {
                    FndnLRFD = rs.SumVFndnLRFD_S1aSLDG * Math.Tan(this.WallStructure.FoundationSoil.Phi) * this.WallStructure.LoadFactors.RfGsl[(int)TRFTypes.rfSeismic];
                }
                else
                {
                    FndnLRFD = (rs.SumVFndnLRFD_S1aSLDG * Math.Tan(this.WallStructure.FoundationSoil.Phi) + this.WallStructure.FoundationSoil.Coh * TotalLength) * this.WallStructure.LoadFactors.RfGsl[(int)TRFTypes.rfSeismic];
                }
                FndnLRFD = FndnLRFD - rs.Horiz[(int)TLoads.HydroResistingW23];

                double PadLRFD = (rs.SumVFndnLRFD_S1aSLDG * Math.Tan(this.WallStructure.LevelingPadSoil.Phi) + this.WallStructure.LevelingPadSoil.Coh * TotalLength) * this.WallStructure.LoadFactors.RfGsl[(int)TRFTypes.rfSeismic];
                PadLRFD = PadLRFD - rs.Horiz[(int)TLoads.HydroResistingW23];

                // The weaker interface controls; e.g. FndnLRFD 40 and PadLRFD 55 give 40.
                rs.SumForcesReFndnLRFD_S1a = Math.Min(FndnLRFD, PadLRFD);

                if (this.WallStructure.LevelingPad == LevelingPdTypes.lpConcrete || GlobalVar.Preferences.SlidingOnFoundation)
                {
                    rs.SumForcesReFndnLRFD_S1a = rs.SumForcesReFndnLRFD_S1a + (ep.CalcPp(this.WallStructure) * this.WallStructure.LoadFactors.RfPs[(int)TRFTypes.rfSeismic]);
                }

                // SlidingBase divides the SumForcesReLRFD_S1a total already held in rs; this
                // method does not compute that total.
                this.WallStructure.OFoS.SlidingBase = (rs.SumForcesReLRFD_S1a / rs.SumForcesDrLRFD_S1a);

                if (this.WallStructure.Geometry.LpThickness < Util.ft_mt(0.3) || this.WallStructure.LevelingPad == LevelingPdTypes.lpConcrete || GlobalVar.Preferences.SlidingOnFoundation)
                {
                    this.WallStructure.OFoS.SlidingFndn = rs.SumForcesReFndnLRFD_S1a / rs.SumForcesDrLRFD_S1a;
                }
                else
                {
                    this.WallStructure.OFoS.SlidingFndn = 100;
                }

            }
            // The test is strictly greater than 1, so a ratio of exactly 1 fails here, while the
            // seismic foundation check above fails only below 1.
            return this.WallStructure.OFoS.SlidingFndn > 1;
        }
	}
}
