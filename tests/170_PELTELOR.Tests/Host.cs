using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.StandIn;
using Repository = PELTELOR.ElreVia.DeviceRepository.DeviceRepository;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace IEC61850Editor.Tests
{
    /// <summary>
    /// The program as the tests run it: the host with its system instances, the device repository reading a fresh folder
    /// into which the IEC 61850 server's stand-in description is installed, and a project with a controller, its
    /// application and the server device below it.
    /// </summary>
    public static class Host
    {
        public static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");
        public static readonly Guid DEVICE_EDITOR = new Guid("{02867743-ec58-47a2-ae84-4eeaa6617bb0}");
        public static readonly Guid EDITOR_FACTORY = new Guid("{25E62823-5A57-49DE-857E-1CF083CC69E2}");
        public static readonly Guid GENERATE = new Guid("{A77B75B1-BBE3-4961-80DB-C65BF2A3E716}");
        public static readonly Guid IMPORT = new Guid("{3FFE2772-683A-4C17-968C-B11266053300}");
        public static readonly Guid EXPORT = new Guid("{252EE6C2-4207-4042-B929-9201F564D701}");
        public static readonly Guid EXPORT_FROM_EXTERN = new Guid("{D879BB1A-E736-4E9F-AB7B-9049CCADD9D1}");
        public static readonly Guid OPTIONS = new Guid("{5829269A-C441-43B4-9002-85BDCB292536}");
        const string REPOSITORY_OPTION_KEY = "{A7749CBB-5959-468e-90E4-DA809585CDE3}";
        static readonly Guid FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");

        static readonly Lazy<string> s_folder = new Lazy<string>(Start);

        static string Start()
        {
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new System.Globalization.CultureInfo("en-US");
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Views.IFrame>(FRAME);
            string folder = Path.Combine(Path.GetTempPath(), "iec61850-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Delete(folder);
            var entry = new ArrayList { "Test Repository", new Uri(Path.Combine(folder, "repository")).ToString(), "True" };
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey(REPOSITORY_OPTION_KEY)["DeviceRepositories"] = new ArrayList { entry };
            var repository = (Repository)ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
            string description = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IEC61850Server.devdesc.xml");
            repository.ImportDevice(description, repository.Sources[0]);
            return folder;
        }

        static void Delete(string folder)
        {
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>A folder of this run for the tests' files.</summary>
        public static string Folder => s_folder.Value;

        public static IObjectManager ObjectMgr => SystemInstances.ObjectMgr;

        /// <summary>Starts the host once and gives it a fresh message service.</summary>
        public static Messages Messages()
        {
            string folder = Folder;
            var messages = new Messages();
            ((IEngine2)SystemInstances.Engine).SetMessageService(messages);
            return messages;
        }

        /// <summary>A new primary project with a controller, its application (the active one) and the IEC 61850 server below the controller.</summary>
        public static Server NewServer()
        {
            string folder = Folder;
            IProject project = SystemInstances.Engine.Projects.CreateProject(Path.Combine(folder, Guid.NewGuid().ToString("N") + ".project"), true);
            var server = new Server { Project = project.Handle };
            server.Plc = ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), CreateDevice("4096", "PLC"), "PLC", -1);
            server.App = ObjectMgr.AddObject(project.Handle, server.Plc, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "Application", -1);
            project.ActiveApplication = server.App;
            server.Device = ObjectMgr.AddObject(project.Handle, server.Plc, Guid.NewGuid(), CreateDevice("100", "160E 0001"), "IEC61850_Server", -1);
            return server;
        }

        static IObject CreateDevice(string stType, string stId)
        {
            var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY);
            return factory.Create(new[] { stType, stId, "1.0.0.0" });
        }

        /// <summary>Opens the device in the host's device editor (as the frame opens a device).</summary>
        public static DeviceEditorView OpenEditor(Server server)
        {
            return (DeviceEditorView)SystemInstances.Engine.Frame.OpenEditorView(ObjectMgr.GetMetaObjectStub(server.Project, server.Device), DEVICE_EDITOR, null);
        }

        public static void Close(DeviceEditorView view)
        {
            SystemInstances.Engine.Frame.CloseView(view);
        }

        /// <summary>A file of the test's folder with the text.</summary>
        public static string WriteFile(string stName, string stText)
        {
            string path = Path.Combine(Folder, Guid.NewGuid().ToString("N") + "-" + stName);
            File.WriteAllText(path, stText);
            return path;
        }

        /// <summary>The objects below the object, by name.</summary>
        public static Dictionary<string, IMetaObjectStub> Children(int nProject, Guid parent)
        {
            return ObjectMgr.GetMetaObjectStub(nProject, parent).SubObjectGuids.Select(g => ObjectMgr.GetMetaObjectStub(nProject, g)).ToDictionary(s => s.Name);
        }

        public static T Read<T>(int nProject, Guid guid) => (T)ObjectMgr.GetObjectToRead(nProject, guid).Object;

        public static PELTELOR.ElreVia.Core.Commands.ICommand Command(Guid guid) => SystemInstances.Engine.CommandManager.GetCommand(guid);

        /// <summary>An SCL file of one server (IED "Srv") with one logical device LD0 holding LLN0 and the logical nodes given as "class:inst".</summary>
        public static string Scl(string stIed, params string[] logicalNodes)
        {
            string lns = string.Concat(logicalNodes.Select(ln => $@"<LN lnClass=""{ln.Split(':')[0]}"" inst=""{ln.Split(':')[1]}"" lnType=""{ln.Split(':')[0]}_T"" />"));
            return $@"<?xml version=""1.0"" encoding=""utf-8""?>
<SCL xmlns=""http://www.iec.ch/61850/2003/SCL"">
  <Header id=""{stIed}"" />
  <IED name=""{stIed}"">
    <AccessPoint name=""AP1"">
      <Server>
        <LDevice inst=""LD0"">
          <LN0 lnClass=""LLN0"" inst="""" lnType=""LLN0_T"" />
          {lns}
        </LDevice>
      </Server>
    </AccessPoint>
  </IED>
  <DataTypeTemplates />
</SCL>";
        }
    }

    public class Server
    {
        public int Project;
        public Guid Plc;
        public Guid App;
        public Guid Device;

        public IDeviceObject DeviceObject => Host.Read<IDeviceObject>(Project, Device);

        /// <summary>The device's IEC 61850 server connector (module type 512).</summary>
        public IConnector Connector => DeviceObject.Connectors.Cast<IConnector>().Single(c => c.ModuleType == 512);

        /// <summary>The configuration the editor saved into the connector (its custom item); null when there is none.</summary>
        public string Configuration => ((IConnector2)Connector).CustomItems.Cast<ICustomItem>().FirstOrDefault(i => i.Name == "IEC61850ProjectDescription")?.Data;
    }

    public class Messages : IMessageService
    {
        public readonly List<string> All = new List<string>();
        public PromptResult Answer = PromptResult.Yes;
        public void Error(string stMessage) { All.Add("error: " + stMessage); }
        public void Warning(string stMessage) { All.Add("warning: " + stMessage); }
        public void Information(string stMessage) { All.Add("information: " + stMessage); }
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) { All.Add("prompt: " + stMessage); return Answer; }
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection) { selection = null; return Prompt(stMessage, choice, defaultResult); }
    }
}
