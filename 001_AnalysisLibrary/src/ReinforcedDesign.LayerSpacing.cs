/*
 * Checks one reinforcement layer of a reinforced wall, chosen by Idx, against its tension and
 * connection capacity. The layer is then accepted, a primary layer's spacing is reduced, or the
 * next stronger grid is swapped in and checked again. TestLayer first calls SetVerticalSection and
 * SetVerticalSectionIntermediate to give the layer its bands of wall height, because every tension
 * total is later scaled by a band height over Rc. It then adds water pressure, sums the facing row
 * weights above the layer into the normal load used by GetConnection, and derives the allowable
 * and design tensions. The neighbour and depth helpers convert between elevations and depths below
 * the wall height Ht, and results go into the current Reinforcing entry and into Ta, Design,
 * TsDesign, LayerSpacing and Abort.
 */
using AnalysisLibrary.Routines;
using System;
namespace AnalysisLibrary
{
public partial class ReinforcedDesign : GravityDesign
    {


        /// <summary>
        /// Returns true when the layer is accepted, when a failing primary layer is handled, or
        /// when the mode is not cmNewCalc. Returns false and sets Abort when the allowable tension
        /// is zero, negative or above 1e10. Throws when a non-basket layer has no connection record
        /// or when no stronger grid remains.
        /// </summary>
        public virtual bool TestLayer()
        {
            // Only the stronger-grid branch at the end falls through to another pass; every other
            // branch returns or throws, so each pass recomputes everything for the replaced grid.
            while (!Abort)
            {
                // Both bands must be set before any pressure work, because the scaling further
                // down divides their heights by Rc.
                SetVerticalSection();
                SetVerticalSectionIntermediate();

                // This is a pressure that is later multiplied by the band height. It stays 0
                // unless water is on, the layer lies below the back water level, and the back
                // level is above the front level.
                double W_Force = 0;

                if (Section.WallStructure.Geometry.Water)
                {
                    if (Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y < Section.WallStructure.GeoPts.W_ElevBack.Y)
                    {
                        // When the front level is at or above the back level there is no net head,
                        // so W_Force stays 0 and Tmax_Water becomes 0.
                        if (Section.WallStructure.GeoPts.W_ElevBack.Y > Section.WallStructure.GeoPts.W_ElevFront.Y)
                        {
                            // Otherwise the head is the difference between the two levels.
                            // Example: back 2.0, front 0.5 and layer 1.0 give a head of 1.0 times
                            // GammaWater; with front at 1.5 and the layer at 1.0 the head is 0.5.
                            if (Section.WallStructure.GeoPts.W_ElevFront.Y < Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y)
                            {
                                // The head is measured from the reinforcement elevation when the
                                // front water level lies below the layer.
                                W_Force = (Section.WallStructure.GeoPts.W_ElevBack.Y - Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y) * GlobalVar.GammaWater;
                            }
                            else

                                W_Force = (Section.WallStructure.GeoPts.W_ElevBack.Y - Section.WallStructure.GeoPts.W_ElevFront.Y) * GlobalVar.GammaWater;
                        }
                        // Kept apart from Tmax, which gets the same pressure added below, before
                        // its own scaling.
                        Section.WallStructure.Reinforcing[Idx].Tmax_Water = W_Force * Section.WallStructure.Reinforcing[Idx].VertSection / Section.WallStructure.Reinforcing[Idx].Rc; ;
                    }

                    else
                        Section.WallStructure.Reinforcing[Idx].Tmax_Water = 0;
                }

                // The reaction uses the length of the first layer in the list, not the length of
                // the layer under test.
                CalcReactions(Section.WallStructure.Reinforcing[Idx].VertCenter, Section.WallStructure.Reinforcing[0].Lngth);
                // Fills the Tmax family of totals at the band centre; they are per unit height
                // until the scaling below.
                CalcGridPressure(Section.WallStructure.Reinforcing[Idx].VertCenter, false, Section.WallStructure.Reinforcing[Idx]);
                // Water pressure is added before the scaling so it is multiplied by VertSection /
                // Rc together with the soil totals.
                Section.WallStructure.Reinforcing[Idx].Tmax += W_Force;
                Section.WallStructure.Reinforcing[Idx].Srt_po += W_Force;
                // Totals without Cn in their names scale by the main band. Example: Tmax 10,
                // VertSection 0.6 and Rc 1.0 give 6.
                Section.WallStructure.Reinforcing[Idx].Tmax *= Section.WallStructure.Reinforcing[Idx].VertSection / Section.WallStructure.Reinforcing[Idx].Rc;
                // Cn totals scale by VertSectionInterm, a band bounded by the immediate neighbours
                // even when those are intermediate layers.
                Section.WallStructure.Reinforcing[Idx].Tmax_cn *= Section.WallStructure.Reinforcing[Idx].VertSectionInterm / Section.WallStructure.Reinforcing[Idx].Rc;
                Section.WallStructure.Reinforcing[Idx].Tmax_po *= Section.WallStructure.Reinforcing[Idx].VertSection / Section.WallStructure.Reinforcing[Idx].Rc;
                Section.WallStructure.Reinforcing[Idx].Tmax_Pa *= Section.WallStructure.Reinforcing[Idx].VertSection / Section.WallStructure.Reinforcing[Idx].Rc;
                Section.WallStructure.Reinforcing[Idx].Tmax_Paw1 *= Section.WallStructure.Reinforcing[Idx].VertSection / Section.WallStructure.Reinforcing[Idx].Rc;
                Section.WallStructure.Reinforcing[Idx].Tmax_Paw2 *= Section.WallStructure.Reinforcing[Idx].VertSection / Section.WallStructure.Reinforcing[Idx].Rc;
                Section.WallStructure.Reinforcing[Idx].Tmax_Paw3 *= Section.WallStructure.Reinforcing[Idx].VertSection / Section.WallStructure.Reinforcing[Idx].Rc;
                Section.WallStructure.Reinforcing[Idx].Tmax_Pqll *= Section.WallStructure.Reinforcing[Idx].VertSection / Section.WallStructure.Reinforcing[Idx].Rc;
                Section.WallStructure.Reinforcing[Idx].TmaxCn_Pqll *= Section.WallStructure.Reinforcing[Idx].VertSectionInterm / Section.WallStructure.Reinforcing[Idx].Rc;
                Section.WallStructure.Reinforcing[Idx].Tmax_Pqll2 *= Section.WallStructure.Reinforcing[Idx].VertSection / Section.WallStructure.Reinforcing[Idx].Rc;
                Section.WallStructure.Reinforcing[Idx].TmaxCn_Pqll2 *= Section.WallStructure.Reinforcing[Idx].VertSectionInterm / Section.WallStructure.Reinforcing[Idx].Rc;
                Section.WallStructure.Reinforcing[Idx].Tmax_Pqdl *= Section.WallStructure.Reinforcing[Idx].VertSection / Section.WallStructure.Reinforcing[Idx].Rc;
                Section.WallStructure.Reinforcing[Idx].TmaxCn_Pqdl *= Section.WallStructure.Reinforcing[Idx].VertSectionInterm / Section.WallStructure.Reinforcing[Idx].Rc;
                Section.WallStructure.Reinforcing[Idx].Tmax_Pqdl2 *= Section.WallStructure.Reinforcing[Idx].VertSection / Section.WallStructure.Reinforcing[Idx].Rc;
                Section.WallStructure.Reinforcing[Idx].TmaxCn_Pqdl2 *= Section.WallStructure.Reinforcing[Idx].VertSectionInterm / Section.WallStructure.Reinforcing[Idx].Rc;
                Section.WallStructure.Reinforcing[Idx].Tmax_PqUnformdl *= Section.WallStructure.Reinforcing[Idx].VertSection / Section.WallStructure.Reinforcing[Idx].Rc;
                Section.WallStructure.Reinforcing[Idx].TmaxCn_PqUnformdl *= Section.WallStructure.Reinforcing[Idx].VertSectionInterm / Section.WallStructure.Reinforcing[Idx].Rc;
                Section.WallStructure.Reinforcing[Idx].Tmax_PaC *= Section.WallStructure.Reinforcing[Idx].VertSection / Section.WallStructure.Reinforcing[Idx].Rc;
                Section.WallStructure.Reinforcing[Idx].TmaxCn_PaC *= Section.WallStructure.Reinforcing[Idx].VertSectionInterm / Section.WallStructure.Reinforcing[Idx].Rc;


                // Seismic pressures are computed at both band centres after the static scaling.
                if (Section.WallStructure.Seismic.SeismicOn)
                {
                    CalcGridPressure(Section.WallStructure.Reinforcing[Idx].VertCenter, true, Section.WallStructure.Reinforcing[Idx]);
                    CalcGridPressure(Section.WallStructure.Reinforcing[Idx].VertCenterInterm, true, Section.WallStructure.Reinforcing[Idx]);
                    // Srs_po takes Tmax_po as it stands after both seismic calls.
                    Section.WallStructure.Reinforcing[Idx].Srs_po = Section.WallStructure.Reinforcing[Idx].Tmax_po;
                }
                Section.WallStructure.Reinforcing[Idx].Ka = Section.WallStructure.InternalEP.FKa;
                // This is the active thrust less FPaC, times the band height. A negative result is
                // raised to 0 just below.
                Section.WallStructure.Reinforcing[Idx].Pa = (Section.WallStructure.InternalEP.FPa - Section.WallStructure.InternalEP.FPaC) * Section.WallStructure.Reinforcing[Idx].VertSection;
                if (Section.WallStructure.Reinforcing[Idx].Pa < 0)
                {
                    Section.WallStructure.Reinforcing[Idx].Pa = 0;
                }
                // The plain sums collect dry weights and the _adj sums collect buoyant weights. In
                // one pass only one of the two pairs grows, depending on the Water flag.
                var Mass = 0.0; var Mass_adj  = 0.0; var Gravel_Mass = 0.0;
                var Gravel_Mass_adj = 0.0;   double normal;
                // Rows are walked in list order, and the loop stops at the first row deeper than
                // the layer. Rows after that one are not counted, even if they are shallower.
                foreach (Row aRow in Section.WallStructure.WallRows)
                {
                    double rowDepth;
                    // For a vendor name matching "PC" through CheckName, a row whose depth equals
                    // its own height gets that height added once more. Example: Ht 3.0, origin 2.8
                    // and height 0.2 give a depth of 0.2, which becomes 0.4.
                    if (Routines.Routines.CheckName(GlobalVar.BlocksAvailable[0].Vendor.CompanyName, 2, "PC"))
                    {
                        if (Math.Round(Section.WallStructure.Geometry.Ht - aRow.Blocks[0].BlockOrigin.Y, 2) == aRow.Blocks[0].Height_M)
                            rowDepth = Math.Round(Section.WallStructure.Geometry.Ht - aRow.Blocks[0].BlockOrigin.Y, 2) + aRow.Blocks[0].Height_M;
                        else
                            rowDepth = Math.Round(Section.WallStructure.Geometry.Ht - aRow.Blocks[0].BlockOrigin.Y, 2);
                    }    
                    else
                        rowDepth = Math.Round(Section.WallStructure.Geometry.Ht - aRow.Blocks[0].BlockOrigin.Y, 2);
                    // Both depths are rounded to two decimals, and a row is summed only while LTE
                    // holds between them.
                    if (!Routines.Routines.LTE(rowDepth, Math.Round(Section.WallStructure.Geometry.Ht - Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y, 2)))
                        break; // exit of foreach ROW loop

                    if (Section.WallStructure.Geometry.Water)
                    {
                        // Rows designed by unit mass add concrete and granular volumes times their
                        // unit weights; other rows use height times length times one density.
                        if (aRow.DesignedByUnitMass)
                        {
                            Mass_adj += aRow.Concrete_Vol * Routines.Routines.GetBlockBouyantWeight(Section.WallStructure, aRow);
                            Gravel_Mass_adj += aRow.Granular_V * Routines.Routines.GetGravelBouyantWeight(Section.WallStructure, aRow);
                        }
                        else
                            Mass_adj += aRow.Height_M * aRow.Length * Routines.Routines.GetBlockBouyantWeight(Section.WallStructure, aRow);
                    }
                    else if (aRow.DesignedByUnitMass)
                    {
                        Mass += aRow.Concrete_Vol * aRow.Concrete_Density;
                        Gravel_Mass += aRow.Granular_V * aRow.Granular_M;
                    }
                    else
                        Mass += aRow.Height_M * aRow.Length * aRow.Density_M;
                }

                // DesignHt is read as the hinge height only after GetHingeHeight has run with the
                // block height and depth.
                GetHingeHeight(Routines.Routines.GetBlockHeight(), Routines.Routines.GetBlockDepth());
                double hingeHeight = Section.WallStructure.Geometry.DesignHt;
                // The normal load is chosen in this order. A "BOULDER" vendor uses hinge height
                // times a fixed 120 pcf over a 2 ft width, converted to metric. Baskets or GeoWeb
                // use hinge height times soil Gamma times block depth. Anything else uses the row
                // sums, which the first two cases compute but never use.
                if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BOULDER"))
                    normal = hingeHeight * Util.pcf_kNm3(120) * Util.ft_mt(2);
                else if (Routines.Routines.ReturnValueBaskets() || Routines.Routines.ReturnValueGeoWeb())
                    normal = hingeHeight * Section.WallStructure.InternalSoil.Gamma * Routines.Routines.GetBlockDepth();
                else
                    normal = (Mass + Mass_adj) + (Gravel_Mass + Gravel_Mass_adj);
                // A basket layer without a connection record is accepted without any capacity check.
                if (Routines.Routines.ReturnValueBaskets() && Section.WallStructure.Reinforcing[Idx].ConnRec == null)
                    return true;

                // For a non-basket layer, a missing connection record ends the layout.
                if (!Routines.Routines.ReturnValueBaskets() && Section.WallStructure.Reinforcing[Idx].ConnRec == null)
                    throw new System.Exception("Grid record not found, terminating layout");

                // Connection capacity depends on the normal load, so the row sums must be complete
                // before this call.
                Section.WallStructure.Reinforcing[Idx].Conn = GetConnection(normal);
                Section.WallStructure.Reinforcing[Idx].Normal = normal;

                if (Section.WallStructure.Seismic.SeismicOn)
                {
                    // Under seismic loading the connection value is reused unchanged.
                    Section.WallStructure.Reinforcing[Idx].SConn = Section.WallStructure.Reinforcing[Idx].Conn;
                }
                // Example: Ltds 30 and Uncertainty 1.5 give TAllow 20.
                Section.WallStructure.Reinforcing[Idx].TAllow = Section.WallStructure.Reinforcing[Idx].Ltds / Section.WallStructure.IFoS.Uncertainty;
                if (Section.WallStructure.Seismic.SeismicOn)
                {
                    // The static factor cancels, leaving Ltds times RFcr over the seismic
                    // uncertainty factor.
                    Section.WallStructure.Reinforcing[Idx].STAllow = Section.WallStructure.Reinforcing[Idx].TAllow * Section.WallStructure.Reinforcing[Idx].RFcr *Section.WallStructure.IFoS.Uncertainty/ Section.WallStructure.seisIFoS.Uncertainty;
                    Section.WallStructure.Reinforcing[Idx].Tult_tn = Section.WallStructure.Reinforcing[Idx].Srs_cn  + Section.WallStructure.Reinforcing[Idx].Srt_cn;
                }
                // Abort also makes any later call skip the loop and return false.
                if (Section.WallStructure.Reinforcing[Idx].TAllow <= 0)
                {
                    Abort = true;
                    return false;
                }
                // An allowable above 1e10 is handled the same way as a non-positive one.
                if (Section.WallStructure.Reinforcing[Idx].TAllow > Math.Pow(10,10))
                {
                    Abort = true;
                    return false;
                }

                // Design takes the smaller of Ta and Conn / ConnPeak. Example: Ta 20, Conn 24 and
                // ConnPeak 1.5 give 16.
                Ta = Section.WallStructure.Reinforcing[Idx].TAllow;
                if (Ta < Section.WallStructure.Reinforcing[Idx].Conn / Section.WallStructure.IFoS.ConnPeak)
                    Design = Ta;
                else
                    Design = Section.WallStructure.Reinforcing[Idx].Conn / Section.WallStructure.IFoS.ConnPeak;


                // The left side equals Ltds over the seismic uncertainty factor; with Ltds 30 and
                // a seismic factor of 1.125 it is 26.67. The else branch assigns Conn over the
                // seismic ConnPeak.
                if (Ta * Section.WallStructure.IFoS.Uncertainty / Section.WallStructure.seisIFoS.Uncertainty < Section.WallStructure.Reinforcing[Idx].Conn * Section.WallStructure.IFoS.ConnPeak / Section.WallStructure.seisIFoS.ConnPeak)
                    TsDesign = Ta * Section.WallStructure.IFoS.Uncertainty / Section.WallStructure.seisIFoS.Uncertainty;
                else
                    TsDesign = Section.WallStructure.Reinforcing[Idx].Conn / Section.WallStructure.seisIFoS.ConnPeak;


                // In any other mode the layer is accepted with no tension check.
                if (Section.WallStructure.CalcMode == TCalcMode.cmNewCalc)
                {
                    // Only Tmax is tested here; the connection and seismic values are only stored.
                    if (TensionOk(Section.WallStructure.Reinforcing[Idx].Tmax))
                        return true;
                    else
                    {
                        {
                            {
                                // A failing primary layer is never upgraded. True is returned
                                // instead, in most cases after LayerSpacing has changed.
                                if (Section.WallStructure.Reinforcing[Idx].Reintype == TReinTypes.rfprimary)
                                {
                                    // With fixed spacing, a failing primary layer is kept as it
                                    // is.
                                    if (GlobalVar.Preferences.FixedReinforcingSpacing)
                                        return true;

                                    // For baskets, a spacing already at or below zero is set to
                                    // half a block height.
                                    if (Routines.Routines.ReturnValueBaskets() && Routines.Routines.LTE(LayerSpacing, 0))
                                    {
                                        LayerSpacing = BlockHt / 2;
                                        return true;
                                    }

                                    // The spacing shrinks by one block height but not below one
                                    // block. Example: BlockHt 0.2 and spacing 0.6 give 0.4;
                                    // spacing 0.3 gives 0.1, which is raised to 0.2.
                                    LayerSpacing -= BlockHt;
                                    if (Routines.Routines.LT(LayerSpacing, BlockHt))
                                    {
                                        LayerSpacing = BlockHt;
                                    }
                                    return true;
                                }
                            }
                        }

                        {
                            {
                                // A non-primary layer moves one step up the grid chain. The result
                                // goes through the Reinforcing constructor, and the edits below
                                // are made on the new object.
                                Reinforcing strongerGrid = GetNextGrid(Section.WallStructure.Reinforcing[Idx]) is Reinforcing stronger ? new Reinforcing(stronger) : null;
                                if (strongerGrid != null)
                                {
                                    // Position and length are carried over so only the grid's
                                    // strength changes.
                                    strongerGrid.ReinOrigin = Section.WallStructure.Reinforcing[Idx].ReinOrigin;
                                    strongerGrid.Lngth = Section.WallStructure.Reinforcing[Idx].Lngth;
                                    // Replacing the list entry means the next pass tests the
                                    // stronger grid.
                                    Section.WallStructure.Reinforcing[Idx] = strongerGrid;
                                    tmpReinforcing = strongerGrid;
                                    tmpReinforcing.Intermediate = false;
                                    // The replacement is marked as a non-intermediate layer on a
                                    // block layer.
                                    tmpReinforcing.IsOnBlockLayer = true;
                                }
                                else
                                {
                                    // Reached when GetNextGrid gives null for this layer's type.
                                    throw new System.Exception("no stronger grid available");
                                }
                            }
                        }
                    }
                }
                else
                    return true;

            }

            // Reached only when Abort is true at the loop test.
            return false;
        }//TestLayer

