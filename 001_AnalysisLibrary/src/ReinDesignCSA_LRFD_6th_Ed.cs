/*
 * Runs the AASHTO 6th edition reinforced design under the CSA S6 method tag, with a newly built
 * internal earth pressure.
 */
namespace AnalysisLibrary
{
    public class ReinDesignCSA_LRFD_6th_Ed : ReinDesignAASHTO_LRFD_6th_Ed
    {
        public ReinDesignCSA_LRFD_6th_Ed(Section section) : base(section)
        {
            section.DesignMethod = TDesignMethod.CAN_CSA_S6_6th_Ed;
            WallStructure.InternalEP = new EarthPressure(section, section.WallStructure, false);
        }
    }
}
