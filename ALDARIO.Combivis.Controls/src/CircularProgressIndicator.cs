// Missing vendor code (ALDARIO.Combivis.Controls), written for part 091: a busy indicator (a ring of circles, one lit after another).
using System.Drawing;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Controls
{
    /// <summary>Shows that work is running: while started, a timer moves the lit circles around the ring.</summary>
    public class CircularProgressIndicator : Control
    {
        private readonly Timer _timer = new Timer { Interval = 100 };
        private int _position;

        public CircularProgressIndicator()
        {
            CircleColor = Color.Gray;
            NumberOfCircles = 8;
            NumberOfVisibleCircles = 8;
            _timer.Tick += (s, e) => { _position = (_position + 1) % System.Math.Max(1, NumberOfCircles); Invalidate(); };
            DoubleBuffered = true;
        }

        public Color CircleColor { get; set; }
        public int NumberOfCircles { get; set; }
        public int NumberOfVisibleCircles { get; set; }
        public float Percentage { get; set; }

        public bool Running { get { return _timer.Enabled; } }

        public void Start() { _timer.Start(); Visible = true; }

        public void Stop() { _timer.Stop(); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int n = System.Math.Max(1, NumberOfCircles);
            float r = System.Math.Min(Width, Height) / 2f, c = r / 5f;
            for (int i = 0; i < System.Math.Min(n, NumberOfVisibleCircles); i++)
            {
                double a = 2 * System.Math.PI * ((i + _position) % n) / n;
                using (var brush = new SolidBrush(Color.FromArgb(Running ? 255 * (i + 1) / n : 60, CircleColor)))
                    e.Graphics.FillEllipse(brush, Width / 2f + (float)System.Math.Cos(a) * (r - c) - c, Height / 2f + (float)System.Math.Sin(a) * (r - c) - c, 2 * c, 2 * c);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
