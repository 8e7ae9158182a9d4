/*
 * Checks the external stability of a reinforced wall section (sliding, eccentricity, bearing and
 * overturning) and works out the connection strength of single reinforcement layers. Every method
 * reads and writes shared state on WallStructure: ResultData sums, the computed factors in OFoS
 * and seisOFoS, and the required factors in IFoS and seisIFoS. The force and moment sums must
 * already be in ResultData before CalcSliding or CalcEccentricity run. CalcBearing also needs
 * CalcEccentricity to have run first, because its widths come from OFoS.Eccentricity,
 * EccentricityNoSurcharge and the seismic variant. SetSlidingLength and SetOverturningLength
 * lengthen a trial reinforcement length by Geometry.Increment, rerunning the reaction-to-sum chain
 * each time, and store the result in ResultData.FreinLength.
 */
using System;
using System.Linq;
using AnalysisLibrary.Routines;

namespace AnalysisLibrary
{
	public partial class ReinforcedDesign : GravityDesign
	{
		#region Sliding

		public override bool CalcSliding()
		{
			this.WallStructure.OFoS.SlidingFndn = 100;
			double slidingRe;
			double slidingReFndn;

			// When the NoCohesionOnSliding preference is set, cohesion is zeroed here, and the
			// same rule is applied to the foundation soil below.
			var internalCohesion = GlobalVar.Preferences.NoCohesionOnSliding ? 0 : this.WallStructure.InternalSoil.Coh;
			var infillAndFaceVert = this.WallStructure.ResultData.Vert[(int)TLoads.InfillSoilW0] + this.WallStructure.ResultData.Vert[(int)TLoads.BlockFaceW1];
			var liveLoadVert = this.WallStructure.ResultData.Vert[(int)TLoads.LiveLoadOverMassW7] + this.WallStructure.ResultData.Vert[(int)TLoads.LiveLoad2OverMassW26];
			// Internal resistance is the vertical sum less the infill and face weights and both
			// live loads, times tan(phi) (phi in radians), plus cohesion over the base from
			// BottomBack to the reinforcement end; e.g. (100 − 30 − 10) × 0.6 + 2 × 5 = 46.
			slidingRe = (this.WallStructure.ResultData.SumV - infillAndFaceVert - liveLoadVert
				) * Math.Tan(this.WallStructure.InternalSoil.Phi) +
				internalCohesion * (this.WallStructure.GeoPts.CalcReinEndBottom.X - this.WallStructure.GeoPts.BottomBack.X);

			// The base shear is stored in ResultData before it is added, so it stays readable
			// after this call.
			this.WallStructure.ResultData.BaseShear=GetBaseShear();
			slidingRe += this.WallStructure.ResultData.BaseShear;

			// Horiz slot 24 is taken as passive resistance and added to both the internal and the
			// foundation resistance.
			double passiveResisting = this.WallStructure.ResultData.Horiz[24];
			slidingRe = slidingRe + passiveResisting;

			var foundationCohesion = GlobalVar.Preferences.NoCohesionOnSliding
				? 0
				: this.WallStructure.FoundationSoil.Coh;

			// The foundation check removes only the live loads, keeping the infill and face
			// weights, and applies cohesion over the full CalcReinEndBottom.X distance.
			slidingReFndn = (this.WallStructure.ResultData.SumV - liveLoadVert
				) * Math.Tan(this.WallStructure.FoundationSoil.Phi) + foundationCohesion * this.WallStructure.GeoPts.CalcReinEndBottom.X;
			slidingReFndn = slidingReFndn + passiveResisting;

			// SumForcesRe keeps whichever resistance is smaller, the internal or the foundation
			// one.
			this.WallStructure.ResultData.SumForcesRe = slidingRe < slidingReFndn ? slidingRe : slidingReFndn;

			// This is double division, so a zero driving sum gives infinity or NaN rather than an
			// exception.
			this.WallStructure.OFoS.Sliding = slidingRe / this.WallStructure.ResultData.SumForcesDr;

			this.WallStructure.OFoS.SlidingFndn = slidingReFndn / this.WallStructure.ResultData.SumForcesDr;

			// With seismic on, the result depends only on the internal seismic factor, and the
			// test is strictly greater than; the static factors above are still stored.
			if (this.WallStructure.Seismic.SeismicOn)
			{
				// The seismic resistances use SumVs and SumVs1 directly, with no load removal,
				// base shear or passive term.
				this.WallStructure.ResultData.SumForcesReS = this.WallStructure.ResultData.SumVs *
					Math.Tan(this.WallStructure.InternalSoil.Phi) + internalCohesion * this.WallStructure.GeoPts.CalcReinEndBottom.X;

				this.WallStructure.ResultData.SumForcesReSFndn = this.WallStructure.ResultData.SumVs1 *
					Math.Tan(this.WallStructure.FoundationSoil.Phi) + foundationCohesion * this.WallStructure.GeoPts.CalcReinEndBottom.X;

				this.WallStructure.seisOFoS.Sliding = this.WallStructure.ResultData.SumForcesReS /
					this.WallStructure.ResultData.SumForcesDrS;

				return this.WallStructure.seisOFoS.Sliding > this.WallStructure.seisIFoS.Sliding;
			}

			// The static check passes only when the smaller of the two sliding factors reaches
			// IFoS.Sliding.
			return Math.Min(this.WallStructure.OFoS.Sliding, this.WallStructure.OFoS.SlidingFndn) >=
			       this.WallStructure.IFoS.Sliding;
		}

