using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Serialization;
using static AnalysisLibrary.Routines.Routines;

namespace AnalysisLibrary
{
	/// <summary>
	/// Summary description for EarthPressure.
	/// </summary>
	public class EarthPressure
	{

		private double fpat;
		private double fpat_rein;
		private double fpatSeismic;
		public static double FAlpha;
		/// <summary>
		/// CalcMaxPa appends every trial wedge it builds here; Copy empties the list.
		/// </summary>
		protected List<TrialWedge> Wedge = new();
		protected List<TrialWedge> SWedge = new();


		#region Properties

		public struct seismicpress
		{
			public double kae;
			public double angle;
		}

		/// <summary>
		/// One row per trial angle in CalcMaxPa, holding the values used to pick the governing
		/// wedge.
		/// </summary>
		public struct Pressure
		{
			public double angle;
			public double lngth;
			public double upper;
			public double ka;
			public double kae;
			public double pa;
			public double paw1;
			public double paw2;
			public double paw3;
			public double pae;
			public double pas;
			public double pas2;
			public double pasUniform;
			public double pasd;
			public double pasd2;
			public double pac;
			public double total;
			public double totalSeismic;
			public double Weight;
		}

		/// <summary>
		/// Section Associated with these Internal Earth Pressures
		/// </summary>
		public Section Section { get; set; }

		/// <summary>
		/// Common Pointer to the structure object
		/// </summary>
		public WallStructure WallStructure { get; set; }

		public double FBousq { get; set; }

		public double fpp;

		/// <summary>
		/// Is this zone the interior of the wall
		/// </summary>
		public bool FZoneInternal { get; set; }

		/// <summary>
		/// Rankine, Coulomb or Trial Wedge
		/// </summary>
		public string FCase { get; set; }

		/// <summary>
		/// Height from the section to the top of the external earth pressures
		/// </summary>
		public double FLocalHeight { get; set; }

		/// <summary>
		/// Effective Soil Friction Angle
		/// </summary>
		public double FPhi { get; set; }
		public double FFactoredPhi { get; set; }

		/// <summary>
		/// Effective Soil Cohesion
		/// </summary>
		public double FCoh { get; set; }

		/// <summary>
		/// Effective soil Cohesion for reinforcing
		/// </summary>
		public double FCoh_rein { get; set; }

		/// <summary>
		/// Effective Soil Specfic Weight
		/// </summary>
		public double FGamma { get; set; }

		//    This is a first draft at adding the ability to input a submerged Specific Weight
		//    of the backfill soil to allow the wall to support more hydrostatic pressure
		/// <summary>
		/// Effective Soil Specfic Weight for submerged conditons
		/// </summary>
		public double FGammaSub { get; set; }

		/// <summary>
		/// Effective Soil Specfic Weight for Water
		/// </summary>
		public double FGammaTW { get; set; }

		/// <summary>
		/// Angle of the wall face from the horizontal in radians
		/// </summary>
		public double FFaceAngle { get; set; }

		/// <summary>
		/// Angle of the reinforced soil slope from the horizontal in radians
		/// </summary>
		public double FSlopeAngle { get; set; }

		/// <summary>
		/// Friction Angle between the soil and the wall in radians
		/// </summary>
		public double FDelta { get; set; }

		/// <summary>
		/// angle of failure with respect to the horizontal
		/// </summary>
		public double FRho { get; set; }

		/// <summary>
		/// angle that is larger by 1 degree FRho
		/// </summary>
		public double FRho_rein { get; set; }

		/// <summary>
		/// Added to the External section to use the full depth at the reinforcing
		/// </summary>
		public double InternalDepth { get; set; }

		public double FRho_S { get; set; }

		/// <summary>
		/// Friction Angle of the soil the wall sits on
		/// </summary>
		public double FndnFRho { get; set; }

		/// <summary>
		/// Active pressure Coefficient for Concrete Based Method
		/// </summary>
		public double FKa { get; set; }

		/// <summary>
		/// critical active pressure coefficient
		/// </summary>
		public double FKa_rein { get; set; }

		/// <summary>
		/// Indicator that the trial wedge method is being used to calculate pressure coefficient
		/// </summary>
		public bool FKaTrialWedge { get; set; }

		/// <summary>
		/// Seismic Active Pressure Coefficent or Seismic Dynamic Active Pressure Coefficient for Concrete Based Method on the external
		/// </summary>
		public double FKa_seis { get; set; }

		/// <summary>
		/// Seismic Active Pressure Coefficent or Seismic Dynamic Active Pressure Coefficient for Concrete Based Method using the reinforcing
		/// </summary>
		public double FKa_seis_rein { get; set; }

		/// <summary>
		/// Active Pressure for the external earth pressures
		/// </summary>
		public double FPa { get; set; }

		/// <summary>
		/// live load surcharge for external earth pressure in long block
		/// </summary>
		public double FPqSL { get; set; }

		/// <summary>
		/// Live Load surcharge plus Dead Load surcharge for the external wall or where the reinforcing is not defined yet
		/// </summary>
		public double FPqLL { get; set; }

		/// <summary>
		/// first live load surcharge pressure
		/// </summary>
		public double FPqLL2 { get; set; }

		/// <summary>
		/// pressure from a uniform load
		/// </summary>
		public double FPaSUniform { get; set; }

		/// <summary>
		/// Dead Load surcharge on the external wall or where the reinforcing is not defined yet
		/// </summary>
		public double FPqDL { get; set; }

		/// <summary>
		/// second dead load surcharge pressure
		/// </summary>
		public double FPqDL2 { get; set; }

		/// <summary>
		/// adjustment to the external earth pressures
		/// </summary>
		public double FPaC { get; set; }

		/// <summary>
		/// external active earth pressures for the reinforcing
		/// </summary>
		public double FPa_rein { get; set; }

		/// <summary>
		/// critical live load surcharge for external earth pressure in long block
		/// </summary>
		public double FPqSL_rein { get; set; }

		/// <summary>
		/// critical live load surcharge at the reinforcing
		/// </summary>
		public double FPqLL_rein { get; set; }

		/// <summary>
		/// critical second live load surcharge at reinforcing
		/// </summary>
		public double FPqLL2_rein { get; set; }

		/// <summary>
		/// critical pressure from a uniform load
		/// </summary>
		public double FPaSUniform_rein { get; set; }

		/// <summary>
		/// critical dead load surcharge at reinforcing
		/// </summary>
		public double FPqDL_rein { get; set; }

		/// <summary>
		/// critcial second dead load surcharge at reinforcing
		/// </summary>
		public double FPqDL2_rein { get; set; }

		/// <summary>
		/// critical adjustment to the external earth pressure
		/// </summary>
		public double FPaC_rein { get; set; }

		/// <summary>
		/// Pressure exerted by the water above the leveling pad or below the wall
		/// </summary>
		public double FPaw1 { get; set; }

		/// <summary>
		/// pressure exerted by the water
		/// </summary>
		public double FPaw2 { get; set; }

		/// <summary>
		/// Pressure exerted by the saturated soil
		/// </summary>
		public double FPaw3 { get; set; }

		public double FPwd { get; set; }

		/// <summary>
		/// Pressure at head of wall
		/// </summary>
		public double FPwr { get; set; }

		/// <summary>
		/// Ratio of hydrostatic forces difference ru
		/// </summary>
		public double FRu { get; set; }

		/// <summary>
		/// Initial build up of water behind the wall
		/// </summary>
		public double FPaw1_rein { get; set; }

		/// <summary>
		/// pressure exerted by the water
		/// </summary>
		public double FPaw2_rein { get; set; }

		/// <summary>
		/// Pressure exerted by the saturated soil
		/// </summary>
		public double FPaw3_rein { get; set; }

		public double FPwd_rein { get; set; }

		/// <summary>
		/// Pressure at head of wall
		/// </summary>
		public double FPwr_rein { get; set; }

		/// <summary>
		/// Ratio of hydrostatic forces difference ru
		/// </summary>
		public double FRu_rein { get; set; }

		/// <summary>
		/// total external earth pressures
		/// </summary>
		public double FPaT
		{
			// A negative stored total reads back as 0 while the setter keeps the raw value.
			// Example: after setting -150 the getter returns 0.
			get
			{
				if (fpat < 0)
					return 0;
				return fpat;
			}
			set => fpat = value;
		}

		/// <summary>
		/// total external earth pressures including critical pressures reinforcing
		/// </summary>
		public double FPaT_rein
		{
			// Same clamp as FPaT.
			get
			{
				if (fpat_rein < 0)
					return 0;

				return fpat_rein;
			}
			set => fpat_rein = value;

		}

		/// <summary>
		/// to be combined with FP_ir for cases 3 and 4
		/// </summary>
		public double FPaTSeismic
		{
			// Same clamp as FPaT.
			get
			{
				if (fpatSeismic < 0)
					return 0;

				return fpatSeismic;
			}
			set => fpatSeismic = value;

		}

		/// <summary>
		/// Inertial Force of the wall
		/// </summary>
		public double FPir { get; set; }

		/// <summary>
		///  PIFace
		/// </summary>
		public double FPif { get; set; }

		/// <summary>
		///  PISurcharge
		/// </summary>
		public double FPis { get; set; }

		/// <summary>
		///  PIbackslope
		/// </summary>
		public double FPib { get; set; }

		/// <summary>
		///  PIdl
		/// </summary>
		public double FPidl { get; set; }

		/// <summary>
		///  PIdl2
		/// </summary>
		public double FPidl2 { get; set; }

		/// <summary>
		///  total P_ir = FPif + FPir + FPis + FPidl + FPidl2
		/// </summary>
		public double FP_ir { get; set; }

		/// <summary>
		/// Seismic Active Earth Pressures of the reinforced soil
		/// </summary>
		public double FKae { get; set; }
		public double FD_Kae { get; set; }

		public double FPae { get; set; }

		/// <summary>
		/// Lateral Passive Earth Pressure Coefficient
		/// </summary>
		public double FKp { get; set; }

		/// <summary>
		///  Passive Earth Pressure in the Foundation
		/// </summary>
		public double FPp { get; set; }

		/// <summary>
		///  Passive Earth Pressure at the bot of the base
		/// </summary>
		public double FPp1 { get; set; }

		/// <summary>
		///  Passive Earth At the end of the base if the leveling pad was tilted
		/// </summary>
		public double FPp2 { get; set; }

		/// <summary>
		/// depth at the back of the block
		/// </summary>
		public double FPdepth1 { get; set; }

		/// <summary>
		/// bottom of the base at the back of the wall
		/// </summary>
		public double FPdepth2 { get; set; }

		/// <summary>
		///  average depth of the difference of passive pressure at the base of the wall PDepth1 and PDepth2
		/// </summary>
		public double FPpDepth { get; set; }

		public double FPpassiveWall { get; set; }

		/// <summary>
		/// is the trial wedge from 0 - 90
		/// </summary>
		public double ResultAngle { get; set; }

		/// <summary>
		/// is the trial wedge going towards the face of the wall
		/// </summary>
		public bool FaashtoFace { get; set; }

		/// <summary>
		/// type of fill in the base
		/// </summary>
		public string FFillType { get; set; }

		public double FPhor { get; set; }

		/// <summary>
		/// horizontal pressure on the wall with rein
		/// </summary>
		public double FPhor_rein { get; set; }

		/// <summary>
		/// height of the embedded portion of the cross-secion
		/// </summary>
		public double DepthExternal { get; set; }

		/// <summary>
		/// weight of the soil above the reinforcing on the embedded part of the section
		/// </summary>
		public double Weight { get; set; }

		/// <summary>
		/// length of the shear friction plane above the reinforcing on the embedded part of the section
		/// </summary>
		public double Lngth { get; set; }

		/// <summary>
		/// Used to hold the external loads per the various
		/// Load Combination Groups
		/// </summary>
		public LoadFactors LoadFactors { get; set; }


		#endregion

		public EarthPressure() { }

		/// <summary>
		/// Constructor for earth Pressures
		/// </summary>
		/// <param name="section">Structure Section to Analyze</param>
		/// <param name="external">External(true) or Internal(false) Earth Pressures</param>
		public EarthPressure(Section section, bool external)
		{
			FZoneInternal = !external;
			Section = section;
			WallStructure = section.WallStructure;
		}

		/// <summary>
		/// Section stays null here. Anything reading Section needs it assigned first; CalcMaxPa
		/// assigns it.
		/// </summary>
		public EarthPressure(WallStructure wallStructure, bool external)
		{
			this.WallStructure = wallStructure;
			FPa = 0;
			FPqLL = 0;
			FPqLL2 = 0;
			FPqDL = 0;
			FPqDL2 = 0;
			FPaSUniform = 0;
			FPaC = 0;
			FPaT = 0;
			FPa_rein = 0;
			FPqLL_rein = 0;
			FPqLL2_rein = 0;
			FPqDL_rein = 0;
			FPqDL2_rein = 0;
			FPaSUniform_rein = 0;
			FPaC_rein = 0;
			FPaT_rein = 0;
			FPaw1 = 0;
			FPaw2 = 0;
			FPaw3 = 0;
			FPwr = 0;
			FPwd = 0;
			FRu = 0;
			FPhor = 0;
			FPaw1_rein = 0;
			FPaw2_rein = 0;
			FPaw3_rein = 0;
			FPwr_rein = 0;
			FPwd_rein = 0;
			FRu_rein = 0;
			FPhor_rein = 0;
			FZoneInternal = !external;
		}


		public EarthPressure(Section section, WallStructure wallStructure, bool external)
		{
			Section = section;
			this.WallStructure = wallStructure;
			FPa = 0;
			FPqLL = 0;
			FPqLL2 = 0;
			FPqDL = 0;
			FPqDL2 = 0;
			FPaSUniform = 0;
			FPaC = 0;
			FPaT = 0;
			FPaw1 = 0;
			FPaw2 = 0;
			FPaw3 = 0;
			FPwr = 0;
			FPwd = 0;
			FRu = 0;
			FPhor = 0;
			FZoneInternal = !external;
		}

		~EarthPressure()
		{ }

		/// <summary>
		/// Copies inputs and results from source, but not WallStructure, the _rein fields, FRho_S,
		/// FPidl or FPidl2. The wedge lists are emptied rather than copied.
		/// </summary>
		public virtual void Copy(EarthPressure source)
		{
			Section = source.Section;
			FZoneInternal = source.FZoneInternal;
			FCase = source.FCase;
			FPhi = source.FPhi;
			FFactoredPhi = source.FFactoredPhi;
			FCoh = source.FCoh;
			FGamma = source.FGamma;
			FGammaSub = source.FGammaSub;
			FFaceAngle = source.FFaceAngle;
			FSlopeAngle = source.FSlopeAngle;
			FDelta = source.FDelta;
			FRho = source.FRho;
			FndnFRho = source.FndnFRho;
			FKa = source.FKa;
			FKaTrialWedge = source.FKaTrialWedge;
			FKae = source.FKae;
			FPa = source.FPa;
			FPae = source.FPae;
			FPqLL = source.FPqLL;
			FPqLL2 = source.FPqLL2;
			FPaw1 = source.FPaw1;
			FPaw2 = source.FPaw2;
			FPaw3 = source.FPaw3;
			FPwd = source.FPwd;
			FPwr = source.FPwr;
			FRu = source.FRu;
			FBousq = source.FBousq;
			FPaSUniform = source.FPaSUniform;
			FPqDL = source.FPqDL;
			FPqDL2 = source.FPqDL2;
			FPaC = source.FPaC;
			FPaT = source.FPaT;
			this.FPaTSeismic = source.FPaTSeismic;
			FPir = source.FPir;
			FPif = source.FPif;
			FPis = source.FPis;
			FPib = source.FPib;
			FP_ir = source.FP_ir;
			FKae = source.FKae;
			FKa_seis = source.FKa_seis;
			FD_Kae = source.FD_Kae;
			FPae = source.FPae;
			FKp = source.FKp;
			FPp = source.FPp;
			FPp1 = source.FPp1;
			FPp2 = source.FPp2;
			FPdepth1 = source.FPdepth1;
			FPdepth2 = source.FPdepth2;
			FPpDepth = source.FPpDepth;
			ResultAngle = source.ResultAngle;
			FaashtoFace = source.FaashtoFace;
			FLocalHeight = source.FLocalHeight;
			FPhor = source.FPhor;
			if (Wedge == null)
				Wedge = new List<TrialWedge>();
			else
				Wedge.Clear();
			if (SWedge == null)
				SWedge = new List<TrialWedge>();
			else
				SWedge.Clear();
		}

		/// <summary>
		/// Stores pa in FPa and copies the failure angle, water and active values to the external
		/// earth pressure object, then rebuilds its total. Surcharges come from the leveling pad
		/// object when that calculation is on.
		/// </summary>
		public virtual void SetPaExternal(double pa)
		{
			FPa = pa;

			EarthPressure external_EP = GetEarthPressureExternal(WallStructure);

			external_EP.FRho = this.FRho;

			external_EP.FPaw1 = this.FPaw1;
			external_EP.FPaw2 = this.FPaw2;
			external_EP.FPaw3 = this.FPaw3;
			external_EP.FPwd = this.FPwd;
			external_EP.FPwr = this.FPwr;

			external_EP.FPa = this.FPa;
			external_EP.FPaC = this.FPaC;

			if (GetCalcLevelingPad(WallStructure))
			{
				external_EP.FPqLL = WallStructure.ExternalEP_lvlpad.FPqLL;
				external_EP.FPqLL2 = WallStructure.ExternalEP_lvlpad.FPqLL2;
				external_EP.FPqDL = WallStructure.ExternalEP_lvlpad.FPqDL;
				external_EP.FPqDL2 = WallStructure.ExternalEP_lvlpad.FPqDL2;

				external_EP.FPaSUniform = WallStructure.ExternalEP_lvlpad.FPaSUniform;
			}
			else
			{
				external_EP.FPqLL = WallStructure.ExternalEP.FPqLL;
				external_EP.FPqLL2 = WallStructure.ExternalEP.FPqLL2;
				external_EP.FPqDL = WallStructure.ExternalEP.FPqDL;
				external_EP.FPqDL2 = WallStructure.ExternalEP.FPqDL2;

				external_EP.FPaSUniform = WallStructure.ExternalEP.FPaSUniform;
			}


			// With water and a front water level above zero, the total uses the three water
			// components instead of FPa. Cohesion is subtracted in both forms.
			if (WallStructure.Geometry.Water && WallStructure.Geometry.ElevFront > 0)
			{
				external_EP.FPaT = external_EP.FPaw1 + external_EP.FPaw2 + external_EP.FPaw3 + external_EP.FPqLL + external_EP.FPqLL2
												+ external_EP.FPqDL + external_EP.FPqDL2 + external_EP.FPaSUniform - external_EP.FPaC;
			}
			else
			{
				external_EP.FPaT = external_EP.FPa + external_EP.FPqLL + external_EP.FPqLL2 + external_EP.FPqDL
													 + external_EP.FPqDL2 + external_EP.FPaSUniform - external_EP.FPaC;
			}

			external_EP.FKaTrialWedge = this.FKaTrialWedge;

			// seismic support
			if (WallStructure.Seismic.SeismicOn)
			{
				external_EP.FKae = this.FKae;
				external_EP.FPae = this.FPae;
				// Seismic thrust over the external design height with this instance's FGamma.
				// Example: gamma 120, height 12 and Kae 0.4 give 3456.
				external_EP.FPae = 0.5 * FGamma * Math.Pow(WallStructure.Geometry.DesignHtExt, 2) * this.FKae;
				external_EP.FPir = FPir;
				external_EP.FPif = FPif;
			}
		}

