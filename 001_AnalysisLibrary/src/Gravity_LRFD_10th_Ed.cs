/*
 * Selects the LRFD 10th edition design method and keeps every 9th edition calculation unchanged.
 */
using AnalysisLibrary;

namespace AnalysisLibrary
{
    public class Gravity_LRFD_10th_Ed : Gravity_LRFD_9th_Ed
    {

        public Gravity_LRFD_10th_Ed(Section section) : base(section)
        {
            this.Section.DesignMethod = TDesignMethod.LRFD_10th_Ed;
        }
    }
}
