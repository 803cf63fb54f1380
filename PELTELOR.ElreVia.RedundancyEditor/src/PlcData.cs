// Written for this build: what the communication page shows of one controller (its gateway, address and descriptions).
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Redundancy
{
    internal class PlcData
    {
        public PlcData(Guid gateway, string stGatewayName, LList<Tuple<string, string>> descriptionsGw, string stElreviaAddress,
            string stNodeName, LList<Tuple<string, string>> descriptionsPlc, DeviceTrackingMode addDeviceMode)
        {
            Gateway = gateway;
            GatewayName = stGatewayName;
            DescriptionsGw = descriptionsGw;
            ElreviaAddress = stElreviaAddress;
            NodeName = stNodeName;
            DescriptionsPlc = descriptionsPlc;
            AddDeviceMode = addDeviceMode;
        }

        public Guid Gateway { get; }
        public string GatewayName { get; }
        public LList<Tuple<string, string>> DescriptionsGw { get; }
        public string ElreviaAddress { get; }
        public string NodeName { get; }
        public LList<Tuple<string, string>> DescriptionsPlc { get; }
        public DeviceTrackingMode AddDeviceMode { get; }
    }
}
