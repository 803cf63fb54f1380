using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using System.Windows.Forms;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtIntegration;
using Xunit;

namespace FdtIntegrationTests
{
    /// <summary>One test per job of the FDT integration, through the program's own classes.</summary>
    public class JobTests
    {
        [Fact]
        public void TheSystemInstanceHostsADtmForEachDeviceAndTakesItOnlineWithTheDeviceOnTheBus()
        {
            Assert.IsType<FdtSystemInstance>(Host.Fdt);
            using (var project = new DtmProject())
            {
                Assert.True(Host.Fdt.IsObjectDtmEnabled(project.Handle, project.Master));
                Assert.True(Host.Fdt.IsObjectDtmEnabled(project.Handle, project.Sensor));
                Assert.Equal("10", project.Parameter(project.Sensor, "Range"));

                project.Connect("5", "PS1");
                Host.Fdt.SetDtmOnline(project.Handle, project.Sensor);
                Assert.Equal("ONLINE", project.State(project.Sensor));
                Host.Fdt.SetDtmOffline(project.Handle, project.Sensor);
                Assert.NotEqual("ONLINE", project.State(project.Sensor));
            }
        }

        [Fact]
        public void TheCommandsTakeTheSelectedDtmOnlineAndTransferItsParameters()
        {
            using (var project = new DtmProject())
            {
                var device = project.Connect("5", "PS1");
                project.Select(project.Sensor);

                Host.Command("fdt", "goonline").ExecuteBatch(new string[0]);
                Assert.Equal("ONLINE", project.State(project.Sensor));

                ICommand download = Host.Command("fdt", "parameterdownload");
                Assert.True(((IStandardCommand)download).Enabled);
                download.ExecuteBatch(new string[0]);
                Assert.Equal("10", device.Parameters["Range"]);
                Assert.Equal("bar", device.Parameters["Unit"]);

                device.Parameters["Range"] = "25";
                ICommand upload = Host.Command("fdt", "parameterupload");
                Assert.True(((IStandardCommand)upload).Enabled);
                upload.ExecuteBatch(new string[0]);
                Assert.Equal("25", project.Parameter(project.Sensor, "Range"));

                Host.Command("fdt", "gooffline").ExecuteBatch(new string[0]);
                Assert.NotEqual("ONLINE", project.State(project.Sensor));
                Assert.All(new[] { "childparameterdownload", "parametercanceltransfer", "checkdtminstances" }, w => Assert.NotNull(Host.Command("fdt", w)));
            }
        }
    
        [Fact]
        public void TheFunctionMenusListTheDtmsFunctionsItsStandardFunctionsAndItsDocuments()
        {
            using (var project = new DtmProject())
            {
                project.Select(project.Sensor);
                Assert.Equal(new[] { "Parameters", "Reset Counter" }, ((IListCommand)Host.Command("fdt", "dtmfunctions")).Subcommands);
                Assert.Contains("Diagnosis", ((IListCommand)Host.Command("fdt", "dtmstandardfunctions")).Subcommands.Select(s => s.Trim(' ', '-')));
                Assert.Contains("Manual", ((IListCommand)Host.Command("fdt", "dtmrootelementdocumentation")).Subcommands.Select(s => s.Trim(' ', '-')));
            }
        }

        [Fact]
        public void TheDtmEditorShowsTheDtmOfTheDeviceAndItsCommunicationDtm()
        {
            // The DTM's functions open in pages that host the DTM's user interface through the WPF interop host, which
            // Mono lacks: the editor opens without its default function (the user's FDT option).
            Host.SetOption("OpenDefaultDtmFuncWithEditor", false);
            using (var project = new DtmProject())
            {
                var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(new Guid("{5046B4F9-5D3C-48d8-B943-0C4FA918076A}"));
                IDeviceObject sensor = project.Device(project.Sensor);
                var connector = new TestConnector(sensor, ConnectorRole.Parent, 4055);
                Assert.Equal(100, factory.GetMatch(sensor, connector));

                IConnectorEditor editor = factory.Create(sensor, connector, null);
                editor.ConnectorEditorFrame = new TestEditorFrame(project.Handle, project.Sensor, connector);
                editor.Reload();
                Control page = editor.Pages.First().Control;
                Assert.Equal("Pressure Sensor", page.Controls.Find("_lbDtmName", true).Single().Text);
                Assert.Equal("Zallanex Electric", page.Controls.Find("_lbDtmVendor", true).Single().Text);
                Assert.Equal("Master", page.Controls.Find("_lbCommDtm", true).Single().Text);
            }
        }
    
