using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectArchive;
using Xunit;

namespace FdtIntegrationTests
{
    /// <summary>The rules the jobs rest on: what a DTM needs to go online, which DTMs the commands serve, what is refused.</summary>
    public class FaultTests
    {
        [Fact]
        public void ADtmStaysOfflineWhenNoDeviceOfItsTypeAnswersAtItsAddress()
        {
            using (var project = new DtmProject())
            {
                Host.Fdt.SetDtmOnline(project.Handle, project.Sensor);
                Assert.Equal("COMMUNICATIONSET", project.State(project.Sensor));

                project.Connect("5", "XX7");
                Host.Fdt.SetDtmOnline(project.Handle, project.Sensor);
                Assert.Equal("COMMUNICATIONSET", project.State(project.Sensor));

                var download = ComponentManager.Singleton.CreateInstance<IMultipleDownloadExtensionProvider>(new Guid("{B57B5907-CFD0-4d6b-9C72-CE0EF4C236CB}")).GetExtensions().Single();
                Assert.Throws<FdtException>(() => download.PerformDownload(null));
            }
        }

        [Fact]
        public void ADeviceWhoseDtmIsNoLongerInstalledGetsNoDtm()
        {
            string setup = Host.InstallDtm("gone", Dtms.Device("Test.Gone", "Flow Meter", "FM1"));
            ComponentManager.Singleton.CreateInstance<IDtmCatalogManager>(Host.CatalogueManager).InstallDtmsToDeviceRepository();
            File.Delete(setup);
            using (var project = new DtmProject())
            {
                // the device is added; the integration's failure to give it its DTM is reported by the host
                Guid meter = project.Add(project.Master, "Test.Gone", "Meter");
                Assert.Equal("DESTROYED", project.State(meter));
                Assert.Contains(SystemInstances.MessageStorage.GetMessages(new PELTELOR.ElreVia.StandIn.HostMessageCategory()), m => m.Text.EndsWith("FdtIntegration.OnObjectAdded): The DTM is not installed."));
            }
        }

        [Fact]
        public void TheCommandsServeOnlyTheDtmTheyCanTransfer()
        {
            using (var project = new DtmProject())
            {
                Assert.False(((IStandardCommand)Host.Command("fdt", "goonline")).Enabled);
                Assert.Empty(((IListCommand)Host.Command("fdt", "dtmfunctions")).Subcommands);

                project.Select(project.Master);
                Assert.False(((IStandardCommand)Host.Command("fdt", "parameterupload")).Enabled);
                Assert.False(((IStandardCommand)Host.Command("fdt", "parameterdownload")).Enabled);
            }
        }

        [Fact]
        public void TheDtmEditorServesTheConnectorOfTheDtmsKind()
        {
            using (var project = new DtmProject())
            {
                var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(new Guid("{5046B4F9-5D3C-48d8-B943-0C4FA918076A}"));
                IDeviceObject sensor = project.Device(project.Sensor);
                IDeviceObject master = project.Device(project.Master);
                Assert.Equal(-1, factory.GetMatch(sensor, new TestConnector(sensor, ConnectorRole.Child, 4055)));
                Assert.Equal(100, factory.GetMatch(master, new TestConnector(master, ConnectorRole.Child, 4057)));
                Assert.Equal(-1, factory.GetMatch(master, new TestConnector(master, ConnectorRole.Parent, 4057)));
            }
        }

        [Fact]
        public void TheScannerOffersOnlyDevicesThatAnInstalledDtmDescribes()
        {
            using (var project = new DtmProject())
            {
                project.Connect("8", "PS1");
                project.Connect("9", "ZZ9");
                project.Select(project.Master);
                var scanner = ComponentManager.Singleton.CreateInstance<IDeviceScannerFactory>(new Guid("{F65D43DB-CFE2-4384-9DCB-508440B272BF}"));
                Host.AnswerDialog("FdtScanOptionsForm", "_btOk");
                Assert.Equal(new[] { "8" }, scanner.ScanForDevices(project.Device(project.Master)).Select(i => i.AdditionalParams.Single().stValue));

                project.Select(project.Sensor);
                bool bMatch;
                Assert.False(scanner.Enabled(4055, out bMatch));
            }
        }

        [Fact]
        public void AScanRunAgainWithTheSameScannerListsTheDevicesNowOnTheBus()
        {
            using (var project = new DtmProject())
            {
                project.Connect("7", "PS1");
                project.Select(project.Master);
                var scanner = ComponentManager.Singleton.CreateInstance<IDeviceScannerFactory>(new Guid("{F65D43DB-CFE2-4384-9DCB-508440B272BF}"));
                Host.AnswerDialog("FdtScanOptionsForm", "_btOk");
                Assert.Equal(new[] { "7" }, scanner.ScanForDevices(project.Device(project.Master)).Select(i => i.AdditionalParams.Single().stValue));

                project.Connect("8", "PS1");
                Host.AnswerDialog("FdtScanOptionsForm", "_btOk");
                Assert.Equal(new[] { "7", "8" }, scanner.ScanForDevices(project.Device(project.Master)).Select(i => i.AdditionalParams.Single().stValue).OrderBy(a => a));
            }
        }

