using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Ethercat;
using PELTELOR.ElreVia.StandIn;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.DeviceBuilder;
using PELTELOR.ElreVia.Utilities;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Tests
{
    /// <summary>The host's scan dialog for an EtherCAT master, extended by 029's patches (applied when the host started).</summary>
    public class ScanDialogTests
    {
        static Controller AttachController(MasterProject project, params (uint vendor, uint product, ushort address)[] slaves)
        {
            var controller = new Controller();
            foreach (var slave in slaves)
                controller.Slaves.Add((slave.vendor, slave.product, slave.address, (ushort)0));
            ((OnlineManager)SystemInstances.OnlineMgr).AttachOnlineDevice(project.Master, controller);
            return controller;
        }

        [Fact]
        public void ScanComparesTheSlavesFoundWithThoseOfTheProject()
        {
            using (var project = new MasterProject(Host.SLAVE_A))
            {
                AttachController(project, (2, 0x0A0A0001, 1001), (2, 0x0B0B0002, 1002));
                using (DeviceScanForm form = Host.ShowScanDialog(project.MasterDevice))
                {
                    Host.Field<Button>(form, "_btScan").PerformClick();

                    var scanControl = Host.Field<ScanControlEx>(form, "scanControl1");
                    Assert.Equal(new[] { Result.Matched, Result.Added }, scanControl.FilteredDevices.Cast<ScannedDeviceEx>().Select(d => d.ComparisonResult).ToArray());
                    Assert.Equal(Result.Matched, ((ScannedDeviceEx)scanControl.ConfigDevices.Single()).ComparisonResult);
                }
            }
        }

        /// <summary>A coupler with a slave below it, configured below slave 1, is scanned at the top: auto resolve adds it anew and
        /// leaves the configured one removed (a device with EtherCAT slaves below it is paired with none).</summary>
        [Fact]
        public void AutoResolvePairsNoRemovedSlaveThatHasSlavesBelowIt()
        {
            using (var project = new MasterProject(Host.SLAVE_B))
            {
                Guid coupler = Host.AddDevice(project.Handle, SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, project.Master).SubObjectGuids[0], 65, Host.SLAVE_A, "Repeater");
                Host.AddDevice(project.Handle, coupler, 65, Host.SLAVE_B, "Below");
                AttachController(project, (2, 0x0B0B0002, 1001), (2, 0x0A0A0001, 1002));
                using (DeviceScanForm form = Host.ShowScanDialog(project.MasterDevice))
                {
                    Host.Field<Button>(form, "_btScan").PerformClick();
                    var scanControl = Host.Field<ScanControlEx>(form, "scanControl1");
                    ((Button)typeof(ScanControlEx).GetProperty("AutoResolveBtn", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(scanControl)).PerformClick();

                    var repeater = (ScannedDeviceEx)scanControl.ConfigDevices[0].subDevices.Single();
                    Assert.Equal(coupler, repeater.guidConfig);
                    Assert.True(repeater.ComparisonResult.HasFlag(Result.Removed));
                    Assert.Equal(Guid.Empty, scanControl.ConfigDevices.Last().guidConfig);
                }
            }
        }

        /// <summary>An added slave that is disabled (its result Added and Disabled) is added by auto resolve all the same.</summary>
        [Fact]
        public void AutoResolveAddsAnAddedSlaveThatIsDisabled()
        {
            using (var project = new MasterProject(Host.SLAVE_A))
            {
                AttachController(project, (2, 0x0A0A0001, 1001), (2, 0x0B0B0002, 1002));
                using (DeviceScanForm form = Host.ShowScanDialog(project.MasterDevice))
                {
                    Host.Field<Button>(form, "_btScan").PerformClick();
                    var scanControl = Host.Field<ScanControlEx>(form, "scanControl1");
                    var added = (ScannedDeviceEx)scanControl.FilteredDevices[1];
                    added.UpdateResult(added.ComparisonResult | Result.Disabled);
                    ((Button)typeof(ScanControlEx).GetProperty("AutoResolveBtn", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(scanControl)).PerformClick();

                    Assert.Equal(2, scanControl.ConfigDevices.Count);
                    Assert.Equal(Guid.Empty, ((ScannedDeviceEx)scanControl.ConfigDevices[1]).guidConfig);
                }
            }
        }

        [Fact]
        public void TheScannersAddressButtonWritesAliasesAndItsOwnClickIsLeftOut()
        {
            using (var project = new MasterProject(Host.SLAVE_A))
            {
                Controller controller = AttachController(project, (2, 0x0A0A0001, 1001));
                using (DeviceScanForm form = Host.ShowScanDialog(project.MasterDevice))
                {
                    var factory = (EthercatScanFactory)form.ScanFactory;
                    var button = Host.Field<Button>(factory, "_btAssignAddress");
                    Assert.Equal(Resource.BTN_CAPTION_WRITE_ALIAS, button.Text);

                    factory.DeviceSelectChanged(factory.GetAdditionalParameters(64).Select(p => { p.stValue = "1001"; return p; }).ToList());
                    controller.ServiceGroups.Clear();
                    Host.Messages.Shown.Clear();
                    typeof(EthercatScanFactory).GetMethod("btAssignAddress_MouseClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(factory, new object[] { button, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });

                    Assert.Empty(controller.ServiceGroups);
                    Assert.Empty(Host.Messages.Shown);
                }
            }
        }

        [Fact]
        public void BeforeTheScanTheProgramStateIsAskedWhenTheIOsStopWithTheApplication()
        {
            using (var project = new MasterProject(Host.SLAVE_A))
            {
                ((IDriverInfo5)((IDeviceObject2)project.MasterDevice).DriverInfo).UpdateIOsInStop = false;
                Controller controller = AttachController(project);

                using (var form = new DeviceScanForm())
                {
                    Assert.Equal(new[] { "getprgstat" }, controller.ShellCommands);
                    Assert.False(controller.Connected);
                }
            }
        }

        /// <summary>A builder whose connector lookup fails for the device of the name (as a description that can't be read).</summary>
        class FailingBuilder : ScannedDeviceBuilder
        {
            readonly string _stName;
            public FailingBuilder(string stName) : base(null) { _stName = stName; }
            protected override IList<IConnector> GetConnectors(IScannedDevice itemData)
            {
                if (((ScannedDevice)itemData).DeviceName == _stName)
                    throw new InvalidOperationException("The description of " + _stName + " can't be read.");
                return base.GetConnectors(itemData);
            }
        }

        [Fact]
        public void ADeviceThatFailsWhileTheScannedLevelIsRebuiltFailsTheRebuildAndDropsNoDevicesSilently()
        {
            Host.Start();
            var devices = new List<ScannedDevice> { new ScannedDeviceEx { DeviceName = "A", iIndex = 0 }, new ScannedDeviceEx { DeviceName = "B", iIndex = 1 }, new ScannedDeviceEx { DeviceName = "C", iIndex = 2 } };

            Assert.Throws<InvalidOperationException>(() => new FailingBuilder("B").Rebuild(devices, new LList<string>(), null));
        }

        [Fact]
        public void ABatchScanPutsTheSlavesIntoTheProjectAndLeavesTheDialogExtended()
        {
            using (var project = new MasterProject())
            {
                AttachController(project, (2, 0x0A0A0001, 1001), (2, 0x0B0B0002, 1002));

                SystemInstances.Engine.CommandManager.GetBatchCommand("device", "scan").ExecuteBatch();

                IMetaObject master = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, project.Master);
                Assert.Equal(new[] { Host.SLAVE_A, Host.SLAVE_B }, master.SubObjectGuids.Select(g => ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, g).Object).DeviceIdentification.Id));
                using (DeviceScanForm form = Host.ShowScanDialog(project.MasterDevice))
                    Assert.IsType<ScanControlEx>(Host.Field<ScanControl>(form, "scanControl1"));
            }
        }
    }
}
