/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace AnalysisLibrary
{
    public class ImageConverter
    {
        public ImageConverter()
        { }
    }
}
