// Stand-in half of the host's SFC object plug-in (type APEnvironment): compiled into part 240 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>The host services the SFC object plug-in uses.</summary>
    internal static class APEnvironment
    {
        public static IEngine3 Engine
        {
            get { return (IEngine3)SystemInstances.Engine; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return SystemInstances.ObjectMgr; }
        }

        public static ILanguageModelManager LanguageModelMgr
        {
            get { return SystemInstances.LanguageModelMgr; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return SystemInstances.OptionStorage; }
        }
    }
}
