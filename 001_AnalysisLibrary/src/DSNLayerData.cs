/*
 * Carries one layer's identifier, name, vertical bounds, face points and lines, horizontal extent,
 * water elevation and soil, set through either constructor or the settable properties.
 */
using System.Collections.Generic;

namespace AnalysisLibrary
{
    public class DSNLayerData
    {
        public int LayerID { get; set; }
        public string Name_ { get; set; }
        public double BottomPt { get; set; }
        public double TopPt { get; set; }
        public List<FacePts> FacePt { get; set; }
        public List<GlobalLine> FaceLine { get; set; }
        public Soils Soils { get; set; }
        public double MaxX { get; set; }
        public double MinX { get; set; }
        public double ElevWater { get; set; }

        /// <summary>
        /// Leaves TopPt, BottomPt, ElevWater, MaxX and MinX at zero and both lists null.
        /// </summary>
        public DSNLayerData(int vid, string vname, Soils vsoil)
        {
            LayerID = vid;
            Name_ = vname;
            this.Soils = new Soils(vsoil);
        }

        /// <summary>
        /// Takes vtop before vbottom, opposite to the property order.
        /// </summary>
        public DSNLayerData(int vid, string vname, double vtop, double vbottom, Soils vsoil, double water)
        {
            LayerID = vid;
            Name_ = vname;
            TopPt = vtop;
            BottomPt = vbottom;
            this.Soils = new Soils(vsoil);
            ElevWater = water;
        }
    }
}
