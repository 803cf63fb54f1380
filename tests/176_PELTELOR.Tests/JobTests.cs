using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceRepository;
using PELTELOR.ElreVia.ProjectArchive;
using Xunit;

namespace DeviceRepositoryTests
{
    /// <summary>The converters, the commands and their dialogs, the option page, the filters and the archive category.</summary>
    public class JobTests
    {
        static readonly Guid AllConverterFactory = new Guid("{C633F245-876F-45E8-AAB4-3FBD994C08B8}");
        static readonly Guid RepositoryCommand = new Guid("{9790AD8B-5ECD-4840-8CCE-BE68AAF1D5E9}");
        static readonly Guid DownloadCommand = new Guid("{A3CB0388-DA1D-40D7-8455-DE494FB0E527}");
        static readonly Guid DownloadOptionPage = new Guid("{0E43BF81-E078-4C3C-8913-F0B20EAD4C0A}");
        static readonly Guid PlcFilter = new Guid("{03C2B5AE-3177-4457-8F3F-24B86BB94F8B}");
        static readonly Guid ArchiveCategory = new Guid("{0C63867F-2B92-4c54-9F06-A94C6A675069}");

        [Fact]
        public void TheImporterOfAllFormatsHandsANativeDescriptionOnAndRefusesAnUnknownFile()
        {
            Repository();
            var factory = ComponentManager.Singleton.CreateInstance<IDeviceDescriptionConverterFactory>(AllConverterFactory);
            IDeviceDescriptionConverter converter = factory.Create();
            string path = Host.WriteSource(Descriptions.Controller("PLC-CONV"), "plc.devdesc.xml");

            using (FileStream file = File.OpenRead(path))
                Assert.True(converter.Import(file, path));
            Assert.Equal(1, converter.DeviceDescriptionCount);
            var converted = new MemoryStream();
            using (FileStream file = File.OpenRead(path))
            {
                converter.Import(file, path);
                converter.GetDeviceDescription(0, converted);
            }
            converted.Position = 0;
            IDeviceIdentification id = Repository().ImportDevice(converted, Repository().Sources[0], Path.GetDirectoryName(path));
            Assert.Equal("PLC-CONV", Repository().GetDevice(id).DeviceIdentification.Id);

            IDeviceDescriptionConverter unknown = factory.Create();
            Assert.False(unknown.Import(new MemoryStream(new byte[] { 1, 2, 3 }), "device.txt"));
            Assert.Equal(0, unknown.DeviceDescriptionCount);
            Assert.Equal(DeviceDescriptionMessageSeverity.Error, ((IDeviceDescriptionConverterMessages)unknown).Messages.Single().Severity);
        }

        [Fact]
        public void TheRepositoryCommandNeedsTheMainWindowAndItsDialogListsTheDevicesByCategory()
        {
            Host.Install(Descriptions.Controller("PLC-DIALOG", "1.0.0.0", "Dialog PLC"));
            ICommand command = SystemInstances.Engine.CommandManager.GetBatchCommand("installation", "devicerepository");
            Assert.Equal(RepositoryCommand, TypeGuidAttribute.FromObject(command).Guid);
            Assert.Equal("Open Device Repository", command.Name);
            Assert.Throws<BatchInteractiveException>(() => command.ExecuteBatch(new string[0]));

            using (var dialog = new DeviceRepositoryDialog())
            {
                dialog.Show();
                Application.DoEvents();
                var view = (TreeTableView)dialog.Controls.Find("_treeTableView", true).Single();
                ITreeTableNode category = Children(view.Model.Sentinel).Single(n => Text(n) == "Programmable Device");
                Assert.Contains(Children(category), n => Text(n) == "Dialog PLC");
                dialog.Close();
            }
        }

