/*
 * Carries a check box state along with the usual header drawing data, so a column header can be
 * repainted outside a ListView paint event with its glyph state already known.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls
{
    public class DIADrawListViewColumnHeaderEventArgs : DrawListViewColumnHeaderEventArgs
    {
        public DIADrawListViewColumnHeaderEventArgs(Graphics graphics, Rectangle bounds, int columnIndex, ColumnHeader header, ListViewItemStates state, Color foreColor, Color backColor, Font font, CheckBoxState checkState)
            : base(graphics, bounds, columnIndex, header, state, foreColor, backColor, font)
        {
            this.CheckState = checkState;
        }

        public CheckBoxState CheckState { get; }
    }
}
