/*
 * Update rule for M300 drives. IsMatched selects EtherCAT M300 drives through the shared device
 * matcher. CanConvert allows a replacement only by a device the type helper reports as the same.
 */
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.SoftMotionAxis.Interface;
using Newtonsoft.Json;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;

namespace PelreLin.FenlaRex.SoftMotionAxis.DeviceUpdate
{
    public class M300DeviceUpdateMatch : IDeviceUpdatable
    {
        public M300DeviceUpdateMatch(IEditorConfigData configData, IDeviceTypeHelper deviceTypeHelper)
        {
            ConfigData = configData;
            DeviceTypeHelper = deviceTypeHelper;
        }
        private IEditorConfigData ConfigData { get; set; }

        public IDeviceTypeHelper DeviceTypeHelper { get; }

        /// <summary>
        /// No drive-family match is tried here, so any device the helper does not report as the
        /// same is refused.
        /// </summary>
        public bool CanConvert(IDeviceIdentification oriId, IDeviceIdentification newId)
        {
            if (DeviceTypeHelper.IsSameDevice(oriId, newId))
            {
                return true;
            }
            return false;
        }

        public bool IsMatched(IDeviceIdentification deviceId)
        {
            return DeviceMatcher.Instance.IsECATM300Drive(deviceId);
        }
    }
}
