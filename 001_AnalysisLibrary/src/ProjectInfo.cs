using System.Collections.Generic;

namespace AnalysisLibrary
{
    /// <summary>
    /// Project header: the walls of the project, each with the elevation its reinforcing layers
    /// are aligned to.
    /// </summary>
    public class ProjectInfo
    {
        public List<WallData> WallData { get; set; } = new List<WallData>();

        public ProjectInfo()
        {
        }

        /// <summary>
        /// Builds the project header from saved project items; a null items argument leaves it empty.
        /// </summary>
        public ProjectInfo(cSaveItems items)
        {
            if (items == null)
                return;
            int count = items.GetValue("NumOfWallData", 0);
            for (int k = 0; k < count; k++)
                WallData.Add(new WallData(items.GetObjectItems("WallData_" + k.ToString())));
        }

        public void SaveObjectData(cSaveItems items)
        {
            if (items == null)
                return;
            items.AddValue("NumOfWallData", WallData.Count);
            for (int k = 0; k < WallData.Count; k++)
                WallData[k].SaveObjectData(items.AddObject("WallData_" + k.ToString()));
        }
    }

    /// <summary>
    /// One wall of the project: the reference elevation its reinforcing layers are aligned to.
    /// </summary>
    public class WallData
    {
        public double ReferenceElevation { get; set; }

        public WallData()
        {
        }

        public WallData(cSaveItems items)
        {
            if (items == null)
                return;
            ReferenceElevation = items.GetValue("ReferenceElevation", 0.0);
        }

        public void SaveObjectData(cSaveItems items)
        {
            items.AddValue("ReferenceElevation", ReferenceElevation);
        }
    }
}
