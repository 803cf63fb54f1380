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
            // The type of the edited value, to convert the text back to it (see AcceptEdit).
            textBox.Tag = node.CellValues[nColumnIndex]?.GetType();
            return textBox;
        }

        /// <summary>The edited value: the text of the text box, converted to the type of the edited value (see <see cref="ConvertFromString"/>).</summary>
        public virtual object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (control == null)
                throw new ArgumentNullException("control");
            return ConvertFromString(control.Text, control.Tag as Type);
        }

        /// <summary>
        /// The text as a value of the type: a number for a numeric type (decimal, or hexadecimal after "0x"; a text that is
        /// none throws a <see cref="FormatException"/>); the text itself for any other type.
        /// </summary>
        protected virtual object ConvertFromString(string stText, Type type)
        {
            if (type == null || stText == null || !(type.IsPrimitive || type == typeof(decimal)) || type == typeof(bool) || type == typeof(char))
                return stText;
            string text = stText.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return Convert.ChangeType(ulong.Parse(text.Substring(2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture), type, System.Globalization.CultureInfo.InvariantCulture);
            return System.ComponentModel.TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }

        /// <summary>The text the edit box starts with for a cell's value.</summary>
        protected virtual string ConvertToString(object value)
        {
            return Convert.ToString(value);
        }
    }
}
