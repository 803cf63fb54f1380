// Written for this build: the host dependencies injected into 184 (the part's generated DependencyBag was not shipped).
namespace PELTELOR.ElreVia.ProjectArchive
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.ComponentModel;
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
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectMultipleInstances(Optional = true, Shared = true)]
        public ISharedMultipleInstancesProvider<IProjectArchiveCategory> ProjectArchiveCategoriesProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<IProjectArchiveCategory> AnyProjectArchiveCategoryProvider { get; private set; }
    }
}
