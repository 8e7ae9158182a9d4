
/*
 * Abstract Design subtype with no members of its own, so concrete subclasses supply all other
 * behaviour.
 */
using System.Diagnostics;           // process information;
using System.Runtime;


namespace AnalysisLibrary.Routines
{
    /// <summary>
    ///  GravitySimplifyStiffness
    /// </summary>
    internal abstract class GravitySimplifiedStiffness : Design
    {
        #region Constructors

        /// <summary>
        /// Hands the section unchanged to the Design base constructor.
        /// </summary>
        public GravitySimplifiedStiffness(Section section) : base(section) { }

        #endregion
    }
}
