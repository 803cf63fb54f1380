// Stand-in of the host (IDE core) type ScannerDeviceItem: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>A device found by a network scan: its device type (number and id), vendor and product, and further values.</summary>
    public class ScannerDeviceItem
    {
        public int iDeviceType;

        public string DeviceType;

        public int iVendorId;

        public int iProductID;

        public List<DeviceScanAdditionalParameters> AdditionalParams = new List<DeviceScanAdditionalParameters>();
    }
}