        [Fact]
        public void TheRepositoryDialogShowsTheDeviceItInstalledAndTheResultInItsLists()
        {
            Repository();
            string path = Path.Combine(Path.GetTempPath(), "shown176-" + Guid.NewGuid().ToString("N") + ".devdesc.xml");
            File.WriteAllText(path, Descriptions.Controller("PLC-SHOWN", "1.0.0.0", "Shown PLC"));
            using (var dialog = new DeviceRepositoryDialog())
            using (var timer = new Timer { Interval = 100 })
            {
                dialog.Show();
                Application.DoEvents();
                timer.Tick += (sender, e) =>
                {
                    // Mono's file dialog: the file name typed into its name box, then Open.
                    Form files = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Modal && f.GetType().FullName.EndsWith("DialogForm"));
                    if (files == null)
                        return;
                    timer.Stop();
                    All(files).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && !c.Text.Contains("(*")).Text = path;
                    All(files).OfType<Button>().First(b => b.Text.Replace("&", string.Empty) == "Open").PerformClick();
                };
                timer.Start();
                ((Button)dialog.Controls.Find("_installButton", true).Single()).PerformClick();
                File.Delete(path);

                Assert.Equal(path, Shown("_treetableFiles").First());
                Assert.Contains(Shown("_treetableFiles"), line => line.Contains("Shown PLC"));
                var locations = (ComboBox)dialog.Controls.Find("_locationComboBox", true).Single();
                Assert.Contains("Shown PLC", Shown("_treeTableView"));
                locations.SelectedIndex = locations.Items.Count - 1;
                Assert.Equal("--all--", locations.Text);
                Assert.Contains("Shown PLC", Shown("_treeTableView"));
                dialog.Close();

