// Written for this build: the missing half of SwapPlcCommunicationSettings: exchanges the communication settings (gateway,
// address, name, tracking mode) of the two controllers' device objects.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Redundancy
{
    public partial class SwapPlcCommunicationSettings
    {
        private static void SwapCommunicationSettings(IDeviceObject device1, IDeviceObject device2)
        {
            ICommunicationSettings settings1 = device1?.CommunicationSettings;
            ICommunicationSettings settings2 = device2?.CommunicationSettings;
            if (settings1 == null || settings2 == null)
                return;
            var gateway = settings1.Gateway;
            settings1.Gateway = settings2.Gateway;
            settings2.Gateway = gateway;
            var address = settings1.Address;
            settings1.Address = settings2.Address;
            settings2.Address = address;
            if (settings1 is ICommunicationSettings2 named1 && settings2 is ICommunicationSettings2 named2)
            {
                string stName = named1.Name;
                named1.Name = named2.Name;
                named2.Name = stName;
            }
            if (settings1 is ICommunicationSettings5 tracked1 && settings2 is ICommunicationSettings5 tracked2)
            {
                DeviceTrackingMode mode = tracked1.TrackingMode;
                tracked1.TrackingMode = tracked2.TrackingMode;
                tracked2.TrackingMode = mode;
            }
        }
    }
}