		/// <summary>
		/// Copies FKa and FRho to the internal companion object. With FullDepthTMax and the design
		/// height at full wall height, it also publishes rho, the slope intercept X and Ka in
		/// GlobalVar for CalcPaTrialWedge; otherwise it fills the _rein fields instead.
		/// </summary>
		public virtual void SetPaInternal(double pa)
		{
			GetEarthPressureInternal(WallStructure);
			// copy relevant data to the internal companion object, too
			if (GlobalVar.Preferences.FullDepthTMax && EQ(WallStructure.Geometry.DesignHt, WallStructure.Geometry.Ht))
			{
				WallStructure.InternalEP.FKa = FKa;
				WallStructure.InternalEP.FRho = FRho;
				GlobalVar.global_rho = WallStructure.InternalEP.FRho;
				GlobalVar.global_lf_p = FindSlopeIntercept(WallStructure, WallStructure.InternalEP.FRho, true).X;
				GlobalVar.global_local_Ka = WallStructure.InternalEP.FKa;
			}
			else
			{
				WallStructure.InternalEP.FKa = FKa;
				WallStructure.InternalEP.FRho = FRho;

				WallStructure.InternalEP.FKa_rein = FKa_rein;
				WallStructure.InternalEP.FRho_rein = FRho;
				FindSlopeIntercept(WallStructure, WallStructure.InternalEP.FRho, true);
			}
		}

		/// <summary>
		/// Coulomb active coefficient for this zone; it is stored in FKa and returned. Example:
		/// vertical face (beta 90 degrees), FPhi 30 degrees, FDelta 0 and level slope give
		/// sin^2(120) = 0.75 and root (1 + sqrt(0.5 * 0.5))^2 = 2.25, so FKa = 0.333.
		/// </summary>
		public virtual double CalcKa()
		{
			double beta = Math.PI / 2.0 + FFaceAngle;      // equals Alpha or pi minus the Face Angle
			double i;
			// Choose the backslope angle i. Outside the gravity case, the external zone treats the
			// backslope as level when the back reference point is at or past SlopeOff.X. That
			// point is the reinforcing end, the leveling pad, or the bottom back.
			if (GlobalVar.Gravity)
				i = WallStructure.Geometry.SlopeAngle;
			else if (GlobalVar.Preferences.UseEquivalentSlope)
			{
				if (FZoneInternal)
					i = WallStructure.Geometry.InternalEquivalentSlopeAngle;
				else if (WallStructure.Reinforcing.Count > 0)
					i = WallStructure.GeoPts.ReinEndBottom.X >= WallStructure.GeoPts.SlopeOff.X ? 0 : WallStructure.Geometry.ExternalEquivalentSlopeAngle;
				else
					i = WallStructure.GeoPts.BottomBackLvlPd.X >= WallStructure.GeoPts.SlopeOff.X ? 0 : WallStructure.Geometry.ExternalEquivalentSlopeAngle;
			}
			else if (WallStructure.Reinforcing.Count > 0)
				i = !FZoneInternal && WallStructure.GeoPts.ReinEndBottom.X >= WallStructure.GeoPts.SlopeOff.X ? 0 : WallStructure.Geometry.SlopeAngle;
			else
				i = !FZoneInternal && WallStructure.GeoPts.BottomBack.X >= WallStructure.GeoPts.SlopeOff.X ? 0 : WallStructure.Geometry.SlopeAngle;

			double numerator = Util.Square(Math.Sin(beta + FPhi));
			double denominator = Util.Square(Math.Sin(beta)) * Math.Sin(beta - FDelta);
			double root = Util.Square(1.0 + Math.Sqrt(Math.Sin(FPhi + FDelta)
											 * Math.Sin(FPhi - i)
											 / (Math.Sin(beta - FDelta)
												* Math.Sin(beta + i))));
			try
			{
				FKa = numerator / (denominator * root);
			}
			catch { }

			// Non-positive results become 0.001 so later square roots and divisions stay defined.
			if (FKa <= 0)
				FKa = 0.001f;
			return FKa;
		}

		/// <summary>
		/// Seismic coefficient using the inertia angle a_h = atan(kh / (1 - kv)). FPhi and FDelta
		/// come from the external earth pressure; face and slope come from this instance. Example:
		/// kh 0.1 and kv 0 give a_h = 5.7 degrees. The result is returned, not stored.
		/// </summary>
		public virtual double CalcKae(WallStructure wallStructure)
		{
			double kae = 0;
			double numerator, denominator;
			double phi = wallStructure.ExternalEP.FPhi;
			double delta = wallStructure.ExternalEP.FDelta;
			double beta = FFaceAngle;   // equals Alpha or pi minus the Face Angle
			double i = FSlopeAngle;
			double a_h = Math.Atan(wallStructure.Seismic.FKh_d / (1 - wallStructure.Seismic.FKvext));				// tan^-1  kh/(1 - kv)

			double root = Util.Square(1.0 + Math.Sqrt(Math.Sin(phi + delta) * Math.Sin(phi - a_h - i)
											   / (Math.Cos(delta + beta + a_h) *
												   Math.Cos(i - beta))));
			numerator = Util.Square(Math.Cos(phi - a_h - beta));

			denominator = Math.Cos(a_h) * Util.Square(Math.Cos(beta)) * Math.Cos(delta + beta + a_h);
			try
			{
				kae = numerator / (denominator * root);
			}
			catch { }

			// As in CalcKa, non-positive results become 0.001.
			if (kae <= 0)
				kae = 0.001f;
			return kae;
		}

		public virtual double CalcSoilArea()
		{
			double q, a, b, c, c1, beta1 = 0, area, effectiveHeight;
			EarthPressure externalEP = GetEarthPressureExternal(WallStructure);
			double rho;
			if (FZoneInternal)  // C or C'
			{
				rho = WallStructure.InternalEP.FRho;
				effectiveHeight = GetEffectiveHeight(WallStructure, Section.VertInterface);
			}
			else
			{
				rho = externalEP.FRho;
				effectiveHeight = GetEffectiveHeight(WallStructure, Section.VertInterface);
			}
			if (WallStructure.Geometry.SlopeAngle > 0)    // CALCULATE beta1
			{
				if (GlobalVar.Gravity)
					beta1 = Math.Atan((WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.BottomBack.Y) / (WallStructure.GeoPts.SlopeOff.X - WallStructure.GeoPts.BottomBack.X));
				else
					beta1 = Math.Atan((WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.ReinEndBottom.Y) / (WallStructure.GeoPts.SlopeOff.X - WallStructure.GeoPts.ReinEndBottom.X));
			}
			else
				beta1 = FFaceAngle;

			if (externalEP.FRho > beta1)
			{
				q = Math.PI / 2.0 - rho - FFaceAngle;
				c = rho - WallStructure.Geometry.SlopeAngle;
				c1 = Math.PI / 2.0 + FFaceAngle + WallStructure.Geometry.SlopeAngle;
				double r11 = effectiveHeight / Math.Cos(FFaceAngle);
				a = r11 * Math.Sin(c1) / Math.Sin(c);
				b = r11 * Math.Sin(q);
				area = .50 * a * b;
				if (area < 0)
					area = 0;
			}
			else
			{
				q = Math.PI / 2.0 - beta1 - FFaceAngle;
				c = beta1 - WallStructure.Geometry.SlopeAngle;
				c1 = Math.PI / 2.0 + FFaceAngle + WallStructure.Geometry.SlopeAngle;
				double r11 = effectiveHeight / Math.Cos(FFaceAngle);
				a = r11 * Math.Sin(c1) / Math.Sin(c);
				b = r11 * Math.Sin(q);
				double rn1 = 0.5 * a * b;
				if (rn1 < 0)
					rn1 = 0;
				q = beta1 - rho;
				a = (effectiveHeight + (WallStructure.GeoPts.SlopeOff.X - effectiveHeight * Math.Tan(FFaceAngle)) * Math.Tan(WallStructure.Geometry.SlopeAngle)) / Math.Sin(rho);
				b = (effectiveHeight + (WallStructure.GeoPts.SlopeOff.X - effectiveHeight * Math.Tan(FFaceAngle)) * Math.Tan(WallStructure.Geometry.SlopeAngle)) / Math.Sin(beta1) * Math.Sin(q);
				area = .50 * a * b + rn1;
				if (area < 0)
					area = 0;
			}

			return area;
		}

