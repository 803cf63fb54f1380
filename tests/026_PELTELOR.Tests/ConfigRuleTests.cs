using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.Config;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>The checks of a device's cyclic data, on the configuration the plug-in reads from the project.</summary>
    [Collection("Program")]
    public class ConfigRuleTests
    {
        static void SetMember(int n, Guid device, long id, string member, string value)
        {
            IMetaObject meta = Host.ObjectMgr.GetObjectToModify(n, device);
            IConnector connector = ((IDeviceObject)meta.Object).Connectors.Cast<IConnector>().First(c => c.ModuleType == 81);
            connector.HostParameterSet.GetParameter(id).SubElements[member].Value = value;
            Host.ObjectMgr.SetObject(meta, true, null);
        }

        /// <summary>
        /// Data above the device's own limit is a warning (status bytes counted: one each way per direction the device
        /// has data in); a module without data and without a submodule is an error.
        /// </summary>
        [Fact]
        public void DataAboveTheDevicesLimitWarnsAndAModuleWithoutDataIsAnError()
        {
            using (var line = new Line())
            {
                int n = line.Project.Handle;
                Host.AddParameter(n, line.DriveA, 81, 1000, "Status", ChannelType.Input, "std:DWORD");
                Host.AddParameter(n, line.DriveA, 81, 1001, "Control", ChannelType.Output, "std:WORD");
                Host.AddParameter(n, line.DriveA, 81, 1024, "SlaveParameters", ChannelType.None, "local:TSlaveParameters");
                SetMember(n, line.DriveA, 1024, "MaxInputLength", "6");
                Guid empty = Host.AddModule(n, line.DriveA, "Empty");

                SlaveConfig drive = APEnvironment.ConfigController.FindPNConfigByDevice(n, line.Plc).slaveDevices.Single(s => s.guid == line.DriveA);
                var results = new List<ValidationResult>();
                new SlaveIOConfigValidator().Validate(drive, results);
                Assert.Equal(new[] { empty }, results.Select(r => r.objectGuid));

                SetMember(n, line.DriveA, 1024, "MaxInputLength", "5");
                drive = APEnvironment.ConfigController.FindPNConfigByDevice(n, line.Plc).slaveDevices.Single(s => s.guid == line.DriveA);
                results.Clear();
                new SlaveIOConfigValidator().Validate(drive, results);
                ValidationResult tooMuch = results.Single(r => r.objectGuid == line.DriveA);
                Assert.Equal(Severity.Warning, tooMuch.severity);
                Assert.Contains("6 bytes (of which 2 status bytes)", tooMuch.message);
            }
        }

        /// <summary>
        /// The bus cycle must be one of the cycle times a controller runs; then each device's send clock must be a multiple of
        /// it, or (below it) its send interval must reach it in a phase that starts with a cycle.
        /// </summary>
        [Fact]
        public void TheBusCycleAndTheDevicesSendClocksAndPhasesMustFit()
        {
            Guid task = Guid.NewGuid(), a = Guid.NewGuid(), b = Guid.NewGuid(), c = Guid.NewGuid();
            var config = new PNIOConfig();
            config.masterConfig.busCycleTaskGuid = task;
            config.masterConfig.busCycleTime = 300;
            var results = new List<ValidationResult>();
            new TaskConfigValidator().Validate(config, results);
            Assert.Equal(new[] { task }, results.Select(r => r.objectGuid));

            config.masterConfig.busCycleTime = 1000; // 32 send clock units
            config.slaveDevices.Add(new SlaveConfig { guid = a, slaveParams = { SendClock = 48, ReductionRatio = 1 } });
            config.slaveDevices.Add(new SlaveConfig { guid = b, slaveParams = { SendClock = 8, ReductionRatio = 8, Phase = 3 } });
            config.slaveDevices.Add(new SlaveConfig { guid = c, slaveParams = { SendClock = 8, ReductionRatio = 8, Phase = 5 } });
            results.Clear();
            new TaskConfigValidator().Validate(config, results);
            Assert.Equal(new[] { a + ":" + ValidationPos.SendClock, b + ":" + ValidationPos.Phase }, results.Select(r => r.objectGuid + ":" + r.position));
        }
    }
}