        /// <summary>Closing the window's scan dialog without copying to the project cancels the command: no scan replaces the devices.</summary>
        [Fact]
        public void TheScanDialogClosedWithoutCopyingLeavesTheDevicesBelowTheBusMaster()
        {
            using (var project = new DtmProject())
            {
                Host.Fdt.SetDtmOnline(project.Handle, project.Master);
                project.Select(project.Master);
                Host.WithMainWindow(form =>
                {
                    form.Show();
                    System.Windows.Forms.ToolStripMenuItem scan = form.MainMenuStrip.Items.OfType<System.Windows.Forms.ToolStripMenuItem>()
                        .SelectMany(m => m.DropDownItems.OfType<System.Windows.Forms.ToolStripMenuItem>()).Single(i => i.Text == "Scan for Devices...");
                    Host.AnswerDialog("DeviceScanForm", "_btClose");
                    using (Host.AnswerDialog("FdtScanOptionsForm", "_btCancel"))
                        scan.PerformClick();
                });
                Host.Fdt.SetDtmOffline(project.Handle, project.Master);
                Assert.True(SystemInstances.ObjectMgr.ExistsObject(project.Handle, project.Sensor));
            }
        }

        [Fact]
        public void AnArchiveItemThatNamesAFolderOutsideTheBulkDataIsNotExtracted()
        {
            var category = ComponentManager.Singleton.CreateInstance<IProjectArchiveCategory>(new Guid("{1B515979-B1F3-4fd2-AECB-4A48C67DEA6F}"));
            string outside = Path.Combine(Host.Folder, "outside");
            Assert.False(category.ExtractArchiveItem(Path.Combine(Host.Folder, "a.project"), "Master." + outside + ".zip", new MemoryStream(), null));
            Assert.False(Directory.Exists(outside));
        }

        /// <summary>The user answers the overwrite prompt of the archive extraction.</summary>
        class OverwriteAnswer : IExtractProjectArchiveNotifyHandler
        {
            readonly PromptOverwriteResult _answer;
            public OverwriteAnswer(PromptOverwriteResult answer) { _answer = answer; }
            public PromptOverwriteResult PromptOverwrite(string stItemOrFile, string stAdditionalText) => _answer;
            public PromptErrorResult PromptError(string stItemOrFile, string stReason) => PromptErrorResult.Abort;
        }

        [Fact]
        public void AnArchiveItemExtractedOverTheBulkDataReplacesItWhenTheUserSaysYes()
        {
            using (var project = new DtmProject())
            {
                var category = ComponentManager.Singleton.CreateInstance<IProjectArchiveCategory>(new Guid("{1B515979-B1F3-4fd2-AECB-4A48C67DEA6F}"));
                string id = category.GetArchiveItemIds(project.Handle).Single();
                string bulk = Path.Combine(FdtFolderCustomization.BulkDataDirectory, id.Split('.')[1]);
                Directory.CreateDirectory(bulk);
                File.WriteAllText(Path.Combine(bulk, "trend.csv"), "1;2");
                var archived = new MemoryStream();
                category.SaveArchiveItem(project.Handle, id, archived);
                File.WriteAllText(Path.Combine(bulk, "trend.csv"), "3;4");
                archived.Position = 0;
                Assert.True(category.ExtractArchiveItem(Path.Combine(Host.Folder, "restored.project"), id, archived, new OverwriteAnswer(PromptOverwriteResult.Yes)));
                Assert.Equal("1;2", File.ReadAllText(Path.Combine(bulk, "trend.csv")));
            }
        }

        /// <summary>The install dialog, closed, takes no part in a later update of the catalogue it showed.</summary>
        [Fact]
        public void AClosedInstallDialogRaisesNoDtmFoundEventsOnALaterUpdateOfItsCatalogue()
        {
            IFdtIntegration7 fdt = Host.Fdt;
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            object integration = typeof(FdtIntegration).GetField("Singleton", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            var frame = (OEMFDTContainer.Runtime.IRuntimeFrame)typeof(FdtIntegration).GetProperty("RuntimeFrame", flags).GetValue(integration);
            int nFound = 0;
            DtmFoundDuringCatalogUpdateEventHandler found = (sender, e) => nFound++;
            using (var catalog = frame.GetDTMCatalog(OEMFDTContainer.Runtime.DataAccessModeEnum.ReadWriteNoDependencies, null, null))
            {
                using (var dialog = new InstallDtmDialog())
                    typeof(InstallDtmDialog).GetMethod("Initialize", flags).Invoke(dialog, new object[] { catalog, false });

                fdt.DtmFoundDuringCatalogUpdate += found;
                try
                {
                    catalog.Update();
                }
                finally
                {
                    fdt.DtmFoundDuringCatalogUpdate -= found;
                }
            }
            Assert.Equal(0, nFound);
        }

        [Fact]
        public void TheCatalogueGivesEachKindOfDtmItsDeviceTypeAndConnectors()
        {
            Host.InstallDtm("gateway", Dtms.Gateway("Test.Gateway", "Bus Coupler", "GW1"));
            ComponentManager.Singleton.CreateInstance<IDtmCatalogManager>(Host.CatalogueManager).InstallDtmsToDeviceRepository();
            string bus = "Common.DTM." + Dtms.TestBus.ToString().ToUpperInvariant();

            var master = (IDeviceDescription2)Host.Description("Test.BusMaster");
            Assert.Equal(4057, master.DeviceIdentification.Type);
            Assert.Equal(new[] { ConnectorRole.Child }, master.Connectors.Cast<IConnector>().Where(c => c.Interface == bus).Select(c => c.ConnectorRole).ToArray());
            var gateway = (IDeviceDescription2)Host.Description("Test.Gateway");
            Assert.Equal(4056, gateway.DeviceIdentification.Type);
            Assert.Equal(new[] { ConnectorRole.Parent, ConnectorRole.Child }, gateway.Connectors.Cast<IConnector>().Where(c => c.Interface == bus).Select(c => c.ConnectorRole).ToArray());
        }
    }
}
