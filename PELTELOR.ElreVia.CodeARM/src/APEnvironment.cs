// Written for this build: the ARM code generator's access to the host services it uses (the part's generated APEnvironment was not
// shipped); 011 holds it for both halves of the namespace (174 sees it through InternalsVisibleTo).
namespace PELTELOR.ElreVia.CodeARM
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

        public static ILanguageModelManager21 LanguageModelMgr
        {
            get { return (ILanguageModelManager21)s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
