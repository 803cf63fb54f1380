// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (finding the J1939 connectors, the manager and its database).
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    internal static class J1939Helper
    {
        /// <summary>The device's connector of the module type; null when it has none.</summary>
        public static IConnector GetConnector(IDeviceObject device, int nModuleType)
        {
            return device?.Connectors?.Cast<IConnector>().FirstOrDefault(c => c.ModuleType == nModuleType);
        }

        /// <summary>True when the device's J1939 connector says that the ECU is the controller itself.</summary>
        public static bool IsLocalDevice(IDeviceObject device)
        {
            return IsLocalDevice(GetConnector(device, J1939Constants.DEVICE_TYPE));
        }

        /// <summary>The connector's local-device parameter (an IEC boolean); false when it has none.</summary>
        public static bool IsLocalDevice(IConnector connector)
        {
            IParameterSet set = connector?.HostParameterSet;
            if (set == null || !set.Contains(J1939Constants.ECU_LOCALDEVICE))
                return false;
            string value = set.GetParameter(J1939Constants.ECU_LOCALDEVICE).Value;
            return !string.IsNullOrEmpty(value) && APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetBoolean(value);
        }

        /// <summary>The J1939 manager the device is below in its project (the device itself when it is one); null when none.</summary>
        public static IDeviceObject GetJ1939ManagerDevice(IDeviceObject device)
        {
            IObjectManager objectMgr = APEnvironment.ObjectMgr;
            IDeviceObject current = device;
            while (current != null)
            {
                if (GetConnector(current, J1939Constants.MANAGER_TYPE) != null)
                    return current;
                IMetaObject meta = current.MetaObject;
                if (meta == null || meta.ParentObjectGuid == Guid.Empty || objectMgr == null)
                    return null;
                current = objectMgr.GetObjectToRead(meta.ProjectHandle, meta.ParentObjectGuid).Object as IDeviceObject;
            }
            return null;
        }

        /// <summary>The path of the J1939 database set at the manager (its connector's parameter); empty when none is set.</summary>
        public static string GetCurrentDatabasePath(IDeviceObject manager)
        {
            IParameterSet set = GetConnector(manager, J1939Constants.MANAGER_TYPE)?.HostParameterSet;
            if (set == null || !set.Contains(J1939Constants.MANAGER_DATABASE_PATH))
                return string.Empty;
            string value = set.GetParameter(J1939Constants.MANAGER_DATABASE_PATH).Value ?? string.Empty;
            // An IEC string literal is given without its quotes.
            if (value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
                value = value.Substring(1, value.Length - 2);
            return value;
        }
    }
}
