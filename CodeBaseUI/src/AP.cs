// Missing vendor code (namespace CodeBaseUI: the part's access point to the host's services), written for this build from its
// callers (014's form parameter loader and control handlers); not the vendor's own file. Compiled into 014_CodeBaseUI.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBaseUI
{
    /// <summary>The host's services, asked of the component manager on each access.</summary>
    internal static class AP
    {
        public static IEngine Engine => ComponentManager.Singleton.GetSystemInstance<IEngine>();

        public static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
    }
}
