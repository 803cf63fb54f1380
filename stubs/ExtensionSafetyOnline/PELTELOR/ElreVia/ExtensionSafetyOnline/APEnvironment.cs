// Stand-in half of the host's safety online extension plug-in (type APEnvironment): compiled into part 078
// beside its files, a plain replacement so the part compiles and runs; not the real host.
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ExtensionSafetyOnline
{
    /// <summary>The host services the safety online extension uses.</summary>
    internal static class APEnvironment
    {
        /// <summary>The engine (a system instance).</summary>
        public static IEngine9 Engine
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IEngine9>(); }
        }

        /// <summary>The main window, or null without one.</summary>
        public static Form FrameForm
        {
            get { return Engine.Frame == null ? null : Engine.Frame.Form; }
        }
    }
}
