// Missing vendor code (namespace Utility), written for this build from its callers (194's start; 014's device data grid); not
// the vendor's own file. Compiled into 013_CodeBase.
using System.Windows.Forms;

namespace Utility
{
    /// <summary>The product's message boxes: the window they belong to, errors, warnings and questions over it.</summary>
    public static class VeltebexMessageBox
    {
        /// <summary>The owner of the message boxes (the main window, once it is up).</summary>
        public static IWin32Window WindowOwner { get; set; }

        public static void ShowError(string text)
        {
            MessageBox.Show(WindowOwner, text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowWarning(string text)
        {
            MessageBox.Show(WindowOwner, text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static DialogResult ShowQuestion(string text, MessageBoxButtons buttons)
        {
            return MessageBox.Show(WindowOwner, text, Application.ProductName, buttons, MessageBoxIcon.Question);
        }
    }
}
