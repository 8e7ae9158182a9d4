/*
 * Computes AASHTO active earth pressures for a wall, for either the reinforced (internal) zone or
 * the retained (external) zone, chosen by FZoneInternal together with the global Gravity flag.
 * CalcEarthPressure is the entry point: it sets a failure-plane angle, then routes to CalcMaxPa,
 * CalcPaTrialWedge or CalcPa, and for the external zone labels the backslope case. CalcMaxPa steps
 * a trial wedge one degree at a time from near the back face down to the friction angle, keeps the
 * wedge with the largest total thrust and copies its forces into this object's fields, taking its
 * height from GetBackHeight. CalcKa overrides the base Coulomb coefficient with an AASHTO form.
 * The methods read and write shared state on WallStructure (its InternalEP, ExternalEP, geometry
 * points and DesignHtExt) and on GlobalVar preferences and trial-wedge print lists, so results
 * depend on the order in which they run.
 */
using System;
using System.IO;
using AnalysisLibrary.Routines;

namespace AnalysisLibrary
{
    public class EarthPressureAASHTO : EarthPressure
    {
        public EarthPressureAASHTO InternalEP;
        public EarthPressureAASHTO ExternalEP;
        public EarthPressureAASHTO ExternalEP_lvlpad;
        public EarthPressureAASHTO SurchargeEP;

