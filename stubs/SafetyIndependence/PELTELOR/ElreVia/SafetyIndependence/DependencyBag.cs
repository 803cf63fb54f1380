// Stand-in half of the safety independence plug-in (type DependencyBag, generated in the original build): compiled into
// part 225 beside its files, a plain replacement so the part compiles and runs; not the real thing.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.SafetyIndependence
{
    /// <summary>
    /// The providers of the host services, filled by dependency injection. The plug-in's own language model
    /// manager and compiler version manager are optional: the stand-in host has only the profile's ones.
    /// The host commands and views below are made by type guids this build does not know, so they are not
    /// injected; nothing in this part creates them.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager25> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IEditorService> EditorServiceProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IModelessEditorViewFactory> DeviceEditorFactoryProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<ILogicalDevice> LogicalDeviceProvider { get; private set; }

        public ISingleInstanceProvider<IStandardCommand> GotoDefinitionCommandProvider { get; private set; }

        public ISingleInstanceProvider<IViewFactory> LegacyCrossRefViewFactoryProvider { get; private set; }

        public ISingleInstanceProvider<IStandardCommand> LegacyCrossRefCommandProvider { get; private set; }

        public ISingleInstanceProvider<IStandardCommand> LegacyBrowseCrossReferencesCommandProvider { get; private set; }

        public ISingleInstanceProvider<IStandardCommand> SendSaveArchiveCommandProvider { get; private set; }

        public ISingleInstanceProvider<IStandardCommand> DocumentCommandProvider { get; private set; }

        public ISingleInstanceProvider<IStandardCommand> PrintCommandProvider { get; private set; }
    }
}
