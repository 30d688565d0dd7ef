/*
 * Counts down on a small borderless, topmost window centred on the screen and closes it when the
 * deadline passes. The deadline is fixed once in the constructor. Load shows the first value and
 * then starts a 100 ms timer. Every tick recomputes the time left from DateTime.Now, so late ticks
 * never add up to drift. The first tick at or past the deadline stops the timer before closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ChartCapture
{
    /// <summary>
    /// Shows the time left and closes itself when the given time is up.
    /// </summary>
    internal class TimeoutForm : Form
    {
        private readonly Label label;
        private readonly Timer timer;
        private readonly DateTime end;

        public TimeoutForm(int milliseconds)
        {
            this.end = DateTime.Now.AddMilliseconds(milliseconds);
            this.label = new Label() { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(FontFamily.GenericSansSerif, 16) };
            this.Controls.Add(this.label);
            this.ClientSize = new Size(160, 60);
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.timer = new Timer() { Interval = 100 };
            this.timer.Tick += (sender, e) => this.ShowTimeLeft();
            this.Load += (sender, e) => { this.ShowTimeLeft(); this.timer.Start(); };
        }

        private void ShowTimeLeft()
        {
            TimeSpan left = this.end - DateTime.Now;
            if (left <= TimeSpan.Zero)
            {
                this.timer.Stop();
                this.Close();
                return;
            }
            // E.g. 2.36 s left shows as "2.4 s", with the current culture's decimal separator.
            this.label.Text = left.TotalSeconds.ToString("0.0") + " s";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
