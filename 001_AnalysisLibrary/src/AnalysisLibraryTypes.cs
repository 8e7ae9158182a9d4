/*
 * Enumerations naming US and SI drawing units and three database storage kinds.
 */
namespace AnalysisLibrary
{
    public enum TDrawingUnitsUS { Inches, Feet }
    public enum TDrawingUnitsSI { Millimeter, Meter }

    public enum TDataBaseType {SQLServer, MSAccess, DataFile}
}
