// Written for this build: the device communication editor's own access to the host services (not shipped).
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LicenseManagement;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal static class APEnvironment
    {
        /// <summary>The type guid of the licensed software metrics page (part 104).</summary>
        static readonly System.Guid GUID_LICENSEDSOFTWAREMETRICSPAGE = new System.Guid("{998EA27A-1AE8-469F-9E01-9EC3B554D7B3}");

        public static IEngine3 Engine { get { return (IEngine3)SystemInstances.Engine; } }

        public static IObjectManager ObjectMgr { get { return SystemInstances.ObjectMgr; } }

        public static IOnlineManager OnlineMgr { get { return SystemInstances.OnlineMgr; } }

        public static IMessageServiceWithKeys MessageService { get { return SystemInstances.MessageService; } }

        /// <summary>One instance of each plug-in class that implements T (as the component model finds them).</summary>
        static IEnumerable<T> CreateAll<T>() where T : class
        {
            foreach (System.Guid typeGuid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(T).FullName))
            {
                T instance = ComponentManager.Singleton.TryCreateInstance<T>(typeGuid);
                if (instance != null)
                    yield return instance;
            }
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>(); }
        }

        /// <summary>The further pages that other plug-ins add to a controller's communication editor.</summary>
        public static IEnumerable<IOptionalEditorPage> CreateOptionalEditorPages()
        {
            return CreateAll<IOptionalEditorPage>();
        }

        /// <summary>The page of the licensed software metrics (part 104), if one is loaded.</summary>
        public static ILicensedSoftwareMetrics2 CreateLicensedSoftwareMetrics()
        {
            return ComponentManager.Singleton.TryCreateInstance<ILicensedSoftwareMetrics2>(GUID_LICENSEDSOFTWAREMETRICSPAGE);
        }

        /// <summary>The host's online utility (name resolution), if one is loaded.</summary>
        public static IOnlineUtility2 TryCreateOnlineUtility2()
        {
            return CreateAll<IOnlineUtility2>().FirstOrDefault();
        }
    }
}