                // The lines the user sees: the items of the list in the view.
                IEnumerable<string> Shown(string view) =>
                    dialog.Controls.Find(view, true).Single().Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(i => i.Text);
            }
        }

        [Fact]
        public void AClickOnAnInstalledDeviceLetsItBeUninstalledAndItsDetailsShown()
        {
            IDeviceIdentification id = Host.Install(Descriptions.Controller("PLC-CLICK", "1.0.0.0", "Click PLC"));
            using (var dialog = new DeviceRepositoryDialog())
            using (var timer = new Timer { Interval = 100 })
            {
                dialog.Show();
                Application.DoEvents();
                var view = (TreeTableView)dialog.Controls.Find("_treeTableView", true).Single();
                ListView list = view.Controls.OfType<ListView>().Single();
                Button uninstall = Button("_uninstallButton"), details = Button("_detailsButton");
                ListViewItem row = list.Items.Cast<ListViewItem>().Single(i => i.Text == "Click PLC");
                Click(list, row);
                Assert.True(uninstall.Enabled && details.Enabled);
                Key(list, Keys.Up);
                Assert.Equal(list.Items[row.Index - 1].Text, Selected());
                Key(list, Keys.Down);
                Assert.Equal("Click PLC", Selected());

                string shown = null;
                timer.Tick += (sender, e) =>
                {
                    // The details dialog: its text read, then closed; the prompt of Uninstall: answered Yes.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                    {
                        if (form is DeviceRepositoryDetailsDialog)
                            shown = form.Controls.Find("_richTextBox", true).Single().Text;
                        Button yes = All(form).OfType<Button>().FirstOrDefault(b => b.Text == "Yes");
                        if (yes != null)
                            yes.PerformClick();
                        else
                            form.Close();
                    }
                };
                timer.Start();
                details.PerformClick();
                Assert.Contains("Click PLC of the tests", shown);

                uninstall.PerformClick();
                Assert.DoesNotContain(list.Items.Cast<ListViewItem>(), i => i.Text == "Click PLC");
                Assert.Null(Repository().GetDevice(id));
                dialog.Close();

                Button Button(string name) => (Button)dialog.Controls.Find(name, true).Single();
                string Selected() => Text(view.GetModelNode(view.SelectedNodes.Cast<TreeTableViewNode>().Single()));
            }
        }

        /// <summary>A click of the left mouse button on the item (Mono's list view takes the mouse in its item control).</summary>
        static void Click(ListView list, ListViewItem item)
        {
            var items = (Control)typeof(ListView).GetField("item_control", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list);
            Point point = items.PointToClient(list.PointToScreen(new Point(item.Bounds.X + 2, item.Bounds.Y + 2)));
            foreach (int message in new[] { 0x201, 0x202 })
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(items,
                    new object[] { Message.Create(items.Handle, message, (IntPtr)(message == 0x201 ? 1 : 0), (IntPtr)((point.Y << 16) | point.X)) });
            Application.DoEvents();
        }

        /// <summary>A key pressed in the list.</summary>
        static void Key(ListView list, Keys key)
        {
            Message message = Message.Create(list.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
            list.PreProcessMessage(ref message);
            Application.DoEvents();
        }

        static IEnumerable<Control> All(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        [Fact]
        public void WithTheRepositoryDialogSwitchedOffTheCommandOnlyInstalls()
        {
            TestFeatureSettings.RepositoryDialog = false;
            try
            {
                Repository();
                var command = ComponentManager.Singleton.CreateInstance<ICommand>(RepositoryCommand);
                Assert.Equal("Install to device repository", command.Name);
            }
            finally
            {
                TestFeatureSettings.RepositoryDialog = true;
            }
        }

        [Fact]
        public void TheDownloadOptionPageAddsTheServerEnteredInItsEmptyLastRow()
        {
            Repository();
            Servers("https://devicestore.example/DeviceDownloads/");
            var page = ComponentManager.Singleton.CreateInstance<IOptionEditor2>(DownloadOptionPage);
            Assert.True(page.IsVisible());
            Control control = page.CreateControl();
            var urls = (TreeTableView)control.Controls.Find("_urlsView", true).Single();
            Assert.Equal(new[] { "https://devicestore.example/DeviceDownloads/", "" }, Children(urls.Model.Sentinel).Select(Text).ToArray());

            Children(urls.Model.Sentinel).Last().SetValue(0, "https://localhost:9/devices");
            string message = null;
            Control failed = null;
            Assert.True(page.Save(control, ref message, ref failed));

            var servers = (ArrayList)SystemInstances.OptionStorage.GetRootKey(OptionRoot.CurrentUser).CreateSubKey(OptionKey)["DeviceDownloadServers"];
            Assert.Equal(new object[] { "https://devicestore.example/DeviceDownloads/", "https://localhost:9/devices" }, servers.ToArray());
            Assert.Equal(3, Children(urls.Model.Sentinel).Count());
        }

        [Fact]
        public void AMissingDescriptionIsLookedUpOnTheConfiguredServersAndAServerWithoutHttpsIsRefused()
        {
            Repository();
            Servers("https://localhost:9/devices/", "http://localhost:9/devices");
            var id = Repository().CreateDeviceIdentification(100, "IO MISSING", "3.0.0.0");
            var item = new DeviceDownloadItem(id, new Info("Missing IO"));
            Assert.Equal(new[] { "https://localhost:9/devices/100/IO%20MISSING/3.0.0.0", "http://localhost:9/devices/100/IO%20MISSING/3.0.0.0" },
                item.DownloadInfo.Select(i => i.DownloadUrl.AbsoluteUri).ToArray());

            Servers("http://localhost:9/devices");
            DevicesDownloadManager.Instance().Download(Repository().Sources[0], new[] { item }, new Progress());

            Assert.Equal(DevicesDownloadState.DownloadError, item.DownloadState);
            Assert.Null(Repository().GetDevice(id));
            var download = ComponentManager.Singleton.CreateInstance<ICommand>(DownloadCommand);
            Assert.Throws<BatchTooFewArgumentsException>(() => download.ExecuteBatch(new[] { "1" }));
        }

        [Fact]
        public void ThePlcFilterTakesControllersAndDevicesWithAStandardCommunicationLink()
        {
            IDeviceIdentification plc = Host.Install(Descriptions.Controller("PLC-FILTER"));
            IDeviceIdentification io = Host.Install(Descriptions.IoDevice("IO-FILTER"));
            IDeviceIdentification gateway = Host.Install(Descriptions.Device(200, "GW-FILTER", "1.0.0.0", "Gateway", 9999,
                @"<Functional><Attribute name=""StdCommunicationLink"">true</Attribute></Functional>"));
            var filter = ComponentManager.Singleton.CreateInstance<IDeviceCatalogueFilter>(PlcFilter);

            Assert.True(filter.Match(Repository().GetDevice(plc)));
            Assert.False(filter.Match(Repository().GetDevice(io)));
            Assert.True(filter.Match(Repository().GetDevice(gateway)));
            IDeviceCategory programmable = Repository().GetDeviceCategory(1);
            Assert.Equal("Programmable Device", programmable.Name);
        }

        [Fact]
        public void TheArchiveCategoryPacksTheDescriptionsOfTheProjectsDevices()
        {
            IDeviceIdentification id = Host.Install(Descriptions.Controller("PLC-ARCHIVE", "1.2.0.0", "Archived PLC"));
            int project = SystemInstances.Engine.Projects.CreateProject("archive" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            SystemInstances.ObjectMgr.AddObject(project, Guid.Empty, Guid.NewGuid(), new Device(id, "Archived PLC"), "PLC", -1);
            var category = ComponentManager.Singleton.CreateInstance<IProjectArchiveCategory>(ArchiveCategory);

            string item = category.GetArchiveItemIds(project).Single();
            var zip = new MemoryStream();
            category.SaveArchiveItem(project, item, zip);

            using (var file = new ZipFile(new MemoryStream(zip.ToArray())))
            {
                Assert.Equal(new[] { "device.xml", "plc.ico" }, file.Cast<ZipEntry>().Select(e => e.Name).OrderBy(n => n).ToArray());
                using (var reader = new StreamReader(file.GetInputStream(file.GetEntry("device.xml"))))
                    Assert.Contains("PLC-ARCHIVE", reader.ReadToEnd());
            }
        }

        static PELTELOR.ElreVia.DeviceRepository.DeviceRepository Repository() => Host.Repository;

        const string OptionKey = "{A7749CBB-5959-468e-90E4-DA809585CDE3}";

        /// <summary>Sets the download servers of the option page (in the user's options, where the page keeps them).</summary>
        static void Servers(params string[] urls)
        {
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.CurrentUser).CreateSubKey(OptionKey)["DeviceDownloadServers"] = new ArrayList(urls);
        }

        static IEnumerable<ITreeTableNode> Children(ITreeTableNode node) => Enumerable.Range(0, node.ChildCount).Select(node.GetChild);

        static string Text(ITreeTableNode node) => Convert.ToString(node.GetValue(0));

        class Info : IDeviceInfo
        {
            public Info(string name) { Name = name; }
            public string Name { get; }
            public string Description => string.Empty;
            public string Vendor => "Test Vendor";
            public string OrderNumber => string.Empty;
            public int[] Categories => new int[0];
            public string[] Families => new string[0];
            public string Custom => string.Empty;
        }

        class Progress : IProgressCallback
        {
            public bool Abortable { get; set; }
            public bool Aborting => false;
            public void NextTask(string stTask, int nItemsTotal, string stItemsUnit) { }
            public void TaskProgress(string stItem) { }
            public void TaskProgress(string stItem, int nItemsCompletedIncrement) { }
            public void Finish() { }
        }

        /// <summary>A device of the project, as the device object plug-in gives it.</summary>
        class Device : IDeviceObject6
        {
            public Device(IDeviceIdentification id, string name) { DeviceIdentification = id; DeviceInfo = new Info(name); }
            public IMetaObject MetaObject { get; set; }
            public IDeviceIdentification DeviceIdentification { get; }
            public IDeviceIdentification DeviceIdentificationNoSimulation => DeviceIdentification;
            public IDeviceInfo DeviceInfo { get; }
            public IConnectorCollection Connectors => null;
            public IParameterSet DeviceParameterSet => null;
            public bool Disable { get; set; }
            public ICommunicationSettings CommunicationSettings => null;
            public IDriverInfo DriverInfo => null;
            public bool SimulationMode => false;
            public Guid Namespace => new Guid("{1ee21fdd-5562-44a0-a3ce-665d74916d50}");
            public IDeviceAttributesCollection Attributes => null;
            public ICustomItemList CustomItems => null;
        }
    }

    /// <summary>The feature settings of the program as the tests set them (the repository dialog is on unless a test turns it off).</summary>
    [TypeGuid("{5C2E8A41-7B19-4F63-9D0E-176000000101}")]
    [SystemInterface("PELTELOR.ElreVia.Core.Options.IFeatureSettingsManager")]
    public class TestFeatureSettings : IFeatureSettingsManager
    {
        public static bool RepositoryDialog = true;

        public bool GetFeatureSettingValue(string stGroupId, string stSettingId, bool bDefault) =>
            stGroupId == "device-management" && stSettingId == "enable-repository-dialog" ? RepositoryDialog : bDefault;
    }
}
