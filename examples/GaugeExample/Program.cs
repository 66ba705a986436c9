using System;
using System.Drawing;
using System.Windows.Forms;
using CyveDex;
using CyveDex.Channels;

namespace GaugeExample
{
	/// <summary>
	/// One form with a Server holding a "Speed" channel, a gauge that shows it, and an updater
	/// that moves the speed across its range.
	/// </summary>
	public class GaugeForm : Form
	{
		readonly Server server = new Server();
		readonly NumericThresholdChannel speed = new NumericThresholdChannel();
		double step = 25;

		public GaugeForm()
		{
			Text = "CyveDex gauge";
			ClientSize = new Size(320, 320);

			speed.Units = "rpm";
			speed.Maximum = 3000;
			speed.Low = 500;
			speed.High = 2500;
			speed.NormalColor = Color.PaleGreen;
			speed.DecimalDigits = 0;
			speed.Value = new CyveDex.Values.Double(0);
			server.Children.Add("Speed", speed);
			server.Connect();

			SpeedGauge gauge = new SpeedGauge(server, speed);
			gauge.Dock = DockStyle.Fill;
			Controls.Add(gauge);

			Services.TwentyHertzUpdater.Update += MoveSpeed;
			FormClosed += (sender, e) => Services.TwentyHertzUpdater.Update -= MoveSpeed;
		}

		/// <summary>Runs the speed up to its maximum and back down, over and over.</summary>
		void MoveSpeed()
		{
			double next = speed.Value.ToDouble() + step;
			if (next > speed.Maximum || next < speed.Minimum)
			{
				step = -step;
				next += 2 * step;
			}
			speed.Value = new CyveDex.Values.Double(next);
		}
	}

	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new GaugeForm());
		}
	}
}
