/*
 * Adds seismic and layout behaviour to the shared reinforced design. SetupSeismic writes the
 * internal, external and global horizontal coefficients to WallStructure.Seismic.
 * CalcSeismicTension reads FKhint from there, so SetupSeismic has to run first for current values.
 * CalcSlidingRein extends the base static check with a seismic sliding pass that may lengthen
 * layers and stores a ratio for each layer. Layout drives a whole design: in new-calculation mode
 * it sizes block rows, tries a gravity design and otherwise runs the reinforced Calculate passes;
 * in both modes it then folds layer factors of safety into wall-level minima and pullout totals.
 */
using AnalysisLibrary.Routines;
using System;
using System.Linq;

namespace AnalysisLibrary
{
    public class ReinDesignNCMA09 : ReinforcedDesign
    {
        public ReinDesignNCMA09(Section section) : base(section)
        {
        }

        /// <summary>
        /// Both branches assign the wall batter and return it. Only the exact string "Internal"
        /// selects the internal earth pressure; any other value, null included, sets the external
        /// one.
        /// </summary>
        public override double SetFaceAngle(string method, bool levelingPad)
        {
            if (method == "Internal")
            {
                return WallStructure.InternalEP.FFaceAngle = Section.WallStructure.Geometry.Batter;
            }
            return WallStructure.ExternalEP.FFaceAngle = Section.WallStructure.Geometry.Batter;
        }

        public override void SetupSeismic()
        {
            double kmax = WallStructure.Seismic.kmax;
            double amplifiedKmax;
            // Below 0.45, kmax is scaled by (1.45 - kmax), so kmax 0.3 gives 0.3 × 1.15 = 0.345.
            // From 0.45 up it is used as is, and the two pieces meet at 0.45 × 1.0 = 0.45.
            if (kmax < 0.45)
                amplifiedKmax = kmax * (1.45 - kmax);
            else
                amplifiedKmax = kmax;

            // With the displacement method, both coefficients come from CalcKhd and SeismicAm
            // keeps its earlier value.
            if (WallStructure.Seismic.DisplacementMethod)
            {
                double FKhd = CalcKhd(WallStructure);
                WallStructure.Seismic.FKhint = FKhd;
                WallStructure.Seismic.FKhext = FKhd;
            }
            else
            {
                WallStructure.Seismic.SeismicAm = amplifiedKmax;
                WallStructure.Seismic.FKhint = WallStructure.Seismic.kmax;

                // Below a displacement of 1, the external coefficient is half of kmax and the
                // internal one stays at kmax. Otherwise CalcKhd supplies the external value and
                // the internal one takes the amplified kmax.
                if (WallStructure.Seismic.Displacement < 1f)
                {
                    WallStructure.Seismic.FKhext = WallStructure.Seismic.kmax / 2f;
                }
                else
                {
                    WallStructure.Seismic.FKh_d = CalcKhd(WallStructure);
                    WallStructure.Seismic.FKhint = amplifiedKmax;
                    WallStructure.Seismic.FKhext = WallStructure.Seismic.FKh_d;
                }
            }
            // Every branch ends with the global coefficient at half the external one: kmax 0.3
            // with displacement 0.5 gives FKhext 0.15 and FKh_global 0.075.
            WallStructure.Seismic.FKh_global = WallStructure.Seismic.FKhext / 2f;
        }

