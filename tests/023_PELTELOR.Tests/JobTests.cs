using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat;
using PELTELOR.ElreVia.Ethercat.EditorPages;
using PELTELOR.ElreVia.LicenseManagement;
using Xunit;

namespace EthercatTests
{
    /// <summary>One test per job of the part, through its classes as the program creates them.</summary>
    public class JobTests
    {
        internal const string MasterEditorFactory = "{B4D27E93-1F6C-4A58-9E30-7C5A2D8F6B14}";
        internal const string SlaveEditorFactory = "{6E1F4A28-93C5-4B7D-8A02-5D3E7B9C1F46}";
        internal const string AllConverterFactory = "{C633F245-876F-45E8-AAB4-3FBD994C08B8}";

        static ITreeTableNode[] Children(ITreeTableNode node) => System.Linq.Enumerable.Range(0, node.ChildCount).Select(node.GetChild).ToArray();

        [Fact]
        public void TheMasterOverviewShowsTheSlavesWithTheirAddressesAndThePortsTheyNeed()
        {
            using (var project = new EthercatProject())
            {
                TestDevice coupler = project.AddSlave("Coupler");
                coupler.Connector.Parameters.Set(ETCConstants.ETC_PHYSADRPARAADR, "1001", "std:UINT");
                TestDevice junction = project.AddSlave("Junction");
                junction.Connector.Parameters.Set(ETCConstants.ETC_PHYSADRPARAADR, "1002", "std:UINT");
                TestDevice drive = project.AddSlave("Drive", junction);
                drive.Connector.Parameters.Set(ETCConstants.ETC_PHYSADRPARAADR, "1003", "std:UINT");

                var factory = Host.Create<IConnectorEditorFactory>(MasterEditorFactory);
                Assert.Equal(1, factory.GetMatch(project.Master, project.MasterConnector));
                var editor = (EthercatMasterConnectorEditor)factory.Create(project.Master, project.MasterConnector, null);
                editor.ConnectorEditorFrame = new TestEditorFrame(project.Master);
                editor.ConnectorId = 1;
                editor.Reload();

                var model = (EthercatMasterOverviewModel)Esi.Field<TreeTableView>(editor.OverviewPage, "_parametersTree").Model;
                MasterOverviewNode[] roots = Children(model.Sentinel).Cast<MasterOverviewNode>().ToArray();
                Assert.Equal(new[] { "Coupler", "Junction" }, roots.Select(n => n.Name));
                Assert.Equal(new[] { "1001", "1002" }, roots.Select(n => n.Address));
                var behindJunction = (MasterOverviewNode)roots[1].GetChild(0);
                Assert.Equal("Drive", behindJunction.Name);
                // The coupler forwards to the junction (port 1); the junction reaches the drive over port 1.
                Assert.Equal(new byte[] { 0, 1 }, roots[0].RequiredPorts);
                Assert.Equal(new byte[] { 0, 1 }, roots[1].RequiredPorts.OrderBy(b => b));
                Assert.Equal(new byte[] { 0 }, behindJunction.RequiredPorts);
            }
        }

        [Fact]
        public void TheSlavePagesShowTheSlavesSettingsItsDictionaryAndTheObjectsToChooseFrom()
        {
            using (var project = new EthercatProject())
            {
                TestDevice slave = project.AddSlave("TD2004", null, Host.WriteFile(Esi.DigitalSlave, "TD2004.xml"));
                TestParameterSet parameters = slave.Connector.Parameters;
                parameters.Set(ETCConstants.ETC_PRODUCTCODESLAVE, "16#07D43052");
                parameters.Set(ETCConstants.ETC_REVNUMBEROFSLAVE, "16#00110000");
                parameters.Set(ETCConstants.ETC_PHYSADRPARAADR, "1005", "std:UINT");
                parameters.Set(ETCConstants.ETC_AUTOINCPARAADR, "4294967295");
                project.MasterConnector.Parameters.Set(ETCConstants.ETC_MASTER_CYCLETIME, "4000");

                var factory = Host.Create<IConnectorEditorFactory>(SlaveEditorFactory);
                Assert.Equal(1, factory.GetMatch(slave, slave.Connector));
                var editor = (EthercatSlaveConnectorEditor)factory.Create(slave, slave.Connector, null);
                editor.ConnectorEditorFrame = new TestEditorFrame(slave);
                editor.ConnectorId = 1;
                Assert.Equal(3, editor.Pages.Length);

                EthercatSlaveEditorPage page = editor.SlavePage;
                page.ShowPage();
                Assert.Equal(1005m, Esi.Field<NumericUpDown>(page, "_numETCAdr").Value);
                Assert.Equal(-1m, Esi.Field<NumericUpDown>(page, "_numAutoIncAdr").Value);
                Assert.Equal("4000", Esi.Field<TextBox>(page, "_tbCycleTime").Text);
                Assert.True(Esi.Field<RadioButton>(page, "_rbDataWord").Enabled);

                EtherCATCoEOnline coe = editor.CoEOnlinePage;
                coe.IsHidden = false;
                ITreeTableModel dictionary = Esi.Field<TreeTableView>(coe, "_parametersTree").Model;
                Assert.Equal(new uint[] { 0x1000, 0x1600, 0x8000 }, Children(dictionary.Sentinel).Select(n => ((SDOSelectNode)n).ItemData.uiIndex));
                coe.IsHidden = true;

                using (var dialog = new EthercatSDOSelect())
                {
                    dialog.LoadXMLFile(editor.XmlHelper, false);
                    ITreeTableModel writable = Esi.Field<TreeTableView>(dialog, "_parametersTree").Model;
                    SDOITEM setting = ((SDOSelectNode)Children(writable.Sentinel).Single()).ItemData;
                    Assert.Equal(0x8000u, setting.uiIndex);
                    Assert.Equal("16#0010", setting.sDefault);
                }
            }
        }

