// Written for this build: 243's access to the host services it uses (the part's generated APEnvironment was not shipped).
namespace PELTELOR.ElreVia.SoftMotion
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Options;

    /// <exclude/>
    static class APEnvironment
    {
        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        /// <summary>The name of the profile the program runs with.</summary>
        public static string ProfileName
        {
            get { return ComponentManager.Singleton.ActiveProfileName; }
        }

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