        public override bool CalcSlidingRein()
        {
            double Normal;
            double Shear;
            double Pa;
            double Paseis;
            double PaLL;
            double PaDL;
            double PaDL2;
            double Pac;
            double drivingForce;

            double minSeismicSlidingFs;

            // The base static check runs before the fixed-length exit, so its work on the layers
            // happens in every case. Its result is held until the seismic pass ends.
            bool staticSlidingOk = base.CalcSlidingRein();

            // A positive fixed length returns success without the seismic pass and regardless of
            // the static result.
            if (WallStructure.Geometry.FixedLen > 0f)
            {
                return true;
            }

            if (WallStructure.Seismic.SeismicOn)
            {
                for (int i = WallStructure.Reinforcing.Count - 1; i >= 0; i--)
                {
                    // Reactions are taken at this layer's elevation and length. Resistance is the
                    // normal force times tan(phi) times the layer's Cd, plus face shear unless the
                    // preference excludes it.
                    CalcReactions(WallStructure.Reinforcing[i].ReinOrigin.Y, WallStructure.Reinforcing[i].Lngth);
                    Normal = GetNormal(i);
                    Shear = Normal * Math.Tan(WallStructure.InternalSoil.Phi) * WallStructure.Reinforcing[i].Cd;

                    if (!GlobalVar.Preferences.ExcludeFaceShear)
                    {
                        Shear += GetShear(i);
                    }

                    // Each earth-pressure term is reduced to its horizontal part by
                    // cos(ResultAngle).
                    Pa = WallStructure.ExternalEP.FPa * Math.Cos(WallStructure.ExternalEP.ResultAngle);
                    Paseis = WallStructure.ExternalEP.FPae * Math.Cos(WallStructure.ExternalEP.ResultAngle);
                    PaLL = WallStructure.ExternalEP.FPqLL * Math.Cos(WallStructure.ExternalEP.ResultAngle);
                    PaDL = WallStructure.ExternalEP.FPqDL * Math.Cos(WallStructure.ExternalEP.ResultAngle);
                    PaDL2 = WallStructure.ExternalEP.FPqDL2 * Math.Cos(WallStructure.ExternalEP.ResultAngle);
                    Pac = WallStructure.ExternalEP.FPaC * Math.Cos(WallStructure.ExternalEP.ResultAngle);

                    // Only half of the seismic increment counts, and the cohesion term is
                    // subtracted: Pa 10, Pae 4, loads 3 and Pac 1 give 10 + 2 + 3 - 1 = 14.
                    drivingForce = Pa + Paseis / 2f + PaLL + PaDL + PaDL2 - Pac;
                    // Lengthening happens only in a new calculation with a positive driving force;
                    // otherwise the ratio is stored as computed.
                    if (WallStructure.CalcMode == TCalcMode.cmNewCalc && drivingForce > 0f)
                    {
                        while (Shear / drivingForce < 1f)
                        {
                            WallStructure.Reinforcing[i].Lngth += WallStructure.Geometry.Increment;
                            LengthenReinforcing(i, WallStructure.Geometry.Increment);
                            // Beyond four times the wall height the search stops and the whole
                            // check fails, leaving the length already added on the layer.
                            if (WallStructure.Reinforcing[i].Lngth > (4f * WallStructure.Geometry.Ht))
                            {
                                return false;
                            }
                            // Inside the loop, reactions are recomputed from elevation 0 with
                            // ResultData.FreinLength. Resistance is then split by Rc: the Rc share
                            // uses Cd and the rest uses plain tan(phi).
                            CalcReactions(0f, WallStructure.ResultData.FreinLength);
                            Normal = GetNormal(i);
                            Shear = WallStructure.Geometry.Rc * Normal * Math.Tan(WallStructure.InternalSoil.Phi) * WallStructure.Reinforcing[i].Cd;
                            Shear += (1 - WallStructure.Geometry.Rc) * Normal * Math.Tan(WallStructure.InternalSoil.Phi);

                            if (!GlobalVar.Preferences.ExcludeFaceShear)
                            {
                                Shear += GetShear(i);
                            }

                            Pa = WallStructure.ExternalEP.FPa * Math.Cos(WallStructure.ExternalEP.ResultAngle);
                            Paseis = WallStructure.ExternalEP.FPae * Math.Cos(WallStructure.ExternalEP.ResultAngle);
                            PaLL = WallStructure.ExternalEP.FPqLL * Math.Cos(WallStructure.ExternalEP.ResultAngle);
                            PaDL = WallStructure.ExternalEP.FPqDL * Math.Cos(WallStructure.ExternalEP.ResultAngle);
                            PaDL2 = WallStructure.ExternalEP.FPqDL2 * Math.Cos(WallStructure.ExternalEP.ResultAngle);
                            Pac = WallStructure.ExternalEP.FPaC * Math.Cos(WallStructure.ExternalEP.ResultAngle);

                            drivingForce = Pa + Paseis / 2f + PaLL + PaDL + PaDL2 - Pac;
                        }
                    }
                    WallStructure.Reinforcing[i].SeisOFoS.SlidingRein = Shear / drivingForce;
                }
            }

            minSeismicSlidingFs = 1000f;

            // A static failure is reported only now, after the seismic pass has already stored its
            // ratios and lengths.
            if (!staticSlidingOk)
            {
                return false;
            }

            // The minimum covers every layer, intermediate ones included. It also runs when
            // seismic is off, reading whatever SeisOFoS ratios the layers already hold.
            foreach (Reinforcing reinforcing in WallStructure.Reinforcing)
            {
                if (reinforcing.SeisOFoS.SlidingRein < minSeismicSlidingFs)
                {
                    minSeismicSlidingFs = reinforcing.SeisOFoS.SlidingRein;
                }
            }
            // Any layer below 1.0 fails the check.
            if (minSeismicSlidingFs < 1f)
            {
                return false;
            }
            return true;
        }

