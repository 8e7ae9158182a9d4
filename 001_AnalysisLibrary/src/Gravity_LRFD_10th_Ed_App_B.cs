/*
 * Selects the LRFD 10th edition Appendix B design method and keeps all 9th edition Appendix B
 * calculations unchanged.
 */
using AnalysisLibrary;

namespace AnalysisLibrary
{
    public class Gravity_LRFD_10th_Ed_App_B : Gravity_LRFD_9th_Ed_App_B
    {

        public Gravity_LRFD_10th_Ed_App_B(Section section) : base(section)
        {
            this.Section.DesignMethod = TDesignMethod.LRFD_10th_Ed_App_B;
        }
    }
}
