namespace PELTELOR.ElreVia.VisGACInstaller
{
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.ComponentModel;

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

        [InjectSingleInstanceAttribute]
        public ISingleInstanceProvider<ICommand> CommandProvider { get; private set; }
    }
}
