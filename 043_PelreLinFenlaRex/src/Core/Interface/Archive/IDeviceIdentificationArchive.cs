/*
 * Storable copy of a device identification, kept as strings and an integer type, converted from
 * the device-interface identification and back to it.
 */
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface IDeviceIdentificationArchive
    {
        string Id { get; set; }
        int Type { get; set; }
        string Version { get; set; }
        string ProductClass { get; set; }
        string ProductCode { get; set; }
        string DDFVersion { get; set; }

        IDeviceIdentificationArchive ConvertFrom(IDiaDeviceIdentification deviceId);
        IDiaDeviceIdentification ConvertTo();
    }
}