        public override void CalcSeismicTension()
        {
            // The active-wedge inertia is spread evenly over the wall height, and this is computed
            // before the empty-list return.
            double inertiaPerHeight = WallStructure.Seismic.FKhint * Routines.Routines.ActiveWedge(WallStructure) / WallStructure.Geometry.Ht;
            if (WallStructure.Reinforcing.Count == 0)
                return;
            for (int i = 0; i < WallStructure.Reinforcing.Count; i++)
            {
                // The seismic force of a layer is (inertia per height + FPidl) times its vertical
                // section, divided by Rc. The three Srt parts are then divided by Rc again: 3 ×
                // 0.6 / 0.5 = 3.6 for Tmd, and 7.2 for each Srt.
                WallStructure.Reinforcing[i].Tmd = (inertiaPerHeight + WallStructure.InternalEP.FPidl) * Section.WallStructure.Reinforcing[i].VertSection / Section.WallStructure.Reinforcing[i].Rc;
                Section.WallStructure.Reinforcing[i].Srt_tn = Section.WallStructure.Reinforcing[i].Tmd;
                Section.WallStructure.Reinforcing[i].Srt_po = Section.WallStructure.Reinforcing[i].Tmd;
                Section.WallStructure.Reinforcing[i].Srt_cn = Section.WallStructure.Reinforcing[i].Tmd / Section.WallStructure.Reinforcing[i].Rc;
                Section.WallStructure.Reinforcing[i].Srt_tn /= WallStructure.Reinforcing[i].Rc;
                Section.WallStructure.Reinforcing[i].Srt_po /= WallStructure.Reinforcing[i].Rc;


                // Totals add the static parts Srs_po and Srs_cn, which are read here and so must
                // already be set.
                WallStructure.Reinforcing[i].Tult_po = Section.WallStructure.Reinforcing[i].Srt_po + Section.WallStructure.Reinforcing[i].Srs_po;
                WallStructure.Reinforcing[i].Tult_cn = Section.WallStructure.Reinforcing[i].Srt_cn + WallStructure.Reinforcing[i].Srs_cn;

                // Ttotal follows the pullout total, clamped so it is never negative.
                WallStructure.Reinforcing[i].Ttotal = WallStructure.Reinforcing[i].Tult_po;
                if (WallStructure.Reinforcing[i].Ttotal < 0)
                    WallStructure.Reinforcing[i].Ttotal = 0;
            }
        }

