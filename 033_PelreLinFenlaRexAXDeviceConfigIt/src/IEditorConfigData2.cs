/*
 * Adds one lookup that yields both the editor info and the target device for a device object.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf
{
    public interface IEditorConfigData2: IEditorConfigData
    {
        bool FindDeviceEditorInfo(IDeviceObject deviceObject, out IDeviceEditorInfo editorInfo, out ITargetDevice targetDevice);
    }
}
