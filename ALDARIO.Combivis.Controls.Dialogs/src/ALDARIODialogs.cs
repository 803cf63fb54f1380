// Missing vendor code (ALDARIO.Combivis.Controls.Dialogs), written for part 086: the message dialogs of the ALDARIO plug-ins.
using System.Windows.Forms;

namespace ALDARIO.Combivis.Controls.Dialogs
{
    /// <summary>Modal message dialogs over a window of the program.</summary>
    public static class ALDARIODialogs
    {
        const string CAPTION = "ALDARIO COMBIVIS 6";

        public static ALDARIODialogResult Show(IWin32Window owner, ALDARIODialogType type, string caption, string text, ALDARIODialogImage image)
        {
            if (type == ALDARIODialogType.YesNoCancelIgnoreAll)
                return ShowYesNoCancelIgnoreAll(owner, caption, text, image);
            DialogResult result = MessageBox.Show(owner, text, caption, Buttons(type), Icon(image));
            switch (result)
            {
                case DialogResult.Yes:
                    return ALDARIODialogResult.Yes;
                case DialogResult.No:
                    return ALDARIODialogResult.No;
                case DialogResult.OK:
                    return ALDARIODialogResult.OK;
                default:
                    return type == ALDARIODialogType.YesNo ? ALDARIODialogResult.No : ALDARIODialogResult.Cancel;
            }
        }

        public static ALDARIODialogResult Show(IWin32Window owner, ALDARIODialogType type, string text, ALDARIODialogImage image = ALDARIODialogImage.None)
        {
            return Show(owner, type, CAPTION, text, image);
        }

        /// <summary>A dialog without an owner window and with the program's caption (written for part 091's parameter search).</summary>
        public static ALDARIODialogResult Show(ALDARIODialogType type, string text)
        {
            return Show(null, type, CAPTION, text, ALDARIODialogImage.None);
        }

        /// <summary>A dialog without an owner window (written for part 091).</summary>
        public static ALDARIODialogResult Show(ALDARIODialogType type, string caption, string text, ALDARIODialogImage image)
        {
            return Show(null, type, caption, text, image);
        }

        /// <summary>Yes / No / Cancel / Ignore all (written for part 091): a dialog with four buttons.</summary>
        static ALDARIODialogResult ShowYesNoCancelIgnoreAll(IWin32Window owner, string caption, string text, ALDARIODialogImage image)
        {
            using (var form = new Form { Text = caption, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, Width = 460, Height = 200 })
            {
                var label = new Label { Text = text, Dock = DockStyle.Fill, Padding = new Padding(8) };
                var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40 };
                var result = ALDARIODialogResult.Cancel;
                foreach (var choice in new[] { ALDARIODialogResult.IgnoreAll, ALDARIODialogResult.Cancel, ALDARIODialogResult.No, ALDARIODialogResult.Yes })
                {
                    var button = new Button { Text = choice == ALDARIODialogResult.IgnoreAll ? "Ignore all" : choice.ToString() };
                    var chosen = choice;
                    button.Click += (s, e) => { result = chosen; form.DialogResult = DialogResult.OK; };
                    panel.Controls.Add(button);
                }
                form.Controls.Add(label);
                form.Controls.Add(panel);
                return form.ShowDialog(owner) == DialogResult.OK ? result : ALDARIODialogResult.Cancel;
            }
        }

        /// <summary>A dialog with an OK button.</summary>
        public static ALDARIODialogResult Show(IWin32Window owner, string text, ALDARIODialogImage image = ALDARIODialogImage.None)
        {
            return Show(owner, ALDARIODialogType.OK, CAPTION, text, image);
        }

        /// <summary>A dialog with an OK button, without an owner window.</summary>
        public static void ShowMessage(string caption, string text, ALDARIODialogImage image)
        {
            Show(null, ALDARIODialogType.OK, caption, text, image);
        }

        /// <summary>A dialog with an OK button and the caption over the owner window.</summary>
        public static void ShowMessage(IWin32Window owner, string caption, string text, ALDARIODialogImage image)
        {
            Show(owner, ALDARIODialogType.OK, caption, text, image);
        }

        /// <summary>A dialog with an OK button over the owner window.</summary>
        public static void ShowMessage(IWin32Window owner, string text, ALDARIODialogImage image = ALDARIODialogImage.None)
        {
            Show(owner, ALDARIODialogType.OK, CAPTION, text, image);
        }

        /// <summary>A dialog with an OK button, without an owner window.</summary>
        public static void ShowMessage(string text, ALDARIODialogImage image)
        {
            Show(null, ALDARIODialogType.OK, CAPTION, text, image);
        }

        static MessageBoxButtons Buttons(ALDARIODialogType type)
        {
            switch (type)
            {
                case ALDARIODialogType.OKCancel:
                    return MessageBoxButtons.OKCancel;
                case ALDARIODialogType.YesNo:
                    return MessageBoxButtons.YesNo;
                case ALDARIODialogType.YesNoCancel:
                    return MessageBoxButtons.YesNoCancel;
                default:
                    return MessageBoxButtons.OK;
            }
        }

        static MessageBoxIcon Icon(ALDARIODialogImage image)
        {
            switch (image)
            {
                case ALDARIODialogImage.Info:
                    return MessageBoxIcon.Information;
                case ALDARIODialogImage.Question:
                    return MessageBoxIcon.Question;
                case ALDARIODialogImage.Warning:
                    return MessageBoxIcon.Warning;
                case ALDARIODialogImage.Error:
                    return MessageBoxIcon.Error;
                default:
                    return MessageBoxIcon.None;
            }
        }
    }
}
