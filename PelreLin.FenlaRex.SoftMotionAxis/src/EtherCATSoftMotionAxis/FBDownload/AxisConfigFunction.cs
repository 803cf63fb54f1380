// Written for this build: the helpers of 065's axis configuration function (its FBDownload namespace was not shipped), in
// their plainest form. An axis's configuration function is the function POU "AxisConfig_<axis>" in the project (this
// build's naming); the reason and result values of an axis are kept as properties of that function POU, which the stand-in
// host has no store for, so this build keeps them for the session, per POU and axis.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.Sdk.Online;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.FBDownload
{
    internal static class ServodriveEditorConstants
    {
        public const string AXIS_CONFIG_FUNC_PREFIX = "AxisConfig_";

        /// <summary>The POU path, the POU name and the function name of the axis's configuration function.</summary>
        public static (string funcPouPath, string funcPouName, string funcName) GetAxisConfigFuncParameters(string axisVarName)
        {
            string name = AXIS_CONFIG_FUNC_PREFIX + axisVarName;
            return (name, name, name);
        }
    }

    internal static class ServodriveEditorUtils
    {
        /// <summary>The function POU of that name in the project (null when there is none).</summary>
        public static IMetaObjectStub GetFunctionPou(int projectHandle, string funcPouPath, string funcName)
        {
            Guid guid = SystemInstances.ObjectMgr.GetAllObjects(projectHandle, funcName).FirstOrDefault();
            return guid == Guid.Empty ? null : SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
        }
    }

    internal static class ServoAxisUtilities
    {
        private static readonly Dictionary<(Guid, string), (int reason, int result)> s_values = new Dictionary<(Guid, string), (int, int)>();

        /// <summary>Reads the reason and result of the axis from the function POU (left as they are when none is stored).</summary>
        public static void LoadThreeValuesFromProperties(IMetaObjectStub funcPou, string axisVarName, ref int reason, ref int result)
        {
            if (funcPou != null && s_values.TryGetValue((funcPou.ObjectGuid, axisVarName), out var values))
            {
                reason = values.reason;
                result = values.result;
            }
        }

        public static void SavePropertiesFromThreeValues(IMetaObjectStub funcPou, string axisVarName, int reason, int result)
        {
            if (funcPou != null)
            {
                s_values[(funcPou.ObjectGuid, axisVarName)] = (reason, result);
            }
        }
    }

    internal static class DeviceVariables
    {
        /// <summary>
        /// Writes a variable of the device's I/O application on the controller (the application of the device's host); false
        /// when there is no device or application, or the write fails (not logged in).
        /// </summary>
        public static bool SetDeviceVarValue(this IDeviceObjectProvider provider, string variable, string value)
        {
            IDeviceObject device = provider?.GetDeviceObjectToRead();
            Guid appGuid = Guid.Empty;
            if (device == null)
            {
                return false;
            }
            foreach (IConnector connector in device.Connectors)
            {
                if ((connector as IConnector3)?.GetHost() is IDeviceObject2 host && host.DriverInfo is IDriverInfo2 driverInfo)
                {
                    appGuid = driverInfo.IoApplication;
                    break;
                }
            }
            return appGuid != Guid.Empty && OnlineVarWatcher.WriteValue(variable, appGuid, string.Empty, value);
        }
    }
}
