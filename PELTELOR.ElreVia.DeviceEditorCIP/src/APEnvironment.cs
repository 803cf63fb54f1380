// Written for this build: part of the EtherNet/IP (CIP) device editor's code that was not shipped with 022 (its access to the host services).
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>The host services the EtherNet/IP plug-in uses.</summary>
    internal static class APEnvironment
    {
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IEngine Engine
        {
            get { return SystemInstances.Engine; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return SystemInstances.ObjectMgr; }
        }

        public static ILanguageModelManager21 LanguageModelMgr
        {
            get { return (ILanguageModelManager21)SystemInstances.LanguageModelMgr; }
        }

        public static IDeviceManager DeviceMgr
        {
            get { return s_bag.Value.DeviceMgrProvider.Value; }
        }

        /// <summary>The providers of the host services, filled by dependency injection.</summary>
        class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            public void InjectionComplete()
            {
            }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }
        }
    }
}
