namespace AnalysisLibrary
{
    /// <summary>
    /// Contains the results for a specific layer.
    /// </summary>
    public class Results
    {
        /// <summary>
        /// All sums start at zero and every per-layer array has 33 slots, so a fresh Results adds
        /// nothing to any total.
        /// </summary>
        public Results()
        {
        }

        /// <summary>
        /// Goes through the virtual LoadObjectData, so a subclass override runs before its
        /// constructor body.
        /// </summary>
        public Results(cSaveItems items)
        {
            LoadObjectData(items);
        }

        /// <summary>
        /// Nothing is loaded or saved here; every sum is recomputed after a project opens rather
        /// than kept in the file.
        /// </summary>
        public virtual void LoadObjectData(cSaveItems items)
        {
        }

        public virtual void SaveObjectData(cSaveItems items)
        {
        }

        public double elev;
        public double Weight_LvlPd;

        #region Stability Analysis
        // Sums - Summing Vertical Loads
        public double SumV; // Vertical Forces summed
        public double SumVSliding; // Vertical Forces summed
        public double SumVConcrete; // Vertical Forces summed
        public double SumVInfill; // Vertical Forces summed
        public double SumVBrg; // Vertical Forces summed for external bearing
        public double SumV1; // Vertical Forces summed

        // Summing Horizontal Loads
        public double SumH; // Horizontal Forces summed

        // Sums - Summing Vertical Loads
        public double SumHs; // Horizontal Forces summed
        public double SumVs; // Vertical Forces summed
        public double SumVsBrg; // Vertical Forces summed for external bearing
        public double SumVs1; // Vertical Forces summed

        // Summing Horizontal Loads
        public double SumForcesDr; // Sum of horz driving forces
        public double SumForcesDr1; // Sum of horz driving forces
        public double SumForcesRe; // Sum of horz resisting forces
        public double SumForcesReConcrete; // Sum of horz resisting forces
        public double SumForcesReInfill; // Sum of horz resisting forces
        public double SumForcesRe1; // Sum of horz resisting forces

        #region LRFD

        /// <summary>
        /// LRFD sums are kept apart for each load case (S1a, S1b, Service), and for sliding and
        /// eccentricity, so each check reads its own factored total instead of reusing the
        /// unfactored SumV.
        /// </summary>
        public double SumVFndnLRFD_S1aSLDG;
        public double SumVFndnLRFD_S1AEcc;
        public double SumVFndnLRFD_S1A;
        public double SumVFndnLRFD_Service;

        public double SumVLRFD_S1aSldng;
        public double SumVLRFD_S1aSldngOnConcrete;
        public double SumVLRFD_S1aSldngOnInfill;
        /// <summary>
        /// The Pae and Pir variants hold the seismic sums, kept apart by sliding surface, concrete
        /// or infill, so each surface check gets its own vertical total.
        /// </summary>
        public double SumVsLRFD_S1aSldngOnConcretePae;
        public double SumVsLRFD_S1aSldngOnInfillPae;
        public double SumVsLRFD_S1aSldngOnConcretePir;
        public double SumVsLRFD_S1aSldngOnInfillPir;
        public double SumVLRFD_S1aEcc;
        public double SumVLRFD_S1b;
        public double SumVFndnLRFD_S1b;
        public double SumVLRFD_Service;
        public double SumVsLRFD_S1a;
        public double SumVsLRFD_S1aSldng;
        public double SumVsLRFD_S1aEcc;
        public double SumVsLRFD_Pae_S1aSldg;
        public double SumVsLRFD_Pae_S1aEcc;
        public double SumVsLRFD_Pir_S1aSldg;
        public double SumVsLRFD_Pir_S1aEcc;
        public double SumVsLRFD_Pae_S1bSldg;
        public double SumVsLRFD_Pae_S1bEcc;
        public double SumVsLRFD_Pir_S1bSldg;
        public double SumVsLRFD_Pir_S1bEcc;
        public double SumVsLRFD_S1b;
        public double SumVsLRFD_Service;

        public double SumVsFndnLRFD_S1aSldg;
        public double SumVsFndnLRFD_S1aEcc;
        public double SumVsFndnLRFD_Pae_S1aSldg;
        public double SumVsFndnLRFD_Pae_S1aEcc;
        public double SumVsFndnLRFD_Pir_S1aSldg;
        public double SumVsFndnLRFD_Pir_S1aEcc;
        public double SumVsFndnLRFD_Pae_S1bSldg;
        public double SumVsFndnLRFD_Pae_S1bEcc;
        public double SumVsFndnLRFD_Pir_S1bSldg;
        public double SumVsFndnLRFD_Pir_S1bEcc;
        public double SumVsFndnLRFD_S1b;
        public double SumVsFndnLRFD_Service;