		#endregion

		#region Eccentricity

		public override bool CalcEccentricity()
		{
			// With no layers there is no last layer to index, so the check fails at once.
			if (this.WallStructure.Reinforcing.Count == 0)
			{
				return false;
			}

			int ReinIdx = this.WallStructure.Reinforcing.Count - 1;
			// Eccentricity is (|resisting moment| − |driving moment|) / SumV; e.g. (500 − 300) /
			// 100 = 2.
			this.WallStructure.OFoS.Eccentricity = (Math.Abs(this.WallStructure.ResultData.SumMomReC) -
			                                        Math.Abs(this.WallStructure.ResultData.SumMomDrC)) /
			                                       this.WallStructure.ResultData.SumV;

			// The no-surcharge variant removes both live-load moments from the numerator and both
			// live-load verticals from the denominator.
			this.WallStructure.OFoS.EccentricityNoSurcharge =
				(Math.Abs(this.WallStructure.ResultData.SumMomReC) -
				 Math.Abs(this.WallStructure.ResultData.MomYC[(int)TLoads.LiveLoadOverMassW7]) -
				 Math.Abs(this.WallStructure.ResultData.MomYC[(int)TLoads.LiveLoad2OverMassW26]) -
				 Math.Abs(this.WallStructure.ResultData.SumMomDrC)) /
				(this.WallStructure.ResultData.SumV - Math.Abs(this.WallStructure.ResultData.Vert[(int)TLoads.LiveLoadOverMassW7]) -
				 Math.Abs(this.WallStructure.ResultData.Vert[(int)TLoads.LiveLoad2OverMassW26]));

			if (this.WallStructure.Seismic.SeismicOn)
			{
				// Any exception in the seismic calculation leaves the seismic eccentricity at 0.
				try
				{
					this.WallStructure.seisOFoS.Eccentricity =
						(this.WallStructure.ResultData.SumMomReSC - this.WallStructure.ResultData.SumMomDrSC) /
						this.WallStructure.ResultData.SumVs;

					// EccentricityNoSurcharge keeps the raw distance, which CalcBearing later
					// reads, before Eccentricity is turned into a ratio.
					this.WallStructure.seisOFoS.EccentricityNoSurcharge = this.WallStructure.seisOFoS.Eccentricity;

					// A non-negative seismic value is replaced by last layer length / |value|,
					// e.g. 6 / 0.5 = 12; a negative value becomes 0.
					if (this.WallStructure.seisOFoS.Eccentricity >= 0)
					{
						this.WallStructure.seisOFoS.Eccentricity = this.WallStructure.Reinforcing[ReinIdx].Lngth /
						                                           Math.Abs(this.WallStructure.seisOFoS.Eccentricity);
					}
					else
					{
						this.WallStructure.seisOFoS.Eccentricity = 0;
					}
				}
				catch (Exception)
				{
					this.WallStructure.seisOFoS.Eccentricity = 0;
				}

				if (this.WallStructure.seisOFoS.Eccentricity < 0)
				{
					this.WallStructure.seisOFoS.Eccentricity = 0;
				}
			}

			// When the last layer is intermediate, the next-to-last layer's length is used, as
			// GetFootingWidth does.
			double ReinLength = this.WallStructure.Reinforcing[ReinIdx].Intermediate ? this.WallStructure.Reinforcing[ReinIdx - 1].Lngth : this.WallStructure.Reinforcing[ReinIdx].Lngth;
			// The static check uses the ratio |e| / L; e.g. 0.8 / 6 ≈ 0.133 passes if
			// IFoS.Eccentricity is larger. The seismic value does not affect the return.
			return Math.Abs(this.WallStructure.OFoS.Eccentricity / ReinLength) < this.WallStructure.IFoS.Eccentricity;
		}

