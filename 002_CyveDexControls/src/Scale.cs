using System;
using System.Drawing;
using System.ComponentModel;

#pragma warning disable 649
namespace CyveDex.Controls
{
	/// <summary>
	/// A non Controlable component that implements a scale for use on Pelrovio forms.
	/// </summary>
	/// <version>Version 1.0</version> 
	[ChangeRecord("1.0", "04 03 2003", "A. Developer", "Original version")]
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	[Reference(ProjectNumber="P9790", ProjectName="CyveDex")]
	[DefaultProperty("Maximum")]
	[TypeConverter(typeof(ExpandableObjectTypeConverter))]
	public class Scale : SubObject, ISupportInitialize
	{
		const double VERY_SMALL_DOUBLE = 0.0000000001;

		// Class private variables
		private double defaultPosition = 0.8;
		private double scale = 1.0;
		private ScaleMarkPositions defaultMarkPosition;
		private ScaleMarkPositions defaultLabelPosition;
		private ThresholdCollection thresholds;

		bool enabled;
		bool anticlockwise;
		
		double zeroAngle;
		double sweepAngle;
		
		Color color;
		
		bool lineEnabled;
		double lineWidth;

		int labelAfter;
		
		double maximum;
		double minimum;
		double majorMarksStart;
		double majorMarksRepeat;
		int minorMarksDivisions;
		
		ScaleMarkPositions markPosition;
		
		bool labelsEnabled;
		int labelEvery;
		
		bool labelNumeric;
		string[] labelsText;
		int decimalPlaces;
		ScaleMarkPositions labelPosition;
		double position;  
	
		bool autoAdjust;
		bool initialising = false;		
		private string numericLabelFormat;

		private System.ComponentModel.PropertyChangedEventHandler propertyHdlr;
		private ObjectSearchEventHandler searchHdlr;

		private float sin_theta;
		private float cos_theta;
		private float sin_theta2;
		private float cos_theta2;
	
		/// <summary>
		/// Class constructor.
		/// </summary>
		public Scale():base()
		{																	
			Initialise();
		}

		/// <summary>
		/// Class constructor with options for the scale position.
		/// </summary>
		public Scale(double Position):base()
		{					
			defaultPosition = Position;
			Initialise();
		}

		/// <summary>
		/// Class constructor with options for the scale position, mark position and label position.
		/// </summary>
		public Scale(double Position, ScaleMarkPositions MarkPosition, ScaleMarkPositions LabelPosition):base()
		{
			defaultPosition = Position;			
			defaultMarkPosition = MarkPosition;
			defaultLabelPosition = LabelPosition;			
			Initialise();			
		}

		private void Initialise()
		{			
			enabled = true;
			anticlockwise = false;
			lineEnabled = true;
			labelsEnabled = true;
			labelNumeric = true;
			autoAdjust = true;
			
			zeroAngle = 210.0;
			sweepAngle = 300.0;
			lineWidth = 1.0;
			maximum = 100.0;
			minimum = 0.0;
			majorMarksStart = 0.0;
			majorMarksRepeat = 20.0;
			position = defaultPosition;
			markPosition = defaultMarkPosition;
			labelPosition = defaultLabelPosition;			
			labelAfter = 0;
			labelEvery = 1;
			color = Color.Black;
			minorMarksDivisions = 4;
			decimalPlaces = 0;
			numericLabelFormat = "N0";
			labelsText = null;

			thresholds = new ThresholdCollection();
			propertyHdlr = new System.ComponentModel.PropertyChangedEventHandler(OnChildPropertyChanged);
			searchHdlr = new ObjectSearchEventHandler(OnObjectSearch);
			thresholds.PropertyChanged += propertyHdlr;
			thresholds.ObjectSearch += searchHdlr;
			initialising = false;
		}					

		/// <summary>
		/// makes sure that properties can be correctly auto-adjusted.
		/// </summary>
		public void BeginInit()
		{
			initialising = true;
		}

		/// <summary>
		/// restores the auto-adjust capability.
		/// </summary>
		public void EndInit()
		{
			initialising = false;
		}

		/// <summary>
		/// Gets or sets the scaling factor to be applied to
		/// the Value property to convert to labelling values.
		/// </summary>
		[Category("Scale")]
		[Description("The scaling factor applied to the Value property.")]		
		[DefaultValue(1.0)]
		public double ScalingFactor
		{
			get{return scale;}
			set
			{
				if(scale != value)
				{
					scale = value;					
					OnPropertyChanged("ScalingFactor");
				}
			}
		}
	
		/// <summary>
		/// Gets or Sets whether automatic adjustment of MajorMarksStart, MajorMarksRepeat, 
		///	MinorMarksDivisions and DecimalPlaces occurs
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets whether automatic adjustment of MajorMarksStart, MajorMarksRepeat, MinorMarksDivisions and DecimalPlaces occurs")]		
		[DefaultValue(true)]
		public bool AutoAdjust
		{	
			get{return autoAdjust;}
			set
			{
				if (autoAdjust != value)
				{
					autoAdjust = value;						
					// Turning AutoAdjust on recomputes marks and decimals at once. Turning it off
					// leaves the current values.
					AutoAdjustMarks();
					AutoAdjustDps();										
					OnPropertyChanged("AutoAdjust");
				}
			}
		}

		/// <summary>
		/// Gets or Sets the position of the Scale line as proportion
		/// of the parent Control (0..1)
		/// </summary>
		[Category("Scale")]		
		[Description("Gets or Sets the position of the Scale line as proportion of the parent Control (0..1)")]
		public double Position
		{
			get{return position;}
			set
			{
				if (position != value)
				{
					position = value;
					// The value is clamped to 0..1 after the change test, so an out-of-range value
					// raises the event even if the clamped value is unchanged.
					if (position > 1.0){position = 1.0;}
					if (position < 0.0){position = 0.0;}
					OnPropertyChanged("Position");
				}
			}
		}
		private bool ShouldSerializePosition()
		{
			return (position != defaultPosition);
		}
		public void ResetPosition()
		{
			position = defaultPosition;
		}

