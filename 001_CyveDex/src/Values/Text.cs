using System;
using System.ComponentModel;
using System.Globalization;

namespace CyveDex.Values {
	/// <summary>
	/// Text value.
	/// </summary>
	[Serializable]
	[ChangeRecord("1.0", "01 01 2003", "A. Developer", "Original version")]
	[Reference(ProjectNumber="P9790", ProjectName="CyveDex")]
	[ImmutableObject(true)]
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	[TypeConverter(typeof(TextTypeConverter))]
	public class Text : Value, IConvertible, IFormattable {
		
		private string val;
		
		/// <summary>
		/// Creates an instance of a Text value.
		/// </summary>
		public Text(string newVal) {
			val = newVal;
		}

		#region IConvertible Members
		
		/// <summary>
		/// Converts the value,
		/// </summary>
		/// <param name="provider">Format provider.</param>
		/// <returns>Returns the value as a boolean.</returns>
		public bool ToBoolean(IFormatProvider provider) {
			try {
				// A NotConnected value reads as false instead of throwing.
				if(CyveDex.Values.Values.NotConnected.Equals(val)) {
					return false;
				}
				return System.Convert.ToBoolean(val, provider);
			} catch(FormatException) {
				// Text that is not a boolean also reads as false; other conversions let their
				// exceptions through.
				return false;
			}
		}

		/// <summary>
		/// Converts the value,
		/// </summary>
		/// <param name="provider">Format provider.</param>
		/// <returns>Returns the value as a byte.</returns>
		public byte ToByte(IFormatProvider provider) {
			return System.Convert.ToByte(val, provider);
		}
		
		/// <summary>
		/// Converts the value,
		/// </summary>
		/// <param name="provider">Format provider.</param>
		/// <returns>Returns the value as a char.</returns>
		public char ToChar(IFormatProvider provider) {
			return System.Convert.ToChar(val, provider);
		}
		
		/// <summary>
		/// Converts the value,
		/// </summary>
		/// <param name="provider">Format provider.</param>
		/// <returns>Returns the value as a DateTime.</returns>
		public System.DateTime ToDateTime(IFormatProvider provider) {
			return System.Convert.ToDateTime(val, provider);
		}
		
		/// <summary>
		/// Converts the value,
		/// </summary>
		/// <param name="provider">Format provider.</param>
		/// <returns>Returns the value as a decimal.</returns>
		public decimal ToDecimal(IFormatProvider provider) {
			return System.Convert.ToDecimal(val, provider);
		}
		
		/// <summary>
		/// Converts the value,
		/// </summary>
		/// <param name="provider">Format provider.</param>
		/// <returns>Returns the value as a double.</returns>
		public double ToDouble(IFormatProvider provider) {
			double result;

			// The text is parsed with the provider's number format. Text that does not parse
			// gives NaN.
			if(double.TryParse(val, NumberStyles.Float | NumberStyles.AllowThousands, provider, out result)) {
				return result;
			}

			return double.NaN;
		}
		
		/// <summary>
		/// Converts the value,
		/// </summary>
		/// <param name="provider">Format provider.</param>
		/// <returns>Returns the value as a short.</returns>
		public short ToInt16(IFormatProvider provider) {
			return System.Convert.ToInt16(val, provider);
		}
		
		/// <summary>
		/// Converts the value,
		/// </summary>
		/// <param name="provider">Format provider.</param>
		/// <returns>Returns the value as a int.</returns>
		public int ToInt32(IFormatProvider provider) {
			return System.Convert.ToInt32(val, provider);
		}
		
		/// <summary>
		/// Converts the value,
		/// </summary>
		/// <param name="provider">Format provider.</param>
		/// <returns>Returns the value as a long.</returns>
		public long ToInt64(IFormatProvider provider) {
			return System.Convert.ToInt64(val, provider);
		}
		
		/// <summary>
		/// Converts the value,
		/// </summary>
		/// <param name="provider">Format provider.</param>
		/// <returns>Returns the value as a sbyte.</returns>
		public sbyte ToSByte(IFormatProvider provider) {
			return System.Convert.ToSByte(val, provider);
		}
		
		/// <summary>
		/// Converts the value,
		/// </summary>
		/// <param name="provider">Format provider.</param>
		/// <returns>Returns the value as a float.</returns>
		public float ToSingle(IFormatProvider provider) {
			return System.Convert.ToSingle(val, provider);
		}
		
		/// <summary>
		/// Returns the value as a string.
		/// </summary>
		/// <param name="provider">Format provider.</param>
		/// <returns>Returns the value as a string.</returns>
		public string ToString(IFormatProvider provider) {
			return System.Convert.ToString(val, provider);
		}
		
		/// <summary>
		/// Converts the value,
		/// </summary>
		/// <param name="provider">Format provider.</param>
		/// <returns>Returns the value as a ushort.</returns>
		public ushort ToUInt16(IFormatProvider provider) {
			return System.Convert.ToUInt16(val, provider);
		}
		
		/// <summary>
		/// Converts the value,
		/// </summary>
		/// <param name="provider">Format provider.</param>
		/// <returns>Returns the value as a uint.</returns>
		public uint ToUInt32(IFormatProvider provider) {
			return System.Convert.ToUInt32(val, provider);
		}
		
		/// <summary>
		/// Converts the value,
		/// </summary>
		/// <param name="provider">Format provider.</param>
		/// <returns>Returns the value as a ulong.</returns>
		public ulong ToUInt64(IFormatProvider provider) {
			return System.Convert.ToUInt64(val, provider);
		}
		
