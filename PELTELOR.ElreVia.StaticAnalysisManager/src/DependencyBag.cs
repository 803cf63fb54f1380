// Written for this build: the host dependencies injected into 089 (the part's generated DependencyBag was not shipped).
namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;

    /// <exclude/>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IStaticAnalysisParticipator> StaticAnalysisParticipatorsProvider { get; private set; }

        /// <summary>The host's "generate code" command (type guid of the build commands' plug-in).</summary>
        [InjectSpecificInstance("{89F31A1E-7C2D-4B6A-9E05-3D8C4F1B27A9}", Optional = true)]
        public ISingleInstanceProvider<IStandardCommand> GenerateCodeCommandProvider { get; private set; }
    }
}
