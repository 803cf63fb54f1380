using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    /// <summary>
    /// Answers questions about conditional parameters for a device. It checks whether a connector
    /// is monitored, whether a parameter location is used by a condition, and whether all
    /// conditions on a parameter hold. It can also group the matching parameters by operation type.
    /// Devices that are not IDeviceObject16 are treated as having no conditional parameters. The
    /// configuration can be injected. Otherwise it is loaded from the embedded default on first
    /// use.
    /// </summary>
    internal class ParameterHandler : IParameterHandler
    {
        private IConditionalParamConfiguration _configuration;
        private readonly IParameterMatcherFactory _paramMatcherFactory;
        private readonly IConditionMatcherFactory _conditionMatcherFactory;


        public ParameterHandler(
            IConditionalParamConfiguration configuration,
            IParameterMatcherFactory paramMatcherFactory,
            IConditionMatcherFactory conditionMatcherFactory)
        {
            _configuration = configuration;
            _paramMatcherFactory = paramMatcherFactory;
            _conditionMatcherFactory = conditionMatcherFactory;
        }

        /// <summary>
        /// Returns true when at least one configured parameter for this device uses the given
        /// connector.
        /// </summary>
        public bool IsConnectorMonitored(IDeviceObject devObj, int connectorId)
        {
            IDeviceObject16 deviceObject = devObj as IDeviceObject16;
            if (deviceObject == null)
                return false;
            IEnumerable<IConditionalParameter> parameters = Configuration.GetParameters(deviceObject, connectorId);
            return parameters.Any();
        }

        /// <summary>
        /// Every condition must match, so this is a logical AND. A parameter with no conditions
        /// counts as matched, and a null parameter counts as not matched.
        /// </summary>
        internal bool IsConditionMatched(IConditionalParameter conditionalParam, IDeviceObject16 deviceObj )
        {
            if (conditionalParam == null)
                return false;

            foreach (ICondition condition in conditionalParam.Conditions)
            {
                // Conditions with ConnectorId -1 take the parameter's connector before matching,
                // the same defaulting used when building the condition list.
                if (condition.ConnectorId == -1) condition.ConnectorId = conditionalParam.ConnectorId;
                var conditionMatcher = _conditionMatcherFactory.Create(condition);
                if (!conditionMatcher.IsMatch(deviceObj))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the first parameter in list order whose conditions all match. Later matches are
        /// not checked.
        /// </summary>
        internal bool IsConditionMatched(IList<IConditionalParameter> paramList, IDeviceObject16 deviceObj, out IConditionalParameter devParam)
        {
            foreach (IConditionalParameter param in paramList)
            {
                if (IsConditionMatched(param, deviceObj))
                {
                    devParam = param;
                    return true;
                }
            }

            devParam = null;
            return false;
        }

        /// <summary>
        /// Reports whether the given connector, parameter ID and component path are referenced by
        /// any condition that applies to this device.
        /// </summary>
        public bool IsConditionParameter(IDeviceObject devObj, int connectorId, long paramId, string[] componentPath)
        {
            IDeviceObject16 deviceObject = devObj as IDeviceObject16;
            if (deviceObject == null)
                return false;
            var ptrnMatcherVisitor = Configuration.GetConditions(deviceObject)
                .Select(condition => new { condition, paramMatcher = _paramMatcherFactory.Create(condition.ConnectorId, condition.ParameterId, condition.ComponentPath) })
                .Where(b => b.paramMatcher.IsMatch(connectorId, paramId, componentPath))
                .Select(b => b.condition);
            return ptrnMatcherVisitor.Any();
        }

        protected bool IsSameParameter(IConditionalParameter param, IDeviceObject16 devObj, int connectorId, long paramId, string[] componentPath)
        {
            return _paramMatcherFactory.Create(param).IsMatch(connectorId, paramId, componentPath);
        }

        /// <summary>
        /// Keeps the device's parameters that match the given location and groups them by their
        /// operation's OperationType. Parameters keep their configuration order within each group.
        /// </summary>
        protected Dictionary<string, List<IConditionalParameter>> GetParameterList(IDeviceObject16 devObj, int connectorId, long paramId, string[] componentPath)
        {
            Dictionary<string, List<IConditionalParameter>> paramList = new Dictionary<string, List<IConditionalParameter>>();
            foreach (IConditionalParameter param in Configuration.GetParameters(devObj))
            {
                if (IsSameParameter(param, devObj, connectorId, paramId, componentPath))
                {
                    IConfigOperation op = param.ConfigOperation;
                    List<IConditionalParameter> list;
                    if (paramList.ContainsKey(op.OperationType))
                        list = paramList[op.OperationType];
                    else
                    {
                        list = new List<IConditionalParameter>();
                        paramList[op.OperationType] = list;
                    }
                    list.Add(param);
                }
            }
            return paramList;
        }

        /// <summary>
        /// Returns an empty list, rather than null, when no parameter of the requested operation
        /// type matches.
        /// </summary>
        protected List<IConditionalParameter> GetParameterList(IDeviceObject16 devObj, int connectorId, long paramId, string[] componentPath, string operationType)
        {
            Dictionary<string, List<IConditionalParameter>> paramList = GetParameterList(devObj, connectorId, paramId, componentPath);
            List<IConditionalParameter> list;
            if (!paramList.TryGetValue(operationType, out list))
                return new List<IConditionalParameter>();

            return list;
        }

        /// <summary>
        /// When the constructor received null, the default embedded configuration is loaded here
        /// through a new provider.
        /// </summary>
        protected IConditionalParamConfiguration Configuration
        {
            get
            {
                if (_configuration == null)
                {
                    _configuration = new ConditionalParamConfigurationProvider().Create();
                }
                return _configuration;
            }
        }
    }
}
