/*
 * Abstract base for a wall design. It holds the Section being designed and that section's
 * WallStructure, and leaves geometry, earth forces, calculation and layout to subclasses.
 */
using System.Collections.Generic;

namespace AnalysisLibrary
{
	public abstract class Design
	{
		public WallStructure WallStructure;
		public Section Section;

		public abstract void CalcGeometry(double vht);
		public abstract bool Calculate(TCalcMode calcMode);
		public abstract void CalcEarthForces(WallStructure wallStructure);

		public abstract bool Calculate(TCalcMode calcMode, List<Reinforcing> reinforcing);


		public abstract void Layout(TCalcMode calc);

		/// <summary>
		/// Sets the section's design method to none when a section is present.
		/// </summary>
		protected Design()
		{
			if (Section != null)
				Section.DesignMethod = TDesignMethod.None;
		}

		protected Design(Section section)
		{
			this.Section = section;
			// Section must be non-null here, and WallStructure is read from it so both fields
			// describe the same wall.
			WallStructure = section.WallStructure;
		}

		public virtual string DesignName { get; set; }

		public void RunTrialWedge(WallStructure wallStructure, double designHt){

		}
	}
}
