using System;
using System.ComponentModel;
using System.Globalization;

namespace CyveDex.Values {

	/// <summary>
	/// Converts date and time values to and from strings.
	///</summary>
	public class DateTimeTypeConverter : TypeConverter
	{
		
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string s = value as string;
			if(s != null) 
				return new DateTime(s);
			return null;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Unlike the Boolean converter, both a non-DateTime value and a non-string destination
			// yield the text "Type Mismatch"; the culture's DateTimeFormat reaches
			// ToString(IFormatProvider), giving the general date and time pattern.
			DateTime d = value as DateTime ;
			if(d != null && destinationType == typeof(string))
			{
				if(culture == null)
					culture = CultureInfo.CurrentCulture;
				return d.ToString(culture.DateTimeFormat);
			}
			return "Type Mismatch";
		}
	}

	[CLSCompliant (false), Serializable ()]
    [TypeConverter(typeof(DateTimeTypeConverter))]
	[ImmutableObject (true)]
	[Reference (ProjectNumber="P9790", ProjectName="CyveDex")]
	[ChangeRecord("1.0", "01 01 2003", "J. Carter", "Original version")]
	[Copyright ("Copyright 2003 CyveDex Ltd.")]
	
	public class DateTime : Value, IConvertible, IFormattable
	{
		System.DateTime val;

		#region Constructors

		public DateTime(System.DateTime value) {

			this.val = value;
			
		}

		public DateTime(string value) {
			
			// Text is parsed with the current culture's date format; null gives DateTime.MinValue
			// and text that is not a date throws FormatException.
			this.val = System.Convert.ToDateTime(value, System.Globalization.DateTimeFormatInfo.CurrentInfo);
			
		}

		#endregion
		
		#region IConvertible methods
		
		public bool ToBoolean (IFormatProvider provider) {
			
			return System.Convert.ToBoolean(val, provider);
		}
		
		public byte ToByte (IFormatProvider provider) {
			
			return System.Convert.ToByte(val, provider);
		}
		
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
			
			return val.Second;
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
		
		/// <summary>
		/// Convert value to double.
		/// Always returns a value wiether the conversion suceeds or not.
		/// </summary>
		public override double ToDouble() {
			
			// Only the seconds component counts: 14:05:37 gives 37, so the result always lies
			// between 0 and 59.
			return val.Second;
		}
		
		/// <summary>
		/// Convert value to text representation.
		/// Suitable for direct presentation to the user.
		/// </summary>
		public override string ToString() {
			
			return val.ToString(System.Globalization.DateTimeFormatInfo.CurrentInfo);
		}
		
		public override string ToString( string format, IFormatProvider formatProvider) {
			
			// A null or empty format falls back to the general "G" pattern.
			return val.ToString(format, formatProvider );
		}
		
		public override int CompareTo(object obj) {
			
			// A null or non-DateTime argument returns 1; otherwise an earlier time compares as
			// less than a later one.
			DateTime dt  = obj as DateTime;
			if (dt == null)
				return 1;
			return val.CompareTo (dt.val);
		}
		
		/// <summary>
		/// Overloaded == operator.
		/// </summary>
		public static bool operator == (DateTime value1, DateTime value2) {
			
			// The same instance or two nulls are equal; a single null is not.
			if ((object)value1 == (object)value2)
				return true;
			if (((object)value1 == null) || ((object)value2 == null))
				return false;
			return value1.val == value2.val;
		}

		/// <summary>
		/// Overloaded != operator.
		/// </summary>
		public static bool operator != (DateTime value1, DateTime value2) {
			
			if ((object)value1 == (object)value2)
				return false;
			if (((object)value1 == null) || ((object)value2 == null))
				return true;
			return value1.val != value2.val;
		}

		public override bool Equals(object obj) {
			
			DateTime i = obj as DateTime;
			if (i != null)
				return i == this;
			Value v = obj as Value;
			return v != null && this == v;
		}
		
		public override int GetHashCode() {

			return val.GetHashCode();
		}


		public override Value Add( Value value ) {
			
			// The TimeSpan value is converted to a System.TimeSpan and added, so ten o'clock plus
			// ninety minutes gives half past eleven; a result outside the System.DateTime range
			// throws ArgumentOutOfRangeException.
			if (value is TimeSpan) {
				TimeSpan ts = (TimeSpan)value;
				return new DateTime(val + ts.ToTimeSpan());
			}
			else {
				// Any other operand, including null, yields the shared TypeMismatch value rather
				// than an exception.
				return Values.TypeMismatch;
			}
		}
	}
}