		/// <summary>
		/// Gets or Sets whether the scale increases in an Anticlockwise
		/// direction (down for vertical or right to left for horizontal)
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets whether the scale increases in an Anticlockwise direction (down for vertical or right to left for horizontal)")]
		[DefaultValue(false)]
		public bool AntiClockwise
		{
			get{return anticlockwise;}
			set
			{
				if(anticlockwise != value)
				{
					anticlockwise = value;					
					OnPropertyChanged("AntiClockwise");
				}
			}
		}

		/// <summary>
		/// Gets or Sets the zero (start) angle of the Scale(Circular scales only).
		/// Clockwise angle from top (3 o'clock) in degrees.
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets the zero (start) angle of the Scale(Circular scales only). Degrees clockwise from top.")]		
		[DefaultValue(210d)]
		public double ZeroAngle
		{
			get{return zeroAngle;}
			set
			{ 
				if (zeroAngle != value)
				{
					zeroAngle = value;					
					// The angle is normalised to 0..360. An exact 360 is kept as it is.
					while (zeroAngle > 360)
					{
						zeroAngle -= 360;
					}
					while (zeroAngle < 0)
					{
						zeroAngle += 360;
					}					
					OnPropertyChanged("ZeroAngle");
				}
			}
		}
		
		/// <summary>
		/// Gets or Sets the sweep angle of the Scale in Degrees (circular scales only).
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets the sweep angle of the Scale, in Degrees (circular scales only).")]
		[DefaultValue(300d)]
		public double SweepAngle
		{
			get{return sweepAngle;}
			set
			{ 
				if (sweepAngle != value)
				{
					sweepAngle = value;
					// The sweep is normalised to 0..360, so a negative sweep becomes its
					// complement and not a reversal.
					while (sweepAngle>360)
					{
						sweepAngle -= 360;
					}
					while (sweepAngle <0)
					{
						sweepAngle += 360;
					}
					OnPropertyChanged("SweepAngle");
				}
			}
		}

		/// <summary>
		/// Gets or Sets whether labels are based on the numeric value, 
		/// or custom text 
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets whether labels are based on the numeric value, or custom text")]
		[DefaultValue(true)]
		public bool LabelNumeric
		{
			get{return labelNumeric;}
			set
			{	
				if (labelNumeric != value)
				{
					labelNumeric = value;
					OnPropertyChanged("LabelNumeric");
				}
			}
		}

		/// <summary>
		/// Gets or Sets a collection of Text labels.
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets a collection of Text labels")]
		[DefaultValue((string)null)]
		public string[] LabelsText
		{
			get{return labelsText;}
			set
			{
				if (labelsText != value)
				{
					labelsText = value;
					OnPropertyChanged("LabelsText");
				}
			}
		}

		/// <summary>
		/// Gets or Sets a collection of Threshold objects (sorted in value order).
		/// </summary>
		[Category("Scale")]
		[Bindable(true)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Description("Gets or Sets a collection of Threshold objects (sorted in value order)")]
		public ThresholdCollection Thresholds
		{
			get{return thresholds;}
			set
			{
				// Handlers are moved from the old collection to the new one so events from a
				// replaced collection no longer reach this scale.
				if (thresholds != null)
				{
					// Remove previously hooked events
					thresholds.PropertyChanged -= propertyHdlr;
					thresholds.ObjectSearch -= searchHdlr;
				}
				thresholds = value;
				if (thresholds != null)
				{
					// Hook events
					thresholds.PropertyChanged += propertyHdlr;
					thresholds.ObjectSearch += searchHdlr;
				}				
				OnPropertyChanged("Thresholds");
			}
		}
		private bool ShouldSerializeThresholds()
		{
			// A null Thresholds collection would throw here.
			return (thresholds.Count > 0);
		}
		public void ResetThresholds()
		{
			Thresholds = new ThresholdCollection();
		}

		/// <summary>
		/// Gets or Sets whether the Scale is visible or not
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets whether the Scale is visible or not")]		
		[DefaultValue(true)]
		public bool Enabled
		{
			get{return enabled;}
			set
			{
				if (enabled != value)
				{
					enabled = value;					
					OnPropertyChanged("Enabled");
				}
			}
		}

		/// <summary>
		/// Gets or Sets the color of the Scale (lines and text)
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets the color of the Scale (lines and text)")]		
		public Color Color
		{
			get{return color;}
			set
			{
				if (color != value)
				{
					color = value;
					OnPropertyChanged("Color");
				}
			}
		}
		private bool ShouldSerializeColor()
		{
			return (color != Color.Black);
		}
		public void ResetColor()
		{
			color = Color.Black;
		}

		/// <summary>
		/// Gets or Sets whether the Scale Line is Enabled
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets whether the Scale Line is Enabled")]			
		[DefaultValue(true)]
		public bool LineEnabled
		{
			get{return lineEnabled;}
			set
			{
				if (lineEnabled != value)
				{
					lineEnabled = value;
					OnPropertyChanged("LineEnabled");
				}
			}
		}
			
		/// <summary>
		/// Gets or Sets the width of the Scale line in pixels
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets the width of the Scale line in pixels")]		
		[DefaultValue(1d)]
		public double LineWidth
		{
			get{return lineWidth;}
			set
			{
				if (lineWidth != value)
				{
					lineWidth = value;
					if (lineWidth < 0)
					{
						lineWidth = 0;
					}
					OnPropertyChanged("LineWidth");
				}
			}
		}

