// Stand-in half of the host's online script driver plug-in (type APEnvironment): compiled into part 159 beside its
// script object files, a plain replacement so the part compiles and runs; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
    /// <summary>The host services the online script driver uses.</summary>
    internal static class APEnvironment
    {
        public static IOnlineManager OnlineMgr
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IOnlineManager>(); }
        }

        public static IObjectManager ObjectMgr
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IObjectManager>(); }
        }

        public static IScriptDriverProjects ScriptDriverProjects
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IScriptDriverProjects>(); }
        }

        public static ISecurityManager SecurityManager
        {
            get { return ComponentManager.Singleton.GetSystemInstance<ISecurityManager>(); }
        }
    }
}