        /// <summary>
        /// Maps each type to the next stronger one: fifth to forth, forth to third, third to
        /// secondary, and secondary to primary. A primary layer, or any other type, also gets
        /// PrimGrid.
        /// </summary>
        public virtual Reinforcing GetNextGrid(Reinforcing renRecord)
        {
            
            if (renRecord.Reintype == TReinTypes.rffifth)
                return ForthGrid;
            else if (renRecord.Reintype == TReinTypes.rfforth)
                return ThirdGrid;
            else if (renRecord.Reintype == TReinTypes.rfthird)
                return SecGrid;
            else if (renRecord.Reintype == TReinTypes.rfsecondary)
                return PrimGrid;
            else
                return PrimGrid;
        }

        /// <summary>
        /// Sets the band halfway to the neighbouring non-intermediate layers. VertTop and
        /// VertBottom are depths below Ht; VertSection is a height and VertCenter an elevation.
        /// Example: Ht 3.6, layers at 3.0, 2.4 and 1.8, and Idx 1 give top 2.7, bottom 2.1,
        /// VertSection 0.6, VertCenter 2.4, VertTop 0.9 and VertBottom 1.5.
        /// </summary>
        public virtual void SetVerticalSection()
        {
            // The last layer keeps this starting bottom of 0 when LayerSpacing is not positive.
            double top, bottom = 0;

            bool bottomFoundation = false;
            double upperY = 0, lowerY = 0;
            // If the last layer's origin is below 0.1 ft it is treated as a foundation layer,
            // which changes the bottoms of the last two layers below.
            if (Section.WallStructure.Reinforcing[Section.WallStructure.Reinforcing.Count - 1].ReinOrigin.Y < Util.ft_mt(0.1))
            {
                bottomFoundation = true;
            }
        if (Idx == 0)
            {
                // The first layer's band reaches up to the grade top rather than to a midpoint.
                top = Section.WallStructure.GeoPts.GradeTop.Y;
            }
            else
            { upperY = GetUpperReinforcingY(Idx, Section.WallStructure);
                // If the only layer above is an intermediate layer 0, upperY is Ht and the top
                // lies halfway to the wall top.
                top = (Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y + upperY) / 2;
            }
            // lowerY is 0 when no usable layer lies below, which puts a midpoint bottom at half
            // the layer's elevation.
            lowerY = GetLowerReinforcingY(Idx, Section.WallStructure);
            if (Idx < Section.WallStructure.Reinforcing.Count - 1)
            {
                 bottom = (Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y + lowerY) / 2;
            }
            else
                {
                    if (LayerSpacing > 0) {
                        // The last layer's bottom is half a spacing below it only when it stands
                        // at least one spacing high. Example: origin 0.9 and spacing 0.6 give 0.6.
                        if(Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y>= LayerSpacing)
                    bottom = Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y - LayerSpacing / 2; }
            // A last layer within one spacing of the base gets a band that reaches down to the base.
            if (Routines.Routines.LTE(Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y , LayerSpacing))
            {
                bottom = 0; ;
            }
            }

            if (bottomFoundation)
            {
                // The layer just above a foundation layer gets half of Ht minus LayerDepth as its
                // bottom.
                if (Idx== Section.WallStructure.Reinforcing.Count-2  ) // before the Foundation
                {
                    bottom = GetHeight(LayerDepth) / 2;
                }
                else if (Idx == Section.WallStructure.Reinforcing.Count - 1)
                    bottom = 0;
                else
                    bottom = (Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y + lowerY) / 2;
            }
                // Clamping here lets the zero test below catch any band that would reach under the
                // base.
                if (bottom < 0)
                bottom = 0;
            if (bottom == 0)
            {
                // With base friction, VertBottom stores LayerDepth directly and the bottom moves
                // up to half the layer's elevation. Example: top 0.6 and origin 0.3 give bottom
                // 0.15 and VertSection 0.45.
                if (GlobalVar.BaseFriction)
                {

                    Section.WallStructure.Reinforcing[Idx].VertTop = Section.WallStructure.Geometry.Ht - top;
                    Section.WallStructure.Reinforcing[Idx].VertBottom = LayerDepth;
                    bottom = Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y / 2f;
                    Section.WallStructure.Reinforcing[Idx].VertSection = top - bottom;
                    Section.WallStructure.Reinforcing[Idx].VertCenter = (top + bottom) / 2;

                }
                else
                {
                    // Without base friction a zero bottom makes the band reach the base, so
                    // VertBottom equals Ht.
                    Section.WallStructure.Reinforcing[Idx].VertTop = Section.WallStructure.Geometry.Ht - top;
                    Section.WallStructure.Reinforcing[Idx].VertBottom = Section.WallStructure.Geometry.Ht - bottom;
                    Section.WallStructure.Reinforcing[Idx].VertSection = top - bottom;
                    Section.WallStructure.Reinforcing[Idx].VertCenter = (top + bottom) / 2;
                }
            }
            else
            {
                Section.WallStructure.Reinforcing[Idx].VertTop = Section.WallStructure.Geometry.Ht - top;
                Section.WallStructure.Reinforcing[Idx].VertBottom = Section.WallStructure.Geometry.Ht - bottom;
                Section.WallStructure.Reinforcing[Idx].VertSection = top - bottom;
                Section.WallStructure.Reinforcing[Idx].VertCenter = (top + bottom) / 2;
            }

        }//SetVerticalSection

