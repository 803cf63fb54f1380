// The safety online plug-in's own code that was not shipped with the part, written for this build.
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    /// <summary>Helpers of the safety online plug-in.</summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal static partial class SosHelper
    {
        /// <summary>The main window, owner of the plug-in's dialogs (null without one).</summary>
        internal static IWin32Window FrameForm
        {
            get { return SystemInstances.FrameForm; }
        }
    }
}
