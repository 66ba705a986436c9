/*
 * Checks the gauge parts. Scale is drawn with a ratio of 0.2 into a 300 by 200 bitmap through Ink,
 * and the tests cover the area it covers, its labels and threshold marks, value and position
 * conversion, and automatic mark spacing. ThresholdCollection keeps value order and forwards
 * events. Needle is covered for source and destination links and for mapping input fractions. The
 * designer type converters are also checked. A scale, needle or collection is shared between steps
 * within a single test, so later asserts depend on the state earlier steps left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Threading.Tasks;
using CyveDex.Channels;
using CyveDex.Controls;
using Xunit;

namespace CyveDex.Tests
{
	public class GaugePartsTests
	{
		/// <summary>
		/// A 200 by 100 area placed inside a 300 by 200 bitmap, so anything drawn outside the area
		/// is still captured.
		/// </summary>
		static readonly Rectangle Area = new Rectangle(50, 50, 200, 100);

		/// <summary>Draws the scale into the middle of a white bitmap and returns the bounds and count of the pixels
		/// of one colour, or of any colour but white when none is given.</summary>
		static Rectangle Ink(Scale scale, ScaleOrientations orientation, Color? colour, out int count)
		{
			using (Bitmap bitmap = new Bitmap(300, 200))
			using (Graphics g = Graphics.FromImage(bitmap))
			using (Font font = new Font(FontFamily.GenericSansSerif, 8))
			{
				g.Clear(Color.White);
				scale.Draw(g, Area, orientation, font, 0.2);
				int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
				count = 0;
				for (int x = 0; x < bitmap.Width; x++)
					for (int y = 0; y < bitmap.Height; y++)
					{
						int argb = bitmap.GetPixel(x, y).ToArgb();
						// With no colour given, any non-white pixel counts as ink, which catches
						// labels and antialiased edges.
						if (colour == null ? argb != Color.White.ToArgb() : argb == colour.Value.ToArgb())
						{
							count++;
							left = Math.Min(left, x); right = Math.Max(right, x);
							top = Math.Min(top, y); bottom = Math.Max(bottom, y);
						}
					}
				// FromLTRB takes exclusive right and bottom edges, hence the plus one. No matching
				// pixel gives Rectangle.Empty.
				return count == 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
			}
		}

		[Fact]
		public void ScaleDrawsEachOrientationInsideItsArea()
		{
			Scale scale = new Scale { LabelsEnabled = false, Color = Color.Blue };
			foreach (ScaleOrientations orientation in Enum.GetValues(typeof(ScaleOrientations)))
			{
				int count;
				Rectangle ink = Ink(scale, orientation, Color.Blue, out count);
				Assert.True(count > 50, orientation.ToString());
				// One pixel of slack is allowed for pen width and antialiasing at the area's
				// edges.
				Assert.True(Rectangle.Inflate(Area, 1, 1).Contains(ink), orientation + " " + ink);
			}
		}

		[Fact]
		public async Task AScaleWithNoMarkStepStillDraws()
		{
			Scale scale = new Scale { LabelsEnabled = false, Color = Color.Blue, MajorMarksRepeat = 0 };
			foreach (ScaleOrientations orientation in Enum.GetValues(typeof(ScaleOrientations)))
			{
				int count = 0;
				// Drawing runs on a task and races a 10-second delay, so the test fails rather
				// than hangs if drawing with a zero mark step never returns.
				Task drawing = Task.Run(() => Ink(scale, orientation, Color.Blue, out count));
				Assert.Same(drawing, await Task.WhenAny(drawing, Task.Delay(10000)));
				Assert.True(count > 50, orientation.ToString());
			}
		}

		[Fact]
		public void NumericAndTextLabelsAreDrawn()
		{
			Scale scale = new Scale { LineEnabled = false };
			int numeric, none, text;
			Ink(scale, ScaleOrientations.Horizontal, null, out numeric);
			scale.LabelNumeric = false;
			Ink(scale, ScaleOrientations.Horizontal, null, out none);
			// Six label slots with only the first and last filled draw less ink than full numeric
			// labels but more than no labels.
			scale.LabelsText = new[] { "Lo", "", "", "", "", "Hi" };
			Ink(scale, ScaleOrientations.Horizontal, null, out text);

			Assert.True(numeric > text && text > none);
		}

		[Fact]
		public void ScaleConvertsValuesFractionsAndPositions()
		{
			Scale scale = new Scale { Minimum = 20, Maximum = 120 };

			// With range 20 to 120, 45 is 25 out of 100, a fraction of 0.25, and FractionToValue
			// reverses it.
			Assert.Equal(0.25, scale.ValueToFraction(45.0));
			Assert.Equal(0.25f, scale.ValueToFraction(45f));
			Assert.Equal(45.0, scale.FractionToValue(0.25));
			// The horizontal position is ratio plus (1 minus twice the ratio) times the fraction:
			// 100 gives fraction 0.8, so 0.2 + 0.6 × 0.8 = 0.68. Vertical is 1 minus that, 0.32,
			// and circular gives 720 − 210 − 300 × 0.8 = 270 degrees.
			Assert.Equal(0.2 + 0.6 * 0.8, scale.ValueToPosition(100, ScaleOrientations.Horizontal, 0.2), 9);
			Assert.Equal(1 - 0.2 - 0.6 * 0.8, scale.ValueToPosition(100, ScaleOrientations.Vertical, 0.2), 9);
			Assert.Equal(720 - 210 - 300 * 0.8, scale.ValueToPosition(100, ScaleOrientations.Circular, 0.2), 9);
			// A value past Maximum gives -1 instead of a position.
			Assert.Equal(-1.0, scale.ValueToPosition(121, ScaleOrientations.Horizontal, 0.2));
			// AntiClockwise swaps the horizontal and vertical results.
			scale.AntiClockwise = true;
			Assert.Equal(1 - 0.2 - 0.6 * 0.8, scale.ValueToPosition(100, ScaleOrientations.Horizontal, 0.2), 9);
			Assert.Equal(0.2 + 0.6 * 0.8, scale.ValueToPosition(100, ScaleOrientations.Vertical, 0.2), 9);
			// With Minimum equal to Maximum the span is zero and every fraction comes out as 0.
			scale.Minimum = 120;
			Assert.Equal(0.0, scale.ValueToFraction(45.0));
		}

		[Fact]
		public void AutoAdjustPicksNiceMarksAndDecimals()
		{
			Scale scale = new Scale { Maximum = 1000 };
			// Range 0 to 1000 gives major marks every 200 from 0, with 4 minor divisions and no
			// decimals.
			Assert.Equal(new object[] { 0.0, 200.0, 4, 0 }, new object[] { scale.MajorMarksStart, scale.MajorMarksRepeat, scale.MinorMarksDivisions, scale.DecimalPlaces });

			scale.Maximum = 85;
			scale.Minimum = 15;
			// Range 15 to 85 gives marks every 10, starting at 20, the first multiple of 10 at or
			// above 15, with 2 minor divisions.
			Assert.Equal(new object[] { 20.0, 10.0, 2, 0 }, new object[] { scale.MajorMarksStart, scale.MajorMarksRepeat, scale.MinorMarksDivisions, scale.DecimalPlaces });

			scale.Minimum = 0;
			scale.Maximum = 0.5;
			// Range 0 to 0.5 gives a step of 0.1, which needs 2 decimal places.
			Assert.Equal(new object[] { 0.0, 0.1, 2, 2 }, new object[] { scale.MajorMarksStart, scale.MajorMarksRepeat, scale.MinorMarksDivisions, scale.DecimalPlaces });

			// With AutoAdjust off, changing the range keeps the old step of 0.1.
			scale.AutoAdjust = false;
			scale.Maximum = 1000;
			Assert.Equal(0.1, scale.MajorMarksRepeat);
			// Inside BeginInit, turning AutoAdjust back on recomputes from the range of 0 to 1000,
			// giving 200, but the Maximum of 50 set during init does not trigger another
			// adjustment.
			scale.BeginInit();
			scale.AutoAdjust = true;
			scale.Maximum = 50;
			Assert.Equal(200.0, scale.MajorMarksRepeat);
		}

		[Fact]
		public void ThresholdsStayInValueOrder()
		{
			ThresholdCollection thresholds = new ThresholdCollection();
			thresholds.AddThreshold(50);
			thresholds.AddThreshold(10, Color.Blue);
			thresholds.AddThreshold(90);
			thresholds.AddThreshold(50, Color.Green);
			// Replacing by index also re-sorts: 10 is replaced by 70, which moves between 50 and
			// 90.
			thresholds[0] = new Threshold(70);

			List<double> values = new List<double>();
			foreach (Threshold t in thresholds)
				values.Add(t.Value);
			Assert.Equal(new[] { 50.0, 50.0, 70.0, 90.0 }, values);
			// Of the two thresholds at 50, the one added later (Green) sorts after the earlier
			// one.
			Assert.Equal(Color.Green, thresholds[1].MarkColor);

			Threshold old = thresholds[3], replacement = new Threshold(95);
			thresholds[3] = replacement;
			List<object> senders = new List<object>();
			thresholds.PropertyChanged += (sender, e) => senders.Add(sender);
			// The replaced threshold no longer forwards PropertyChanged; only the replacement
			// does, with itself as the sender.
			old.MarkColor = Color.Blue;
			replacement.MarkColor = Color.Blue;
			Assert.Equal(new object[] { replacement }, senders);
		}

		[Fact]
		public void ThresholdsAreDrawnAsMarksAtTheirValue()
		{
			Scale scale = new Scale { LabelsEnabled = false, Color = Color.Blue };
			scale.Thresholds.AddThreshold(80, Color.Red);
			scale.Thresholds.AddThreshold(30, Color.Green);
			// Thresholds are sorted on add, so index 0 is the green one at 30, and disabling it
			// leaves no green pixels.
			scale.Thresholds[0].Enabled = false;
			int red, green;
			Rectangle mark = Ink(scale, ScaleOrientations.Horizontal, Color.Red, out red);
			Ink(scale, ScaleOrientations.Horizontal, Color.Green, out green);

			// 80 on the default scale is fraction 0.8, so the red mark should cover x = 50 + 200 ×
			// 0.68 = 186.
			int tick = Area.Left + (int)(Area.Width * (0.2 + 0.6 * 0.8));
			Assert.True(mark.Left <= tick && tick < mark.Right, mark.ToString());
			Assert.Equal(0, green);
		}

		[Fact]
		public void ResetThresholdsKeepsTheScaleListening()
		{
			Server server = new Server();
			NumericChannel speed = new NumericChannel();
			server.Children.Add("Speed", speed);
			Scale scale = new Scale();
			scale.ObjectSearch += server.FindObject;
			List<string> changes = new List<string>();
			scale.PropertyChanged += (sender, e) => changes.Add(e.PropertyName);

			scale.ResetThresholds();
			scale.Thresholds.AddThreshold(40);
			scale.Thresholds[0].Value = 45;

			// ResetThresholds raises Thresholds once, then both the add and the value change raise
			// Threshold, so the new collection is still wired to the scale.
			Assert.Equal(new[] { "Thresholds", "Threshold", "Threshold" }, changes);
			// Thresholds added after the reset search for objects through the scale's
			// ObjectSearch, which reaches the server.
			Assert.Same(speed, scale.Thresholds[0].SearchObject("Speed"));
		}

		[Fact]
		public void NeedleFollowsItsSourceAndWritesItsDestination()
		{
			Server server = new Server();
			NumericChannel speed = new NumericChannel(), setpoint = new NumericChannel();
			server.Children.Add("Speed", speed);
			server.Children.Add("Setpoint", setpoint);
			speed.Value = new CyveDex.Values.Double(25);
			Needle needle = new Needle();
			needle.ObjectSearch += server.FindObject;
			needle.Source = "Speed";
			needle.Destination = "Setpoint";
			needle.Connect();

			Assert.Equal(25.0, System.Convert.ToDouble(needle.Value));
			speed.Value = new CyveDex.Values.Double(30);
			// Each change of the source is passed on to the destination channel.
			Assert.Equal(30.0, setpoint.Value.ToDouble());
			// Input is a fraction of the range: 0.6 on a default scale writes 60.
			needle.SetValueFromInput(0.6, true, new Scale());
			Assert.Equal(60.0, setpoint.Value.ToDouble());

			// Disconnecting drops both channels and sets both the needle and its destination to
			// NotConnected, and the later change of 10 on speed is not followed.
			needle.Disconnect();
			speed.Value = new CyveDex.Values.Double(10);
			Assert.Null(needle.SourceChannel);
			Assert.Null(needle.DestinationChannel);
			Assert.Same(CyveDex.Values.Values.NotConnected, needle.Value);
			Assert.Same(CyveDex.Values.Values.NotConnected, setpoint.Value);
		}

		[Fact]
		public void NeedleMapsFractionsByItsRangeSource()
		{
			NumericChannel source = new NumericChannel { Minimum = 10, Maximum = 50 };
			Scale scale = new Scale { Minimum = -100, Maximum = 100 };
			Needle needle = new Needle { RangeSource = NeedleRangeSources.Self };
			needle.SourceChannel = source;

			// Self uses the needle's own range: 0.6 gives 60.
			needle.SetValueFromInput(0.6, true, null);
			Assert.Equal(60.0, needle.Value);
			needle.RangeSource = NeedleRangeSources.Source;
			// Source uses the source channel's range of 10 to 50: 10 + 0.25 × 40 = 20.
			needle.SetValueFromInput(0.25, true, null);
			Assert.Equal(20.0, needle.Value);
			needle.RangeSource = NeedleRangeSources.Scale;
			// Scale uses the scale's range of -100 to 100: -100 + 0.75 × 200 = 50. Without a scale
			// the result is 0.
			needle.SetValueFromInput(0.75, true, scale);
			Assert.Equal(50.0, needle.Value);
			needle.SetValueFromInput(0.75, true, null);
			Assert.Equal(0.0, needle.Value);
		}

		[Fact]
		public void WithoutUpdateOnDragOnlyTheReleaseSetsTheValue()
		{
			Needle needle = new Needle { RangeSource = NeedleRangeSources.Self, UpdateOnDrag = false };
			List<string> changes = new List<string>();
			needle.PropertyChanged += (sender, e) => changes.Add(e.PropertyName);

			// With UpdateOnDrag off, a non-final input only raises TempValue and leaves Value
			// alone.
			needle.SetValueFromInput(0.3, false, null);
			Assert.Equal(0.0, needle.Value);
			needle.SetValueFromInput(0.4, true, null);

			Assert.Equal(40.0, needle.Value);
			// The final input sets Value to 40, so TempValue and Value are each raised once.
			Assert.Equal(new[] { "TempValue", "Value" }, changes);
		}

		[Fact]
		public void ConvertersDescribeInstancesForTheDesigner()
		{
			ThresholdCollection thresholds = new ThresholdCollection(new[] { new Threshold(5), new Threshold(7) });
			InstanceDescriptor collection = (InstanceDescriptor)TypeDescriptor.GetConverter(thresholds).ConvertTo(thresholds, typeof(InstanceDescriptor));
			InstanceDescriptor plain = (InstanceDescriptor)TypeDescriptor.GetConverter(typeof(Threshold)).ConvertTo(new Threshold(), typeof(InstanceDescriptor));
			InstanceDescriptor changed = (InstanceDescriptor)TypeDescriptor.GetConverter(typeof(Threshold)).ConvertTo(new Threshold(5), typeof(InstanceDescriptor));
			TypeConverter expandable = TypeDescriptor.GetConverter(typeof(Needle));
			InstanceDescriptor needle = (InstanceDescriptor)expandable.ConvertTo(new Needle(), typeof(InstanceDescriptor));
			// FillStylesConverter is not public, so it is created through reflection with the
			// non-public flag.
			TypeConverter fillStyles = (TypeConverter)Activator.CreateInstance(typeof(Needle).Assembly.GetType("CyveDex.Controls.FillStylesConverter"), true);

			// The collection is described by a constructor taking the threshold array, so the
			// values 5 and 7 travel as its argument.
			Assert.Equal(new[] { 5.0, 7.0 }, Array.ConvertAll((Threshold[])((object[])collection.Arguments)[0], t => t.Value));
			Assert.Equal(typeof(Threshold), plain.MemberInfo.DeclaringType);
			// A default threshold is fully described by its constructor. One with a changed value
			// has IsComplete false, so its remaining properties are written separately.
			Assert.True(plain.IsComplete);
			Assert.False(changed.IsComplete);
			Assert.True(expandable.CanConvertTo(typeof(InstanceDescriptor)));
			Assert.IsType<ExpandableObjectTypeConverter>(TypeDescriptor.GetConverter(typeof(Scale)));
			Assert.Equal(typeof(Needle), needle.MemberInfo.DeclaringType);
			Assert.True(fillStyles.GetStandardValuesSupported());
			// The standard values are display names, in the order the converter lists them.
			Assert.Equal(new object[] { "Solid Fill", "Segmented Fill", "Permanent Fill" }, new ArrayList(fillStyles.GetStandardValues()).ToArray());
		}
	}
}
