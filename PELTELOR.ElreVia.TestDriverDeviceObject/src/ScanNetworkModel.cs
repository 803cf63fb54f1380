// Missing code of part 261 (not shipped with it), written for this build: the settings of the step ScanNetwork: the gateway,
// the kind of check and the expected devices (stored one by one as DeviceName_n and DeviceAddress_n).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    public class ScanNetworkModel
    {
        public const string GATEWAY_NAME = "GatewayName";
        public const string MODE = "ScanMode";
        public const string DEVICE_COUNT = "DeviceCount";
        public const string DEVICE_NAME_X = "DeviceName_";
        public const string DEVICE_ADDRESS_X = "DeviceAddress_";

        public string GatewayName { get; set; } = string.Empty;

        public ScanMode Mode { get; set; } = ScanMode.Exist;

        public List<ScanItem> Devices { get; } = new List<ScanItem>();

        internal void Load(TestCaseData data)
        {
            GatewayName = data.ReadString(GATEWAY_NAME);
            ScanMode mode;
            Mode = Enum.TryParse(data.ReadString(MODE), out mode) && Enum.IsDefined(typeof(ScanMode), mode) ? mode : ScanMode.Invalid;
            Devices.Clear();
            int nCount = data.ReadInt(DEVICE_COUNT, 0);
            for (int i = 0; i < nCount; i++)
                Devices.Add(new ScanItem { Name = data.ReadString(DEVICE_NAME_X + i), Address = data.ReadString(DEVICE_ADDRESS_X + i) });
        }

        internal void Save(TestCaseData data)
        {
            int nOldCount = data.ReadInt(DEVICE_COUNT, 0);
            for (int i = Devices.Count; i < nOldCount; i++)
            {
                data.Remove(DEVICE_NAME_X + i);
                data.Remove(DEVICE_ADDRESS_X + i);
            }
            data.UpdateString(GATEWAY_NAME, GatewayName ?? string.Empty);
            data.UpdateString(MODE, Mode.ToString());
            data.UpdateInt(DEVICE_COUNT, Devices.Count);
            for (int i = 0; i < Devices.Count; i++)
            {
                data.UpdateString(DEVICE_NAME_X + i, Devices[i].Name ?? string.Empty);
                data.UpdateString(DEVICE_ADDRESS_X + i, Devices[i].Address ?? string.Empty);
            }
        }
    }
}
