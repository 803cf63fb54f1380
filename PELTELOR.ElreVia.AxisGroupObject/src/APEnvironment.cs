// Written for this build: 085's access to the host services it uses (the part's generated APEnvironment was not shipped).
namespace PELTELOR.ElreVia.AxisGroupObject
{
    using System;
    using PELTELOR.ElreVia.Core.Options;

    /// <exclude/>
    static class APEnvironment
    {
        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
