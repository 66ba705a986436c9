using System.ComponentModel;
using System.Drawing;

namespace CyveDex.Channels {
	/// <summary>
	/// An interface available for numeric channels, where a channel can be on fire with a Threshold Message or it can display a dynamic color depending on thresholds.  
	/// </summary>
	[Copyright("Copyright 2004 CyveDex Ltd.")]
	public interface INumericThresholdChannel : INumericChannel {

		/// <summary>
		/// The LowLow threshold value of the channel.  This value is used for displaying threshold markers and warning indicators on display components and generating threshold messages.
		/// </summary>
		[Description("The LowLow threshold value of the channel.  This value is used for displaying threshold markers and warning indicators on display components and generating threshold messages.")]
		[Category("Threshold"),]
		double LowLow {
			// Lowest threshold, used for threshold markers, warning indicators and threshold
			// messages; a value below it uses LowLowColor.
			get;
			set;
		}

		/// <summary>
		/// The Low threshold value of the channel.  This value is used for displaying threshold markers and warning indicators on display components and generating threshold messages.
		/// </summary>
		[Description("The Low threshold value of the channel.  This value is used for displaying threshold markers and warning indicators on display components and generating threshold messages.")]
		[Category("Threshold")]
		double Low {
			// A value below this threshold uses LowColor.
			get;
			set;
		}

		/// <summary>
		/// The Normal threshold value of the channel.  This value is used for displaying threshold markers and warning indicators on display components and generating threshold messages.
		/// </summary>
		[Description("The Normal threshold value of the channel.  This value is used for displaying threshold markers and warning indicators on display components and generating threshold messages.")]
		[Category("Threshold")]
		double Normal {
			// Reference level for threshold markers; values between Low and High use NormalColor.
			get;
			set;
		}

		/// <summary>
		/// The High threshold value of the channel.  This value is used for displaying threshold markers and warning indicators on display components and generating threshold messages.
		/// </summary>
		[Description("The High threshold value of the channel.  This value is used for displaying threshold markers and warning indicators on display components and generating threshold messages.")]
		[Category("Threshold")]
		double High {
			// A value above this threshold uses HighColor.
			get;
			set;
		}

		/// <summary>
		/// The HighHigh threshold value of the channel.  This value is used for displaying threshold markers and warning indicators on display components and generating threshold messages.
		/// </summary>
		[Description("The HighHigh threshold value of the channel.  This value is used for displaying threshold markers and warning indicators on display components and generating threshold messages.")]
		[Category("Threshold")]
		double HighHigh {
			// Highest threshold; a value above it uses HighHighColor. The thresholds are read as
			// running from LowLow up to HighHigh.
			get;
			set;
		}

		///<summary>
		/// Gets or sets the color of the normal value
		/// </summary>
		[Description("Gets or sets the color of the normal value")]
		Color NormalColor {
			// Colour used while the value lies inside the Low and High thresholds.
			get;
			set;
		}

		/// <summary>
		///  Gets or sets the background color of the value when below the LowLow Threshold.
		/// </summary>
		[Description("Gets or sets the background color of the value when below the LowLow Threshold.")]
		Color LowLowColor {
			// Background colour for a value below LowLow.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the background color of the value when below the Low Threshold.
		/// </summary>
		[Description("Gets or sets the background color of the value when below the Low Threshold.")]
		Color LowColor {
			// Background colour for a value below Low.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the background color of the value when above the High Threshold.
		/// </summary>
		[Description("Gets or sets the background color of the value when above the High Threshold.")]
		Color HighColor {
			// Background colour for a value above High.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the background color of the value when above the HighHigh Threshold.
		/// </summary>
		[Description("Gets or sets the background color of the value when above the HighHigh Threshold.")]
		Color HighHighColor {
			// Background colour for a value above HighHigh.
			get;
			set;
		}

		/// <summary>
		/// Gets the color.
		/// </summary>
		[Description("Gets the color.")]
		Color Color {
			// Read-only: the colour for the current value, picked from the threshold colours
			// above.
			get;
		}

	}
}
