/*
 * Defines the system's Boolean value, an immutable Value wrapping a bool, and a TypeConverter that
 * turns text into it and back. Parsing goes through System.Convert.ToBoolean, and the IConvertible
 * members forward to System.Convert on the wrapped bool. Equality, hashing and ordering all use
 * that bool, with false ordered before true. ToString ignores any format and returns "True" or
 * "False".
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace CyveDex.Values {
	/// <summary>
	/// Converts boolean values to and from strings.
	///</summary>
	public class BooleanTypeConverter : TypeConverter
	{
		
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Any string becomes a new Boolean, so text that does not parse throws from the
			// Boolean(string) constructor; non-string input gives null.
			string s = value as string;
			if(s != null) 
				return new Boolean(s);
			return null;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// With no culture the current culture is assumed, as TypeConverter does.
			if(culture == null)
				culture = CultureInfo.CurrentCulture;
			if(destinationType == typeof(string))
			{
				Boolean b = value as Boolean;
				// A value that is not a Boolean, including null, is shown as the text "null"; any
				// destination other than string gets the text "Type Mismatch".
				if(b == null)
					return "null";
				return b.ToString(culture.NumberFormat);
			}
			return "Type Mismatch";
		}
	}
	
	/// <summary>
	/// This class represents a boolean value in the system. 
	/// It is serializable and implements IConvertible and IFormattable.
	/// </summary>
	[CLSCompliant (false), Serializable ()]
    [TypeConverter(typeof(BooleanTypeConverter))]
	[ImmutableObject (true)]
	[Reference (ProjectNumber="P9790", ProjectName="CyveDex")]
	[ChangeRecord("1.0", "01 01 2003", "J. Carter", "Original version")]
	[Copyright ("Copyright 2003 CyveDex Ltd.")]
	
	public class Boolean : Value, IConvertible, IFormattable
	{
		bool val;
	
		#region Constructors
		
		public Boolean(bool value) {
			
			this.val = value;
			
		}

		public Boolean(string value) {
			
			// Convert.ToBoolean accepts "True" or "False" in any case with surrounding spaces
			// trimmed, turns null into false and throws FormatException for anything else, such as
			// "yes".
			this.val = System.Convert.ToBoolean(value, NumberFormatInfo.CurrentInfo);
			
		}

		#endregion
		
		#region IConvertible methods
		
		/// <summary>
		/// Converts the underlying value to Boolean given format provider.
		/// </summary>
		public bool ToBoolean (IFormatProvider provider) {
			
			return System.Convert.ToBoolean(val, provider);
		}
		
		public byte ToByte (IFormatProvider provider) {
			
			return System.Convert.ToByte(val, provider);
		}
		
		/// <summary>
		/// System.Convert has no bool-to-char or bool-to-DateTime conversion, so this method and
		/// ToDateTime throw InvalidCastException.
		/// </summary>
		public char ToChar (IFormatProvider provider) {
			
			return System.Convert.ToChar(val, provider);
		}
		
		public System.DateTime ToDateTime (IFormatProvider provider) {
			
			return System.Convert.ToDateTime(val, provider);
		}
		
		public decimal ToDecimal (IFormatProvider provider) {
			
			return System.Convert.ToDecimal(val, provider);
		}
		
		public double ToDouble (IFormatProvider provider) {
			
			return System.Convert.ToDouble(val, provider);
		}
		
		public short ToInt16 (IFormatProvider provider) {
			
			return System.Convert.ToInt16(val, provider);
		}

		public int ToInt32 (IFormatProvider provider) {
			
			return System.Convert.ToInt32(val, provider);
		}
		
		public long ToInt64 (IFormatProvider provider) {
			
			return System.Convert.ToInt64(val, provider);
		}
		
		public sbyte ToSByte (IFormatProvider provider) {
			
			return System.Convert.ToSByte(val, provider);
		}
		
		public float ToSingle (IFormatProvider provider) {
			
			return System.Convert.ToSingle(val, provider);
		}
		
		public string ToString (IFormatProvider provider) {
			
			return System.Convert.ToString(val, provider);
		}
		
		public ushort ToUInt16 (IFormatProvider provider) {
			
			return System.Convert.ToUInt16(val, provider);
		}
		
		public uint ToUInt32 (IFormatProvider provider) {
			
			return System.Convert.ToUInt32(val, provider);
		}
		
		public ulong ToUInt64 (IFormatProvider provider) {
			
			return System.Convert.ToUInt64(val, provider);
		}

		#endregion
		
	
		public object ToType (Type conversionType, IFormatProvider provider) {
			
			return System.Convert.ChangeType(val, conversionType, provider);
		}
		
		public TypeCode GetTypeCode () {
			
			return System.Convert.GetTypeCode(val);
		}
		
		public override double ToDouble() {
			
			// True maps to 1 and false to 0.
			return val ? 1 : 0;
		}

		public override string ToString() {
		
			if (!val)
				return "False";
			return "True";
		}

		public override string ToString(string format, IFormatProvider formatProvider) {

			return ToString();
		}
		
		public bool ToBoolean() {

			return val;
		}
		

		/// <summary>
		/// Overloaded == operator.
		/// </summary>
		public static bool operator == (Boolean value1, Boolean value2) {
			
			// The reference check covers the same instance and two nulls; after it, a single null
			// makes the values unequal.
			if ((object)value1 == (object)value2)
				return true;
			if (((object)value1 == null) || ((object)value2 == null))
				return false;
			return value1.val == value2.val;
		}

		/// <summary>
		/// Overloaded != operator.
		/// </summary>
		public static bool operator != (Boolean value1, Boolean value2) {
			
			if ((object)value1 == (object)value2)
				return false;
			if (((object)value1 == null) || ((object)value2 == null))
				return true;
			return value1.val != value2.val;
		}
				
		/// <summary>
		/// A Boolean argument is compared by its bool; any other Value goes to the == comparison
		/// with a Value, and anything that is not a Value is unequal.
		/// </summary>
		public override bool Equals(object obj) {
			
			Boolean i = obj as Boolean;
			if ((object)i != null)
				return i == this;
			Value v = obj as Value;
			return (object)v != null && this == v;
		}

		/// <summary>
		/// Equal bools give equal hashes, keeping GetHashCode consistent with ==.
		/// </summary>
		public override int GetHashCode() {

			return val.GetHashCode();
		}
		
		/// <summary>
		/// A null or non-Boolean argument returns 1, placing this value after it; otherwise false
		/// against true gives -1, true against false gives 1 and equal values give 0.
		/// </summary>
		public override int CompareTo(object obj) {
			
			Boolean b = obj as Boolean;
			if (b == null)
				return 1;
			return val.CompareTo(b.val);
		}
	}
}
