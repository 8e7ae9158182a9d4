/*
 * Gravity design whose Section constructor sets the design method to NCMA_09_3rd_Ed.
 * Initialization defers to GravityDesign unchanged.
 */
using AnalysisLibrary;
using AnalysisLibrary.Routines;
using static AnalysisLibrary.Routines.Routines;

namespace AnalysisLibrary
{
    public class GravityNCMA97 : GravityDesign
    {
        public GravityNCMA97() { }

        public GravityNCMA97(Section section) : base(section)
        {
            section.DesignMethod = TDesignMethod.NCMA_09_3rd_Ed;
        }

        public override void CalcInitialize(Section section, WallStructure wallStructure)
        {
            base.CalcInitialize(section, wallStructure);
        }
    }
}
