/*
 * Lays out geogrid reinforcement layers in a reinforced wall section and computes per-layer
 * embedment beyond the failure plane and the confining normal force used in pullout checks.
 * SetGeogridLayout either builds the layer list from the top down or, outside new-calculation
 * mode, re-tests the existing layers. While building, it moves Idx and LayerDepth in step with the
 * list and calls CalcReactions, CalcGeometry and TestLayer on the shared design state. The
 * embedment and confinement helpers all read the same layer list by index, in which later entries
 * sit lower. They measure horizontal distances against a failure plane through GeoPts.BottomBack
 * inclined at FRho.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using static AnalysisLibrary.Routines.Routines;
using DataTable = System.Data.DataTable;
using Point = System.Drawing.Point;


namespace AnalysisLibrary
{
    public partial class ReinforcedDesign : GravityDesign
    {
        /// <summary>
        /// Builds or re-tests the layer list; returns early when TestLayer rejects a layer during
        /// layout, leaving the list as far as it got.
        /// </summary>
        public virtual void SetGeogridLayout()
        {
            // Abort is cleared so that the layout loop below can run until it becomes true again.
            Abort = false;
            // BlockHt needs at least one wall row, and every spacing below is a multiple of it.
            if (Section.WallStructure.WallRows.Count > 0)
                BlockHt = AnalysisLibrary.Routines.Routines.GetBlockHeight();
            else
                throw new Exception("No Blocks have been selected.");

            // On this path spacing is rounded to whole blocks. For example, MaxGridSpacing 0.65
            // and BlockHt 0.2 give round(3.25)=3, so WMaxSpacing = 0.6, and the top spacing and
            // layer spacing are also 0.6.
            if (AnalysisLibrary.Routines.Routines.ReturnValueBaskets() || GlobalVar.VendorBlockID == TBlockID.PRIROLIO_Stacked)
            {
                WMaxSpacing = Math.Round(Section.WallStructure.Geometry.MaxGridSpacing / BlockHt, 0) * BlockHt;
                TopSpacing = WMaxSpacing;
                LayerSpacing = (WMaxSpacing / BlockHt) * BlockHt;
            }
            else
            {
                // On this path the top spacing is one block, or two blocks when the block is
                // shorter than Util.ft_mt(1), except for one specific grid/block vendor pair,
                // which always uses one block. LayerSpacing uses WMaxSpacing as it already stands.
                if (GlobalVar.GridVendor == "Tensar" && GlobalVar.BlockVendor.CompanyName == "ReCon")
                    TopSpacing = BlockHt;
                else if (BlockHt < Util.ft_mt(1))
                    TopSpacing = 2 * BlockHt;
                else
                    TopSpacing = BlockHt;

                LayerSpacing = (WMaxSpacing / BlockHt) * BlockHt;

            }

            // Both modes need reinforcing. New calculation needs PrimGrid, and re-testing needs a
            // non-empty existing list.
            Idx = 0;
            if (Section.WallStructure.CalcMode == TCalcMode.cmNewCalc)
            {
                if (PrimGrid == null)
                    throw new Exception("no primary reinforcing selected");
            }
            else if (Section.WallStructure.Reinforcing.Count == 0)
                throw new Exception("no primary reinforcing selected");

            double sumBatterDrop;
            double o;
            BlockRec blk;

            if (Section.WallStructure.CalcMode == TCalcMode.cmNewCalc)
            {

                // New calculation discards any previous layers. SetReinforcingGeogrids then seeds
                // the first layer, and the count check that follows reads
                // Section.WallStructure.Reinforcing.
                Section.WallStructure.Reinforcing = new List<Reinforcing>();
                tmpReinforcing = SetReinforcingGeogrids(this.WallStructure);

                if (Section.WallStructure.Reinforcing.Count == 0)
                    throw new Exception("No reinforcing has been added to the list");

                // Counts rows whose first block type code starts with 'F' or 'B', skipping empty
                // rows. For example, 15 such rows of 0.2 blocks give sumBatterDrop = 3.0.
                int batterRowCount = 0;

                foreach (var row in Section.WallStructure.WallRows)
                {
                    if (row.Blocks.Count > 0)
                    {
                        blk = row.Blocks[0];
                        if (blk.Blktype[0] == 'F' || blk.Blktype[0] == 'B')
                            batterRowCount += 1;
                    }
                }
                sumBatterDrop = BlockHt * batterRowCount;

                // Sets o, the elevation of the top layer, from the battered height. In the default
                // case, 3.0 - 0.4 = 2.6. Under the first vendor check it is rounded to whole
                // blocks and dropped half a block: round(13)*0.2 - 0.1 = 2.5. Under the
                // two-character check, o is the full battered height.
                if (CheckName(GlobalVar.BlockVendor.CompanyName, "LockLoad"))
                    o = (Math.Round((sumBatterDrop - TopSpacing) / BlockHt, 0) * BlockHt) - (BlockHt / 2);
                else if (CheckName(GlobalVar.BlocksAvailable[0].Vendor.CompanyName, 2, "PC"))
                    o = sumBatterDrop;
                else
                    o = sumBatterDrop - TopSpacing;

                // Drops the top layer by half a block when the block vendor check matches and the
                // eighth character of GridVendor is "R"; the length guard keeps Substring(7, 1) in
                // range.
                if (CheckName(GlobalVar.BlockVendor.CompanyName, "ReCon") && GlobalVar.GridVendor.Length > 7 && GlobalVar.GridVendor.Substring(7, 1) == "R")
                    o = o - (BlockHt / 2);

                // Align the top layer to the project's reference elevation and grid spacing
                if (Section.WallStructure.Geometry.TopElevation > 0 && GlobalVar.Project.WallData.Count > 0)
                {
                    // Snaps the top layer to the nearest multiple of WMaxSpacing above the project
                    // reference elevation. For example, with o=6, base 100, reference 96 and
                    // spacing 2: (6+100-96)/2 = 5, so snappedLayerY = 96+10-100 = 6. Convert.ToInt16
                    // throws when the level falls outside the Int16 range.
                    int LayerLevel = Convert.ToInt16(Math.Round(((o + Util.ConvertUnits_in_ft(Section.WallStructure.Geometry.BaseElevation)) - Util.ConvertUnits_in_ft(GlobalVar.Project.WallData[0].ReferenceElevation)) / WMaxSpacing, 0));
                    double snappedLayerY = Util.ConvertUnits_in_ft(GlobalVar.Project.WallData[0].ReferenceElevation) + LayerLevel * WMaxSpacing - Util.ConvertUnits_in_ft(Section.WallStructure.Geometry.BaseElevation);
                    // When the snapped level lies more than one block plus tolerance above the
                    // computed o, the layer steps down one spacing instead of rising above the
                    // blocks.
                    if (snappedLayerY - o - BlockHt > GlobalVar.Tolerance)
                        o = snappedLayerY - WMaxSpacing;
                    else
                        o = snappedLayerY;
                }

                Section.WallStructure.Reinforcing[Idx].Index = Idx;
                // The X offset is o * tan(Alpha - π/2). It is zero when Alpha is π/2 and otherwise
                // moves the origin sideways in proportion to height.
                Section.WallStructure.Reinforcing[0].ReinOrigin = new PointF((float)((o) * Math.Tan(Section.WallStructure.Geometry.Alpha - (Math.PI / 2))), (float)(o));
                if (CheckName(GlobalVar.BlocksAvailable[0].Vendor.CompanyName, 2, "PC"))
                {
                    Section.WallStructure.Reinforcing[0].Rc = Section.WallStructure.Geometry.Rc / 2;       // used to calculate reinforcing length
                }

                // Each layer starts at the design length held in ResultData.FreinLength.
                Section.WallStructure.Reinforcing[0].Lngth = this.WallStructure.ResultData.FreinLength;
                this.CalcReactions(0, this.Section.WallStructure.Reinforcing[0].Lngth);

                // Added in 8.1.7 to make pullout calc consistent with seismic dual mode surface
                this.CalcReactions(this.Section.WallStructure.Reinforcing[0].ReinOrigin.Y, this.Section.WallStructure.Reinforcing[0].Lngth);

                // LayerDepth is measured from the top, so each next layer's Y is Ht - LayerDepth.
                LayerDepth = this.GetDepth(this.Section.WallStructure.Reinforcing[0].ReinOrigin.Y);
                this.Section.WallStructure.Reinforcing[0].IsOnBlockLayer = true;
                // A rejected top layer ends the layout with only this one entry.
                if (!TestLayer())
                    return;

                LayerDepth += LayerSpacing;

                // Adds layers one spacing deeper while the depth is still above the base. For
                // example, Ht 3.0, first depth 0.4 and spacing 0.6 add depths 1.0, 1.6, 2.2 and
                // 2.8 (Y 2.0, 1.4, 0.8, 0.2). Depth 3.4 then stops the loop.
                while (GT(Section.WallStructure.Geometry.Ht, LayerDepth) && !Abort)
                {
                    Idx += 1;
                    // Copies the previous layer so grid properties carry over, then overwrites
                    // index, Rc, length, origin and flags for the new depth.
                    this.Section.WallStructure.Reinforcing.Add(new Reinforcing(this.Section.WallStructure.Reinforcing[Idx - 1]));
                    Section.WallStructure.Reinforcing[Idx].Rc = Section.WallStructure.Geometry.Rc;
                    Section.WallStructure.Reinforcing[Idx].Index = Idx;
                    Section.WallStructure.Reinforcing[Idx].Lngth = this.WallStructure.ResultData.FreinLength;
                    Section.WallStructure.Reinforcing[Idx].ReinOrigin = new PointF((float)((this.Section.WallStructure.Geometry.Ht - LayerDepth) * Math.Tan(this.WallStructure.Geometry.Alpha - (Math.PI / 2))), (float)(this.Section.WallStructure.Geometry.Ht - LayerDepth));
                    Section.WallStructure.Reinforcing[Idx].Intermediate = false;
                    Section.WallStructure.Reinforcing[Idx].IsOnBlockLayer = true;
                    // Geometry is recalculated at this layer's depth before TestLayer judges it.
                    this.CalcGeometry(LayerDepth, this.Section.WallStructure.Reinforcing[Idx].Lngth);
                    if (!this.TestLayer())
                        return;

                    LayerDepth += LayerSpacing;
                }

                // o is reused here as the largest allowed gap below the lowest layer. It is zero
                // for the two-character vendor check and for baskets. Otherwise it is WMaxSpacing
                // when MaxBottomSpacing is 0, else the least of MaxBottomSpacing,
                // MaxBottomSpacing*BlockHt and ConvertUnits_in_ft(32); any of these is also capped
                // at ConvertUnits_in_ft(32).
                if (CheckName(GlobalVar.BlocksAvailable[0].Vendor.CompanyName, 2, "PC") || ReturnValueBaskets())
                    o = 0;
                else
                { if (GlobalVar.Preferences.MaxBottomSpacing == 0)
                        o = Math.Min(WMaxSpacing, Util.ConvertUnits_in_ft(32));
                else
                        o = Math.Min(GlobalVar.Preferences.MaxBottomSpacing, Math.Min(GlobalVar.Preferences.MaxBottomSpacing * BlockHt, Util.ConvertUnits_in_ft(32)));
                }

                // Considers adding one more bottom layer. The trigger is either a vendor-name
                // match or baskets with the loop depth still above the base, or Ht minus the
                // lowest layer's Y exceeding o.
                if (((GlobalVar.BlockVendor.CompanyName.Substring(GlobalVar.BlockVendor.CompanyName.Length - 2) == "PC" || ReturnValueBaskets()) && GT(Section.WallStructure.Geometry.Ht, Math.Round(LayerDepth, 2))) || GT(Section.WallStructure.Geometry.Ht - Section.WallStructure.Reinforcing[Section.WallStructure.Reinforcing.Count - 1].ReinOrigin.Y, o))
                {

                    int fitLayer = 0;

                    // When the lowest layer sits more than o above the base, the new layer goes
                    // one block lower. It goes two blocks lower when that layer's Y rounds to
                    // exactly three blocks, e.g. Y 0.6 with BlockHt 0.2 places it at 0.2. fitLayer
                    // stays 0 for baskets and the "PC" suffix, so those always step one block.
                    if (GT(Section.WallStructure.Reinforcing[Section.WallStructure.Reinforcing.Count - 1].ReinOrigin.Y, o))
                    {
                        if (!ReturnValueBaskets() && GlobalVar.BlockVendor.CompanyName.Substring(GlobalVar.BlockVendor.CompanyName.Length - 2) != "PC")
                        {
                            fitLayer = (int)Math.Round(this.Section.WallStructure.Reinforcing[this.Section.WallStructure.Reinforcing.Count - 1].ReinOrigin.Y / BlockHt, 0);
                        }

                        if (fitLayer == 3)
                            LayerDepth = this.GetDepth(this.Section.WallStructure.Reinforcing[this.Section.WallStructure.Reinforcing.Count - 1].ReinOrigin.Y - (2 * BlockHt));
                        else
                            LayerDepth = this.GetDepth(this.Section.WallStructure.Reinforcing[this.Section.WallStructure.Reinforcing.Count - 1].ReinOrigin.Y - BlockHt);
                    }

                    // The extra layer is added only within the wall height. Strictly above the
                    // base is required, except that the two-character vendor check or baskets also
                    // allow a layer exactly at the base depth; TestLayer's result is not used
                    // here.
                    if (LTE(LayerDepth, this.Section.WallStructure.Geometry.Ht ))
                        if (GT(Section.WallStructure.Geometry.Ht, LayerDepth) || CheckName(GlobalVar.BlocksAvailable[0].Vendor.CompanyName, 2, "PC") || ReturnValueBaskets())
                        {
                            Idx += 1;
                            this.Section.WallStructure.Reinforcing.Add(new Reinforcing(this.Section.WallStructure.Reinforcing[Idx - 1]));
                            Section.WallStructure.Reinforcing[Idx].Intermediate = false;
                            Section.WallStructure.Reinforcing[Idx].IsOnBlockLayer = true;
                            Section.WallStructure.Reinforcing[Idx].ReinOrigin = new PointF((float)((Section.WallStructure.Geometry.Ht - LayerDepth) * Math.Tan(this.WallStructure.Geometry.Alpha - (Math.PI / 2))), (float)(Section.WallStructure.Geometry.Ht - LayerDepth));
                            Section.WallStructure.Reinforcing[Idx].Rc = CheckName(GlobalVar.BlocksAvailable[0].Vendor.CompanyName, 2, "PC") ? Section.WallStructure.Geometry.Rc / 2 : Section.WallStructure.Geometry.Rc;
                            TestLayer();
                        }
                }

                // The adjustments below run only when both top and base elevations are nonzero,
                // and never for baskets.
                if (Section.WallStructure.Geometry.TopElevation == 0 || Section.WallStructure.Geometry.BaseElevation == 0)
                    return;

                if (ReturnValueBaskets())
                    return;

                if (GlobalVar.BlockVendor.CompanyName.Substring(GlobalVar.BlockVendor.CompanyName.Length - 2) != "PC")
                {
                    List<double> CapHt = GetCapHt();

                    double maxCapHt = 0;
                    foreach (var capht in CapHt)
                        if (capht > maxCapHt)
                            maxCapHt = capht;

                    // Leaves the top layer unchanged unless the elevation difference minus the top
                    // layer's Y minus one block is within 0.1.
                    if (!(Math.Abs(Util.ConvertUnits_in_ft(Section.WallStructure.Geometry.TopElevation - Section.WallStructure.Geometry.BaseElevation) - this.Section.WallStructure.Reinforcing[0].ReinOrigin.Y - BlockHt) < 0.1))
                        return;
                }

                if (GlobalVar.BlockVendor.CompanyName.Substring(GlobalVar.BlockVendor.CompanyName.Length - 2) != "PC" && this.Section.WallStructure.Reinforcing.Count > 1)
                {
                    // When the second layer lies more than one block below the top layer, the top
                    // layer is lowered by one block. For example, top Y 5.0, BlockHt 0.2 and
                    // second Y 4.6 < 4.8 move the top layer to 4.8.
                    if (this.Section.WallStructure.Reinforcing[1].ReinOrigin.Y < (float)(this.Section.WallStructure.Reinforcing[0].ReinOrigin.Y - BlockHt))
                        this.Section.WallStructure.Reinforcing[0].ReinOrigin = new PointF(this.Section.WallStructure.Reinforcing[0].ReinOrigin.X, (float)(this.Section.WallStructure.Reinforcing[0].ReinOrigin.Y - BlockHt));
                }
            }
            else
            {
                // Re-test mode keeps existing layer positions and only re-runs TestLayer at each
                // layer's depth, ignoring its result.
                Idx = 0;
                while (Idx < Section.WallStructure.Reinforcing.Count )
                {
                    LayerDepth = GetDepth(this.Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y);
                    TestLayer();
                    Idx += 1;
                }
            }
        }

        /// <summary>
        /// Picks the highest-numbered non-null grid from FifthGrid down to PrimGrid and sets that
        /// grid's own Rc to the geometry Rc. It then appends a copy marked as on a block layer and
        /// returns the selected grid itself, or null when all five are null.
        /// </summary>
        public virtual Reinforcing SetReinforcingGeogrids(WallStructure wallStructure)
        {
            Reinforcing chosenGrid = null;
            if (FifthGrid != null)
            {
                FifthGrid.Rc = wallStructure.Geometry.Rc;
                wallStructure.Reinforcing.Add(new Reinforcing(FifthGrid));
                wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].IsOnBlockLayer = true;
                chosenGrid = FifthGrid;
            }
            else if (ForthGrid != null)
            {
                ForthGrid.Rc = wallStructure.Geometry.Rc;
                wallStructure.Reinforcing.Add(new Reinforcing(ForthGrid));
                wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].IsOnBlockLayer = true;
                chosenGrid = ForthGrid;
            }
            else if (ThirdGrid != null)
            {
                ThirdGrid.Rc = wallStructure.Geometry.Rc;
                wallStructure.Reinforcing.Add(new Reinforcing(ThirdGrid));
                wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].IsOnBlockLayer = true;
                chosenGrid = ThirdGrid;
            }
            else if (SecGrid != null)
            {
                SecGrid.Rc = wallStructure.Geometry.Rc;
                wallStructure.Reinforcing.Add(new Reinforcing(SecGrid));
                wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].IsOnBlockLayer = true;
                chosenGrid = SecGrid;
            }
            else if (PrimGrid != null)
            {
                PrimGrid.Rc = wallStructure.Geometry.Rc;
                wallStructure.Reinforcing.Add(new Reinforcing(PrimGrid));
                wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].IsOnBlockLayer = true;
                chosenGrid = PrimGrid;
            }
            return chosenGrid;
        }

        /// <summary>
        /// Delegates to CalcReactions with the same height and length.
        /// </summary>
        public virtual void CalcExtGridPressure(double height, double length)
        {
            CalcReactions(height, length);
        }

        /// <summary>
        /// Tension passes only when strictly below Design; a value equal to Design fails.
        /// </summary>
        public virtual bool TensionOk(double tens)
        {
            return tens < Design;
        }


        /// <summary>
        /// Same strict comparison as TensionOk, but against TsDesign.
        /// </summary>
        public virtual bool TensionSOk(double tens)
        {
            return tens < TsDesign;
        }


        /// <summary>
        /// Returns how far the layer reaches past the failure plane. The layer end is length plus
        /// Y*tan(Alpha - π/2); the plane is at Y/tan(FRho) + BottomBack.X. For intermediate layers
        /// it also stores the local value from GetIntermediatePastFp in LeLocal, while the returned
        /// value stays the full-height one.
        /// </summary>
        public virtual double GetPastFp(int idx)
        {
            double layerY;
            double LTrial;
            double failurePlaneX;
            double pastFailurePlane;

            layerY = this.WallStructure.Reinforcing[idx].ReinOrigin.Y;
            LTrial = this.WallStructure.Reinforcing[idx].Lngth + layerY * (Math.Tan(this.WallStructure.Geometry.Alpha - (Math.PI / 2)));
            failurePlaneX = this.WallStructure.Reinforcing[idx].ReinOrigin.Y / Math.Tan(this.WallStructure.InternalEP.FRho) + this.WallStructure.GeoPts.BottomBack.X;
            pastFailurePlane = LTrial - failurePlaneX;

            if (this.WallStructure.Reinforcing[idx].Intermediate)
            {
                this.WallStructure.Reinforcing[idx].LeLocal = GetIntermediatePastFp(idx);
            }

            return pastFailurePlane;
        }

        /// <summary>
        /// Like GetPastFp, but the failure plane is measured from the next lower entry's Y rather
        /// than from the base. The last entry has no lower neighbour and uses its own Y.
        /// </summary>
        public virtual double GetIntermediatePastFp(int idx)
        {
            double failurePlaneX = 0;
            double layerY = this.WallStructure.Reinforcing[idx].ReinOrigin.Y;
            double LTrial = this.WallStructure.Reinforcing[idx].Lngth + layerY * (Math.Tan(this.WallStructure.Geometry.Alpha - (Math.PI / 2)));

            if (idx < this.WallStructure.Reinforcing.Count - 1)
            {
                failurePlaneX = ((this.WallStructure.Reinforcing[idx].ReinOrigin.Y - this.WallStructure.Reinforcing[idx + 1].ReinOrigin.Y) / Math.Tan(this.WallStructure.InternalEP.FRho)) + this.WallStructure.GeoPts.BottomBack.X;
            }
            else
            {
                failurePlaneX = (this.WallStructure.Reinforcing[idx].ReinOrigin.Y / Math.Tan(this.WallStructure.InternalEP.FRho)) + this.WallStructure.GeoPts.BottomBack.X;
            }

            return LTrial - failurePlaneX;
        }

        /// <summary>
        /// Returns a distance measured from a base two entries down, or three when the entry two
        /// down is not on a block layer. The failure-plane run over that height, Δy/tan(FRho), is
        /// reduced by the batter offset Δy*tan(Batter). For example, with 5 entries: idx 3 uses its
        /// own Y; idx 1 uses entry 3, or entry 4 if entry 3 is off a block layer. idx 4 falls to
        /// the last branch.
        /// </summary>
        public virtual double GetIntermediateInFrontFp(int idx)
        {
            double dStartDist = 0;
            double layerY = this.WallStructure.Reinforcing[idx].ReinOrigin.Y;
            double dTopOffset = 0;
            if (idx == this.WallStructure.Reinforcing.Count - 2)
            {
                dTopOffset = this.WallStructure.Reinforcing[idx].ReinOrigin.Y * Math.Tan(this.WallStructure.Geometry.Batter);
                dStartDist = this.WallStructure.Reinforcing[idx].ReinOrigin.Y / Math.Tan(this.WallStructure.InternalEP.FRho);
            }
            else if (idx < this.WallStructure.Reinforcing.Count - 2)
            {
                if (this.WallStructure.Reinforcing[idx + 2].IsOnBlockLayer)
                {
                    dTopOffset = (this.WallStructure.Reinforcing[idx].ReinOrigin.Y - this.WallStructure.Reinforcing[idx + 2].ReinOrigin.Y) * Math.Tan(this.WallStructure.Geometry.Batter);
                    dStartDist = (this.WallStructure.Reinforcing[idx].ReinOrigin.Y - this.WallStructure.Reinforcing[idx + 2].ReinOrigin.Y) / Math.Tan(this.WallStructure.InternalEP.FRho);
                }
                else
                {
                    if (idx < this.WallStructure.Reinforcing.Count - 3)
                    {
                        dTopOffset = (this.WallStructure.Reinforcing[idx].ReinOrigin.Y - this.WallStructure.Reinforcing[idx + 3].ReinOrigin.Y) * Math.Tan(this.WallStructure.Geometry.Batter);
                        dStartDist = (this.WallStructure.Reinforcing[idx].ReinOrigin.Y - this.WallStructure.Reinforcing[idx + 3].ReinOrigin.Y) / Math.Tan(this.WallStructure.InternalEP.FRho);
                    }
                    else
                    {
                        // With no entry three below, the layer's own Y is used and BottomBack.X is
                        // added.
                        dTopOffset = this.WallStructure.Reinforcing[idx].ReinOrigin.Y * Math.Tan(this.WallStructure.Geometry.Batter);
                        dStartDist = this.WallStructure.Reinforcing[idx].ReinOrigin.Y / Math.Tan(this.WallStructure.InternalEP.FRho) + this.WallStructure.GeoPts.BottomBack.X;
                    }
                }
            }
            else
            {
                // For the last entry there is no batter offset, only the failure-plane position
                // from the base.
                dStartDist = this.WallStructure.Reinforcing[idx].ReinOrigin.Y / Math.Tan(this.WallStructure.InternalEP.FRho)
                    + this.WallStructure.GeoPts.BottomBack.X;
            }

            return dStartDist - dTopOffset;

        }

        /// <summary>
        /// Confinement is overburden depth * Gamma * Le. Buoyancy below the water line, slope
        /// surcharge between the failure plane and the layer end, and any overlap with the two
        /// dead-load strips are then added.
        /// </summary>
        public virtual double GetConfinement(int idx)
        {
            double conf;
            double fRho;

            double depth;
            double failurePlaneX;
            double reinEndX;
            double dDeadStart;
            double dDeadEnd;

            fRho = this.WallStructure.InternalEP.FRho;

            depth = GetDepth(this.WallStructure.Reinforcing[idx].ReinOrigin.Y);
            // For the two-character vendor check, the top layer's depth is raised to at least
            // Util.ft_mt(1).
            if (CheckName(GlobalVar.BlocksAvailable[0].Vendor.CompanyName, 2, "PC") && idx == 0)
                depth = Math.Max(Util.ft_mt(1), depth);
            conf = depth * this.WallStructure.InternalSoil.Gamma * this.WallStructure.Reinforcing[idx].Le;

            // Below the water line, the dry weight of the submerged height is removed, floored at
            // zero, and replaced by the buoyant weight. For example, 2 submerged, Gamma 19,
            // GammaSat 21, GammaWater 9.81 and Le 2 remove 76 and add 44.76.
            if (this.WallStructure.Geometry.Water)
            {
                double waterY = this.WallStructure.GeoPts.W_ElevMSEBack.Y;
                if (this.WallStructure.Reinforcing[idx].ReinOrigin.Y < waterY)
                {
                    if (this.WallStructure.InternalSoil.GammaSat < this.WallStructure.InternalSoil.Gamma)
                    {
                        throw new Exception("Saturated unit weight cannot be less than the dry unit weight.");
                    }
                    conf -= (waterY - this.WallStructure.Reinforcing[idx].ReinOrigin.Y) * this.WallStructure.InternalSoil.Gamma * this.WallStructure.Reinforcing[idx].Le;
                    if (conf < 0)
                        conf = 0;
                    conf += (waterY - this.WallStructure.Reinforcing[idx].ReinOrigin.Y) * (this.WallStructure.InternalSoil.GammaSat - GlobalVar.GammaWater) * this.WallStructure.Reinforcing[idx].Le;
                }
            }

            failurePlaneX = this.WallStructure.Reinforcing[idx].ReinOrigin.Y / Math.Tan(fRho) + this.WallStructure.GeoPts.BottomBack.X;
            reinEndX = this.WallStructure.Reinforcing[idx].ReinOrigin.X + this.WallStructure.Reinforcing[idx].Lngth;

            // Slope surcharge applies only when the slope toe lies before the calculated
            // reinforcement end and the slope angle is nonzero. Its height is zero at or before
            // the toe and capped at the slope crest height past SlopeOff. The trapezoid of soil
            // above the anchored length is weighted with ExternalSoil.Gamma.
            if (this.WallStructure.GeoPts.SlopeToe.X < this.WallStructure.GeoPts.CalcReinEndTop.X && this.WallStructure.Geometry.SlopeAngle != 0)
            {
                dDeadStart = 0;
                if (failurePlaneX > this.WallStructure.GeoPts.SlopeToe.X)
                    dDeadStart = (failurePlaneX - this.WallStructure.GeoPts.SlopeToe.X) * Math.Tan(this.WallStructure.Geometry.SlopeAngle);

                if (reinEndX < this.WallStructure.GeoPts.SlopeOff.X)
                    dDeadEnd = (reinEndX - this.WallStructure.GeoPts.SlopeToe.X) * Math.Tan(this.WallStructure.Geometry.SlopeAngle);
                else
                    dDeadEnd = this.WallStructure.GeoPts.SlopeOff.Y - this.WallStructure.GeoPts.SlopeToe.Y;

                conf = conf + ((dDeadStart + dDeadEnd) / 2 * (reinEndX - failurePlaneX) * this.WallStructure.ExternalSoil.Gamma);
            }

            // Dead load counts only over the overlap of the anchored span [failurePlaneX,
            // reinEndX] with the strip [DLOffset.X, DLOffset.X + DeadWidth]. For example, plane 2,
            // end 5, offset 3 and width 4 overlap over 2, adding 2 * DeadLoad; no overlap adds
            // nothing.
            double dStart = this.WallStructure.GeoPts.DLOffset.X < failurePlaneX ? failurePlaneX : this.WallStructure.GeoPts.DLOffset.X;
            double dEnd = reinEndX > this.WallStructure.GeoPts.DLOffset.X + this.WallStructure.Geometry.DeadWidth ? this.WallStructure.GeoPts.DLOffset.X + this.WallStructure.Geometry.DeadWidth : reinEndX;

            if (dEnd - dStart > 0)
                conf += (dEnd - dStart) * this.WallStructure.Geometry.DeadLoad;

            // Same overlap rule for the second dead-load strip.
            dStart = this.WallStructure.GeoPts.DL2Offset.X < failurePlaneX ? failurePlaneX : this.WallStructure.GeoPts.DL2Offset.X;
            dEnd = reinEndX > this.WallStructure.GeoPts.DL2Offset.X + this.WallStructure.Geometry.Dead2Width ? this.WallStructure.GeoPts.DL2Offset.X + this.WallStructure.Geometry.Dead2Width : reinEndX;
            if (dEnd - dStart > 0)
                conf += (dEnd - dStart) * this.WallStructure.Geometry.DeadLoad2;

            return conf;

        }

        /// <summary>
        /// Intermediate-layer confinement uses LeLocal, taking the smaller of the behind and
        /// in-front results for layers not on a block layer. The failure plane is measured from the
        /// next lower entry, or from the base for the last entry.
        /// </summary>
        public virtual double GetintermediateConfinement(WallStructure wallStructure, int idx)
        {
            double conf;
            double fRho;

            double failurePlaneX;
            double reinEndX;
            double dDeadStart;
            double dDeadEnd;


            fRho = wallStructure.InternalEP.FRho;

            if (wallStructure.Reinforcing[idx].IsOnBlockLayer)
            {
                conf = GetDepth(wallStructure.Reinforcing[idx].ReinOrigin.Y) * wallStructure.InternalSoil.Gamma * wallStructure.Reinforcing[idx].LeLocal;
            }
            else
            {
                conf = Math.Min(GetDepth(wallStructure.Reinforcing[idx].ReinOrigin.Y) * wallStructure.InternalSoil.Gamma * wallStructure.Reinforcing[idx].LeLocal,
                    GetDepth(wallStructure.Reinforcing[idx].ReinOrigin.Y) *  wallStructure.InternalSoil.Gamma * wallStructure.Reinforcing[idx].LeLocalInFront);
            }

            if (wallStructure.Geometry.Water)
            {
                double waterY = wallStructure.GeoPts.W_ElevMSEBack.Y;
                if (wallStructure.Reinforcing[idx].ReinOrigin.Y < waterY)
                {
                    // Buoyancy here uses LeLocal even when the in-front length set the minimum
                    // above.
                    conf -= (waterY - wallStructure.Reinforcing[idx].ReinOrigin.Y) * wallStructure.InternalSoil.Gamma * wallStructure.Reinforcing[idx].LeLocal;
                    if (conf < 0)
                        conf = 0;
                    conf += (waterY - wallStructure.Reinforcing[idx].ReinOrigin.Y) * (wallStructure.InternalSoil.GammaSat - GlobalVar.GammaWater) * wallStructure.Reinforcing[idx].LeLocal;
                }
            }


            if (idx < wallStructure.Reinforcing.Count - 1)
            {
                failurePlaneX = ((wallStructure.Reinforcing[idx].ReinOrigin.Y - wallStructure.Reinforcing[idx + 1].ReinOrigin.Y) / Math.Tan(fRho)) + wallStructure.GeoPts.BottomBack.X;
            }
            else
            {
                failurePlaneX = (wallStructure.Reinforcing[idx].ReinOrigin.Y / Math.Tan(fRho)) + wallStructure.GeoPts.BottomBack.X;
            }

            reinEndX = wallStructure.Reinforcing[idx].ReinOrigin.X + wallStructure.Reinforcing[idx].Lngth;

            // Unlike GetConfinement, the starting surcharge height is taken directly from the
            // failure plane's distance past the toe.
            if (wallStructure.GeoPts.SlopeToe.X < wallStructure.GeoPts.CalcReinEndTop.X && wallStructure.Geometry.SlopeAngle != 0)
            {
                dDeadStart = (failurePlaneX - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);

                if (reinEndX < wallStructure.GeoPts.SlopeOff.X)
                {
                    dDeadEnd = (reinEndX - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
                }
                else
                {
                    dDeadEnd = wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.SlopeToe.Y;
                }

                conf += (dDeadStart + dDeadEnd) / 2 * (reinEndX - failurePlaneX) * wallStructure.ExternalSoil.Gamma;
            }

            double dStartDead = wallStructure.GeoPts.DLOffset.X < failurePlaneX ? failurePlaneX : wallStructure.GeoPts.DLOffset.X;
            double dEndDead = reinEndX > (wallStructure.GeoPts.DLOffset.X + wallStructure.Geometry.DeadWidth) ?
               wallStructure.GeoPts.DLOffset.X + wallStructure.Geometry.DeadWidth : reinEndX;

            if (dEndDead - dStartDead > 0)
                conf += (dEndDead - dStartDead) * wallStructure.Geometry.DeadLoad;

            dStartDead = wallStructure.GeoPts.DL2Offset.X < failurePlaneX ? failurePlaneX : wallStructure.GeoPts.DL2Offset.X;
            dEndDead = reinEndX > (wallStructure.GeoPts.DL2Offset.X + wallStructure.Geometry.Dead2Width) ?
               wallStructure.GeoPts.DL2Offset.X + wallStructure.Geometry.Dead2Width : reinEndX;

            if (dEndDead - dStartDead > 0)
                conf += (dEndDead - dStartDead) * wallStructure.Geometry.DeadLoad2;

            return conf;

        }

        /// <summary>
        /// Same calculation as GetintermediateConfinement, but always using LeLocalInFront as the
        /// embedment length.
        /// </summary>
        public virtual double GetintermediateConfinementInFront(WallStructure wallStructure, int idx)
        {
            double conf;
            double fRho;

            double failurePlaneX;
            double reinEndX;
            double dDeadStart;
            double dDeadEnd;


            fRho = wallStructure.InternalEP.FRho;

            conf = GetDepth(wallStructure.Reinforcing[idx].ReinOrigin.Y) * wallStructure.InternalSoil.Gamma * wallStructure.Reinforcing[idx].LeLocalInFront;

            if (wallStructure.Geometry.Water)
            {
                double waterY = wallStructure.GeoPts.W_ElevMSEBack.Y;
                if (wallStructure.Reinforcing[idx].ReinOrigin.Y < waterY)
                {
                    conf -= (waterY - wallStructure.Reinforcing[idx].ReinOrigin.Y) * wallStructure.InternalSoil.Gamma * wallStructure.Reinforcing[idx].LeLocalInFront;
                    if (conf < 0)
                        conf = 0;
                    conf += (waterY - wallStructure.Reinforcing[idx].ReinOrigin.Y) * (wallStructure.InternalSoil.GammaSat - GlobalVar.GammaWater) * wallStructure.Reinforcing[idx].LeLocalInFront;
                }
            }


            if (idx < wallStructure.Reinforcing.Count - 1)
            {
                failurePlaneX = ((wallStructure.Reinforcing[idx].ReinOrigin.Y - wallStructure.Reinforcing[idx + 1].ReinOrigin.Y) / Math.Tan(fRho)) + wallStructure.GeoPts.BottomBack.X;
            }
            else
            {
                failurePlaneX = (wallStructure.Reinforcing[idx].ReinOrigin.Y / Math.Tan(fRho)) + wallStructure.GeoPts.BottomBack.X;
            }

            reinEndX = wallStructure.Reinforcing[idx].ReinOrigin.X + wallStructure.Reinforcing[idx].Lngth;

            if (wallStructure.GeoPts.SlopeToe.X < wallStructure.GeoPts.CalcReinEndTop.X && wallStructure.Geometry.SlopeAngle != 0)
            {
                dDeadStart = (failurePlaneX - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);

                if (reinEndX < wallStructure.GeoPts.SlopeOff.X)
                {
                    dDeadEnd = (reinEndX - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
                }
                else
                {
                    dDeadEnd = wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.SlopeToe.Y;
                }

                conf += (dDeadStart + dDeadEnd) / 2 * (reinEndX - failurePlaneX) * wallStructure.ExternalSoil.Gamma;
            }

            double dStartDead = wallStructure.GeoPts.DLOffset.X < failurePlaneX ? failurePlaneX : wallStructure.GeoPts.DLOffset.X;
            double dEndDead = reinEndX > (wallStructure.GeoPts.DLOffset.X + wallStructure.Geometry.DeadWidth) ?
               wallStructure.GeoPts.DLOffset.X + wallStructure.Geometry.DeadWidth : reinEndX;

            if (dEndDead - dStartDead > 0)
                conf += (dEndDead - dStartDead) * wallStructure.Geometry.DeadLoad;

            dStartDead = wallStructure.GeoPts.DL2Offset.X < failurePlaneX ? failurePlaneX : wallStructure.GeoPts.DL2Offset.X;
            dEndDead = reinEndX > (wallStructure.GeoPts.DL2Offset.X + wallStructure.Geometry.Dead2Width) ?
               wallStructure.GeoPts.DL2Offset.X + wallStructure.Geometry.Dead2Width : reinEndX;

            if (dEndDead - dStartDead > 0)
                conf += (dEndDead - dStartDead) * wallStructure.Geometry.DeadLoad2;

            return conf;

        }
        /// <summary>
        /// Lengthens a layer until its reach past the failure plane meets MinEmbedmentLength, then
        /// returns that reach. The seismic FRho_S angle is used when seismic is on, and the layer
        /// end uses tan(Batter + Tilt).
        /// </summary>
        public virtual double SetGridPastFp(int idx)
        {
                double failurePlaneX, LTrial, tanRho;

                if (this.WallStructure.Seismic.SeismicOn)
                    tanRho = Math.Tan(this.WallStructure.InternalEP.FRho_S);
                else
                    tanRho = Math.Tan(this.WallStructure.InternalEP.FRho);

                LTrial = this.WallStructure.Reinforcing[idx].Lngth + this.WallStructure.Reinforcing[idx].ReinOrigin.Y * Math.Tan(this.WallStructure.Geometry.Batter + this.WallStructure.Geometry.Tilt);
                failurePlaneX = this.WallStructure.Reinforcing[idx].ReinOrigin.Y / tanRho + this.WallStructure.GeoPts.BottomBack.X;

            // Lengthening happens only when FixedLen does not exceed the trial length. The failure
            // plane stays fixed, so each Increment adds directly to the reach: 0.6 with minimum
            // 1.0 and increment 0.15 stops at 1.05 after three steps.
            if (LTE(this.WallStructure.Geometry.FixedLen, LTrial) && LTrial - failurePlaneX < this.WallStructure.Geometry.MinEmbedmentLength)
                {
                    do
                    {
                        this.WallStructure.Reinforcing[idx].Lngth += this.WallStructure.Geometry.Increment;
                        LTrial = this.WallStructure.Reinforcing[idx].Lngth + (this.WallStructure.Reinforcing[idx].ReinOrigin.Y * Math.Tan(this.WallStructure.Geometry.Batter + this.WallStructure.Geometry.Tilt));
                        // For the last entry, the extended length also becomes the design
                        // FreinLength used when layers are laid out.
                        if (idx == this.WallStructure.Reinforcing.Count - 1)
                            this.WallStructure.ResultData.FreinLength = this.WallStructure.Reinforcing[idx].Lngth;
                    } while (LTrial - failurePlaneX < this.WallStructure.Geometry.MinEmbedmentLength);
                }

            return LTrial - failurePlaneX;
        }
    }
}
