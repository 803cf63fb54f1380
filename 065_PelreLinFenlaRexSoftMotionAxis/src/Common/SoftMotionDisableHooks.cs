using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.SoftMotion;

namespace PelreLin.FenlaRex.SoftMotionAxis.Common
{
    /// <summary>
    /// Disables SoftMotion for devices whose drives have their own scaling units
    /// </summary>
    [TypeGuid("{D20FDCC1-C167-46DB-A406-5A6828BCDDC2}")]
    public class SoftMotionDisableHooks : ISoftMotionDisableHook
    {
        /// <summary>
        /// Compared against the start of the device id in lower case.
        /// </summary>
        const string DEVICEID_ID_DELTA = "16f7";

        /// <summary>
        /// A null device or missing identification leaves SoftMotion enabled.
        /// </summary>
        bool ISoftMotionDisableHook.IsSoftMotionDisabled(IDeviceObject5 dev)
        {
            if (dev != null)
            {
                IDeviceIdentification id = dev.DeviceIdentificationNoSimulation;

                if (id != null)
                {
                    int type = id.Type;
                    string delId = id.Id;

                    // Both the device type and the id prefix must match; the id is lowercased so
                    // the prefix check ignores case.
                    if (type == 4096 && delId.ToLower().StartsWith(DEVICEID_ID_DELTA))
                    {
                        return true;    //For these devices, SoftMotion is disabled because the drivers have their own ScalingUnits
                    }
                }
            }
            return false;
        }
    }
}
