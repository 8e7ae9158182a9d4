/*
 * Reuses the 9th-edition Appendix B design logic unchanged; its constructor marks the section's
 * design method as 10th-edition Appendix B once the base constructor has run.
 */
namespace AnalysisLibrary
{
    public class ReinDesignAASHTO_LRFD_10th_Ed_App_B : ReinDesignAASHTO_LRFD_9th_Ed_App_B
    {
        public ReinDesignAASHTO_LRFD_10th_Ed_App_B(Section section) : base(section)
        {
            section.DesignMethod = TDesignMethod.LRFD_10th_Ed_App_B;
        }
    }
}
