/*
 * Computes the overturning and resisting moments of a gravity wall and then totals them. It reads
 * per-load force slots (Horiz, Vert) and lever-arm slots from the results object that
 * Routines.GetResultsData returns for WallStructure. CalcMoments and SumMoments work about the toe
 * with MomX and MomY; CalcMomentsCenter and SumMomentsCenter work about the centre with MomXC,
 * MomYC and a tilt-corrected arm, and ResistingMoment and DrivingMoment sort each centre moment by
 * sign. SumForces totals the same slots as forces. Each Calc method must run before its matching
 * Sum method, and CalcMoments also clears the centre arrays, so running it after CalcMomentsCenter
 * discards the centre moments. When seismic is on, parallel totals add slots 12 to 16 and reduce
 * selected vertical forces by FKvext; the Sum methods store their totals on ResultData_LvlPd when
 * a leveling pad is calculated, and on results otherwise.
 */
using System;
using AnalysisLibrary.Routines;

namespace AnalysisLibrary
{
    public partial class GravityDesign : WallDesign
    {
        // Calc moments
        public virtual void CalcMoments()
        {
            // Fills MomX (horizontal force times vertical arm LenY) and MomY (vertical force times
            // horizontal arm LenX) slot by slot. It then totals them into SumMr and SumMo, and
            // into SumMrS and SumMoS when seismic is on. The moment arrays are indexed up to 30
            // here, so they need at least 31 entries.
            var results = Routines.Routines.GetResultsData(WallStructure);
            // The factor scales only the vertical forces in slots 0, 1, 2 and the pad slot 18.
            // With seismic off it stays 1; with FKvext = 0.1 it becomes 0.9, so Vert[0] = 100 with
            // LenX[0] = 2 gives MomY[0] = 100 × 0.9 × 2 = 180 instead of 200.
            double verticalFactor = 1;
            if(WallStructure.Seismic.SeismicOn==true)
            {
                verticalFactor = 1 - WallStructure.Seismic.FKvext;
            }

            // Must come before any slot is written. It zeroes the four toe totals and slots 0 to
            // 30 of MomX, MomY, MomXC and MomYC, so slots this method never writes, such as
            // MomY[3] or MomX[0] to MomX[8], read as zero in the sums below.
            ResetValues();
            //Reaction Driving
                results.MomY[0] = results.Vert[0]*verticalFactor * results.LenX[0];   //  Base_ExtraHeel
                results.MomY[1] = results.Vert[1]*verticalFactor * results.LenX[1];   // wall reaction to Base_ToeBar
                results.MomY[2] = results.Vert[2]*verticalFactor * results.LenX[2];   // soil reaction to Base_ToeBar
                // From slot 4 on, vertical forces go in without the seismic factor, even when
                // seismic is on.
                results.MomY[4] = results.Vert[4] * results.LenX[4];   // backfill heel
                results.MomY[5] = results.Vert[5] * results.LenX[5];   // Back Surcharge
                results.MomY[6] = results.Vert[6] * results.LenX[6];   // Front Surcharge
                results.MomY[7] = results.Vert[7] * results.LenX[7];   // Back KSLat
                results.MomY[26] = results.Vert[26] * results.LenX[26];   // Front KSLat
                results.MomY[8] = results.Vert[8] * results.LenX[8];   // Prod Dead Load
                // Slots from 9 on can carry both a horizontal and a vertical force, so most get
                // both a MomX and a MomY entry; slots 12 to 15 get only MomX.
                results.MomX[9] = results.Horiz[9] * results.LenY[9];    // Passive Soil
                results.MomY[9] = results.Vert[9] * results.LenX[9];   // Passive Soil

                results.MomX[10] = results.Horiz[10] * results.LenY[10];   // Hqlt and Surcharge
                results.MomY[10] = results.Vert[10] * results.LenX[10];   // Hqlt and Surcharge
                results.MomX[11] = results.Horiz[11] * results.LenY[11];    // Vehicle Collision Load
                results.MomY[11] = results.Vert[11] * results.LenX[11];
                results.MomX[30] = results.Horiz[30] * results.LenY[30];    // Permanent Load
                results.MomY[30] = results.Vert[30] * results.LenX[30];
                results.MomX[25] = results.Horiz[25] * results.LenY[25];    // Permanent Load
                results.MomY[25] = results.Vert[25] * results.LenX[25];
                results.MomX[12] = results.Horiz[12] * results.LenY[12];
                results.MomX[13] = results.Horiz[13] * results.LenY[13];
                // Slots 14 and 15 take LenY[13] as their lever arm rather than an arm of their
                // own, so 13, 14 and 15 share one height. The centre pass ends with the same arms
                // for these slots.
                results.MomX[14] = results.Horiz[14] * results.LenY[13];
                results.MomX[15] = results.Horiz[15] * results.LenY[13];
                results.MomX[16] = results.Horiz[16] * results.LenY[16];
                results.MomY[16] = results.Vert[16] * results.LenX[16];
                // Slot 17 gets its moment pair here, but it enters the totals separately after the
                // 0–11 loop.
                results.MomX[17] = results.Horiz[17] * results.LenY[17];   // Loads at top
                results.MomY[17] = results.Vert[17] * results.LenX[17];

            // With a pad, the pad forces come from the separate ResultData_LvlPd object rather
            // than from results, and only the vertical part gets the seismic factor. Without a
            // pad, both pad moments are forced to zero, so slot 18 adds nothing to later sums.
            if (Routines.Routines.GetCalcLevelingPad(WallStructure))     // Leveling Pad
            {
                results.MomX[18] = WallStructure.ResultData_LvlPd.Horiz[18] * results.LenY[18];
                results.MomY[18] = WallStructure.ResultData_LvlPd.Vert[18] * verticalFactor * results.LenX[18];
            }
            else
            {
                results.MomX[18] = 0;
                results.MomY[18] = 0;
            }

                results.MomX[19] = results.Horiz[19] * results.LenY[19];    // Hqlt and Surcharge Top Bar
                results.MomY[19] = results.Vert[19] * results.LenX[19];
                results.MomX[20] = results.Horiz[20] * results.LenY[20];     // Live Load Surcharge(LLS)
                results.MomY[20] = results.Vert[20] * results.LenX[20];
                results.MomX[21] = results.Horiz[21] * results.LenY[21];     // Collision Load Surcharge (CLS)
                results.MomY[21] = results.Vert[21] * results.LenX[21];
                // MomX[24] is the negated product, so a positive Horiz[24] lowers SumMo.
                results.MomX[24] = -results.Horiz[24] * results.LenY[24];     // Live Load Surcharge(LLS)
                results.MomY[24] = results.Vert[24] * results.LenX[24];
                // Horiz[22] and Horiz[23] are added together and share the lever arm LenY[22];
                // slot 23 gets no moment of its own in this pass.
                results.MomX[22] = (results.Horiz[22] + results.Horiz[23]) * results.LenY[22];    // Cashion Force (CSF)
                results.MomY[22] = 0;
                // This replaces the MomY[24] set a few statements earlier, so the totals use
                // Horiz[24] × LenY[24], not Vert[24] × LenX[24].
                results.MomY[24] = results.Horiz[24] * results.LenY[24];

                // Sum of driving and resisting moments
                for (var i = 0; i <= 11; i++)
                {
                    // Slots 0 to 11 are summed whatever their sign. The totals start from the zero
                    // ResetValues gave them, so repeated calls do not accumulate.
                    results.SumMr += results.MomY[i];
                    results.SumMo += results.MomX[i];
                }

            // The pad slot is added only when a pad is calculated, which matches the zeroing of
            // slot 18 above.
            if (Routines.Routines.GetCalcLevelingPad(WallStructure))     //Added for seismic
            {
                results.SumMr += results.MomY[18];
                results.SumMo += results.MomX[18];
            }

                // Slots 26, 17, 24 and 22 lie outside the loop range and are added one by one.
                // MomX[26] is still zero from ResetValues, and slot 22 adds to the driving total
                // only.
                results.SumMr += results.MomY[26];
                results.SumMo += results.MomX[26];
                results.SumMr += results.MomY[17];
                results.SumMo += results.MomX[17];
                results.SumMr += results.MomY[24];
                results.SumMo += results.MomX[24];
                results.SumMo += results.MomX[22];

            // Overturning moment with seismic  Added for seismic
            if (WallStructure.Seismic.SeismicOn==true)
            {
                // The seismic totals start from the static totals and add slots 12 to 16. This
                // method writes none of MomY[12] to MomY[15], so only MomY[16] raises SumMrS. With
                // seismic off, both seismic totals stay at the zero ResetValues set.
                results.SumMrS = results.SumMr;
                results.SumMoS = results.SumMo;
                for (var i = 12; i <= 16; i++)
                {
                    results.SumMrS += results.MomY[i];
                    results.SumMoS += results.MomX[i];
                }
            }

            // Top-of-wall values reuse the toe moments.
            if (WallStructure.TopDesignCheck)
            {
                // Moments for Top Wall Design
                results.TW_CG = results.LenX[1];
                // The top-wall overturning terms each copy a single MomX slot, and TW_CG takes the
                // horizontal arm of slot 1.
                results.TW_OverturningMoment_Pa = results.MomX[9];
                results.TW_OverturningMoment_Pql = results.MomX[10];
                results.TW_OverturningMoment_Pql2 = results.MomX[25];
                results.TW_OverturningMoment_Pqd = results.MomX[11];
                results.TW_OverturningMoment_Pqd2 = results.MomX[30];
                // The AASHTO_17th_Ed method weights MomY[0] by 0.8, so MomY[0] = 180 adds 144
                // instead of 180. The other six resisting terms are the same in both branches.
                if (Section.DesignMethod == TDesignMethod.AASHTO_17th_Ed)
                {
                    results.TW_ResistingMoment = results.MomY[0] * 0.8 + results.MomY[1] + results.MomY[9]
                        + results.MomY[10] + results.MomY[11] + results.MomY[30] + results.MomY[25];
                }
                else
                {
                    results.TW_ResistingMoment = results.MomY[0] + results.MomY[1] + results.MomY[9]
                    + results.MomY[10] + results.MomY[11] + results.MomY[30] + results.MomY[25];
                }
            }
        }