		/// <summary>
		/// Gets or Sets how many major marks occur before 
		/// labels start
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets how many major marks occur before labels start")]
		[DefaultValue(0)]
		public int LabelAfter
		{
			get{return labelAfter;}
			set
			{
				if (labelAfter != value)
				{
					labelAfter = value;
					if (labelAfter < 0){labelAfter = 0;}
					OnPropertyChanged("LabelAfter");
				}
			}
		}		

		/// <summary>
		///  Gets or Sets the Maximum value shown
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets the Maximum value shown")]		
		[DefaultValue(100d)]
		public double Maximum
		{
			get{return maximum;}
			set
			{
				if (maximum != value)
				{
					maximum = value;					

					// During BeginInit/EndInit, auto-adjust is skipped so marks loaded from the
					// designer are not overwritten while Maximum and Minimum arrive one at a time.
					if(!initialising)
					{						
						AutoAdjustMarks();
						AutoAdjustDps();
					}
					OnPropertyChanged("Maximum");
				}
			}
		}
	
		/// <summary>
		/// Gets or Sets the Minimum value shown
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets the Minimum value shown")]
		[DefaultValue(0d)]
		public double Minimum
		{
			get{return minimum;}
			set
			{
				if (minimum != value)
				{
					minimum = value;

					if(!initialising)
					{												
						AutoAdjustMarks();
						AutoAdjustDps();
					}
					OnPropertyChanged("Minimum");
				}
			}
		}

		/// <summary>
		/// Gets or Sets the value at which the first Major mark is drawn
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets the value at which the first Major mark is drawn")]		
		[DefaultValue(0d)]
		public double MajorMarksStart
		{
			get{return majorMarksStart;}
			set
			{
				if (majorMarksStart != value)
				{
					majorMarksStart = value;					
					OnPropertyChanged("MajorMarksStart");
				}
			}
		}
		
		/// <summary>
		/// Gets or Sets the interval between major marks
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets the interval between major marks")]
		[DefaultValue(20d)]
		public double MajorMarksRepeat
		{
			get{return majorMarksRepeat;}
			set
			{
				if (majorMarksRepeat != value)
				{
					majorMarksRepeat = value;
					if (majorMarksRepeat < 0.0){majorMarksRepeat = 0.0;}
					OnPropertyChanged("MajorMarksRepeat");
				}
			}
		}

		/// <summary>
		/// Gets or Sets the number of divisions between major marks
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets the number of divisions between major marks")]
		[DefaultValue(4)]
		public int MinorMarksDivisions
		{
			get{return minorMarksDivisions;}
			set
			{
				if (minorMarksDivisions != value)
				{
					minorMarksDivisions = value;
					if (minorMarksDivisions < 0){minorMarksDivisions = 0;}
					OnPropertyChanged("MinorMarksDivisions");
				}
			}
		}

		/// <summary>
		/// Gets or Sets the position of marks relative to the Scale line
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets the position of marks relative to the Scale line")]
		public ScaleMarkPositions MarkPosition
		{
			get{return markPosition;}
			set
			{
				if (markPosition != value)
				{
					markPosition = value;					
					OnPropertyChanged("MarkPosition");
				}
			}
		}
		private bool ShouldSerializeMarkPosition(){return (markPosition != defaultMarkPosition);}
		public void ResetMarkPosition()	{markPosition = defaultMarkPosition;}

		/// <summary>
		/// Gets or Sets whether labels are shown
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets whether labels are shown")]
		[DefaultValue(true)]
		public bool LabelsEnabled
		{
			get{return labelsEnabled;}
			set
			{
				if (labelsEnabled != value)
				{
					labelsEnabled = value;
					OnPropertyChanged("LabelsEnabled");
				}
			}
		}

		/// <summary>
		/// Gets or Sets the number of major marks between labels
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets the number of major marks between labels")]
		[DefaultValue(1)]
		public int LabelEvery
		{
			get{return labelEvery;}
			set
			{
				if (labelEvery != value)
				{
					labelEvery = value;
					// At least 1, because the drawing loop reloads its label countdown from this
					// value.
					if (labelEvery < 1){labelEvery = 1;}
					OnPropertyChanged("LabelEvery");
				}
			}
		}

		/// <summary>
		/// Gets or Sets the number of decimal places on numeric labels
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets the number of decimal places on numeric labels")]
		[DefaultValue(0)]
		public int DecimalPlaces
		{
			get{return decimalPlaces;}
			set
			{
				if (decimalPlaces != value)
				{
					decimalPlaces = value;
					if (decimalPlaces < 0){decimalPlaces = 0;}

					// cache the string formatter for faster draw routine
					numericLabelFormat = "N" + decimalPlaces.ToString(); 

					OnPropertyChanged("DecimalPlaces");
				}
			}
		}

		/// <summary>
		/// Gets or Sets the position of labels relative to the Scale line
		/// </summary>
		[Category("Scale")]
		[Description("Gets or Sets the position of labels relative to the Scale line")]
		public ScaleMarkPositions LabelPosition
		{
			get{return labelPosition;}
			set
			{
				if (labelPosition != value)
				{
					labelPosition = value;					
					OnPropertyChanged("LabelPosition");
				}
			}
		}
		private bool ShouldSerializeLabelPosition(){return (labelPosition != defaultLabelPosition);}
		public void ResetLabelPosition(){labelPosition = defaultLabelPosition;}
		
