/*
 * Computes the factored sums of resisting and driving moments about the stem centre for several
 * load cases and stores each total in WallStructure.ResultData. The cases are LRFD_S1a, LRFD_S1b,
 * CSLRFD_S1a, CSLRFD_S1b, LRFD_Service and the CSLRFD Pae/Pir pair. Each sum reads moment entries
 * from ResultData.MomYC and MomXC and scales them by slots of the LoadFactors arrays (GdEv, GdDc,
 * GdEs, GdEh, GdLl). Those arrays, and LenXC where the S1a sums use it, must be filled before
 * SumMomentsCenter runs. GlobalVar.Preferences.NhiDesign changes how entries 7 and 26 are factored
 * in the S1b sums. GlobalVar.Calc_Levelpd copies the Pae/Pir results into ResultData_LvlPd at the
 * end.
 */
namespace AnalysisLibrary
{
    /// <summary>
    /// AASHTO LRFD 6th Edition reinforcement design indexer
    /// </summary>
    public partial class ReinDesignAASHTO_LRFD_6th_Ed : ReinDesignAASHTO_17th_Ed
    {
        /// <summary>
        /// Overridden method for sum of moments from center of stem
        /// </summary>
        public override void SumMomentsCenter()
        {
            // Each term passes one moment entry through ResistingMoment and scales the result by
            // one factor. Where a GetLoadFactorForEcc call appears, that entry's LenXC value picks
            // the slot of the factor array, so two entries sharing GdEv can get different slots.
            // For example, a ResistingMoment result of 100 whose slot holds 0.9 adds 90. Entries
            // 9, 10, 11 and 25 always use slot 0. Entries 22 and 23 are read from MomXC and added
            // with no factor; every other term here reads MomYC.
            WallStructure.ResultData.SumMomReCLRFD_S1a =
                ResistingMoment(WallStructure.ResultData.MomYC[0]) * (WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[0])]) +
                ResistingMoment(WallStructure.ResultData.MomYC[1]) * (WallStructure.LoadFactors.GdDc[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[1])]) +
                ResistingMoment(WallStructure.ResultData.MomYC[2]) * (WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[2])]) +
                ResistingMoment(WallStructure.ResultData.MomYC[3]) * (WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[3])]) +
                ResistingMoment(WallStructure.ResultData.MomYC[4]) * (WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[4])]) +
                ResistingMoment(WallStructure.ResultData.MomYC[5]) * (WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[5])]) +
                ResistingMoment(WallStructure.ResultData.MomYC[6]) * (WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[6])]) +
                ResistingMoment(WallStructure.ResultData.MomYC[7]) * (WallStructure.LoadFactors.GdLl[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[7])]) +
                ResistingMoment(WallStructure.ResultData.MomYC[26]) * (WallStructure.LoadFactors.GdLl[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[26])]) +
                ResistingMoment(WallStructure.ResultData.MomYC[8]) * (WallStructure.LoadFactors.GdEs[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[8])]) +
                ResistingMoment(WallStructure.ResultData.MomYC[9]) * (WallStructure.LoadFactors.GdEh[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[10]) * (WallStructure.LoadFactors.GdLl[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[11]) * (WallStructure.LoadFactors.GdEs[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[19]) * (WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[19])]) +
                ResistingMoment(WallStructure.ResultData.MomYC[20]) * (WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[20])]) +
                ResistingMoment(WallStructure.ResultData.MomYC[25]) * (WallStructure.LoadFactors.GdLl[0]) +
                ResistingMoment(WallStructure.ResultData.MomXC[22]) + 
                ResistingMoment(WallStructure.ResultData.MomXC[23]);

            // This is the driving side of the same case. Each entry that calls GetLoadFactorForEcc
            // passes the same LenXC value as its resisting term, so both sides use the same factor
            // slot for that entry. Entries 0–6 and 8 read MomYC, while 7, 26, 9–11, 19, 25, 22 and
            // 23 read MomXC. Entry 20 has a term only on the resisting side of this case.
            WallStructure.ResultData.SumMomDrCLRFD_S1a =
                DrivingMoment(WallStructure.ResultData.MomYC[0]) * (WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[0])]) +
                DrivingMoment(WallStructure.ResultData.MomYC[1]) * (WallStructure.LoadFactors.GdDc[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[1])]) +
                DrivingMoment(WallStructure.ResultData.MomYC[2]) * (WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[2])]) +
                DrivingMoment(WallStructure.ResultData.MomYC[3]) * (WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[3])]) +
                DrivingMoment(WallStructure.ResultData.MomYC[4]) * (WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[4])]) +
                DrivingMoment(WallStructure.ResultData.MomYC[5]) * (WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[5])]) +
                DrivingMoment(WallStructure.ResultData.MomYC[6]) * (WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[6])]) +
                DrivingMoment(WallStructure.ResultData.MomXC[7]) * (WallStructure.LoadFactors.GdLl[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[7])]) +
                DrivingMoment(WallStructure.ResultData.MomXC[26]) * (WallStructure.LoadFactors.GdLl[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[26])]) +
                DrivingMoment(WallStructure.ResultData.MomYC[8]) * (WallStructure.LoadFactors.GdEs[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[8])]) +
                DrivingMoment(WallStructure.ResultData.MomXC[9]) * (WallStructure.LoadFactors.GdEh[0]) +
                DrivingMoment(WallStructure.ResultData.MomXC[10]) * (WallStructure.LoadFactors.GdLl[0]) +
                DrivingMoment(WallStructure.ResultData.MomXC[11]) * (WallStructure.LoadFactors.GdEs[0]) +
                DrivingMoment(WallStructure.ResultData.MomXC[19]) * (WallStructure.LoadFactors.GdEv[GetLoadFactorForEcc(WallStructure.ResultData.LenXC[19])]) +
                DrivingMoment(WallStructure.ResultData.MomXC[25]) * (WallStructure.LoadFactors.GdLl[0]) +
                DrivingMoment(WallStructure.ResultData.MomXC[22]) +
                DrivingMoment(WallStructure.ResultData.MomXC[23]);


            // Every factored term in this case uses slot 0 of its factor array, with no per-entry
            // slot selection. Entries 7 and 26 are left out of this expression and added by the
            // NhiDesign branch that follows, so the total is complete only after that branch runs.
            // Unlike the other resisting sums, entries 22 and 23 here are read from MomYC; they
            // are added unfactored.
            WallStructure.ResultData.SumMomReCLRFD_S1b =
                ResistingMoment(WallStructure.ResultData.MomYC[0]) * (WallStructure.LoadFactors.GdEv[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[1]) * (WallStructure.LoadFactors.GdDc[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[2]) * (WallStructure.LoadFactors.GdEv[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[3]) * (WallStructure.LoadFactors.GdEv[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[4]) * (WallStructure.LoadFactors.GdEv[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[5]) * (WallStructure.LoadFactors.GdEv[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[6]) * (WallStructure.LoadFactors.GdEv[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[8]) * (WallStructure.LoadFactors.GdEs[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[9]) * (WallStructure.LoadFactors.GdEh[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[10]) * (WallStructure.LoadFactors.GdLl[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[11]) * (WallStructure.LoadFactors.GdEs[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[19]) * (WallStructure.LoadFactors.GdEv[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[20]) * (WallStructure.LoadFactors.GdEv[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[25]) * (WallStructure.LoadFactors.GdLl[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[22]) +
                ResistingMoment(WallStructure.ResultData.MomYC[23]);

            // Exactly one pair of terms is added, so entries 7 and 26 are counted once whichever
            // way the preference is set. The preference decides only which factor array scales
            // them: GdEv[0] when it is true, GdLl[0] when it is false.
            if(GlobalVar.Preferences.NhiDesign)
            {
                // With NhiDesign set, entries 7 and 26 are scaled by GdEv[0]. With a GdEv[0] of
                // 1.35 and a ResistingMoment result of 10, this adds 13.5.
                WallStructure.ResultData.SumMomReCLRFD_S1b += ResistingMoment(WallStructure.ResultData.MomYC[7]) * (WallStructure.LoadFactors.GdEv[0]);
                WallStructure.ResultData.SumMomReCLRFD_S1b += ResistingMoment(WallStructure.ResultData.MomYC[26]) * (WallStructure.LoadFactors.GdEv[0]);
            }
            else
            {
                // Without NhiDesign, the same two entries take the GdLl[0] factor instead.
                WallStructure.ResultData.SumMomReCLRFD_S1b += ResistingMoment(WallStructure.ResultData.MomYC[7]) * (WallStructure.LoadFactors.GdLl[0]);
                WallStructure.ResultData.SumMomReCLRFD_S1b += ResistingMoment(WallStructure.ResultData.MomYC[26]) * (WallStructure.LoadFactors.GdLl[0]);
            }

            // The plain assignment resets the total before the += steps below add to it. It must
            // stay first: if these steps were reordered, or it were turned into +=, the value from
            // an earlier run would carry into the new one. Only entries 0–6 are summed at this
            // point, all read from MomYC.
            WallStructure.ResultData.SumMomDrCLRFD_S1b =
                DrivingMoment(WallStructure.ResultData.MomYC[0]) * (WallStructure.LoadFactors.GdEv[0]) +
                DrivingMoment(WallStructure.ResultData.MomYC[1]) * (WallStructure.LoadFactors.GdDc[0]) +
                DrivingMoment(WallStructure.ResultData.MomYC[2]) * (WallStructure.LoadFactors.GdEv[0]) +
                DrivingMoment(WallStructure.ResultData.MomYC[3]) * (WallStructure.LoadFactors.GdEv[0]) +
                DrivingMoment(WallStructure.ResultData.MomYC[4]) * (WallStructure.LoadFactors.GdEv[0]) +
                DrivingMoment(WallStructure.ResultData.MomYC[5]) * (WallStructure.LoadFactors.GdEv[0]) +
                DrivingMoment(WallStructure.ResultData.MomYC[6]) * (WallStructure.LoadFactors.GdEv[0])
                ;


            // This mirrors the resisting-side switch. Entries 7 and 26 are read from MomYC here
            // and get GdEv[0] or GdLl[0] according to the preference.
            if(GlobalVar.Preferences.NhiDesign)
            {
                WallStructure.ResultData.SumMomDrCLRFD_S1b += DrivingMoment(WallStructure.ResultData.MomYC[7]) * (WallStructure.LoadFactors.GdEv[0]);
                WallStructure.ResultData.SumMomDrCLRFD_S1b += DrivingMoment(WallStructure.ResultData.MomYC[26]) * (WallStructure.LoadFactors.GdEv[0]);
            }
            else
            {
                WallStructure.ResultData.SumMomDrCLRFD_S1b += DrivingMoment(WallStructure.ResultData.MomYC[7]) * (WallStructure.LoadFactors.GdLl[0]);
                WallStructure.ResultData.SumMomDrCLRFD_S1b += DrivingMoment(WallStructure.ResultData.MomYC[26]) * (WallStructure.LoadFactors.GdLl[0]);
            }

            // The remaining driving terms are added last. Entry 8 reads MomYC, and entries 9, 10,
            // 25, 11, 19, 22 and 23 read MomXC. Entries 22 and 23 are unfactored, and entry 20 has
            // no driving term in this case.
            WallStructure.ResultData.SumMomDrCLRFD_S1b +=
                DrivingMoment(WallStructure.ResultData.MomYC[8]) * (WallStructure.LoadFactors.GdEs[0]) +
                DrivingMoment(WallStructure.ResultData.MomXC[9]) * (WallStructure.LoadFactors.GdEh[0]) +
                DrivingMoment(WallStructure.ResultData.MomXC[10]) * (WallStructure.LoadFactors.GdLl[0]) +
                DrivingMoment(WallStructure.ResultData.MomXC[25]) * (WallStructure.LoadFactors.GdLl[0]) +
                DrivingMoment(WallStructure.ResultData.MomXC[11]) * (WallStructure.LoadFactors.GdEs[0]) +
                DrivingMoment(WallStructure.ResultData.MomXC[19]) * (WallStructure.LoadFactors.GdEv[0]) +
                DrivingMoment(WallStructure.ResultData.MomXC[22]) +
                DrivingMoment(WallStructure.ResultData.MomXC[23]);


            // In this resisting sum, entries 0–8 take slot 3 of their arrays. Entries 9, 10, 11
            // and 16 take slot 2, entries 19 and 20 take GdEv[0], and entry 25 takes GdLl[0].
            // Entry 16 is added with GdEh[2], but entries 12–15 and 17 have no resisting term.
            // Entry 26 does not appear in any of the CSLRFD sums.
            WallStructure.ResultData.SumMomReCSLRFD_S1a =
                ResistingMoment(WallStructure.ResultData.MomYC[0]) * (WallStructure.LoadFactors.GdEv[3]) +
                ResistingMoment(WallStructure.ResultData.MomYC[1]) * (WallStructure.LoadFactors.GdDc[3]) +
                ResistingMoment(WallStructure.ResultData.MomYC[2]) * (WallStructure.LoadFactors.GdEv[3]) +
                ResistingMoment(WallStructure.ResultData.MomYC[3]) * (WallStructure.LoadFactors.GdEv[3]) +
                ResistingMoment(WallStructure.ResultData.MomYC[4]) * (WallStructure.LoadFactors.GdEv[3]) +
                ResistingMoment(WallStructure.ResultData.MomYC[5]) * (WallStructure.LoadFactors.GdEv[3]) +
                ResistingMoment(WallStructure.ResultData.MomYC[6]) * (WallStructure.LoadFactors.GdEv[3]) +
                ResistingMoment(WallStructure.ResultData.MomYC[7]) * (WallStructure.LoadFactors.GdLl[3]) +
                ResistingMoment(WallStructure.ResultData.MomYC[8]) * (WallStructure.LoadFactors.GdEs[3]) +
                ResistingMoment(WallStructure.ResultData.MomYC[9]) * (WallStructure.LoadFactors.GdEh[2]) +
                ResistingMoment(WallStructure.ResultData.MomYC[10]) * (WallStructure.LoadFactors.GdLl[2]) +
                ResistingMoment(WallStructure.ResultData.MomYC[11]) * (WallStructure.LoadFactors.GdEs[2]) +
                ResistingMoment(WallStructure.ResultData.MomYC[16]) * (WallStructure.LoadFactors.GdEh[2]) +
                ResistingMoment(WallStructure.ResultData.MomYC[19]) * (WallStructure.LoadFactors.GdEv[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[20]) * (WallStructure.LoadFactors.GdEv[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[25]) * (WallStructure.LoadFactors.GdLl[0]) +
                ResistingMoment(WallStructure.ResultData.MomXC[22]) + 
                ResistingMoment(WallStructure.ResultData.MomXC[23]);

            // Entries 0–6 and 8–11 take slot 2, while entry 7 takes GdLl[3]. Entries 12, 13, 14,
            // 15, 17 and 16 are added with no factor, so entry 16 is unfactored here but scaled by
            // GdEh[2] on the resisting side. Entry 19 takes GdEv[0] and entry 25 takes GdLl[2].
            // Entries 22 and 23 stay unfactored as in the other cases.
            WallStructure.ResultData.SumMomDrCSLRFD_S1a =
                DrivingMoment(WallStructure.ResultData.MomYC[0]) * (WallStructure.LoadFactors.GdEv[2]) +
                DrivingMoment(WallStructure.ResultData.MomYC[1]) * (WallStructure.LoadFactors.GdDc[2]) +
                DrivingMoment(WallStructure.ResultData.MomYC[2]) * (WallStructure.LoadFactors.GdEv[2]) +
                DrivingMoment(WallStructure.ResultData.MomYC[3]) * (WallStructure.LoadFactors.GdEv[2]) +
                DrivingMoment(WallStructure.ResultData.MomYC[4]) * (WallStructure.LoadFactors.GdEv[2]) +
                DrivingMoment(WallStructure.ResultData.MomYC[5]) * (WallStructure.LoadFactors.GdEv[2]) +
                DrivingMoment(WallStructure.ResultData.MomYC[6]) * (WallStructure.LoadFactors.GdEv[2]) +
                DrivingMoment(WallStructure.ResultData.MomYC[7]) * (WallStructure.LoadFactors.GdLl[3]) +
                DrivingMoment(WallStructure.ResultData.MomYC[8]) * (WallStructure.LoadFactors.GdEs[2]) +
                DrivingMoment(WallStructure.ResultData.MomXC[9]) * (WallStructure.LoadFactors.GdEh[2]) +
                DrivingMoment(WallStructure.ResultData.MomXC[10]) * (WallStructure.LoadFactors.GdLl[2]) +
                DrivingMoment(WallStructure.ResultData.MomXC[11]) * (WallStructure.LoadFactors.GdEs[2]) +
                DrivingMoment(WallStructure.ResultData.MomXC[12]) +
                DrivingMoment(WallStructure.ResultData.MomXC[13]) +
                DrivingMoment(WallStructure.ResultData.MomXC[14]) +
                DrivingMoment(WallStructure.ResultData.MomXC[15]) +
                DrivingMoment(WallStructure.ResultData.MomXC[17]) +
                DrivingMoment(WallStructure.ResultData.MomXC[16]) +
                DrivingMoment(WallStructure.ResultData.MomXC[19]) * (WallStructure.LoadFactors.GdEv[0]) +
                DrivingMoment(WallStructure.ResultData.MomXC[25]) * (WallStructure.LoadFactors.GdLl[2]) +
                DrivingMoment(WallStructure.ResultData.MomXC[22]) +
                DrivingMoment(WallStructure.ResultData.MomXC[23]);

            // This case uses slot 2 for every entry from 0 to 11, including entry 7. It also uses
            // slot 2 for entries 16 and 25, while entries 19 and 20 keep GdEv[0]. Compared with
            // CSLRFD_S1a, only the slots for entries 0–8 and 25 differ; the set of entries is the
            // same.
            WallStructure.ResultData.SumMomReCSLRFD_S1b =
                ResistingMoment(WallStructure.ResultData.MomYC[0]) * (WallStructure.LoadFactors.GdEv[2]) +
                ResistingMoment(WallStructure.ResultData.MomYC[1]) * (WallStructure.LoadFactors.GdDc[2]) +
                ResistingMoment(WallStructure.ResultData.MomYC[2]) * (WallStructure.LoadFactors.GdEv[2]) +
                ResistingMoment(WallStructure.ResultData.MomYC[3]) * (WallStructure.LoadFactors.GdEv[2]) +
                ResistingMoment(WallStructure.ResultData.MomYC[4]) * (WallStructure.LoadFactors.GdEv[2]) +
                ResistingMoment(WallStructure.ResultData.MomYC[5]) * (WallStructure.LoadFactors.GdEv[2]) +
                ResistingMoment(WallStructure.ResultData.MomYC[6]) * (WallStructure.LoadFactors.GdEv[2]) +
                ResistingMoment(WallStructure.ResultData.MomYC[7]) * (WallStructure.LoadFactors.GdLl[2]) +
                ResistingMoment(WallStructure.ResultData.MomYC[8]) * (WallStructure.LoadFactors.GdEs[2]) +
                ResistingMoment(WallStructure.ResultData.MomYC[9]) * (WallStructure.LoadFactors.GdEh[2]) +
                ResistingMoment(WallStructure.ResultData.MomYC[10]) * (WallStructure.LoadFactors.GdLl[2]) +
                ResistingMoment(WallStructure.ResultData.MomYC[11]) * (WallStructure.LoadFactors.GdEs[2]) +
                ResistingMoment(WallStructure.ResultData.MomYC[16]) * (WallStructure.LoadFactors.GdEh[2]) +
                ResistingMoment(WallStructure.ResultData.MomYC[19]) * (WallStructure.LoadFactors.GdEv[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[20]) * (WallStructure.LoadFactors.GdEv[0]) +
                ResistingMoment(WallStructure.ResultData.MomYC[25]) * (WallStructure.LoadFactors.GdLl[2]) +
                ResistingMoment(WallStructure.ResultData.MomXC[22]) +
                ResistingMoment(WallStructure.ResultData.MomXC[23]);

            // This driving sum matches the CSLRFD_S1a one term for term except entry 7. Here entry
            // 7 takes GdLl[2] instead of GdLl[3].
            WallStructure.ResultData.SumMomDrCSLRFD_S1b =
                DrivingMoment(WallStructure.ResultData.MomYC[0]) * (WallStructure.LoadFactors.GdEv[2]) +
                DrivingMoment(WallStructure.ResultData.MomYC[1]) * (WallStructure.LoadFactors.GdDc[2]) +
                DrivingMoment(WallStructure.ResultData.MomYC[2]) * (WallStructure.LoadFactors.GdEv[2]) +
                DrivingMoment(WallStructure.ResultData.MomYC[3]) * (WallStructure.LoadFactors.GdEv[2]) +
                DrivingMoment(WallStructure.ResultData.MomYC[4]) * (WallStructure.LoadFactors.GdEv[2]) +
                DrivingMoment(WallStructure.ResultData.MomYC[5]) * (WallStructure.LoadFactors.GdEv[2]) +
                DrivingMoment(WallStructure.ResultData.MomYC[6]) * (WallStructure.LoadFactors.GdEv[2]) +
                DrivingMoment(WallStructure.ResultData.MomYC[7]) * (WallStructure.LoadFactors.GdLl[2]) +
                DrivingMoment(WallStructure.ResultData.MomYC[8]) * (WallStructure.LoadFactors.GdEs[2]) +
                DrivingMoment(WallStructure.ResultData.MomXC[9]) * (WallStructure.LoadFactors.GdEh[2]) +
                DrivingMoment(WallStructure.ResultData.MomXC[10]) * (WallStructure.LoadFactors.GdLl[2]) +
                DrivingMoment(WallStructure.ResultData.MomXC[11]) * (WallStructure.LoadFactors.GdEs[2]) +
                DrivingMoment(WallStructure.ResultData.MomXC[12]) +
                DrivingMoment(WallStructure.ResultData.MomXC[13]) +
                DrivingMoment(WallStructure.ResultData.MomXC[14]) +
                DrivingMoment(WallStructure.ResultData.MomXC[15]) +
                DrivingMoment(WallStructure.ResultData.MomXC[17]) +
                DrivingMoment(WallStructure.ResultData.MomXC[16]) +
                DrivingMoment(WallStructure.ResultData.MomXC[19]) * (WallStructure.LoadFactors.GdEv[0]) +
                DrivingMoment(WallStructure.ResultData.MomXC[25]) * (WallStructure.LoadFactors.GdLl[2]) +
                DrivingMoment(WallStructure.ResultData.MomXC[22]) +
                DrivingMoment(WallStructure.ResultData.MomXC[23]);


            // Every factored term in the service case uses slot 4 of its array. Entries 22 and 23
            // are again read from MomXC and added unfactored. Entries 12–17 and 26 have no term in
            // either service sum.
            WallStructure.ResultData.SumMomReCLRFD_Service =
                ResistingMoment(WallStructure.ResultData.MomYC[0]) * (WallStructure.LoadFactors.GdEv[4]) +
                ResistingMoment(WallStructure.ResultData.MomYC[1]) * (WallStructure.LoadFactors.GdDc[4]) +
                ResistingMoment(WallStructure.ResultData.MomYC[2]) * (WallStructure.LoadFactors.GdEv[4]) +
                ResistingMoment(WallStructure.ResultData.MomYC[3]) * (WallStructure.LoadFactors.GdEv[4]) +
                ResistingMoment(WallStructure.ResultData.MomYC[4]) * (WallStructure.LoadFactors.GdEv[4]) +
                ResistingMoment(WallStructure.ResultData.MomYC[5]) * (WallStructure.LoadFactors.GdEv[4]) +
                ResistingMoment(WallStructure.ResultData.MomYC[6]) * (WallStructure.LoadFactors.GdEv[4]) +
                ResistingMoment(WallStructure.ResultData.MomYC[7]) * (WallStructure.LoadFactors.GdLl[4]) +
                ResistingMoment(WallStructure.ResultData.MomYC[8])* (WallStructure.LoadFactors.GdEs[4]) +
                ResistingMoment(WallStructure.ResultData.MomYC[9]) * (WallStructure.LoadFactors.GdEh[4]) +
                ResistingMoment(WallStructure.ResultData.MomYC[10]) * (WallStructure.LoadFactors.GdLl[4]) +
            ResistingMoment(WallStructure.ResultData.MomYC[11]) * (WallStructure.LoadFactors.GdEs[4]) +
                ResistingMoment(WallStructure.ResultData.MomYC[19]) * (WallStructure.LoadFactors.GdEv[4]) +
                ResistingMoment(WallStructure.ResultData.MomYC[20]) * (WallStructure.LoadFactors.GdEv[4]) +
                ResistingMoment(WallStructure.ResultData.MomYC[25]) * (WallStructure.LoadFactors.GdLl[4]) +
            ResistingMoment(WallStructure.ResultData.MomXC[22]) + 
                ResistingMoment(WallStructure.ResultData.MomXC[23]);

            // This driving side uses the same slot 4 factors as the resisting service sum. Entries
            // 0–8 read MomYC, and the rest read MomXC.
            WallStructure.ResultData.SumMomDrCLRFD_Service =
                DrivingMoment(WallStructure.ResultData.MomYC[0]) * (WallStructure.LoadFactors.GdEv[4]) +
                DrivingMoment(WallStructure.ResultData.MomYC[1]) * (WallStructure.LoadFactors.GdDc[4]) +
                DrivingMoment(WallStructure.ResultData.MomYC[2]) * (WallStructure.LoadFactors.GdEv[4]) +
                DrivingMoment(WallStructure.ResultData.MomYC[3]) * (WallStructure.LoadFactors.GdEv[4]) +
                DrivingMoment(WallStructure.ResultData.MomYC[4]) * (WallStructure.LoadFactors.GdEv[4]) +
                DrivingMoment(WallStructure.ResultData.MomYC[5]) * (WallStructure.LoadFactors.GdEv[4]) +
                DrivingMoment(WallStructure.ResultData.MomYC[6]) * (WallStructure.LoadFactors.GdEv[4]) +
                DrivingMoment(WallStructure.ResultData.MomYC[7]) * (WallStructure.LoadFactors.GdLl[4]) +
                DrivingMoment(WallStructure.ResultData.MomYC[8])* (WallStructure.LoadFactors.GdEs[4]) +
                DrivingMoment(WallStructure.ResultData.MomXC[9]) * (WallStructure.LoadFactors.GdEh[4]) +
                DrivingMoment(WallStructure.ResultData.MomXC[10]) * (WallStructure.LoadFactors.GdLl[4]) +
                DrivingMoment(WallStructure.ResultData.MomXC[11]) * (WallStructure.LoadFactors.GdEs[4]) +
                DrivingMoment(WallStructure.ResultData.MomXC[19]) * (WallStructure.LoadFactors.GdEv[4]) +
                DrivingMoment(WallStructure.ResultData.MomXC[25]) * (WallStructure.LoadFactors.GdLl[4]) +
                DrivingMoment(WallStructure.ResultData.MomXC[22]) +
                DrivingMoment(WallStructure.ResultData.MomXC[23]);


            // Unlike the sums above, these terms use the MomYC values directly, without passing
            // them through ResistingMoment. Entry 0 has no term, and entry 7 is multiplied by 0,
            // so any finite value contributes nothing. Entries 12, 13, 14, 15 and 17 are totalled
            // and halved with no load factor; values of 40, 20, 0, 0 and 0 add 0.5 × 60 = 30.
            // Entry 16 is kept in full, scaled by GdEh[2].
            WallStructure.ResultData.SumMomReCSLRFD_Pae_S1a = 
                WallStructure.ResultData.MomYC[1] * (WallStructure.LoadFactors.GdDc[2]) +
                WallStructure.ResultData.MomYC[2] * (WallStructure.LoadFactors.GdEv[2]) +
                WallStructure.ResultData.MomYC[3] * (WallStructure.LoadFactors.GdEv[2]) +
                WallStructure.ResultData.MomYC[4] * (WallStructure.LoadFactors.GdEv[2]) +
                WallStructure.ResultData.MomYC[5] * (WallStructure.LoadFactors.GdEv[2]) +
                WallStructure.ResultData.MomYC[6] * (WallStructure.LoadFactors.GdEv[2]) +
                WallStructure.ResultData.MomYC[7] * 0 +
                WallStructure.ResultData.MomYC[8] * (WallStructure.LoadFactors.GdEs[2]) +
                WallStructure.ResultData.MomYC[9] * (WallStructure.LoadFactors.GdEh[2]) +
                WallStructure.ResultData.MomYC[10] * (WallStructure.LoadFactors.GdLl[2]) +
                WallStructure.ResultData.MomYC[11] * (WallStructure.LoadFactors.GdEs[2]) +
                0.5 * (WallStructure.ResultData.MomYC[12] + WallStructure.ResultData.MomYC[13] + WallStructure.ResultData.MomYC[14] + WallStructure.ResultData.MomYC[15] + WallStructure.ResultData.MomYC[17]) +
                WallStructure.ResultData.MomYC[16] * (WallStructure.LoadFactors.GdEh[2]) +
                WallStructure.ResultData.MomYC[19] * (WallStructure.LoadFactors.GdEv[2]) +
                WallStructure.ResultData.MomYC[20] * (WallStructure.LoadFactors.GdEv[2]);

            // This is the Pir counterpart of the Pae sum with the weighting swapped. Entries 12–15
            // and 17 are added in full and unfactored, and entry 16 is halved and scaled by
            // GdEh[2]. For example, an entry 16 of 40 with GdEh[2] of 1.5 adds 0.5 × 40 × 1.5 =
            // 30. Every other term matches the Pae resisting sum.
            WallStructure.ResultData.SumMomReCSLRFD_Pir_S1a = 
                WallStructure.ResultData.MomYC[1] * (WallStructure.LoadFactors.GdDc[2]) +
                WallStructure.ResultData.MomYC[2] * (WallStructure.LoadFactors.GdEv[2]) +
                WallStructure.ResultData.MomYC[3] * (WallStructure.LoadFactors.GdEv[2]) +
                WallStructure.ResultData.MomYC[4] * (WallStructure.LoadFactors.GdEv[2]) +
                WallStructure.ResultData.MomYC[5] * (WallStructure.LoadFactors.GdEv[2]) +
                WallStructure.ResultData.MomYC[6] * (WallStructure.LoadFactors.GdEv[2]) +
                WallStructure.ResultData.MomYC[7] * 0 +
                WallStructure.ResultData.MomYC[8] * (WallStructure.LoadFactors.GdEs[2]) +
                WallStructure.ResultData.MomYC[9] * (WallStructure.LoadFactors.GdEh[2]) +
                WallStructure.ResultData.MomYC[10] * (WallStructure.LoadFactors.GdLl[2]) +
                WallStructure.ResultData.MomYC[11] * (WallStructure.LoadFactors.GdEs[2]) +
                WallStructure.ResultData.MomYC[12] +
                WallStructure.ResultData.MomYC[13] +
                WallStructure.ResultData.MomYC[14] +
                WallStructure.ResultData.MomYC[15] +
                WallStructure.ResultData.MomYC[17] +
                0.5 * WallStructure.ResultData.MomYC[16] * (WallStructure.LoadFactors.GdEh[2]) +
                WallStructure.ResultData.MomYC[19] * (WallStructure.LoadFactors.GdEv[2]) +
                WallStructure.ResultData.MomYC[20] * (WallStructure.LoadFactors.GdEv[2]);

            // This driving sum has terms only for entries 9–17 and 19, all read directly from
            // MomXC without DrivingMoment. Entries 0–8 have no term, unlike the other driving
            // sums. Entries 12–15 and 17 are halved, and entry 16 is kept whole with GdEh[2], as
            // on the Pae resisting side.
            WallStructure.ResultData.SumMomDrCSLRFD_Pae_S1a =
                WallStructure.ResultData.MomXC[9] * (WallStructure.LoadFactors.GdEh[2]) +
                WallStructure.ResultData.MomXC[10] * (WallStructure.LoadFactors.GdLl[2]) +
                WallStructure.ResultData.MomXC[11] * (WallStructure.LoadFactors.GdEs[2]) +
                0.5 * (WallStructure.ResultData.MomXC[12] + WallStructure.ResultData.MomXC[13] + WallStructure.ResultData.MomXC[14] + WallStructure.ResultData.MomXC[15] + WallStructure.ResultData.MomXC[17]) +
                WallStructure.ResultData.MomXC[16] * (WallStructure.LoadFactors.GdEh[2]) +
                WallStructure.ResultData.MomXC[19] * (WallStructure.LoadFactors.GdEv[2]);

            // This uses the same entries as the Pae driving sum with the Pir weighting. Entries
            // 12–15 and 17 are added in full, and only entry 16 is halved, then scaled by GdEh[2].
            WallStructure.ResultData.SumMomDrCSLRFD_Pir_S1a =
                WallStructure.ResultData.MomXC[9] * (WallStructure.LoadFactors.GdEh[2]) +
                WallStructure.ResultData.MomXC[10] * (WallStructure.LoadFactors.GdLl[2]) +
                WallStructure.ResultData.MomXC[11] * (WallStructure.LoadFactors.GdEs[2]) +
                WallStructure.ResultData.MomXC[12] +
                WallStructure.ResultData.MomXC[13] +
                WallStructure.ResultData.MomXC[14] +
                WallStructure.ResultData.MomXC[15] +
                WallStructure.ResultData.MomXC[17] +
                0.5 * WallStructure.ResultData.MomXC[16] * (WallStructure.LoadFactors.GdEh[2]) +
                WallStructure.ResultData.MomXC[19] * (WallStructure.LoadFactors.GdEv[2]);

            // The copy runs after all four Pae/Pir sums are computed, so ResultData_LvlPd receives
            // this run's values. Only these four totals are copied; the other sums stay in
            // ResultData alone. When Calc_Levelpd is false, ResultData_LvlPd keeps whatever values
            // it held before.
            if (GlobalVar.Calc_Levelpd)
            {
                WallStructure.ResultData_LvlPd.SumMomReCSLRFD_Pae_S1a = WallStructure.ResultData.SumMomReCSLRFD_Pae_S1a;
                WallStructure.ResultData_LvlPd.SumMomReCSLRFD_Pir_S1a = WallStructure.ResultData.SumMomReCSLRFD_Pir_S1a;
                WallStructure.ResultData_LvlPd.SumMomDrCSLRFD_Pae_S1a = WallStructure.ResultData.SumMomDrCSLRFD_Pae_S1a;
                WallStructure.ResultData_LvlPd.SumMomDrCSLRFD_Pir_S1a = WallStructure.ResultData.SumMomDrCSLRFD_Pir_S1a;
            }

        }
    }
}
