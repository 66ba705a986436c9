/*
 * Checks the Control base class. Two helpers, Paint and NewGauge, render a 100 by 50 control with
 * a 4-pixel red border into a bitmap, and the tests read single pixels to check the background,
 * each border type and each shape. Other tests cover the range of BorderWidth and the tooltip. The
 * last two tests create a window handle on the test thread: one checks that Visible set from
 * another thread is applied later with the last request winning, and the other checks that redraws
 * run through the fast or slow event pool.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CyveDex.Controls;
using Xunit;
using Control = CyveDex.Controls.Control;

namespace CyveDex.Tests
{
	public class ControlTests
	{
		/// <summary>A host's gauge: it redraws when its needle changes and counts its repaints.</summary>
		class Gauge : Control
		{
			public readonly Needle Needle = new Needle();
			public int Repaints;
			public bool LastFull;

			public Gauge()
			{
				// Needle changes reach the control through OnChildPropertyChanged, which queues a
				// partial redraw rather than a full one.
				Needle.PropertyChanged += OnChildPropertyChanged;
			}

			public bool OnSlowPool { get { return pool == slowPool; } }

			/// <summary>Sets Visible as .NET Framework's setter does, always through SetVisibleCore; Mono's setter skips a
			/// value equal to the current one, even while another change is still pending.</summary>
			public void SetVisible(bool value)
			{
				SetVisibleCore(value);
			}

			public override void Repaint(bool FullRedraw, Graphics g)
			{
				base.Repaint(FullRedraw, g);
				LastFull = FullRedraw;
				// Counted with Interlocked because the test thread polls the count while repaints
				// arrive.
				Interlocked.Increment(ref Repaints);
			}
		}

		static Bitmap Paint(Control control)
		{
			Bitmap bitmap = new Bitmap(control.Width, control.Height);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				// Clipping to the client area and asking for a full repaint draws background and
				// border in one call, the same way the control repaints itself.
				g.Clip = new Region(control.ClientRectangle);
				control.Repaint(true, g);
			}
			return bitmap;
		}

		static Gauge NewGauge(BorderType border)
		{
			Gauge gauge = new Gauge();
			gauge.Size = new Size(100, 50);
			gauge.BackColor = Color.White;
			gauge.BorderColor = Color.Red;
			gauge.BorderWidth = 4;
			gauge.BorderType = border;
			return gauge;
		}

		static bool Same(Color expected, Color actual)
		{
			// Compared by ARGB because Color equality also compares names, so a named colour would
			// not equal the same colour read from a bitmap.
			return expected.ToArgb() == actual.ToArgb();
		}

		[Fact]
		public void ControlPaintsBackgroundAndBorder()
		{
			using (Gauge gauge = NewGauge(BorderType.Flat))
			using (Bitmap bitmap = Paint(gauge))
			{
				// With a 4-pixel border, columns 0 to 3 and rows 46 to 49 are red and column 4 is
				// the first white one.
				Assert.True(Same(Color.Red, bitmap.GetPixel(3, 25)));
				Assert.True(Same(Color.Red, bitmap.GetPixel(50, 48)));
				Assert.True(Same(Color.White, bitmap.GetPixel(4, 25)));
				Assert.True(Same(Color.White, bitmap.GetPixel(50, 25)));
			}
		}

		[Fact]
		public void EachBorderTypeDrawsItsEdges()
		{
			Color light = ControlPaint.Light(Color.Red), dark = ControlPaint.Dark(Color.Red);
			foreach (BorderType border in Enum.GetValues(typeof(BorderType)))
			{
				using (Gauge gauge = NewGauge(border))
				using (Bitmap bitmap = Paint(gauge))
				{
					Color top = bitmap.GetPixel(50, 0), bottom = bitmap.GetPixel(50, 49);
					Assert.True(Same(Color.White, bitmap.GetPixel(50, 25)), border.ToString());
					// Only BorderType.None leaves the top row white; every other type paints an
					// edge there.
					Assert.Equal(border == BorderType.None, Same(Color.White, top));
					if (border == BorderType.Raised)
						Assert.True(Same(light, top) && Same(dark, bottom));
					if (border == BorderType.Indented)
						Assert.True(Same(dark, top) && Same(light, bottom));
					if (border == BorderType.EditBox)
						Assert.True(Same(Color.Black, bitmap.GetPixel(50, 1)) && Same(Color.White, bottom));
				}
			}
		}

		[Fact]
		public void ShapedBordersFillOutsideTheShape()
		{
			foreach (Shapes shape in Enum.GetValues(typeof(Shapes)))
			{
				using (Gauge gauge = NewGauge(BorderType.Flat))
				{
					gauge.Shape = shape;
					using (Bitmap bitmap = Paint(gauge))
					{
						// The pixel at 5,5 is inside the 4-pixel border of a rectangle's white
						// interior but outside any other shape, where the border colour fills the
						// corner.
						Assert.Equal(shape != Shapes.Rectangle, Same(Color.Red, bitmap.GetPixel(5, 5)));
						Assert.True(Same(Color.White, bitmap.GetPixel(50, 25)), shape.ToString());
					}
				}
			}
		}

		[Fact]
		public void BorderWidthIsKeptInRange()
		{
			using (Gauge gauge = new Gauge())
			{
				double[] given = { -3, 0.2, 0.7, 1.0, 3.8 };
				// Negative widths become 0, fractions below 1 are capped at 0.5 (0.7 becomes 0.5,
				// while 0.2 is kept), and from 1 upward the fraction is dropped, so 3.8 becomes 3.
				double[] kept = { 0, 0.2, 0.5, 1.0, 3 };
				for (int i = 0; i < given.Length; i++)
				{
					gauge.BorderWidth = given[i];
					Assert.Equal(kept[i], gauge.BorderWidth);
				}
			}
		}

		[Fact]
		public void ToolTipTextReachesTheToolTip()
		{
			using (Gauge gauge = new Gauge())
			{
				gauge.ToolTipText = "Shaft speed";
				// The tooltip is held in a private field of Control, read here through reflection.
				ToolTip tip = (ToolTip)typeof(Control).GetField("toolTip", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(gauge);
				Assert.Equal("Shaft speed", tip.GetToolTip(gauge));
			}
		}

		/// <summary>True when no repaint follows for a while.</summary>
		static bool Settled(Gauge gauge)
		{
			int repaints = gauge.Repaints;
			Thread.Sleep(100);
			return repaints == gauge.Repaints;
		}

		/// <summary>Pumps the UI thread's messages, so deferred changes reach it, until the condition holds or the time is up.</summary>
		static bool Pump(Func<bool> condition, int milliseconds)
		{
			// DoEvents runs the messages posted to this thread, which owns the handle, so the
			// deferred Visible change can be applied while the condition is polled.
			return SpinWait.SpinUntil(() => { Application.DoEvents(); return condition(); }, milliseconds);
		}

		[Fact]
		public void VisibleSetOnAnotherThreadIsAppliedLaterAndTheLastRequestWins()
		{
			using (Gauge gauge = NewGauge(BorderType.Flat))
			{
				// Reading Handle creates the window on the test thread, so later calls from the
				// worker thread are not on the owning thread and are deferred.
				IntPtr handle = gauge.Handle;
				gauge.Visible = false;
				Thread worker = new Thread(() => { gauge.SetVisible(true); gauge.SetVisible(false); });
				worker.Start();
				worker.Join();
				// The worker asked for true and then false, and the later false wins, so Visible
				// is still false after a second of pumping.
				Assert.False(Pump(() => gauge.Visible, 1000));

				worker = new Thread(() => gauge.SetVisible(true));
				worker.Start();
				worker.Join();
				Assert.True(Pump(() => gauge.Visible, 10000));
			}
		}

		[Fact]
		public void RedrawsAreQueuedThroughTheEventPools()
		{
			using (Gauge gauge = NewGauge(BorderType.Flat))
			{
				IntPtr handle = gauge.Handle;
				// A border change queues a full redraw. Waiting until the gauge settles drains it,
				// so the next count starts clean.
				gauge.BorderType = BorderType.Raised;
				Assert.True(SpinWait.SpinUntil(() => gauge.LastFull, 10000));
				Assert.True(SpinWait.SpinUntil(() => Settled(gauge), 10000));
				int before = gauge.Repaints;

				gauge.Needle.Value = 42.0;
				Assert.True(SpinWait.SpinUntil(() => gauge.Repaints > before, 10000));
				// A needle change gives a partial redraw.
				Assert.False(gauge.LastFull);

				gauge.UpdateSpeed = UpdateSpeeds.Slow;
				// Switching UpdateSpeed to Slow moves the control onto the slow pool, and a full
				// redraw still arrives there.
				Assert.True(gauge.OnSlowPool);
				before = gauge.Repaints;
				gauge.BorderType = BorderType.Flat;
				Assert.True(SpinWait.SpinUntil(() => gauge.Repaints > before && gauge.LastFull, 10000));
			}
		}
	}
}
