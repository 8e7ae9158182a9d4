using System;
using System.Globalization;

namespace AnalysisLibrary
{
	/// <summary>
	/// Parses a number written with either '.' or ',' as the decimal mark.
	/// </summary>
	public class ParserClass
	{
		private static NumberFormatInfo _ni;
        private static NumberFormatInfo _nu;

        public ParserClass()
        {
            // Sets a static field, so every instance shares the culture format captured by the
            // last construction. Calling CodeParser before any instance exists throws to the
            // caller.
            _ni = CultureInfo.CurrentCulture.NumberFormat;
        }

        public float CodeParser(string number)
        {
            CultureInfo ci = CultureInfo.CurrentCulture;
            // Null, empty or unparsable input throws to the caller, so no value is returned for it.
            float val;
            // Text that does not use the current culture's separator gets a cloned format with
            // '.' or ',' as the separator. For example, "2.5" under a ',' culture parses as
            // 2.5.
            if (number.Contains(_ni.NumberDecimalSeparator))
                val = float.Parse(number, _ni);
            else
            {
                _nu = (NumberFormatInfo)ci.NumberFormat.Clone();
                _nu.NumberDecimalSeparator = number.Contains(".") ? "." : ",";
                val = float.Parse(number, _nu);
            }
            return val;

        }

    }
}
