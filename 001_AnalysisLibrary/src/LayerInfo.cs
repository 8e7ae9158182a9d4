using System.Collections.Generic;

namespace AnalysisLibrary
{
    /// <summary>
    /// Soil layer info
    /// </summary>
    public class LayerInfo
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="LayerInfo"/> class.
        /// </summary>
        /// <param name="soil"></param>
        /// <param name="soilzone"></param>
        public LayerInfo(Soils soil, string soilzone)     // captures the DataGridSoilZone value
        {
            // Sets the zone on the Soils object that was passed in. Any other holder of that
            // object sees the change.
            SoilLayer = soil;
            SoilLayer.SoilZone = soilzone;                  // saves the zone value in the object
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="LayerInfo"/> class.
        /// </summary>
        /// <param name="layer"></param>
        public LayerInfo(LayerInfo layer)
        {
            // Shares the same Soils reference rather than copying it. Lines is not copied and
            // stays null.
            ID = layer.ID;
            SoilLayer = layer.SoilLayer;
        }

        public int ID { get; set; }
        public Soils SoilLayer { get; set; }  
        public List<GlobalLine> Lines { get; set; }
    }
}
