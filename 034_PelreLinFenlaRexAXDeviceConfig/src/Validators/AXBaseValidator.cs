/*
 * Checks a motion controller's project after compile against limits read from its device
 * description, and checks its static IP settings. ValidateAfterCompile first loads the axis and
 * EtherCAT slave limits into the controller* fields through ConvertAxisLimitationFromDDF. It then
 * counts the axes and slaves under the root controller and reports any limit that is exceeded. The
 * subnet, gateway, multi-port subnet and external-event task checks are protected helpers. They
 * read their per-port values through an IPLCIPSettingsHelper, where ports are numbered from 1 and
 * interface names are taken from index port-1. The actual* fields are filled by ValidateAxisNumber
 * and read by AxisValidatorIndicator, so that property is only meaningful after the count has run.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.CommonUtilities.Utility;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.AXDeviceConfig;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using PELTELOR.ElreVia.TaskConfig;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;

namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    public class AXBaseValidator : CompileValidatorBase
    {
        /// <summary>
        /// Device type that GetMatch compares against; it is not assigned in this class, so it must
        /// hold the controller's type before matching.
        /// </summary>
        protected string controllerDeviceType;
        private const string AXIS_LIMITATION = "axis_limitation";
        private const string SLAVE_LIMITATION = "slave_limitation";

        /// <summary>
        /// Limits parsed from the device description; -1 means no limit, because every comparison
        /// also requires the limit to be &gt;= 0.
        /// </summary>
        protected long controllerRealAxisNum = -1;
        protected long controllerSMAxisNum = -1;
        protected long controllerSMLAxisNum = -1;
        protected long controllerVirtualAxisNum = -1;
        protected long controllerAllAxisNum = -1;
        protected long controllerECATSlaveMaxLimitation = -1;

        /// <summary>
        /// Positions inside the comma-separated "axis_limitation" value, which must have at least
        /// five entries, in the order: all axes, EtherCAT real axes, SM, SML, virtual.
        /// </summary>
        private const int AXIS_LIMITATION_COUNT = 5;
        private const int MAX_AXIS = 0;
        private const int ETHERCAT_REAL_AXIS = 1;
        private const int SM_AXIS = 2;
        private const int SML_AXIS = 3;
        private const int VIRTUAL_AXIS = 4;

        // Validate axises available numbers
        protected uint actualRealAxisNum;
        protected uint actualVirtualAxisNum;
        protected uint actualAllAxisNum;
        protected uint actualSMAxisNum;
        protected uint actualSMLAxisNum;

        // Validate IP settings
        private const int FIRST_BTYE = 0;
        private const int SECOND_BTYE = 1;
        private const int THIRD_BTYE = 2;
        private const int FOURTH_BTYE = 3;
        private const uint MASK = 0x80000000;

        /// <summary>
        /// Device type number that Is3SModbusCOM requires together with the Modbus COM adapter
        /// role.
        /// </summary>
        private const int TYPE_3S_MODBUS_COM = 92;

        protected AXBaseValidator()
        {
        }

        /// <summary>
        /// Reads the custom settings of the device description. For example, "axis_limitation" =
        /// "32,16,8,8,4" gives all=32, real=16, SM=8, SML=8, virtual=4. A value with fewer than
        /// five entries is ignored and leaves the current limits unchanged. Fields are only
        /// overwritten when a setting is present, so limits from an earlier call persist otherwise.
        /// </summary>
        protected virtual void ConvertAxisLimitationFromDDF(IDeviceObject deviceObj)
        {
            if (deviceObj == null)
            {
                return;
            }
            var cs = new CustomSettings(deviceObj.DeviceInfo.Custom);
            var axisLimitDefStr = cs.GetSettingValue(AXIS_LIMITATION, null);
            if (!string.IsNullOrEmpty(axisLimitDefStr))
            {
                var defValues = axisLimitDefStr.Split(',');
                if (defValues.Count() >= AXIS_LIMITATION_COUNT)
                {
                    // long.TryParse writes 0 on failure, so an entry that is not a number becomes
                    // a limit of 0 rather than staying at -1.
                    long.TryParse(defValues[MAX_AXIS], out controllerAllAxisNum);
                    long.TryParse(defValues[ETHERCAT_REAL_AXIS], out controllerRealAxisNum);
                    long.TryParse(defValues[SM_AXIS], out controllerSMAxisNum);
                    long.TryParse(defValues[SML_AXIS], out controllerSMLAxisNum);
                    long.TryParse(defValues[VIRTUAL_AXIS], out controllerVirtualAxisNum);
                }
            }

            // "slave_limitation" holds a single number, the maximum count of EtherCAT slaves.
            var slaveLimitDefStr = cs.GetSettingValue(SLAVE_LIMITATION, null);
            if (!string.IsNullOrEmpty(slaveLimitDefStr))
            {
                long.TryParse(slaveLimitDefStr, out controllerECATSlaveMaxLimitation);
            }
        }

        /// <summary>
        /// TypeId when the identification is the same device as controllerDeviceType; otherwise
        /// Unknown, so this validator is not used for that device.
        /// </summary>
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            if (APEnvironment.DeviceTypeHelper.IsSameDevice(id, controllerDeviceType))
            {
                return MatchCode.TypeId;
            }
            return MatchCode.Unknown;
        }

        /// <summary>
        /// Returns true without checking anything when there is no meta object or the device is not
        /// an IDeviceObject5. Limits must be loaded before the two checks that read them.
        /// </summary>
        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            bool ret = true;

            if (deviceObj == null || deviceObj.MetaObject == null)
            {
                return ret;
            }

            var devObj = deviceObj as IDeviceObject5;
            if (devObj == null)
            {
                return ret;
            }

            ConvertAxisLimitationFromDDF(devObj);
            ret = ValidateAxisNumber(deviceObj, result);
            // ValidateEcatSlaveNumber is called first in the && expression, so it always runs and
            // reports its errors even when the axis check has already failed.
            ret = ValidateEcatSlaveNumber(deviceObj, result) && ret;

            return ret;
        }

        /// <summary>
        /// Counts the EtherCAT slaves among the children of the root controller above this device
        /// and reports an error on that controller when the count exceeds a non-negative limit.
        /// </summary>
        protected virtual bool ValidateEcatSlaveNumber(IDeviceObject deviceObj, IValidationResult result)
        {
            bool ret = true;

            if (deviceObj == null)
            {
                return ret;
            }
            IPSNode controllerNode = APEnvironment.PSHelper.FindNode(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);
            Guid controllerGuid = APEnvironment.PSHelper.GetRootControllerGuid(controllerNode.ObjectGuid, controllerNode.ProjectHandle);
            var ecatSlaveNum = Utility.GetECATSlaveNum(APEnvironment.PSHelper.GetChildren(deviceObj.MetaObject.ProjectHandle, controllerGuid));

            if (ecatSlaveNum > controllerECATSlaveMaxLimitation && controllerECATSlaveMaxLimitation >= 0)
            {
                ret = false;
                string message = string.Format(CultureInfo.CurrentCulture, Resources.Resource.VALIDATOR_ERROR_MSG_ALL_ECAT_SLAVE_EXCEED_MAXIMUM, controllerECATSlaveMaxLimitation);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, message, controllerGuid);
            }

            return ret;
        }

        /// <summary>
        /// Reports every external-event task whose event name was already used by an earlier task;
        /// the message names both tasks. The first task that uses a name is kept as the owner in
        /// the dictionary, and each later one is flagged.
        /// </summary>
        protected virtual bool ValidateDuplicateTaskExternalEvent(IDeviceObject deviceObj, IValidationResult result)
        {
            bool ret = true;

            if (deviceObj == null)
            {
                return ret;
            }

            var applications = APEnvironment.PSHelper.GetAllChildren<IApplicationObject>(deviceObj.MetaObject.ProjectHandle, deviceObj.MetaObject.ObjectGuid);
            foreach (var application in applications)
            {
                // to exclude ApplicationInfo object
                if (typeof(IHiddenObject).IsAssignableFrom(application.ObjectType))
                {
                    continue;
                }

                // Tasks are collected under the device object itself, and the dictionary is
                // recreated for each visible application, so duplicates are only detected within
                // one pass.
                var taskObjList = APEnvironment.PSHelper.GetAllChildren<ITaskObject>(deviceObj.MetaObject.ProjectHandle, deviceObj.MetaObject.ObjectGuid);
                var dicExternalEvent = new Dictionary<string, string>();
                foreach (var taskObjNode in taskObjList)
                {
                    var taskObj = taskObjNode.GetObject(false) as ITaskObject;
                    if (!TaskPreCheck(taskObj))
                    {
                        continue;
                    }

                    if (dicExternalEvent.ContainsKey(taskObj.ExternalEvent))
                    {
                        ret = false;
                        string message = string.Format(CultureInfo.CurrentCulture, Resources.Resource.VALIDATOR_ERROR_MSG_DUPLICATE_EXTERNAL_EVENT,
                            taskObj.ExternalEvent, taskObjNode.GetName(false), dicExternalEvent[taskObj.ExternalEvent]);

                        APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, message, taskObjNode.ObjectGuid);
                    }
                    else
                    {
                        dicExternalEvent.Add(taskObj.ExternalEvent, taskObjNode.GetName(false));
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// A task takes part only when it exists and is built, its grandparent is not a hidden
        /// object, it is of the external-event kind and its event name is not empty.
        /// </summary>
        private bool TaskPreCheck(ITaskObject taskObj)
        {
            if (taskObj == null ||
                APEnvironment.ObjectHelper.IsExcludedFromBuild(taskObj.MetaObject))
            {
                return false;
            }
            // Parent and grandparent are resolved through the current project handle, not the
            // device's handle.
            var parent = ObjMgr.GetMetaObjectStub(APEnvironment.PSHelper.GetCurrentProjectHandle(), taskObj.MetaObject.ParentObjectGuid);
            var parentParent = ObjMgr.GetMetaObjectStub(APEnvironment.PSHelper.GetCurrentProjectHandle(), parent.ParentObjectGuid);
            if (typeof(IHiddenObject).IsAssignableFrom(parentParent.ObjectType))
            {
                // to exclude ApplicationInfo object
                return false;
            }

            if (taskObj.KindOf != KindOfTask.ExternalEvent || string.IsNullOrEmpty(taskObj.ExternalEvent))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills the actual* counts from all device objects under the root controller, then
        /// compares each count with its limit from AxisValidatorIndicator. Overruns are warnings,
        /// not errors, but still make the result false.
        /// </summary>
        protected virtual bool ValidateAxisNumber(IDeviceObject deviceObj, IValidationResult result)
        {
            bool ret = true;

            if (deviceObj == null)
            {
                return ret;
            }
            IPSNode controllerNode = APEnvironment.PSHelper.FindNode(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);
            Guid controllerGuid = APEnvironment.PSHelper.GetRootControllerGuid(controllerNode.ObjectGuid, controllerNode.ProjectHandle);
            uint ecatRealAxisNum;
            Utility.GetDifferentAxisNum(APEnvironment.PSHelper.GetAllChildren<IDeviceObject>(controllerNode.ProjectHandle, controllerGuid),
                out actualRealAxisNum, out actualSMLAxisNum, out actualSMAxisNum, out actualVirtualAxisNum, out ecatRealAxisNum, out actualAllAxisNum);
            
            foreach(var pair in AxisValidatorIndicator)
            {
                // Item1 is the actual count and Item2 the limit. For example, 10 real axes with a
                // limit of 8 gives a warning formatted with 8, while a limit of -1 never warns.
                if (pair.Value.Item1 > pair.Value.Item2 && pair.Value.Item2 >= 0)
                {
                    string message = string.Format(CultureInfo.CurrentCulture, pair.Key, pair.Value.Item2);
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Warning, message, controllerGuid);
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Maps each warning format string to a pair of (actual count, limit). It is rebuilt on
        /// every read, so it reflects the current fields. Entries are added through the collection
        /// initializer, so two equal resource strings would throw.
        /// </summary>
        protected virtual Dictionary<string, Tuple<uint,long>> AxisValidatorIndicator
        {
            get
            {
                return new Dictionary<string, Tuple<uint,long>>
                {
                    { Resources.Resource.VALIDATOR_WARNING_MSG_REAL_AXIS_EXCEED_MAXIMUM, new Tuple<uint,long>(actualRealAxisNum, controllerRealAxisNum) },
                    { Resources.Resource.VALIDATOR_WARNING_MSG_SM_AXIS_EXCEED_MAXIMUM, new Tuple<uint,long>(actualSMAxisNum, controllerSMAxisNum) },
                    { Resources.Resource.VALIDATOR_WARNING_MSG_SML_AXIS_EXCEED_MAXIMUM, new Tuple<uint,long>(actualSMLAxisNum, controllerSMLAxisNum) },
                    { Resources.Resource.VALIDATOR_WARNING_MSG_VIRTUAL_AXIS_EXCEED_MAXIMUM, new Tuple<uint,long>(actualVirtualAxisNum,controllerVirtualAxisNum) },
                    { Resources.Resource.VALIDATOR_WARNING_MSG_ALL_AXIS_EXCEED_MAXIMUM, new Tuple<uint,long>(actualAllAxisNum, controllerAllAxisNum) }
                };
            }
        }

        /// <summary>
        /// True when the device repository has no property for this device identification, which
        /// makes ValidateIPSettings skip the subnet checks.
        /// </summary>
        private bool IsSimulationMode(IDeviceObject deviceObj)
        {
            IDiaDeviceProperty prop;
            // find device property in ISMD repo via VID/PID/Revision
            bool bFound = APEnvironment.DiaDeviceRepo.GetDeviceProperty(deviceObj.DeviceIdentification, out prop);
            if (!bFound)
            {
                // then we don't need to do this validation
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the subnet and gateway checks only for devices that are found in the device
        /// repository.
        /// </summary>
        protected virtual bool ValidateIPSettings(IDeviceObject deviceObj, IValidationResult result)
        {
            // Skip validation for the device of simulation mode combined with those excluded devices
            if (IsSimulationMode(deviceObj))
            {
                return true;
            }
            return ValidateSubnet(deviceObj, result);
        }

        protected virtual bool ValidateSubnet(IDeviceObject deviceObj, IValidationResult result)
        {
            if (deviceObj == null)
            {
                return true;
            }

            bool ret = true;
            IPLCIPSettingsHelper builder = PLCIPSettingsHelperFactory.Instance.GetPLCIPSettingsHelper(deviceObj);
            int portCount;
            if (!builder.TryGetPortCount(out portCount))
            {
                return ret;
            }
            IList<string> interfaces;
            if (!builder.TryGetInterfaces(portCount, out interfaces))
            {
                return ret;
            }

            for (int i = 1; i <= portCount; i++)
            {
                byte[] ipAddress;
                byte[] subnetMask;
                int ipMode;
                if (!IsEnabledforValidation(builder, i, out ipMode, out ipAddress, out subnetMask))
                {
                    continue;
                }

                // ToArray passes a copy, because ValidateSubnetMask reverses its array in place
                // and subnetMask is still needed in network order for the gateway comparison.
                if (!ValidateSubnetMask(subnetMask.ToArray(), deviceObj, interfaces[i - 1], result))
                {
                    // When invalid subnet, no need to continue the gateway validation
                    ret = false;
                    continue;
                }

                bool isEnabled;
                if (!builder.TryGetEnableGateway(i, out isEnabled))
                {
                    continue;
                }

                if (!isEnabled)
                {
                    continue;
                }

                // There has no property of "Gateway settings" to be validated because it's a first time validation to do when gateway setting is enabled.
                byte[] gateway;
                if (!builder.TryGetDefaultGateway(i, out gateway))
                {
                    continue;
                }

                if (gateway[FIRST_BTYE] == 0 && gateway[SECOND_BTYE] == 0 && gateway[THIRD_BTYE] == 0 && gateway[FOURTH_BTYE] == 0)
                {
                    continue;
                }

                if (!ValidateSameSubnet(ipAddress, subnetMask, gateway))
                {
                    string message = string.Format(CultureInfo.CurrentUICulture, Resources.Resource.VALIDATOR_WARNING_MSG_NOT_SAME_SUBNET, interfaces[i - 1]);
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Warning, message, deviceObj.MetaObject.ObjectGuid);
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Accepts only masks made of leading ones followed by zeros. Reports an all-zero mask as
        /// its own error. Reverses the given array in place.
        /// </summary>
        protected bool ValidateSubnetMask(byte[] subnetMask, IDeviceObject deviceObj, string interfaceName, IValidationResult result)
        {
            if (deviceObj == null)
            {
                return true;
            }

            Array.Reverse(subnetMask);
            uint value = BitConverter.ToUInt32(subnetMask, FIRST_BTYE);

            if (value == 0)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.Resource.VALIDATOR_ERROR_MSG_SUBNET_MASK_ALL_ZERO, interfaceName);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, message, deviceObj.MetaObject.ObjectGuid);
                return false;
            }

            while ((value & MASK) > 0)
            {
                value <<= 1;
            }

            // Any bit left after the leading ones means a one follows a zero, so the mask is not
            // contiguous.
            if (value > 0)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.Resource.VALIDATOR_ERROR_MSG_INVALID_SUBNET_MASK, interfaceName);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, message, deviceObj.MetaObject.ObjectGuid);
                return false;
            }

            return true;
        }

        /// <summary>
        /// All three arrays are expected in network byte order; masking both addresses with the
        /// same mask makes the comparison independent of how Address orders the bytes.
        /// </summary>
        private bool ValidateSameSubnet(byte[] ipAddress, byte[] subnetMask, byte[] gateway)
        {
            IPAddress ip = new IPAddress(ipAddress);
            IPAddress sn = new IPAddress(subnetMask);
            IPAddress gw = new IPAddress(gateway);

            //Performs a bitwise And on both addresses (IP and subnet, gateway and subnet).
            //converts them to network addresses and compares them.
            return (ip.Address & sn.Address) == (gw.Address & sn.Address);
        }

        /// <summary>
        /// Reports static-IP ports that share a subnet with another port of the same device. A
        /// device whose helper cannot give its port count or interface names passes.
        /// </summary>
        protected virtual bool ValidateSameSubnet4MultiplePorts(IDeviceObject deviceObj, IValidationResult result)
        {
            if (deviceObj == null)
            {
                return true;
            }

            IPLCIPSettingsHelper builder = PLCIPSettingsHelperFactory.Instance.GetPLCIPSettingsHelper(deviceObj);
            int portCount;
            if (!builder.TryGetPortCount(out portCount))
            {
                return true;
            }
            IList<string> interfaces;
            if (!builder.TryGetInterfaces(portCount, out interfaces))
            {
                return true;
            }

            return ValidateSameSubnet4DiffPorts(deviceObj, builder, portCount, interfaces, result);
        }

        /// <summary>
        /// Succeeds only for a port in STATIC mode whose address and mask can both be read; the out
        /// arrays stay null otherwise.
        /// </summary>
        private bool IsEnabledforValidation(IPLCIPSettingsHelper ipSettingsHelper, int index, out int ipMode, out byte[] ipAddress, out byte[] subnetMask)
        {
            ipAddress = null;
            subnetMask = null;
            if (!ipSettingsHelper.TryGetIPSettingMode(index, out ipMode))
            {
                return false;
            }
            // Only validate the settings of static ip address.
            if (ipMode != (int)SystemSettings.IPSettingMode.STATIC)
            {
                return false;
            }

            if (!ipSettingsHelper.TryGetIPAddress(index, out ipAddress))
            {
                return false;
            }
            if (!ipSettingsHelper.TryGetSubnetMask(index, out subnetMask))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares every ordered pair of static ports and adds one error per unordered pair.
        /// </summary>
        protected bool ValidateSameSubnet4DiffPorts(IObject deviceObj, IPLCIPSettingsHelper ipSettingsHelper,
            int portCount, IList<string> interfaces, IValidationResult result)
        {
            if (deviceObj == null || ipSettingsHelper == null || interfaces == null)
            {
                return true;
            }

            bool result4Manual = true;
            HashSet<string> hash = new HashSet<string>();
            for (int index = 1; index <= portCount; index++)
            {
                byte[] ipAddress;
                byte[] subnetMask;
                int ipMode;
                if (!IsEnabledforValidation(ipSettingsHelper, index, out ipMode, out ipAddress, out subnetMask))
                {
                    continue;
                }

                for (int subIndex = 1; subIndex <= portCount; subIndex++)
                {
                    string message = ValidateSameSubnet4DiffPorts(ipSettingsHelper, interfaces,
                        index, subIndex, ipAddress, subnetMask);

                    if (string.IsNullOrEmpty(message))
                    {
                        continue;
                    }

                    // For example, once pair 1_2 has been reported, the later check of port 2
                    // against port 1 finds "1_2" and is skipped.
                    string duplicateKey = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", subIndex, index);
                    if (hash.Contains(duplicateKey))
                    {
                        continue;
                    }

                    string key = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", index, subIndex);
                    hash.Add(key);

                    APEnvironment.ValidationHelper.AddMessage(result,
                        Severity.Error,
                        message,
                        deviceObj.MetaObject.ObjectGuid);
                    result4Manual = false;
                }
            }

            return result4Manual;
        }

        /// <summary>
        /// Returns the message when the other port is static and its address falls inside this
        /// port's subnet. An empty string means nothing to report: the same port, a port that is
        /// not static, or a different subnet.
        /// </summary>
        private string ValidateSameSubnet4DiffPorts(IPLCIPSettingsHelper ipSettingsHelper, IList<string> interfaces,
            int index, int subIndex, byte[] ipAddress, byte[] subnetMask)
        {
            if (subIndex == index)
            {
                return string.Empty;
            }

            byte[] subIpAddress;
            int subIpMode;
            byte[] subSubnetMask;
            if (!IsEnabledforValidation(ipSettingsHelper, subIndex,
                out subIpMode, out subIpAddress, out subSubnetMask))
            {
                return string.Empty;
            }

            // The other port's address is tested against this port's mask only, so the order of
            // the pair can change the outcome when the masks differ.
            if (!ValidateSameSubnet(ipAddress, subnetMask, subIpAddress))
            {
                return string.Empty;
            }

            return string.Format(CultureInfo.CurrentUICulture,
                Resources.Resource.VALIDATOR_MSG_DIFF_PORT_SAME_SUBNET, interfaces[index - 1], interfaces[subIndex - 1]);
        }

        /// <summary>
        /// True only for a Modbus COM adapter node whose identification type equals
        /// TYPE_3S_MODBUS_COM.
        /// </summary>
        protected bool Is3SModbusCOM(IDeviceObject5 devObj)
        {
            if (devObj == null)
            {
                return false;
            }
            if (IsModbusCOMAdapterNode(devObj) &&           // Modbus COM Adapter for 3S
                devObj.DeviceIdentification.Type == TYPE_3S_MODBUS_COM)     // type = 92
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the identification without simulation and requires both the fieldbus type and the
        /// node role to be Adapter.
        /// </summary>
        protected bool IsModbusCOMAdapterNode(IDeviceObject5 devObj)
        {
            if (devObj == null)
            {
                return false;
            }
            IDiaFieldbusAdapterProperty prop;
            // find device property in ISMD repo via VID/PID/Revision
            if (!APEnvironment.DiaDeviceRepo.GetAdapterProperty(devObj.DeviceIdentificationNoSimulation, false, out prop))
            {
                return false;
            }

            return (prop.FieldbusType == FBusType.Adapter && prop.NodeRole == FieldbusNodeRole.Adapter);
        }

        /// <summary>
        /// Shortcuts to the shared environment services, used by TaskPreCheck and available to
        /// derived validators.
        /// </summary>
        protected IObjectManager20 ObjMgr
        {
            get
            {
                return APEnvironment.ObjectMgr;
            }
        }

        protected IProjectStructureHelper PSHelper
        {
            get
            {
                return APEnvironment.PSHelper;
            }
        }
    }
}
