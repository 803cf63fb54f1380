// Written for this build: 011's access to the host services it uses (the part's generated APEnvironment was not shipped).
namespace PELTELOR.ElreVia.CodeARM
{
    using System;
    using PELTELOR.ElreVia.Core.TargetSettings;

    /// <exclude/>
    static class APEnvironment
    {
        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
