// Missing vendor code (CdsObjectsHelper): the part's own service interfaces, not shipped with it; written for this build
// from what its classes implement and its callers use, compiled into 007_CdsObjectsHelper. Not the vendor's own file.
using CdsObjectsHelper.Editors;
using CodeObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace CdsObjectsHelper.Devices
{
	/// <summary>
	/// Creates devices and modules and switches devices on and off.
	/// </summary>
	public interface IDeviceHelper
	{
		void SetDisable(ObjectRef objectRef, bool disable);

		void SetDisable(IEditorDevice editor, bool disable);

		IDeviceObject CreateDevice(IDeviceIdentification deviceIdentification);

		IDeviceObject CreateDevice(int deviceType, string deviceId, string deviceVersion);

		IDeviceObject CreateModule(int deviceType, string deviceId, string deviceVersion, string moduleId);
	}
}