		/// <summary>
		/// Closed-form pressures for this zone. The surcharge results and FKaTrialWedge are reset
		/// first so values from an earlier trial-wedge pass do not carry over.
		/// </summary>
		public virtual void CalcPa(WallStructure wallStructure)
		{
			var eep = this;

			if (wallStructure.Seismic.SeismicOn)
			{
				if (eep.FZoneInternal)
				{
					eep.FKa = eep.CalcKa();
					eep.FKa_seis = eep.CalcKae(wallStructure);
				}
				else
				{
					eep.FKa = eep.CalcKa();
					eep.FKa_seis = eep.CalcKae(wallStructure);
				}
			}
			else
			{
			eep.FKa = eep.CalcKa();
			}
			eep.FKaTrialWedge = false;
			eep.FPqLL = 0;
			eep.FPqLL2 = 0;
			eep.FPqDL = 0;
			eep.FPqDL2 = 0;
			eep.FPaSUniform = 0;

			eep.FPhor = 0;

			// ruRatio stays 1 without water. With water it is the Ru ratio that scales FPa when
			// it is handed to SetPaExternal.
			double ruRatio = 1;

			// Calculate the angle of failure
			if (GlobalVar.Gravity)
				eep.FRho = eep.CalcFailurePlane(wallStructure, wallStructure.Geometry, false);
      		else
			{
				wallStructure.InternalEP.FRho = eep.CalcFailurePlane(wallStructure, wallStructure.Geometry, true);
                wallStructure.InternalEP.InternalDepth = wallStructure.Geometry.DesignHt; // emphasise the depth difference between external and internal
            }

			// Calculate Ru to adjust the earth pressure for the effects of water
			if (wallStructure.Geometry.Water)
			{
				if (eep.FZoneInternal)
					ruRatio = CalcRuRatio(wallStructure, CalcSoilArea(), wallStructure.InternalEP.FRho, wallStructure.InternalSoil.Gamma, wallStructure.InternalSoil.GammaSat, Section.VertInterface);
				else
				{
					if (GlobalVar.Gravity)
						ruRatio = CalcRuRatio(wallStructure, CalcSoilArea(), FRho, wallStructure.ExternalSoil.Gamma, wallStructure.ExternalSoil.GammaSat, Section.VertInterface);
					else
						ruRatio = CalcRuRatio(wallStructure, CalcSoilArea(), FRho, wallStructure.ExternalSoil.Gamma, wallStructure.ExternalSoil.GammaSat, Section.VertInterface);
				}
			}

			// FindSlopeIntercept reads DesignHtExt for the external zone, so it is set before
			// limit is computed. The external branch replaces it with this class's GetBackHeight
			// only after limit is fixed.
			wallStructure.Geometry.DesignHtExt = Routines.Routines.GetBackHeight(wallStructure, false);

			double liveOffset = wallStructure.GeoPts.LLOffset.X;
			double deadOffset = wallStructure.GeoPts.DLOffset.X;
			double live2Offset = wallStructure.GeoPts.LL2Offset.X;
			double dead2Offset = wallStructure.GeoPts.DL2Offset.X;

			double liveEndX = wallStructure.GeoPts.LLWidth.X;
			double live2EndX = wallStructure.GeoPts.LL2Width.X;
			double deadEndX = wallStructure.GeoPts.DLWidth.X;
			double dead2EndX = wallStructure.GeoPts.DL2Width.X;

			// limit is the X at which the failure plane meets the ground surface. A surcharge
			// starting at or beyond it adds nothing.
			double limit;
			if (GlobalVar.Gravity)
				limit = eep.FindSlopeIntercept(wallStructure, eep.FRho, false).X;
			else
			{
				limit = eep.FZoneInternal ? eep.FindSlopeIntercept(wallStructure, wallStructure.InternalEP.FRho, true).X : eep.FindSlopeIntercept(wallStructure, eep.FRho, false).X;
			}

			// Internal Earth pressure
			if (eep.FZoneInternal)
			{
				if (GlobalVar.Preferences.FullDepthTMax && GTE(wallStructure.Geometry.DesignHt, wallStructure.Geometry.Ht)) // fully back fill the reinforced volume
				{
					eep.FKa = eep.CalcKa();

					GlobalVar.global_rho = wallStructure.InternalEP.FRho;
					GlobalVar.global_lf_p = eep.FindSlopeIntercept(wallStructure, wallStructure.InternalEP.FRho, true).X;
					GlobalVar.global_local_Ka = eep.FKa;
					eep.FKaTrialWedge = false; // sure, its not trial wedge anymore.
				}
				else // backfill up to the reinforced volume height
				{
					eep.FKa = eep.CalcKa();
					limit = eep.FindSlopeIntercept(wallStructure, wallStructure.InternalEP.FRho, true).X;
				}

				eep.DepthExternal = eep.FLocalHeight;      // new holds the effect emb. ht of the sect.
				// Triangular active thrust 0.5 * gamma * H^2 * Ka. Example: gamma 120, H 10 and Ka
				// 0.333 give 1998.
				eep.FPa = 0.5 * eep.FGamma * Math.Pow(eep.FLocalHeight, 2) * eep.FKa;

				// Cohesion reduction c * sqrt(Ka) * H, subtracted when totals are formed. Example:
				// c 50, Ka 0.333 and H 10 give 288.5.
				eep.FPaC = eep.FCoh * Math.Sqrt(eep.FKa) * eep.FLocalHeight;

				// Uniform Load
				if (wallStructure.Geometry.UniformLoad > 0)
				{
					// A uniform load counts only when both live loads are zero, so it is never
					// added on top of a live load.
					if (wallStructure.Geometry.LiveLoad == 0 && wallStructure.Geometry.LiveLoad2 == 0)
						eep.FPaSUniform = wallStructure.Geometry.UniformLoad * eep.FKa * eep.FLocalHeight;
					else
						eep.FPaSUniform = 0;
				}

				// Live Loads & Dead Loads
				eep.FPqLL = eep.GetLiveLoad(wallStructure, GlobalVar.global_lf_p, eep.FKa);
				// The _rein surcharges use this section's limit instead of GlobalVar.global_lf_p.
				eep.FPqLL_rein = eep.GetLiveLoad(wallStructure, limit, eep.FKa);

				eep.FPqLL2 = eep.GetLiveLoad2(wallStructure, GlobalVar.global_lf_p, eep.FKa);
				eep.FPqLL2_rein = eep.GetLiveLoad2(wallStructure, limit, eep.FKa_rein);

				eep.FPqDL = eep.GetDeadLoad(wallStructure, eep.FKa, wallStructure.InternalEP.FRho, true);
				eep.FPqDL_rein = eep.GetDeadLoad(wallStructure, eep.FKa_rein, wallStructure.InternalEP.FRho, false);

				eep.FPqDL2 = eep.GetDead2Load(wallStructure, eep.FKa, wallStructure.InternalEP.FRho, true);
				eep.FPqDL2_rein = eep.GetDead2Load(wallStructure, eep.FKa_rein, wallStructure.InternalEP.FRho, false);

				// Calculated External Earth Pressure
				eep.FPa_rein = 0.5 * eep.FGamma * Math.Pow(eep.FLocalHeight, 2) * eep.FKa_rein;
				eep.FPaC_rein = eep.FCoh * Math.Sqrt(eep.FKa_rein) * eep.FLocalHeight;

				// Uniform Loads
				if (wallStructure.Geometry.UniformLoad > 0)
				{
					if (wallStructure.Geometry.LiveLoad == 0 && wallStructure.Geometry.LiveLoad2 == 0)
						eep.FPaSUniform_rein = wallStructure.Geometry.UniformLoad * eep.FKa_rein * eep.FLocalHeight;
					else
						eep.FPaSUniform_rein = 0;
				}
			}


			// External Earth Pressure
			else
			{
				// Calculate the Height of the wall from the reinforced volume depending on the external earth pressure method being used
				wallStructure.Geometry.DesignHtExt = eep.GetBackHeight(wallStructure);
				eep.DepthExternal = wallStructure.Geometry.DesignHtExt;

				// Water Pressures
				if (CheckForWaterAboveBase(wallStructure))
				{
					// GetWaterValues splits the active thrust into parts above and below the water
					// level.
					eep.GetWaterValues(wallStructure, eep.FKa, eep.FPa);
					eep.FPaC = eep.FCoh * Math.Sqrt(eep.FKa) * eep.FLocalHeight;

					// find the water up to the Water seepage plane
					if (wallStructure.Geometry.Water && wallStructure.GeoPts.W_ElevMSEBack.Y >= 0)
						eep.CalcHydrostaticPressure();
					if (wallStructure.Geometry.Water)
						eep.FPaT = eep.FPaw1 + eep.FPaw3 + eep.FPqLL + eep.FPqLL2 + eep.FPqDL + eep.FPqDL2 + eep.FPaSUniform + eep.FBousq - eep.FPaC + eep.FPwd + eep.FPwr;

					if (eep.FPaT <= 0)
						eep.FPaT = 0;
					if (eep.FPqLL < 0)
						eep.FPqLL = 0;
					if (eep.FPqDL < 0)
						eep.FPqDL = 0;
					if (eep.FPqDL2 < 0)
						eep.FPqDL2 = 0;
					if (eep.FPaT < 0)
						eep.FPaT = 0;
					// The Ru-scaled FPa goes to SetPaExternal, which rebuilds the total on the
					// external object.
					eep.SetPaExternal(ruRatio * eep.FPa);
				}
				
				else
				{
					//Calcluate External pressures
					eep.FPa = 0.5 * eep.FGamma * Math.Pow(wallStructure.Geometry.DesignHtExt, 2) * eep.FKa;
					eep.FPaC = eep.FCoh * Math.Sqrt(eep.FKa) * wallStructure.Geometry.DesignHtExt;
			
				}
				// Uniform Load
				if (wallStructure.Geometry.UniformLoad > 0)
				{
					if (wallStructure.Geometry.LiveLoad == 0 && wallStructure.Geometry.LiveLoad2 == 0)
						eep.FPaSUniform = wallStructure.Geometry.UniformLoad * eep.FKa * wallStructure.Geometry.DesignHtExt;
					else
						eep.FPaSUniform = 0;
				}

				// Live Loads
				if (GlobalVar.Gravity)
				{
					// When a live load uses Boussinesq, the strip formula is skipped for that
					// load.
					Boussinesq boussinesq = new(eep, Section, FZoneInternal, GlobalVar.Gravity);
					if (Section.VertInterface)
					{
						if (wallStructure.Geometry.LiveLoadBoussinesq)
							boussinesq.CalcBoussinesqLL1();
						else if (wallStructure.Geometry.LiveOffset < wallStructure.GeoPts.BottomBack.X && limit > wallStructure.Geometry.LiveOffset)
							eep.FPqLL = wallStructure.Geometry.LiveLoad * eep.FKa * wallStructure.Geometry.DesignHtExt;
					}
					else
					{
						if (wallStructure.Geometry.LiveLoadBoussinesq)
							boussinesq.CalcBoussinesqLL1();
						else if (wallStructure.Geometry.LiveOffset == 0.0 && (limit > wallStructure.Geometry.LiveOffset))
							eep.FPqLL = wallStructure.Geometry.LiveLoad * eep.FKa * wallStructure.Geometry.DesignHtExt;
						else if (limit > liveOffset)
						{
							// Only the part of the load between liveOffset and limit counts. Example:
							// q 250, liveOffset 2, limit 8, Ka 0.333 and H 10 give 250 * 6/8 * 0.333 *
							// 10 = 624.
							eep.FPqLL = wallStructure.Geometry.LiveLoad * (limit - liveOffset) / limit * eep.FKa * wallStructure.Geometry.DesignHtExt;
						}
					}

					if (Section.VertInterface)
					{
						if (wallStructure.Geometry.LiveLoad2Boussinesq)
							boussinesq.CalcBoussinesqLL2();
						else if (wallStructure.Geometry.LiveLoad2Offset < wallStructure.GeoPts.BottomBack.X && limit > wallStructure.Geometry.LiveLoad2Offset)
							eep.FPqLL2 = wallStructure.Geometry.LiveLoad2 * eep.FKa * wallStructure.Geometry.DesignHtExt;
					}

					else
					{
						if (wallStructure.Geometry.LiveLoad2Boussinesq)
							boussinesq.CalcBoussinesqLL2();
						else if (wallStructure.Geometry.LiveLoad2 > 0 && (limit > wallStructure.Geometry.LiveLoad2Offset))
							eep.FPqLL2 = wallStructure.Geometry.LiveLoad2 * eep.FKa * wallStructure.Geometry.DesignHtExt;

						else if (wallStructure.Geometry.LiveLoad2 > 0 && (limit > live2Offset))
						{
							eep.FPqLL2 = wallStructure.Geometry.LiveLoad2 * (limit - live2Offset) / limit * eep.FKa * wallStructure.Geometry.DesignHtExt;
						}
					}

					if (Section.VertInterface)
					{
						if (wallStructure.Geometry.DeadOffset < wallStructure.GeoPts.BottomBack.X && limit > wallStructure.Geometry.DeadOffset)
							eep.FPqDL = wallStructure.Geometry.DeadLoad * eep.FKa * wallStructure.Geometry.DesignHtExt;
					}

					else
					{
						if (wallStructure.Geometry.DeadLoad > 0 && wallStructure.Geometry.DeadOffset == 0.0 && limit > wallStructure.Geometry.DeadOffset)
							eep.FPqDL = wallStructure.Geometry.DeadLoad * eep.FKa * wallStructure.Geometry.DesignHtExt;
						else if (limit > deadOffset)
						{
							eep.FPqDL = wallStructure.Geometry.DeadLoad * (limit - deadOffset) / limit * eep.FKa * wallStructure.Geometry.DesignHtExt;
						}
					}

					if (Section.VertInterface)
					{
						if (wallStructure.Geometry.Dead2Offset < wallStructure.GeoPts.BottomBack.X && limit > wallStructure.Geometry.Dead2Offset)
							eep.FPqDL2 = wallStructure.Geometry.DeadLoad2 * eep.FKa * wallStructure.Geometry.DesignHtExt;
					}

					else
					{
						if (wallStructure.Geometry.Dead2Offset == 0.0 && limit > wallStructure.Geometry.Dead2Offset)
							eep.FPqDL2 = wallStructure.Geometry.DeadLoad2 * eep.FKa * wallStructure.Geometry.DesignHtExt;
						else if (limit > dead2Offset)
						{
							eep.FPqDL2 = wallStructure.Geometry.DeadLoad2 * (limit - dead2Offset) / limit * eep.FKa * wallStructure.Geometry.DesignHtExt;
						}
					}
					if (Section.VertInterface)
					{
						if (wallStructure.Geometry.UniformLoad < wallStructure.GeoPts.BottomBack.X && limit > wallStructure.Geometry.UniformLoad)
							eep.FPaSUniform = wallStructure.Geometry.UniformLoad * eep.FKa * wallStructure.Geometry.DesignHtExt;
					}
					else
					{
						if (wallStructure.Geometry.UniformLoad == 0 && limit > wallStructure.Geometry.UniformLoad)
							eep.FPaSUniform = wallStructure.Geometry.UniformLoad * eep.FKa * wallStructure.Geometry.DesignHtExt;
						else if (limit > deadOffset)
						{
							eep.FPaSUniform = wallStructure.Geometry.UniformLoad * (limit - deadOffset) / limit * eep.FKa * wallStructure.Geometry.DesignHtExt;
						}
					}
				}
				else
				{
					// Outside the gravity case the surcharge is measured from the top end of the
					// reinforcing (CalcReinEndTop.X), and liveEndX is an X coordinate. liveBeyondRein is the
					// part of the load beyond the reinforcing end. Example: reinforcing end 10,
					// liveEndX 14 and limit 18 give 4/8 = 0.5 of the full thrust.
					if (limit <= liveOffset)
					{
						eep.FPqLL = 0;       // Extended farther back to accomidate surcharge calcs
					}
					else if (liveOffset <= wallStructure.GeoPts.CalcReinEndTop.X && liveEndX > limit)
					{
						eep.FPqLL = wallStructure.Geometry.LiveLoad * eep.FKa * wallStructure.Geometry.DesignHtExt;
					}
					else
					{
						double liveBeyondRein = liveEndX - wallStructure.GeoPts.CalcReinEndTop.X;
						if (liveBeyondRein <= 0)
						{
							eep.FPqLL = 0;
						}
						else if (liveBeyondRein > limit - wallStructure.GeoPts.CalcReinEndTop.X)
						{
							eep.FPqLL = wallStructure.Geometry.LiveLoad * eep.FKa * wallStructure.Geometry.DesignHtExt;
						}
						else
						{
							eep.FPqLL = wallStructure.Geometry.LiveLoad * liveBeyondRein / (limit - wallStructure.GeoPts.CalcReinEndTop.X) * eep.FKa * wallStructure.Geometry.DesignHtExt;
						}
					}

					if (limit <= live2Offset)
						eep.FPqLL2 = 0;
					else if (live2Offset <= wallStructure.GeoPts.CalcReinEndTop.X && live2EndX > limit)
						eep.FPqLL2 = wallStructure.Geometry.LiveLoad2 * eep.FKa * wallStructure.Geometry.DesignHtExt;
					else
					{
						double liveBeyondRein = live2EndX - wallStructure.GeoPts.CalcReinEndTop.X;

						if (liveBeyondRein <= 0)
							eep.FPqLL2 = 0;
						else if (liveBeyondRein > limit - wallStructure.GeoPts.CalcReinEndTop.X)
							eep.FPqLL2 = wallStructure.Geometry.LiveLoad2 * eep.FKa * wallStructure.Geometry.DesignHtExt;
						else
							eep.FPqLL2 = wallStructure.Geometry.LiveLoad2 * liveBeyondRein / (limit - wallStructure.GeoPts.CalcReinEndTop.X) * eep.FKa * wallStructure.Geometry.DesignHtExt;
					}
				}

				// Dead Loads
				if (GlobalVar.Gravity)
				{
					if (Section.VertInterface)
					{
						if (wallStructure.Geometry.DeadOffset < wallStructure.GeoPts.BottomBack.X && limit > wallStructure.Geometry.DeadOffset)
							eep.FPqDL = wallStructure.Geometry.DeadLoad * eep.FKa * wallStructure.Geometry.DesignHtExt;
						if (wallStructure.Geometry.Dead2Offset < wallStructure.GeoPts.BottomBack.X && limit > wallStructure.Geometry.Dead2Offset)
							eep.FPqDL2 = wallStructure.Geometry.DeadLoad2 * eep.FKa * wallStructure.Geometry.DesignHtExt;
					}
					else
					{
						if (wallStructure.Geometry.DeadOffset == 0.0 && limit > wallStructure.Geometry.DeadOffset)
							eep.FPqDL = wallStructure.Geometry.DeadLoad * eep.FKa * wallStructure.Geometry.DesignHtExt;
						if (wallStructure.Geometry.Dead2Offset == 0.0 && limit > wallStructure.Geometry.Dead2Offset)
							eep.FPqDL2 = wallStructure.Geometry.DeadLoad2 * eep.FKa * wallStructure.Geometry.DesignHtExt;
					}
				}
				else
				{
					if (limit <= deadOffset)
						eep.FPqDL = 0;
					else if (deadOffset <= wallStructure.GeoPts.CalcReinEndTop.X
								&& deadEndX > limit)
						eep.FPqDL = wallStructure.Geometry.DeadLoad * eep.FKa * wallStructure.Geometry.DesignHtExt;
					else if (deadEndX > wallStructure.GeoPts.CalcReinEndTop.X)
					{
						double deadBeyondRein = deadEndX - wallStructure.GeoPts.CalcReinEndTop.X;

						if (deadBeyondRein > limit - wallStructure.GeoPts.CalcReinEndTop.X)
							eep.FPqDL = wallStructure.Geometry.DeadLoad * eep.FKa * wallStructure.Geometry.DesignHtExt;
						else
							eep.FPqDL = wallStructure.Geometry.DeadLoad * deadBeyondRein / (limit - wallStructure.GeoPts.CalcReinEndTop.X) * eep.FKa * wallStructure.Geometry.DesignHtExt;
					}

					if (limit <= dead2Offset)
						eep.FPqDL2 = 0;
					else if (dead2Offset <= wallStructure.GeoPts.CalcReinEndTop.X
							 && dead2EndX > limit)
						eep.FPqDL2 = wallStructure.Geometry.DeadLoad2 * eep.FKa * wallStructure.Geometry.DesignHtExt;
					else if (dead2EndX > wallStructure.GeoPts.CalcReinEndTop.X)
					{
						double deadBeyondRein = dead2EndX - wallStructure.GeoPts.CalcReinEndTop.X;

						if (deadBeyondRein > limit - wallStructure.GeoPts.CalcReinEndTop.X)
							eep.FPqDL2 = wallStructure.Geometry.DeadLoad2 * eep.FKa * wallStructure.Geometry.DesignHtExt;
						else
							eep.FPqDL2 = wallStructure.Geometry.DeadLoad2 * deadBeyondRein / (limit - wallStructure.GeoPts.CalcReinEndTop.X) * eep.FKa * wallStructure.Geometry.DesignHtExt;
					}
				}

				// Water Pressures
				if (wallStructure.Geometry.Water && wallStructure.GeoPts.W_ElevBack.Y >= 0)
					eep.CalcHydrostaticPressure();

				// Horizontal Load
				eep.FPhor = wallStructure.Geometry.HorizontalLoad;
				// The total is summed before the component clamps below, so a negative component
				// still lowers it. The clamps change only the values kept per component.
				eep.FPaT = eep.FPa + eep.FPqLL + eep.FPqLL2 + eep.FPqDL + eep.FPqDL2 + eep.FPaSUniform + eep.FBousq - eep.FPaC;

				if (eep.FPaT <= 0)
					eep.FPaT = 0;

				if (eep.FPa <= 0)
					eep.FPa = 0;

				if (eep.FPqLL < 0)
					eep.FPqLL = 0;

				if (eep.FPqDL < 0)
					eep.FPqDL = 0;

				if (eep.FPqDL2 < 0)
					eep.FPqDL2 = 0;

				if (eep.FPaT < 0)
					eep.FPaT = 0;
			}
		}

		/// <summary>
		/// Seismic coefficient for this zone from the given kh and the zone's own kv, stored in
		/// FKae. A negative term under the square root gives 0 instead of NaN, and the result is
		/// never negative.
		/// </summary>
		public virtual double CalcKae(double kh)
		{
			double root;
			double numerator, denominator;
			double beta = FFaceAngle;                        // equals Alpha
			double i = FSlopeAngle;
			double phi = FPhi;
			double delta = FDelta;
			double kv = WallStructure.Seismic.FKvext;
			if (FZoneInternal)
				kv = WallStructure.Seismic.FKvint;

			double a_h = Math.Atan(kh / (1 - kv));				// seismic angle
			// The face angle enters with the opposite sign from CalcKae(WallStructure).
			beta = -beta;

			numerator = Util.Square(Math.Cos(phi - a_h - beta));

			denominator = Math.Cos(a_h) * Util.Square(Math.Cos(beta)) * Math.Cos(delta + beta + a_h);

			if (Math.Sin(phi + delta) * Math.Sin(phi - a_h - i) / (Math.Cos(delta + beta + a_h) * Math.Cos(i - beta)) >= 0)
				root = Util.Square(1.0 + Math.Sqrt(Math.Sin(phi + delta) * Math.Sin(phi - a_h - i) / (Math.Cos(delta + beta + a_h) * Math.Cos(i - beta))));
			else
				root = 0;

			try
			{
				if (root == 0)
					FKae = 0;
				else
					FKae = numerator / (denominator * root);
			}
			catch { }

			if (FKae <= 0)
				FKae = 0;

			return FKae;

		}

