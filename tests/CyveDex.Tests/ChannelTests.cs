using System.Globalization;
using CyveDex;
using CyveDex.Channels;
using Xunit;

namespace CyveDex.Tests
{
	public class ChannelTests
	{
		[Fact]
		public void NumericChannelInServerFormatsItsValue()
		{
			Server server = new Server();
			NumericChannel speed = new NumericChannel();
			server.Children.Add("Speed", speed);
			server.Connect();

			speed.Value = new CyveDex.Values.Double(12.345);

			Assert.Same(speed, server.FindObject("Speed"));
			Assert.Equal(12.345.ToString("N", CultureInfo.CurrentCulture), speed.ToString());
		}
	}
}
