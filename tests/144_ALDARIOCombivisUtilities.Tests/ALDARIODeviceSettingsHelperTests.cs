using System;
using System.Net;
using ALDARIO.Combivis.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace ALDARIO.Combivis.Utilities.Tests
{
    public class ALDARIODeviceSettingsHelperTests
    {
        /// <summary>A device as the host's device object plug-in creates it.</summary>
        static IDeviceObject NewDevice()
        {
            return ComponentManager.Singleton.CreateInstance<IDeviceObject>(new Guid("{3F8A2D61-9C4B-4E17-B2A5-6D0E8F1C7A39}"));
        }

        [Fact]
        public void SavesAndReadsBackTheCommunicationSettingsOfADevice()
        {
            IDeviceObject device = NewDevice();

            ALDARIODeviceSettingsHelper.SaveIPAddress(device, IPAddress.Loopback.ToString());
            ALDARIODeviceSettingsHelper.SaveCommunicationProtocol(device, ALDARIOCommProtocol.UDP);
            ALDARIODeviceSettingsHelper.SaveDeviceOnlineStatus(device, true);

            Assert.Equal("'127.0.0.1'", device.DeviceParameterSet.GetParameter(ALDARIOCommonConstants.ParamID_IPAddress).Value);
            Assert.True(ALDARIODeviceSettingsHelper.HasIPAddress(device));
            Assert.False(ALDARIODeviceSettingsHelper.HasComPort(device));
            Assert.Equal(IPAddress.Loopback, ALDARIODeviceSettingsHelper.GetIPAddressSafe(device));
            Assert.Equal(8000, ALDARIODeviceSettingsHelper.GetUDPPortSafe(device));
            Assert.Equal(ALDARIOCommProtocol.UDP, ALDARIODeviceSettingsHelper.GetCommunicationProtocol(device));
            Assert.True(ALDARIODeviceSettingsHelper.GetDeviceOnlineStateSafe(device));
            Assert.Equal("COM1", ALDARIODeviceSettingsHelper.GetComPortNameSafe(device, "COM1"));
        }
    }
}
