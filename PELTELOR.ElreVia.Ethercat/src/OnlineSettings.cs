// Written for this build: the EtherCAT plug-in's online settings of a device: a device description may name (in its device
// attribute of the setting's key, e.g. "customized-etcservices") the type guid of a class that replaces the plug-in's own
// (its online services).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    internal static class OnlineSettings
    {
        /// <summary>The type guid the device's description gives for the setting; Guid.Empty when it gives none.</summary>
        public static Guid GetOnlineSettingGuid(string stKey, IDeviceObject device)
        {
            string stValue = (device as IDeviceObject6)?.Attributes?[stKey];
            if (string.IsNullOrWhiteSpace(stValue))
                return Guid.Empty;
            Guid typeGuid;
            if (!Guid.TryParse(stValue.Trim(), out typeGuid))
                throw new OnlineSettingsException(device, string.Format("The setting '{0}' is no type guid: '{1}'.", stKey, stValue));
            return typeGuid;
        }

        /// <summary>An instance of the class the device's description names for the setting; null when it names none.</summary>
        public static object CreateCustomClassInstance(string stKey, IDeviceObject device)
        {
            Guid typeGuid = GetOnlineSettingGuid(stKey, device);
            if (typeGuid == Guid.Empty)
                return null;
            try
            {
                return ComponentManager.Singleton.CreateInstance(typeGuid);
            }
            catch (Exception ex)
            {
                throw new OnlineSettingsException(device, string.Format("The class {0} of the setting '{1}' cannot be created: {2}", typeGuid, stKey, ex.Message));
            }
        }
    }

    /// <summary>A device's online setting that cannot be used.</summary>
    internal class OnlineSettingsException : Exception
    {
        public readonly IDeviceObject m_dev;

        public OnlineSettingsException(IDeviceObject device, string stMessage)
            : base(stMessage)
        {
            m_dev = device;
        }
    }
}