        // ResetValue()
        private void ResetValues()
        {
            // Called by CalcMoments before any slot is written. It clears slots 0 to 30 of the toe
            // and centre moment arrays plus the four toe totals; the centre totals such as SumMoC
            // are left as they are.
            var results = Routines.Routines.GetResultsData(WallStructure);
            results.SumMo = 0;
            results.SumMr = 0;
            results.SumMoS = 0;
            results.SumMrS = 0;
            for (var i = 0; i <= 30; i++)
            {
                results.MomX[i] = 0;
                results.MomY[i] = 0;
            }
            for (var i = 0; i <= 30; i++)
            {
                results.MomXC[i] = 0;
                results.MomYC[i] = 0;
            }
        }

        // Calc Moments Center
        public virtual void CalcMomentsCenter()
        {
            // Works like CalcMoments but about the centre, using LenXC and LenYC. Vertical loads
            // get the arm LenXC − LenYC × sin(Tilt), with Tilt taken in radians by Math.Sin. For
            // example, LenXC = 3, LenYC = 2 and Tilt = 0.1 give about 3 − 2 × 0.0998 = 2.800, so
            // Vert = 10 yields about 28.0. No seismic factor is applied to the vertical forces
            // here.
            var results = Routines.Routines.GetResultsData(WallStructure);
            // Sum of Drive moment
            results.SumMoC = 0;

            // resisting moment
            results.SumMrC = 0;

            // Sum of Drive moment with seismic
            results.SumMoSC = 0;

            // resisting moment with seismic
            results.SumMrSC = 0;
            // Clears only the centre arrays instead of calling ResetValues, so the toe arrays from
            // CalcMoments are kept. Slots neither branch writes, such as MomXC[23] or MomXC[24],
            // stay zero.
            for (var i = 0; i <= 30; i++)
            {
                results.MomXC[i] = 0;
                results.MomYC[i] = 0;
            }
            // The pad branch takes slot 18 from results itself, not from ResultData_LvlPd. It
            // writes no moment for slots 17 and 29, leaving them zero, and MomYC[16] uses
            // LenXC[16] without the tilt term.
            if (Routines.Routines.GetCalcLevelingPad(WallStructure))
            {
                // Moment Driving
                results.MomYC[0] = results.Vert[0] * (results.LenXC[0] - results.LenYC[0] * Math.Sin(WallStructure.Geometry.Tilt));     //  Base_ExtraHeel
                results.MomYC[1] = results.Vert[1] * (results.LenXC[1] - results.LenYC[1] * Math.Sin(WallStructure.Geometry.Tilt));     // wall reaction to Base_ToeBar
                results.MomYC[2] = results.Vert[2] * (results.LenXC[2] - results.LenYC[2] * Math.Sin(WallStructure.Geometry.Tilt));        // soil reaction to Base_ToeBar
                results.MomYC[3] = results.Vert[3] * (results.LenXC[3] - results.LenYC[3] * Math.Sin(WallStructure.Geometry.Tilt));                  // leveling pad
                results.MomYC[4] = results.Vert[4] * (results.LenXC[4] - results.LenYC[4] * Math.Sin(WallStructure.Geometry.Tilt));                  // backfill heel
                results.MomYC[5] = results.Vert[5] * (results.LenXC[5] - results.LenYC[5] * Math.Sin(WallStructure.Geometry.Tilt));                  // Back Surcharge
                results.MomYC[6] = results.Vert[6] * (results.LenXC[6] - results.LenYC[6] * Math.Sin(WallStructure.Geometry.Tilt));                  // Front Surcharge
                results.MomYC[7] = results.Vert[7] * (results.LenXC[7] - results.LenYC[7] * Math.Sin(WallStructure.Geometry.Tilt));                  // Back KSLat
                results.MomYC[26] = results.Vert[26] * (results.LenXC[26] - results.LenYC[26] * Math.Sin(WallStructure.Geometry.Tilt));                  // Front KSLat
                results.MomYC[8] = results.Vert[8] * (results.LenXC[8] - results.LenYC[8] * Math.Sin(WallStructure.Geometry.Tilt));                  // Prod Dead Load
                // Horizontal moments use LenYC alone, with no tilt term; only vertical moments are
                // tilt-corrected.
                results.MomXC[9] = results.Horiz[9] * results.LenYC[9];                      // Passive Soil
                results.MomYC[9] = results.Vert[9] * (results.LenXC[9] - results.LenYC[9] * Math.Sin(WallStructure.Geometry.Tilt));                   // Passive Soil
                results.MomXC[10] = results.Horiz[10] * results.LenYC[10];                  // Hqlt and Surcharge
                results.MomYC[10] = results.Vert[10] * (results.LenXC[10] - results.LenYC[10] * Math.Sin(WallStructure.Geometry.Tilt));                  // Hqlt and Surcharge
                results.MomXC[11] = results.Horiz[11] * results.LenYC[11];                   // Vehicle Collision Load
                results.MomYC[11] = results.Vert[11] * (results.LenXC[11] - results.LenYC[11] * Math.Sin(WallStructure.Geometry.Tilt));                   // Vehicle Collision Load
                results.MomXC[30] = results.Horiz[30] * results.LenYC[30];                   // Permanent Load
                results.MomYC[30] = results.Vert[30] * (results.LenXC[30] - results.LenYC[30] * Math.Sin(WallStructure.Geometry.Tilt));                   // Permanent Load
                results.MomXC[25] = results.Horiz[25] * results.LenYC[25];                   // Backfill Fc
                results.MomYC[25] = results.Vert[25] * (results.LenXC[25] - results.LenYC[25] * Math.Sin(WallStructure.Geometry.Tilt));                   // Backfill Fc
                results.MomXC[18] = results.Horiz[18] * results.LenYC[18];                   // Leveling Pad
                results.MomYC[18] = results.Vert[18] * (results.LenXC[18] - results.LenYC[18] * Math.Sin(WallStructure.Geometry.Tilt));                   // Leveling Pad
                results.MomXC[19] = results.Horiz[19] * results.LenYC[19];                   // Hqlt and Surcharge Top Bar
                results.MomYC[19] = results.Vert[19] * (results.LenXC[19] - results.LenYC[19] * Math.Sin(WallStructure.Geometry.Tilt));                   // Hqlt and Surcharge Top Bar
                results.MomXC[20] = results.Horiz[20] * results.LenYC[20];                   // Live Load Surcharge(LLS)
                results.MomYC[20] = results.Vert[20] * (results.LenXC[20] - results.LenYC[20] * Math.Sin(WallStructure.Geometry.Tilt));                    // Live Load Surcharge(LLS)
                results.MomXC[21] = results.Horiz[21] * results.LenYC[21];                   // Collision Load Surcharge (CLS)
                results.MomYC[21] = results.Vert[21] * (results.LenXC[21] - results.LenYC[21] * Math.Sin(WallStructure.Geometry.Tilt));                   // Collision Load Surcharge (CLS)
                results.MomXC[12] = results.Horiz[12] * results.LenYC[12];
                results.MomXC[13] = results.Horiz[13] * results.LenYC[13];
                results.MomXC[14] = results.Horiz[14] * results.LenYC[13];
                results.MomXC[15] = results.Horiz[15] * results.LenYC[13];
                results.MomXC[16] = results.Horiz[16] * results.LenYC[16];
                results.MomYC[16] = results.Vert[16] * results.LenXC[16];
            }
            else
            {
                // Moment Driving
                results.MomYC[0] = results.Vert[0] * (results.LenXC[0] - results.LenYC[0] * Math.Sin(WallStructure.Geometry.Tilt));     //  Base_ExtraHeel
                results.MomYC[1] = results.Vert[1] * (results.LenXC[1] - results.LenYC[1] * Math.Sin(WallStructure.Geometry.Tilt));     // wall reaction to Base_ToeBar
                results.MomYC[2] = results.Vert[2] * (results.LenXC[2] - results.LenYC[2] * Math.Sin(WallStructure.Geometry.Tilt));        // soil reaction to Base_ToeBar
                results.MomYC[3] = results.Vert[3] * (results.LenXC[3] - results.LenYC[3] * Math.Sin(WallStructure.Geometry.Tilt));        // wall reaction to Base_ToeBar
                results.MomYC[4] = results.Vert[4] * (results.LenXC[4] - results.LenYC[4] * Math.Sin(WallStructure.Geometry.Tilt));        // backfill heel
                results.MomYC[5] = results.Vert[5] * (results.LenXC[5] - results.LenYC[5] * Math.Sin(WallStructure.Geometry.Tilt));        // Back Surcharge
                results.MomYC[6] = results.Vert[6] * (results.LenXC[6] - results.LenYC[6] * Math.Sin(WallStructure.Geometry.Tilt));        // Front Surcharge
                results.MomYC[7] = results.Vert[7] * (results.LenXC[7] - results.LenYC[7] * Math.Sin(WallStructure.Geometry.Tilt));        // Back KSLat
                results.MomYC[26] = results.Vert[26] * (results.LenXC[26] - results.LenYC[26] * Math.Sin(WallStructure.Geometry.Tilt));        // Front KSLat
                results.MomYC[8] = results.Vert[8] * (results.LenXC[8] - results.LenYC[8] * Math.Sin(WallStructure.Geometry.Tilt));        // Prod Dead Load
                // Only the no-pad branch writes MomYC[29]; with a pad it stays zero.
                results.MomYC[29] = results.Vert[29] * (results.LenXC[29] - results.LenYC[29] * Math.Sin(WallStructure.Geometry.Tilt));        // Prod Dead Load
                results.MomXC[9] = results.Horiz[9] * results.LenYC[9];            // Passive Soil
                results.MomYC[9] = results.Vert[9] * (results.LenXC[9] - results.LenYC[9] * Math.Sin(WallStructure.Geometry.Tilt));        // Passive Soil
                results.MomXC[10] = results.Horiz[10] * results.LenYC[10];        // Hqlt and Surcharge
                results.MomYC[10] = results.Vert[10] * (results.LenXC[10] - results.LenYC[10] * Math.Sin(WallStructure.Geometry.Tilt));        // Hqlt and Surcharge
                results.MomXC[11] = results.Horiz[11] * results.LenYC[11];        // Vehicle Collision Load
                results.MomYC[11] = results.Vert[11] * (results.LenXC[11] - results.LenYC[11] * Math.Sin(WallStructure.Geometry.Tilt));       // Vehicle Collision Load
                results.MomXC[30] = results.Horiz[30] * results.LenYC[30];           // Permanent Load
                results.MomYC[30] = results.Vert[30] * (results.LenXC[30] - results.LenYC[30] * Math.Sin(WallStructure.Geometry.Tilt));            // Permanent Load
                results.MomXC[25] = results.Horiz[25] * results.LenYC[25];           // Permanent Load
                results.MomYC[25] = results.Vert[25] * (results.LenXC[25] - results.LenYC[25] * Math.Sin(WallStructure.Geometry.Tilt));            // Permanent Load
                results.MomXC[12] = results.Horiz[12] * results.LenYC[12];
                results.MomXC[13] = results.Horiz[13] * results.LenYC[13];
                // In this pass 14 and 15 use their own lever arms. The repeated assignments at the
                // end of this branch then overwrite them with LenYC[13], so the final value matches
                // the pad branch.
                results.MomXC[14] = results.Horiz[14] * results.LenYC[14];
                results.MomXC[15] = results.Horiz[15] * results.LenYC[15];
                results.MomXC[16] = results.Horiz[16] * results.LenYC[16];
                results.MomYC[16] = results.Vert[16] * (results.LenXC[16] - results.LenYC[16] * Math.Sin(WallStructure.Geometry.Tilt));
                results.MomXC[17] = results.Horiz[17] * results.LenYC[17];            // Loads at the top
                results.MomYC[17] = results.Vert[17] * (results.LenXC[17] - results.LenYC[17] * Math.Sin(WallStructure.Geometry.Tilt));            // Loads at the top
                // Without a pad both slot 18 moments are zero, so the seismic
                // DrivingMoment(MomXC[18]) further down adds nothing.
                results.MomXC[18] = 0;                                                  // Leveling Pad
                results.MomYC[18] = 0;                                                  // Leveling Pad
                results.MomXC[19] = results.Horiz[19] * results.LenYC[19];            // Hqlt and Surcharge Top Bar
                results.MomYC[19] = results.Vert[19] * (results.LenXC[19] - results.LenYC[19] * Math.Sin(WallStructure.Geometry.Tilt));            // Hqlt and Surcharge Top Bar
                results.MomXC[20] = results.Horiz[20] * results.LenYC[20];            // Live Load Surcharge(LLS)
                results.MomYC[20] = results.Vert[20] * (results.LenXC[20] - results.LenYC[20] * Math.Sin(WallStructure.Geometry.Tilt));            // Live Load Surcharge(LLS)
                results.MomXC[21] = results.Horiz[21] * results.LenYC[21];            // Collision Load Surcharge (CLS)
                results.MomYC[21] = results.Vert[21] * (results.LenXC[21] - results.LenYC[21] * Math.Sin(WallStructure.Geometry.Tilt));            // Collision Load Surcharge (CLS)
                results.MomXC[12] = results.Horiz[12] * results.LenYC[12];
                results.MomXC[13] = results.Horiz[13] * results.LenYC[13];
                results.MomXC[14] = results.Horiz[14] * results.LenYC[13];
                results.MomXC[15] = results.Horiz[15] * results.LenYC[13];
                results.MomXC[16] = results.Horiz[16] * results.LenYC[16];
                // This overwrites the tilt-corrected MomYC[16] set earlier in this branch with the
                // arm that has no tilt correction.
                results.MomYC[16] = results.Vert[16] * results.LenXC[16];
            }
            // Unlike the toe pass, slots 22 and 23 each use their own arm, LenYC[22] and
            // LenYC[23], before their moments are added.
            results.MomXC[22] = (results.Horiz[22] * results.LenYC[22]) + (results.Horiz[23] * results.LenYC[23]);    // Cashion Force (CSF)
            results.MomYC[22] = 0;
            results.MomYC[23] = 0;
            // Only the vertical-side entry is set for slot 24, so MomXC[24] stays zero from the
            // clearing loop and its DrivingMoment term contributes nothing.
            results.MomYC[24] = results.Horiz[24] * results.LenYC[24];									// Live Load Surcharge(LLS)

            // Sum of driving and resisting moments
            for (var i = 0; i <= 11; i++)
            {
                // Each term passes through the sign filters. A MomYC value above 0.01 is dropped
                // from SumMrC, and a MomXC value at or below 0.01 is dropped from SumMoC; for
                // instance, MomYC[5] = −12 adds −12 to SumMrC, while MomYC[5] = 12 adds nothing.
                results.SumMrC += ResistingMoment(results.MomYC[i]);
                results.SumMoC += DrivingMoment(results.MomXC[i]);
            }
            results.SumMrC += ResistingMoment(results.MomYC[26]);
            results.SumMoC += DrivingMoment(results.MomXC[26]);
            results.SumMrC += ResistingMoment(results.MomYC[17]);
            results.SumMoC += DrivingMoment(results.MomXC[17]);

            // Sum of driving and resisting moments
            results.SumMrC += ResistingMoment(results.MomYC[24]);
            results.SumMoC += DrivingMoment(results.MomXC[24]);
            results.SumMrC += ResistingMoment(0);
            // MomXC[22] and MomXC[23] are added before filtering, so their combined value decides
            // whether they count. MomXC[23] is zero after the clearing loop.
            results.SumMoC += DrivingMoment(results.MomXC[22] + results.MomXC[23]);

            // Overturning moment with seismic  Added for seismic
            if (WallStructure.Seismic.SeismicOn == true)
            {
                // With seismic off, SumMrSC and SumMoSC stay at the zero set at the top of this
                // method. With seismic on, slots 12 to 16 are filtered and added, and then pad
                // slot 18 is added to the driving side only.
                results.SumMrSC = results.SumMrC;
                results.SumMoSC = results.SumMoC;
                for (var i = 12; i <= 16; i++)
                {
                    results.SumMrSC += ResistingMoment(results.MomYC[i]);
                    results.SumMoSC += DrivingMoment(results.MomXC[i]);
                }
                results.SumMoSC += DrivingMoment(results.MomXC[18]);
            }

            if (WallStructure.TopDesignCheck)
            {
                //	with toe less
                results.TW_CG = results.LenXC[1];
                // TW_OverturningMoment_Pql2 is not set in this branch, so it keeps whatever
                // CalcMoments or an earlier run left there.
                results.TW_OverturningMoment_Pa = results.MomXC[9];
                results.TW_OverturningMoment_Pql = results.MomXC[10];
                results.TW_OverturningMoment_Pqd = results.MomXC[11];
                results.TW_OverturningMoment_Pqd2 = results.MomXC[30];

                // MomYC[21] is part of this top-wall resisting sum, which the toe version leaves
                // out. The 0.8 weight on slot 0 follows the same AASHTO_17th_Ed rule.
                if (Section.DesignMethod == TDesignMethod.AASHTO_17th_Ed)
                {
                    results.TW_ResistingMoment = results.MomYC[0] * 0.8 + results.MomYC[1] + results.MomYC[9]
                        + results.MomYC[10] + results.MomYC[11] + results.MomYC[30] + results.MomYC[21] + results.MomYC[25];
                }
                else
                {
                    results.TW_ResistingMoment = results.MomYC[0] + results.MomYC[1] + results.MomYC[9]
                        + results.MomYC[10] + results.MomYC[11] + results.MomYC[30] + results.MomYC[21] + results.MomYC[25];
                }
            }
        }