		#endregion

		#region Bearing

		public override bool CalcBearing(double baseLength)
		{
			Routines.Routines.GetResultsData(this.WallStructure);
			double widthNoSurcharge;
			double seismicFootingWidth;
			// The footing width depends on OFoS.Eccentricity, so CalcEccentricity must have run
			// first.
			var footingWidth = GetFootingWidth();
			CreateBearingFactors();
			// The shape factors get a length of ten times the width.
			CalcShapeFactors(footingWidth, footingWidth * 10);

			// Leveling pad thickness counts toward embedment only when the pad's front and rear
			// widths together reach the last layer's length; ZeroEmbedment overrides this with 0.
			double lpDepth = this.WallStructure.Geometry.LpWidth + this.WallStructure.Geometry.LpWidthRear >=
			                 this.WallStructure.Reinforcing[this.WallStructure.Reinforcing.Count - 1].Lngth
				? this.WallStructure.Geometry.LpThickness
				: 0;
			double embedment = GlobalVar.Preferences.ZeroEmbedment
				? 0
				: this.WallStructure.Geometry.Embed + lpDepth;

			// Ncm, Nqm, Ngm, Cwq and Cwg are read from ResultData after these calls, so their
			// order is kept: base factors, depth, modified factors, then water.
			DepthCorrectionFactor(embedment, footingWidth);
			CalcModifiedBearingFactors();
			WaterCorrectionFactor(embedment, footingWidth);
			widthNoSurcharge = CalcBaseWidthNoSurcharge();

			// Qult uses widthNoSurcharge, the no-surcharge width, in the gamma term, while
			// QultWSurcharge below uses footingWidth; the two widths are not interchangeable.
			this.WallStructure.Qult = this.WallStructure.FoundationSoil.Coh * this.WallStructure.ResultData.Ncm +
			                          embedment * this.WallStructure.FoundationSoil.Gamma * this.WallStructure.ResultData.Nqm * this.WallStructure.ResultData.Cwq +
			                          0.5 * this.WallStructure.FoundationSoil.Gamma * widthNoSurcharge * this.WallStructure.ResultData.Ngm * this.WallStructure.ResultData.Cwg;

			// Same formula as Qult but with the surcharged footing width; e.g. c = 0, D = 0.5,
			// gamma = 20, Nqm = 10, Cwq = 1 gives 100, plus 0.5 × 20 × 4 × 15 × 1 = 600, so 700.
			this.WallStructure.QultWSurcharge = this.WallStructure.FoundationSoil.Coh * this.WallStructure.ResultData.Ncm +
			                                    embedment * this.WallStructure.FoundationSoil.Gamma * this.WallStructure.ResultData.Nqm * this.WallStructure.ResultData.Cwq +
			                                    0.5 * this.WallStructure.FoundationSoil.Gamma * footingWidth * this.WallStructure.ResultData.Ngm * this.WallStructure.ResultData.Cwg;

			if (this.WallStructure.Seismic.SeismicOn)
			{
				// Seismic width is FreinLength − 2|e| for a non-negative no-surcharge
				// eccentricity, e.g. 6 − 2 × 0.3 = 5.4; otherwise the full FreinLength is used.
				if (this.WallStructure.seisOFoS.EccentricityNoSurcharge >= 0)
				{
					seismicFootingWidth = this.WallStructure.ResultData.FreinLength -
					                 2 * Math.Abs(this.WallStructure.seisOFoS.EccentricityNoSurcharge);
				}
				else
					seismicFootingWidth = this.WallStructure.ResultData.FreinLength;

				// The water correction is rerun with the seismic width before Qults is formed.
				WaterCorrectionFactor(embedment, seismicFootingWidth);

				this.WallStructure.Qults = this.WallStructure.FoundationSoil.Coh * this.WallStructure.ResultData.Ncm +
				                           embedment * this.WallStructure.FoundationSoil.Gamma * this.WallStructure.ResultData.Nqm * this.WallStructure.ResultData.Cwq +
				                           0.5 * this.WallStructure.FoundationSoil.Gamma * seismicFootingWidth * this.WallStructure.ResultData.Ngm * this.WallStructure.ResultData.Cwg;

				// The seismic bearing sum leaves out the live-load terms and adds the seismic
				// terms.
				this.WallStructure.ResultData.SumVsBrg =
					this.WallStructure.ResultData.Vert[(int)TLoads.InfillSoilW0] +
					this.WallStructure.ResultData.Vert[(int)TLoads.BlockFaceW1] +
					this.WallStructure.ResultData.Vert[(int)TLoads.SoilWedgeW2] +
					this.WallStructure.ResultData.Vert[(int)TLoads.MSESoil3] +
					this.WallStructure.ResultData.Vert[(int)TLoads.MSESoil4] +
					this.WallStructure.ResultData.Vert[(int)TLoads.MSESoil5] +
					this.WallStructure.ResultData.Vert[(int)TLoads.MSESoil6] +
					this.WallStructure.ResultData.Vert[(int)TLoads.DeadLoadOverMassW8] +
					this.WallStructure.ResultData.Vert[(int)TLoads.ExtEarthPressureW9] +
					this.WallStructure.ResultData.Vert[(int)TLoads.ExtDeadLoadW11] +
					this.WallStructure.ResultData.Vert[(int)TLoads.UniformExtDLW19] +
					this.WallStructure.ResultData.Vert[(int)TLoads.SeisimcPae16] +
					this.WallStructure.ResultData.Vert[(int)TLoads.Seismic1W14] +
					this.WallStructure.ResultData.Vert[(int)TLoads.ExtDeadLoad2W30];

				double seismicBearingPressure = this.WallStructure.ResultData.SumVsBrg / seismicFootingWidth;

				// The seismic pressure is floored at SumVBrg / FreinLength. SumVBrg here is
				// whatever ResultData held on entry, since the static sum is assigned only after
				// this block.
				if (seismicBearingPressure < this.WallStructure.ResultData.SumVBrg / this.WallStructure.ResultData.FreinLength)
				{
					seismicBearingPressure = this.WallStructure.ResultData.SumVBrg / this.WallStructure.ResultData.FreinLength;
				}

				this.WallStructure.sBearing = seismicBearingPressure;
				this.WallStructure.seisOFoS.Bearing = this.WallStructure.Qults / seismicBearingPressure;
				this.WallStructure.seisOFoS.Bearing_GR = this.WallStructure.Qults / seismicBearingPressure;
			}

			this.WallStructure.ResultData.SumVBrg = this.WallStructure.ResultData.Vert[(int)TLoads.InfillSoilW0] +
			                                        this.WallStructure.ResultData.Vert[(int)TLoads.BlockFaceW1] +
			                                        this.WallStructure.ResultData.Vert[(int)TLoads.SoilWedgeW2] +
			                                        this.WallStructure.ResultData.Vert[(int)TLoads.MSESoil3] +
			                                        this.WallStructure.ResultData.Vert[(int)TLoads.MSESoil4] +
			                                        this.WallStructure.ResultData.Vert[(int)TLoads.MSESoil5] +
			                                        this.WallStructure.ResultData.Vert[(int)TLoads.MSESoil6] +
			                                        this.WallStructure.ResultData.Vert[(int)TLoads.LiveLoadOverMassW7] +
			                                        this.WallStructure.ResultData.Vert[(int)TLoads.DeadLoadOverMassW8] +
			                                        this.WallStructure.ResultData.Vert[(int)TLoads.ExtLiveLoadW10] +
			                                        this.WallStructure.ResultData.Vert[(int)TLoads.ExtEarthPressureW9] +
			                                        this.WallStructure.ResultData.Vert[(int)TLoads.UniformIntDLW20] +
			                                        this.WallStructure.ResultData.Vert[(int)TLoads.LiveLoad2W25] +
			                                        this.WallStructure.ResultData.Vert[(int)TLoads.ExtDeadLoadW11] +
			                                        this.WallStructure.ResultData.Vert[(int)TLoads.UniformExtDLW19] +
			                                        this.WallStructure.ResultData.Vert[(int)TLoads.LiveLoad2OverMassW26] +
			                                        this.WallStructure.ResultData.Vert[(int)TLoads.ExtDeadLoad2W30];

			// Static pressure without the two live loads over the no-surcharge width, e.g. (120 −
			// 20) / 5 = 20; the surcharged pressure uses the full sum over the footing width.
			double bearing = (this.WallStructure.ResultData.SumVBrg -
			                  this.WallStructure.ResultData.Vert[(int)TLoads.LiveLoadOverMassW7] -
			                  this.WallStructure.ResultData.Vert[(int)TLoads.LiveLoad2OverMassW26]) / widthNoSurcharge;

			double bearingWSurcharge = this.WallStructure.ResultData.SumVBrg / footingWidth;
			this.WallStructure.Bearing = bearing;
			this.WallStructure.BearingWSurcharge = bearingWSurcharge;
			this.WallStructure.OFoS.Bearing = this.WallStructure.Qult / this.WallStructure.Bearing;
			this.WallStructure.OFoS.BearingWSurcharge = this.WallStructure.QultWSurcharge / this.WallStructure.BearingWSurcharge;
			// Passes only when the smaller of the two bearing factors is strictly above
			// IFoS.Bearing_GR.
			return Math.Min(this.WallStructure.OFoS.Bearing, this.WallStructure.OFoS.BearingWSurcharge) >
			       this.WallStructure.IFoS.Bearing_GR;
		}

