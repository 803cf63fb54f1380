namespace PELTELOR.ElreVia.VisGACInstaller
{
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using System;

    /// <exclude/>
    static class APEnvironment
    {
        public static ICommand CreateFactory()
        {
            return s_bag.Value.CommandProvider.Create();
        }

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