        // SumForces()
        public virtual void SumForces()
        {
            // Totals the vertical and horizontal forces with and without the pad weight, plus a
            // seismic variant. It reads only Vert and Horiz, so it does not depend on the moment
            // methods having run. Both arrays are indexed up to 32 here.
            var results = Routines.Routines.GetResultsData(WallStructure);
            // The pad weight is read once and kept out of SumV, then added back only for SumV1 and
            // SumVBrg.
            var padWeight = results.Vert[18];

            // Sum of vertical forces
            results.SumV = 0;
            // Sum of horizontal forces
            results.SumH = 0;

            results.SumForcesDr = 0;

            // Slot 32 is subtracted on both the vertical and the horizontal side, and slots 3, 4
            // and 18 are not part of SumV.
            results.SumV = (results.Vert[0] + results.Vert[1] + results.Vert[2] + results.Vert[5] + results.Vert[6] +
                            results.Vert[7] + results.Vert[8] + results.Vert[9] + results.Vert[10] + results.Vert[11] + results.Vert[30] + results.Vert[19] +
                            results.Vert[20] + results.Vert[21] + results.Vert[22] + results.Vert[25] - results.Vert[32]);

            // SumV1 and SumVBrg are taken before SumV is clamped, so they can differ from the
            // clamped value. For example, SumV = −5 with a pad weight of 8 gives SumV1 = 3, while
            // SumV becomes 0.
            results.SumV1 = results.SumV + padWeight;
            results.SumVBrg = results.SumV1;
            results.SumH = results.Horiz[9] + results.Horiz[10] + results.Horiz[11] + results.Horiz[30] + results.Horiz[19] +
                            results.Horiz[20] + results.Horiz[21] + results.Horiz[22] + results.Horiz[23] + results.Horiz[25] + results.Horiz[27] - results.Horiz[32];

            // Negative or zero totals are stored as zero, and SumHs further down starts from this
            // clamped SumH.
            if (results.SumV <= 0)
            {
                results.SumV = 0;
            }

            if (results.SumH <= 0)
            {
                results.SumH = 0;
            }

            // Added for seismic
            if (WallStructure.Seismic.SeismicOn)
            {
                // Here kv holds FKvext itself, unlike verticalFactor (1 - FKvext) in CalcMoments.
                // Only slots 0, 1 and 2 and the pad weight are reduced.
                var kv = WallStructure.Seismic.FKvext;
                // Unlike SumV, this sum includes slot 16 and leaves out slots 7, 10 and 32. With
                // FKvext = 0.1, Vert[0] = 100 contributes 90.
                results.SumVs = results.Vert[0] * (1 - kv) + results.Vert[1] * (1 - kv) + results.Vert[2] * (1 - kv) + results.Vert[5] + results.Vert[6] + results.Vert[8] +
                                results.Vert[9] + results.Vert[11] + results.Vert[30] + results.Vert[16] + results.Vert[19] +
                                results.Vert[20] + results.Vert[21] + results.Vert[22] + results.Vert[25];
                results.SumVs1 = results.SumVs + padWeight * (1 - kv);
                results.SumVsBrg = results.SumVs1;
                // Takes slot 10 out of the clamped static total and adds seismic slots 13 and 16.
                // For SumH = 50, Horiz[10] = 20, Horiz[13] = 8 and Horiz[16] = 4 it gives 42.
                results.SumHs = results.SumH - results.Horiz[10] + results.Horiz[13] + results.Horiz[16];
                if (results.SumHs <= 0)
                {
                    results.SumHs = 0;
                }

                // After the clamp SumHs is never negative, so the zero case becomes 0.1 and
                // SumForcesDrS stays above zero. With seismic off, all the seismic force fields
                // keep their previous values.
                results.SumForcesDrS = results.SumHs > 0 ? results.SumHs : 0.1f;
            }

            // Together with the check that follows, SumForcesDr ends up equal to SumH when SumH is
            // positive and 0.1 otherwise.
            results.SumForcesDr = results.SumH > 0 ? results.SumH : 0;

            if (results.SumForcesDr <= 0)
            {
                results.SumForcesDr = 0.1f;
            }
        }