        [Fact]
        public void TheImporterMakesARepositoryDescriptionWithTheFmmusSyncManagersAndPdos()
        {
            string esi = Host.WriteFile(Esi.DigitalSlave, "TD2004.xml");
            IDeviceDescriptionConverter converter = Host.Create<IDeviceDescriptionConverterFactory>(AllConverterFactory).Create();
            var description = new MemoryStream();
            using (FileStream file = File.OpenRead(esi))
                Assert.True(converter.Import(file, esi), string.Join(";", ((IDeviceDescriptionConverterMessages)converter).Messages.Select(m => m.Message)));
            Assert.Equal("TD2004 4 outputs", converter.GetDeviceDescription(0, description));

            var xml = new XmlDocument();
            xml.LoadXml(System.Text.Encoding.UTF8.GetString(description.ToArray()));
            XmlNode connector = xml.SelectSingleNode("//Device/Connector[@moduleType='65']");
            Assert.Equal(new[] { "General", "FMMUs", "SyncManager", "PDOs" }, connector.SelectNodes("HostParameterSet/ParameterSection").Cast<XmlNode>().Select(s => s.SelectSingleNode("Name").InnerText));
            XmlNodeList fmmus = connector.SelectNodes("HostParameterSet/ParameterSection[Name='FMMUs']/Parameter[@type='local:FMMU']");
            // Outputs: 12 bits of the assigned RX PDO give 2 bytes at 16#1100, written; inputs: 1 byte at 16#1180; the mailbox state is fixed.
            Assert.Equal(new[] { "33554432,2,4352,2", "16777216,1,4480,1", "524288,1,2061,1" },
                fmmus.Cast<XmlNode>().Select(p => string.Join(",", new[] { "GlobStartAdr", "Length", "PhysStartAdr", "Access" }.Select(m => p.SelectSingleNode("Default/Element[@name='" + m + "']").InnerText))));

            description.Position = 0;
            var repository = (PELTELOR.ElreVia.DeviceRepository.DeviceRepository)Host.Repository;
            IDeviceIdentification id = repository.ImportDevice(description, repository.Sources[0], Path.GetDirectoryName(esi));
            Assert.Equal("2_07D43052", id.Id);
            IDeviceDescription installed = Host.Repository.GetDevice(id);
            Assert.Equal(65, installed.DeviceIdentification.Type);
            Assert.NotNull(((IDeviceInfo4)installed.DeviceInfo).AdditionalFiles[ETCConstants.FILEKEY_COMMON_XML]);
        }

