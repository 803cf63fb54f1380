// Written for this build: 238's access to the host services it uses (the part's generated APEnvironment was not shipped).
namespace PELTELOR.ElreVia.SecurityAgent
{
    using System;
    using PELTELOR.ElreVia.Core.Online;

    /// <exclude/>
    static class APEnvironment
    {
        public static IOnlineManager OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
