/*
 * Gives the diagnosis code static access to shared platform services. Some properties read a
 * provider held by a lazily created DependencyBag. Others ask that bag's utility allocator for a
 * helper by interface type. The first property read of any kind builds the bag, and that is when
 * injection fills it. Nothing is cached here beyond the bag itself, so each property read goes
 * back to its provider or to the allocator.
 */
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace PelreLin.FenlaRex.Diagnosis
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Static Online Manager within the kernelDataContext of the current application
        /// </summary>
        public static IOnlineManager3 OnlineMgr
        {
            get
            {
                // Reading s_bag.Value here is what first builds the DependencyBag. The provider's
                // Value is read on every call, so this class holds no copy of the manager.
                return s_bag.Value.OnlineManagerProvider.Value;
            }
        }

        /// <summary>
        /// Static Object Manager within the kernelDataContext of the current application
        /// </summary>
        public static IObjectManager20 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        /// <summary>
        /// Static Option Storage within the KernelDataContext of the current application
        /// </summary>
        public static IOptionStorage OptionStorage
        {
            get
            {
                return s_bag.Value.OptionStorageProvider.Value;
            }
        }

        public static IUtilityAllocator UtilityAllocator
        {
            get
            {
                return s_bag.Value.UtilityAllocator.Value;
            }
        }

        /// <summary>
        /// Helper properties like this one resolve through UtilityAllocator.GetUtility on every
        /// read, and this class stores none of the results.
        /// </summary>
        public static IDeviceTypeHelper DeviceTypeHelper
        {
            get 
            {
                return UtilityAllocator.GetUtility<IDeviceTypeHelper>();
            }
        }

        public static IEditorHelper EditorHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IEditorHelper>();
            }
        }

        public static IDeviceTypeTranslater DeviceTypeTranslater
        {
            get
            {
                return UtilityAllocator.GetUtility<IDeviceTypeTranslater>();
            }
        }

        public static IProjectStructureHelper PSHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IProjectStructureHelper>();
            }
        }

        public static IDeviceController3 DeviceController
        {
            get
            {
                return s_bag.Value.DeviceControllerProvider.Value;
            }
        }

        public static IDeviceObjectHelper DeviceObjectHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IDeviceObjectHelper>();
            }
        }

        public static ICoEOnlineServiceFactory CoEOnlineReadServiceFactory
        {
            get
            {
                return s_bag.Value.CoEOnlineReadServiceFactoryProvider.Value;
            }
        }

        public static IODManagerFactory ODManagerFactory
        {
            get
            {
                return s_bag.Value.ODManagerFactoryProvider.Value;
            }
        }

        public static IEtherCATDeviceHelper EtherCATDeviceHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IEtherCATDeviceHelper>();
            }
        }

        public static IEngine Engine
        {
            get
            {
                // The bag declares this provider as IEngine10, and its value is returned here
                // through the IEngine type this property exposes.
                return s_bag.Value.ElreViaEngineProvider.Value;
            }
        }

        /// <summary>
        /// Lazy runs this factory once, on the first property read. Its default thread-safety mode
        /// lets only one thread build the bag, so injection happens at first use rather than at
        /// type load.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() =>
           {
               return new DependencyBag();
           });
    }
}
