/*
 * Lays out the block rows of a reinforced segmental wall, sizes each reinforcing layer against
 * sliding and collects the wall's governing factors of safety. Layout is the entry point. In
 * new-calc mode it builds the rows from the wall height, runs a gravity check for the chosen
 * design method and then a full reinforced calculation. In every mode it then recalculates, checks
 * the wall top and takes the minimum ratios over the layers. CalcSlidingRein compares resisting
 * and driving force for each layer and can lengthen layers. SetGridPastFp extends a layer past the
 * failure plane. All three share WallStructure, Section and GlobalVar state.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using System.Reflection.Emit;
using AnalysisLibrary.Routines;

namespace AnalysisLibrary
{
	public partial class ReinDesignAASHTO_LRFD_6th_Ed : ReinDesignAASHTO_17th_Ed
	{
		
		/// <summary>
		/// Walks the layers from the last index to the first and stores a sliding ratio of
		/// resisting to driving force on each. It returns false at once if a layer has to grow past
		/// 4 × Ht. Otherwise it returns true only when the smallest stored ratio is at least 1.
		/// </summary>
		override public bool CalcSlidingRein()
		{
			double minSlidingRatio;

			if(WallStructure.Reinforcing.Count > 0)
			{
				for(int i = WallStructure.Reinforcing.Count - 1; i >= 0; i--)
				{
					if(WallStructure.Reinforcing[i].Intermediate)
					{
						// A ratio of 100 is well above 1, so an intermediate layer can never make
						// the final check fail.
						WallStructure.Reinforcing[i].OFoS.SlidingRein = 100;
						continue;
					}
					if(WallStructure.CalcMode == TCalcMode.cmNewCalc)
					{
						// In new-calc mode each layer starts at no less than FreinLength before it
						// is checked.
						if(WallStructure.Reinforcing[i].Lngth < WallStructure.ResultData.FreinLength)
							WallStructure.Reinforcing[i].Lngth = WallStructure.ResultData.FreinLength;
					}
					double drivingForce = 0;
					// CalcReactions is called with this layer's elevation and length before
					// GetNormal, and again after each lengthening, so the normal force used always
					// matches the current length.
					CalcReactions(WallStructure.Reinforcing[i].ReinOrigin.Y, WallStructure.Reinforcing[i].Lngth);
					double normal = GetNormal(i);
					double drivingPae;
					double drivingPir;

					if(WallStructure.Seismic.SeismicOn)
					{
						// The seismic resistance uses Cd-reduced friction on the whole normal
						// force. Face shear, unless excluded, is scaled by RfSlRein[1], and the
						// driving terms below use the index 2 load factors.
						double seismicResisting = normal * Math.Tan(WallStructure.InternalSoil.Phi) * WallStructure.Reinforcing[i].Cd;
						if(!GlobalVar.Preferences.ExcludeFaceShear)
							seismicResisting += GetShear(i) * WallStructure.LoadFactors.RfSlRein[1];

						double PaH;
						double PaeH;
						double PirH;
						double PifH;
						double PqLLH;
						double PqDLH;
						double PacH;

						PaH = WallStructure.ExternalEP.FPa * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEh[2];
						PaeH = WallStructure.ExternalEP.FPae * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEh[2];
						PirH = WallStructure.ExternalEP.FPir;
						PifH = WallStructure.ExternalEP.FPif;
						PqLLH = WallStructure.ExternalEP.FPqLL * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdLl[2];
						PqDLH = WallStructure.ExternalEP.FPqDL * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEs[2];
						PacH = WallStructure.ExternalEP.FPaC * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdLl[2];

						// The two seismic combinations swap which term is halved. drivingPae uses
						// full PaH and half PaeH, and drivingPir uses half PaH and full PaeH. For
						// example, PaH 10 and PaeH 6 with the other terms at zero give 13 and 11.
						drivingPae = PaH + PaeH / 2 + PirH + PifH + PqLLH + PqDLH - PacH;
						drivingPir = PaH / 2 + PaeH + PirH + PifH + PqLLH + PqDLH - PacH;

						// These per-layer seismic ratios are the values Layout later reduces to
						// the wall minima SlidingReinPae and SlidingReinPir.
						WallStructure.Reinforcing[i].SeisOFoS.SlidingReinPae = seismicResisting / drivingPae;
						WallStructure.Reinforcing[i].SeisOFoS.SlidingReinPir = seismicResisting / drivingPir;
					}

					// Resistance splits the normal force by Rc. The fraction Rc takes friction
					// reduced by Cd, and the rest takes full tan(Phi). For example, normal 100,
					// tan(Phi) 0.6, Rc 0.8 and Cd 0.9 give 43.2 + 12 = 55.2 before face shear.
					double resistingForce = WallStructure.Reinforcing[i].Rc * normal * Math.Tan(WallStructure.InternalSoil.Phi) * WallStructure.Reinforcing[i].Cd;
					resistingForce += (1 - WallStructure.Reinforcing[i].Rc) * normal * Math.Tan(WallStructure.InternalSoil.Phi);
					if (!GlobalVar.Preferences.ExcludeFaceShear)
						resistingForce += GetShear(i);

					double PaHorz;
					double PqLLHorz;
					double PqLL2Horz;
					double PqDLHorz;
					double PqDL2Horz;
					double PacHorz;
					double PqUnfHorz;

					// Each static driving term is the force's horizontal component, force ×
					// cos(ResultAngle), times its index 0 load factor. The PaC term is subtracted
					// from the sum below.
					PaHorz = WallStructure.ExternalEP.FPa * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEh[0];
					PqLLHorz = WallStructure.ExternalEP.FPqLL * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdLl[0];
					PqLL2Horz = WallStructure.ExternalEP.FPqLL2 * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdLl[0];
					PqDLHorz = WallStructure.ExternalEP.FPqDL * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEs[0];
					PqDL2Horz = WallStructure.ExternalEP.FPqDL2 * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEs[0];
					PacHorz = WallStructure.ExternalEP.FPaC * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdLl[0];
					PqUnfHorz = WallStructure.ExternalEP.FPaSUniform * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEv[0];

					drivingForce = PaHorz + PqLLHorz + PqLL2Horz + PqDLHorz + PqDL2Horz - PacHorz + PqUnfHorz;

					// Lengthening happens only in new-calc mode and only when there is a positive
					// driving force to divide by.
					if (WallStructure.CalcMode == TCalcMode.cmNewCalc && drivingForce > 0)
					{
						// When FixedLen is positive, a layer already at or beyond FixedLen is left
						// unlengthened. FixedLen of zero puts no such limit on entering the loop.
						if ((WallStructure.Geometry.FixedLen > 0 && WallStructure.Reinforcing[i].Lngth < WallStructure.Geometry.FixedLen) || WallStructure.Geometry.FixedLen == 0)
						{
							// Each pass adds one Increment both to Lngth and through
							// LengthenReinforcing, then recomputes both forces. It ends when the
							// ratio reaches 1. If the length passes 4 × Ht (20 for Ht 5), the
							// whole method returns false.
							while (resistingForce / drivingForce < 1)
							{
								WallStructure.Reinforcing[i].Lngth += WallStructure.Geometry.Increment;
								LengthenReinforcing(i, WallStructure.Geometry.Increment);

								if (WallStructure.Reinforcing[i].Lngth > 4 * WallStructure.Geometry.Ht)
								{
									return false;
								}

								// Reactions and normal force are refreshed for the new length
								// before the ratio is tested again.
								CalcReactions(WallStructure.Reinforcing[i].ReinOrigin.Y, WallStructure.Reinforcing[i].Lngth);
								normal = GetNormal(i);

								resistingForce = WallStructure.Reinforcing[i].Rc * normal * Math.Tan(WallStructure.InternalSoil.Phi) * WallStructure.Reinforcing[i].Cd;
								resistingForce += (1 - WallStructure.Reinforcing[i].Rc) * normal * Math.Tan(WallStructure.InternalSoil.Phi);
								if (!GlobalVar.Preferences.ExcludeFaceShear)
									resistingForce += GetShear(i);


								PaHorz = WallStructure.ExternalEP.FPa * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEh[0];
								PqLLHorz = WallStructure.ExternalEP.FPqLL * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdLl[0];
								PqLL2Horz = WallStructure.ExternalEP.FPqLL2 * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdLl[0];
								PqDLHorz = WallStructure.ExternalEP.FPqDL * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEs[0];
								PqDL2Horz = WallStructure.ExternalEP.FPqDL2 * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEs[0];
								PacHorz = WallStructure.ExternalEP.FPaC * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdLl[0];
								PqUnfHorz = WallStructure.ExternalEP.FPaSUniform * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEv[0];

								drivingForce = PaHorz + PqLLHorz + PqLL2Horz + PqDLHorz + PqDL2Horz - PacHorz + PqUnfHorz;

							}
						}
					}

					// The final forces are recomputed here without face shear. Shear is added only
					// after FaceShear is stored, so FRresisting and the ratio include it unless it
					// is excluded.
					resistingForce = WallStructure.Reinforcing[i].Rc * normal * Math.Tan(WallStructure.InternalSoil.Phi) * WallStructure.Reinforcing[i].Cd;
					resistingForce += (1 - WallStructure.Reinforcing[i].Rc) * normal * Math.Tan(WallStructure.InternalSoil.Phi);

					PaHorz = WallStructure.ExternalEP.FPa * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEh[0];
					PqLLHorz = WallStructure.ExternalEP.FPqLL * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdLl[0];
					PqLL2Horz = WallStructure.ExternalEP.FPqLL2 * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdLl[0];
					PqDLHorz = WallStructure.ExternalEP.FPqDL * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEs[0];
					PqDL2Horz = WallStructure.ExternalEP.FPqDL2 * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEs[0];
					PacHorz = WallStructure.ExternalEP.FPaC * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdLl[0];
					PqUnfHorz = WallStructure.ExternalEP.FPaSUniform * Math.Cos(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEv[0];

					// The reported driving force includes the second live and dead surcharge
					// terms, which are also stored on the layer below.
					drivingForce = PaHorz + PqLLHorz + PqLL2Horz + PqDLHorz + PqDL2Horz - PacHorz + PqUnfHorz;

					// The horizontal components are kept on the layer so that later steps can read
					// them back.
					WallStructure.Reinforcing[i].PaExt = PaHorz;
					WallStructure.Reinforcing[i].PqExt = PqLLHorz;
					WallStructure.Reinforcing[i].Pq2Ext = PqLL2Horz;
					WallStructure.Reinforcing[i].PqdExt = PqDLHorz;
					WallStructure.Reinforcing[i].Pqd2Ext = PqDL2Horz;
					WallStructure.Reinforcing[i].PacExt = PacHorz;
					WallStructure.Reinforcing[i].PqUniformExt = PqUnfHorz;
					WallStructure.Reinforcing[i].FDriving = drivingForce;

					WallStructure.Reinforcing[i].FaceShear = GetShear(i);
					WallStructure.Reinforcing[i].NormalSliding = normal;
					WallStructure.Reinforcing[i].DepthExternal = WallStructure.ExternalEP.DepthExternal;

					if (!GlobalVar.Preferences.ExcludeFaceShear)
						resistingForce += GetShear(i);
					WallStructure.Reinforcing[i].FRresisting = resistingForce;
					// A negative ratio, which arises when the driving sum is negative, is replaced
					// by 1000 so that it cannot become the governing minimum or fail the check.
					WallStructure.Reinforcing[i].OFoS.SlidingRein = resistingForce / drivingForce;
					if (WallStructure.Reinforcing[i].OFoS.SlidingRein < 0)
						WallStructure.Reinforcing[i].OFoS.SlidingRein = 1000;

				}
			}

			// The minimum starts at 1000, so an empty layer list gives 1000 and a result of true.
			minSlidingRatio = 1000;
			foreach (Reinforcing lyr in WallStructure.Reinforcing)
			{
				if (lyr.OFoS.SlidingRein < minSlidingRatio)
					minSlidingRatio = lyr.OFoS.SlidingRein;
			}

			return minSlidingRatio >= 1;

		}

		/// <summary>
		/// Ensures layer idx extends at least MinEmbedmentLength past the failure plane at its
		/// elevation Y. The layer end is Lngth + Y × tan(Batter), and the plane is at Y / tan(FRho)
		/// + BottomBack.X. If the gap is short, Lngth is raised to an Increment multiple. The
		/// return is the gap measured to the target end, not to the rounded length.
		/// </summary>
		override public double SetGridPastFp(int idx)
		{
			double layerEndX, failurePlaneX;

			double tanRho = Math.Tan(WallStructure.InternalEP.FRho);

			double minEmb = WallStructure.Geometry.MinEmbedmentLength;

			layerEndX = WallStructure.Reinforcing[idx].Lngth + WallStructure.Reinforcing[idx].ReinOrigin.Y * Math.Tan(WallStructure.Geometry.Batter);
			failurePlaneX = (WallStructure.Reinforcing[idx].ReinOrigin.Y) / tanRho + WallStructure.GeoPts.BottomBack.X;
			// For example, Y 1, tan(FRho) 1, BottomBack.X 0.3, no batter, MinEmbedment 1, Lngth
			// 1.5 and Increment 0.5 give a gap of 0.2. The target end becomes 2.3, Lngth becomes
			// 0.5 × 5 = 2.5, and the method returns 1.0.
			if ((layerEndX - failurePlaneX) < minEmb)
			{
				layerEndX = failurePlaneX + minEmb;
				// Math.Ceiling rounds up, so the stored length reaches at least
				// failurePlaneX + minEmb.
				WallStructure.Reinforcing[idx].Lngth = WallStructure.Geometry.Increment * Math.Ceiling((layerEndX - WallStructure.Reinforcing[idx].ReinOrigin.Y * Math.Tan(WallStructure.Geometry.Batter)) / WallStructure.Geometry.Increment);
			}

			return (layerEndX - failurePlaneX);
		}

		/// <summary>
		/// In new-calc mode, builds the rows, runs the gravity check and does the first reinforced
		/// calculation. Every mode then reinitializes, recalculates twice around CheckTopOfWall,
		/// rebuilds the geometry and collects the minimum ratios and the pullout totals.
		/// </summary>
		override public void Layout(TCalcMode calc)
		{
			if (calc == TCalcMode.cmNewCalc)
			{
				double blockHeight;
				// With a single block type its height is used. Otherwise the first entry is used
				// unless its type starts with "C", in which case the second entry's height is
				// used. The lists are read without a count check, so they must not be empty.
				if (GlobalVar.BlocksAvailable.Count == 1)
				{
					blockHeight = GlobalVar.BlocksAvailable[0].Height_M;
				}
				else
				{
					if (GlobalVar.BlocksAvailable[0].Blktype.Substring(0, 1) != "C")
					{
						blockHeight = GlobalVar.BlocksAvailable[0].Height_M;
					}
					else
					{
						blockHeight = GlobalVar.BlocksAvailable[1].Height_M;
					}
				}

				int rowCount;
				bool topBlkIsCapBlk = false;

				// Convert.ToInt32 rounds to the nearest integer, with halves going to even. For
				// example, Ht 3.0, cap 0.1 and blockHeight 0.2 give 14.5, which becomes 14 rows. When the
				// height left over is more than CapOffset, a row is added in some branches.
				if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 10, "ULTRABLOCK"))
				{
					// For ULTRABLOCK with cap blocks, topBlkIsCapBlk is true only when the height
					// left above the rows and cap is at most CapOffset. Without cap blocks, a
					// leftover over CapOffset adds a row and sets the flag.
					if (GlobalVar.CapBlocks.Count > 0)
					{
						rowCount = Convert.ToInt32((Section.WallStructure.Geometry.Ht - GlobalVar.CapBlocks[0].Height_M) / blockHeight);
						if (Section.WallStructure.Geometry.Ht - (blockHeight * rowCount + GlobalVar.CapBlocks[0].Height_M) > Section.WallStructure.Geometry.CapOffset)
						{
							topBlkIsCapBlk = false;
						}
						else
						{
							topBlkIsCapBlk = true;
						}
					}
					else
					{
						rowCount = Convert.ToInt32((Section.WallStructure.Geometry.Ht - GlobalVar.FaceBlocks[0].Height_M) / blockHeight);
						if (Section.WallStructure.Geometry.Ht - (blockHeight * rowCount + GlobalVar.FaceBlocks[0].Height_M) > Section.WallStructure.Geometry.CapOffset)
						{
							rowCount += 1;
							topBlkIsCapBlk = true;
						}
					}
				}
				else
				{
					if (GlobalVar.CapBlocks.Count > 0)
					{
						rowCount = Convert.ToInt32((Section.WallStructure.Geometry.Ht - GlobalVar.CapBlocks[0].Height_M) / blockHeight);
						if (Section.WallStructure.Geometry.Ht - (blockHeight * rowCount + GlobalVar.CapBlocks[0].Height_M) > Section.WallStructure.Geometry.CapOffset)
						{
							rowCount += 1;
						}
					}
					else
					{
						// Without cap blocks, one block height is set aside for the top row before
						// the remaining rows are counted.
						rowCount = Convert.ToInt32((Section.WallStructure.Geometry.Ht - blockHeight) / blockHeight);
						if (Section.WallStructure.Geometry.Ht - (blockHeight * rowCount + blockHeight) > Section.WallStructure.Geometry.CapOffset)
						{
							rowCount += 1;
						}
					}
				}

				// rowTop is the base elevation of the top row, rowCount × blockHeight. It passes
				// through float, matching the PointF coordinates used below.
				double rowTop = (float)(rowCount * blockHeight);

				Row topRow = new()
				{
					Blocks = [ ]
				};

				if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 10, "ULTRABLOCK"))
				{
					if (topBlkIsCapBlk)
					{
						if (GlobalVar.CapBlocks.Count > 0)
						{
							// An ULTRABLOCK top row gets a cap block when the space left above the
							// rows and cap is under half a face block height; otherwise it gets a
							// face block.
							if (Section.WallStructure.Geometry.Ht - (rowCount * blockHeight + GlobalVar.CapBlocks[0].Height_M) < GlobalVar.FaceBlocks[0].Height_M / 2)
								topRow.Blocks.Add(new WallBlocks(GlobalVar.CapBlocks[0]));
							else
								topRow.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
						}
						else
						{
							topRow.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
						}
					}
					else
					{
						topRow.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
					}
				}
				else
				{
					if (GlobalVar.CapBlocks.Count > 0)
					{
						topRow.Blocks.Add(new WallBlocks(GlobalVar.CapBlocks[0]));
					}
					else
					{
						topRow.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
					}
				}

				Section.WallStructure.WallRows.Add(topRow);

				Section.WallStructures.Add(Section.WallStructure);
				// WallStructure now refers to the first entry of WallStructures, and the row and
				// origin assignments below go through it.
				WallStructure = Section.WallStructures[0];


				if (GlobalVar.CapBlocks.Count > 0)
				{
					// The horizontal offset is rowTop × tan(Alpha − π/2), so the setback grows
					// with elevation. An Alpha of π/2 gives zero offset.
					WallStructure.WallRows[0].Blocks[0].BlockOrigin = new PointF((float)(rowTop * Math.Tan(WallStructure.Geometry.Alpha - Math.PI / 2)), (float)rowTop);
				}
				else
				{
					WallStructure.WallRows[0].Blocks[0].BlockOrigin = new PointF((float)(rowTop * Math.Tan(WallStructure.Geometry.Alpha - Math.PI / 2)), (float)rowTop);
				}

				WallStructure.WallRows[0].Blocks[0].Vendor = topRow.Blocks[0].Vendor;
				WallStructure.WallRows[0].CopyBlock(topRow.Blocks[0]);

				rowTop -= (float)blockHeight;

				// Adds rowCount face rows below the top row, stepping down one block height each
				// time. The last row sits at or near zero.
				for (int i = 1; i <= rowCount; i++)
				{
					Row tRow = new()
					{
						Blocks = [ ]
					};

					WallBlocks Fblk = new(GlobalVar.FaceBlocks[0]);
					tRow.Blocks.Add(Fblk);

					// adjust for floating point roundoff error
					if (rowTop < GlobalVar.Tolerance)
					{
						rowTop = 0;
					}

					tRow.Blocks[0].BlockOrigin = new PointF((float)(rowTop * Math.Tan(WallStructure.Geometry.Alpha - Math.PI / 2)), (float)rowTop);
					WallStructure.WallRows.Add(tRow);
					Section.WallStructures.Add(WallStructure);
					WallStructure.WallRows[i].Blocks[0].Vendor = tRow.Blocks[0].Vendor;
					WallStructure.WallRows[i].CopyBlock(tRow.Blocks[0]);
					rowTop -= (float)blockHeight;
				}

				// DesignHt is Ht less the elevation of the last row added. When that row sits at
				// zero, DesignHt equals Ht.
				WallStructure.Geometry.DesignHt = WallStructure.Geometry.Ht - WallStructure.WallRows[WallStructure.WallRows.Count - 1].BlockOrigin.Y;
				WallStructure.BlkVendor = GlobalVar.BlockVendor.CompanyName;
				WallStructure.GrdVendor = GlobalVar.GridVendor;

				Design gravity = null;
				switch (Section.DesignMethod)
				{
					case TDesignMethod.NCMA_09_3rd_Ed:
						gravity = new GravityNCMA97(Section);
						break;
					case TDesignMethod.AASHTO_17th_Ed:
						gravity = new GravityAASHTO_17th_Ed(Section);
						break;
					case TDesignMethod.LRFD_6th_Ed:
						gravity = new Gravity_LRFD_6th_Ed(Section);
						break;
					case TDesignMethod.LRFD_7th_Ed:
						gravity = new Gravity_LRFD_7th_Ed(Section);
						break;
					case TDesignMethod.LRFD_9th_Ed_App_B:
						gravity = new Gravity_LRFD_9th_Ed_App_B(Section);
						break;
					case TDesignMethod.LRFD_10th_Ed_App_B:
						gravity = new Gravity_LRFD_10th_Ed_App_B(Section);
						break;
					case TDesignMethod.CAN_CSA_S6_6th_Ed:
						gravity = new GravityCsa_LRFD_6th_Ed(Section);
						break;
				}
				// The gravity design for the selected method is run in recalc mode, and its result
				// decides whether a gravity wall is enough.
				bool GravityPass = gravity.Calculate(TCalcMode.cmReCalc);
				// ForceReinforcing or a failed base-to-height check makes the wall reinforced even
				// if the gravity check passed.
				if (Section.ForceReinforcing || !Routines.Routines.CheckBaseToHeight(WallStructure))
				{
					GravityPass = false;
				}

				if (GravityPass)
				{
					// When the gravity wall passes and ReturnValueBaskets returns false, Layout
					// stops here, skipping the reinforced calculation and all the aggregation
					// below.
					if (!Routines.Routines.ReturnValueBaskets())
					{
						return;
					}
				}

				GlobalVar.Gravity = false;

				foreach (Reinforcing lyr in WallStructure.Reinforcing)
				{
					Routines.Routines.UpdateReinforcing(lyr);
				}

				// CalcMode is set to new-calc before Calculate, which is what lets CalcSlidingRein
				// raise lengths and lengthen layers.
				WallStructure.CalcMode = TCalcMode.cmNewCalc;
				Calculate(TCalcMode.cmNewCalc, WallStructure.Reinforcing);

			}

			// Runs in both modes. In new-calc mode it follows the first reinforced calculation.
			CalcInitialize(Section, Section.WallStructure);
			foreach (Reinforcing reinforcing in WallStructure.Reinforcing)
			{
				Routines.Routines.UpdateReinforcing(reinforcing);
			}

			Calculate(TCalcMode.cmReCalc, WallStructure.Reinforcing);

			Routines.Routines.CheckTopOfWall(Section, WallStructure);

			// With CalcMode at recalc, this pass leaves lengths alone, because CalcSlidingRein
			// only lengthens in new-calc mode.
			WallStructure.CalcMode = TCalcMode.cmReCalc;
			Calculate(TCalcMode.cmReCalc, WallStructure.Reinforcing);
			CalcGeometry(WallStructure.Geometry.Ht);

			// The minima start at 1000 and the pullout totals at zero before the layers are
			// scanned.
			WallStructure.OFoS.SlidingRein = 1000;
			WallStructure.OFoS.ConnPeak = 1000;
			WallStructure.OFoS.Pullout = 1000;
			WallStructure.seisOFoS.SlidingRein = 1000;
			WallStructure.seisOFoS.SlidingReinPae = 1000;
			WallStructure.seisOFoS.SlidingReinPir = 1000;
			WallStructure.TotalPullout = 0;
			WallStructure.TotalPulloutS = 0;
			for (int i = 0; i < WallStructure.Reinforcing.Count; i++)
			{
				// Intermediate layers are left out of the sliding and pullout minima, but they
				// still count toward the seismic minima, the pullout totals and the connection
				// minimum.
				if (!WallStructure.Reinforcing[i].Intermediate)
				{
					if (WallStructure.Reinforcing[i].OFoS.SlidingRein < WallStructure.OFoS.SlidingRein)
						WallStructure.OFoS.SlidingRein = WallStructure.Reinforcing[i].OFoS.SlidingRein;
					// The pullout ratio is Pullout / Tmax_po for each layer, and the wall keeps
					// the smallest.
					if (WallStructure.Reinforcing[i].Pullout / WallStructure.Reinforcing[i].Tmax_po < WallStructure.OFoS.Pullout)
						WallStructure.OFoS.Pullout = WallStructure.Reinforcing[i].Pullout / WallStructure.Reinforcing[i].Tmax_po;
				}
				if (WallStructure.Seismic.SeismicOn)
				{
					if ((WallStructure.Reinforcing[i].SeisOFoS != null) && (WallStructure.Reinforcing[i].SeisOFoS.SlidingReinPae < WallStructure.seisOFoS.SlidingReinPae))
						WallStructure.seisOFoS.SlidingReinPae = WallStructure.Reinforcing[i].SeisOFoS.SlidingReinPae;

					if ((WallStructure.Reinforcing[i].SeisOFoS != null) && (WallStructure.Reinforcing[i].SeisOFoS.SlidingReinPir < WallStructure.seisOFoS.SlidingReinPir))
						WallStructure.seisOFoS.SlidingReinPir = WallStructure.Reinforcing[i].SeisOFoS.SlidingReinPir;
				}
				WallStructure.TotalPullout += WallStructure.Reinforcing[i].Pullout;
				WallStructure.TotalPulloutS += WallStructure.Reinforcing[i].SPullout;
				double connPeak;

				// Under AASHTO_17th_Ed the connection ratio is scaled by IFoS.ConnPeak; otherwise
				// it is Conn / Tmax, so Conn 30 and Tmax 20 give 1.5.
				if (Section.DesignMethod == TDesignMethod.AASHTO_17th_Ed)
				{
					connPeak = WallStructure.Reinforcing[i].Conn * WallStructure.IFoS.ConnPeak / WallStructure.Reinforcing[i].Tmax;
				}
				else
				{
					connPeak = WallStructure.Reinforcing[i].Conn  / WallStructure.Reinforcing[i].Tmax;
				}

				if (connPeak < WallStructure.OFoS.ConnPeak)
					WallStructure.OFoS.ConnPeak = connPeak;
			}
			// When the preference is set, base shear is added once per wall, not once per layer.
			if (GlobalVar.Preferences.BlockShearInTotalPullout)
			{
				// The same base shear, from ResultData.Vert[1], is added to both TotalPullout and
				// TotalPulloutS.
				WallStructure.TotalPullout += WallStructure.GetBaseShear(WallStructure.ResultData.Vert[1]);
				WallStructure.TotalPulloutS += WallStructure.GetBaseShear(WallStructure.ResultData.Vert[1]);
			}
		}
	}
}
