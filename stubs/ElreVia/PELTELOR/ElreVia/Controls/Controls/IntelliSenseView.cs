// Stand-in of the host (IDE core) type IntelliSenseView: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The code-completion popup of a text editor, showing an <see cref="IntelliSense"/> list.</summary>
    public class IntelliSenseView
    {
        public IntelliSense IntelliSense { get; set; }

        /// <summary>
        /// Handles a key pressed while the popup is open: Up/Down move through the shown list,
        /// Escape closes it. Returns whether the key was used. A key other than Escape needs a list.
        /// </summary>
        internal bool HandleKeyboardMessage(Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                IntelliSense = null;
                return true;
            }
            int nCount = IntelliSense.Items.Length;
            if ((keyData == Keys.Up || keyData == Keys.Down) && nCount > 0)
            {
                int nIndex = (IntelliSense.SelectedIndex + (keyData == Keys.Down ? 1 : nCount - 1)) % nCount;
                IntelliSense.SetSelection(IntelliSense.Items[nIndex].MainText, true);
                return true;
            }
            return false;
        }
    }
}