		/// <summary>
		/// Recomputes pressures after a trial-wedge search. The internal zone depends on
		/// GlobalVar.global_rho, global_lf_p and global_local_Ka, so CalcMaxPa must have run first.
		/// </summary>
		public virtual void CalcPaTrialWedge(WallStructure wallStructure)
		{
			double ruRatio = 1;
			double limit = 0;

			wallStructure.InternalEP.InternalDepth = wallStructure.Geometry.DesignHt;

			// Calculate Ru to adjust the earth pressure for the effects of water
			if (wallStructure.Geometry.Water)
			{
				if (FZoneInternal)
					ruRatio = CalcRuRatio(wallStructure, CalcSoilArea(), wallStructure.InternalEP.FRho, wallStructure.InternalSoil.Gamma, wallStructure.InternalSoil.GammaSat, Section.VertInterface);
				else if (GlobalVar.Gravity)
					ruRatio = CalcRuRatio(wallStructure, CalcSoilArea(), FRho, wallStructure.ExternalSoil.Gamma, wallStructure.ExternalSoil.GammaSat, Section.VertInterface);
				else
					ruRatio = CalcRuRatio(wallStructure, CalcSoilArea(), FRho, wallStructure.ExternalSoil.Gamma, wallStructure.ExternalSoil.GammaSat, Section.VertInterface);
			}

			double liveOffset = wallStructure.GeoPts.LLOffset.X;
			double deadOffset = wallStructure.GeoPts.DLOffset.X;
			double live2Offset = wallStructure.GeoPts.LL2Offset.X;
			double dead2Offset = wallStructure.GeoPts.DL2Offset.X;

			double liveEndX = wallStructure.GeoPts.LLWidth.X;
			double live2EndX = wallStructure.GeoPts.LL2Width.X;
			double deadEndX = wallStructure.GeoPts.DLWidth.X;
			double dead2EndX = wallStructure.GeoPts.DL2Width.X;

			// Internal Earth pressure
			if (FZoneInternal)
			{
				if (GTE(wallStructure.Geometry.DesignHt, wallStructure.Geometry.Ht))
				{
					if (GlobalVar.Preferences.FullDepthTMax)
						limit = FindSlopeIntercept(wallStructure, GlobalVar.global_rho, true).X;
					else
						limit = FindSlopeIntercept(wallStructure, wallStructure.InternalEP.FRho, true).X;
				}
				else
				{
					limit = FindSlopeIntercept(wallStructure, wallStructure.InternalEP.FRho, true).X;
				}

				// Uses the coefficient published by the trial-wedge search in
				// GlobalVar.global_local_Ka, not this instance's FKa. Example: gamma 120, height 8
				// and Ka 0.30 give 0.5 * 120 * 64 * 0.30 = 1152.
				FPa = 0.5 * FGamma * Math.Pow(FLocalHeight, 2) * GlobalVar.global_local_Ka;
				FPaC = FCoh * Math.Sqrt(GlobalVar.global_local_Ka) * FLocalHeight;

				// Uniform Load
				if (wallStructure.Geometry.UniformLoad > 0)
				{
					if (wallStructure.Geometry.LiveLoad == 0 && wallStructure.Geometry.LiveLoad2 == 0)
						FPaSUniform = wallStructure.Geometry.UniformLoad * GlobalVar.global_local_Ka * FLocalHeight;
					else
						FPaSUniform = 0;
				}

				// Live Loads & Dead Loads
				FPqLL = GetLiveLoad(wallStructure, GlobalVar.global_lf_p, GlobalVar.global_local_Ka);
				FPqLL_rein = GetLiveLoad(wallStructure, limit, wallStructure.InternalEP.FKa);

				FPqLL2 = GetLiveLoad2(wallStructure, GlobalVar.global_lf_p, GlobalVar.global_local_Ka);
				FPqLL2_rein = GetLiveLoad2(wallStructure, limit, wallStructure.InternalEP.FKa);

				FPqDL = GetDeadLoad(wallStructure, GlobalVar.global_local_Ka, GlobalVar.global_rho, true);
				FPqDL_rein = GetDeadLoad(wallStructure, wallStructure.InternalEP.FKa, GlobalVar.global_rho, false);

				FPqDL2 = GetDead2Load(wallStructure, GlobalVar.global_local_Ka, GlobalVar.global_rho, true);
				FPqDL2_rein = GetDead2Load(wallStructure, wallStructure.InternalEP.FKa, GlobalVar.global_rho, false);

				// Calculated External Earth Pressure
				FPa_rein = 0.5 * FGamma * Math.Pow(FLocalHeight, 2) * FKa_rein;
				FPaC_rein = FCoh * Math.Sqrt(FKa_rein) * FLocalHeight;

				// Uniform Loads
				if (wallStructure.Geometry.UniformLoad > 0)
				{
					if (wallStructure.Geometry.LiveLoad == 0 && wallStructure.Geometry.LiveLoad2 == 0)
						FPaSUniform_rein = wallStructure.Geometry.UniformLoad * FKa_rein * FLocalHeight;
					else
						FPaSUniform_rein = 0;
				}
			}

			// External Earth Pressure
			else
			{
				wallStructure.Geometry.DesignHtExt = GetBackHeight(wallStructure);
				DepthExternal = wallStructure.Geometry.DesignHtExt;

				// Water Pressures
				if (CheckForWaterAboveBase(wallStructure))
				{
					GetWaterValues(wallStructure, FKa, FPa);
					FPaC = FCoh * Math.Sqrt(FKa) * FLocalHeight;

					if (wallStructure.Geometry.Water && wallStructure.GeoPts.W_ElevMSEBack.Y >= 0)
						CalcHydrostaticPressure();
					if (wallStructure.Geometry.Water)
						FPaT = FPaw1 + FPaw3 + FPqLL + FPqLL2 + FPqDL + FPqDL2 + FPaSUniform + FBousq - FPaC + FPwd + FPwr;

					if (FPaT <= 0)
						FPaT = 0;
					if (FPqLL < 0)
						FPqLL = 0;
					if (FPqDL < 0)
						FPqDL = 0;
					if (FPqDL2 < 0)
						FPqDL2 = 0;
					if (FPaT < 0)
						FPaT = 0;
					SetPaExternal(ruRatio * FPa);
				}
				else
				{
					FPa = 0.5 * FGamma * Math.Pow(wallStructure.Geometry.DesignHtExt, 2) * FKa;
					FPaC = FCoh * Math.Sqrt(FKa) * wallStructure.Geometry.DesignHtExt;
				}

				// Uniform Load
				if (wallStructure.Geometry.UniformLoad > 0)
				{
					if (wallStructure.Geometry.LiveLoad == 0 && wallStructure.Geometry.LiveLoad2 == 0)
						FPaSUniform = wallStructure.Geometry.UniformLoad * FKa * wallStructure.Geometry.DesignHtExt;
					else
						FPaSUniform = 0;
				}

				// Live Loads
				if (GlobalVar.Gravity)
				{
					Boussinesq boussinesq = new(this, Section, FZoneInternal, GlobalVar.Gravity);
					if (Section.VertInterface)
					{
						if (wallStructure.Geometry.LiveLoadBoussinesq)
							boussinesq.CalcBoussinesqLL1();
						else if (wallStructure.Geometry.LiveOffset < wallStructure.GeoPts.BottomBack.X && limit > wallStructure.Geometry.LiveOffset)
							FPqLL = wallStructure.Geometry.LiveLoad * FKa * wallStructure.Geometry.DesignHtExt;
					}
					else
					{
						if (wallStructure.Geometry.LiveLoadBoussinesq)
							boussinesq.CalcBoussinesqLL1();
						else if (wallStructure.Geometry.LiveOffset == 0.0 && limit > wallStructure.Geometry.LiveOffset)
							FPqLL = wallStructure.Geometry.LiveLoad * FKa * wallStructure.Geometry.DesignHtExt;
						else if (limit > liveOffset)
							FPqLL = wallStructure.Geometry.LiveLoad * (limit - liveOffset) / limit * FKa * wallStructure.Geometry.DesignHtExt;
					}

					if (Section.VertInterface)
					{
						if (wallStructure.Geometry.LiveLoad2Boussinesq)
							boussinesq.CalcBoussinesqLL2();
						else if (wallStructure.Geometry.LiveLoad2Offset < wallStructure.GeoPts.BottomBack.X && limit > wallStructure.Geometry.LiveLoad2Offset)
							FPqLL2 = wallStructure.Geometry.LiveLoad2 * FKa * wallStructure.Geometry.DesignHtExt;
					}
					else
					{
						if (wallStructure.Geometry.LiveLoad2Boussinesq)
							boussinesq.CalcBoussinesqLL2();
						else if (wallStructure.Geometry.LiveLoad2 > 0 && wallStructure.Geometry.LiveLoad2Offset == 0.0 && limit > wallStructure.Geometry.LiveLoad2Offset)
							FPqLL2 = wallStructure.Geometry.LiveLoad2 * FKa * wallStructure.Geometry.DesignHtExt;
						else if (wallStructure.Geometry.LiveLoad2 > 0 && limit > live2Offset)
							FPqLL2 = wallStructure.Geometry.LiveLoad2 * (limit - live2Offset) / limit * FKa * wallStructure.Geometry.DesignHtExt;
					}

					if (Section.VertInterface)
					{
						if (wallStructure.Geometry.DeadOffset < wallStructure.GeoPts.BottomBack.X && limit > wallStructure.Geometry.DeadOffset)
							FPqDL = wallStructure.Geometry.DeadLoad * FKa * wallStructure.Geometry.DesignHtExt;
					}
					else
					{
						if (wallStructure.Geometry.DeadLoad > 0 && wallStructure.Geometry.DeadOffset == 0.0 && limit > wallStructure.Geometry.DeadOffset)
							FPqDL = wallStructure.Geometry.DeadLoad * FKa * wallStructure.Geometry.DesignHtExt;
						else if (limit > deadOffset)
							FPqDL = wallStructure.Geometry.DeadLoad * (limit - deadOffset) / limit * FKa * wallStructure.Geometry.DesignHtExt;
					}

					if (Section.VertInterface)
					{
						if (wallStructure.Geometry.Dead2Offset < wallStructure.GeoPts.BottomBack.X && limit > wallStructure.Geometry.Dead2Offset)
							FPqDL2 = wallStructure.Geometry.DeadLoad2 * FKa * wallStructure.Geometry.DesignHtExt;
					}
					else
					{
						if (wallStructure.Geometry.Dead2Offset == 0.0 && limit > wallStructure.Geometry.Dead2Offset)
							FPqDL2 = wallStructure.Geometry.DeadLoad2 * FKa * wallStructure.Geometry.DesignHtExt;
						else if (limit > dead2Offset)
							FPqDL2 = wallStructure.Geometry.DeadLoad2 * (limit - dead2Offset) / limit * FKa * wallStructure.Geometry.DesignHtExt;
					}

					if (Section.VertInterface)
					{
						if (wallStructure.Geometry.UniformLoad < wallStructure.GeoPts.BottomBack.X && limit > wallStructure.Geometry.UniformLoad)
							FPaSUniform = wallStructure.Geometry.UniformLoad * FKa * wallStructure.Geometry.DesignHtExt;
					}
					else
					{
						if (wallStructure.Geometry.UniformLoad == 0 && limit > wallStructure.Geometry.UniformLoad)
							FPaSUniform = wallStructure.Geometry.UniformLoad * FKa * wallStructure.Geometry.DesignHtExt;
						else if (limit > deadOffset)
							FPaSUniform = wallStructure.Geometry.UniformLoad * (limit - deadOffset) / limit * FKa * wallStructure.Geometry.DesignHtExt;
					}
				}
				else
				{
					if (limit <= liveOffset)
						FPqLL = 0;
					else if (liveOffset <= wallStructure.GeoPts.CalcReinEndTop.X && liveEndX > limit)
						FPqLL = wallStructure.Geometry.LiveLoad * FKa * wallStructure.Geometry.DesignHtExt;
					else
					{
						double liveBeyondRein = liveEndX - wallStructure.GeoPts.CalcReinEndTop.X;
						if (liveBeyondRein <= 0)
							FPqLL = 0;
						else if (liveBeyondRein > limit - wallStructure.GeoPts.CalcReinEndTop.X)
							FPqLL = wallStructure.Geometry.LiveLoad * (limit - liveOffset) / (limit - wallStructure.GeoPts.CalcReinEndTop.X) * FKa * wallStructure.Geometry.DesignHtExt;
						else
							FPqLL = wallStructure.Geometry.LiveLoad * (liveEndX - liveOffset) / (limit - wallStructure.GeoPts.CalcReinEndTop.X) * FKa * wallStructure.Geometry.DesignHtExt;
					}

					if (limit <= live2Offset)
						FPqLL2 = 0;
					else if (live2Offset <= wallStructure.GeoPts.CalcReinEndTop.X && live2EndX > limit)
						FPqLL2 = wallStructure.Geometry.LiveLoad2 * FKa * wallStructure.Geometry.DesignHtExt;
					else
					{
						double liveBeyondRein = live2EndX - wallStructure.GeoPts.CalcReinEndTop.X;
						if (liveBeyondRein <= 0)
							FPqLL2 = 0;
						else if (liveBeyondRein > limit - wallStructure.GeoPts.CalcReinEndTop.X)
							FPqLL2 = wallStructure.Geometry.LiveLoad2 * (limit - live2Offset) / (limit - wallStructure.GeoPts.CalcReinEndTop.X) * FKa * wallStructure.Geometry.DesignHtExt;
						else
							FPqLL2 = wallStructure.Geometry.LiveLoad2 * (live2EndX - live2Offset) / (limit - wallStructure.GeoPts.CalcReinEndTop.X) * FKa * wallStructure.Geometry.DesignHtExt;
					}
				}

				// Dead Loads
				if (GlobalVar.Gravity)
				{
					if (Section.VertInterface)
					{
						if (wallStructure.Geometry.DeadOffset < wallStructure.GeoPts.BottomBack.X && limit > wallStructure.Geometry.DeadOffset)
							FPqDL = wallStructure.Geometry.DeadLoad * FKa * wallStructure.Geometry.DesignHtExt;
						if (wallStructure.Geometry.Dead2Offset < wallStructure.GeoPts.BottomBack.X && limit > wallStructure.Geometry.Dead2Offset)
							FPqDL2 = wallStructure.Geometry.DeadLoad2 * FKa * wallStructure.Geometry.DesignHtExt;
					}
					else
					{
						if (wallStructure.Geometry.DeadOffset == 0.0 && limit > wallStructure.Geometry.DeadOffset)
							FPqDL = wallStructure.Geometry.DeadLoad * FKa * wallStructure.Geometry.DesignHtExt;
						if (wallStructure.Geometry.Dead2Offset == 0.0 && limit > wallStructure.Geometry.Dead2Offset)
							FPqDL2 = wallStructure.Geometry.DeadLoad2 * FKa * wallStructure.Geometry.DesignHtExt;
					}
				}
				else
				{
					if (limit <= deadOffset)
						FPqDL = 0;
					else if (deadOffset <= wallStructure.GeoPts.CalcReinEndTop.X && deadEndX > limit)
						FPqDL = wallStructure.Geometry.DeadLoad * FKa * wallStructure.Geometry.DesignHtExt;
					else if (deadEndX > wallStructure.GeoPts.CalcReinEndTop.X)
					{
						if (deadEndX - wallStructure.GeoPts.CalcReinEndTop.X > limit - wallStructure.GeoPts.CalcReinEndTop.X)
							FPqDL = wallStructure.Geometry.DeadLoad * (limit - deadOffset) / (limit - wallStructure.GeoPts.CalcReinEndTop.X) * FKa * wallStructure.Geometry.DesignHtExt;
						else
							FPqDL = wallStructure.Geometry.DeadLoad * (deadEndX - wallStructure.GeoPts.CalcReinEndTop.X) / (limit - wallStructure.GeoPts.CalcReinEndTop.X) * FKa * wallStructure.Geometry.DesignHtExt;
					}

					if (limit <= dead2Offset)
						FPqDL2 = 0;
					else if (dead2Offset <= wallStructure.GeoPts.CalcReinEndTop.X && dead2EndX > limit)
						FPqDL2 = wallStructure.Geometry.DeadLoad2 * FKa * wallStructure.Geometry.DesignHtExt;
					else if (dead2EndX > wallStructure.GeoPts.CalcReinEndTop.X)
					{
						if (dead2EndX - wallStructure.GeoPts.CalcReinEndTop.X > limit - wallStructure.GeoPts.CalcReinEndTop.X)
							FPqDL2 = wallStructure.Geometry.DeadLoad2 * (limit - dead2Offset) / (limit - wallStructure.GeoPts.CalcReinEndTop.X) * FKa * wallStructure.Geometry.DesignHtExt;
						else
							FPqDL2 = wallStructure.Geometry.DeadLoad2 * (dead2EndX - wallStructure.GeoPts.CalcReinEndTop.X) / (limit - wallStructure.GeoPts.CalcReinEndTop.X) * FKa * wallStructure.Geometry.DesignHtExt;
					}
				}

				// Water Pressures
				if (wallStructure.Geometry.Water && wallStructure.GeoPts.W_ElevBack.Y >= 0)
					CalcHydrostaticPressure();

				// Horizontal Load
				FPhor = wallStructure.Geometry.HorizontalLoad;
				FPaT = FPa + FPqLL + FPqLL2 + FPqDL + FPqDL2 + FPaSUniform + FBousq - FPaC;

				if (FPaT <= 0)
					FPaT = 0;

				if (FPa <= 0)
					FPa = 0;

				if (FPqLL < 0)
					FPqLL = 0;

				if (FPqDL < 0)
					FPqDL = 0;

				if (FPqDL2 < 0)
					FPqDL2 = 0;

				if (FPaT < 0)
					FPaT = 0;
			}
		}