		/// <summary>
		/// Draws the Scale object
		/// </summary>
		/// <param name="g">The graphis context to use.</param>
		/// <param name="DrawRect">The region in which to draw</param>
		/// <param name="Orientation">The scale orientation (vertical /horizontal/circular)</param>
		/// <param name="LabelFont">The font to use for labels</param>
		/// <param name="Ratio">The proportion of line drawn relative to the draw region (0..1).</param>
		public void Draw(Graphics g, Rectangle DrawRect, ScaleOrientations Orientation, Font LabelFont, double Ratio)
		{										
			if(Orientation == ScaleOrientations.Circular)
			{
				int excessX, excessY;
				// Circular scales shrink the draw area by (1-Position)*Ratio of each side in
				// total, half taken from each edge. Example: Position 0.8, Ratio 1, width 200
				// removes 20 px per side.
				excessX = (int)(0.5*(1.0-position)*Ratio*DrawRect.Width);
				excessY = (int)(0.5*(1.0-position)*Ratio*DrawRect.Height);
				DrawRect.Inflate(-excessX,-excessY);
			}
			SetUpScaling(DrawRect);

			// Nothing is drawn when the computed scaling area is empty or negative.
			if (xScale <=0 || yScale<=0)
			{
				return;
			}
			else
			{
				switch(Orientation)
				{
					case ScaleOrientations.Circular:
						DrawCircularScale(g, LabelFont, Ratio);						
						break;
					case ScaleOrientations.Vertical:
						DrawVerticalScale(g, LabelFont, Ratio);
						break;
					case ScaleOrientations.Horizontal:
						DrawHorizontalScale(g, LabelFont, Ratio);
						break;
				}
			}
		}

		/// <summary>
		/// Calculates scale points for circular scales - points on the perimeter of an ellipse
		/// as defined by xScale and yScale.
		/// </summary>
		/// <param name="length">Proportional length from the centre</param>
		/// <param name="point">coordinate of the returned point</param>
		private void CalcPoint(float length, ref PointF point)
		{			
			// Uses the sin/cos cache set by the drawing loop for the current theta, so the cache
			// must be updated before each call.
			float A = xScale * length * 0.5f;
			float B = yScale * length * 0.5f;
			float AA = A * A;
			float BB = B * B;			
			// This is the polar radius of an ellipse with semi-axes A and B at angle theta: r = AB
			// / sqrt(B²sin² + A²cos²). It is written here as sqrt(A²B² / (...)). When the axes are
			// equal it reduces to A.
			float denom = (float)(Math.Sqrt((BB*AA) / (BB*sin_theta2 + AA*cos_theta2)));
			
			point.X = (float)(xOffset + (xScale * 0.5) + (denom * sin_theta));
			point.Y = (float)(yOffset + (yScale * 0.5) + (denom * cos_theta));
		}		
	
		/// <summary>
		/// Internal procedure called by Draw to draw Circular scales
		/// </summary>
		private void DrawCircularScale(Graphics g, Font LabelFont, double ratio)
		{			
			// If minorMarksDivisions is 0 the division gives infinity, or NaN when
			// MajorMarksRepeat is also 0, so the loops below depend on these settings; a step
			// that is not above zero draws no marks, as stepping by it would never end.
			float minorStep = Math.Abs((float)majorMarksRepeat/minorMarksDivisions);
			float iRatio, theta;
			float major = (float)majorMarksStart;
			float upper = (float)maximum;
			float lower = (float)minimum;						
			float range;
			float sweep = (float)sweepAngle;
			int iDivisions;
			int iLabelAfter;
			Pen pen;

			// Can the scale be drawn?
			if (!enabled){return;}			
					
			pen = new Pen(color, (float)lineWidth);
			if (lineEnabled)
			{
				Rectangle rect = new Rectangle(xOffset, yOffset, xScale, yScale);
				// ScaleAngles converts the scale's angle convention to the one DrawArc expects.
				// Copies are passed so the stored zeroAngle and sweepAngle stay unchanged.
				double zeroAngleCache = zeroAngle;
				double sweepCache = sweep;
				ScaleAngles(anticlockwise, ref zeroAngleCache, ref sweepCache);
				if(!anticlockwise)
				{
					g.DrawArc(pen, rect, (float)zeroAngleCache, (float)sweepCache);
				}
				else
				{
					g.DrawArc(pen, rect, (float)zeroAngleCache, (float)(-sweepCache));
				}
			}		

			iDivisions = 0;
			iLabelAfter = labelAfter;

			if (minimum > maximum)
			{
				lower = (float)maximum;
				upper = (float)minimum;
			}
			if (major < lower)
			{
				major = lower;
			}
			// Step major back to the first minor-mark position at or above lower, counting the
			// minor steps in iDivisions. When iDivisions reaches 0 a major mark is due, so the
			// phase of minor marks matches MajorMarksStart. Example: start 20, lower 0, step 5
			// gives major 0 and iDivisions 4.
			while(minorStep > 0 && major >= (lower + minorStep))
			{
				major -= minorStep;
				iDivisions++;
			}
			
			range = upper - lower;			
			if (range > 0.0)
			{
				bool first = false;
				PointF p1 = new PointF(), p2 = new PointF();
				int iLabel = 0;
				Brush labelBrush = new SolidBrush(color);

				string label;
				SizeF size;
								
				// The small margin, relative to the range since a fixed tiny one is lost against a
				// float upper, lets the mark at the maximum be drawn when float steps accumulate
				// just past upper.
				upper += range * 0.0001f;								
				while(minorStep > 0 && major <= upper)
				{			
					iRatio = (major-lower) / range;
					if (!anticlockwise)
					{
						theta = (float)zeroAngle + (sweep*iRatio);
					}
					else
					{
						theta = (float)zeroAngle - (sweep * iRatio);
					}
					
					// A single wrap is enough because zeroAngle is kept in 0..360 and sweep*iRatio
					// lies within 0..360.
					if(theta >= 360)
					{
						theta -= 360;
					}
					else if (theta < 0)
					{
						theta += 360;
					}

					sin_theta = (float)(Math.Sin(theta*Math.PI/180.0));
					// The cosine is taken at theta+180 so positive Y runs downwards on screen.
					// With sine on X, theta 0 lands at the top of the ellipse and the angle grows
					// clockwise.
					cos_theta = (float)(Math.Cos((theta+180)*Math.PI/180.0));
					cos_theta2 = cos_theta * cos_theta;
					sin_theta2 = sin_theta * sin_theta;

					// A minor mark is drawn while iDivisions is non-zero, and also for marks
					// before the first major mark that fall below MajorMarksStart. Otherwise the
					// mark is a major one and may carry a label.
					if ((iDivisions != 0) || (!first && major < majorMarksStart-VERY_SMALL_DOUBLE))
					{																				
						switch (markPosition)
						{
							case ScaleMarkPositions.Inside:
								CalcPoint(0.96f,ref p1);
								CalcPoint(1.00f,ref p2);
								break;

							case ScaleMarkPositions.Outside:
								CalcPoint(1.00f,ref p1);
								CalcPoint(1.04f,ref p2);
								break;

							default:	// Centred								
								CalcPoint(0.98f,ref p1);
								CalcPoint(1.02f,ref p2);																
								break;
						}																					
						// Draw the mark
						g.DrawLine(pen, p1, p2);
						if (iDivisions == 0) {iDivisions = minorMarksDivisions;}
					}
					else
					{					
						first = true;
						switch (markPosition)
						{
							case ScaleMarkPositions.Inside:
								CalcPoint(0.9f,ref p1);
								CalcPoint(1.00f,ref p2);
								break;

							case ScaleMarkPositions.Outside:
								CalcPoint(1.10f,ref p1);
								CalcPoint(1.00f,ref p2);								
								break;

							default:	// Centred								
								CalcPoint(0.95f,ref p1);
								CalcPoint(1.05f,ref p2);
								break;
						}						
						// Draw the mark
						g.DrawLine(pen, p1, p2);
						// iLabelAfter counts down the major marks left before the next label. It
						// starts at LabelAfter and is reset to LabelEvery after each label is
						// drawn.
						if(iLabelAfter == 0 && labelsEnabled)
						{														
							// iLabel counts only the labels actually drawn, so custom LabelsText
							// entries are used in order, one per labelled mark.
							label = GetLabel(major, iLabel);
							iLabel++;							
							size = g.MeasureString(label, LabelFont);
							if (labelPosition == ScaleMarkPositions.Inside)
							{
								if(markPosition == ScaleMarkPositions.Outside)
								{
									CalcPoint(0.95f,ref p1);
								}
								else
								{
									CalcPoint(0.89f,ref p1);
								}
								p1 = InteriorAdjustment(size, theta, p1);
							}
							else
							{
								if(markPosition == ScaleMarkPositions.Outside)
								{
									CalcPoint(1.11f,ref p1);
								}
								else
								{
									CalcPoint(1.05f,ref p1);
								}
								p1 = ExteriorAdjustment(size, theta, p1);
							}														
							g.DrawString(label, LabelFont, labelBrush, p1.X, p1.Y);							
							iLabelAfter = labelEvery;																										
						}
						iLabelAfter--;
						iDivisions = minorMarksDivisions;
					}
					iDivisions--;
					major+=minorStep;
				}	
				labelBrush.Dispose();

				// Draw the thresholds
				Rectangle rect = new Rectangle(xOffset, yOffset, xScale, yScale);					
				thresholds.Draw(g, ratio, rect, ScaleOrientations.Circular, position, this);
			}	
			// cleanup
			pen.Dispose();
		}