        public override void Layout(TCalcMode calc)
        {
            if (calc == TCalcMode.cmNewCalc)
            {
                double blockHeight = Routines.Routines.GetBlockHeight();
                bool useCap = Routines.Routines.GetUseCap();

                if (blockHeight == 0)
                {
                    throw new Exception("No Block Selected");
                }

                double BaseOffset = Section.WallStructure.Geometry.BaseBlockOffset;

                // Cap blocks come from the gravity design. GetTotalCount returns the chosen cap
                // index, the row count and a height.
                GlobalVar.CapBlocks = GravityDesign.GetCapCount().Item1;
                var total_count_data = GetTotalCount(blockHeight, GlobalVar.CapBlocks.Count, BaseOffset);
                int cap_block_id = total_count_data.Item1;
                int count = total_count_data.Item2;
                double Ht = total_count_data.Item3;
                // The usable height drops by the base offset and by the vertical height of the top
                // unit, which is the cap if there is one and otherwise the first face block: 3.0 -
                // 0.1 - 0.2 × cos(0) = 2.7.
                Ht -= BaseOffset;
                if (GlobalVar.CapBlocks.Count == 0)
                {
                    Ht -= GlobalVar.FaceBlocks[0].Height_M * Math.Cos(Section.WallStructure.Geometry.Tilt);
                }
                else
                {
                    Ht -= GlobalVar.CapBlocks[cap_block_id].Height_M * Math.Cos(Section.WallStructure.Geometry.Tilt);
                }

                // CalcFirstRow can change Ht through ref before CalcNextRows uses it.
                CalcFirstRow(false, count, cap_block_id, blockHeight, useCap, ref Ht);
                CalcNextRows(false, count, blockHeight, Ht);
                // The last entry of WallStructures becomes the section's active structure.
                Section.WallStructure = Section.WallStructures[Section.WallStructures.Count - 1];

                Section.WallStructure.Geometry.DesignHt = Section.WallStructure.Geometry.Ht - WallStructure.WallRows[WallStructure.WallRows.Count - 1].BlockOrigin.Y;

                bool gravityDesignOk;

                // The gravity design is tried first; forced reinforcement or a failed
                // base-to-height check rules it out.
                gravityDesignOk = new GravityDesign(Section).Calculate(TCalcMode.cmNewCalc);

                if (Section.ForceReinforcing || !Routines.Routines.CheckBaseToHeight(Section.WallStructure))
                    gravityDesignOk = false;

                // When gravity works and ReturnValueBaskets returns false, Layout returns here and
                // skips the geometry and factor summary below.
                if (gravityDesignOk)
                    if (!Routines.Routines.ReturnValueBaskets())
                    {
                        return;
                    }
                GlobalVar.Gravity = false;

                WallStructure = Section.WallStructure;

                foreach (Reinforcing reinforcing in WallStructure.Reinforcing)
                {
                    Routines.Routines.UpdateReinforcing(reinforcing);
                }

                // One new calculation runs, then CheckTopOfWall, then a recalculation, so the
                // results follow the state left by the check.
                WallStructure.CalcMode = TCalcMode.cmNewCalc;

                Calculate(TCalcMode.cmNewCalc, WallStructure.Reinforcing);

                Routines.Routines.CheckTopOfWall(Section, WallStructure);

                WallStructure.CalcMode = TCalcMode.cmReCalc;
                Calculate(TCalcMode.cmReCalc, WallStructure.Reinforcing);
            }
            else
            {
                // In recalculation mode the existing structure is only reinitialized. As in the
                // new path, Calculate runs before and after CheckTopOfWall.
                CalcInitialize(Section, Section.WallStructure);

                foreach (Reinforcing reinforcing in WallStructure.Reinforcing)
                {
                    Routines.Routines.UpdateReinforcing(reinforcing);
                }

                Calculate(TCalcMode.cmReCalc, WallStructure.Reinforcing);
                Routines.Routines.CheckTopOfWall(Section, WallStructure);
                Calculate(TCalcMode.cmReCalc, WallStructure.Reinforcing);
            }
            CalcGeometry(WallStructure.Geometry.Ht);

            // DesignHt is reset to the full height, replacing the value set earlier in the new
            // path.
            WallStructure.Geometry.DesignHt = WallStructure.Geometry.Ht;
            Section.WallStructure.Geometry.DesignHtExt = Routines.Routines.GetBackHeight(WallStructure, Section.VertInterface);
            // 1000 seeds each minimum. Layers marked Intermediate never enter the minima or the
            // totals.
            Section.WallStructure.OFoS.SlidingRein = 1000f;
            Section.WallStructure.OFoS.ConnPeak = 1000f;
            if (Section.WallStructure.OFoS == null)
                Section.WallStructure.OFoS = new FactorsOfSafety(false);

            if (Section.WallStructure.seisOFoS == null)
                Section.WallStructure.seisOFoS = new FactorsOfSafety(true);

            Section.WallStructure.seisOFoS.SlidingRein = 1000f;

            Section.WallStructure.OFoS.Pullout = 1000;
            Section.WallStructure.seisOFoS.SPullout = 1000f;
            Section.WallStructure.TotalPullout = 0;
            Section.WallStructure.TotalPulloutS = 0;
            for (int i = 0; i < WallStructure.Reinforcing.Count; i++)
            {
                if (WallStructure.Reinforcing[i].OFoS.SlidingRein < Section.WallStructure.OFoS.SlidingRein)
                    if (!WallStructure.Reinforcing[i].Intermediate)
                        Section.WallStructure.OFoS.SlidingRein = WallStructure.Reinforcing[i].OFoS.SlidingRein;
                // Seismic sliding counts only when seismic is on and the layer has SeisOFoS.
                if (WallStructure.Seismic.SeismicOn)
                {
                    if (WallStructure.Reinforcing[i].SeisOFoS != null)
                        if (WallStructure.Reinforcing[i].SeisOFoS.SlidingRein < Section.WallStructure.seisOFoS.SlidingRein)
                            if (!WallStructure.Reinforcing[i].Intermediate)
                                Section.WallStructure.seisOFoS.SlidingRein = WallStructure.Reinforcing[i].SeisOFoS.SlidingRein;
                }
                if (!WallStructure.Reinforcing[i].Intermediate)
                {
                    // The pullout ratio is capacity over Tmax_po. The seismic one divides SPullout
                    // by the static plus seismic pullout tensions, Srs_po + Srt_po.
                    if (((WallStructure.Reinforcing[i].Pullout) / WallStructure.Reinforcing[i].Tmax_po) < Section.WallStructure.OFoS.Pullout)
                        Section.WallStructure.OFoS.Pullout = WallStructure.Reinforcing[i].Pullout / WallStructure.Reinforcing[i].Tmax_po;

                    if (((WallStructure.Reinforcing[i].SPullout) / (WallStructure.Reinforcing[i].Srs_po + WallStructure.Reinforcing[i].Srt_po)) < Section.WallStructure.seisOFoS.SPullout)
                        Section.WallStructure.seisOFoS.SPullout = WallStructure.Reinforcing[i].SPullout / (WallStructure.Reinforcing[i].Srs_po + WallStructure.Reinforcing[i].Srt_po);

                    Section.WallStructure.TotalPullout += Section.WallStructure.Reinforcing[i].Pullout;
                    Section.WallStructure.TotalPulloutS += Section.WallStructure.Reinforcing[i].SPullout;

                    // The connection ratio is Conn over Tmax_cn.
                    double connFs = WallStructure.Reinforcing[i].Conn / WallStructure.Reinforcing[i].Tmax_cn;
                    if (connFs < Section.WallStructure.OFoS.ConnPeak)
                        Section.WallStructure.OFoS.ConnPeak = connFs;
                }
            }
            // With the preference set, base shear from ResultData.Vert[1] is added to both the
            // static and the seismic pullout totals.
            if (GlobalVar.Preferences.BlockShearInTotalPullout)
            {
                Section.WallStructure.TotalPullout += Section.WallStructure.GetBaseShear(WallStructure.ResultData.Vert[1]);
            }
            if (GlobalVar.Preferences.BlockShearInTotalPullout)
            {
                Section.WallStructure.TotalPulloutS += Section.WallStructure.GetBaseShear(WallStructure.ResultData.Vert[1]);
            }
        }
    }
}