		/// <summary>
		/// Calculate Base Length (Width) No Surcharge
		/// </summary>
		/// <returns></returns>
		private double CalcBaseWidthNoSurcharge()
		{
			double baseLength = 0;
			// Uses the effective width L − 2|e| of the last layer, e.g. 6 − 2 × 0.4 = 5.2. Gravity
			// mode or no layers falls back to the leveling pad width.
			if (!GlobalVar.Gravity && this.WallStructure.Reinforcing.Count > 0)
			{
				if (this.WallStructure.OFoS.EccentricityNoSurcharge != 0.0)
				{
					baseLength = this.WallStructure.Reinforcing[this.WallStructure.Reinforcing.Count - 1].Lngth -
					             2 * Math.Abs(this.WallStructure.OFoS.EccentricityNoSurcharge);
				}
				else
				{
					baseLength = this.WallStructure.Reinforcing[this.WallStructure.Reinforcing.Count - 1].Lngth;
				}
			}
			else
			{
				baseLength = this.WallStructure.Geometry.LpWidth;
			}

			return baseLength;
		}


		/// <summary>
		/// Calculate Footing Width for Bearing Capacity
		/// </summary>
		/// <returns></returns>
		private double GetFootingWidth()
		{
			double footingWidth;
			if (this.WallStructure.Reinforcing.Count > 0)
			{
				if (this.WallStructure.OFoS.Eccentricity != 0.0)
				{
					// The effective width is L − 2|e|, where L is the next-to-last layer's length
					// when the last one is intermediate.
					footingWidth = this.WallStructure.Reinforcing[this.WallStructure.Reinforcing.Count - 1].Intermediate
						? this.WallStructure.Reinforcing[this.WallStructure.Reinforcing.Count - 2].Lngth -
						  2 * Math.Abs(this.WallStructure.OFoS.Eccentricity)
						: this.WallStructure.Reinforcing[this.WallStructure.Reinforcing.Count - 1].Lngth -
						  2 * Math.Abs(this.WallStructure.OFoS.Eccentricity);
				}
				else
				{
					footingWidth = this.WallStructure.Reinforcing[this.WallStructure.Reinforcing.Count - 1].Lngth;
				}
			}
			else
			{
				footingWidth = this.WallStructure.Geometry.LpWidth;
			}

			// In gravity mode a concrete leveling pad adds its thickness to the width.
			if (GlobalVar.Gravity && this.WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
			{
				footingWidth = footingWidth + this.WallStructure.Geometry.LpThickness;
			}

			return footingWidth;
		}

		#endregion
		/// <summary>
		/// Create Bearing Factors
		/// </summary>
		public void CreateBearingFactors()
		{
			Results results = Routines.Routines.GetResultsData(this.WallStructure);
			// Phi of zero or below gives the fixed factors Nc = 5.7, Nq = 1, Ng = 0.
			if (this.WallStructure.FoundationSoil.Phi <= 0)
			{
				results.Nc = 5.7f;
				results.Nq = 1;
				results.Ng = 0;
			}
			else
			{
				// Nq = e^(π tanφ) × tan²(45° + φ/2); for φ = 0.5236 rad, Nq ≈ 6.134 × 3 ≈ 18.40,
				// Nc = 17.40 / 0.5774 ≈ 30.14, and Ng = 2 × 19.40 × 0.5774 ≈ 22.40. Nc and Ng are
				// stored as single precision.
				results.Nq = Math.Exp(Math.PI * Math.Tan(this.WallStructure.FoundationSoil.Phi)) *
				             Util.Square(Math.Tan(Math.PI / 4.0 + this.WallStructure.FoundationSoil.Phi / 2.0));

				results.Nc = Convert.ToSingle((results.Nq - 1.0) / Math.Tan(this.WallStructure.FoundationSoil.Phi));

				results.Ng = Convert.ToSingle(2.0 * (results.Nq + 1.0) * Math.Tan(this.WallStructure.FoundationSoil.Phi));
			}
		}
		/// <summary>
		/// Set Sliding Length
		/// </summary>
		public virtual void SetSlidingLength()
		{
			double seismicSlidingFs = 0;
			double trialLength;
			double staticSlidingFs;

			trialLength = this.WallStructure.ResultData.FreinLength; // set limit to initial reinforced length
			staticSlidingFs = -1;
			// A fixed reinforcement length skips the search and leaves FreinLength unchanged.
			if (this.WallStructure.Geometry.FixedLen > 0)
			{
				return;
			}


			// The -1 and 0 starting values of staticSlidingFs and seismicSlidingFs force at least
			// one pass.
			while (staticSlidingFs < this.WallStructure.IFoS.Sliding ||
			       (this.WallStructure.Seismic.SeismicOn && seismicSlidingFs < this.WallStructure.seisIFoS.Sliding))
			{
				// Each pass rebuilds reactions, weights, forces, lengths and sums for the trial
				// length in this order, since each step reads what the previous one stored.
				CalcReactions(0.0, trialLength);
				CalcWeights();
				CalcVerticals();
				CalcHorizontals();
				CalcLengths();
				CalcLengthsCenter();
				SumForces();
				CalcSliding();

				staticSlidingFs = Math.Min(this.WallStructure.OFoS.Sliding,this.WallStructure.OFoS.SlidingFndn);
				if (this.WallStructure.Seismic.SeismicOn)
				{
					seismicSlidingFs = this.WallStructure.seisOFoS.Sliding;
					if (staticSlidingFs < this.WallStructure.IFoS.Sliding ||
					    seismicSlidingFs < this.WallStructure.seisIFoS.Sliding)
					{
						// The length only grows while a required factor is unmet, so a passing
						// length is never lengthened further.
						trialLength += this.WallStructure.Geometry.Increment;
					}
					else
					{
						this.WallStructure.ResultData.FreinLength = trialLength;
					}
				}
				else
				{
					if (staticSlidingFs < this.WallStructure.IFoS.Sliding)
					{
						trialLength += this.WallStructure.Geometry.Increment;
					}
					else
					{
						this.WallStructure.ResultData.FreinLength = trialLength;
					}
				}

				// The search is capped at three times GradeTop.Y (e.g. 9 for 3). Past that, the
				// note flag is set and the loop ends keeping the trial length even if the factors
				// are still unmet.
				if (trialLength > 3 * this.WallStructure.GeoPts.GradeTop.Y)
				{
					if (!GlobalVar.NoteOnReinforcementLengths)
					{
						GlobalVar.NoteOnReinforcementLengths = true;
					}

					this.WallStructure.ResultData.FreinLength = trialLength;
					break;
				}
			}
			// The final trial length is stored whether the loop ended by passing or by reaching
			// the cap.
			this.WallStructure.ResultData.FreinLength = trialLength;
		}


		/// <summary>
		/// Set Overturning Length
		/// </summary>
		public virtual bool SetOverturningLength()
		{
			// A fixed length is reported as passing without computing overturning.
			if (this.Section.WallStructure.Geometry.FixedLen > 0)
			{
				return true;
			}

			double trialLength = this.WallStructure.ResultData.FreinLength;
			// Overturning is reset to 0 so the loop runs at least once.
			this.Section.WallStructure.OFoS.Overturning = 0;

			int i = 0;
			// The loop body runs at most 11 times; then the last trial length is kept, as the
			// sliding search keeps its, and the last factor decides the result.
			while (this.Section.WallStructure.OFoS.Overturning < this.Section.WallStructure.IFoS.Overturning)
			{
				// CalcOverturning reads the moment sums that CalcOverturningForces rebuilds for
				// the trial length.
				CalcOverturningForces(trialLength);
				CalcOverturning();

				if (this.Section.WallStructure.OFoS.Overturning <
				    this.Section.WallStructure.IFoS.Overturning)
				{
					trialLength += this.Section.WallStructure.Geometry.Increment;
				}
				else
				{
					this.WallStructure.ResultData.FreinLength = trialLength;
				}

				//count the iterations to prevent a never ending loop
				i++;
				if (i > 10)
				{
					this.WallStructure.ResultData.FreinLength = trialLength;
					break;
				}
			}

			return this.Section.WallStructure.OFoS.Overturning >= this.Section.WallStructure.IFoS.Overturning;
		}

		/// <summary>
		/// Calculate Overturning Forces
		/// </summary>
		/// <param name="trialLength"></param>
		private void CalcOverturningForces(double trialLength)
		{
			// The force chain matches the one in SetSlidingLength, then adds the edge and center
			// moments and their sums, which the overturning check needs.
			CalcReactions(0.0, trialLength);
			CalcWeights();
			CalcVerticals();
			CalcHorizontals();
			CalcLengths();
			CalcLengthsCenter();
			SumForces();
			CalcMoments();
			CalcMomentsCenter();
			SumMoments();
			SumMomentsCenter();
		}


		/// <summary>
		/// Works on the layer at Idx. The peak strength is taken from GetPeakConnection; for
		/// rupture-type connections it is replaced by Tult_M × CRcr, where CRcr = (peak / TLot) /
		/// ConnCreep. For example, 30 / 40 = 0.75, then 0.75 / 1.5 = 0.5, and 50 × 0.5 = 25.
		/// </summary>
		public virtual double GetConnection(double normal)
		{
			double peakStrength;
			peakStrength = GetPeakConnection(normal);

			this.WallStructure.Reinforcing[Idx].RFcncr = this.WallStructure.Reinforcing[Idx].ConnRec.ConnCreep;

			if (this.WallStructure.Reinforcing[Idx].ConnRec.RuptureConn)
			{
				this.WallStructure.Reinforcing[Idx].CRu = peakStrength;
				this.WallStructure.Reinforcing[Idx].CRru =
					this.WallStructure.Reinforcing[Idx].CRu / this.WallStructure.Reinforcing[Idx].ConnRec.TLot;
				this.WallStructure.Reinforcing[Idx].CRcr = this.WallStructure.Reinforcing[Idx].CRru /
				                                           this.WallStructure.Reinforcing[Idx].RFcncr;
			}

			if (this.WallStructure.Reinforcing[Idx].ConnRec.RuptureConn)
			{
				peakStrength = this.WallStructure.Reinforcing[Idx].Tult_M * this.WallStructure.Reinforcing[Idx].CRcr;
			}

			Routines.Routines.EQ(peakStrength, 0.0);

			// The final strength and the normal load used are both written back on the layer.
			this.Section.WallStructure.Reinforcing[Idx].Tultconn = peakStrength;                                                                   

			this.Section.WallStructure.Reinforcing[Idx].Normal = normal;
			if (!Routines.Routines.ReturnValueBaskets())
			{
				Routines.Routines.ReturnValueGeoWeb(); 
			}

			return peakStrength;
		}

		public double GetPeakConnection(double normal)
		{

			double peakStrength = 0;
			// The first layer counts as on a block layer when the first available block vendor
			// passes the CheckName test; every other layer is checked by position.
			if (Idx==0 && Routines.Routines.CheckName(GlobalVar.BlocksAvailable[0].Vendor.CompanyName, 2, "PC"))
			{
				this.Section.WallStructure.Reinforcing[Idx].IsOnBlockLayer = true;
			}
			else
			{
				this.Section.WallStructure.Reinforcing[Idx].IsOnBlockLayer = CheckIfOnBlockLayout(this.Section.WallStructure, this.Section.WallStructure.Reinforcing[Idx]);
			}

			// A layer that fails the vendor name test and is not on a block layer gets 0 strength.
			if (!Routines.Routines.CheckName(this.WallStructure.Reinforcing[Idx].Vendor.CompanyName, 0,8, "Tensar-R") 
			    && !this.Section.WallStructure.Reinforcing[Idx].IsOnBlockLayer)
			{
				return 0;
			}

			// A missing connection record returns −1.
			if (this.Section.WallStructure.Reinforcing[Idx].ConnRec == null)
			{
				return -1;
			}

			double slope;
			double intercept;
			// The connection line is piecewise: no break point means a single line; at or above
			// the break the second line applies. If the second line is all zero, a flat cap equal
			// to the first line's value at the break is used, e.g. 20 × 0.5 + 5 = 15.
			if (this.Section.WallStructure.Reinforcing[Idx].ConnRec.PeakBreak_M <= 0)
			{
				slope = this.Section.WallStructure.Reinforcing[Idx].ConnRec.PeakSlope1;
				intercept = this.Section.WallStructure.Reinforcing[Idx].ConnRec.PeakIntercept1_M;
			}
			else if (normal >= this.Section.WallStructure.Reinforcing[Idx].ConnRec.PeakBreak_M)
			{
				if (this.Section.WallStructure.Reinforcing[Idx].ConnRec.PeakIntercept2_M == 0 &&
				    this.Section.WallStructure.Reinforcing[Idx].ConnRec.PeakSlope2 == 0)
				{
					intercept = this.Section.WallStructure.Reinforcing[Idx].ConnRec.PeakBreak_M *
						Math.Tan(this.Section.WallStructure.Reinforcing[Idx].ConnRec.PeakSlope1) +
						this.Section.WallStructure.Reinforcing[Idx].ConnRec.PeakIntercept1_M;
					slope = 0;
				}
				else
				{
					slope = this.Section.WallStructure.Reinforcing[Idx].ConnRec.PeakSlope2;
					intercept = this.Section.WallStructure.Reinforcing[Idx].ConnRec.PeakIntercept2_M;
				}
			}
			else
			{
				slope = this.Section.WallStructure.Reinforcing[Idx].ConnRec.PeakSlope1;
				intercept = this.Section.WallStructure.Reinforcing[Idx].ConnRec.PeakIntercept1_M;
			}

			double requiredConnPeakFs = this.Section.WallStructure.IFoS.ConnPeak;
			// Basket and GeoWeb layers take their Ltds value instead of a line value.
			if (Routines.Routines.ReturnValueBaskets() || Routines.Routines.ReturnValueGeoWeb())
			{
				peakStrength = this.Section.WallStructure.Reinforcing[Idx].Ltds; //Return the breaking strenght if it is a geogrid basket or GeoWeb Basket.
			}
			else if (normal <= this.Section.WallStructure.Reinforcing[Idx].ConnRec.MaxNormal_M)
			{
				if (requiredConnPeakFs > 0)
				{
					peakStrength = normal * Math.Tan(slope) + intercept;
				}
				else
				{
					peakStrength = 10000;
				}
			}
			else
			{

				if (requiredConnPeakFs > 0)
				{
					peakStrength = this.Section.WallStructure.Reinforcing[Idx].ConnRec.MaxNormal_M * Math.Tan(slope) + intercept;
				}
				else
				{
					peakStrength = 10000;
				}
			}
			return peakStrength;
		}

		public bool CheckIfOnBlockLayout(WallStructure wallStructure, Reinforcing reinforcing)
		{
			bool IsOnBlockLayer= false;
			// The first row whose tilt-shifted block origin lies within ±3 in (converted to mm) of
			// the layer's origin Y marks the layer as on a block layer.
			foreach (var row in wallStructure.WallRows)
			{
				// The block origin moves back by depth × tan(tilt); e.g. depth 200 with tan 0.1
				// shifts it by 20.
				double tiltOffset = row.Depth_M * Math.Tan(wallStructure.Geometry.Tilt);
				double yMaxLimit = row.BlockOrigin.Y - tiltOffset + Util.in_mm(3);
				double yMinLimit = row.BlockOrigin.Y - tiltOffset - Util.in_mm(3);
				if (reinforcing.ReinOrigin.Y <= yMaxLimit)
				{
					if (reinforcing.ReinOrigin.Y >= yMinLimit)
					{
						IsOnBlockLayer = true;
						break;
					}

				}
			}

			return IsOnBlockLayer;
		}

	}
}
