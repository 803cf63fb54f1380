// Written for this build: part of 116's own code that was not shipped: the editor of the message columns.
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Editor
{
    /// <summary>Edits the default text of the message; the result says whether the row is new to the text list or changed.</summary>
    internal sealed class MessageTreeTableViewEditor : ITreeTableViewEditor
    {
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            ITextListRowAdapter row = node == null ? null : node.CellValues[nColumnIndex] as ITextListRowAdapter;
            TextBox textBox = new TextBox { Multiline = true, AcceptsReturn = true, Tag = row };
            textBox.Text = cImmediate == '\0' ? (row == null ? string.Empty : row.Default ?? string.Empty) : cImmediate.ToString();
            if (node != null && node.View != null)
                textBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);
            return textBox;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            TextBox textBox = control as TextBox;
            if (textBox == null)
                return null;
            ITextListRowAdapter row = textBox.Tag as ITextListRowAdapter;
            TextListRowState state = row == null || row.State == TextListRowState.NotExisting ? TextListRowState.CreatedNew : TextListRowState.Modified;
            return new TextListRowAdapter(row == null ? null : row.ID, textBox.Text, state);
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }
}
