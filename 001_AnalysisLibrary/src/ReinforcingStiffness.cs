namespace AnalysisLibrary
{
    /// <summary>
    /// Additional information for reintype3 (tiered wall).
    /// </summary>
    public class ReinforcingStiffness : Reinforcing
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReinforcingStiffness"/> class.
        /// </summary>
        public ReinforcingStiffness() : base()
        {
        }
    }
}
