// Written for this build: the host dependencies injected into 083 (the part's generated DependencyBag was not shipped).
namespace PELTELOR.ElreVia.FileCommands
{
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.ObjectManagerUtilities;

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

        [InjectSingleInstance]
        public ISingleInstanceProvider<ICustomInformationalProfileService> CustomInformationalProfileServiceProvider { get; private set; }
    }
}
