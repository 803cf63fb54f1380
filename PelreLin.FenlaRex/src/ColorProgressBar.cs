// Missing vendor code (namespace PelreLin.FenlaRex), written for part 031's splash screen, which uses it.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PelreLin.FenlaRex
{
    /// <summary>
    /// A flat progress bar drawn in one colour on the control's background colour: the part from
    /// Minimum to Value is filled.
    /// </summary>
    public class ColorProgressBar : Control
    {
        int _nMinimum;
        int _nMaximum = 100;
        int _nValue;

        public ColorProgressBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BarColor = Color.FromArgb(0, 122, 204);
        }

        public Color BarColor { get; set; }

        public int Minimum
        {
            get { return _nMinimum; }
            set { _nMinimum = value; Invalidate(); }
        }

        public int Maximum
        {
            get { return _nMaximum; }
            set { _nMaximum = value; Invalidate(); }
        }

        /// <summary>The position; values outside Minimum..Maximum are drawn at the nearer end.</summary>
        public int Value
        {
            get { return _nValue; }
            set { _nValue = value; Invalidate(); }
        }

        /// <summary>The filled share of the bar, 0 to 1.</summary>
        public double Fraction
        {
            get
            {
                if (_nMaximum <= _nMinimum)
                    return 0;
                return Math.Max(0, Math.Min(1, (double)(_nValue - _nMinimum) / (_nMaximum - _nMinimum)));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int width = (int)Math.Round(ClientSize.Width * Fraction);
            if (width > 0)
            {
                using (var brush = new SolidBrush(BarColor))
                    e.Graphics.FillRectangle(brush, 0, 0, width, ClientSize.Height);
            }
        }
    }
}
