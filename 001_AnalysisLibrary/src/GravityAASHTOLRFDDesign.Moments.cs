/*
 * Computes the factored resisting and driving (overturning) moment sums for a gravity wall under
 * several load cases and stores them on WallStructure.ResultData. SumMoments first runs the base
 * class version. It then builds each sum as a weighted total of per-component moments, mostly MomY
 * on the resisting side and MomX on the driving side, with each term multiplied by a load factor
 * picked by index from WallStructure.LoadFactors. The seismic sums are computed only when seismic
 * is on. When GetCalcLevelingPad is true, the results are copied into ResultData_LvlPd.
 * SumMomentsCenter uses the same test to choose between two inherited routines for moments about a
 * center point.
 */
using AnalysisLibrary.Routines;
namespace AnalysisLibrary
{
    /// <summary>
	/// This is the calculation sheet for a gravity wall.
	/// Per AASHTO LRFD 2017 design procedures
    /// </summary>>
    public partial class GravityAASHTOLRFDDesign : GravityAASHTO_17th_Ed
    { 
        /// <summary>
        /// Calculate the destablizing and resisting sums of moments LRFD
        /// </summary>
        public override void SumMoments()
        {

            //check for stem of hollow core units then 80% of Ev, see 5.8.6.4
            double hollowstemadjustment = 1;
            // Only the last entry of WallRows decides the adjustment. An empty WallRows makes the
            // index Count - 1 equal to -1 and the indexer throws, so at least one row must exist
            // before this method runs.
            if (WallStructure.WallRows[WallStructure.WallRows.Count - 1].HollowUnit)
            {
                // The 0.8 multiplies only the MomY[0] term, and only in four sums: the static S1a
                // resisting sum and the three seismic S1a resisting sums (plain, Pae and Pir). The
                // S1b and Service sums always use the full MomY[0]. For example, MomY[0] = 100
                // with GdEv[1] = 1.0 contributes 80 to SumMomReLRFD_S1a for a hollow top row, and
                // 100 otherwise.
                hollowstemadjustment = .8;
            }

            //Initial lines
            base.SumMoments();

            //Now all backfill components of wall are considered here
            WallStructure.ResultData.SumMomReLRFD_S1a = hollowstemadjustment * WallStructure.ResultData.MomY[0] * WallStructure.LoadFactors.GdEv[1]
                                                            + WallStructure.ResultData.MomY[1] * WallStructure.LoadFactors.GdDc[1]
                                                            + WallStructure.ResultData.MomY[2] * WallStructure.LoadFactors.GdEv[1]
                                                            + WallStructure.ResultData.MomY[5] * WallStructure.LoadFactors.GdEv[1]
                                                            + WallStructure.ResultData.MomY[6] * WallStructure.LoadFactors.GdEv[1]
                                                            + WallStructure.ResultData.MomY[7] * WallStructure.LoadFactors.GdLl[1]
                                                            + WallStructure.ResultData.MomY[26] * WallStructure.LoadFactors.GdLl[1]
                                                            + WallStructure.ResultData.MomY[8] * WallStructure.LoadFactors.GdEs[1]
                                                            + WallStructure.ResultData.MomY[9] * WallStructure.LoadFactors.GdEh[0]
                                                            + WallStructure.ResultData.MomY[10] * WallStructure.LoadFactors.GdLl[0] //Surcahrge
                                                            + WallStructure.ResultData.MomY[25] * WallStructure.LoadFactors.GdLl[0] //Wall fh
                                                            + WallStructure.ResultData.MomY[11] * WallStructure.LoadFactors.GdEs[0]
                                                            + WallStructure.ResultData.MomX[18] * WallStructure.LoadFactors.GdDc[1]
                                                            + WallStructure.ResultData.MomY[19] * WallStructure.LoadFactors.GdEv[0]
                                                            + WallStructure.ResultData.MomY[21] * WallStructure.LoadFactors.GdDc[1];
            // The S1a driving sum uses only MomX terms. EH, LL, ES and EV take index-0 factors and
            // DC takes index 1. MomX[22] and MomX[23] are added with no factor. The resisting sum
            // just above uses index-1 factors on the gravity terms and index 0 on MomY[9], 10, 25,
            // 11 and 19. MomX[18] * GdDc[1] appears on both sides with the same factor.
            WallStructure.ResultData.SumMomDrLRFD_S1a = WallStructure.ResultData.MomX[9] * WallStructure.LoadFactors.GdEh[0]
                                                            + WallStructure.ResultData.MomX[10] * WallStructure.LoadFactors.GdLl[0] //Surcahrge
                                                            + WallStructure.ResultData.MomX[25] * WallStructure.LoadFactors.GdLl[0] //Wall fh
                                                            + WallStructure.ResultData.MomX[11] * WallStructure.LoadFactors.GdEs[0]
                                                            + WallStructure.ResultData.MomX[18] * WallStructure.LoadFactors.GdDc[1]
                                                            + WallStructure.ResultData.MomX[19] * WallStructure.LoadFactors.GdEv[0]
                                                            + WallStructure.ResultData.MomX[21] * WallStructure.LoadFactors.GdDc[1]
                                                            + WallStructure.ResultData.MomX[22]
                                                            + WallStructure.ResultData.MomX[23];
            // S1b resisting repeats the S1a term list with every factor taken from index 0. It has
            // no hollowstemadjustment on MomY[0]. For example, with GdEv[0] = 0.9 a MomY[2] of 50
            // adds 45 here, while S1a adds 50 * GdEv[1].
            WallStructure.ResultData.SumMomReLRFD_S1b = WallStructure.ResultData.MomY[0] * WallStructure.LoadFactors.GdEv[0]
                                                            + WallStructure.ResultData.MomY[1] * WallStructure.LoadFactors.GdDc[0]
                                                            + WallStructure.ResultData.MomY[2] * WallStructure.LoadFactors.GdEv[0]
                                                            + WallStructure.ResultData.MomY[5] * WallStructure.LoadFactors.GdEv[0]
                                                            + WallStructure.ResultData.MomY[6] * WallStructure.LoadFactors.GdEv[0]
                                                            + WallStructure.ResultData.MomY[7] * WallStructure.LoadFactors.GdLl[0]
                                                            + WallStructure.ResultData.MomY[26] * WallStructure.LoadFactors.GdLl[0]
                                                            + WallStructure.ResultData.MomY[8] * WallStructure.LoadFactors.GdEs[0]
                                                            + WallStructure.ResultData.MomY[9] * WallStructure.LoadFactors.GdEh[0]
                                                            + WallStructure.ResultData.MomY[10] * WallStructure.LoadFactors.GdLl[0] //Surcahrge
                                                            + WallStructure.ResultData.MomY[25] * WallStructure.LoadFactors.GdLl[0] //Wall fh
                                                            + WallStructure.ResultData.MomY[11] * WallStructure.LoadFactors.GdEs[0]
                                                            + WallStructure.ResultData.MomX[18] * WallStructure.LoadFactors.GdDc[0]
                                                            + WallStructure.ResultData.MomY[19] * WallStructure.LoadFactors.GdEv[0]
                                                            + WallStructure.ResultData.MomY[21] * WallStructure.LoadFactors.GdDc[0];
            // S1b driving matches S1a driving except for MomX[18] and MomX[21], which take GdDc[0]
            // in place of GdDc[1]. The other factors were already index 0, and MomX[22] and
            // MomX[23] again enter unfactored.
            WallStructure.ResultData.SumMomDrLRFD_S1b = WallStructure.ResultData.MomX[9] * WallStructure.LoadFactors.GdEh[0]
                                                            + WallStructure.ResultData.MomX[10] * WallStructure.LoadFactors.GdLl[0] //Surcahrge
                                                            + WallStructure.ResultData.MomX[25] * WallStructure.LoadFactors.GdLl[0] //Wall fh
                                                            + WallStructure.ResultData.MomX[11] * WallStructure.LoadFactors.GdEs[0]
                                                            + WallStructure.ResultData.MomX[18] * WallStructure.LoadFactors.GdDc[0]
                                                            + WallStructure.ResultData.MomX[19] * WallStructure.LoadFactors.GdEv[0]
                                                            + WallStructure.ResultData.MomX[21] * WallStructure.LoadFactors.GdDc[0]
                                                            + WallStructure.ResultData.MomX[22]
                                                            + WallStructure.ResultData.MomX[23];
            // The Service resisting sum uses index 4 for every factor and has no hollow-unit
            // reduction. Its MomY[0] term is multiplied by GdEs[4], while every other resisting
            // sum here pairs MomY[0] with a GdEv factor.
            WallStructure.ResultData.SumMomReLRFD_Service = WallStructure.ResultData.MomY[0] * WallStructure.LoadFactors.GdEs[4]
                                                            + WallStructure.ResultData.MomY[1] * WallStructure.LoadFactors.GdDc[4]
                                                            + WallStructure.ResultData.MomY[2] * WallStructure.LoadFactors.GdEv[4]
                                                            + WallStructure.ResultData.MomY[5] * WallStructure.LoadFactors.GdEv[4]
                                                            + WallStructure.ResultData.MomY[6] * WallStructure.LoadFactors.GdEv[4]
                                                            + WallStructure.ResultData.MomY[7] * WallStructure.LoadFactors.GdLl[4]
                                                            + WallStructure.ResultData.MomY[26] * WallStructure.LoadFactors.GdLl[4]
                                                            + WallStructure.ResultData.MomY[8] * WallStructure.LoadFactors.GdEs[4]
                                                            + WallStructure.ResultData.MomY[9] * WallStructure.LoadFactors.GdEh[4]
                                                            + WallStructure.ResultData.MomY[10] * WallStructure.LoadFactors.GdLl[4] //Surcahrge
                                                            + WallStructure.ResultData.MomY[25] * WallStructure.LoadFactors.GdLl[4] //Wall fh
                                                            + WallStructure.ResultData.MomY[11] * WallStructure.LoadFactors.GdEs[4]
                                                            + WallStructure.ResultData.MomX[18] * WallStructure.LoadFactors.GdDc[4]
                                                            + WallStructure.ResultData.MomY[19] * WallStructure.LoadFactors.GdEv[4]
                                                            + WallStructure.ResultData.MomY[21] * WallStructure.LoadFactors.GdDc[4];
            // The Service driving sum follows the same term list as the other static driving sums,
            // with all factors at index 4. MomX[22] and MomX[23] are still added unfactored.
            WallStructure.ResultData.SumMomDrLRFD_Service = WallStructure.ResultData.MomX[9] * WallStructure.LoadFactors.GdEh[4]
                                                            + WallStructure.ResultData.MomX[10] * WallStructure.LoadFactors.GdLl[4] //Surcahrge
                                                            + WallStructure.ResultData.MomX[25] * WallStructure.LoadFactors.GdLl[4] //Wall fh
                                                            + WallStructure.ResultData.MomX[11] * WallStructure.LoadFactors.GdEs[4]
                                                            + WallStructure.ResultData.MomX[18] * WallStructure.LoadFactors.GdDc[4]
                                                            + WallStructure.ResultData.MomX[19] * WallStructure.LoadFactors.GdEv[4]
                                                            + WallStructure.ResultData.MomX[21] * WallStructure.LoadFactors.GdDc[4]
                                                            + WallStructure.ResultData.MomX[22]
                                                            + WallStructure.ResultData.MomX[23];
            // This block writes eight fields: the plain, Pae and Pir S1a resisting and driving
            // sums, plus the S1b resisting and driving sums. When SeismicOn is false, this method
            // leaves all eight untouched, so they keep whatever ResultData already held.
            if (WallStructure.Seismic.SeismicOn)
            {
                // kvextmod scales selected resisting terms in the seismic sums. With FKvext = 0.1
                // it is 0.9, so a MomY[1] of 200 with GdDc[3] = 1.0 contributes 180 instead of
                // 200.
                double kvextmod = 1;
                // This test repeats the enclosing condition, so within this block it holds and
                // kvextmod is always set to 1 - FKvext. The initial value of 1 is never used here.
                if (WallStructure.Seismic.SeismicOn)
                {
                    // An FKvext of 0 leaves the scaled terms unchanged. Nothing here limits
                    // FKvext, so a value above 1 would make kvextmod negative and turn those terms
                    // into deductions from the resisting sums.
                    kvextmod = (1 - WallStructure.Seismic.FKvext);
                }
                // In seismic S1a resisting, kvextmod applies to MomY[1], 2, 5, 6 and 7 but not to
                // MomY[0], which gets only hollowstemadjustment. Gravity-type terms take index-3
                // factors and the lateral terms MomY[9], 10, 25 and 11 take index 2. MomY[13] *
                // GdDc[2] and MomY[16] * GdEh[2] are added here; the static sums do not include
                // them.
                WallStructure.ResultData.SumMomReSLRFD_S1a = hollowstemadjustment * WallStructure.ResultData.MomY[0] * WallStructure.LoadFactors.GdEv[3]
                                                            + WallStructure.ResultData.MomY[1] * kvextmod * WallStructure.LoadFactors.GdDc[3]
                                                            + WallStructure.ResultData.MomY[2] * kvextmod * WallStructure.LoadFactors.GdEv[3]
                                                            + WallStructure.ResultData.MomY[5] * kvextmod * WallStructure.LoadFactors.GdEv[3]
                                                            + WallStructure.ResultData.MomY[6] * kvextmod * WallStructure.LoadFactors.GdEv[3]
                                                            + WallStructure.ResultData.MomY[7] * kvextmod * WallStructure.LoadFactors.GdLl[3]
                                                            + WallStructure.ResultData.MomY[26] * WallStructure.LoadFactors.GdLl[3]
                                                            + WallStructure.ResultData.MomY[8] * WallStructure.LoadFactors.GdEs[3]
                                                            + WallStructure.ResultData.MomY[9] * WallStructure.LoadFactors.GdEh[2]
                                                            + WallStructure.ResultData.MomY[10] * WallStructure.LoadFactors.GdLl[2] //Surcahrge
                                                            + WallStructure.ResultData.MomY[25] * WallStructure.LoadFactors.GdLl[2] //Wall fh
                                                            + WallStructure.ResultData.MomY[11] * WallStructure.LoadFactors.GdEs[2]
                                                            + WallStructure.ResultData.MomY[13] * WallStructure.LoadFactors.GdDc[2]
                                                            + WallStructure.ResultData.MomY[16] * WallStructure.LoadFactors.GdEh[2]
                                                            + WallStructure.ResultData.MomX[18] * WallStructure.LoadFactors.GdDc[3]
                                                            + WallStructure.ResultData.MomY[19] * WallStructure.LoadFactors.GdEv[3]
                                                            + WallStructure.ResultData.MomY[21] * WallStructure.LoadFactors.GdDc[3];
                // The Pae variant applies kvextmod to MomY[0] as well, together with
                // hollowstemadjustment. It drops kvextmod from MomY[7], and moves MomY[7], 26 and
                // 8 to index-2 factors. MomY[13] is halved and factored by GdDc[3], so MomY[13] =
                // 40 with GdDc[3] = 1.0 adds 20 rather than the plain sum's 40 * GdDc[2].
                WallStructure.ResultData.SumMomReSLRFD_Pae_S1a = hollowstemadjustment * WallStructure.ResultData.MomY[0] * kvextmod  * WallStructure.LoadFactors.GdEv[3]
                                                            + WallStructure.ResultData.MomY[1] * kvextmod * WallStructure.LoadFactors.GdDc[3]
                                                            + WallStructure.ResultData.MomY[2] * kvextmod * WallStructure.LoadFactors.GdEv[3]
                                                            + WallStructure.ResultData.MomY[5] * kvextmod * WallStructure.LoadFactors.GdEv[3]
                                                            + WallStructure.ResultData.MomY[6] * kvextmod * WallStructure.LoadFactors.GdEv[3]
                                                            + WallStructure.ResultData.MomY[7] * WallStructure.LoadFactors.GdLl[2]
                                                            + WallStructure.ResultData.MomY[26] * WallStructure.LoadFactors.GdLl[2]
                                                            + WallStructure.ResultData.MomY[8] * WallStructure.LoadFactors.GdEs[2]
                                                            + WallStructure.ResultData.MomY[9] * WallStructure.LoadFactors.GdEh[2]
                                                            + WallStructure.ResultData.MomY[10] * WallStructure.LoadFactors.GdLl[2] //Surcahrge
                                                            + WallStructure.ResultData.MomY[25] * WallStructure.LoadFactors.GdLl[2] //Wall fh
                                                            + WallStructure.ResultData.MomY[11] * WallStructure.LoadFactors.GdEs[2]
                                                            + .5*WallStructure.ResultData.MomY[13] * WallStructure.LoadFactors.GdDc[3] //KsPae  on FS vs KaPae LRFD
                                                            + WallStructure.ResultData.MomY[16] * WallStructure.LoadFactors.GdEh[2]
                                                            + WallStructure.ResultData.MomX[18] * WallStructure.LoadFactors.GdDc[3]
                                                            + WallStructure.ResultData.MomY[19] * WallStructure.LoadFactors.GdEv[3]
                                                            + WallStructure.ResultData.MomY[21] * WallStructure.LoadFactors.GdDc[3];
                // Here controllingEhMoment holds the larger of two factored moments for the
                // MomY[9]/MomY[16] pair. It is reassigned below for the driving side, so the
                // resisting value must be used before that point.
                double controllingEhMoment;//8.6.5
                // Compares MomY[9] * GdEh[0] alone against MomY[9] * GdEh[2] plus half of MomY[16]
                // * GdEh[2]. For example, MomY[9] = 100, GdEh[0] = 1.5, GdEh[2] = 1.0 and MomY[16]
                // = 60 give 150 versus 100 + 30 = 130, so 150 is taken. The comparison is strict,
                // so a tie falls to the else branch.
                if (WallStructure.ResultData.MomY[9] * WallStructure.LoadFactors.GdEh[0] > WallStructure.ResultData.MomY[9] * WallStructure.LoadFactors.GdEh[2] + .5 * WallStructure.ResultData.MomY[16] * WallStructure.LoadFactors.GdEh[2])
                {
                    controllingEhMoment = WallStructure.ResultData.MomY[9] * WallStructure.LoadFactors.GdEh[0];
                }
                else {
                    // On a tie both expressions are equal, so taking the else branch gives the
                    // same number as the first branch would.
                    controllingEhMoment = WallStructure.ResultData.MomY[9] * WallStructure.LoadFactors.GdEh[2] + .5 * WallStructure.ResultData.MomY[16] * WallStructure.LoadFactors.GdEh[2];
                }
                // The MomY[9] and MomY[16] terms are left out of this list because
                // controllingEhMoment already carries them. Adding them here as well would count them
                // twice.
                WallStructure.ResultData.SumMomReSLRFD_Pir_S1a = hollowstemadjustment * WallStructure.ResultData.MomY[0] * kvextmod * WallStructure.LoadFactors.GdEv[3]
                                                            + WallStructure.ResultData.MomY[1] * kvextmod * WallStructure.LoadFactors.GdDc[3]
                                                            + WallStructure.ResultData.MomY[2] * kvextmod * WallStructure.LoadFactors.GdEv[3]
                                                            + WallStructure.ResultData.MomY[5] * kvextmod * WallStructure.LoadFactors.GdEv[3]
                                                            + WallStructure.ResultData.MomY[6] * kvextmod  * WallStructure.LoadFactors.GdEv[3]
                                                            + WallStructure.ResultData.MomY[7] * WallStructure.LoadFactors.GdLl[2]
                                                            + WallStructure.ResultData.MomY[26] * WallStructure.LoadFactors.GdLl[2]
                                                            + WallStructure.ResultData.MomY[8] * WallStructure.LoadFactors.GdEs[2]
                                                            + WallStructure.ResultData.MomY[10] * WallStructure.LoadFactors.GdLl[2] //Surcahrge
                                                            + WallStructure.ResultData.MomY[25] * WallStructure.LoadFactors.GdLl[2] //Wall fh
                                                            + WallStructure.ResultData.MomY[11] * WallStructure.LoadFactors.GdEs[2]
                                                            + WallStructure.ResultData.MomY[13] * WallStructure.LoadFactors.GdDc[3]
                                                            + controllingEhMoment
                                                            + WallStructure.ResultData.MomX[18] * WallStructure.LoadFactors.GdDc[3]
                                                            + WallStructure.ResultData.MomY[19] * WallStructure.LoadFactors.GdEv[3]
                                                            + WallStructure.ResultData.MomY[21] * WallStructure.LoadFactors.GdDc[3];

                // The seismic S1a driving sum takes MomX for every term, including MomX[13],
                // MomX[16], MomX[19] and MomX[21].
                WallStructure.ResultData.SumMomDrSLRFD_S1a = WallStructure.ResultData.MomX[9] *
                                            WallStructure.LoadFactors.GdEh[2]
                                            + WallStructure.ResultData.MomX[10] * WallStructure.LoadFactors.GdLl[2] //Surcahrge
                                            + WallStructure.ResultData.MomX[25] * WallStructure.LoadFactors.GdLl[2] //Wall fh
                                            + WallStructure.ResultData.MomX[11] * WallStructure.LoadFactors.GdEs[2]
                                            + WallStructure.ResultData.MomX[13] * WallStructure.LoadFactors.GdDc[2]
                                            + WallStructure.ResultData.MomX[16] * WallStructure.LoadFactors.GdEh[2]
                                            + WallStructure.ResultData.MomX[18] * WallStructure.LoadFactors.GdDc[3]
                                            + WallStructure.ResultData.MomX[19] * WallStructure.LoadFactors.GdEv[2]
                                            + WallStructure.ResultData.MomX[21] * WallStructure.LoadFactors.GdDc[3]
                                            + WallStructure.ResultData.MomX[22]
                                            + WallStructure.ResultData.MomX[23];
                // The Pae driving sum differs from the seismic S1a driving sum in two places.
                // MomX[13] is halved (still with GdDc[2]), and MomX[19] takes GdEv[3] instead of
                // GdEv[2]. With MomX[13] = 30 and GdDc[2] = 1.0, it adds 15 instead of 30.
                WallStructure.ResultData.SumMomDrSLRFD_Pae_S1a = WallStructure.ResultData.MomX[9] *
                                            WallStructure.LoadFactors.GdEh[2]
                                            + WallStructure.ResultData.MomX[10] * WallStructure.LoadFactors.GdLl[2] //Surcahrge
                                            + WallStructure.ResultData.MomX[25] * WallStructure.LoadFactors.GdLl[2] //Wall fh
                                            + WallStructure.ResultData.MomX[11] * WallStructure.LoadFactors.GdEs[2]
                                            + .5 * WallStructure.ResultData.MomX[13] * WallStructure.LoadFactors.GdDc[2] // KsPae on FS vs KaPae LRFD
                                            + WallStructure.ResultData.MomX[16] * WallStructure.LoadFactors.GdEh[2]
                                            + WallStructure.ResultData.MomX[18] * WallStructure.LoadFactors.GdDc[3]
                                            + WallStructure.ResultData.MomX[19] * WallStructure.LoadFactors.GdEv[3]
                                            + WallStructure.ResultData.MomX[21] * WallStructure.LoadFactors.GdDc[3]
                                            + WallStructure.ResultData.MomX[22]
                                            + WallStructure.ResultData.MomX[23];
                // This repeats the resisting-side choice using MomX values and overwrites
                // controllingEhMoment. From here on, the resisting-side value is no longer available.
                if (WallStructure.ResultData.MomX[9] * WallStructure.LoadFactors.GdEh[0] > WallStructure.ResultData.MomX[9] * WallStructure.LoadFactors.GdEh[2] + .5 * WallStructure.ResultData.MomX[16] * WallStructure.LoadFactors.GdEh[2])
                {
                    // This is the same strict comparison as on the resisting side, now on MomX[9]
                    // and MomX[16]. With MomX[9] = 80, GdEh[0] = 1.5, GdEh[2] = 1.0 and MomX[16] =
                    // 100, the test is 120 versus 80 + 50 = 130, so the else branch sets 130.
                    controllingEhMoment = WallStructure.ResultData.MomX[9] * WallStructure.LoadFactors.GdEh[0];
                }
                else
                {
                    // Whichever branch runs, the value is used once, in the Pir driving sum that
                    // follows. That sum takes MomX[13] at full value with GdDc[3]. The Pae sums
                    // halve this term and the plain seismic sums use GdDc[2].
                    controllingEhMoment = WallStructure.ResultData.MomX[9] * WallStructure.LoadFactors.GdEh[2] + .5 * WallStructure.ResultData.MomX[16] * WallStructure.LoadFactors.GdEh[2];
                }
                // MomX[9] and MomX[16] enter only through controllingEhMoment.
                WallStructure.ResultData.SumMomDrSLRFD_Pir_S1a = WallStructure.ResultData.MomX[10] * WallStructure.LoadFactors.GdLl[2] //Surcahrge
                                            + WallStructure.ResultData.MomX[25] * WallStructure.LoadFactors.GdLl[2] //Wall fh
                                            + WallStructure.ResultData.MomX[11] * WallStructure.LoadFactors.GdEs[2]
                                            + WallStructure.ResultData.MomX[13] * WallStructure.LoadFactors.GdDc[3]
                                            + controllingEhMoment
                                            + WallStructure.ResultData.MomX[18] * WallStructure.LoadFactors.GdDc[3]
                                            + WallStructure.ResultData.MomX[19] * WallStructure.LoadFactors.GdEv[3]
                                            + WallStructure.ResultData.MomX[21] * WallStructure.LoadFactors.GdDc[3]
                                            + WallStructure.ResultData.MomX[22]
                                            + WallStructure.ResultData.MomX[23];
                // Seismic S1b applies kvextmod to MomY[0], 1, 2, 5 and 6 with index-2 factors. It
                // uses MomY[18] where the other resisting sums use MomX[18].
                WallStructure.ResultData.SumMomReSLRFD_S1b = WallStructure.ResultData.MomY[0] * kvextmod  * WallStructure.LoadFactors.GdEv[2]
                                                            + WallStructure.ResultData.MomY[1] * kvextmod * WallStructure.LoadFactors.GdDc[2]
                                                            + WallStructure.ResultData.MomY[2] * kvextmod * WallStructure.LoadFactors.GdEv[2]
                                                            + WallStructure.ResultData.MomY[5] * kvextmod * WallStructure.LoadFactors.GdEv[2]
                                                            + WallStructure.ResultData.MomY[6] * kvextmod * WallStructure.LoadFactors.GdEv[2]
                                                            + WallStructure.ResultData.MomY[7] * WallStructure.LoadFactors.GdLl[2]
                                                            + WallStructure.ResultData.MomY[26] * WallStructure.LoadFactors.GdLl[2]
                                                            + WallStructure.ResultData.MomY[8] * WallStructure.LoadFactors.GdEs[2]
                                                            + WallStructure.ResultData.MomY[9] * WallStructure.LoadFactors.GdEh[2]
                                                            + WallStructure.ResultData.MomY[10] * WallStructure.LoadFactors.GdLl[2] //Surcahrge
                                                            + WallStructure.ResultData.MomY[25] * WallStructure.LoadFactors.GdLl[2] //Wall fh
                                                            + WallStructure.ResultData.MomY[11] * WallStructure.LoadFactors.GdEs[2]
                                                            + WallStructure.ResultData.MomY[13] * WallStructure.LoadFactors.GdDc[2]
                                                            + WallStructure.ResultData.MomY[16] * WallStructure.LoadFactors.GdEh[2]
                                                            + WallStructure.ResultData.MomY[18] * WallStructure.LoadFactors.GdDc[2]
                                                            + WallStructure.ResultData.MomY[19] * WallStructure.LoadFactors.GdEv[2]
                                                            + WallStructure.ResultData.MomY[21] * WallStructure.LoadFactors.GdDc[2];
                // This has the same term pattern as the seismic S1a driving sum, with GdDc[2] in
                // place of GdDc[3] on MomX[18] and MomX[21].
                WallStructure.ResultData.SumMomDrSLRFD_S1b = WallStructure.ResultData.MomX[9] *
                                            WallStructure.LoadFactors.GdEh[2] 
                                            + WallStructure.ResultData.MomX[10] * WallStructure.LoadFactors.GdLl[2] //Surcahrge
                                            + WallStructure.ResultData.MomX[25] * WallStructure.LoadFactors.GdLl[2] //Wall fh
                                            + WallStructure.ResultData.MomX[11] * WallStructure.LoadFactors.GdEs[2]
                                            + WallStructure.ResultData.MomX[13] * WallStructure.LoadFactors.GdDc[2]
                                            + WallStructure.ResultData.MomX[16] * WallStructure.LoadFactors.GdEh[2]
                                            + WallStructure.ResultData.MomX[18] * WallStructure.LoadFactors.GdDc[2]
                                            + WallStructure.ResultData.MomX[19] * WallStructure.LoadFactors.GdEv[2]
                                            + WallStructure.ResultData.MomX[21] * WallStructure.LoadFactors.GdDc[2]
                                            + WallStructure.ResultData.MomX[22]
                                            + WallStructure.ResultData.MomX[23];
            }

            // set values
            if (Routines.Routines.GetCalcLevelingPad(WallStructure))
            {
                // This copy depends only on GetCalcLevelingPad, not on SeismicOn. With seismic
                // off, the seismic fields copied into ResultData_LvlPd are whatever ResultData
                // held for them when this method began. It must stay after all the sums above so
                // that it copies the values just computed.
                WallStructure.ResultData_LvlPd.SumMomReLRFD_S1a = WallStructure.ResultData.SumMomReLRFD_S1a;
                WallStructure.ResultData_LvlPd.SumMomDrLRFD_S1a = WallStructure.ResultData.SumMomDrLRFD_S1a;
                WallStructure.ResultData_LvlPd.SumMomReSLRFD_S1a = WallStructure.ResultData.SumMomReSLRFD_S1a;
                WallStructure.ResultData_LvlPd.SumMomDrSLRFD_S1a = WallStructure.ResultData.SumMomDrSLRFD_S1a;
                WallStructure.ResultData_LvlPd.SumMomReSLRFD_Pae_S1a = WallStructure.ResultData.SumMomReSLRFD_Pae_S1a;
                WallStructure.ResultData_LvlPd.SumMomDrSLRFD_Pae_S1a = WallStructure.ResultData.SumMomDrSLRFD_Pae_S1a;
                WallStructure.ResultData_LvlPd.SumMomReSLRFD_Pir_S1a = WallStructure.ResultData.SumMomReSLRFD_Pir_S1a;
                WallStructure.ResultData_LvlPd.SumMomDrSLRFD_Pir_S1a = WallStructure.ResultData.SumMomDrSLRFD_Pir_S1a;
                WallStructure.ResultData_LvlPd.SumMomReLRFD_S1b = WallStructure.ResultData.SumMomReLRFD_S1b;
                WallStructure.ResultData_LvlPd.SumMomDrLRFD_S1b = WallStructure.ResultData.SumMomDrLRFD_S1b;
                WallStructure.ResultData_LvlPd.SumMomReSLRFD_S1b = WallStructure.ResultData.SumMomReSLRFD_S1b;
                WallStructure.ResultData_LvlPd.SumMomDrSLRFD_S1b = WallStructure.ResultData.SumMomDrSLRFD_S1b;
                WallStructure.ResultData_LvlPd.SumMomReLRFD_Service = WallStructure.ResultData.SumMomReLRFD_Service;
                WallStructure.ResultData_LvlPd.SumMomDrLRFD_Service = WallStructure.ResultData.SumMomDrLRFD_Service;
                // SumMomReSLRFD_Service and SumMomDrSLRFD_Service are not assigned anywhere in
                // this method. These two lines copy the values ResultData already holds for them.
                WallStructure.ResultData_LvlPd.SumMomReSLRFD_Service = WallStructure.ResultData.SumMomReSLRFD_Service;
                WallStructure.ResultData_LvlPd.SumMomDrSLRFD_Service = WallStructure.ResultData.SumMomDrSLRFD_Service;
            }
        }

        /// <summary>
        /// SumMomentsCenter
        /// </summary>
        public override void SumMomentsCenter()
        {
            // Gather total sum of all OVERTURNING moments about Center of Pad
            if (Routines.Routines.GetCalcLevelingPad(WallStructure))
            {
                // SumMoments decides whether to copy into ResultData_LvlPd with the same
                // GetCalcLevelingPad test. As a result, the leveling-pad path is taken here
                // exactly when pad results were filled there.
                SumMomentsAboutCenterOfLevelingPad();
            }
            else
            {
                // When the leveling-pad check is false, moments are summed about the center of the
                // base instead of the pad.
                SumMomentsAtCenterOfBase();
            }
        }
    }
}
