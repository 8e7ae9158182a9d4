/*
 * A gravity design type that only passes its section to the LRFD 6th edition base.
 */
namespace AnalysisLibrary.DESIGN.GRAVITY_DESIGN.AASHTO_AWS
{
    internal class GravityAASHTO_LRFD_6th_Ed_Gravix : Gravity_LRFD_6th_Ed
    {
        public GravityAASHTO_LRFD_6th_Ed_Gravix(Section section) : base(section)
        {
        }
    }
}
