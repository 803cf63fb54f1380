// Written for this build: part of the device repository plug-in's code that was not shipped with 176 (its access to the host services).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtIntegration;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>The host services and plug-in types the device repository uses.</summary>
    internal static class APEnvironment
    {
        /// <summary>The type guid of the host's device object factory.</summary>
        static readonly Guid GUID_DEVICEOBJECTFACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        public static IEngine3 Engine
        {
            get { return (IEngine3)SystemInstances.Engine; }
        }

        /// <summary>This plug-in's repository: the program's system instance of the device repository.</summary>
        public static DeviceRepository DeviceRepository
        {
            get { return (DeviceRepository)ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>(); }
        }

        public static IMessageServiceWithKeys MessageService
        {
            get { return SystemInstances.MessageService; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return SystemInstances.ObjectMgr; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return SystemInstances.OptionStorage; }
        }

        public static ILanguageModelManager21 LanguageModelMgr
        {
            get { return (ILanguageModelManager21)SystemInstances.LanguageModelMgr; }
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>(); }
        }

        /// <summary>The main window, or null when the program runs without one.</summary>
        public static Form FrameForm
        {
            get { return SystemInstances.FrameForm; }
        }

        /// <summary>The name of the active profile.</summary>
        public static string ProfileName
        {
            get { return ComponentManager.Singleton.ActiveProfileName; }
        }

        public static IFeatureSettingsManager FeatureSettingsMgrOrNull
        {
            get { return ComponentManager.Singleton.TryGetSystemInstance<IFeatureSettingsManager>(); }
        }

        /// <summary>The FDT integration (part 161), when it is loaded.</summary>
        public static IFdtIntegration FdtIntegrationOrNull
        {
            get { return ComponentManager.Singleton.TryGetSystemInstance<IFdtIntegration>(); }
        }

        /// <summary>The first loaded provider of the common icons, or null.</summary>
        public static ICommonIconsProvider FirstCommonIconsProviderOrNull
        {
            get { return CreateAll<ICommonIconsProvider>().FirstOrDefault(); }
        }

        public static IEnumerable<IDeviceDownloadUrlProvider> DeviceDownloadUrlProviders
        {
            get { return CreateAll<IDeviceDownloadUrlProvider>(); }
        }

        public static IObjectFactory CreateDeviceObjectFactory()
        {
            return ComponentManager.Singleton.CreateInstance<IObjectFactory>(GUID_DEVICEOBJECTFACTORY);
        }

        public static IObjectFactory TryCreateObjectFactory(Guid typeGuid)
        {
            return ComponentManager.Singleton.TryCreateInstance<IObjectFactory>(typeGuid);
        }

        public static IDeviceCatalogueFilter TryCreateDeviceCatalogueFilter(Guid typeGuid)
        {
            return ComponentManager.Singleton.TryCreateInstance<IDeviceCatalogueFilter>(typeGuid);
        }

        public static IDeviceDescriptionConverter CreateDeviceDescriptionConverter(Guid typeGuid)
        {
            return ComponentManager.Singleton.CreateInstance<IDeviceDescriptionConverter>(typeGuid);
        }

        public static IEnumerable<IDeviceDescriptionConverterFactory> CreateDeviceDescriptionConverterFactories()
        {
            return CreateAll<IDeviceDescriptionConverterFactory>();
        }

        public static IEnumerable<IXmlDescriptionConverter> CreateXmlDescriptionConverters()
        {
            return CreateAll<IXmlDescriptionConverter>();
        }

        public static IEnumerable<IFileDescriptionConverter> CreateFileDescriptionConverters()
        {
            return CreateAll<IFileDescriptionConverter>();
        }

        public static IEnumerable<IDeviceCategory> CreateDeviceCategories()
        {
            return CreateAll<IDeviceCategory>();
        }

        public static IEnumerable<IDeviceCatalogueFactory> CreateDeviceCatalogueFactories()
        {
            return CreateAll<IDeviceCatalogueFactory>();
        }

        /// <summary>One instance of each loaded plug-in type that implements the interface; types that cannot be created are left out.</summary>
        static List<T> CreateAll<T>() where T : class
        {
            var instances = new List<T>();
            foreach (Guid typeGuid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(T).FullName))
            {
                T instance = ComponentManager.Singleton.TryCreateInstance<T>(typeGuid);
                if (instance != null)
                    instances.Add(instance);
            }
            return instances;
        }
    }
}
