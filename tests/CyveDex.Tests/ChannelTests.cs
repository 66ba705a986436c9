/*
 * Checks the channel types through their public behaviour. The tests cover value setting with its
 * ValueChanged and PropertyChanged events, and formatting of numbers, booleans and the
 * not-connected state. They also cover threshold colouring, nested playback that overrides the
 * live value, logging of live and driver readings, and the XML property exchange between channels.
 * Each test builds its own channels, so no state is shared between tests.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using CyveDex;
using CyveDex.Channels;
using CyveDex.Values;
using Xunit;

namespace CyveDex.Tests
{
	public class ChannelTests
	{
		/// <summary>A driver channel that logs its own readings, as a device channel would.</summary>
		class LoggingChannel : VariableChannel
		{
			/// <summary>
			/// Exposes the protected OnLogValueChanged so a test can log a reading with a time of
			/// its choosing.
			/// </summary>
			public void Log(Value reading, System.DateTime time)
			{
				OnLogValueChanged(reading, time);
			}
		}

		static string Format(double value, string format, int digits)
		{
			// The current culture's NumberFormatInfo is cloned to get a writable copy. The
			// expected text then uses the same group and decimal separators as the channel's own
			// formatting, for example 1234.56 with N and 1 digit gives 1,234.6 under an English
			// culture.
			NumberFormatInfo info = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
			info.NumberDecimalDigits = digits;
			return value.ToString(format, info);
		}

		[Fact]
		public void SettingAValueRaisesEventsAndFormats()
		{
			Server server = new Server();
			NumericChannel speed = new NumericChannel();
			BooleanChannel pump = new BooleanChannel();
			server.Children.Add("Speed", speed);
			server.Children.Add("Pump", pump);
			server.Connect();
			List<string> changes = new List<string>();
			Value seen = null;
			speed.ValueChanged += (sender, value) => seen = value;
			speed.PropertyChanged += (sender, e) => changes.Add(e.PropertyName);

			// A channel never given a value still reads as not connected after the server
			// connects.
			Assert.Equal("Not Connected", speed.ToString());
			speed.DecimalDigits = 1;
			speed.Units = "rpm";
			speed.Value = new CyveDex.Values.Double(1234.56);
			pump.TrueText = "Running";
			pump.FalseText = "Stopped";
			pump.Value = Values.Values.False;

			Assert.Same(speed.Value, seen);
			// PropertyChanged fires once per setter in the order the setters ran. The pump's
			// changes do not appear because the handler is attached to speed only.
			Assert.Equal(new[] { "DecimalDigits", "Units", "Value" }, changes);
			Assert.Equal(Format(1234.56, "N", 1), speed.ToString());
			Assert.Equal("Stopped", pump.ToString());
			pump.Value = Values.Values.NotConnected;
			Assert.Equal("Not Connected", pump.ToString());
		}

		[Fact]
		public void AnEqualValueRaisesNoEventButAnotherTypeDoes()
		{
			NumericChannel channel = new NumericChannel();
			channel.Value = new CyveDex.Values.Double(2);
			int events = 0;
			channel.ValueChanged += (sender, value) => events++;

			// An equal value of the same type raises no ValueChanged.
			channel.Value = new CyveDex.Values.Double(2);
			Assert.Equal(0, events);
			// Integer 2 counts as a change from Double 2 because the type differs. The first null
			// is also a change, but the second null is not, which gives the total of 2.
			channel.Value = new Integer(2);
			channel.Value = null;
			channel.Value = null;
			Assert.Equal(2, events);
		}

		[Fact]
		public void ThresholdChannelColoursTheValueAndRaisesColor()
		{
			NumericThresholdChannel level = new NumericThresholdChannel();
			level.High = 80;
			List<string> changes = new List<string>();
			level.PropertyChanged += (sender, e) => changes.Add(e.PropertyName);

			// 85 is above High 80, so the colour moves to HighColor and a Color property change is
			// raised.
			level.Value = new CyveDex.Values.Double(85);

			Assert.Equal(level.HighColor, level.Color);
			Assert.Contains("Color", changes);
		}

		[Fact]
		public void ThresholdBandsPickOuterBandsFirst()
		{
			NumericThresholdChannel level = new NumericThresholdChannel();
			level.LowLow = 10;
			level.Low = 20;
			level.High = 80;
			level.HighHigh = 90;
			level.NormalColor = Color.Green;
			// Band edges: 15 lies between LowLow 10 and Low 20 and takes LowColor. The values
			// exactly at Low 20 and High 80 stay in the normal band, and 5 and 95 fall in the
			// outer bands.
			Dictionary<double, Color> bands = new Dictionary<double, Color> {
				{ 5, level.LowLowColor }, { 15, level.LowColor }, { 20, Color.Green },
				{ 50, Color.Green }, { 80, Color.Green }, { 85, level.HighColor }, { 95, level.HighHighColor } };

			foreach (KeyValuePair<double, Color> band in bands)
			{
				level.Value = new CyveDex.Values.Double(band.Key);
				Assert.Equal(band.Value, level.Color);
			}
			// The channel is left in the HighHigh band, so changing HighHighColor recolours the
			// value at once.
			level.HighHighColor = Color.Red;
			Assert.Equal(Color.Red, level.Color);
		}

		[Fact]
		public void PlaybackReplacesAndRestoresTheLiveValue()
		{
			VariableChannel channel = new VariableChannel();
			IPlayerChannel player = channel;
			Value live = new CyveDex.Values.Double(1);
			Value played = new CyveDex.Values.Double(9);
			channel.Value = live;
			List<Value> seen = new List<Value>();
			channel.ValueChanged += (sender, value) => seen.Add(value);

			player.PlayStart();
			player.PlaySetValue(played);
			// While playback is on, a live value is held back: Value keeps showing the played
			// value and no ValueChanged is raised.
			channel.Value = new CyveDex.Values.Double(2);
			Assert.Same(played, channel.Value);
			// Stopping restores the latest live value, 2 rather than the original 1. The seen list
			// shows that only the played value raised ValueChanged.
			player.PlayStop();

			Assert.Equal(2.0, channel.Value.ToDouble());
			Assert.Equal(new[] { played }, seen);
		}

		[Fact]
		public void PlaybackNestsAndAnExtraStopKeepsItOff()
		{
			VariableChannel channel = new VariableChannel();
			IPlayerChannel player = channel;
			Value played = new CyveDex.Values.Double(9);
			channel.Value = new CyveDex.Values.Double(1);

			// A value set before PlayStart is kept and shown once playback starts.
			player.PlaySetValue(played);
			player.PlayStart();
			player.PlayStart();
			// Two starts need two stops: after one stop the played value still shows.
			player.PlayStop();
			Assert.Same(played, channel.Value);
			player.PlayStop();
			player.PlayStop();
			// After the surplus third stop, a single PlayStart does not bring the played value
			// back, and the channel still reads its live value of 1.
			player.PlayStart();

			Assert.Equal(1.0, channel.Value.ToDouble());
		}

		[Fact]
		public void LiveValuesAreLoggedWithATime()
		{
			LoggingChannel channel = new LoggingChannel();
			ILoggerChannel logger = channel;
			List<LogValue> logged = new List<LogValue>();
			bool complete = false;
			logger.LogValueChanged += (sender, value) => logged.Add(value);
			logger.HistoricalComplete += (sender, e) => complete = true;
			System.DateTime before = System.DateTime.Now;

			// A live value is logged with the current time, which the test bounds between before
			// and now. A driver reading logged through Log keeps the time it was given.
			channel.Value = new CyveDex.Values.Double(2.75);
			channel.Log(new Text("Stalled"), before);
			// HistoricalComplete is asserted right after this call, so the request completes
			// before it returns.
			logger.GetHistoricalData();

			Assert.True(complete);
			Assert.Equal(2, logged.Count);
			Assert.Equal(2.75, logged[0].Value.ToDouble());
			Assert.InRange(logged[0].Time, before, System.DateTime.Now);
			Assert.Equal("Stalled", logged[1].Value.ToString());
			Assert.Equal(before, logged[1].Time);
		}

		[Fact]
		public void LogLiveValuesOffStopsLiveLoggingOnly()
		{
			VariableChannel channel = new VariableChannel();
			ILoggerChannelSource source = channel;
			List<LogValue> logged = new List<LogValue>();
			((ILoggerChannel)channel).LogValueChanged += (sender, value) => logged.Add(value);
			LogValue injected = new LogValue(new Integer(4), System.DateTime.Now);

			// With live logging off, setting Value logs nothing, but a value passed in through
			// LogValueChanged still reaches the listeners.
			source.LogLiveValues = false;
			channel.Value = new CyveDex.Values.Double(1);
			source.LogValueChanged(injected);

			Assert.Equal(new[] { injected }, logged);
		}

		static XmlElement Exchange(IExchangeChannel channel)
		{
			// Properties are written inside a Properties root and parsed back into an XmlElement,
			// which is the shape SetProperties reads.
			StringWriter text = new StringWriter();
			using (XmlWriter writer = XmlWriter.Create(text))
			{
				writer.WriteStartElement("Properties");
				channel.GetProperties(writer);
				writer.WriteEndElement();
			}
			XmlDocument document = new XmlDocument();
			document.LoadXml(text.ToString());
			return document.DocumentElement;
		}

		[Fact]
		public void XmlExchangeCarriesPropertiesToAnotherChannel()
		{
			NumericChannel source = new NumericChannel();
			source.Description = "Flow";
			source.Units = "l/s";
			source.Minimum = -5;
			source.Maximum = 250;
			source.Format = "F";
			source.DecimalDigits = 4;
			NumericChannel copy = new NumericChannel();

			copy.SetProperties(Exchange(source));
			// Format F with 4 digits copied from the source makes 1.5 read as 1.5000.
			copy.Value = new CyveDex.Values.Double(1.5);

			Assert.Equal(new object[] { "Flow", "l/s", -5.0, 250.0, "F", 4 },
				new object[] { copy.Description, copy.Units, copy.Minimum, copy.Maximum, copy.Format, copy.DecimalDigits });
			Assert.Equal(Format(1.5, "F", 4), copy.ToString());
			// Units and ToolTip are part of the exchange while Value is not, so values never
			// travel with the properties.
			Assert.True(copy.IsExchangeProperty("Units"));
			Assert.True(copy.IsExchangeProperty("ToolTip"));
			Assert.False(copy.IsExchangeProperty("Value"));
		}

		[Fact]
		public void BooleanExchangeAndMissingElements()
		{
			BooleanChannel source = new BooleanChannel();
			source.TrueText = "Open";
			BooleanChannel copy = new BooleanChannel();
			copy.SetProperties(Exchange(source));
			copy.Value = Values.Values.True;
			Assert.Equal("Open", copy.ToString());

			XmlDocument empty = new XmlDocument();
			empty.LoadXml("<Properties/>");
			// Elements missing from the XML reset the properties rather than keeping old ones:
			// TrueText and Description go back to null.
			copy.SetProperties(empty.DocumentElement);
			Assert.Null(copy.TrueText);
			Assert.Null(copy.Description);
			NumericChannel numeric = new NumericChannel();
			numeric.SetProperties(empty.DocumentElement);
			// Even after an empty exchange, Units is still written as an element, with empty text.
			Assert.Equal("", Exchange(numeric)["Units"].InnerText);
		}
	}
}