        /// <summary>
        /// The names ending in F pair with the totals just before them for the same case; both are
        /// kept and never merged.
        /// </summary>
        public double SumForcesDrLRFD_S1a; // Sum of horz driving forces
        public double SumForcesDrLRFD_S1aF;

        public double SumForcesReLRFD_S1a; // Sum of horz resisting forces
        public double SumForcesReLRFD_S1a_Concrete; // Sum of horz resisting forces
        public double SumForcesReLRFD_S1a_Infill; // Sum of horz resisting forces
        public double SumForcesResLRFD_S1aPae; // Sum of horz resisting forces
        public double SumForcesResLRFD_S1aPir; // Sum of horz resisting forces
        public double SumForcesResLRFD_S1a_ConcretePae; // Sum of horz resisting forces
        public double SumForcesResLRFD_S1a_InfillPae; // Sum of horz resisting forces
        public double SumForcesResLRFD_S1a_ConcretePir; // Sum of horz resisting forces
        public double SumForcesResLRFD_S1a_InfillPir; // Sum of horz resisting forces
        public double SumForcesReFndnLRFD_S1a; // Sum of horz resisting forces

        public double SumForcesDrLRFD_S1b; // Sum of horz driving forces
        public double SumForcesDrLRFD_S1bF;
        public double SumForcesReLRFD_S1b; // Sum of horz resisting forces
        public double SumForcesReFndnLRFD_S1b; // Sum of horz resisting forces

        public double SumForcesDrLRFD_Service;
        public double SumForcesDrLRFD_ServiceF;
        public double SumForcesReLRFD_Service;
        public double SumForcesReFndnLRFD_Service;

        public double SumForcesDrSLRFD_S1a;
        public double SumForcesDrSLRFD_S1aF;
        public double SumForcesReSLRFD_S1a;
        public double SumForcesReFndnSLRFD_S1a;

        public double SumForcesReS_Pae_LRFD_S1a;
        public double SumForcesReS_Pae_LRFD_S1aF;
        public double SumForcesReSFndn_Pae_LRFD_S1a;
        public double SumForcesDrS_Pae_LRFD_S1a;

        public double SumForcesReS_Pae_LRFD_S1b;
        public double SumForcesReS_Pae_LRFD_S1bF;
        public double SumForcesReSFndn_Pae_LRFD_S1b;
        public double SumForcesDrS_Pae_LRFD_S1b;

        public double SumForcesReS_Pir_LRFD_S1a;
        public double SumForcesReS_Pir_LRFD_S1aF;
        public double SumForcesReSFndn_Pir_LRFD_S1a;
        public double SumForcesDrS_Pir_LRFD_S1a;

        public double SumForcesReS_Pir_LRFD_S1b;
        public double SumForcesReS_Pir_LRFD_S1bF;
        public double SumForcesReSFndn_Pir_LRFD_S1b;
        public double SumForcesDrS_Pir_LRFD_S1b;

        public double SumForcesDrSLRFD_S1b;
        public double SumForcesDrSLRFD_S1bF;
        public double SumForcesReSLRFD_S1b;
        public double SumForcesReFndnSLRFD_S1b;

        public double SumForcesDrSLRFD_Service;
        public double SumForcesDrSLRFD_ServiceF;
        public double SumForcesReSLRFD_Service;
        public double SumForcesReFndnSLRFD_Service;
        #endregion

        public double SumForcesDrS;
        public double SumForcesReS;
        public double SumForcesReSFndn;

        // Sums - Summing Moments
        public double SumMo; // Resistance Moment summed
        public double SumMr; // Driving Moment summed
        public double SumMoS; // Resistance Moment summed, seismic
        public double SumMrS; // Driving Moment summed, seismic

        public double SumMomDr;
        public double SumMomRe;
        public double SumMomDrS;
        public double SumMomReS;

        // Combination Loading
        public double SumMoC; // Resistance Moment summed 
        public double SumMrC; // Driving Moment summed
        public double SumMoSC; // Resistance Moment summed, seismic
        public double SumMrSC; // Driving Moment summed, seismic

        public double SumMomDrC;
        public double SumMomReC;
        public double SumMomDrSC;
        public double SumMomReSC;
        #region LRFD
        /// <summary>
        /// In the moment sums, C names the combination-loading totals and S the seismic ones,
        /// following the unfactored sums above.
        /// </summary>
        public double SumMomDrLRFD_S1a;
        public double SumMomReLRFD_S1a;
        public double SumMomDrCLRFD_S1a;
        public double SumMomReCLRFD_S1a;
        public double SumMomDrLRFD_S1b;
        public double SumMomReLRFD_S1b;
        public double SumMomDrCLRFD_S1b;
        public double SumMomReCLRFD_S1b;
        public double SumMomDrLRFD_Service;
        public double SumMomReLRFD_Service;
        public double SumMomDrCLRFD_Service;
        public double SumMomReCLRFD_Service;

