/*
 * Represents one threshold mark on a scale and draws it as a triangle, a line or a circle. Every
 * property setter raises PropertyChanged only when the stored value actually changes. Draw turns
 * the value into a fraction through the scale and calls SetUpScaling with the drawing rectangle.
 * It then hands off to a vertical, horizontal or circular routine, each of which picks its
 * geometry from MarkStyle and MarkPosition. The circular routine places marks on the ellipse
 * inscribed in the rectangle using CalcPoint. It draws in a translated and rotated frame and
 * restores the saved transform afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CyveDex.Controls
{
	/// <summary>
	/// ObjectTypeConverter emits a parameterless-constructor InstanceDescriptor, marked complete
	/// when IsDefaultState finds no property to serialize, which depends on the DefaultValue
	/// attributes and ShouldSerializeMarkColor below.
	/// </summary>
	[TypeConverter(typeof(ObjectTypeConverter))]
	[DefaultProperty("Value")]
	public class Threshold : SubObject
	{
		bool enabled;
		double value;
		/// <summary>
		/// useForFill is the only field set by its initializer rather than by Initialise.
		/// </summary>
		bool useForFill = true;
		ThresholdMarkStyles style;
		double markSize;
		Color color;
		ScaleMarkPositions markPosition;
		public Threshold()
		{
			Initialise(0, Color.Red);
		}
		public Threshold(double Value, Color MarkColor)
		{
			Initialise(Value, MarkColor);
		}
		public Threshold(double Value)
		{
			Initialise(Value, Color.Red);
		}
		/// <summary>
		/// Shared by all three constructors; these defaults must match the DefaultValue attributes
		/// and ShouldSerializeMarkColor, or a fresh instance would not count as default and would
		/// be serialized property by property.
		/// </summary>
		private void Initialise(double Value, Color Clr)
		{
			this.value = Value;
			markSize = 0.08;
			enabled = true;
			style = ThresholdMarkStyles.Triangle;
			markPosition = ScaleMarkPositions.Outside;
			color = Clr;
		}
		
		[DefaultValue(0.0)]
		[Category("Threshold")]
		[Description("Gets or sets the value at which the Threshold is drawn")]
		public double Value
		{
			get
			{
				return value;
			}
			set
			{
				// Comparing first keeps assignments of an unchanged value from notifying
				// listeners; because NaN never equals itself, assigning NaN raises the event every
				// time.
				if(this.value != value)
				{
					this.value = value;
					OnPropertyChanged("Value");
				}
			}
		}

		[Description("Gets or sets the Color of the Threshold mark")]
		[Category("Threshold")]
		public Color MarkColor
		{
			get
			{
				return color;
			}
			set
			{
				if(this.color != value)
				{
					color = value;
					OnPropertyChanged("MarkColor");
				}
			}
		}

		/// <summary>
		/// MarkColor has no DefaultValue attribute, so the component model finds this method by
		/// name to decide serialization; Red matches the default given by Initialise.
		/// </summary>
		private bool ShouldSerializeMarkColor()
		{
			return (color!=Color.Red);
		}

		/// <summary>
		/// Goes through the setter, so a change raises PropertyChanged.
		/// </summary>
		public void ResetMarkColor()
		{
			MarkColor=Color.Red;
		}

		[DefaultValue(true)]
		[Description("Gets or sets whether the Threshold is Enabled")]
		[Category("Threshold")]
		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				if(enabled != value)
				{
					enabled = value;
					OnPropertyChanged("Enabled");
				}
			}
		}

		[DefaultValue(true)]
		[Category("Threshold")]
		[Description("Whether the threshold is used for the display of fill on a scale.")]
		public bool UseForFill
		{
			get { return useForFill;}
			set
				{
				if (useForFill != value)
				{
					useForFill = value;
					OnPropertyChanged("UseForFill");
				}
			}
		}
		[Category("Threshold")]
		[DefaultValue(ThresholdMarkStyles.Triangle)]
		[Description("Gets or sets the style of the Threshold Mark")]
		public ThresholdMarkStyles MarkStyle
		{
			get
			{
				return style;
			}
			set
			{
				if(style != value)
				{
					style = value;	
					OnPropertyChanged("MarkStyle");
				}
				
			}
		}

		[Description("Gets or sets the position of the Threshold Mark relative to the Scale line")]
		[Category("Threshold")]		
		[DefaultValue(ScaleMarkPositions.Outside)]
		public ScaleMarkPositions MarkPosition
		{
			get
			{
				return markPosition;
			}
			set
			{
				if(markPosition !=value)
				{
					markPosition = value;
					OnPropertyChanged("MarkPosition");
				}
			}
		}

		[DefaultValue(0.08)]
		[Category("Threshold")]		
		[Description("Gets or sets the size of the Threshold Mark, as a proportion of the control (0..1)")]
		public double MarkSize
		{
			get
			{
				return markSize;
			}
			set
			{
				if(markSize !=value)
				{
					markSize = value;
					OnPropertyChanged("MarkSize");
				}
			}
		}

		/// <summary>
		/// Ratio is passed to the scale's ValueToPosition and, for circular scales, also multiplies
		/// markSize; Position is the fraction across the rectangle where the scale line sits.
		/// </summary>
		public void Draw(Graphics g, double Ratio, Rectangle DrawRect, ScaleOrientations Orientation, double Position, Scale objScale)
		{
			if (!enabled) return;	
			
			double FractionalValue;

			// A negative result is treated as not drawable, so nothing is drawn; for the circular
			// orientation the result is used as an angle in degrees.
			FractionalValue = objScale.ValueToPosition(value, Orientation, Ratio);
			if (FractionalValue<0)
				return;
			SolidBrush myMarkBrush = new SolidBrush(color);
			Pen myMarkPen = new Pen(color, 3f);
			// Must run before any drawing routine because ScaleX, ScaleY and CalcPoint read the
			// fields it sets.
			SetUpScaling(DrawRect);
			switch (Orientation)
			{
				case ScaleOrientations.Circular:
					DrawThresholdMark(g, FractionalValue, Ratio, myMarkBrush, myMarkPen);
					break;
				case ScaleOrientations.Vertical:
					DrawVerticalThresholdMark(g, FractionalValue, Position, myMarkBrush, myMarkPen);
					break;
				case ScaleOrientations.Horizontal:
					DrawHorizontalThresholdMark(g, FractionalValue, Position, myMarkBrush, myMarkPen);
					break;
			}
			myMarkBrush.Dispose();
			myMarkPen.Dispose();

		}

		private void DrawVerticalThresholdMark(Graphics g, double Fraction, double Position, Brush brush, Pen pen)
		{
			int MarkLength;
			int Offset;
			
			int lMarkLength;
			int lOffsetP = 0;

			// Mark size follows the mean of width and height: markSize 0.08 on a 200x100 rectangle
			// gives 0.08*150 = 12 pixels, with Offset 6.
			MarkLength = (int)(markSize*((xScale+yScale)/2.0));
			Offset = MarkLength/2;

			// The apex sits at the value, and the base is 2*Offset wide and MarkLength away.
			// Outside points right with a one-pixel gap, Inside points left, and On straddles the
			// line by Offset on each side.
			if(style==ThresholdMarkStyles.Triangle)
			{
				Point[] MarkPoints;
				MarkPoints = new Point[3];
				MarkPoints[0].Y = ScaleY(Fraction);
				MarkPoints[1].Y = ScaleY(Fraction)+Offset;
				MarkPoints[2].Y = ScaleY(Fraction)-Offset;
				if (markPosition == ScaleMarkPositions.Outside)
				{
					MarkPoints[0].X = ScaleX(Position)+1;
					MarkPoints[1].X = MarkPoints[2].X = ScaleX(Position)+MarkLength+1;
				}
				else if (markPosition == ScaleMarkPositions.Inside)
				{
					MarkPoints[0].X = ScaleX(Position);
					MarkPoints[1].X = MarkPoints[2].X = ScaleX(Position) -MarkLength;
				}
				else // On the Scale Line
				{
					MarkPoints[0].X = ScaleX(Position)-Offset;
					MarkPoints[1].X = MarkPoints[2].X = ScaleX(Position)+Offset;
				}
				g.FillPolygon(brush, MarkPoints);
			}
			else if(style==ThresholdMarkStyles.Line)
			{
				if (markPosition == ScaleMarkPositions.Outside)
				{
					// lMarkLength and lOffsetP are the x coordinates of the two line ends, not
					// lengths.
					lMarkLength = ScaleX(Position)+MarkLength+1;
					lOffsetP = ScaleX(Position)+1;
				}
				else if (markPosition == ScaleMarkPositions.Inside)
				{
					lOffsetP = ScaleX(Position);
					lMarkLength = ScaleX(Position) - MarkLength;
				}
				else // On
				{
					lMarkLength = ScaleX(Position)+Offset;
					lOffsetP = ScaleX(Position)-Offset;
				}
				g.DrawLine(pen, lMarkLength, ScaleY(Fraction), lOffsetP, ScaleY(Fraction));

			}
			else if(style==ThresholdMarkStyles.Circle)
			{
				Point Marker;
				// FillEllipse takes the top-left corner, so subtracting Offset from Y centres the
				// circle on the value. X starts at the line for Outside and moves left by
				// MarkLength for Inside or by Offset for On.
				Marker = new Point(ScaleX(Position), ScaleY(Fraction)-Offset);
				if (markPosition == ScaleMarkPositions.Inside)
					Marker.X -= MarkLength;
				else if (markPosition == ScaleMarkPositions.On)
					Marker.X -=Offset;
				g.FillEllipse(brush, Marker.X, Marker.Y, MarkLength, MarkLength);

			}
		}
		/// <summary>
		/// Here the value runs along x and the scale line is at y = ScaleY(Position). Outside
		/// extends toward larger y, which is downward on screen, and Inside toward smaller y.
		/// </summary>
		private void DrawHorizontalThresholdMark(Graphics g, double Fraction, double Position, Brush brush, Pen pen)
		{
			//This is a replica of the VertialThreshold code,
			//except with x's and y's exchanged.
			//See appropriate comments in that method.
			int MarkLength;
			int Offset;
			
			int lMarkLength;
			int lOffsetP = 0;

			MarkLength = (int)(markSize*((xScale+yScale)/2.0));
			Offset = MarkLength/2;

			if(style==ThresholdMarkStyles.Triangle)
			{
				Point[] MarkPoints;
				MarkPoints = new Point[3];
				MarkPoints[0].X = ScaleX(Fraction);
				MarkPoints[1].X = ScaleX(Fraction)+Offset;
				MarkPoints[2].X = ScaleX(Fraction)-Offset;
				if (markPosition == ScaleMarkPositions.Outside)
				{
					MarkPoints[0].Y = ScaleY(Position);
					MarkPoints[1].Y = MarkPoints[2].Y = ScaleY(Position)+MarkLength;
				}
				else if (markPosition == ScaleMarkPositions.Inside)
				{
					MarkPoints[0].Y = ScaleY(Position);
					MarkPoints[1].Y = MarkPoints[2].Y = ScaleY(Position) -MarkLength;
				}
				else // On the Scale Line
				{
					MarkPoints[0].Y = ScaleY(Position)-Offset;
					MarkPoints[1].Y = MarkPoints[2].Y = ScaleY(Position)+Offset;
				}
				g.FillPolygon(brush, MarkPoints);
			}
			else if(style==ThresholdMarkStyles.Line)
			{
				if (markPosition == ScaleMarkPositions.Outside)
				{
					lMarkLength = ScaleY(Position) + MarkLength+1;
					lOffsetP = ScaleY(Position)+1;
				}
				else if (markPosition == ScaleMarkPositions.Inside)
				{
					lOffsetP = ScaleY(Position);
					lMarkLength = ScaleY(Position) - MarkLength;
				}
				else // On
				{
					lMarkLength = ScaleY(Position)+Offset;
					lOffsetP = ScaleY(Position)-Offset;
				}
				g.DrawLine(pen, ScaleX(Fraction),lMarkLength, ScaleX(Fraction), lOffsetP);

			}
			else if(style==ThresholdMarkStyles.Circle)
			{
				Point Marker;
				// Subtracting Offset from X centres the circle on the value; Y is shifted as in
				// the vertical routine.
				Marker = new Point(ScaleX(Fraction)-Offset, ScaleY(Position));
				if (markPosition == ScaleMarkPositions.Inside)
					Marker.Y -= MarkLength;
				else if (markPosition == ScaleMarkPositions.On)
					Marker.Y -=Offset;
				g.FillEllipse(brush, Marker.X, Marker.Y, MarkLength, MarkLength);

			}

	

		}
		/// <summary>
		/// Finds the point at the given angle on the ellipse inscribed in the scaling rectangle,
		/// scaled by length, where 1 is the edge. Adding 180 makes angle 0 the top and 90 the left,
		/// since screen y grows downward.
		/// </summary>
		private void CalcPoint(float length, float angle,out PointF point)
		{
			float fX;
			float fY;
			float fC;
			float fC1;
			float fC2;
			float fC3;
			float fC4;
			angle = angle + 180;
			fX = (float)Math.Sin(angle*Math.PI/180);
			fY = (float)Math.Cos(angle*Math.PI/180);
			fC1 = fY * fY;
			fC2 = fX * fX;
			fC3 = xScale*length*0.5f;
			fC4 = yScale*length*0.5f;
			// This is the ellipse radius in polar form, ab/sqrt(b²sin² + a²cos²). For a 200x100
			// rectangle at angle 0, a=100 and b=50, giving 50, so the point lies 50 pixels above
			// the centre.
			fC = (float)Math.Sqrt((fC4*fC4*fC3*fC3)/(fC4*fC4*fC2 + fC3*fC3*fC1));
			point = new PointF((float)(xOffset + xScale*0.5 + fC*fX),(float)(yOffset + yScale*0.5 + fC*fY));
		}
		private void DrawThresholdMark(Graphics g, double Angle, double Ratio, Brush brush, Pen pen)
		{
			double MarkLength;
			
			// Here MarkLength is a fraction, not pixels; the pixel size is
			// MarkLength*(xScale+yScale)*0.25. For markSize 0.08, Ratio 1 and a 200x100 rectangle,
			// that gives 6.
			MarkLength = markSize*Ratio;
			if(style==ThresholdMarkStyles.Triangle)
			{
				PointF[] MarkPoints;
				float Ex, Ey;
				Matrix Saved = g.Transform;
				MarkPoints = new PointF[3];
				Ex = (float)(MarkLength*(xScale+yScale)*0.25);
				Ey = (float)(MarkLength*(xScale+yScale)*0.25);
				if (markPosition != ScaleMarkPositions.On)
				{
					// Threshold Position on Outside or Inside of Scale
					CalcPoint(1, (float)Angle, out MarkPoints[0]);
					// point[0] is the center of the mark in device units
					g.TranslateTransform(MarkPoints[0].X, MarkPoints[0].Y);
					// Storing the translation in the current transform.
					MarkPoints[0].X = MarkPoints[0].Y = 0;

					// Points are in a local frame with the apex at the origin. After the rotation,
					// local +y points away from the centre, so positive Ey lies outside the
					// ellipse and negative Ey inside.
					if (markPosition == ScaleMarkPositions.Outside)
					{
						MarkPoints[1].X = Ex;
						MarkPoints[1].Y = Ey;
						MarkPoints[2].X = -Ex;
						MarkPoints[2].Y = Ey;
					}
					else
					{
						// Inside
						MarkPoints[1].X = Ex;
						MarkPoints[1].Y = -Ey;
						MarkPoints[2].X = -Ex;
						MarkPoints[2].Y = -Ey;
					}
				}
				else 
				{

					// Pulling the apex inward by MarkLength/2 of the radius makes the triangle
					// straddle the edge. On a round scale the apex sits half the mark height
					// inside the edge and the base half outside.
					CalcPoint((float)(1-MarkLength/2.0), (float)Angle, out MarkPoints[0]);
					// point[0] is the center of the mark in device units
					g.TranslateTransform(MarkPoints[0].X, MarkPoints[0].Y);
					// Storing the translation in the current transform.
					MarkPoints[0].X = MarkPoints[0].Y = 0;

					MarkPoints[1].X = Ex;
					MarkPoints[1].Y = Ey;
					MarkPoints[2].X = -Ex;
					MarkPoints[2].Y = Ey;
				}
				// The rotation is applied after the translation, so it turns the mark about its
				// own anchor point. The angle 180-Angle turns local +y outward: at Angle 0 (top)
				// +y points up, and at 90 (left) it points left.
				g.RotateTransform((float)(180-Angle));

				g.FillPolygon(brush, MarkPoints);
				// The saved transform is restored so later drawing on the same Graphics is not
				// shifted or rotated.
				g.Transform = Saved;
			}
			else if(style==ThresholdMarkStyles.Line)
			{
				Matrix Saved = g.Transform;
				PointF Center;
				PointF MarkP;
				float Dist;
				MarkP = new PointF();
				MarkP.X = 0;
				Dist = (float)(MarkLength*(xScale+yScale)*0.25);
				// The line runs from the anchor for Dist pixels along the local y axis, outward
				// for Outside and On and inward for Inside.
				if(markPosition == ScaleMarkPositions.Outside)
				{
					CalcPoint(1, (float)Angle, out Center);
					MarkP.Y = Dist;
				}
				else if(markPosition == ScaleMarkPositions.Inside)
				{
					CalcPoint(1, (float)Angle, out Center);
					MarkP.Y = -Dist;
				}
				else
				{
					CalcPoint((float)(1-MarkLength/2.0), (float)Angle, out Center);
					MarkP.Y = Dist;
				}
				g.TranslateTransform(Center.X, Center.Y);
				Center.X = Center.Y = 0;
				g.RotateTransform((float)(180-Angle));
				g.DrawLine(pen, Center, MarkP);
				g.Transform = Saved;
			}
			else if (style==ThresholdMarkStyles.Circle)
			{
				PointF Center;
				Matrix Saved = g.Transform;
				CalcPoint(1, (float)Angle, out Center);
				
				float Side = (float)(MarkLength*(xScale+yScale)*0.25);
				g.TranslateTransform(Center.X, Center.Y);
				// Moving the centre by 1.1 times the radius leaves a small gap between the circle
				// and the scale line; On centres the circle on the edge.
				if (markPosition == ScaleMarkPositions.Outside)
					Center.Y = Side*1.1f;
				else if (markPosition == ScaleMarkPositions.Inside)
					Center.Y = -Side*1.1f;
				else
					Center.Y = 0;

				g.RotateTransform((float)(180-Angle));
				g.FillEllipse(brush, -Side, Center.Y-Side, 2*Side, 2*Side);
				g.Transform = Saved;
			}
		}


	}
}
