// Written for this build: part of the CANopen device editor's code that was not shipped with 113 (its access to the host services; the generated APEnvironment).
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    using System;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <exclude/>
    static class APEnvironment
    {
        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