        /// <summary>
        /// Works like SetVerticalSection, but the band is bounded by Idx - 1 and Idx + 1 whether or
        /// not they are intermediate. It writes the Interm fields that scale the Cn totals and
        /// locate the second seismic pressure.
        /// </summary>
        public virtual void SetVerticalSectionIntermediate()
        {
            double top, bottom = 0;
            bool bottomFoundation = false;
            double upperY = 0, lowerY = 0;
            // Same foundation test as in SetVerticalSection.
            if (Section.WallStructure.Reinforcing[Section.WallStructure.Reinforcing.Count - 1].ReinOrigin.Y < Util.ft_mt(0.1))
            {
                bottomFoundation = true;
            }
            if (Idx == 0)
            {
                top = Section.WallStructure.GeoPts.GradeTop.Y;
            }
            else
            {
                upperY = Section.WallStructure.Reinforcing[Idx - 1].ReinOrigin.Y;
                top = (Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y + upperY) / 2;
            }
            if (Idx < Section.WallStructure.Reinforcing.Count - 1)
            {
                // lowerY stays 0 for the last layer, but it is only read for layers that are not
                // last.
                lowerY = Section.WallStructure.Reinforcing[Idx + 1].ReinOrigin.Y;
            }
            if (Idx < Section.WallStructure.Reinforcing.Count - 1)
            {
                bottom = (Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y + lowerY) / 2;
            }
            else if (LayerSpacing > 0)
            {
                // There is no check here that the layer stands one spacing high; a layer lower
                // than that gets 0 from the next test.
                bottom = Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y - LayerSpacing / 2;
                if (Routines.Routines.LTE(Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y, LayerSpacing))
                {
                    bottom = 0; ;
                }
            }
            else
            { bottom = 0; }

            if (bottomFoundation)
            {
                if (Idx == Section.WallStructure.Reinforcing.Count - 2) // before the Foundation
                {
                    // Same bottom for the layer just above a foundation layer as in
                    // SetVerticalSection.
                    bottom = GetHeight(LayerDepth) / 2;
                }
                else if (Idx == Section.WallStructure.Reinforcing.Count - 1)
                    bottom = 0;
                else
                    bottom = (Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y + lowerY) / 2;
            }
            if (bottom < 0)
                bottom = 0;
            // Zero-bottom handling matches SetVerticalSection but fills the Interm fields.
            if (bottom == 0)
            {
                if (GlobalVar.BaseFriction)
                {

                    Section.WallStructure.Reinforcing[Idx].VertTopInterm = Section.WallStructure.Geometry.Ht - top;
                    Section.WallStructure.Reinforcing[Idx].VertBottomInterm = LayerDepth;
                    bottom = Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y / 2f;
                    Section.WallStructure.Reinforcing[Idx].VertSectionInterm = top - bottom;
                    Section.WallStructure.Reinforcing[Idx].VertCenterInterm = (top + bottom) / 2;
                }
                else
                {
                    Section.WallStructure.Reinforcing[Idx].VertTopInterm = Section.WallStructure.Geometry.Ht - top;
                    Section.WallStructure.Reinforcing[Idx].VertBottomInterm = Section.WallStructure.Geometry.Ht - bottom;
                    Section.WallStructure.Reinforcing[Idx].VertSectionInterm = top - bottom;
                    Section.WallStructure.Reinforcing[Idx].VertCenterInterm = (top + bottom) / 2;
                }
            }
            else
            {
                Section.WallStructure.Reinforcing[Idx].VertTopInterm = Section.WallStructure.Geometry.Ht - top;
                Section.WallStructure.Reinforcing[Idx].VertBottomInterm = Section.WallStructure.Geometry.Ht - bottom;
                Section.WallStructure.Reinforcing[Idx].VertSectionInterm = top - bottom;
                Section.WallStructure.Reinforcing[Idx].VertCenterInterm = (top + bottom) / 2;
            }

        }//SetVerticalSectionIntermediate

