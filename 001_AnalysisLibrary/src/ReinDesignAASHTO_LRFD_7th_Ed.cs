/*
 * Reuses all 6th-edition layer design unchanged, only tagging the section as LRFD_7th_Ed.
 */
namespace AnalysisLibrary
{
    public class ReinDesignAASHTO_LRFD_7th_Ed : ReinDesignAASHTO_LRFD_6th_Ed
    {
        public ReinDesignAASHTO_LRFD_7th_Ed(Section section) : base(section)
        {
            section.DesignMethod = TDesignMethod.LRFD_7th_Ed;
        }
    }
}