        /// <summary>
        /// It calculates specific earth pressure values for WallStructure object.
        /// </summary>
		public virtual void CalcMaxPa(Section section, WallStructure wallStructure)
		{
			Section = section;
			WallStructure = wallStructure;
			double targetAngle;
			double backHeight;       // sub height
			double inclinationAngle, step; // stepsize - highest point for the calc
			int numberOfWedges, idx; // counter

			Pressure[] pressures = new Pressure[200];
			TrialWedge trialWedge = null;
			int maxIdx;
			double maxPressure;

			if (!FZoneInternal)
			{
				bool trialAdded = false;
				if (wallStructure.Seismic.SeismicOn && GlobalVar.TrialWedgeExternalSeismic != null)
				{
					foreach (GlobalVar.TrialWedgePrintSeismic twpitem in GlobalVar.TrialWedgeExternalSeismic)
					{
						if (EQ(twpitem.YDistance, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y))
						{
							// The break right after Add is required. Continuing a foreach over a
							// List after it has been changed throws InvalidOperationException.
							GlobalVar.TrialWedgeExternalSeismic.Add(new GlobalVar.TrialWedgePrintSeismic("Seismic: ", "External ", wallStructure.GeoPts.BottomBack.X, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
							trialAdded = true;
							break;
						}
					}
					if (!trialAdded)
					{
						GlobalVar.TrialWedgeExternalSeismic.Add(new GlobalVar.TrialWedgePrintSeismic("Seismic: ", "External ", wallStructure.GeoPts.BottomBack.X, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
					}
				}
				else if (GlobalVar.TrialWedgeExternal != null)
				{
					foreach (GlobalVar.TrialWedgePrint twpitem in GlobalVar.TrialWedgeExternal)
					{
						if (GlobalVar.Gravity)
						{
							if (GlobalVar.CheckTopOfWall)
							{
								if (EQ(twpitem.YDistance, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y))
								{
									GlobalVar.TrialWedgeExternal.Add(new GlobalVar.TrialWedgePrint("Static: ", "External ", wallStructure.GeoPts.BottomBack.X, wallStructure.Geometry.DesignHt));
									trialAdded = true;
									break;
								}
							}
							else
							{
								if (EQ(twpitem.YDistance, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y))
								{
									GlobalVar.TrialWedgeExternal.Add(new GlobalVar.TrialWedgePrint("Static: ", "External ", wallStructure.GeoPts.BottomBack.X, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
									trialAdded = true;
									break;
								}
							}
						}
						else
						{
							GlobalVar.TrialWedgeExternal.Add(new GlobalVar.TrialWedgePrint("Static: ", "External ", wallStructure.GeoPts.CalcReinEndBottom.X, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
							trialAdded = true;
							break;
						}
					}
					if (!trialAdded)
					{
						if (GlobalVar.Gravity)
							GlobalVar.TrialWedgeExternal.Add(new GlobalVar.TrialWedgePrint("Static: ", "External ", wallStructure.GeoPts.BottomBack.X, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
						else
							GlobalVar.TrialWedgeExternal.Add(new GlobalVar.TrialWedgePrint("Static: ", "External ", wallStructure.GeoPts.CalcReinEndBottom.X, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
					}
				}
			}
			else
			{
				// If recording the internal trial fails, the trial-wedge writer is closed and its
				// text file removed before the exception is passed on, so no partial listing is
				// left behind.
				try
				{
					bool trialAdded = false;
		
					if (wallStructure.Seismic.SeismicOn && GlobalVar.TrialWedgeInternalSeismic != null)
					{
						foreach (GlobalVar.TrialWedgePrintSeismic twpitem in GlobalVar.TrialWedgeInternalSeismic)
						{
							if (EQ(twpitem.YDistance, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y))
							{
								GlobalVar.TrialWedgeInternalSeismic.Add(new GlobalVar.TrialWedgePrintSeismic("Seismic:_", "Internal ", wallStructure.GeoPts.BottomBack.X, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
								trialAdded = true;
								break;
							}
						}
						if (!trialAdded)
						{
							GlobalVar.TrialWedgeInternalSeismic.Add(new GlobalVar.TrialWedgePrintSeismic("Seismic:_", "Internal ", wallStructure.GeoPts.BottomBack.X, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));

						}
					}
					else
					{
						if (GlobalVar.TrialWedgeInternal != null && !wallStructure.TopDesignCheck) // Prevent duplicate trialwedge list adding in Top Design Check Mode
							GlobalVar.TrialWedgeInternal.Add(new GlobalVar.TrialWedgePrint("Static: ", "Internal ", wallStructure.GeoPts.BottomBack.X, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
					}
				}
				catch (Exception)
				{
					GlobalVar.sw.Close();
					GlobalVar.sw = null;
					if (File.Exists(GlobalVar.DefaultPath + "\\Trial Wedge.txt"))
						File.Delete(GlobalVar.DefaultPath + "\\Trial Wedge.txt");
					throw;
				}
			}

			// Define the increment
			FPa = 0.001f;
			FPqLL = 0;
			FPqLL2 = 0;
			FPqDL = 0;
			FPqDL2 = 0;

			// Determine Alpha
			double alpha;
			if (!GlobalVar.Gravity)
				alpha = WallStructure.Geometry.Alpha;
			else
			{
 				alpha = Math.PI / 2.0 + FFaceAngle;
				// Alpha must be > than Friction Angle angle delta
				if (checkConditions(alpha, FDelta))
					throw new Exception("Wall face angle cannot exceed the delta angle" + Environment.NewLine + "Increase than angle or Reduce the friction angle of the soil.");
			}

			// Define Minimum Target Angle & starting point
			step = Util.Radians(1);
			// The search starts one degree below pi minus alpha. For a vertical face (alpha 90
			// degrees) that is 89 degrees.
			targetAngle = Math.PI - alpha - step;

			// Define backheight
			if (GlobalVar.Gravity)
			{
				if (section.VertInterface)
				{
					// the wall has an interface which extends through the entire structure.
					backHeight = GetBackHeight(wallStructure);
				}
				else
				{
					backHeight = wallStructure.Geometry.DesignHt;
				}
			}
			else
			{
				backHeight = Routines.Routines.GetBackHeight(wallStructure, Section.VertInterface); //sub height
			}
			// FindSlopeIntercept reads DesignHtExt for the external zone, so this assignment must
			// come before the trial loop.
			wallStructure.Geometry.DesignHtExt = backHeight;

			inclinationAngle = targetAngle;
			if (Section.VertInterface)
				inclinationAngle = Util.Radians(89); //ff directs into the vertical interface which will yield a convergence error.

			if (inclinationAngle > Math.PI / 2.0)
				inclinationAngle = Util.Radians(89);//ff directs into the vertical interface which will yield a convergence error.

			// Iterate while reducing angle by 1 degree from PI - alpha down to Phi
			numberOfWedges = 0;

			// Rounding puts every trial on a whole degree. A start of 72.6 degrees becomes 73,
			// then 72, 71 and so on.
			targetAngle = Util.Radians(Math.Round(Util.Degrees(targetAngle))); // round to full degree

			// Each pass builds one trial wedge at targetAngle and saves its pressures, then lowers
			// the angle by one degree until it no longer exceeds FPhi. Example: alpha 90 degrees
			// and FPhi 30 degrees give trials at 89 down to 31 degrees, 59 wedges. With alpha not
			// negative, at most 180 whole-degree angles lie between 179 degrees and zero, so the
			// 200 slots always suffice.
			while (targetAngle > FPhi)
			{
				// calculate the slope angle of the failure plane
				FindSlopeIntercept(wallStructure, targetAngle, FZoneInternal);
				if (FZoneInternal)
				{
					// calculate the internal earth pressure
					trialWedge = new TrialWedge(this, Section, new PointF((float)GetBlockDepth(), (float)wallStructure.Geometry.Ht), targetAngle, numberOfWedges, false, false);
				}
				else
				{
					// calculate the external earth pressure
					if (GlobalVar.Gravity)
						trialWedge = new TrialWedge(this, Section, wallStructure.GeoPts.BottomBack, targetAngle, numberOfWedges, true, true);
					else
						trialWedge = new TrialWedge(this, Section, wallStructure.GeoPts.CalcReinEndBottom, targetAngle, numberOfWedges, true, false);
				}

				if (trialWedge == null)
				{
					targetAngle -= step;
					continue;
				}
				Wedge.Add(trialWedge);

				// Save Data to recalculate earth pressure coefficents
				pressures[numberOfWedges].lngth = 0.0; // the wedge method apparently does not compute the shear plane length for the pressure distribution
				pressures[numberOfWedges].upper = targetAngle;

				// These are the values on this instance once the wedge for targetAngle has been
				// built. They are copied into the array so the next trial cannot overwrite them.
				pressures[numberOfWedges].ka = FKa;
				pressures[numberOfWedges].pa = FPa;
				pressures[numberOfWedges].pae = FPae;
				pressures[numberOfWedges].pas = FPqLL;
				pressures[numberOfWedges].pas2 = FPqLL2;
				pressures[numberOfWedges].pasUniform = FPaSUniform;
				pressures[numberOfWedges].pasd = FPqDL;
				pressures[numberOfWedges].pasd2 = FPqDL2;
				pressures[numberOfWedges].pac = FPaC;
				pressures[numberOfWedges].Weight = Weight;
				if (FPaC < 0)
					pressures[numberOfWedges].pac = 0;

				// The ranking total leaves out cohesion (pac). Cohesion is subtracted only when
				// FPaT is rebuilt after the maximum is chosen. Example: pa 1800 plus surcharges
				// 400 ranks as 2200 whatever pac is.
				pressures[numberOfWedges].total = FPa + FPqLL + FPqLL2 + FPaSUniform + FPqDL + FPqDL2;
				if (pressures[numberOfWedges].total < 0)
				{
					pressures[numberOfWedges].total = 0;
				}
				if (wallStructure.Seismic.SeismicOn)
				{
					pressures[numberOfWedges].kae = FKae;
					pressures[numberOfWedges].pae = FPae;
					pressures[numberOfWedges].totalSeismic = FPae + FPqLL + FPqLL2 + FPaSUniform + FPqDL + FPqDL2;
					if (pressures[numberOfWedges].totalSeismic < 0)
					{
						pressures[numberOfWedges].totalSeismic = 0;
					}
				}

				// Angles of 0.001 rad or less are stored as exactly 0.
				if (targetAngle > 0.001)
					pressures[numberOfWedges].angle = targetAngle;
				else
					pressures[numberOfWedges].angle = 0;
				targetAngle -= step;
				numberOfWedges++;
			}

			// Pick the max pressure of them all

			// Initialize first wedge in sequence
			maxIdx = numberOfWedges - 1;
			maxPressure = 0.0;
			// Loop thought all wedges and pick the maximum
			FRho = targetAngle;
			// Ties go to the later, flatter wedge because the test is >=. Totals were clamped to
			// zero, so with two or more wedges one of indices 1 to maxIdx is always selected. With
			// fewer, nothing is selected and FRho keeps the angle at which the loop stopped, the
			// first one not above FPhi.
			for (idx = 1; idx <= maxIdx; idx++)
			{
				if (pressures[idx].total >= maxPressure)
				{
					maxPressure = pressures[idx].total;
					FPa = pressures[idx].pa;
					Weight = pressures[idx].Weight;
					DepthExternal = FLocalHeight; // it is the effective height of the backfill

					Boussinesq boussinesq = new(this, Section, FZoneInternal, GlobalVar.Gravity);
					// A live load that uses Boussinesq is recomputed for the chosen wedge instead
					// of being read from the saved row.
					if (!wallStructure.Geometry.LiveLoadBoussinesq)
						FPqLL = pressures[idx].pas;
					else if (wallStructure.Geometry.LiveLoadBoussinesq)
						boussinesq.CalcBoussinesqLL1();
					if (!wallStructure.Geometry.LiveLoad2Boussinesq)
						FPqLL2 = pressures[idx].pas2;
					else if (wallStructure.Geometry.LiveLoad2Boussinesq)
						boussinesq.CalcBoussinesqLL2();
					FPaSUniform = pressures[idx].pasUniform;
					FPqDL = pressures[idx].pasd;
					FPqDL2 = pressures[idx].pasd2;
					FPaC = pressures[idx].pac;
					FRho = pressures[idx].angle;
					if (wallStructure.Seismic.SeismicOn)
					{
						FRho_S = FRho;
					}
					FKa = pressures[idx].ka;
					FPaT = pressures[idx].total;
					if (wallStructure.Seismic.SeismicOn)
					{
						FKae = pressures[idx].kae;
						FPae = pressures[idx].pae;
						FPaTSeismic = pressures[idx].totalSeismic;
					}
				}
			}

			// Water pressures
			if (wallStructure.Geometry.Water && wallStructure.GeoPts.W_ElevBack.Y > 0)
				CalcHydrostaticPressure();

			// calculate water pressures and adjust FPa
			if (wallStructure.Geometry.Water && wallStructure.GeoPts.W_ElevBack.Y > 0)
			{
				GetWaterValues(wallStructure, FKa, FPa);
				FPaT = FPaw1 + FPaw2 + FPaw3 + FPqLL + FPqLL2 + FPqDL + FPqDL2 + FPaSUniform - FPaC + FPwd + FPwr;
			}
			else
			{
				FPaT = FPa + FPqLL + FPqLL2 + FPqDL + FPqDL2 + FPaSUniform - FPaC;
			}

			if (FPaT < 0)
				FPaT = 0;
			// A top design check always takes the external path, even for an internal zone.
			if (!FZoneInternal || wallStructure.TopDesignCheck)
			{
				SetPaExternal(FPa);
			}
			else
			{
				SetPaInternal(FPa);
			}

			if (wallStructure.Geometry.Water && wallStructure.GeoPts.W_ElevBack.Y > 0)
			{
				CalcHydrostaticPressure();
			}
			FKaTrialWedge = true;
		}

		public double GetDead2Load(WallStructure wallStructure, double ka, double fp_angle, bool global)
		{
			PointF offset1 = wallStructure.GeoPts.DL2Offset;
			double offsetWidth = wallStructure.GeoPts.DL2Width.X;
			double load = wallStructure.Geometry.DeadLoad2;
			int idx = FindReinforcingIndex(wallStructure, wallStructure.Geometry.DesignHt, wallStructure.Reinforcing);
			return GetDeadLoads(wallStructure, idx, offset1, offsetWidth, load, ka, fp_angle, global, "DL2");
		}

		public double GetDeadLoad(WallStructure wallStructure, double ka, double fp_angle, bool global)
		{
			PointF offset1 = wallStructure.GeoPts.DLOffset;
			double offsetWidth = wallStructure.GeoPts.DLWidth.X;
			double load = wallStructure.Geometry.DeadLoad;
			int idx = FindReinforcingIndex(wallStructure, wallStructure.Geometry.DesignHt, wallStructure.Reinforcing);
			return GetDeadLoads(wallStructure, idx, offset1, offsetWidth, load, ka, fp_angle, global, "DL");
		}

		public double GetLiveLoad2(WallStructure wallStructure, double lf_p, double ka)
		{
			double offset1 = wallStructure.GeoPts.LL2Offset.X;
			double offsetWidth = wallStructure.GeoPts.LL2Width.X;
			double load = wallStructure.Geometry.LiveLoad2;
			int idx = FindReinforcingIndex(wallStructure, wallStructure.Geometry.DesignHt, wallStructure.Reinforcing);
			return GetLiveLoads(wallStructure, idx, offset1, offsetWidth, load, lf_p, ka);
		}

		public double GetLiveLoad(WallStructure wallStructure, double lf_p, double ka)
		{
			double load = 0;
			int idx = 0;
			double offset1 = wallStructure.GeoPts.LLOffset.X;
			double offsetWidth = wallStructure.GeoPts.LLWidth.X;
			load = wallStructure.Geometry.LiveLoad;

			idx = FindReinforcingIndex(wallStructure, wallStructure.Geometry.DesignHt, wallStructure.Reinforcing);
			// A negative reinforcing index gives no live-load thrust.
			if (idx < 0)
			{
				return 0;
			}
			return GetLiveLoads(wallStructure, idx, offset1, offsetWidth, load, lf_p, ka);
		}

		/// <summary>
		/// Dead-load surcharge thrust for the internal zone. The external zone, no reinforcing, or
		/// a negative index give 0. A load reaching past the intercept counts fully when it starts
		/// at the back of the wall; otherwise it is prorated over the span from BottomBack to the
		/// intercept. Example: intercept 12, offset 4 and BottomBack 2 give (12 - 4)/(12 - 2) =
		/// 0.8.
		/// </summary>
		public double GetDeadLoads(WallStructure wallStructure, int idx, PointF offset1, double offsetWidth, double load, double ka, double fp_angle, bool global, string dlIndex)
		{
			double result = 0;
			if (wallStructure.Reinforcing.Count <= 0 || idx < 0)
				return 0;
			double crest = wallStructure.Reinforcing[idx].ReinOrigin.Y;
			Tuple<double, double> interceptPt;
			double intercept;
			interceptPt = FindFootingIntercept(wallStructure, idx, fp_angle, global, dlIndex);
			intercept = interceptPt.Item1;
			if (FZoneInternal)
			{
				if (offset1.Y < crest)
				{
					// load is above the reinforcing, result = 0
					return 0;
				}
				if (intercept <= offset1.X)
				{
					result = 0.0;
				}
				else
				{
					if (offsetWidth > intercept)
					{                // If width < than slope intercepts in the reinforcing reduce uniform surcharge
						if (offset1.X <= wallStructure.GeoPts.BottomBack.X)
						{
							result = load * ka * FLocalHeight;
						}
						else
						{
							result = ((intercept - offset1.X) / (intercept - wallStructure.GeoPts.BottomBack.X)) * load * ka * FLocalHeight;
						}
					}
					else
					{
						result = ((offsetWidth - offset1.X) / (intercept - wallStructure.GeoPts.BottomBack.X)) * load * ka * FLocalHeight;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// X at which the failure plane at fp_angle reaches the dead load's height, returned with
		/// that height. Not global: heights count from the top of the design section and the batter
		/// offset is added. Global: heights count from the base and the block depth is added.
		/// Example: load at 6, Ht - DesignHt 2 and fp_angle 60 degrees give 4 / 1.732 = 2.31 before
		/// the offset.
		/// </summary>
		private Tuple<double, double> FindFootingIntercept(WallStructure wallStructure, int idx, double fp_angle, bool global, string dlIndex)
		{
			double xOffset = 0;
			double run = 0;
			double loadHeight = 0;
			double fp_tan = Math.Tan(fp_angle);
			double crest = wallStructure.Reinforcing[idx].ReinOrigin.Y;
			double heightAboveSection = wallStructure.Geometry.Ht - wallStructure.Geometry.DesignHt;
			// Any index other than DL reads the second dead load.
			double offsetY = dlIndex == "DL" ? wallStructure.GeoPts.DLOffset.Y : wallStructure.GeoPts.DL2Offset.Y;
			if (!global)
			{
				xOffset = heightAboveSection * Math.Tan(wallStructure.Geometry.Batter);
				run = (offsetY - heightAboveSection) / fp_tan;
				loadHeight = offsetY - heightAboveSection;
			}
			else
			{
				run = offsetY / fp_tan;
				xOffset = GetBlockDepth();
				loadHeight = offsetY;
			}

			double result = run + xOffset;
			return new Tuple<double, double>(result, loadHeight);
		}
		/// <summary>
		/// Same proration as GetDeadLoads, but measured from GradeTop.X with the intercept X passed
		/// in, and only for the internal zone.
		/// </summary>
		public double GetLiveLoads(WallStructure wallStructure, int idx, double offset1, double offsetWidth, double load, double fpX, double ka)
		{

			double result = 0;
			double intercept = fpX;
			if (FZoneInternal)
			{
				if (intercept <= offset1)
				{
					result = 0;
				}
				else
				{
					if (offsetWidth > intercept)
					{// If width < than slope intercepts in the reinforcing reduce uniform surcharge
						if (offset1 <= wallStructure.GeoPts.GradeTop.X)
						{
							result = load * ka * FLocalHeight;
						}
						else
						{
							result = ((intercept - offset1) / (intercept - wallStructure.GeoPts.GradeTop.X)) * load * ka * FLocalHeight;
						}
					}
					else
					{
						result = ((offsetWidth - offset1) / (intercept - wallStructure.GeoPts.GradeTop.X)) * load * ka * FLocalHeight;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Backfill height acting on the pressure plane: the design height plus the backslope rise
		/// up to that plane. Example: slope tangent 0.5, reinforcing end 12 and toe 2 give a rise
		/// of 5, so 10 + 5 = 15.
		/// </summary>
		public virtual double GetBackHeight(WallStructure wallStructure)
		{
			double backHeight;
			if (!FZoneInternal) //external earth pressure
			{
				// Checking the top of the wall uses the design height alone, ignoring the slope.
				if (GlobalVar.CheckTopOfWall)
				{
					backHeight = wallStructure.Geometry.DesignHt;
				}
				else
				{
					if (Section.VertInterface)
					{
						if (wallStructure.Geometry.SlopeAngle == 0 || wallStructure.GeoPts.SlopeToe.X > wallStructure.GeoPts.BottomBack.X)
						{
							backHeight = wallStructure.Geometry.DesignHt;
						}
						else if (wallStructure.GeoPts.SlopeOff.X <= wallStructure.GeoPts.BottomBack.X)
						{
							backHeight = wallStructure.Geometry.DesignHt + wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.SlopeToe.Y;
						}
						else
						{
							//batter
							double rise = (wallStructure.GeoPts.BottomBack.X + wallStructure.Geometry.DesignHt * Math.Tan(wallStructure.Geometry.Batter) - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
							backHeight = wallStructure.Geometry.DesignHt + rise;
						}
					}
					else
					{
						// calculate the expected backheight for
						// concrete type failure plane approach
						// or overriding boundry conditions.
						// handles both forward and reverse batter and external and internal pressures
						if (wallStructure.Reinforcing.Count > 0)
						{
							double rise;
							if (wallStructure.GeoPts.SlopeOff.X <= wallStructure.GeoPts.CalcReinEndTop.X)
							{
								rise = wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.SlopeToe.Y;
							}
							else
							{
								rise = (wallStructure.GeoPts.CalcReinEndTop.X - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
							}
							backHeight = wallStructure.Geometry.DesignHt + rise;
						}
						else
						{
							backHeight = wallStructure.Geometry.DesignHt;
						}
					}
				}
			}
			else if (wallStructure.Geometry.SlopeAngle == 0 || wallStructure.GeoPts.SlopeToe.X > wallStructure.GeoPts.CalcReinEndBottom.X)
			{
				backHeight = wallStructure.Geometry.DesignHt;
			}
			else if (wallStructure.GeoPts.SlopeOff.X <= wallStructure.GeoPts.CalcReinEndBottom.X)
			{
				backHeight = wallStructure.Geometry.DesignHt + wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.SlopeToe.Y;
			}
			else
			{
				//batter
				double rise;
				if ((Section.DesignMethod & TDesignMethod.AASHTO_LRFD) != 0) // if an AASHTO LRFD design method
				{
					rise = (wallStructure.GeoPts.CalcReinEndBottom.X - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
				}
				else
				{
					rise = (wallStructure.GeoPts.CalcReinEndBottom.X + wallStructure.Geometry.DesignHt * Math.Tan(wallStructure.Geometry.Batter) - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
				}
				backHeight = wallStructure.Geometry.DesignHt + rise;
			}
			return backHeight;
		}

		/// <summary>
		/// Passive resistance on the embedded wall between FPdepth1 and FPdepth2, with Rankine Kp =
		/// tan^2(45 + phi/2) of the foundation soil. It is 0 when passive depth is off, or when
		/// neither passive resistance nor a leveling pad applies. Example: phi 30 gives Kp 3.0.
		/// </summary>
		public virtual double CalcPpWall(WallStructure wallStructure, bool levelingPad)
		{
			if (!GlobalVar.Preferences.PassiveDepth)
			{
				FPpassiveWall = 0;
				return FPpassiveWall;
			}

			if (GlobalVar.Preferences.PassiveResistance)
			{
				if (GlobalVar.Preferences.PassiveDepth)
				{
					FPdepth1 = GlobalVar.Preferences.DepthForPassive < wallStructure.Geometry.Embed ? GlobalVar.Preferences.DepthForPassive : wallStructure.Geometry.Embed;
				}
				else
				{
					FPdepth1 = wallStructure.Geometry.Embed;
				}
			}
			else if (!levelingPad)
			{
				FPpassiveWall = 0;
				return FPpassiveWall;
			}

			// Assume the wall is resting on native material
			FKp = Util.Square(Math.Tan(Math.PI / 4.0 + wallStructure.FoundationSoil.Phi / 2.0));

			// Depth of the pressures must NOT exceed the embedded depth
			// of the wall unless it is reinforced to a depth below the top of the base.
			// Solve for FPp1 the passive pressure at the top of the base
			FPp1 = Get_DensityOfFoundation(wallStructure, FPdepth1) * FPdepth1 * FKp;

			// Solve the for FPp2
			double offset = wallStructure.WallRows[wallStructure.WallRows.Count - 1].Length * Math.Tan(wallStructure.Geometry.Tilt);
			int baseIdx = GetBaseIndex(wallStructure);
			// FPdepth2 includes the drop across the bottom row from the tilt, length * tan(tilt).
			FPdepth2 = wallStructure.Geometry.Embed - wallStructure.WallRows[baseIdx].BlockOrigin.Y + offset;
			FPp2 = Get_DensityOfFoundation(wallStructure,FPdepth1) * FPdepth2 * FKp;

			// Solve for the average depth, actual used depth of the pressure on the wall
			FPpDepth = FPdepth2 - FPdepth1;
			// Average of top and bottom pressures times the depth between them, never negative.
			// Example: 360 and 1080 over 2 give 1440.
			FPpassiveWall = ((FPp1 + FPp2) / 2.0) * FPpDepth;
			if (FPpassiveWall < 0)
				FPpassiveWall = 0;
			return FPpassiveWall;
		}

		/// <summary>
		/// Passive resistance in front of the base. It is 0 without a concrete leveling pad unless
		/// sliding on the foundation is enabled.
		/// </summary>
		public virtual double CalcPp(WallStructure wallStructure)
		{
			if (wallStructure.LevelingPad != LevelingPdTypes.lpConcrete && !GlobalVar.Preferences.SlidingOnFoundation)// stops for panel precast based systems
				return 0;

			if (GlobalVar.Preferences.PassiveResistance)
			{
				double depth;
				double depth_top;

				// Without the leveling pad option, the pressure spans only the pad thickness,
				// starting at depth 0.
				if (!GlobalVar.Preferences.PassiveAtLevelingPad)
				{
					depth = 0;
					depth_top = wallStructure.Geometry.LpThickness;
				}
				else if (GlobalVar.Preferences.PassiveDepth &&
						 GlobalVar.Preferences.DepthForPassive >= 0)
				{
					if (GlobalVar.Preferences.DepthForPassive < wallStructure.Geometry.Embed)
					{
						depth = GlobalVar.Preferences.DepthForPassive;
						depth_top = wallStructure.Geometry.Embed + wallStructure.Geometry.LpThickness;
					}
					else
					{
						depth = wallStructure.Geometry.Embed;
						depth_top = wallStructure.Geometry.Embed + wallStructure.Geometry.LpThickness;
					}
				}
				else
				{
					depth = wallStructure.Geometry.Embed;
					depth_top = wallStructure.Geometry.Embed + wallStructure.Geometry.LpThickness;
				}

				// Assume the wall is resting on native material
				FKp = Util.Square(Math.Tan(Math.PI / 4.0 + wallStructure.FoundationSoil.Phi / 2.0));

				// Depth of the pressures must NOT exceed the embedded depth
				// of the wall unless it is reinforced to a depth below the top of the base.

				// Solve for FPp1 the passive pressure at the top of the base
				FPdepth1 = depth;
				FPp1 = Get_DensityOfFoundation(wallStructure,FPdepth1) * FPdepth1 * FKp;

				// Solve the for FPp2
				double offset = wallStructure.WallRows[wallStructure.WallRows.Count - 1].Length * Math.Tan(wallStructure.Geometry.Tilt);
				FPdepth2 = depth_top + offset;
				FPp2 = Get_DensityOfFoundation(wallStructure,FPdepth1) * FPdepth2 * FKp;

				// Solve for the average depth, actual used depth of the pressure on the wall
				FPpDepth = FPdepth2 - FPdepth1;
				FPp = ((FPp1 + FPp2) / 2.0) * FPpDepth;
			}
			else
			{
				FKp = 0;
			}

			return FPp;
		}

		/// <summary>
		/// Unit weight for passive pressure. It is the buoyant weight GammaSat - GammaWater when
		/// water is present and the front level is at or above zero, otherwise the dry weight.
		/// Example: 125 - 62.4 = 62.6.
		/// </summary>
		public virtual double Get_DensityOfFoundation(WallStructure wallStructure, double depth)
		{
			if (wallStructure == null)
				throw new Exception("Wall Structure is null");

			if (wallStructure.Geometry.Water)
			{
				if (wallStructure.GeoPts.W_ElevBack.Y >= 0 || wallStructure.GeoPts.W_ElevBack.Y >= 0) // WALLS UNDER WATER
				{
					double depthTW = wallStructure.Geometry.ElevFront;
					if (depthTW >= 0)
						return wallStructure.FoundationSoil.GammaSat - GlobalVar.GammaWater;
					else if (depth > wallStructure.Geometry.ElevFront)
						return wallStructure.FoundationSoil.Gamma;
					else
					{
						double unsaturated = (depth - depthTW) * wallStructure.FoundationSoil.Gamma;
						double saturated = depthTW * (wallStructure.FoundationSoil.GammaSat - GlobalVar.GammaWater);
						if (depth <= 0)
							return 0;
						else
							return (unsaturated + saturated) / depth;
					}
				}
			}
			return wallStructure.FoundationSoil.Gamma;
		}

		/// <summary>
		/// Closed-form critical failure angle FRho, measured from the horizontal, from FPhi,
		/// FDelta, FFaceAngle and the backslope. Example: FPhi 30 degrees, level backfill, FDelta 0
		/// and vertical face give tanSlope 0.577, cot 1.732, b 1.333 and c 1. Then FRho =
		/// atan(0.577) + 30 = 60 degrees, which is 45 + FPhi/2.
		/// </summary>
		public virtual double CalcFailurePlane(WallStructure wallStructure, Geometry geom, bool zinternal)
		{
			double A = 0;
			double b = 0;
			double c = 0;

			double slopeAngle;
			if (zinternal)
			{
				slopeAngle = geom.InternalEquivalentSlopeAngle;
			}
			else
			{
				slopeAngle = geom.SlopeAngle;
			}

			double tanSlope = Math.Tan(FPhi - slopeAngle);
			// A backslope steeper than FPhi would make tanSlope and b negative. Clamping to 0
			// keeps the square root real, and the plane then lies at FPhi.
			if (tanSlope < 0)
				tanSlope = 0;

			double tanDeltaFace = Math.Tan(FDelta - FFaceAngle);
			double cot_PhiFace = 1 / Math.Tan(FPhi + FFaceAngle);
			// When -FFaceAngle reaches FPhi, FPhi + FFaceAngle is zero or negative and its
			// cotangent is unusable, so the face angle is taken as zero.
			if (-FFaceAngle >= FPhi)
			{
				tanDeltaFace = Math.Tan(FDelta - 0);
				cot_PhiFace = 1 / Math.Tan(FPhi + 0);
			}

			A = -tanSlope;
			b = tanSlope * (tanSlope + cot_PhiFace) * (1 + tanDeltaFace * cot_PhiFace);
			c = 1 + tanDeltaFace * (tanSlope + cot_PhiFace);
			FRho = Math.Atan((A + Math.Sqrt(b)) / c) + FPhi;
			if (wallStructure.Seismic.SeismicOn == false)
				return FRho;

			// With seismic on, the same angle is also kept in FRho_S.
			FRho_S = FRho;
			return FRho_S;
		}

		public virtual double GetRho()
		{
			return FRho;
		}

		/// <summary>
		/// Splits the active thrust at the water level. FPaw1 is the dry triangle above, FPaw2 the
		/// rectangle from the dry overburden on the part below, and FPaw3 the submerged triangle
		/// with FGammaSub. Example: gamma 120, dry depth 4, height 10, Ka 0.333 and gamma sub 57.6
		/// give 320, 959 and 345. Nothing changes unless the mean of the front and MSE back levels
		/// is above zero.
		/// </summary>
		public void GetWaterValues(WallStructure wallStructure, double ka, double pa)
		{
			if (wallStructure.Geometry.Water && (wallStructure.GeoPts.W_ElevFront.Y + wallStructure.GeoPts.W_ElevMSEBack.Y) / 2 > 0)
			{
				double dryDepth;
				if (FZoneInternal)
				{
					dryDepth = wallStructure.Geometry.Ht - wallStructure.GeoPts.W_ElevBack.Y;
					// A section no deeper than the dry depth is treated as entirely dry.
					if (FLocalHeight <= dryDepth)
					{
						FPaw1 = 0.5 * FGamma * Math.Pow(FLocalHeight, 2) * ka;
						FPaw2 = 0;
						FPaw3 = 0;
					}
					else
					{
						FPaw1 = 0.5 * FGamma * Math.Pow(dryDepth, 2) * ka;
						FPaw2 = FGamma * dryDepth * ka * (wallStructure.Geometry.DesignHt - dryDepth);
						FPaw3 = 0.5 * FGammaSub * Math.Pow(wallStructure.Geometry.DesignHt - dryDepth, 2) * ka;
					}
				}
				else
				{
					// external earth pressure
					double emb = wallStructure.Geometry.DesignHtExt - wallStructure.Geometry.DesignHt;
					dryDepth = wallStructure.Geometry.Ht + emb - wallStructure.GeoPts.W_ElevBack.Y;
					if (FLocalHeight <= dryDepth)
					{
						FPaw1 = 0.5 * FGamma * Math.Pow(FLocalHeight, 2) * ka;
						FPaw2 = 0;
						FPaw3 = 0;
					}
					else
					{
						FPaw1 = 0.5 * FGamma * Math.Pow(dryDepth, 2) * ka;
						FPaw2 = FGamma * dryDepth * ka * (wallStructure.Geometry.DesignHtExt - dryDepth);
						FPaw3 = 0.5 * FGammaSub * Math.Pow(wallStructure.Geometry.DesignHtExt - dryDepth, 2) * ka;
					}
				}
				if (dryDepth < 0)
				{
					dryDepth = 0;
				}
			}
		}

		/// <summary>
		/// True rejects the geometry; CalcMaxPa then throws because alpha does not exceed the wall
		/// friction angle.
		/// </summary>
		public bool checkConditions(double alpha, double fDelta)
		{
			if (alpha <= FDelta)
				return true;
			else
				return false;
		}

		//back slope angle
		public virtual PointF FindSlopeIntercept(WallStructure structure, double rho, bool zoneInternal)
		{
			double tan_failurePlane = Math.Tan(rho);
			double tan_slopeDn;
			double effectiveHt = structure.Geometry.Ht;
			if (zoneInternal)
			{
				effectiveHt = structure.Geometry.DesignHt;
				tan_slopeDn = Math.Tan(structure.Geometry.SlopeAngle);
			}
			else
			{
				effectiveHt = structure.Geometry.DesignHtExt;
				tan_slopeDn = Math.Tan(structure.Geometry.SlopeAngle);
			}
			double height = structure.GeoPts.SlopeOff.Y - structure.GeoPts.SlopeToe.Y;
			double hzOffset; // as X increases it moves right
			if (zoneInternal)
			{
				hzOffset = structure.GeoPts.BottomBack.X;
			}
			else
			{
				if (GlobalVar.Gravity)
					hzOffset
						= structure.GeoPts.BottomBack.X;
				else
					hzOffset = structure.GeoPts.CalcReinEndBottom.X;
			}

			double run = effectiveHt / tan_failurePlane;
			float X, Y;
			// The plane reaches grade before the slope toe, passes beyond the crest, or cuts the
			// slope itself.
			if (tan_slopeDn >= 0)
			{
				if (effectiveHt / tan_failurePlane + hzOffset <= structure.GeoPts.SlopeToe.X)
				{
					// backslope OFF before intercepting the slope
					run = effectiveHt / tan_failurePlane;
					X = (float)(run + hzOffset);
					Y = structure.GeoPts.SlopeToe.Y;
				}
				else if ((height + effectiveHt) / tan_failurePlane + hzOffset >= structure.GeoPts.SlopeOff.X)
				{
					// failure plane extends beyond the grade;
					// intercepts outside the Grade offset;
					run = (height + effectiveHt) / tan_failurePlane;
					X = (float)(run + hzOffset);
					Y = structure.GeoPts.SlopeOff.Y;
				}
				else
				{
					// Normal slope == hz run from back of block
					if (structure.GeoPts.SlopeToe.X <= hzOffset)
					{
						// Slope starts before the back of the block
						// starting at toe intersecting with slopeOff
						X = (float)((effectiveHt + (hzOffset - structure.GeoPts.SlopeToe.X) * tan_slopeDn) / (tan_failurePlane - tan_slopeDn) + hzOffset);
					}
					else
					{
						//batter
						X = (float)((effectiveHt * (1 - Math.Tan(structure.Geometry.Batter) * tan_slopeDn) - (structure.GeoPts.SlopeToe.X - structure.GeoPts.GradeTop.X) * tan_slopeDn) / (tan_failurePlane - tan_slopeDn) + hzOffset);
					}
					if (X <= structure.GeoPts.SlopeToe.X)
					{
						Y = structure.GeoPts.SlopeToe.Y;
					}
					else
					{
						Y = (float)((X - structure.GeoPts.SlopeToe.X) * tan_slopeDn + structure.GeoPts.SlopeToe.Y);
					}
				}
			}
			else if (tan_slopeDn < 0)
			{
				if (effectiveHt / tan_failurePlane + hzOffset <= structure.GeoPts.SlopeToe.X)
				{
					// backslope OFF before intercepting the slope
					run = effectiveHt / tan_failurePlane;
					X = (float)(run + hzOffset);
					Y = structure.GeoPts.SlopeToe.Y;
				}
				else if ((height + effectiveHt) / tan_failurePlane + hzOffset >= structure.GeoPts.SlopeOff.X)
				{
					// failure plane extends beyond the grade;
					// intercepts outside the Grade offset;
					run = (height + effectiveHt) / tan_failurePlane;
					X = (float)(run + hzOffset);
					Y = (float)(structure.GeoPts.SlopeOff.Y - (X - structure.GeoPts.SlopeOff.X) * tan_slopeDn);
				}
				else
				{
					// Normal slope == hz run from back of block
					if (structure.GeoPts.SlopeToe.X <= hzOffset)
					{
						// Slope starts before the back of the block
						// starting at toe intersecting with slopeOff
						X = (float)((effectiveHt + (hzOffset - structure.GeoPts.SlopeToe.X) * tan_slopeDn) / (tan_failurePlane - tan_slopeDn) + hzOffset);
					}
					else
					{
						//batter
						double toeOffset = structure.GeoPts.SlopeToe.X - hzOffset;
						X = (float)((effectiveHt - toeOffset * tan_slopeDn) / (tan_failurePlane - tan_slopeDn) + hzOffset);
					}
					if (X <= structure.GeoPts.SlopeToe.X)
					{
						Y = structure.GeoPts.SlopeToe.Y;
					}
					else
					{
						Y = (float)((X - structure.GeoPts.SlopeToe.X) * tan_slopeDn + structure.GeoPts.SlopeToe.Y);
					}
				}
			}
			else
			{
				X = (float)(run + hzOffset);
				Y = structure.GeoPts.SlopeToe.Y;
			}

			return new PointF(X, Y);
		}

		/// <summary>
		/// Like FindSlopeIntercept, but always over DesignHt and for this instance's zone. A
		/// backslope tangent of exactly 0 takes the default branch at toe level.
		/// </summary>
		public virtual PointF FindGravelSlopeIntercept(WallStructure structure, double rho)
		{
			PointF FPLines = new PointF(0, 0);
			double tan_failurePlane = Math.Tan(rho);

			double slp_toe = structure.GeoPts.SlopeToe.X;
			double backX = structure.GeoPts.BottomBack.X;
			double tan_slopeDn = Math.Tan(structure.Geometry.SlopeAngle);
			double height = structure.GeoPts.SlopeOff.Y - structure.GeoPts.SlopeToe.Y;
			double hzOffset = 0;

			if (FZoneInternal)
			{
				hzOffset = structure.GeoPts.BottomBack.X;
			}
			else
			{
				if (GlobalVar.Gravity)
					hzOffset = structure.GeoPts.BottomBack.X + structure.InternalSoil.CrushedStoneOffset; // Needed because although the earth pressures are going to back of the backfill block, the failure plane does not extend back to that
				else
					hzOffset = structure.GeoPts.CalcReinEndBottom.X;
			}

			float X, Y;

			double run = structure.Geometry.DesignHt / tan_failurePlane;

			if (tan_slopeDn > 0)
			{
				if (structure.Geometry.DesignHt / tan_failurePlane + hzOffset <= structure.GeoPts.SlopeToe.X)
				{
					run = structure.Geometry.DesignHt / tan_failurePlane;
					X = (float)(run + hzOffset);
					Y = structure.GeoPts.SlopeToe.Y;
				}
				else if ((height + structure.Geometry.DesignHt) / tan_failurePlane + hzOffset >= structure.GeoPts.SlopeOff.X)
				{
					run = (height + structure.Geometry.DesignHt) / tan_failurePlane;
					X = (float)(run + hzOffset);
					Y = structure.GeoPts.SlopeOff.Y;
				}
				else
				{
					// Normal slope == hz run from back of block
					if (structure.GeoPts.SlopeToe.X <= hzOffset)
					{
						// Slope starts before the back of the block
						// starting at toe intersecting with slopeOff
						X = (float)((structure.Geometry.DesignHt + (hzOffset - structure.GeoPts.SlopeToe.X) * tan_slopeDn) / (tan_failurePlane - tan_slopeDn) + hzOffset);   //previous calc with top of wall instead of designHeight

					}
					else
					{
						// batter
						X = (float)((structure.Geometry.DesignHt * (1 - Math.Tan(structure.Geometry.Batter) * tan_slopeDn) - (structure.GeoPts.SlopeToe.X - structure.GeoPts.GradeTop.X) * tan_slopeDn) / (tan_failurePlane - tan_slopeDn) + hzOffset);
					}
					if (X <= structure.GeoPts.SlopeToe.X)
					{
						Y = structure.GeoPts.SlopeToe.Y;
					}
					else
					{
						Y = (float)((X - structure.GeoPts.SlopeToe.X) * tan_slopeDn + structure.GeoPts.SlopeToe.Y);
					}
				}


			}
			else if (tan_slopeDn < 0)
			{
				if (structure.Geometry.DesignHt / tan_failurePlane + hzOffset <= structure.GeoPts.SlopeToe.X)
				{
					run = structure.Geometry.DesignHt / tan_failurePlane;
					X = (float)(run + hzOffset);
					Y = structure.GeoPts.SlopeToe.Y;
				}
				else if ((height + structure.Geometry.DesignHt) / tan_failurePlane + hzOffset >= structure.GeoPts.SlopeOff.X)
				{
					run = (height + structure.Geometry.DesignHt) / tan_failurePlane;
					X = (float)(run + hzOffset);
					Y = (float)(structure.GeoPts.SlopeOff.Y - (X - structure.GeoPts.SlopeOff.X) * tan_slopeDn);
				}
				else
				{
					// Normal slope == hz run from back of block
					if (structure.GeoPts.SlopeToe.X <= hzOffset)
					{
						// Slope starts before the back of the block
						// starting at toe intersecting with slopeOff
						X = (float)((structure.Geometry.DesignHt + (hzOffset - structure.GeoPts.SlopeToe.X) * tan_slopeDn) / (tan_failurePlane - tan_slopeDn) + hzOffset);   //previous calc with top of wall instead of designHeight

					}
					else
					{
						//batter
						X = (float)((structure.Geometry.DesignHt * (Math.Tan(structure.Geometry.Batter) * tan_failurePlane - 1) + structure.Geometry.SlopeToeOffset * tan_failurePlane) / (tan_slopeDn - tan_failurePlane) + hzOffset);
					}
					if (X <= structure.GeoPts.SlopeToe.X)
					{
						Y = structure.GeoPts.SlopeToe.Y;
					}
					else
					{
						Y = (float)((X - structure.GeoPts.SlopeToe.X) * tan_slopeDn + structure.GeoPts.SlopeToe.Y);
					}
				}

			}
			else
			{
				//Default
				X = (float)(run + hzOffset);
				Y = structure.GeoPts.SlopeToe.Y;
			}

			return new PointF(X, Y);
		}

		/// <summary>
		/// Decides whether the trial-wedge search is needed for this zone and records the checked
		/// height in the GlobalVar lists. The answer is also left in GlobalVar.TrialWedge, which is
		/// reset here first.
		/// </summary>
		public virtual bool DoTrialWedge(bool fZoneInternal)
		{
			// With the equivalent-slope option the internal zone always uses the closed form, and
			// GlobalVar.TrialWedge is left untouched.
			if (fZoneInternal && GlobalVar.Preferences.UseEquivalentSlope)
				return false;

			GlobalVar.TrialWedge = false;

			double a_h;
			bool extensionRowAlreadyListed = false;  // set once a row height is found already listed in TWRow
			if (WallStructure.Seismic.SeismicOn) // Force trial wedge when Seismic is checked
			{
				// When FPhi - a_h - slope is zero or negative, the seismic closed form has no real
				// root, so the search is forced.
				a_h = Math.Atan(WallStructure.Seismic.FKhext / (1 - WallStructure.Seismic.FKvext));

				if (WallStructure.ExternalEP.FPhi - a_h - WallStructure.ExternalEP.FSlopeAngle <= 0)
					GlobalVar.TrialWedge = true;
			}
			// A negative backslope returns false here, before the water check.
			if (WallStructure.Geometry.SlopeAngle < 0)    //if Backwards slope calculations are not that meaningful
				return false;

			if (CheckForWaterAboveBase(WallStructure))
				GlobalVar.TrialWedge = true;
			// Trial Wedge Extension
			if (Section.TrialWedge)
			{
				extensionRowAlreadyListed = false;
				if (WallStructure.Reinforcing.Count <= 0)
					return true;
				if (GlobalVar.trialWedgeExt.TWRow.Count == 0)
				{
					GlobalVar.trialWedgeExt.trialWedge.Add(true);
					GlobalVar.trialWedgeExt.TWRow.Add((WallStructure.Geometry.Ht -
								WallStructure.Reinforcing[WallStructure.Reinforcing.Count - 1].ReinOrigin.Y).ToString(CultureInfo.InvariantCulture));
				}
				else
				{
					for (int k = WallStructure.Reinforcing.Count - 1; k >= 0; k--)
					{
						if (Math.Abs(Math.Abs(WallStructure.Geometry.Ht - WallStructure.Reinforcing[k].ReinOrigin.Y) - WallStructure.Geometry.DesignHt) < GlobalVar.Tolerance)
						{
							foreach (string item in GlobalVar.trialWedgeExt.TWRow)
							{
								if ((WallStructure.Geometry.Ht - WallStructure.Reinforcing[k].ReinOrigin.Y).ToString("F2") == item)
								{
									extensionRowAlreadyListed = true;
								}
							}
							if (!extensionRowAlreadyListed)
							{
								GlobalVar.trialWedgeExt.trialWedge.Add(true);
								GlobalVar.trialWedgeExt.TWRow.Add((WallStructure.Geometry.Ht - WallStructure.Reinforcing[k].ReinOrigin.Y).ToString("F2"));
							}
						}
					}
				}
				return true;
			}
			if (fZoneInternal)
			{
				if (IsAASHTOMethod(Section) && !GlobalVar.Preferences.TrialWedge && !GlobalVar.Preferences.TrialWedge)
				{
					GlobalVar.TrialWedge = false;
					return false;
				}
				// slope is on the internal portition
				if (WallStructure.Geometry.SlopeAngle > 0 && !GlobalVar.TrialWedge)        // if SlopeToe.x > GradeTop.x then trial wedge will kick in under back slope condition
				{
					if (WallStructure.GeoPts.SlopeToe.X > WallStructure.GeoPts.GradeTop.X
							//if the external back slope extends beyond 3 times the block height.
							|| WallStructure.GeoPts.SlopeOff.X < 3 * WallStructure.Geometry.Ht)
					{
						GlobalVar.TrialWedge = true;
					}
					if (WallStructure.Geometry.SlopeAngle > WallStructure.ExternalSoil.Phi
							|| WallStructure.GeoPts.SlopeOff.X < 3 * WallStructure.Geometry.Ht)
					{
						if (!GlobalVar.TrialWedge)
							GlobalVar.TrialWedge = true;
					}
					// Seismic internal check
					if (WallStructure.Seismic.SeismicOn)
					{
						double a_hInt = Math.Atan(WallStructure.Seismic.FKhint / (1 - WallStructure.Seismic.FKvint));

						if (WallStructure.ExternalSoil.Phi - WallStructure.Geometry.SlopeAngle - a_hInt < 0 && !GlobalVar.TrialWedge)
							GlobalVar.TrialWedge = true;
					}
				}

				if (!WallStructure.Geometry.LiveLoadBoussinesq && !WallStructure.Geometry.LiveLoad2Boussinesq)
				{
					// A surcharge that starts behind the grade top or ends within 2 wall heights
					// forces the search. These tests are skipped when either live load uses
					// Boussinesq.
					if (WallStructure.Geometry.LiveLoad > 0 && !GlobalVar.TrialWedge)
					{
						// check FindSlopeIntercept
						if (WallStructure.GeoPts.LLOffset.X > WallStructure.GeoPts.GradeTop.X
							|| WallStructure.GeoPts.LLOffset.X + WallStructure.GeoPts.LLWidth.X < 2 * WallStructure.Geometry.Ht)
						{
							GlobalVar.TrialWedge = true;
						}
					}
					if (WallStructure.Geometry.LiveLoad2 > 0 && !GlobalVar.TrialWedge)
					{
						// check FindSlopeIntercept -> if too extreme, define trial wedge
						if (WallStructure.GeoPts.LL2Offset.X > WallStructure.GeoPts.GradeTop.X
							|| WallStructure.GeoPts.LL2Offset.X + WallStructure.GeoPts.LL2Width.X < 2 * WallStructure.Geometry.Ht)
						{
							GlobalVar.TrialWedge = true;
						}
					}
					if (WallStructure.Geometry.DeadLoad > 0 && !GlobalVar.TrialWedge)
					{
						// check FindSlopeIntercept -> if too extreme, define trial wedge
						if (WallStructure.GeoPts.DLOffset.X > WallStructure.GeoPts.GradeTop.X
							|| WallStructure.GeoPts.DLOffset.X + WallStructure.GeoPts.DLWidth.X < 2 * WallStructure.Geometry.Ht)
						{
							GlobalVar.TrialWedge = true;
						}
					}
				}
			}
			else
			{
				if (Math.Abs(WallStructure.Geometry.SlopeAngle) > 0)
				{
					if (GlobalVar.Gravity)
					{
						// Gravity triggers are a crest beyond the grade top but within 3
						// FLocalHeight, a slope toe behind the grade top, or a slope steeper than
						// the external FPhi.
						if (WallStructure.GeoPts.SlopeOff.X > WallStructure.GeoPts.GradeTop.X && WallStructure.GeoPts.SlopeOff.X < 3 * FLocalHeight
						|| WallStructure.GeoPts.SlopeToe.X > WallStructure.GeoPts.GradeTop.X)
						{
							GlobalVar.TrialWedge = true;
						}
						// avoids inaccurate trial wedge when back slope angle is larger than fi
						if (WallStructure.Geometry.SlopeAngle > WallStructure.ExternalSoil.Phi)
						{
							GlobalVar.TrialWedge = true;
						}
					}
					else
					{
						// Distances are measured from the back of the reinforcing. The crest
						// counts as near when it lies within 3 * GradeTop.Y beyond it.
						if ((WallStructure.GeoPts.SlopeOff.X > WallStructure.GeoPts.ReinEndBottom.X
							 && WallStructure.GeoPts.SlopeOff.X < 3 * WallStructure.GeoPts.GradeTop.Y + WallStructure.GeoPts.ReinEndBottom.X)
							 || WallStructure.GeoPts.SlopeToe.X > WallStructure.GeoPts.ReinEndBottom.X)
						{
							GlobalVar.TrialWedge = true;
						}
						if (!fZoneInternal)
						{
							if (WallStructure.GeoPts.SlopeOff.X >= WallStructure.GeoPts.ReinEndBottom.X && WallStructure.Geometry.SlopeAngle > WallStructure.ExternalSoil.Phi)
							{
								GlobalVar.TrialWedge = true;
							}
						}
						else if (WallStructure.Geometry.SlopeAngle > WallStructure.ExternalSoil.Phi)
						{
							GlobalVar.TrialWedge = true;
						}
					}
				}
			}

			if (GlobalVar.Gravity)
			{
				// Surcharges ending within 3 design heights force the search.
				if (!WallStructure.Geometry.LiveLoadBoussinesq && !WallStructure.Geometry.LiveLoad2Boussinesq)
				{
					if (WallStructure.Geometry.LiveLoad > 0)
						if (WallStructure.GeoPts.LLOffset.X > WallStructure.GeoPts.GradeTop.X + Util.ft_mt(0.1)
							|| WallStructure.GeoPts.LLOffset.X + WallStructure.GeoPts.LLWidth.X < 3 * WallStructure.Geometry.DesignHt)
						{
							GlobalVar.TrialWedge = true;
						}
					if (WallStructure.Geometry.DeadLoad > 0 && !GlobalVar.TrialWedge)
						if ((!GlobalVar.Gravity && WallStructure.GeoPts.DLOffset.X > WallStructure.GeoPts.GradeTop.X + Util.ft_mt(0.1))
							|| WallStructure.GeoPts.DLOffset.X + WallStructure.GeoPts.DLWidth.X < 3 * WallStructure.Geometry.DesignHt)
						{
							GlobalVar.TrialWedge = true;
						}
					if (WallStructure.Geometry.LiveLoad2 > 0 && !GlobalVar.TrialWedge)
						if ((!GlobalVar.Gravity && WallStructure.GeoPts.LL2Offset.X > WallStructure.GeoPts.GradeTop.X + Util.ft_mt(0.1))
							|| WallStructure.GeoPts.LL2Offset.X + WallStructure.GeoPts.LL2Width.X < 3 * WallStructure.Geometry.DesignHt)
						{
							GlobalVar.TrialWedge = true;
						}
				}
			}
			else
			{
				if (!WallStructure.Geometry.LiveLoadBoussinesq && !WallStructure.Geometry.LiveLoad2Boussinesq)
				{
					if (WallStructure.Geometry.LiveLoad > 0)
						if (WallStructure.GeoPts.LLOffset.X > WallStructure.GeoPts.ReinEndTop.X + Util.ft_mt(0.1)   // Token value as both are >= but equal when  both are 0 ft
							|| WallStructure.GeoPts.LLOffset.X + WallStructure.GeoPts.LLWidth.X < 3 * WallStructure.Geometry.DesignHt)
						{
							GlobalVar.TrialWedge = true;
						}
					if (WallStructure.Geometry.DeadLoad > 0 && !GlobalVar.TrialWedge)
						if ((!GlobalVar.Gravity && WallStructure.GeoPts.DLOffset.X > WallStructure.GeoPts.ReinEndTop.X + Util.ft_mt(0.1)) // Token value as both are >= but equal when  both are 0 ft
							|| WallStructure.GeoPts.DLOffset.X + WallStructure.GeoPts.DLWidth.X < 3 * WallStructure.Geometry.DesignHt)
						{
							GlobalVar.TrialWedge = true;
						}
					if (WallStructure.Geometry.LiveLoad2 > 0 && !GlobalVar.TrialWedge)
						if ((!GlobalVar.Gravity && WallStructure.GeoPts.LL2Offset.X > WallStructure.GeoPts.ReinEndTop.X + Util.ft_mt(0.1)) // Token value as both are >= but equal when  both are 0 ft
							|| WallStructure.GeoPts.LL2Offset.X + WallStructure.GeoPts.LL2Width.X < 3 * WallStructure.Geometry.DesignHt)
						{
							GlobalVar.TrialWedge = true;
						}
				}
			}
			// Nothing is recorded when no trigger fired.
			if (!GlobalVar.TrialWedge)
			{
				return false;
			}

			// Heights are recorded as two-decimal strings, so heights that round alike count as
			// one. Example: 10.004 and 10.001 both become 10.00.
			bool rowAlreadyListed = false;
			int idx = 0;
			if (fZoneInternal && !GlobalVar.Gravity)
			{
				//    changing the limit to design height
				if (EQ(WallStructure.Geometry.Ht, WallStructure.Geometry.DesignHt))
				{
					// design height == Height check as reinforcing is not being considered
					foreach (string item in GlobalVar.trialWedge.TWRow)
					{
						if (WallStructure.Geometry.DesignHt.ToString("F2") == item)
						{
							rowAlreadyListed = true;
						}
					}
					if (!rowAlreadyListed)
					{
						GlobalVar.trialWedge.trialWedge.Add(true);
						GlobalVar.trialWedge.TWRow.Add(WallStructure.Geometry.DesignHt.ToString("F2"));
					}
				}
				else
				{
					if (GlobalVar.trialWedge.TWRow.Count > 0)
					{
						for (int k = WallStructure.Reinforcing.Count - 1; k >= 0; k--)
						{
							// Loop sorting from botton row as the first calculation of trail wedge should be the one at base
							if (EQ(WallStructure.Geometry.Ht - WallStructure.Reinforcing[k].ReinOrigin.Y, WallStructure.Geometry.DesignHt))
							{
								idx = k;
								foreach (string item in GlobalVar.trialWedge.TWRow)
								{
									if ((WallStructure.Geometry.Ht - WallStructure.Reinforcing[k].ReinOrigin.Y).ToString("F2") == item)
									{
										rowAlreadyListed = true;
										break;
									}
								}
							}
						}
					}
					else
					{
						for (int k = WallStructure.Reinforcing.Count - 1; k >= 0; k--)
						{
							// Loop sorting from botton row as the first calculation of trail wedge should be the one at base
							if (EQ(WallStructure.Geometry.Ht - WallStructure.Reinforcing[k].ReinOrigin.Y, WallStructure.Geometry.DesignHt))
							{
								idx = k;
							}
						}
					}
					if (!rowAlreadyListed)
					{
						GlobalVar.trialWedge.trialWedge.Add(true);
						GlobalVar.trialWedge.TWRow.Add((WallStructure.Geometry.Ht - WallStructure.Reinforcing[idx].ReinOrigin.Y).ToString("F2"));
					}
				}
			}
			else if (EQ(WallStructure.Geometry.Ht, WallStructure.Geometry.DesignHt) && GlobalVar.trialWedgeExt != null)
			{
				// design height == Height check as reinforcing is not being considered
				foreach (string item in GlobalVar.trialWedgeExt.TWRow)
				{
					if (WallStructure.Geometry.DesignHt.ToString("F2") == item)
					{
						rowAlreadyListed = true;
					}
				}
				if (!rowAlreadyListed)
				{
					GlobalVar.trialWedgeExt.trialWedge.Add(true);
					GlobalVar.trialWedgeExt.TWRow.Add(WallStructure.Geometry.DesignHt.ToString("F2"));
				}
			}
			else if (!GlobalVar.Gravity)
			{
				// this is the trial wedge for the external portion
					for (int k = WallStructure.Reinforcing.Count - 1; k >= 0; k--)
					{
						// Checking for non-design rows
						if (!EQ(WallStructure.Geometry.DesignHt, WallStructure.Geometry.Ht - WallStructure.Reinforcing[k].ReinOrigin.Y))
						{
							idx = k;
							foreach (string item in GlobalVar.trialWedgeExt.TWRow)
							{
								if ((WallStructure.Geometry.Ht - WallStructure.Reinforcing[k].ReinOrigin.Y).ToString("F2") == item)
								{
									rowAlreadyListed = true;
								}
							}
							if (!rowAlreadyListed)
							{
								GlobalVar.trialWedgeExt.trialWedge.Add(true);
								GlobalVar.trialWedgeExt.TWRow.Add((WallStructure.Geometry.Ht - WallStructure.Reinforcing[idx].ReinOrigin.Y).ToString("F2"));
							}
						}
					}
			}
			else
			{
				//external potential
				for (int r = 0; r < WallStructure.WallRows.Count; r++)
				{
					rowAlreadyListed = false;
					if (!EQ(WallStructure.Geometry.DesignHt, WallStructure.Geometry.Ht - WallStructure.WallRows[r].BlockOrigin.Y))
					{
						idx = r;
						foreach (string item in GlobalVar.trialWedgeExt.TWRow)
						{
							if ((WallStructure.Geometry.Ht - WallStructure.WallRows[r].BlockOrigin.Y).ToString("F2") == item)
							{
								rowAlreadyListed = true;
							}
						}
						if (!rowAlreadyListed)
						{
							GlobalVar.trialWedgeExt.trialWedge.Add(true);
							GlobalVar.trialWedgeExt.TWRow.Add((WallStructure.Geometry.Ht - WallStructure.WallRows[r].BlockOrigin.Y).ToString("F2"));
						}
					}
				}
			}
			return GlobalVar.TrialWedge;
		}

		/// <summary>
		/// Picks the trial-wedge search or the closed-form CalcPa for this zone. For the external
		/// zone it also classifies the backfill in FCase.
		/// </summary>
		public virtual void CalcEarthPressure(double localHt)
		{
			EarthPressure ep_external = GetEarthPressureExternal(WallStructure);
			if (ep_external.WallStructure == null)
				ep_external.WallStructure = WallStructure;

			// Rise of the slope crest above the top of the grade. Example: crest at 14 and grade
			// top at 10 give 4.
			double slopeRise = WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.GradeTop.Y;    //Had to redefine since are using more than one earthpressure

			if (FZoneInternal)
			{
				FKa_seis = FKa;           // Default without seismic is Kh = 0.0 so FKa_seis = FKa

				if (GlobalVar.Preferences.FullDepthTMax || Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
				{
					// FullDepthTMax gets the benefits of the fully back filled reinforced volume
					// especially for the wall type with the reinforcing vertically or at the slope.
					// HOWEVER, the Trial Wedge condition cannot be ignored. 
					if (DoTrialWedge(FZoneInternal))
					{
						// CalcMaxPa runs first because, through SetPaInternal, it sets the
						// GlobalVar values that CalcPaTrialWedge reads.
						CalcMaxPa(Section, WallStructure);
						CalcPaTrialWedge(WallStructure);
					}
					else
						CalcPa(WallStructure);
				}
				else
				{
					if (DoTrialWedge(FZoneInternal))
						CalcMaxPa(Section, WallStructure);
					else
						CalcPa(WallStructure);
				}

			}
			else
			{
				// EXTERNAL EARTH PRESSURE
				// Calculate the failure angle that matches the earth pressures
				{
					ep_external.FRho = ep_external.CalcFailurePlane(WallStructure, WallStructure.Geometry, false);
				}
				// alpha set to the case 2 condition

				double alpha = Math.Atan((FLocalHeight * Math.Tan(FFaceAngle) + WallStructure.Geometry.SlopeLength) / (FLocalHeight + slopeRise));
				alpha = (Math.PI / 2.0) - alpha;

				// Determine which type of earth pressure distribution is present
				if (GlobalVar.Gravity)
				{

					if (DoTrialWedge(FZoneInternal))
						CalcMaxPa(Section, WallStructure);
					else
					{
						CalcPa(WallStructure);
						ep_external.FRho = ep_external.CalcFailurePlane(WallStructure, WallStructure.Geometry, true);
						if (WallStructure.Seismic.SeismicOn)
							CalcSeismicPa();
					}
				}
				else
				{
					if (GTE(WallStructure.Geometry.DesignHt, WallStructure.Geometry.Ht)
						)
					{
						// The trial wedge approach is required when Phi and Co are going to be the same for all rows of the reinforcing.
						if (DoTrialWedge(FZoneInternal))
						{
							CalcMaxPa(Section, WallStructure);
						}
						else
						{
							CalcPa(WallStructure);
							ep_external.FRho = ep_external.CalcFailurePlane(WallStructure, WallStructure.Geometry, true);
						}
					}
					else if (WallStructure.Geometry.DesignHt > GetBlockHeight())
					{
						if (DoTrialWedge(FZoneInternal))
						{
							CalcMaxPa(Section, WallStructure);
						}
						else
						{
							CalcPa(WallStructure);
							ep_external.FRho = ep_external.CalcFailurePlane(WallStructure, WallStructure.Geometry, true);
						}
					}
				}

				if (!EQ(FSlopeAngle, 0))
				{
					FCase = alpha > FRho ? "Broken" : "Sloping";

				}

				else
				{
					FCase = "Horizontal";
				}

			}       // external
		}

		/// <summary>
		/// Seismic thrust and inertial forces for this zone; it does nothing with seismic off. It
		/// finishes by storing this zone's failure-plane intercept in GeoPts.
		/// </summary>
		public virtual void CalcSeismicPa()
		{
			if (!WallStructure.Seismic.SeismicOn) return;

			// Inertial forces are taken only at full wall height, each a mass from GetSeismicMass
			// times the internal kh. Example: mass 5000 and kh 0.15 give 750.
			if (EQ(WallStructure.Geometry.DesignHt, WallStructure.Geometry.Ht))
			{
				FPif = GetSeismicMass(1) * WallStructure.Seismic.FKhint;
				FPir = GetSeismicMass(2) * WallStructure.Seismic.FKhint;
				FPis = GetSeismicMass(3) * WallStructure.Seismic.FKhint;
				FPidl = GetSeismicMass(4) * WallStructure.Seismic.FKhint;
				FPidl2 = GetSeismicMass(5) * WallStructure.Seismic.FKhint;
				FP_ir = FPif + FPir + FPis + FPidl + FPidl2;
			}
			if (FZoneInternal)
			{
				FKa = CalcKa();
				FKa_seis = FKa;

				FKae = KaeCalc(WallStructure.Seismic.FKhint, WallStructure.GeoPts.BottomBack.X, true);
				// Only the increment above the static coefficient is kept, never negative.
				// Example: Kae 0.45 and Ka 0.30 give FD_Kae 0.15; with gamma 120 and height 10,
				// FPae = 900.
				if (FKae >= FKa_seis)
				{
					FD_Kae = FKae - FKa_seis;
				}
				else
				{
					FD_Kae = 0;
				}

				FPae = 0.5 * WallStructure.InternalSoil.Gamma * Util.Square(WallStructure.Geometry.DesignHt) * FD_Kae;
			}
			else
			{
				// external
				if (DoTrialWedge(FZoneInternal) == false)
				{
					FKa = CalcKa();
					FKa_seis = FKa;
					FKae = KaeCalc(WallStructure.Seismic.FKhext, GlobalVar.Gravity ? WallStructure.GeoPts.BottomBack.X : WallStructure.GeoPts.CalcReinEndBottom.X, true);
				}
				FD_Kae = FKae - FKa;

				if (FD_Kae < 0)
					FD_Kae = 0;

				if (!GlobalVar.Gravity)
				{
					// The external thrust uses the full FKae, not the increment FD_Kae.
					FPae = 0.5 * WallStructure.ExternalSoil.Gamma * Util.Square(WallStructure.GetMechanicalHt()) * FKae; // uses the mechanical height
				}
				else
				{
					FPae = 0.5 * WallStructure.ExternalSoil.Gamma * Util.Square(FLocalHeight) * FKae;
				}

				if (GlobalVar.Gravity)
				{
					// PifGravity adds the third weight entry to the face inertia.
					if (GlobalVar.Preferences.PifGravity)
						FPif = (WallStructure.ResultData.Weight[0] + WallStructure.ResultData.Weight[1] + WallStructure.ResultData.Weight[2] ) * WallStructure.Seismic.FKhext;
					else
						FPif = (WallStructure.ResultData.Weight[0] + WallStructure.ResultData.Weight[1]) * WallStructure.Seismic.FKhext;
					FPir = 0;
					FPis = 0;
					FPidl = 0;
					FPidl2 = 0;
				}
				FP_ir = FPif + FPir + FPis + FPidl + FPidl2;

				if (WallStructure.Geometry.Water)
					if (WallStructure.GeoPts.W_ElevBack.Y > 0 || WallStructure.GeoPts.W_ElevBack.Y > 0)
						CalcHydrostaticPressure();
			}
			if (!FZoneInternal)
				WallStructure.GeoPts.FPLinesExt = FindSlopeIntercept(WallStructure, FRho, FZoneInternal);
			else
				WallStructure.GeoPts.FPLinesInt = FindSlopeIntercept(WallStructure, FRho, FZoneInternal);
		}

		/// <summary>
		/// Mass for one inertial component: 1 wall and backfill blocks, 2 reinforced soil (not for
		/// gravity), 3 soil over the backslope, 4 and 5 the two dead loads. A single row returns 0,
		/// which also guards the WallRows[1] access in case 3.
		/// </summary>
		public virtual double GetSeismicMass(int idx)
		{
			if (WallStructure.WallRows.Count <= 1)
				return 0.0;

			double baseWt = 0.0;
			if (GlobalVar.Gravity)
			{
				foreach (Row row in WallStructure.WallRows)
				{
					baseWt += row.Density_M * row.Height_M * row.Length;
				}

				double faceAngle = WallStructure.ExternalEP.FFaceAngle;

				// add each reinforced backfill block weight
				foreach (SoilBlock soilBlock in WallStructure.SoilBlocks)
				{
					// subtract a height times sin(theta) to get the point on the base to calc the area
					// we want to tilt the face angle by both theta's
					if (WallStructure.SoilBlocks.Count > 0)
					{
						double sbbtm, sbtop;
						double a;
						// Each backfill block is a trapezoid whose bottom is narrowed by height *
						// sin(|face angle| + tilt), becoming a triangle when nothing is left.
						// Example: bottom 4, height 6 and 10 degrees give 4 - 1.04 = 2.96 and area
						// 0.5 * (2.96 + 4) * 6 = 20.9.
						if ((soilBlock.BottomWidth - soilBlock.Height * Math.Sin(Math.Abs(faceAngle) + WallStructure.Geometry.Tilt)) <= 0)
						{
							sbbtm = 0;
							sbtop = soilBlock.BottomWidth;
							a = 0.5 * sbtop * soilBlock.Height;  //calc trapezoid area
							baseWt += a * soilBlock.Density;
						}
						else
						{
							sbbtm = (soilBlock.BottomWidth - soilBlock.Height * Math.Sin(Math.Abs(faceAngle) + WallStructure.Geometry.Tilt));
							sbtop = soilBlock.BottomWidth;
							a = 0.5 * (sbbtm + sbtop) * soilBlock.Height;  //calc trapezoid area
							baseWt += a * soilBlock.Density;
						}

					}


				}
			}
			else
			{
				baseWt = WallStructure.ResultData.Vert[0] + WallStructure.ResultData.Vert[1]; // the second value should probably not be included either
			}
			double mass = 0.0;
			// dm exists when deadloads 1 & or 2 have widths or weights larger than left offset boundries
			switch (idx)
			{
				case 1:
					mass = baseWt;
					break;
				case 2:
					if (!GlobalVar.Gravity)
					{
						// This is the mass of the soil back of the wall that moves with the wall, not the stuff back of the backfill block
						// The equation omits "L*W2*y" because W2 = 0 for a flat top wall block and the
						// assumption is that there will be no backfill above the wall top
						mass = (0.5 * WallStructure.GetMechanicalHt() * Math.Tan(WallStructure.Geometry.Batter) * WallStructure.GetMechanicalHt()
							   + (0.5 * WallStructure.GetMechanicalHt() - WallStructure.GetMechanicalHt() * Math.Tan(WallStructure.Geometry.Batter)) * WallStructure.GetMechanicalHt()) * WallStructure.InternalSoil.Gamma;
					}
					break;
				case 3:
					if (WallStructure.Geometry.SlopeAngle == 0.0)    // retaining structure no current slope (zero slopeoffset)
					{
						mass = 0.0;
						return mass;
					}
					if (WallStructure.Geometry.SlopeLength > WallStructure.GetMechanicalHt() / 2)  // if slopelength is beyond half wall height
					{
						//mass of the soil in the block and frictional wedge from face of block to slope breakpoint
						//backfill block mass is applied at centerline of backfill block so needs cut half out
						mass = 0.5 * WallStructure.InternalSoil.Gamma * Util.Square((WallStructure.GetMechanicalHt() / 2 - WallStructure.WallRows[1].Length)) * Math.Tan(WallStructure.Geometry.SlopeAngle);
					}
					else
					{
						//1/2*gamma.L^2.tan@ + L.tan@(H/2-L).gamma_e  //mass of side of block plus wedge by back slope
						mass = 0.5 * WallStructure.ExternalSoil.Gamma * Util.Square(WallStructure.Geometry.SlopeLength) * Math.Tan(WallStructure.Geometry.SlopeAngle) + WallStructure.Geometry.SlopeLength * Math.Tan(WallStructure.Geometry.SlopeAngle) * (WallStructure.GetMechanicalHt() / 2 - WallStructure.Geometry.SlopeLength) * WallStructure.ExternalSoil.Gamma;
					}
					break;
				case 4:
					if (WallStructure.Geometry.DeadOffset > WallStructure.GetMechanicalHt() / 2 || WallStructure.Geometry.DeadLoad == 0.0)
						mass = 0.0;
					else if (WallStructure.Geometry.DeadOffset < WallStructure.GetMechanicalHt() / 2 && WallStructure.Geometry.DeadWidth > WallStructure.GetMechanicalHt() / 2)
						mass = WallStructure.Geometry.DeadLoad * (WallStructure.GetMechanicalHt() / 2 - WallStructure.Geometry.DeadOffset);
					else if (WallStructure.Geometry.DeadOffset < WallStructure.GetMechanicalHt() / 2 && WallStructure.Geometry.DeadWidth < WallStructure.GetMechanicalHt() / 2)
					{
						// the first bracket is true and the second bracket is false
						if (WallStructure.Geometry.DeadLoad * (WallStructure.Geometry.DeadWidth - WallStructure.Geometry.DeadOffset) < 0)
							mass = 0.0;
						else
							mass = WallStructure.Geometry.DeadLoad * (WallStructure.Geometry.DeadWidth - WallStructure.Geometry.DeadOffset);
					}
					break;
				case 5:
					if (WallStructure.Geometry.Dead2Offset > WallStructure.GetMechanicalHt() / 2 || WallStructure.Geometry.DeadLoad2 == 0.0)
						mass = 0.0;
					else if (WallStructure.Geometry.Dead2Offset < WallStructure.GetMechanicalHt() / 2 && WallStructure.Geometry.Dead2Width > WallStructure.GetMechanicalHt() / 2)
						mass = WallStructure.Geometry.DeadLoad2 * (WallStructure.GetMechanicalHt() / 2 - WallStructure.Geometry.Dead2Offset);
					else if (WallStructure.Geometry.Dead2Offset < WallStructure.GetMechanicalHt() / 2 && WallStructure.Geometry.Dead2Width < WallStructure.GetMechanicalHt() / 2)
					{
						// the first bracket is true and the second bracket is false
						if (WallStructure.Geometry.DeadLoad2 * (WallStructure.Geometry.Dead2Width - WallStructure.Geometry.Dead2Offset) < 0)
							mass = 0.0;
						else
							mass = WallStructure.Geometry.DeadLoad2 * (WallStructure.Geometry.Dead2Width - WallStructure.Geometry.Dead2Offset);
					}
					break;
			}
			return mass;

		}

		/// <summary>
		/// Closed-form seismic coefficient. It returns 0 when a rising backslope has its crest
		/// within 2 design heights or its toe set back beyond the grade top plus a small margin.
		/// The caller's increment FD_Kae then clamps to 0. For the internal zone it also recomputes
		/// InternalEP.FRho.
		/// </summary>
		public virtual double KaeCalc(double kh, double baselen, bool ext)
		{
			double a_h = 0;
			if (FZoneInternal)
			{
				a_h = Math.Atan(WallStructure.Seismic.FKhint / (1 - WallStructure.Seismic.FKvint));
			}
			else
			{
				a_h = Math.Atan(WallStructure.Seismic.FKhext / (1 - WallStructure.Seismic.FKvext));
			}

			double beta1 = WallStructure.Geometry.SlopeAngle; //theta

			if (FZoneInternal)
			{
				// Based upon base size calculations
				WallStructure.InternalEP.FRho = CalcFailurePlane(WallStructure, WallStructure.Geometry, true);
			}
			FindSlopeIntercept(WallStructure, GetRho(), FZoneInternal);
			bool case4 = WallStructure.GeoPts.SlopeToe.X > WallStructure.GeoPts.GradeTop.X + Util.ft_mt(0.5);
			bool case3 = false;

			if (beta1 > 0)
			{
				case3 = WallStructure.GeoPts.SlopeOff.X < 2 * WallStructure.Geometry.DesignHt || case4;
			}

			if (!case3)
			{
				double r_x1 = Util.Square(Math.Cos(FPhi - a_h + FFaceAngle));
				double r_x2 = Math.Cos(a_h) * Util.Square(Math.Cos(FFaceAngle)) * Math.Cos(FDelta - FFaceAngle + a_h);
				double r_x3 = Math.Cos(FDelta - FFaceAngle + a_h) * Math.Cos(beta1 + FFaceAngle);
				double r_sin;
				// If FPhi - a_h - slope is not positive, the root term drops out, leaving r_x1 /
				// r_x2.
				if (FPhi - a_h - beta1 > 0)
				{
					r_sin = Math.Sin(FPhi + FDelta) * Math.Sin(FPhi - a_h - beta1);
				}
				else
				{
					r_sin = 0;
				}

				return r_x1 / (r_x2 * Util.Square(1.0 + Math.Sqrt(r_sin / r_x3)));
			}
			return 0;
		}

		/// <summary>
		/// Water forces by depth below the top of the design section (Ht - DesignHt). FPwd acts on
		/// the back and is positive; FPwr acts on the front and is negative, so adding them gives
		/// the net. Example: water at 8, Ht 12 and DesignHt 10 give depth 6, and with GammaWater
		/// 62.4, FPwd = 0.5 * 62.4 * 36 = 1123.
		/// </summary>
		public virtual void CalcHydrostaticPressure()
		{
			// The water at the MSE back of the wall is neglected completely as the water elevation
			// may not remain there throughout the life of the structure
			double bkLength = 0;
			double frLength = 0;
			// With both front and MSE back levels below zero, both forces are 0.
			if (WallStructure.GeoPts.W_ElevFront.Y < 0 && WallStructure.GeoPts.W_ElevMSEBack.Y < 0)
			{
				FPwd = 0;
				FPwr = 0;
				return;
			}
			if (GlobalVar.Gravity)
			{      // need u1 and u2 which are heights of water back and front b-a and b
				bkLength = WallStructure.GeoPts.W_ElevBack.Y - (WallStructure.Geometry.Ht - WallStructure.Geometry.DesignHt);
				frLength = WallStructure.GeoPts.W_ElevFront.Y - (WallStructure.Geometry.Ht - WallStructure.Geometry.DesignHt);
				if (bkLength < 0)
					bkLength = 0;
				if (frLength < 0)
					frLength = 0;
				FPwd = 0.5 * GlobalVar.GammaWater * Util.Square(bkLength);    // hydrostatic force on back of wall  // u1
				FPwr = -0.5 * GlobalVar.GammaWater * Util.Square(frLength);  // hydrostatic force on front of wall // u2
			}
			else
			{
				// external earth pressure calc

				if (!FZoneInternal)
				{
					bkLength = WallStructure.GeoPts.W_ElevMSEBack.Y - (WallStructure.Geometry.Ht - WallStructure.Geometry.DesignHt);
					frLength = WallStructure.GeoPts.W_ElevFront.Y - (WallStructure.Geometry.Ht - WallStructure.Geometry.DesignHt);
					if (bkLength < 0)
						bkLength = 0;
					if (frLength < 0)
						frLength = 0;
					FPwd = 0.5 * GlobalVar.GammaWater * Util.Square(bkLength);    // hydrostatic force on back of wall  // u1
					FPwr = -0.5 * GlobalVar.GammaWater * Util.Square(frLength);  // hydrostatic force on front of wall // u2
					return;
				}
				bkLength = WallStructure.GeoPts.W_ElevBack.Y - (WallStructure.Geometry.Ht - WallStructure.Geometry.DesignHt);
				frLength = WallStructure.GeoPts.W_ElevFront.Y - (WallStructure.Geometry.Ht - WallStructure.Geometry.DesignHt);
				if (bkLength < 0)
					bkLength = 0;
				if (frLength < 0)
					frLength = 0;
				FPwd = 0.5 * GlobalVar.GammaWater * Util.Square(bkLength);    // hydrostatic force on back of wall  // u1
				FPwr = -0.5 * GlobalVar.GammaWater * Util.Square(frLength);  // hydrostatic force on front of wall // u2
			}
		}
	}
}
