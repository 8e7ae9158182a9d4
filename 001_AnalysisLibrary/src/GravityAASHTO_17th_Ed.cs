/*
 * A gravity-wall design marks its section with the AASHTO 17th Ed method and overrides two
 * GravityDesign checks. CalcDeltaExternal picks the external delta from the crushed-stone flag and
 * face angle, and otherwise falls back to SetMultDepth. For walls whose last row is a hollow unit,
 * CalcOverturning sums ResultData moment terms, stores the static and seismic factors on
 * WallStructure and tests them against the required value.
 */
#region

using System;

#endregion

namespace AnalysisLibrary
{
    /// <summary>
    /// Gravity Design - AASHTO 17th Ed
    /// </summary>
    public class GravityAASHTO_17th_Ed : GravityDesign
    {
		public GravityAASHTO_17th_Ed(Section section) : base(section)
		{
			// This runs after the base constructor has assigned Section, so the section is left
			// marked with this method.
			Section.DesignMethod =  TDesignMethod.AASHTO_17th_Ed;
		}

		~GravityAASHTO_17th_Ed()
		{

		}


		/// <summary>
		/// With crushed stone over the block, the result is the smaller of phiRetained and half
		/// phiStone, so 30 and 40 give 20. A face angle exactly equal to batter plus tilt, or
		/// exactly zero, gives half the external EP phi.
		/// </summary>
		public override double CalcDeltaExternal(double phiRetained,double phiStone, bool insideGravelZone)
		{
		
			if (WallStructure.CrushStoneOverBlock)
			{
				return Math.Min(phiRetained, 0.5 * phiStone);
			}
			
			if (WallStructure.ExternalEP.FFaceAngle == WallStructure.Geometry.Batter + Section.WallStructure.Geometry.Tilt || WallStructure.ExternalEP.FFaceAngle == 0.0)
			{
				return 0.5 * WallStructure.ExternalEP.FPhi;
			}

            return SetMultDepth(phiRetained, phiStone, insideGravelZone);

		}

        public override bool CalcOverturning()
        {
            double requiredOverturning;
            // A bottom-front Y below 0.1 selects Gr_Overturning as the target; any other value
            // selects Gr_Overturning_Internal.
            if (WallStructure.GeoPts.BottomFront.Y < 0.1)
            {
                requiredOverturning = WallStructure.IFoS.Gr_Overturning;
                
            }
            else
            {
                requiredOverturning = WallStructure.IFoS.Gr_Overturning_Internal;
               
            }

            if (WallStructure.WallRows[WallStructure.WallRows.Count - 1].HollowUnit)
            {
                // The resisting moments are MomY[0] through MomY[11], with MomY[0] scaled by 0.8,
                // plus MomY[24], less MomX[23].
                WallStructure.ResultData.SumMomRe = WallStructure.ResultData.MomY[1] + WallStructure.ResultData.MomY[0] * 0.8 + WallStructure.ResultData.MomY[2] + WallStructure.ResultData.MomY[3] + WallStructure.ResultData.MomY[4] + WallStructure.ResultData.MomY[5] + WallStructure.ResultData.MomY[6] + WallStructure.ResultData.MomY[7] + WallStructure.ResultData.MomY[8] + WallStructure.ResultData.MomY[9] + WallStructure.ResultData.MomY[10] + WallStructure.ResultData.MomY[11] + WallStructure.ResultData.MomY[24] - WallStructure.ResultData.MomX[23];
                WallStructure.ResultData.SumMomDr = WallStructure.ResultData.MomX[9] + WallStructure.ResultData.MomX[10] + WallStructure.ResultData.MomX[11] + WallStructure.ResultData.MomX[22];  //sum dr mmt must not include ground or groule mmt goto 8-11-05
                // The static factor leaves MomY[7] out of the resisting sum and takes the absolute
                // ratio. A zero driving sum gives infinity or NaN rather than an exception.
                var staticOverturning = Math.Abs((WallStructure.ResultData.SumMomRe - WallStructure.ResultData.MomY[7]) / WallStructure.ResultData.SumMomDr);
                WallStructure.OFoS.Gr_Overturning = staticOverturning;

                if (WallStructure.Seismic.SeismicOn)
                {
                    WallStructure.ResultData.SumMomReS = WallStructure.ResultData.Weight[1] * WallStructure.ResultData.LenX[1] + WallStructure.ResultData.Weight[0] * 0.8 * WallStructure.ResultData.LenX[0] + WallStructure.ResultData.MomY[2] + WallStructure.ResultData.MomY[3] + WallStructure.ResultData.MomY[4] + WallStructure.ResultData.MomY[5] + WallStructure.ResultData.MomY[6] + WallStructure.ResultData.MomY[7] + WallStructure.ResultData.MomY[8] + WallStructure.ResultData.MomY[9] + WallStructure.ResultData.MomY[11] + WallStructure.ResultData.MomY[13] + WallStructure.ResultData.MomY[16];
                    WallStructure.ResultData.SumMomDrS = WallStructure.ResultData.MomX[9] + WallStructure.ResultData.MomX[11] + WallStructure.ResultData.MomX[12] + WallStructure.ResultData.MomX[13] + WallStructure.ResultData.MomX[16] + WallStructure.ResultData.MomX[17]; //sum dr mmt must not include ground or groule mmt goto 8-11-05
                    var seismicOverturning = Math.Abs(WallStructure.ResultData.SumMomReS / WallStructure.ResultData.SumMomDrS);
                    WallStructure.seisOFoS.Gr_Overturning = seismicOverturning;
                    // The check fails if the seismic factor is under 75% of the target or the
                    // static factor does not strictly exceed it. With a target of 2.0, seismic
                    // needs at least 1.5 and static more than 2.0.
                    if (!(seismicOverturning >= 0.75 * requiredOverturning) || !(staticOverturning > requiredOverturning))
                    {
                        return false;
                    }
                }
                else
                {
                    // Without seismic, only walls of more than two rows can fail, and a static
                    // factor equal to the target passes.
                    if (WallStructure.WallRows.Count > 2 && staticOverturning < requiredOverturning)
                    {
                        return false;
                    }
                }

                return true;
            }
           
            return base.CalcOverturning();
        }
    }
}
