/*
 * Computes pullout resistance for each reinforcement layer of a reinforced soil wall and the
 * factored normal load used elsewhere in the design. CalcPullout walks the layers in index order:
 * it sets each layer's embedded length Le, calls GetConfinement to get the factored vertical load
 * acting over that length, and turns it into a capacity of 2·σ·F*·α·Rc·RfPo. In new-calc mode it
 * then lengthens a layer by Geometry.Increment until capacity meets demand, recomputing Le and
 * confinement on every pass. All state lives on WallStructure and its Reinforcing entries, and
 * GetConfinement reads the Le just written, so Le must be set before confinement is taken.
 */
using AnalysisLibrary.Routines;
using System;

namespace AnalysisLibrary
{
  public partial class ReinDesignAASHTO_LRFD_6th_Ed : ReinDesignAASHTO_17th_Ed
  {

    /// <summary>
    /// Returns overburden stress times Le plus the slope, dead load and uniform load shares that
    /// fall on the layer. The load-factor index is 3 when seismic is on and 1 otherwise.
    /// </summary>
    public override double GetConfinement(int idx)
    {
      double sigma, d, X, Y1, Yh, Y2, U;

      // b is the complement of FRho, so tan(b) is the cotangent of FRho. a is used as a divisor
      // for WedgeYb, and CalcPullout returns before reaching here when tan(FRho) is zero.
      double a = Math.Tan(WallStructure.InternalEP.FRho);
      double b = Math.PI / 2 - WallStructure.InternalEP.FRho;

      // d is the layer's origin Y. The term d·tan(FFaceAngle) is the horizontal shift of a
      // battered face at that depth, and X and U move the live-load and uniform-load offsets by
      // it. U stays 0 when there is no uniform load.
      d = WallStructure.Reinforcing[idx].ReinOrigin.Y;
      X = WallStructure.GeoPts.LLOffset.X + d * Math.Tan(WallStructure.InternalEP.FFaceAngle);
      U = WallStructure.Geometry.UniformLoad > 0 ? WallStructure.GeoPts.UniformOffset.X + d * Math.Tan(WallStructure.InternalEP.FFaceAngle) : 0;
      // Yh is d·cot(FRho). Y1 and Y1b are computed the same way: that value plus the block depth
      // minus the face shift. Y2 is the layer length.
      Yh = d * Math.Tan(b); //sliding lines
      Y1 = Yh + Routines.Routines.GetBlockDepth() - d * Math.Tan(WallStructure.InternalEP.FFaceAngle); //front
      double Y1b = Yh + Routines.Routines.GetBlockDepth() - d * Math.Tan(WallStructure.InternalEP.FFaceAngle);
      Y2 = WallStructure.Reinforcing[idx].Lngth; //back

      // slopeRise is the full height of the slope crest above the toe, which is its horizontal run
      // times the tangent of the slope angle.
      double slopeRise = (WallStructure.GeoPts.SlopeOff.X - WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle);

      // Base overburden load is GetDepth of the origin times gamma times Le times the factor. For
      // example, depth 3, gamma 20, Le 2 and factor 1.35 give 3·20·2·1.35 = 162.
      sigma = (GetDepth(WallStructure.Reinforcing[idx].ReinOrigin.Y) * WallStructure.InternalSoil.Gamma * WallStructure.Reinforcing[idx].Le * WallStructure.LoadFactors.GdEv[WallStructure.Seismic.SeismicOn ? 3 : 1]);

      double DepthY = WallStructure.Reinforcing[idx].ReinOrigin.Y; //depth from the top
      // WedgeYb and WedgeY bound the zone that the dead-load and uniform-load branches below test
      // their strip offsets against.
      double WedgeYb = (DepthY / a) + WallStructure.GeoPts.BottomBack.X;
      double WedgeY = WallStructure.Reinforcing[idx].Lngth + DepthY * Math.Tan(WallStructure.Geometry.Alpha - Math.PI / 2);

      // Slope soil is added only for a nonzero slope angle, and only when the slope toe lies ahead
      // of the back end of the layer (origin X plus length).
      if (WallStructure.Geometry.SlopeAngle != 0)
      {
        if (WallStructure.GeoPts.SlopeToe.X < WallStructure.Reinforcing[idx].ReinOrigin.X + WallStructure.Reinforcing[idx].Lngth)
        {
          double sl1, sl2;
          // First case: the slope load is a trapezoid averaging sl1 at the front and sl2 at the
          // back, applied over Le. For example, sl1 1, sl2 2, gamma 20, Le 3 and factor 1 give
          // 1.5·20·3 = 90.
          if (X > WallStructure.Reinforcing[idx].Lngth || WallStructure.Reinforcing[idx].Lngth + (d * Math.Tan(WallStructure.InternalEP.FFaceAngle)) <= WallStructure.Geometry.SlopeLength)
          {
            // When the shifted front point lies past the toe, sl1 is the slope rise above it.
            // Otherwise sl1 falls back to the layer depth.
            if (Y1b - GetDepth(WallStructure.Reinforcing[idx].ReinOrigin.Y) * Math.Tan(WallStructure.InternalEP.FFaceAngle) > WallStructure.GeoPts.SlopeToe.X)
            {
              sl1 = (Y1b - GetDepth(WallStructure.Reinforcing[idx].ReinOrigin.Y) * Math.Tan(WallStructure.InternalEP.FFaceAngle) - WallStructure.GeoPts.SlopeToe.X) *
                Math.Tan(WallStructure.Geometry.SlopeAngle); //depth at front of struct
            }
            else
            {
              sl1 = GetDepth(WallStructure.Reinforcing[idx].ReinOrigin.Y);
            }
            sl2 = (WallStructure.Reinforcing[idx].Lngth - GetDepth(WallStructure.Reinforcing[idx].ReinOrigin.Y) * Math.Tan(WallStructure.InternalEP.FFaceAngle) -
                     WallStructure.GeoPts.SlopeToe.X) * Math.Tan(WallStructure.Geometry.SlopeAngle); //depth at back

            if (WallStructure.Seismic.SeismicOn)
            {
              sigma += ((sl1 + sl2) / 2) * WallStructure.InternalSoil.Gamma * WallStructure.Reinforcing[idx].Le * WallStructure.LoadFactors.GdEv[3]; //two sided slope
            }
            else
            {
              sigma += ((sl1 + sl2) / 2) * WallStructure.InternalSoil.Gamma * WallStructure.Reinforcing[idx].Le * WallStructure.LoadFactors.GdEv[1]; //two sided slope
            }
          }
          else if (Y1 + (d * Math.Tan(WallStructure.InternalEP.FFaceAngle)) >= WallStructure.Geometry.SlopeLength)
          {
            if (WallStructure.Seismic.SeismicOn)
            {
              sigma += slopeRise * WallStructure.InternalSoil.Gamma * WallStructure.Reinforcing[idx].Le * WallStructure.LoadFactors.GdEv[3]; //full slope ahead of structure
            }
            else
            {
              sigma += slopeRise * WallStructure.InternalSoil.Gamma * WallStructure.Reinforcing[idx].Le * WallStructure.LoadFactors.GdEv[1]; //full slope ahead of structure
            }
          }
          else //there is a combination of the two previous cases 
          {
            // Mixed case: a trapezoid from Y1 to top, then a flat slopeRise from top to Y2. Here
            // the horizontal widths replace Le. For example, sl1 1, sl2 2, top−Y1 2 and Y2−top 3
            // give 1.5·2 + 3·2 = 9, and with gamma 20 that is 180 before the factor.
            double top = WallStructure.Geometry.SlopeLength + GetDepth(WallStructure.Reinforcing[idx].ReinOrigin.Y) * Math.Tan(WallStructure.InternalEP.FFaceAngle);
            sl1 = (Y1 - GetDepth(WallStructure.Reinforcing[idx].ReinOrigin.Y) * Math.Tan(WallStructure.InternalEP.FFaceAngle)) * Math.Tan(WallStructure.Geometry.SlopeAngle); //depth at front of struct
            sl2 = slopeRise; //depth at back

            if (WallStructure.Seismic.SeismicOn)
            {
              sigma += ((((sl1 + sl2) / 2) * (top - Y1)) + (Y2 - top) * sl2) * WallStructure.InternalSoil.Gamma * WallStructure.LoadFactors.GdEv[3]; //combination of the two
            }
            else
            {
              sigma += ((((sl1 + sl2) / 2) * (top - Y1)) + (Y2 - top) * sl2) * WallStructure.InternalSoil.Gamma * WallStructure.LoadFactors.GdEv[1]; //combination of the two
            }
          }
        }
      }

      // Dead load counts only when it is positive and its face-shifted offset starts before
      // WedgeY. It uses the GdEs factors. The branches are tried in order, and if none matches,
      // nothing is added.
      if (WallStructure.Geometry.DeadLoad > 0 && WallStructure.GeoPts.DLOffset.X + (d * Math.Tan(WallStructure.InternalEP.FFaceAngle)) < WedgeY
        )
      {
        // Strip starts before WedgeYb and ends past WedgeY, so it covers the layer and is applied
        // over Le.
        if (WallStructure.GeoPts.DLOffset.X + (d * Math.Tan(WallStructure.InternalEP.FFaceAngle)) < WedgeYb && WallStructure.GeoPts.DLWidth.X > WedgeY)
        {
          // outside at the reinforced earth mass
          if (WallStructure.Seismic.SeismicOn)
          {
            sigma += (WallStructure.Geometry.DeadLoad * WallStructure.Reinforcing[idx].Le * WallStructure.LoadFactors.GdEs[3]);
          }
          else
          {
            sigma += (WallStructure.Geometry.DeadLoad * WallStructure.Reinforcing[idx].Le * WallStructure.LoadFactors.GdEs[1]);
          }
        }
        else if (WallStructure.GeoPts.DLWidth.X > WedgeY && WallStructure.GeoPts.DLOffset.X + (d * Math.Tan(WallStructure.InternalEP.FFaceAngle)) > WedgeYb)
        {
          //inside the reinforced earth mass
          if (WallStructure.Seismic.SeismicOn)
          {
            sigma += (WallStructure.Geometry.DeadLoad * (WedgeY - (WallStructure.GeoPts.DLOffset.X + d * Math.Tan(WallStructure.InternalEP.FFaceAngle))) * WallStructure.LoadFactors.GdEs[3]);
          }
          else
          {
            sigma += (WallStructure.Geometry.DeadLoad * (WedgeY - (WallStructure.GeoPts.DLOffset.X + d * Math.Tan(WallStructure.InternalEP.FFaceAngle))) * WallStructure.LoadFactors.GdEs[1]);
          }
        }
        else if (WallStructure.GeoPts.DLOffset.X + (d * Math.Tan(WallStructure.InternalEP.FFaceAngle)) < WedgeYb && WallStructure.GeoPts.DLWidth.X > WedgeYb)
        { //straddles the two
          if (WallStructure.Seismic.SeismicOn)
          {
            sigma += WallStructure.Geometry.DeadLoad * (WallStructure.GeoPts.DLWidth.X - WedgeYb) * WallStructure.LoadFactors.GdEs[3];
          }
          else
          {
            sigma += WallStructure.Geometry.DeadLoad * (WallStructure.GeoPts.DLWidth.X - WedgeYb) * WallStructure.LoadFactors.GdEs[1];
          }
        }
      }

      // Uniform surcharge uses the GdEv factors, and the first matching branch wins. The cases
      // are: covers the zone (over Le), starts inside it (WedgeY−U), starts before WedgeYb (width
      // past WedgeYb), and starts before WedgeY (width past U). For example, the last case with
      // UniformWidth.X 10, U 6 and load 12 gives 12·4 = 48.
      if (WallStructure.Geometry.UniformLoad > 0)
      {
        if (U < WedgeYb && WallStructure.GeoPts.UniformWidth.X > WedgeY)
        {
          // outside at the reinforced earth mass
          if (WallStructure.Seismic.SeismicOn)
          {
            sigma += (WallStructure.Geometry.UniformLoad * WallStructure.Reinforcing[idx].Le * WallStructure.LoadFactors.GdEv[3]);
          }
          else
          {
            sigma += (WallStructure.Geometry.UniformLoad * WallStructure.Reinforcing[idx].Le * WallStructure.LoadFactors.GdEv[1]);
          }
        }
        else if (WallStructure.GeoPts.UniformWidth.X > WedgeY && U > WedgeYb && U < WedgeY)
        {
          if (WallStructure.Seismic.SeismicOn)
          {
            sigma += WallStructure.Geometry.UniformLoad * (WedgeY - U) * WallStructure.LoadFactors.GdEv[3];
          }
          else
          {
            sigma += WallStructure.Geometry.UniformLoad * (WedgeY - U) * WallStructure.LoadFactors.GdEv[1];
          }
        }
        else if (U < WedgeYb)
        {
          if (WallStructure.Seismic.SeismicOn)
          {
            sigma += WallStructure.Geometry.UniformLoad * (WallStructure.GeoPts.UniformWidth.X - WedgeYb) * WallStructure.LoadFactors.GdEv[3];
          }
          else
          {
            sigma += WallStructure.Geometry.UniformLoad * (WallStructure.GeoPts.UniformWidth.X - WedgeYb) * WallStructure.LoadFactors.GdEv[1];
          }
        }
        else if (U < WedgeY)
        {
          if (WallStructure.Seismic.SeismicOn)
          {
            sigma += WallStructure.Geometry.UniformLoad * (WallStructure.GeoPts.UniformWidth.X - U) * WallStructure.LoadFactors.GdEv[3];
          }
          else
          {
            sigma += WallStructure.Geometry.UniformLoad * (WallStructure.GeoPts.UniformWidth.X - U) * WallStructure.LoadFactors.GdEv[1];
          }
        }
      }
      return sigma;
    }