        [Fact]
        public void TheDtmEditorsPageShowsEveryControlWithItsTextInsideItsBoxAndOverNoOther()
        {
            Host.SetOption("OpenDefaultDtmFuncWithEditor", false);
            using (var project = new DtmProject())
            {
                IDeviceObject sensor = project.Device(project.Sensor);
                var connector = new TestConnector(sensor, ConnectorRole.Parent, 4055);
                IConnectorEditor editor = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(new Guid("{5046B4F9-5D3C-48d8-B943-0C4FA918076A}")).Create(sensor, connector, null);
                editor.ConnectorEditorFrame = new TestEditorFrame(project.Handle, project.Sensor, connector);
                editor.Reload();
                Control page = editor.Pages.First().Control;
                using (var form = new Form { ClientSize = page.Size })
                {
                    form.Controls.Add(page);
                    form.PerformLayout();
                    form.Controls.Remove(page);
                }

                var problems = new List<string>();
                Check(page, problems);
                Assert.Empty(problems);
            }
        }

        static void Check(Control parent, List<string> problems)
        {
            var controls = parent.Controls.Cast<Control>().Where(c => c.Visible).ToList();
            foreach (Control c in controls)
            {
                if (c.Width <= 0 || c.Height <= 0 || !parent.ClientRectangle.Contains(c.Bounds))
                    problems.Add(c.Name + " " + c.Bounds + " is not inside " + parent.Name + " " + parent.ClientRectangle);
                if ((c is GroupBox || (c is Label && c.Name.StartsWith("label"))) && string.IsNullOrEmpty(c.Text))
                    problems.Add(c.Name + " has no text");
                problems.AddRange(controls.Where(o => o != c && o.Bounds.IntersectsWith(c.Bounds)).Select(o => c.Name + " lies over " + o.Name));
                if (c is GroupBox)
                    Check(c, problems);
            }
        }

        /// <summary>A setup file in the DTMs folder of the program's own FDT folder (no customization names one) is listed and installed.</summary>
        [Fact]
        public void TheInstallDialogTakesTheSelectedInstalledDtmsIntoTheDeviceRepository()
        {
            Host.InstallDtm("valve", Dtms.Device("Test.Valve", "Valve Positioner", "VP1"));
            Host.AnswerDialog("InstallDtmDialog", "_btSelectAll", "_okButton");
            IDeviceIdentification[] installed = Host.Fdt.SelectAndInstallDtms(null);

            var valve = (IDeviceDescription3)Host.Description("Test.Valve");
            Assert.Contains(installed, id => id.Id == valve.DeviceIdentification.Id);
            Assert.Equal(4055, valve.DeviceIdentification.Type);
            Assert.Equal("Valve Positioner", valve.DeviceInfo.Name);
            Assert.Equal("Test.Valve", valve.GetFunctionalAttribute("dtmProgID"));
            Assert.Equal("device", valve.GetFunctionalAttribute("dtmType"));
            Assert.Contains("Test.Valve", Host.Fdt.InstalledDtms);
        }

        [Fact]
        public void TheScannerListsTheDevicesOnTheBusOfTheSelectedCommunicationDtm()
        {
            using (var project = new DtmProject())
            {
                project.Connect("7", "PS1");
                project.Select(project.Master);
                var scanner = ComponentManager.Singleton.CreateInstance<IDeviceScannerFactory>(new Guid("{F65D43DB-CFE2-4384-9DCB-508440B272BF}"));
                bool bMatch;
                Assert.True(scanner.Enabled(4057, out bMatch) && bMatch);

                Host.AnswerDialog("FdtScanOptionsForm", "_btOk");
                ScannerDeviceItem item = scanner.ScanForDevices(project.Device(project.Master)).Single();
                Assert.Equal(Host.Description("Test.Sensor").DeviceIdentification.Id, item.DeviceType);
                Assert.Equal("7", item.AdditionalParams.Single().stValue);
            }
        }

