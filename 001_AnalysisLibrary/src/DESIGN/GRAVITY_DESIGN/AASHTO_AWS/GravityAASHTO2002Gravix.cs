/*
 * A gravity design type that adds nothing beyond its NCMA 97 base and constructor.
 */
namespace AnalysisLibrary.DESIGN.GRAVITY_DESIGN.AASHTO_AWS
{
    internal class GravityAASHTO2002Gravix : GravityNCMA97Gravix
    {
        public GravityAASHTO2002Gravix(Section section) : base(section)
        {
        }
    }
}
