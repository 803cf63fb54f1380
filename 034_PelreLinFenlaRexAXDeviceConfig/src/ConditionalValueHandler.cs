/*
 * Answers whether a device parameter has "ConditionalValue" rules and, if it does, which value
 * applies. It gets that rule list from the base ParameterHandler and returns the value carried by
 * the rule whose condition matches the device.
 */
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
	class ConditionalValueHandler : ParameterHandler, IConditionalValueHandler
	{
		public ConditionalValueHandler(IConditionalParamConfiguration configuration, IParameterMatcherFactory paramMatcherFactory, IConditionMatcherFactory conditionMatcherFactory) : base(configuration, paramMatcherFactory, conditionMatcherFactory)
		{
		}

		public bool IsConditionalValueParameter(IDeviceObject devObj, int connectorId, long paramId, string[] componentPath)
		{
			// The same lookup as GetConditionalValue, but it only checks that some rule exists and
			// does not test any condition.
			return GetParameterList(devObj as IDeviceObject16, connectorId, paramId, componentPath, "ConditionalValue").Any();
		}

		public IElementValue GetConditionalValue(IDeviceObject devObj, int connectorId, long paramId, string[] componentPath)
		{
			// Devices that are not IDeviceObject16 give null, meaning no conditional value.
			if (!(devObj is IDeviceObject16 deviceObject16))
				return null;
			var conditionParameters = GetParameterList(deviceObject16, connectorId, paramId, componentPath, "ConditionalValue");
			if (conditionParameters.Any() == false)
				return null;
			IConditionalParameter matchedParam;
			// Also null when IsConditionMatched finds no rule whose condition holds for this
			// device.
			if (IsConditionMatched(conditionParameters, deviceObject16, out matchedParam) == false)
				return null;
			// Null if the matched rule's customized item is not an IConditionalValue.
			return (matchedParam.CustomizedItem as IConditionalValue)?.Value;
		}
	}
}