		/// <summary>
		/// Internal procedure called by Draw to draw Horizontal scales.
		/// </summary>
		private void DrawHorizontalScale(Graphics g, Font LabelFont, double ratio)
		{																
			double farEnd = 1.0-ratio;
			double nearEnd = 0.0+ratio;
			double rangeRatio;
			double minorStep = Math.Abs(majorMarksRepeat/minorMarksDivisions);
			int xPosition;
			
			double major = majorMarksStart;
			double upper = maximum;
			double lower = minimum;
			int iDivisions;
			int iLabelAfter;			
			Pen pen;

			// Can the scale be drawn?
			if (!enabled){return;}			

			pen = new Pen(color, (float)lineWidth);					
			if (lineEnabled)
			{
				g.DrawLine(pen, ScaleX(nearEnd), ScaleY(position), ScaleX(farEnd), ScaleY(position));
			}

			iDivisions = 0;
			iLabelAfter = labelAfter;
			
			if (minimum > maximum)
			{
				lower = maximum;
				upper = minimum;
			}
			if (major < lower)
			{
				major = lower;
			}
			while(minorStep > 0 && major >= (lower + minorStep))
			{
				major -= minorStep;
				iDivisions++;
			}						
			
			double range = upper - lower;			
			if (range > 0.0)
			{
				bool first = false;
				int iLabel = 0;
				Brush labelBrush = new SolidBrush(color);
				
				upper += VERY_SMALL_DOUBLE;								
				while(minorStep > 0 && major <= upper)
				{			
					rangeRatio = (major-lower) / range;									
					if (anticlockwise)
					{
						xPosition = ScaleX(farEnd - ((farEnd-nearEnd)*rangeRatio));
					}
					else
					{
						xPosition = ScaleX(nearEnd + ((farEnd-nearEnd)*rangeRatio));
					}
					if ((iDivisions != 0) || (!first && major < majorMarksStart-VERY_SMALL_DOUBLE))
					{												
						switch (markPosition)
						{
							case ScaleMarkPositions.Inside:
								g.DrawLine(pen, xPosition, ScaleY(position-0.05), xPosition, ScaleY(position+0.00));
								break;

							case ScaleMarkPositions.Outside:
								g.DrawLine(pen, xPosition, ScaleY(position+0.05), xPosition, ScaleY(position+0.00));
								break;

							default:
								// The -1 on the far end appears to offset the pixel rounding so
								// the centred mark extends equally on both sides.
								g.DrawLine(pen, xPosition, ScaleY(position+0.025), xPosition, ScaleY(position-0.025)-1);
								break;
						}	

						if (iDivisions == 0) {iDivisions = minorMarksDivisions;}
					}
					else
					{					
						first = true;
						switch (markPosition)
						{
							case ScaleMarkPositions.Inside:
								g.DrawLine(pen, xPosition, ScaleY(position-0.1), xPosition, ScaleY(position+0.00));
								break;

							case ScaleMarkPositions.Outside:
								g.DrawLine(pen, xPosition, ScaleY(position+0.1), xPosition, ScaleY(position+0.00));
								break;

							default:
								g.DrawLine(pen, xPosition, ScaleY(position+0.05), xPosition, 
									((ScaleY(position-0.05))-1));
								break;
						}

						if(iLabelAfter == 0 && labelsEnabled)
						{
							SizeF size = new SizeF();
							int yPosition=0;
							string label = GetLabel(major, iLabel);
							iLabel++;							
							size = g.MeasureString(label, LabelFont);
						
							if (labelPosition == ScaleMarkPositions.Inside)
							{
								if (markPosition == ScaleMarkPositions.Outside)
								{
									yPosition = ScaleY(position-0.05-0)-(int)size.Height;
								}
								else
								{
									yPosition = ScaleY(position-0.1-0)-(int)size.Height;
								}
							}
							else
							{
								if(markPosition == ScaleMarkPositions.Outside)
								{
									yPosition = ScaleY(position+0.10);
								}
								else
								{
									yPosition = ScaleY(position+0.05);
								}
							}

							g.DrawString(label, LabelFont, labelBrush, 
								(float)(int)(xPosition-0.5*size.Width), (float)yPosition);
							
							iLabelAfter = labelEvery;
						}
						iLabelAfter--;
						iDivisions = minorMarksDivisions;
					}
					iDivisions--;
					major+=minorStep;
				}	
				labelBrush.Dispose();

				// Draw the thresholds
				Rectangle rect = new Rectangle(xOffset, yOffset, xScale, yScale);					
				thresholds.Draw(g, ratio, rect, 
					ScaleOrientations.Horizontal, position, this);
			}	
			// Cleanup
			pen.Dispose();
		}