        // SumMoments
        public virtual void SumMoments()
        {
            // Totals the toe moments from CalcMoments, which must have run first. It reads MomX
            // and MomY as they stand and applies no sign filter.
            var results = Routines.Routines.GetResultsData(WallStructure);
            // Sum of resisting moment
            results.SumMomRe = 0;
            // driving moment
            results.SumMomDr = 0;

            // With VertInterface set, slots 0 to 2 are always included and the rest depend on
            // GlobalVar.CheckTopOfWall, which keeps slots 10, 11, 30, 19, 20, 21 and 25 and drops
            // 3 to 9. Slot 24 is added only when VertInterface is not set.
            if (Section.VertInterface)
            {
                results.SumMomRe = results.MomY[0] + results.MomY[1] + results.MomY[2];

                if (GlobalVar.CheckTopOfWall)
                {
                    results.SumMomRe += results.MomY[10] + results.MomY[11] + results.MomY[30] + results.MomY[19]
                        + results.MomY[20] + results.MomY[21] + results.MomY[25];
                }
                else
                {
                    results.SumMomRe += results.MomY[3] + results.MomY[4] + results.MomY[5] + results.MomY[6] + results.MomY[7] +
                       results.MomY[8] + results.MomY[9] + results.MomY[10] + results.MomY[11] + results.MomY[30] + results.MomY[19]
                       + results.MomY[20] + results.MomY[21] + results.MomY[25];
                }
            }
            else
            {
                // Without VertInterface every resisting slot is summed, including MomY[3], which
                // stays zero after ResetValues, and MomY[24], which holds Horiz[24] × LenY[24].
                results.SumMomRe = results.MomY[0] + results.MomY[1] + results.MomY[2] + results.MomY[3] + results.MomY[4] +
                   results.MomY[5] + results.MomY[6] + results.MomY[7] + results.MomY[8] + results.MomY[9] + results.MomY[10] + results.MomY[11] + results.MomY[30] + results.MomY[19] +
                   results.MomY[20] + results.MomY[21] + results.MomY[24] + results.MomY[25];
            }

            // MomX[23] is never set in CalcMoments, so it is 0 and the Abs subtraction has no
            // effect.
            results.SumMomDr = results.MomX[9] + results.MomX[10] + results.MomX[11] + results.MomX[30] + results.MomX[19] + results.MomX[20] + results.MomX[25] + results.MomX[22] - Math.Abs(results.MomX[23]);

            // Overturning moment with seismic  Added for seismic
            if (WallStructure.Seismic.SeismicOn)
            {
                // Both VertInterface branches add slots 0 to 6, 8 and 29 and leave out 7. The
                // shared tail then adds seismic slots 13 and 16 and leaves out slot 10, as SumHs
                // does for forces.
                if (Section.VertInterface)
                {
                    results.SumMomReS = results.MomY[0] + results.MomY[1] + results.MomY[2] + results.MomY[3] +
                                        results.MomY[4] + results.MomY[5] + results.MomY[6] + results.MomY[8] +
                                        results.MomY[29];
                }
                else
                {
                    results.SumMomReS = results.MomY[0] + results.MomY[1] + results.MomY[2] + results.MomY[3] +
                                        results.MomY[4] + results.MomY[5] + results.MomY[6] +
                                        results.MomY[8] + results.MomY[29];
                }

                results.SumMomReS += results.MomY[9] + results.MomY[11] + results.MomY[30] + results.MomY[13] +
                                     results.MomY[16] + results.MomY[19] + results.MomY[20] + results.MomY[21] + results.MomY[24] + results.MomY[25];

                // The seismic driving sum drops MomX[10] and adds slots 12 to 16, where slots 14
                // and 15 carry LenY[13] as their arm.
                results.SumMomDrS = results.MomX[9] + results.MomX[11] + results.MomX[30] + results.MomX[12] + results.MomX[13] + results.MomX[14] + results.MomX[15] + results.MomX[16]
                    + results.MomX[19] + results.MomX[20] + results.MomX[22]
                    + results.MomX[25] - Math.Abs(results.MomX[23]);
            }

            // With seismic off, SumMomReS and SumMomDrS are not recomputed in this call, so the
            // values copied here are whatever those fields already held.
            if (Routines.Routines.GetCalcLevelingPad(WallStructure))
            {
                WallStructure.ResultData_LvlPd.ResistingMoment = results.SumMomRe;
                WallStructure.ResultData_LvlPd.ResistingMomentS = results.SumMomReS;

                WallStructure.ResultData_LvlPd.DrivingMoment = results.SumMomDr;
                WallStructure.ResultData_LvlPd.DrivingMomentS = results.SumMomDrS;

                WallStructure.ResultData_LvlPd.ResistingMoment = results.SumMomRe;
                WallStructure.ResultData_LvlPd.ResistingMomentS = results.SumMomReS;

                WallStructure.ResultData_LvlPd.DrivingMoment = results.SumMomDr;
                WallStructure.ResultData_LvlPd.DrivingMomentS = results.SumMomDrS;

            }
            else
            {
                results.ResistingMoment = results.SumMomRe;
                results.ResistingMomentS = results.SumMomReS;

                results.DrivingMoment = results.SumMomDr;
                results.DrivingMomentS = results.SumMomDrS;

                results.ResistingMoment = results.SumMomRe;
                results.ResistingMomentS = results.SumMomReS;

                results.DrivingMoment = results.SumMomDr;
                results.DrivingMomentS = results.SumMomDrS;
            }
        }