        /// <summary>
        /// Reports true exactly when FZoneInternal is set; the external zone always gives false.
        /// </summary>
        public bool AASHTOfPlane
        {
            get
            {
                if (this.FZoneInternal)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// For the internal zone this getter also writes FaashtoFace: true when the wall batter is
        /// under 10°, false otherwise, and returns that value. For the external zone it returns
        /// false and leaves FaashtoFace as it was, so reading the property changes state only on
        /// internal-zone instances.
        /// </summary>
        public bool AASHTOBatter
        {
            get
            {
                double slopeAngle = this.WallStructure.Geometry.Batter;
                if (this.FZoneInternal)
                {
                    if (slopeAngle < Util.Radians(10.00))
                    {
                        FaashtoFace = true;
                        return FaashtoFace;
                    }
                    else
                    {
                        FaashtoFace = false;
                        return FaashtoFace;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Leaves every field at its default; the other three constructors hand their arguments
        /// unchanged to the matching base constructor and add nothing.
        /// </summary>
        public EarthPressureAASHTO()
        {

        }

        public EarthPressureAASHTO(Section section, bool external)
            : base(section, external)
        {

        }

        public EarthPressureAASHTO(WallStructure wallStructure, bool external)
            : base(wallStructure, external)
        {

        }

        public EarthPressureAASHTO(Section section, WallStructure wallStructure, bool external)
            : base(section, wallStructure, external)
        {

        }

        /// <summary>
        /// Returns the Coulomb active coefficient after choosing the back-face angle and backslope
        /// for the wall type. Gravity walls always use 90° plus FFaceAngle; other walls drop to a
        /// vertical back (90°) only when UseEquivalentSlope is on and the batter is under 10°.
        /// Example: non-gravity, equivalent slope on and batter 6° give backFaceAngle 90° whatever
        /// FFaceAngle is.
        /// </summary>
        public override double CalcKa()
        {
            double ka = 0.0;
            double backFaceAngle = Math.PI / 2 + FFaceAngle;
            if (GlobalVar.Gravity == false)
            {
                if (GlobalVar.Preferences.UseEquivalentSlope == true)
                {
                    if (WallStructure.Geometry.Batter < Util.Radians(10.00))
                    {
                        backFaceAngle = Math.PI / 2;
                    }
                    else
                    {
                        backFaceAngle = Math.PI / 2 + FFaceAngle;
                    }
                }
                else
                {
                    backFaceAngle = Math.PI / 2 + FFaceAngle;
                }
            }
            double bet = 0.0;
            // For gravity walls bet is zero only when the section has a vertical interface and
            // BottomBack lies beyond SlopeOff in x, so the slope has ended before the back of the
            // wall; otherwise the full SlopeAngle is used. For other walls bet stays zero unless
            // UseEquivalentSlope is on.
            if (GlobalVar.Gravity == true)
            {
                bool verticalFlag = this.Section.VertInterface;
                //Gravity Wall
                if (verticalFlag == true && this.WallStructure.GeoPts.BottomBack.X > this.WallStructure.GeoPts.SlopeOff.X)
                {
                    bet = 0.0;
                }
                else
                {
                    bet = WallStructure.Geometry.SlopeAngle;
                }
            }
            else
            {
                //External Wall
                if (FZoneInternal == true && GlobalVar.Preferences.UseEquivalentSlope == true)
                {
                    bet = 0.0;
                }
                else if (WallStructure.Reinforcing.Count > 0 && GlobalVar.Preferences.UseEquivalentSlope == true)
                {

                    // With reinforcing present, the slope crest is compared with twice the wall
                    // height plus one block depth. Example: Ht 10 and block depth 1 give a limit
                    // of 21; a SlopeOff.X of 25 keeps the real SlopeAngle, while 15 switches to
                    // AASHTOEquivalentSlopeAngle.
                    double slopeLimitX = 2 * this.WallStructure.Geometry.Ht + Routines.Routines.GetBlockDepth();
                    if (this.WallStructure.GeoPts.SlopeOff.X > slopeLimitX)
                    {
                        bet = WallStructure.Geometry.SlopeAngle;
                    }
                    else
                    {
                        bet = WallStructure.Geometry.AASHTOEquivalentSlopeAngle;
                    }
                }
            }
            // Coulomb active coefficient in the AASHTO form, with backFaceAngle the back-face angle from
            // horizontal, bet the backslope and FDelta the wall friction. Example: backFaceAngle 90°,
            // FDelta 0, bet 0 and FPhi 30° give fu 0.75, pu 1 and qu (1 + 0.5)² = 2.25, so ka =
            // 0.333.
            double fuAASHTO = Util.Square(Math.Sin(backFaceAngle + FPhi));
            double puAASHTO = Util.Square(Math.Sin(backFaceAngle)) * Math.Sin(backFaceAngle - FDelta);
            double quAASHTO = Util.Square(1 + Math.Sqrt((Math.Sin(FPhi + FDelta) * Math.Sin(FPhi - bet)) / (Math.Sin(backFaceAngle - FDelta) * Math.Sin(backFaceAngle + bet))));
            try
            {
                ka = fuAASHTO / (puAASHTO * quAASHTO);
            }
            catch
            {
            }
            // A zero or negative result is replaced by a small floor. The literal is a float, so
            // the stored value is its double widening, which sits slightly above 0.001.
            if (ka <= 0)
            {
                ka = 0.001f;
            }
            return ka;
        }

        /// <summary>
        /// The external calculator comes from Routines and takes this WallStructure when it has
        /// none, so its CalcFailurePlane calls below work on the same wall. y2 is the rise of the
        /// slope crest above the grade at the wall top.
        /// </summary>
        public override void CalcEarthPressure(double localHt)
        {
            EarthPressure epExternal = Routines.Routines.GetEarthPressureExternal(WallStructure);

            if (epExternal.WallStructure== null)
            {
                epExternal.WallStructure = this.WallStructure;
            }
            double y2 = WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.GradeTop.Y;
            // Internal zone: the failure-plane angle on WallStructure.InternalEP is fixed first,
            // then forces are computed. Static runs use the Rankine angle 45° + φ/2, so an
            // internal φ of 30° gives 60°; seismic runs also set FKa_seis and take the angle from
            // CalcFailurePlane.
            if (FZoneInternal == true)
            {
                if (this.WallStructure.Seismic.SeismicOn == true)
                {
                    FKa_seis = CalcKae(this.WallStructure);
                    WallStructure.InternalEP.FRho = WallStructure.InternalEP.CalcFailurePlane(this.WallStructure, this.WallStructure.Geometry, true);
                }
                else
                {
                    WallStructure.InternalEP.FRho = (Math.PI / 4) + (WallStructure.InternalSoil.Phi / 2);
                }

                // With FullDepthTMax on and a trial wedge requested, CalcMaxPa runs only when
                // Routines.GTE holds for DesignHt against Ht, and CalcPaTrialWedge always follows,
                // so the reinforcement forces are recomputed after any wedge search.
                if (GlobalVar.Preferences.FullDepthTMax == true)
                {
                    if (this.DoTrialWedge(this.FZoneInternal) == true)
                    {
                        if (Routines.Routines.GTE(WallStructure.Geometry.DesignHt, WallStructure.Geometry.Ht) == true)
                        {
                            CalcMaxPa(this.Section, this.WallStructure);
                        }
                        CalcPaTrialWedge(this.WallStructure);
                    }
                    else
                    {
                        this.CalcPa(this.WallStructure);
                    }
                }
                else
                {
                    if (this.DoTrialWedge(this.FZoneInternal) == true)
                    {
                        this.CalcMaxPa(this.Section, this.WallStructure);
                    }
                    else
                    {
                        this.CalcPa(this.WallStructure);
                    }
                }
                if (FZoneInternal == true)
                {

                    // Stores the internal failure-plane line, built from
                    // WallStructure.InternalEP.FRho, into GeoPts.FPLinesInt.
                    this.WallStructure.GeoPts.FPLinesInt = FindSlopeIntercept(this.WallStructure, this.WallStructure.InternalEP.FRho, true);
                }
                else
                {
                    this.WallStructure.GeoPts.FPLinesExt = FindSlopeIntercept(this.WallStructure, this.WallStructure.ExternalEP.FRho, false);
                }
            }
            else
            {
                // External zone: a first failure plane is computed with flag false. The branches
                // that call CalcPa overwrite it with a flag-true call afterwards, while the
                // CalcMaxPa branches keep it.
                epExternal.FRho = epExternal.CalcFailurePlane(this.WallStructure, this.WallStructure.Geometry, false);
                // Example: FLocalHeight 10, FFaceAngle 0, SlopeLength 20 and y2 5 give atan(20/15)
                // = 53.13°, so epsilonExt = 36.87°; with FRho 55° the case below becomes Sloping.
                double epsilonExt = (Math.PI / 2) - Math.Atan(((FLocalHeight * Math.Tan(FFaceAngle)) + WallStructure.Geometry.SlopeLength) / (FLocalHeight + y2));
                // Non-gravity walls: when DesignHt reaches Ht, the wedge or CalcPa route is taken
                // and, only in that case, CalcSeismicPa adds the seismic part. When DesignHt is
                // below Ht, a trial wedge also needs the TrialWedge preference; otherwise CalcPa
                // is used.
                if (GlobalVar.Gravity == false)
                {
                    if (Routines.Routines.GTE(WallStructure.Geometry.DesignHt, WallStructure.Geometry.Ht) == true)
                    {
                        if (DoTrialWedge(this.FZoneInternal) == true)
                        {
                            CalcMaxPa(this.Section, this.WallStructure);
                        }
                        else
                        {
                            //Choose the method to use to calculate Pa.(Culmann vs TMax)
                            CalcPa(this.WallStructure);
                            epExternal.FRho = epExternal.CalcFailurePlane(this.WallStructure, this.WallStructure.Geometry, true);
                        }
                        if (this.WallStructure.Seismic.SeismicOn == true)
                        {
                            CalcSeismicPa();
                        }
                    }
                    else
                    {
                        if (DoTrialWedge(this.FZoneInternal) == true)
                        {
                            if (GlobalVar.Preferences.TrialWedge == true)
                            {
                                CalcMaxPa(this.Section, this.WallStructure);
                            }
                            else
                            {
                                CalcPa(this.WallStructure);
                                epExternal.FRho = epExternal.CalcFailurePlane(this.WallStructure, this.WallStructure.Geometry, true);
                            }
                        }
                        else
                        {
                            CalcPa(this.WallStructure);
                            epExternal.FRho = epExternal.CalcFailurePlane(this.WallStructure, this.WallStructure.Geometry, true);
                        }
                    }
                }
                else
                {
                    // Gravity walls: after a wedge search the seismic coefficient is copied from
                    // WallStructure.ExternalEP.FKa instead of being computed; without the wedge,
                    // CalcKae supplies it.
                    if (DoTrialWedge(this.FZoneInternal) == true)
                    {
                        CalcMaxPa(this.Section, this.WallStructure);
                        if (this.WallStructure.Seismic.SeismicOn == true)
                        {
                            FKa_seis = WallStructure.ExternalEP.FKa;
                        }
                    }
                    else
                    {
                        CalcPa(this.WallStructure);
                        epExternal.FRho = epExternal.CalcFailurePlane(this.WallStructure, this.WallStructure.Geometry, true);
                        if (this.WallStructure.Seismic.SeismicOn == true)
                        {
                            FKa_seis = CalcKae(this.WallStructure);
                        }
                    }
                }
                // Labels the backslope: Horizontal when Routines.EQ finds FSlopeAngle zero;
                // otherwise Broken when epsilonExt, the angle above horizontal of the line
                // reaching the slope crest, exceeds this object's FRho, and Sloping when it does
                // not.
                if (Routines.Routines.EQ(FSlopeAngle, 0.0) == false)
                {
                    if (epsilonExt > FRho)
                    {
                        FCase = "Broken";
                    }
                    else
                    {
                        FCase = "Sloping";
                    }
                }
                else
                {
                    FCase = "Horizontal";
                }
            }
        }

        /// <summary>
        /// Height of soil acting on the back face at the point where the wedge starts; CalcMaxPa
        /// uses it as the wedge height. The base call's return value is discarded.
        /// </summary>
        public override double GetBackHeight(WallStructure wallStructure)
        {
            base.GetBackHeight(wallStructure);
            double backHeight;
            // The external zone, or any zone whose external face angle is zero, takes the first
            // branch; only an internal run with a nonzero face angle reaches the last one.
            if (FZoneInternal == false || wallStructure.ExternalEP.FFaceAngle == 0)
            {
                //External Wall (Non Gravity wall)
                if (Section.VertInterface == true || wallStructure.ExternalEP.FFaceAngle == 0)
                {
                    if (wallStructure.Geometry.SlopeAngle == 0.0 || wallStructure.GeoPts.SlopeToe.X > wallStructure.GeoPts.BottomBack.X)
                    {
                        backHeight = wallStructure.Geometry.DesignHt;
                    }
                    else if (wallStructure.GeoPts.SlopeOff.X <= wallStructure.GeoPts.BottomBack.X)
                    {
                        backHeight = wallStructure.Geometry.DesignHt + wallStructure.GeoPts.SlopeOff.Y -
                            wallStructure.GeoPts.SlopeToe.Y;
                    }
                    else
                    {
                        // Example: BottomBack.X 5, DesignHt 10, Batter 0, SlopeToe.X 2 and a 2:1
                        // slope (tan 0.5) give slopeAdd (5 − 2)·0.5 = 1.5 and backHeight 11.5.
                        double slopeAdd = (wallStructure.GeoPts.BottomBack.X +
                            (wallStructure.Geometry.DesignHt * Math.Tan(wallStructure.Geometry.Batter)) -
                            wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
                        backHeight = wallStructure.Geometry.DesignHt + slopeAdd;
                    }
                }
                else
                {
                    //When there is reinforcing, use the height of the wall at the end
                    //of the reinforcing, e.g., the top of a leveling pad section on GRS walls
                    if (wallStructure.Reinforcing.Count > 0)
                    {
                        double slopeAdd;
                        // Measured at CalcReinEndBottom with no flat-slope test: a zero SlopeAngle
                        // still gives slopeAdd 0 through tan(0) in the second case, but a crest at
                        // or before the reinforcement end adds the full rise. The batter offset
                        // uses DesignHtExt, which holds the value last stored there, for instance
                        // by CalcMaxPa right after it calls this method, so it comes from an
                        // earlier run.
                        if (wallStructure.GeoPts.SlopeOff.X <= wallStructure.GeoPts.CalcReinEndBottom.X)
                        {
                            slopeAdd = wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.SlopeToe.Y;
                        }
                        else
                        {
                            slopeAdd = (wallStructure.GeoPts.CalcReinEndBottom.X +
                                (wallStructure.Geometry.DesignHtExt * Math.Tan(wallStructure.Geometry.Batter)) -
                                wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
                        }
                        backHeight = wallStructure.Geometry.DesignHt + slopeAdd;
                    }
                    else
                    {
                        backHeight = wallStructure.Geometry.DesignHt;
                    }
                }
            }
            else
            {
                //Reinforced Wall Live Load
                if (wallStructure.Geometry.SlopeAngle == 0.0 || wallStructure.GeoPts.SlopeToe.X > wallStructure.GeoPts.CalcReinEndBottom.X)
                {
                    // This branch and the two after it repeat the three cases used at BottomBack,
                    // but measure at CalcReinEndBottom.
                    backHeight = wallStructure.Geometry.DesignHt;
                }
                else if (wallStructure.GeoPts.SlopeOff.X <= wallStructure.GeoPts.CalcReinEndBottom.X)
                {
                    backHeight = wallStructure.Geometry.DesignHt + wallStructure.GeoPts.SlopeOff.Y -
                        wallStructure.GeoPts.SlopeToe.Y;
                }
                else
                {
                    double slopeAdd = (wallStructure.GeoPts.CalcReinEndBottom.X +
                        (wallStructure.Geometry.DesignHt * Math.Tan(wallStructure.Geometry.Batter)) -
                        wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
                    backHeight = wallStructure.Geometry.DesignHt + slopeAdd;
                }
            }
            return backHeight;
        }

        /// <summary>
        /// For the internal zone this fills the reinforcement-level forces; for the external zone
        /// only the water step runs. InternalDepth is set to DesignHt before anything else.
        /// </summary>
        public override void CalcPaTrialWedge(WallStructure wallStructure)
        {
            double intercept = 0;
            wallStructure.InternalEP.InternalDepth = wallStructure.Geometry.DesignHt;
            // The pore-pressure ratio uses the internal soil and InternalEP.FRho for the internal
            // zone, and this object's FRho with the external soil otherwise; the gravity and
            // non-gravity calls are identical.
            if (wallStructure.Geometry.Water == true)
            {
                if (FZoneInternal == true)
                {
                    Routines.Routines.CalcRuRatio(wallStructure, CalcSoilArea(), wallStructure.InternalEP.FRho, wallStructure.InternalSoil.Gamma, wallStructure.InternalSoil.GammaSat, this.Section.VertInterface);
                }
                else if (GlobalVar.Gravity == true)
                {
                    Routines.Routines.CalcRuRatio(wallStructure, CalcSoilArea(), FRho, wallStructure.ExternalSoil.Gamma, wallStructure.ExternalSoil.GammaSat, this.Section.VertInterface);
                }
                else
                {
                    Routines.Routines.CalcRuRatio(wallStructure, CalcSoilArea(), FRho, wallStructure.ExternalSoil.Gamma, wallStructure.ExternalSoil.GammaSat, this.Section.VertInterface);
                }
            }

            if (FZoneInternal == true)
            {
                double rein_Ka = 0;
                // rein_Ka is global_local_Ka when DesignHt reaches Ht. Below that it is
                // InternalEP.FKa, with the failure-plane intercept found too, but only when
                // FullDepthTMax is off. With FullDepthTMax on and DesignHt below Ht, rein_Ka stays
                // 0, so FPa, FPaC and the uniform term come out zero.
                if (Routines.Routines.GTE(wallStructure.Geometry.DesignHt, wallStructure.Geometry.Ht) == true)
                {
                    rein_Ka = GlobalVar.global_local_Ka;
                }
                else
                {
                    if (GlobalVar.Preferences.FullDepthTMax == false)
                    {
                        intercept = FindSlopeIntercept(wallStructure, wallStructure.InternalEP.FRho, true).X;
                        rein_Ka = wallStructure.InternalEP.FKa;
                    }
                }
                // Example: FGamma 120, FLocalHeight 10 and rein_Ka 0.333 give FPa =
                // 0.5·120·100·0.333 = 1998; FCoh 50 then gives FPaC = 50·0.577·10 ≈ 289.
                FPa = 0.5 * FGamma * Math.Pow(FLocalHeight, 2) * rein_Ka;
                FPaC = FCoh * Math.Sqrt(rein_Ka) * FLocalHeight;

                // The uniform surcharge counts only when both live loads are zero; when
                // UniformLoad is not positive, FPaSUniform keeps its previous value.
                if (wallStructure.Geometry.UniformLoad > 0)
                {
                    if (wallStructure.Geometry.LiveLoad == 0 && wallStructure.Geometry.LiveLoad2 == 0)
                    {
                        FPaSUniform = wallStructure.Geometry.UniformLoad * rein_Ka * FLocalHeight;
                    }
                    else
                    {
                        FPaSUniform = 0;
                    }
                }

                // Each surcharge is computed twice. The full value uses global_lf_p (or global_rho
                // with flag true for dead loads) and rein_Ka. The _rein value uses the intercept
                // and InternalEP.FKa (flag false for dead loads). With FullDepthTMax on, the _rein
                // value is a copy of the full one. When DesignHt reaches Ht and FullDepthTMax is
                // off, intercept is still 0 in the _rein calls.
                FPqLL = GetLiveLoad(wallStructure, GlobalVar.global_lf_p, rein_Ka);
                if (GlobalVar.Preferences.FullDepthTMax == true)
                {
                    FPqLL_rein = FPqLL;
                }
                else
                {
                    FPqLL_rein = GetLiveLoad(wallStructure, intercept, wallStructure.InternalEP.FKa);
                }

                FPqLL2 = GetLiveLoad2(wallStructure, GlobalVar.global_lf_p, rein_Ka);
                if (GlobalVar.Preferences.FullDepthTMax == true)
                {
                    FPqLL2_rein = FPqLL2;
                }
                else
                {
                    FPqLL2_rein = GetLiveLoad2(wallStructure, intercept, wallStructure.InternalEP.FKa);
                }

                FPqDL = GetDeadLoad(wallStructure, rein_Ka, GlobalVar.global_rho, true);
                if (GlobalVar.Preferences.FullDepthTMax == true)
                {
                    FPqDL_rein = FPqDL;
                }
                else
                {
                    FPqDL_rein = GetDeadLoad(wallStructure, wallStructure.InternalEP.FKa, GlobalVar.global_rho, false);
                }

                FPqDL2 = GetDead2Load(wallStructure, rein_Ka, GlobalVar.global_rho, true);
                if (GlobalVar.Preferences.FullDepthTMax == true)
                {
                    FPqDL2_rein = FPqDL2;
                }
                else
                {
                    FPqDL2_rein = GetDead2Load(wallStructure, wallStructure.InternalEP.FKa, GlobalVar.global_rho, false);
                }

                // The _rein soil, cohesion and uniform terms use the field FKa_rein, not the local
                // rein_Ka, so they follow whatever value that field last received.
                FPa_rein = 0.5 * FGamma * Math.Pow(FLocalHeight, 2) * FKa_rein;
                FPaC_rein = FCoh * Math.Sqrt(FKa_rein) * FLocalHeight;
                if (wallStructure.Geometry.UniformLoad > 0)
                {
                    if (wallStructure.Geometry.LiveLoad == 0 && wallStructure.Geometry.LiveLoad2 == 0)
                    {
                        FPaSUniform_rein = wallStructure.Geometry.UniformLoad * FKa_rein * FLocalHeight;
                    }
                    else
                    {
                        FPaSUniform_rein = 0;
                    }
                }
            }
        }


        /// <summary>
        /// Searches trial wedges for the largest active thrust. Section and wall are stored on this
        /// object first, because GetBackHeight reads this.Section and the TrialWedge and Boussinesq
        /// objects built below receive this instance. The method then logs a wedge record, steps
        /// the trial angles, picks the largest total, adds water terms and publishes FPa.
        /// </summary>
        public override void CalcMaxPa(Section section, WallStructure wallStructure)
        {
            this.Section = section;
            this.WallStructure = wallStructure;
            Pressure[] pressures;
            double trialAngle;
            int i;
            int lastIdx;
            double maxPressure;
            double backHeight;
            double backFaceAngle;
            double slope;
            TrialWedge trialWedge = null;
            // Whenever the list in use exists, each path appends exactly one record per call. The
            // scan matters only for gravity walls with CheckTopOfWall, where a YDistance equal to
            // Ht − BottomBack.Y makes the record's height DesignHt. If seismic is on but its list
            // is null, the static list is used; if that list is null too, nothing is logged.
            if (FZoneInternal == false)
            {
                bool found = false;
                //External Wall
                if (wallStructure.Seismic.SeismicOn == true && GlobalVar.TrialWedgeExternalSeismic != null)
                {
                    foreach (GlobalVar.TrialWedgePrintSeismic pt in GlobalVar.TrialWedgeExternalSeismic)
                    {
                        if (Routines.Routines.EQ(pt.YDistance, (wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y)))
                        {
                            GlobalVar.TrialWedgeExternalSeismic.Add(
                                new GlobalVar.TrialWedgePrintSeismic("Seismic: ", "External ", wallStructure.GeoPts.BottomBack.X,
                                wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
                            found = true;
                            break;
                        }
                    }
                    if (found == false)
                    {
                        GlobalVar.TrialWedgeExternalSeismic.Add(
                            new GlobalVar.TrialWedgePrintSeismic("Seismic: ", "External ", wallStructure.GeoPts.BottomBack.X,
                            wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
                    }
                }
                else if (GlobalVar.TrialWedgeExternal != null)
                {

                    foreach (GlobalVar.TrialWedgePrint pt in GlobalVar.TrialWedgeExternal)
                    {
                        if (GlobalVar.Gravity == true)
                        {
                            if (GlobalVar.CheckTopOfWall == true)
                            {
                                if (Routines.Routines.EQ(pt.YDistance, (wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y)))
                                {
                                    GlobalVar.TrialWedgeExternal.Add(
                                        new GlobalVar.TrialWedgePrint("Static: ", "External ", wallStructure.GeoPts.BottomBack.X,
                                        wallStructure.Geometry.DesignHt));
                                    found = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (Routines.Routines.EQ(pt.YDistance, (wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y)))
                                {
                                    GlobalVar.TrialWedgeExternal.Add(
                                        new GlobalVar.TrialWedgePrint("Static: ", "External ", wallStructure.GeoPts.BottomBack.X,
                                        wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
                                    found = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // For non-gravity walls the first entry ends the scan, so the record,
                            // placed at CalcReinEndBottom, is the same whether or not the list was
                            // empty.
                            GlobalVar.TrialWedgeExternal.Add(
                                   new GlobalVar.TrialWedgePrint("Static: ", "External ", wallStructure.GeoPts.CalcReinEndBottom.X,
                                   wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
                            found = true;
                            break;
                        }
                    }
                    if (found == false)
                    {
                        if (GlobalVar.Gravity == true)
                        {
                            GlobalVar.TrialWedgeExternal.Add(
                                new GlobalVar.TrialWedgePrint("Static: ", "External ", wallStructure.GeoPts.BottomBack.X,
                                wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
                        }
                        else
                        {
                            GlobalVar.TrialWedgeExternal.Add(
                                new GlobalVar.TrialWedgePrint("Static: ", "External ", wallStructure.GeoPts.CalcReinEndBottom.X,
                                wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
                        }
                    }
                }
            }
            else
            {
                // Internal-zone logging follows the same one-record rule, always at BottomBack.
                // Any exception closes and clears GlobalVar.sw and deletes Trial Wedge.txt under
                // DefaultPath before being rethrown.
                try
                {
                    //Internal wall
                    bool found = false;
                    if (wallStructure.Seismic.SeismicOn == true && GlobalVar.TrialWedgeInternalSeismic != null)
                    {
                        foreach (GlobalVar.TrialWedgePrintSeismic pt in GlobalVar.TrialWedgeInternalSeismic)
                        {
                            if (Routines.Routines.EQ(pt.YDistance, (wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y)))
                            {
                                GlobalVar.TrialWedgeInternalSeismic.Add(
                                    new GlobalVar.TrialWedgePrintSeismic("Seismic:_", "Internal ", wallStructure.GeoPts.BottomBack.X,
                                    wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
                                found = true;
                                break;
                            }
                        }
                        if (found == false)
                        {
                            GlobalVar.TrialWedgeInternalSeismic.Add(
                                new GlobalVar.TrialWedgePrintSeismic("Seismic:_", "Internal ", wallStructure.GeoPts.BottomBack.X,
                                wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
                        }
                    }
                    else if (GlobalVar.TrialWedgeInternal != null)
                    {
                        foreach (GlobalVar.TrialWedgePrint pt in GlobalVar.TrialWedgeInternal)
                        {
                            if (Routines.Routines.EQ(pt.YDistance, (wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y)))
                            {
                                GlobalVar.TrialWedgeInternal.Add(
                                      new GlobalVar.TrialWedgePrint("Static: ", "Internal ", wallStructure.GeoPts.BottomBack.X,
                                      wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
                                found = true;
                                break;
                            }
                        }
                        if (found == false)
                        {
                            GlobalVar.TrialWedgeInternal.Add(
                                  new GlobalVar.TrialWedgePrint("Static: ", "Internal ", wallStructure.GeoPts.BottomBack.X,
                                  wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
                        }
                    }
                }
                catch (Exception)
                {
                    GlobalVar.sw.Close();
                    GlobalVar.sw = null;
                    if (File.Exists(GlobalVar.DefaultPath + @"\Trial Wedge.txt"))
                    {
                        File.Delete(GlobalVar.DefaultPath + @"\Trial Wedge.txt");
                    }
                    throw;
                }
            }
            // FPa is reset to a small float floor and the live loads and first dead load to zero
            // before the search; if no trial is picked, these are the values used below. FPqDL2,
            // FPaSUniform and FPaC are not reset here.
            FPa = 0.001f;
            FPqLL = 0.0;
            FPqLL2 = 0.0;
            FPqDL = 0.0;
            if (GlobalVar.Gravity == false)
            {
                // DesignMethod is read as a bit set. Any flag within AASHTO_AASHTO makes the back
                // vertical; otherwise the geometry's Alpha is used.
                if ((section.DesignMethod & TDesignMethod.AASHTO_AASHTO) != 0)
                {
                    backFaceAngle = Math.PI / 2;
                }
                else
                {
                    backFaceAngle = wallStructure.Geometry.Alpha;
                }
            }
            else
            {
                backFaceAngle = Math.PI / 2 + FFaceAngle;
                // For gravity walls, checkConditions on the back angle and FDelta decides whether
                // the method stops with an exception before any trial is built.
                if (checkConditions(backFaceAngle, FDelta) == true)
                {
                    throw new Exception("Wall face angle cannot exceed the delta angle" + Environment.NewLine + "Increase than angle or Reduce the friction angle of the soil.");
                }
            }
            double step = Util.Radians(1.00);
            // The first trial angle sits one degree inside the limit set by backFaceAngle.
            trialAngle = Math.PI - backFaceAngle - Util.Radians(1.0);
            // Gravity walls without a vertical interface use DesignHt directly; all others ask
            // GetBackHeight. The result is stored as DesignHtExt, which GetBackHeight itself reads
            // on a later call for battered reinforced walls.
            if (GlobalVar.Gravity == true)
            {
                if (section.VertInterface == true)
                {
                    backHeight = this.GetBackHeight(wallStructure);
                }
                else
                {
                    backHeight = wallStructure.Geometry.DesignHt;
                }
            }
            else
            {
                backHeight = this.GetBackHeight(wallStructure);
            }
            wallStructure.Geometry.DesignHtExt = backHeight;
            // Example: backHeight 10, SlopeOff.Y − GradeTop.Y of 2, a vertical face and SlopeLength 12
            // give atan(12/12) = 45°.
            slope = Math.Atan((backHeight + wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.GradeTop.Y) /
                ((backHeight * Math.Tan(FFaceAngle)) + wallStructure.Geometry.SlopeLength));
            if (this.Section.VertInterface == true)
            {
                slope = Util.Radians(89.0);
            }
            if (slope > (Math.PI / 2))
            {
                slope = Util.Radians(89.0);
            }
            i = 0;
            // Pressure entries are written field by field in place. Whole-degree steps from below
            // 180° down to FPhi give fewer than 180 trials while backFaceAngle is positive and
            // FPhi is not negative, which fits in the 200 slots.
            pressures = new Pressure[200];
            trialWedge = null;
            // Trials fall on whole degrees. Example: backFaceAngle 90° gives a first trial at 89°; with
            // FPhi 30° the loop tries 89° down to 31°, which is 59 wedges.
            trialAngle = Util.Radians(Math.Round(Util.Degrees(trialAngle), 0));
            while (trialAngle > FPhi)
            {
                // Each pass builds one wedge at the current angle. The zone sets its origin and
                // flag: BottomBack with false for internal runs, BottomBack with true for gravity
                // external runs, CalcReinEndBottom with true for other external runs. The fields
                // read right after construction (FKa, FPa, FPqLL and the rest) are recorded as
                // that trial's results.
                FindSlopeIntercept(wallStructure, trialAngle, FZoneInternal);
                if (this.FZoneInternal == true)
                {
                    trialWedge = new TrialWedge(this, Section, wallStructure.GeoPts.BottomBack, trialAngle, i, false, GlobalVar.Gravity);
                }
                else if (GlobalVar.Gravity == true)
                {
                    trialWedge = new TrialWedge(this, Section, wallStructure.GeoPts.BottomBack, trialAngle, i, true, GlobalVar.Gravity);
                }
                else
                {
                    trialWedge = new TrialWedge(this, Section, wallStructure.GeoPts.CalcReinEndBottom, trialAngle, i, true, GlobalVar.Gravity);
                }
                if (trialWedge == null)
                {
                    trialAngle = trialAngle - step;
                }
                else
                {
                    Wedge.Add(trialWedge);
                    pressures[i].lngth = 0.0;
                    pressures[i].upper = trialAngle;
                    pressures[i].ka = FKa;
                    pressures[i].kae = FKae;
                    pressures[i].pa = FPa;
                    pressures[i].pae = FPae;
                    pressures[i].pas = FPqLL;
                    pressures[i].pas2 = FPqLL2;
                    pressures[i].pasUniform = FPaSUniform;
                    pressures[i].pasd = FPqDL;
                    pressures[i].pasd2 = FPqDL2;
                    pressures[i].pac = FPaC;
                    // Cohesion is kept non-negative. The total adds soil, live, uniform and dead
                    // terms without cohesion and is floored at zero; the seismic total swaps FPa
                    // for FPae.
                    if (FPaC < 0)
                    {
                        pressures[i].pac = 0;
                    }
                    pressures[i].total = FPa + FPqLL + FPqLL2 + FPaSUniform + FPqDL + FPqDL2;
                    if (pressures[i].total < 0)
                    {
                        pressures[i].total = 0;
                    }
                    if (wallStructure.Seismic.SeismicOn == true)
                    {
                        pressures[i].totalSeismic = FPae + FPqLL + FPqLL2 + FPaSUniform + FPqDL + FPqDL2;
                        if (pressures[i].totalSeismic < 0)
                        {
                            pressures[i].totalSeismic = 0;
                        }
                    }
                    // Angles at or below 0.001 rad are stored as exactly 0.
                    if (trialAngle > 0.001)
                    {
                        pressures[i].angle = trialAngle;
                    }
                    else
                    {
                        pressures[i].angle = 0;
                    }
                    trialAngle = trialAngle - step;
                    i = i + 1;
                }
            }
            lastIdx = i - 1;
            maxPressure = 0.0;
            // If no trial is selected, FRho keeps the last trialAngle, which is the first angle at or
            // below FPhi.
            FRho = trialAngle;
            // Scanning starts at index 1, so the first trial's entry is not a candidate. Because
            // the test is >= and maxPressure starts at 0, a zero total still qualifies and ties go
            // to the later, flatter trial. Example: totals 500, 620 and 620 at indices 1 to 3
            // select index 3.
            for (i = 1; i <= lastIdx; i++)
            {
                //get max load
                if (pressures[i].total >= maxPressure)
                {
                    maxPressure = pressures[i].total;
                    FPa = pressures[i].pa;
                    DepthExternal = this.FLocalHeight;

                    // A new Boussinesq object is built at each new maximum. When a live load is
                    // flagged for Boussinesq, its FPqLL or FPqLL2 is not copied from the trial,
                    // and CalcBoussinesqLL1 or CalcBoussinesqLL2 is called instead.
                    Boussinesq boussinesq = new Boussinesq(this, this.Section, FZoneInternal, GlobalVar.Gravity);
                    if (wallStructure.Geometry.LiveLoadBoussinesq == false)
                    {
                        FPqLL = pressures[i].pas;
                    }
                    else if (wallStructure.Geometry.LiveLoadBoussinesq == true)
                    {
                        boussinesq.CalcBoussinesqLL1();
                    }
                    if (wallStructure.Geometry.LiveLoad2Boussinesq == false)
                    {
                        FPqLL2 = pressures[i].pas2;
                    }
                    else if (wallStructure.Geometry.LiveLoad2Boussinesq == true)
                    {
                        boussinesq.CalcBoussinesqLL2();
                    }
                    FPaSUniform = pressures[i].pasUniform;
                    FPqDL = pressures[i].pasd;
                    FPqDL2 = pressures[i].pasd2;
                    FPaC = pressures[i].pac;
                    FRho = pressures[i].angle;
                    if (wallStructure.Seismic.SeismicOn == true)
                    {
                        // Seismic runs mirror the chosen angle into FRho_S and copy the trial's
                        // seismic coefficient, thrust and total.
                        FRho_S = FRho;
                    }
                    FKa = pressures[i].ka;
                    FPaT = pressures[i].total;
                    if (wallStructure.Seismic.SeismicOn == true)
                    {
                        FKae = pressures[i].kae;
                        FPae = pressures[i].pae;
                        FPaTSeismic = pressures[i].totalSeismic;
                    }
                }
            }
            // CalcHydrostaticPressure runs here, before the final total, and again after the Pa
            // setter below, both times only when the water elevation at the back is above zero.
            if (wallStructure.Geometry.Water == true)
            {
                if (wallStructure.GeoPts.W_ElevBack.Y > 0)
                {
                    CalcHydrostaticPressure();
                }
            }
            // The selection-time FPaT is replaced here. With water above zero at the back,
            // GetWaterValues is called with FKa and FPa, and the terms FPaw1 to FPaw3 plus FPwd
            // and FPwr stand in for FPa. Unlike the per-trial total, this one subtracts cohesion
            // FPaC and is then floored at zero.
            if (wallStructure.Geometry.Water == true)
            {
                if (wallStructure.GeoPts.W_ElevBack.Y > 0)
                {
                    GetWaterValues(wallStructure, FKa, FPa);
                    FPaT = FPaw1 + FPaw2 + FPaw3 + FPqLL + FPqLL2 + FPqDL + FPqDL2 + FPaSUniform - FPaC + FPwd + FPwr;
                }
                else
                {
                    FPaT = FPa + FPqLL + FPqLL2 + FPqDL + FPqDL2 + FPaSUniform - FPaC;
                }
            }
            else
            {
                // Example: FPa 1998, FPqLL 300, other surcharges 0 and FPaC 289 give FPaT = 1998 +
                // 300 − 289 = 2009.
                FPaT = FPa + FPqLL + FPqLL2 + FPqDL + FPqDL2 + FPaSUniform - FPaC;
            }
            if (FPaT < 0)
            {
                FPaT = 0;
            }
            // FPa, not FPaT, is passed to SetPaExternal or SetPaInternal, according to the zone.
            if (FZoneInternal == false)
            {
                this.SetPaExternal(FPa);
            }
            else
            {
                this.SetPaInternal(FPa);
            }
            if (wallStructure.Geometry.Water == true)
            {
                if (wallStructure.GeoPts.W_ElevBack.Y > 0)
                {
                    CalcHydrostaticPressure();
                }
            }
            // FKaTrialWedge is set only when the search runs to the end; the exception paths above
            // leave it unchanged.
            FKaTrialWedge = true;
        }
    }
}
