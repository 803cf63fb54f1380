// Stand-in of the host (IDE core) type ApplicationPool (the host's services, as 013's OEM task model reads them): a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Controls
{
    /// <summary>The host's services, asked of the component manager on each access.</summary>
    public static class ApplicationPool
    {
        public static IProjects Projects
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects; }
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>(); }
        }
    }
}
