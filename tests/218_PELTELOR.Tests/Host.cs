using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Redundancy;
using PELTELOR.ElreVia.RedundancyObject;
using PELTELOR.ElreVia.StandIn;
using Xunit;

// The tests share one host (its system instances): they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Redundancy.Editor.Tests
{
    /// <summary>
    /// The program as the tests run it: the stand-in host started once from the test bin/ (218 and 219 beside it); per test a
    /// primary project with PLC1 (device, PLC logic, application, the redundancy object) and PLC2 (the device the redundancy
    /// object names), each with a controller the test sets up (without <c>bControllers</c>: the program's own online devices).
    /// </summary>
    internal sealed class Host : IDisposable
    {
        internal static readonly Guid GUID_REDUNDANCY_OBJECT = new Guid("{C3E8D5B1-7A24-4F0E-9B6C-2D41A8F7E359}");
        internal static readonly Guid GUID_REDUNDANCY_SETTINGS = new Guid("{5CD2E929-F4BB-4fa9-9BFC-EE91103AD3A0}");
        internal static readonly MessageRecorder Messages = new MessageRecorder();
        static bool s_bStarted;

        public Host(int nDeviceCategory = 4096, bool bControllers = true)
        {
            if (!s_bStarted)
            {
                ComponentManager.Singleton.CreateSystemInstances(null);
                ((IEngine2)SystemInstances.Engine).SetMessageService(Messages);
                s_bStarted = true;
            }
            Messages.Clear();
            IProject project = SystemInstances.Engine.Projects.CreateProject("218test_" + Guid.NewGuid().ToString("N") + ".project", true);
            Project = project.Handle;
            Plc1 = Add(Guid.Empty, new DeviceDouble(nDeviceCategory), "PLC1");
            Guid logic = Add(Plc1, new PELTELOR.ElreVia.StandIn.PlcLogicObject(), "Plc Logic");
            Application = Add(logic, new PELTELOR.ElreVia.StandIn.ApplicationObject(), "Application");
            Plc2 = Add(Guid.Empty, new DeviceDouble(nDeviceCategory), "PLC2");
            var redundancy = ComponentManager.Singleton.CreateInstance<IRedundancyObject>(GUID_REDUNDANCY_OBJECT);
            redundancy.DeviceObjectGuid = Plc2;
            redundancy.Settings = ComponentManager.Singleton.CreateInstance<IRedundancySettings>(GUID_REDUNDANCY_SETTINGS);
            RedundancyObject = Add(Application, redundancy, "Redundancy Configuration");
            project.ActiveApplication = Application;
            if (!bControllers)
                return;
            OnlineManager.AttachOnlineDevice(Plc1, Controller1);
            OnlineManager.AttachOnlineDevice(Plc2, Controller2);
        }

        internal static OnlineManager OnlineManager => (OnlineManager)SystemInstances.OnlineMgr;

        public int Project { get; }
        public Guid Plc1 { get; }
        public Guid Plc2 { get; }
        public Guid Application { get; }
        public Guid RedundancyObject { get; }
        public Controller Controller1 { get; } = new Controller();
        public Controller Controller2 { get; } = new Controller();

        /// <summary>The application logged in on PLC1 (the online manager knows it from then on).</summary>
        public void LogIn() => OnlineManager.AttachApplication(new PELTELOR.ElreVia.Core.Online.OnlineApplication(Application, Plc1, Controller1));

        public IRedundancyObject Redundancy => (IRedundancyObject)SystemInstances.ObjectMgr.GetObjectToRead(Project, RedundancyObject).Object;

        /// <summary>Selects the object in the project's tree, as the user does before choosing a command.</summary>
        public void Select(Guid objectGuid)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            project.SelectedSVNodes = new[] { (ISVNode)SystemInstances.ObjectMgr.GetProjectStructure(project.Handle).FindNode(objectGuid, true) };
        }

        Guid Add(Guid parent, IObject obj, string stName) => SystemInstances.ObjectMgr.AddObject(Project, parent, Guid.NewGuid(), obj, stName, -1);

        public void Dispose()
        {
            if (OnlineManager.GetApplication(Application) != null)
                OnlineManager.DetachApplication(Application);
            SystemInstances.Engine.Projects.GetProjectByHandle(Project)?.Close();
        }
    }

    /// <summary>A controller's device object (the controller itself is the test's <see cref="Controller"/>).</summary>
    class DeviceDouble : IDeviceObject6, IDeviceInfo
    {
        readonly int _nCategory;
        internal DeviceDouble(int nCategory) { _nCategory = nCategory; }
        public IMetaObject MetaObject { get; set; }
        public IDeviceIdentification DeviceIdentification => Identification;
        public IDeviceIdentification DeviceIdentificationNoSimulation => Identification;
        internal readonly Identification Identification = new Identification();
        public IDeviceInfo DeviceInfo => this;
        public IConnectorCollection Connectors => null;
        public IParameterSet DeviceParameterSet => null;
        public bool Disable { get; set; }
        public ICommunicationSettings CommunicationSettings => null;
        public IDriverInfo DriverInfo => null;
        public bool SimulationMode => false;
        public Guid Namespace => Guid.Empty;
        public IDeviceAttributesCollection Attributes => null;
        public ICustomItemList CustomItems => null;
        public string Name => "Controller";
        public string Description => string.Empty;
        public string Vendor => string.Empty;
        public string OrderNumber => string.Empty;
        public int[] Categories => new[] { _nCategory };
        public string[] Families => new string[0];
        public string Custom => string.Empty;
    }

    /// <summary>A controller's identification of its own (its target settings are the test's).</summary>
    class Identification : IDeviceIdentification
    {
        public int Type => 4096;
        public string Id { get; } = "0218 " + Guid.NewGuid().ToString("N").Substring(0, 8);
        public string Version => "1.0.0.0";
    }

    /// <summary>Records the messages shown (no message box); answers prompts with their default.</summary>
    internal class MessageRecorder : IMessageService3
    {
        readonly List<string> _messages = new List<string>();

        internal string[] All { get { lock (_messages) return _messages.ToArray(); } }

        internal void Clear() { lock (_messages) _messages.Clear(); }

        void Add(string stText) { lock (_messages) _messages.Add(stText); }

        public void Error(string stMessage) => Add("Error: " + stMessage);
        public void Warning(string stMessage) => Add("Warning: " + stMessage);
        public void Information(string stMessage) => Add("Information: " + stMessage);
        public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => Error(stMessage);
        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) => Warning(stMessage);
        public void Information(string stMessage, string stMessageKey, params object[] messageArguments) => Information(stMessage);

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            Add("Prompt: " + stMessage);
            return defaultResult;
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            selection = new bool[items == null ? 0 : items.Length];
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey) => Prompt(stMessage, choice, defaultResult);
        public void ResetStoredResult(string stStoredResultKey) { }
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, items, choice, defaultResult, out selection);
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);
    }
}
