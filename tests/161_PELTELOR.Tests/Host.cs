using System;
using System.Collections;
using System.IO;
using System.Linq;
using Dtm.StandIn;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtIntegration;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace FdtIntegrationTests
{
    /// <summary>
    /// The program as the tests run it: the host with its system instances, the device repository (176) reading a fresh
    /// folder of this run, and the program's own FDT folder (beside the program) with its DTMs folder, where
    /// the setup files of the stand-in DTMs are installed. The catalogue of the installed DTMs is taken into the repository
    /// once, by the program's own catalogue manager.
    /// </summary>
    public static class Host
    {
        const string REPOSITORY_OPTION_KEY = "{A7749CBB-5959-468e-90E4-DA809585CDE3}";
        public static readonly Guid CatalogueManager = new Guid("{43FD7333-2690-46ef-BB9C-07D1F1CAEE83}");

        static readonly Lazy<string> s_folder = new Lazy<string>(Start);

        static string Start()
        {
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new System.Globalization.CultureInfo("en-US");
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
            string folder = Path.Combine(Path.GetTempPath(), "fdt161-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Devices"));
            // The program's own FDT folder (no customization names one): the FDT folder beside the program.
            if (Directory.Exists(DtmsFolder))
                Directory.Delete(DtmsFolder, true);
            Directory.CreateDirectory(DtmsFolder);
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => { try { Directory.Delete(folder, true); Directory.Delete(DtmsFolder, true); } catch (IOException) { } };
            FdtFolderCustomization.BulkDataDirectory = Path.Combine(folder, "BulkData");
            ComponentManager.Singleton.CreateSystemInstances(null);
            ((IEngine2)SystemInstances.Engine).SetMessageService(Messages);
            var entry = new ArrayList { "Test Repository", new Uri(Path.Combine(folder, "Devices")).ToString(), "True" };
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey(REPOSITORY_OPTION_KEY)["DeviceRepositories"] = new ArrayList { entry };
            InstallDtm("busmaster", Dtms.Communication("Test.BusMaster", "Test Bus Master", "BM"));
            InstallDtm("sensor", Dtms.Device("Test.Sensor", "Pressure Sensor", "PS1"));
            ComponentManager.Singleton.CreateInstance<IDtmCatalogManager>(CatalogueManager).InstallDtmsToDeviceRepository();
            return folder;
        }

        public static string Folder => s_folder.Value;

        static string DtmsFolder => Path.Combine(ComponentManager.Singleton.RootFolder, "FDT", "DTMs");

        /// <summary>The messages the program showed; prompts are answered with their default.</summary>
        public static readonly RecordingMessageService Messages = new RecordingMessageService();

        /// <summary>The program's FDT integration (its system instance).</summary>
        public static IFdtIntegration7 Fdt
        {
            get
            {
                string folder = Folder;
                return (IFdtIntegration7)ComponentManager.Singleton.GetSystemInstance<IFdtIntegration>();
            }
        }

        public static IDeviceRepository Repository
        {
            get
            {
                string folder = Folder;
                return ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
            }
        }

        /// <summary>Installs a DTM on the machine: writes its setup file into the FDT folder's DTMs folder.</summary>
        public static string InstallDtm(string name, string xml)
        {
            string path = Path.Combine(DtmsFolder, name + ".xml");
            File.WriteAllText(path, xml);
            return path;
        }

        /// <summary>The repository's description of the DTM's device type (made from the catalogue).</summary>
        public static IDeviceDescription Description(string progId)
        {
            return Repository.GetAllDevices().Cast<IDeviceDescription>()
                .Single(d => d.DeviceIdentification.Id.EndsWith("_" + progId) || d.DeviceIdentification.Id.Contains("_" + progId + "_"));
        }

        /// <summary>Sets a user option of the FDT integration (as its option page stores them).</summary>
        public static void SetOption(string name, object value)
        {
            string folder = Folder;
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(FdtOptionKey)[name] = value;
        }

        public const string FdtOptionKey = "{C1C52F1C-FD9D-40cd-8E62-D1512B6171C7}";

        /// <summary>When the program shows its dialog of the name, clicks the buttons in turn (the user's answer); disposing the timer given stops waiting.</summary>
        public static IDisposable AnswerDialog(string stFormName, params string[] buttonNames)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                System.Windows.Forms.Form dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(f => f.Visible && f.Name == stFormName);
                if (dialog == null)
                    return;
                timer.Stop();
                foreach (string stButtonName in buttonNames)
                    ((System.Windows.Forms.Button)dialog.Controls.Find(stButtonName, true).Single()).PerformClick();
            };
            timer.Start();
            return timer;
        }

        /// <summary>Runs the action with the program's main window (the stand-in host's frame, not shown), then without a window again.</summary>
        public static void WithMainWindow(Action<System.Windows.Forms.Form> action)
        {
            string folder = Folder;
            var frame = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Views.IFrame>(new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}"));
            SystemInstances.Engine.Frame = frame;
            try
            {
                action(frame.Form);
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                frame.Form.Dispose();
            }
        }

        /// <summary>The command that the batch words name.</summary>
        public static PELTELOR.ElreVia.Core.Commands.ICommand Command(params string[] words)
        {
            string folder = Folder;
            return SystemInstances.Engine.CommandManager.GetBatchCommand(words);
        }
    }

    /// <summary>
    /// A project of the test (the primary one): a bus master (a communication DTM) at the top and a pressure sensor (a device
    /// DTM) below it, both devices of the descriptions the catalogue made. Closed when disposed; the devices the test put on
    /// the stand-in bus are taken off.
    /// </summary>
    public sealed class DtmProject : IDisposable
    {
        readonly PELTELOR.ElreVia.StandIn.Project _project;
        readonly System.Collections.Generic.List<StandInDevice> _busDevices = new System.Collections.Generic.List<StandInDevice>();

        public DtmProject()
        {
            string folder = Host.Folder;
            _project = (PELTELOR.ElreVia.StandIn.Project)SystemInstances.Engine.Projects.CreateProject(Path.Combine(folder, Guid.NewGuid().ToString("N") + ".project"), true);
            Master = Add(Guid.Empty, "Test.BusMaster", "Master");
            Sensor = Add(Master, "Test.Sensor", "Sensor");
        }

        public int Handle => _project.Handle;
        public string FilePath => _project.Path;
        public Guid Master { get; }
        public Guid Sensor { get; }

        /// <summary>Adds a device of the DTM's description below the parent.</summary>
        public Guid Add(Guid parent, string progId, string name)
        {
            IDeviceIdentification id = Host.Description(progId).DeviceIdentification;
            IObject device = new DeviceObjectFactory().Create(new[] { id.Type.ToString(), id.Id, id.Version });
            return SystemInstances.ObjectMgr.AddObject(Handle, parent, Guid.NewGuid(), device, name, -1);
        }

        public IDeviceObject Device(Guid objectGuid) => (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(Handle, objectGuid).Object;

        /// <summary>Selects the object in the navigator.</summary>
        public void Select(Guid objectGuid)
        {
            _project.SelectedSVNodes = new ISVNode[] { (ISVNode)SystemInstances.ObjectMgr.GetProjectStructure(Handle).FindNode(objectGuid, true) };
        }

        /// <summary>Puts a device of the type on the stand-in bus at the address.</summary>
        public StandInDevice Connect(string address, string deviceTypeId)
        {
            StandInDevice device = StandInFieldbus.Connect(Dtms.TestBus, address, deviceTypeId);
            _busDevices.Add(device);
            return device;
        }

        public string State(Guid objectGuid) => Host.Fdt.GetDtmStateString(Handle, objectGuid);

        /// <summary>The DTM's parameter values by name, as the integration reads its parameter XML.</summary>
        public string Parameter(Guid objectGuid, string name)
        {
            var xml = new System.Xml.XmlDocument();
            xml.LoadXml(Host.Fdt.ExecuteStandardDtmCommand(Handle, objectGuid, StandardDtmCommands.DtmParametersReadXML, null));
            return xml.SelectNodes("//Parameter").Cast<System.Xml.XmlElement>().Single(p => p.GetAttribute("name") == name).GetAttribute("value");
        }

        public void Dispose()
        {
            foreach (StandInDevice device in _busDevices)
                StandInFieldbus.Disconnect(device);
            _project.SelectedSVNodes = new ISVNode[0];
            _project.Close();
        }
    }

    public class RecordingMessageService : IMessageService
    {
        public readonly System.Collections.Generic.List<string> Shown = new System.Collections.Generic.List<string>();
        public void Error(string stMessage) { Shown.Add("error: " + stMessage); }
        public void Warning(string stMessage) { Shown.Add("warning: " + stMessage); }
        public void Information(string stMessage) { Shown.Add("information: " + stMessage); }
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) { Shown.Add("prompt: " + stMessage); return defaultResult; }
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection) { Shown.Add("prompt: " + stMessage); selection = null; return defaultResult; }
    }

    /// <summary>The customization value of the test program: the folder of the DTMs' bulk data.</summary>
    [TypeGuid("{6C0F3E2A-7B41-4D2E-9A51-1F61A0C0D161}")]
    public class FdtFolderCustomization : IOEMCustomizationProvider
    {
        internal static string BulkDataDirectory;

        public bool HasValue(string stSection, string stKey) => GetValue(stSection, stKey) != null;

        public object GetValue(string stSection, string stKey)
        {
            if (stSection != "FDT")
                return null;
            if (stKey == "BulkDataDirectory")
                return BulkDataDirectory;
            return null;
        }
    }

    /// <summary>Setup files of small stand-in DTMs of the test bus.</summary>
    public static class Dtms
    {
        public static readonly Guid TestBus = new Guid("{3D0C5F1E-2A6B-4C7D-8E9F-0A1B2C3D4E5F}");

        public static string Communication(string progId, string name, string deviceTypeId) => $@"<DtmSetup progId=""{progId}"" name=""{name}"" version=""1.0.0.0"" vendor=""Zallanex Electric"">
  <DtmDeviceTypes>
    <DtmDeviceType name=""{name}"" category=""communication"" deviceTypeId=""{deviceTypeId}"">
      <RequiredProtocol id=""{TestBus}"" name=""Test Bus"" />
      <Function id=""1"" label=""Bus Parameters"" default=""true"" />
    </DtmDeviceType>
  </DtmDeviceTypes>
</DtmSetup>";

        /// <summary>A gateway DTM: a device of the test bus with a channel of it below.</summary>
        public static string Gateway(string progId, string name, string deviceTypeId) => $@"<DtmSetup progId=""{progId}"" name=""{name}"" version=""1.0.0.0"" vendor=""Zallanex Electric"">
  <DtmDeviceTypes>
    <DtmDeviceType name=""{name}"" category=""gateway"" deviceTypeId=""{deviceTypeId}"">
      <SupportedProtocol id=""{TestBus}"" name=""Test Bus"" />
      <RequiredProtocol id=""{TestBus}"" name=""Test Bus"" />
    </DtmDeviceType>
  </DtmDeviceTypes>
</DtmSetup>";

        /// <summary>A device DTM of the test bus (starting at bus address 5, with a range of 10 bar).</summary>
        public static string Device(string progId, string name, string deviceTypeId) => $@"<DtmSetup progId=""{progId}"" name=""{name}"" version=""1.0.0.0"" vendor=""Zallanex Electric"">
  <DtmDeviceTypes>
    <DtmDeviceType name=""{name}"" category=""device"" deviceTypeId=""{deviceTypeId}"" busAddress=""5"">
      <SupportedProtocol id=""{TestBus}"" name=""Test Bus"" />
      <Function id=""1"" label=""Parameters"" default=""true"" />
      <Function id=""2"" label=""Reset Counter"" ui=""false"" />
      <Function id=""3"" label=""Diagnosis"" application=""Diagnosis"" ui=""false"" />
      <Document id=""4"" label=""Manual"" path=""manual.pdf"" />
      <Parameter name=""Range"" value=""10"" />
      <Parameter name=""Unit"" value=""bar"" />
    </DtmDeviceType>
  </DtmDeviceTypes>
</DtmSetup>";
    }
}
