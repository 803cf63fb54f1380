using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Ethercat;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.EthercatScanFactoryPatch.Tests
{
    /// <summary>
    /// The host started from the test bin/: once all system instances are there, the hub (019) has handed the event to the
    /// part's patcher, which patched the EtherCAT scanner's arranging of the scanned devices.
    /// </summary>
    public class ScanDevicesToTreePatchTests
    {
        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        /// <summary>A slave description of the test vendor's drive that accepts the revisions from the given one on.</summary>
        static SlaveDescription Drive(string stVersion, string stMinimalRevision)
        {
            IDeviceObject holder = (IDeviceObject)ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY).Create(new[] { "1", "holder", "1.0.0.0" });
            var parameters = (IParameterSet2)holder.DeviceParameterSet;
            parameters.AddParameter(0x30000028, null, null, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:USINT", "1");
            parameters.AddParameter(0x40101803, null, null, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:UDINT", stMinimalRevision);
            return new SlaveDescription
            {
                DeviceIdentification = new Identification { Type = 65, Id = "AAAA_00001234", Version = stVersion },
                Name = "Test drive",
                Connectors = new Connectors { new SlaveConnector { HostParameterSet = holder.DeviceParameterSet } }
            };
        }

        [Fact]
        public void ScannedSlaveGetsTheDescriptionsItsRevisionFits_AndAnUnknownOneIsMarked()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            TestDeviceRepository.Install(Drive("3.0.0.0", "16#00030000"));
            TestDeviceRepository.Install(Drive("1.0.0.0", "16#00010000"));
            var drive = new ScannedDevice { iDeviceType = 65, DeviceType = "Drive", uiVendorId = 0xAAAA, uiProductId = 0x1234, uiRevision = 0x00020000, AdditionalParams = new List<DeviceScanAdditionalParameters>() };
            var unknown = new ScannedDevice { iDeviceType = 65, DeviceType = "Other", uiVendorId = 0xBBBB, uiProductId = 0x1, uiRevision = 1, AdditionalParams = new List<DeviceScanAdditionalParameters>() };

            List<IScannedDevice> tree = new EthercatScanFactory().ScanDevicesToTree(new List<IScannedDevice> { drive, unknown });

            Assert.Equal(new IScannedDevice[] { drive, unknown }, tree.OrderBy(d => d == drive ? 0 : 1));
            Assert.Equal(new[] { "1.0.0.0" }, ((ScannedDevice)drive).MultiDevDescVersions());
            Assert.Equal("Test_drive", drive.DeviceName);
            Assert.True(unknown.bDeviceError);
            Assert.Equal("Vendorcode: 0xBBBB, Productcode: 0x1, Revision: 0x1", unknown.DeviceType);
        }
    }

    static class ScannedDeviceVersions
    {
        /// <summary>The versions of the descriptions that fit the device.</summary>
        internal static string[] MultiDevDescVersions(this ScannedDevice device)
        {
            var descriptions = (MultipleDevDesc)typeof(ScannedDevice).GetProperty("MultiDevDesc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(device);
            return descriptions.DeviceDescriptions.Select(d => d.DeviceIdentification.Version).ToArray();
        }
    }
}
