// Missing vendor code (ALDARIO.Combivis.Controls.Others), written for part 091: a small info sign that shows its text as a tool tip.
using System.Drawing;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Controls.Others
{
    /// <summary>An info sign; pointing at it shows its <see cref="Control.Text"/> in a tool tip with <see cref="ToolTipIcon"/>.</summary>
    public class InfoField : Label
    {
        private readonly ToolTip _toolTip = new ToolTip();

        public InfoField()
        {
            AutoSize = false;
            Size = new Size(16, 16);
            ToolTipIcon = ToolTipIcon.Info;
        }

        public ToolTipIcon ToolTipIcon
        {
            get { return _toolTip.ToolTipIcon; }
            set { _toolTip.ToolTipIcon = value; }
        }

        /// <summary>The text of the tool tip (the sign itself shows "i").</summary>
        public string InfoText { get; set; }

        /// <summary>The same text under the name part 091's list editor uses.</summary>
        public string ToolTipText
        {
            get { return InfoText; }
            set { InfoText = value; }
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            _toolTip.Show(InfoText ?? Text, this, Width, Height);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            _toolTip.Hide(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawEllipse(Pens.SteelBlue, 0, 0, Width - 1, Height - 1);
            TextRenderer.DrawText(e.Graphics, "i", Font, ClientRectangle, Color.SteelBlue, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
