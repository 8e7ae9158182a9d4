using System.Windows.Forms;
using AnalysisLibrary;
namespace SystemsLibrary {
    /// <summary>
    /// Returns a long, while the VELNONOR draw delegate returns bool, so handlers cannot be shared
    /// between the two.
    /// </summary>
    public delegate long DrawPRIROLIOStackedBlock(PointD point, double rotation, string bname, string lname, float lineweight, int hash);
}
