/*
 * Checks with xUnit how the CyveDex value types behave in arithmetic, comparison, equality,
 * formatting and conversion, and how messages and faults compare and print. Each test builds
 * values directly and asserts their results. Where a result depends on culture, the expected text
 * is either produced with the invariant culture or formatted on the spot with the current culture,
 * so the tests pass on any machine. One test swaps the thread culture and restores it in a finally
 * block so that no later test runs under it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using CyveDex.Channels;
using CyveDex.Logic.Message;
using CyveDex.Values;
using Xunit;

namespace CyveDex.Tests
{
	public class ValueTests
	{
		/// <summary>
		/// Fixed culture for expected strings that must not change with the machine's regional
		/// settings.
		/// </summary>
		static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

		/// <summary>
		/// Formats a number the way the current culture would, so expected text matches the input
		/// or output that the code under test produces with that same culture.
		/// </summary>
		static string Current(double number)
		{
			return number.ToString(CultureInfo.CurrentCulture);
		}

		[Fact]
		public void ValuesDoArithmeticCompareFormatAndConvert()
		{
			Value count = new Integer(7);
			Value level = new CyveDex.Values.Double(2.5);

			// The expected results show how mixed operations behave: Integer 7 / 5 gives 1.0, so
			// division stays integral, while Double 2.5 / 2 gives 1.25. Text "3" is read as a
			// number, so 7 + "3" is 10.
			Assert.Equal(12.0, count.Add(new Integer(5)).ToDouble());
			Assert.Equal(2.0, count.Subtract(new Integer(5)).ToDouble());
			Assert.Equal(35.0, count.Multiply(new Integer(5)).ToDouble());
			Assert.Equal(1.0, count.Divide(new Integer(5)).ToDouble());
			Assert.Equal(1.25, level.Divide(new Integer(2)).ToDouble());
			Assert.Equal(10.0, count.Add(new Text("3")).ToDouble());
			// The increment and decrement operators work on a variable declared as Value: 2.5
			// becomes 3.5, then 1.5 after two decrements.
			level++;
			Assert.Equal(3.5, level.ToDouble());
			level--;
			level--;
			Assert.Equal(1.5, level.ToDouble());
			Assert.True(new Integer(3) < new Integer(4));
			Assert.True(new CyveDex.Values.Double(2) > 1.5);
			Assert.True(level == new CyveDex.Values.Double(1.5).ToDouble());
			Assert.Equal("ab", new Text("a").Add(new Text("b")).ToString());
			Assert.Equal("FF", new Integer(255).ToString("X", Invariant));
			Assert.Equal("-17", new Integer(-15).ToString("O", Invariant));
			Assert.Equal("1,234.50", new CyveDex.Values.Double(1234.5).ToString("N2", Invariant));
			Assert.Equal("2026-12-14", new CyveDex.Values.DateTime(new System.DateTime(2026, 12, 14)).ToString("yyyy-MM-dd", Invariant));
			Assert.Equal(42L, System.Convert.ToInt64(new Integer(42)));
			Assert.True(System.Convert.ToBoolean(new Text("true")));
			Assert.Equal(90.0, new CyveDex.Values.TimeSpan(new System.TimeSpan(0, 1, 30)).ToDouble());
			Assert.Equal(Math.PI, Values.Values.Pi.ToDouble());
		}

		[Fact]
		public void MismatchedOperandsGiveMarkersNotExceptions()
		{
			// Failed operations return shared marker instances instead of throwing, so Assert.Same
			// checks the exact instance. Text that is not a number, such as "one", gives
			// TypeMismatch, unlike the "3" that was added above.
			Assert.Same(Values.Values.TypeMismatch, new Integer(1).Add(new Text("one")));
			Assert.Same(Values.Values.TypeMismatch, new CyveDex.Values.Double(1).Add(new Text("one")));
			Assert.Same(Values.Values.TypeMismatch, new CyveDex.Values.DateTime(System.DateTime.Now).Add(new Integer(1)));
			Assert.Same(Values.Values.OperationNotSupported, new Text("a").Subtract(new Text("b")));
			// Incrementing a null Value does not throw; the variable ends up holding the
			// TypeMismatch marker.
			Value missing = null;
			missing++;
			Assert.Same(Values.Values.TypeMismatch, missing);
			// Unparsable text is handled differently by each type: Double gives NaN and Integer
			// gives 0.
			Assert.True(double.IsNaN(new CyveDex.Values.Double("pump").ToDouble()));
			Assert.Equal(0.0, new Integer("pump").ToDouble());
			Assert.False(System.Convert.ToBoolean(Values.Values.NotConnected));
			// Dividing an Integer by Integer zero throws, but the lines below expect OutOfRange as
			// a marker when the other operand is a Double, both for overflow past int.MaxValue and
			// for division by zero.
			Assert.Throws<DivideByZeroException>(() => new Integer(1).Divide(new Integer(0)));
			Assert.Same(Values.Values.OutOfRange, new Integer(int.MaxValue).Add(new CyveDex.Values.Double(1)));
			Assert.Same(Values.Values.OutOfRange, new Integer(1).Divide(new CyveDex.Values.Double(0)));
		}

		[Fact]
		public void ValuesHoldingTheSameContentAreEqual()
		{
			DoubleArray doubles = new DoubleArray(new[] { 1.5, 2.5 });
			Int16Array shorts = new Int16Array(new short[] { 3, -4 });

			Assert.True(new CyveDex.Values.Double(2.5) == new CyveDex.Values.Double(2.5));
			Assert.False(new CyveDex.Values.Double(2.5) != new CyveDex.Values.Double(2.5));
			Assert.True(new Integer(7) == new Integer(7));
			Assert.False(new Integer(7) != new Integer(7));
			// Equal content gives equal hashes, so a separately built array with the same elements
			// is found in a HashSet.
			Assert.Contains(new DoubleArray(new[] { 1.5, 2.5 }), new HashSet<DoubleArray> { doubles });
			Assert.Equal(new DoubleArray("pump").GetHashCode(), new DoubleArray("pump").GetHashCode());
			// Arrays compare element by element here: {3, -4} and {3, 5} match on the first
			// element and differ on the second, where -4 < 5 gives a negative result.
			Assert.Equal(0, shorts.CompareTo(new Int16Array(new short[] { 3, -4 })));
			Assert.True(shorts.CompareTo(new Int16Array(new short[] { 3, 5 })) < 0);
			Assert.True(new Int16Array(new short[] { 3, 5 }).CompareTo(shorts) > 0);
			// Converting an array to a double gives its first element, 1.5.
			Assert.Equal(1.5, System.Convert.ToDouble(doubles));
			// A plain Value is never equal to a typed value, whether True or a Double.
			Assert.False(Values.Values.True == new Value());
			Assert.False((Value)new CyveDex.Values.Double(1) == new Value());
		}

		[Fact]
		public void TextReadsNumbersWithTheGivenProvider()
		{
			CultureInfo current = Thread.CurrentThread.CurrentCulture;
			try
			{
				// de-DE uses a comma as its decimal separator, so "1.5" reads back as 1.5 only if
				// the Invariant provider passed to the conversion takes priority over the thread
				// culture.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				Assert.Equal(1.5, System.Convert.ToDouble(new Text("1.5"), Invariant));
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = current;
			}
		}

		[Fact]
		public void PlainValuesCannotBeCompared()
		{
			// The base Value class has no ordering, so the comparison operators reach a CompareTo
			// that throws with this exact message.
			NotImplementedException error = Assert.Throws<NotImplementedException>(() => new Value() > new Value());
			Assert.Equal("CompareTo must be overridden by a class derived from Value.", error.Message);
		}

		[Fact]
		public void ConvertersTurnTextIntoValuesAndBack()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			Value[] values = {
				new Integer(42), new CyveDex.Values.Double(2.5), new Text("Pump"), new CyveDex.Values.Boolean(true),
				new DoubleArray(new double[] { 0.5 }), new Int16Array(new short[] { 7 }),
				new CyveDex.Values.TimeSpan(new System.TimeSpan(0, 1, 30)),
				new CyveDex.Values.DateTime(new System.DateTime(2026, 12, 14, 8, 30, 0)) };
			// The DateTime's expected text is taken from its own ToString because its layout
			// depends on the current culture. Arrays print in braces.
			string[] texts = { "42", Current(2.5), "Pump", "True", "{" + Current(0.5) + "}", "{7}", "00:01:30", values[7].ToString() };

			for (int i = 0; i < values.Length; i++)
			{
				TypeConverter converter = TypeDescriptor.GetConverter(values[i]);
				Assert.Equal(texts[i], converter.ConvertTo(null, culture, values[i], typeof(string)));
				Assert.Equal(texts[i], converter.ConvertTo(values[i], typeof(string)));
				// Converting to a type other than string returns the text "Type Mismatch" and does
				// not throw.
				Assert.Equal("Type Mismatch", converter.ConvertTo(null, culture, values[i], typeof(int)));
			}
			Assert.Equal(42.0, ((Value)TypeDescriptor.GetConverter(typeof(Integer)).ConvertFrom("42")).ToDouble());
			Assert.Equal(2.5, ((Value)TypeDescriptor.GetConverter(typeof(CyveDex.Values.Double)).ConvertFrom(Current(2.5))).ToDouble());
			// Text holding one number without braces converts to a one-element array.
			Assert.Equal(new[] { 0.5 }, ((DoubleArray)TypeDescriptor.GetConverter(typeof(DoubleArray)).ConvertFrom(Current(0.5))).ToDoubleArray());
			Assert.Equal(90.0, ((Value)TypeDescriptor.GetConverter(typeof(CyveDex.Values.TimeSpan)).ConvertFrom("00:01:30")).ToDouble());
			Assert.Equal(values[7].ToString(), TypeDescriptor.GetConverter(typeof(CyveDex.Values.DateTime)).ConvertFrom(texts[7]).ToString());
			Assert.True(((CyveDex.Values.Boolean)TypeDescriptor.GetConverter(typeof(CyveDex.Values.Boolean)).ConvertFrom("true")).ToBoolean());
			// A null value converts to the text "null".
			Assert.Equal("null", TypeDescriptor.GetConverter(typeof(Integer)).ConvertTo(null, culture, null, typeof(string)));
		}

		[Fact]
		public void StringToDoubleReadsNumbers()
		{
			// The input is formatted with the current culture, so the test expects StringToDouble
			// to read that culture's number format.
			Assert.Equal(-12.5, CyveDex.Convert.StringToDouble(Current(-12.5)));
		}

		[Fact]
		public void StringToDoubleReadsInfinitySpellingsAndGivesNaNForText()
		{
			// Infinity is accepted both as "INF" and as "infinity", with or without a minus sign.
			// Any other text, and null, gives NaN.
			Assert.Equal(double.PositiveInfinity, CyveDex.Convert.StringToDouble("INF"));
			Assert.Equal(double.NegativeInfinity, CyveDex.Convert.StringToDouble("-INF"));
			Assert.Equal(double.PositiveInfinity, CyveDex.Convert.StringToDouble("infinity"));
			Assert.Equal(double.NegativeInfinity, CyveDex.Convert.StringToDouble("-infinity"));
			Assert.True(double.IsNaN(CyveDex.Convert.StringToDouble("pump")));
			Assert.True(double.IsNaN(CyveDex.Convert.StringToDouble(null)));
		}

		[Fact]
		public void MessagesAndFaultsCompareAndFormat()
		{
			System.DateTime time = new System.DateTime(2026, 12, 14, 8, 30, 15);
			Message message = new Message(time, "Started", "Pump", PriorityCode.Information);
			Fault fault = new Fault(time, "E12", "P1", "Overheat", "Pump", PriorityCode.Warning);

			// The test expects messages 400 ms apart to be equal and messages one second apart to
			// be unequal. The priority given as the number 40 equals PriorityCode.Information.
			Assert.True(message.Equals(new Message(time.AddMilliseconds(400), "Started", "Pump", 40)));
			Assert.False(message.Equals(new Message(time.AddSeconds(1), "Started", "Pump", 40)));
			Assert.True(message == new Message(time, "Started", "Pump", PriorityCode.Information));
			// The default format uses the time in the current culture and the priority's name. The
			// provider overload uses the given time format and the priority's number, 40 here.
			Assert.Equal(time.ToString() + " Information : Pump - Started", message.ToString());
			Assert.Equal("08:30 40 Pump Started", message.ToString("HH:mm", Invariant));
			Assert.Equal("Warning. E12. Pump P1", fault.ToString());
			Assert.True(fault.Equals(new Fault(time, "E12", "P1", "Overheat", "Pump", PriorityCode.Warning)));
			Assert.False(fault.Equals(new Fault(time, "E13", "P1", "Overheat", "Pump", PriorityCode.Warning)));
			// With a format, a fault prints time, code, priority number (70 for Warning here),
			// source, location and text. The default ToString of a fault built from empty strings
			// is only the priority name.
			Assert.Equal("08:30 E12 70 Pump . P1 - Overheat", fault.ToString("HH:mm", Invariant));
			Assert.Equal("Error", new Fault("", "", "", "", PriorityCode.Error).ToString());
		}

		[Fact]
		public void MessagesSortByTime()
		{
			System.DateTime time = new System.DateTime(2026, 12, 14, 8, 30, 15);
			Message message = new Message(time, "Started", "Pump", PriorityCode.Information);
			Message later = new Message(time.AddSeconds(1), "Started", "Pump", PriorityCode.Information);

			// Messages order by time, so one second later sorts after.
			Assert.Equal(0, message.CompareTo(message));
			Assert.True(message.CompareTo(later) < 0);
			Assert.True(later.CompareTo(message) > 0);
		}

		[Fact]
		public void TimeSpanTextReadsBackToTheSpanItNames()
		{
			Assert.Equal(new System.TimeSpan(1, 30, 0), new CyveDex.Values.TimeSpan("01:30:00").ToTimeSpan());

			CyveDex.Values.TimeSpan span = new CyveDex.Values.TimeSpan(new System.TimeSpan(1, 2, 3, 4));
			TypeConverter converter = TypeDescriptor.GetConverter(span);
			string text = (string)converter.ConvertTo(null, CultureInfo.CurrentCulture, span, typeof(string));

			// A span longer than a day prints with a day part (one day, two hours, three minutes,
			// four seconds), and converting that text back gives the same span.
			Assert.Equal("1.02:03:04", text);
			Assert.Equal(span.ToTimeSpan(), ((CyveDex.Values.TimeSpan)converter.ConvertFrom(text)).ToTimeSpan());
		}

		[Fact]
		public void ArraysFormatTheirElementsForAProvider()
		{
			DoubleArray doubles = new DoubleArray(new double[] { 1.5, 2.5 });
			Int16Array shorts = new Int16Array(new short[] { 3, -4 });

			// Elements are formatted with the provider that is passed in, so the decimal point and
			// the separators do not change with the current culture.
			Assert.Equal("{1.5, 2.5}", doubles.ToString(Invariant));
			Assert.Equal("{1.5, 2.5}", TypeDescriptor.GetConverter(doubles).ConvertTo(null, Invariant, doubles, typeof(string)));
			Assert.Equal("{3, -4}", TypeDescriptor.GetConverter(shorts).ConvertTo(null, Invariant, shorts, typeof(string)));
		}

		[Fact]
		public void BooleanFormatsAsItsText()
		{
			// Formatting a channel gives the text of the value assigned to it, the same as
			// formatting that value directly.
			BooleanChannel channel = new BooleanChannel();
			channel.Value = Values.Values.True;

			Assert.Equal("True", Values.Values.True.ToString("G", Invariant));
			Assert.Equal("False", string.Format("{0}", Values.Values.False));
			Assert.Equal("True", channel.ToString("G", Invariant));
		}
	}
}
