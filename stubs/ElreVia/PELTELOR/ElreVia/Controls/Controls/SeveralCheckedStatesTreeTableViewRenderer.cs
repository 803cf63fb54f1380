// Stand-in of the host (IDE core) type SeveralCheckedStatesTreeTableViewRenderer: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Shows a cell's <see cref="SeveralCheckedStates"/> value as a check box (greyed when read-only).</summary>
    public class SeveralCheckedStatesTreeTableViewRenderer : ITreeTableViewRenderer
    {
        /// <summary>Draws a check box for the cell's state; a cell of another value is left blank.</summary>
        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
        {
            if (node?.View == null || g == null || nColumnIndex < 0 || nColumnIndex >= node.CellValues.Count || !(node.CellValues[nColumnIndex] is SeveralCheckedStates))
                return;
            var state = (SeveralCheckedStates)node.CellValues[nColumnIndex];
            System.Windows.Forms.ButtonState buttonState = state == SeveralCheckedStates.Checked || state == SeveralCheckedStates.CheckedReadOnly
                ? System.Windows.Forms.ButtonState.Checked : System.Windows.Forms.ButtonState.Normal;
            if (state == SeveralCheckedStates.CheckedReadOnly || state == SeveralCheckedStates.UncheckedReadOnly)
                buttonState |= System.Windows.Forms.ButtonState.Inactive;
            System.Drawing.Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
            System.Windows.Forms.ControlPaint.DrawCheckBox(g, bounds.Left, bounds.Top, 13, 13, buttonState);
        }
    }
}
