/*
 * Checks the distributed clock cycle time parameter (connector CONNECTOR_ID, parameter
 * PARAMETER_ID) of a device whose root controller passes IsMatchedDevice. Validate reads the value
 * through the ParameterValidator base and grades it against ErrorLimit and WarningLimit. It then
 * compares the value with the interval of the bus cycle task named by the device's connector,
 * which GetTaskInterval and GetCycleTask find by walking from the connector's driver info to a
 * task node under the controller. Every message is attached to the device object, and any added
 * message makes Validate return false.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;

using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;

using PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers;


namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    /// <summary>
    /// Validate AX's DC cycle time parameter.
    /// </summary>
    internal class DistributedClockCycleTimeValidator : ParameterValidator
    {

        public const int CONNECTOR_ID = 2;
        public const long PARAMETER_ID = 0x30005000;
        /// <summary>
        /// These limits split the parameter into three bands: below 1000 is an error, 1000 to 1999
        /// a warning, and 2000 or more passes. ErrorLimit also serves as the ms scaling factor in
        /// GetTaskInterval.
        /// </summary>
        public const int WarningLimit = 2000;
        public const int ErrorLimit = 1000;
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="devObj">Device object.</param>
        public DistributedClockCycleTimeValidator(IDeviceObject16 devObj) :  
            base(devObj, CONNECTOR_ID, PARAMETER_ID)
        {
        }


        /// <summary>
        /// Validates the DC cycle time against the limits and the bus cycle task interval.
        /// </summary>
        /// <param name="result">Validation result.</param>
        /// <returns>True, if no errors or warnings.</returns>
        public override bool Validate(IValidationResult result)
        {
            bool bRet = true;
            // With no device, or with a root controller that IsMatchedDevice rejects, there is
            // nothing to check and validation passes.
            if (DeviceObj == null)
            {
                return true;
            }

            IDeviceObject5 ctrlObj = APEnvironment.PSHelper.GetRootController(
                ((IObject)DeviceObj).MetaObject.ObjectGuid, ((IObject)DeviceObj).MetaObject.ProjectHandle) as IDeviceObject5;
            if (!IsMatchedDevice(ctrlObj))
            {
                return true;
            }

            string strDCCycleTime;
            // An unreadable or non-integer parameter skips every check, including the task
            // interval comparison, and returns true.
            if (GetParameterValue(DeviceObj, out strDCCycleTime))
            {
                int dcCycleTime;
                if (int.TryParse(strDCCycleTime, out dcCycleTime))
                {
                    // Error and warning exclude each other: 800 gets only the error and 1500 only
                    // the warning. Both still make the method return false.
                    if (dcCycleTime < ErrorLimit)
                    {
                        string strError = string.Format(Resource.VALIDATOR_ERROR_MSG_DISTRIBUTED_CLOCK_CYCLE_TIME_SMALLER,
                            ErrorLimit, WarningLimit);
                        APEnvironment.ValidationHelper.AddMessage(result,
                            PELTELOR.ElreVia.Core.Messages.Severity.Error, strError, ((IObject)DeviceObj).MetaObject.ObjectGuid);
                        bRet = false;
                    }
                    else if (dcCycleTime < WarningLimit)
                    {
                        string strWarning = string.Format(Resource.VALIDATOR_WARNING_MSG_DISTRIBUTED_CLOCK_CYCLE_TIME_SMALLER,
                            ErrorLimit, WarningLimit);
                        APEnvironment.ValidationHelper.AddMessage(result,
                            PELTELOR.ElreVia.Core.Messages.Severity.Warning, strWarning, ((IObject)DeviceObj).MetaObject.ObjectGuid);
                        bRet = false;
                    }

                    int intervalBus;
                    ITaskObject taskBus;
                    // This check runs whatever the limit check found, so one value can yield two
                    // messages. A DC cycle time of 1500 with a 2 ms program-call task gets the
                    // warning and, since 2000 differs from 1500, an error too.
                    if (GetTaskInterval(ConnectorId, out intervalBus, out taskBus) && (intervalBus != dcCycleTime))
                    {
                        string strWarning = string.Format(Resource.VALIDATOR_MSG_ECAT_TASK_INTERVAL_DIFF_DCCYCLETIME,
                            taskBus.Name, DeviceObj.DeviceInfo.Name);
                        APEnvironment.ValidationHelper.AddMessage(result,
                            PELTELOR.ElreVia.Core.Messages.Severity.Error, strWarning, ((IObject)DeviceObj).MetaObject.ObjectGuid);
                        bRet = false;
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Base rule: the controller must be in the AX3 series but not in the AX332 series, and a
        /// null controller never matches. Subclasses replace this to target another series.
        /// </summary>
        internal virtual bool IsMatchedDevice(IDeviceObject5 deviceObject)
        {
            if (deviceObject == null)
            {
                return false;
            }

            if (!APEnvironment.DeviceTypeHelper.IsSameDevice(deviceObject.DeviceIdentificationNoSimulation,
                DeviceTypeConstants.AX3_DEVICE_SERIES))
            {
                return false;
            }

            if (APEnvironment.DeviceTypeHelper.IsSameDevice(deviceObject.DeviceIdentificationNoSimulation,
                DeviceTypeConstants.AX332_DEVICE_SERIES))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the task interval of cycle task.
        /// An interval given in ms is multiplied by 1000.
        /// </summary>
        /// <param name="ConnectorId">Connector ID.</param>
        /// <param name="interval">Task interval.</param>
        /// <param name="taskObj">Cycle task object.</param>
        /// <returns>True, if the node and task could be found.</returns>
        protected bool GetTaskInterval(int? ConnectorId, out int interval, out ITaskObject taskObj)
        {
            // Defaults for the early false returns. Once TryParse has run, interval holds the
            // parsed value, or 0 if parsing failed.
            interval = -1;
            taskObj = null;

            if (!ConnectorId.HasValue)
            {
                return false;
            }

            if (!GetCycleTask(ConnectorId.Value, out taskObj))
            {
                return false;
            }

            if (taskObj == null)
            {
                return false;
            }

            // Only PROGRAM_CALL tasks supply an interval here; any other task kind makes the
            // comparison skip.
            if (taskObj.KindOf != KindOfTask.PROGRAM_CALL)
            {
                return false;
            }

            if (!int.TryParse(taskObj.Interval, out interval))
            {
                return false;
            }

            // Without a unit the interval cannot be scaled, so no interval is reported.
            if (string.IsNullOrEmpty(taskObj.IntervalUnit))
            {
                return false;
            }
            // A case-insensitive "ms" multiplies by ErrorLimit (1000): an Interval of "4" with
            // unit "MS" yields 4000. Any other non-empty unit leaves the parsed number as it is.
            if (taskObj.IntervalUnit.Equals("ms", StringComparison.InvariantCultureIgnoreCase))
            {
                interval = interval * ErrorLimit;
            }
            return true;
        }

        /// <summary>
        /// Takes the task name from the connector's BusCycleTask, finds the device's project
        /// structure node and then its controller node, and passes both to
        /// ConfigHelper.GetTaskNode. A true return can still leave taskObj null when the node's
        /// object is not an ITaskObject, which GetTaskInterval checks.
        /// </summary>
        private bool GetCycleTask(int connectorId, out ITaskObject taskObj)
        {
            taskObj = null;

            IConnector2 connector = APEnvironment.DeviceObjectHelper.GetConnector((IDeviceObject)DeviceObj, connectorId) as IConnector2;
            if (connector == null)
            {
                return false;
            }

            string cycleTask = connector.DriverInfo.BusCycleTask;
            // An empty name leaves nothing to look up, so the interval comparison is skipped.
            if (string.IsNullOrEmpty(cycleTask))
            {
                return false;
            }

            IPSNode pscDeviceNode = APEnvironment.PSHelper.FindNode(((IObject)DeviceObj).MetaObject.ObjectGuid, ((IObject)DeviceObj).MetaObject.ProjectHandle);
            if (pscDeviceNode == null)
            {
                return false;
            }

            IPSNode pscPcNode = APEnvironment.PSHelper.GetControllerNode(pscDeviceNode);

            IPSNode pscTaskNode = ConfigHelper.GetTaskNode(pscPcNode, cycleTask, 4);
            if (pscTaskNode == null)
            {
                return false;
            }

            taskObj = pscTaskNode.GetObject(false) as ITaskObject;

            return true;
        }
    }
}
