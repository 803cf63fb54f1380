// Written for this build: part of 116's own code that was not shipped: the editor of the color cells of the display options.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer
{
    /// <summary>Chooses a color in the color dialog; the result is the Color (null when cancelled).</summary>
    internal sealed class ColorTreeTableViewEditor : ITreeTableViewEditor
    {
        readonly bool _bFullOpen;
        readonly bool _bAnyColor;

        internal ColorTreeTableViewEditor(bool bFullOpen, bool bAnyColor)
        {
            _bFullOpen = bFullOpen;
            _bAnyColor = bAnyColor;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            using (ColorDialog dialog = new ColorDialog { FullOpen = _bFullOpen, AnyColor = _bAnyColor })
            {
                if (node != null && node.CellValues[nColumnIndex] is Color)
                    dialog.Color = (Color)node.CellValues[nColumnIndex];
                bEditComplete = true;
                Control result = new Control();
                result.Tag = dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK ? (object)dialog.Color : null;
                return result;
            }
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            return control == null ? null : control.Tag;
        }
    }
}
