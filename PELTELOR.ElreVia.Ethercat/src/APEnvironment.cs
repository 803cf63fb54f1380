// Written for this build: the EtherCAT plug-in's access to the host services (the plug-in's own environment class was not shipped).
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>The host services the EtherCAT plug-in uses.</summary>
    internal static class APEnvironment
    {
        /// <summary>The type guid of the host's device object factory.</summary>
        static readonly Guid GUID_DEVICEOBJECTFACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IEngine Engine
        {
            get { return SystemInstances.Engine; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return SystemInstances.ObjectMgr; }
        }

        public static IOnlineManager15 OnlineMgr
        {
            get { return (IOnlineManager15)SystemInstances.OnlineMgr; }
        }

        public static ILanguageModelManager21 LanguageModelMgr
        {
            get { return (ILanguageModelManager21)SystemInstances.LanguageModelMgr; }
        }

        public static IMessageServiceWithKeys MessageService
        {
            get { return SystemInstances.MessageService; }
        }

        public static IMessageStorage MessageStorage
        {
            get { return SystemInstances.MessageStorage; }
        }

        public static IDeviceManager DeviceMgr
        {
            get { return s_bag.Value.DeviceMgrProvider.Value; }
        }

        /// <summary>The EtherCAT services of the host (memory reads of the slaves through their master).</summary>
        public static IEtherCATServices2 EthercatService
        {
            get { return CreateFirst<IEtherCATServices2>(); }
        }

        public static IObjectFactory CreateDeviceObjectFactory()
        {
            return ComponentManager.Singleton.CreateInstance<IObjectFactory>(GUID_DEVICEOBJECTFACTORY);
        }

        /// <summary>The device description builder of the host (its first loaded implementation).</summary>
        public static IBuilder3 CreateDeviceDescriptionBuilder()
        {
            return CreateFirst<IBuilder3>();
        }

        static T CreateFirst<T>() where T : class
        {
            Guid typeGuid = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(T).FullName).FirstOrDefault();
            return typeGuid == Guid.Empty ? null : ComponentManager.Singleton.CreateInstance<T>(typeGuid);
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
