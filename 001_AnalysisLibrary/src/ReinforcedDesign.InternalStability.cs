/*
 * Checks the internal stability of a layered reinforced wall and collects its factors of safety.
 * CalcSlidingRein walks the reinforcing layers from the last index down to 0, computing a sliding
 * ratio for each. In new-calc mode with no fixed length, it can lengthen a layer until the ratio
 * meets the required value. Each ratio depends on CalcReactions having just refreshed ExternalEP
 * and ResultData.Vert for that layer's origin and length, so pressures and verticals are read only
 * after that call. GetShear and GetBaseShear supply friction capacities, and CalcShear,
 * CalcBending and the seismic methods write wall-level factors. FinishLayout then reduces the
 * per-layer results to wall-wide minima and pullout totals.
 */
using AnalysisLibrary.Routines;
using System;
using System.Linq;

namespace AnalysisLibrary
{
    public partial class ReinforcedDesign:GravityDesign
    {
        /// <summary>
        /// analyze a redesign or new design (default).  The main routine.
        /// </summary>
        /// <returns>Returns True after analysis if the design meets sliding requirements, or False if the design does not meet the safety factor</returns>
        public virtual bool CalcSlidingRein()
        {
            // Returns true when the smallest sliding ratio among all layers is at least
            // IFoS.Sliding, and false as soon as a lengthened layer exceeds four times the wall
            // height.
            double resistingForce, minSlidingFs;
            // With no reinforcing the per-layer work is skipped; the minimum below stays 1000, so
            // the result depends only on whether the required factor is at most 1000.
            if (Section.WallStructure.Reinforcing.Count != 0)
            {
                double drivingForce, pa;
                // Starts at zero and is set only when water is present behind the wall; once set,
                // later layers reuse it until a water branch sets it again.
                double waterThrust = 0;
                // Runs reactions at origin 0 with the last-index layer's length before any
                // per-layer call.
                CalcReactions(0, Section.WallStructure.Reinforcing[Section.WallStructure.Reinforcing.Count - 1].Lngth);
                // Walks from the last index down to 0, so by the time index 0 is reached, every
                // other layer has already been sized.
                for (int i = Section.WallStructure.Reinforcing.Count - 1; i >= 0; i--)
                {
                    if (Section.WallStructure.Reinforcing[i].Intermediate)
                    {
                        // Intermediate layers get a ratio of 100 instead of a computed one, so
                        // they only lower the minimum below when the required factor exceeds 100.
                        Section.WallStructure.Reinforcing[i].OFoS.SlidingRein = 100;
                    }
                    else
                    {
                        // initial adjustment of the reinforcing length
                        if (Section.WallStructure.CalcMode == TCalcMode.cmNewCalc)
                        {
                            // Raises a short layer to the global length FreinLength before its
                            // first check; longer layers keep their length.
                            if (Section.WallStructure.Reinforcing[i].Lngth < WallStructure.ResultData.FreinLength)
                            {
                                Section.WallStructure.Reinforcing[i].Lngth = WallStructure.ResultData.FreinLength;
                            }
                        }

                        // Refreshes ExternalEP and ResultData.Vert for this layer's origin height
                        // and current length; every pressure read below comes from this call.
                        CalcReactions(Section.WallStructure.Reinforcing[i].ReinOrigin.Y, Section.WallStructure.Reinforcing[i].Lngth);

                        double liveLoadThrust, liveLoad2Thrust;
                        double normal, deadLoadThrust;

                        // Resistance splits the normal force by Rc: the Rc share uses tan(Phi)
                        // reduced by the Cd coefficient, and the rest uses plain tan(Phi). For
                        // example, Rc 0.8, Cd 0.9, normal 100 and tan(Phi) 0.6 give 43.2 + 12 =
                        // 55.2.
                        normal = GetNormal(i);
                        resistingForce = ((Section.WallStructure.Reinforcing[i].Rc * normal * Math.Tan(Section.WallStructure.InternalSoil.Phi)) * Section.WallStructure.Reinforcing[i].Cd) + ((1 - Section.WallStructure.Reinforcing[i].Rc) * normal * Math.Tan(Section.WallStructure.InternalSoil.Phi));
                        // exclude face shear: don't include face shear for any layer except the bottom.
                        if (!GlobalVar.Preferences.ExcludeFaceShear || i == 0)
                            resistingForce = resistingForce + Math.Min(GetShear(i), GetBaseShear());


                        // Adds the FPwr term to resistance before the driving side is computed.
                        resistingForce = resistingForce + Section.WallStructure.ExternalEP.FPwr;  //add residual water pressure

                        // With water present and the back water level at or above zero, active
                        // thrust is the sum of the three FPaw parts, and FPwd + FPwr becomes the
                        // water thrust; otherwise the single FPa value is used.
                        if (Section.WallStructure.Geometry.Water && Section.WallStructure.GeoPts.W_ElevBack.Y >= 0)
                        {
                            pa = (Section.WallStructure.ExternalEP.FPaw1 + Section.WallStructure.ExternalEP.FPaw2 + Section.WallStructure.ExternalEP.FPaw3) * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                            waterThrust = Section.WallStructure.ExternalEP.FPwd + Section.WallStructure.ExternalEP.FPwr;
                        }
                        else
                        {
                            pa = Section.WallStructure.ExternalEP.FPa * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                        }

                        // Each surcharge thrust is projected onto the horizontal by
                        // cos(ResultAngle), like the active thrust above.
                        liveLoadThrust = Section.WallStructure.ExternalEP.FPqLL * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                        liveLoad2Thrust = Section.WallStructure.ExternalEP.FPqLL2 * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                        deadLoadThrust = Section.WallStructure.ExternalEP.FPqDL * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                        double deadLoad2Thrust = Section.WallStructure.ExternalEP.FPqDL2 * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                        double cohesionThrust = Section.WallStructure.ExternalEP.FPaC * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                        double uniformThrust = Section.WallStructure.ExternalEP.FPaSUniform * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);

                        // Cohesion thrust is subtracted, so a large cohesion term can make the
                        // driving force zero or negative.
                        drivingForce = pa + liveLoadThrust + liveLoad2Thrust + deadLoadThrust + deadLoad2Thrust - cohesionThrust + uniformThrust + waterThrust;

                        Section.WallStructure.Reinforcing[i].FRresisting = resistingForce;
                        // A negative ratio comes from a negative driving or resisting force, and
                        // it is recorded as 1000. For example, resisting 50 and driving -10 give
                        // -5, which becomes 1000.
                        Section.WallStructure.Reinforcing[i].OFoS.SlidingRein = resistingForce / drivingForce;
                        if (Section.WallStructure.Reinforcing[i].OFoS.SlidingRein < 0)
                            Section.WallStructure.Reinforcing[i].OFoS.SlidingRein = 1000;


                        // Lengthening is attempted only in new-calc mode when no fixed length is
                        // set, meaning FixedLen is less than or equal to zero.
                        if (Routines.Routines.LTE(Section.WallStructure.Geometry.FixedLen,0) && Section.WallStructure.CalcMode == TCalcMode.cmNewCalc)
                        {
                            // The top layer (i == 0) is never lengthened here, and drivingForce must be
                            // positive so the ratio is meaningful and the loop can end.
                            if (drivingForce > 0 && i > 0)
                            {
                                // Lengthening repeats until resistingForce / drivingForce reaches the required sliding
                                // factor. Besides that, the only exit is the return below, so each
                                // pass must re-read reactions, normal and pressures for the new
                                // length.
                                while ((resistingForce / drivingForce < Section.WallStructure.IFoS.Sliding))
                                {
                                    // The layer itself always grows by Increment here;
                                    // LengthenReinforcing may also raise the global length and
                                    // other layers.
                                    Section.WallStructure.Reinforcing[i].Lngth = Section.WallStructure.Reinforcing[i].Lngth + WallStructure.Geometry.Increment;
                                    // When grids are equal length, this also raises layers that
                                    // were already checked at higher indices, but those layers are
                                    // not checked again.
                                    LengthenReinforcing(i, Section.WallStructure.Geometry.Increment);

                                    // This caps growth at four times the wall height; for example,
                                    // Ht = 3 stops the design once the layer is longer than 12, and
                                    // the method reports failure.
                                    if (Section.WallStructure.Reinforcing[i].Lngth > 4 * Section.WallStructure.Geometry.Ht)
                                        return false;

                                    // Reactions, normal and pressures must be recomputed for the
                                    // new length, or the loop condition would test stale values
                                    // and never change.
                                    CalcReactions(Section.WallStructure.Reinforcing[i].ReinOrigin.Y, Section.WallStructure.Reinforcing[i].Lngth);

                                    normal = GetNormal(i);
                                    // Inside this loop, resistance adds GetShear alone, without
                                    // the FPwr term or the base-shear cap used outside it.
                                    resistingForce = ((Section.WallStructure.Reinforcing[i].Rc * normal * Math.Tan(Section.WallStructure.InternalSoil.Phi)) * Section.WallStructure.Reinforcing[i].Cd) + ((1 - Section.WallStructure.Reinforcing[i].Rc) * normal * Math.Tan(Section.WallStructure.InternalSoil.Phi));
                                    // exclude face shear: don't include face shear for any layer except the bottom.
                                    if (!GlobalVar.Preferences.ExcludeFaceShear || i == 0)
                                        resistingForce += GetShear(i);

                                    if (Section.WallStructure.Geometry.Water && Section.WallStructure.GeoPts.W_ElevBack.Y >= 0)
                                    {
                                        pa = (Section.WallStructure.ExternalEP.FPaw1 + Section.WallStructure.ExternalEP.FPaw2 + Section.WallStructure.ExternalEP.FPaw3) * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                                        waterThrust = Section.WallStructure.ExternalEP.FPwd + Section.WallStructure.ExternalEP.FPwr;
                                    }
                                    else
                                    {
                                        pa = Section.WallStructure.ExternalEP.FPa * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                                    }

                                    liveLoadThrust = Section.WallStructure.ExternalEP.FPqLL * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                                    liveLoad2Thrust = Section.WallStructure.ExternalEP.FPqLL2 * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                                    deadLoadThrust = Section.WallStructure.ExternalEP.FPqDL * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                                    deadLoad2Thrust = Section.WallStructure.ExternalEP.FPqDL2 * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                                    cohesionThrust = Section.WallStructure.ExternalEP.FPaC * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                                    uniformThrust = Section.WallStructure.ExternalEP.FPaSUniform * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);

                                    drivingForce = pa + liveLoadThrust + liveLoad2Thrust + deadLoadThrust + deadLoad2Thrust - cohesionThrust + uniformThrust + waterThrust;
                                }
                            }
                        }

                        // Recomputes with the final length for the stored results, using the
                        // reactions from the most recent CalcReactions call.
                        normal = GetNormal(i);
                        resistingForce = ((Section.WallStructure.Reinforcing[i].Rc * normal * Math.Tan(Section.WallStructure.InternalSoil.Phi)) * Section.WallStructure.Reinforcing[i].Cd) + ((1 - Section.WallStructure.Reinforcing[i].Rc) * normal * Math.Tan(Section.WallStructure.InternalSoil.Phi));

                        if (Section.WallStructure.Geometry.Water && Section.WallStructure.GeoPts.W_ElevBack.Y >= 0)
                        {
                            pa = (Section.WallStructure.ExternalEP.FPaw1 + Section.WallStructure.ExternalEP.FPaw2 + Section.WallStructure.ExternalEP.FPaw3) * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                            waterThrust = Section.WallStructure.ExternalEP.FPwd + Section.WallStructure.ExternalEP.FPwr;
                        }
                        else
                        {
                            pa = Section.WallStructure.ExternalEP.FPa * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                        }

                        liveLoadThrust = Section.WallStructure.ExternalEP.FPqLL * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                        liveLoad2Thrust = Section.WallStructure.ExternalEP.FPqLL2 * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                        deadLoadThrust = Section.WallStructure.ExternalEP.FPqDL * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                        deadLoad2Thrust = Section.WallStructure.ExternalEP.FPqDL2 * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                        cohesionThrust = Section.WallStructure.ExternalEP.FPaC * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                        uniformThrust = Section.WallStructure.ExternalEP.FPaSUniform * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);

                        // For example, pa 40, live 10, dead 5, cohesion 8 and no other terms give
                        // 40 + 10 + 5 - 8 = 47.
                        drivingForce = pa + liveLoadThrust + liveLoad2Thrust + deadLoadThrust + deadLoad2Thrust - cohesionThrust + uniformThrust + waterThrust;

                        // extra data for the reinforcing results
                        Section.WallStructure.Reinforcing[i].PaExt = pa;
                        // These per-layer components are stored so results can show how the
                        // driving force was built.
                        Section.WallStructure.Reinforcing[i].PqExt = liveLoadThrust;
                        Section.WallStructure.Reinforcing[i].Pq2Ext = liveLoad2Thrust;
                        Section.WallStructure.Reinforcing[i].PqdExt = deadLoadThrust;
                        Section.WallStructure.Reinforcing[i].Pqd2Ext = deadLoad2Thrust;
                        Section.WallStructure.Reinforcing[i].PacExt = cohesionThrust;
                        Section.WallStructure.Reinforcing[i].PqUniformExt = uniformThrust;
                        Section.WallStructure.Reinforcing[i].FDriving = drivingForce;
                        // FaceShear stores GetShear directly, so it can be -1 when no shear record
                        // exists or the shear is below tolerance.
                        Section.WallStructure.Reinforcing[i].FaceShear = GetShear(i);
                        Section.WallStructure.Reinforcing[i].NormalSliding = normal;
                        Section.WallStructure.Reinforcing[i].DepthExternal = WallStructure.ExternalEP.DepthExternal;
                        // exclude face shear: don't include face shear for any layer except the bottom.
                        if (!GlobalVar.Preferences.ExcludeFaceShear || i == 0)
                            resistingForce = resistingForce + Math.Min(GetShear(i), GetBaseShear());

                        // The stored ratio here replaces the one written before lengthening, so it
                        // reflects the final layer length.
                        Section.WallStructure.Reinforcing[i].FRresisting = resistingForce;
                        Section.WallStructure.Reinforcing[i].OFoS.SlidingRein = resistingForce / drivingForce;
                        if (Section.WallStructure.Reinforcing[i].OFoS.SlidingRein < 0)
                            Section.WallStructure.Reinforcing[i].OFoS.SlidingRein = 1000;

                        // The seismic ratio adds FPae, projected by cos(ResultAngle), to the
                        // static driving force, while resistance stays unchanged.
                        if (Section.WallStructure.Seismic.SeismicOn)
                        {
                            drivingForce = drivingForce + Section.WallStructure.ExternalEP.FPae * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle);
                            Section.WallStructure.Reinforcing[i].SeisOFoS.SlidingRein = (resistingForce) / drivingForce;
                            if (Section.WallStructure.Reinforcing[i].SeisOFoS.SlidingRein < 0)
                                Section.WallStructure.Reinforcing[i].SeisOFoS.SlidingRein = 1000;
                        }
                    } //intermediate
                } //loop i

            } //skip all for free standing wall

            // Intermediate layers take part with their value of 100.
            minSlidingFs = 1000; //start with a high number

            foreach (Reinforcing reinforcing in Section.WallStructure.Reinforcing)    //find the lowest sliding fs
            {
                if (reinforcing.OFoS.SlidingRein < minSlidingFs)
                {
                    minSlidingFs = reinforcing.OFoS.SlidingRein;
                }
            }

            // For example, layer ratios 1.8, 1.4 and 100 with a required factor of 1.5 give a
            // minimum of 1.4, so the method returns false.
            return (minSlidingFs >= Section.WallStructure.IFoS.Sliding);
        }

        /// <summary>
        /// get the shear friction for the OC layer i
        /// </summary>
        /// <param name="i">Grid index; 0 for bottom grid, Count-1 for top grid.</param>
        /// <returns></returns>
        public virtual double GetShear(int i)
        {
            // Returns -1 as a marker when the layer has no shear record; callers such as CalcShear
            // divide by this value.
            if (Section.WallStructure.Reinforcing[i].ShearRec == null)
                return -1;

            double Shear;
            // Once Vert[1] exceeds MaxNormal_M, the vertical-load term is multiplied by tan(0),
            // which is zero, so shear becomes MaxNormal_M × tan(Slope) + Intercept_M. Below that
            // cap, shear is (Vert[0] + Vert[1]) × tan(Slope) + Intercept_M.
            if (WallStructure.ResultData.Vert[1] > Section.WallStructure.Reinforcing[i].ShearRec.MaxNormal_M)
            {
                Shear = (WallStructure.ResultData.Vert[0] + WallStructure.ResultData.Vert[1]) * Math.Tan(0) + (Section.WallStructure.Reinforcing[i].ShearRec.MaxNormal_M * Math.Tan(Section.WallStructure.Reinforcing[i].ShearRec.Slope) + Section.WallStructure.Reinforcing[i].ShearRec.Intercept_M);
            }
            else
            {
                Shear = (WallStructure.ResultData.Vert[0] + WallStructure.ResultData.Vert[1]) * Math.Tan(Section.WallStructure.Reinforcing[i].ShearRec.Slope) + Section.WallStructure.Reinforcing[i].ShearRec.Intercept_M;
            }

            // A shear smaller than GlobalVar.Tolerance in magnitude becomes -1, unless
            // ReturnValueBaskets() is true, in which case the raw value is returned.
            if (Routines.Routines.ReturnValueBaskets() || Math.Abs(Shear) >= GlobalVar.Tolerance)
            {
                return Shear;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// get the base shear for this design
        /// </summary>
        /// <returns></returns>
        public virtual double GetBaseShear()
        {
            // Stores the third item of the leveling-pad coefficient tuple on LevelingPadSoil
            // before it is used below.
            System.Tuple<double,double,double> interactionParameters = Routines.Routines.GetLevelingPadInteractionCoefficient(Section, WallStructure);
            WallStructure.LevelingPadSoil.InteractionCoef = interactionParameters.Item3;
            int iLastRow = WallStructure.WallRows.Count - 1;
            double value;
            // A concrete pad uses friction (Vert[0] + Vert[1]) × InteractionCoef × tan(Phi), plus
            // the last wall row's StoneIntercept_M. Any other pad uses 0.6 × (Vert[0] + Vert[1]);
            // for example, a vertical sum of 100 gives 60.
            if (WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                value = (WallStructure.ResultData.Vert[0] + WallStructure.ResultData.Vert[1]) * WallStructure.LevelingPadSoil.InteractionCoef * Math.Tan(WallStructure.LevelingPadSoil.Phi) + WallStructure.WallRows[iLastRow].StoneIntercept_M;
            }
            else //footer
            {
                value = (WallStructure.ResultData.Vert[0] + WallStructure.ResultData.Vert[1]) * .6;
            }

            // A non-positive value records BaseShear as 0 and returns -1 as a marker instead of
            // the value.
            if (value <= 0)
            {
                WallStructure.ResultData.BaseShear = 0;
                return -1;
            }

            WallStructure.ResultData.BaseShear = value;
            return value;
        }

        /// <summary>
        /// calculate the safety factor against shear on each OC layer
        /// </summary>
        public void CalcShear()
        {
            // Each pass overwrites OFoS.Shear, so after the loop it holds the ratio of the last
            // index.
            for (int i = 0; i < Section.WallStructure.Reinforcing.Count; i++)
            {
                double shearCapacity = GetShear(i);

                double shearDemand;
                if (i == 0)
                {
                    // Demand is unit tension Tmax / VertSection, projected by cos(ResultAngle) and
                    // halved. For example, Tmax 10, VertSection 2 and angle 0 give 2.5.
                    shearDemand = Section.WallStructure.Reinforcing[i].Tmax / Section.WallStructure.Reinforcing[i].VertSection * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle) / 2;
                }
                else
                {
                    // Layers other than index 0 with a non-positive VertSection get a demand of
                    // -1, which makes the ratio negative.
                    if (Section.WallStructure.Reinforcing[i].VertSection > 0)
                        shearDemand = Section.WallStructure.Reinforcing[i].Tmax / Section.WallStructure.Reinforcing[i].VertSection * Math.Cos(Section.WallStructure.ExternalEP.ResultAngle) / 2;
                    else
                        shearDemand = -1;
                }

                Section.WallStructure.OFoS.Shear = shearCapacity / shearDemand;
            }
        }

        public double GetResistForce(int index, double verticalDepth)
        {
            // Returns block density × vertical depth × block depth, the weight of a block strip of
            // that height.
            return Routines.Routines.GetBlockDensity() * (verticalDepth) * Routines.Routines.GetBlockDepth();
        }

        /// <summary>
        /// calculate bending
        /// </summary>
        public virtual void CalcBending()
        {
            // Declared outside the loop, so a layer that sets no new moment reuses the previous
            // layer's moment.
            double Mdr = 0;
            for (int i = 0; i < Section.WallStructure.Reinforcing.Count; i++)
            {
                // OFoS.Bending is overwritten for each non-intermediate layer, so the last one
                // processed determines the final value.
                if (!Section.WallStructure.Reinforcing[i].Intermediate)
                {
                    double faceresist = 0;
                    if (i == 0)
                    {
                        // For index 0, the active force Pa acts at a third of the block depth and
                        // the surcharge forces Pas + Pasd act at half of it. For example, block
                        // depth 0.6, Pa 3 and surcharges 2 give 0.6 + 0.6 = 1.2.
                        Mdr = Section.WallStructure.Reinforcing[i].Pa * Routines.Routines.GetBlockDepth() / 3 + (Section.WallStructure.Reinforcing[i].Pas + Section.WallStructure.Reinforcing[i].Pasd) * Routines.Routines.GetBlockDepth() / 2;
                        // The resisting moment is the block weight over one block depth, with a
                        // lever arm of half the depth plus the batter-and-tilt offset of half the
                        // depth × tan(Batter + Tilt).
                        faceresist = GetResistForce(i, Routines.Routines.GetBlockDepth()) * (Routines.Routines.GetBlockDepth() / 2 + Routines.Routines.GetBlockDepth() / 2 * Math.Tan(Section.WallStructure.Geometry.Batter + Section.WallStructure.Geometry.Tilt));
                    }
                    else
                    {
                        // Only layers above the origin get a new moment; the others keep
                        // faceresist at 0.
                        if (Section.WallStructure.Reinforcing[i].ReinOrigin.Y > 0)
                        {
                            // A non-positive VertSection would make the unit tensions below divide
                            // by zero or flip sign, so it throws instead.
                            if (Section.WallStructure.Reinforcing[i].VertSection <= 0)
                            {
                                throw new Exception("error in vertical section");
                            }

                            double t_ave;

                            // Averages the unit tensions of this layer and of the layer at index i
                            // - 1.
                            if (Section.WallStructure.Reinforcing.Count > 1)
                                t_ave = (Section.WallStructure.Reinforcing[i - 1].Tmax / Section.WallStructure.Reinforcing[i - 1].VertSection + Section.WallStructure.Reinforcing[i].Tmax / Section.WallStructure.Reinforcing[i].VertSection) / 2;
                            else
                                t_ave = Section.WallStructure.Reinforcing[i].Tmax / Section.WallStructure.Reinforcing[i].VertSection / 2;

                            // Half the vertical distance between this layer and the one at index i
                            // - 1.
                            double halfSpacing = (Section.WallStructure.Reinforcing[i - 1].ReinOrigin.Y - Section.WallStructure.Reinforcing[i].ReinOrigin.Y) / 2;

                            // The moment combines a uniform block at t_ave over halfSpacing with a
                            // triangle of the excess unit tension, the difference Tmax /
                            // VertSection - t_ave.
                            double sr_square = t_ave * (halfSpacing) * (halfSpacing) / 2;
                            double sr_tri = (Section.WallStructure.Reinforcing[i].Tmax / Section.WallStructure.Reinforcing[i].VertSection - t_ave) / 2 * halfSpacing / 3;
                            Mdr = sr_square + sr_tri;

                            // Resistance sums three parts: block weight over the reduced depth at
                            // two-thirds arm, weight of half the vertical section with the batter
                            // offset, and the vertical component of unit tension from
                            // sin(InternalEP.ResultAngle).
                            faceresist = GetResistForce(i, Routines.Routines.GetBlockDepth() - halfSpacing) * 2 / 3 * Routines.Routines.GetBlockDepth() + Section.WallStructure.Reinforcing[i].VertSection / 2 * Routines.Routines.GetBlockDensity() * Routines.Routines.GetBlockDepth() * (Routines.Routines.GetBlockDepth() / 2 + Section.WallStructure.Reinforcing[i].VertSection / 2 * Math.Tan(Section.WallStructure.Geometry.Batter + Section.WallStructure.Geometry.Tilt)) + Section.WallStructure.Reinforcing[i].Tmax / Section.WallStructure.Reinforcing[i].VertSection * Math.Sin(Section.WallStructure.InternalEP.ResultAngle) * Routines.Routines.GetBlockDepth();
                        }
                    }

                    // A non-positive moment records -1 rather than dividing.
                    if (Mdr > 0)
                    {
                        Section.WallStructure.OFoS.Bending = (faceresist) / Mdr;
                    }
                    else
                    {
                        Section.WallStructure.OFoS.Bending = -1;
                    }
                }
            }
        }

        /// <summary>
        /// if seismic is turned on get the external seismic effects
        /// </summary>
        public virtual void CalcSeismicExt()
        {
            // Set Section.Wall.Structure.seisOFoS.Sliding and Section.Wall.Structure.seisOFoS.Overturning
            if (Section.WallStructure.FoundationSoil.Phi < Section.WallStructure.InternalSoil.Phi)
            {
                // Uses the smaller of the foundation and internal friction angles. For example,
                // phi values of 30° and 34° use 30°, giving SumForcesReS × tan(30°) /
                // SumForcesDrS.
                Section.WallStructure.seisOFoS.Sliding = WallStructure.ResultData.SumForcesReS * Math.Tan(Section.WallStructure.FoundationSoil.Phi) / WallStructure.ResultData.SumForcesDrS;
            }
            else
            {
                Section.WallStructure.seisOFoS.Sliding = WallStructure.ResultData.SumForcesReS * Math.Tan(Section.WallStructure.InternalSoil.Phi) / WallStructure.ResultData.SumForcesDrS;
            }
            // Takes the absolute value, so the sign convention of the moment sums does not affect
            // the factor.
            Section.WallStructure.seisOFoS.Overturning = Math.Abs(WallStructure.ResultData.SumMomReS / WallStructure.ResultData.SumMomDrS);
        }

        /// <summary>
        /// Returns the design height increased by the backslope rise, according to slope angle and
        /// length.
        /// </summary>
        public virtual double GetMechanicalHt()
        {
            // A slope angle within tolerance of zero means a level backfill, so the design height
            // is returned unchanged.
            if (Math.Abs(Section.WallStructure.Geometry.SlopeAngle) < GlobalVar.Tolerance)
            {
                return Section.WallStructure.Geometry.DesignHt;
            }
            else if (Section.WallStructure.Geometry.SlopeLength < 0.5 * Section.WallStructure.Geometry.DesignHt)
            {
                // A short slope, one shorter than half the design height, adds its full rise
                // across the horizontal span from SlopeToe to SlopeOff.
                return Section.WallStructure.Geometry.DesignHt + (Section.WallStructure.GeoPts.SlopeOff.X - Section.WallStructure.GeoPts.SlopeToe.X) * Math.Tan(Section.WallStructure.Geometry.SlopeAngle);
            }
            else
            {
                // Solves h = DesignHt + tan(a) × (0.5h - SlopeToe.X) for h. For example, DesignHt
                // 10, tan 0.5 and toe 0 give 10 / 0.75 ≈ 13.33. A tan of 2 makes the denominator
                // zero.
                return Section.WallStructure.Geometry.DesignHt + (Math.Tan(Section.WallStructure.Geometry.SlopeAngle) * 0.5 * Section.WallStructure.Geometry.DesignHt - Section.WallStructure.GeoPts.SlopeToe.X * Math.Tan(Section.WallStructure.Geometry.SlopeAngle)) / (1 - 0.5 * Math.Tan(Section.WallStructure.Geometry.SlopeAngle));
            }
        }

        /// <summary>
        /// if seismic is on get the internal seismic effects
        /// </summary>
        public virtual void CalcSeismicInt()
        {
        }

        /// <summary>
        /// if seismic is on then calculate the seismic tension
        /// </summary>
        public virtual void CalcSeismicTension()
        {

        }

        /// <summary>
        /// solve for a reinforcing length based on seismic forces
        /// </summary>
        public virtual void SetSeismicSlidingLength()
        {
            // Requires seisOFoS.Sliding to be set before the call; if it already reaches 0.75 of
            // the required factor, nothing runs and FreinLength is unchanged.
            double trialLength = WallStructure.ResultData.FreinLength;
            while (Section.WallStructure.seisOFoS.Sliding < 0.75 * Section.WallStructure.seisIFoS.Sliding)
            {
                // Each trial reruns the full reaction, weight, force and moment chain in this
                // order, because CalcSeismicExt reads the sums that SumForces produces.
                CalcReactions(Section.WallStructure.Geometry.DesignHt, trialLength);
                CalcWeights();
                CalcVerticals();
                CalcHorizontals();
                CalcLengths();
                CalcLengthsCenter();
                SumForces();
                CalcSeismicExt();
                if (Section.WallStructure.seisOFoS.Sliding < 0.75 * Section.WallStructure.seisIFoS.Sliding)
                {
                    // Grows the trial by Increment and retries; FreinLength is written only when a
                    // trial passes. For example, 5.0 failing and 5.5 passing stores 5.5.
                    trialLength += Section.WallStructure.Geometry.Increment;
                }
                else
                {
                    WallStructure.ResultData.FreinLength = trialLength;
                }
            }
        }

        public virtual void LengthenReinforcing(int i, double increment)
        {
            // Without this preference, the method changes nothing, and the caller's own increment
            // of the single layer is the only growth.
            if (GlobalVar.Preferences.MakeGridsEqualLength)
            {
                // Raises the global length and lifts every shorter layer to it, but never shortens
                // a layer.
                WallStructure.ResultData.FreinLength = WallStructure.ResultData.FreinLength + increment;
                foreach (Reinforcing item in WallStructure.Reinforcing)//set reinforcing lengths to global reinforcing length
                {
                    if (item.Lngth < WallStructure.ResultData.FreinLength)
                    {
                        item.Lngth = WallStructure.ResultData.FreinLength;
                    }
                }
            }
        }

        /// <summary>
        /// find the minimum saftey factors for sliding, overturning, bearing, eccentricity etc
        /// </summary>
        public override void FinishLayout()
        {    
            // Set the values of the safety factors and pullout values 
            WallStructure.OFoS.SlidingRein = 1000;
            // 1000 serves as the "no limit" start, so any real ratio replaces it.
            WallStructure.OFoS.ConnPeak = 1000;
            if (WallStructure.OFoS == null)
            {
                WallStructure.OFoS = new FactorsOfSafety(false);
            }
            if (WallStructure.seisOFoS == null)
            {
                WallStructure.seisOFoS = new FactorsOfSafety(true);
            }
            WallStructure.seisOFoS.SlidingReinPae = 1000;
            WallStructure.seisOFoS.SlidingReinPir = 1000;
            WallStructure.OFoS.Pullout = 1000;
            WallStructure.seisOFoS.SPullout = 1000;
            WallStructure.TotalPullout = 0;
            WallStructure.TotalPulloutS = 0;

            for (int i = 0; i < WallStructure.Reinforcing.Count; i++)
            {
                // Intermediate layers are excluded from every minimum and total in this loop.
                if (WallStructure.Reinforcing[i].OFoS.SlidingRein < WallStructure.OFoS.SlidingRein && !WallStructure.Reinforcing[i].Intermediate)
                {
                    WallStructure.OFoS.SlidingRein = WallStructure.Reinforcing[i].OFoS.SlidingRein;
                }

                if (WallStructure.Seismic.SeismicOn)
                {
                    // The seismic Pae minimum is gathered only with seismic on, while the Pir
                    // minimum below is gathered whenever a layer has SeisOFoS.
                    if (WallStructure.Reinforcing[i].SeisOFoS != null && WallStructure.Reinforcing[i].SeisOFoS.SlidingReinPae < WallStructure.seisOFoS.SlidingReinPae && !WallStructure.Reinforcing[i].Intermediate)
                    {
                        WallStructure.seisOFoS.SlidingReinPae = WallStructure.Reinforcing[i].SeisOFoS.SlidingReinPae;
                    }
                }

                if (WallStructure.Reinforcing[i].SeisOFoS != null && WallStructure.Reinforcing[i].SeisOFoS.SlidingReinPir < WallStructure.seisOFoS.SlidingReinPir && !WallStructure.Reinforcing[i].Intermediate)
                {
                    WallStructure.seisOFoS.SlidingReinPir = WallStructure.Reinforcing[i].SeisOFoS.SlidingReinPir;
                }

                if (!WallStructure.Reinforcing[i].Intermediate)
                {
                    // The pullout factor is Pullout / Tmax_po. For example, layers giving 2.1 and
                    // 1.6 leave 1.6.
                    if (WallStructure.Reinforcing[i].Pullout / WallStructure.Reinforcing[i].Tmax_po < WallStructure.OFoS.Pullout)
                    {
                        WallStructure.OFoS.Pullout = WallStructure.Reinforcing[i].Pullout / WallStructure.Reinforcing[i].Tmax_po;
                    }

                    // The seismic pullout factor divides by the sum of the Srs_po and Srt_po
                    // demands.
                    if (WallStructure.Reinforcing[i].SPullout / (WallStructure.Reinforcing[i].Srs_po + WallStructure.Reinforcing[i].Srt_po) < WallStructure.seisOFoS.SPullout)
                    {
                        WallStructure.seisOFoS.SPullout = WallStructure.Reinforcing[i].SPullout / (WallStructure.Reinforcing[i].Srs_po + WallStructure.Reinforcing[i].Srt_po);
                    }
                    WallStructure.TotalPullout = WallStructure.TotalPullout + WallStructure.Reinforcing[i].Pullout;
                    WallStructure.TotalPulloutS = WallStructure.TotalPulloutS + WallStructure.Reinforcing[i].SPullout;

                    // The connection factor is capacity Conn over demand Tmax_cn; the smallest one
                    // becomes ConnPeak.
                    double connFs = WallStructure.Reinforcing[i].Conn / WallStructure.Reinforcing[i].Tmax_cn;
                    if (connFs < WallStructure.OFoS.ConnPeak)
                    {
                        WallStructure.OFoS.ConnPeak = connFs;
                    }
                }
            }
            // When the preference is on, base shear is added once to each total, not once per layer.
            if (GlobalVar.Preferences.BlockShearInTotalPullout)
            {
                // Both totals use the base shear computed from Vert[1] through WallStructure's own
                // GetBaseShear.
                WallStructure.TotalPullout += WallStructure.GetBaseShear(WallStructure.ResultData.Vert[1]);
                WallStructure.TotalPulloutS += WallStructure.GetBaseShear(WallStructure.ResultData.Vert[1]);
            }
        }
    }
}
