// Written for this build: 094's access to the host services it uses (the part's generated APEnvironment was not shipped).
namespace PELTELOR.ElreVia.UnitConversionEditor
{
    using System;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;

    /// <exclude/>
    static class APEnvironment
    {
        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>A new generic diff service (the loaded plug-in that implements it).</summary>
        public static IDiffGenericComparisonService CreateDiffGenericComparisonService()
        {
            return s_bag.Value.DiffGenericComparisonServiceProvider.Create();
        }

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