        // return only resisting moments
        public double ResistingMoment(double moment)
        {
            // Sorts a moment by sign with a small tolerance. Values at or below 0.01, including
            // every negative one, are returned unchanged, and anything larger yields 0: 0.005
            // gives 0.005, 0.02 gives 0 and −3 gives −3.
            if (moment <= 0.01)
                return moment;
            return 0;
        }

        // return only Driving moments
        public double DrivingMoment(double moment)
        {
            // The exact complement of ResistingMoment: a value passes only above 0.01, so any
            // moment lands in exactly one of the two. For example, 0.02 gives 0.02 and 0.005 gives
            // 0.
            if (moment > 0.010)
                return moment;
            return 0;
        }

        // SumMomentsCenter()
        public virtual void SumMomentsCenter()
        {
            // Totals the centre moments from CalcMomentsCenter, which must have run first. Each
            // term goes through ResistingMoment or DrivingMoment, so a MomYC slot offered to both
            // sides counts on only one of them.
            var results = Routines.Routines.GetResultsData(WallStructure);
            // Sum of resisting moment
            results.SumMomReC = 0;
            // driving moment
            results.SumMomDrC = 0;

            // positive moments are ignored on the resisting side
            results.SumMomReC = ResistingMoment(results.MomYC[0]) + ResistingMoment(results.MomYC[1]) + ResistingMoment(results.MomYC[2]) + ResistingMoment(results.MomYC[3]) + ResistingMoment(results.MomYC[4]) +
                   ResistingMoment(results.MomYC[5]) + ResistingMoment(results.MomYC[6]) + ResistingMoment(results.MomYC[7]) + ResistingMoment(results.MomYC[8]) + ResistingMoment(results.MomYC[9]) + ResistingMoment(results.MomYC[10]) + ResistingMoment(results.MomYC[11]) + ResistingMoment(results.MomYC[30]) + ResistingMoment(results.MomYC[19]) + ResistingMoment(results.MomYC[20])
                   + ResistingMoment(results.MomYC[21]) + ResistingMoment(results.MomYC[24]) + ResistingMoment(results.MomYC[25]) + ResistingMoment(results.MomYC[26]);

            // Slots 0 to 8 and 26 use MomYC on the driving side too, so MomYC[5] = 12 adds 12 here
            // and nothing to SumMomReC, while −12 does the reverse. For the other load slots the
            // driving side reads MomXC, so a positive MomYC there counts in neither total.
            results.SumMomDrC = DrivingMoment(results.MomYC[0]) + DrivingMoment(results.MomYC[1]) + DrivingMoment(results.MomYC[2]) + DrivingMoment(results.MomYC[3]) + DrivingMoment(results.MomYC[4]) +
                   DrivingMoment(results.MomYC[5]) + DrivingMoment(results.MomYC[6]) + DrivingMoment(results.MomYC[7]) + DrivingMoment(results.MomYC[8]) + DrivingMoment(results.MomXC[9]) + DrivingMoment(results.MomXC[10]) + DrivingMoment(results.MomXC[11]) + DrivingMoment(results.MomXC[30]) + DrivingMoment(results.MomXC[19]) +
                   DrivingMoment(results.MomXC[20]) + DrivingMoment(results.MomXC[21]) + DrivingMoment(results.MomXC[25]) + DrivingMoment(results.MomYC[26]) + DrivingMoment(results.MomXC[22] + results.MomXC[23]);

            // Overturning moment with seismic  Added for seismic
            if (WallStructure.Seismic.SeismicOn)
            {
                // The seismic resisting sum drops slot 10 and adds slots 13 and 16 to the static
                // set. CalcMomentsCenter leaves MomYC[13] at zero.
                results.SumMomReSC = ResistingMoment(results.MomYC[0]) + ResistingMoment(results.MomYC[1]) + ResistingMoment(results.MomYC[2]) + ResistingMoment(results.MomYC[3]) +
                   ResistingMoment(results.MomYC[4]) + ResistingMoment(results.MomYC[5]) + ResistingMoment(results.MomYC[6]) + ResistingMoment(results.MomYC[7]) + ResistingMoment(results.MomYC[8]) + ResistingMoment(results.MomYC[26]);

                results.SumMomReSC += ResistingMoment(results.MomYC[9]) + ResistingMoment(results.MomYC[11]) + ResistingMoment(results.MomYC[30])
                                      + ResistingMoment(results.MomYC[13]) + ResistingMoment(results.MomYC[16]) + ResistingMoment(results.MomYC[19]) + ResistingMoment(results.MomYC[20]) + ResistingMoment(results.MomYC[21])
                                      + ResistingMoment(results.MomYC[24]) + ResistingMoment(results.MomYC[25]);

                // The seismic driving sum drops MomXC[10] and adds MomXC[12] to MomXC[16], and,
                // unlike the toe version, it keeps MomXC[21]. With seismic off, SumMomReSC and
                // SumMomDrSC keep their previous values and are copied as they are.
                results.SumMomDrSC = DrivingMoment(results.MomYC[0]) + DrivingMoment(results.MomYC[1]) + DrivingMoment(results.MomYC[2]) + DrivingMoment(results.MomYC[3]) +
                   DrivingMoment(results.MomYC[4]) + DrivingMoment(results.MomYC[5]) + DrivingMoment(results.MomYC[6]) + DrivingMoment(results.MomYC[7]) + DrivingMoment(results.MomYC[8]) +
                   DrivingMoment(results.MomXC[9]) + DrivingMoment(results.MomXC[11]) + DrivingMoment(results.MomXC[30]) + DrivingMoment(results.MomXC[12])
                                       + DrivingMoment(results.MomXC[13]) + DrivingMoment(results.MomXC[14]) + DrivingMoment(results.MomXC[15])
                                       + DrivingMoment(results.MomXC[16]) + DrivingMoment(results.MomXC[19]) + DrivingMoment(results.MomXC[20])
                                       + DrivingMoment(results.MomXC[21]) + DrivingMoment(results.MomXC[25]) + DrivingMoment(results.MomYC[26])
                    + DrivingMoment(results.MomXC[22] + results.MomXC[23]);
            }

            // Totals go to ResultData_LvlPd when a pad is calculated and to results otherwise, so
            // one call writes only one of the two targets.
            if (Routines.Routines.GetCalcLevelingPad(WallStructure))
            {
                WallStructure.ResultData_LvlPd.ResistingMomentC = results.SumMomReC;
                WallStructure.ResultData_LvlPd.ResistingMomentSC = results.SumMomReSC;

                WallStructure.ResultData_LvlPd.DrivingMomentC = results.SumMomDrC;
                WallStructure.ResultData_LvlPd.DrivingMomentSC = results.SumMomDrSC;

                WallStructure.ResultData_LvlPd.ResistingMomentC = results.SumMomReC;
                WallStructure.ResultData_LvlPd.ResistingMomentSC = results.SumMomReSC;

                WallStructure.ResultData_LvlPd.DrivingMomentC = results.SumMomDrC;
                WallStructure.ResultData_LvlPd.DrivingMomentSC = results.SumMomDrSC;

            }
            else
            {
                results.ResistingMomentC = results.SumMomReC;
                results.ResistingMomentSC = results.SumMomReSC;

                results.DrivingMomentC = results.SumMomDrC;
                results.DrivingMomentSC = results.SumMomDrSC;

            }
        }
    }
}
