using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Diagnostics;

namespace CyveDex.Channels {

	/// <summary>
	/// Numeric channel with LowLow, Low, High and HighHigh thresholds and colors.
	/// </summary>
	[Serializable]
	[DefaultProperty("Value")] 
	[Copyright("Copyright 2004 CyveDex Ltd.")]
	[ChangeRecord("1.0", "04 11 2004", "A. Developer", "Original version")]
	[Reference(ProjectNumber="CEL Q09/010", ProjectName="CyveDex")]
	public class NumericThresholdChannel : NumericChannel, INumericThresholdChannel {

		Threshold		lowLowThreshold;
		Threshold		lowThreshold;
		Threshold		normalThreshold;
		Threshold		highThreshold;
		Threshold		highHighThreshold;
		Color			current_color;
		
		/// <summary>
		/// One value and colour per band; normalThreshold's value is stored and serialised, but the
		/// colour check only uses its colour.
		/// </summary>
		private struct Threshold {
			public double		Value;
			public Color		Color;
		}

		/// <summary>
		/// Creates an instance of the NumericThresholdChannel.
		/// </summary>
		public NumericThresholdChannel() {
			// Infinite defaults mean the outer bands never match until they are set, so every
			// reading shows the normal colour.
			lowLowThreshold.Value = Double.NegativeInfinity;
			lowThreshold.Value = Double.NegativeInfinity;
			highThreshold.Value = Double.PositiveInfinity;
			highHighThreshold.Value = Double.PositiveInfinity;

			lowLowThreshold.Color = Color.LightSteelBlue;
			lowThreshold.Color = Color.PaleTurquoise;
			highThreshold.Color = Color.NavajoWhite;
			highHighThreshold.Color = Color.Salmon;
		}

		/// <summary>
		/// Implementation of the ISerializable interface.  Adds the item information 
		/// to be serialised.
		/// </summary>
		/// <param name="info">Serialisation Information Object.</param>
		/// <param name="context">Streaming Context.</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			if(info == null) {
				throw new ArgumentNullException("info");
			}
			
			base.GetObjectData(info, context);

			// Values go in as doubles; the deserialising constructor reads them as strings and
			// converts them back.
			info.AddValue("LowLow", lowLowThreshold.Value);
			info.AddValue("Low", lowThreshold.Value);
			info.AddValue("Normal", normalThreshold.Value);
			info.AddValue("High", highThreshold.Value);
			info.AddValue("HighHigh", highHighThreshold.Value);

