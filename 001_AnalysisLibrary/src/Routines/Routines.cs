/*
 * Supplies the wall analysis with tolerance-aware comparisons, lookups in the global block, grid,
 * connection and shear lists, unit swaps that grow a wall row one step per call, soil-wedge blocks
 * behind rows, buoyant unit weights under water and pressure redistribution. Most methods read
 * GlobalVar, chiefly the current BlockVendor, the available block lists, Preferences and the
 * Gravity flag, so their results depend on what was loaded there first. GetCalcLevelingPad chooses
 * between the leveling-pad lists and points and the plain ones for the soil-block and depth
 * methods. CheckTopOfWall sets those flags, shortens Ht and swaps soils around a design
 * recalculation, then restores them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace AnalysisLibrary.Routines
{
	/// <summary>
	/// Every member is static except GetSoilName, which needs an instance; the class keeps no
	/// instance state, and its only field is the whitespace pattern used by ReplaceWhitespace.
	/// </summary>
	public class Routines
	{
		/// <summary>
		/// Passing IntPtr.Zero as the class name lets the lookup match a top-level window by its
		/// title alone; FindAndMoveMsgBox polls this until the window exists.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "FindWindow")]
		private static extern IntPtr FindWindow(IntPtr classname, string title);

		/// <summary>
		/// Takes a new left, top, width and height for the window; FindAndMoveMsgBox passes back
		/// the size it read, so the window only moves.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "MoveWindow")]
		private static extern void MoveWindow(IntPtr hwnd, int X, int Y, int nWidth, int nHeight, bool rePaint);

		/// <summary>
		/// The native RECT holds left, top, right and bottom, so in the marshalled Rectangle the
		/// Width and Height fields receive the right and bottom edges, which is why the caller
		/// subtracts X and Y to get the size.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "GetWindowRect")]
		private static extern bool GetWindowRect(IntPtr hwnd, out Rectangle rect);

		/// <summary>
		/// Appends one line to Trace.txt in GlobalVar.DefaultPath, first creating the file with a
		/// header line if it is absent. Each call opens and disposes its own writer, so every line
		/// is written out when the call returns and nothing stays open between calls.
		/// </summary>
		public static void SaveTrace(string s)
		{
			string path = GlobalVar.DefaultPath + "\\Trace.txt";
			if (!File.Exists(path))  
			{  
				using (StreamWriter sw = File.CreateText(path))  
				{  
					sw.WriteLine("Trace File");
				}  
			}  

			using (StreamWriter sw = File.AppendText(path))  
			{  
				sw.WriteLine(s);
			}  
		}

		/// <summary>
		/// Reads a three-character code made of the given prefix and two decimal digits and returns
		/// the two-digit number, or -1 for any other shape. Example: ("C07", 'C') gives 7, while
		/// ("C7", 'C') fails the length test and ("T07", 'C') fails the prefix test, both giving
		/// -1. The code must not be null.
		/// </summary>
		public static int GetExtender(string code, char prefix)
		{
			int result = -1;
			if (code.Length != 3)
			{
				return result;
			}
			if (code[0] != prefix)
			{
				return result;
			}
			if (!char.IsDigit(code[1]))
			{
				return result;
			}
			if (!char.IsDigit(code[2]))
			{
				return result;
			}
			// Substring(1, 2) takes both digits, so the result lies between 0 and 99; a leading
			// zero is dropped by the parse.
			return int.Parse(code.Substring(1, 2));
		}

		/// <summary>
		/// Prefix test: true when s2 is non-empty, s1 is at least as long, s1 starts with s2 under
		/// an exact, case-sensitive comparison, and s1 has text before its first underscore.
		/// Example: ("AB_1", "AB") is true; ("_AB", "_A") is false because the part before the
		/// underscore is empty. s1 must not be null, since Split is called on it.
		/// </summary>
		public static bool CheckName(string s1, string s2)
		{
			// The first part of the split is empty exactly when s1 is empty or starts with an
			// underscore.
			if (string.IsNullOrEmpty(s1.Split('_')[0]))
			{
				return false;
			}
			if (string.IsNullOrEmpty(s2))
			{
				return false;
			}
			int length = s2.Length;
			// Checked before Substring, which would throw if s1 were shorter than s2.
			if (s1.Length < length)
			{
				return false;
			}
			string prefix = s1.Substring(0, length);
			if (prefix != s2)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Tests whether s2 is a prefix of the window of s1 that starts at start and spans length
		/// characters. A null s1 returns true, and a window that runs past the end of s1 returns
		/// false instead of throwing. Callers pass an uppercased vendor name with length equal to
		/// s2.Length, which makes it a plain prefix test. Example: ("ABCDEF", 0, 3, "AB") reads
		/// "ABC" and is true; ("ABCDEF", 4, 3, "E") needs 7 characters and is false.
		/// </summary>
		public static bool CheckName(string s1, int start, int length, string s2)
		{
			if (s1 == null)
			{
				return true;
			}
			if (string.IsNullOrEmpty(s1.Split('_')[0]))
			{
				return false;
			}
			if (string.IsNullOrEmpty(s2))
			{
				return false;
			}
			if (start + length > s1.Length)
			{
				return false;
			}
			string segment = s1.Substring(start, length);
			int compareLength = s2.Length;
			// A window shorter than s2 cannot hold it; without this test the Substring below would
			// throw.
			if (segment.Length < compareLength)
			{
				return false;
			}
			string head = segment.Substring(0, compareLength);
			if (head != s2)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Suffix test: compares the last tail_Length characters of s1 with s2, and returns true
		/// for a null s1. Example: ("AB12TB", 2, "TB") takes "TB" and is true. A tail_Length larger
		/// than s1's length returns false rather than passing a negative start to Substring.
		/// </summary>
		public static bool CheckName(string s1, int tail_Length, string s2)
		{
			if (s1 == null)
			{
				return true;
			}
			if (string.IsNullOrEmpty(s1[0].ToString()))
			{
				return false;
			}
			if (tail_Length > s1.Length)
			{
				return false;
			}
			string tail = s1.Substring(s1.Length - tail_Length);
			return tail == s2;
		}

		/// <summary>
		/// Compares the absolute difference with GlobalVar.Tolerance and does no rounding, unlike
		/// LT and GT, which round both values to three decimals first.
		/// </summary>
		public static bool EQ(double x1, double x2)
		{
			return Math.Abs(x1 - x2) < GlobalVar.Tolerance;
		}

		/// <summary>
		/// Rounding to three places makes values that differ by less than about 0.0005 compare as
		/// not less. Example: LT(1.0004, 1.0) rounds both to 1.000 and returns false, while
		/// LT(0.9994, 1.0) compares 0.999 with 1.000 and returns true.
		/// </summary>
		public static bool LT(double x1, double x2)
		{
			double rounded1 = Math.Round(x1, 3);
			double rounded2 = Math.Round(x2, 3);
			return rounded1 < rounded2;
		}

		/// <summary>
		/// True when the rounded values are strictly ordered or when the raw values lie within
		/// GlobalVar.Tolerance of each other, so a pair can pass even when rounding puts x1 just
		/// above x2.
		/// </summary>
		public static bool LTE(double x1, double x2)
		{
			return LT(x1, x2) || EQ(x1, x2);
		}

		/// <summary>
		/// Mirror of LT with the same three-decimal rounding: GT(1.0004, 1.0) is false, and
		/// GT(1.0006, 1.0) compares 1.001 with 1.000 and is true.
		/// </summary>
		public static bool GT(double x1, double x2)
		{
			double rounded1 = Math.Round(x1, 3);
			double rounded2 = Math.Round(x2, 3);
			return rounded1 > rounded2;
		}

		/// <summary>
		/// Same mix as LTE: the rounded strict test or the unrounded tolerance test.
		/// </summary>
		public static bool GTE(double x1, double x2)
		{
			return GT(x1, x2) || EQ(x1, x2);
		}

		public static double Square(double x)
		{
			return x * x;
		}

		/// <summary>
		/// Returns a vertical weight made of a block of soil of width x over the full wall height,
		/// plus ResultData.Weight entries 0 and 1, plus any backslope soil that lies over that
		/// width, all scaled by 1 + Seismic.FKvint.
		/// </summary>
		public static double ActiveBlock(WallStructure wallStructure)
		{
			// x is half the wall height less the bottom row's length. Example: Ht = 4 and a bottom
			// row 1.2 long give x = 2 - 1.2 = 0.8, and with Gamma = 18 the first term is 4 * 0.8 *
			// 18 = 57.6.
			double x = 0.5 * wallStructure.Geometry.Ht - wallStructure.WallRows[wallStructure.WallRows.Count - 1].Length;
			double weight = 
				wallStructure.Geometry.Ht * x * wallStructure.InternalSoil.Gamma + wallStructure.ResultData.Weight[0] + wallStructure.ResultData.Weight[1];
			// The slope adds weight only for a sloping backfill whose toe lies before x.
			if (wallStructure.Geometry.SlopeAngle > 0.0 && wallStructure.GeoPts.SlopeToe.X < x)
			{
				// When x ends on the inclined part, the extra soil is the triangle from the slope
				// toe to x, 0.5 * run squared * tan(SlopeAngle). Example: toe at 0.3, x = 0.8 and
				// a 0.5 rad slope give 0.5 * 0.25 * 0.5463 * 18 = 1.23.
				if (wallStructure.GeoPts.SlopeOff.X > x)
				{
					weight += 
						0.5 * Math.Pow(x - wallStructure.GeoPts.SlopeToe.X, 2.0) * Math.Tan(wallStructure.Geometry.SlopeAngle) * wallStructure.InternalSoil.Gamma;
				}
				else
				{
					// Past the slope crest the whole slope is taken from ResultData.Weight[5], and
					// the flat strip beyond the crest adds its run times the full slope rise times
					// Gamma.
					double slopeRise = wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.SlopeToe.Y;
					weight += 
						wallStructure.ResultData.Weight[5] + (x - wallStructure.GeoPts.SlopeOff.X) * slopeRise * wallStructure.InternalSoil.Gamma;
				}
			}
			// The factor scales every part of the weight alike; FKvint = 0 leaves the weight
			// unchanged.
			return 
				weight * (1.0 + wallStructure.Seismic.FKvint);
		}

		/// <summary>
		/// Returns the weight of the soil wedge behind the wall, scaled by 1 + Seismic.FKvint, by
		/// one of three closed forms: level backfill, sloping backfill that reaches beyond the
		/// wedge's heel distance, and sloping backfill that ends within it.
		/// </summary>
		public static double ActiveWedge(WallStructure wallStructure)
		{
			double wedgeWeight = -1.0;
			// Ht times Batter is the horizontal lean of the face over the full height; the level
			// case takes it off the wedge's top width.
			double batterOffset = wallStructure.Geometry.Ht * wallStructure.Geometry.Batter;
			// heelDistance is the horizontal reach, at the wall top, of a plane rising from the
			// base at angle FRho from the horizontal: Ht * tan(90° - FRho). Example: Ht = 3 and
			// FRho = 60° give 3 * tan(30°) = 1.732.
			double heelDistance = wallStructure.Geometry.Ht * Math.Tan(Math.PI / 2.0 - wallStructure.InternalEP.FRho);
			if (wallStructure.Geometry.SlopeAngle == 0.0)
			{
				// Triangle of height Ht and top width heelDistance less the face lean. Example
				// continued: Batter = 0.1 gives a lean of 0.3, so 0.5 * 3 * 1.432 * 18 = 38.66 for
				// Gamma = 18.
				wedgeWeight = 0.5 * wallStructure.Geometry.Ht * (heelDistance - batterOffset) * wallStructure.InternalSoil.Gamma;
			}
			else if (wallStructure.Geometry.SlopeAngle != 0.0 && wallStructure.Geometry.SlopeLength > heelDistance)
			{
				double denominator = 1.0;
				// A negative sin(FRho_S - SlopeAngle) would flip the sign of the weight, so 0.001
				// is used in its place, which keeps the weight positive but makes it very large.
				if (Math.Sin(wallStructure.InternalEP.FRho_S - wallStructure.Geometry.SlopeAngle) < 0.0)
				{
					denominator = 0.001;
				}
				else
				{
					denominator = Math.Sin(wallStructure.InternalEP.FRho_S - wallStructure.Geometry.SlopeAngle);
				}
				// Closed form in the face angle Alpha, the sloped failure angle FRho_S and the
				// slope angle, multiplied by Ht squared, Gamma and one half.
				wedgeWeight = Math.Sin(wallStructure.Geometry.Alpha + wallStructure.InternalEP.FRho_S) * Math.Sin(wallStructure.Geometry.Alpha + wallStructure.Geometry.SlopeAngle) / Util.Square(Math.Sin(wallStructure.Geometry.Alpha)) / denominator * Util.Square(wallStructure.Geometry.Ht) * wallStructure.InternalSoil.Gamma / 2.0;
			}
			else
			{
				// Here the slope ends before the heel distance. theta is the angle whose tangent
				// is Ht plus SlopeOff.Y over a run built from the face lean, SlopeLength and the
				// second row's length, so the structure needs at least two rows.
				double theta = Math.Atan((wallStructure.Geometry.Ht + wallStructure.GeoPts.SlopeOff.Y) / (wallStructure.Geometry.Ht * Math.Tan(wallStructure.Geometry.Alpha - Math.PI / 2.0) + wallStructure.Geometry.SlopeLength - wallStructure.WallRows[1].Length));
				double termA = Math.Sin(wallStructure.Geometry.Alpha + theta) * Math.Sin(wallStructure.Geometry.Alpha + wallStructure.Geometry.SlopeAngle) / Math.Sin(theta - wallStructure.Geometry.SlopeAngle) / Util.Square(Math.Sin(wallStructure.Geometry.Alpha));
				double termB = Util.Square(Math.Sin(wallStructure.Geometry.Alpha + wallStructure.Geometry.SlopeAngle)) * Math.Sin(theta - wallStructure.InternalEP.FRho) * Math.Sin(theta) / Util.Square(Math.Sin(wallStructure.Geometry.Alpha)) / Util.Square(Math.Sin(theta - wallStructure.Geometry.SlopeAngle)) / Math.Sin(wallStructure.InternalEP.FRho_S);
				// The wedge weight is the sum of the two trig terms, both built on theta, times Ht
				// squared over two and Gamma.
				wedgeWeight = (termA + termB) * Util.Square(wallStructure.Geometry.Ht) / 2.0 * wallStructure.InternalSoil.Gamma;
			}
			return 
				wedgeWeight * (1.0 + wallStructure.Seismic.FKvint);
		}

		/// <summary>
		/// Extends row kk of structure kk by one step for the core-and-anchor block families. A
		/// single-unit row is swapped for a larger face unit or gets an anchor pair; a longer row
		/// has its anchor trunk replaced or gets a new pair appended. It returns false only when
		/// the catalog lacks the needed face units, and true otherwise, including when no branch
		/// changes the row. kk indexes both the structure list and that structure's rows, so the
		/// list must hold more than kk structures.
		/// </summary>
		public static bool AddOrReplaceUnits(int kk, List<WallStructure> wallStructures, Section section)
		{
			// Every lookup searches AllBlocksAvailable for the current vendor; a missing unit
			// gives -1, and its BlockRec below stays null.
			int capIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Cap Block", GlobalVar.AllBlocksAvailable);
			int anchorTrunkIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Anchor Trunk", GlobalVar.AllBlocksAvailable);
			int trunkIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Trunk", GlobalVar.AllBlocksAvailable);
			int anchorJunctionIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Anchor Junction", GlobalVar.AllBlocksAvailable);
			int edgeIndex = -1;
			// The edge unit is only looked up for the four edge vendor names; every other vendor
			// keeps edgeIndex at -1.
			if (GlobalVar.BlockVendor.CompanyName == "GravityStone Edge" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge 0.33")
			{
				edgeIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Edge", GlobalVar.AllBlocksAvailable);
			}
			BlockRec anchorTrunk = null;
			if (trunkIndex > -1)
			{
				new BlockRec(GlobalVar.AllBlocksAvailable[trunkIndex]);
			}
			if (anchorJunctionIndex > -1)
			{
				new BlockRec(GlobalVar.AllBlocksAvailable[anchorJunctionIndex]);
			}
			if (capIndex > -1)
			{
				new BlockRec(GlobalVar.AllBlocksAvailable[capIndex]);
			}
			if (anchorTrunkIndex > -1)
			{
				anchorTrunk = new BlockRec(GlobalVar.AllBlocksAvailable[anchorTrunkIndex]);
			}
			if (edgeIndex > 0)
			{
				new BlockRec(GlobalVar.AllBlocksAvailable[edgeIndex]);
			}
			BlockRec miniCell = null;
			BlockRec singleCell = null;
			BlockRec core = null;
			BlockRec trunk = null;
			BlockRec anchorJunction = null;
			BlockRec faceUnit = null;
			BlockRec anchorUnit = null;
			BlockRec singleCellUnit = null;
			// Each unit found gets its own BlockRec built from the catalog entry; units not found
			// stay null and are passed on as null.
			if (trunkIndex > -1)
			{
				trunk = new BlockRec(GlobalVar.AllBlocksAvailable[trunkIndex]);
			}
			if (anchorJunctionIndex > -1)
			{
				anchorJunction = new BlockRec(GlobalVar.AllBlocksAvailable[anchorJunctionIndex]);
			}
			if (anchorTrunkIndex > -1)
			{
				anchorUnit = new BlockRec(GlobalVar.AllBlocksAvailable[anchorTrunkIndex]);
			}
			// For the edge vendors the edge unit is the face unit; other vendors use the mini
			// cell.
			if (GlobalVar.BlockVendor.CompanyName == "GravityStone Edge" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge 0.33")
			{
				faceUnit = new BlockRec(GlobalVar.AllBlocksAvailable[edgeIndex]);
				if (faceUnit == null)
				{
					return false;
				}
			}
			else
			{
				// FindBlock is repeated for each use; with the catalog unchanged it returns the
				// same index each time.
				if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Mini Cell", GlobalVar.AllBlocksAvailable) >= 0)
				{
					faceUnit = new BlockRec(GlobalVar.AllBlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Mini Cell", GlobalVar.AllBlocksAvailable)]);
					miniCell = new BlockRec(GlobalVar.AllBlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Mini Cell", GlobalVar.AllBlocksAvailable)]);
				}
				if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Single Cell", GlobalVar.AllBlocksAvailable) >= 0)
				{
					singleCellUnit = new BlockRec(GlobalVar.AllBlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Single Cell", GlobalVar.AllBlocksAvailable)]);
					singleCell = new BlockRec(GlobalVar.AllBlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Single Cell", GlobalVar.AllBlocksAvailable)]);
				}
				if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.AllBlocksAvailable) >= 0)
				{
					core = new BlockRec(GlobalVar.AllBlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.AllBlocksAvailable)]);
				}
				// The non-short-circuit & evaluates both sides, which here gives the same result
				// as &&.
				if (miniCell == null & core == null)
				{
					return false;
				}
				// faceUnit and miniCell are always set together, so these two tests let the method
				// go on only when a mini cell exists.
				if (faceUnit == null & core != null)
				{
					return false;
				}
			}
			WallStructure wallStructure = wallStructures[kk];
			Row row = wallStructures[kk].WallRows[kk];
			// nextBlock runs the same decision tree without editing the row; Item1 is true when
			// the step replaces a unit, and Item2.Depth_M is the depth of the unit involved.
			Tuple<bool, BlockRec, BlockRec, int> next = nextBlock(section, wallStructures[kk], row);
			// The last block's BlockOriginVertical is moved right by its own depth at unchanged Y;
			// the replace branch below starts from this moved point, and each call moves it again.
			row.Blocks[row.Blocks.Count - 1].BlockOriginVertical = GetNewPositionHorizontal(row.Blocks[row.Blocks.Count - 1].BlockOriginVertical, row.Blocks[row.Blocks.Count - 1].Depth_M, (double)row.Blocks[row.Blocks.Count - 1].BlockOriginVertical.Y);
			PointF newOrigin;
			if (!next.Item1)
			{
				// For an added unit, the new origin follows the tilted row from the last block: X
				// gains depth * cos(Tilt) and Y drops by depth * sin(Tilt). Example: depth 0.6 and
				// Tilt 0.1 rad give +0.597 in X and -0.060 in Y.
				newOrigin = new PointF((float)((double)row.Blocks[row.Blocks.Count - 1].BlockOrigin.X + row.Blocks[row.Blocks.Count - 1].Depth_M * Math.Cos(wallStructure.Geometry.Tilt)), (float)((double)row.Blocks[row.Blocks.Count - 1].BlockOrigin.Y - row.Blocks[row.Blocks.Count - 1].Depth_M * Math.Sin(wallStructure.Geometry.Tilt)));
			}
			else
			{
				// For a replacement, the point is corrected for tilt through
				// GetNewPositionHorizontal, which takes depth * (1 - cos(Tilt)) off X and depth *
				// sin(Tilt) off Y.
				newOrigin = GetNewPositionHorizontal(
					wallStructure, 
					row.Blocks[row.Blocks.Count - 1].BlockOriginVertical, 
					row.Blocks[row.Blocks.Count - 1].Depth_M, 
					next.Item2.Depth_M, 
					(double)row.Blocks[row.Blocks.Count - 1].BlockOriginVertical.Y);
			}
			double newY = newOrigin.Y;
			// A row that still holds a single unit is grown from that unit; for one vendor name
			// the unit's own block name picks the step.
			if (row.Blocks.Count == 1)
			{
				// For this vendor, CR becomes a single cell or a mini cell depending on
				// DesignWithFullAnchors, MNI becomes a single cell, and SC gets an anchor pair
				// appended; any other name leaves the row as it is.
				if (GlobalVar.BlockVendor.CompanyName == "GravityStone Tradition")
				{
					if (row.Blocks[0].BlockName == "CR")
					{
						if (GlobalVar.Preferences.DesignWithFullAnchors)
						{
							row.ReplaceBlock(core, singleCell, row.Blocks[0].BlockOrigin, section);
						}
						else
						{
							row.ReplaceBlock(core, miniCell, row.Blocks[0].BlockOrigin, section);
						}
					}
					else if (row.Blocks[0].BlockName == "MNI")
					{
						row.ReplaceBlock(miniCell, singleCell, row.Blocks[0].BlockOrigin, section);
					}
					else if (row.Blocks[0].BlockName == "SC")
					{
						if (GlobalVar.Preferences.DesignWithFullAnchors)
						{
							// Y is placed Depth_M * tan(Tilt) below the last block's origin rather
							// than at newY.
							row.AddBlocks(trunk, anchorJunction, new PointF(newOrigin.X, (float)((double)row.Blocks[row.Blocks.Count - 1].BlockOrigin.Y - row.Blocks[row.Blocks.Count - 1].Depth_M * Math.Tan(section.WallStructure.Geometry.Tilt))), section);
						}
						else
						{
							// Without full anchors the pair is placed right after the first unit,
							// at its X plus the single cell's depth, and at newY.
							row.AddBlocks(anchorUnit, anchorJunction, new PointF((float)((double)row.Blocks[0].BlockOrigin.X + singleCellUnit.Depth_M), (float)newY), section);
						}
					}
				}
				else if (GlobalVar.Preferences.DesignWithFullAnchors)
				{
					row.AddBlocks(trunk, anchorJunction, new PointF(newOrigin.X, (float)newY), section);
				}
				else
				{
					row.AddBlocks(anchorUnit, anchorJunction, new PointF(newOrigin.X, (float)newY), section);
				}
			}
			else
			{
				// In a longer row the second-to-last unit decides the step.
				int index = row.Blocks.Count - 2;
				// Rows shorter than Util.ft_mt(2.0) only ever have an AT unit swapped for a trunk;
				// with any other unit there the row is left unchanged and the method still returns
				// true.
				if (row.Length < Util.ft_mt(2.0))
				{
					if (row.Blocks[index].BlockName == "AT")
					{
						row.ReplaceBlock(anchorTrunk, trunk, new PointF(newOrigin.X, row.Blocks[index].BlockOrigin.Y), section);
					}
				}
				else if (GlobalVar.Preferences.DesignWithFullAnchors)
				{
					// With full anchors a trunk and junction pair is appended, whatever the
					// second-to-last unit is.
					row.AddBlocks(trunk, anchorJunction, new PointF(newOrigin.X, (float)((double)row.Blocks[row.Blocks.Count - 1].BlockOrigin.Y - row.Blocks[row.Blocks.Count - 1].Depth_M * Math.Tan(section.WallStructure.Geometry.Tilt))), section);
				}
				else if (row.Blocks[index].BlockName == "AT")
				{
					// Without full anchors an AT unit is swapped for a trunk, and any other unit
					// gets an anchor pair appended below.
					row.ReplaceBlock(anchorUnit, trunk, new PointF(newOrigin.X, row.Blocks[index].BlockOrigin.Y), section);
				}
				else
				{
					row.AddBlocks(anchorUnit, anchorJunction, new PointF(newOrigin.X, (float)((double)row.Blocks[row.Blocks.Count - 1].BlockOrigin.Y - row.Blocks[row.Blocks.Count - 1].Depth_M * Math.Tan(section.WallStructure.Geometry.Tilt))), section);
				}
			}
			return true;
		}

		/// <summary>
		/// Predicts the step AddOrReplaceUnits would take on the row without changing it: Item1 is
		/// true for a replacement and false for an addition, Item2 and Item3 are the units
		/// involved, and Item4 is 1 or 2. It returns null when no branch applies, such as a short
		/// row whose second-to-last unit is not AT, or a single-unit row of the listed vendor with
		/// a name other than CR, MNI or SC.
		/// </summary>
		private static Tuple<bool, BlockRec, BlockRec, int> nextBlock(Section section, WallStructure wallStructure, Row row)
		{
			Tuple<bool, BlockRec, BlockRec, int> result = null;
			// replace and add give readable names to the Item1 flag of the result.
			bool replace = true;
			bool add = false;
			int capIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Cap Block", GlobalVar.AllBlocksAvailable);
			int anchorTrunkIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Anchor Trunk", GlobalVar.AllBlocksAvailable);
			int trunkIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Trunk", GlobalVar.AllBlocksAvailable);
			int anchorJunctionIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Anchor Junction", GlobalVar.AllBlocksAvailable);
			int edgeIndex = -1;
			if (GlobalVar.BlockVendor.CompanyName == "GravityStone Edge" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge 0.33")
			{
				edgeIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Edge", GlobalVar.AllBlocksAvailable);
			}
			BlockRec anchorTrunk = null;
			if (trunkIndex > -1)
			{
				new BlockRec(GlobalVar.AllBlocksAvailable[trunkIndex]);
			}
			if (anchorJunctionIndex > -1)
			{
				new BlockRec(GlobalVar.AllBlocksAvailable[anchorJunctionIndex]);
			}
			if (capIndex > -1)
			{
				new BlockRec(GlobalVar.AllBlocksAvailable[capIndex]);
			}
			if (anchorTrunkIndex > -1)
			{
				anchorTrunk = new BlockRec(GlobalVar.AllBlocksAvailable[anchorTrunkIndex]);
			}
			if (edgeIndex > 0)
			{
				new BlockRec(GlobalVar.AllBlocksAvailable[edgeIndex]);
			}
			BlockRec miniCell = null;
			BlockRec singleCell = null;
			BlockRec core = null;
			BlockRec trunk = null;
			BlockRec anchorJunction = null;
			BlockRec anchorUnit = null;
			if (trunkIndex > -1)
			{
				trunk = new BlockRec(GlobalVar.AllBlocksAvailable[trunkIndex]);
			}
			if (anchorJunctionIndex > -1)
			{
				anchorJunction = new BlockRec(GlobalVar.AllBlocksAvailable[anchorJunctionIndex]);
			}
			if (anchorTrunkIndex > -1)
			{
				anchorUnit = new BlockRec(GlobalVar.AllBlocksAvailable[anchorTrunkIndex]);
			}
			// Unlike AddOrReplaceUnits, this if / else-if chain skips the mini cell lookup for the
			// edge vendors, while the single cell and the core are looked up for every vendor.
			if (GlobalVar.BlockVendor.CompanyName == "GravityStone Edge" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge 0.33")
			{
				new BlockRec(GlobalVar.AllBlocksAvailable[edgeIndex]);
			}
			else if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Mini Cell", GlobalVar.AllBlocksAvailable) >= 0)
			{
				new BlockRec(GlobalVar.AllBlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Mini Cell", GlobalVar.AllBlocksAvailable)]);
				miniCell = new BlockRec(GlobalVar.AllBlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Mini Cell", GlobalVar.AllBlocksAvailable)]);
			}
			if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Single Cell", GlobalVar.AllBlocksAvailable) >= 0)
			{
				new BlockRec(GlobalVar.AllBlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Single Cell", GlobalVar.AllBlocksAvailable)]);
				singleCell = new BlockRec(GlobalVar.AllBlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Single Cell", GlobalVar.AllBlocksAvailable)]);
			}
			if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.AllBlocksAvailable) >= 0)
			{
				core = new BlockRec(GlobalVar.AllBlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.AllBlocksAvailable)]);
			}
			// The branches below make the same tests, in the same order, as the edit code in
			// AddOrReplaceUnits.
			if (row.Blocks.Count == 1)
			{
				if (GlobalVar.BlockVendor.CompanyName == "GravityStone Tradition")
				{
					if (row.Blocks[0].BlockName == "CR")
					{
						if (GlobalVar.Preferences.DesignWithFullAnchors)
						{
							result = new Tuple<bool, BlockRec, BlockRec, int>(replace, core, singleCell, 1);
						}
						else
						{
							result = new Tuple<bool, BlockRec, BlockRec, int>(replace, core, miniCell, 1);
						}
					}
					else if (row.Blocks[0].BlockName == "MNI")
					{
						result = new Tuple<bool, BlockRec, BlockRec, int>(replace, miniCell, singleCell, 1);
					}
					else if (row.Blocks[0].BlockName == "SC")
					{
						if (GlobalVar.Preferences.DesignWithFullAnchors)
						{
							result = new Tuple<bool, BlockRec, BlockRec, int>(add, anchorUnit, anchorJunction, 2);
						}
						else
						{
							result = new Tuple<bool, BlockRec, BlockRec, int>(add, anchorJunction, anchorJunction, 2);
						}
					}
				}
				else if (GlobalVar.Preferences.DesignWithFullAnchors)
				{
					result = new Tuple<bool, BlockRec, BlockRec, int>(add, trunk, anchorJunction, 2);
				}
				else
				{
					result = new Tuple<bool, BlockRec, BlockRec, int>(add, anchorUnit, anchorJunction, 2);
				}
			}
			else
			{
				int index = row.Blocks.Count - 2;
				if (row.Length < Util.ft_mt(2.0))
				{
					if (row.Blocks[index].BlockName == "AT")
					{
						result = new Tuple<bool, BlockRec, BlockRec, int>(replace, anchorTrunk, trunk, 1);
					}
				}
				else if (GlobalVar.Preferences.DesignWithFullAnchors)
				{
					result = new Tuple<bool, BlockRec, BlockRec, int>(add, trunk, anchorJunction, 2);
				}
				else if (row.Blocks[index].BlockName == "AT")
				{
					result = new Tuple<bool, BlockRec, BlockRec, int>(replace, trunk, trunk, 2);
				}
				else
				{
					result = new Tuple<bool, BlockRec, BlockRec, int>(add, anchorJunction, anchorJunction, 2);
				}
			}
			return result;
		}

		/// <summary>
		/// Puts a point on the battered face at height pty, X = pty * tan(Batter), then shifts it
		/// for the wall tilt with GetTiltOffsetsPoints. Example: pty = 1 and Batter = 0.1 rad give
		/// X = 0.1003 before the shift, which is zero when Tilt is 0.
		/// </summary>
		public static PointF GetNewPositionVertical(WallStructure wallStructure, double pty)
		{
			double x = pty * Math.Tan(wallStructure.Geometry.Batter);
			double y = pty;
			return GetTiltOffsetsPoints(wallStructure, new PointF((float)x, (float)y));
		}

		/// <summary>
		/// Places the next unit right after the last one: X advances by the block depth and Y is
		/// set to pty, with no tilt correction; the horizontal overload below does the same
		/// arithmetic.
		/// </summary>
		public static PointF GetNewPositionVertical(PointF lastOrigin, double blkDepth, double pty)
		{
			double x = (double)lastOrigin.X + blkDepth;
			double y = pty;
			return new PointF((float)x, (float)y);
		}

		public static PointF GetNewPositionHorizontal(PointF lastOrigin, double blkDepth, double pty)
		{
			double x = (double)lastOrigin.X + blkDepth;
			double y = pty;
			return new PointF((float)x, (float)y);
		}

		/// <summary>
		/// X advances by the last block's depth and Y is pty; GetTiltOffsetsPoints then pulls the
		/// point back for the tilt using lastBlkDepth.
		/// </summary>
		public static PointF GetNewPositionVertical(WallStructure wallStructure, PointF lastOrigin, double lastBlkDepth, double newBlkDepth, double pty)
		{
			PointF origin = new PointF((float)((double)lastOrigin.X + lastBlkDepth), (float)pty);
			return GetTiltOffsetsPoints(wallStructure, origin, lastBlkDepth, newBlkDepth);
		}

		/// <summary>
		/// Same arithmetic as the vertical overload above; AddOrReplaceUnits uses this one for
		/// replacement origins.
		/// </summary>
		public static PointF GetNewPositionHorizontal(WallStructure wallStructure, PointF lastOrigin, double lastBlkDepth, double newBlkDepth, double pty)
		{
			PointF origin = new PointF((float)((double)lastOrigin.X + lastBlkDepth), (float)pty);
			return GetTiltOffsetsPoints(wallStructure, origin, lastBlkDepth, newBlkDepth);
		}

		/// <summary>
		/// For index 1 the design height is that row's own height; for any other index it is the
		/// depth of the row's origin below the wall top, Ht - BlockOrigin.Y. Both read
		/// section.WallStructures[index].WallRows[index], so index addresses the structure and the
		/// row alike. Example: Ht = 4 and a row at Y = 3.2 give 0.8.
		/// </summary>
		internal static double GetDesignHt(Section section, int index)
		{
			double designHt = 0.0;
			if (index == 1)
			{
				designHt = section.WallStructures[index].WallRows[index].Height_M;
			}
			else
			{
				designHt = section.WallStructure.Geometry.Ht - section.WallStructures[index].WallRows[index].BlockOrigin.Y;
			}
			return designHt;
		}

		/// <summary>
		/// Grows row kk one step for the paired-unit families: with the four listed vendor names it
		/// cycles Full and Double units, with the other listed name it cycles Standard and TieBack,
		/// and for any other vendor it does nothing. It returns early, with no change, when either
		/// unit of the pair is missing from BlocksAvailable.
		/// </summary>
		public static void AddOrReplaceUnits(int kk, WallStructure wallStructure, string vendor, Section section)
		{
			if (GlobalVar.BlockVendor.CompanyName.ToUpper() == "ULTRABLOCK" || GlobalVar.BlockVendor.CompanyName.ToUpper() == "ECOLOGY BLOCK" || GlobalVar.BlockVendor.CompanyName == "TerraBlock" || GlobalVar.BlockVendor.CompanyName == "EZ Block")
			{
				int fullIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Full", GlobalVar.BlocksAvailable);
				if (fullIndex == -1)
				{
					return;
				}
				int doubleIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Double", GlobalVar.BlocksAvailable);
				if (doubleIndex == -1)
				{
					return;
				}
				BlockRec fullBlock = new BlockRec(GlobalVar.BlocksAvailable[fullIndex]);
				BlockRec doubleBlock = new BlockRec(GlobalVar.BlocksAvailable[doubleIndex]);
				// x is the back of the last unit, its origin X plus its depth, where an added unit
				// is placed; y is the row's base, taken from its first unit.
				double x = wallStructure.WallRows[kk].Blocks[wallStructure.WallRows[kk].Blocks.Count - 1].BlockOrigin.X + wallStructure.WallRows[kk].Blocks[wallStructure.WallRows[kk].Blocks.Count - 1].Depth_M;
				double y = wallStructure.WallRows[kk].Blocks[0].BlockOrigin.Y;
				// A single Full unit is swapped for a Double; a single Double is swapped for a
				// Full and a Double is appended at x, y.
				if (wallStructure.WallRows[kk].Blocks.Count == 1)
				{
					if (wallStructure.WallRows[kk].Blocks[0].LongName == "Full")
					{
						wallStructure.WallRows[kk].ReplaceBlock(fullBlock, doubleBlock, wallStructure.WallRows[kk].Blocks[0].BlockOrigin, section);
						return;
					}
					if (wallStructure.WallRows[kk].Blocks[0].LongName == "Double")
					{
						wallStructure.WallRows[kk].ReplaceBlock(doubleBlock, fullBlock, wallStructure.WallRows[kk].Blocks[0].BlockOrigin, section);
						wallStructure.WallRows[kk].AddBlocks(kk, doubleBlock, new PointF((float)x, (float)y), wallStructure);
						return;
					}
				}
				else if (wallStructure.WallRows[kk].Blocks.Count >= 2)
				{
					// In a row of two or more, a Full first unit is swapped for a Double and the
					// second unit is moved; a Double first unit gets a Full appended at the back.
					if (wallStructure.WallRows[kk].Blocks[0].LongName == "Full")
					{
						wallStructure.WallRows[kk].ReplaceBlock(fullBlock, doubleBlock, new PointF(wallStructure.WallRows[kk].Blocks[0].BlockOrigin.X, (float)y), section);
						// The second unit is moved because the first one's depth changed: it sits
						// right behind the Double, Y lowered by the Double's depth * sin(Tilt).
						// Example: first unit at X 0, Double depth 0.9 and Tilt 0 put the second
						// at X 0.9 on the row base.
						wallStructure.WallRows[kk].Blocks[1].BlockOrigin = new PointF((float)((double)wallStructure.WallRows[kk].Blocks[0].BlockOrigin.X + doubleBlock.Depth_M), (float)(y - doubleBlock.Depth_M * Math.Sin(wallStructure.Geometry.Tilt)));
						return;
					}
					if (wallStructure.WallRows[kk].Blocks[0].LongName == "Double")
					{
						wallStructure.WallRows[kk].AddBlocks(kk, fullBlock, new PointF((float)x, (float)y), wallStructure);
						return;
					}
				}
			}
			else if (GlobalVar.BlockVendor.CompanyName.ToUpper() == "ENVIROLOK")
			{
				int standardIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Standard", GlobalVar.BlocksAvailable);
				if (standardIndex == -1)
				{
					return;
				}
				int tieBackIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "TieBack", GlobalVar.BlocksAvailable);
				if (tieBackIndex == -1)
				{
					return;
				}
				BlockRec standardBlock = new BlockRec(GlobalVar.BlocksAvailable[standardIndex]);
				BlockRec tieBackBlock = new BlockRec(GlobalVar.BlocksAvailable[tieBackIndex]);
				double x = wallStructure.WallRows[kk].Blocks[wallStructure.WallRows[kk].Blocks.Count - 1].BlockOrigin.X + wallStructure.WallRows[kk].Blocks[wallStructure.WallRows[kk].Blocks.Count - 1].Depth_M;
				double y = wallStructure.WallRows[kk].Blocks[0].BlockOrigin.Y;
				// Same cycle as above, with Standard in place of Full and TieBack in place of
				// Double.
				if (wallStructure.WallRows[kk].Blocks.Count == 1)
				{
					if (wallStructure.WallRows[kk].Blocks[0].LongName == "Standard")
					{
						wallStructure.WallRows[kk].ReplaceBlock(standardBlock, tieBackBlock, wallStructure.WallRows[kk].Blocks[0].BlockOrigin, section);
						return;
					}
					if (wallStructure.WallRows[kk].Blocks[0].LongName == "TieBack")
					{
						wallStructure.WallRows[kk].ReplaceBlock(tieBackBlock, standardBlock, wallStructure.WallRows[kk].Blocks[0].BlockOrigin, section);
						wallStructure.WallRows[kk].AddBlocks(kk, tieBackBlock, new PointF((float)x, (float)y), wallStructure);
						return;
					}
				}
				else if (wallStructure.WallRows[kk].Blocks.Count >= 2)
				{
					if (wallStructure.WallRows[kk].Blocks[0].LongName == "Standard")
					{
						wallStructure.WallRows[kk].ReplaceBlock(standardBlock, tieBackBlock, new PointF(wallStructure.WallRows[kk].Blocks[0].BlockOrigin.X, (float)y), section);
						wallStructure.WallRows[kk].Blocks[1].BlockOrigin = new PointF((float)((double)wallStructure.WallRows[kk].Blocks[0].BlockOrigin.X + tieBackBlock.Depth_M), (float)(y - tieBackBlock.Depth_M * Math.Sin(wallStructure.Geometry.Tilt)));
						return;
					}
					if (wallStructure.WallRows[kk].Blocks[0].LongName == "TieBack")
					{
						wallStructure.WallRows[kk].AddBlocks(kk, standardBlock, new PointF((float)x, (float)y), wallStructure);
					}
				}
			}
		}

		/// <summary>
		/// Converts a row to the triple unit when GlobalVar.TripleBlock is set and the Full, Double
		/// and Triple units all exist. A two-unit row starting with Full has that unit swapped for
		/// a Triple and its last unit removed; a single Triple unit is handed to the ReplaceBlock
		/// overload with Full and Double. Rows of any other unit count are left alone.
		/// </summary>
		public static void AddOrReplaceUnits(int kk, WallStructure wallStructure, string vendor, string triple, Section section)
		{
			if (!GlobalVar.TripleBlock)
			{
				return;
			}
			int fullIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Full", GlobalVar.BlocksAvailable);
			if (fullIndex == -1)
			{
				return;
			}
			int doubleIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Double", GlobalVar.BlocksAvailable);
			if (doubleIndex == -1)
			{
				return;
			}
			int tripleIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Triple", GlobalVar.BlocksAvailable);
			if (tripleIndex == -1)
			{
				return;
			}
			BlockRec fullBlock = new BlockRec(GlobalVar.BlocksAvailable[fullIndex]);
			BlockRec doubleBlock = new BlockRec(GlobalVar.BlocksAvailable[doubleIndex]);
			BlockRec tripleBlock = new BlockRec(GlobalVar.BlocksAvailable[tripleIndex]);
			if (wallStructure.WallRows[kk].Blocks.Count == 2)
			{
				if (wallStructure.WallRows[kk].Blocks[0].LongName == "Full")
				{
					wallStructure.WallRows[kk].ReplaceBlock(fullBlock, tripleBlock, wallStructure.WallRows[kk].Blocks[0].BlockOrigin, section);
					wallStructure.WallRows[kk].Blocks.Remove(wallStructure.WallRows[kk].Blocks[wallStructure.WallRows[kk].Blocks.Count - 1]);
				}
				// Length and density take the triple unit's values whenever the row has two units,
				// even when its first unit was not Full and nothing was swapped.
				wallStructure.WallRows[kk].Length = tripleBlock.Depth_M;
				wallStructure.WallRows[kk].Density_M = tripleBlock.Density_M;
				return;
			}
			if (wallStructure.WallRows[kk].Blocks.Count == 1)
			{
				if (wallStructure.WallRows[kk].Blocks[0].LongName == "Triple")
				{
					wallStructure.WallRows[kk].ReplaceBlock(kk, tripleBlock, fullBlock, doubleBlock, wallStructure.WallRows[kk].Blocks[0].BlockOrigin, wallStructure);
				}
				// The same holds for a single-unit row, whatever unit it holds.
				wallStructure.WallRows[kk].Length = tripleBlock.Depth_M;
				wallStructure.WallRows[kk].Density_M = tripleBlock.Density_M;
			}
		}

		/// <summary>
		/// A structure with a single row gets an empty SoilBlocks list, so later code finds a list
		/// with no soil wedge in it.
		/// </summary>
		private static void CreateSoilBlock(WallStructure structure)
		{
			if (structure.WallRows.Count == 1)
			{
				structure.SoilBlocks = new List<SoilBlock>();
			}
		}

		/// <summary>
		/// Builds one soil block for each row from row 0 down to the base row from GetBaseIndex:
		/// the strip of soil between the back of that row and a line drawn up from the base depth
		/// at the face angle. The list is replaced on each call, in SoilBlocksLvlpad when
		/// GetCalcLevelingPad holds and in SoilBlocks otherwise; GetSoilWedgeCGDueToTilt later
		/// reads it by row index.
		/// </summary>
		public static void AddSoilBlocks(Section section, WallStructure wallStructure)
		{
			if (wallStructure.WallRows.Count == 1)
			{
				CreateSoilBlock(wallStructure);
				return;
			}
			double faceAngle;
			// The leveling-pad path also takes its face angle from the pad earth pressure,
			// ExternalEP_lvlpad.
			if (GetCalcLevelingPad(wallStructure))
			{
				wallStructure.SoilBlocksLvlpad = new List<SoilBlock>();
				faceAngle = wallStructure.ExternalEP_lvlpad.FFaceAngle;
			}
			else
			{
				wallStructure.SoilBlocks = new List<SoilBlock>();
				faceAngle = wallStructure.ExternalEP.FFaceAngle;
			}
			int baseIndex = GetBaseIndex(wallStructure);
			// Item2 is the horizontal depth from which the face-angle line starts at the base: the
			// base row's length * cos(Tilt), or the pad back point when the pad is used.
			Tuple<int, double> currentDepth = FindCurrentDepth(wallStructure, baseIndex);
			for (int i = 0; i <= baseIndex; i++)
			{
				double height_M;
				if (i > 0)
				{
					height_M = wallStructure.WallRows[i].Height_M;
				}
				else
				{
					// Row 0's height runs from its origin up to the wall top Ht, so anything above
					// the row is included; the tests further down may cut it back.
					height_M = wallStructure.Geometry.Ht - wallStructure.WallRows[0].Blocks[0].BlockOrigin.Y;
				}
				double depth = currentDepth.Item2;
				double rise;
				// With the leveling pad in play, heights are measured from the pad's back bottom
				// point; otherwise from the base row's origin.
				if (GT(wallStructure.Geometry.DesignHt, wallStructure.Geometry.Ht))
				{
					rise = (double)wallStructure.WallRows[i].Blocks[0].BlockOrigin.Y - wallStructure.GeoPts.BottomBackLvlPd.Y;
				}
				else
				{
					rise = (double)wallStructure.WallRows[i].Blocks[0].BlockOrigin.Y - (double)wallStructure.WallRows[baseIndex].Blocks[0].BlockOrigin.Y;
				}
				// topReach and bottomReach are the horizontal positions of the face-angle line at
				// the top and bottom of row i. Example: depth 1.2, rise 0.6, a 0.2 row, Tilt 0 and
				// faceAngle 45° give bottomReach 1.8 and topReach 2.0.
				double topReach = depth + (rise + wallStructure.WallRows[i].Height_M * Math.Cos(wallStructure.Geometry.Tilt)) * Math.Tan(faceAngle);
				double bottomReach = depth + rise * Math.Tan(faceAngle);
				double baseDepth = depth;
				// A negative depth is clamped to 0 only for the overhang test; the reaches above
				// keep the raw value.
				if (baseDepth < 0.0)
				{
					baseDepth = 0.0;
				}
				// overhang is how far the line at the row's bottom lies beyond the row's back; if
				// the line crosses the back within the row, the block height becomes overhang /
				// tan(faceAngle). Example: 1.8 - 1.2 = 0.6 over tan 45° gives 0.6, more than the
				// 0.2 row, so the height is kept.
				double overhang = baseDepth + rise * Math.Tan(faceAngle) - wallStructure.WallRows[i].Length;
				if (Math.Abs(overhang / Math.Tan(faceAngle)) < wallStructure.WallRows[i].Height_M)
				{
					height_M = Math.Abs(overhang / Math.Tan(faceAngle));
				}
				// A height that still exceeds the row, as row 0's can, is replaced by the row
				// height * cos(Tilt).
				if (height_M > wallStructure.WallRows[i].Height_M)
				{
					height_M = wallStructure.WallRows[i].Height_M * Math.Cos(wallStructure.Geometry.Tilt);
				}
				double gamma = wallStructure.SoilWedgeSoil.Gamma;
				// offsetX is how far row i sits in front of or behind the base row, so widths are
				// measured from row i's own back.
				float offsetX = wallStructure.WallRows[i].Blocks[0].BlockOrigin.X - wallStructure.WallRows[baseIndex].Blocks[0].BlockOrigin.X;
				double topWidth;
				// TopOffset is non-zero only for the listed top unit names; when it is positive,
				// row 0 gets no top width unless section.VertInterface, and the other rows' top
				// widths are not divided by cos(Tilt).
				if (TopOffset(wallStructure) > 0.0)
				{
					if (i == 0 && !section.VertInterface)
					{
						topWidth = 0.0;
					}
					else
					{
						topWidth = ((topReach - (offsetX + wallStructure.WallRows[i].Length) > 0.0) ? (topReach - (offsetX + wallStructure.WallRows[i].Length)) : 0.0);
					}
				}
				else
				{
					topWidth = ((topReach - (offsetX + wallStructure.WallRows[i].Length) > 0.0) ? ((topReach - (offsetX + wallStructure.WallRows[i].Length)) / Math.Cos(wallStructure.Geometry.Tilt)) : 0.0);
				}
				// Widths are clamped at 0 where the line does not reach past the row's back.
				// Example continued: top 2.0 - 1.2 = 0.8, bottom 1.8 - 1.2 = 0.6, and area 0.5 *
				// 0.2 * 1.4 = 0.14.
				double bottomWidth = (bottomReach - (offsetX + wallStructure.WallRows[i].Length) > 0.0) ? ((bottomReach - (offsetX + wallStructure.WallRows[i].Length)) / Math.Cos(wallStructure.Geometry.Tilt)) : 0.0;
				// CalcCentroid gives the centroid relative to the block's back-bottom corner; it
				// is then moved to the row's back X and base Y.
				PointF centroid = CalcCentroid(topWidth, bottomWidth, height_M);
				centroid.X += offsetX + (float)wallStructure.WallRows[i].Length;
				centroid.Y += wallStructure.WallRows[i].Blocks[0].BlockOrigin.Y;
				double area = CalcArea(topWidth, bottomWidth, height_M);
				// Type 3 marks a block with no top width, type 4 one with a top width.
				int type = (topWidth == 0.0) ? 3 : 4;
				// The wedge origin sits at the row's back, lowered by sin(Tilt) times the row
				// length as the tilted row drops.
				PointF soilWedgeOrigin = new PointF((float)(wallStructure.WallRows[i].Blocks[0].BlockOrigin.X + wallStructure.WallRows[i].Length), (float)(wallStructure.WallRows[i].Blocks[0].BlockOrigin.Y - Math.Sin(wallStructure.Geometry.Tilt) * wallStructure.WallRows[i].Length));
				SoilBlock soilBlock = new SoilBlock(height_M, topWidth, bottomWidth, gamma, area, centroid, soilWedgeOrigin, type);
				if (GetCalcLevelingPad(wallStructure))
				{
					wallStructure.SoilBlocksLvlpad.Add(soilBlock);
				}
				else
				{
					wallStructure.SoilBlocks.Add(soilBlock);
				}
			}
		}

		/// <summary>
		/// Trapezoid area, half the height times the sum of the widths; with one width zero it is
		/// the triangle.
		/// </summary>
		private static double CalcArea(double topWidth, double bottomWidth, double verticalHt)
		{
			return 0.5 * verticalHt * (topWidth + bottomWidth);
		}

		/// <summary>
		/// With the leveling pad in play the depth comes from FindMaximumDepth, called twice with
		/// the same arguments, each call possibly rewriting BottomBackLvlPd.X to the same value.
		/// Otherwise it is the base row's length * cos(Tilt), reported with baseIndex.
		/// </summary>
		private static Tuple<int, double> FindCurrentDepth(WallStructure structure, int baseIndex)
		{
			Tuple<int, double> result = new Tuple<int, double>(0, 0.0);
			if (GetCalcLevelingPad(structure))
			{
				result = new Tuple<int, double>(FindMaximumDepth(structure, baseIndex).Item1, FindMaximumDepth(structure, baseIndex).Item2);
			}
			else
			{
				double depth = structure.WallRows[baseIndex].Length * Math.Cos(structure.Geometry.Tilt);
				result = new Tuple<int, double>(baseIndex, depth);
			}
			return result;
		}

		/// <summary>
		/// Returns row sn with its length * cos(Tilt). When the leveling pad is in play and the
		/// preference sends forces to the base of a concrete pad, it first moves
		/// GeoPts.BottomBackLvlPd.X to the pad back and returns that X with the last row index.
		/// Example: BottomFront.X 0, LpWidthRear 0.15, Tilt 0 and a 1.2 row give 1.35.
		/// </summary>
		public static Tuple<int, double> FindMaximumDepth(WallStructure structure, int sn)
		{
			Tuple<int, double> result = new Tuple<int, double>(sn, 0.0);
			int index = sn;
			double depth = structure.WallRows[sn].Length * Math.Cos(structure.Geometry.Tilt);
			result = new Tuple<int, double>(index, depth);
			if (GetCalcLevelingPad(structure) && GlobalVar.Preferences.ForcesToBaseOfConcretePad)
			{
				double rowLength = structure.WallRows[sn].Length;
				structure.GeoPts.BottomBackLvlPd.X = (float)((double)structure.GeoPts.BottomFront.X + structure.Geometry.LpWidthRear + Math.Cos(structure.Geometry.Tilt) * rowLength);
				result = new Tuple<int, double>(structure.WallRows.Count - 1, (double)structure.GeoPts.BottomBackLvlPd.X);
			}
			return result;
		}

		/// <summary>
		/// Starts from the pad back X pushed out by LpThickness * tan(faceAngle), then scans rows 0
		/// to sn for a row longer than the one above whose back, origin X plus length * cos(Tilt),
		/// reaches further; the farthest such row wins, and row 0 is never picked by the scan.
		/// </summary>
		public static Tuple<int, double> FindMaximumDepth(WallStructure wallStructure, int sn, double faceAngle)
		{
			Tuple<int, double> result = new Tuple<int, double>(wallStructure.WallRows.Count - 1, (double)wallStructure.GeoPts.BottomBackLvlPd.X + wallStructure.Geometry.LpThickness * Math.Tan(faceAngle));
			for (int i = 0; i <= sn; i++)
			{
				if (i > 0 && wallStructure.WallRows[i].Length > wallStructure.WallRows[i - 1].Length && (double)wallStructure.WallRows[i].Blocks[0].BlockOrigin.X + wallStructure.WallRows[i].Length * Math.Cos(wallStructure.Geometry.Tilt) > result.Item2)
				{
					result = new Tuple<int, double>(i, (double)wallStructure.WallRows[i].Blocks[0].BlockOrigin.X + wallStructure.WallRows[i].Length * Math.Cos(wallStructure.Geometry.Tilt));
				}
			}
			return result;
		}

		/// <summary>
		/// Like FindMaximumDepth: with the leveling pad it moves BottomBackLvlPd.X to the pad back
		/// using the last row's length; otherwise it starts from the base row's back and scans rows
		/// i to baseIndex for a longer row that reaches further, keeping the farthest.
		/// </summary>
		private static Tuple<int, double> FindNextMaximumDepth(int i, WallStructure wallStructure, int baseIndex)
		{
			Tuple<int, double> result = new Tuple<int, double>(wallStructure.WallRows.Count - 1, 0.0);
			int index = wallStructure.WallRows.Count - 1;
			double depth = (double)wallStructure.WallRows[baseIndex].Blocks[0].BlockOrigin.X + wallStructure.WallRows[baseIndex].Length * Math.Cos(wallStructure.Geometry.Tilt);
			result = new Tuple<int, double>(index, depth);
			if (GetCalcLevelingPad(wallStructure))
			{
				double rowLength = wallStructure.WallRows[wallStructure.WallRows.Count - 1].Length;
				wallStructure.GeoPts.BottomBackLvlPd.X = (float)((double)wallStructure.GeoPts.BottomFront.X + wallStructure.Geometry.LpWidthRear + Math.Cos(wallStructure.Geometry.Tilt) * rowLength);
				result = new Tuple<int, double>(wallStructure.WallRows.Count - 1, (double)wallStructure.GeoPts.BottomBackLvlPd.X);
			}
			else
			{
				for (int j = i; j <= baseIndex; j++)
				{
					if (j > 0 && wallStructure.WallRows[j].Length > wallStructure.WallRows[j - 1].Length && (double)wallStructure.WallRows[j].Blocks[0].BlockOrigin.X + wallStructure.WallRows[j].Length * Math.Cos(wallStructure.Geometry.Tilt) > result.Item2)
					{
						result = new Tuple<int, double>(j, (double)wallStructure.WallRows[j].Blocks[0].BlockOrigin.X + wallStructure.WallRows[j].Length * Math.Cos(wallStructure.Geometry.Tilt));
					}
				}
			}
			return result;
		}

		/// <summary>
		/// True only when DesignHt exceeds Ht after three-decimal rounding, the pad is concrete and
		/// GlobalVar.Gravity is set; CheckTopOfWall sets that flag for the length of its
		/// recalculation.
		/// </summary>
		public static bool GetCalcLevelingPad(WallStructure wallStructure)
		{
			bool result = false;
			if (GT(wallStructure.Geometry.DesignHt, wallStructure.Geometry.Ht) && wallStructure.LevelingPad == LevelingPdTypes.lpConcrete && GlobalVar.Gravity)
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Centroid of a soil block whose back face is vertical at x = 0, with width bottom at y =
		/// 0 and width top at y = height. A zero or negative bottom returns (0, 0) even when top is
		/// positive.
		/// </summary>
		public static PointF CalcCentroid(double top, double bottom, double height)
		{
			PointF result = new PointF(0f, 0f);
			if (bottom > 0.0)
			{
				if (top > 0.0)
				{
					double topWidth = top;
					double bottomWidth = bottom;
					double offset = 0.0;
					double ht = height;
					// With offset 0 this is (t² + t*b + b²) / (3(t + b)). Example: t = 0.8, b =
					// 0.6 and h = 0.2 give x = 1.48 / 4.2 = 0.352 and y = 0.2 * 2.2 / 4.2 = 0.105.
					double x = (2.0 * topWidth * offset + Util.Square(topWidth) + offset * bottomWidth + topWidth * bottomWidth + Util.Square(bottomWidth)) / (3.0 * (topWidth + bottomWidth));
					double y = ht * (2.0 * topWidth + bottomWidth) / (3.0 * (topWidth + bottomWidth));
					result = new PointF((float)x, (float)y);
				}
				else
				{
					// With no top width the block is a right triangle, centroid at a third of the
					// base and of the height.
					double x = bottom / 3.0;
					double y = height / 3.0;
					result = new PointF((float)x, (float)y);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns a new list holding a new BlockRec built from each entry, in the same order; the
		/// input list itself is not changed.
		/// </summary>
		public static List<BlockRec> CopyBlocks(List<BlockRec> blocks)
		{
			List<BlockRec> list = new List<BlockRec>();
			for (int i = 0; i < blocks.Count; i++)
			{
				BlockRec item = new BlockRec(blocks[i]);
				list.Add(item);
			}
			return list;
		}

		/// <summary>
		/// Each Row is built from the original, then its Blocks list is replaced with one from
		/// CopyBlocks, so adding or removing units in a copied row does not touch the original's
		/// list.
		/// </summary>
		public static List<Row> CopyRows(List<Row> rows)
		{
			List<Row> list = new List<Row>();
			for (int i = 0; i < rows.Count; i++)
			{
				Row item = new Row(rows[i]);
				item.Blocks = CopyBlocks(rows[i].Blocks);
				list.Add(item);
			}
			return list;
		}

		/// <summary>
		/// Sets each row's BlockName to its units' names joined with hyphens, using BlockName or
		/// MetricName according to Util.EngUnits. Example: units SC and AJ give "SC-AJ"; a row with
		/// no units gets an empty name.
		/// </summary>
		public static void NameWallLayers(List<WallStructure> _GravityWall)
		{
			for (int i = 0; i < _GravityWall.Count; i++)
			{
				for (int j = 0; j < _GravityWall[i].WallRows.Count; j++)
				{
					_GravityWall[i].WallRows[j].BlockName = "";
					for (int k = 0; k < _GravityWall[i].WallRows[j].Blocks.Count; k++)
					{
						if (Util.EngUnits)
						{
							_GravityWall[i].WallRows[j].BlockName += _GravityWall[i].WallRows[j].Blocks[k].BlockName;
						}
						else
						{
							_GravityWall[i].WallRows[j].BlockName += _GravityWall[i].WallRows[j].Blocks[k].MetricName;
						}
						if (k < _GravityWall[i].WallRows[j].Blocks.Count - 1)
						{
							_GravityWall[i].WallRows[j].BlockName += "-";
						}
					}
				}
			}
		}

		/// <summary>
		/// First entry of GlobalVar.BlocksAvailable with this LongName, whatever its vendor; -1
		/// when none matches.
		/// </summary>
		public static int FindBlockAll(string name)
		{
			for (int i = 0; i < GlobalVar.BlocksAvailable.Count; i++)
			{
				if (name == GlobalVar.BlocksAvailable[i].LongName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Drops a trailing "TB" from the name, so "AB41TB" becomes "AB41"; names of one character,
		/// or without that ending, come back unchanged.
		/// </summary>
		public static string CorrectForRediRock(string OldName)
		{
			int length = OldName.Length;
			if (length > 1)
			{
				if (OldName.Substring(length - 2, 2) == "TB")
				{
					return OldName.Substring(0, length - 2);
				}
			}
			return OldName;
		}

		/// <summary>
		/// Maps short unit codes to display labels; the English and metric codes map to the same
		/// labels, so "C6.5" and "C16" both give "Cap 6.5", and any code not listed comes back as
		/// given.
		/// </summary>
		public static string CorrectForReCon(string name)
		{
			if (Util.EngUnits)
			{
				switch (name)
				{
				case "C6.5":
					return "Cap 6.5";
				case "C8":
					return "Cap 8";
				case "24T":
					return "Top Block";
				case "24":
					return "024(060cm)";
				case "39":
					return "039(100cm)";
				case "45":
					return "045(115cm)";
				case "60":
					return "060(150cm)";
				default:
					return name;
				}
			}
			switch (name)
			{
			case "C16":
				return "Cap 6.5";
			case "C20":
				return "Cap 8";
			case "60T":
				return "Top Block";
			case "060":
				return "024(060cm)";
			case "100":
				return "039(100cm)";
			case "115":
				return "045(115cm)";
			case "150":
				return "060(150cm)";
			default:
				return name;
			}
		}

		/// <summary>
		/// With blkIDAvailable the first entry of this vendor whose Blktype equals the name wins;
		/// otherwise, or when none matches, the first entry of the vendor with that LongName. A
		/// null list returns -1.
		/// </summary>
		public static int FindBlock(string vendor, string blkType_Name, List<WallBlocks> wallBlocks, bool blkIDAvailable)
		{
			if (wallBlocks == null)
			{
				return -1;
			}
			if (blkIDAvailable)
			{
				for (int i = 0; i < wallBlocks.Count; i++)
				{
					if (vendor == wallBlocks[i].Vendor.CompanyName && blkType_Name == wallBlocks[i].Blktype)
					{
						return i;
					}
				}
			}
			if (wallBlocks == null)
			{
				return -1;
			}
			for (int j = 0; j < wallBlocks.Count; j++)
			{
				if (vendor == wallBlocks[j].Vendor.CompanyName && blkType_Name == wallBlocks[j].LongName)
				{
					return j;
				}
			}
			return -1;
		}

		/// <summary>
		/// There is no early exit, so when several vendors share the name the index of the last one
		/// is returned.
		/// </summary>
		public static int FindBlockFamily(string blockFamily)
		{
			int result = -1;
			if (GlobalVar.AllVendors == null)
			{
				return -1;
			}
			for (int i = 0; i < GlobalVar.AllVendors.Count; i++)
			{
				if (blockFamily == GlobalVar.AllVendors[i].CompanyName)
				{
					result = i;
				}
			}
			return result;
		}

		/// <summary>
		/// First entry of GlobalVar.AllBlocks with this vendor and LongName; FindBlockName below
		/// matches BlockName instead.
		/// </summary>
		public static int FindBlockID(string vvendor, string vname)
		{
			for (int i = 0; i < GlobalVar.AllBlocks.Count; i++)
			{
				if (vname == GlobalVar.AllBlocks[i].LongName && vvendor == GlobalVar.AllBlocks[i].Vendor.CompanyName)
				{
					return i;
				}
			}
			return -1;
		}

		public static int FindBlockName(string vvendor, string vname)
		{
			for (int i = 0; i < GlobalVar.AllBlocks.Count; i++)
			{
				if (vvendor == GlobalVar.AllBlocks[i].Vendor.CompanyName && vname == GlobalVar.AllBlocks[i].BlockName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Linear search of GlobalVar.AllConnections by ID; -1 when absent.
		/// </summary>
		public static int FindConnection(int connid)
		{
			for (int i = 0; i < GlobalVar.AllConnections.Count; i++)
			{
				if (connid == GlobalVar.AllConnections[i].ID)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// All four names must match: grid name and grid vendor on the GridRec, unit LongName and
		/// vendor on the BlkRec. Entries with no grid vendor are skipped before any of those names
		/// is read.
		/// </summary>
		public static int FindConnection(string grid, string gridVendor, string unit, string vendor, List<ConnectionRec> allConnections)
		{
			for (int i = 0; i < allConnections.Count; i++)
			{
				if (allConnections[i].GridRec.Vendor != null && (grid == allConnections[i].GridRec.Name && gridVendor == allConnections[i].GridRec.Vendor.CompanyName && unit == allConnections[i].BlkRec.LongName && vendor == allConnections[i].BlkRec.Vendor.CompanyName))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// First AllBlocks entry of the current block vendor with this LongName; the negated
		/// inequality below is an equality test.
		/// </summary>
		public static int FindBlockUnits(string unit)
		{
			for (int i = 0; i < GlobalVar.AllBlocks.Count; i++)
			{
				if (!(GlobalVar.AllBlocks[i].Vendor.CompanyName != GlobalVar.BlockVendor.CompanyName))
				{
					if (GlobalVar.AllBlocks[i].LongName == unit)
					{
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Compares the connection unit's BlockModel with GlobalVar.GridVendor and its LongName
		/// with block; the first match wins.
		/// </summary>
		public static int FindAllConnections(string block)
		{
			for (int i = 0; i < GlobalVar.AllConnections.Count; i++)
			{
				if (GlobalVar.AllConnections[i].BlkRec.BlockModel == GlobalVar.GridVendor && GlobalVar.AllConnections[i].BlkRec.LongName == block)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Trailing whitespace is trimmed from the arguments only, not from the catalog names.
		/// </summary>
		public static int FindAvailableGrid(string vendor, string _name)
		{
			for (int i = 0; i < GlobalVar.AllGridsAvailable.Count; i++)
			{
				if (_name.TrimEnd() == GlobalVar.AllGridsAvailable[i].Name && vendor.TrimEnd() == GlobalVar.AllGridsAvailable[i].Vendor.CompanyName)
				{
					return i;
				}
			}
			return -1;
		}

		public static int FindGridsAvailable(string vendor, string _name)
		{
			for (int i = 0; i < GlobalVar.GridsAvailable.Count; i++)
			{
				if (_name == GlobalVar.GridsAvailable[i].Name && vendor == GlobalVar.GridsAvailable[i].Vendor.CompanyName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// When DesignHt exceeds Ht after rounding the leveling-pad earth pressure is used; unlike
		/// GetCalcLevelingPad, no pad type or Gravity test is made here.
		/// </summary>
		public static EarthPressure GetEarthPressureExternal(WallStructure wallStructure)
		{
			EarthPressure earthPressure = wallStructure.ExternalEP;
			if (GT(wallStructure.Geometry.DesignHt, wallStructure.Geometry.Ht))
			{
				earthPressure = wallStructure.ExternalEP_lvlpad;
			}
			return earthPressure;
		}

		internal static EarthPressure GetEarthPressureInternal(WallStructure structure)
		{
			return structure.InternalEP;
		}

		/// <summary>
		/// Matches the shear record on the current block vendor, GlobalVar.GridVendor, the grid
		/// name and the unit LongName; the overload below takes the grid vendor as an argument.
		/// </summary>
		public static int FindShear(string grid, string unit)
		{
			for (int i = 0; i < GlobalVar.AllShear.Count; i++)
			{
				if (GlobalVar.AllShear[i].BlkRec.Vendor.CompanyName == GlobalVar.BlockVendor.CompanyName && GlobalVar.AllShear[i].GridRec.Vendor.CompanyName == GlobalVar.GridVendor && grid == GlobalVar.AllShear[i].GridRec.Name && unit == GlobalVar.AllShear[i].BlkRec.LongName)
				{
					return i;
				}
			}
			return -1;
		}

		public static int FindShear(string grid, string unit, string gridVendor)
		{
			for (int i = 0; i < GlobalVar.AllShear.Count; i++)
			{
				if (GlobalVar.AllShear[i].BlkRec.Vendor.CompanyName == GlobalVar.BlockVendor.CompanyName && GlobalVar.AllShear[i].GridRec.Vendor.CompanyName == gridVendor && grid == GlobalVar.AllShear[i].GridRec.Name && unit == GlobalVar.AllShear[i].BlkRec.LongName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns the first layer with VertTop &lt;= elev &lt;= VertBottom under the rounded and
		/// tolerance tests of GTE and LTE, or -1. Example: a layer spanning 1.0 to 1.5 holds elev
		/// 1.2, and also 1.0004, which rounds to 1.000.
		/// </summary>
		public static int FindReinforcingIndex(WallStructure wallStructure, double elev, List<Reinforcing> reinforcings)
		{
			int result = -1;
			for (int i = 0; i < reinforcings.Count; i++)
			{
				if (GTE(elev, reinforcings[i].VertTop) && LTE(elev, reinforcings[i].VertBottom))
				{
					result = i;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// An empty catalog gives -1 at once; otherwise the first grid with the trimmed name under
		/// GlobalVar.GridVendor wins.
		/// </summary>
		public static int FindReinforcing(string _name)
		{
			if (GlobalVar.AllGridsAvailable.Count == 0)
			{
				return -1;
			}
			for (int i = 0; i < GlobalVar.AllGridsAvailable.Count; i++)
			{
				if (_name.TrimEnd() == GlobalVar.AllGridsAvailable[i].Name)
				{
					if (GlobalVar.GridVendor == GlobalVar.AllGridsAvailable[i].Vendor.CompanyName)
					{
						return i;
					}
				}
			}
			return -1;
		}

		public static int FindGrid(string vname, string vendor)
		{
			for (int i = 0; i < GlobalVar.AllGrids.Count; i++)
			{
				if (vname == GlobalVar.AllGrids[i].Name && vendor == GlobalVar.AllGrids[i].Vendor.CompanyName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Matches vendor names after NameNoDigits has stripped whitespace, digits and periods from
		/// both sides, so names differing only in those characters count as one vendor and the
		/// first in the list wins. Example: "Block 2.0" and "Block" both reduce to "Block".
		/// </summary>
		public static int FindVendor(string company)
		{
			if (GlobalVar.AllVendors == null)
			{
				return -1;
			}
			int result = -1;
			company = NameNoDigits(company);
			for (int i = 0; i < GlobalVar.AllVendors.Count; i++)
			{
				string vendorName = NameNoDigits(GlobalVar.AllVendors[i].CompanyName);
				if (vendorName == company)
				{
					result = i;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Removes whitespace first, then every ASCII digit and period, keeping all other
		/// characters in order.
		/// </summary>
		private static string NameNoDigits(string companyName)
		{
			string stripped = "";
			companyName = ReplaceWhitespace(companyName, "");
			foreach (char c in companyName)
			{
				if (c < '0' || c > '9')
				{
					if (c != '.')
					{
						stripped += c.ToString();
					}
				}
			}
			return stripped;
		}

		/// <summary>
		/// The pattern matches runs of whitespace, so each run becomes one copy of the replacement.
		/// </summary>
		public static string ReplaceWhitespace(string input, string replacement)
		{
			return sWhitespace.Replace(input, replacement);
		}

		/// <summary>
		/// Case-insensitive prefix test done by uppercasing both strings: ("abc-12", "ABC") is
		/// true.
		/// </summary>
		public static bool GetBlockCompany(string usedCss, string css)
		{
			if (usedCss.ToUpper().StartsWith(css.ToUpper()))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Describes a unit from its upper-case block name. A name ending in T, M or B is looked up
		/// without that letter and labelled Top, Middle or Base Block with the unit's LongName when
		/// the unit has a description, or given the bare LongName when it has none. Any other name
		/// returns the description, or the LongName when that is empty; no match returns an empty
		/// string. Example: "AB12T" finds "ab12" and gives "Top Block: " plus its LongName.
		/// </summary>
		public static string GetBlockDescription(string name)
		{
			if (name.Substring(name.Length - 1) == "T" || name.Substring(name.Length - 1) == "M" || name.Substring(name.Length - 1) == "B")
			{
				foreach (WallBlocks wallBlocks in GlobalVar.BlocksAvailable)
				{
					if (name.Substring(0, name.Length - 1) == wallBlocks.BlockName.ToUpper())
					{
						if (name.Substring(name.Length - 1) == "T")
						{
							return (wallBlocks.Description == "") ? wallBlocks.LongName : ("Top Block: " + wallBlocks.LongName);
						}
						if (name.Substring(name.Length - 1) == "M")
						{
							return (wallBlocks.Description == "") ? wallBlocks.LongName : ("Middle Block: " + wallBlocks.LongName);
						}
						if (name.Substring(name.Length - 1) == "B")
						{
							return (wallBlocks.Description == "") ? wallBlocks.LongName : ("Base Block: " + wallBlocks.LongName);
						}
					}
				}
			}
			else
			{
				foreach (WallBlocks wallBlocks in GlobalVar.BlocksAvailable)
				{
					if (name == wallBlocks.BlockName.ToUpper())
					{
						if (wallBlocks.Description == "")
						{
							return wallBlocks.LongName;
						}
						return wallBlocks.Description;
					}
				}
			}
			return "";
		}

		/// <summary>
		/// Name of the first available unit whose type starts with F or B; empty when the list is
		/// null or holds none.
		/// </summary>
		public static string GetBlockName()
		{
			if (GlobalVar.BlocksAvailable == null)
			{
				return "";
			}
			foreach (WallBlocks wallBlocks in GlobalVar.BlocksAvailable)
			{
				if (wallBlocks.Blktype.Substring(0, 1) == "F" || wallBlocks.Blktype.Substring(0, 1) == "B")
				{
					return wallBlocks.BlockName;
				}
			}
			return "";
		}

		/// <summary>
		/// With the stacked SRW block ID the global face height is used when it is non-zero;
		/// otherwise the first F or B unit's height, where for units of the one listed block model
		/// only those whose type has S as second letter count. Returns 0 when nothing qualifies.
		/// </summary>
		public static double GetBlockHeight()
		{
			double height = (GlobalVar.VendorBlockID == TBlockID.SRW_Stacked) ? GlobalVar.FaceBlockHeight : 0.0;
			if (GlobalVar.BlocksAvailable != null && height == 0.0)
			{
				foreach (WallBlocks wallBlocks in GlobalVar.BlocksAvailable)
				{
					if (wallBlocks.Blktype.Substring(0, 1) == "F" || wallBlocks.Blktype.Substring(0, 1) == "B")
					{
						if (wallBlocks.BlockModel == "Optima")
						{
							if (!(wallBlocks.Blktype.Substring(1, 1) == "S"))
							{
								continue;
							}
							return wallBlocks.Height_M;
						}
						else
						{
							return wallBlocks.Height_M;
						}
					}
				}
			}
			return height;
		}

		/// <summary>
		/// Horizontal setback of one course: Height_M * Batter of the first F or B unit, or 0 for
		/// the two listed stack methods once an S-type unit is reached. Example: height 0.2 and
		/// batter 0.1 give 0.02.
		/// </summary>
		public static double GetBlockOffset()
		{
			if (GlobalVar.BlocksAvailable != null)
			{
				foreach (WallBlocks wallBlocks in GlobalVar.BlocksAvailable)
				{
					if (wallBlocks.Blktype.Substring(0, 1) == "F" || wallBlocks.Blktype.Substring(0, 1) == "B")
					{
						if (GlobalVar.BlockVendor.BlockType.StackMethod == TStackMethod.GVX || GlobalVar.BlockVendor.BlockType.StackMethod == TStackMethod.OPT)
						{
							if (!(wallBlocks.Blktype.Substring(1, 1) == "S"))
							{
								continue;
							}
							return 0.0;
						}
						else
						{
							return wallBlocks.Height_M * wallBlocks.Batter;
						}
					}
				}
			}
			return 0.0;
		}

		/// <summary>
		/// This getter and the next two share one search: the first F or B unit's value, or 0 when
		/// there is none.
		/// </summary>
		public static double GetBlockDepth()
		{
			foreach (WallBlocks wallBlocks in GlobalVar.BlocksAvailable)
			{
				if (wallBlocks.Blktype.Substring(0, 1) == "F" || wallBlocks.Blktype.Substring(0, 1) == "B")
				{
					return wallBlocks.Depth_M;
				}
			}
			return 0.0;
		}

		public static double GetBlockDensity()
		{
			foreach (WallBlocks wallBlocks in GlobalVar.BlocksAvailable)
			{
				if (wallBlocks.Blktype.Substring(0, 1) == "F" || wallBlocks.Blktype.Substring(0, 1) == "B")
				{
					return wallBlocks.Density_M;
				}
			}
			return 0.0;
		}

		public static double GetBlockCenterOfGravity()
		{
			foreach (WallBlocks wallBlocks in GlobalVar.BlocksAvailable)
			{
				if (wallBlocks.Blktype.Substring(0, 1) == "F" || wallBlocks.Blktype.Substring(0, 1) == "B")
				{
					return wallBlocks.CenterOfGravity_M;
				}
			}
			return 0.0;
		}

		/// <summary>
		/// True for the listed AASHTO and CSA methods; a null section throws ArgumentNullException.
		/// </summary>
		public static bool IsAASHTOMethod(Section section)
		{
			if (section == null)
			{
				throw new ArgumentNullException("section");
			}

			return section.DesignMethod == TDesignMethod.AASHTO_17th_Ed ||
			       section.DesignMethod == TDesignMethod.LRFD_6th_Ed ||
			       section.DesignMethod == TDesignMethod.LRFD_7th_Ed ||
			       section.DesignMethod == TDesignMethod.LRFD_9th_Ed ||
			       section.DesignMethod == TDesignMethod.LRFD_9th_Ed_App_B ||
			       section.DesignMethod == TDesignMethod.LRFD_10th_Ed ||
			       section.DesignMethod == TDesignMethod.LRFD_10th_Ed_App_B ||
			       section.DesignMethod == TDesignMethod.CAN_CSA_S6_6th_Ed;
		}

		/// <summary>
		/// Same list as IsAASHTOMethod without AASHTO_17th_Ed.
		/// </summary>
		public static bool IsLRFDMethod(Section section)
		{
			if (section == null)
			{
				throw new ArgumentNullException("section");
			}

			return section.DesignMethod == TDesignMethod.LRFD_6th_Ed ||
			       section.DesignMethod == TDesignMethod.LRFD_7th_Ed ||
			       section.DesignMethod == TDesignMethod.LRFD_9th_Ed ||
			       section.DesignMethod == TDesignMethod.LRFD_9th_Ed_App_B ||
			       section.DesignMethod == TDesignMethod.LRFD_10th_Ed ||
			       section.DesignMethod == TDesignMethod.LRFD_10th_Ed_App_B ||
			       section.DesignMethod == TDesignMethod.CAN_CSA_S6_6th_Ed;
		}

		/// <summary>
		/// True only for LRFD_6th_Ed, LRFD_7th_Ed and LRFD_9th_Ed_App_B.
		/// </summary>
		public static bool IsAASHTO2012_2014(Section section)
		{
			if (section == null)
			{
				throw new ArgumentNullException("section");
			}

			return section.DesignMethod == TDesignMethod.LRFD_6th_Ed ||
			       section.DesignMethod == TDesignMethod.LRFD_7th_Ed ||
			       section.DesignMethod == TDesignMethod.LRFD_9th_Ed_App_B;
		}

		/// <summary>
		/// True when the bottom row's back reaches beyond the back of row 0, or of row 1 when a cap
		/// is involved, for a multi-depth face unit. The result is overwritten by each qualifying
		/// row, so the last F or B row whose first unit is flagged MultiDepth decides. Fewer than
		/// two rows or a vertical interface give false.
		/// </summary>
		public static bool GetBlockMultiDepth(Section section, WallStructure structure)
		{
			bool result = false;
			if (structure.WallRows == null || structure.WallRows.Count == 0 || structure == null || structure.WallRows.Count < 2)
			{
				return false;
			}
			if (section.VertInterface)
			{
				return false;
			}
			foreach (Row row in structure.WallRows)
			{
				int index = 0;
				// index is chosen from the current row's first unit on each pass, so a cap on any
				// row moves the comparison to row 1.
				if (row.Blocks[0].Blktype.Substring(0, 1) == "C")
				{
					index = 1;
				}
				if (row.Blocks[0].Blktype.Substring(0, 1) == "F" || row.Blocks[0].Blktype.Substring(0, 1) == "B")
				{
					if (row.Blocks[0].MultiDepth)
					{
						result = (structure.WallRows[structure.WallRows.Count - 1].BlockOrigin.X + structure.WallRows[structure.WallRows.Count - 1].Length > structure.WallRows[index].BlockOrigin.X + structure.WallRows[index].Length);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Refreshes the layer's strength and reduction values from every GridsAvailable entry with
		/// the same name, the last one winning, then attaches the connection and shear records for
		/// that grid and the first face unit (type F). When no connection or shear record matches,
		/// the existing ConnRec or ShearRec stays as it was.
		/// </summary>
		public static void UpdateReinforcing(Reinforcing reinforcing)
		{
			foreach (Reinforcing available in GlobalVar.GridsAvailable)
			{
				if (reinforcing.Name == available.Name)
				{
					reinforcing.Tult_M = available.Tult_M;
					reinforcing.RFcr = available.RFcr;
					reinforcing.RF_d = available.RF_d;
					reinforcing.RF_id = available.RF_id;
					reinforcing.Ci = available.Ci;
					reinforcing.Cd = available.Cd;
					reinforcing.TStrain_2prcnt = available.TStrain_2prcnt;
					reinforcing.Ltds = available.Ltds;
				}
			}
			// With no F unit, unit stays empty and the lookups below run with an empty unit name.
			string unit = "";
			for (int i = 0; i < GlobalVar.BlocksAvailable.Count; i++)
			{
				if (GlobalVar.BlocksAvailable[i].Blktype.Substring(0, 1) == "F")
				{
					unit = GlobalVar.BlocksAvailable[i].LongName;
					break;
				}
			}
			int connectionIndex = FindConnection(reinforcing.Name, GlobalVar.GridVendor, unit, GlobalVar.BlockVendor.CompanyName, GlobalVar.AllConnections);
			if (connectionIndex > -1)
			{
				reinforcing.ConnRec = GlobalVar.AllConnections[connectionIndex];
			}
			int shearIndex = FindShear(reinforcing.Name, unit);
			if (shearIndex > -1)
			{
				reinforcing.ShearRec = GlobalVar.AllShear[shearIndex];
			}
		}

		/// <summary>
		/// True when the bottom row's length over the wall height reaches Preferences.MinLh.
		/// Example: 2.1 over 3.0 is 0.7, which passes a minimum of 0.6.
		/// </summary>
		public static bool CheckBaseToHeight(WallStructure wallStructure)
		{
			if (wallStructure.WallRows[wallStructure.WallRows.Count - 1].Length / wallStructure.Geometry.Ht < GlobalVar.Preferences.MinLh)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks the block stack above the first reinforcement layer as a gravity wall. It resets
		/// every row's overturning flag, runs the design for the section's method at that shorter
		/// height with internal soil in place of external soil, restores height and soil, stores
		/// the overturning factor, and clears the flag of the first row below the layer when the
		/// check fails. Reinforcing[0] supplies the layer height.
		/// </summary>
		public static void CheckTopOfWall(Section section, WallStructure wallStructure)
		{
			// A missing factor-of-safety record is created so the overturning value can be
			// written.
			if (wallStructure.OFoS == null)
			{
				wallStructure.OFoS = new FactorsOfSafety(false);
			}
			// 100 is a placeholder value. The recalculation overwrites it, so a method without a
			// gravity design keeps 100; the LRFD and CSA designs write none, and their top stack is
			// judged by the result of their own checks.
			wallStructure.OFoS.Gr_Overturning = 100.0;
			// Every row starts as passing, so only this run can mark one as failing.
			ResetGravityOverturning(wallStructure);
			// With no reinforcement there is no stack above a layer to check.
			if (wallStructure.Reinforcing.Count == 0)
			{
				return;
			}
			// The flags are read during the recalculation, by GetCalcLevelingPad among others, and
			// are cleared again below.
			wallStructure.TopDesignCheck = true;
			GlobalVar.CheckTopOfWall = wallStructure.TopDesignCheck;
			GlobalVar.Gravity = true;
			// Ht is saved because it is overwritten with the design height for the recalculation.
			double originalHt = wallStructure.Geometry.Ht;
			double topReinY = wallStructure.Reinforcing[0].ReinOrigin.Y;
			int rowIndex = 0;
			if (GlobalVar.BlockVendor.CompanyName == "ReCon" && GlobalVar.GridVendor == "Tensar-R")
			{
				// For the one listed block and grid vendor pair, half the second row's height is
				// also taken off.
				wallStructure.Geometry.DesignHt = (double)(wallStructure.Geometry.Ht - wallStructure.Reinforcing[0].ReinOrigin.Y) - wallStructure.WallRows[1].Height_M / 2.0;
			}
			else
			{
				// The design height is the stack above the first layer. Example: Ht 4.0 and a
				// layer at Y 3.4 give 0.6.
				wallStructure.Geometry.DesignHt = (double)(wallStructure.Geometry.Ht - wallStructure.Reinforcing[0].ReinOrigin.Y);
			}
			wallStructure.ResultData.TW_Height = wallStructure.Geometry.DesignHt;
			Design design = null;
			// A method not listed leaves design null, so no recalculation runs and topStackOk
			// stays true.
			switch (section.DesignMethod)
			{
			case TDesignMethod.NCMA_09_3rd_Ed:
				design = new GravityNCMA97(section);
				break;
			case TDesignMethod.AASHTO_17th_Ed:
				design = new GravityAASHTO_17th_Ed(section);
				break;
			case TDesignMethod.LRFD_6th_Ed:
				design = new Gravity_LRFD_6th_Ed(section);
				break;
			case TDesignMethod.LRFD_7th_Ed:
				design = new Gravity_LRFD_7th_Ed(section);
				break;
			case TDesignMethod.LRFD_9th_Ed_App_B:
				design = new Gravity_LRFD_9th_Ed_App_B(section);
				break;
			case TDesignMethod.LRFD_9th_Ed:
				design = new Gravity_LRFD_9th_Ed(section);
				break;
			case TDesignMethod.LRFD_10th_Ed:
				design = new Gravity_LRFD_10th_Ed(section);
				break;
			case TDesignMethod.LRFD_10th_Ed_App_B:
				design = new Gravity_LRFD_10th_Ed_App_B(section);
				break;
			case TDesignMethod.CAN_CSA_S6_6th_Ed:
				design = new GravityCsa_LRFD_6th_Ed(section);
				break;
			}

			// External soil is saved and overwritten with the internal soil, and Ht is shortened,
			// only for the recalculation; both are put back right after it.
			Soils savedSoil = new Soils(wallStructure.ExternalSoil);
			wallStructure.ExternalSoil.Copy(wallStructure.InternalSoil);
			wallStructure.Geometry.Ht = wallStructure.Geometry.DesignHt;
			bool topStackOk = true;
			if (design != null)
			{
				topStackOk = design.Calculate(TCalcMode.cmReCalc);
			}
			wallStructure.TopDesignCheck = false;
			GlobalVar.Gravity = false;
			wallStructure.Geometry.Ht = originalHt;
			wallStructure.ExternalSoil.Copy(savedSoil);
			// The factor is copied onto section.WallStructure and into the results as
			// TW_FS_Overturning.
			section.WallStructure.OFoS.Gr_Overturning = wallStructure.OFoS.Gr_Overturning;
			wallStructure.ResultData.TW_FS_Overturning = wallStructure.OFoS.Gr_Overturning;
			// Marks the first row below the top reinforcement when the top overturning factor
			// falls under the required value, or when an LRFD or CSA top stack fails its checks.
			for (int i = 0; i < wallStructure.WallRows.Count; i++)
			{
				if (!(wallStructure.WallRows[i].BlockOrigin.Y >= topReinY))
				{
					rowIndex = i;
					break;
				}
			}
			// The required factor comes from section.WallStructure.IFoS; the design method is
			// tested against AASHTO_LRFD as a bit flag.
			if (wallStructure.OFoS.Gr_Overturning < section.WallStructure.IFoS.Gr_Overturning || ((section.DesignMethod & TDesignMethod.AASHTO_LRFD) != 0 && !topStackOk))
			{
				wallStructure.WallRows[rowIndex].Gr_Overturning = false;
			}
			GlobalVar.Gravity = false;
			// Soil blocks built at the shortened height are cleared so none of them remain for the
			// full wall.
			wallStructure.SoilBlocks.Clear();
			wallStructure.SoilBlocksLvlpad.Clear();
			// TopDesignCheck is false by now, so the global flag ends cleared.
			GlobalVar.CheckTopOfWall = wallStructure.TopDesignCheck;
		}

		private static void ResetGravityOverturning(WallStructure structure)
		{
			foreach (Row row in structure.WallRows)
			{
				row.Gr_Overturning = true;
			}
		}

		/// <summary>
		/// Point on the backslope line above a horizontal position: the slope starts at the top of
		/// the battered face, X = Ht * tan(Batter) at Y = Ht, and rises tan(SlopeAngle) per unit
		/// run. Example: Ht 3, Batter 0, a 0.5 rad slope and voffsetX 2 give Y = 3 + 2 * 0.546 =
		/// 4.09.
		/// </summary>
		public static PointF FindSlopeIntercept(WallStructure structure, float voffsetX)
		{
			double slope = Math.Tan(structure.Geometry.SlopeAngle);
			float x = voffsetX;
			float y = (float)(structure.Geometry.Ht + ((double)voffsetX - structure.Geometry.Ht * Math.Tan(structure.Geometry.Batter)) * slope);
			return new PointF(x, y);
		}

		/// <summary>
		/// True when water is set and the front water level lies above the base at Y 0.
		/// </summary>
		public static bool CheckForWaterAboveBase(WallStructure wallStructure)
		{
			bool result = false;
			if (wallStructure.Geometry.Water && (double)wallStructure.GeoPts.W_ElevFront.Y > 0.0)
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Unit weight of a row's blocks reduced for water. The base density is the first unit's
		/// Concrete_Density for unit-mass designs unless it is 0, or for the listed vendor prefix
		/// when it is positive, and the row's Density_M otherwise. With water it returns the full
		/// density when the back water is at or below the row base, density - GammaWater when the
		/// front water covers the row, a submerged-height share for level water, and a wet-depth
		/// share for a sloping water line.
		/// </summary>
		public static double GetBlockBouyantWeight(WallStructure wallStructure, Row wallRow)
		{
			double density = 0.0;
			if (wallRow.Blocks[0].DesignedByUnitMass)
			{
				if (wallRow.Blocks[0].Concrete_Density == 0.0)
				{
					density = wallRow.Density_M;
				}
				else
				{
					density = wallRow.Blocks[0].Concrete_Density;
				}
			}
			else if (CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 12, "GRAVITYSTONE"))
			{
				if (wallRow.Blocks[0].Concrete_Density > 0.0)
				{
					density = wallRow.Blocks[0].Concrete_Density;
				}
				else
				{
					density = wallRow.Density_M;
				}
			}
			else
			{
				density = wallRow.Density_M;
			}
			if (!wallStructure.Geometry.Water)
			{
				return density;
			}
			double waterBack = (double)wallStructure.GeoPts.W_ElevBack.Y;
			PointF blockOrigin = wallRow.BlockOrigin;
			// Water less than Util.ft_mt(0.01) above the row base counts as dry.
			if (waterBack <= blockOrigin.Y + Util.ft_mt(0.01))
			{
				return density;
			}
			double waterFront = (double)wallStructure.GeoPts.W_ElevFront.Y;
			blockOrigin = wallRow.BlockOrigin;
			if (waterFront >= blockOrigin.Y + wallRow.Height_M)
			{
				return density - GlobalVar.GammaWater;
			}
			if (wallStructure.GeoPts.W_ElevFront.Y == wallStructure.GeoPts.W_ElevBack.Y)
			{
				float waterY = wallStructure.GeoPts.W_ElevFront.Y;
				blockOrigin = wallRow.BlockOrigin;
				double submerged = (double)(waterY - blockOrigin.Y);
				// Level water reduces the weight by the submerged share of the row height.
				// Example: density 22, row base 1.0, height 0.2 and water at 1.1 give 22 - 0.5 *
				// 9.81 = 17.1 with GammaWater 9.81.
				return density - submerged / wallRow.Height_M * GlobalVar.GammaWater;
			}
			double previousX = 0.0;
			// Finds the first row lower than this one and takes the X of the row just above it;
			// when this row is the lowest, previousX stays 0.
			for (int i = 0; i < wallStructure.WallRows.Count; i++)
			{
				blockOrigin = wallRow.BlockOrigin;
				float rowBaseY = blockOrigin.Y;
				blockOrigin = wallStructure.WallRows[i].BlockOrigin;
				if (rowBaseY > blockOrigin.Y)
				{
					blockOrigin = wallStructure.WallRows[i - 1].BlockOrigin;
					previousX = (double)blockOrigin.X;
					break;
				}
			}
			blockOrigin = wallRow.BlockOrigin;
			double midHeight = (double)blockOrigin.Y + wallRow.Height_M / 2.0;
			// X of the water line at the row's mid-height, interpolated between the front and back
			// water points. Example: front (0, 1), back (4, 2) and mid-height 1.5 give X = 4 * 0.5
			// + 0 = 2.
			PointF waterPoint = new PointF((float)(((double)wallStructure.GeoPts.W_ElevBack.X - (double)wallStructure.GeoPts.W_ElevFront.X) * (midHeight - (double)wallStructure.GeoPts.W_ElevFront.Y) / ((double)wallStructure.GeoPts.W_ElevBack.Y - (double)wallStructure.GeoPts.W_ElevFront.Y) + (double)wallStructure.GeoPts.W_ElevFront.X), (float)midHeight);
			float x = waterPoint.X;
			blockOrigin = wallRow.BlockOrigin;
			// Shifts that X into the row's frame by taking off the row's set-back from previousX.
			waterPoint.X = x - (blockOrigin.X - (float)previousX);
			// The wet part is the block depth beyond the water X, clamped between 0 and the full
			// depth; the weight falls by that share of GammaWater.
			double wetDepth = wallRow.Blocks[0].Depth_M - (double)waterPoint.X;
			if (wetDepth > wallRow.Blocks[0].Depth_M)
			{
				wetDepth = wallRow.Blocks[0].Depth_M;
			}
			if (wetDepth < 0.0)
			{
				wetDepth = 0.0;
			}
			return density - wetDepth / wallRow.Blocks[0].Depth_M * GlobalVar.GammaWater;
		}

		/// <summary>
		/// Unit weight of the granular fill in a row: InFillSoil.Gamma without water, a buoyant
		/// weight when the row lies wholly under the back water, a height-weighted mix when the
		/// water crosses it, and the row's Granular_M when the row is above the water.
		/// </summary>
		public static double GetGravelBouyantWeight(WallStructure wallStructure, Row wallRow)
		{
			if (!wallStructure.Geometry.Water)
			{
				return wallStructure.InFillSoil.Gamma;
			}
			double waterElevation = (double)wallStructure.GeoPts.W_ElevBack.Y;
			if ((double)wallRow.BlockOrigin.Y + wallRow.Height_M < waterElevation)
			{
				// Buoyant weight from the foundation soil's specific gravity. Example:
				// SpecificGravity 2.65 and GammaWater 9.81 give 9.81 * 3.05 / 1.4 - 9.81 = 11.56.
				return GlobalVar.GammaWater * (wallStructure.FoundationSoil.SpecificGravity + 0.4) / 1.4 - GlobalVar.GammaWater;
			}
			if ((double)wallRow.BlockOrigin.Y < waterElevation)
			{
				double ratio = (waterElevation - (double)wallRow.BlockOrigin.Y) / wallRow.Height_M;
				double gamma = wallStructure.InFillSoil.Gamma;
				double buoyant = GlobalVar.GammaWater * (wallStructure.FoundationSoil.SpecificGravity + 0.4) / 1.4 - GlobalVar.GammaWater;
				// ratio is the submerged share of the row. Example: ratio 0.5, Gamma 19 and the
				// buoyant 11.56 give 19 * 0.5 + 11.56 * 0.5 = 15.28, since the row height cancels.
				return (gamma * (wallRow.Height_M - wallRow.Height_M * ratio) + buoyant * wallRow.Height_M * ratio) / wallRow.Height_M;
			}
			return wallRow.Granular_M;
		}

		/// <summary>
		/// Same three cases for a soil block, using its own height and wedge origin Y and
		/// SoilWedgeSoil.Gamma for the dry part; a block above the water keeps its own Density.
		/// </summary>
		public static double GetSoilBouyantWeight(WallStructure section, SoilBlock soilBlock)
		{
			if (!section.Geometry.Water)
			{
				return soilBlock.Density;
			}
			double waterElevation = (double)section.GeoPts.W_ElevBack.Y;
			if ((double)soilBlock.SoilWedgeOrigin.Y + soilBlock.Height < waterElevation)
			{
				return GlobalVar.GammaWater * (section.FoundationSoil.SpecificGravity + 0.4) / 1.4 - GlobalVar.GammaWater;
			}
			if ((double)soilBlock.SoilWedgeOrigin.Y < waterElevation)
			{
				double ratio = (waterElevation - (double)soilBlock.SoilWedgeOrigin.Y) / soilBlock.Height;
				double gamma = section.SoilWedgeSoil.Gamma;
				double buoyant = GlobalVar.GammaWater * (section.FoundationSoil.SpecificGravity + 0.4) / 1.4 - GlobalVar.GammaWater;
				return (gamma * (soilBlock.Height - soilBlock.Height * ratio) + buoyant * soilBlock.Height * ratio) / soilBlock.Height;
			}
			return soilBlock.Density;
		}

		/// <summary>
		/// Averages the soil's Gamma over the dry height above the back water and the buoyant
		/// weight over the wet height from the water down to elevation, each clamped at 0. Example:
		/// Ht 4, water at 2.5, elevation 1, Gamma 18 and buoyant 11.56 give (1.5 * 18 + 1.5 *
		/// 11.56) / 3 = 14.78.
		/// </summary>
		public static double GetSoilBouyantWeight(WallStructure wallStructure, Soils soilZone, double elevation)
		{
			if (!wallStructure.Geometry.Water)
			{
				return soilZone.Gamma;
			}
			double dryHeight = (wallStructure.Geometry.Ht - (double)wallStructure.GeoPts.W_ElevBack.Y > 0.0) ? (wallStructure.Geometry.Ht - (double)wallStructure.GeoPts.W_ElevBack.Y) : 0.0;
			double wetHeight = ((double)wallStructure.GeoPts.W_ElevBack.Y - elevation > 0.0) ? ((double)wallStructure.GeoPts.W_ElevBack.Y - elevation) : 0.0;
			double buoyant = GlobalVar.GammaWater * (wallStructure.FoundationSoil.SpecificGravity + 0.4) / 1.4 - GlobalVar.GammaWater;
			return (dryHeight * soilZone.Gamma + wetHeight * buoyant) / (dryHeight + wetHeight);
		}

		/// <summary>
		/// Returns a label, "Bouyant" or empty, with the leveling pad's unit weight, judged against
		/// the front water elevation Geometry.ElevFront. No water, or no rows, gives the pad soil's
		/// plain Gamma.
		/// </summary>
		public static Tuple<string, double> GetLevelingPadBouyantWeight(WallStructure wallStructure, List<Row> wallRows)
		{
			if (!wallStructure.Geometry.Water)
			{
				return new Tuple<string, double>("", wallStructure.LevelingPadSoil.Gamma);
			}
			if (wallRows.Count == 0 || !wallStructure.Geometry.Water)
			{
				return new Tuple<string, double>("", wallStructure.LevelingPadSoil.Gamma);
			}
			double waterElevation = wallStructure.Geometry.ElevFront;
			// The pad bottom, the last row's Y less LpThickness, is rounded to two places for this
			// test only. A pad wholly below the water weighs Gamma - GammaWater when concrete, or
			// the soil buoyant weight otherwise.
			if (Math.Round((double)wallRows[wallRows.Count - 1].BlockOrigin.Y - wallStructure.Geometry.LpThickness, 2) < waterElevation)
			{
				if (wallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
				{
					return new Tuple<string, double>("Bouyant", wallStructure.LevelingPadSoil.Gamma - GlobalVar.GammaWater);
				}
				return new Tuple<string, double>("Bouyant", GlobalVar.GammaWater * (wallStructure.FoundationSoil.SpecificGravity + 0.4) / 1.4 - GlobalVar.GammaWater);
			}
			else if ((double)wallRows[wallRows.Count - 1].BlockOrigin.Y - wallStructure.Geometry.LpThickness > waterElevation)
			{
				if ((double)wallRows[wallRows.Count - 1].BlockOrigin.Y < waterElevation)
				{
					// padBottomY is the pad bottom elevation, not a thickness difference. The
					// weights therefore add to LpThickness only when this is measured from 0.
					double padBottomY = (double)wallRows[wallRows.Count - 1].BlockOrigin.Y - wallStructure.Geometry.LpThickness;
					double dry = wallStructure.Geometry.LpThickness - padBottomY;
					if (wallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
					{
						return new Tuple<string, double>("Bouyant", (padBottomY * (wallStructure.LevelingPadSoil.Gamma - GlobalVar.GammaWater) + dry * wallStructure.LevelingPadSoil.Gamma) / wallStructure.Geometry.LpThickness);
					}
					return new Tuple<string, double>("Bouyant", (padBottomY * (wallStructure.LevelingPadSoil.Gamma - GlobalVar.GammaWater) + dry * wallStructure.LevelingPadSoil.Gamma) / wallStructure.Geometry.LpThickness);
				}
			}
			return new Tuple<string, double>("", wallStructure.LevelingPadSoil.Gamma);
		}

		/// <summary>
		/// Area of the triangle of water inside the soil wedge: the water height on the wall face,
		/// cut off by a plane at angle rho. The water height comes from the back water depth in
		/// gravity mode and from the effective height above ElevMSEBack otherwise, clamped at 0.
		/// </summary>
		public static double CalcAreaOfWater(WallStructure wallStructure, double rho, bool vertInterface)
		{
			if (!wallStructure.Geometry.Water)
			{
				return 0.0;
			}
			double wallAngle = wallStructure.ExternalEP.FFaceAngle + Math.PI / 2.0;
			double waterHeight;
			if (GlobalVar.Gravity)
			{
				double depthToWater = wallStructure.Geometry.Ht - (double)wallStructure.GeoPts.W_ElevBack.Y;
				waterHeight = ((wallStructure.Geometry.DesignHt - depthToWater > 0.0) ? (wallStructure.Geometry.DesignHt - depthToWater) : 0.0);
			}
			else if (wallStructure.Geometry.DesignHt < wallStructure.Geometry.Ht - wallStructure.Geometry.ElevMSEBack)
			{
				waterHeight = 0.0;
			}
			else
			{
				waterHeight = GetEffectiveHeight(wallStructure, vertInterface) - (wallStructure.Geometry.Ht - wallStructure.Geometry.ElevMSEBack);
			}
			if (waterHeight < 0.0)
			{
				waterHeight = 0.0;
			}
			// With a vertical face (FFaceAngle 0) this is 90° - rho and side reduces to the height
			// * cos(rho). Example: height 1 and rho 60° give hypotenuse 1.1547, side 0.5 and area
			// 0.289, the triangle with base 1 / tan 60°.
			double angle = Math.PI / 2.0 - (wallAngle - Math.PI / 2.0) - rho;
			double hypotenuse = waterHeight / Math.Sin(rho);
			double side = waterHeight / Math.Cos(wallAngle - Math.PI / 2.0) * Math.Sin(angle);
			double area = 0.5 * hypotenuse * side;
			if (area < 0.0)
			{
				area = 0.0;
			}
			return area;
		}

		/// <summary>
		/// Ratio of the weight of the water in the wedge to the wedge's soil weight. Example: water
		/// area 0.289, GammaWater 9.81, area 2 and gamma 18 give 2.83 / 36 = 0.079.
		/// </summary>
		public static double CalcRu(WallStructure structure, double area, double rho, double gamma, bool vertInterface)
		{
			return CalcAreaOfWater(structure, rho, vertInterface) * GlobalVar.GammaWater / (area * gamma);
		}

		/// <summary>
		/// Wedge weight with its wet part at saturated weight less water, over the dry weight; 1
		/// when the water area exceeds the wedge. Example: area 2, gamma 18, saturated 20 and water
		/// 0.289 give (1.711 * 18 + 0.289 * 10.19) / 36 = 0.937.
		/// </summary>
		public static double CalcRuRatio(WallStructure structure, double area, double rho, double gamma, double gammaSaturated, bool vertInterface)
		{
			double dryWeight = area * gamma;
			double waterArea = CalcAreaOfWater(structure, rho, vertInterface);
			if (waterArea > area)
			{
				return 1.0;
			}
			return ((area - waterArea) * gamma + waterArea * (gammaSaturated - GlobalVar.GammaWater)) / dryWeight;
		}

		/// <summary>
		/// Height used for water in the wedge. Level backfill gives DesignHt. In gravity mode,
		/// without a vertical interface or with the slope toe at or past the bottom row's back, it
		/// is DesignHt too; otherwise the slope's rise over the bottom row. Outside gravity mode
		/// the reinforcement end at the bottom decides: a toe past it gives DesignHt, a crest
		/// before it gives SlopeOff.Y, and in between the rise over it.
		/// </summary>
		public static double GetEffectiveHeight(WallStructure wallStructure, bool vertInterface)
		{
			if (wallStructure.Geometry.SlopeAngle == 0.0)
			{
				return wallStructure.Geometry.DesignHt;
			}
			if (GlobalVar.Gravity)
			{
				if (!vertInterface)
				{
					return wallStructure.Geometry.DesignHt;
				}
				if (wallStructure.GeoPts.SlopeToe.X >= wallStructure.WallRows[wallStructure.WallRows.Count - 1].Length)
				{
					return wallStructure.Geometry.DesignHt;
				}
				// This multiplies by the tangent of the slope angle, as in the non-gravity branch
				// at the end.
				return (wallStructure.WallRows[wallStructure.WallRows.Count - 1].Length - (double)wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
			}
			else
			{
				if (wallStructure.GeoPts.SlopeToe.X >= wallStructure.GeoPts.ReinEndBottom.X)
				{
					return wallStructure.Geometry.DesignHt;
				}
				if (wallStructure.GeoPts.SlopeOff.X < wallStructure.GeoPts.ReinEndBottom.X)
				{
					return (double)wallStructure.GeoPts.SlopeOff.Y;
				}
				return ((double)wallStructure.GeoPts.ReinEndBottom.X - (double)wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
			}
		}

		/// <summary>
		/// Index of the first row whose origin Y equals the first layer's Y within
		/// GlobalVar.Tolerance, or 0 when there is no layer or no match.
		/// </summary>
		internal static int GetWallBlockCount(WallStructure structure)
		{
			int result = 0;
			GetBlockHeight();
			for (int i = 0; i < structure.WallRows.Count; i++)
			{
				if (structure.Reinforcing.Count > 0)
				{
					double y = structure.Reinforcing[0].ReinOrigin.Y;
					if (EQ((double)structure.WallRows[i].BlockOrigin.Y, y))
					{
						result = i;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Counts rows 0 to blkIdx whose first unit is not a cap, type starting with C. Example: a
		/// cap row and three face rows with blkIdx 3 give 3.
		/// </summary>
		internal static int GetWallBlockCount(int blkIdx, WallStructure structure)
		{
			int count = 0;
			for (int i = 0; i <= blkIdx; i++)
			{
				if (structure.WallRows[i].Blocks[0].Blktype[0] != 'C')
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Returns the first entry that matches this vendor by LongName or by Blktype; for the four
		/// listed vendor names a LongName match alone suffices, whatever the entry's vendor. A
		/// missing GlobalVar.BlockVendor gives -1 and a null vendor argument throws.
		/// </summary>
		public static int FindBlock(string _vendor, string name, List<WallBlocks> blocksAvailable)
		{
			if (GlobalVar.BlockVendor == null)
			{
				return -1;
			}
			if (_vendor == null)
			{
				throw new ArgumentNullException("_vendor");
			}
			bool found = false;
			string vendor = _vendor;
			for (int i = 0; i < blocksAvailable.Count; i++)
			{
				if (GlobalVar.BlockVendor.CompanyName.ToUpper() == "ULTRABLOCK" || GlobalVar.BlockVendor.CompanyName.ToUpper() == "ECOLOGY BLOCK" || GlobalVar.BlockVendor.CompanyName == "TerraBlock" || GlobalVar.BlockVendor.CompanyName == "EZ Block")
				{
					if (name == blocksAvailable[i].LongName)
					{
						return i;
					}
				}
				if (vendor == blocksAvailable[i].Vendor.CompanyName && name == blocksAvailable[i].LongName)
				{
					found = true;
					return i;
				}
				if (!found && vendor == blocksAvailable[i].Vendor.CompanyName && name == blocksAvailable[i].Blktype)
				{
					found = true;
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// A null vendor gives -1; otherwise its trailing whitespace is trimmed and the first grid
		/// with that name and vendor wins.
		/// </summary>
		public static int FindGrid(string vname, string _vendor, List<GridRec> allgrids)
		{
			if (_vendor == null)
			{
				return -1;
			}
			for (int i = 0; i < allgrids.Count; i++)
			{
				if (vname == allgrids[i].Name && _vendor.TrimEnd() == allgrids[i].Vendor.CompanyName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Variant of the core-and-anchor step that searches GlobalVar.BlocksAvailable by LongName
		/// and, for vendors other than the edge ones, uses a Thin Face unit as the face unit and
		/// returns false when none exists. It returns true after any step. Two of the edge names
		/// are tested on the section's BlkVendor, the other two on the global vendor.
		/// </summary>
		public static bool AddOrReplaceUnits(Section _section, int kk, List<WallStructure> wallStructures)
		{
			int capIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Cap Block", GlobalVar.BlocksAvailable, false);
			int anchorTrunkIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Anchor Trunk", GlobalVar.BlocksAvailable, false);
			int trunkIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Trunk", GlobalVar.BlocksAvailable, false);
			int anchorJunctionIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Anchor Junction", GlobalVar.BlocksAvailable, false);
			int edgeIndex = -1;
			if (_section.WallStructure.BlkVendor == "GravityStone Edge" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)" || _section.WallStructure.BlkVendor == "GravityStone Edge 0.33")
			{
				edgeIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Edge", GlobalVar.BlocksAvailable, false);
			}
			BlockRec anchorTrunk = null;
			if (trunkIndex > -1)
			{
				new BlockRec(GlobalVar.BlocksAvailable[trunkIndex]);
			}
			if (anchorJunctionIndex > -1)
			{
				new BlockRec(GlobalVar.BlocksAvailable[anchorJunctionIndex]);
			}
			if (capIndex > -1)
			{
				new BlockRec(GlobalVar.BlocksAvailable[capIndex]);
			}
			if (anchorTrunkIndex > -1)
			{
				anchorTrunk = new BlockRec(GlobalVar.BlocksAvailable[anchorTrunkIndex]);
			}
			if (edgeIndex > 0)
			{
				new BlockRec(GlobalVar.BlocksAvailable[edgeIndex]);
			}
			BlockRec thinFace = null;
			BlockRec core = null;
			BlockRec trunk = null;
			BlockRec anchorJunction = null;
			BlockRec faceUnit = null;
			BlockRec anchorUnit = null;
			if (trunkIndex > -1)
			{
				trunk = new BlockRec(GlobalVar.BlocksAvailable[trunkIndex]);
			}
			if (anchorJunctionIndex > -1)
			{
				anchorJunction = new BlockRec(GlobalVar.BlocksAvailable[anchorJunctionIndex]);
			}
			if (anchorTrunkIndex > -1)
			{
				anchorUnit = new BlockRec(GlobalVar.BlocksAvailable[anchorTrunkIndex]);
			}
			if (_section.WallStructure.BlkVendor == "GravityStone Edge" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)" || _section.WallStructure.BlkVendor == "GravityStone Edge 0.33")
			{
				faceUnit = new BlockRec(GlobalVar.BlocksAvailable[edgeIndex]);
			}
			else
			{
				if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Thin Face", GlobalVar.BlocksAvailable) >= 0)
				{
					faceUnit = new BlockRec(GlobalVar.BlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Thin Face", GlobalVar.BlocksAvailable)]);
					thinFace = new BlockRec(GlobalVar.BlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Thin Face", GlobalVar.BlocksAvailable)]);
				}
				if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.BlocksAvailable) >= 0)
				{
					core = new BlockRec(GlobalVar.BlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.BlocksAvailable)]);
				}
				if (thinFace == null & core == null)
				{
					return false;
				}
				// As above, faceUnit and thinFace are set together, so only a thin face unit lets
				// the method go on.
				if (faceUnit == null & core != null)
				{
					return false;
				}
			}
			// x is the back of the last unit, where an added pair starts; y is the row base.
			double x = (double)wallStructures[kk].WallRows[kk].Blocks[wallStructures[kk].WallRows[kk].Blocks.Count - 1].BlockOrigin.X + wallStructures[kk].WallRows[kk].Blocks[wallStructures[kk].WallRows[kk].Blocks.Count - 1].Depth_M;
			double y = (double)wallStructures[kk].WallRows[kk].Blocks[0].BlockOrigin.Y;
			if (wallStructures[kk].WallRows[kk].Blocks.Count == 1)
			{
				// For the listed vendor a single CR core becomes the face unit followed by an
				// anchor pair placed one face depth behind it; other single units of that vendor
				// are left as they are.
				if (_section.WallStructure.BlkVendor == "GravityStone Tradition")
				{
					if (wallStructures[kk].WallRows[kk].Blocks[0].BlockName == "CR")
					{
						wallStructures[kk].WallRows[kk].ReplaceBlock(core, faceUnit, wallStructures[kk].WallRows[kk].Blocks[0].BlockOrigin, _section);
						wallStructures[kk].WallRows[kk].AddBlocks(anchorUnit, anchorJunction, new PointF((float)((double)wallStructures[kk].WallRows[kk].Blocks[0].BlockOrigin.X + faceUnit.Depth_M), (float)y), _section);
					}
				}
				else
				{
					wallStructures[kk].WallRows[kk].AddBlocks(anchorUnit, anchorJunction, new PointF((float)x, (float)y), _section);
				}
			}
			else
			{
				// In a longer row an AT unit second from the end is swapped for a trunk at x;
				// otherwise an anchor pair is appended, with Y dropped by the last unit's depth *
				// tan(Tilt).
				int index = wallStructures[kk].WallRows[kk].Blocks.Count - 2;
				if (wallStructures[kk].WallRows[kk].Blocks[index].BlockName == "AT")
				{
					wallStructures[kk].WallRows[kk].ReplaceBlock(anchorTrunk, trunk, new PointF((float)x, wallStructures[kk].WallRows[kk].Blocks[index].BlockOrigin.Y), _section);
				}
				else
				{
					wallStructures[kk].WallRows[kk].AddBlocks(anchorUnit, anchorJunction, new PointF((float)x, (float)((double)wallStructures[kk].WallRows[kk].Blocks[wallStructures[kk].WallRows[kk].Blocks.Count - 1].BlockOrigin.Y - (double)wallStructures[kk].WallRows[kk].Blocks[wallStructures[kk].WallRows[kk].Blocks.Count - 1].Depth_M * Math.Tan(_section.WallStructure.Geometry.Tilt))), _section);
				}
			}
			return true;
		}

		/// <summary>
		/// Full and Double cycle like the paired-unit step above, but for any vendor and on the
		/// caller's block list, with the tilt taken from section.WallStructure. A null vendor
		/// throws ArgumentNullException.
		/// </summary>
		public static void AddOrReplaceUnits(Section section, int kk, WallStructure gravityWall, string vendor, Preferences preferences, List<WallBlocks> blocksAvailable)
		{
			if (vendor == null)
			{
				throw new ArgumentNullException("vendor");
			}
			int fullIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Full", blocksAvailable);
			if (fullIndex == -1)
			{
				return;
			}
			int doubleIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Double", blocksAvailable);
			if (doubleIndex == -1)
			{
				return;
			}
			BlockRec fullBlock = new BlockRec(blocksAvailable[fullIndex]);
			BlockRec doubleBlock = new BlockRec(blocksAvailable[doubleIndex]);
			double x = (double)gravityWall.WallRows[kk].Blocks[gravityWall.WallRows[kk].Blocks.Count - 1].BlockOrigin.X + gravityWall.WallRows[kk].Blocks[gravityWall.WallRows[kk].Blocks.Count - 1].Depth_M;
			double y = (double)gravityWall.WallRows[kk].Blocks[0].BlockOrigin.Y;
			if (gravityWall.WallRows[kk].Blocks.Count == 1)
			{
				if (gravityWall.WallRows[kk].Blocks[0].LongName == "Full")
				{
					gravityWall.WallRows[kk].ReplaceBlock(fullBlock, doubleBlock, gravityWall.WallRows[kk].Blocks[0].BlockOrigin, section);
					return;
				}
				if (gravityWall.WallRows[kk].Blocks[0].LongName == "Double")
				{
					gravityWall.WallRows[kk].ReplaceBlock(doubleBlock, fullBlock, gravityWall.WallRows[kk].Blocks[0].BlockOrigin, section);
					gravityWall.WallRows[kk].AddBlocks(kk, doubleBlock, new PointF((float)x, (float)y), gravityWall);
					return;
				}
			}
			else if (gravityWall.WallRows[kk].Blocks.Count >= 2)
			{
				if (gravityWall.WallRows[kk].Blocks[0].LongName == "Full")
				{
					gravityWall.WallRows[kk].ReplaceBlock(fullBlock, doubleBlock, new PointF(gravityWall.WallRows[kk].Blocks[0].BlockOrigin.X, (float)y), section);
					gravityWall.WallRows[kk].Blocks[1].BlockOrigin = new PointF((float)((double)gravityWall.WallRows[kk].Blocks[0].BlockOrigin.X + doubleBlock.Depth_M), (float)(y - doubleBlock.Depth_M * Math.Sin(section.WallStructure.Geometry.Tilt)));
					return;
				}
				if (gravityWall.WallRows[kk].Blocks[0].LongName == "Double")
				{
					gravityWall.WallRows[kk].AddBlocks(kk, fullBlock, new PointF((float)x, (float)y), gravityWall);
				}
			}
		}

		/// <summary>
		/// Same triple conversion as the earlier overload, on the global block list.
		/// </summary>
		public static void AddOrReplaceUnits(Section _section, int kk, WallStructure _gravityWall, string _vendor, string vtriple, Preferences _preferences)
		{
			if (!GlobalVar.TripleBlock)
			{
				return;
			}
			int fullIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Full", GlobalVar.BlocksAvailable);
			if (fullIndex == -1)
			{
				return;
			}
			int doubleIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Double", GlobalVar.BlocksAvailable);
			if (doubleIndex == -1)
			{
				return;
			}
			int tripleIndex = FindBlock(GlobalVar.BlockVendor.CompanyName, "Triple", GlobalVar.BlocksAvailable);
			if (tripleIndex == -1)
			{
				return;
			}
			BlockRec fullBlock = new BlockRec(GlobalVar.BlocksAvailable[fullIndex]);
			BlockRec doubleBlock = new BlockRec(GlobalVar.BlocksAvailable[doubleIndex]);
			BlockRec tripleBlock = new BlockRec(GlobalVar.BlocksAvailable[tripleIndex]);
			if (_gravityWall.WallRows[kk].Blocks.Count == 2)
			{
				if (_gravityWall.WallRows[kk].Blocks[0].LongName == "Full")
				{
					_gravityWall.WallRows[kk].ReplaceBlock(fullBlock, tripleBlock, _gravityWall.WallRows[kk].Blocks[0].BlockOrigin, _section);
					_gravityWall.WallRows[kk].Blocks.Remove(_gravityWall.WallRows[kk].Blocks[_gravityWall.WallRows[kk].Blocks.Count - 1]);
				}
				_gravityWall.WallRows[kk].Length = tripleBlock.Depth_M;
				_gravityWall.WallRows[kk].Density_M = tripleBlock.Density_M;
				return;
			}
			if (_gravityWall.WallRows[kk].Blocks.Count == 1)
			{
				if (_gravityWall.WallRows[kk].Blocks[0].LongName == "Triple")
				{
					_gravityWall.WallRows[kk].ReplaceBlock(kk, tripleBlock, fullBlock, doubleBlock, _gravityWall.WallRows[kk].Blocks[0].BlockOrigin, _gravityWall);
				}
				_gravityWall.WallRows[kk].Length = tripleBlock.Depth_M;
				_gravityWall.WallRows[kk].Density_M = tripleBlock.Density_M;
			}
		}

		/// <summary>
		/// Centroid of the soil region next to a block of depth vdepth and height vht. When the
		/// line at Tilt plus the face angle stays inside the base, the region is four-sided with
		/// bottom vdepth and top vdepth + vht * tan(vFaceAngle); otherwise it is a triangle whose
		/// base is vht * tan(Tilt + |vFaceAngle|).
		/// </summary>
		public static PointF calcCentroid(double vdepth, double vht, double vtilt, double vFaceAngle, double vsoil)
		{
			double baseWidth = -1.0;
			double centroidY = -1.0;
			if (vdepth - vht * Math.Tan(vtilt + Math.Abs(vFaceAngle)) > 0.0)
			{
				double bottom = vdepth;
				double top = vdepth + vht * Math.Tan(vFaceAngle);
				double height = vht;
				double side = Math.Sqrt(Util.Square(bottom - top) + Util.Square(height));
				double x = 0.0;
				// Equal top and bottom make a rectangle, centroid at its middle. Example: vdepth
				// 1, vht 2 and a zero face angle give (0.5, 1).
				if (top == bottom)
				{
					x = top / 2.0;
				}
				else
				{
					// Otherwise the centroid is found from the widths, the height and side, the
					// length of the slanted edge.
					x = bottom * (Util.Square(top) - Util.Square(bottom) - Util.Square(height) + Util.Square(side)) / (2.0 * (Util.Square(top) - Util.Square(bottom)));
				}
				double product = Math.Sqrt((-top + bottom + height + side) * (top - bottom + height + side) * (top - bottom + height - side) * (top - bottom - height + side));
				double y = 0.0;
				if (top == bottom)
				{
					y = height / 2.0;
				}
				else
				{
					y = bottom * product / (2.0 * (Util.Square(bottom) - Util.Square(top)));
				}
				return new PointF((float)x, (float)y);
			}
			// Example: vdepth 0.2, vht 1, Tilt 0 and a 45° face angle fail the test above, so the
			// base is 1 and the centroid is (0.333, 0.333).
			baseWidth = vht * Math.Tan(vtilt + Math.Abs(vFaceAngle));
			double centroidX = baseWidth / 3.0;
			centroidY = vht / 3.0;
			// The triangle centroid sits at one third of the base and height.
			return new PointF((float)centroidX, (float)centroidY);
		}

		/// <summary>
		/// Builds the same list as CopyBlocks(List&lt;BlockRec&gt;).
		/// </summary>
		public static List<BlockRec> CopyBlocks(Section _section, List<BlockRec> blocks, Preferences _preferences)
		{
			List<BlockRec> list = new List<BlockRec>();
			for (int i = 0; i < blocks.Count; i++)
			{
				BlockRec item = new BlockRec(blocks[i]);
				list.Add(item);
			}
			return list;
		}

		/// <summary>
		/// Same as CopyRows(List&lt;Row&gt;), using this overload's CopyBlocks.
		/// </summary>
		public static List<Row> CopyRows(Section _section, List<Row> rows, Preferences _preferences)
		{
			List<Row> list = new List<Row>();
			for (int i = 0; i < rows.Count; i++)
			{
				Row item = new Row(rows[i]);
				item.Blocks = CopyBlocks(_section, rows[i].Blocks, _preferences);
				list.Add(item);
			}
			return list;
		}

		/// <summary>
		/// Same naming as NameWallLayers(List&lt;WallStructure&gt;).
		/// </summary>
		public static void NameWallLayers(Section _section, List<WallStructure> _GravityWall)
		{
			for (int i = 0; i < _GravityWall.Count; i++)
			{
				for (int j = 0; j < _GravityWall[i].WallRows.Count; j++)
				{
					_GravityWall[i].WallRows[j].BlockName = "";
					for (int k = 0; k < _GravityWall[i].WallRows[j].Blocks.Count; k++)
					{
						if (Util.EngUnits)
						{
							_GravityWall[i].WallRows[j].BlockName += _GravityWall[i].WallRows[j].Blocks[k].BlockName;
						}
						else
						{
							_GravityWall[i].WallRows[j].BlockName += _GravityWall[i].WallRows[j].Blocks[k].MetricName;
						}
						if (k < _GravityWall[i].WallRows[j].Blocks.Count - 1)
						{
							_GravityWall[i].WallRows[j].BlockName += "-";
						}
					}
				}
			}
		}

		/// <summary>
		/// Starts a thread that polls for a top-level window with this title and, once found, moves
		/// it to x, y at its current size. Because the polling runs on its own thread, the caller
		/// can go on to show a blocking message box with that title.
		/// </summary>
		public static void FindAndMoveMsgBox(int x, int y, bool repaint, string title)
		{
			Thread thread = new Thread(delegate ()
			{
				IntPtr handle = IntPtr.Zero;
				IntPtr found;
				do
				{
					found = FindWindow(IntPtr.Zero, title);
					handle = found;
				}
				while (found == IntPtr.Zero);
				Rectangle rectangle = default(Rectangle);
				GetWindowRect(handle, out rectangle);
				// Width and height come out as right - left and bottom - top from the RECT values.
				MoveWindow(handle, x, y, rectangle.Width - rectangle.X, rectangle.Height - rectangle.Y, repaint);
			});
			thread.Start();
		}

		/// <summary>
		/// 0.8 when the bottom row is made of hollow units, else 1.0.
		/// </summary>
		public static double GetReductionFactorForHollowBlock(WallStructure wallStructure)
		{
			double result = 1.0;
			if (wallStructure.WallRows[wallStructure.WallRows.Count - 1].HollowUnit)
			{
				result = 0.8;
			}
			return result;
		}

		/// <summary>
		/// Adds the backslope rise over the part of depth beyond the top row's back and
		/// SlopeToeOffset, only with a vertical interface. Example: depth 3, top row back at 1.0,
		/// offset 0.5 and tan(SlopeAngle) 0.5 add 0.75.
		/// </summary>
		public static double GetHeightWithVerticalInterface(Section section, WallStructure wallStructure, double height, double depth)
		{
			double extra = 0.0;
			if (section.VertInterface && wallStructure.Geometry.SlopeToeOffset < depth)
			{
				double x = GetGradeTopX(wallStructure).X;
				if ((depth - x - wallStructure.Geometry.SlopeToeOffset) * Math.Tan(wallStructure.Geometry.SlopeAngle) > 0.0)
				{
					extra = (depth - x - wallStructure.Geometry.SlopeToeOffset) * Math.Tan(wallStructure.Geometry.SlopeAngle);
				}
			}
			return height + extra;
		}

		/// <summary>
		/// Adds the backslope rise over the first qualifying row's back, measured from the farther
		/// of that back and the top row's back. GTE(height - Y, height) holds only when Y is at or
		/// below zero within rounding and Tolerance, so raised rows are passed over, and the row's
		/// back must lie past SlopeToeOffset.
		/// </summary>
		public static double GetHeightWithVerticalInterface(Section section, WallStructure wallStructure, double height)
		{
			double extra = 0.0;
			if (section.VertInterface)
			{
				for (int i = 0; i < wallStructure.WallRows.Count; i++)
				{
					if (height - (double)wallStructure.WallRows[i].BlockOrigin.Y > 0.0 && GTE(height - (double)wallStructure.WallRows[i].BlockOrigin.Y, height) && wallStructure.Geometry.SlopeToeOffset < (double)wallStructure.WallRows[i].BlockOrigin.X + wallStructure.WallRows[i].Length)
					{
						double x = GetGradeTopX(wallStructure).X;
						double backX = ((double)wallStructure.WallRows[i].BlockOrigin.X + wallStructure.WallRows[i].Length > x) ? ((double)wallStructure.WallRows[i].BlockOrigin.X + wallStructure.WallRows[i].Length) : x;
						if ((backX - x - wallStructure.Geometry.SlopeToeOffset) * Math.Tan(wallStructure.Geometry.SlopeAngle) > 0.0)
						{
							extra = (backX - x - wallStructure.Geometry.SlopeToeOffset) * Math.Tan(wallStructure.Geometry.SlopeAngle);
							break;
						}
					}
				}
			}
			return height + extra;
		}

		/// <summary>
		/// Only a face angle of 0 or less yields the intercept from Util.FindFaceSlopeIntercept at
		/// DesignHt; otherwise (0, 0) is returned.
		/// </summary>
		public static Tuple<double, double> GetHeightWithSlopingInterface(Section section, WallStructure wallStructure, double height)
		{
			PointF intercept = new PointF(0f, 0f);
			if (LTE(wallStructure.ExternalEP.FFaceAngle, 0.0))
			{
				intercept = Util.FindFaceSlopeIntercept(wallStructure, wallStructure.Geometry.DesignHt, Math.PI / 2.0 + wallStructure.ExternalEP.FFaceAngle);
			}
			return new Tuple<double, double>((double)intercept.X, (double)intercept.Y);
		}

		/// <summary>
		/// Back of the given row at its base: origin X plus length * cos(Tilt).
		/// </summary>
		public static float GetBottomBackX(WallStructure structure, int baseidx)
		{
			return (float)((double)structure.WallRows[baseidx].Blocks[0].BlockOrigin.X + Math.Cos(structure.Geometry.Tilt) * structure.WallRows[baseidx].Length);
		}

		/// <summary>
		/// Front of the top unit at the wall top: its origin X moved by its height * tan(Tilt).
		/// </summary>
		public static PointF GetGradeTopXFront(WallStructure wallStructure)
		{
			return new PointF((float)((double)wallStructure.WallRows[0].Blocks[0].BlockOrigin.X + wallStructure.WallRows[0].Blocks[0].Height_M * Math.Tan(wallStructure.Geometry.Tilt)), (float)wallStructure.Geometry.Ht);
		}

		/// <summary>
		/// Back of the top row, its origin X plus its length, at Y = Ht.
		/// </summary>
		public static PointF GetGradeTopX(WallStructure wallStructure)
		{
			double length = wallStructure.WallRows[0].Length;
			return new PointF((float)(0f + wallStructure.WallRows[0].Blocks[0].BlockOrigin.X + length), (float)wallStructure.Geometry.Ht);
		}

		/// <summary>
		/// Moves a coordinate by the chord that a point at the top of the top unit travels when
		/// rotated by Tilt: 2 * r * sin(Tilt / 2), with r the top unit's origin Y plus height.
		/// Example: r 2 and Tilt 0.1 give a chord of 0.1999, so X gains 0.1989 here and
		/// GetTiltOffsetY takes 0.0200 off Y.
		/// </summary>
		public static double GetTiltOffsetX(WallStructure wallStructure, double origin)
		{
			double height_M = wallStructure.WallRows[0].Blocks[0].Height_M;
			double tilt = wallStructure.Geometry.Tilt;
			double chord = 2.0 * ((double)wallStructure.WallRows[0].Blocks[0].BlockOrigin.Y + height_M) * Math.Sin(tilt / 2.0);
			return origin + chord * Math.Cos(tilt);
		}

		public static double GetTiltOffsetY(WallStructure wallStructure, double origin)
		{
			double height_M = wallStructure.WallRows[0].Blocks[0].Height_M;
			double tilt = wallStructure.Geometry.Tilt;
			double chord = 2.0 * ((double)wallStructure.WallRows[0].Blocks[0].BlockOrigin.Y + height_M) * Math.Sin(tilt / 2.0);
			return origin - chord * Math.Sin(tilt);
		}

		/// <summary>
		/// Same chord shift with r taken as the point's own Y, so a point at Y 0 does not move.
		/// </summary>
		public static PointF GetTiltOffsetsPoints(WallStructure wallStructure, PointF origin)
		{
			double tilt = wallStructure.Geometry.Tilt;
			double chord = 2.0 * (double)origin.Y * Math.Sin(tilt / 2.0);
			return new PointF((float)((double)origin.X + chord * Math.Cos(tilt)), (float)((double)origin.Y - chord * Math.Sin(tilt)));
		}

		/// <summary>
		/// Shifts a point for the tilt of a block of depth blkDepth: X back by blkDepth * (1 -
		/// cos(Tilt)), Y down by blkDepth * sin(Tilt). Example: depth 0.6 and Tilt 0.1 give -0.0030
		/// in X and -0.0599 in Y.
		/// </summary>
		public static PointF GetTiltOffsetsPoints(WallStructure wallStructure, PointF origin, double blkDepth, double newBlkDepth)
		{
			double tilt = wallStructure.Geometry.Tilt;
			return new PointF((float)((double)origin.X - (blkDepth - blkDepth * Math.Cos(tilt))), (float)((double)origin.Y - blkDepth * Math.Sin(tilt)));
		}

		/// <summary>
		/// Pad results are returned only when DesignHt exceeds Ht, no top-of-wall check is running
		/// and the pad is concrete.
		/// </summary>
		public static Results GetResultsData(WallStructure wallStructure)
		{
			Results result = wallStructure.ResultData;
			if (GT(wallStructure.Geometry.DesignHt, wallStructure.Geometry.Ht))
			{
				if (!GlobalVar.CheckTopOfWall)
				{
					if (wallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
					{
						result = wallStructure.ResultData_LvlPd;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// For printing, the pad results are used when the pad is concrete, the preference sends
		/// forces to the pad base and DesignHt is at least Ht; the top-of-wall flag is not
		/// consulted.
		/// </summary>
		public static Results GetResultsDataPrint(WallStructure structure)
		{
			Results result = structure.ResultData;
			if (structure.LevelingPad == LevelingPdTypes.lpConcrete && GlobalVar.Preferences.ForcesToBaseOfConcretePad && GTE(structure.Geometry.DesignHt, structure.Geometry.Ht))
			{
				result = structure.ResultData_LvlPd;
			}
			return result;
		}

		/// <summary>
		/// True when any available unit's type starts with C or T; the foreach casts each entry to
		/// BlockRec.
		/// </summary>
		internal static bool GetUseCap()
		{
			bool result = false;
			foreach (BlockRec item in GlobalVar.BlocksAvailable)
			{
				if (item.Blktype.Substring(0, 1) == "C" || item.Blktype.Substring(0, 1) == "T")
				{
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Spends the reduction pac on pas, pas2, pasd and pasd2 in that order, each term absorbing
		/// as much as it holds, then hands any remainder to ReturnPressuresPa for pa. Example: pas
		/// 3, pas2 2 and pac 4 leave pas 0 and pac 1, then pas2 1 and pac 0, so pa and the later
		/// terms stay as they were.
		/// </summary>
		public static Tuple<double, double, double, double, double, double> DistributeFPaC(double pa, double pas, double pas2, double pasd, double pasd2, double pac, double designHt)
		{
			if (pac > 0.0)
			{
				Tuple<double, double> surchargeSplit = ReturnPressuresSurcharge(pas, pac);
				pas = surchargeSplit.Item1;
				pac = surchargeSplit.Item2;
			}
			if (pac > 0.0)
			{
				Tuple<double, double> surchargeSplit = ReturnPressuresSurcharge(pas2, pac);
				pas2 = surchargeSplit.Item1;
				pac = surchargeSplit.Item2;
			}
			if (pac > 0.0)
			{
				Tuple<double, double> surchargeSplit = ReturnPressuresSurcharge(pasd, pac);
				pasd = surchargeSplit.Item1;
				pac = surchargeSplit.Item2;
			}
			if (pac > 0.0)
			{
				Tuple<double, double> surchargeSplit = ReturnPressuresSurcharge(pasd2, pac);
				pasd2 = surchargeSplit.Item1;
				pac = surchargeSplit.Item2;
			}
			Tuple<double, double> paSplit = ReturnPressuresPa(pa, pac, designHt);
			pa = paSplit.Item1;
			pac = paSplit.Item2;
			return new Tuple<double, double, double, double, double, double>(pa, pas, pas2, pasd, pasd2, pac);
		}

		/// <summary>
		/// Treats pa as a triangular resultant with base pressure 2 * pa / designHeight, removes
		/// pac spread over the height, and rebuilds pa from what is left. Example: pa 10, height 5
		/// and pac 4 give 4 - 0.8 = 3.2, a new pa of 8 and pac 0.
		/// </summary>
		public static Tuple<double, double> ReturnPressuresPa(double pa, double pac, double designHeight)
		{
			if (pa > 0.0)
			{
				double pressure = 2.0 * pa / designHeight;
				pressure -= pac / designHeight;
				if (pressure < 0.0)
				{
					pa = 0.0;
					pac = (pac / designHeight - pressure) * designHeight;
				}
				else
				{
					pa = 0.5 * pressure * designHeight;
					pac = 0.0;
				}
			}
			return new Tuple<double, double>(pa, pac);
		}

		/// <summary>
		/// Takes pac off a positive surcharge; what the surcharge cannot absorb stays in pac.
		/// Example: 3 and 4 give 0 and 1; 5 and 4 give 1 and 0. A surcharge of 0 or less leaves
		/// both unchanged.
		/// </summary>
		public static Tuple<double, double> ReturnPressuresSurcharge(double surcharge, double pac)
		{
			if (surcharge > 0.0)
			{
				surcharge -= pac;
				if (surcharge < 0.0)
				{
					pac = -surcharge;
					surcharge = 0.0;
				}
				else
				{
					pac = 0.0;
				}
			}
			return new Tuple<double, double>(surcharge, pac);
		}

		/// <summary>
		/// Same cascade as DistributeFPaC, ending with the three water terms through
		/// ReturnPressuresPaw. The eight results do not fit a seven-item Tuple, so pac travels in
		/// the nested Rest tuple as Rest.Item1.
		/// </summary>
		public static Tuple<double, double, double, double, double, double, double, Tuple<double>> DistributeFPaCWater(double paw1, double paw2, double paw3, double pas, double pas2, double pasd, double pasd2, double pac, double depthToWater, double designHeight)
		{
			if (pac > 0.0)
			{
				Tuple<double, double> surchargeSplit = ReturnPressuresSurcharge(pas, pac);
				pas = surchargeSplit.Item1;
				pac = surchargeSplit.Item2;
			}
			if (pac > 0.0)
			{
				Tuple<double, double> surchargeSplit = ReturnPressuresSurcharge(pas2, pac);
				pas2 = surchargeSplit.Item1;
				pac = surchargeSplit.Item2;
			}
			if (pac > 0.0)
			{
				Tuple<double, double> surchargeSplit = ReturnPressuresSurcharge(pasd, pac);
				pasd = surchargeSplit.Item1;
				pac = surchargeSplit.Item2;
			}
			if (pac > 0.0)
			{
				Tuple<double, double> surchargeSplit = ReturnPressuresSurcharge(pasd2, pac);
				pasd2 = surchargeSplit.Item1;
				pac = surchargeSplit.Item2;
			}
			Tuple<double, double, double, double> paSplit = ReturnPressuresPaw(paw1, paw2, paw3, pac, depthToWater, designHeight);
			paw1 = paSplit.Item1;
			paw2 = paSplit.Item2;
			paw3 = paSplit.Item3;
			pac = paSplit.Item4;
			return new Tuple<double, double, double, double, double, double, double, Tuple<double>>(paw1, paw2, paw3, pas, pas2, pasd, pasd2, Tuple.Create<double>(pac));
		}

		/// <summary>
		/// Acts only when paw1 is positive: its triangular pressure over the lesser of depthToWater
		/// and designHeight is reduced by pac spread over designHeight. Example: paw1 6, depth to
		/// water 3, height 5 and pac 2 give 4 - 0.4 = 3.6, a new paw1 of 5.4 and pac 0.
		/// </summary>
		private static Tuple<double, double, double, double> ReturnPressuresPaw(double paw1, double paw2, double paw3, double pac, double depthToWater, double designHeight)
		{
			if (paw1 > 0.0)
			{
				double depth = (depthToWater < designHeight) ? depthToWater : designHeight;
				double pressure = 2.0 * paw1 / depth;
				pressure -= pac / designHeight;
				if (pressure < 0.0)
				{
					paw1 = 0.0;
					pac = pac / depth * designHeight;
				}
				else
				{
					paw1 = 0.5 * pressure * depth;
					pac = 0.0;
				}
				if (depth > depthToWater)
				{
					double basePressure = pressure;
					if (basePressure < 0.0)
					{
						paw2 = 0.0;
					}
					else
					{
						paw2 = basePressure * (designHeight - depthToWater);
					}
					double lowerPressure = 2.0 * paw3 / (designHeight - depthToWater);
					lowerPressure -= pac / designHeight;
					if (lowerPressure < 0.0)
					{
						paw3 = 0.0;
					}
					else
					{
						paw3 = 0.5 * lowerPressure * (designHeight - depthToWater);
					}
				}
			}
			return new Tuple<double, double, double, double>(paw1, paw2, paw3, pac);
		}

		/// <summary>
		/// Name of the first unit whose type begins with C or T followed by the number i, written
		/// with a leading zero in types longer than two characters. Example: i = 2 matches type
		/// "C02A" or "C2".
		/// </summary>
		public static string GetCapName(int i, List<WallBlocks> vblocks)
		{
			using (List<WallBlocks>.Enumerator enumerator = vblocks.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					WallBlocks item = enumerator.Current;
					if (item.Blktype.Length > 2)
					{
						if (item.Blktype.Substring(0, 3) == "C0" + i.ToString())
						{
							return item.BlockName;
						}
						if (item.Blktype.Substring(0, 3) == "T0" + i.ToString())
						{
							return item.BlockName;
						}
					}
					else
					{
						if (item.Blktype.Substring(0, 2) == "C" + i.ToString())
						{
							return item.BlockName;
						}
						if (item.Blktype.Substring(0, 2) == "T" + i.ToString())
						{
							return item.BlockName;
						}
					}
				}
			}
			return "";
		}

		/// <summary>
		/// First unit of the given list whose type starts with F; an empty string when there is
		/// none.
		/// </summary>
		public static string GetBlockName(List<WallBlocks> vblocks)
		{
			using (List<WallBlocks>.Enumerator enumerator = vblocks.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					WallBlocks item = enumerator.Current;
					if (item.Blktype.Substring(0, 1) == "F")
					{
						return item.BlockName;
					}
				}
			}
			return "";
		}

		/// <summary>
		/// name is compared with the uppercased BlockName, so only an upper-case name can match; 0
		/// when none does.
		/// </summary>
		public static double GetCapHeight(string name, List<WallBlocks> vblocks)
		{
			using (List<WallBlocks>.Enumerator enumerator = vblocks.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					WallBlocks item = enumerator.Current;
					if (item.BlockName.ToUpper() == name)
					{
						return item.Height_M;
					}
				}
			}
			return 0.0;
		}

		/// <summary>
		/// Classifies the two live loads: "A" when both are zero, "B1" or "B2" when only the first
		/// or only the second is positive, and "C12" when both are.
		/// </summary>
		public static string GetLoadCase(WallStructure wallStructure)
		{
			string result = "A";
			Loads liveLoad = new Loads("LiveLoad", wallStructure.Geometry.LiveLoad, wallStructure.Geometry.LiveOffset, wallStructure.Geometry.LiveWidth);
			Loads liveLoad2 = new Loads("LiveLoad2", wallStructure.Geometry.LiveLoad2, wallStructure.Geometry.LiveLoad2Offset, wallStructure.Geometry.LiveLoad2Width);
			if (liveLoad.Load == 0.0 && liveLoad2.Load == 0.0)
			{
				result = "A";
			}
			if ((liveLoad.Load > 0.0 && liveLoad2.Load == 0.0) || (liveLoad.Load == 0.0 && liveLoad2.Load > 0.0) || (liveLoad.Load == 0.0 && liveLoad2.Load == 0.0))
			{
				if (liveLoad.Load > 0.0)
				{
					result = "B1";
				}
				else if (liveLoad2.Load > 0.0)
				{
					result = "B2";
				}
			}
			else if ((liveLoad.Load > 0.0 && liveLoad2.Load > 0.0) || (liveLoad.Load > 0.0 && liveLoad2.Load == 0.0) || (liveLoad.Load == 0.0 && liveLoad2.Load > 0.0))
			{
				if (liveLoad.Load > 0.0 && liveLoad2.Load > 0.0)
				{
					result = "C12";
				}
			}
			return result;
		}

		/// <summary>
		/// Back of the wall base with a vertical interface, otherwise the grade top X.
		/// </summary>
		public static double GetBackDepth(WallStructure wallStructure, bool verticalInterface)
		{
			double result;
			if (verticalInterface)
			{
				result = (double)wallStructure.GeoPts.BottomBack.X;
			}
			else
			{
				result = (double)wallStructure.GeoPts.GradeTop.X;
			}
			return result;
		}

		/// <summary>
		/// DesignHt plus the backslope rise over the back of the base. The rise is only found with
		/// a vertical interface and no reinforcement; with reinforcement backX is the last layer's
		/// length but the rise stays 0. The back is the pad's back bottom when DesignHt exceeds Ht,
		/// else the base row's back.
		/// </summary>
		public static double GetBackHeight(WallStructure wallStructure, bool verticalInterface)
		{
			double slopeRise = 0.0;
			double designHt = wallStructure.Geometry.DesignHt;
			double backX;
			int baseIndex = GetBaseIndex(wallStructure);
			if (wallStructure.Reinforcing.Count > 0)
			{
				backX = wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].Lngth;
			}
			else if (verticalInterface)
			{
				if (GT(wallStructure.Geometry.DesignHt, wallStructure.Geometry.Ht))
				{
					backX = (double)wallStructure.GeoPts.BottomBackLvlPd.X;
				}
				else
				{
					backX = (double)wallStructure.WallRows[baseIndex].BlockOrigin.X + wallStructure.WallRows[baseIndex].Depth_M;
				}
				// Toe before backX and crest beyond it: the rise over the run from the toe. Crest
				// also before backX: the full slope rise. Example: toe at 0.5, backX 2 and
				// tan(SlopeAngle) 0.5 give 0.75.
				if (wallStructure.Geometry.SlopeAngle > 0.0)
				{
					if ((double)wallStructure.GeoPts.SlopeToe.X < backX && (double)wallStructure.GeoPts.SlopeOff.X > backX)
					{
						slopeRise = (backX - (double)wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
					}
					else if ((double)wallStructure.GeoPts.SlopeToe.X < backX && (double)wallStructure.GeoPts.SlopeOff.X < backX)
					{
						slopeRise = (double)(wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.SlopeToe.Y);
					}
				}
			}
			else
			{
				slopeRise = 0.0;
			}
			return designHt + slopeRise;
		}

		/// <summary>
		/// Stores the back height in DesignHtExt and sets the external slope angle: the real slope
		/// when its crest lies beyond twice that height, otherwise the angle of a line rising from
		/// DesignHtExt to DesignHt plus the full slope rise over that run. Example: DesignHt 4,
		/// slope rise 1 and DesignHtExt 4 give atan(1 / 8) = 7.1°.
		/// </summary>
		public static void GetEquivalentSlope(WallStructure wallStructure, double localHt, bool @internal, bool verticalInterface)
		{
			wallStructure.Geometry.DesignHtExt = GetBackHeight(wallStructure, verticalInterface);
			double reach = 2.0 * wallStructure.Geometry.DesignHtExt;
			if ((double)wallStructure.GeoPts.SlopeOff.X > reach)
			{
				wallStructure.ExternalEP.FSlopeAngle = wallStructure.Geometry.SlopeAngle;
				wallStructure.Geometry.ExternalEquivalentSlopeAngle = wallStructure.ExternalEP.FSlopeAngle;
				return;
			}
			wallStructure.ExternalEP.FSlopeAngle = Math.Atan((wallStructure.Geometry.DesignHt + (double)(wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.SlopeToe.Y) - wallStructure.Geometry.DesignHtExt) / reach);
			wallStructure.Geometry.ExternalEquivalentSlopeAngle = wallStructure.ExternalEP.FSlopeAngle;
		}

		/// <summary>
		/// Offset at the top of the wall for the listed top unit names: a fixed in_ft(30.0) for the
		/// first group, and for the second group the grade top less the top row's origin and
		/// in_ft(18.0). Other names give 0, and a wall with no rows gives the grade top Y.
		/// </summary>
		public static double TopOffset(WallStructure wallstructure)
		{
			double result = 0.0;
			if (wallstructure.WallRows.Count == 0)
			{
				return (double)wallstructure.GeoPts.GradeTop.Y;
			}
			if (wallstructure.WallRows[0].BlockName == "TB36" || wallstructure.WallRows[0].BlockName == "TB42" || wallstructure.WallRows[0].BlockName == "TB45" || wallstructure.WallRows[0].BlockName == "TB46" || wallstructure.WallRows[0].BlockName == "PP42")
			{
				result = Util.in_ft(30.0);
			}
			else if (wallstructure.WallRows[0].BlockName == "T04" || wallstructure.WallRows[0].BlockName == "T05" || wallstructure.WallRows[0].BlockName == "T06" || wallstructure.WallRows[0].BlockName == "T08" || wallstructure.WallRows[0].BlockName == "T10")
			{
				result = (double)wallstructure.GeoPts.GradeTop.Y - wallstructure.WallRows[0].BlockOrigin.Y - Util.in_ft(18.0);
			}
			return result;
		}

		/// <summary>
		/// True when the top row carries one of the unit names that TopOffset lists.
		/// </summary>
		public static bool GravixUnit(WallStructure wallStructure)
		{
			bool result = false;
			if (wallStructure.WallRows[0].BlockName == "TB36" || wallStructure.WallRows[0].BlockName == "TB42" || wallStructure.WallRows[0].BlockName == "TB45" || wallStructure.WallRows[0].BlockName == "TB46" || wallStructure.WallRows[0].BlockName == "PP42" || wallStructure.WallRows[0].BlockName == "T04" || wallStructure.WallRows[0].BlockName == "T05" || wallStructure.WallRows[0].BlockName == "T06" || wallStructure.WallRows[0].BlockName == "T08" || wallStructure.WallRows[0].BlockName == "T10")
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// True for one exact vendor name and three prefix tests; two of the prefixes are upper
		/// case and are tested on the name as given, so a name in another case fails them.
		/// </summary>
		public static bool UnitHasInfillSoil(string companyName)
		{
			return companyName == "Forix" || CheckName(companyName, "Gravix") || CheckName(companyName, 0, 11, "MAGNUMSTONE") || CheckName(companyName, 0, 10, "VERTIBLOCK");
		}

		/// <summary>
		/// Index of the row that bounds DesignHt from below: 0 for no height or no rows, the last
		/// row when DesignHt is within half a block of Ht, else the first row whose origin lies at
		/// least DesignHt below the top. Example: Ht 4, rows at Y 3.8, 3.6 and 3.4 and DesignHt 0.5
		/// give depths 0.2, 0.4 and 0.6, so index 2.
		/// </summary>
		internal static int GetBaseIndex(WallStructure wallStructure)
		{
			int result = 0;
			if (LTE(wallStructure.Geometry.DesignHt, 0.0) || wallStructure.WallRows.Count == 0)
			{
				result = 0;
			}
			else if (GTE(wallStructure.Geometry.DesignHt, wallStructure.Geometry.Ht - GetBlockHeight() / 2.0))
			{
				result = wallStructure.WallRows.Count - 1;
			}
			else
			{
				for (int i = 0; i < wallStructure.WallRows.Count; i++)
				{
					if (GTE(wallStructure.Geometry.Ht - (double)wallStructure.WallRows[i].Blocks[0].BlockOrigin.Y, wallStructure.Geometry.DesignHt))
					{
						result = i;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Moment arms of a row's centre of gravity after the wall is tilted about row counter:
		/// with x the centre's X plus the row's offset from that row, the horizontal arm is y *
		/// sin(Tilt) + x * cos(Tilt), and the vertical arm is what the distance from the pivot
		/// leaves over. Example: x 0.3, y 0.1 and Tilt 0 give (0.3, 0.1).
		/// </summary>
		public static Tuple<double, double> GetBlockCGDueToTilt(int i, int counter, WallStructure wallStructure)
		{
			Tuple<double, double> result = Tuple.Create<double, double>(0.0, 0.0);
			if (wallStructure.WallRows[i].Blocks[0].DesignedByUnitMass)
			{
				// A unit-mass row with no concrete centre yet gets the middle of its depth and
				// height, stored on the row.
				if (wallStructure.WallRows[i].Concrete_CG.X == 0f)
				{
					wallStructure.WallRows[i].Concrete_CG = new PointF((float)wallStructure.WallRows[i].Depth_M / 2f, (float)wallStructure.WallRows[i].Height_M / 2f);
				}
				double tilt = wallStructure.Geometry.Tilt;
				double offsetX = wallStructure.WallRows[i].BlockOrigin.X - wallStructure.WallRows[counter].BlockOrigin.X;
				double radius = Math.Sqrt(Math.Pow(wallStructure.WallRows[i].Concrete_CG.X + offsetX, 2.0) + Math.Pow((double)wallStructure.WallRows[i].Concrete_CG.Y, 2.0));
				double horizontal = wallStructure.WallRows[i].Concrete_CG.Y * Math.Sin(tilt) + (wallStructure.WallRows[i].Concrete_CG.X + offsetX) * Math.Cos(tilt);
				double vertical = Math.Sqrt(Math.Pow(radius, 2.0) - Math.Pow(horizontal, 2.0));
				result = Tuple.Create<double, double>(horizontal, vertical);
			}
			else
			{
				double tilt = wallStructure.Geometry.Tilt;
				double offsetX = wallStructure.WallRows[i].BlockOrigin.X - wallStructure.WallRows[counter].BlockOrigin.X;
				double centerOfGravity_M = wallStructure.WallRows[i].CenterOfGravity_M;
				double halfHeight = wallStructure.WallRows[i].Height_M / 2.0;
				double radius = Math.Sqrt(Math.Pow(centerOfGravity_M + offsetX, 2.0) + Math.Pow(halfHeight, 2.0));
				double horizontal = halfHeight * Math.Sin(tilt) + (centerOfGravity_M + offsetX) * Math.Cos(tilt);
				double vertical = Math.Sqrt(Math.Pow(radius, 2.0) - Math.Pow(horizontal, 2.0));
				result = Tuple.Create<double, double>(horizontal, vertical);
			}
			return result;
		}

		/// <summary>
		/// Same rotation for the row's granular fill centre, Granular_CG.
		/// </summary>
		public static Tuple<double, double> GetSoilCGDueToTilt(int i, int counter, WallStructure wallStructure)
		{
			double tilt = wallStructure.Geometry.Tilt;
			double offsetX = wallStructure.WallRows[i].BlockOrigin.X - wallStructure.WallRows[counter].BlockOrigin.X;
			double radius = Math.Sqrt(Math.Pow(wallStructure.WallRows[i].Granular_CG.X + offsetX, 2.0) + Math.Pow((double)wallStructure.WallRows[i].Granular_CG.Y, 2.0));
			double horizontal = wallStructure.WallRows[i].Granular_CG.Y * Math.Sin(tilt) + (wallStructure.WallRows[i].Granular_CG.X + offsetX) * Math.Cos(tilt);
			double vertical = Math.Sqrt(Math.Pow(radius, 2.0) - Math.Pow(horizontal, 2.0));
			return Tuple.Create<double, double>(horizontal, vertical);
		}

		/// <summary>
		/// Same rotation for row i's soil block, read from SoilBlocksLvlpad when GetCalcLevelingPad
		/// holds, where the offset is added and LpThickness is added to the vertical arm, and from
		/// SoilBlocks otherwise; the list must hold a block at index i.
		/// </summary>
		public static Tuple<double, double> GetSoilWedgeCGDueToTilt(int i, int counter, WallStructure wallStructure)
		{
			double tilt = wallStructure.Geometry.Tilt;
			double offsetX = wallStructure.WallRows[i].BlockOrigin.X - wallStructure.WallRows[counter].BlockOrigin.X;
			double horizontal;
			double vertical;
			if (GetCalcLevelingPad(wallStructure))
			{
				double radius = Math.Sqrt(Math.Pow(wallStructure.SoilBlocksLvlpad[i].Centroid.X + offsetX, 2.0) + Math.Pow((double)wallStructure.SoilBlocksLvlpad[i].Centroid.Y, 2.0));
				horizontal = (double)wallStructure.SoilBlocksLvlpad[i].Centroid.Y * Math.Sin(tilt) + (wallStructure.SoilBlocksLvlpad[i].Centroid.X + offsetX) * Math.Cos(tilt);
				vertical = Math.Sqrt(Math.Pow(radius, 2.0) - Math.Pow(horizontal, 2.0));
				vertical += wallStructure.Geometry.LpThickness;
			}
			else
			{
				// Without a pad, the centroid already holds the row's offset (AddSoilBlocks), so
				// neither the radius nor the horizontal arm adds offsetX.
				double radius = Math.Sqrt(Math.Pow(wallStructure.SoilBlocks[i].Centroid.X, 2.0) + Math.Pow((double)wallStructure.SoilBlocks[i].Centroid.Y, 2.0));
				horizontal = (double)wallStructure.SoilBlocks[i].Centroid.Y * Math.Sin(tilt) + (double)wallStructure.SoilBlocks[i].Centroid.X * Math.Cos(tilt);
				vertical = Math.Sqrt(Math.Pow(radius, 2.0) - Math.Pow(horizontal, 2.0));
			}
			return Tuple.Create<double, double>(horizontal, vertical);
		}

		/// <summary>
		/// Two upper-case prefix tests on the current vendor name.
		/// </summary>
		public static bool ReturnValueBaskets()
		{
			return CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS") || CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 15, "BASELOK GEOCELL");
		}

		public static bool ReturnValueGeoWeb()
		{
			return CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 5, "GW30V");
		}

		/// <summary>
		/// False when no blocks are loaded; otherwise true only for the seven listed stacked block
		/// IDs.
		/// </summary>
		public static bool StackBlockSystem()
		{
			if (GlobalVar.AllBlocksAvailable.Count == 0)
			{
				return false;
			}
			if (GlobalVar.VendorBlockID == TBlockID.EWP_Gravix)
			{
				return true;
			}
			if (GlobalVar.VendorBlockID == TBlockID.EWP_Optima)
			{
				return true;
			}
			if (GlobalVar.VendorBlockID == TBlockID.MS_Stacked)
			{
				return true;
			}
			if (GlobalVar.VendorBlockID == TBlockID.VB_Stacked)
			{
				return true;
			}
			if (GlobalVar.VendorBlockID == TBlockID.SRW_Stacked)
			{
				return true;
			}
			if (GlobalVar.VendorBlockID == TBlockID.PRIROLIO_Stacked)
			{
				return true;
			}
			if (GlobalVar.VendorBlockID == TBlockID.VELNONOR_Stacked)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// First row whose origin lies at least depth below Ht, or 0 when none does.
		/// </summary>
		internal static int GetBaseIndexByDepth(WallStructure wallStructureRef, double depth)
		{
			int result = 0;
			for (int i = 0; i < wallStructureRef.WallRows.Count; i++)
			{
				if (GTE(wallStructureRef.Geometry.Ht - (double)wallStructureRef.WallRows[i].Blocks[0].BlockOrigin.Y, depth))
				{
					result = i;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns 0 when lenX is positive and 1 for zero or negative values.
		/// </summary>
		public static int GetLoadFactor(double lenX)
		{
			int applied = 1;
			int notApplied = 0;
			if (lenX > 0.0)
			{
				return notApplied;
			}
			return applied;
		}

		/// <summary>
		/// Maps indices 0 to 5 to soil names; any other index gives the name for 1.
		/// </summary>
		public string GetSoilName(int idx)
		{
			string result;
			switch (idx)
			{
				case 0:
					result = "Clay";
					break;
				case 1:
					result = "Silt-SandyClay";
					break;
				case 2:
					result = "Sand";
					break;
				case 3:
					result = "Select Fill";
					break;
				case 4:
					result = "Crushed Stone";
					break;
				case 5:
					result = "Leveling Pad";
					break;
				default:
					result = "Silt-SandyClay";
					break;
			}
			return result;
		}

		/// <summary>
		/// Returns the friction angle, intercept and coefficient for sliding on the leveling pad.
		/// The coefficient is 0.8 unless row 0 is an SRW unit, which takes a value banded by the
		/// pad soil's phi, and it becomes 1.0 when the last row's stone slope is used. Example: an
		/// SRW row and phi of 32° give 0.65.
		/// </summary>
		public static Tuple<double, double, double> GetLevelingPadInteractionCoefficient(Section section, WallStructure wallStructure)
		{
			double friction = 0.0;
			double intercept = 0.0;
			double coefficient = 0.8;
			double phi = wallStructure.LevelingPadSoil.Phi;
			if (wallStructure.WallRows[0].IsSRW)
			{
				if (phi >= Util.Radians(34.0))
				{
					coefficient = 0.7;
				}
				else if (phi >= Util.Radians(30.0) && phi < Util.Radians(34.0))
				{
					coefficient = 0.65;
				}
				else if (phi >= Util.Radians(28.0) && phi < Util.Radians(30.0))
				{
					coefficient = 0.6;
				}
				else if (phi < Util.Radians(28.0))
				{
					coefficient = 0.55;
				}
			}
			// No pad gives the pad soil's phi with zero intercept; a pad under a single row leaves
			// friction and intercept at 0.
			if (wallStructure.LevelingPad == LevelingPdTypes.lpNone)
			{
				friction = wallStructure.LevelingPadSoil.Phi;
				intercept = 0.0;
			}
			else if (wallStructure.WallRows.Count > 1)
			{
				// A zero StoneSlope on row 1 selects the pad soil's phi; otherwise the last row's
				// stone slope and intercept are used.
				if (wallStructure.WallRows[1].StoneSlope == 0.0)
				{
					friction = wallStructure.LevelingPadSoil.Phi;
					intercept = 0.0;
				}
				else
				{
					friction = wallStructure.WallRows[wallStructure.WallRows.Count - 1].StoneSlope;
					intercept = wallStructure.WallRows[wallStructure.WallRows.Count - 1].StoneIntercept_M;
					coefficient = 1.0;
				}
			}
			return new Tuple<double, double, double>(friction, intercept, coefficient);
		}

		/// <summary>
		/// Example: kmax 0.4 and dist 1.6 give 0.74 * 0.4 * 0.25^0.25 = 0.296 * 0.707 = 0.209.
		/// </summary>
		public static double CalcKhd(double kmax, double dist)
		{
			return 0.74 * kmax * Math.Pow(kmax / dist, 0.25);
		}

		/// <summary>
		/// Bottom row length when there is no reinforcement; otherwise the longer of the last two
		/// layers, or the last layer when there is only one.
		/// </summary>
		internal static double GetBaseLength(WallStructure wallStructureRef)
		{
			if (wallStructureRef.Reinforcing.Count == 0)
			{
				return wallStructureRef.WallRows[wallStructureRef.WallRows.Count - 1].Length;
			}
			double result;
			if (wallStructureRef.Reinforcing.Count > 1)
			{
				result = Math.Max(wallStructureRef.Reinforcing[wallStructureRef.Reinforcing.Count - 1].Lngth, wallStructureRef.Reinforcing[wallStructureRef.Reinforcing.Count - 2].Lngth);
			}
			else
			{
				result = wallStructureRef.Reinforcing[wallStructureRef.Reinforcing.Count - 1].Lngth;
			}
			return result;
		}

		/// <summary>
		/// Fills each ref slot with a Reinforcing built from the available grid of that type,
		/// carrying the geometry's Rc, and records its name on the section. A later grid of the
		/// same type replaces an earlier one, a grid flagged Intermediate also fills IntermGrid
		/// whatever its type, and slots with no matching grid keep what the caller passed in.
		/// </summary>
		internal static void InitializeGeogridLayers(Section section, ref Reinforcing PrimGrid, ref Reinforcing SecGrid, ref Reinforcing ThirdGrid, ref Reinforcing ForthGrid, ref Reinforcing FifthGrid, ref Reinforcing IntermGrid)
		{
			WallStructure wallStructure = section.WallStructure;
			foreach (Reinforcing item in GlobalVar.GridsAvailable)
			{
				switch (item.Reintype)
				{
				case TReinTypes.rfprimary:
					PrimGrid = new Reinforcing(item)
					{
						Rc = wallStructure.Geometry.Rc
					};
					section.PrimaryGrid = item.Name;
					break;
				case TReinTypes.rfsecondary:
					SecGrid = new Reinforcing(item)
					{
						Rc = wallStructure.Geometry.Rc
					};
					section.SecondaryGrid = item.Name;
					break;
				case TReinTypes.rfthird:
					ThirdGrid = new Reinforcing(item)
					{
						Rc = wallStructure.Geometry.Rc
					};
					section.ThirdGrid = item.Name;
					break;
				case TReinTypes.rfforth:
					ForthGrid = new Reinforcing(item)
					{
						Rc = wallStructure.Geometry.Rc
					};
					section.ForthGrid = item.Name;
					break;
				case TReinTypes.rffifth:
					FifthGrid = new Reinforcing(item)
					{
						Rc = wallStructure.Geometry.Rc
					};
					section.FifthGrid = item.Name;
					break;
				}
				if (item.Intermediate)
				{
					IntermGrid = new Reinforcing(item)
					{
						Rc = wallStructure.Geometry.Rc
					};
				}
			}
		}

		/// <summary>
		/// When no-fines blocks are on with a positive length, rewrites the unit as a solid block
		/// of that depth and returns true: concrete volume per unit length is height * depth, both
		/// centres sit at half depth with Y 0, and there is no granular fill. Example: height 0.6
		/// and length 1.2 give 0.72 with centres at 0.6. Otherwise the unit is untouched and false
		/// is returned.
		/// </summary>
		public static bool UseNoFinesBlock(WallBlocks wblk)
		{
			if (!GlobalVar.NoFines || GlobalVar.NoFinesLength <= 0.0)
			{
				return false;
			}
			wblk.Depth_M = GlobalVar.NoFinesLength;
			double unitLength = 1.0;
			double height = wblk.Height_M;
			double depth = wblk.Depth_M;
			double volume = unitLength * height * depth;
			double halfDepth = depth / 2.0;
			wblk.Concrete_Vol = volume;
			wblk.Concrete_CG = new PointF((float)halfDepth, 0f);
			wblk.Granular_V = 0.0;
			wblk.Granular_CG = new PointF((float)(depth / 2.0), 0f);
			return true;
		}

		/// <summary>
		/// Maps a stored method name to the enum by exact, case-sensitive match; several alias keys
		/// map onto the same member, and an unknown name gives NCMA_09_3rd_Ed. The table is built
		/// anew on every call.
		/// </summary>
		public static TDesignMethod GetDesignMethod(string designMethod)
		{
			foreach (KeyValuePair<string, TDesignMethod> keyValuePair in new Dictionary<string, TDesignMethod>
			{
				{
					"NCMA_09_3rd_Ed",
					TDesignMethod.NCMA_09_3rd_Ed
				},
				{
					"AASHTO_2002",
					TDesignMethod.AASHTO_17th_Ed
				},
				{
					"AASHTO_LRFD_2012",
					TDesignMethod.LRFD_6th_Ed
				},
				{
					"AASHTO_LRFD_2014",
					TDesignMethod.LRFD_7th_Ed
				},
				{
					"AASHTO_LRFD_2020",
					TDesignMethod.LRFD_9th_Ed_App_B
				},
				{
					"AASHTO_LRFD_2024",
					TDesignMethod.LRFD_10th_Ed_App_B
				},
				{
					"CAN_CSA_S6",
					TDesignMethod.CAN_CSA_S6_6th_Ed
				},
				{
					"AASHTO_17th_Ed",
					TDesignMethod.AASHTO_17th_Ed
				},
				{
					"LRFD_6th_Ed",
					TDesignMethod.LRFD_6th_Ed
				},
				{
					"LRFD_7th_Ed",
					TDesignMethod.LRFD_7th_Ed
				},
				{
					"LRFD_9th_Ed",
					TDesignMethod.LRFD_9th_Ed
				},
				{
					"LRFD_9th_Ed_App_B",
					TDesignMethod.LRFD_9th_Ed_App_B
				},
				{
					"LRFD_10th_Ed",
					TDesignMethod.LRFD_10th_Ed
				},
				{
					"LRFD_10th_Ed_App_B",
					TDesignMethod.LRFD_10th_Ed_App_B
				},
				{
					"CAN_CSA_S6_6th_Ed",
					TDesignMethod.CAN_CSA_S6_6th_Ed
				}
			})
			{
				if (keyValuePair.Key == designMethod)
				{
					return keyValuePair.Value;
				}
			}
			return TDesignMethod.NCMA_09_3rd_Ed;
		}

		private static readonly System.Text.RegularExpressions.Regex sWhitespace = new System.Text.RegularExpressions.Regex("\\s+");

		/// <summary>
		/// Holds one live load for GetLoadCase, where only Load is read.
		/// </summary>
		private struct Loads
		{
			public string Name;
			public double Load;
			public double Offset;
			public double Width;

			public Loads(string name, double load, double offset, double width)
			{
				Name = name;
				Load = load;
				Offset = offset;
				Width = width;
			}
		}

		private delegate Tuple<double, double> dAppliedBearing(double x, double y);
	}
}
