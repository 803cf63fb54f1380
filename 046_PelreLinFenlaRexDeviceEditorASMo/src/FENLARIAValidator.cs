using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.ConfigData;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Resources;
using System;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules
{
    /// <summary>
    /// 编译阶段验证器，用于Compile阶段是什么验证编译限制。For check max node num limit issue.
    /// </summary>
    [TypeGuid("{F537B903-7FDE-42BA-B05B-78F4DECE9FAF}")]
    public class FENLARIAValidator : ICompileValidator
    {
        /// <summary>
        /// 得到验证器的匹配等级。Gets the match code of this validator to a certain device.
        /// </summary>
        /// <param name="id">
        ///     The device id.
        /// </param>
        /// <returns>
        ///     The match code.
        /// </returns>
        public MatchCode GetMatch(IDeviceIdentification id)
        {
            // we need to use DIAP config editor data of the device
            return EditorConfigData.Instance.ConfigData.CanMatchDevice(id, "LocalBus") ? MatchCode.Common : MatchCode.Unknown;
        }

        /// <summary>
        /// 进行系统级的配置验证（编译校验）。Validate the project after compile.
        /// </summary>
        /// <param name="deviceObj">
        ///     The device object.
        /// </param>
        /// <param name="result">
        ///     The validation result.
        /// </param>
        /// <returns>
        ///     True if the validation passed, otherwise, false.
        /// </returns>
        public bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            // Starts true so every early return below passes validation; only an over-limit count
            // turns it false.
            var isValid = true;
            if (deviceObj == null || result == null)
            {
                // DIAP-7715: 打开DOP文件时，会为设备添加一个PS节点，然后再为调试器添加Objmgr节点，从而会触发OnObjectChilAdded, 然后会触发校验，但此时parent还未添加，会导致NullReferenceException；
                // 需要再编译前也增加一个空判断
                return isValid;
            }

            // 普通主站节点检查限制。
            if (!IsNeedValid(deviceObj))
            {
                // Only remote bus masters carry the four-device limit, so any other device passes
                // without a count.
                return isValid;
            }

            // 根据GUID查找PS节点，再根据PS节点查找DeviceObject, 都有可能为null
            var node = PSHelper.FindNode(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);
            // The master is resolved from the structure node through GetControllerNode, and its
            // name and identification fill the error text; either lookup may return null while a
            // project is still loading.
            var masterDev = PSHelper.GetControllerNode(node)?.GetObject(false) as IDeviceObject5;
            if (node == null || masterDev == null)
            {
                return isValid;
            }

            // 普通主站节点检查限制。
            if (0 + GetNIONodeCount(node) > 4)
            {
                // Five or more NIO children fail the check, so four is the largest count allowed;
                // for example, 4 passes and 5 fails.
                isValid = false;
                var message = string.Format(Resource.VALIDATOR_ERROR_MSG_EXCEED_MAXIMUM, masterDev.MetaObject.Name, masterDev.DeviceIdentificationNoSimulation.Type, masterDev.DeviceIdentificationNoSimulation.Id, 4);
                // The message is attached to the master's object guid, which points the error at
                // the master and not at the device being checked.
                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, message, masterDev.MetaObject.ObjectGuid);
            }

            return isValid;
        }

        /// <summary>
        /// 是不是需要检查.Check is need validate, now is only for remote master.
        /// </summary>
        /// <param name="deviceObj">the device obj</param>
        /// <returns>true need. or not</returns>
        private bool IsNeedValid(IDeviceObject deviceObj)
        {
            // Every check below that fails returns false, so a device that can't be identified is
            // never validated.
            var result = false;
            var obj = deviceObj as IDeviceObject5;
            // Devices excluded from the build are skipped, since they take no part in compiling.
            if (obj == null || APEnvironment.ObjectHelper.IsExcludedFromBuild(obj.MetaObject))
            {
                return result;
            }

            if (obj.DeviceIdentificationNoSimulation == null)
            {
                return result;
            }

            IDiaFieldbusAdapterProperty prop;
            // Without an adapter property the fieldbus type is unknown, so the device is treated
            // as not needing the check.
            if (!APEnvironment.DiaDeviceRepo.GetAdapterProperty(obj.DeviceIdentificationNoSimulation, false, out prop))
            {
                return result;
            }

            if (FBusType.Remote_Master != prop.FieldbusType)
            {
                return result;
            }

            result = true;
            return result;
        }

        /// <summary>
        /// 获取节点下包含的NIO节点的数量。Get the child NIO node count under a node.
        /// </summary>
        /// <param name="node">The node to check.</param>
        /// <returns>The child node count. </returns>
        protected int GetNIONodeCount(IPSNode node)
        {
            // Returns 0 for a null node, which keeps the caller's comparison below the limit.
            var num = 0;
            if (node == null)
            {
                return num;
            }

            // Only direct children are counted; NIO devices nested deeper under another child do
            // not add to the total.
            foreach (var child in PSHelper.GetChildren(node.ProjectHandle, node.ObjectGuid))
            {
                var obj = DeviceObjectHelper.GetDeviceObject(child.ObjectGuid, child.ProjectHandle) as IDeviceObject5;
                IDiaDeviceProperty prop;
                // A child whose device property can't be found doesn't count, so unknown devices
                // never push the master over the limit.
                if (obj != null && DiaDeviceRepo.GetDeviceProperty(obj.DeviceIdentificationNoSimulation, out prop) && prop.Id.DeviceCategory == DeviceCategory.NIODevice)
                {
                    ++num;
                }
            }

            return num;
        }

        /// <summary>
        /// 设备服务提供器。Gets or sets the dia device repository.
        /// </summary>
        protected virtual IDiaDeviceRepository DiaDeviceRepo => APEnvironment.DiaDeviceRepo;

        /// <summary>
        /// Gets or sets the device object helper.
        /// </summary>
        protected virtual IDeviceObjectHelper DeviceObjectHelper => APEnvironment.DeviceObjectHelper;

        /// <summary>
        /// 工程结构分析服务提供器。Gets or sets the project structure helper.
        /// </summary>
        protected virtual IProjectStructureHelper PSHelper => APEnvironment.PSHelper;
    }
}
