/*
 * Reuses the 7th edition reinforced design unchanged and only tags the section with the 9th
 * edition Appendix B design method.
 */
using AnalysisLibrary.Routines;

namespace AnalysisLibrary
{
    public class ReinDesignAASHTO_LRFD_9th_Ed_App_B : ReinDesignAASHTO_LRFD_7th_Ed
    {
        public ReinDesignAASHTO_LRFD_9th_Ed_App_B(Section section) : base(section)
        {
            section.DesignMethod = TDesignMethod.LRFD_9th_Ed_App_B;
        }
    }
}
