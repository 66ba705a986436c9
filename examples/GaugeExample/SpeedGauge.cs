/*
 * Draws a round gauge for one numeric threshold channel. The constructor copies the channel's
 * range and its Low and High thresholds into a Scale, and connects a Needle to the channel by name
 * through the server's FindObject. Each needle property change queues a repaint. Repaint then
 * draws the circular scale, the needle as a line from the centre, and the channel's formatted
 * value and units on a box filled with the channel's current colour.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using CyveDex.Channels;
using CyveDex.Controls;

namespace GaugeExample
{
	/// <summary>
	/// A round gauge: a circular scale with the channel's Low and High thresholds, a needle that
	/// follows the channel, and the channel's text on its threshold colour.
	/// </summary>
	public class SpeedGauge : Control
	{
		const double Ratio = 1.0;

		readonly Scale scale = new Scale();
		readonly Needle needle = new Needle();
		readonly NumericThresholdChannel channel;

		public SpeedGauge(CyveDex.Server server, NumericThresholdChannel channel)
		{
			this.channel = channel;
			BackColor = Color.White;
			BorderType = BorderType.Shaded;
			Shape = Shapes.Ellipse;

			// Range and thresholds are copied once here, so later changes to the channel's
			// Minimum, Maximum, Low or High do not reach the scale.
			scale.Minimum = channel.Minimum;
			scale.Maximum = channel.Maximum;
			scale.Thresholds.AddThreshold(channel.Low, channel.LowColor);
			scale.Thresholds.AddThreshold(channel.High, channel.HighColor);

			needle.ObjectSearch += server.FindObject;
			// The needle finds its channel by Name, so the channel must already be in the server's
			// Children before this control is built, as the form arranges.
			needle.Source = channel.Name;
			needle.PropertyChanged += (sender, e) => AddToQueue(true);
			needle.Connect();
		}

		public override void Repaint(bool FullRedraw, Graphics g)
		{
			base.Repaint(FullRedraw, g);
			if (resized)
			{
				CalculateDisplayRectangle();
				resized = false;
			}
			Rectangle area = DisplayRectangle;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			scale.Draw(g, area, ScaleOrientations.Circular, Font, Ratio);

			PointF centre = new PointF(area.Left + area.Width / 2f, area.Top + area.Height / 2f);
			double angle = scale.ValueToPosition(System.Convert.ToDouble(needle.Value), ScaleOrientations.Circular, Ratio);
			// ValueToPosition returns a negative angle for a value outside the scale's range, and
			// then no needle is drawn.
			if (angle >= 0)
			{
				double radians = angle * Math.PI / 180.0;
				// Angle 0 points straight up and 90 points left. For example, at 90 degrees the
				// tip is 0.35 of the width to the left of the centre.
				PointF tip = new PointF(
					(float)(centre.X - 0.35 * area.Width * Math.Sin(radians)),
					(float)(centre.Y - 0.35 * area.Height * Math.Cos(radians)));
				using (Pen pen = new Pen(needle.Color, 3f))
				{
					g.DrawLine(pen, centre, tip);
				}
			}

			string text = channel.ToString() + " " + channel.Units;
			SizeF size = g.MeasureString(text, Font);
			RectangleF box = new RectangleF(centre.X - size.Width / 2, area.Top + area.Height * 0.7f, size.Width, size.Height);
			using (Brush back = new SolidBrush(channel.Color))
			{
				g.FillRectangle(back, box);
			}
			g.DrawString(text, Font, Brushes.Black, box.Location);
		}
	}
}
