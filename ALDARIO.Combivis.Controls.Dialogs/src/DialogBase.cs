// Missing vendor code (ALDARIO.Combivis.Controls.Dialogs), written for part 091: the base form of the ALDARIO dialogs (OK/Cancel at the bottom).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Controls.Dialogs
{
    /// <summary>
    /// A dialog with a button panel at the bottom (OK, Cancel). OK sets DialogResult.OK and closes; Cancel sets
    /// DialogResult.Cancel. Unless <see cref="AllowClose"/> is set, the window's own close box does not close it.
    /// </summary>
    public class DialogBase : Form
    {
        protected Panel panelButtons;
        protected Panel panelPadding1;
        protected Button buttonOK;
        protected Button buttonCancel;

        public DialogBase()
        {
            panelButtons = new Panel { Dock = DockStyle.Bottom, Height = 40, Name = "panelButtons" };
            panelPadding1 = new Panel { Dock = DockStyle.Right, Width = 8, Name = "panelPadding1" };
            buttonOK = new Button { Text = "OK", Name = "buttonOK", Dock = DockStyle.Right, Width = 80 };
            buttonCancel = new Button { Text = "Cancel", Name = "buttonCancel", Dock = DockStyle.Right, Width = 80 };
            panelButtons.Controls.Add(buttonOK);
            panelButtons.Controls.Add(panelPadding1);
            panelButtons.Controls.Add(buttonCancel);
            Controls.Add(panelButtons);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            StartPosition = FormStartPosition.CenterParent;
            buttonOK.Click += (s, e) => OnAcceptButtonClicked(s, e);
            buttonCancel.Click += (s, e) => OnCancelButtonClicked(s, e);
        }

        /// <summary>Whether the dialog may be closed other than by its buttons.</summary>
        public bool AllowClose { get; set; }

        protected virtual void OnAcceptButtonClicked(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        protected virtual void OnCancelButtonClicked(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!AllowClose && e.CloseReason == CloseReason.UserClosing && DialogResult == DialogResult.None)
                e.Cancel = true;
            base.OnFormClosing(e);
        }
    }
}
