/*
 * Gravity design with its own sliding checks for one block family, while CalcSliding defers to the
 * base class. The in-wall and base-block checks write resisting force to the shared Results
 * object. They divide it by SumForcesDr into WallStructure.OFoS and compare the result with
 * IFoS.Sliding.
 */
using System;
using System.Linq;

using AnalysisLibrary;
using AnalysisLibrary.Routines;
using static AnalysisLibrary.Routines.Routines;

namespace AnalysisLibrary
{
    public class GravityNCMA97Gravix : GravityNCMA97
    {

        public GravityNCMA97Gravix(Section section) : base(section)
        {
            section.DesignMethod = TDesignMethod.NCMA_09_3rd_Ed;
        }

        #region "Slide"
        public override bool CalcSliding()
        {
            return base.CalcSliding();
        }

        /// <summary>
        /// Net vertical load is split 25% onto concrete with a flat 0.8 factor and 75% onto infill
        /// with tan of infill phi. Inter-unit shear comes from the last row and is zeroed by the
        /// IgnoreInterUnitShear preference. Example: SumV 100, live load 20 and 30° give 16 plus
        /// about 34.6.
        /// </summary>
        public override bool CalcSlidingInWall()
        {
            Results resultsData = GetResultsData(WallStructure);
            bool calcSliding = true;
            double interUnitShear = WallStructure.WallRows[WallStructure.WallRows.Count - 1].Intercept_M;
            if (GlobalVar.Preferences.IgnoreInterUnitShear)
            {
                interUnitShear = 0;
            }

            double taperFactor = 0.8;
            double liveLoadWeight = resultsData.Weight[7] + resultsData.Weight[26];

            resultsData.SumForceOnConcrete = 0.25 * resultsData.SumV;
            resultsData.SumForceOnInfill = 0.75 * resultsData.SumV;
            resultsData.SumForcesReConcrete = (resultsData.SumForceOnConcrete - 0.25 * liveLoadWeight) * taperFactor;
            resultsData.SumForcesReInfill = (resultsData.SumForceOnInfill - 0.75 * liveLoadWeight) * Math.Tan(WallStructure.InFillSoil.Phi);
            resultsData.SumForcesRe = resultsData.SumForcesReConcrete + resultsData.SumForcesReInfill + interUnitShear;

            // this next line was NOT in original NCMA AnalysisLibrary...add 2007/07/26
            resultsData.SumForcesRe -= resultsData.Horiz[23];
            // calculate overall FoS
            WallStructure.OFoS.Sliding = resultsData.SumForcesRe / resultsData.SumForcesDr;

            // A failing seismic block-block check fails the result even when the static ratio
            // passes. A static ratio equal to IFoS.Sliding passes.
            if(WallStructure.Seismic.SeismicOn)
            {
                calcSliding = CalcSlidingForSeismicBlockBlock();
            }

            if (!calcSliding || WallStructure.OFoS.Sliding < WallStructure.IFoS.Sliding)
            {
                calcSliding = false;
            }

            return calcSliding;
        }

        public override bool CalcSlidingAtBaseBlock()
        {
            bool status = true;
            double taperFactor = 0.8;
            // Uses the smaller of infill and pad phi, replaced by foundation phi for a pad thinner
            // than Util.ft_mt(0.25).
            double phiUsed = System.Math.Min(WallStructure.InFillSoil.Phi, WallStructure.LevelingPadSoil.Phi);

            if (WallStructure.Geometry.LpThickness < Util.ft_mt(0.25))
            {
                phiUsed = WallStructure.FoundationSoil.Phi;
            }

            Results resultsData = GetResultsData(WallStructure);
            EarthPressure earthPressureExternal = GetEarthPressureExternal(WallStructure);
            double liveLoadWeight = resultsData.Weight[7] + resultsData.Weight[26];

            // For a thin pad both terms use foundation phi, so resistance is 0.95 × net load ×
            // tan(phi), because 0.25 × 0.8 + 0.75 = 0.95.
            if (WallStructure.Geometry.LpThickness >= Util.ft_mt(0.25))
            {
                resultsData.SumForcesRe = 
                    ((resultsData.SumV - liveLoadWeight) * 0.25 * taperFactor * Math.Tan(WallStructure.LevelingPadSoil.Phi)) +  //from Excel WPS
                    ((resultsData.SumV - liveLoadWeight) * 0.75 * Math.Tan(phiUsed));
            }
            else
            {
                // this uses .25 x FntPhi + .75 x IFP from excel wps
                resultsData.SumForcesRe = 
                    ((resultsData.SumV - liveLoadWeight) * 0.25 * taperFactor * Math.Tan(WallStructure.FoundationSoil.Phi)) + //from Excel WPS
                    ((resultsData.SumV - liveLoadWeight) * 0.75 * Math.Tan(phiUsed));
            }

            // this next line was NOT in original NCMA AnalysisLibrary...add 2007/07/26
            resultsData.SumForcesRe -= resultsData.Horiz[23];

            // take care of passives in soil
            if (GlobalVar.Preferences.PassiveDepth)
            {
                resultsData.SumForcesRe += earthPressureExternal.CalcPpWall(WallStructure, false);
            }

            // OFoS.Sliding is overwritten too, so this replaces any value CalcSlidingInWall stored
            // there.
            WallStructure.OFoS.SlidingBase = resultsData.SumForcesRe / resultsData.SumForcesDr;
            WallStructure.OFoS.Sliding = WallStructure.OFoS.SlidingBase;

            if (WallStructure.OFoS.SlidingBase < WallStructure.IFoS.Sliding)
            {
                status = false;
            }

            return status;
        }
        #endregion
    }
}
