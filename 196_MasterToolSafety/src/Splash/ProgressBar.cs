// Missing file of this part (not shipped), written for this build.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MasterToolSafety.Splash
{
    /// <summary>The splash screen's progress bar: the done part filled with a gradient from StartColor to EndColor.</summary>
    public class ProgressBar : Control
    {
        int _minValue;
        int _maxValue = 100;
        int _value;

        public ProgressBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        }

        /// <summary>Whether the glow runs across the bar; the splash screen keeps it still.</summary>
        public bool Animate { get; set; }

        public Color StartColor { get; set; } = Color.Gray;

        public Color EndColor { get; set; } = Color.Gray;

        public Color GlowColor { get; set; } = Color.White;

        public int MinValue
        {
            get { return _minValue; }
            set { _minValue = value; Invalidate(); }
        }

        public int MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; Invalidate(); }
        }

        /// <summary>The progress, kept within MinValue and MaxValue.</summary>
        public int Value
        {
            get { return _value; }
            set { _value = Math.Max(_minValue, Math.Min(_maxValue, value)); Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int range = _maxValue - _minValue;
            int width = range <= 0 ? 0 : (int)((long)ClientSize.Width * (_value - _minValue) / range);
            if (width <= 0 || ClientSize.Height <= 0)
                return;
            var done = new Rectangle(0, 0, width, ClientSize.Height);
            using (var brush = new LinearGradientBrush(done, StartColor, EndColor, LinearGradientMode.Horizontal))
                e.Graphics.FillRectangle(brush, done);
        }
    }
}
