using System;
using System.IO;
using System.Linq;
using System.Threading;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;
using StandInOnlineManager = PELTELOR.ElreVia.StandIn.OnlineManager;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.Tests
{
    /// <summary>The host started from the test bin/, a project with a controller made by the host's device object factory.</summary>
    public class CommunicationEditorTests
    {
        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");
        static readonly Guid STATUS_FIELD = new Guid("{20A2C813-0253-495E-8EFC-E9D0076F999D}");

        class Frame : IDeviceEditorFrame
        {
            readonly IDeviceObject _device;
            internal Frame(IDeviceObject device) { _device = device; }
            public IDeviceObject GetDeviceObject(bool bToModify) => _device;
            public event ParameterChangedEventHandler ParameterChanged { add { } remove { } }
        }

        static IProject s_project;
        static Guid s_plcGuid;

        static IDeviceObject Plc()
        {
            lock (typeof(CommunicationEditorTests))
            {
                if (s_project == null)
                {
                    ComponentManager.Singleton.CreateSystemInstances(null);
                    SystemInstances.Engine.Initialize();
                    string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(location);
                    s_project = SystemInstances.Engine.Projects.CreateProject(location, "Machine", ProjectAttributes.Primary);
                    IObject plc = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY).Create(new[] { "4096", "1001 0001", "1.0.0.0" });
                    s_plcGuid = SystemInstances.ObjectMgr.AddObject(s_project.Handle, Guid.Empty, Guid.NewGuid(), plc, "PLC", -1);
                }
                return (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(s_project.Handle, s_plcGuid).Object;
            }
        }

        [Fact]
        public void TheEditorOfAControllerShowsItsPagesInOrder()
        {
            IDeviceObject plc = Plc();
            var editor = new DeviceCommunicationEditor(plc, false, null, new Frame(plc));

            string[] pages = editor.Pages.Select(p => p.PageName).ToArray();

            // The stand-in controller has no communication settings of a scanned device: the classic page.
            Assert.Equal(new[] { "Communication Settings", "Applications", "Files", "Log", "PLC Settings", "PLC Shell", "Users and Groups", "Access Rights", "Symbol Rights" },
                pages.Take(9).ToArray());
            Assert.IsType<CommunicationPage>(editor.Pages[0]);
            // The licensed software metrics page of 104, found by its type guid, comes last.
            Assert.Equal(10, pages.Length);
        }

        [Fact]
        public void InTheSimplePageModeAControllerWithoutScannedSettingsShowsTheClassicPage()
        {
            IDeviceObject plc = Plc();
            // The user's choice of the simple communication page (the editor's own option).
            IOptionKey key = SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey("{5E6A2B14-7F0D-4C3B-9B54-3D1E2C6B8A01}");
            key["ComPageMode"] = (int)AvailableComPageModez.Simple;
            try
            {
                var editor = new DeviceCommunicationEditor(plc, false, null, new Frame(plc));

                Assert.IsType<CommunicationPage>(editor.Pages[0]);
                Assert.Equal("Communication Settings", editor.Pages[0].PageName);
            }
            finally
            {
                key.DeleteValue("ComPageMode");
            }
        }

        [Fact]
        public void TheLoggerOnlyEditorShowsTheLogAlone()
        {
            IDeviceObject plc = Plc();

            var loggerOnly = new DeviceCommunicationEditor(plc, true, null, new Frame(plc));

            Assert.Equal(new[] { "Log" }, loggerOnly.Pages.Select(p => p.PageName));
        }

        [Fact]
        public void AnActivePathIsWrittenOnlyIntoScannedSettings_AnUnknownGatewayOrAControllerWithoutThemChangesNothing()
        {
            IDeviceObject plc = Plc();
            var editor = new DeviceCommunicationEditor(plc, false, null, new Frame(plc));
            var page = (CommunicationPage)editor.Pages[0];
            var onlineMgr = (StandInOnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
            IGatewayDriver tcp = onlineMgr.GetGatewayDrivers()[0];
            IGateway gateway = onlineMgr.AddGateway("Local", tcp.DriverGuid, tcp.CreateParams());
            Exception exception;

            Assert.True(page.SetActivePath(Guid.NewGuid(), "Controller1", DeviceTrackingMode.default_value, out exception));
            Assert.Null(exception);
            Assert.Equal(string.Empty, page.ActivePathText);
            // The stand-in controller keeps no scanned communication settings: with a known gateway nothing is written either.
            Assert.True(page.SetActivePath(gateway.GatewayGuid, "Controller1", DeviceTrackingMode.default_value, out exception));
            Assert.Null(exception);
        }

        class User : IOnlineDevice6
        {
            public string LoggedOnUsername => "Operator";
            public bool IsConnected => true;
            public void Connect() { }
            public void Disconnect() { }
            public void SharedConnect(object token) { }
            public void SharedDisconnect(object token) { }
            public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) => throw new NotSupportedException();
            public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState) => throw new NotSupportedException();
            public IServiceReader EndExecuteService(IAsyncResult asyncResult) => throw new NotSupportedException();
            public IFileUpload CreateFileUpload(Stream localStream, string stRemoteFileName) => throw new NotSupportedException();
            public IFileDownload CreateFileDownload(Stream localStream, string stRemoteFileName) => throw new NotSupportedException();
            public IDirectoryFunctionService CreateDirFunctionService() => throw new NotSupportedException();
            public ILoggerServiceHandler CreateLoggerServiceHandler() => throw new NotSupportedException();
            public string[] ReadApplicationList() => new string[0];
            public void DeleteApplication(string stApplicationName) => throw new NotSupportedException();
        }

        class Application : IOnlineApplication
        {
            internal Application(Guid guid, IOnlineDevice device) { ApplicationGuid = guid; OnlineDevice = device; }
            public bool IsLoggedIn => true;
            public ApplicationState ApplicationState => ApplicationState.run;
            public Guid CodeId => Guid.Empty;
            public Guid DataId => Guid.Empty;
            public Guid ApplicationGuid { get; }
            public IOnlineDevice OnlineDevice { get; }
            public ICallStackEntry[] CallStack => new ICallStackEntry[0];
            public event AfterApplicationLoginEventHandler AfterApplicationLogin { add { } remove { } }
            public event AfterApplicationLogoutEventHandler AfterApplicationLogout { add { } remove { } }
            public OperatingState OperatingState => default(OperatingState);
            public void WriteVariables(IOnlineVarRef[] varRefs) { }
            public void ForceVariables(IOnlineVarRef[] varRefs) { }
            public void SingleCycle() { }
            public event ApplicationStateChangedEventHandler ApplicationStateChanged { add { } remove { } }
            public void Start() { }
            public void Stop() { }
            public void Logout() { }
            public void SetTemporaryBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU pou, PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint, string stInstancePath, string[] astTasks) { }
        }

        [Fact]
        public void TheStatusFieldShowsTheUserLoggedInToTheActiveApplication()
        {
            Plc();
            var field = ComponentManager.Singleton.CreateInstance<ITextStatusField>(STATUS_FIELD);
            Assert.False(field.Visible);
            Assert.Equal("Online user: (anonymous)", field.Text);
            Assert.Equal(string.Empty, ((OnlineUserStatusField)field).ToolTipText);

            Guid app = Guid.NewGuid();
            s_project.ActiveApplication = app;
            ((StandInOnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>()).AttachApplication(new Application(app, new User()));

            Assert.True(field.Visible);
            Assert.Equal("Online user: Operator", field.Text);
            ((StandInOnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>()).DetachApplication(app);
            Assert.False(field.Visible);
        }
    }
}
