using System.ComponentModel;
using System.Globalization;
using CyveDex.Channels;
using CyveDex.Logic.Message;
using CyveDex.Values;
using Xunit;

namespace CyveDex.Tests
{
	public class ValueTests
	{
		static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

		[Fact]
		public void MessageComparesEqualOnlyToItself()
		{
			Message message = new Message("Started", "Pump", PriorityCode.Information);

			Assert.Equal(0, message.CompareTo(message));
			Assert.Equal(1, message.CompareTo(new Message("Started", "Pump", PriorityCode.Information)));
		}

		[Fact]
		public void TimeSpanTextReadsBackToTheSpanItNames()
		{
			Assert.Equal(new System.TimeSpan(1, 30, 0), new CyveDex.Values.TimeSpan("01:30:00").ToTimeSpan());

			CyveDex.Values.TimeSpan span = new CyveDex.Values.TimeSpan(new System.TimeSpan(1, 2, 3, 4));
			TypeConverter converter = TypeDescriptor.GetConverter(span);
			string text = (string)converter.ConvertTo(null, CultureInfo.CurrentCulture, span, typeof(string));

			Assert.Equal("1.02:03:04", text);
			Assert.Equal(span.ToTimeSpan(), ((CyveDex.Values.TimeSpan)converter.ConvertFrom(text)).ToTimeSpan());
		}

		[Fact]
		public void ArraysFormatTheirElementsForAProvider()
		{
			DoubleArray doubles = new DoubleArray(new double[] { 1.5, 2.5 });
			Int16Array shorts = new Int16Array(new short[] { 3, -4 });

			Assert.Equal("{1.5, 2.5}", doubles.ToString(Invariant));
			Assert.Equal("{1.5, 2.5}", TypeDescriptor.GetConverter(doubles).ConvertTo(null, Invariant, doubles, typeof(string)));
			Assert.Equal("{3, -4}", TypeDescriptor.GetConverter(shorts).ConvertTo(null, Invariant, shorts, typeof(string)));
		}

		[Fact]
		public void BooleanFormatsAsItsText()
		{
			BooleanChannel channel = new BooleanChannel();
			channel.Value = Values.Values.True;

			Assert.Equal("True", Values.Values.True.ToString("G", Invariant));
			Assert.Equal("False", string.Format("{0}", Values.Values.False));
			Assert.Equal("True", channel.ToString("G", Invariant));
		}
	}
}