        [Fact]
        public void TheOptionPageStoresTheUsersFdtOptions()
        {
            var page = ComponentManager.Singleton.CreateInstance<IOptionEditor>(new Guid("{555125A3-AB0E-4783-8155-864625DD8CA9}"));
            Control control = page.CreateControl();
            var closeWithEditor = (CheckBox)control.Controls.Find("_cbCloseDtmFunctionsWithEditor", true).Single();
            closeWithEditor.Checked = !closeWithEditor.Checked;
            string stMessage = null;
            Control failed = null;
            Assert.True(page.Save(control, ref stMessage, ref failed));
            Assert.Equal(closeWithEditor.Checked, SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(Host.FdtOptionKey)["CloseDtmFunctionsWithEditor"]);
        }

        [Fact]
        public void TheArchiveCategoryPacksTheBulkDataOfTheDtmsAndTheMultipleDownloadWritesTheirParameters()
        {
            using (var project = new DtmProject())
            {
                var category = ComponentManager.Singleton.CreateInstance<IProjectArchiveCategory>(new Guid("{1B515979-B1F3-4fd2-AECB-4A48C67DEA6F}"));
                string id = category.GetArchiveItemIds(project.Handle).Single();
                Assert.StartsWith("Master.", id);
                string bulk = Path.Combine(FdtFolderCustomization.BulkDataDirectory, id.Split('.')[1]);
                Directory.CreateDirectory(bulk);
                File.WriteAllText(Path.Combine(bulk, "trend.csv"), "1;2");
                var archived = new MemoryStream();
                category.SaveArchiveItem(project.Handle, id, archived);
                Directory.Delete(bulk, true);
                archived.Position = 0;
                Assert.True(category.ExtractArchiveItem(Path.Combine(Host.Folder, "restored.project"), id, archived, null));
                Assert.Equal("1;2", File.ReadAllText(Path.Combine(bulk, "trend.csv")));

                var device = project.Connect("5", "PS1");
                var downloads = ComponentManager.Singleton.CreateInstance<IMultipleDownloadExtensionProvider>(new Guid("{B57B5907-CFD0-4d6b-9C72-CE0EF4C236CB}"));
                Assert.True(downloads.GetExtensions().Single().PerformDownload(null));
                Assert.Equal("10", device.Parameters["Range"]);
            }
        }

        [Fact]
        public void ExportAndImportOfADtmNeedTheFileDialogsOfTheMainWindow()
        {
            using (var project = new DtmProject())
            {
                project.Select(project.Sensor);
                var export = (IStandardCommand)Host.Command("fdt", "exportdtm");
                Assert.True(export.Enabled);
                project.Select(project.Master);
                var import = (IStandardCommand)Host.Command("fdt", "importdtm");
                Assert.True(import.Enabled);

                int nObjects = SystemInstances.ObjectMgr.GetAllObjects(project.Handle).Length;
                import.ExecuteBatch(new string[0]);
                Assert.Equal(nObjects, SystemInstances.ObjectMgr.GetAllObjects(project.Handle).Length);
            }
        }

        [Fact]
        public void ImportOfADtmInTheMainWindowAsksForTheFileInAZipFileDialog()
        {
            using (var project = new DtmProject())
            using (var timer = new Timer { Interval = 100 })
            {
                project.Select(project.Master);
                string shown = null;
                timer.Tick += (sender, e) =>
                {
                    // Mono's file dialog: the file types it offers, then Cancel.
                    Form files = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Modal && f.GetType().FullName.EndsWith("DialogForm"));
                    if (files == null)
                        return;
                    timer.Stop();
                    shown = All(files).OfType<ComboBox>().Single(c => c.Text.Contains("(*")).Text;
                    All(files).OfType<Button>().First(b => b.Text.Replace("&", string.Empty) == "Cancel").PerformClick();
                };
                timer.Start();
                SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Views.IFrame>(new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}"));
                try
                {
                    Host.Command("fdt", "importdtm").ExecuteBatch(new string[0]);
                }
                finally
                {
                    SystemInstances.Engine.Frame = null;
                }
                Assert.Equal("DTM export file (*.zip)", shown);
            }
        }