        [Fact]
        public void TheMasterEditorExportsTheSlavesProcessDataVariables()
        {
            using (var project = new EthercatProject())
            {
                TestDevice slave = project.AddSlave("Outputs");
                slave.Connector.Parameters.Set(ETCConstants.ETC_PHYSADRPARAADR, "1001", "std:UINT");
                var pdo = new PDOITEM { uiIndex = 0x1600, sName = "Channel 1", Type = PDOTYPE.RX, iSm = 2 };
                pdo.Entry.Add(new PDOITEMENTRY { uiIndex = 0x7000, usSubIndex = 1, uiSize = 1, sName = "Output", sDataType = "BOOL" });
                pdo.Entry.Add(new PDOITEMENTRY { uiIndex = 0x7010, usSubIndex = 1, uiSize = 16, sName = "Level", sDataType = "UINT" });
                new LoadSavePDOData().SaveAllPdos(slave.Connector, new System.Collections.ArrayList { pdo });

                var editor = (EthercatMasterConnectorEditor)Host.Create<IConnectorEditorFactory>(MasterEditorFactory).Create(project.Master, project.MasterConnector, null);
                editor.ConnectorEditorFrame = new TestEditorFrame(project.Master);
                string path = Path.Combine(Path.GetDirectoryName(Host.WriteFile(string.Empty, "placeholder")), "config.xml");
                editor.ExportConfiguration(path);

                var xml = new XmlDocument();
                xml.Load(path);
                XmlNode[] variables = xml.SelectNodes("/EtherCATConfig/Slave[@name='Outputs']/Variable").Cast<XmlNode>().ToArray();
                Assert.Equal(new[] { "Outputs.Channel 1.Output", "Outputs.Channel 1.Level" }, variables.Select(v => v.Attributes["name"].Value));
                Assert.Equal(new[] { "BOOL", "UINT" }, variables.Select(v => v.Attributes["type"].Value));
                Assert.Equal(new[] { "0", "1" }, variables.Select(v => v.Attributes["bitOffset"].Value));
                Assert.All(variables, v => Assert.Equal("output", v.Attributes["direction"].Value));
            }
        }

        [Fact]
        public void TheLoggerFilterTheCategoriesAndTheMetricOfTheEtherCATProcessData()
        {
            using (var project = new EthercatProject())
            {
                project.MasterConnector.Parameters.Set(ETCConstants.ETC_MASTER_SHOWLOGGERPAGE, "TRUE", "std:BOOL");
                var loggerPage = Host.Create<ILoggerPageFilterFactory>("{90FE9ADD-6CBF-41B6-A1F7-CD71A8F20380}");
                ILoggerPageFilter filter = loggerPage.CreateLoggerPageFilter(project.MasterConnector);
                Assert.True(filter.ShowLoggerEntry(new TestLogEntry { CmpID = 4101, ErrorID = 0x12340000 }));
                Assert.False(filter.ShowLoggerEntry(new TestLogEntry { CmpID = 4102, ErrorID = 0 }));

                Assert.Equal("EtherCAT", Host.Create<IMessageCategory>("{F7055C0F-8545-4b4b-90E1-D2BC6EC9DF47}").Text);
                Assert.Equal("ESI File", Host.Create<IMessageCategory>("{0535F62F-09F0-44FF-9299-ADA1CC0598D3}").Text);

                TestDevice slave = project.AddSlave("Outputs");
                var pdo = new PDOITEM { uiIndex = 0x1600, sName = "Channel 1", Type = PDOTYPE.RX, iSm = 2 };
                pdo.Entry.Add(new PDOITEMENTRY { uiIndex = 0x7000, usSubIndex = 1, uiSize = 12 });
                var unassigned = new PDOITEM { uiIndex = 0x1601, sName = "Channel 2", Type = PDOTYPE.RX, iSm = -1 };
                unassigned.Entry.Add(new PDOITEMENTRY { uiIndex = 0x7010, usSubIndex = 1, uiSize = 16 });
                new LoadSavePDOData().SaveAllPdos(slave.Connector, new System.Collections.ArrayList { pdo, unassigned });

                var metrics = Host.Create<ILicensedSoftwareMetricProvider>("{10A797BA-8DA6-4A65-8CDA-2B17993DA51F}");
                metrics.Initialize(project.Handle, project.Plc.MetaObject.ObjectGuid);
                Assert.Equal(0ul, metrics.Size);
                metrics.CodeChanged(Guid.NewGuid(), false);
                // 12 bits of the assigned PDO are 2 bytes; the unassigned PDO is not exchanged.
                Assert.Equal(2ul, metrics.Size);
                Assert.Equal("EtherCAT_Master", metrics.Metrics.Single().Description);
            }
        }
    }

    public class TestLogEntry : ILoggerEntries
    {
        public LogSeverity GetSeverity() => LogSeverity.INFORMATION;
        public uint CmpID { get; set; }
        public TimeFormat TimeFormat => TimeFormat.MilliSeconds;
        public uint TimestampTick => 0;
        public DateTime TimeStamp => DateTime.Now;
        public string Info => string.Empty;
        public uint ErrorID { get; set; }
    }
}
