// Missing vendor code (Waa.Utilities), written for this build with only the members that parts 190, 194 and 203 use; not
// the vendor's own library.
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;

namespace Waa.Utilities
{
    /// <summary>Message boxes of the product, over the main window, captioned with the product name.</summary>
    public static class VeltebexMessageBox
    {
        /// <summary>The caption of the message boxes (set by 194 at start; the program's product name when unset).</summary>
        public static string ProductName { get; set; }

        /// <summary>Shows an error over the main window (or alone, before the main window is up).</summary>
        public static void ShowError(string text)
        {
            MessageBox.Show(SystemInstances.FrameForm, text, ProductName ?? Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>Asks the question with the given buttons and returns the user's answer.</summary>
        public static DialogResult ShowQuestion(string text, MessageBoxButtons buttons)
        {
            return MessageBox.Show(SystemInstances.FrameForm, text, Application.ProductName, buttons, MessageBoxIcon.Question);
        }
    }
}
