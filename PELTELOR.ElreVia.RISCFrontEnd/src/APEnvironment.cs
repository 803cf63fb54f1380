// Written for this build: 186's access to the host services it uses (the part's generated APEnvironment was not shipped).
namespace PELTELOR.ElreVia.RISCFrontEnd
{
    using System;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.TargetSettings;

    /// <exclude/>
    static class APEnvironment
    {
        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        public static ICompilerVersionManager CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        /// <summary>A new back end of the loaded plug-in type with the guid (the device's target settings name it).</summary>
        public static IRiscBackEnd CreateRiscBackEnd(Guid typeGuid)
        {
            return s_bag.Value.RiscBackEndProvider.Create(typeGuid);
        }

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
