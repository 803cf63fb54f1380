// Missing vendor code (CdsObjectsHelper): the part's own service interfaces, not shipped with it; written for this build
// from what its classes implement and its callers use, compiled into 007_CdsObjectsHelper. Not the vendor's own file.
using PELTELOR.ElreVia.DeviceObject;

namespace CdsObjectsHelper.Editors
{
	/// <summary>
	/// An editor of a device, with access to its connectors and parameters.
	/// </summary>
	public interface IEditorDevice : IEditorObject<IDeviceObject>
	{
		IConnector GetConnector(int connectorId, bool modifiable = false);

		IDataElement GetDataElement(int connectorId, long parameterId, string subelementPath = null, bool modifiable = false);

		IParameter GetParameter(int connectorId, long parameterId, bool modifiable = false);

		string GetValue(int connectorId, long parameterId, string subelementPath = null);

		bool SetValue(string value, int connectorId, long parameterId, string subelementPath = null);

		bool TrySetValue(string value, int connectorId, long parameterId, string subelementPath = null);
	}
}
