/*
 * Reads and writes device parameter values by id, from a connector, a parameter set or a single
 * data element. Every overload funnels down one chain: a connector becomes its host parameter set,
 * and the set becomes a parameter through GetParameter. The parameter's string Value is then
 * parsed by AP.ValueParser or written directly. A null at any step, including a null connector or
 * an absent id, makes the Try methods return false and the Get methods return the supplied
 * default. A missing parameter therefore never raises an exception here.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;


namespace CdsObjectsHelper.Devices
{
	[TypeGuid("{70AE8C24-7F67-4C3F-8BF1-ECBC238B0682}")]
	public class ParameterHelper : IParameterHelper
	{
		public int GetInt32Value(IConnector connector, long parameterId, int defaultValue)
		{
			// Any failure of the Try call, whether a missing parameter or text that does not
			// parse, falls back to defaultValue.
			if (TryGetInt32Value(connector: connector, parameterId: parameterId, result: out var result))
				return result;
			return defaultValue;
		}

		public int GetInt32Value(IDataElement dataElement, int defaultValue)
		{
			if (TryGetInt32Value(dataElement: dataElement, result: out var result))
				return result;
			return defaultValue;
		}

		public int GetInt32Value(IParameterSet parameterSet, long parameterId, int defaultValue)
		{
			if (TryGetInt32Value(parameterSet: parameterSet, parameterId: parameterId, result: out var result))
				return result;
			return defaultValue;
		}

		public bool GetBoolValue(IConnector connector, long parameterId, bool defaultValue)
		{
			if (TryGetBoolValue(connector: connector, parameterId: parameterId, result: out var result))
				return result;
			return defaultValue;
		}

		public IParameter GetParameter(IConnector connector, long parameterId)
			=> GetParameter(parameterSet: connector?.HostParameterSet, parameterId: parameterId);

		public IParameter GetParameter(IParameterSet parameterSet, long parameterId)
		{
			// Contains is checked first, so an absent id yields null instead of a GetParameter
			// call for an id the set does not hold.
			if ((parameterSet == null) || (!parameterSet.Contains(parameterId)))
				return null;
			return parameterSet.GetParameter(parameterId);
		}

		public string GetValue(IConnector connector, long parameterId, string defaultValue)
			=> GetValue(parameterSet: connector?.HostParameterSet, parameterId: parameterId, defaultValue: defaultValue);

		public string GetValue(IParameterSet parameterSet, long parameterId, string defaultValue)
		{
			if (TryGetValue(parameterSet: parameterSet, parameterId: parameterId, result: out var result))
				return result;
			return defaultValue;
		}

		public bool TryGetInt32Value(IConnector connector, long parameterId, out int result)
			=> TryGetInt32Value(parameterSet: connector?.HostParameterSet, parameterId: parameterId, result: out result);

		public bool TryGetInt32Value(IDataElement dataElement, out int result)
		{
			if (dataElement == null)
			{
				// result is set to default (0 or false) because an out parameter must be assigned
				// on every path.
				result = default;
				return false;
			}
			return AP.ValueParser.TryParseInt32(dataElement.Value, out result);
		}

		public bool TryGetBoolValue(IConnector connector, long parameterId, out bool result)
			=> TryGetBoolValue(parameterSet: connector?.HostParameterSet, parameterId: parameterId, result: out result);

		public bool TryGetInt32Value(IParameterSet parameterSet, long parameterId, out int result)
		{
			IParameter dataElement = GetParameter(parameterSet: parameterSet, parameterId: parameterId);
			return TryGetInt32Value(dataElement: dataElement, result: out result);
		}

		public bool TryGetBoolValue(IDataElement dataElement, out bool result)
		{
			if (dataElement == null)
			{
				result = default;
				return false;
			}
			return AP.ValueParser.TryParseBool(dataElement.Value, out result);
		}

		public bool TryGetBoolValue(IParameterSet parameterSet, long parameterId, out bool result)
		{
			IParameter dataElement = GetParameter(parameterSet: parameterSet, parameterId: parameterId);
			return TryGetBoolValue(dataElement: dataElement, result: out result);
		}

		public bool TryGetValue(IParameterSet parameterSet, long parameterId, out string result)
		{
			IParameter dataElement = GetParameter(parameterSet: parameterSet, parameterId: parameterId);
			// Only a null Value counts as missing; an empty string is returned as found.
			result = dataElement?.Value;
			return result != null;
		}

		public bool TryGetValue(IConnector connector, long parameterId, out string result)
			=> TryGetValue(parameterSet: connector?.HostParameterSet, parameterId: parameterId, result: out result);

		public bool TrySetInt32Value(int value, IConnector connector, long parameterId)
			=> TrySetInt32Value(value: value, parameterSet: connector?.HostParameterSet, parameterId: parameterId);

		public bool TrySetInt32Value(int value, IParameterSet parameterSet, long parameterId)
		{
			IParameter dataElement = GetParameter(parameterSet: parameterSet, parameterId: parameterId);
			return TrySetInt32Value(value: value, dataElement: dataElement);
		}

		/// <summary>
		/// The int is formatted through string interpolation and then written like any other text
		/// value.
		/// </summary>
		public bool TrySetInt32Value(int value, IDataElement dataElement)
			=> TrySetValue(value: $"{value}", dataElement: dataElement);

		public bool TrySetValue(string value, IConnector connector, long parameterId)
			=> TrySetValue(value: value, parameterSet: connector?.HostParameterSet, parameterId: parameterId);

		public bool TrySetValue(string value, IParameterSet parameterSet, long parameterId)
		{
			IParameter dataElement = GetParameter(parameterSet: parameterSet, parameterId: parameterId);
			return TrySetValue(value: value, dataElement: dataElement);
		}

		public bool TrySetValue(string value, IDataElement dataElement)
		{
			// A null value is rejected as well as a missing element. Otherwise the value is
			// written even when it equals the current one, and true is returned.
			if ((dataElement == null) || (value is null))
				return false;
			dataElement.Value = value;
			return true;
		}
	}
}
