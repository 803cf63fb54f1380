// Stand-in of the host (IDE core) type CheckBoxTreeTableViewRenderer: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Shows a cell's boolean value as a check box.</summary>
    public class CheckBoxTreeTableViewRenderer : ITreeTableViewRenderer
    {
        public static readonly CheckBoxTreeTableViewRenderer CheckBox = new CheckBoxTreeTableViewRenderer();

        public CheckBoxTreeTableViewRenderer()
        {
        }

        /// <summary>The flag tells the host's renderer to show read-only cells greyed; the stand-in draws nothing.</summary>
        public CheckBoxTreeTableViewRenderer(bool bConsiderReadOnly)
        {
        }

        /// <summary>Draws a check box, checked when the cell's value is true.</summary>
        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
        {
            if (node?.View == null || g == null || nColumnIndex < 0 || nColumnIndex >= node.CellValues.Count)
                return;
            System.Drawing.Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
            bool isChecked = node.CellValues[nColumnIndex] is bool b && b;
            System.Windows.Forms.ControlPaint.DrawCheckBox(g, bounds.Left, bounds.Top, 13, 13,
                isChecked ? System.Windows.Forms.ButtonState.Checked : System.Windows.Forms.ButtonState.Normal);
        }
    }
}
