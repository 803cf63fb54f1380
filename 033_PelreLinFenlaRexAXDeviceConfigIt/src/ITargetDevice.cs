using System.Collections.Generic;


namespace PelreLin.FenlaRex.AXDeviceConfig.Itf
{
    /// <summary>
    /// Target Device, including Subcategory name, device type and plc ids
    /// </summary>
    public interface ITargetDevice
    {
        string Subcategory { get; }
        int Type { get; }
        /// <summary>
        /// Controller ids this target device applies to.
        /// </summary>
        List<string> Ids { get; }
        string ModuleId { get; }
        string CompatibleVersion { get; }
        List<string> PageGuidList { get; }
        /// <summary>
        /// Extra per-device data, with values kept as object.
        /// </summary>
        Dictionary<string, object> CustomizedData { get; }
    }

}
