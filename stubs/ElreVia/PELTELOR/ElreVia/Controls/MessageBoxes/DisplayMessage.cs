// Stand-in of the host (IDE core) type DisplayMessage: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.MessageBoxes
{
    /// <summary>Message boxes for use before the engine's message service exists.</summary>
    public static class DisplayMessage
    {
        public static void Error(string stMessage)
        {
            MessageBox.Show(stMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void Information(string stMessage)
        {
            MessageBox.Show(stMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
