using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf
{
    /// <summary>
    /// Config data, consists of device informations, device associations and operations
    /// Using GetData to get operations of a device / GetDeviceUpdateAssociationList to get the device association list
    /// </summary>
    public interface IConfigData
    {
        /// <summary>
        /// Returns false when no data exists under the name; each entry in data is one key/value
        /// record.
        /// </summary>
        bool GetData(string name, out List<Dictionary<string, string>> data);
        IEnumerable<IDeviceAssociation> DeviceAssociationList { get; }
    }
}
