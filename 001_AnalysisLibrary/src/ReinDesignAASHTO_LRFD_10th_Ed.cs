/*
 * Reuses the 9th-edition design logic unchanged; its constructor marks the section's design method
 * as the 10th edition once the base constructor has run.
 */
namespace AnalysisLibrary
{
    public class ReinDesignAASHTO_LRFD_10th_Ed : ReinDesignAASHTO_LRFD_9th_Ed
    {
        public ReinDesignAASHTO_LRFD_10th_Ed(Section section) : base(section)
        {
            section.DesignMethod = TDesignMethod.LRFD_10th_Ed;
        }
    }
}
