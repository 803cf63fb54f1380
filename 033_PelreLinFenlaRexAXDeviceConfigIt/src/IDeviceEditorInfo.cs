/*
 * Describes a device editor by its connector id, editor guid, controller strings, parameters and
 * target devices, and offers lookups of a target device either by device identification or by
 * device object, each returning a bool with an out result. The second interface adds a list of
 * compatible controller versions.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf
{
    /// <summary>
    /// To describe a device editor: the editor guid, the controllers and attachable sub-devices
    /// </summary>
    public interface IDeviceEditorInfo
    {
        int ConnectorId { get; }
        string EditorGuid { get; }
        List<string> Controllers { get; }
        Dictionary<string, string> Params { get; }
        IEnumerable<ITargetDevice> Devices { get; }
        bool FindTargetDevice(IDeviceIdentification deviceId, out ITargetDevice deviceInfo);
        bool FindTargetDevice(IDeviceObject deviceObject, out ITargetDevice deviceInfo);
    }

    public interface IDeviceEditorInfo2: IDeviceEditorInfo
    {
        IList<string> ControllerCompatibleVersions { get; }
    }
}
