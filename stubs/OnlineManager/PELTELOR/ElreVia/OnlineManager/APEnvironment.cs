// Stand-in half of the host's online manager plug-in (type APEnvironment): compiled into part 084 beside its
// user management files, a plain replacement so the part compiles and runs; not the real host.
using ELREVIA.Private.Api.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>The host services the online manager uses.</summary>
    internal static class APEnvironment
    {
        public static IEngine Engine
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IEngine>(); }
        }

        public static ISecurityEncryptionService SecurityEncryptionService
        {
            get { return ComponentManager.Singleton.GetSystemInstance<ISecurityEncryptionService>(); }
        }
    }
}
