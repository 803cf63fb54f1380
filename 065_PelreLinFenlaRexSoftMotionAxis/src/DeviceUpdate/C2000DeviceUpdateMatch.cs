/*
 * Decides whether one device may replace another during a device update. Devices the type helper
 * reports as the same always convert. Otherwise both devices must match the same C2000 drive
 * family in the editor config data. IsMatched picks the devices this rule applies to.
 */
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.SoftMotionAxis.Interface;
using Newtonsoft.Json;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;

namespace PelreLin.FenlaRex.SoftMotionAxis.DeviceUpdate
{
    public class C2000DeviceUpdateMatch : IDeviceUpdatable
    {
        public C2000DeviceUpdateMatch(IEditorConfigData configData, IDeviceTypeHelper deviceTypeHelper)
        {
            ConfigData = configData;
            DeviceTypeHelper = deviceTypeHelper;
        }
        protected IEditorConfigData ConfigData { get; private set; }

        public IDeviceTypeHelper DeviceTypeHelper { get; }

        /// <summary>
        /// Each family check needs both IDs to match the same constant, so a position drive cannot
        /// become a velocity drive. For example, position to position returns true, while position
        /// to velocity falls through to false.
        /// </summary>
        public bool CanConvert(IDeviceIdentification oriId, IDeviceIdentification newId)
        {
            if (DeviceTypeHelper.IsSameDevice(oriId, newId))
            {
                return true;
            }
            if (ConfigData.CanMatchDevice(oriId, Constants.DML_C2000_POS_DRIVE) && ConfigData.CanMatchDevice(newId, Constants.DML_C2000_POS_DRIVE))
            {
                return true;
            }
            if (ConfigData.CanMatchDevice(oriId, Constants.DML_C2000_VEL_DRIVE) && ConfigData.CanMatchDevice(newId, Constants.DML_C2000_VEL_DRIVE))
            {
                return true;
            }
            return false;
        }

        public bool IsMatched(IDeviceIdentification deviceId)
        {
            return DeviceMatcher.Instance.IsECATDMLC2000Drive(deviceId);
        }
    }
}