        /// returns 0 if not available  vertical spacing,
        double GetLowerReinforcingY(int idx, WallStructure wallStructure)
        {

            // Returns the next layer's elevation, passing over it when it is intermediate. Only
            // one intermediate layer is passed over, and 0 stands for the base.
            if (idx < wallStructure.Reinforcing.Count - 1)
            {

                if (!wallStructure.Reinforcing[idx + 1].Intermediate)
                    return wallStructure.Reinforcing[idx + 1].ReinOrigin.Y;
                else
                {
                    if (idx + 2 < wallStructure.Reinforcing.Count)
                        return wallStructure.Reinforcing[idx + 2].ReinOrigin.Y ;
                    else
                        return 0;
                }
            }
            else
                return 0;
        }
        /// returns wallheight if not available vertical spacing,
        double GetUpperReinforcingY(int idx, WallStructure wallStructure)
        {
            // Mirrors GetLowerReinforcingY upward. It returns Ht when there is no layer above, or
            // when the only one is an intermediate layer 0.
            if (idx > 0)
            {
                if (!wallStructure.Reinforcing[idx - 1].Intermediate)
                    return wallStructure.Reinforcing[idx - 1].ReinOrigin.Y;
                else
                {
                    if (idx > 1)
                        return wallStructure.Reinforcing[idx - 2].ReinOrigin.Y;
                    else
                        return wallStructure.Geometry.Ht ;
                }
            }
            else
                return wallStructure.Geometry.Ht;
        }
        /// <summary>
        /// Gives the depth of an elevation below Ht, clamped at 0. Example: with Ht 3.6, an
        /// elevation of 4.0 gives 0 and 2.4 gives 1.2.
        /// </summary>
        public virtual double GetDepth(double reinforcingHt)
        {
            double depth = 0;

            depth = Section.WallStructure.Geometry.Ht - reinforcingHt;

            return depth > 0 ? depth : 0;
        }
        public virtual double GetDepth(double topHeight, double reinforcingHt)
        {
            // Not clamped, so a reinforcement above topHeight gives a negative depth.
            return topHeight - reinforcingHt;
        }
        public override double GetHeight(double vht)
        {
            // Turns a depth below Ht into an elevation; it is used with LayerDepth for the band
            // above a foundation layer.
            return Section.WallStructure.Geometry.Ht - vht;
        }

    }//reinforced_design
}
