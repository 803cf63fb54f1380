// Missing vendor code (namespace CodeBaseUI: the part's host services), written for this build from its callers (014's device
// data grid, its error texts and the user-status manager); not the vendor's own file. Compiled into 014_CodeBaseUI.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBaseUI
{
    /// <summary>The host's services, asked of the component manager on each access.</summary>
    internal static class SystemInstances
    {
        public static IEngine Engine => ComponentManager.Singleton.GetSystemInstance<IEngine>();

        public static ILanguageModelManager LanguageModelMgr => ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();

        public static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

        public static PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage => ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Options.IOptionStorage>();
    }
}