			info.AddValue("LowLowColor", lowLowThreshold.Color);
			info.AddValue("LowColor", lowThreshold.Color);
			info.AddValue("HighColor", highThreshold.Color);
			info.AddValue("HighHighColor", highHighThreshold.Color);
			info.AddValue("NormalColor", normalThreshold.Color);
		}

		/// <summary>
		/// Create an instance of object from serialised data.
		/// </summary>
		/// <param name="info">Serialisation Information Object.</param>
		/// <param name="context">Streaming Context</param>
		protected NumericThresholdChannel(SerializationInfo info, StreamingContext context) : base(info, context) {
			if(info == null) {
				throw new ArgumentNullException("info");
			}
			
			// Any missing name stops the rest of the reads; the fields read before it keep their
			// new values and the later ones keep their defaults.
			try {
				lowLowThreshold.Value = Convert.StringToDouble(info.GetString("LowLow"));
				lowThreshold.Value = Convert.StringToDouble(info.GetString("Low"));
				normalThreshold.Value = Convert.StringToDouble(info.GetString("Normal"));
				highThreshold.Value = Convert.StringToDouble(info.GetString("High"));
				highHighThreshold.Value = Convert.StringToDouble(info.GetString("HighHigh"));
	
				lowLowThreshold.Color = (Color) info.GetValue("LowLowColor", typeof(Color));
				lowThreshold.Color = (Color) info.GetValue("LowColor", typeof(Color));
				highThreshold.Color = (Color) info.GetValue("HighColor", typeof(Color));
				highHighThreshold.Color = (Color) info.GetValue("HighHighColor", typeof(Color));
				normalThreshold.Color = (Color) info.GetValue("NormalColor", typeof(Color));
			} catch (SerializationException ex) {
				Trace.WriteLineIf(traceSwitch.TraceWarning, ex.Message, GetType().ToString());
			}
		}

		//-------------------------------------------------------------------
		//     P U B L I C   P R O P E R T I E S
		//-------------------------------------------------------------------
        
        		
		/// <summary>
		/// Gets or sets the LowLow threshold.
		/// </summary>
		[Category("Threshold")]
		[DefaultValue(Double.NegativeInfinity)]
		[Description("The LowLow threshold value of the channel.  This value is used for displaying threshold markers and warning indicators on display components and generating threshold messages.")]
		public double LowLow {
			get {
				return lowLowThreshold.Value;
			}
			set {
				lowLowThreshold.Value = value;
				// Threshold setters notify and recolour on every set, even when the value did not
				// change; the colour setters only do so on a change.
				OnPropertyChanged(LowLowPropertyChangedEventArgs);
				CheckColor();
			}
		}

		/// <summary>
		/// Gets	 or sets the Low threshold.
		/// </summary>
		[Category("Threshold")]
		[DefaultValue(Double.NegativeInfinity)]
		[Description("The Low threshold value of the channel.  This value is used for displaying threshold markers and warning indicators on display components and generating threshold messages.")]
		public double Low {
			get {
				return lowThreshold.Value;
			}
			set {
				lowThreshold.Value = value;
				OnPropertyChanged(LowPropertyChangedEventArgs);
				CheckColor();
			}
		}

		/// <summary>
		/// Gets or sets the Normal threshold.
		/// </summary>
		[Category("Threshold")]
		[DefaultValue(0.0)]
		[Description("The Normal threshold value of the channel.  This value is used for displaying threshold markers and warning indicators on display components and generating threshold messages.")]
		public double Normal {
			get {
				return normalThreshold.Value;
			}
			set {
				normalThreshold.Value = value;
				OnPropertyChanged(NormalPropertyChangedEventArgs);
				CheckColor();
			}
		}
    
		/// <summary>
		/// Gets or sets the High threshold.
		/// </summary>
		[Category("Threshold")]
		[DefaultValue(Double.PositiveInfinity)]
		[Description("The High threshold value of the channel.  This value is used for displaying threshold markers and warning indicators on display components and generating threshold messages.")]
		public double High {
			get {
				return highThreshold.Value;
			}
			set {
				highThreshold.Value = value;
				OnPropertyChanged(HighPropertyChangedEventArgs);
				CheckColor();
			}
		}
 
		/// <summary>
		/// Gets or sets the HighHigh threshold.
		/// </summary>
		[Category("Threshold")]
		[DefaultValue(Double.PositiveInfinity)]
		[Description("The HighHigh threshold value of the channel.  This value is used for displaying threshold markers and warning indicators on display components and generating threshold messages.")]
		public double HighHigh {
			get {
				return highHighThreshold.Value;
			}
			set {
				highHighThreshold.Value = value;
				OnPropertyChanged(HighHighPropertyChangedEventArgs);
				CheckColor();
			}
		}

		/// <summary>
		/// Gets or sets the color of the normal threshold.
		/// </summary>
		[Category("Threshold")]
		[Description("Gets or sets the color of the normal value")]
		public Color NormalColor { 
			get {
				return normalThreshold.Color;
			}

			set {
				if(normalThreshold.Color != value) {
					normalThreshold.Color = value;
					OnPropertyChanged(NormalColorPropertyChangedEventArgs);
					CheckColor();
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the LowLow threshold.
		/// </summary>
		[Category("Threshold")]
		[Description("Gets or sets the background color of the value when below the LowLow Threshold.")]
		public Color LowLowColor { 
			get {
				return lowLowThreshold.Color;
			}

			set {
				if(lowLowThreshold.Color != value) {
					lowLowThreshold.Color = value;
					OnPropertyChanged(LowLowColorPropertyChangedEventArgs);
					CheckColor();
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the color of the Low threshold.
		/// </summary>
		[Category("Threshold")]
		[Description("Gets or sets the background color of the value when below the Low Threshold.")]
		public Color LowColor { 
			get {
				return lowThreshold.Color;
			}

			set {
				if(lowThreshold.Color != value) {
					lowThreshold.Color = value;
					OnPropertyChanged(LowColorPropertyChangedEventArgs);
					CheckColor();
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the color of the High threshold.
		/// </summary>
		[Category("Threshold")]
		[Description("Gets or sets the background color of the value when above the High Threshold.")]
		public Color HighColor { 
			get {
				return highThreshold.Color;
			}

			set {
				if(highThreshold.Color != value) {
					highThreshold.Color = value;
					OnPropertyChanged(HighColorPropertyChangedEventArgs);
					CheckColor();
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the Color of the HighHigh threshold.
		/// </summary>
		[Category("Threshold")]
		[Description("Gets or sets the background color of the value when above the HighHigh Threshold.")]
		public Color HighHighColor { 
			get {
				return highHighThreshold.Color;
			}

			set {
				if(highHighThreshold.Color != value) {
					highHighThreshold.Color = value;
					OnPropertyChanged(HighHighColorPropertyChangedEventArgs);
					CheckColor();
				}
			}
		}

		/// <summary>
		/// Read-only result of CheckColor; it changes only when a value, threshold or colour is
		/// set.
		/// </summary>
		[Browsable(false)]
		[Description("Gets the current color.")]
		public Color Color {
			get {
				return current_color;
			}
		}
		
		
		/// <summary>
		/// Gets the Current Value of the channel.
		/// </summary>
		[Category("Channel")]
		[Description("Value of channel.")]
		public override CyveDex.Values.Value Value {
			get {
				return base.Value;			
			}

			set {
				// The base value is stored first so CheckColor reads the new RawValue.
				base.Value = value;
				CheckColor();
			}
		}

		//-------------------------------------------------------------------
		//     P R I V A T E   M E T H O D S
		//-------------------------------------------------------------------

		private void CheckColor() {
			// With no value yet there is nothing to compare, and the current colour is kept.
			if(RawValue == null) {
				return;
			}

			double val = RawValue.ToDouble();
			Color col; 

			// Outer bands are checked before inner ones, so a reading below both LowLow and Low
			// gets the LowLow colour. With LowLow 10, Low 20, High 80 and HighHigh 90: 5 gives
			// LowLow, 15 gives Low, 85 gives High, 95 gives HighHigh, 50 gives normal.
			if(val < lowLowThreshold.Value) {
				col = lowLowThreshold.Color;
			} else if(val < lowThreshold.Value) {
				col = lowThreshold.Color;
			} else if(val > highHighThreshold.Value) {
				col = highHighThreshold.Color;
			} else if(val > highThreshold.Value) {
				col = highThreshold.Color;
			} else {
				col = normalThreshold.Color;
			}
		
			// The Color change is raised only when the band colour really changes, not on every
			// new reading.
			if(col != current_color) {
				current_color = col;
				OnPropertyChanged(ColorPropertyChangedEventArgs);
			}
		}
	}
}