        [Fact]
        public void TheWindowsDtmFunctionsMenuListsTheFunctionsAndRunsTheChosenOne()
        {
            using (var project = new DtmProject())
            {
                project.Select(project.Sensor);
                var messages = new List<string>();
                var storage = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Messages.IMessageStorage>();
                PELTELOR.ElreVia.Core.Messages.MessageEventHandler added = (category, message) => messages.Add(message.Text);
                storage.MessageAdded += added;
                // The FDT messages of the function's end show in the verbose mode (the user's FDT option).
                Host.SetOption("VerboseMode", true);
                try
                {
                    Host.WithMainWindow(form =>
                    {
                        form.Show();
                        ToolStripMenuItem fdt = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == "FDT");
                        fdt.ShowDropDown();
                        ToolStripMenuItem functions = fdt.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "DTM Functions");
                        Assert.Equal(new[] { "Parameters", "Reset Counter" }, functions.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                        functions.DropDownItems[1].PerformClick();
                        fdt.HideDropDown();
                    });
                }
                finally
                {
                    storage.MessageAdded -= added;
                    Host.SetOption("VerboseMode", false);
                }
                Assert.Contains(messages, m => m.EndsWith("Function finished"));
            }
        }

        [Fact]
        public void ADtmDeviceSavedAndOpenedAgainKeepsItsDtm()
        {
            string stPath;
            Guid sensor;
            using (var project = new DtmProject())
            {
                stPath = project.FilePath;
                sensor = project.Sensor;
                SystemInstances.Engine.CommandManager.ExecuteCommand(TypeGuidAttribute.FromObject(Host.Command("file", "save")).Guid);
            }
            SystemInstances.Engine.CommandManager.ExecuteCommand(TypeGuidAttribute.FromObject(Host.Command("file", "open")).Guid, stPath);
            IProject opened = SystemInstances.Engine.Projects.PrimaryProject;
            try
            {
                Assert.True(Host.Fdt.IsObjectDtmEnabled(opened.Handle, sensor));
                opened.SelectedSVNodes = new ISVNode[] { (ISVNode)SystemInstances.ObjectMgr.GetProjectStructure(opened.Handle).FindNode(sensor, true) };
                Assert.True(((IStandardCommand)Host.Command("fdt", "goonline")).Enabled);
            }
            finally
            {
                opened.SelectedSVNodes = new ISVNode[0];
                opened.Close();
            }
        }

        [Fact]
        public void TheSensorsDtmPageInTheWindowsDeviceEditorNamesItsCommunicationDtm()
        {
            Host.SetOption("OpenDefaultDtmFuncWithEditor", false);
            using (var project = new DtmProject())
            {
                Host.WithMainWindow(form =>
                {
                    IFrame frame = SystemInstances.Engine.Frame;
                    frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, project.Sensor), Guid.Empty, null);
                    var view = (Control)frame.GetEditorViews(project.Handle, project.Sensor).Single();
                    Assert.Equal("Master", view.Controls.Find("_lbCommDtm", true).Single().Text);
                    frame.CloseView(frame.GetEditorViews(project.Handle, project.Sensor).Single());
                });
            }
        }

        [Fact]
        public void ScanForDevicesOnAnOnlineCommunicationDtmAddsTheDeviceThatAnswersOnItsBus()
        {
            using (var project = new DtmProject())
            {
                project.Connect("7", "PS1");
                Host.Fdt.SetDtmOnline(project.Handle, project.Master);
                project.Select(project.Master);

                Host.AnswerDialog("FdtScanOptionsForm", "_btOk");
                SystemInstances.Engine.CommandManager.ExecuteCommand(TypeGuidAttribute.FromObject(Host.Command("device", "scan")).Guid);

                Guid found = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, project.Master).SubObjectGuids.Single();
                Assert.NotEqual(project.Sensor, found);
                Assert.Equal(Host.Description("Test.Sensor").DeviceIdentification.Id, project.Device(found).DeviceIdentification.Id);
                Host.Fdt.SetDtmOffline(project.Handle, project.Master);
            }
        }

        static IEnumerable<Control> All(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
    }
}
