// Missing vendor code (namespace Utility), written for this build from its callers (194's start); not the vendor's own file.
using System.Windows.Forms;

namespace Utility
{
    /// <summary>The product's message boxes: the window they belong to.</summary>
    public static class VeltebexMessageBox
    {
        /// <summary>The owner of the message boxes (the main window, once it is up).</summary>
        public static IWin32Window WindowOwner { get; set; }
    }
}
