/*
 * Holds one named value with a type label as a plain record; the constructor sets all three
 * properties and any caller can change them.
 */
using System;
using System.Text.Json.Serialization;
using static System.Net.Mime.MediaTypeNames;

namespace AnalysisLibrary
{
  /// <summary>
  /// Saves a single item
  /// </summary>

  public class cSaveItem
  {
    #region "Declarations"
    public string Name { get; set; }
    public string Type { get; set; }
    /// <summary>
    /// Typed as object, so it accepts any value, null included, and a reader must cast it.
    /// </summary>
    public object Value { get; set; }
    #endregion

    #region "Constructors"
    public cSaveItem(string name, string type, object value)
    {
      Name = name;
      Type = type;
      Value = value;
    }
    #endregion
  }
}
