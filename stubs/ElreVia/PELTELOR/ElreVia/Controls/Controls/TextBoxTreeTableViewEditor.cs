// Stand-in of the host (IDE core) type TextBoxTreeTableViewEditor: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Edits a cell's value in a text box.</summary>
    public class TextBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        public static readonly TextBoxTreeTableViewEditor TextBox = new TextBoxTreeTableViewEditor();

        /// <summary>A text box with the cell's value as text (or the character typed, when the edit started by typing).</summary>
        public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            TextBox textBox = new TextBox();
            textBox.Text = cImmediate != '\0' && !char.IsControl(cImmediate) ? cImmediate.ToString() : ConvertToString(node.CellValues[nColumnIndex]);
            return textBox;
        }

        /// <summary>The edited value: the text of the text box.</summary>
        public virtual object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (control == null)
                throw new ArgumentNullException("control");
            return control.Text;
        }

        /// <summary>The text the edit box starts with for a cell's value.</summary>
        protected virtual string ConvertToString(object value)
        {
            return Convert.ToString(value);
        }
    }
}
