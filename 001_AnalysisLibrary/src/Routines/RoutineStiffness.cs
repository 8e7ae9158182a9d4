/*
 * Holds a private helper that sets Gr_Overturning to true on every row in a wall structure's
 * WallRows.
 */
namespace AnalysisLibrary.Routines
{
    public class RoutineStiffness : Routines
    {
        private static void ResetGravityOverturning(WallStructure wallStructure)
        {
            foreach (Row row in wallStructure.WallRows)
            {
                row.Gr_Overturning = true;
            }
        }
    }
}
