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

        public static ALDARIODialogResult Show(IWin32Window owner, ALDARIODialogType type, string text, ALDARIODialogImage image)
        {
            return Show(owner, type, CAPTION, text, image);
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
        public static void ShowMessage(IWin32Window owner, string text, ALDARIODialogImage image)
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
