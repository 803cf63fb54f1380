/*
 * Decides whether a device parameter should be hidden. It reads the parameter's rule lists from
 * the base ParameterHandler, grouped by rule kind, and checks them against the device.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
	class ParameterFilterHandler : ParameterHandler, IParameterFilterHandler
	{
		public ParameterFilterHandler(IConditionalParamConfiguration configuration, IParameterMatcherFactory paramMatcherFactory, IConditionMatcherFactory conditionMatcherFactory) : base(configuration, paramMatcherFactory, conditionMatcherFactory)
		{
		}

		public bool CanHideParamter(IDeviceObject devObj, int connectorId, long paramId, string[] componentPath)
		{
			// Parameters on devices that are not IDeviceObject16 are never hidden.
			if (!(devObj is IDeviceObject16 deviceObject16))
				return false;
			// The overload without a kind name returns every rule kind, keyed by names such as
			// "HideParam" and "ShowParam".
			Dictionary<string, List<IConditionalParameter>> conditionParamList = GetParameterList(deviceObject16, connectorId, paramId, componentPath);
			if (conditionParamList == null || conditionParamList.Any() == false)
				return false;

			IConditionalParameter matchedParam;
			// A matched HideParam rule hides the parameter before any ShowParam rule is checked.
			if (conditionParamList.ContainsKey("HideParam") && IsConditionMatched(conditionParamList["HideParam"], deviceObject16, out matchedParam))
				return true;
			// ShowParam rules act as a whitelist. If none of them match, the parameter is hidden,
			// so having ShowParam rules with no match and no HideParam rules gives true.
			if (conditionParamList.ContainsKey("ShowParam") && !IsConditionMatched(conditionParamList["ShowParam"], deviceObject16, out matchedParam))
				return true;
			// Parameters with neither rule kind, or with a matched ShowParam rule and no matched
			// HideParam rule, stay visible.
			return false;
		}
	}
}