		/// <summary>
		/// Converts the value,
		/// </summary>
		/// <param name="conversionType">The type to convert to.</param>
		/// <param name="provider">Format provider.</param>
		/// <returns>Returns the value as a specified type.</returns>
		public object ToType(Type conversionType, IFormatProvider provider) {
			return System.Convert.ChangeType(val, conversionType, provider);
		}
		
		/// <summary>
		/// Returns the type code.
		/// </summary>
		/// <returns>Returns the type code.</returns>
		public TypeCode GetTypeCode() {
			return System.Convert.GetTypeCode(val);
		}

		#endregion

		#region Value members

		/// <summary>
		/// Converts the value into a double.
		/// </summary>
		/// <returns>The value as a double.</returns>

		public override double ToDouble() {
			double result;

			// NumberStyles.Any accepts thousands separators, currency symbols and parentheses in
			// current-culture text; failure gives NaN, so threshold checks treat such text as
			// normal.
			if(double.TryParse(val, NumberStyles.Any, NumberFormatInfo.CurrentInfo, out result)) {
				return result;
			}

			return double.NaN;
		}

		/// <summary>
		/// Returns the value as a string.
		/// </summary>
		/// <returns>Returns the value as a string.</returns>
		public override string ToString() {
			return val.ToString();
		}

		/// <summary>
		/// Formats the value as a string.
		/// </summary>
		/// <param name="format">Format specification.</param>
		/// <param name="formatProvider">Format provider.</param>
		/// <returns>Formatted string.</returns>
		public override string ToString(string format, IFormatProvider formatProvider) {
			// The format string is ignored; only the provider is applied.
			return val.ToString(formatProvider);
		}

		/// <summary>
		/// Compares this value to another object.
		/// </summary>
		/// <param name="obj">Object to compare to.</param>
		/// <returns>Returns an integer &lt; 0, 0, or &gt; 0 to signify if the object is instance of, 
		/// equal to or not instance but greater than.</returns>
		public override int CompareTo(object obj) {
			Text comparisonValue = obj as Text;

			if(comparisonValue == null) {
				// Any non-Text, including null, sorts before this value.
				return 1;
			}
			
			// String CompareTo is culture-sensitive, not ordinal.
			return val.CompareTo(comparisonValue.val);
		}

		/// <summary>
		/// Tests whether two values are equal.
		/// </summary>
		/// <param name="value1">First value to test.</param>
		/// <param name="value2">Second value to test.</param>
		/// <returns>True if equal, false otherwise.</returns>
		public static bool operator==(Text value1, Text value2) {
			// Reference checks come first so that null operands are handled before the fields are
			// read.
			if((object) value1 == (object) value2) {
				return true;
			}

			if((object) value1 == null || (object) value2 == null) {
				return false;
			}

			return(value1.val == value2.val);
		}

		/// <summary>
		/// Compares two values to test inequality.
		/// </summary>
		/// <param name="value1">First value to test.</param>
		/// <param name="value2">Second value to test.</param>
		/// <returns>Returns true if not equal, false if equal.</returns>
		public static bool operator!=(Text value1, Text value2) {
			if((object) value1 == (object) value2) {
				return false;
			}

			if((object) value1 == null || (object) value2 == null) {
				return true;
			}

			return (value1.val != value2.val);
		}
	
		/// <summary>
		/// Compares this value to another.
		/// </summary>
		/// <param name="obj">Object to compare to.</param>
		/// <returns>Returns true for equality, false for inequality.</returns>
		public override bool Equals(object obj) {
			Text comparison = obj as Text;

			if(comparison != null) {
				// Equality also accepts a plain string with the same contents, so Text("a") equals
				// "a"; the hash code matches the string's for that reason.
				return comparison == this;
			}

			Value vComparison = obj as Value;

			if(vComparison != null) {
				return this == vComparison;
			}

			string sComparison = obj as string;

			if(sComparison != null) { 
				return(val == sComparison);
			}

			return false;
		}

		/// <summary>
		/// Returns a hashcode for the value.
		/// </summary>
		/// <returns>Hashcode.</returns>
		public override int GetHashCode() {
			return val.GetHashCode();
		}

		/// <summary>
		/// Adds two values together.
		/// </summary>
		/// <param name="value">Value to add.</param>
		/// <returns>Resultant value.</returns>
		public override Value Add(Value value) {
			if(value == null) {
				// Adding null returns this same instance.
				return this;
			}

			Text tValue = value as Text;

			if(tValue != null) {
				return new Text(val + tValue.val);
			}

			// Other value kinds are joined by their text form, e.g. "T" plus a value whose text is
			// "5" gives "T5".
			return new Text(val + value.ToString());
		}
		#endregion
	}

	/// <summary>
	/// Summary description for TextTypeConverter.
	/// </summary>
	public class TextTypeConverter : TypeConverter {

		/// <summary>
		/// Only plain strings can be converted into Text.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
			return (sourceType == typeof(string));
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			string str = value as string;

			if(str != null) {
				return new Text(str);
			}
			
			return null;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			Text tVal = value as Text;

			if(tVal != null && destinationType == typeof(string)) {
				if(culture == null) {
					// With no culture the current culture is assumed, as TypeConverter does.
					culture = CultureInfo.CurrentCulture;
				}

				return tVal.ToString(culture);
			}

			// Any other pair of value and target type gives this fixed text instead of an
			// exception.
			return "Type Mismatch";
		}
	}
}
