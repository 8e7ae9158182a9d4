namespace AnalysisLibrary
{
    /// <summary>
    /// Gravity AASHTO LRFD 9th Edition Appendix B design class:
    /// </summary>
    public class Gravity_LRFD_9th_Ed_App_B : Gravity_LRFD_7th_Ed
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="section"></param>
        public Gravity_LRFD_9th_Ed_App_B(Section section) : base(section)
        {
            // Set design method to this method
            Section.DesignMethod = TDesignMethod.LRFD_9th_Ed_App_B;
        }
    }
}
