// Stand-in half of the host's visual editor plug-in (type VisualEditor): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>The editor of a visualization, inside the compound editor.</summary>
    internal class VisualEditor : UserControl
    {
        /// <summary>The page update rate the editor uses when the application sets none.</summary>
        internal const int DefaultUpdateRateMs = 200;

        /// <summary>
        /// The rate (ms) at which an online visualization of the application is updated: the rate its visualization
        /// manager sets; the stand-in host has no visualization manager, so it is the editor's default.
        /// </summary>
        public int DeriveUpdateRate(Guid applicationGuid)
        {
            if (applicationGuid == Guid.Empty)
                throw new ArgumentException("No application given.", "applicationGuid");
            return DefaultUpdateRateMs;
        }
    }
}
