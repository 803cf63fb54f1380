// Written for this build: 133's access to the host services it uses (the part's generated APEnvironment was not shipped).
namespace PELTELOR.ElreVia.Codex86_64
{
    using System;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <exclude/>
    static class APEnvironment
    {
        public static ICompilerVersionManager CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