		/// <summary>
		/// Internal procedure called by Draw to draw Vertical scales
		/// </summary>
		private void DrawVerticalScale(Graphics g, Font LabelFont, double ratio)
		{								
			double nearEnd = 0.0 + ratio;
			double farEnd = 1.0 - ratio;
			double rangeRatio;
			double minorStep = Math.Abs(majorMarksRepeat/minorMarksDivisions);
			int yPosition;			
			double major = majorMarksStart;
			double upper = maximum;
			double lower = minimum;
			int iDivisions;
			int iLabelAfter;
			Pen pen;
			
			// Can the scale be drawn?
			if (!enabled)
			{
				return;
			}			
		
			pen = new Pen(color, (float)lineWidth);

			if (lineEnabled)
			{
				g.DrawLine(pen, ScaleX(position), ScaleY(farEnd),ScaleX(position), ScaleY(nearEnd));	
			}

			iDivisions = 0;
			iLabelAfter = labelAfter;
			
			if (minimum > maximum)
			{
				lower = maximum;
				upper = minimum;
			}
			if (major < lower)
			{
				major = lower;
			}
			while(minorStep > 0 && major >= (lower + minorStep))
			{
				major-= minorStep;
				iDivisions++;
			}
			
			double range = upper - lower;			
				
			if (range > 0.0)
			{
				bool first = false;
				int iLabel = 0;
				Brush labelBrush = new SolidBrush(color);
				upper += VERY_SMALL_DOUBLE;								
				while(minorStep > 0 && major <= upper)
				{															
					rangeRatio = (major-lower) / range;									
					if (anticlockwise)
					{
						yPosition = ScaleY(nearEnd + ((farEnd-nearEnd)*rangeRatio));
					}
					else
					{
						yPosition = ScaleY(farEnd - ((farEnd-nearEnd)*rangeRatio));
					}
					
					if ((iDivisions != 0) || (!first && major < majorMarksStart-VERY_SMALL_DOUBLE))
					{						
						switch (markPosition)
						{
							case ScaleMarkPositions.Inside:
								g.DrawLine(pen, ScaleX(position-0.05), yPosition, ScaleX(position+0.00), yPosition);
								break;

							case ScaleMarkPositions.Outside:
								g.DrawLine(pen, ScaleX(position+0.05), yPosition, ScaleX(position+0.00), yPosition);
								break;

							default: // Centred								
								g.DrawLine(pen, ScaleX(position+0.025), yPosition, ScaleX(position-0.025)-1, yPosition);
								break;
						}	
						if (iDivisions == 0) {iDivisions = minorMarksDivisions;}						
					}
					else
					{					
						first = true;
						switch (markPosition)
						{
							case ScaleMarkPositions.Inside:
								g.DrawLine(pen, ScaleX(position-0.1), yPosition, ScaleX(position+0.00), yPosition);
								break;

							case ScaleMarkPositions.Outside:
								g.DrawLine(pen, ScaleX(position+0.1), yPosition, ScaleX(position+0.00), yPosition);
								break;

							default:
								g.DrawLine(pen, ScaleX(position+0.05), yPosition, 
									ScaleX(position-0.05)-1, yPosition);
								break;
						}

						if(iLabelAfter == 0 && labelsEnabled)
						{
							SizeF size = new SizeF();
							int  xPosition=0;
							
							string label = GetLabel(major, iLabel);
							iLabel++;							
							size = g.MeasureString(label, LabelFont);	

							if (labelPosition == ScaleMarkPositions.Inside)
							{
								if (markPosition == ScaleMarkPositions.Outside)
								{
									xPosition = ScaleX(position-0.1)-(int)size.Width;
								}
								else
								{
									xPosition = ScaleX(position-0.15)-(int)size.Width;
								}
							}
							else
							{
								if(markPosition == ScaleMarkPositions.Outside)
								{
									xPosition = ScaleX(position+0.15);
								}
								else
								{
									xPosition = ScaleX(position+0.10);
								}
							}
							g.DrawString(label, LabelFont, labelBrush, 
								(float)xPosition, (float)(int)(yPosition-0.5*size.Height));	
																													
							iLabelAfter = labelEvery;
						}
						iLabelAfter--;						
						iDivisions = minorMarksDivisions;
					}
					iDivisions--;
					major+=minorStep;
				}	
				labelBrush.Dispose();				

				// Draw the thresholds
				Rectangle rect = new Rectangle(xOffset, yOffset, xScale, yScale);					
				thresholds.Draw(g, ratio, rect, ScaleOrientations.Vertical, position, this);
			}		
			// cleanup
			pen.Dispose();
		}
			
