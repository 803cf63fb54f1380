/*
 * Edits tree-table cells with a TextBox that hides the comment placeholder. BeginEdit opens a box
 * over the cell with Utility.HINT cleared. AcceptEdit turns an empty box back into the
 * placeholder, which ArrayCommentsNode.SetValue then stores as an empty comment. Values cross as
 * strings through TypeConverter, and the cell value's type is kept in the box's Tag between the
 * two calls.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using System.ComponentModel;
namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments
{
    class TextBoxTreeTableViewEditorEx : ITreeTableViewEditor2
    {
        /// <summary>
        /// node must be non-null and attached to a view; the box takes the cell's bounds and the
        /// view's font and colors.
        /// </summary>
        virtual public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            /*
             * 一部の処理を上書きした
             */
            #region PELTELOR.ElreVia.Controls.Controls.TextBoxTreeTableViewEditor.csより
            if (node == null)
                throw new ArgumentNullException("node");

            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            object value = node.CellValues[nColumnIndex];
            HorizontalAlignment align = view.Columns2[nColumnIndex].TextAlign;

            TextBox textBox = new TextBox();
            textBox.BackColor = view.BackColor;
            textBox.BorderStyle = BorderStyle.FixedSingle;
            textBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);
            textBox.Font = view.Font;
            textBox.ForeColor = view.ForeColor;
            // If editing starts from a typed character, the box holds just that character with the
            // caret after it; otherwise it holds the current value, fully selected.
            textBox.Text = (cImmediate == 0) ? ConvertToString(value) : cImmediate.ToString();

            ///IEC変更点を息継続
            if (!string.IsNullOrEmpty(textBox.Text) && string.Equals(textBox.Text, Utility.HINT, StringComparison.InvariantCultureIgnoreCase))
            {
                textBox.Text = string.Empty;
            }

            textBox.TextAlign = align;
            // Tag keeps the value's runtime type for AcceptEdit; a null value leaves Tag null, and
            // AcceptEdit then returns null.
            textBox.Tag = (value != null) ? value.GetType() : null;

            if (cImmediate == (0))
                textBox.SelectAll();
            else
                textBox.Select(1, 0);

            return textBox;
            #endregion

        }

        virtual public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            /*
             * 一部の処理を上書きした
             */
            #region PELTELOR.ElreVia.Controls.Controls.TextBoxTreeTableViewEditor.csより
            if (control != null && control.Tag is Type)
            {
                string text = control.Text;
                ///IEC変更点を息継続
                if (string.IsNullOrEmpty(control.Text))
                {
                    // Clearing the box sends the placeholder, which the node treats as an empty
                    // comment.
                    text = Utility.HINT;
                }
                return ConvertFromString(text, (Type)control.Tag);
            }
            #endregion

            return null;
        }
        /// <summary>
        /// A single click never starts editing.
        /// </summary>
        virtual public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Textボックスタイプエディターの取得
        /// </summary>
        /// <remarks>ライブラリマネージャのソースをコピー</remarks>
        public static ITreeTableViewEditor TextBox
        {
            get { return s_textBox; }
        }
        /// <summary>
        /// Returns null when the value is null or no converter can produce a string.
        /// </summary>
        protected virtual string ConvertToString(object value)
        {
            #region PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditor.csより
            if (value == null)
                return null;
            TypeConverter converter = TypeDescriptor.GetConverter(value);
            if (converter != null && converter.CanConvertTo(typeof(string)))
                return converter.ConvertToString(value);
            
            return null;
            #endregion

        }

        /// <summary>
        /// Uses the converter for the cell's type; null text or no suitable converter gives null.
        /// </summary>
        protected virtual object ConvertFromString(string stText, Type type)
        {
            #region PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditor.csより

            if (stText == null)
                return null;
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            if (converter != null && converter.CanConvertFrom(typeof(string)))
                return converter.ConvertFromString(stText);
            return null;

            #endregion
        }

        // PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditor._stringTypeEditor より
        private static ITreeTableViewEditor s_textBox = new TextBoxTreeTableViewEditorEx();
        #region ITreeTableViewEditor2 メンバ
        /// <summary>
        /// Splits the packed offset into caret position and selection length; control must be a
        /// TextBox or the cast throws.
        /// </summary>
        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            int cursorPosition, selectionLength;
            ControlPositionHelper.SplitPosition(lPositionOffset, out cursorPosition, out selectionLength);
            ((TextBox)control).Select(cursorPosition, selectionLength);
        }

        /// <summary>
        /// Packs the current caret position and selection length into one long, for
        /// SetPositionOffset to restore later.
        /// </summary>
        public long GetPositionOffset(Control control)
        {
            TextBox textBox = (TextBox)control;
            int cursorPosition = textBox.SelectionStart;
            int selectionLength = textBox.SelectionLength;
            return ControlPositionHelper.CombinePosition(cursorPosition, selectionLength);
        }
        #endregion ITreeTableViewEditor2 メンバ
    }
}
