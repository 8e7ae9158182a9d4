/*
 * Computes factored resisting and driving moment sums about the center of the wall base for three
 * static cases (S1a, S1b and service) and, when seismic analysis is on, for S1a and S1b seismic
 * cases that are each split into a Pae and a Pir variant. Each term takes a per-component moment
 * from the MomXC or MomYC arrays by fixed index. It passes that moment through ResistingMoment or
 * DrivingMoment, which come from the statically imported Routines. It then scales the result by a
 * load factor picked by index from the WallStructure.LoadFactors arrays. The sums are written onto
 * the results object returned by GetResultsData. Within the seismic block, the intermediate terms
 * are built first and then reused by several sums, so their order matters.
 */
using System;
using static AnalysisLibrary.Routines.Routines;
using static System.Math;


namespace AnalysisLibrary
{
    public partial class GravityAASHTOLRFDDesign : GravityAASHTO_17th_Ed
    {





        /// <summary>
        /// Takes no arguments and returns nothing; all input comes from WallStructure and the
        /// results object, and all output goes back to that object's SumMom fields. Resisting and
        /// driving sums are built separately for each case, so each pair shares component indices
        /// but may differ in which components appear and in which load factor slot is used.
        /// </summary>
        private void SumMomentsAtCenterOfBase()
        {
            Results r;
            // Multiplies only the component 0 terms in the S1a resisting sum; no other sum in this
            // method uses it.
            double hollowUnitFactor;
            // Every sum below is assigned to a field of r, so callers read the results from the
            // object GetResultsData returns for this wall.
            r = GetResultsData(WallStructure);

            // Only the first wall row is checked, so WallRows must hold at least one entry.
            if (WallStructure.WallRows[0].HollowUnit == true)
            {
                // For example, a component 0 resisting moment of 100 with a GdEv[1] of 1.35
                // contributes 100 × 0.8 × 1.35 = 108 to the S1a resisting sum instead of 135.
                hollowUnitFactor = 0.8;
            }
            else
            {
                // Solid units leave the component 0 term unchanged.
                hollowUnitFactor = 1.0;
            }




            //S1a    resist // going forward in time results start to be applied to the sections
            r.SumMomReCLRFD_S1a =
                ResistingMoment(r.MomXC[0]) * hollowUnitFactor * WallStructure.LoadFactors.GdEv[1] +
                ResistingMoment(r.MomYC[0]) * hollowUnitFactor * WallStructure.LoadFactors.GdEv[1] +
                ResistingMoment(r.MomXC[1]) * WallStructure.LoadFactors.GdDc[1] +
                ResistingMoment(r.MomYC[1]) * WallStructure.LoadFactors.GdDc[1] +
                ResistingMoment(r.MomXC[2]) * WallStructure.LoadFactors.GdEv[1] +
                ResistingMoment(r.MomYC[2]) * WallStructure.LoadFactors.GdEv[1] +
                ResistingMoment(r.MomXC[5]) * WallStructure.LoadFactors.GdEv[1] +
                ResistingMoment(r.MomYC[5]) * WallStructure.LoadFactors.GdEv[1] +
                ResistingMoment(r.MomXC[6]) * WallStructure.LoadFactors.GdEv[1] +
                ResistingMoment(r.MomYC[6]) * WallStructure.LoadFactors.GdEv[1] +
                ResistingMoment(r.MomXC[7]) * WallStructure.LoadFactors.GdLl[1] +
                ResistingMoment(r.MomYC[7]) * WallStructure.LoadFactors.GdLl[1] +
                ResistingMoment(r.MomXC[26]) * WallStructure.LoadFactors.GdLl[1] +
                ResistingMoment(r.MomYC[26]) * WallStructure.LoadFactors.GdLl[1] +
                ResistingMoment(r.MomXC[8]) * WallStructure.LoadFactors.GdEs[1] +
                ResistingMoment(r.MomYC[8]) * WallStructure.LoadFactors.GdEs[1] +
                ResistingMoment(r.MomXC[29]) * WallStructure.LoadFactors.GdEs[1] +
                ResistingMoment(r.MomYC[29]) * WallStructure.LoadFactors.GdEs[1] +

                ResistingMoment(r.MomXC[9]) * WallStructure.LoadFactors.GdEh[0] +
                ResistingMoment(r.MomYC[9]) * WallStructure.LoadFactors.GdEh[0] +
                ResistingMoment(r.MomXC[10]) * WallStructure.LoadFactors.GdLl[0] +
                ResistingMoment(r.MomYC[10]) * WallStructure.LoadFactors.GdLl[0] +
                ResistingMoment(r.MomXC[25]) * WallStructure.LoadFactors.GdLl[0] +
                ResistingMoment(r.MomYC[25]) * WallStructure.LoadFactors.GdLl[0] +
                ResistingMoment(r.MomXC[11]) * WallStructure.LoadFactors.GdEs[0] +
                ResistingMoment(r.MomYC[11]) * WallStructure.LoadFactors.GdEs[0] +

                ResistingMoment(r.MomXC[18]) * WallStructure.LoadFactors.GdDc[1] +
                ResistingMoment(r.MomYC[18]) * WallStructure.LoadFactors.GdDc[1] +
                ResistingMoment(r.MomXC[19]) * WallStructure.LoadFactors.GdEv[0] +
                ResistingMoment(r.MomYC[19]) * WallStructure.LoadFactors.GdEv[0] +
                ResistingMoment(r.MomXC[21]) * WallStructure.LoadFactors.GdDc[1] +
                ResistingMoment(r.MomYC[21]) * WallStructure.LoadFactors.GdDc[1];

            //S1a              drive
            r.SumMomDrCLRFD_S1a =
               DrivingMoment(r.MomXC[0]) * WallStructure.LoadFactors.GdEv[0] +
               DrivingMoment(r.MomYC[0]) * WallStructure.LoadFactors.GdEv[0] +
               DrivingMoment(r.MomXC[1]) * WallStructure.LoadFactors.GdDc[0] +
               DrivingMoment(r.MomYC[1]) * WallStructure.LoadFactors.GdDc[0] +
               DrivingMoment(r.MomXC[2]) * WallStructure.LoadFactors.GdEv[0] +
               DrivingMoment(r.MomYC[2]) * WallStructure.LoadFactors.GdEv[0] +

               DrivingMoment(r.MomXC[7]) * WallStructure.LoadFactors.GdLl[0] +
               DrivingMoment(r.MomYC[7]) * WallStructure.LoadFactors.GdLl[0] +
               DrivingMoment(r.MomXC[26]) * WallStructure.LoadFactors.GdLl[0] +
               DrivingMoment(r.MomYC[26]) * WallStructure.LoadFactors.GdLl[0] +
               DrivingMoment(r.MomXC[8]) * WallStructure.LoadFactors.GdEs[0] +
               DrivingMoment(r.MomYC[8]) * WallStructure.LoadFactors.GdEs[0] +
                DrivingMoment(r.MomXC[29]) * WallStructure.LoadFactors.GdEs[0] +
                DrivingMoment(r.MomYC[29]) * WallStructure.LoadFactors.GdEs[0] +

               DrivingMoment(r.MomXC[9]) * WallStructure.LoadFactors.GdEh[0] +
               DrivingMoment(r.MomYC[9]) * WallStructure.LoadFactors.GdEh[0] +
               DrivingMoment(r.MomXC[10]) * WallStructure.LoadFactors.GdLl[0] +
               DrivingMoment(r.MomYC[10]) * WallStructure.LoadFactors.GdLl[0] +
               DrivingMoment(r.MomXC[25]) * WallStructure.LoadFactors.GdLl[0] +
               DrivingMoment(r.MomYC[25]) * WallStructure.LoadFactors.GdLl[0] +
               DrivingMoment(r.MomXC[11]) * WallStructure.LoadFactors.GdEs[0] +
               DrivingMoment(r.MomYC[11]) * WallStructure.LoadFactors.GdEs[0] +

               DrivingMoment(r.MomXC[18]) * WallStructure.LoadFactors.GdDc[0] +
               DrivingMoment(r.MomYC[18]) * WallStructure.LoadFactors.GdDc[0] +
               DrivingMoment(r.MomXC[19]) * WallStructure.LoadFactors.GdEv[0] +
               DrivingMoment(r.MomYC[19]) * WallStructure.LoadFactors.GdEv[0] +
               DrivingMoment(r.MomXC[21]) * WallStructure.LoadFactors.GdDc[0] +
               DrivingMoment(r.MomYC[21]) * WallStructure.LoadFactors.GdDc[0] +
               DrivingMoment(r.MomXC[22] + r.MomXC[23]);




            //S1b    resist // going forward in time results start to be applied to the sections
            r.SumMomReCLRFD_S1b =
                ResistingMoment(r.MomXC[0]) * WallStructure.LoadFactors.GdEv[0] +
                ResistingMoment(r.MomYC[0]) * WallStructure.LoadFactors.GdEv[0] +
                ResistingMoment(r.MomXC[1]) * WallStructure.LoadFactors.GdDc[0] +
                ResistingMoment(r.MomYC[1]) * WallStructure.LoadFactors.GdDc[0] +
                ResistingMoment(r.MomXC[2]) * WallStructure.LoadFactors.GdEv[0] +
                ResistingMoment(r.MomYC[2]) * WallStructure.LoadFactors.GdEv[0] +
                ResistingMoment(r.MomXC[5]) * WallStructure.LoadFactors.GdEv[0] +
                ResistingMoment(r.MomYC[5]) * WallStructure.LoadFactors.GdEv[0] +
                ResistingMoment(r.MomXC[6]) * WallStructure.LoadFactors.GdEv[0] +
                ResistingMoment(r.MomYC[6]) * WallStructure.LoadFactors.GdEv[0] +

                ResistingMoment(r.MomXC[7]) * WallStructure.LoadFactors.GdLl[0] +
                ResistingMoment(r.MomYC[7]) * WallStructure.LoadFactors.GdLl[0] +
                ResistingMoment(r.MomXC[26]) * WallStructure.LoadFactors.GdLl[0] +
                ResistingMoment(r.MomYC[26]) * WallStructure.LoadFactors.GdLl[0] +
                ResistingMoment(r.MomXC[8]) * WallStructure.LoadFactors.GdEs[0] +
                ResistingMoment(r.MomYC[8]) * WallStructure.LoadFactors.GdEs[0] +

                ResistingMoment(r.MomXC[9]) * WallStructure.LoadFactors.GdEh[0] +
                ResistingMoment(r.MomYC[9]) * WallStructure.LoadFactors.GdEh[0] +
                ResistingMoment(r.MomXC[10]) * WallStructure.LoadFactors.GdLl[0] +
                ResistingMoment(r.MomYC[10]) * WallStructure.LoadFactors.GdLl[0] +
                ResistingMoment(r.MomXC[25]) * WallStructure.LoadFactors.GdLl[0] +
                ResistingMoment(r.MomYC[25]) * WallStructure.LoadFactors.GdLl[0] +
                ResistingMoment(r.MomXC[11]) * WallStructure.LoadFactors.GdEs[0] +
                ResistingMoment(r.MomYC[11]) * WallStructure.LoadFactors.GdEs[0] +

                ResistingMoment(r.MomXC[18]) * WallStructure.LoadFactors.GdDc[0] +
                ResistingMoment(r.MomYC[18]) * WallStructure.LoadFactors.GdDc[0] +
                ResistingMoment(r.MomXC[19]) * WallStructure.LoadFactors.GdEv[0] +
                ResistingMoment(r.MomYC[19]) * WallStructure.LoadFactors.GdEv[0] +
                ResistingMoment(r.MomXC[21]) * WallStructure.LoadFactors.GdDc[0] +
                ResistingMoment(r.MomYC[21]) * WallStructure.LoadFactors.GdDc[0];

            //S1b              drive
            r.SumMomDrCLRFD_S1b =
               DrivingMoment(r.MomXC[0]) * WallStructure.LoadFactors.GdEv[0] +
               DrivingMoment(r.MomYC[0]) * WallStructure.LoadFactors.GdEv[0] +
               DrivingMoment(r.MomXC[1]) * WallStructure.LoadFactors.GdDc[0] +
               DrivingMoment(r.MomYC[1]) * WallStructure.LoadFactors.GdDc[0] +
               DrivingMoment(r.MomXC[2]) * WallStructure.LoadFactors.GdEv[0] +
               DrivingMoment(r.MomYC[2]) * WallStructure.LoadFactors.GdEv[0] +

               DrivingMoment(r.MomXC[7]) * WallStructure.LoadFactors.GdLl[0] +
               DrivingMoment(r.MomYC[7]) * WallStructure.LoadFactors.GdLl[0] +
               DrivingMoment(r.MomXC[26]) * WallStructure.LoadFactors.GdLl[0] +
               DrivingMoment(r.MomYC[26]) * WallStructure.LoadFactors.GdLl[0] +
               DrivingMoment(r.MomXC[8]) * WallStructure.LoadFactors.GdEs[0] +
               DrivingMoment(r.MomYC[8]) * WallStructure.LoadFactors.GdEs[0] +

               DrivingMoment(r.MomXC[9]) * WallStructure.LoadFactors.GdEh[0] +
               DrivingMoment(r.MomYC[9]) * WallStructure.LoadFactors.GdEh[0] +
               DrivingMoment(r.MomXC[10]) * WallStructure.LoadFactors.GdLl[0] +
               DrivingMoment(r.MomYC[10]) * WallStructure.LoadFactors.GdLl[0] +
               DrivingMoment(r.MomXC[25]) * WallStructure.LoadFactors.GdLl[0] +
               DrivingMoment(r.MomYC[25]) * WallStructure.LoadFactors.GdLl[0] +
               DrivingMoment(r.MomXC[11]) * WallStructure.LoadFactors.GdEs[0] +
               DrivingMoment(r.MomYC[11]) * WallStructure.LoadFactors.GdEs[0] +
               DrivingMoment(r.MomXC[18]) * WallStructure.LoadFactors.GdDc[0] +
               DrivingMoment(r.MomYC[18]) * WallStructure.LoadFactors.GdDc[0] +
               DrivingMoment(r.MomXC[19]) * WallStructure.LoadFactors.GdEv[0] +
               DrivingMoment(r.MomYC[19]) * WallStructure.LoadFactors.GdEv[0] +
               DrivingMoment(r.MomXC[21]) * WallStructure.LoadFactors.GdDc[0] +
               DrivingMoment(r.MomYC[21]) * WallStructure.LoadFactors.GdDc[0] +
               DrivingMoment(r.MomXC[22] + r.MomXC[23])
               ;




            //S1c    resist // going forward in time results start to be applied to the sections
            r.SumMomReCLRFD_Service =
                ResistingMoment(r.MomXC[0]) * WallStructure.LoadFactors.GdEv[4] +
                ResistingMoment(r.MomYC[0]) * WallStructure.LoadFactors.GdEv[4] +
                ResistingMoment(r.MomXC[1]) * WallStructure.LoadFactors.GdDc[4] +
                ResistingMoment(r.MomYC[1]) * WallStructure.LoadFactors.GdDc[4] +
                ResistingMoment(r.MomXC[2]) * WallStructure.LoadFactors.GdEv[4] +
                ResistingMoment(r.MomYC[2]) * WallStructure.LoadFactors.GdEv[4] +
                ResistingMoment(r.MomXC[5]) * WallStructure.LoadFactors.GdEv[4] +
                ResistingMoment(r.MomYC[5]) * WallStructure.LoadFactors.GdEv[4] +
                ResistingMoment(r.MomXC[6]) * WallStructure.LoadFactors.GdEv[4] +
                ResistingMoment(r.MomYC[6]) * WallStructure.LoadFactors.GdEv[4] +

                ResistingMoment(r.MomXC[7]) * WallStructure.LoadFactors.GdLl[4] +
                ResistingMoment(r.MomYC[7]) * WallStructure.LoadFactors.GdLl[4] +
                ResistingMoment(r.MomXC[26]) * WallStructure.LoadFactors.GdLl[4] +
                ResistingMoment(r.MomYC[26]) * WallStructure.LoadFactors.GdLl[4] +
                ResistingMoment(r.MomXC[8]) * WallStructure.LoadFactors.GdEs[4] +
                ResistingMoment(r.MomYC[8]) * WallStructure.LoadFactors.GdEs[4] +

                ResistingMoment(r.MomXC[9]) * WallStructure.LoadFactors.GdEh[4] +
                ResistingMoment(r.MomYC[9]) * WallStructure.LoadFactors.GdEh[4] +
                ResistingMoment(r.MomXC[10]) * WallStructure.LoadFactors.GdLl[4] +
                ResistingMoment(r.MomYC[10]) * WallStructure.LoadFactors.GdLl[4] +
                ResistingMoment(r.MomXC[25]) * WallStructure.LoadFactors.GdLl[4] +
                ResistingMoment(r.MomYC[25]) * WallStructure.LoadFactors.GdLl[4] +
                ResistingMoment(r.MomXC[11]) * WallStructure.LoadFactors.GdEs[4] +
                ResistingMoment(r.MomYC[11]) * WallStructure.LoadFactors.GdEs[4] +

                ResistingMoment(r.MomXC[18]) * WallStructure.LoadFactors.GdDc[4] +
                ResistingMoment(r.MomYC[18]) * WallStructure.LoadFactors.GdDc[4] +
                ResistingMoment(r.MomXC[19]) * WallStructure.LoadFactors.GdEv[4] +
                ResistingMoment(r.MomYC[19]) * WallStructure.LoadFactors.GdEv[4] +
                ResistingMoment(r.MomXC[21]) * WallStructure.LoadFactors.GdDc[4] +
                ResistingMoment(r.MomYC[21]) * WallStructure.LoadFactors.GdDc[4];

            //S1c              drive
            r.SumMomDrCLRFD_Service =
               DrivingMoment(r.MomXC[0]) * WallStructure.LoadFactors.GdEv[4] +
               DrivingMoment(r.MomYC[0]) * WallStructure.LoadFactors.GdEv[4] +
               DrivingMoment(r.MomXC[1]) * WallStructure.LoadFactors.GdDc[4] +
               DrivingMoment(r.MomYC[1]) * WallStructure.LoadFactors.GdDc[4] +
               DrivingMoment(r.MomXC[2]) * WallStructure.LoadFactors.GdEv[4] +
               DrivingMoment(r.MomYC[2]) * WallStructure.LoadFactors.GdEv[4] +

               DrivingMoment(r.MomXC[7]) * WallStructure.LoadFactors.GdLl[4] +
               DrivingMoment(r.MomYC[7]) * WallStructure.LoadFactors.GdLl[4] +
               DrivingMoment(r.MomXC[26]) * WallStructure.LoadFactors.GdLl[4] +
               DrivingMoment(r.MomYC[26]) * WallStructure.LoadFactors.GdLl[4] +
               DrivingMoment(r.MomXC[8]) * WallStructure.LoadFactors.GdEs[4] +
               DrivingMoment(r.MomYC[8]) * WallStructure.LoadFactors.GdEs[4] +




               DrivingMoment(r.MomXC[9]) * WallStructure.LoadFactors.GdEh[4] +
               DrivingMoment(r.MomYC[9]) * WallStructure.LoadFactors.GdEh[4] +
               DrivingMoment(r.MomXC[10]) * WallStructure.LoadFactors.GdLl[4] +
               DrivingMoment(r.MomYC[10]) * WallStructure.LoadFactors.GdLl[4] +
               DrivingMoment(r.MomXC[25]) * WallStructure.LoadFactors.GdLl[4] +
               DrivingMoment(r.MomYC[25]) * WallStructure.LoadFactors.GdLl[4] +
               DrivingMoment(r.MomXC[11]) * WallStructure.LoadFactors.GdEs[4] +
               DrivingMoment(r.MomYC[11]) * WallStructure.LoadFactors.GdEs[4] +

               DrivingMoment(r.MomXC[18]) * WallStructure.LoadFactors.GdDc[4] +
               DrivingMoment(r.MomYC[18]) * WallStructure.LoadFactors.GdDc[4] +
               DrivingMoment(r.MomXC[19]) * WallStructure.LoadFactors.GdEv[4] +
               DrivingMoment(r.MomYC[19]) * WallStructure.LoadFactors.GdEv[4] +
               DrivingMoment(r.MomXC[21]) * WallStructure.LoadFactors.GdDc[4] +
               DrivingMoment(r.MomYC[21]) * WallStructure.LoadFactors.GdDc[4] +
               DrivingMoment(r.MomXC[22] + r.MomXC[23]);

            // When seismic analysis is off, none of the seismic sums are assigned here, so those
            // fields keep whatever values r already held.
            if (WallStructure.Seismic.SeismicOn == true)
            {
                // kvr reduces only the weight-type components 0, 1, 2, 5 and 6 in the seismic
                // resisting sums; the other terms are not scaled by it.
                double kvr;
                // For example, an FKvext of 0.1 gives kvr = 0.9, so a component 1 resisting moment
                // of 200 with a GdDc[3] of 1.0 adds 180 instead of 200.
                kvr = 1.0 - WallStructure.Seismic.FKvext;

                // Both driving terms are declared here but assigned only after the S1a resisting
                // sums. They must be assigned before the S1a and S1b driving sums and before the
                // S1b resisting sums, all of which read them.
                double paeSeismicDrivingTerm, pirSeismicDrivingTerm;
                // Resisting-side seismic term for the Pae variant: all of component 16 plus half
                // of component 13, each taken from MomYC with index 2 factors. The driving-side
                // counterpart further down halves component 12 instead of 13.
                double paeSeismicResistingTerm = ResistingMoment(r.MomYC[16]) * WallStructure.LoadFactors.GdEh[2] +
                0.5 * ResistingMoment(r.MomYC[13]) * WallStructure.LoadFactors.GdDc[2];

                // The S1a Pae resisting sum reads every term from MomYC. It uses index 3 factors
                // for the kvr-scaled weights and for components 18, 19 and 21, and index 2 factors
                // for components 8 through 11 and 25. Components 7, 26 and 29, which appear in the
                // static sums, are not part of it.
                r.SumMomReCSLRFD_Pae_S1a = ResistingMoment(r.MomYC[0]) * kvr * WallStructure.LoadFactors.GdEv[3] +
                ResistingMoment(r.MomYC[1]) * kvr * WallStructure.LoadFactors.GdDc[3] +
                ResistingMoment(r.MomYC[2]) * kvr * WallStructure.LoadFactors.GdEv[3] +
                ResistingMoment(r.MomYC[5]) * kvr * WallStructure.LoadFactors.GdEv[3] +
                ResistingMoment(r.MomYC[6]) * kvr * WallStructure.LoadFactors.GdEv[3] +
                ResistingMoment(r.MomYC[8]) * WallStructure.LoadFactors.GdEs[2] +
                ResistingMoment(r.MomYC[9]) * WallStructure.LoadFactors.GdEh[2] +
                ResistingMoment(r.MomYC[10]) * WallStructure.LoadFactors.GdLl[2] +
                ResistingMoment(r.MomYC[25]) * WallStructure.LoadFactors.GdLl[2] +
                ResistingMoment(r.MomYC[11]) * WallStructure.LoadFactors.GdEs[2] +
                paeSeismicResistingTerm + //for Pae & Ecs
                ResistingMoment(r.MomYC[18]) * WallStructure.LoadFactors.GdDc[3] +
                ResistingMoment(r.MomYC[19]) * WallStructure.LoadFactors.GdEv[3] +
                ResistingMoment(r.MomYC[21]) * WallStructure.LoadFactors.GdDc[3];



                // Declared without a value; each branch of the following if assigns it before the
                // Pir S1a resisting sum reads it.
                double pirControllingTerm;

                // pirControllingTerm takes whichever is larger: the static component 9 term, or half of the
                // component 16 seismic term. Component 12 is added in full in both branches. The
                // two sides of the comparison use the same factors as the chosen value, so
                // swapping a factor on only one side would change which branch is taken.
                if (ResistingMoment(r.MomYC[9]) * WallStructure.LoadFactors.GdEh[0] >
                ((0.5 * ResistingMoment(r.MomYC[16]) * WallStructure.LoadFactors.GdEh[2])))
                {
                    // Worked case: a static component 9 term of 50 against a halved component 16
                    // term of 40 takes this branch. With a component 12 term of 10, the result is
                    // 50 + 10 = 60.
                    pirControllingTerm = ResistingMoment(r.MomYC[9]) * WallStructure.LoadFactors.GdEh[0] +
                    ResistingMoment(r.MomYC[12]) * WallStructure.LoadFactors.GdDc[2];
                }
                else
                {
                    // Reached when the halved component 16 term is larger, or when the two are
                    // equal. Note that the static term here uses the index 0 factor GdEh[0], while
                    // the seismic term uses GdEh[2].
                    pirControllingTerm = 0.5 * ResistingMoment(r.MomYC[16])
                        * WallStructure.LoadFactors.GdEh[2] + ResistingMoment(r.MomYC[12]) * WallStructure.LoadFactors.GdDc[2];
                }

                // For the Pir case, component 9 is left out of the list because pirControllingTerm already
                // carries it, and adding it here would count it twice.
                r.SumMomReCSLRFD_Pir_S1a = ResistingMoment(r.MomYC[0]) * kvr * WallStructure.LoadFactors.GdEv[3] +
                ResistingMoment(r.MomYC[1]) * kvr * WallStructure.LoadFactors.GdDc[3] +
                ResistingMoment(r.MomYC[2]) * kvr * WallStructure.LoadFactors.GdEv[3] +
                ResistingMoment(r.MomYC[5]) * kvr * WallStructure.LoadFactors.GdEv[3] +
                ResistingMoment(r.MomYC[6]) * kvr * WallStructure.LoadFactors.GdEv[3] +
                ResistingMoment(r.MomYC[8]) * WallStructure.LoadFactors.GdEs[2] +

                ResistingMoment(r.MomYC[10]) * WallStructure.LoadFactors.GdLl[2] +
                ResistingMoment(r.MomYC[25]) * WallStructure.LoadFactors.GdLl[2] +
                ResistingMoment(r.MomYC[11]) * WallStructure.LoadFactors.GdEs[2] +
                pirControllingTerm +  //for pir
                ResistingMoment(r.MomYC[18]) * WallStructure.LoadFactors.GdDc[3] +
                ResistingMoment(r.MomYC[19]) * WallStructure.LoadFactors.GdEv[3] +
                ResistingMoment(r.MomYC[21]) * WallStructure.LoadFactors.GdDc[3];

                // Driving-side seismic term for Pae: all of component 16 plus half of component
                // 12, both from MomXC. For example, a component 16 driving moment of 80 and a
                // component 12 driving moment of 20 with unit factors give 80 + 10 = 90.
                paeSeismicDrivingTerm = DrivingMoment(r.MomXC[16]) * WallStructure.LoadFactors.GdEh[2] +
                0.5 * DrivingMoment(r.MomXC[12]) * WallStructure.LoadFactors.GdDc[2];

                // The Pir term swaps which component is halved. With the same numbers, 80 and 20,
                // it gives 40 + 20 = 60. Unlike pirControllingTerm, it takes no larger-of
                // comparison.
                pirSeismicDrivingTerm = 0.5 * DrivingMoment(r.MomXC[16]) * WallStructure.LoadFactors.GdEh[2] +
                DrivingMoment(r.MomXC[12]) * WallStructure.LoadFactors.GdDc[2];

                // This driving sum leaves out the weight components 0, 1 and 2 and the static
                // component 9, so the seismic driving is carried by paeSeismicDrivingTerm. Components 22 and 23
                // are added before the single DrivingMoment call and take no load factor, which
                // matches every static driving sum.
                r.SumMomDrCSLRFD_Pae_S1a =
               DrivingMoment(r.MomXC[10]) * WallStructure.LoadFactors.GdLl[2] +
               DrivingMoment(r.MomXC[25]) * WallStructure.LoadFactors.GdLl[2] +
               DrivingMoment(r.MomXC[11]) * WallStructure.LoadFactors.GdEs[2] +
               paeSeismicDrivingTerm +
               DrivingMoment(r.MomXC[18]) * WallStructure.LoadFactors.GdDc[3] +
               DrivingMoment(r.MomXC[19]) * WallStructure.LoadFactors.GdEv[3] +
               DrivingMoment(r.MomXC[21]) * WallStructure.LoadFactors.GdDc[3] +
               DrivingMoment(r.MomXC[22] + r.MomXC[23]);

                // Identical to the Pae S1a driving sum except that pirSeismicDrivingTerm replaces
                // paeSeismicDrivingTerm, so any change to the shared terms should be made in both.
                r.SumMomDrCSLRFD_Pir_S1a =
               DrivingMoment(r.MomXC[10]) * WallStructure.LoadFactors.GdLl[2] +
               DrivingMoment(r.MomXC[25]) * WallStructure.LoadFactors.GdLl[2] +
               DrivingMoment(r.MomXC[11]) * WallStructure.LoadFactors.GdEs[2] +
               pirSeismicDrivingTerm +
               DrivingMoment(r.MomXC[18]) * WallStructure.LoadFactors.GdDc[3] +
               DrivingMoment(r.MomXC[19]) * WallStructure.LoadFactors.GdEv[3] +
               DrivingMoment(r.MomXC[21]) * WallStructure.LoadFactors.GdDc[3] +
               DrivingMoment(r.MomXC[22] + r.MomXC[23]);





                // The S1b Pae resisting sum uses index 2 factors for the kvr-scaled weights and
                // for components 18, 19 and 21, where S1a uses index 3. Its seismic term is
                // paeSeismicDrivingTerm, built from MomXC above, rather than
                // paeSeismicResistingTerm. Because of that, it depends on paeSeismicDrivingTerm
                // already being assigned.
                r.SumMomReCSLRFD_Pae_S1b = ResistingMoment(r.MomYC[0]) * kvr * WallStructure.LoadFactors.GdEv[2] +
                ResistingMoment(r.MomYC[1]) * kvr * WallStructure.LoadFactors.GdDc[2] +
                ResistingMoment(r.MomYC[2]) * kvr * WallStructure.LoadFactors.GdEv[2] +
                ResistingMoment(r.MomYC[5]) * kvr * WallStructure.LoadFactors.GdEv[2] +
                ResistingMoment(r.MomYC[6]) * kvr * WallStructure.LoadFactors.GdEv[2] +
                ResistingMoment(r.MomYC[8]) * WallStructure.LoadFactors.GdEs[2] +
                ResistingMoment(r.MomYC[9]) * WallStructure.LoadFactors.GdEh[2] +
                ResistingMoment(r.MomYC[10]) * WallStructure.LoadFactors.GdLl[2] +
                ResistingMoment(r.MomYC[25]) * WallStructure.LoadFactors.GdLl[2] +
                ResistingMoment(r.MomYC[11]) * WallStructure.LoadFactors.GdEs[2] +
                paeSeismicDrivingTerm +  //for Pae & Ecs
                ResistingMoment(r.MomYC[18]) * WallStructure.LoadFactors.GdDc[2] +
                ResistingMoment(r.MomYC[19]) * WallStructure.LoadFactors.GdEv[2] +
                ResistingMoment(r.MomYC[21]) * WallStructure.LoadFactors.GdDc[2];







                // Like the Pae S1b sum, this leaves out component 9 and adds pirSeismicDrivingTerm
                // rather than pirControllingTerm. So the larger-of comparison made for S1a has no
                // effect on this value.
                r.SumMomReCSLRFD_Pir_S1b = ResistingMoment(r.MomYC[0]) * kvr * WallStructure.LoadFactors.GdEv[2] +
                ResistingMoment(r.MomYC[1]) * kvr * WallStructure.LoadFactors.GdDc[2] +
                ResistingMoment(r.MomYC[2]) * kvr * WallStructure.LoadFactors.GdEv[2] +
                ResistingMoment(r.MomYC[5]) * kvr * WallStructure.LoadFactors.GdEv[2] +
                ResistingMoment(r.MomYC[6]) * kvr * WallStructure.LoadFactors.GdEv[2] +
                ResistingMoment(r.MomYC[8]) * WallStructure.LoadFactors.GdEs[2] +

                ResistingMoment(r.MomYC[10]) * WallStructure.LoadFactors.GdLl[2] +
                ResistingMoment(r.MomYC[25]) * WallStructure.LoadFactors.GdLl[2] +
                ResistingMoment(r.MomYC[11]) * WallStructure.LoadFactors.GdEs[2] +
                pirSeismicDrivingTerm +  //for pir
                ResistingMoment(r.MomYC[18]) * WallStructure.LoadFactors.GdDc[2] +
                ResistingMoment(r.MomYC[19]) * WallStructure.LoadFactors.GdEv[2] +
                ResistingMoment(r.MomYC[21]) * WallStructure.LoadFactors.GdDc[2];

                // Unlike the other seismic driving sums, this one includes the static component 9
                // driving moment with the GdEh[2] factor alongside paeSeismicDrivingTerm.
                r.SumMomDrCSLRFD_Pae_S1b =
                DrivingMoment(r.MomXC[9]) * WallStructure.LoadFactors.GdEh[2] +
               DrivingMoment(r.MomXC[10]) * WallStructure.LoadFactors.GdLl[2] +
               DrivingMoment(r.MomXC[25]) * WallStructure.LoadFactors.GdLl[2] +
               DrivingMoment(r.MomXC[11]) * WallStructure.LoadFactors.GdEs[2] +
               paeSeismicDrivingTerm +
               DrivingMoment(r.MomXC[18]) * WallStructure.LoadFactors.GdDc[2] +
               DrivingMoment(r.MomXC[19]) * WallStructure.LoadFactors.GdEv[2] +
               DrivingMoment(r.MomXC[21]) * WallStructure.LoadFactors.GdDc[2] +
               DrivingMoment(r.MomXC[22] + r.MomXC[23]);

                // Leaves out component 9, matching the S1a Pir driving sum; it differs from that
                // sum only by using index 2 instead of index 3 factors on components 18, 19 and
                // 21.
                r.SumMomDrCSLRFD_Pir_S1b =
               DrivingMoment(r.MomXC[10]) * WallStructure.LoadFactors.GdLl[2] +
               DrivingMoment(r.MomXC[25]) * WallStructure.LoadFactors.GdLl[2] +
               DrivingMoment(r.MomXC[11]) * WallStructure.LoadFactors.GdEs[2] +
               pirSeismicDrivingTerm +
               DrivingMoment(r.MomXC[18]) * WallStructure.LoadFactors.GdDc[2] +
               DrivingMoment(r.MomXC[19]) * WallStructure.LoadFactors.GdEv[2] +
               DrivingMoment(r.MomXC[21]) * WallStructure.LoadFactors.GdDc[2] +
               DrivingMoment(r.MomXC[22] + r.MomXC[23]);


            }
        }   //SumMomentsAtCenterOfBase()



    }
}
