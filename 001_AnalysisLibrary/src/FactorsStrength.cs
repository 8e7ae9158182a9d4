/*
 * Holds one report row of load factors already formatted as text.
 */
namespace AnalysisLibrary
{
  public class FactorsStrength
  {
    public string LoadCase { get; set; }
    public string StrMax { get; set; }
    public string StrMin { get; set; }
    public string ExtremeMax { get; set; }
    public string ExtremeMin { get; set; }
    public string Service { get; set; }

    public FactorsStrength()
    {
    }
    /// <summary>
    /// "F2" rounds to two places in the current culture, so 1.25f gives "1.25" and 0.9f gives
    /// "0.90". The parameterless constructor leaves every string null.
    /// </summary>
    public FactorsStrength(string label, float strMax, float strMin, float extMax, float extMin, float service)
    {
      LoadCase = label;
      StrMax = strMax.ToString("F2");
      StrMin = strMin.ToString("F2");
      ExtremeMax = extMax.ToString("F2");
      ExtremeMin = extMin.ToString("F2");
      Service = service.ToString("F2");
    }
  }
}
