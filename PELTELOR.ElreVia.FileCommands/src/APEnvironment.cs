// Written for this build: 083's access to the host services it uses (the part's generated APEnvironment was not shipped).
namespace PELTELOR.ElreVia.FileCommands
{
    using System;
    using PELTELOR.ElreVia.ObjectManagerUtilities;

    /// <exclude/>
    static class APEnvironment
    {
        public static ICustomInformationalProfileService CreateCustomInformationalProfileService()
        {
            return s_bag.Value.CustomInformationalProfileServiceProvider.Create();
        }

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
