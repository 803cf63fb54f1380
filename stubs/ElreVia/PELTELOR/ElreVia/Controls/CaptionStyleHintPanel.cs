// Stand-in of the host (IDE core) type CaptionStyleHintPanel: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Controls
{
    public class CaptionStyleHintPanel : System.Windows.Forms.Panel
    {

        /// <summary>The hint shown in the panel (its text).</summary>
        public string HintText
        {
            get { return Text; }
            set
            {
                Text = value;
                Invalidate();
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            System.Windows.Forms.TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor,
                System.Windows.Forms.TextFormatFlags.Left | System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.EndEllipsis);
        }
    }
}
