using System;
using System.Globalization;

namespace CyveDex {

	/// <summary>
	/// Converts string types to double.
	/// </summary>
	public static class  Convert
	{
	
		/// <summary>
		/// Converts the string to a double.
		/// Returns double.NaN if unable to convert the string.
		/// </summary>
		/// <param name="str">The string to be converted.</param>
		public static double StringToDouble (string str) {
			
			// A null string gives NaN rather than an exception, so callers can treat NaN as the
			// single "no number" result.
			if (str == null)
				return double.NaN;
			try {
		
				// These four spellings are matched exactly, with case, before the culture-aware
				// parse runs. "Inf" or "INFINITY" are not matched here and go to the parse.
				if (str == "INF")
					return double.PositiveInfinity;
				else if (str == "-INF")
					return double.NegativeInfinity;
				else if (str == "infinity")
					return double.PositiveInfinity;
				else if (str == "-infinity")
					return double.NegativeInfinity;
				else
					return System.Convert.ToDouble(str, CultureInfo.CurrentCulture);

			}
			
			catch (System.FormatException) {
				return double.NaN;
			}
			catch (System.OverflowException) {
				// A number too large for a double is no number either.
				return double.NaN;
			}
			
			}
		
	}
}
