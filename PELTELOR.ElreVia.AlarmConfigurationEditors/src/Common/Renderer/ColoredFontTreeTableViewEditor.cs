// Written for this build: part of 116's own code that was not shipped: the editor of the font cell of the display options.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer
{
    /// <summary>Chooses font and color in the font dialog; the result is a ColorFont (null when cancelled).</summary>
    internal sealed class ColoredFontTreeTableViewEditor : ITreeTableViewEditor
    {
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            ColorFont current = node == null ? null : node.CellValues[nColumnIndex] as ColorFont;
            using (FontDialog dialog = new FontDialog { ShowColor = true })
            {
                if (current != null)
                {
                    dialog.Color = current.Color;
                    if (current.Font != null)
                        dialog.Font = current.Font;
                }
                bEditComplete = true;
                Control result = new Control();
                result.Tag = dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK ? new ColorFont(dialog.Color, dialog.Font) : null;
                return result;
            }
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            return control == null ? null : control.Tag;
        }
    }
}
