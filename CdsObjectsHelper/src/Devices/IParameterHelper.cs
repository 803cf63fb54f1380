// Missing vendor code (CdsObjectsHelper): the part's own service interfaces, not shipped with it; written for this build
// from what its classes implement and its callers use, compiled into 007_CdsObjectsHelper. Not the vendor's own file.
using PELTELOR.ElreVia.DeviceObject;

namespace CdsObjectsHelper.Devices
{
	/// <summary>
	/// Reads and writes device parameters by connector or parameter set and parameter id.
	/// </summary>
	public interface IParameterHelper
	{
		int GetInt32Value(IConnector connector, long parameterId, int defaultValue);

		int GetInt32Value(IDataElement dataElement, int defaultValue);

		int GetInt32Value(IParameterSet parameterSet, long parameterId, int defaultValue);

		bool GetBoolValue(IConnector connector, long parameterId, bool defaultValue);

		IParameter GetParameter(IConnector connector, long parameterId);

		IParameter GetParameter(IParameterSet parameterSet, long parameterId);

		string GetValue(IConnector connector, long parameterId, string defaultValue);

		string GetValue(IParameterSet parameterSet, long parameterId, string defaultValue);

		bool TryGetInt32Value(IConnector connector, long parameterId, out int result);

		bool TryGetInt32Value(IDataElement dataElement, out int result);

		bool TryGetInt32Value(IParameterSet parameterSet, long parameterId, out int result);

		bool TryGetBoolValue(IConnector connector, long parameterId, out bool result);

		bool TryGetBoolValue(IDataElement dataElement, out bool result);

		bool TryGetBoolValue(IParameterSet parameterSet, long parameterId, out bool result);

		bool TryGetValue(IParameterSet parameterSet, long parameterId, out string result);

		bool TryGetValue(IConnector connector, long parameterId, out string result);

		bool TrySetInt32Value(int value, IConnector connector, long parameterId);

		bool TrySetInt32Value(int value, IParameterSet parameterSet, long parameterId);

		bool TrySetInt32Value(int value, IDataElement dataElement);

		bool TrySetValue(string value, IConnector connector, long parameterId);

		bool TrySetValue(string value, IParameterSet parameterSet, long parameterId);

		bool TrySetValue(string value, IDataElement dataElement);
	}
}
