// Stand-in of the host (IDE core) type IScannedDevice: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>A device found on the network by a device scan (or read from the project to compare with one).</summary>
    public interface IScannedDevice
    {
        /// <summary>The name the device gets in the project.</summary>
        string DeviceName { get; set; }

        /// <summary>The id of its device description.</summary>
        string DeviceID { get; set; }

        /// <summary>Its position below its parent.</summary>
        int Index { get; set; }

        /// <summary>The id of the explicit connector (junction) it hangs on; -1 without one.</summary>
        int ExplicitConnectorID { get; }

        /// <summary>The values shown in the scan dialog's further columns; null when it has none.</summary>
        List<DeviceScanAdditionalParameters> AdditionalParams { get; }

        /// <summary>Adds a device below this one.</summary>
        void AddSubDevice(IScannedDevice device);
    }
}