		/// <summary>
		/// Internal function used by the LabelPositioning routine
		/// to check for radial labelling, allow for negative angles etc.
		/// </summary>
		private PointF ExteriorAdjustment(SizeF size, double angle, PointF point)
		{
			PointF retVal = point;
	
			// The label is shifted by a share of its size that depends on its angle, so the label
			// box sits clear of the mark on the outer side. Example: at 180° X shifts by half the
			// width; at 270° it shifts by the whole width.
			if ( (angle >= 225 && angle <= 315) )
			{
				retVal.X -= (int)size.Width;
			}
			else if ( (angle >= 45 && angle <= 135) )
			{
				// Nothing to do;
			}
			else if ( (angle >= 135 && angle <= 225) )
			{
				retVal.X -= (int)((angle - 135)*size.Width / 90);
			}
			else
			{
				// Angles in the wrap-around band are brought into 315..405 so one linear formula
				// covers it. Example: 0° becomes 360°, which gives a shift of 45/90, half the
				// width.
				if (angle <= 45)
				{
					angle += 360;
				}
				retVal.X -= (int)((405 - angle)*size.Width / 90);
			}
				
			if ( (angle >= 45 && angle <= 135) )
			{
				retVal.Y -= (int)((135-angle)*size.Height / 90);
			}
			else if ( (angle >= 225 && angle <= 315 ) )
			{
				retVal.Y -= (int)((angle-225)*size.Height / 90);
			}
			else if ( (angle >= 135 && angle <= 225) )
			{
				// Nothing to do;
			}
			else
			{
				retVal.Y -= (int)size.Height;
			}
			return retVal;			
		}
	
		/// <summary>
		/// Internal function used by the LabelPositioning routine
		/// to check for radial labelling, allow for negative angles etc.
		/// </summary>
		private PointF InteriorAdjustment(SizeF size, double angle, PointF point)
		{
			// Inside labels are shifted towards the centre, the mirror of ExteriorAdjustment, with
			// narrower blend bands of 40° and 80°.
			PointF retVal = point;
			//Checking horizontal
			if ( (angle >= 200 && angle <= 340) )
			{
				// Nothing to do;
			}
			else if ( (angle >= 20 && angle <= 160) )
			{
				retVal.X -= (int)size.Width;
			}
			else if ( (angle >= 160 && angle <= 200) )
			{
				retVal.X -= (int)((200 - angle)*size.Width / 40);
			}
			else
			{
				// Angles at or below 20 are moved to 360..380 so the linear X shift runs
				// continuously through 0°.
				if (angle <= 20)
				{
					angle+=360;
				}
				retVal.X -= (int)((angle - 340)*size.Width / 40);
			}
			//Checking vertical
			if ( (angle >= 50 && angle <= 130) )
			{
				retVal.Y -= (int)((angle-50)*size.Height / 80);
			}
			else if ( (angle >= 230 && angle <= 310) )
			{
				retVal.Y -= (int)((310-angle)*size.Height / 80);
			}
			else if (	
				(angle >= 130 && angle <= 230)						
				)
			{
				retVal.Y -= (int)size.Height;
			}					
			return retVal;
		}
			
		/// <summary>
		/// Gets the label for a given value and index
		/// </summary>
		private string GetLabel(double value, int labelIndex)
		{
			string retVal;
			if (!labelNumeric)
			{
				// Missing or too few custom texts give an empty label instead of an error.
				if(labelsText != null && labelsText.Length > labelIndex)
				{
					retVal = labelsText[labelIndex];
				}
				else
				{
					retVal = "";
				}
			}
			else
			{
				// The value is multiplied by ScalingFactor and formatted with the format string
				// cached by DecimalPlaces.
				retVal = (value*scale).ToString(numericLabelFormat);
			}
			return retVal;
		}
			
		/// <summary>
		/// Auto adjusts the marks on the scale to a 'default'
		/// </summary>
		private bool AutoAdjustMarks()
		{
			bool retVal = false;
			if (autoAdjust)
			{
				double range = maximum - minimum;
				if(range > 0)
				{
				
					// Aim for about seven major intervals. The step is raised to the next value in
					// the 1, 2, 5 × 10^n series that is not smaller than range/7. Example: range
					// 100 gives 14.29, rounded up to 20.
					double interval = (range / 7);
					int NiceIndex;
					double PowerOfTen;
					double niceValue = FirstNiceNum(interval, out NiceIndex, out PowerOfTen);
						
					while(niceValue < interval)
						niceValue = NextNiceNum(ref NiceIndex, ref PowerOfTen);

					// start is the first multiple of niceValue at or above minimum. The check
					// steps back once if rounding in Ceiling overshot.
					double start = Math.Ceiling(minimum / niceValue);
					if ((start-1.0)*niceValue >= minimum)
					{
						start -= 1.0;
					}

					int newDivisions;
					// A step starting with 1 gets 2 divisions, with 2 gets 4, and with 5 gets 5.
					// This keeps the minor step at 5, 5 and 1 of the same power of ten.
					switch(NiceIndex)
					{
						case 0:
							newDivisions = 2;
							break;
						case 1:
							newDivisions = 4;
							break;
						default:							
							newDivisions = 5;
							break;
					}
					
					// Once one value changes, retVal forces the later fields to be written as
					// well. These writes go to the fields directly, so no property-change events
					// are raised for them.
					if (majorMarksStart != (niceValue * start))
					{
						retVal = true;
						majorMarksStart = niceValue * start;
					}
					if(retVal || (majorMarksRepeat != niceValue))
					{
						retVal = true;
						majorMarksRepeat = niceValue;
					}
					if(retVal || (labelEvery != 1))
					{
						retVal = true;
						labelEvery = 1;
					}
					if(retVal || (minorMarksDivisions != newDivisions))
					{
						retVal = true;
						minorMarksDivisions = newDivisions;
					}
				}			
			}
			return retVal;
		}

