// Written for this build: 239's access to the host services it uses (the part's generated APEnvironment was not shipped).
namespace PELTELOR.ElreVia.SFCEditor
{
    using System;
    using PELTELOR.ElreVia.Core.Objects;

    /// <exclude/>
    static class APEnvironment
    {
        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
