/*
 * Base holder that pairs a device identification with a compatible-version string. The constructor
 * sets both, and CompatibleVersion can be changed afterwards.
 */
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Services
{
    internal class DiaPropertyBase
    {
        public IDiaDeviceIdentification DeviceId;

        public DiaPropertyBase(IDiaDeviceIdentification id, string stCompatibleVer)
        {
            DeviceId = id;
            CompatibleVersion = stCompatibleVer;
        }

        public string CompatibleVersion
        {
            get; set;
        }
    }
}
