/*
 * Sets up gravity wall design under the LRFD method: the constructor stamps that design method on
 * the section, and the class then supplies its own wall-friction angle rule and force summation.
 * The two private helpers scale the same vertical load entry by a load factor picked by leveling
 * pad type.
 */
using System;

namespace AnalysisLibrary
{
    public partial class GravityAASHTOLRFDDesign : GravityAASHTO_17th_Ed
    {
        public GravityAASHTOLRFDDesign(Section section) : base(section)
        {
            section.DesignMethod = TDesignMethod.LRFD_6th_Ed;
        }

        public override double CalcDeltaExternal(
            double phiRetained, double phiStone, bool insideGravelZone)
        {
            const double d = 0.5;
            // With the face angle equal to batter plus tilt, or zero, half a friction angle is
            // used. With stone or select fill, phiRetained 30 and phiStone 40 give min(30, 20) =
            // 20.
            if ((WallStructure.ExternalEP.FFaceAngle == WallStructure.Geometry.Batter +
                 Section.WallStructure.Geometry.Tilt) || (WallStructure.ExternalEP.FFaceAngle == 0))
            {
                if ((WallStructure.CrushStoneOverBlock)
                    || (WallStructure.SelectFill))
                    return Math.Min(phiRetained, d * phiStone);
                return d * phiRetained;
            }

            return SetMultDepth(phiRetained, phiStone, insideGravelZone);
        }

        public override void SumForces()
        {
            SumForcesStatic();
            SumForcesSeismic();
        }


        private double CalcLevelingPadLoadService()
        {
            double result;

            // Concrete pads take the GdDc factor, other pads GdEs, both at index 4.
            if (WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
                result = WallStructure.ResultData.Vert[18] * WallStructure.LoadFactors.GdDc[4];
            else
                result = WallStructure.ResultData.Vert[18] * WallStructure.LoadFactors.GdEs[4];

            return result;
        }

        private double CalcLevelingPadLoadMinS1A()
        {
            double result;

            // Same split as the service helper, but at index 1, with GdEv for non-concrete pads.
            if (Section.WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
                result = WallStructure.ResultData.Vert[18] * WallStructure.LoadFactors.GdDc[1];
            else
                result = WallStructure.ResultData.Vert[18] * WallStructure.LoadFactors.GdEv[1];

            return result;
        }
    }
}
