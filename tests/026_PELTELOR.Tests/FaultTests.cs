using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.Config;
using Xunit;

namespace ProfinetIO.Tests
{
    [CollectionDefinition("Program")]
    public class ProgramCollection
    {
    }

    [Collection("Program")]
    public class FaultTests
    {
        static readonly Guid METRIC_PROVIDER = new Guid("{B50E34BD-E71E-46D5-BC6A-8CAAA6290585}");

        /// <summary>A removed controller's metric goes at the next recalculation; without controllers the provider is unavailable.</summary>
        [Fact]
        public void MetricOfARemovedControllerIsDropped()
        {
            var project = Host.NewProject();
            try
            {
                int n = project.Handle;
                Guid plc = Host.AddController(n, "PN_Controller");
                Guid device = Host.AddDevice(n, plc, "IO");
                Host.AddParameter(n, device, 81, 1000, "In", ChannelType.Input, "std:WORD");
                var provider = ComponentManager.Singleton.CreateInstance<ILicensedSoftwareMetricProvider>(METRIC_PROVIDER);
                provider.Initialize(n, plc);
                Assert.Equal(2UL, provider.Size);

                Host.ObjectMgr.RemoveObject(n, plc);
                provider.CodeChanged(Guid.Empty, false);

                Assert.Empty(provider.Metrics);
                Assert.Equal(0UL, provider.Size);
                Assert.False(provider.Available);
                Assert.False(provider.IsRelevantObject(n, device, plc));
            }
            finally
            {
                project.Close();
            }
        }

        /// <summary>Station names: form (labels, length, no IP address, no "port-NNN") and clashes within one configuration.</summary>
        [Fact]
        public void StationNamesAreCheckedForFormAndClashes()
        {
            Assert.True(StationNameValidator.CheckStationName("drive-1.line2"));
            Assert.False(StationNameValidator.CheckStationName("192.168.0.1"));
            Assert.False(StationNameValidator.CheckStationName("port-001.drive"));
            Assert.False(StationNameValidator.CheckStationName("dr--ive"));
            Assert.False(StationNameValidator.CheckStationName("drive..a"));
            Assert.False(StationNameValidator.CheckStationName(new string('a', 81)));

            var project = Host.NewProject();
            try
            {
                int n = project.Handle;
                Guid plc = Host.AddController(n, "PN_Controller", "plc");
                Guid first = Host.AddDevice(n, plc, "First", "io-1");
                Guid second = Host.AddDevice(n, plc, "Second", "IO-1");
                PNIOConfig config = new ConfigController().PNConfigs[plc];

                var results = new List<ValidationResult>();
                new StationNameValidator(second, config).Validate("IO-1", results);
                new StationNameValidator(first, config).Validate("io-2", results);
                new StationNameValidator(first, config).Validate("PLC", results);
                new StationNameValidator(first, config).Validate("", results);

                Assert.Equal(3, results.Count);
                Assert.Contains("First", results[0].message);
                Assert.Equal(ValidationPos.StationName, results[0].position);
                Assert.Contains("PN_Controller", results[1].message);
                Assert.Equal(first, results[2].objectGuid);
            }
            finally
            {
                project.Close();
            }
        }

        static PELTELOR.ElreVia.ProfinetIO.Data.PortData Port(ushort portNr, string peerStation, ushort peerPort)
        {
            return new PELTELOR.ElreVia.ProfinetIO.Data.PortData { PortNr = portNr, portSubmoduleNr = portNr, peerPort = new PELTELOR.ElreVia.ProfinetIO.Data.PeerPortConfig { StationName = peerStation, portNr = peerPort, CableDelay = 60 } };
        }

        /// <summary>The IRT check walks the line from the controller: a device two links away is checked too.</summary>
        [Fact]
        public void TheIrtCheckReachesTheDevicesBehindThePeerOfTheController()
        {
            var config = new PNIOConfig { guid = Guid.NewGuid(), IsIRT = true };
            config.masterConfig.StationName = "plc";
            config.pdevs.Add(new PELTELOR.ElreVia.ProfinetIO.Data.PDevConfig { ports = { Port(1, "a", 1) } });
            var a = new SlaveConfig { guid = Guid.NewGuid(), IsIRT = true, slaveCom = { StationName = "a" }, slaveParams = { ReductionRatio = 1 } };
            a.pdevs.Add(new PELTELOR.ElreVia.ProfinetIO.Data.PDevConfig { ports = { Port(1, "plc", 1), Port(2, "b", 1) } });
            var b = new SlaveConfig { guid = Guid.NewGuid(), IsIRT = true, slaveCom = { StationName = "b" }, slaveParams = { ReductionRatio = 32 } };
            b.pdevs.Add(new PELTELOR.ElreVia.ProfinetIO.Data.PDevConfig { ports = { Port(1, "a", 2) } });
            config.slaveDevices.Add(a);
            config.slaveDevices.Add(b);

            var results = new List<ValidationResult>();
            new IRTConfigValidator().Validate(config, results);

            Assert.Contains(results, r => r.objectGuid == b.guid && r.position == ValidationPos.ReductionRatio);
        }
    }
}
