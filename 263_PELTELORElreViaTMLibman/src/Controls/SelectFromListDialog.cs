using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TMLibman.Controls
{
    /// <summary>
    /// Provides a dialog that allows the user to choose from a list.
    /// </summary>
    public partial class SelectFromListDialog : Form
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectFromListDialog"/> class.
        /// </summary>
        public SelectFromListDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <typeparam name="T">Type of the items to list.</typeparam>
        /// <param name="parent">The parent window.</param>
        /// <param name="stTitle">The title of the dialog.</param>
        /// <param name="choices">The items to choose from.</param>
        /// <returns>The selected item or null if none was selected</returns>
        public static T SelectItem<T>(IWin32Window parent, string stTitle, T[] choices) where T : class
        {
            // The dialog is disposed on every path, so the selection is read before the using
            // block ends. Null comes back on Cancel and also when the selected item is not a T.
            using (var dialog = new SelectFromListDialog())
            {
                dialog.Text = stTitle;
                dialog._libraryListBox.Items.AddRange(choices);
                if (dialog.ShowDialog(parent) == DialogResult.OK)
                {
                    return dialog._libraryListBox.SelectedItem as T;
                }
            }
            return null;
        }

        private void _libraryListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The designer starts OK disabled, so OK (and Enter via AcceptButton) only becomes
            // available once an item is selected.
            _okButton.Enabled = _libraryListBox.SelectedIndex >= 0;
        }

        private void _libraryListBox_DoubleClick(object sender, System.EventArgs e)
        {
            // A double-click on empty space with no item selected leaves the index at -1; this
            // guard keeps the dialog from closing with OK and no item.
            if (_libraryListBox.SelectedIndex >= 0)
            {
                DialogResult = DialogResult.OK;
            }
        }
    }
}
