/*
 * Computes moment and force totals for a wall from the per-load forces and lever arms held in
 * WallStructure.ResultData. CalcMomentsCenter turns each load into a moment: a vertical force
 * times its LenXC arm goes to MomYC, and a horizontal force times its LenYC arm goes to MomXC. It
 * then adds chosen entries into resisting and overturning totals, plus separate seismic totals
 * when WallStructure.Seismic.SeismicOn is set. SumForces multiplies the same Vert and Horiz forces
 * by slots of the LoadFactors arrays and writes one vertical or horizontal total per combination.
 * Both overrides run the base version first and then set their own fields. GetLoadFactorForEcc
 * picks the factor slot for the eccentricity total.
 */
using System;

namespace AnalysisLibrary
{
    public partial class ReinDesignAASHTO_LRFD_6th_Ed : ReinDesignAASHTO_17th_Ed
    {
        /// <summary>
        /// Reads Vert, Horiz, LenXC, LenYC and the ExternalEP seismic forces, and writes MomYC,
        /// MomXC and the four moment totals. The arrays are indexed up to 26, so each needs at
        /// least 27 entries.
        /// </summary>
        public override void CalcMomentsCenter()
        {
            // The base call comes first. The zeroing after it replaces any totals the base left,
            // so the += sums below start from zero instead of adding onto earlier results.
            base.CalcMomentsCenter();
            WallStructure.ResultData.SumMoC = 0.0;
            WallStructure.ResultData.SumMrC = 0.0;
            WallStructure.ResultData.SumMoSC = 0.0;
            WallStructure.ResultData.SumMrSC = 0.0;

            //Resisting Moment Components
            for (int i = 0; i < 11; i++) //EH1,LS,EH2
            {
                // In this loop i runs from 0 to 10, and every such index gets a resisting moment
                // from its vertical force. For example, Vert 12.0 with LenXC 1.5 gives MomYC 18.0.
                WallStructure.ResultData.MomYC[i] = WallStructure.ResultData.Vert[i] * WallStructure.ResultData.LenXC[i];
                // Inside this loop the test holds only for i = 9 and i = 10, so just those two
                // indices also get an overturning moment from their horizontal force here.
                if (i > 8 && i < 12) //EH4,EH5,EH3
                {
                    WallStructure.ResultData.MomXC[i] = WallStructure.ResultData.Horiz[i] * WallStructure.ResultData.LenYC[i];
                }
            }
            // Indices 19, 26 and 25 lie outside the 0 to 10 range of the loop. Each is handled one
            // at a time and gets both a vertical-force moment and a horizontal-force moment.
            WallStructure.ResultData.MomYC[19] = WallStructure.ResultData.Vert[19] * WallStructure.ResultData.LenXC[19]; //ES(vert)
            WallStructure.ResultData.MomXC[19] = WallStructure.ResultData.Horiz[19] * WallStructure.ResultData.LenYC[19];
            WallStructure.ResultData.MomYC[26] = WallStructure.ResultData.Vert[26] * WallStructure.ResultData.LenXC[26]; //LL(vert)
            WallStructure.ResultData.MomXC[26] = WallStructure.ResultData.Horiz[26] * WallStructure.ResultData.LenYC[26];
            WallStructure.ResultData.MomYC[25] = WallStructure.ResultData.Vert[25] * WallStructure.ResultData.LenXC[25]; //LS(vert)
            WallStructure.ResultData.MomXC[25] = WallStructure.ResultData.Horiz[25] * WallStructure.ResultData.LenYC[25];
            //Resisting Horizontal Components
            WallStructure.ResultData.MomXC[22] = WallStructure.ResultData.Horiz[22] * WallStructure.ResultData.LenYC[22]; //EP
            // Index 23 is later added to the resisting total, while index 22 on the line above
            // goes to the overturning total.
            WallStructure.ResultData.MomXC[23] = WallStructure.ResultData.Horiz[23] * WallStructure.ResultData.LenYC[23]; //q
            //Seismic Forces
            if (WallStructure.Seismic.SeismicOn)
            {
                // With seismic on, indices 12 to 17 take their horizontal forces from the
                // ExternalEP values rather than from Horiz. With it off, these MomXC slots keep
                // whatever values they already hold.
                WallStructure.ResultData.MomXC[12] = WallStructure.ExternalEP.FPir * WallStructure.ResultData.LenYC[12];
                WallStructure.ResultData.MomXC[13] = WallStructure.ExternalEP.FPif * WallStructure.ResultData.LenYC[13];
                WallStructure.ResultData.MomXC[14] = WallStructure.ExternalEP.FPis * WallStructure.ResultData.LenYC[14];
                WallStructure.ResultData.MomXC[15] = WallStructure.ExternalEP.FPib * WallStructure.ResultData.LenYC[15];
                // Only half of FPae is used, projected by the cosine of FDelta. Math.Cos works in
                // radians, so FDelta must be in radians. For FPae 10.0, FDelta 0 and LenYC 2.0,
                // the moment is 5.0 × 1 × 2.0 = 10.0.
                WallStructure.ResultData.MomXC[16] = (WallStructure.ExternalEP.FPae / 2.0) * Math.Cos(WallStructure.ExternalEP.FDelta) * WallStructure.ResultData.LenYC[16];
                WallStructure.ResultData.MomXC[17] = WallStructure.ExternalEP.FPidl * WallStructure.ResultData.LenYC[17];
            }
            //Sum-------------------
            //Vertical
            for (int i = 0; i <= 11; i++) //EH1,LS,EH2
            {
                // This loop covers indices 0 to 11. It adds each MomYC into the static resisting
                // total and each MomXC into the static overturning total.
                WallStructure.ResultData.SumMrC += WallStructure.ResultData.MomYC[i];
                WallStructure.ResultData.SumMoC += WallStructure.ResultData.MomXC[i];
            }
            // Indices 19 and 25 join the static totals on both sides, resisting from MomYC and
            // overturning from MomXC.
            WallStructure.ResultData.SumMrC += WallStructure.ResultData.MomYC[19]; //ES(vert)
            WallStructure.ResultData.SumMoC += WallStructure.ResultData.MomXC[19];
            WallStructure.ResultData.SumMrC += WallStructure.ResultData.MomYC[25];  //LS(vert)
            WallStructure.ResultData.SumMoC += WallStructure.ResultData.MomXC[25];
            //Horizontal
            WallStructure.ResultData.SumMrC += WallStructure.ResultData.MomXC[23]; //q
            // Index 22's horizontal moment counts as overturning, whereas index 23's horizontal
            // moment, on the line above, counts as resisting.
            WallStructure.ResultData.SumMoC += WallStructure.ResultData.MomXC[22]; //EP
            //Seismic
            if (WallStructure.Seismic.SeismicOn)
            {
                //pseudo static SUM = no vert live, other vert are seis only
                WallStructure.ResultData.SumMrSC = WallStructure.ResultData.SumMrC;
                // The seismic totals start from the full static totals and then add indices 12 to
                // 16, and the overturning total also index 17 formed above. With seismic off,
                // SumMrSC and SumMoSC stay at the zero set at the top.
                WallStructure.ResultData.SumMoSC = WallStructure.ResultData.SumMoC;
                for (int i = 12; i <= 16; i++)
                {
                    WallStructure.ResultData.SumMrSC += WallStructure.ResultData.MomYC[i];
                    WallStructure.ResultData.SumMoSC += WallStructure.ResultData.MomXC[i];
                }
                // Index 17 is added only to the seismic overturning total; the seismic resisting
                // total stops at index 16.
                WallStructure.ResultData.SumMoSC += WallStructure.ResultData.MomXC[17];
            }
        }
        /// <summary>
        /// Each total below is a sum of products: a force from Vert or Horiz times one slot of a
        /// LoadFactors array (GdEv, GdDc, GdLl, GdEs, GdEh). The slot selects the combination, and
        /// one total may mix slots; for example, indices 19 and 20 use slot 0 in both sliding
        /// totals. Terms written as × 1 enter unfactored. Arrays are read up to slot 4, so each
        /// needs at least five entries.
        /// </summary>
        public override void SumForces()
        {
            // The base call runs first. Every field below is first set with = before any +=, so no
            // value left by the base call carries into these totals.
            base.SumForces();
            // In the S1a vertical total, indices 0 to 8 use slot 1. Index 1 is factored by GdDc,
            // index 7 by GdLl and index 8 by GdEs; the other indices use GdEv.
            WallStructure.ResultData.SumVLRFD_S1aSldng =
                WallStructure.ResultData.Vert[0] * WallStructure.LoadFactors.GdEv[1] + //EV
                WallStructure.ResultData.Vert[1] * WallStructure.LoadFactors.GdDc[1] + //DC
                WallStructure.ResultData.Vert[2] * WallStructure.LoadFactors.GdEv[1] + //EV
                WallStructure.ResultData.Vert[3] * WallStructure.LoadFactors.GdEv[1] + //EV
                WallStructure.ResultData.Vert[4] * WallStructure.LoadFactors.GdEv[1] + //EV
                WallStructure.ResultData.Vert[5] * WallStructure.LoadFactors.GdEv[1] + //EV
                WallStructure.ResultData.Vert[6] * WallStructure.LoadFactors.GdEv[1] + //EV
                WallStructure.ResultData.Vert[7] * WallStructure.LoadFactors.GdLl[1] + //LL
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[1]; //ES
            // Indices 9 to 11, 19, 20 and 25 are added at slot 0. In the eccentricity total that
            // follows, indices 0 to 8, 19 and 20 instead use the slot GetLoadFactorForEcc returns
            // for their own LenXC. A load with LenXC −0.4 uses slot 1, and one with 0.0 or 0.6
            // uses slot 0. Indices 9, 10, 11 and 25 stay at slot 0.
            WallStructure.ResultData.SumVLRFD_S1aSldng +=
                WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[0] + //EH
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[0] + //LS
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[0] + //EH
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[0] + //ES
                WallStructure.ResultData.Vert[20] * WallStructure.LoadFactors.GdEv[0] + //VIM(band)
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[0]; //LS+               
            //Eccentricity
            WallStructure.ResultData.SumVLRFD_S1aEcc =
                WallStructure.ResultData.Vert[0] * WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[0])] + //EV
                WallStructure.ResultData.Vert[1] * WallStructure.LoadFactors.GdDc[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[1])] + //DC
                WallStructure.ResultData.Vert[2] * WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[2])] + //EV
                WallStructure.ResultData.Vert[3] * WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[3])] + //EV
                WallStructure.ResultData.Vert[4] * WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[4])] + //EV
                WallStructure.ResultData.Vert[5] * WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[5])] + //EV
                WallStructure.ResultData.Vert[6] * WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[6])] + //EV
                WallStructure.ResultData.Vert[7] * WallStructure.LoadFactors.GdLl[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[7])] + //LL
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[8])] + //ES
                WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[0] + //EH
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[0] + //LS
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[0] + //EH
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[19])] + //ES
                WallStructure.ResultData.Vert[20] * WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[20])] + //VIM(band)
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[0]; //LS+            
            //Horizontal (all summed for all services)
            WallStructure.ResultData.SumForcesDrLRFD_S1a =
                //(+) Resisting           
                    WallStructure.ResultData.Horiz[9] * WallStructure.LoadFactors.GdEh[0] + //EH
                    WallStructure.ResultData.Horiz[10] * WallStructure.LoadFactors.GdLl[0] + //LS
                    WallStructure.ResultData.Horiz[11] * WallStructure.LoadFactors.GdEs[0] + //EH
                    WallStructure.ResultData.Horiz[19] * WallStructure.LoadFactors.GdEv[0] + //ES
                    WallStructure.ResultData.Horiz[20] * WallStructure.LoadFactors.GdEv[0] + //VIM(band)
                    WallStructure.ResultData.Horiz[25] * WallStructure.LoadFactors.GdLl[0] + //LS+
                    WallStructure.ResultData.Horiz[22]*1;  //EP
            // The foundation vertical total for S1b uses slot 0 throughout. The first part covers
            // indices 0 to 6, with index 1 factored by GdDc and the rest by GdEv.
            WallStructure.ResultData.SumVFndnLRFD_S1b =
                WallStructure.ResultData.Vert[0] * WallStructure.LoadFactors.GdEv[0] + //EV
                WallStructure.ResultData.Vert[1] * WallStructure.LoadFactors.GdDc[0] +
                WallStructure.ResultData.Vert[2] * WallStructure.LoadFactors.GdEv[0] + //EV
                WallStructure.ResultData.Vert[3] * WallStructure.LoadFactors.GdEv[0] + //EV
                WallStructure.ResultData.Vert[4] * WallStructure.LoadFactors.GdEv[0] + //EV
                WallStructure.ResultData.Vert[5] * WallStructure.LoadFactors.GdEv[0] + //EV
                WallStructure.ResultData.Vert[6] * WallStructure.LoadFactors.GdEv[0]; //EV
            
            // GlobalVar.Preferences.NhiDesign is a global setting read at call time. When set,
            // indices 7 and 26 are factored with GdEv; otherwise they use GdLl. Both cases use
            // slot 0 here, and the same switch recurs below at slots 2 and 4.
            if (GlobalVar.Preferences.NhiDesign)
            {
                WallStructure.ResultData.SumVFndnLRFD_S1b += WallStructure.ResultData.Vert[7] * WallStructure.LoadFactors.GdEv[0]; //EV-NHS
                WallStructure.ResultData.SumVFndnLRFD_S1b += WallStructure.ResultData.Vert[26] * WallStructure.LoadFactors.GdEv[0]; //EV
            }
            else
            {             
                WallStructure.ResultData.SumVFndnLRFD_S1b += WallStructure.ResultData.Vert[7] * WallStructure.LoadFactors.GdLl[0]; //LL
                WallStructure.ResultData.SumVFndnLRFD_S1b += WallStructure.ResultData.Vert[26] * WallStructure.LoadFactors.GdLl[0]; //LL
            }
            // The remaining terms use slot 0: index 8 and index 11 by GdEs, 9 by GdEh, 10 and 25
            // by GdLl, and 19 and 20 by GdEv. The horizontal S1b total that follows repeats the
            // S1a horizontal total term for term, so both come out equal.
            WallStructure.ResultData.SumVFndnLRFD_S1b +=
            WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[0] + //ES
            WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[0] + //EH
            WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[0] + //LS
            WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[0] + //EH
            WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[0] + //ES
            WallStructure.ResultData.Vert[20] * WallStructure.LoadFactors.GdEv[0] + //VIM(band)
            WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[0]; //LS+    
            //Horizontal - Bearing (all summed for all services)
            WallStructure.ResultData.SumForcesDrLRFD_S1b =
            //(+) Resisting           
                WallStructure.ResultData.Horiz[9] * WallStructure.LoadFactors.GdEh[0] + //EH
                WallStructure.ResultData.Horiz[10] * WallStructure.LoadFactors.GdLl[0] + //LS
                WallStructure.ResultData.Horiz[11] * WallStructure.LoadFactors.GdEs[0] + //EH
                WallStructure.ResultData.Horiz[19] * WallStructure.LoadFactors.GdEv[0] + //ES
                WallStructure.ResultData.Horiz[20] * WallStructure.LoadFactors.GdEv[0] + //VIM(band)
                WallStructure.ResultData.Horiz[25] * WallStructure.LoadFactors.GdLl[0] + //LS+
                WallStructure.ResultData.Horiz[22] * 1;  //EP
            //***Sliding S1a - Sigma V 
            WallStructure.ResultData.SumVsLRFD_S1a =
                WallStructure.ResultData.Vert[0] * WallStructure.LoadFactors.GdEv[3] + //EV
                WallStructure.ResultData.Vert[1] * WallStructure.LoadFactors.GdDc[3] +
                WallStructure.ResultData.Vert[2] * WallStructure.LoadFactors.GdEv[3] + //EV
                WallStructure.ResultData.Vert[3] * WallStructure.LoadFactors.GdEv[3] + //EV
                WallStructure.ResultData.Vert[4] * WallStructure.LoadFactors.GdEv[3] + //EV
                WallStructure.ResultData.Vert[5] * WallStructure.LoadFactors.GdEv[3] + //EV
                WallStructure.ResultData.Vert[6] * WallStructure.LoadFactors.GdEv[3]; //EV
            // The first part of the S1a sliding total took indices 0 to 6 at slot 3. This part
            // adds index 8 at slot 3, and indices 9, 10, 11, 16 and 25 at slot 2. Indices 19 and
            // 20 enter at slot 0, and seismic indices 12 to 15 and 17 enter unfactored.
            WallStructure.ResultData.SumVsLRFD_S1a +=
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[3] + //ES
                WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2] + //EH
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] + //LS
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] + //EH
                WallStructure.ResultData.Vert[12] * 1 + //EQ (+) in seis file
                WallStructure.ResultData.Vert[13] * 1 + //EQ (+) in seis file
                WallStructure.ResultData.Vert[14] * 1 + //EQ (+) in seis file
                WallStructure.ResultData.Vert[15] * 1 + //EQ (+) in seis file
                WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[2] + //EQ
                WallStructure.ResultData.Vert[17] * 1 + //EQ (+) in seis file
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[0] + //ES
                WallStructure.ResultData.Vert[20] * WallStructure.LoadFactors.GdEv[0] + //VIM(band)
                WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[2]; //LS+

            //***Passive w/ Seismic combination
            WallStructure.ResultData.SumForcesDrS_Pae_LRFD_S1a =
                //(+) Resisting           
                    WallStructure.ResultData.Horiz[9] * WallStructure.LoadFactors.GdEh[2] + //EH
                    WallStructure.ResultData.Horiz[10] * WallStructure.LoadFactors.GdLl[2] + //LS
                    WallStructure.ResultData.Horiz[11] * WallStructure.LoadFactors.GdEs[2] + //EH
                    WallStructure.ResultData.Horiz[12] * 1 + //EQ (+) in seis file
                    WallStructure.ResultData.Horiz[13] * 1 + //EQ (+) in seis file
                    WallStructure.ResultData.Horiz[14] * 1 + //EQ (+) in seis file
                    WallStructure.ResultData.Horiz[15] * 1 + //EQ (+) in seis file
                    WallStructure.ResultData.Horiz[16] * WallStructure.LoadFactors.GdEh[2] + //EQ
                    WallStructure.ResultData.Horiz[19] * WallStructure.LoadFactors.GdEv[0] + //ES
                    WallStructure.ResultData.Horiz[20] * WallStructure.LoadFactors.GdEv[0] + //VIM(band)
                    WallStructure.ResultData.Horiz[25] * WallStructure.LoadFactors.GdLl[2] + //LS+
                    WallStructure.ResultData.Horiz[22] * 1;  //EP
            //***Passive Pir Dynamic Earth combination
            WallStructure.ResultData.SumForcesDrS_Pir_LRFD_S1a =
                //(+) Resisting           
                    WallStructure.ResultData.Horiz[9] * WallStructure.LoadFactors.GdEh[2] + //EH
                    WallStructure.ResultData.Horiz[10] * WallStructure.LoadFactors.GdLl[2] + //LS
                    WallStructure.ResultData.Horiz[11] * WallStructure.LoadFactors.GdEs[2] + //EH
                    WallStructure.ResultData.Horiz[12] * 1 + //EQ (+) in seis file
                    WallStructure.ResultData.Horiz[13] * 1 + //EQ (+) in seis file
                    WallStructure.ResultData.Horiz[14] * 1 + //EQ (+) in seis file
                    WallStructure.ResultData.Horiz[15] * 1 + //EQ (+) in seis file
                    WallStructure.ResultData.Horiz[16] * WallStructure.LoadFactors.GdEh[2] + //EQ
                    WallStructure.ResultData.Horiz[19] * WallStructure.LoadFactors.GdEv[0] + //ES
                    WallStructure.ResultData.Horiz[20] * WallStructure.LoadFactors.GdEv[0] + //VIM(band)
                    WallStructure.ResultData.Horiz[25] * WallStructure.LoadFactors.GdLl[2] + //LS+
                    WallStructure.ResultData.Horiz[22] * 1;  //EP

            //***Sliding S1b - Sigma V 
            WallStructure.ResultData.SumVsLRFD_S1b =
                WallStructure.ResultData.Vert[0] * WallStructure.LoadFactors.GdEv[2] + //EV
                WallStructure.ResultData.Vert[1] * WallStructure.LoadFactors.GdDc[2] +
                WallStructure.ResultData.Vert[2] * WallStructure.LoadFactors.GdEv[2] + //EV
                WallStructure.ResultData.Vert[3] * WallStructure.LoadFactors.GdEv[2] + //EV
                WallStructure.ResultData.Vert[4] * WallStructure.LoadFactors.GdEv[2] + //EV
                WallStructure.ResultData.Vert[5] * WallStructure.LoadFactors.GdEv[2] + //EV
                WallStructure.ResultData.Vert[6] * WallStructure.LoadFactors.GdEv[2]; //EV
            
            // This is the same NhiDesign switch as in the foundation total, here at slot 2,
            // applied to indices 7 and 26 of the S1b sliding vertical total.
            if (GlobalVar.Preferences.NhiDesign)
            {
                WallStructure.ResultData.SumVsLRFD_S1b += WallStructure.ResultData.Vert[7] * WallStructure.LoadFactors.GdEv[2]; //EV-NHI
                WallStructure.ResultData.SumVsLRFD_S1b += WallStructure.ResultData.Vert[26] * WallStructure.LoadFactors.GdEv[2]; //EV
            }
            else
            {
                WallStructure.ResultData.SumVsLRFD_S1b += WallStructure.ResultData.Vert[7] * WallStructure.LoadFactors.GdLl[2]; //LL
                WallStructure.ResultData.SumVsLRFD_S1b += WallStructure.ResultData.Vert[26] * WallStructure.LoadFactors.GdLl[2]; //LL
            }

            // Of the seismic indices 12 to 17, this total adds only index 16, at slot 2 of GdEh.
            // The horizontal S1b sliding total after it uses the same terms and factors as the Pae
            // and Pir horizontal totals above, so all three hold the same value. A change meant
            // for one of them has to be repeated in each.
            WallStructure.ResultData.SumVsLRFD_S1b +=
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[2] + //ES
                WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[2] + //EH
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[2] + //LS
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[2] + //EH
                WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[2] + //EQ
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[0] + //ES
                WallStructure.ResultData.Vert[20] * WallStructure.LoadFactors.GdEv[0]; //VIM(band)            
            //***Sliding S1b 
            WallStructure.ResultData.SumForcesDrSLRFD_S1b =
                //(+) Resisting
                WallStructure.ResultData.Horiz[9] * WallStructure.LoadFactors.GdEh[2] + //EH
                WallStructure.ResultData.Horiz[10] * WallStructure.LoadFactors.GdLl[2] + //LS
                WallStructure.ResultData.Horiz[11] * WallStructure.LoadFactors.GdEs[2] + //EH
                WallStructure.ResultData.Horiz[12] * 1 + //EQ (+) in seis file
                WallStructure.ResultData.Horiz[13] * 1 + //EQ (+) in seis file
                WallStructure.ResultData.Horiz[14] * 1 + //EQ (+) in seis file
                WallStructure.ResultData.Horiz[15] * 1 + //EQ (+) in seis file
                WallStructure.ResultData.Horiz[16] * WallStructure.LoadFactors.GdEh[2] + //EQ
                WallStructure.ResultData.Horiz[19] * WallStructure.LoadFactors.GdEv[0] + //ES
                WallStructure.ResultData.Horiz[20] * WallStructure.LoadFactors.GdEv[0] + //VIM(band)
                WallStructure.ResultData.Horiz[25] * WallStructure.LoadFactors.GdLl[2] + //LS+
                WallStructure.ResultData.Horiz[22] * 1;  //EP
            //***Service Sigma V
            WallStructure.ResultData.SumVLRFD_Service =
                WallStructure.ResultData.Vert[0] * WallStructure.LoadFactors.GdEv[4] + //EV
                WallStructure.ResultData.Vert[1] * WallStructure.LoadFactors.GdDc[4] +
                WallStructure.ResultData.Vert[2] * WallStructure.LoadFactors.GdEv[4] + //EV
                WallStructure.ResultData.Vert[3] * WallStructure.LoadFactors.GdEv[4] + //EV
                WallStructure.ResultData.Vert[4] * WallStructure.LoadFactors.GdEv[4] + //EV
                WallStructure.ResultData.Vert[5] * WallStructure.LoadFactors.GdEv[4] + //EV
                WallStructure.ResultData.Vert[6] * WallStructure.LoadFactors.GdEv[4]; //EV            
           
            // Unlike the second service total below, this one ignores NhiDesign. It always factors
            // indices 7 and 26 with GdLl at slot 4.
            WallStructure.ResultData.SumVLRFD_Service += WallStructure.ResultData.Vert[7] * WallStructure.LoadFactors.GdLl[4]; //LL
            WallStructure.ResultData.SumVLRFD_Service += WallStructure.ResultData.Vert[26] * WallStructure.LoadFactors.GdLl[4]; //LL
           
            // Every remaining term uses slot 4. This total ends at index 25 and takes none of the
            // seismic indices 12 to 17.
            WallStructure.ResultData.SumVLRFD_Service +=
            WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[4] + //ES
            WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[4] + //EH
            WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[4] + //LS
            WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[4] + //EH
            WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[4] +//ES
            WallStructure.ResultData.Vert[20] * WallStructure.LoadFactors.GdEv[4] + //VIM(band)
            WallStructure.ResultData.Vert[25] * WallStructure.LoadFactors.GdLl[4]; //LS+   
            
            //Service Sigma V w/ Settlement (Removed Settlement)                      
            WallStructure.ResultData.SumVsLRFD_Service =              
               WallStructure.ResultData.Vert[0] * WallStructure.LoadFactors.GdEv[4] + //EV
                WallStructure.ResultData.Vert[1] * WallStructure.LoadFactors.GdDc[4] +
                WallStructure.ResultData.Vert[2] * WallStructure.LoadFactors.GdEv[4] + //EV
                WallStructure.ResultData.Vert[3] * WallStructure.LoadFactors.GdEv[4] + //EV
                WallStructure.ResultData.Vert[4] * WallStructure.LoadFactors.GdEv[4] + //EV
                WallStructure.ResultData.Vert[5] * WallStructure.LoadFactors.GdEv[4] + //EV
                WallStructure.ResultData.Vert[6] * WallStructure.LoadFactors.GdEv[4]; //EV;

            // The NhiDesign switch again, at slot 4. When set, indices 7 and 26 move from GdLl to
            // GdEv.
            if (GlobalVar.Preferences.NhiDesign)
            {
                WallStructure.ResultData.SumVsLRFD_Service += WallStructure.ResultData.Vert[7] * WallStructure.LoadFactors.GdEv[4]; //EV-NHI
                WallStructure.ResultData.SumVsLRFD_Service += WallStructure.ResultData.Vert[26] * WallStructure.LoadFactors.GdEv[4]; //EV
            }
            else
            {
                WallStructure.ResultData.SumVsLRFD_Service += WallStructure.ResultData.Vert[7] * WallStructure.LoadFactors.GdLl[4]; //LL
                WallStructure.ResultData.SumVsLRFD_Service += WallStructure.ResultData.Vert[26] * WallStructure.LoadFactors.GdLl[4]; //LL
            }
            // Like the S1b sliding total, this one adds seismic index 16 (by GdEh at slot 4) and
            // ends at index 20. The horizontal service total after it uses slot 4 for all terms
            // except index 22, which enters unfactored.
            WallStructure.ResultData.SumVsLRFD_Service +=
                WallStructure.ResultData.Vert[8] * WallStructure.LoadFactors.GdEs[4] + //ES
                WallStructure.ResultData.Vert[9] * WallStructure.LoadFactors.GdEh[4] + //EH
                WallStructure.ResultData.Vert[10] * WallStructure.LoadFactors.GdLl[4] + //LS
                WallStructure.ResultData.Vert[11] * WallStructure.LoadFactors.GdEs[4] + //EH
                WallStructure.ResultData.Vert[16] * WallStructure.LoadFactors.GdEh[4] + //EQ
                WallStructure.ResultData.Vert[19] * WallStructure.LoadFactors.GdEv[4] + //ES
                WallStructure.ResultData.Vert[20] * WallStructure.LoadFactors.GdEv[4]; //VIM(band)
            //Service Sigma Horizonal
            WallStructure.ResultData.SumForcesDrLRFD_Service =
            //(+) Resisting           
                WallStructure.ResultData.Horiz[9] * WallStructure.LoadFactors.GdEh[4] + //EH
                WallStructure.ResultData.Horiz[10] * WallStructure.LoadFactors.GdLl[4] + //LS
                WallStructure.ResultData.Horiz[11] * WallStructure.LoadFactors.GdEs[4] + //EH
                WallStructure.ResultData.Horiz[19] * WallStructure.LoadFactors.GdEv[4] + //ES
                WallStructure.ResultData.Horiz[20] * WallStructure.LoadFactors.GdEv[4] + //VIM(band)
                WallStructure.ResultData.Horiz[25] * WallStructure.LoadFactors.GdLl[4] + //LS+
                WallStructure.ResultData.Horiz[22] * 1;  //EP
        }

        /// <summary>
        /// Chooses the factor slot for a term of the eccentricity total from the sign of its lever
        /// arm. A distance of zero or more gives slot 0, and a negative distance gives slot 1; for
        /// example, −0.25 gives 1 and 0.0 gives 0.
        /// </summary>
        public int GetLoadFactorForEcc(double distance)
        {
            if (distance >= 0)
            {
                return (0);
            }
            // Any value that fails the test above reaches here. That includes NaN, because a
            // comparison with NaN is false.
            return (1);
        }
    }
}
