// Written for this build: 027's access to the host services it uses (the part's generated APEnvironment was not shipped).
namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    using System;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.SoftMotion;

    /// <exclude/>
    static class APEnvironment
    {
        public static ISoftMotionProfileMgr SoftMotionProfileMgr
        {
            get { return s_bag.Value.SoftMotionProfileMgrProvider.Value; }
        }

        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
