/*
 * Fades a form's Opacity with a 40 ms WinForms timer whose tick reads a stopwatch. FadeTo records
 * the start opacity and restarts the stopwatch. Each tick waits out the delay, then interpolates
 * linearly, and sets the exact target and stops once the delay plus duration has passed.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

internal sealed class OpacityFader : IDisposable
{
	private Form self;
	private Timer timer = new Timer();
	private int delay;
	private int duration = 300;
	private double startOpacity;
	private double targetOpacity;
	private Stopwatch stopwatch = new Stopwatch();

	public OpacityFader(Form _form)
	{
		if (_form == null)
		{
			throw new ArgumentNullException("_form");
		}
		timer.Interval = 40;
		timer.Tick += delegate(object sender, EventArgs e)
		{
			long elapsedMilliseconds = stopwatch.ElapsedMilliseconds;
			if (elapsedMilliseconds >= (long)delay + duration)
			{
				timer.Enabled = false;
				stopwatch.Stop();
				self.Opacity = targetOpacity;
				return;
			}
			// With a duration of 0 the first check already ends the fade once the delay is
			// reached, so the division below never sees zero.
			if (elapsedMilliseconds < (long)delay)
			{
				return;
			}
			// Example: from 0 to 1 with a delay of 100 and a duration of 300, a tick at 250 ms
			// sets (250-100)/300 = 0.5.
			self.Opacity = startOpacity + (targetOpacity - startOpacity) * (((float)((double)elapsedMilliseconds - (double)delay)) / (float)duration);
		};
		self = _form;
	}

	public void Dispose()
	{
		if (timer != null)
		{
			timer.Stop();
			this.timer.Dispose();
			this.timer = null;
		}
	}

	public void FadeTo(double opacity, int animationSpeed, int delay)
	{
		if (animationSpeed < 0)
		{
			throw new ArgumentOutOfRangeException("animationSpeed");
		}
		if (delay < 0)
		{
			throw new ArgumentOutOfRangeException("delay");
		}
		timer.Stop();
		// When the form already has the requested opacity, the timer stays stopped and no fade
		// starts.
		if (self.Opacity == opacity)
		{
			return;
		}
		this.targetOpacity = opacity;
		this.duration = animationSpeed;
		this.delay = delay;
		this.startOpacity = self.Opacity;
		stopwatch.Reset();
		stopwatch.Start();
		timer.Start();
	}

	public void StopFade()
	{
		timer.Stop();
		this.stopwatch.Stop();
	}
}
