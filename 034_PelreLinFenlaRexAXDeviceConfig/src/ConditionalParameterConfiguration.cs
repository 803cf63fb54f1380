/*
 * Holds the deserialized parameter configuration and answers which conditional parameters and
 * conditions apply to a device. The parameter list is built once, on first access, by walking the
 * device associations from the base class. The condition list is then taken from those parameters.
 * Each query filters the cached lists by matching the device identification against an
 * association's device entries. The parameter query for a device object can also narrow the result
 * by the project's root controller. Project and device helpers are fetched from APEnvironment on
 * first use.
 */
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.Core.Utilities;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using Newtonsoft.Json;
using System;
using System.IO;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class ConditionalParameterConfiguration
        : DeviceConfigDataBase, IConditionalParamConfiguration
    {
        #region Fields
        private List<ICondition> _conditionList;
        private List<IConditionalParameter> _parameterList;
        private IProjectStructureHelper _psHelper;
        private IDeviceObjectHelper _deviceObjectHelper;

        #endregion Fields
        #region IConditionalParamConfiguration Interface


        /// <summary>
        /// Uses the device's non-simulation identification, so the simulation state does not change
        /// the result.
        /// </summary>
        public IList<ICondition> GetConditions(IDeviceObject16 devObj)
        {
            return GetConditions(devObj.DeviceIdentificationNoSimulation);
        }
        /// <summary>
        /// A condition is kept when any device listed in its owning parameter's DeviceAssociation
        /// matches the identification.
        /// </summary>
        public IList<ICondition> GetConditions(IDeviceIdentification deviceId)
        {
            var ptrnMatcherVisitor = ConditionList
                .Select(condition => new { condition, devAssociation = condition.Owner.DeviceAssociation })
                .Where(b => b.devAssociation.Devices.Any(device => ConfigHelper.MatchDevice(deviceId, device)))
                .Select(b => b.condition);
            return ptrnMatcherVisitor.ToList();
        }
        /// <summary>
        /// The device must match one of the association's devices. If the association lists
        /// controllers, the device's root controller must also match one of them. An empty
        /// controller list accepts any controller.
        /// </summary>
        public IList<IConditionalParameter> GetParameters(IDeviceObject16 devObj)
        {
            // The root controller is found in the same project as the device, using the device's
            // project handle and object GUID.
            int prjHandle = ((IObject)devObj).MetaObject.ProjectHandle;
            Guid ctrGuid = PSHelper.GetRootControllerGuid(((IObject)devObj).MetaObject.ObjectGuid, prjHandle);
            IDeviceObject5 controllerDeviceObj = DeviceObjectHelper.GetDeviceObject(ctrGuid, prjHandle) as IDeviceObject5;
            var ptrnMatcherVisitor = ParameterList
                .Select(param => new { param, devAssociation = param.DeviceAssociation })
                .Where(b => b.devAssociation.Devices.Any(device => ConfigHelper.MatchDevice(devObj.DeviceIdentificationNoSimulation, device)) &&
                       (!b.devAssociation.Controllers.Any() || b.devAssociation.Controllers.Any(controller => IsMatchDevice(controller, controllerDeviceObj.DeviceIdentificationNoSimulation))))
                .Select(b => b.param);
            return ptrnMatcherVisitor.ToList();
        }
        public IList<IConditionalParameter> GetParameters(IDeviceObject16 devObj, string operationType)
        {
            return GetParameters(devObj.DeviceIdentificationNoSimulation, operationType);
        }
        /// <summary>
        /// The operation type comparison is case-sensitive. For example, "Read" does not match
        /// "read".
        /// </summary>
        public IList<IConditionalParameter> GetParameters(IDeviceIdentification deviceId, string operationType)
        {
            var ptrnMatcherVisitor = ParameterList
                .Select(param => new { param, devAssociation = param.DeviceAssociation })
                .Where(b => b.param.ConfigOperation.OperationType.Equals(operationType, StringComparison.InvariantCulture) &&
                            b.devAssociation.Devices.Any(device => ConfigHelper.MatchDevice(deviceId, device)))
                .Select(b => b.param);
            return ptrnMatcherVisitor.ToList();
        }
        /// <summary>
        /// Matches on the parameter's own ConnectorId, not on the connector IDs of its conditions.
        /// </summary>
        public IList<IConditionalParameter> GetParameters(IDeviceIdentification deviceId, int connectorId)
        {
            var ptrnMatcherVisitor = ParameterList
                .Select(param => new { param, devAssociation = param.DeviceAssociation })
                .Where(b => b.param.ConnectorId == connectorId &&
                            b.devAssociation.Devices.Any(device => ConfigHelper.MatchDevice(deviceId, device)))
                .Select(b => b.param);
            return ptrnMatcherVisitor.ToList();
        }
        public IList<IConditionalParameter> GetParameters(IDeviceObject16 devObj, int connectorId)
        {
            return GetParameters(devObj.DeviceIdentificationNoSimulation, connectorId);
        }

        #endregion IConditionalParamConfiguration Interface

        #region Internal Functions
        /// <summary>
        /// Collects parameters only from the associations returned for TriggerEventType.None.
        /// </summary>
        protected List<IConditionalParameter> GetParameters()
        {
            List<IConditionalParameter> paramList = new List<IConditionalParameter>();
            foreach (DeviceAssociation devAssocition in GetAssociationList(TriggerEventType.None))
            {
                BuildParamList(paramList, devAssocition);
            }
            return paramList;
        }

        /// <summary>
        /// Walks each target operation and each of its parameter sets, so one association can yield
        /// several parameters. Sets for which ParameterCreator returns null are skipped.
        /// </summary>
        private static void BuildParamList(IList<IConditionalParameter> paramList, DeviceAssociation deviceAssociation)
        {
            foreach (IConfigOperation op in deviceAssociation.TargetOperations)
            {
                foreach (IConfigParamSet configParam in op.ParamSetList)
                {
                    IConditionalParameter param = ParameterCreator.Create(configParam, op, deviceAssociation);
                    if (param != null)
                        paramList.Add(param);
                }
            }
        }

        /// <summary>
        /// Flattens the conditions of all parameters into one list, in parameter order.
        /// </summary>
        protected List<ICondition> GetConditions()
        {
            List<ICondition> conditions = new List<ICondition>();

            foreach (var param in ParameterList)
            {
                foreach (var cond in param.Conditions)
                {
                    // A ConnectorId of -1 means the condition gives no connector of its own. It
                    // takes the owning parameter's connector, and this change is written back into
                    // the shared condition object.
                    if (cond.ConnectorId == -1)
                        cond.ConnectorId = param.ConnectorId;

                    conditions.Add(cond);
                }
            }
            return conditions;
        }
        #endregion Internal Functions

        #region Properties
        /// <summary>
        /// Built on the first read, after which ParameterList is also populated. Later reads return
        /// the same list.
        /// </summary>
        protected List<ICondition> ConditionList
        {
            get
            {
                if (_conditionList == null)
                {
                    _conditionList = GetConditions();
                }
                return _conditionList;
            }
        }
        /// <summary>
        /// Built on the first read and reused afterwards, so configuration changes after that point
        /// are not picked up.
        /// </summary>
        protected List<IConditionalParameter> ParameterList
        {
            get
            {
                if (_parameterList == null)
                {
                    _parameterList = GetParameters();
                }
                return _parameterList;
            }
        }

        protected IProjectStructureHelper PSHelper
        {
            get
            {
                if (_psHelper == null)
                {
                    _psHelper = APEnvironment.PSHelper;
                }
                return _psHelper;
            }
        }

        protected IDeviceObjectHelper DeviceObjectHelper
        {
            get
            {
                if (_deviceObjectHelper == null)
                {
                    _deviceObjectHelper = APEnvironment.DeviceObjectHelper;
                }
                return _deviceObjectHelper;
            }
        }

        #endregion Properties
    }
}