        public double SumMomDrSLRFD_S1a;
        public double SumMomDrSLRFD_Pae_S1a;
        public double SumMomDrSLRFD_Pir_S1a;
        public double SumMomDrCSLRFD_S1a;
        public double SumMomDrCSLRFD_Pae_S1a;
        public double SumMomDrCSLRFD_Pir_S1a;
        public double SumMomReSLRFD_S1a;
        public double SumMomReSLRFD_Pae_S1a;
        public double SumMomReSLRFD_Pir_S1a;
        public double SumMomReCSLRFD_S1a;
        public double SumMomReCSLRFD_Pae_S1a;
        public double SumMomReCSLRFD_Pir_S1a;

        public double SumMomDrSLRFD_S1b;
        public double SumMomDrCSLRFD_Pae_S1b;
        public double SumMomDrCSLRFD_Pir_S1b;
        public double SumMomReSLRFD_S1b;
        public double SumMomReCSLRFD_Pae_S1b;
        public double SumMomReCSLRFD_Pir_S1b;
        public double SumMomDrCSLRFD_S1b;
        public double SumMomReCSLRFD_S1b;

        public double SumMomDrSLRFD_Service;
        public double SumMomReSLRFD_Service;
        public double SumMomDrCSLRFD_Service;
        public double SumMomReCSLRFD_Service;
        #endregion

        // Computing Capacity
        public double Nc;
        public double Nq;
        public double Ng;

        public double Sc;
        public double Sq;
        public double Sg;

        public double Ncm;
        public double Nqm;
        public double Ngm;

        public double Cwq;
        public double Cwg;
        public double DepthCorrectionFactor;

        // Forces and Moments
        public double DrivingForce;
        public double ResistingForceS;
        public double ResistingForceS1;        
        public double SumForceOnConcrete;        
        public double SumForceOnInfill;        
        public double DrivingForceS;

        public double ResistingMoment;
        public double DrivingMoment;
        public double ResistingMomentS;
        public double DrivingMomentS;

        public double ResistingMomentC;
        public double DrivingMomentC;
        public double ResistingMomentSC;
        public double DrivingMomentSC;

        public double FreinLength;

        public double BaseShear;

        public double BaseGridReduction;
        
        public double Bousinesq_Mom;

        // Weights by layer (in levels where top of wall elevation is specified)
        public double[] Weight = new double[33];
        public double[] WeightSeismic = new double[33];
        public double[] Vert = new double[33];
        public double[] Horiz = new double[33];
        public double[] LenX = new double[33];
        public double[] LenY = new double[33];
        public double[] MomX = new double[33];
        public double[] MomY = new double[33];

        // For setting up combination loads by layer
        // These simply store the wall weight values, Len is the lever arm, Mom is the moment
        public double[] LenXC = new double[33];
        public double[] LenYC = new double[33];
        public double[] MomXC = new double[33];
        public double[] MomYC = new double[33];
        public double[] MomXUB = new double[33];
        public double[] MomYUB = new double[33];
        public double[] MomXCUB = new double[33];
        public double[] MomYCUB = new double[33];

        #endregion
        #region TWW Stability Weight
        /// <summary>
        /// Must be set in total
        /// </summary>
        public double TW_Height { get; set; }
        /// <summary>
        /// Must be set in total
        /// </summary>
        public double TW_Weight { get; set; }
        /// <summary>
        /// Must be set in total
        /// </summary>
        public double TW_CG { get; set; }

        /// <summary>
        /// Driving Static Earth Pressure x (TW_CG - Bottom of Leveling Pad)
        /// </summary>
        public double TW_OverturningMoment_Pa { get; set; }
        /// <summary>
        /// Driving Surcharge Live Load x (TW_CG - Bottom of Leveling Pad)
        /// </summary>
        public double TW_OverturningMoment_Pql { get; set; }
        /// <summary>
        /// Driving Surcharge 2nd Live Load x (TW_CG - Bottom of Leveling Pad)
        /// </summary>
        public double TW_OverturningMoment_Pql2 { get; set; }
        /// <summary>
        /// Driving Surcharge Dead Load x (TW_CG - Bottom of Leveling Pad)
        /// </summary>
        public double TW_OverturningMoment_Pqd { get; set; }
        /// <summary>
        /// Driving Surcharge 2nd Dead Load x (TW_CG - Bottom of Leveling Pad)
        /// </summary>
        public double TW_OverturningMoment_Pqd2 { get; set; }

        /// <summary>
        /// Resisting Total Wall Weight x (TW_CG - Toe of Leveling Pad)
        /// </summary>
        public double TW_ResistingMoment { get; set; }

        /// <summary>
        /// Result: Factor of Safety for Overturning
        /// </summary>
        /// <value>
        /// The tw fs overturning.
        /// </value>
        public double TW_FS_Overturning { get; set; }


        #endregion
    }
}
