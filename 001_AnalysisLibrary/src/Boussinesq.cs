/*
 * Computes the lateral pressure that a strip surcharge puts on the wall, using the Boussinesq
 * strip formula over depth steps down the design height. CalcBoussinesqLL1 and CalcBoussinesqLL2
 * run the same loop, one for each live load. At each depth, GetOffsetLengths measures the strip's
 * near and far edges from the row at that depth. The angles to those edges feed CalcPs, and the
 * pressures are summed by the trapezoid rule into a force on the EarthPressure object and a moment
 * about the base. Results go to fixed ResultData slots and to a tab-separated trace file under
 * GlobalVar.DefaultPath. The public angle and offset properties are scratch values that each step
 * overwrites.
 */
using AnalysisLibrary.Routines;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AnalysisLibrary
{
	public class Boussinesq
	{
		/// <summary>
		/// The EarthPressure whose FPqLL or FPqLL2 total is reset and accumulated by the two
		/// calculations.
		/// </summary>
		private EarthPressure Ep {  get; set; }
		private WallStructure wallStructureRef;
		private Section sectionLocal;
		private bool FZoneInternalLocal { get; set; }

		/// <summary>
		/// One entry per depth step of the first live load, rebuilt on each CalcBoussinesqLL1 call;
		/// the last entry's ps is the upper value of the next trapezoid.
		/// </summary>
		public List<PsList> PsItems;
		// Data for when two live loads are present
		public List<PsList> PsItems2;

		/// <summary>
		/// Depth step, set to 1 by the constructor; a caller can change it before calculating.
		/// </summary>
		public double increment { get; set; }

		private int count { get; set; }
		public double Offset { get; set; }
		public double b { get; set; }
		public double S { get; set; }
		public double X1 { get; set; }
		public double X2 { get; set; }
		public double alpha { get; set; }
		public double theta1 { get; set; }
		public double theta2 { get; set; }
		public double beta { get; set; }
		public double Ps { get; set; }
		public double Ps2 { get; set; }
		public double xArm { get; set; }
		public double yArm { get; set; }

		// Boussinesq analysis
		public Boussinesq(EarthPressure earthPressure, Section section, bool external, bool gravity)
		{
			this.Ep = earthPressure;
			this.sectionLocal = section;
			this.wallStructureRef = Ep.WallStructure;
			this.FZoneInternalLocal = external;
			// Default value set in preferencesform, just use in case something went wrong
			increment = 1;
		}

		public void CalcBoussinesqLL1()
		{
			Ep.FPqLL = 0;
			PsItems = new List<PsList>();

			double Ht = wallStructureRef.Geometry.DesignHt;
			// Steps are rounded, so a 4.6 height with increment 1 gives 5 slices at depths 0 to 5;
			// the last slice ends at DesignHt only when the increment divides it.
			count = (int)Math.Round(Ht / increment, 0);
			// The file name depends only on the current number of wall rows, so repeated calls
			// with the same row count overwrite the same file.
			string fileName = "BoussinesqLL1 Row " + wallStructureRef.WallRows.Count.ToString();

			// Print Code
			StreamWriter writer = new StreamWriter($"{GlobalVar.DefaultPath}\\{fileName}.txt");

			// Print header
			PrintHeader(writer, wallStructureRef.WallRows.Count);
			double momentY = 0;

			// Runs count + 1 times at depths 0, increment, and so on up to count × increment; for
			// example, DesignHt 6 with increment 1 gives seven depths.
			for (int i =0; i <= count; i++)
			{
				double currentDepth = i * increment;
				// GetOffsetLengths also sets X1, X2, S and xArm on this instance; the tuple
				// returns the same values.
				Tuple<double, double, double,double, int> fOffsets = GetOffsetLengths(wallStructureRef.Geometry.LiveOffset, wallStructureRef.Geometry.LiveWidth, currentDepth);
				X1 = fOffsets.Item1;
				X2 = fOffsets.Item2;
				S = fOffsets.Item3;
				xArm = fOffsets.Item4;
				int rowIndex = fOffsets.Item5;

				// At the surface the angles are set to zero instead of dividing by a zero depth,
				// so beta is 0 and the pressure is 0.
				theta1 = currentDepth > 0 ? Math.Atan(X1 / currentDepth) : 0;
				theta2 = currentDepth > 0 ? Math.Atan(X2 / currentDepth) : 0;

				// Example: X1 = 2 and X2 = 4 at depth 2 give theta1 = 45°, theta2 ≈ 63.43°, beta ≈
				// 18.43° and alpha ≈ 54.22°.
				beta = theta2 - theta1;
				alpha = (theta1 + theta2) /2;

				double lastPs, currentPs;

				// First time the previous Ps value is zero
				if (PsItems.Count == 0)
				{
					// The surface step stores zero pressure and adds no force.
					lastPs = 0;
					currentPs = 0;
				}
				else if (PsItems.Count == 1)
				{
					// next Ps value is previous Ps value + 2*p/pi (thetaA - thetaB)
					lastPs = 0;
					// The second step starts its trapezoid at zero, which matches the zero stored
					// for the surface.
					currentPs  = CalcPs(wallStructureRef.Geometry.LiveLoad);
				}
				else
				{
					// From the third step on, the trapezoid runs from the previous step's stored
					// pressure to the current one.
					lastPs = PsItems[PsItems.Count - 1].ps;
					currentPs = CalcPs(wallStructureRef.Geometry.LiveLoad);
				}
				int iBaseRow = Routines.Routines.GetBaseIndex(wallStructureRef);
				// The lever arm is the height from the base row's origin to the current depth,
				// measured from Ht.
				yArm = wallStructureRef.Geometry.Ht - wallStructureRef.WallRows[iBaseRow].BlockOrigin.Y - currentDepth;
				// The whole slice's trapezoid force is multiplied by the arm at its lower depth.
				momentY += yArm * (lastPs + currentPs) / 2 * increment;

				PsItems.Add(new PsList($"Row {wallStructureRef.WallRows.Count.ToString()}", currentDepth, currentPs, xArm, yArm));
				// Example: increment 1, lastPs 0.5 and currentPs 0.7 add 0.6 to FPqLL.
				Ep.FPqLL += (lastPs + currentPs) / 2 * increment; 

				PrintBody(writer, i, currentDepth, X1, X2, theta1, theta2, beta, alpha, currentPs, Ep.FPqLL);
			}
			wallStructureRef.ResultData.MomY[10] = momentY;
			// LenY holds the resultant's arm, moment divided by force; zero force stores 0 instead
			// of dividing by zero.
			wallStructureRef.ResultData.LenY[10] = Ep.FPqLL > 0 ? momentY / Ep.FPqLL : 0;

			PrintMoments(writer, wallStructureRef.ResultData.MomY[10], wallStructureRef.ResultData.LenY[10]);

			writer.Flush();
			writer.Close();
		}

		/// <summary>
		/// Same procedure as CalcBoussinesqLL1 for the second live load, writing to FPqLL2,
		/// PsItems2 and result slot 25. Any exception is swallowed after the file is closed,
		/// leaving the totals as accumulated up to the failure.
		/// </summary>
		public void CalcBoussinesqLL2()
		{
			Ep.FPqLL2 = 0;
			PsItems2 = new List<PsList>();

			double Ht = wallStructureRef.Geometry.DesignHt;
			count = (int)Math.Round(Ht / increment, 0);
			string fileName = "BoussinesqLL2 Row " + wallStructureRef.WallRows.Count.ToString();

			// Print Code
			StreamWriter writer = new StreamWriter($"{GlobalVar.DefaultPath}\\{fileName}.txt");

			try
			{
				// Print header
				PrintHeader(writer, wallStructureRef.WallRows.Count);
				double momentY = 0;

				for (int i = 0; i <= count; i++)
				{
					double currentDepth = i * increment;
					Tuple<double, double, double, double, int> fOffsets = GetOffsetLengths(wallStructureRef.Geometry.LiveLoad2Offset, wallStructureRef.Geometry.LiveLoad2Width, currentDepth);
					X1 = fOffsets.Item1;
					X2 = fOffsets.Item2;
					S = fOffsets.Item3;
					xArm = fOffsets.Item4;

					theta1 = currentDepth > 0 ? Math.Atan(X1 / currentDepth) : 0;
					theta2 = currentDepth > 0 ? Math.Atan(X2 / currentDepth) : 0;

					beta = theta2 - theta1;
					alpha = (theta1 + theta2) / 2;

					double lastPs, currentPs;

					// First time the previous Ps value is zero
					if (PsItems2.Count == 0)
					{
						lastPs = 0;
						currentPs = 0;
					}
					else if (PsItems2.Count == 1)
					{
						// next Ps value is previous Ps value + 2*p/pi (thetaA - thetaB)
						lastPs = 0;
						currentPs = CalcPs(wallStructureRef.Geometry.LiveLoad2);
					}
					else
					{
						lastPs = PsItems2[PsItems2.Count - 1].ps;
						currentPs = CalcPs(wallStructureRef.Geometry.LiveLoad2);
					}

					int iBaseRow = Routines.Routines.GetBaseIndex(wallStructureRef);
					yArm = wallStructureRef.Geometry.Ht - wallStructureRef.WallRows[iBaseRow].BlockOrigin.Y - currentDepth;
					momentY += yArm * (lastPs + currentPs) / 2 * increment;

					PsItems2.Add(new PsList($"Row {wallStructureRef.WallRows.Count.ToString()}", currentDepth, currentPs, xArm, yArm));
					Ep.FPqLL2 += (lastPs + currentPs) / 2 * increment;

					PrintBody(writer, i, currentDepth, X1, X2, theta1, theta2, beta, alpha, currentPs, Ep.FPqLL2);
				}

				wallStructureRef.ResultData.MomY[25] = momentY;
				wallStructureRef.ResultData.LenY[25] = Ep.FPqLL2 > 0 ? momentY / Ep.FPqLL2 : 0;

				PrintMoments(writer, wallStructureRef.ResultData.MomY[25], wallStructureRef.ResultData.LenY[25]);
			} catch (Exception)
			{
				return;
			} finally
			{
				writer.Flush();
				writer.Close();
			}
		}

		private void PrintHeader(StreamWriter writer, int row)
		{
			writer.WriteLine();
			writer.WriteLine($"Row: {row.ToString()}");
			// PrintBody fills the offset and b columns with X1 and X2 − X1, so X1 appears twice on
			// each line.
			writer.WriteLine($"count\tdepth\toffset\tb\tS\tX1\tX2\ttheta1\ttheta2\tbeta\talpha\tps\tPaS");
		}

		private void PrintBody(StreamWriter writer, int i, double depth, double x1, double x2, double theta1, double theta2, double beta, double alpha, double currentPs, double fPaS)
		{
			writer.Write($"{i.ToString("F0")}");
			writer.Write($"\t{depth.ToString("F2")}");
			writer.Write($"\t{x1.ToString("F2")}");
			writer.Write($"\t{(x2- x1).ToString("F2")}");
			writer.Write($"\t{S.ToString("F2")}");
			writer.Write($"\t{x1.ToString("F2")}");
			writer.Write($"\t{x2.ToString("F2")}");
			// Angles are converted to degrees only for the trace; all calculations use radians.
			writer.Write($"\t{Util.Degrees(theta1).ToString("F2")}");
			writer.Write($"\t{Util.Degrees(theta2).ToString("F2")}");
			writer.Write($"\t{Util.Degrees(beta).ToString("F2")}");
			writer.Write($"\t{Util.Degrees(alpha).ToString("F2")}");
			writer.Write($"\t{currentPs.ToString("F2")}");
			writer.WriteLine($"\t{fPaS.ToString("F2")}");
		}

		private void PrintMoments(StreamWriter writer, double yMoment, double yMomentArm)
		{
			writer.WriteLine();
			writer.WriteLine($"\tY Moment\tY Moment Arm");
			writer.Write($"\t{yMoment.ToString("F2")}");
			writer.WriteLine($"\t{yMomentArm.ToString("F2")}");
		}

		/// <summary>
		/// Finds the row at this depth with GetBaseIndexByDepth and measures the strip's edges from
		/// it. With HeightAtFace, the offset is reduced by that row's length. Otherwise it is
		/// shifted back by how much longer that row is than row 0. Example without HeightAtFace:
		/// offset 3, width 2, current row 1.5 and row 0 1.0 give X1 = 2.5 and X2 = 4.5.
		/// </summary>
		private Tuple<double, double, double, double, int> GetOffsetLengths(double offset, double width, double depth)
		{
			int iBaseRow = Routines.Routines.GetBaseIndexByDepth(wallStructureRef, depth);
			double baseRowLength = wallStructureRef.WallRows[0].Length;
			double currentRowLength = wallStructureRef.WallRows[iBaseRow].Length;

			if (GlobalVar.Preferences.HeightAtFace)
			{
				if (iBaseRow > 0)
				{
					X1 = offset - currentRowLength;
					X2 = X1 + width;
				}
				else
				{
					X1 = offset - baseRowLength;
					X2 = X1 + width;
				}
			}
			else
			{
				if (iBaseRow > 0)
				{
					X1 = offset - (currentRowLength - baseRowLength);
					X2 = offset + width - (currentRowLength - baseRowLength);
				}
				else
				{
					X1 = offset;
					X2 = offset + width;
				}
			}

			// Edges that fall behind the row are clamped to zero, so only the part of the strip
			// beyond it counts.
			if (X1 < 0)
			{
				X1 = 0;
			}

			if (X2 < 0)
			{
				X2 = 0;
			}

			xArm = currentRowLength;

			// S is the strip's midpoint distance, and xArm is the length of the row at this depth.
			S = (X1 + X2) / 2;

			return new Tuple<double, double, double, double, int>(X1, X2, S, xArm, iBaseRow);
		}

		/// <summary>
		/// Reads the beta and alpha properties, so the angles for the current depth must be set
		/// first. Example: load 100, beta ≈ 0.3218 and alpha ≈ 0.9463 give 63.66 × (0.3218 + 0.1) ≈
		/// 26.85.
		/// </summary>
		private double CalcPs(double load) 
		{
			return 2 * load / Math.PI * (beta - Math.Sin(beta) * Math.Cos(2 * alpha));
		}

		/// <summary>
		/// Record of one depth step: row label, depth, pressure, and horizontal and vertical arms.
		/// </summary>
		public class PsList
		{
			public string wallRow { get; set; }
			public double depth { get; set; }
			public double ps { get; set; }
			public double xArm { get; set; }
			public double yArm { get; set; }

			public PsList(string row, double z, double sigma, double x, double y)
			{
				wallRow = row;
				depth = z;
				ps = sigma;
				xArm = x;
				yArm = y;
			}
		}
	}
}