		/// <summary>
		/// Auto adjusts the decimal places on the scale to a 'default'
		/// </summary>
		private bool AutoAdjustDps()
		{
			bool retVal = false;
			if (autoAdjust)
			{
				double range = maximum - minimum;
				if (range > 0)
				{
					// The decimal count follows the order of magnitude of the range. Example:
					// range 100 gives log 2, so 2-2-1 = 0 places; range 0.5 gives 2-0 = 2 places.
					// The result is limited to 0..16.
					int diff = (int)Math.Log10(range);
					short newDecimalPlaces = (short)(2 - diff);
					if (range >= 1)
					{
						newDecimalPlaces -= 1;
					}
					if (newDecimalPlaces > 16)
					{
						newDecimalPlaces = 16;
					}
					else if (newDecimalPlaces < 0)
					{
						newDecimalPlaces = 0;
					}
					if (decimalPlaces != newDecimalPlaces)
					{
						retVal = true;
						// This goes through the property so numericLabelFormat is rebuilt and a
						// change event is raised.
						DecimalPlaces = newDecimalPlaces;
					}
				}
			}
			return retVal;
		}

		private double FirstNiceNum(double Interval, out int Index, out double PowerOfTen)
		{			
			// The largest power of ten not above Interval. The extra check corrects Log10 rounding
			// just below an exact power.
			int Power10 = (int)(Math.Floor(Math.Log10(Interval)));
			PowerOfTen = Math.Pow(10.0, Power10);
			if (PowerOfTen*10 <= Interval)
			{
				PowerOfTen*= 10;
			}
			Index = 0;
			return PowerOfTen;
		}			
		private double NextNiceNum(ref int Index, ref double PowerOfTen)
		{			
			double[] multiplier ={1,2,5};			
			Index++;
			if (Index>2) 
			{
				Index=0;
				PowerOfTen *= 10;
			}			
			// The index cycles 0→1→2 through the multipliers 1, 2 and 5, then moves to the next
			// power of ten.
			return multiplier[Index] * PowerOfTen;
		}		

		public double FractionToValue(double fraction)
		{
			return (minimum + (fraction*(maximum-minimum)));
		}
	
		/// <summary>
		/// A zero-width range maps every value to 0, avoiding a division by zero.
		/// </summary>
		public double ValueToFraction(double Value)
		{
			if (maximum != minimum)
			{
				return ((Value-minimum)/(maximum-minimum));
			}
			else
			{
				return 0.0;
			}
		}
			
		public float ValueToFraction(float Value)
		{
			if (maximum != minimum)
			{
				return ((Value-(float)minimum)/((float)maximum-(float)minimum));
			}
			else
			{
				return 0;
			}
		}	
						
		public double ValueToPosition(double Value, ScaleOrientations Orientation, double Ratio)
		{			
			// -1 is returned when the value lies outside Minimum..Maximum or the range is zero.
			double valueFraction=-1.0;
			double retVal = -1.0;						
			if (maximum != minimum)
			{
				valueFraction = ((Value-minimum)/(maximum-minimum));
			}
			
			// valueFraction checked for validity
			if (valueFraction >=0.0 && valueFraction <=1.0)
			{
				switch(Orientation)
				{
					case ScaleOrientations.Circular:
						if (anticlockwise)
						{
							// The circular result is an angle made non-negative by adding 360
							// repeatedly. Its sign convention differs from the drawing loop.
							retVal = -zeroAngle + (sweepAngle*valueFraction);
						}
						else
						{
							retVal = -zeroAngle - (sweepAngle*valueFraction);
						}
						while(retVal < 0)
							retVal+=360;
						break;
					
					case ScaleOrientations.Vertical:
						if (anticlockwise)
						{
							retVal = Ratio + ((1-(2*Ratio))*valueFraction);
						}
						else
						{
							retVal = 1-Ratio - ((1-(2*Ratio))*valueFraction);
						}
						break;
					case ScaleOrientations.Horizontal:
						if (!anticlockwise)
						{
							retVal = Ratio + ((1-(2*Ratio))*valueFraction);
						}
						else
						{
							retVal = 1-Ratio - ((1-(2*Ratio))*valueFraction);
						}
						break;
				}
			}
			return retVal;			
		}		

		private void OnChildPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Any change inside the threshold collection is reported as a single "Threshold"
			// change on this scale.
			OnPropertyChanged("Threshold");
		}

		/// <summary>
		/// Causes all resources to start connecting to the data server.
		/// </summary>
		public override void Connect()
		{
			if(thresholds != null)
			{
				thresholds.Connect();
			}
		}

		/// <summary>
		/// Causes all resources to start disconnecting from the data server.
		/// </summary>
		public override void Disconnect()
		{
			if(thresholds != null)
			{
				thresholds.Disconnect();
			}
		}
	}
}
