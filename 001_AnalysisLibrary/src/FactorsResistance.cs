/*
 * Holds one labelled row of resistance factors for reporting; values come from the constructors or
 * the public setters.
 */
namespace AnalysisLibrary
{
  // used to report results
  public class FactorsResistance
  {
    public string LoadCase { get; set; }                        // label
    public float ResStrength { get; set; }                       // Strength I
    public float ResExtreme { get; set; }                        // Extreme Event
    public float ResService { get; set; }                        // Service

    public FactorsResistance()
    {
    }
    public FactorsResistance(string label, float strI, float ext, float service)
    {
      LoadCase = label;
      ResStrength = strI;
      ResExtreme = ext;
      ResService = service;
    }

    /// <summary>
    /// Sets only the label and strength factor, so ResExtreme and ResService stay 0.
    /// </summary>
    public FactorsResistance(string label, float strI)
    {
      LoadCase = label;
      ResStrength = strI;
    }
  }
}
