using System.ComponentModel;

namespace CyveDex.Channels {
	/// <summary>
	/// An interface available for numeric channels, of which there are various implementations.  
	/// </summary>
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	public interface INumericChannel : IInfoChannel {
		/// <summary>
		/// Units of channel.  For example Kg or m².
		/// </summary>
		[Description("Units of channel.  For example Kg or m².")]
		[Category("Numeric")]
		string Units {
			// Unit text shown with the value, such as Kg or m².
			get;
			set;
		}
		/// <summary>
		/// Number of digits to display after the decimal point in fixed point or number formats.
		/// </summary>
		[Description("Number of digits to display after the decimal point in fixed point or number formats.")]
		[Category("Numeric")]
		int DecimalDigits {
			// Digits after the decimal point in fixed point or number formats; with 2, a value of
			// 3.14159 shows as 3.14.
			get;
			set;
		}
		/// <summary>
		/// Minimum value of channel.  This is used to set the scales of display components such as the dial.  It will not limit the values accepted by this Channel.
		/// </summary>
		[Description("Minimum value of channel.  This is used to set the scales of display components such as the dial.  It will not limit the values accepted by this Channel.")]
		[Category("Numeric")]
		double Minimum {
			// Only sets the low end of display scales such as a dial; values below it are still
			// accepted.
			get;
			set;
		}
		/// <summary>
		/// Maximum value of channel.  This is used to set the scales of display components such as the dial.  It will not limit the values accepted by this Channel.
		/// </summary>
		[Description("Maximum value of channel.  This is used to set the scales of display components such as the dial.  It will not limit the values accepted by this Channel.")]
		[Category("Numeric")]
		double Maximum {
			// Only sets the high end of display scales; values above it are still accepted, so a
			// display may show a reading beyond its scale.
			get;
			set;
		}
		/// <summary>
		/// Format of channel.  This is used to convert the value to text. Eg. C,E,F,G,N
		/// </summary>
		[Description("Format of channel.  This is used to convert the value to text. Eg. C,E,F,G,N")]
		[Category("Numeric")]
		string Format {
			// A standard numeric format specifier such as C, E, F, G or N, used to turn the value
			// into text, together with DecimalDigits.
			get;
			set;
		}

	}
}