    /// <summary>
    /// Updates Le, Pullout, SPullout, NormalPullout and possibly Lngth on every layer in place,
    /// reading each layer's Tmax_po, TAllow and factors as demand and limits. F* is 0.67·tan(phi);
    /// for example, phi of 34° gives about 0.452.
    /// </summary>
    public override void CalcPullout(WallStructure wallStructure)
    {
      double designLength = 0;
      double Fstar = 0.67 * Math.Tan(wallStructure.InternalSoil.Phi);
      double sigmaV;

      if (wallStructure.Reinforcing.Count > 0)
      {
        // When tan(FRho) is zero, the method returns before any layer is touched, because
        // GetConfinement divides by it.
        if (Math.Tan(wallStructure.InternalEP.FRho) == 0) return; // nan protection

        for (int i = 0; i < wallStructure.Reinforcing.Count; i++)
        {
          // This branch runs for a new calculation with batter under 20°. Le comes from
          // SetGridPastFp, and designLength keeps the longest length seen so far.
          if (wallStructure.CalcMode == TCalcMode.cmNewCalc && wallStructure.Geometry.Batter < Util.Radians(20))
          {
            wallStructure.Reinforcing[i].Le = SetGridPastFp(i);
            if (wallStructure.Reinforcing[i].Lngth > designLength) designLength = wallStructure.Reinforcing[i].Lngth;
            // With MakeGridsEqualLength, designLength becomes the maximum over all layers and is
            // assigned to layer i, so layer i ends at least as long as every other layer.
            if (WallStructure.CalcMode == TCalcMode.cmNewCalc && GlobalVar.Preferences.MakeGridsEqualLength)
              foreach (Reinforcing layer in WallStructure.Reinforcing)
              {
                if (layer.Lngth > designLength) designLength = layer.Lngth;
                WallStructure.Reinforcing[i].Lngth = designLength;
              }
          }
          else
          {
            // Other modes: a normal layer uses GetPastFp. An intermediate layer fills LeLocal
            // instead, and LeLocalInFront only when it is not on a block layer. A negative LeLocal
            // is clamped to 0.
            if (!wallStructure.Reinforcing[i].Intermediate)
            {
              wallStructure.Reinforcing[i].Le = GetPastFp(i);
            }
            else
            {
              wallStructure.Reinforcing[i].LeLocal = GetIntermediatePastFp(i);
              if (!wallStructure.Reinforcing[i].IsOnBlockLayer)
                wallStructure.Reinforcing[i].LeLocalInFront = GetIntermediateInFrontFp(i);
              if (wallStructure.Reinforcing[i].LeLocal < 0) wallStructure.Reinforcing[i].LeLocal = 0;
            }
          }

          // GetConfinement runs for every layer. For intermediate layers its result is then
          // replaced by GetintermediateConfinement.
          sigmaV = GetConfinement(i);

          if (wallStructure.Reinforcing[i].Intermediate) sigmaV = GetintermediateConfinement(wallStructure, i);

          // A missing Alpha (0) defaults to 0.8 before the capacity formula uses it.
          if (wallStructure.Reinforcing[i].Alpha == 0) wallStructure.Reinforcing[i].Alpha = 0.8; // not data provided from new calc mode
          // For example, σ 162, F* 0.452, α 0.8, Rc 1 and RfPo[0] 0.9 give 2·162·0.452·0.8·0.9 ≈
          // 105.4. The result is then capped at TAllow.
          wallStructure.Reinforcing[i].Pullout = 2 * sigmaV * Fstar * wallStructure.Reinforcing[i].Alpha * wallStructure.Reinforcing[i].Rc * WallStructure.LoadFactors.RfPo[0];

          if (wallStructure.Reinforcing[i].Pullout > wallStructure.Reinforcing[i].TAllow) wallStructure.Reinforcing[i].Pullout = wallStructure.Reinforcing[i].TAllow;
          // Tmax_po is forced to 1 when it is not positive, so the ratio in the length loop below
          // is defined.
          if (wallStructure.Reinforcing[i].Tmax_po <= 0) wallStructure.Reinforcing[i].Tmax_po = 1; // can not divide by 0

          if (wallStructure.CalcMode == TCalcMode.cmNewCalc)
          {
            if (wallStructure.Seismic.SeismicOn)
            {
              // The seismic lengthening loop runs only when Srs_po + Srt_po is positive, which
              // keeps the ratio's denominator nonzero. Each pass adds Increment and refreshes
              // SPullout through GetSeismicPullout, which the loop condition reads.
              double firstSPullout = GetSeismicPullout(wallStructure, Fstar, i);
              double currentSPullout = firstSPullout * 2;

              if (((wallStructure.Reinforcing[i].Srs_po + wallStructure.Reinforcing[i].Srt_po) > 0))
              {
                while (wallStructure.Reinforcing[i].SPullout / ((wallStructure.Reinforcing[i].Srs_po * wallStructure.Geometry.Rc) +
                  (wallStructure.Reinforcing[i].Srt_po * wallStructure.Geometry.Rc)) < 1)
                {
                  // CheckPulloutValue can stop the seismic loop early. currentSPullout starts at
                  // twice the first value so that the first comparison differs.
                  if (CheckPulloutValue(wallStructure, i, firstSPullout, currentSPullout) == false) break;
                  wallStructure.Reinforcing[i].Lngth = wallStructure.Reinforcing[i].Lngth + wallStructure.Geometry.Increment;

                  // For the last layer, the new length is also copied to FreinLength.
                  if (i == WallStructure.Reinforcing.Count - 1) WallStructure.ResultData.FreinLength = WallStructure.Reinforcing[i].Lngth;

                  currentSPullout = GetSeismicPullout(wallStructure, Fstar, i);
                }
              }
            }

            // The static loop needs all of the following: demand not met (seismic sum or
            // Pullout/Tmax_po·Rc below 1, evaluated left to right as (Pullout/Tmax_po)·Rc),
            // factored Tmax_po above Pullout, a positive FixedLen, and a length already above
            // FixedLen.
            while (
              ((wallStructure.Seismic.SeismicOn && (wallStructure.Reinforcing[i].Srt_po + wallStructure.Reinforcing[i].Srs_po) <= wallStructure.Reinforcing[i].Tmax_po * wallStructure.Reinforcing[i].Rc) ||
               wallStructure.Reinforcing[i].Pullout / wallStructure.Reinforcing[i].Tmax_po * wallStructure.Reinforcing[i].Rc < 1) &&
              (wallStructure.Reinforcing[i].Tmax_po * wallStructure.Reinforcing[i].Rc > wallStructure.Reinforcing[i].Pullout) && wallStructure.Geometry.FixedLen > 0
              && wallStructure.Reinforcing[i].Lngth > wallStructure.Geometry.FixedLen)
            {
              wallStructure.Reinforcing[i].Lngth = wallStructure.Reinforcing[i].Lngth + wallStructure.Geometry.Increment;

              // This stops growth once the length exceeds four wall heights; for example, with Ht
              // 6 the loop ends after passing 24.
              if (wallStructure.Reinforcing[i].Lngth > (4 * WallStructure.Geometry.Ht)) break;
              if (i == WallStructure.Reinforcing.Count - 1) WallStructure.ResultData.FreinLength = WallStructure.Reinforcing[i].Lngth;
              if (wallStructure.Reinforcing[i].Lngth > designLength) designLength = wallStructure.Reinforcing[i].Lngth;

              // Le has to be refreshed before GetConfinement, because the confinement is computed
              // over the current Le.
              wallStructure.Reinforcing[i].Le = GetPastFp(i);
              sigmaV = GetConfinement(i);
              if (WallStructure.CalcMode == TCalcMode.cmNewCalc && GlobalVar.Preferences.MakeGridsEqualLength)
                // by including the if statement, it is no longer possible to change the grid length below the maximum grid length.
                foreach (Reinforcing layer in WallStructure.Reinforcing)
                {
                  if (layer.Lngth > designLength) designLength = layer.Lngth;
                  WallStructure.Reinforcing[i].Lngth = designLength;
                }
              // The capacity is rebuilt from the new σ, and the cap below uses >= against TAllow.
              wallStructure.Reinforcing[i].Pullout = 2 * sigmaV * Fstar * wallStructure.Reinforcing[i].Alpha * wallStructure.Reinforcing[i].Rc * WallStructure.LoadFactors.RfPo[0];

              if (wallStructure.Reinforcing[i].Pullout >= wallStructure.Reinforcing[i].TAllow) wallStructure.Reinforcing[i].Pullout = wallStructure.Reinforcing[i].TAllow;
            }
          }
          else if (wallStructure.Seismic.SeismicOn)
          {
            // Outside new-calc mode, seismic capacity uses RfPo[1] and is capped at Ltds·RFcr
            // instead of TAllow.
            wallStructure.Reinforcing[i].SPullout = 2 * sigmaV * Fstar * wallStructure.Reinforcing[i].Alpha * wallStructure.Reinforcing[i].Rc * WallStructure.LoadFactors.RfPo[1];
            if (wallStructure.Reinforcing[i].SPullout >= wallStructure.Reinforcing[i].Ltds * wallStructure.Reinforcing[i].RFcr)
              wallStructure.Reinforcing[i].SPullout = wallStructure.Reinforcing[i].Ltds * wallStructure.Reinforcing[i].RFcr;
          }

          // NormalPullout keeps the confinement σ, not the capacity.
          wallStructure.Reinforcing[i].NormalPullout = sigmaV;

          //Get the intermediate below except for the block layer
          //We don't want to do this for the block layer
          //as we want to use the max load calculation
          //for that layer, because the calculation below will fail
          //at being able to calcualte the block reinforcement.
          if (this.WallStructure.Reinforcing[i].Intermediate && !this.WallStructure.Reinforcing[i].IsOnBlockLayer)
            CalcFrontPullout(wallStructure, i);

          // Negative pullout factors of safety, static and seismic, are clamped to 0 after each
          // layer.
          if (wallStructure.OFoS.Pullout < 0) wallStructure.OFoS.Pullout = 0;
          if (wallStructure.seisOFoS.Pullout < 0) wallStructure.seisOFoS.Pullout = 0;
        }
      }
    }

