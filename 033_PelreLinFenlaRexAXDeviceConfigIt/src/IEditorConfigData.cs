/*
 * Declares matching a device object against editor config data in three ways: by the object alone,
 * by a connector id or by a subcategory. It also declares an identification-based check, a match
 * info lookup, a check of a parameter id per subcategory, and enumeration of device editor
 * descriptions.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf
{
    /// <summary>
    /// Device configuration data:
    /// </summary>
    public interface IEditorConfigData
    {
        bool IsMatchedDevice(IDeviceObject deviceObject);
        bool IsMatchedDevice(IDeviceObject deviceObject, int connectorId);
        bool IsMatchedDevice(IDeviceObject deviceObject, string subcategory);
        bool CanMatchDevice(IDeviceIdentification id, string subcategory);
        bool GetMatchInfo(IDeviceObject deviceObject, out IDeviceMatchInfo matchInfo);
        bool ContainsParam(string subcategory, long paramId);
        IEnumerable<IDeviceEditorInfo> GetDeviceEditorInfo();
    }
}
