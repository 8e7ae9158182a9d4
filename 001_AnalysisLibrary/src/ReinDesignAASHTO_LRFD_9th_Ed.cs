/*
 * Designs a reinforced block wall in which each layer's maximum tension comes from stiffness
 * factors. The stiffness values are stored on the internal earth-pressure object. Layout stacks
 * the block rows from the top down and tries a gravity design. If that is not accepted, it runs
 * Calculate in new-design mode, then in recheck mode, and finally collects the smallest safety
 * ratios over all layers. Calculate sets the layer spacing and picks the grids. It then repeats
 * the layer layout and the stiffness-factor chain, removing one course of spacing while any layer
 * is overstressed, before running the pullout, sliding, overturning, bearing, shear and bending
 * checks. The seismic flag is cleared and restored around the static parts, and TestLayer,
 * AddLoadFactors and the CalcGridPressure overloads supply factored per-layer tension parts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using static AnalysisLibrary.Routines.Routines;
using static AnalysisLibrary.GlobalVar;

namespace AnalysisLibrary
{
  /// <summary>
  /// Reuses the earlier edition's design steps and overrides the tension, pullout, layout and
  /// pressure steps. Every stiffness factor is read and written through InternalEP cast to
  /// EarthPressureSStiffness, so the constructor must have installed that type before any of them
  /// run.
  /// </summary>
  public class ReinDesignAASHTO_LRFD_9th_Ed : ReinDesignAASHTO_LRFD_7th_Ed
  {
    /// <summary>
    /// Installs stiffness versions of the four earth-pressure objects. The internal one is built
    /// with false and the other three with true. It also rebuilds the load factors from the current
    /// set, so later casts to EarthPressureSStiffness and LoadFactorsStiffness find those types.
    /// This runs after the base constructor, so it replaces whatever the base installed.
    /// </summary>
    public ReinDesignAASHTO_LRFD_9th_Ed(Section section) : base(section)
    {
      section.DesignMethod = TDesignMethod.LRFD_9th_Ed;

      section.WallStructure.InternalEP = new EarthPressureSStiffness(section.WallStructure, false);
      section.WallStructure.ExternalEP = new EarthPressureSStiffness(section.WallStructure, true);
      section.WallStructure.ExternalEP_lvlpad = new EarthPressureSStiffness(section.WallStructure, true);
      section.WallStructure.SurchargeEP = new EarthPressureSStiffness(section.WallStructure, true);

      section.WallStructure.LoadFactors = new LoadFactorsStiffness(section.WallStructure.LoadFactors as LoadFactorsStiffness);
    }

    /// <summary>
    /// Runs one full design pass. New-design mode sizes the spacing and lengths and writes them
    /// back to the layers. Recheck mode keeps the existing layers and only refreshes demands and
    /// checks. Both paths end by rebuilding reactions, weights, forces and moments. Recheck returns
    /// false when there are no layers, while new design throws in that case.
    /// </summary>
    public override Boolean Calculate(TCalcMode calcMode, List<Reinforcing> reinforcing)
    {
      // Binds this design and both earth-pressure objects to the section and clears FRho and
      // FRho_S. CalcPullout therefore returns at once until a later step gives FRho a nonzero
      // value.
      CalcInitialize(Section, Section.WallStructure);

      Double blockDepth, blockHeight;

      // When the first row is under 0.2 high, each global block entry found in BlocksAvailable by
      // vendor and long name is overwritten from it. Entries not found (idx −1) are left as they
      // are.
      if (WallStructure.WallRows[0].Height_M < 0.2)
      {
        foreach (WallBlocks block in GlobalVar.AllBlocksAvailable)
        {
          Int32 idx = FindBlock(BlockVendor.CompanyName, block.LongName, GlobalVar.BlocksAvailable);

          if (idx >= 0)
            block.Copy(GlobalVar.BlocksAvailable[idx]);
        }
      }

      // Block depth and block height set the units for everything below. Every spacing result is a
      // whole number of block heights, with one block height as the minimum.
      blockDepth = GetBlockDepth();
      blockHeight = GetBlockHeight();

      // With OverrideSpacing, the spacing is MaxGridSpacing snapped to the nearest whole number of
      // courses. For example, 0.75 with 0.2-high blocks rounds 3.75 to 4 courses, giving 0.8.
      // Otherwise the spacing starts from twice the block depth and is capped by a fixed limit,
      // then by MaxGridSpacing.
      if (WallStructure.Geometry.OverrideSpacing)
        WMaxSpacing = Math.Round(WallStructure.Geometry.MaxGridSpacing / blockHeight, 0) * blockHeight;
      else
      {
        // When twice the block depth passes the fixed limit, the spacing is the limit in whole
        // courses, minus one course if rounding went up. A limit of 3.6 block heights rounds to 4
        // courses, which overshoots, so 3 are used. Otherwise twice the depth is rounded to
        // courses: depth 0.3 with height 0.2 gives round(3) = 3 courses, 0.6.
        if (2.0 * blockDepth > Util.ft_mt(2.0 + 2.0 / 3.0))
        {
          int blockCount = (int)Math.Round(Util.ft_mt(2.0 + 2.0 / 3.0) / blockHeight, 0);

          WMaxSpacing = blockCount * blockHeight;

          if (WMaxSpacing > Util.ft_mt(2.0 + 2.0 / 3.0))
            WMaxSpacing = (blockCount - 1) * blockHeight;
        }
        else
          WMaxSpacing = (int)Math.Round(2.0 * blockDepth / blockHeight, 0) * blockHeight;

        // Applies the same whole-course rounding against MaxGridSpacing. If MaxGridSpacing is
        // under half a course, blockCount rounds to 0, and the floor below lifts the spacing back
        // to one block height.
        if (WMaxSpacing > WallStructure.Geometry.MaxGridSpacing)
        {
          int blockCount = (int)Math.Round(WallStructure.Geometry.MaxGridSpacing / blockHeight, 0);

          WMaxSpacing = blockCount * blockHeight;

          // Rounding to two places avoids a spurious step-down from float noise. blockCount > 1
          // keeps at least one course.
          if (Math.Round(WMaxSpacing, 2) > WallStructure.Geometry.MaxGridSpacing && blockCount > 1)
            WMaxSpacing = (blockCount - 1) * blockHeight;

          if (WMaxSpacing < blockHeight)
            WMaxSpacing = blockHeight;
        }

        // For one vendor name, the spacing becomes four courses whenever four courses fit under
        // MaxGridSpacing. This can raise the spacing above the value just computed.
        if (GlobalVar.BlockVendor.CompanyName == "Envirolok" && 4 * blockHeight < WallStructure.Geometry.MaxGridSpacing)
          WMaxSpacing = 4 * blockHeight;
      }

      // Copies each available grid into the primary, secondary or third slot by its type, and
      // gives each copy the wall's Rc. When several grids share a type, the last one wins. The
      // intermediate flag is tested on its own, so one grid can fill both a typed slot and
      // IntermGrid.
      foreach (Reinforcing grid in GridsAvailable)
      {
        switch (grid.Reintype)
        {
          case TReinTypes.rfprimary:
            PrimGrid = new Reinforcing(grid);
            PrimGrid.Rc = WallStructure.Geometry.Rc;

            Section.PrimaryGrid = grid.Name;

            break;

          case TReinTypes.rfsecondary:
            SecGrid = new Reinforcing(grid);
            SecGrid.Rc = WallStructure.Geometry.Rc;

            Section.SecondaryGrid = grid.Name;

            break;

          case TReinTypes.rfthird:
            ThirdGrid = new Reinforcing(grid);
            ThirdGrid.Rc = WallStructure.Geometry.Rc;

            Section.ThirdGrid = grid.Name;

            break;
        }

        if (grid.Intermediate)
        {
          IntermGrid = new Reinforcing(grid);
          IntermGrid.Rc = WallStructure.Geometry.Rc;
        }
      }

      CalcCenterOfMassBlock();

      if (calcMode == TCalcMode.cmNewCalc)
      {
        // The starting design length is the minimum from SetMinimumReinforcementLength. A fixed
        // length replaces it whenever FixedLen is positive.
        WallStructure.ResultData.FreinLength = SetMinimumReinforcementLength(WallStructure);

        if (WallStructure.Geometry.FixedLen > 0)
          WallStructure.ResultData.FreinLength = WallStructure.Geometry.FixedLen;

        // The seismic flag is saved and cleared, so the spacing loop, base shear and sliding
        // length are all static. It is restored before CalcSlidingRein and again at the end of
        // this branch.
        Boolean saveSeismicOn = WallStructure.Seismic.SeismicOn;

        // Calculate Reinforcement Length

        WallStructure.Seismic.SeismicOn = false;
        GetBaseShear();

        SetSlidingLength();

        // The stiffness Tmax is known only once every layer is placed. While it overstresses a
        // layer, the layers are placed again one course closer, as TestLayer does for a failing
        // primary layer.
        while (true)
        {
          // Each pass lays out the layers at the current WMaxSpacing and then gives each layer its
          // tributary height Sv. Every stiffness factor after it multiplies or divides by Sv.
          SetGeogridLayout();

          for (int i = 0; i < WallStructure.Reinforcing.Count; i++)
            WallStructure.Reinforcing[i].Sv = GetReinforcingSv(i);

          (WallStructure.InternalEP as EarthPressureSStiffness).Kavh = (WallStructure.InternalEP as EarthPressureSStiffness).CalcKavh(); 
          (WallStructure.InternalEP as EarthPressureSStiffness).Ka = (WallStructure.InternalEP as EarthPressureSStiffness).CalcKa(); 
          (WallStructure.InternalEP as EarthPressureSStiffness).Kabh = (WallStructure.InternalEP as EarthPressureSStiffness).CalcKabh(); 

          (WallStructure.InternalEP as EarthPressureSStiffness).Sglobal = GetSglobal();
          (WallStructure.InternalEP as EarthPressureSStiffness).Ff = GetFacingStiffnessParameter();
          (WallStructure.InternalEP as EarthPressureSStiffness).PHIfs = GetFacingStiffness();
          GetJi();
          GetSLocal();
          (WallStructure.InternalEP as EarthPressureSStiffness).PHIg = GetPHIglobal();
          (WallStructure.InternalEP as EarthPressureSStiffness).PHIfb = GetPHIFacingBatter();
          // SLocalAvg averages Rc·Ji/Sv over the layers, and PHILocal divides each layer's value
          // by that average, so both need Ji and Sv from above. zb needs PHIfb, Dtmax needs zb,
          // and GetTmax reads every factor set in this pass.
          GetSLocalAvg();
          GetPHILocal();
          (WallStructure.InternalEP as EarthPressureSStiffness).PHIc = GetPHIc();
          (WallStructure.InternalEP as EarthPressureSStiffness).zb = Getzb();
          GetDtmax(WallStructure.Reinforcing);
          GetTmax(WallStructure.Reinforcing);

          // The loop ends in three cases: the spacing is fixed by preference, the spacing is
          // already one course or less, or every non-intermediate layer has Tmax below the lesser
          // of its TAllow and Conn. Each failed pass removes one course. With 0.2-high blocks, a
          // start of 0.8 tries 0.8, 0.6, 0.4 and then stops at 0.2.
          if (GlobalVar.Preferences.FixedReinforcingSpacing || LTE(WMaxSpacing, blockHeight) ||
            WallStructure.Reinforcing.TrueForAll(rein => rein.Intermediate || rein.Tmax < Math.Min(rein.TAllow, rein.Conn)))
            break;

          WMaxSpacing -= blockHeight;
        }

        // An empty layout is an error here because the checks below index the last layer.
        if (WallStructure.Reinforcing.Count == 0)
          throw new Exception("No Reinforcing has been calculated");   

        // Static reactions at the design length feed the first pullout pass, which may lengthen
        // layers. CalcSlidingRein then runs with the saved seismic state.
        CalcReactions(0, WallStructure.ResultData.FreinLength);

        CalcPullout(WallStructure);

        WallStructure.Seismic.SeismicOn = saveSeismicOn;
        
        CalcSlidingRein();

        // Seismic is cleared again so the external checks below use static loads. Reactions and
        // bearing use the last layer's length, which pullout may have increased.
        WallStructure.Seismic.SeismicOn = false;

        CalcReactions(0, WallStructure.Reinforcing[WallStructure.Reinforcing.Count - 1].Lngth);

        CalcPullout(WallStructure);
        CalcSliding();
        CalcOverturning();
        CalcEccentricity();
        CalcBearing(WallStructure.Reinforcing[WallStructure.Reinforcing.Count - 1].Lngth);
        CalcShear();
        CalcBending();

        WallStructure.Seismic.SeismicOn = saveSeismicOn;

        // check if grids are greater than wall stability length
        // if it is then make minimum reinforcing length = to current grid length

        SetSlidingLength();

        // Raises any layer shorter than FreinLength up to it. Longer layers, such as those
        // lengthened for pullout, keep their length.
        foreach (Reinforcing rein in WallStructure.Reinforcing)
        {
          if (rein.Lngth < WallStructure.ResultData.FreinLength)
            rein.Lngth = WallStructure.ResultData.FreinLength;
        }
      }
      else
      {
        // Recheck path: each existing layer is refreshed through UpdateReinforcing before lengths
        // are applied.
        foreach (Reinforcing reinforce in WallStructure.Reinforcing)
          UpdateReinforcing(reinforce);

        if (WallStructure.Geometry.FixedLen > 0)
          WallStructure.ResultData.FreinLength = WallStructure.Geometry.FixedLen;

        // When the first layer has no length, every layer gets MinLh·Ht, plus the bottom row's
        // length rounded to one decimal when O7HDepth is set. Example: MinLh 0.7, Ht 5 and a
        // bottom row 0.3 long give 3.8 with O7HDepth and 3.5 without.
        if (WallStructure.Reinforcing.Count > 0 && WallStructure.Reinforcing[0].Lngth == 0)
        {
          Double length = 0;

          foreach (Reinforcing rein in WallStructure.Reinforcing)
          {
            if (GlobalVar.Preferences.O7HDepth)
              length = Math.Round(WallStructure.Geometry.MinLh * WallStructure.Geometry.Ht + WallStructure.WallRows[WallStructure.WallRows.Count - 1].Length, 1);
            else
              length = WallStructure.Geometry.MinLh * WallStructure.Geometry.Ht;

            rein.Lngth = length;
          }
        }

        if (WallStructure.Reinforcing.Count == 0)
          return false;

        // The design length is taken from the last layer, and the reaction and bearing steps below
        // also use that length.
        WallStructure.ResultData.FreinLength = WallStructure.Reinforcing[WallStructure.Reinforcing.Count - 1].Lngth;

        CalcSlidingRein();

        // Runs the same layout and stiffness-factor chain as the new-design loop, but only once,
        // at the current spacing, with no spacing change.
        SetGeogridLayout();

        for (int i = 0; i < WallStructure.Reinforcing.Count; i++)
          WallStructure.Reinforcing[i].Sv = GetReinforcingSv(i);

        (WallStructure.InternalEP as EarthPressureSStiffness).Kavh = (WallStructure.InternalEP as EarthPressureSStiffness).CalcKavh();
        (WallStructure.InternalEP as EarthPressureSStiffness).Ka = (WallStructure.InternalEP as EarthPressureSStiffness).CalcKa(); 
        (WallStructure.InternalEP as EarthPressureSStiffness).Kabh = (WallStructure.InternalEP as EarthPressureSStiffness).CalcKabh(); 

        (WallStructure.InternalEP as EarthPressureSStiffness).Sglobal = GetSglobal();
        (WallStructure.InternalEP as EarthPressureSStiffness).Ff = GetFacingStiffnessParameter();
        (WallStructure.InternalEP as EarthPressureSStiffness).PHIfs = GetFacingStiffness();
        GetSLocal();
        (WallStructure.InternalEP as EarthPressureSStiffness).PHIg = GetPHIglobal();
        (WallStructure.InternalEP as EarthPressureSStiffness).PHIfb = GetPHIFacingBatter();

        GetJi();

        GetSLocalAvg();
        GetPHILocal();
        (WallStructure.InternalEP as EarthPressureSStiffness).PHIc = GetPHIc();
        (WallStructure.InternalEP as EarthPressureSStiffness).zb = Getzb();
        GetDtmax(WallStructure.Reinforcing);
        GetTmax(WallStructure.Reinforcing);
        CalcReactions(0, WallStructure.ResultData.FreinLength);

        // With seismic on, the external, internal and tension seismic steps run after the static
        // tension is known.
        if (WallStructure.Seismic.SeismicOn)
        {
          CalcSeismicExt();
          CalcSeismicInt();
          CalcSeismicTension();
        }

        GetBaseShear();
        CalcSliding();
        CalcOverturning();

        // With seismic on, a pullout pass runs first with the flag cleared and reactions rebuilt.
        // The pass after it runs with the flag restored.
        if (WallStructure.Seismic.SeismicOn)
        {
          Boolean saveMode = WallStructure.Seismic.SeismicOn;

          WallStructure.Seismic.SeismicOn = false;

          CalcReactions(0, WallStructure.ResultData.FreinLength);

          CalcPullout(WallStructure);

          WallStructure.Seismic.SeismicOn = saveMode;
        }

        CalcPullout(WallStructure);
        CalcEccentricity();
        CalcBearing(WallStructure.Reinforcing[WallStructure.Reinforcing.Count - 1].Lngth);
        CalcShear();
        CalcBending();
      }

      // Both branches compute reactions here with the seismic flag off, so the weights, forces and
      // moments below rest on static reactions. The flag is then left as it was.
      if (WallStructure.Seismic.SeismicOn)
      {
        Boolean saveMode = WallStructure.Seismic.SeismicOn;

        WallStructure.Seismic.SeismicOn = false;

        CalcReactions(0, WallStructure.ResultData.FreinLength);

        WallStructure.Seismic.SeismicOn = saveMode;
      }
      else
        CalcReactions(0, WallStructure.ResultData.FreinLength);

      // The summary steps run in this order: weights, vertical and horizontal forces, both sets of
      // lever arms and moments, then the force and moment sums.
      CalcWeights();
      CalcVerticals();
      CalcHorizontals();

      CalcLengths();
      CalcLengthsCenter();
      CalcMoments();
      CalcMomentsCenter();
      SumForces();
      SumMoments();
      SumMomentsCenter();
      return true;
    }

    /// <summary>
    /// Sets soil and slope inputs on both earth-pressure objects for a section localHt below the
    /// top, then computes their pressures. Example: Ht 6 and localHt 2 give DesignHt 4.
    /// Failure-plane lines are located only for the full-height case, that is, when localHt is
    /// within 0.1 of zero.
    /// </summary>
    public override void CalcEarthForces(Double localHt)
    {
      WallStructure.Geometry.DesignHt = WallStructure.Geometry.Ht - localHt;

      WallStructure.ExternalEP.FPhi = WallStructure.ExternalSoil.Phi;
      WallStructure.ExternalEP.FCoh = WallStructure.ExternalSoil.Coh;
      WallStructure.ExternalEP.FGamma = WallStructure.ExternalSoil.Gamma;

      WallStructure.InternalEP.FPhi = WallStructure.InternalSoil.Phi;
      WallStructure.InternalEP.FCoh = WallStructure.InternalSoil.Coh;
      WallStructure.InternalEP.FGamma = WallStructure.InternalSoil.Gamma;

      WallStructure.ExternalEP.FSlopeAngle = WallStructure.Geometry.SlopeAngle;

      // A level backslope zeroes delta and slope angle on both sides. With a slope, the internal
      // side still ends with zero slope angle and zero delta. The external angle is the grade
      // angle unless SlopeOff.X is less than 2·CalcSlopeInt.Y; in that case an angle from the
      // intercept points is used instead.
      if (WallStructure.Geometry.SlopeAngle == 0)
      {
        WallStructure.InternalEP.FDelta = 0;
        WallStructure.ExternalEP.FDelta = 0;

        WallStructure.InternalEP.FSlopeAngle = 0;
        WallStructure.ExternalEP.FSlopeAngle = 0;
      }
      else
      {
        WallStructure.InternalEP.FSlopeAngle = 0;
        WallStructure.InternalEP.FDelta = WallStructure.InternalEP.FSlopeAngle;

        if (WallStructure.GeoPts.SlopeOff.X < 2f * WallStructure.GeoPts.CalcSlopeInt.Y)
          WallStructure.ExternalEP.FSlopeAngle = Math.Atan((WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.CalcSlopeInt.Y) /
            (2 * WallStructure.GeoPts.CalcSlopeInt.Y - WallStructure.GeoPts.CalcSlopeInt.X));
        else
          WallStructure.ExternalEP.FSlopeAngle = WallStructure.Geometry.SlopeAngle;

        WallStructure.ExternalEP.FDelta = WallStructure.ExternalEP.FSlopeAngle;
      }

      // ResultAngle is the external delta minus the face angle, floored at zero. Delta 20° with
      // face angle 5° gives 15°, and delta 3° gives 0.
      if ((WallStructure.ExternalEP.FDelta - WallStructure.ExternalEP.FFaceAngle) > 0)
        WallStructure.ExternalEP.ResultAngle = WallStructure.ExternalEP.FDelta - WallStructure.ExternalEP.FFaceAngle;
      else
        WallStructure.ExternalEP.ResultAngle = 0;

      WallStructure.ExternalEP.CalcEarthPressure(WallStructure.Geometry.DesignHt);
      WallStructure.InternalEP.CalcEarthPressure(WallStructure.Geometry.DesignHt);

      // Below the top, only the pressures are needed, so the intercept search is skipped.
      if (!(Math.Abs(WallStructure.Geometry.DesignHt - WallStructure.Geometry.Ht) < 0.1))
        return;

      // Gravity walls need only the external failure line. It uses FRho_S when seismic is on and
      // FRho otherwise, and the static line is drawn only when FRho is positive. Reinforced walls
      // also get an internal line at π/4 + φ/2 of the external soil; φ 30° gives 60°.
      if (GlobalVar.Gravity)
      {
        if (WallStructure.Seismic.SeismicOn)
          WallStructure.GeoPts.FPLinesExt = WallStructure.ExternalEP.FindSlopeIntercept(WallStructure, WallStructure.ExternalEP.FRho_S, false);
        else
        { if (WallStructure.ExternalEP.FRho > 0)
            WallStructure.GeoPts.FPLinesExt = WallStructure.ExternalEP.FindSlopeIntercept(WallStructure, WallStructure.ExternalEP.FRho, false);
        }
      }
      else
      {
        WallStructure.GeoPts.FPLinesInt = WallStructure.InternalEP.FindSlopeIntercept(WallStructure, Math.PI / 4 + WallStructure.ExternalSoil.Phi / 2, true);
        WallStructure.GeoPts.FPLinesExt = WallStructure.ExternalEP.FindSlopeIntercept(WallStructure, WallStructure.ExternalEP.FRho, false);
      }
    }

    /// <summary>
    /// Returns the factored horizontal pressure at a height. It adds the soil pressure, the
    /// Ka-scaled share of each surface load lying inside failureWidth, and, for a sloped backfill,
    /// a slope term. CalcReactions runs first at this height, before the depth is read.
    /// </summary>
    public override Double CalcGridPressure(Double height, Boolean seismic)
    {
      Double offset, depth, result = 0, liveLoadPressure = 0, liveLoad2Pressure = 0, deadLoadPressure = 0, slopePressure = 0, uniformPressure = 0, deadLoad;

      CalcReactions(height, WallStructure.ResultData.FreinLength);

      depth = GetDepth(height);

      deadLoad = WallStructure.Geometry.DeadLoad;

      double liveLoad = WallStructure.Geometry.LiveLoad;
      double liveLoad2 = WallStructure.Geometry.LiveLoad2;

      deadLoadPressure = 0.0;

      double uniformLoad = WallStructure.Geometry.UniformLoad;
      // failureWidth is the horizontal reach from the face to the failure plane at this depth. It
      // is tan(90° − rho) times the depth, plus the block depth and the batter offset of the part
      // above. Example: rho 60° and depth 3 give about 1.73 plus block depth.
      double failureWidth = Math.Tan((Math.PI / 2.0) - WallStructure.InternalEP.FRho) * depth + GetBlockDepth() + (WallStructure.Geometry.Ht - WallStructure.Geometry.DesignHt) * Math.Tan(WallStructure.Geometry.Batter);

      // Example: depth 3, internal unit weight 20 and Ka 0.3 give a soil pressure of 18.
      double soilPressure = depth * WallStructure.InternalSoil.Gamma * WallStructure.InternalEP.FKa;

      if (WallStructure.Geometry.SlopeAngle == 0)
      {
        offset = WallStructure.GeoPts.LLOffset.X - WallStructure.GeoPts.GradeTop.X;

        if (offset <= 0.0)
          offset = 0.0;

        // A strip load contributes only the part of its width inside failureWidth, spread over
        // failureWidth and scaled by Ka. A load that starts beyond failureWidth adds nothing.
        if (WallStructure.GeoPts.LLOffset.X < failureWidth)
        {
          // Example: failureWidth 2, GradeTop.X 0, LLOffset.X 1.5 and LiveWidth 1 put the strip's
          // far end at 2.5, which is beyond 2. The live pressure is then q·(2 − 1.5)/2·Ka, so q 12
          // and Ka 0.3 give 0.9. Offsets are clamped at 0, so a load starting in front of the
          // grade top counts from there.
          if (WallStructure.GeoPts.LLOffset.X + WallStructure.Geometry.LiveWidth > failureWidth)
            liveLoadPressure = (liveLoad * (failureWidth - offset) / failureWidth * WallStructure.InternalEP.FKa);
          else
            liveLoadPressure = (liveLoad * (WallStructure.GeoPts.LLOffset.X + WallStructure.Geometry.LiveWidth - offset) / failureWidth * WallStructure.InternalEP.FKa);
        }

        // The second live load, the dead load and the uniform load repeat the same clipping with
        // their own offsets and widths. The uniform load's far edge is UniformWidth.X itself, not
        // offset plus width.
        double ll2Offset = WallStructure.GeoPts.LL2Offset.X - WallStructure.GeoPts.GradeTop.X;
        if (ll2Offset <= 0.0)
          ll2Offset = 0.0;

        if (WallStructure.GeoPts.LL2Offset.X < failureWidth)
        {
          if (WallStructure.GeoPts.LL2Offset.X + WallStructure.Geometry.LiveLoad2Width > failureWidth)
            liveLoad2Pressure = (liveLoad2 * (failureWidth - ll2Offset) / failureWidth * WallStructure.InternalEP.FKa);
          else
            liveLoad2Pressure = (liveLoad2 * (WallStructure.GeoPts.LL2Offset.X + WallStructure.Geometry.LiveLoad2Width - ll2Offset) / failureWidth * WallStructure.InternalEP.FKa);
        }

        double dlOffset = WallStructure.GeoPts.DLOffset.X - WallStructure.GeoPts.GradeTop.X;
        if (dlOffset <= 0.0)
          dlOffset = 0.0;

        if (WallStructure.GeoPts.DLOffset.X < failureWidth)
        {
          if ((WallStructure.GeoPts.DLOffset.X + WallStructure.Geometry.DeadWidth) > failureWidth)
            deadLoadPressure = deadLoad * (failureWidth - dlOffset) / failureWidth * WallStructure.InternalEP.FKa;
          else
            deadLoadPressure = (deadLoad * (WallStructure.GeoPts.DLOffset.X + WallStructure.Geometry.DeadWidth - dlOffset) / failureWidth * WallStructure.InternalEP.FKa);
        }

        double uniformOffset = WallStructure.GeoPts.UniformOffset.X - WallStructure.GeoPts.GradeTop.X;
        if (uniformOffset <= 0.0)
          uniformOffset = 0.0;

        if (WallStructure.GeoPts.UniformOffset.X < failureWidth)
        {
          if (WallStructure.GeoPts.UniformWidth.X > failureWidth)
            uniformPressure = uniformLoad * (failureWidth - uniformOffset) / failureWidth * WallStructure.InternalEP.FKa;
          else
            uniformPressure = uniformLoad * (WallStructure.GeoPts.UniformWidth.X - uniformOffset) / failureWidth * WallStructure.InternalEP.FKa;
        }
      }
      else
      {
        // The sloped case clips the strip loads exactly as the level case does, then adds
        // slopePressure.
        offset = WallStructure.GeoPts.LLOffset.X - WallStructure.GeoPts.GradeTop.X;

        if (offset <= 0.0)
          offset = 0.0;

        if (WallStructure.GeoPts.LLOffset.X < failureWidth)
        {
          if (WallStructure.GeoPts.LLOffset.X + WallStructure.Geometry.LiveWidth > failureWidth)
            liveLoadPressure = liveLoad * (failureWidth - offset) / failureWidth * WallStructure.InternalEP.FKa;
          else
            liveLoadPressure = liveLoad * (WallStructure.GeoPts.LLOffset.X + WallStructure.Geometry.LiveWidth - offset) / failureWidth * WallStructure.InternalEP.FKa;
        }

        double ll2Offset = WallStructure.GeoPts.LL2Offset.X - WallStructure.GeoPts.GradeTop.X;
        if (ll2Offset <= 0.0)
          ll2Offset = 0.0;

        if (WallStructure.GeoPts.LL2Offset.X < failureWidth)
        {
          if (WallStructure.GeoPts.LL2Offset.X + WallStructure.Geometry.LiveLoad2Width > failureWidth)
            liveLoad2Pressure = liveLoad2 * (failureWidth - ll2Offset) / failureWidth * WallStructure.InternalEP.FKa;
          else
            liveLoad2Pressure = liveLoad2 * (WallStructure.GeoPts.LL2Offset.X + WallStructure.Geometry.LiveLoad2Width - ll2Offset) / failureWidth * WallStructure.InternalEP.FKa;
        }

        double dlOffset = WallStructure.GeoPts.DLOffset.X - WallStructure.GeoPts.GradeTop.X;
        if (dlOffset <= 0.0)
          dlOffset = 0.0;

        if (WallStructure.GeoPts.DLOffset.X < failureWidth)
        {
          if ((WallStructure.GeoPts.DLOffset.X + WallStructure.Geometry.DeadWidth) > failureWidth)
            deadLoadPressure = deadLoad * (failureWidth - dlOffset) / failureWidth * WallStructure.InternalEP.FKa;
          else
            deadLoadPressure = deadLoad * (WallStructure.GeoPts.DLOffset.X + WallStructure.Geometry.DeadWidth - dlOffset) / failureWidth * WallStructure.InternalEP.FKa;
        }

        double uniformOffset = WallStructure.GeoPts.UniformOffset.X - WallStructure.GeoPts.GradeTop.X;
        if (uniformOffset <= 0.0)
          uniformOffset = 0.0;

        if (WallStructure.GeoPts.UniformOffset.X < failureWidth)
        {
          if (WallStructure.GeoPts.UniformWidth.X > failureWidth)
            uniformPressure = uniformLoad * (failureWidth - uniformOffset) / failureWidth * WallStructure.InternalEP.FKa;
          else
            uniformPressure = uniformLoad * (WallStructure.GeoPts.UniformWidth.X - uniformOffset) / failureWidth * WallStructure.InternalEP.FKa;
        }

        Double slopeReach;

        // slopeReach is how far back the slope load is counted: 0.7·Ht, plus the bottom row's
        // length when O7HDepth is set.
        if (GlobalVar.Preferences.O7HDepth)
          slopeReach = 0.7 * WallStructure.Geometry.Ht + WallStructure.WallRows[WallStructure.WallRows.Count - 1].Length;
        else
          slopeReach = 0.7 * WallStructure.Geometry.Ht;

        // When the slope runs past slopeReach, the term is the triangle of rise out to the reach.
        // Example: reach 3.5, toe 0.5, tan 0.5, unit weight 19 and Ka 0.3 give 0.5·3·0.5·19·0.3 ≈
        // 4.28. Otherwise the slope triangle plus the flat rise over the rest of the reach, less
        // Util.ft_mt(1), is averaged over reach − toe.
        if (WallStructure.Geometry.SlopeLength + WallStructure.GeoPts.SlopeToe.X >= slopeReach)
          slopePressure = 0.5 * (slopeReach - WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle) *
            WallStructure.ExternalSoil.Gamma * WallStructure.InternalEP.FKa;
        else
          slopePressure = ((0.5 * WallStructure.Geometry.SlopeLength * Math.Tan(WallStructure.Geometry.SlopeAngle) * WallStructure.Geometry.SlopeLength +
            (WallStructure.GeoPts.SlopeOff.Y - WallStructure.GeoPts.GradeTop.Y) *
            (slopeReach - Util.ft_mt(1) - WallStructure.Geometry.SlopeLength)) / (slopeReach - WallStructure.GeoPts.SlopeToe.X)) *
            WallStructure.ExternalSoil.Gamma * WallStructure.InternalEP.FKa;
      }

      // The static result uses factor index 0, and NhiDesign scales the live loads by GdEv instead
      // of GdLl. The seismic result uses index 2, except that NhiDesign keeps index 0 throughout
      // and the uniform load keeps index 0 in both cases.
      if (!seismic)
      {
        // liveload gets added for service case
        if (GlobalVar.Preferences.NhiDesign)
          result = soilPressure * WallStructure.LoadFactors.GdEv[0] + liveLoadPressure * WallStructure.LoadFactors.GdEv[0] +
            liveLoad2Pressure * WallStructure.LoadFactors.GdEv[0] + deadLoadPressure * WallStructure.LoadFactors.GdEs[0] + slopePressure * WallStructure.LoadFactors.GdEv[0] + uniformPressure * WallStructure.LoadFactors.GdEv[0];
        else
          result = soilPressure * WallStructure.LoadFactors.GdEv[0] + liveLoadPressure * WallStructure.LoadFactors.GdLl[0] +
            liveLoad2Pressure * WallStructure.LoadFactors.GdLl[0] + deadLoadPressure * WallStructure.LoadFactors.GdEs[0] + slopePressure * WallStructure.LoadFactors.GdEv[0] + uniformPressure * WallStructure.LoadFactors.GdEv[0];

        return result;
      }

      if (GlobalVar.Preferences.NhiDesign)
        result = soilPressure * WallStructure.LoadFactors.GdEv[0] + liveLoadPressure * WallStructure.LoadFactors.GdEv[0] +
          liveLoad2Pressure * WallStructure.LoadFactors.GdEv[0] + deadLoadPressure * WallStructure.LoadFactors.GdEs[0] + slopePressure * WallStructure.LoadFactors.GdEv[0] + uniformPressure * WallStructure.LoadFactors.GdEv[0];
      else
        result = soilPressure * WallStructure.LoadFactors.GdEv[2] + liveLoadPressure * WallStructure.LoadFactors.GdLl[2] +
          liveLoad2Pressure * WallStructure.LoadFactors.GdLl[2] + deadLoadPressure * WallStructure.LoadFactors.GdEs[2] + slopePressure * WallStructure.LoadFactors.GdEv[2] + uniformPressure * WallStructure.LoadFactors.GdEv[0];

      return result;
    }

    /// <summary>
    /// Applies load factors in place to one layer's tension parts and sums them into Tmax and the
    /// pullout demand Tmax_po, which leaves out both live loads. Each call multiplies again, so it
    /// must run once per freshly computed set of parts. It returns unchanged when the layer at Idx,
    /// not the one passed in, is intermediate.
    /// </summary>
    public override void CalcGridPressure(Double height, Boolean seismic, Reinforcing reinforcing)
    {
      if (WallStructure.Reinforcing[Idx].Intermediate)
        return;

      reinforcing.Tmax_Pqdl *= WallStructure.LoadFactors.GdEs[0];
      reinforcing.Tmax_PqUnformdl *= WallStructure.LoadFactors.GdEv[0];

      if (GlobalVar.Preferences.NhiDesign)
      {
        reinforcing.Tmax_Pqll *= WallStructure.LoadFactors.GdEv[0];
        reinforcing.Tmax_Pqll2 *= WallStructure.LoadFactors.GdEv[0];
      }
      else
      {
        reinforcing.Tmax_Pqll *= WallStructure.LoadFactors.GdLl[0];
        reinforcing.Tmax_Pqll2 *= WallStructure.LoadFactors.GdLl[0];
      }

      // With water, and a back water elevation above zero, Tmax_Paw1 and Tmax_Paw3 replace Tmax_Pa
      // in both sums.
      if (WallStructure.Geometry.Water && WallStructure.GeoPts.W_ElevBack.Y > 0)
      {
        reinforcing.Tmax = reinforcing.Tmax_Paw1 + reinforcing.Tmax_Paw3 +
          reinforcing.Tmax_Pqll + reinforcing.Tmax_Pqll2 + reinforcing.Tmax_Pqdl + reinforcing.Tmax_PqUnformdl;
        reinforcing.Tmax_po = reinforcing.Tmax_Paw1 + reinforcing.Tmax_Paw3 +
          reinforcing.Tmax_Pqdl + reinforcing.Tmax_PqUnformdl;
      }
      else
      {
        reinforcing.Tmax = reinforcing.Tmax_Pa +
          reinforcing.Tmax_Pqll + reinforcing.Tmax_Pqll2 + reinforcing.Tmax_Pqdl + reinforcing.Tmax_PqUnformdl;
        reinforcing.Tmax_po = reinforcing.Tmax_Pa + reinforcing.Tmax_Pqdl + reinforcing.Tmax_PqUnformdl;
      }

      // The seismic sums reuse the factored static soil and dead parts. Only the Tult live-load
      // parts are refactored, with index 2.
      if (!seismic)
        return;

      if (GlobalVar.Preferences.NhiDesign)
      {
        reinforcing.Tult_Pqll *= WallStructure.LoadFactors.GdEv[2];
        reinforcing.Tult_Pqll2 *= WallStructure.LoadFactors.GdEv[2];
      }
      else
      {
        reinforcing.Tult_Pqll *= WallStructure.LoadFactors.GdLl[2];
        reinforcing.Tult_Pqll2 *= WallStructure.LoadFactors.GdLl[2];
      }

      reinforcing.Srs_tn = reinforcing.Tmax_Pa +
          reinforcing.Tult_Pqll + reinforcing.Tult_Pqll2 + reinforcing.Tmax_Pqdl + reinforcing.Tmax_PqUnformdl;

      reinforcing.Srs_po = reinforcing.Tmax_Pa + reinforcing.Tmax_Pqdl + reinforcing.Tmax_PqUnformdl;
    }

    /// <summary>
    /// Computes each layer's pullout resistance, capped at TAllow. In new-design mode it also
    /// lengthens layers by Geometry.Increment while the seismic or static pullout demand is unmet.
    /// FreinLength follows the last layer's length as it grows. Nothing happens when there are no
    /// layers or FRho has a zero tangent.
    /// </summary>
    public override void CalcPullout(WallStructure wallStructure)
    {
      Double length = 0;

      // F* is 0.67·tan φ of the internal soil; φ 30° gives about 0.387.
      Double fStar = 0.67 * Math.Tan(wallStructure.InternalSoil.Phi);

      if (wallStructure.Reinforcing.Count > 0)
      {
        if (Math.Tan(wallStructure.InternalEP.FRho) == 0)
          return;

        for (int i = 0; i < wallStructure.Reinforcing.Count; i++)
        {
          Double confinement;

          // For new designs with a batter under 20°, SetGridPastFp sets the embedment past the
          // failure plane, and the longest length so far is tracked.
          if (wallStructure.CalcMode == TCalcMode.cmNewCalc && wallStructure.Geometry.Batter < Util.Radians(20))
          {
            wallStructure.Reinforcing[i].Le = SetGridPastFp(i);

            if (wallStructure.Reinforcing[i].Lngth > length)
              length = wallStructure.Reinforcing[i].Lngth;

            // With MakeGridsEqualLength, the inner loop finds the longest layer and gives layer i
            // that length. Each layer therefore ends at least as long as every layer visited
            // before it.
            if (this.WallStructure.CalcMode == TCalcMode.cmNewCalc && GlobalVar.Preferences.MakeGridsEqualLength)
            {

              foreach (Reinforcing reinforcement in this.WallStructure.Reinforcing)
              {
                if (reinforcement.Lngth > length)
                  length = reinforcement.Lngth;
                this.WallStructure.Reinforcing[i].Lngth = length;
              }
            }
          }
          else
          {
            // Other cases take the embedment from GetPastFp. Intermediate layers also get LeLocal,
            // floored at zero, and an in-front embedment unless they sit on a block layer.
            wallStructure.Reinforcing[i].Le = GetPastFp(i);

            if (!wallStructure.Reinforcing[i].Intermediate)
              wallStructure.Reinforcing[i].Le = GetPastFp(i);
            else
            {
              wallStructure.Reinforcing[i].LeLocal = GetIntermediatePastFp(i);

              if(!wallStructure.Reinforcing[i].IsOnBlockLayer)
                wallStructure.Reinforcing[i].LeLocalInFront = GetIntermediateInFrontFp(i);

              if (wallStructure.Reinforcing[i].LeLocal < 0)
                wallStructure.Reinforcing[i].LeLocal = 0;
            }
          }

          // Intermediate layers replace the ordinary confinement with GetintermediateConfinement.
          confinement = GetConfinement(i);

          if (wallStructure.Reinforcing[i].Intermediate)
            confinement = GetintermediateConfinement(wallStructure, i);

          // An alpha of exactly 0 is taken as unset and defaults to 0.8.
          if (wallStructure.Reinforcing[i].Alpha == 0.0)
            wallStructure.Reinforcing[i].Alpha = 0.8;

          // The pullout resistance is 2 · confinement · F* · alpha · Rc · resistance factor.
          // Example: confinement 20, fStar 0.387 (0.67·tan30°), alpha 0.8, Rc 1 and factor 0.9 give
          // about 11.1. It is then capped at the layer's allowable tension.
          wallStructure.Reinforcing[i].Pullout = 2.0 * confinement * fStar * (wallStructure.Reinforcing[i].Alpha) *
            wallStructure.Reinforcing[i].Rc * WallStructure.LoadFactors.RfPo[0];

          if (wallStructure.Reinforcing[i].Pullout > wallStructure.Reinforcing[i].TAllow)
            wallStructure.Reinforcing[i].Pullout = wallStructure.Reinforcing[i].TAllow;

          // A non-positive pullout demand is set to 1. This keeps the ratios below, and those in
          // Layout, from dividing by zero or by a negative.
          if (wallStructure.Reinforcing[i].Tmax_po <= 0)
            wallStructure.Reinforcing[i].Tmax_po = 1;

          if (wallStructure.CalcMode == TCalcMode.cmNewCalc)
          {

            Double firstSPullout;

            // Seismic lengthening runs while the seismic pullout is below (Srs_po + Srt_po)·Rc and
            // CheckPulloutValue allows it. Each step grows the layer by one increment and
            // recomputes its seismic pullout. It is skipped when that demand sum is not positive.
            if (wallStructure.Seismic.SeismicOn)
            {
              firstSPullout = GetSeismicPullout(wallStructure, fStar, i);

              Double currentSPullout = 2 * firstSPullout;

              if (wallStructure.Reinforcing[i].Srs_po + wallStructure.Reinforcing[i].Srt_po > 0)
              {
                while ((wallStructure.Reinforcing[i].SPullout / (wallStructure.Reinforcing[i].Srs_po * wallStructure.Geometry.Rc +
                  wallStructure.Reinforcing[i].Srt_po * wallStructure.Geometry.Rc)) < 1)
                {
                  if (CheckPulloutValue(wallStructure, i, firstSPullout, currentSPullout))
                  {
                    wallStructure.Reinforcing[i].Lngth = wallStructure.Reinforcing[i].Lngth + wallStructure.Geometry.Increment;

                    if (i == (WallStructure.Reinforcing.Count - 1))
                      WallStructure.ResultData.FreinLength = WallStructure.Reinforcing[i].Lngth;

                    currentSPullout = GetSeismicPullout(wallStructure, fStar, i);
                  }
                  else
                    break;
                }
              }
            }

            // Static lengthening continues while pullout falls short of Tmax_po·Rc, but only when
            // a fixed length is set and the layer already exceeds it. A length past 4·Ht stops the
            // loop. Each step recomputes embedment, confinement and the capped pullout.
            while (((wallStructure.Seismic.SeismicOn &&
              wallStructure.Reinforcing[i].Srt_po + wallStructure.Reinforcing[i].Srs_po <= wallStructure.Reinforcing[i].Tmax_po * wallStructure.Reinforcing[i].Rc) ||
              wallStructure.Reinforcing[i].Pullout / wallStructure.Reinforcing[i].Tmax_po * wallStructure.Reinforcing[i].Rc < 1) &&
              wallStructure.Reinforcing[i].Tmax_po * wallStructure.Reinforcing[i].Rc > wallStructure.Reinforcing[i].Pullout &&
              wallStructure.Geometry.FixedLen > 0 && wallStructure.Reinforcing[i].Lngth > wallStructure.Geometry.FixedLen)
            {
              wallStructure.Reinforcing[i].Lngth = wallStructure.Reinforcing[i].Lngth + wallStructure.Geometry.Increment;

              if (wallStructure.Reinforcing[i].Lngth > (4 * WallStructure.Geometry.Ht))
                break;

              if (i == (WallStructure.Reinforcing.Count - 1))
                WallStructure.ResultData.FreinLength = WallStructure.Reinforcing[i].Lngth;

              if (wallStructure.Reinforcing[i].Lngth > length)
                length = wallStructure.Reinforcing[i].Lngth;

              wallStructure.Reinforcing[i].Le = GetPastFp(i);
              confinement = GetConfinement(i);


              if (this.WallStructure.CalcMode == TCalcMode.cmNewCalc && GlobalVar.Preferences.MakeGridsEqualLength)
              {
                foreach (Reinforcing reinforcement in this.WallStructure.Reinforcing)
                {
                  if (reinforcement.Lngth > length)
                    length = reinforcement.Lngth;
                  this.WallStructure.Reinforcing[i].Lngth = length;
                }
              }

              wallStructure.Reinforcing[i].Pullout = 2 * confinement * fStar * (wallStructure.Reinforcing[i].Alpha) * wallStructure.Reinforcing[i].Rc *
                WallStructure.LoadFactors.RfPo[0];

              if (wallStructure.Reinforcing[i].Pullout >= wallStructure.Reinforcing[i].TAllow)
                wallStructure.Reinforcing[i].Pullout = wallStructure.Reinforcing[i].TAllow;
            }
          }
          else
          {
            // Rechecks compute only the seismic pullout, using factor index 1, capped at
            // Ltds·RFcr.
            if (wallStructure.Seismic.SeismicOn)
            {
              wallStructure.Reinforcing[i].SPullout = 2 * confinement * fStar * (wallStructure.Reinforcing[i].Alpha) * wallStructure.Reinforcing[i].Rc *
                WallStructure.LoadFactors.RfPo[1];

              if (wallStructure.Reinforcing[i].SPullout >= (wallStructure.Reinforcing[i].Ltds * wallStructure.Reinforcing[i].RFcr))
                wallStructure.Reinforcing[i].SPullout = wallStructure.Reinforcing[i].Ltds * wallStructure.Reinforcing[i].RFcr;
            }
          }

          // NormalPullout records the confinement actually used, after any intermediate override.
          wallStructure.Reinforcing[i].NormalPullout = confinement;

          if (WallStructure.Reinforcing[i].Intermediate && !WallStructure.Reinforcing[i].IsOnBlockLayer)
            CalcFrontPullout(wallStructure, i);

          // Negative overall pullout ratios are clamped to zero.
          if (wallStructure.OFoS.Pullout < 0)
            wallStructure.OFoS.Pullout = 0;

          if (wallStructure.seisOFoS.Pullout < 0)
            wallStructure.seisOFoS.Pullout = 0;
        }
      }
    }

    /// <summary>
    /// Points this design and both earth-pressure objects at the given section and structure,
    /// clears FRho and FRho_S, and prepares seismic data when seismic is on. Calculate calls it
    /// first, so failure angles from an earlier run are cleared before use.
    /// </summary>
    public override void CalcInitialize(Section section, WallStructure wallStructure)
    {
      Section = section;
      WallStructure = wallStructure;

      WallStructure.ExternalEP.Section = section;
      WallStructure.ExternalEP.WallStructure = wallStructure;

      WallStructure.InternalEP.Section = section;
      WallStructure.InternalEP.WallStructure = wallStructure;

      WallStructure.InternalEP.FRho = 0;
      WallStructure.InternalEP.FRho_S = 0;

      if (WallStructure.Seismic.SeismicOn)
        SetupSeismic();
    }

    /// <summary>
    /// PHIfs = eta·((Sglobal/Pa)·Ff)^kappa; the division binds before the multiplication.
    /// Sglobal/Pa = 2 with Ff 0.5 gives eta·1^kappa = eta. Sglobal and Ff must be set first.
    /// </summary>
    private Double GetFacingStiffness()
    {
      return (Section.WallStructure.InternalEP as EarthPressureSStiffness).eta * Math.Pow(((Section.WallStructure.InternalEP as EarthPressureSStiffness).Sglobal / (Section.WallStructure.InternalEP as EarthPressureSStiffness).Pa * (Section.WallStructure.InternalEP as EarthPressureSStiffness).Ff),
       (Section.WallStructure.InternalEP as EarthPressureSStiffness).kappa);
    }

    /// <summary>
    /// Each layer's factor rises linearly from Dtmax0 at the wall top to 1 at depth zb, and stays
    /// at 1 below that. Example: Dtmax0 0.4, zb 2 and a layer 1 below the top give 0.4 + 0.5·0.6 =
    /// 0.7.
    /// </summary>
    private void GetDtmax(List<Reinforcing> reinforcings)
    {
      foreach (Reinforcing rein in reinforcings)
      {
        double distance = WallStructure.Geometry.Ht - rein.ReinOrigin.Y;

        if (distance < (Section.WallStructure.InternalEP as EarthPressureSStiffness).zb)
          rein.Dtmax = (Section.WallStructure.InternalEP as EarthPressureSStiffness).Dtmax0 + (distance / (Section.WallStructure.InternalEP as EarthPressureSStiffness).zb) * (1 - (Section.WallStructure.InternalEP as EarthPressureSStiffness).Dtmax0);
        else
          rein.Dtmax = 1;
      }
    }

    /// <summary>
    /// zb = Ch·Ht^y·PHIfb, so PHIfb must be computed before this.
    /// </summary>
    private Double Getzb()
    {
      return (Section.WallStructure.InternalEP as EarthPressureSStiffness).Ch * Math.Pow(WallStructure.Geometry.Ht, (Section.WallStructure.InternalEP as EarthPressureSStiffness).y) *
        (Section.WallStructure.InternalEP as EarthPressureSStiffness).PHIfb;
    }
    /// <summary>
    /// Tributary vertical spacing for layer i. The first layer spans from the wall top to the
    /// midpoint with the layer below it. An interior layer spans half the distance between its
    /// neighbours. The last layer takes half the elevation of the layer above it. A single layer
    /// spans the whole height. Example: Ht 5.4 with origins 5.0, 4.4 and 3.8 gives 0.7 for the
    /// first layer and 0.6 for the second.
    /// </summary>
    private Double GetReinforcingSv(int i)
    {
      Double sv = 0.0;

      if (i == 0 && WallStructure.Reinforcing.Count > 1)
        sv = WallStructure.Geometry.Ht - (WallStructure.Reinforcing[i].ReinOrigin.Y +
          WallStructure.Reinforcing[i + 1].ReinOrigin.Y) / 2;
      else if (i < WallStructure.Reinforcing.Count - 1)
        sv =
          (WallStructure.Reinforcing[i - 1].ReinOrigin.Y - WallStructure.Reinforcing[i + 1].ReinOrigin.Y) / 2;
      else if (i == 0)
        sv = WallStructure.Geometry.Ht;
      else
        sv = WallStructure.Reinforcing[i - 1].ReinOrigin.Y / 2;

      return sv;
    }

    /// <summary>
    /// Tmax = Sv·(Ht·γ/1000·Dtmax + Href/Ht·3.5·γs/1000 +
    /// LiveLoad)·Kavh·PHIfb·PHIg·PHIfs·PHIlocal·PHIc, then multiplied by 1000. Example with every
    /// factor 1 and Href and LiveLoad 0: Sv 0.6, Ht 5, γ 20000 and Kavh 0.3 give 0.6·100·0.3 = 18,
    /// then 18000.
    /// </summary>
    private void GetTmax(List<Reinforcing> reinforcings)
    {
      foreach (Reinforcing reinforceing in reinforcings)
      {
        double ratio = 3.5;

        reinforceing.Tmax = reinforceing.Sv * (WallStructure.Geometry.Ht * WallStructure.InFillSoil.Gamma / 1000 * reinforceing.Dtmax +
          (Section.WallStructure.InternalEP as EarthPressureSStiffness).Href / WallStructure.Geometry.Ht * ratio * WallStructure.SurchargeSoil.Gamma / 1000 + WallStructure.Geometry.LiveLoad) *
          (Section.WallStructure.InternalEP as EarthPressureSStiffness).Kavh * (Section.WallStructure.InternalEP as EarthPressureSStiffness).PHIfb * (Section.WallStructure.InternalEP as EarthPressureSStiffness).PHIg * (Section.WallStructure.InternalEP as EarthPressureSStiffness).PHIfs *
          reinforceing.PHIlocal * (Section.WallStructure.InternalEP as EarthPressureSStiffness).PHIc;

        reinforceing.Tmax *= 1000;

        // The stiffness Tmax is also the demand of the pullout and connection checks.
        reinforceing.Tmax_po = reinforceing.Tmax_cn = reinforceing.Tmax;
      }
    }

    /// <summary>
    /// PHIc = e^(lamda·(c/γ)·Ht), using the internal soil, so zero cohesion gives exactly 1.
    /// </summary>
    private Double GetPHIc()
    {
      return Math.Pow(Math.E, (Section.WallStructure.InternalEP as EarthPressureSStiffness).lamda * ((WallStructure.InternalSoil.Coh / WallStructure.InternalSoil.Gamma) *
        (WallStructure.Geometry.Ht)));
    }
    /// <summary>
    /// Each layer's local stiffness is Ji·Rc/Sv/1000, using the layer's own Rc, so Ji must already
    /// be set.
    /// </summary>
    private void GetSLocal()
    {
      Double slocal = 0;

      foreach (Reinforcing rein in WallStructure.Reinforcing)
      {
        slocal = (rein).Ji * (rein).Rc / (rein).Sv / 1000;

        rein.Slocal = slocal;
      }
    }

    /// <summary>
    /// Ji is the layer's TStrain_2prcnt divided by 1000.
    /// </summary>
    private void GetJi()
    {
      foreach (Reinforcing reinforceing in WallStructure.Reinforcing)
      {
        reinforceing.Ji = reinforceing.TStrain_2prcnt / 1000;
      }
    }

    /// <summary>
    /// Averages Rc·Ji/Sv over all layers without the 1000 divisor used in SLocal, which matches
    /// what GetPHILocal divides by. With no layers the result is 0/0, which is NaN.
    /// </summary>
    private void GetSLocalAvg()
    {
      Double slocalavg = 0;

      foreach (Reinforcing rein in WallStructure.Reinforcing)
      {
        slocalavg += rein.Rc * rein.Ji / rein.Sv;
      }

      (Section.WallStructure.InternalEP as EarthPressureSStiffness).SlocalAvg = slocalavg / WallStructure.Reinforcing.Count;
    }
    /// <summary>
    /// PHIlocal is the square root of a layer's Rc·Ji/Sv over the average. A layer 1.44 times the
    /// average gets 1.2, and an average layer gets 1.
    /// </summary>
    private void GetPHILocal()
    {
      for (int i = 0; i < WallStructure.Reinforcing.Count; i++)
      {
        WallStructure.Reinforcing[i].PHIlocal = Math.Sqrt((WallStructure.Reinforcing[i].Rc * WallStructure.Reinforcing[i].Ji / WallStructure.Reinforcing[i].Sv) / (Section.WallStructure.InternalEP as EarthPressureSStiffness).SlocalAvg);
      }
    }
    /// <summary>
    /// PHIfb = (Kabh/Kavh)^d, so equal coefficients give 1.
    /// </summary>
    private Double GetPHIFacingBatter()
    {
      return Math.Pow(((Section.WallStructure.InternalEP as EarthPressureSStiffness).Kabh / (Section.WallStructure.InternalEP as EarthPressureSStiffness).Kavh), (Section.WallStructure.InternalEP as EarthPressureSStiffness).d);
    }
    /// <summary>
    /// PHIg = alphi·(Sglobal/Pa)^beta, so Sglobal must be set first.
    /// </summary>
    private Double GetPHIglobal()
    {
      return (Section.WallStructure.InternalEP as EarthPressureSStiffness).alphi * Math.Pow(((Section.WallStructure.InternalEP as EarthPressureSStiffness).Sglobal / (Section.WallStructure.InternalEP as EarthPressureSStiffness).Pa), (Section.WallStructure.InternalEP as EarthPressureSStiffness).beta); 
    }
    /// <summary>
    /// Sums the wall-level Rc times each layer's TStrain_2prcnt, then divides by Ht and by 1000.
    /// Three layers of 500 with Rc 1 and Ht 5 give 0.3.
    /// </summary>
    private Double GetSglobal()
    {
      Double sum = 0;

      foreach (Reinforcing rein in WallStructure.Reinforcing)
        sum += (WallStructure.Geometry.Rc) * rein.TStrain_2prcnt;

      return sum / WallStructure.Geometry.Ht / 1000;
    }
    /// <summary>
    /// Ff = 1.5·Ht³·Pa / (E·b³·heff/Ht), where b is the depth of the second wall row, so at least
    /// two rows must exist.
    /// </summary>
    private Double GetFacingStiffnessParameter()
    {
      return 1.5 * (Math.Pow(WallStructure.Geometry.Ht, 3) * (Section.WallStructure.InternalEP as EarthPressureSStiffness).Pa) / ((Section.WallStructure.InternalEP as EarthPressureSStiffness).E * Math.Pow(WallStructure.WallRows[1].Depth_M, 3)
        * ((Section.WallStructure.InternalEP as EarthPressureSStiffness).heff / WallStructure.Geometry.Ht));
    }
    /// <summary>
    /// Builds the block column and tries a gravity design. A reinforced design follows when gravity
    /// fails or is overridden, or when the vendor name check applies: Gravity is cleared, Calculate
    /// runs in new mode, the wall top is checked, then Calculate runs in recheck mode. Recheck
    /// requests go straight to the last step. Both paths end by recomputing geometry and the
    /// minimum safety ratios.
    /// </summary>
    public override void Layout(TCalcMode calc)
    {
      if (calc == TCalcMode.cmNewCalc)
      {
        Double lift = 0;

        // The lift is the first available block's height. When several blocks exist and the first
        // type code starts with C, the second block's height is used instead.
        if (GlobalVar.BlocksAvailable.Count == 1)
          lift = GlobalVar.BlocksAvailable[0].Height_M;
        else if (GlobalVar.BlocksAvailable[0].Blktype.Substring(0, 1) != "C")
          lift = GlobalVar.BlocksAvailable[0].Height_M;
        else
          lift = GlobalVar.BlocksAvailable[1].Height_M;

        Int32 rowCount;

        Boolean topBlkIsCapBlk = false;

        // For two vendor names with cap blocks, rows are counted below the cap, and topBlkIsCapBlk
        // is set when the leftover is within CapOffset. Without caps, a leftover beyond CapOffset
        // adds a row and marks the top as a cap. Convert.ToInt32 rounds to the nearest integer,
        // with ties to even.
        if (GlobalVar.BlockVendor.CompanyName == "Ultrablock" || GlobalVar.BlockVendor.CompanyName == "TerraBlock")
        {
          if (GlobalVar.CapBlocks.Count > 0)
          {
            rowCount = Convert.ToInt32((WallStructure.Geometry.Ht - GlobalVar.CapBlocks[0].Height_M) / lift);

            if (WallStructure.Geometry.Ht - (lift * rowCount + GlobalVar.CapBlocks[0].Height_M) > WallStructure.Geometry.CapOffset)
              topBlkIsCapBlk = false;
            else
              topBlkIsCapBlk = true;
          }
          else
          {
            rowCount = Convert.ToInt32((WallStructure.Geometry.Ht - GlobalVar.FaceBlocks[0].Height_M) / lift);

            if (WallStructure.Geometry.Ht - (lift * rowCount + GlobalVar.FaceBlocks[0].Height_M) > WallStructure.Geometry.CapOffset)
            {
              rowCount++;
              topBlkIsCapBlk = true;
            }
          }
        }
        else
        {
          // Other vendors add a row when the leftover above the counted courses and the top block
          // exceeds CapOffset. Example without caps: Ht 2.0 and lift 0.2 give rowCount 9 and a
          // leftover of 0, so no extra row.
          if (GlobalVar.CapBlocks.Count > 0)
          {
            rowCount = Convert.ToInt32((WallStructure.Geometry.Ht - GlobalVar.CapBlocks[0].Height_M) / lift);

            if (WallStructure.Geometry.Ht - (lift * rowCount + GlobalVar.CapBlocks[0].Height_M) > WallStructure.Geometry.CapOffset)
              rowCount++;
          }
          else
          {
            // wall height minus base blok height

            rowCount = Convert.ToInt32((WallStructure.Geometry.Ht - lift) / lift);

            // subtract top block height from wall height and subtract result from top of wall.
            // if result is greater than offset then add a layer of blocks
            // ensures wall top is below cap offset
            // we must do thin to base and not block size so we can place 
            // blocks where they geometrically belong if need be

            if (WallStructure.Geometry.Ht - (lift * rowCount + lift) > WallStructure.Geometry.CapOffset)
              rowCount++;
          }
        }

        // minus base block hgt

        Double rowTop = (Single)(rowCount * lift);

        // Row 0 is the top row. It gets a cap block when any exist, otherwise a face block. For
        // the two named vendors, a cap block is used only when the top counts as a cap and the
        // leftover is under half a face block.
        Row row = new Row();
        row.Blocks = new List<BlockRec>();

        if (GlobalVar.BlockVendor.CompanyName == "Ultrablock" || GlobalVar.BlockVendor.CompanyName == "TerraBlock")
        {
          if(topBlkIsCapBlk)
          {
            if (GlobalVar.CapBlocks.Count > 0)
            {
              // if difference between blocklift and required block height required are less than the top block, then insert the top cap block here

              if ((WallStructure.Geometry.Ht - (rowCount * lift + GlobalVar.CapBlocks[0].Height_M)) < (GlobalVar.FaceBlocks[0].Height_M / 2.0))
                row.Blocks.Add(new WallBlocks(GlobalVar.CapBlocks[0]));
              else
              {
                WallBlocks capBlk = new WallBlocks(GlobalVar.FaceBlocks[0]);

                row.Blocks.Add(capBlk);
              }
            }
            else
            {
              WallBlocks capBlk = new WallBlocks(GlobalVar.FaceBlocks[0]);

              row.Blocks.Add(capBlk);
            }
          }
          else
          {
            WallBlocks capBlk = new WallBlocks(GlobalVar.FaceBlocks[0]);

            row.Blocks.Add(capBlk);
          }
        }
        else
        {
          if (GlobalVar.CapBlocks.Count > 0)
            row.Blocks.Add(new WallBlocks(GlobalVar.CapBlocks[0]));
          else
            row.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
        }

        WallStructure.WallRows.Add(row);

        Section.WallStructures.Add(WallStructure);

        // The top block sits at rowCount·lift. Its X is that height times tan(Alpha − π/2), which
        // sets the face back for the batter.
        if (GlobalVar.CapBlocks.Count > 0)
          WallStructure.WallRows[0].Blocks[0].BlockOrigin = new PointF((float)(rowTop * Math.Tan(WallStructure.Geometry.Alpha - (Math.PI / 2))), (float)rowTop);
        else
          WallStructure.WallRows[0].Blocks[0].BlockOrigin = new PointF((float)(rowTop * Math.Tan(WallStructure.Geometry.Alpha - (Math.PI / 2))), (float)rowTop);

        WallStructure.WallRows[0].Blocks[0].Vendor = row.Blocks[0].Vendor;
        WallStructure.WallRows[0].CopyBlock(row.Blocks[0]);

        // Each further row is a face block one lift lower, so rows run from the top (index 0) to
        // the base. Heights under Tolerance snap to 0. Example: rowCount 9 and lift 0.2 give a top
        // at 1.8, then rows at 1.6, 1.4 and so on down to 0.
        rowTop -= (float)lift;

        // insert foundation blocks

        for (int j = 1; j <= rowCount; j++)
        {
          row = new Row();
          row.Blocks = new List<BlockRec>();

          WallBlocks block = new WallBlocks(GlobalVar.FaceBlocks[0]);

          row.Blocks.Add(block);

          if (rowTop < GlobalVar.Tolerance)
            rowTop = 0;

          row.Blocks[0].BlockOrigin = new PointF((float)(rowTop * Math.Tan(WallStructure.Geometry.Alpha - (Math.PI / 2.0))), (float)rowTop);

          WallStructure.WallRows.Add(row);

          WallStructure.WallRows[j].Blocks[0].Vendor = row.Blocks[0].Vendor;

          WallStructure.WallRows[j].CopyBlock(row.Blocks[0]);

          rowTop -= (float)lift;

          Section.WallStructures.Add(Section.WallStructure);

          WallStructure = Section.WallStructures[Section.WallStructures.Count - 1];
        }

        // DesignHt is measured from the origin of the last, lowest row.
        WallStructure.Geometry.DesignHt = WallStructure.Geometry.Ht - WallStructure.WallRows[WallStructure.WallRows.Count - 1].BlockOrigin.Y;

        Boolean gravityPasses = false;

        WallStructure.BlkVendor = GlobalVar.BlockVendor.CompanyName;
        WallStructure.GrdVendor = GlobalVar.GridVendor;

        // new wall may have different sizes and a full reinforced wall will be set for pullout

        Design design = null;

        // The gravity design class matches the edition chosen on the section.
        switch (Section.DesignMethod)
        {
          case TDesignMethod.LRFD_9th_Ed:
            design = new Gravity_LRFD_9th_Ed(Section);
            break;
          case TDesignMethod.LRFD_10th_Ed:
            design = new Gravity_LRFD_10th_Ed(Section);
            break;
        }

        AnalysisLibrary.Routines.Routines.AddSoilBlocks(Section, WallStructure);

        gravityPasses = design.Calculate(TCalcMode.cmNewCalc);

        // Forced reinforcing, or a failed base-to-height check, overrides a passing gravity
        // result.
        if (Section.ForceReinforcing || !AnalysisLibrary.Routines.Routines.CheckBaseToHeight(WallStructure))
          gravityPasses = false;
        
        // A passing gravity wall returns here, unless CheckName succeeds on the upper-cased vendor
        // name; in that case the reinforced design still runs.
        if (gravityPasses && !AnalysisLibrary.Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS"))
          return;

        // From here on the wall is treated as reinforced. The new-design pass sizes the layers,
        // CheckTopOfWall adjusts the top, and the recheck pass recomputes all results with the
        // final layout.
        GlobalVar.Gravity = false;

        foreach (Reinforcing reinforce in WallStructure.Reinforcing)
          UpdateReinforcing(reinforce);

        WallStructure.CalcMode = TCalcMode.cmNewCalc;

        AddSoilBlocks(Section, WallStructure);

        Calculate(TCalcMode.cmNewCalc, WallStructure.Reinforcing);

        CheckTopOfWall(Section, WallStructure);

        WallStructure.CalcMode = TCalcMode.cmReCalc;

        Calculate(TCalcMode.cmReCalc, WallStructure.Reinforcing);
      }
      else
      {
        CheckTopOfWall(Section, WallStructure);
        WallStructure.CalcMode = TCalcMode.cmReCalc;
        Calculate(TCalcMode.cmReCalc, WallStructure.Reinforcing);
      }

      CalcGeometry(WallStructure.Geometry.Ht);

      // The overall ratios start at 1000, so the first real layer ratio replaces them; a wall with
      // no qualifying layers keeps 1000.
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
        if (!WallStructure.Reinforcing[i].Intermediate && WallStructure.Reinforcing[i].OFoS.SlidingRein < WallStructure.OFoS.SlidingRein)
          WallStructure.OFoS.SlidingRein = WallStructure.Reinforcing[i].OFoS.SlidingRein;

        // Intermediate layers are left out of the sliding and pullout minima. They still add to
        // the pullout totals and to the connection minimum.
        if (!WallStructure.Reinforcing[i].Intermediate && WallStructure.Reinforcing[i].Pullout / WallStructure.Reinforcing[i].Tmax_po < WallStructure.OFoS.Pullout)
          WallStructure.OFoS.Pullout = WallStructure.Reinforcing[i].Pullout / WallStructure.Reinforcing[i].Tmax_po;

        if (WallStructure.Seismic.SeismicOn)
        {
          if (WallStructure.Reinforcing[i].SeisOFoS != null && WallStructure.Reinforcing[i].SeisOFoS.SlidingRein < WallStructure.seisOFoS.SlidingRein)
            WallStructure.seisOFoS.SlidingRein = WallStructure.Reinforcing[i].SeisOFoS.SlidingRein;

          if (WallStructure.Reinforcing[i].SeisOFoS != null && WallStructure.Reinforcing[i].SeisOFoS.SlidingReinPae < WallStructure.seisOFoS.SlidingReinPae)
            WallStructure.seisOFoS.SlidingReinPae = WallStructure.Reinforcing[i].SeisOFoS.SlidingReinPae;

          if (WallStructure.Reinforcing[i].SeisOFoS != null && WallStructure.Reinforcing[i].SeisOFoS.SlidingReinPir < WallStructure.seisOFoS.SlidingReinPir)
            WallStructure.seisOFoS.SlidingReinPir = WallStructure.Reinforcing[i].SeisOFoS.SlidingReinPir;
        }

        WallStructure.TotalPullout += WallStructure.Reinforcing[i].Pullout;
        WallStructure.TotalPulloutS += WallStructure.Reinforcing[i].SPullout;

        double connRatio;

        // The connection ratio is Conn/Tmax, multiplied by IFoS.ConnPeak only under the
        // AASHTO_17th_Ed method. Conn 30 and Tmax 20 give 1.5.
        if (Section.DesignMethod == TDesignMethod.AASHTO_17th_Ed)
          connRatio = WallStructure.Reinforcing[i].Conn * WallStructure.IFoS.ConnPeak / WallStructure.Reinforcing[i].Tmax;
        else
          connRatio = (WallStructure.Reinforcing[i].Conn / WallStructure.Reinforcing[i].Tmax);

        if (connRatio < WallStructure.OFoS.ConnPeak)
          WallStructure.OFoS.ConnPeak = connRatio;
      }

      // Optionally adds the base shear for the vertical force at index 1 to both pullout totals.
      if (GlobalVar.Preferences.BlockShearInTotalPullout)
      {
        WallStructure.TotalPullout += WallStructure.GetBaseShear(WallStructure.ResultData.Vert[1]);
        WallStructure.TotalPulloutS += WallStructure.GetBaseShear(WallStructure.ResultData.Vert[1]);
      }
    }

    /// <summary>
    /// Factors layer idx's tension parts in place and copies the live and dead parts to the TmaxCn
    /// connection set. It then sums Tmax and the pullout demand Tmax_po, which excludes live loads.
    /// Soil and slope parts use GdEh, or GdEv under NhiDesign. A second call on the same parts
    /// factors them twice.
    /// </summary>
    public override void AddLoadFactors(int idx)
    {
      if (GlobalVar.Preferences.NhiDesign)
      {
        WallStructure.Reinforcing[idx].Tmax_Pa *= WallStructure.LoadFactors.GdEv[0];
        WallStructure.Reinforcing[idx].Tmax_Pqslp *= WallStructure.LoadFactors.GdEv[0];
      }
      else
      {
        WallStructure.Reinforcing[idx].Tmax_Pa *= WallStructure.LoadFactors.GdEh[0];
        WallStructure.Reinforcing[idx].Tmax_Pqslp *= WallStructure.LoadFactors.GdEh[0];
      }

      if (WallStructure.Geometry.Water && WallStructure.GeoPts.W_ElevBack.Y > 0)
      {
        WallStructure.Reinforcing[idx].Tmax_Paw1 *= WallStructure.LoadFactors.GdEh[0];
        WallStructure.Reinforcing[idx].Tmax_Paw2 *= WallStructure.LoadFactors.GdEh[0];
        WallStructure.Reinforcing[idx].Tmax_Paw3 *= WallStructure.LoadFactors.GdEh[0];
      }

      if (GlobalVar.Preferences.NhiDesign)
      {
        WallStructure.Reinforcing[idx].Tmax_Pqll *= WallStructure.LoadFactors.GdEv[0];
        WallStructure.Reinforcing[idx].TmaxCn_Pqll = WallStructure.Reinforcing[idx].Tmax_Pqll;
        WallStructure.Reinforcing[idx].Tmax_Pqll2 *= WallStructure.LoadFactors.GdEv[0];
        WallStructure.Reinforcing[idx].TmaxCn_Pqll2 = WallStructure.Reinforcing[idx].Tmax_Pqll2;
      }
      else
      {
        WallStructure.Reinforcing[idx].Tmax_Pqll *= WallStructure.LoadFactors.GdLl[0];
        WallStructure.Reinforcing[idx].TmaxCn_Pqll = WallStructure.Reinforcing[idx].Tmax_Pqll;
        WallStructure.Reinforcing[idx].Tmax_Pqll2 *= WallStructure.LoadFactors.GdLl[0];
        WallStructure.Reinforcing[idx].TmaxCn_Pqll2 = WallStructure.Reinforcing[idx].Tmax_Pqll2;
      }

      WallStructure.Reinforcing[idx].Tmax_Pqdl *= WallStructure.LoadFactors.GdEs[0];
      WallStructure.Reinforcing[idx].TmaxCn_Pqdl = WallStructure.Reinforcing[idx].Tmax_Pqdl;
      WallStructure.Reinforcing[idx].Tmax_Pqdl2 *= WallStructure.LoadFactors.GdEs[0];
      WallStructure.Reinforcing[idx].TmaxCn_Pqdl2 = WallStructure.Reinforcing[idx].Tmax_Pqdl2;
      WallStructure.Reinforcing[idx].Tmax_PqUnformdl *= WallStructure.LoadFactors.GdEv[0];
      WallStructure.Reinforcing[idx].TmaxCn_PqUnformdl = WallStructure.Reinforcing[idx].Tmax_PqUnformdl;

      // With water above the base, the water parts replace Tmax_Pa, and the slope part is left out
      // of both sums.
      if (CheckForWaterAboveBase(WallStructure))
      {
        WallStructure.Reinforcing[idx].Tmax =
          WallStructure.Reinforcing[idx].Tmax_Paw1 + WallStructure.Reinforcing[idx].Tmax_Paw3 +
          WallStructure.Reinforcing[idx].Tmax_Pqll + WallStructure.Reinforcing[idx].Tmax_Pqll2 +
          WallStructure.Reinforcing[idx].Tmax_Pqdl + WallStructure.Reinforcing[idx].Tmax_Pqdl2 + WallStructure.Reinforcing[idx].Tmax_PqUnformdl;

        // When the layer above is intermediate, connection demand is split in half between the two
        // layers, so Tmax 20 gives 10 each. For idx 0, Tmax_cn is not set here.
        if (idx > 0 && !WallStructure.Reinforcing[idx - 1].Intermediate)
          WallStructure.Reinforcing[idx].Tmax_cn = WallStructure.Reinforcing[idx].Tmax;
        else if (idx > 0)
        {
          WallStructure.Reinforcing[idx].Tmax_cn = WallStructure.Reinforcing[idx].Tmax / 2;
          WallStructure.Reinforcing[idx - 1].Tmax_cn = WallStructure.Reinforcing[idx].Tmax / 2;
        }

        WallStructure.Reinforcing[idx].Tmax_po =
          WallStructure.Reinforcing[idx].Tmax_Paw1 + WallStructure.Reinforcing[idx].Tmax_Paw3 +
          WallStructure.Reinforcing[idx].Tmax_Pqdl + WallStructure.Reinforcing[idx].Tmax_Pqdl2 + WallStructure.Reinforcing[idx].Tmax_PqUnformdl;
      }
      else
      {
        WallStructure.Reinforcing[idx].Tmax =
          WallStructure.Reinforcing[idx].Tmax_Pa + WallStructure.Reinforcing[idx].Tmax_Pqslp +
          WallStructure.Reinforcing[idx].Tmax_Pqll + WallStructure.Reinforcing[idx].Tmax_Pqll2 +
          WallStructure.Reinforcing[idx].Tmax_Pqdl + WallStructure.Reinforcing[idx].Tmax_Pqdl2 + WallStructure.Reinforcing[idx].Tmax_PqUnformdl;

        if (idx > 0 && !WallStructure.Reinforcing[idx - 1].Intermediate)
          WallStructure.Reinforcing[idx].Tmax_cn = WallStructure.Reinforcing[idx].Tmax;
        else if (idx > 0)
        {
          WallStructure.Reinforcing[idx].Tmax_cn = WallStructure.Reinforcing[idx].Tmax / 2;
          WallStructure.Reinforcing[idx - 1].Tmax_cn = WallStructure.Reinforcing[idx].Tmax / 2;
        }

        WallStructure.Reinforcing[idx].Tmax_po =
          WallStructure.Reinforcing[idx].Tmax_Pa + WallStructure.Reinforcing[idx].Tmax_Pqslp +
          WallStructure.Reinforcing[idx].Tmax_Pqdl +
          WallStructure.Reinforcing[idx].Tmax_Pqdl2 + WallStructure.Reinforcing[idx].Tmax_PqUnformdl;
      }

      // The seismic sums apply index-2 factors to the ultimate live parts and reuse the already
      // factored static parts for everything else.
      if (!WallStructure.Seismic.SeismicOn)
        return;

      if (GlobalVar.Preferences.NhiDesign)
      {
        WallStructure.Reinforcing[idx].Tult_Pqll *= WallStructure.LoadFactors.GdEv[2];
        WallStructure.Reinforcing[idx].Tult_Pqll2 *= WallStructure.LoadFactors.GdEv[2];
      }
      else
      {
        WallStructure.Reinforcing[idx].Tult_Pqll *= WallStructure.LoadFactors.GdLl[2];
        WallStructure.Reinforcing[idx].Tult_Pqll2 *= WallStructure.LoadFactors.GdLl[2];
      }

      WallStructure.Reinforcing[idx].Srs_tn = WallStructure.Reinforcing[idx].Tmax_Pa +
        WallStructure.Reinforcing[idx].Tmax_Pqslp + WallStructure.Reinforcing[idx].Tult_Pqll + WallStructure.Reinforcing[idx].Tult_Pqll2 +
        WallStructure.Reinforcing[idx].Tmax_Pqdl + WallStructure.Reinforcing[idx].Tmax_Pqdl2 + WallStructure.Reinforcing[idx].Tmax_PqUnformdl;

      WallStructure.Reinforcing[idx].Srs_po = WallStructure.Reinforcing[idx].Tmax_Pa +
        WallStructure.Reinforcing[idx].Tmax_Pqslp +
        WallStructure.Reinforcing[idx].Tmax_Pqdl + WallStructure.Reinforcing[idx].Tmax_Pqdl2 + WallStructure.Reinforcing[idx].Tmax_PqUnformdl;
    }

    /// <summary>
    /// Checks the layer at Idx. It builds the tributary section, sums the tension parts, scales
    /// them by VertSection/Rc and adds water. It then takes connection and tensile capacity from
    /// the facing weight above and compares. In new design, a failing secondary layer is swapped
    /// for the next stronger grid and retested, and a failing primary layer shrinks LayerSpacing by
    /// one course.
    /// </summary>
    public override Boolean TestLayer()
    {
      while (!Abort)
      {
        SetVerticalSection();
        SetVerticalSectionIntermediate();

        double waterAdj = 0.0;

        // The water head is back − layer when the front level is below the layer, otherwise back −
        // front, times GammaWater. It is zero when the back level is not above the front. Example:
        // back 3, layer 1, front 0.5 and GammaWater 9.81 give 2·9.81 = 19.62.
        if (CheckForWaterAboveBase(WallStructure))
        {
          if (WallStructure.Reinforcing[Idx].ReinOrigin.Y < WallStructure.GeoPts.W_ElevBack.Y)
          {
            if (WallStructure.GeoPts.W_ElevBack.Y > WallStructure.GeoPts.W_ElevFront.Y)
            {
              if (WallStructure.GeoPts.W_ElevFront.Y < WallStructure.Reinforcing[Idx].ReinOrigin.Y)
                waterAdj = ((WallStructure.GeoPts.W_ElevBack.Y - WallStructure.Reinforcing[Idx].ReinOrigin.Y) * GammaWater);
              else
                waterAdj = ((WallStructure.GeoPts.W_ElevBack.Y - WallStructure.GeoPts.W_ElevFront.Y) * GammaWater);
            }

            WallStructure.Reinforcing[Idx].Tmax_Water = waterAdj * WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
          }
          else
            WallStructure.Reinforcing[Idx].Tmax_Water = 0;
        }

        // Factors this layer's parts first, so the sums below read factored values.
        CalcGridPressure(WallStructure.Reinforcing[Idx].VertCenter, WallStructure.Seismic.SeismicOn, WallStructure.Reinforcing[Idx]);

        // Tmax is built from Tmax_Paw3 when it is positive, otherwise from Tmax_Paw1, plus slope,
        // live and dead parts, less Tmax_PaC. Tmax_po leaves out the live loads.
        if (CheckForWaterAboveBase(WallStructure))
        {
          if (WallStructure.Reinforcing[Idx].Tmax_Paw3 > 0)
          {
            WallStructure.Reinforcing[Idx].Tmax = WallStructure.Reinforcing[Idx].Tmax_Paw3 +
              WallStructure.Reinforcing[Idx].Tmax_Pqslp + WallStructure.Reinforcing[Idx].Tmax_Pqll + WallStructure.Reinforcing[Idx].Tmax_Pqll2 +
            WallStructure.Reinforcing[Idx].Tmax_Pqdl + WallStructure.Reinforcing[Idx].Tmax_Pqdl2 + WallStructure.Reinforcing[Idx].Tmax_PqUnformdl - WallStructure.Reinforcing[Idx].Tmax_PaC;

            WallStructure.Reinforcing[Idx].Tmax_po = WallStructure.Reinforcing[Idx].Tmax_Paw3 +
              WallStructure.Reinforcing[Idx].Tmax_Pqslp + WallStructure.Reinforcing[Idx].Tmax_Pqdl + WallStructure.Reinforcing[Idx].Tmax_Pqdl2 + WallStructure.Reinforcing[Idx].Tmax_PqUnformdl - WallStructure.Reinforcing[Idx].Tmax_PaC;

            if (Idx > 0 && WallStructure.Reinforcing[Idx - 1].Intermediate)
            {
              WallStructure.Reinforcing[Idx].Tmax_cn = WallStructure.Reinforcing[Idx].Tmax / 2;
              WallStructure.Reinforcing[Idx - 1].Tmax_cn = WallStructure.Reinforcing[Idx].Tmax_cn;
            }
          }
          else
          {
            WallStructure.Reinforcing[Idx].Tmax = WallStructure.Reinforcing[Idx].Tmax_Paw1 +
              WallStructure.Reinforcing[Idx].Tmax_Pqslp + WallStructure.Reinforcing[Idx].Tmax_Pqll + WallStructure.Reinforcing[Idx].Tmax_Pqll2 +
              WallStructure.Reinforcing[Idx].Tmax_Pqdl + WallStructure.Reinforcing[Idx].Tmax_Pqdl2 + WallStructure.Reinforcing[Idx].Tmax_PqUnformdl - WallStructure.Reinforcing[Idx].Tmax_PaC;
            WallStructure.Reinforcing[Idx].Tmax_po = WallStructure.Reinforcing[Idx].Tmax_Paw1 + WallStructure.Reinforcing[Idx].Tmax_Paw3 +
              WallStructure.Reinforcing[Idx].Tmax_Pqslp + WallStructure.Reinforcing[Idx].Tmax_Pqdl + WallStructure.Reinforcing[Idx].Tmax_Pqdl2 + WallStructure.Reinforcing[Idx].Tmax_PqUnformdl - WallStructure.Reinforcing[Idx].Tmax_PaC;

            if (Idx > 0 && WallStructure.Reinforcing[Idx - 1].Intermediate)
            {
              WallStructure.Reinforcing[Idx].Tmax_cn = WallStructure.Reinforcing[Idx].Tmax / 2;
              WallStructure.Reinforcing[Idx - 1].Tmax_cn = WallStructure.Reinforcing[Idx].Tmax_cn;
            }
          }
        }
        else
        {
          WallStructure.Reinforcing[Idx].Tmax = WallStructure.Reinforcing[Idx].Tmax_Pa + WallStructure.Reinforcing[Idx].Tmax_Pqslp +
            WallStructure.Reinforcing[Idx].Tmax_Pqll + WallStructure.Reinforcing[Idx].Tmax_Pqll2 +
            WallStructure.Reinforcing[Idx].Tmax_Pqdl + WallStructure.Reinforcing[Idx].Tmax_Pqdl2 + WallStructure.Reinforcing[Idx].Tmax_PqUnformdl - WallStructure.Reinforcing[Idx].Tmax_PaC;
          WallStructure.Reinforcing[Idx].Tmax_po = WallStructure.Reinforcing[Idx].Tmax_Pa +
            WallStructure.Reinforcing[Idx].Tmax_Pqslp + WallStructure.Reinforcing[Idx].Tmax_Pqdl +
            WallStructure.Reinforcing[Idx].Tmax_Pqdl2 + WallStructure.Reinforcing[Idx].Tmax_PqUnformdl - WallStructure.Reinforcing[Idx].Tmax_PaC;

          if (Idx > 0 && WallStructure.Reinforcing[Idx - 1].Intermediate)
          {
            WallStructure.Reinforcing[Idx].Tmax_cn = WallStructure.Reinforcing[Idx].Tmax / 2;
            WallStructure.Reinforcing[Idx - 1].Tmax_cn = WallStructure.Reinforcing[Idx].Tmax_cn;
          }
        }

        // The water head is added to Tmax before the scaling on the next line, so it is multiplied
        // by VertSection/Rc along with the rest.
        WallStructure.Reinforcing[Idx].Tmax += waterAdj;
        WallStructure.Reinforcing[Idx].Srt_po += waterAdj;

        // Multiplying by VertSection/Rc turns the summed value into this layer's share. A sum of
        // 15 with VertSection 0.6 and Rc 1 gives 9.
        WallStructure.Reinforcing[Idx].Tmax *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;

        // After scaling, connection demand is split evenly with an intermediate layer above, or
        // otherwise equals Tmax. This replaces the unscaled splits set above.
        if (Idx > 0 && WallStructure.Reinforcing[Idx - 1].Intermediate)
        {
          WallStructure.Reinforcing[Idx].Tmax_cn = WallStructure.Reinforcing[Idx].Tmax / 2;
          WallStructure.Reinforcing[Idx - 1].Tmax_cn = WallStructure.Reinforcing[Idx].Tmax / 2;
        }
        else
          WallStructure.Reinforcing[Idx].Tmax_cn = WallStructure.Reinforcing[Idx].Tmax;

        // Every stored part is scaled the same way, so the breakdown is on the same basis as the
        // scaled Tmax.
        WallStructure.Reinforcing[Idx].Tmax_Pqslp *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
        WallStructure.Reinforcing[Idx].Tmax_po *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
        WallStructure.Reinforcing[Idx].Tmax_Pa *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
        WallStructure.Reinforcing[Idx].Tmax_Paw1 *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
        WallStructure.Reinforcing[Idx].Tmax_Paw2 *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
        WallStructure.Reinforcing[Idx].Tmax_Paw3 *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
        WallStructure.Reinforcing[Idx].Tmax_Pqll *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
        WallStructure.Reinforcing[Idx].TmaxCn_Pqll *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
        WallStructure.Reinforcing[Idx].Tmax_Pqll2 *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
        WallStructure.Reinforcing[Idx].TmaxCn_Pqll2 *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
        WallStructure.Reinforcing[Idx].Tmax_Pqdl *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
        WallStructure.Reinforcing[Idx].TmaxCn_Pqdl *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
        WallStructure.Reinforcing[Idx].Tmax_Pqdl2 *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
        WallStructure.Reinforcing[Idx].TmaxCn_Pqdl2 *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
        WallStructure.Reinforcing[Idx].Tmax_PqUnformdl *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
        WallStructure.Reinforcing[Idx].TmaxCn_PqUnformdl *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
        WallStructure.Reinforcing[Idx].Tmax_PaC *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
        WallStructure.Reinforcing[Idx].TmaxCn_PaC *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;

        // The seismic pullout demand is multiplied by RF_d·RF_id·RFcr and divided by the index-1
        // pullout factor, then scaled by VertSection/Rc.
        if (WallStructure.Seismic.SeismicOn)
        {
          CalcSeismicTension();

          WallStructure.Reinforcing[Idx].Srs_po *= WallStructure.Reinforcing[Idx].RF_d * WallStructure.Reinforcing[Idx].RF_id * WallStructure.Reinforcing[Idx].RFcr / WallStructure.LoadFactors.RfPo[1];

          WallStructure.Reinforcing[Idx].Srs_po *= WallStructure.Reinforcing[Idx].VertSection / WallStructure.Reinforcing[Idx].Rc;
        }

        WallStructure.Reinforcing[Idx].Ka = WallStructure.InternalEP.FKa;

        WallStructure.Reinforcing[Idx].Pa = WallStructure.InternalEP.FPa * WallStructure.Reinforcing[Idx].VertSection;

        Double blockWeight = 0;
        Double weightOfBlock = 0;
        Double weightOfGravel = 0;

        // Sums the facing weight above the layer, from the top row down, stopping at the first row
        // whose depth from the top, rounded to two decimals, exceeds LayerDepth. Rows designed by
        // unit mass use concrete and gravel volumes; the others use height·length·density. With
        // water, buoyant weights replace the densities.
        foreach (Row row in WallStructure.WallRows)
        {
          if (Math.Round(WallStructure.Geometry.Ht - row.Blocks[0].BlockOrigin.Y, 2) > Math.Round(LayerDepth, 2))
            break;

          if (WallStructure.Geometry.Water)
          {
            if (row.DesignedByUnitMass)
            {
              weightOfBlock += row.Concrete_Vol * GetBlockBouyantWeight(WallStructure, row);
              weightOfGravel += row.Granular_V * GetGravelBouyantWeight(WallStructure, row);
            }
            else
              weightOfBlock += ((row.Height_M * row.Length) * GetBlockBouyantWeight(WallStructure, row));
          }
          else
          {
            if (row.DesignedByUnitMass)
            {
              weightOfBlock += row.Concrete_Vol * row.Concrete_Density;
              weightOfGravel += row.Granular_V * row.Granular_M;
            }
            else
              weightOfBlock += (row.Height_M * row.Length) * row.Density_M;
          }
        }

        blockWeight = weightOfBlock + weightOfGravel;

        // get connection for this layer

        if (!AnalysisLibrary.Routines.Routines.ReturnValueBaskets() && !AnalysisLibrary.Routines.Routines.ReturnValueGeoWeb() && WallStructure.Reinforcing[Idx].ConnRec == null)
        {
          // A missing connection record aborts this call and every later pass, unless
          // ReturnValueBaskets or ReturnValueGeoWeb is true.
          Abort = true;
          return false;
        }

        // Connection capacity comes from the facing weight and is factored by RfTen[0], the same
        // factor applied to the grid's allowable tension Ltds.
        WallStructure.Reinforcing[Idx].Conn = GetConnection(blockWeight);

        WallStructure.Reinforcing[Idx].Normal = blockWeight;

        WallStructure.Reinforcing[Idx].Conn *= WallStructure.LoadFactors.RfTen[0];

        // tensile strength of grid

        WallStructure.Reinforcing[Idx].TAllow = WallStructure.Reinforcing[Idx].Ltds * WallStructure.LoadFactors.RfTen[0];

        if (WallStructure.Seismic.SeismicOn)
          WallStructure.Reinforcing[Idx].STAllow = WallStructure.Reinforcing[Idx].Ltds * WallStructure.Reinforcing[Idx].RFcr * WallStructure.LoadFactors.RfTen[1];

        // A non-positive allowable tension, or one above 1e10, throws, since the design capacity
        // below is the lesser of TAllow and Conn.
        if (WallStructure.Reinforcing[Idx].TAllow <= 0)
          throw new Exception("error: Ta = 0");

        if (WallStructure.Reinforcing[Idx].TAllow > Math.Pow(10, 10))
          throw new Exception("error: Ta is infinite");

        Ta = WallStructure.Reinforcing[Idx].TAllow;

        Design = Ta < WallStructure.Reinforcing[Idx].Conn ? Ta : WallStructure.Reinforcing[Idx].Conn;

        TsDesign = Ta < WallStructure.Reinforcing[Idx].Conn ? Ta : WallStructure.Reinforcing[Idx].Conn;

        // In new design, a passing layer returns true. Otherwise the next stronger grid, if there
        // is one, is copied and given this layer's position, length, vendor and index.
        if (WallStructure.CalcMode == TCalcMode.cmNewCalc)
        {
          if (TensionOk(WallStructure.Reinforcing[Idx].Tmax))
            return true;

          Reinforcing nextGrid = GetNextGrid(WallStructure.Reinforcing[Idx]) is Reinforcing stronger ? new Reinforcing(stronger) : null;

          // A failing primary layer keeps its grid. Unless spacing is fixed, LayerSpacing drops
          // one course but never below one block height, so 0.6 with BlockHt 0.2 becomes 0.4.
          if (WallStructure.Reinforcing[Idx].Reintype == TReinTypes.rfprimary)
          {
            if (!GlobalVar.Preferences.FixedReinforcingSpacing)
              LayerSpacing = LTE(LayerSpacing, BlockHt) ? BlockHt : LayerSpacing - BlockHt;

            return true;
          }
          else if (nextGrid != null)
          {
            nextGrid.ReinOrigin = WallStructure.Reinforcing[Idx].ReinOrigin;
            nextGrid.Lngth = WallStructure.Reinforcing[Idx].Lngth;
            nextGrid.Vendor = WallStructure.Reinforcing[Idx].Vendor;
            nextGrid.Index = Idx;

            // The replacement goes into the same slot and the loop runs again, so the new grid is
            // checked with its own properties.
            WallStructure.Reinforcing[Idx] = nextGrid;
          }
          else
          {
            return false;
          }
        }
        else
          return true;
      }

      // Reached when Abort is already set as a pass starts, since the path inside that sets Abort
      // returns at once.
      return false;
    }

    /// <summary>
    /// Delegates to the base implementation; TestLayer reaches it through this override.
    /// </summary>
    public override void CalcSeismicTension()
    {
      base.CalcSeismicTension();
    }
  }
}
