namespace CyveDex.Values
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	
	/// <summary>Converts Integer type (aka Int32) to a string value, useful for standard types that need treatment that's different from the default .Net behaviour.</summary>
	public class IntegerTypeConverter : TypeConverter 
	{
		/// <summary>Determines whether the converter can convert an object for the specified object type.</summary>
		/// <param name="context"> An ITypeDescriptorContext that provides a format context that can be used to extract additional information about the environment from which this converter is being invoked. This parameter or properties of this parameter can be a null reference (Nothing in Visual Basic).</param>
		/// <param name="sourceType"> A Type that represents the type you want to convert from. </param>
		/// <returns>true if this converter can perform the conversion otherwise, false. false is the default for most TypeConverters.</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Only strings are accepted, so the designer offers text entry alone.
			return sourceType == typeof(string);
		} 

		/// <summary>Converts the specified object to a primitive type.</summary>
		/// <param name="context"> An ITypeDescriptorContext that provides a format context that can be used to extract additional information about the environment from which this converter is being invoked. This parameter or properties of this parameter can be a null reference (Nothing in Visual Basic).</param>
		/// <param name="culture"> A CultureInfo. If a null reference (Nothing in Visual Basic) is passed, the current culture is assumed. </param>
		/// <param name="value"> The Object to convert.</param>
		/// <returns>An Object that represents the converted value.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Parsing is done by the Integer string constructor, and the culture argument is
			// ignored.
			if (value is string)
				return new Integer((string)value);

			// Non-string input gives null instead of throwing.
			return null;
		}

		/// <summary>Converts the given value object to the specified type, using the specified context and culture information.</summary>
		/// <param name="context"> An ITypeDescriptorContext that provides a format context that can be used to extract additional information about the environment from which this converter is being invoked. This parameter or properties of this parameter can be a null reference (Nothing in Visual Basic).</param>
		/// <param name="culture"> A CultureInfo. If a null reference (Nothing in Visual Basic) is passed, the current culture is assumed. </param>
		/// <param name="value"> The Object to convert.</param>
		/// <param name="destinationType"> The Type to convert the value parameter to.</param>
		/// <returns> An Object that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (culture == null)
				culture = CultureInfo.CurrentCulture;

			if (destinationType == typeof(string))
			{
				// A value that is not an Integer is shown as "null", not as an error.
				Integer mine = value as Integer;
				if (mine == null)
					return "null";
				// Formats with the culture's number format, so group and decimal symbols follow
				// that culture.
				return mine.ToString(culture.NumberFormat);
			}
			// Other destination types get a marker string instead of an exception.
			return "Type Mismatch";
		}
	}
}
