namespace CyveDex.Values
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Text;

	/// <summary>
	/// TypeConverter for the Double class.
	/// </summary>
	public class DoubleTypeConverter: TypeConverter
	{
		/// <remarks>
		/// A TypeConverter is required to convert Values into text for the Property Grid Control and Test List.
		/// </remarks>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(System.String);
		}
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is System.String)
			{
				return new Double((string)value);
			}
			return null;
		}
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (culture == null)
			{
				culture = CultureInfo.CurrentCulture;
			}
			if (destinationType == typeof(System.String))
			{
				Double val = value as Double;
				if (val == (Double)null)
				{
					return "null";
				}
				else
				{
					NumberFormatInfo formatInfo = culture.NumberFormat;
					return val.ToString(formatInfo);
				}
			}
			return "Type Mismatch";
		}
	}

	/// <summary>
	/// 64-bit floating point numeric value. May have a special Value such as, Overrange.
	/// </summary>
	[CLSCompliant(false)]
	[Copyright("Copyright 2003 CyveDex Ltd."),
	Reference(ProjectName="CyveDex", ProjectNumber="P9790"),
	ChangeRecord("1.0", "01 01 2003", "J. Smith", "Original version"),
	Serializable(), ImmutableObject(true),
	TypeConverter(typeof(DoubleTypeConverter))]
	public class Double: Value, IConvertible, IFormattable
	{
		/// <summary>
		/// Thr floating point value itself.
		/// </summary>
		private System.Double val;

		#region IConvertible Members
		
		/// <summary>
		/// For the purpose of this method, zero is false and all other values are true. 
		/// </summary>
		public bool ToBoolean(System.IFormatProvider provider)
		{
			return System.Convert.ToBoolean(val,provider);
		}

		public byte ToByte(System.IFormatProvider provider)
		{
			return System.Convert.ToByte(val,provider);
		}

		public char ToChar(System.IFormatProvider provider)
		{
			return System.Convert.ToChar(val,provider);
		}

		/// <remarks>
		/// Not supported.
		/// </remarks>
		public System.DateTime ToDateTime(System.IFormatProvider provider)
		{
			return System.Convert.ToDateTime(val,provider);
		}

		public decimal ToDecimal(System.IFormatProvider provider)
		{
			return  System.Convert.ToDecimal(val,provider);
		}

		public double ToDouble(System.IFormatProvider provider)
		{
			return System.Convert.ToDouble(val,provider);
		}

		public short ToInt16(System.IFormatProvider provider)
		{
			return System.Convert.ToInt16(val,provider);
		}

		public int ToInt32(System.IFormatProvider provider)
		{
			return System.Convert.ToInt32(val,provider);
		}

		public long ToInt64(System.IFormatProvider provider)
		{
			return System.Convert.ToInt64(val,provider);
		}

		public sbyte ToSByte(System.IFormatProvider provider)
		{
			return System.Convert.ToSByte(val,provider);
		}

		public float ToSingle(System.IFormatProvider provider)
		{
			return System.Convert.ToSingle(val,provider);
		}

		public string ToString(System.IFormatProvider provider)
		{
			return System.Convert.ToString(val,provider);
		}

		public ushort ToUInt16(System.IFormatProvider provider)
		{
			return System.Convert.ToUInt16(val,provider);
		}

		public uint ToUInt32(System.IFormatProvider provider)
		{
			return System.Convert.ToUInt32(val,provider);
		}

		public ulong ToUInt64(System.IFormatProvider provider)
		{
			return System.Convert.ToUInt64(val,provider);
		}

		public object ToType(System.Type conversionType, System.IFormatProvider provider)
		{
			return System.Convert.ChangeType(val,conversionType,provider);
		}

		public TypeCode GetTypeCode()
		{
			return System.Convert.GetTypeCode(val);
		}

		#endregion

		/// <summary>
		/// Constructs an undefined Double value.
		/// </summary>
		public Double()
		{
			// NaN stands for an undefined value; the type converter and failed parses also produce
			// it.
			this.val = double.NaN;
		}

		/// <summary>
		/// Constructs a Double value.
		/// </summary>
		/// <param name="value">the value.</param>
		public Double(System.Double value)
		{
			this.val = value;
		}

        private static char[] cHexa = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

		/// <summary>
		/// Constructs a Double value by converting an object.
		/// </summary>
		public Double(object value)
		{
			// Boxed double and float are unboxed directly; every other type goes through Convert
			// with the current culture.
			if (value is System.Double)
			{
				this.val = (System.Double)value;
				return;
			}
			else if (value is System.Single)
			{
				this.val = (System.Single)value;
				return;
			}
			try
			{
				// Only a FormatException is mapped to NaN; null gives 0, and InvalidCastException
				// or OverflowException still reach the caller.
				val = System.Convert.ToDouble(value,CultureInfo.CurrentCulture);
			}
			catch (System.FormatException)
			{
				val = double.NaN;
			}
		}

		/// <summary>
		/// Constructs a Double value by parsing a string.
		/// </summary>
		/// <param name="newVal">A string representation of a number.</param>
		public Double(string newVal)
		{
			// Unparseable text becomes NaN instead of throwing.
			if (!double.TryParse(newVal, NumberStyles.Any, 
				NumberFormatInfo.CurrentInfo, out val))
			{
				val = double.NaN;
			}
		}

		/// <summary>
		/// Constructs a Double value from a floating point number.
		/// </summary>
		/// <param name="newVal">Floating point number.</param>
		public Double(System.Single newVal)
		{
			val = newVal;
		}

		/// <summary>
		/// Tests two instances for equality.
		/// </summary>
		/// <param name="value1">Value on left side of operator <c>==</c>.</param>
		/// <param name="value2">Value on right side of operator <c>==</c>.</param>
		/// <returns><c>true</c> if <paramref name="value1"/> is equal to
		/// <paramref name="value2"/>, otherwise <c>false</c>.</returns>
		public static bool operator ==(Double value1, Double value2)
		{
			// Two references to the same instance are equal; separate instances are equal when
			// they hold the same number.
			if((object)value1 == (object)value2) return true;
			if (((object) value1 == null) || ((object) value2 == null)) return false;

			return value1.val == value2.val;
		}
	
		/// <summary>
		/// Tests two instances for inequality.
		/// </summary>
		/// <param name="value1">Value on left side of operator <c>&lt;&gt;</c>.</param>
		/// <param name="value2">Value on right side of operator <c>&lt;&gt;</c>.</param>
		/// <returns><c>true</c> if <paramref name="value1"/> is not equal to
		/// <paramref name="value2"/>, otherwise <c>false</c></returns>
		public static bool operator !=(Double value1, Double value2)
		{
			if((object)value1 == (object)value2) return false;
			if (((object) value1 != null) && ((object) value2 != null)) return value1.val != value2.val;

			return true;
		}

		/// <summary>
		/// Test this instance for equality against another object.
		/// </summary>
		/// <param name="obj">Object to be compared.</param>
		/// <returns><c>true</c> if object instances hold the same value,
		/// <c>false</c> otherwise.</returns>
		public override bool Equals(object obj)
		{
			// This goes through the Value operator, which compares a Double by its number.
			Value temp = obj as Value;
			if (temp == (Value)null) return false;
			return (this == temp);
		}
		/// <summary>
		/// Returns the hash code.
		/// </summary>
		/// <returns>The hash code as integer value.</returns>
		public override int GetHashCode()
		{
			return val.GetHashCode();
		}

		/// <summary>
		/// Compares this Double object to the specified object.
		/// </summary>
		/// <param name="obj">
		/// An object to compare, or null. Mismatched types compare greater than any non-null item.
		/// Null compares greater than any non-null item.
		/// </param>
		/// <returns>
		/// A signed number indicating the relative values of this instance and the value parameter.
		/// Less than zero: This instance is less than value.
		/// Zero: This instance is equal to value.
		/// Greater than zero: This instance is greater than value.
		/// Mismatched types compare greater than any non-null item.
		/// Null compares greater than any non-null item.
		/// </returns>
		public override int CompareTo(object obj)
		{
			Double dbl = obj as Double;
			// Two Double values compare on their numbers; NaN sorts below every other number under
			// System.Double.CompareTo.
			if(dbl != (Double)null)
			{
				return val.CompareTo(dbl.val);
			}
			try
			{
				// Other objects are converted with the current culture; if that fails with a
				// FormatException the result is 1, so this instance sorts after.
				System.Double val2 = System.Convert.ToDouble(obj,CultureInfo.CurrentCulture);
				return val.CompareTo(val2);
			}
			catch (System.FormatException)
			{
			}
			return 1;
		}

		/// <summary>
		/// Returns this value as a double value.
		/// </summary>
		public override double ToDouble()
		{
			return val;
		}

		/// <summary>
		/// Returns a string representation of this Double value.
		/// </summary>
		public override string ToString()
		{
			return val.ToString(NumberFormatInfo.CurrentInfo);
		}

		/// <summary>
		/// Returns a string representation of this Double value.
		/// </summary>
		/// <param name="format">
		/// The formatting used to convert the this value to a string.
		/// </param>
		public override string ToString(string format, System.IFormatProvider formatProvider)
		{
		    switch (format)
            {
				case "X":
                {
                    try
                    {
                        // NaN is formatted directly rather than converted, so it is never passed
                        // to Convert.ToInt32.
                        if (double.IsNaN(val)) return val.ToString(format,formatProvider);
                        // Values beyond the Int32 range are shown as text markers rather than
                        // digits.
                        if (val > int.MaxValue) return "OverRange";
                        if (val < int.MinValue) return "UnderRange";

                        // Convert.ToInt32 rounds to the nearest integer, ties to even, so 10.5
                        // becomes 10 and gives "A", and 11.5 becomes 12 and gives "C".
                        return DecimalToBase(Convert.ToInt32(val), 16, 1); 
                    }
                    catch (System.Exception ex)
                    {
                        // A conversion failure comes back as its message text rather than being
                        // thrown.
                        return ex.Message;
                    }
                }
				case "O":
                    {
                    try
                    {
                        if (double.IsNaN(val)) return val.ToString(format,formatProvider);
                        if (val > int.MaxValue) return "OverRange";
                        if (val < int.MinValue) return "UnderRange";

                        // Same as "X" but base 8, so 8.0 gives "10".
                        return DecimalToBase(Convert.ToInt32(val), 8, 1); 
                    }
                    catch (System.Exception ex)
                    {
                        return ex.Message;
                    }
                }
                default:
                    return val.ToString(format, formatProvider);
            };
		}

		/// <summary>
		/// Gives a sign followed by digits of the magnitude, so -255 in base 16 gives "-FF".
		/// </summary>
		string DecimalToBase(int iDec, int numberBase, int zeroPadding)
		{
			if (numberBase > 16 || numberBase < 2)
			{
				throw new System.ArgumentOutOfRangeException(
					 "numberBase", numberBase, "numberBase - Range: 2..16");
			}

			if (zeroPadding < 0)
			{
				throw new System.ArgumentOutOfRangeException(
					"zeroPadding", zeroPadding, "zeroPadding should be positive");
			}

			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			// iDec *= -1 leaves int.MinValue unchanged; the cast to uint still gives 2147483648,
			// which is that value's magnitude.
			bool isNegative;
			if (iDec < 0)
			{
				isNegative = true;
				iDec *= -1;
			}
			else
			{
				isNegative = false;
			}

			const int wordlength = 32;
			int i = wordlength;		
			uint j = (uint)iDec;
			// 32 slots hold the widest case, base 2 of a 32-bit magnitude; digits are filled from
			// the right end.
			int[] intArray = new int[wordlength];
			int r;

			// This version goes until the number is completely converted.
			while(j > 0) 
			{
				r = (int) (j % numberBase);
				intArray[--i] = r;
				j /= (uint)numberBase;
			}  
			if (j > 0) 
			{
				throw new System.ArgumentOutOfRangeException(
					"iDec", iDec,"iDec - Too large");
			}

			int len;
			for (len = i; len < wordlength;++len)
			{
				sb.Append(cHexa[intArray[len]]);
			}

			// Pads to at least zeroPadding digits. With 1, zero has no digits, so it still prints
			// "0".
			int padding = zeroPadding - ( wordlength - i);

			if(padding > 0)
			{
				sb.Insert(0,new string('0',padding));
			}
			if (isNegative)
			{
				sb.Insert(0, '-');
			}
			return sb.ToString();
		}

		#region op
		public override Value Add(Value value)
		{
			if (value == (Value)null)
			{
				throw new ArgumentNullException("value");
			}
			Double val1 = value as Double;
			if (val1 != (Double)null)
			{
				return new Double(this.val+val1.val);
			}
			Text val2 = value as Text;
			System.Double val3;
			if (val2 != (Text)null)
			{
				// Text is parsed with the current culture; text that is not a number gives
				// TypeMismatch instead of throwing.
				if (!System.Double.TryParse(val2.ToString(NumberFormatInfo.CurrentInfo),NumberStyles.Any, NumberFormatInfo.CurrentInfo, out val3))
				{
					return Values.TypeMismatch; // non numeric
				}
				return new Double(this.val+val3);
			}
			try
			{
				val3 = value.ToDouble();
				return new Double(this.val+val3);
			}
			catch (System.FormatException)
			{
				// non numeric
			}
			return Values.TypeMismatch; // non numeric
		}
		
		public override Value Subtract(Value value)
		{
			if (value == (Value)null)
			{
				throw new ArgumentNullException("value");
			}
			Double val1 = value as Double;
			if (val1 != (Double)null)
			{
				return new Double(this.val-val1.val);
			}
			System.Double val2;
			try
			{
				val2 = value.ToDouble();
				return new Double(this.val-val2);
			}
			catch (System.FormatException)
			{
				// non numeric
			}
			return Values.TypeMismatch; // non numeric
		}
		
		public override Value Multiply(Value value)
		{
			if (value == (Value)null)
			{
				throw new ArgumentNullException("value");
			}
			Double val1 = value as Double;
			if (val1 != (Double)null)
			{
				return new Double(this.val*val1.val);
			}
			try
			{
				System.Double val3 = value.ToDouble();
				return new Double(this.val*val3);
			}
			catch (System.FormatException)
			{
				// non numeric
			}
			return Values.TypeMismatch; // non numeric
		}

		public override Value Divide(Value value)
		{
			if (value == (Value)null)
			{
				throw new ArgumentNullException("value");
			}
			Double val1 = value as Double;
			if (val1 != (Double)null)
			{
				// This is IEEE division, so dividing by zero gives Infinity or NaN rather than an
				// exception.
				return new Double(this.val/val1.val);
			}
			try
			{
				System.Double val3 = value.ToDouble();
				return new Double(this.val/val3);
			}
			catch (System.FormatException)
			{
				// non numeric
			}
			return Values.TypeMismatch; // non numeric
		}
		#endregion
	}
}
