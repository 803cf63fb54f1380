/*
 * Static helpers used by the config handlers. They parse IEC integer literals, open a device
 * object for editing, match a device identification against device info, and find a task node by
 * name below a controller node.
 */
using System;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.ControlLib.Utility;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
    internal static class ConfigHelper
    {
        private const int TASK_LEVEL = 4;

        /// <summary>
        /// Parses an IEC integer literal with the language model's converter and returns the boxed
        /// integer; callers convert it with Convert.ToInt32 or ToInt64. The out parameter
        /// overwrites the initial typeCLas value.
        /// </summary>
        public static object ConvertFromIECValue(string value)
        {
            object obj = null;
            var converter = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
            var typeCLas = TypeClass.VARIABLE_LENGTH_ARRAY_REFERENCE_BASE;

            converter.GetInteger(value, out obj, out typeCLas);
            return obj;
        }

        /// <summary>
        /// Returns the device opened for modification, or null when the object at that Guid is not
        /// an IDeviceObject. The handlers save it afterwards with ObjectMgr.SetObject.
        /// </summary>
        public static IDeviceObject GetDeviceObject2Modify(int projectHandle, Guid deviceObjGuid)
        {
            var metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, deviceObjGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(metaObj.ObjectType))
            {
                return APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, deviceObjGuid).Object as IDeviceObject;
            }
            return null;
        }

        /// <summary>
        /// A module identification is compared, module id included, only against info that has a
        /// ModuleId, and a plain identification only against info without one. Any mixed case
        /// returns false.
        /// </summary>
        public static bool MatchDevice(IDeviceIdentification deviceId, IDeviceObjectInfo deviceInfo)
        {
            if (deviceId is IModuleIdentification && !string.IsNullOrEmpty(deviceInfo.ModuleId))
            {
                string moduleId = (deviceId as IModuleIdentification).ModuleId;

                return Utility.IsMatchWithCompatibleVersion(deviceId.Type, deviceId.Id, moduleId, deviceId.Version, deviceInfo.Type, deviceInfo.Id,
                    deviceInfo.ModuleId, deviceInfo.CompatibleVersion);
            }
            else if (string.IsNullOrEmpty(deviceInfo.ModuleId) && !(deviceId is IModuleIdentification))
            {
                return Utility.IsMatchWithCompatibleVersion(deviceId.Type, deviceId.Id, deviceId.Version, deviceInfo.Type, deviceInfo.Id,
                    deviceInfo.CompatibleVersion);
            }
            return false;
        }

        /// <summary>
        /// Searches task objects at node_level below the controller (default TASK_LEVEL, 4) and
        /// returns the first whose name equals taskName exactly, or null.
        /// </summary>
        public static IPSNode GetTaskNode(IPSNode controllerNode, string taskName, int node_level = TASK_LEVEL)
        {
            var taskNodes = APEnvironment.PSHelper.GetChildren<ITaskObject>(controllerNode, node_level);
            foreach (IPSNode tnode in taskNodes)
            {
                if (tnode.GetName(false) == taskName)
                {
                    return tnode;
                }
            }
            return null;
        }
    }
}
