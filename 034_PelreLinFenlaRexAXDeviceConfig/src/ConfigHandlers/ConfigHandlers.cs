/*
 * Runs configuration operations that are tied to device events, and checks whether devices already
 * match them. DeviceAssociationHandler takes a device and a trigger event and gets the matching
 * associations from the DeviceConfigData it was given. For each target operation it picks a
 * handler from ConfigHandlerFactory.HandlerMap by operation type. A device without a parent goes
 * through a separate controller path, which first runs operations on the controller itself and
 * then on its matching child devices. SetParamValueHandler writes and validates data element
 * values, and UpdateCycleTaskHandler changes task interval and priority under the device's
 * controller; both commit their edits through the object manager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using CodingSeb.ExpressionEvaluator;

using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
    /// <summary>
    /// Sends a device event to the handlers of every operation linked to that device and event in
    /// the stored configuration data.
    /// </summary>
    internal class DeviceAssociationHandler
    {
        private readonly DeviceConfigData _configData;
        public DeviceAssociationHandler(DeviceConfigData configData)
        {
            _configData = configData;
        }

        public void Process(int projectHandle, IDeviceObject16 deviceObject, TriggerEventType eventType)
        {
            // A device with no parent object is treated as the controller and uses the controller
            // association list instead of the device list.
            if (deviceObject.MetaObject.ParentObjectGuid == Guid.Empty)
            {
                HandleControllerEvents(projectHandle, deviceObject, eventType);
                return;
            }

            var assocationList = _configData.GetAssociationList(deviceObject, eventType);
            if (!assocationList.Any())
            {
                return;
            }

            // The children are read once and sorted, so the numbers in each operation's Child list
            // refer to positions in this list.
            var childNodes = APEnvironment.PSHelper.GetSortedChildren(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);

            foreach (var association in assocationList)
            {
                foreach (IConfigOperation op in association.TargetOperations)
                {
                    ProcessChildDevices(op, childNodes, projectHandle, deviceObject, eventType);
                }
            }
        }

        /// <summary>
        /// A non-negative Index limits the operation to the Index-th sibling under the same parent
        /// that has the same identification. For example, Index 1 with three such siblings matches
        /// only the second one. Null is returned when there are too few siblings, when the device
        /// is not at that position, or when no handler is registered for the operation type.
        /// </summary>
        public static IDeviceConfigHandler GetConfigHandler(IConfigOperation configOp, IDeviceObject16 deviceObject)
        {
            IDeviceConfigHandler handler;

            if (configOp.Index > -1 && deviceObject.MetaObject != null)
            {
                // The search uses the parent guid and the device's own identification, so the
                // device itself is in this list when it matches.
                var nodes = APEnvironment.PSHelper.FindChildren(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ParentObjectGuid, deviceObject.DeviceIdentificationNoSimulation);
                if (configOp.Index >= nodes.Count)
                {
                    return null;
                }
                if (nodes[configOp.Index].ObjectGuid != deviceObject.MetaObject.ObjectGuid)
                {
                    return null;
                }
            }

            // The handler instance stored in the map is returned as is, not a new object per call.
            if (!ConfigHandlerFactory.HandlerMap.TryGetValue(configOp.OperationType, out handler))
            {
                return null;
            }

            return handler;
        }

        /// <summary>
        /// The handler is resolved against the parent device, even when it then runs on children
        /// picked by position. Child positions past the end are skipped, so Child {0,3} with three
        /// children processes only child 0.
        /// </summary>
        private void ProcessChildDevices(IConfigOperation configOp, IList<IPSNode> childNodes, int projectHandle,
            IDeviceObject16 deviceObject, TriggerEventType eventType)
        {
            var handler = GetConfigHandler(configOp, deviceObject);
            if (handler == null)
            {
                return;
            }

            if (configOp.Child != null && configOp.Child.Count > 0)
            {
                foreach (var childLast in configOp.Child)
                {
                    if (childNodes.Count - 1 < childLast)
                    {
                        continue;
                    }
                    // A child whose object is not an IDeviceObject16 is skipped without error.
                    var child = APEnvironment.DeviceObjectHelper.GetDeviceObject(childNodes[childLast]) as IDeviceObject16;
                    if (child != null)
                    {
                        handler.Process(projectHandle, child, configOp);
                    }
                }
            }
            else
            {
                // Without child positions, handlers that support IDeviceConfigHandler3 also
                // receive the trigger event as an int, and the rest get the plain call.
                var multiHandler = handler as IDeviceConfigHandler3;
                if (multiHandler != null)
                {
                    multiHandler.Process(projectHandle, deviceObject, configOp, (int)eventType);
                }
                else
                {
                    handler.Process(projectHandle, deviceObject, configOp);
                }
            }
        }

        /// <summary>
        /// This works in two passes. First, associations with an empty device list run their
        /// operations on the controller itself. Then each child returned by GetAllChildrenReverse
        /// is checked against every device entry of every association. Associations without devices
        /// add nothing to the second pass because their inner loop is empty.
        /// </summary>
        private void HandleControllerEvents(int projectHandle, IDeviceObject16 deviceObject, TriggerEventType eventType)
        {
            var associationListController = _configData.GetControllerAssociationList(deviceObject, eventType);
            if (!associationListController.Any())
                return;
            foreach (var association in associationListController)
            {
                if (association.Devices.Any())
                    continue;
                foreach (var op in association.TargetOperations)
                {
                    var handler = GetConfigHandler(op, deviceObject);
                    if (handler != null)
                        handler.Process(projectHandle, deviceObject, op);
                }
            }
            foreach (var childNode in APEnvironment.PSHelper.GetAllChildrenReverse<IDeviceObject>(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid))
            {
                var childDeviceObj = childNode.GetObject(false) as IDeviceObject16;
                foreach (var association in associationListController)
                {
                    foreach (var device in association.Devices)
                    {
                        ProccessControllerEvents4ChildDevice(childDeviceObj, device, association, projectHandle);
                    }
                }
            }
        }

        /// <summary>
        /// The child's identification, ignoring simulation, must match the association's device
        /// entry. A child that matches several entries of one association is processed once per
        /// match.
        /// </summary>
        private void ProccessControllerEvents4ChildDevice(IDeviceObject16 childDeviceObj, IDeviceObjectInfo device, IDeviceAssociation deviceAssociation, int projectHandle)
        {
            if (!ConfigHelper.MatchDevice(childDeviceObj.DeviceIdentificationNoSimulation, device))
                return;
            foreach (var op in deviceAssociation.TargetOperations)
            {
                var handler = GetConfigHandler(op, childDeviceObj);
                if (handler != null)
                    handler.Process(projectHandle, childDeviceObj, op);
            }
        }
    }

    /// <summary>
    /// Writes parameter values into a device's data elements and reports validation messages for
    /// parameters whose current value differs from the configured one.
    /// </summary>
    [TypeGuid("{303CDD74-E46A-410E-9605-5E08C08B362D}")]
    internal class SetParamValueHandler : IDeviceConfigHandler2
    {
        public virtual string OperationType => "SetValue";

        /// <summary>
        /// Evaluates the script with the device bound to the name device and with GetParamValue
        /// available. Any exception during evaluation or in the boolean conversion gives false, so
        /// a failing script turns the check off.
        /// </summary>
        public static bool IsValidateEnabled(IDeviceObject16 deviceObject, string script)
        {
            var ev = new ExpressionEvaluator();
            ev.Variables.Add("device", deviceObject);
            ev.EvaluateFunction += ConfigHandlerEvaluateFunction;
            try
            {
                return Convert.ToBoolean(ev.ScriptEvaluate(script), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                // ignored
            }
            return false;
        }

        /// <summary>
        /// Provides GetParamValue(device, connId, paramId) to scripts and reads the value with an
        /// empty path. If the read fails, no value is set. Any other function name is marked as not
        /// handled by this callback.
        /// </summary>
        protected static void ConfigHandlerEvaluateFunction(object sender, FunctionEvaluationEventArg e)
        {
            if (e.Name == "GetParamValue" && e.Args.Count == 3)
            {
                var device = e.EvaluateArg(0) as IDeviceObject;
                var value = "";
                var success = APEnvironment.DataElementHelper.GetValue(device, Convert.ToInt32(e.EvaluateArg(1), CultureInfo.InvariantCulture),
                    Convert.ToInt64(e.EvaluateArg(2), CultureInfo.InvariantCulture), string.Empty, out value);

                if (success)
                {
                    e.Value = value;
                }
                return;
            }
            e.FunctionReturnedValue = false;
        }

        /// <summary>
        /// The parameter name comes from the first entry and is shown translated when a resource
        /// with that key exists, or raw otherwise. One entry gives a single-value message. Several
        /// entries are joined into braces, so values 1, 2 and 4 appear as {1,2,4}. An empty list or
        /// a missing name adds no message.
        /// </summary>
        private void AddValidationMsg(IDeviceObject deviceObject, List<IConfigParamSet> paramSetList, Severity severity, IValidationResult result)
        {
            if (paramSetList.Count == 0) return;
            var paramName = paramSetList[0].GetValue(DeviceConfigDataBase.PARAM_NAME);
            if (string.IsNullOrEmpty(paramName))
                return;
            var displayetParameterName = Resource.ResourceManager.GetString(paramName) ?? paramName;

            string message;
            if (paramSetList.Count == 1)
            {
                var paramValue = paramSetList[0].GetValue(DeviceConfigDataBase.PARAM_VALUE);
                message = string.Format(Resource.ERROR_MSG_INVALID_PARAM_VALUE, displayetParameterName, paramValue,
                    CultureInfo.InvariantCulture);
            }
            else
            {
                var paramValues = string.Join(",", paramSetList.Select(paramSet => paramSet.GetValue(DeviceConfigDataBase.PARAM_VALUE)));
                var paramsRangeCandidates = $"{{{paramValues}}}";
                message = string.Format(Resource.ERROR_MSG_INVALID_PARAM_VALUE_RANGE, displayetParameterName, paramsRangeCandidates,
                    CultureInfo.InvariantCulture);
            }
            APEnvironment.ValidationHelper.AddMessage(result, severity, message, deviceObject.MetaObject.ObjectGuid);
        }

        /// <summary>
        /// Returns the sets whose current value differs from the configured value, ignoring case.
        /// Sets without a name are skipped and do not count as the first one. A failed read, or a
        /// validate_enable script that gives false, does not make a set invalid. With
        /// onlyCheckFirstOne the result holds at most the first named set.
        /// </summary>
        private List<IConfigParamSet> CheckOpParamSetList(IDeviceObject16 deviceObject, IConfigOperation op, bool onlyCheckFirstOne)
        {
            List<IConfigParamSet> invalidParamSetList = new List<IConfigParamSet>();

            foreach (var paramSet in op.ParamSetList)
            {
                int? connId = null;
                if (paramSet.ContainsParam(DeviceConfigDataBase.PARAM_CONN_ID))
                {
                    connId = Convert.ToInt32(paramSet.GetValue(DeviceConfigDataBase.PARAM_CONN_ID), CultureInfo.InvariantCulture);
                }
                if (!string.IsNullOrEmpty(paramSet.GetValue(DeviceConfigDataBase.PARAM_NAME)))
                {
                    // The id is converted from IEC notation before it is parsed as a long.
                    var paramId = Convert.ToInt64(ConfigHelper.ConvertFromIECValue(paramSet.GetValue(DeviceConfigDataBase.PARAM_ID)), CultureInfo.InvariantCulture);
                    var path = paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH);

                    var success = APEnvironment.DataElementHelper.GetValue(deviceObject, connId, paramId, path, out var value);

                    if (success)
                    {
                        if (!paramSet.ContainsParam("validate_enable") || IsValidateEnabled(deviceObject, paramSet.GetValue("validate_enable")))
                        {
                            if (!string.Equals(value, paramSet.GetValue(DeviceConfigDataBase.PARAM_VALUE), StringComparison.InvariantCultureIgnoreCase))
                            {
                                invalidParamSetList.Add(paramSet);
                            }
                        }
                    }

                    if (onlyCheckFirstOne)
                    {
                        return invalidParamSetList;
                    }
                }
            }
            return invalidParamSetList;
        }

        /// <summary>
        /// Adds one message per mismatching set, at the operation's own severity.
        /// </summary>
        public void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result)
        {
            foreach (var paramSet in CheckOpParamSetList(deviceObject, op, false))
            {
                AddValidationMsg(deviceObject, new List<IConfigParamSet> { paramSet }, (Severity)op.ValidationSeverity, result);
            }
        }

        /// <summary>
        /// As soon as an operation in the group has no mismatch, the group counts as satisfied and
        /// the method stops. Messages added by earlier operations stay in place, so the order of
        /// operations matters. Otherwise the first mismatch of each operation is gathered into one
        /// range message at the first operation's severity. For example, two operations whose first
        /// sets both mismatch produce one message listing both values.
        /// </summary>
        public void Validate(IDeviceObject16 deviceObject, IEnumerable<IConfigOperation> groupOpList, int opIndex, IValidationResult result)
        {
            var severities = new List<Severity>();

            var invalidParamSetList = new List<IConfigParamSet>();
            int i = 0;
            foreach (var op in groupOpList)
            {
                var invalidParamSetListTemp = CheckOpParamSetList(deviceObject, op, false);

                if (!invalidParamSetListTemp.Any())
                {
                    return;
                }

                // there is no need to show message for first condition again
                if (!CheckOpParamSetList(deviceObject, op, true).Any())
                {
                    foreach (var paramSet in invalidParamSetListTemp)
                    {
                        AddValidationMsg(deviceObject, new List<IConfigParamSet> { paramSet }, (Severity)op.ValidationSeverity, result);
                    }
                    return;
                }

                severities.Add((Severity)op.ValidationSeverity);
                invalidParamSetList.Add(invalidParamSetListTemp[0]);
                i++;
            }

            AddValidationMsg(deviceObject, invalidParamSetList, severities[0], result);
        }

        /// <summary>
        /// The parameter sets are applied to a modifiable copy of the device, which is committed
        /// once after all sets are done.
        /// </summary>
        public virtual void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
        {
            IDeviceObject dev = ConfigHelper.GetDeviceObject2Modify(projectHandle, deviceObject.MetaObject.ObjectGuid);

            foreach (var paramSet in op.ParamSetList)
            {
                int? connId = null;
                if (paramSet.ContainsParam(DeviceConfigDataBase.PARAM_CONN_ID))
                {
                    connId = Convert.ToInt32(paramSet.GetValue(DeviceConfigDataBase.PARAM_CONN_ID), CultureInfo.InvariantCulture);
                }
                // Range sets need IDataElementHelper4. If the helper does not provide it, they
                // fall through to the plain write below, and min, max and default are dropped.
                if (HasRangeType(paramSet))
                {
                    var dataElementHelper = APEnvironment.DataElementHelper as IDataElementHelper4;
                    if (dataElementHelper != null)
                    {
                        if (paramSet.ContainsParam(DeviceConfigDataBase.PARAM_VALUE))
                        {
                            dataElementHelper.SetValue(dev, connId, Convert.ToInt64(ConfigHelper.ConvertFromIECValue(paramSet.GetValue(DeviceConfigDataBase.PARAM_ID)), CultureInfo.InvariantCulture),
                            paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH), paramSet.GetValue(DeviceConfigDataBase.PARAM_VALUE),
                            paramSet.GetValue("min"), paramSet.GetValue("max"), paramSet.GetValue("default"));
                            continue;
                        }
                        // When a range set has no value, the current value is read and written
                        // back with the new range, so the stored value is kept. A failed read
                        // skips the set.
                        string value;
                        var success = dataElementHelper.GetValue(dev, connId, Convert.ToInt64(ConfigHelper.ConvertFromIECValue(paramSet.GetValue(DeviceConfigDataBase.PARAM_ID)), CultureInfo.InvariantCulture),
                        paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH), out value);

                        if (!success)
                        {
                            continue;
                        }

                        dataElementHelper.SetValue(dev, connId, Convert.ToInt64(ConfigHelper.ConvertFromIECValue(paramSet.GetValue(DeviceConfigDataBase.PARAM_ID)), CultureInfo.InvariantCulture),
                            paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH), value,
                            paramSet.GetValue("min"), paramSet.GetValue("max"), paramSet.GetValue("default"));
                        continue;
                    }
                }
                APEnvironment.DataElementHelper.SetValue(dev, connId, Convert.ToInt64(ConfigHelper.ConvertFromIECValue(paramSet.GetValue(DeviceConfigDataBase.PARAM_ID)), CultureInfo.InvariantCulture),
                    paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH), paramSet.GetValue(DeviceConfigDataBase.PARAM_VALUE));
            }

            APEnvironment.ObjectMgr.SetObject(dev.MetaObject, true, null);
        }

        /// <summary>
        /// Any one of min, max or default makes a set a range set.
        /// </summary>
        protected bool HasRangeType(IConfigParamSet paramSet)
        {
            return paramSet.ContainsParam("min") ||
                   paramSet.ContainsParam("max") || paramSet.ContainsParam("default");
        }
    }

    /// <summary>
    /// Sets the interval and priority of named tasks under the device's controller, but only while
    /// each task still has the defaults given in the parameter set.
    /// </summary>
    [TypeGuid("{296C3B71-48EA-4489-ACCC-9E55EE6C6707}")]
    internal class UpdateCycleTaskHandler : IDeviceConfigHandler
    {
        public static readonly string PARAM_CYCLE_TASK_NAME = "taskname";
        public static readonly string PARAM_CYCLE_TIME = "cycletime";
        public static readonly string PARAM_PRIORITY = "priority";
        public const string PARAM_CYCLE_TIME_MICRO_SECOND = "cycletime_microsecond";
        public static readonly string PARAM_DEF_CYCLE_TIME = "def_cycletime";
        public static readonly string PARAM_DEF_PRIORITY = "def_priority";

        public string OperationType => "UpdateCycleTask";

        /// <summary>
        /// This operation has no validation; it is only applied.
        /// </summary>
        public void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result)
        {
        }


        /// <summary>
        /// The controller is resolved once. Each set names a task that is looked up under it, and
        /// missing tasks are skipped. The finally block commits the task even when CanUpdate
        /// refuses the change or an assignment throws.
        /// </summary>
        public void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
        {
            var controllerNode = GetControllerNode(deviceObject.MetaObject.ObjectGuid, projectHandle);

            foreach (var paramSet in op.ParamSetList)
            {
                var taskName = paramSet.GetValue(PARAM_CYCLE_TASK_NAME);
                var taskNode = ConfigHelper.GetTaskNode(controllerNode, taskName, 4);
                var taskObj = taskNode?.GetObject(true) as ITaskObject;
                if (taskObj == null)
                {
                    continue;
                }
                try
                {
                    if (!CanUpdate(paramSet, taskObj))
                    {
                        continue;
                    }

                    if (paramSet.ContainsParam(PARAM_CYCLE_TIME))
                    {
                        taskObj.Interval = paramSet.GetValue(PARAM_CYCLE_TIME);
                        taskObj.IntervalUnit = "ms";
                    }

                    // This check comes after the millisecond one, so it wins when both are
                    // present. For example, cycletime 10 with cycletime_microsecond 500 gives 500
                    // µs.
                    if (paramSet.ContainsParam(PARAM_CYCLE_TIME_MICRO_SECOND))
                    {
                        taskObj.Interval = paramSet.GetValue(PARAM_CYCLE_TIME_MICRO_SECOND);
                        taskObj.IntervalUnit = "µs";
                    }

                    if (paramSet.ContainsParam(PARAM_PRIORITY))
                    {
                        taskObj.Priority = paramSet.GetValue(PARAM_PRIORITY);
                    }
                }
                finally
                {
                    SystemInstances.ObjectMgr.SetObject(taskObj.MetaObject, true, null);
                }
            }
        }

        protected IPSNode GetControllerNode(Guid objGuid, int projectHandle)
        {
            var node = APEnvironment.PSHelper.FindNode(objGuid, projectHandle);
            return APEnvironment.PSHelper.GetControllerNode(node);
        }

        /// <summary>
        /// Pulls the number out of an interval with an optional T# prefix and a trailing unit, so
        /// "T#10ms" and "10" both give 10. When there are no digits, the number group is empty, the
        /// parse fails and leaves 0, and the method still returns true.
        /// </summary>
        private bool TryGetTaskInterval(ITaskObject taskObj, out int interval)
        {
            interval = -1;
            var regex = new System.Text.RegularExpressions.Regex("^(?<head>[t|T]#)*?(?<interval>[0-9]*)(?<unit>\\w*)$");
            var match = regex.Match(taskObj.Interval);
            if (!match.Success)
            {
                return false;
            }

            var intervalGroup = match.Groups["interval"];
            if (intervalGroup == null)
            {
                return false;
            }
            int.TryParse(intervalGroup.Value, out interval);
            return true;
        }

        /// <summary>
        /// A missing def_priority or def_cycletime key counts as matching, so a set without either
        /// key always updates.
        /// </summary>
        private bool CanUpdate(IConfigParamSet paramSet, ITaskObject taskObj)
        {
            return IsDefaultPriority(paramSet, taskObj) && IsDefaultInterval(paramSet, taskObj);
        }

        private bool IsDefaultPriority(IConfigParamSet paramSet, ITaskObject taskObj)
        {
            if (!paramSet.ContainsParam(PARAM_DEF_PRIORITY))
            {
                return true;
            }

            if (string.IsNullOrEmpty(taskObj.Priority))
            {
                return false;
            }

            // The comparison is ordinal and case-sensitive. An empty task priority never matches a
            // given default.
            return taskObj.Priority.Equals(paramSet.GetValue(PARAM_DEF_PRIORITY)) ? true : false;
        }

        /// <summary>
        /// Only millisecond intervals are compared. For example, def_cycletime 20 matches "T#20ms"
        /// with unit ms, but any µs task fails regardless of its number.
        /// </summary>
        private bool IsDefaultInterval(IConfigParamSet paramSet, ITaskObject taskObj)
        {
            if (!paramSet.ContainsParam(PARAM_DEF_CYCLE_TIME))
            {
                return true;
            }

            if (!taskObj.IntervalUnit.Equals("ms", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (!int.TryParse(paramSet.GetValue(PARAM_DEF_CYCLE_TIME), out var defCycleTimeNum))
            {
                return false;
            }

            if (!TryGetTaskInterval(taskObj, out var cycleTimeNum))
            {
                return false;
            }

            return defCycleTimeNum == cycleTimeNum;
        }
    }
}
