using System;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Globalization;

namespace CyveDex.Values
{
	/// <summary>
	/// The standard type converter for the TimeSpan class.
	/// </summary>
	public class TimeSpanTypeConverter : TypeConverter
	{
		/// <summary>
		/// Tests whether the type converter can convert an object of the specified source
		/// type to the native type of the converter.
		/// </summary>
		/// <param name="context">A String Context that provides a type descriptor through which
		/// additional context can be provided.</param>
		/// <param name="sourceType">A Type that supplies the type to convert from.</param>
		/// <returns>true if the type converter can perform the conversion; otherwise, false</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(String);
		}

		/// <summary>
		/// Converts the given object to the type of this Converter.
		/// </summary>
		/// <param name="context">A String Context that provides a type descriptor throug which additional context can be provided.</param>
		/// <param name="culture">A CultureInfo object that specifies the culture to represent the font.</param>
		/// <param name="value">The Object to conevert.</param>
		/// <returns>An Object that represents the converted object.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			String s = value as String;

			if (s != null)
			{
				// Parsing follows System.TimeSpan rules, so "1.02:03:04" reads as a day and two
				// hours, three minutes and four seconds.
				return new TimeSpan(s);
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Converts the given object to the specified type.
		/// </summary>
		/// <param name="context">A String Context that provides a type descriptor throug which additional context can be provided.</param>
		/// <param name="culture">A CultureInfo object that specifies the culture to represent the font.</param>
		/// <param name="value">The Object to convert.</param>
		/// <param name="destinationType">The Type this conversion will result in.</param>
		/// <returns>An Object that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			CyveDex.Values.TimeSpan timeSpan = value as CyveDex.Values.TimeSpan;

		    if (timeSpan != null && destinationType == typeof(String))
		    {
				// With no culture the current culture is assumed, as TypeConverter does.
				if (culture == null)
				{
					culture = System.Globalization.CultureInfo.CurrentCulture;
				}

		        // The overload taking an IFormatProvider passes the span through Convert.ToString,
		        // so the culture is passed on but not used for any pattern.
		        return timeSpan.ToString(culture.DateTimeFormat);
		    }

		    return "Type Mismatch";
		}
	}

	/// <summary>
	/// Type class representing a time span.
	/// </summary>
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	[CLSCompliant(false)]
	[ImmutableObject(true)]
	[TypeConverter(typeof(TimeSpanTypeConverter))]
	[ChangeRecord("1.0", "01 01 2003", "A. Developer", "Original version")]
	[Reference(ProjectNumber="P9790", ProjectName="CyveDex")]
	[Serializable]
	public class TimeSpan : Value, IConvertible
	{
		/// <summary>
		/// The value.
		/// </summary>
		private System.TimeSpan val;

		/// <summary>
		/// Creates an instance with the given value.
		/// </summary>
		/// <param name="value">The time span.</param>
		public TimeSpan(System.TimeSpan value)
		{
			val = value;
		}

		/// <summary>
		/// Creates an instance with the given value.
		/// </summary>
		/// <param name="value">A string that can be converted via System.TimeSpan.Parse.</param>
		public TimeSpan(string value)
		{
			val = System.TimeSpan.Parse(value, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Convert the value of this instance to a Boolean value using the specified culture-specific formatting information.
		/// </summary>
		/// <param name="provider">An IFormatProvider interface implementation that supplies culture-specific formatting information.</param>
		/// <returns>A Boolean value equivalent to the value of this instance.</returns>
		public bool ToBoolean(IFormatProvider provider)
		{
			// System.TimeSpan is not IConvertible, so these Convert calls depend on how Convert
			// treats a non-convertible object.
			return System.Convert.ToBoolean(val, provider);
		}

		/// <summary>
		/// Convert the value of this instance to an 8-bit unsigned integer using the specified culture-specific formatting information.
		/// </summary>
		/// <param name="provider">An IFormatProvider interface implementation that supplies culture-specific formatting information.</param>
		/// <returns>An 8-bit unsigned integer equivalent to the value of this instance.</returns>
		public byte ToByte(IFormatProvider provider)
		{
			return System.Convert.ToByte(val, provider);
		}

		/// <summary>
		/// Convert the value of this instance to a Unicode character using the specified culture-specific formatting information.
		/// </summary>
		/// <param name="provider">An IFormatProvider interface implementation that supplies culture-specific formatting information.</param>
		/// <returns>A Unicode character equivalent to the value of this instance.</returns>
		public char ToChar(IFormatProvider provider)
		{
			return System.Convert.ToChar(val, provider);
		}

		/// <summary>
		/// Convert the value of this instance to a DateTime using the specified culture-specific formatting information.
		/// </summary>
		/// <param name="provider">An IFormatProvider interface implementation that supplies culture-specific formatting information.</param>
		/// <returns>A DateTime instance equivalent to the value of this instance.</returns>
		public System.DateTime ToDateTime(IFormatProvider provider)
		{
			return System.Convert.ToDateTime(val, provider);
		}

		/// <summary>
		/// Convert the value of this instance to a Decimal number using the specified culture-specific formatting information.
		/// </summary>
		/// <param name="provider">An IFormatProvider interface implementation that supplies culture-specific formatting information.</param>
		/// <returns>A Decimal number equivalent to the value of this instance.</returns>
		public decimal ToDecimal(IFormatProvider provider)
		{
			return System.Convert.ToDecimal(val, provider);
		}

		/// <summary>
		/// Convert the value of this instance to a double-precision floating-point number using the specified culture-specific formatting information.
		/// </summary>
		/// <param name="provider">An IFormatProvider interface implementation that supplies culture-specific formatting information.</param>
		/// <returns>A double-precision floating-point number equivalent to the value of this instance.</returns>
		public double ToDouble(IFormatProvider provider)
		{
			// Unlike the other conversions, this returns the length in seconds and ignores the
			// provider.
			return val.TotalSeconds;
		}

		/// <summary>
		/// Convert the value of this instance to a 16bit signed integer using the specified culture-specific formatting information.
		/// </summary>
		/// <param name="provider">An IFormatProvider interface implementation that supplies culture-specific formatting information.</param>
		/// <returns>A 16bit signed integer equivalent to the value of this instance</returns>
		public short ToInt16(IFormatProvider provider)
		{
			return System.Convert.ToInt16(val, provider);
		}

		/// <summary>
		/// Convert the value of this instance to a 32bit signed integer using the specified culture-specific formatting information.
		/// </summary>
		/// <param name="provider">An IFormatProvider interface implementation that supplies culture-specific formatting information.</param>
		/// <returns>A 32bit signed integer equivalent to the value of this instance</returns>
		public int ToInt32(IFormatProvider provider)
		{
			return System.Convert.ToInt32(val, provider);
		}

		/// <summary>
		/// Convert the value of this instance to a 64bit signed integer using the specified culture-specific formatting information.
		/// </summary>
		/// <param name="provider">An IFormatProvider interface implementation that supplies culture-specific formatting information.</param>
		/// <returns>A 64bit signed integer equivalent to the value of this instance</returns>
		public long ToInt64(IFormatProvider provider)
		{
			return System.Convert.ToInt64(val, provider);
		}

		/// <summary>
		/// Convert the value of this instance to an 8-bit signed integer using the specified culture-specific formatting information.
		/// </summary>
		/// <param name="provider">An IFormatProvider interface implementation that supplies culture-specific formatting information.</param>
		/// <returns>An 8-bit signed integer equivalent to the value of this instance.</returns>
		public sbyte ToSByte(IFormatProvider provider)
		{
			return System.Convert.ToSByte(val, provider);
		}

		/// <summary>
		/// Convert the value of this instance to a single-precision floating-point number using the specified culture-specific formatting information.
		/// </summary>
		/// <param name="provider">An IFormatProvider interface implementation that supplies culture-specific formatting information.</param>
		/// <returns>A sinle-precision floating-point number equivalent to the value of this instance.</returns>
		public float ToSingle(IFormatProvider provider)
		{
			return System.Convert.ToSingle(val, provider);
		}

		/// <summary>
		/// Convert the value of this instance to a platform string representation using the specified culture-specific formatting information.
		/// </summary>
		/// <param name="provider">An IFormatProvider interface implementation that supplies culture-specific formatting information.</param>
		/// <returns>A string representation of the value of this instance, as specified by provider.</returns>
		public string ToString(IFormatProvider provider)
		{
			return System.Convert.ToString(val, provider);
		}

		/// <summary>
		/// Convert the value of this instance to a 16bit unsigned integer using the specified culture-specific formatting information.
		/// </summary>
		/// <param name="provider">An IFormatProvider interface implementation that supplies culture-specific formatting information.</param>
		/// <returns>A 16bit unsigned integer equivalent to the value of this instance</returns>
		public ushort ToUInt16(IFormatProvider provider)
		{
			return System.Convert.ToUInt16(val, provider);
		}

		/// <summary>
		/// Convert the value of this instance to a 32bit unsigned integer using the specified culture-specific formatting information.
		/// </summary>
		/// <param name="provider">An IFormatProvider interface implementation that supplies culture-specific formatting information.</param>
		/// <returns>A 32bit unsigned integer equivalent to the value of this instance</returns>
		public uint ToUInt32(IFormatProvider provider)
		{
			return System.Convert.ToUInt32(val, provider);
		}

		/// <summary>
		/// Convert the value of this instance to a 64bit unsigned integer using the specified culture-specific formatting information.
		/// </summary>
		/// <param name="provider">An IFormatProvider interface implementation that supplies culture-specific formatting information.</param>
		/// <returns>A 64bit unsigned integer equivalent to the value of this instance</returns>
		public ulong ToUInt64(IFormatProvider provider)
		{
			return System.Convert.ToUInt64(val, provider);
		}

		/// <summary>
		/// Convert this instance to a value of the specified type using the specified formatting
		/// information.
		/// </summary>
		/// <param name="conversionType">The System.Type to which to convert this instance.</param>
		/// <param name="provider">An IFormatProvider interface implementation that supplies culture-specific formatting
		/// information.</param>
		/// <returns>An object of type conversionType whose value is equivalent to the value of this
		/// instance.</returns>
		/// <exception cref="FormatException">There is an unrecognized formatting code.</exception>
		public object ToType(Type conversionType, IFormatProvider provider)
		{
			return System.Convert.ChangeType(val, conversionType, provider);
		}

		/// <summary>
		/// Get the type code of the underlying primitive value type.
		/// </summary>
		/// <returns>A TypeCode value.</returns>
		public TypeCode GetTypeCode()
		{
			return System.Convert.GetTypeCode(val);
		}

		/// <summary>
		/// Return the length of this TimeSpan in seconds.
		/// </summary>
		/// <returns>The total number of seconds.</returns>
		public override double ToDouble()
		{
			return val.TotalSeconds;
		}

		/// <summary>
		/// Return a string representation of this TimeSpan.
		/// </summary>
		/// <returns>String representation of this TimeSpan object.</returns>
		public override String ToString()
		{
			// System.TimeSpan's own format is used, such as "01:30:00" or "1.02:03:04".
			return val.ToString();
		}

		/// <summary>
		/// Return a string representation of this timespan. The format and culture are not used.
		/// </summary>
		/// <param name="format">Format specifier.</param>
		/// <param name="formatProvider">Formatting information.</param>
		/// <returns>String representation of this timespan.</returns>
		public override string ToString(String format, IFormatProvider formatProvider)
		{
			// The format and provider are ignored, so a channel format such as "N" has no effect
			// on a TimeSpan.
			return val.ToString();
		}

		/// <summary>
		/// Return the value of this object as a System.TimeSpan
		/// </summary>
		/// <returns>The time span</returns>
		public System.TimeSpan ToTimeSpan()
		{
			return val;
		}

		/// <summary>
		/// See what this ojbect is worth.
		/// </summary>
		/// <param name="obj">Who's worth are we comparing this with.</param>
		/// <returns>-1 for less than, 0 for the same or 1 for greater than.</returns>
		public override int CompareTo(object obj)
		{
			// Non-TimeSpan objects, including null, always sort as greater than this value.
			TimeSpan objTimeSpan = obj as TimeSpan;

			if (objTimeSpan == null)
			{
				return 1;
			}

			return val.CompareTo(objTimeSpan.val);
		}

		/// <summary>
		/// Equality operator.
		/// </summary>
		/// <param name="value1">The first timespan.</param>
		/// <param name="value2">The second timespan.</param>
		/// <returns>True if the timespans are equal.</returns>
		public static bool operator == (TimeSpan value1, TimeSpan value2)
		{
			if (ReferenceEquals(value1, value2))
			{
				return true;
			}

			// After the same-reference check, only one side can be null here, so they differ.
			if (ReferenceEquals(value1, null) || ReferenceEquals(value2, null))
			{
				return false;
			}
			
			return value1.val == value2.val;
		}

		/// <summary>
		/// Inequality operator.
		/// </summary>
		/// <param name="value1">The first timespan.</param>
		/// <param name="value2">The second timespan.</param>
		/// <returns>True if the timespans are not equal.</returns>
		public static bool operator != (TimeSpan value1, TimeSpan value2)
		{
			if (ReferenceEquals(value1, value2))
			{
				return false;
			}

			if (ReferenceEquals(value1, null) || ReferenceEquals(value2, null))
			{
				return true;
			}

			return value1.val != value2.val;
		}

		/// <summary>
		/// See if the given object matches this one.
		/// </summary>
		/// <param name="obj">The object to compare with.</param>
		/// <returns>True of the objects match.</returns>
		public override bool Equals(object obj)
		{
			TimeSpan val = obj as TimeSpan;
			
			if (val != null)
			{
				// Two TimeSpans are compared by their durations.
				return val == this;
			}

			Value value = obj as Value;

			// For other Values this falls back to the Value == overload with both sides typed as
			// Value.
			return value != null && this == value;
		}

		/// <summary>
		/// Return a hash code.
		/// </summary>
		/// <returns>The hash code.</returns>
		public override int GetHashCode()
		{
			return val.GetHashCode();
		}

		/// <summary>
		/// Add a value to this one.
		/// </summary>
		/// <param name="value">The value to add.</param>
		/// <returns>The result of the addition, or a type mismatch if value is not a TimeSpan.</returns>
		public override Value Add(Value value)
		{
			// Only another TimeSpan can be added; numbers are not taken as seconds.
			if (value is TimeSpan)
			{
				TimeSpan span = value as TimeSpan;

				// Adding spans throws OverflowException when the sum passes System.TimeSpan's
				// range.
				return new TimeSpan(val + span.ToTimeSpan());
			}

			// Anything else, including null, returns the shared type-mismatch value instead of
			// throwing.
			return Values.TypeMismatch;
		}
	}
}
