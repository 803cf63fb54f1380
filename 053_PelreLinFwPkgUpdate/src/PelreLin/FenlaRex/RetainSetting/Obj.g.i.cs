using System;
using System.Linq;

namespace PelreLin.FenlaRex.RetainSetting {
    
    
    /// <summary>
    /// FoETaskValidator
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{BB90FA2A-A218-47F2-A06B-F393AC80A34B}")]
    public class FoETaskValidator : PelreLin.FenlaRex.Core.Interface.ICompileValidator, PelreLin.FenlaRex.Core.Interface.IValidator {
        
        /// <summary>
        /// ECat Task Name Parameter
        /// </summary>
        private const string ECAT_TASK_NAME = "EtherCAT_Task";

        /// <summary>
        /// FOE Task Name Parameter
        /// </summary>
        private const string FOE_TASK_NAME = "FoETask";
        
        /// <summary>
        /// GetMatch
        /// </summary>
        public PelreLin.FenlaRex.Core.Interface.MatchCode GetMatch(PELTELOR.ElreVia.Core.Device.IDeviceIdentification id) {
            if (!PelreLin.FwPkg.Update.APEnvironment.DeviceTypeHelper.IsSameDevice(id, PelreLin.FenlaRex.Core.Interface.Constants.DeviceTypeConstants.AXC_DEVICE_SERIES) && !PelreLin.FwPkg.Update.APEnvironment.DeviceTypeHelper.IsSameDevice(id, PelreLin.FenlaRex.Core.Interface.Constants.DeviceTypeConstants.AX3_DEVICE_SERIES) && !PelreLin.FwPkg.Update.APEnvironment.DeviceTypeHelper.IsSameDevice(id, PelreLin.FenlaRex.Core.Interface.Constants.DeviceTypeConstants.AX5_DEVICE_SERIES) && !PelreLin.FwPkg.Update.APEnvironment.DeviceTypeHelper.IsSameDevice(id, PelreLin.FenlaRex.Core.Interface.Constants.DeviceTypeConstants.AX8_DEVICE_SERIES))
            {
                return PelreLin.FenlaRex.Core.Interface.MatchCode.Unknown;
            }

            if (!PelreLin.FwPkg.Update.ConfigData.Instance.IsModuleUpdateMatchedController(id))
            {
                return PelreLin.FenlaRex.Core.Interface.MatchCode.Unknown;
            }

            return PelreLin.FenlaRex.Core.Interface.MatchCode.Device;
        }

        
        /// <summary>
        /// Validate
        /// </summary>
        public bool Validate(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObj) {
            return ValidateAfterCompile(deviceObj, null);
        }

        
        /// <summary>
        /// ValidateAfterCompile
        /// </summary>
        public bool ValidateAfterCompile(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObj, PelreLin.FenlaRex.Core.Interface.IValidationResult result) {

            var prj = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;
            var childs = PelreLin.FwPkg.Update.APEnvironment.PSHelper.GetAllChildren<PELTELOR.ElreVia.TaskConfig.ITaskObject>(deviceObj.MetaObject.ProjectHandle, prj);
            return ValidateECATTask(deviceObj, result, childs) & ValidateFoETask(deviceObj, result, childs);
        }

        /// <summary>
        /// Validate FoE Task
        /// </summary>
        private bool ValidateFoETask(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObj, PelreLin.FenlaRex.Core.Interface.IValidationResult result, System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Objects.IPSNode> taskList)
        {
            foreach (PELTELOR.ElreVia.DeviceObject.IConnector2 conn in deviceObj.Connectors)
            {
                var driverInfo = conn.DriverInfo as PELTELOR.ElreVia.DeviceObject.IDriverInfo14;
                if (driverInfo == null || driverInfo.RequiredTaskNames == null)
                {
                    continue;
                }

                if (driverInfo.RequiredTaskNames.Any(n => n.Equals(FOE_TASK_NAME, StringComparison.InvariantCultureIgnoreCase)))
                {
                    return ValidateTask(deviceObj.MetaObject.ObjectGuid, result, taskList, FOE_TASK_NAME, string.Format(PelreLin.FwPkg.Update.Resources.TASK_MISSING_MSG, FOE_TASK_NAME));
                }
            }

            return true;
        }

        /// <summary>
        /// Validate ECAT Task
        /// </summary>
        private bool ValidateECATTask(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObj, PelreLin.FenlaRex.Core.Interface.IValidationResult result, System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Objects.IPSNode> taskList)
        {
            PELTELOR.ElreVia.Core.Objects.IPSNode ecatMaster = null;
            PelreLin.FenlaRex.Core.Interface.IDiaFieldbusAdapterProperty adapterProperty;
            if (!((PelreLin.FenlaRex.Core.Interface.IDiaDeviceRepository)PelreLin.FwPkg.Update.APEnvironment.DiaDeviceRepo).GetControllerAdapterProperty((deviceObj as PELTELOR.ElreVia.DeviceObject.IDeviceObject5).DeviceIdentificationNoSimulation, PelreLin.FenlaRex.Devices.Interface.FBusType.EtherCAT, PelreLin.FenlaRex.Core.Interface.FieldbusNodeRole.Master, false, out adapterProperty))
            {
                return true;
            }

            ecatMaster = PelreLin.FwPkg.Update.APEnvironment.PSHelper.FindChildNode(PelreLin.FwPkg.Update.APEnvironment.PSHelper.GetCurrentProjectHandle(), deviceObj.MetaObject.ObjectGuid, adapterProperty.Id, false);
            if (ecatMaster == null)
            {
                return true;
            }

            var ecatObj = ecatMaster.GetObject(false) as PELTELOR.ElreVia.DeviceObject.IDeviceObject;
            foreach (PELTELOR.ElreVia.DeviceObject.IConnector2 conn in ecatObj.Connectors)
            {
                var driverInfo = conn.DriverInfo as PELTELOR.ElreVia.DeviceObject.IDriverInfo14;
                if (driverInfo == null || driverInfo.RequiredTaskNames == null)
                {
                    continue;
                }

                if (driverInfo.RequiredTaskNames.Any(n => n.Equals(ECAT_TASK_NAME, StringComparison.InvariantCultureIgnoreCase)))
                {
                    return ValidateTask(ecatMaster.ObjectGuid, result, taskList, ECAT_TASK_NAME, string.Format(PelreLin.FwPkg.Update.Resources.TASK_MISSING_MSG, ECAT_TASK_NAME));
                }
            }

            return true;
        }

        /// <summary>
        /// Validate Specific Task
        /// </summary>
        private bool ValidateTask(System.Guid guid, PelreLin.FenlaRex.Core.Interface.IValidationResult result, System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Objects.IPSNode> taskList, string taskName, string message)
        {
            foreach (var taskObj in taskList)
            {
                var task = taskObj.GetObject(false) as PELTELOR.ElreVia.TaskConfig.ITaskObject;
                if (task == null || PelreLin.FwPkg.Update.APEnvironment.ObjectHelper.IsExcludedFromBuild(task.MetaObject))
                {
                    continue;
                }

                if (task.Name.Equals(taskName, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            if (result != null)
            {
                PelreLin.FwPkg.Update.APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Warning, message, guid);
            }

            return false;
        }
    }
}
