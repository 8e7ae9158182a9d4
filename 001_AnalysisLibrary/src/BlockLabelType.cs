/*
 * Declares one block label enumeration whose members carry explicit values 0 through 17, so the
 * integer stored or cast for each name stays fixed even if the lines are reordered.
 */
namespace AnalysisLibrary
{
    public enum BlockLabelType
    {
        Normal = 0,
        Special = 1,
        LeftEndCap = 2,
        RightEndCap = 3,
        Rotated1 = 4,
        Rotated2 = 5,
        LeftEndCapRotated = 6,
        RightEndCapRotated = 7,
        InsideCornerLeft = 8,
        InsideCornerRight = 9,
        InsideCornerLeftSB = 10,
        InsideCornerRightSB = 11,
        OutsideCornerLeft = 12,
        OutsideCornerRight = 13,
        LeftEndCapUpper = 14,
        RightEndCapUpper = 15,
        LeftCorner = 16,
        RightCorner = 17
    }
}