    /// <summary>
    /// Also overwrites layer i's Le. The seismic capacity carries an extra 0.8 factor and RfPo[1],
    /// is capped at STAllow, and is both stored in SPullout and returned.
    /// </summary>
    public virtual double GetSeismicPullout(WallStructure wallStructure, double FStar, int i)
    {
      wallStructure.Reinforcing[i].Le = GetPastFp(i);
      double sigmaV = GetConfinement(i);
      wallStructure.Reinforcing[i].SPullout = 2 * sigmaV * FStar * wallStructure.Reinforcing[i].Alpha * 0.8 * wallStructure.Reinforcing[i].Rc * WallStructure.LoadFactors.RfPo[1];
      if (wallStructure.Reinforcing[i].SPullout > wallStructure.Reinforcing[i].STAllow) wallStructure.Reinforcing[i].SPullout = wallStructure.Reinforcing[i].STAllow;
      return wallStructure.Reinforcing[i].SPullout;
    }

    /// <summary>
    /// Sums factored vertical loads for layer idx: backfill weights Weight[2] to Weight[6],
    /// optionally the facing weight Weight[1], the vertical parts (sin ResultAngle) of each lateral
    /// thrust, and dead load within the wedge. The seismic branch needs SeismicOn and a nonzero
    /// masked DesignMethod.
    /// </summary>
    public override double GetNormal(int idx)
    {
      double Sum = 0;

      if (WallStructure.Seismic.SeismicOn && ((int)Section.DesignMethod & 508) > 0)
      {
        Sum = (WallStructure.ResultData.Weight[2] + WallStructure.ResultData.Weight[3] + WallStructure.ResultData.Weight[4] +
                 WallStructure.ResultData.Weight[5] + WallStructure.ResultData.Weight[6]) * WallStructure.LoadFactors.GdEv[3];

        if (GlobalVar.Preferences.ExcludeFaceShear)
          Sum += WallStructure.ResultData.Weight[1] * WallStructure.LoadFactors.GdDc[1];

        // Seismic thrusts use load-factor index 2, while the static branch below uses index 0.
        // FPae replaces FPa as the earth-pressure term.
        double seismicVPae = WallStructure.ExternalEP.FPae * Math.Sin(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEh[2];
        double seismicVPqLL = WallStructure.ExternalEP.FPqLL * Math.Sin(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdLl[2];
        double seismicVPqDL = WallStructure.ExternalEP.FPqDL * Math.Sin(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEs[2];
        double seismicVPqDL2 = WallStructure.ExternalEP.FPqDL2 * Math.Sin(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEs[2];
        double seismicVPaSUniform = WallStructure.ExternalEP.FPaSUniform * Math.Sin(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEv[2];

        Sum += seismicVPae + seismicVPqLL + seismicVPqDL + seismicVPqDL2 + seismicVPaSUniform;

        double depth, wedge;
        // Depth here is measured up from the base (Ht − GetDepth). The wedge extends from the
        // layer's end by depth·tan(Batter).
        depth = WallStructure.Geometry.Ht - GetDepth(WallStructure.Reinforcing[idx].ReinOrigin.Y);
        wedge = WallStructure.Reinforcing[idx].Lngth + depth * Math.Tan(WallStructure.Geometry.Batter);

        // Dead load adds the part of the strip lying before the wedge. For example, DLOffset 2,
        // DLWidth 5, wedge 4, load 10 and factor 1 give (4−2)·10 = 20.
        if (WallStructure.Geometry.DeadLoad > 0 && WallStructure.GeoPts.DLOffset.X < wedge)
        {
          if (WallStructure.GeoPts.DLWidth.X < wedge)
          {
            Sum += (WallStructure.GeoPts.DLWidth.X - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad * WallStructure.LoadFactors.GdEs[3];
          }
          else
          {
            Sum += (wedge - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad * WallStructure.LoadFactors.GdEs[3];
          }
        }

        return Sum;
      }

      // The static branch mirrors the seismic one, using GdEv[1] for weights and index 0 factors
      // for thrusts. Here the facing weight is added after the thrusts, which leaves the sum
      // unchanged.
      Sum = (WallStructure.ResultData.Weight[2] + WallStructure.ResultData.Weight[3] + WallStructure.ResultData.Weight[4] +
               WallStructure.ResultData.Weight[5] + WallStructure.ResultData.Weight[6]) * WallStructure.LoadFactors.GdEv[1];

      double vPa = WallStructure.ExternalEP.FPa * Math.Sin(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEh[0];
      double vPqLL = WallStructure.ExternalEP.FPqLL * Math.Sin(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdLl[0];
      double vPqDL = WallStructure.ExternalEP.FPqDL * Math.Sin(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEs[0];
      double vPqDL2 = WallStructure.ExternalEP.FPqDL2 * Math.Sin(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEs[0];
      double vPaSUniform = WallStructure.ExternalEP.FPaSUniform * Math.Sin(WallStructure.ExternalEP.ResultAngle) * WallStructure.LoadFactors.GdEv[0];

      Sum += vPa + vPqLL + vPqDL + vPqDL2 + vPaSUniform;

      if (GlobalVar.Preferences.ExcludeFaceShear)
        Sum += WallStructure.ResultData.Weight[1] * WallStructure.LoadFactors.GdDc[1];

      // d and w mirror depth and wedge above. Dead load is factored with GdEs[1] in this branch.
      double d, w;
      d = WallStructure.Geometry.Ht - GetDepth(WallStructure.Reinforcing[idx].ReinOrigin.Y);
      w = WallStructure.Reinforcing[idx].Lngth + d * Math.Tan(WallStructure.Geometry.Batter);

      if (WallStructure.Geometry.DeadLoad > 0 && WallStructure.GeoPts.DLOffset.X < w)
      {
        if (WallStructure.GeoPts.DLWidth.X < w)
        {
          Sum += (WallStructure.GeoPts.DLWidth.X - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad * WallStructure.LoadFactors.GdEs[1];
        }
        else
        {
          Sum += (w - WallStructure.GeoPts.DLOffset.X) * WallStructure.Geometry.DeadLoad * WallStructure.LoadFactors.GdEs[1];
        }
      }

      return Sum;
    }
  }
}
