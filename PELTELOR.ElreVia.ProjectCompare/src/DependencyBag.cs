// Part 185's own code that was not shipped, written for this build: the providers APEnvironment hands out, injected by
// the component model.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.SourceControl;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.ProjectCompare
{
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine11> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager21> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUserManagement> UserManagementProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IVersionCompatibilityManager> VersionCompatibilityMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ISourceControl> SourceControlProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectActiveProfile]
        public IProfileInformation ActiveProfile { get; private set; }

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IObjectMatcher> ObjectMatchersProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<IStandardCommand> CommandProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IFolderObject> FolderObjectProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ICustomizedEmbeddedDiffViewerFactorySelector> FactorySelectorsProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IEmbeddedDiffViewerFactory> DiffViewerFactoriesProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<IEmbeddedDiffViewerFactory> DiffViewerFactoryProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IObjectComparer> ObjectComparersProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IObjectPropertyComparer> ObjectPropertyComparersProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IEmbeddedObjectComparer> EmbeddedObjectComparersProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<IEmbeddedObjectComparer> EmbeddedObjectComparerProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IEmbeddedObject3WayMerger> EmbeddedObject3WayMergersProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<IEmbeddedObject3WayMerger> EmbeddedObject3WayMergerProvider { get; private set; }

        public void InjectionComplete()
        {
        }
    }
}
