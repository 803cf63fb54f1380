using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Redundancy;
using PELTELOR.ElreVia.RedundancyObject;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace Redundancy.Editor.Tests
{
    /// <summary>One test per job of 218, through its classes as the program joins them (commands by guid, system instances).</summary>
    public class JobTests
    {
        internal static readonly Guid READ_SETTINGS = new Guid("{60075872-EAAF-4A8A-81EA-FD6B07C92F3D}");
        internal static readonly Guid SWITCH_ACTIVE_TO_PASSIVE = new Guid("{F650DC12-DF2F-407A-BCA5-52C2AC549C40}");
        internal static readonly Guid REDUNDANCY_DOWNLOAD = new Guid("{9DFAF4B7-579A-4AE1-8C98-2965FD911FC9}");
        internal static readonly Guid CREATE_CERTIFICATES = new Guid("{2D6BF955-9317-49C5-A906-4F3B1521239A}");

        static ICommand Command(Guid guid) => SystemInstances.Engine.CommandManager.GetCommand(guid);

        [Fact]
        public void Editor_OpenedOnANewRedundancyObject_ShowsItsPagesAsTabs_AndTheObjectsSettingsInTheSettingsTab()
        {
            using (var host = new Host(bControllers: false))
            {
                IObjectFactory factory = SystemInstances.ObjectMgr.ObjectFactoryManager.Factories.Single(f => typeof(IRedundancyObject).IsAssignableFrom(f.ObjectType));
                var redundancy = (IRedundancyObject)factory.Create();
                redundancy.Settings.RedundancyTaskName = "RedTask";
                redundancy.Settings.StandbyWaitTime = 250;
                Guid guid = SystemInstances.ObjectMgr.AddObject(host.Project, host.Application, Guid.NewGuid(), redundancy, "Redundancy", -1);
                factory.ObjectCreated(host.Project, guid);
                IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(host.Project, guid);
                IFrame frame = SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}"));

                // the object's default editor, given the object by the frame, shown in the main window
                var editor = (RedundancyEditor)frame.OpenEditorView(stub, Guid.Empty, null);
                frame.Form.Show();
                try
                {
                    TabControl tabs = editor.Controls.Cast<Control>().SelectMany(c => c is TabControl ? new[] { c } : c.Controls.Cast<Control>()).OfType<TabControl>().Single();
                    Assert.Equal(new[] { "Redundancy state", "Redundancy settings", "Register areas" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                    tabs.SelectedIndex = 1;
                    Application.DoEvents();
                    Control[] fields = new[] { "_redTaskTextBox", "_standbyWaitTimeNumericUpDown", "_syncWaitTime" }.Select(n => tabs.SelectedTab.Controls.Find(n, true).Single()).ToArray();
                    Assert.Equal(new[] { "RedTask", "250", "0" }, fields.Select(f => f.Text));
                    // each field has a place of its own, inside the editor's settings tab
                    System.Drawing.Rectangle[] places = fields.Select(f => tabs.SelectedTab.RectangleToClient(f.RectangleToScreen(f.ClientRectangle))).ToArray();
                    Assert.All(places, p => Assert.True(tabs.SelectedTab.ClientRectangle.Contains(p), p + " lies outside the tab " + tabs.SelectedTab.ClientRectangle));
                    Assert.False(places[0].IntersectsWith(places[1]) || places[1].IntersectsWith(places[2]) || places[0].IntersectsWith(places[2]));

                    // the device of the second controller that the redundancy object made is hidden: not in the window's devices navigator
                    Assert.Contains(SystemInstances.ObjectMgr.GetAllObjects(host.Project), g => SystemInstances.ObjectMgr.GetMetaObjectStub(host.Project, g).Name == "RedundancyDevice_" + guid);
                    var navigator = (Control)frame.GetViews().OfType<PELTELOR.ElreVia.NavigatorControl.INavigatorControl>().Single(n => n.StructuredViewGuid == new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"));
                    string[] rows = navigator.Controls[0].Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                    Assert.Contains("Redundancy", rows);
                    Assert.DoesNotContain(rows, r => r.StartsWith("RedundancyDevice_"));
                }
                finally
                {
                    frame.Form.Hide();
                    SystemInstances.Engine.Frame = null;
                }
            }
        }

        /// <summary>The editor follows the device editor's tab option: set, it shows horizontal tabs; deleted, vertical ones again.</summary>
        [Fact]
        public void Editor_FollowsTheTabOptionWhenItIsSetAndWhenItIsDeleted()
        {
            using (var host = new Host())
            using (var editor = new RedundancyEditor())
            {
                editor.SetObject(host.Project, host.RedundancyObject);
                editor.CreateControl();
                var key = SystemInstances.OptionStorage.GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.User).CreateSubKey("{5F370A46-A40D-41dd-9B9E-8094E2158F4C}");

                key["UseHorizontalTabPages"] = true;
                Assert.Single(editor.Controls.OfType<System.Windows.Forms.TabControl>());
                key.DeleteValue("UseHorizontalTabPages");
                Assert.Empty(editor.Controls.OfType<System.Windows.Forms.TabControl>());
            }
        }

        [Fact]
        public void ReadSettingsCommand_TakesTheSettingsBothControllersReport()
        {
            using (var host = new Host())
            {
                Func<TaggedServiceWriter, TaggedServiceWriter> answer = request => request.Service == 2
                    ? Controller.Reply((17, w => { w.Write("192.0.2.1", System.Text.Encoding.ASCII); w.AlignWithFillByte(0); }),
                                       (18, w => { w.Write("192.0.2.2", System.Text.Encoding.ASCII); w.AlignWithFillByte(0); }),
                                       (42, w => w.Write((byte)1)))
                    : Controller.Reply((42, w => w.Write((byte)1)));
                host.Controller1.Answer = answer;
                host.Controller2.Answer = answer;

                Command(READ_SETTINGS).ExecuteBatch(new[] { host.RedundancyObject.ToString() });

                Assert.Contains(host.Controller1.Requests, r => r.ServiceGroup == 0x0120 && r.Service == 2);
                Assert.Equal("192.0.2.1", host.Redundancy.Settings.IpAddressPlc1FirstLink);
                Assert.Equal("192.0.2.2", host.Redundancy.Settings.IpAddressPlc2FirstLink);
            }
        }

        [Fact]
        public void SwitchActiveToStandby_SendsTheSwitchoverServiceWithTheSession()
        {
            using (var host = new Host())
            {
                host.Controller1.Answer = request => Controller.Reply((42, w => w.Write((byte)1)));

                SystemInstances.Engine.CommandManager.GetBatchCommand("redundancy", "switchactivetopassive").ExecuteBatch(new[] { host.Plc1.ToString() });

                TaggedServiceWriter request1 = Assert.Single(host.Controller1.Requests);
                Assert.Equal(0x0120, request1.ServiceGroup);
                Assert.Equal(5, request1.Service);
                Assert.Empty(Host.Messages.All);
                Assert.False(host.Controller1.IsConnected);
            }
        }

        [Fact]
        public void RedundancyDownload_RunsTheHostLoginCommand()
        {
            using (var host = new Host())
            {
                LoginCommandDouble.Runs = 0;
                host.LogIn();
                host.Select(host.RedundancyObject);
                ICommand command = Command(REDUNDANCY_DOWNLOAD);

                command.ExecuteBatch(command.CreateBatchArguments());

                Assert.Equal(1, LoginCommandDouble.Runs);
            }
        }

        [Fact]
        public void CreateCertificates_SecondControllerUnreachable_CreatesNoCertificateAndDisconnects()
        {
            using (var host = new Host())
            {
                host.Controller2.Reachable = false;
                var certificates = new PELTELOR.ElreVia.Redundancy.VisuRedundancy.CreateCertificates();

                bool bCreated = certificates.CreateNewSelfSignedCert(2048, 365, null, out string stError, false);

                Assert.False(bCreated);
                Assert.Equal("Could not connect to PLC 2." + Environment.NewLine + "The controller does not answer.", stError);
                Assert.False(host.Controller1.IsConnected);
            }
        }

        [Fact]
        public void Checker_ReportsAMissingRedundancyTaskWhenTheApplicationIsBuilt()
        {
            using (var host = new Host())
            {
                Build.TargetSetting(host, "memory-layout\\memory-size", "1024");
                host.Redundancy.Settings.RedundancyTaskName = "RedundancyTask";

                var message = Assert.Single(Build.CheckMessages(host));

                Assert.Equal("The redundancy task RedundancyTask does not exist.", message.Text);
                Assert.Equal(PELTELOR.ElreVia.Core.Messages.Severity.Error, message.Severity);
                Assert.Equal(host.RedundancyObject, message.ObjectGuid);
            }
        }

        [Fact]
        public void ServiceHandler_ReadsTheStateTheControllerReports()
        {
            using (var host = new Host())
            {
                host.Controller1.Answer = request => Controller.Reply((44, w => w.Write((ushort)RedundancyState.Active)));
                host.Controller1.Connect();
                var handler = new RedundancyServiceHandler(host.Controller1);

                RedundancyState state = handler.EndReadRedundancyState(handler.BeginReadRedundancyState(null, null));

                Assert.Equal(RedundancyState.Active, state);
                Assert.Equal(4, host.Controller1.Requests[0].Service);
            }
        }

        [Fact]
        public void EventListener_SeamlessDownloadOnANonHmiDevice_IsRefusedBeforeLogin()
        {
            using (var host = new Host())
            {
                var settings = (IRedundancySettings6)host.Redundancy.Settings;
                settings.CreateVisuSettings(host.Redundancy).UseSeamlessDwn = true;
                host.LogIn();
                Assert.NotNull(ComponentManager.Singleton.GetSystemInstance("PELTELOR.ElreVia.RedundancyEditor.EventListener"));

                var scout = (OnlineScout)ComponentManager.Singleton.CreateInstance<ScoutUser>(ScoutUser.TYPE_GUID).Scout.Value;

                Assert.Throws<CancelledByUserException>(() => scout.OnOperationDetected(host.Application, OnlineEventCause.BeforeLogin, false));
                Assert.Equal(new[] { "Error: A seamless download is only possible on an HMI device." }, Host.Messages.All);
                Assert.Empty(host.Controller1.Requests);
            }
        }

        [Fact]
        public void AddObject_RedundancyConfigurationBelowTheApplication_OpensInTheEditor_AndReadSettingsReportsTheRefusal()
        {
            using (var host = new Host(bControllers: false))
            {
                IObjectFactory factory = SystemInstances.ObjectMgr.ObjectFactoryManager.Factories.Single(f => typeof(IRedundancyObject).IsAssignableFrom(f.ObjectType));
                Assert.IsType<RedundancyObjectWizard>(factory.WizardPage);
                Guid guid = SystemInstances.ObjectMgr.AddObject(host.Project, host.Application, Guid.NewGuid(), factory.Create(), "Redundancy", -1);
                factory.ObjectCreated(host.Project, guid);
                IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(host.Project, guid);
                IFrame frame = SystemInstances.Engine.Frame ?? ComponentManager.Singleton.CreateInstance<IFrame>(new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}"));

                var editorFactory = (IEditorViewFactory)ComponentManager.Singleton.CreateInstance(frame.ViewFactoryManager.GetDefaultEditorViewFactory(stub.ObjectType, stub.EmbeddedObjectTypes));
                Host.Messages.Clear();
                Command(READ_SETTINGS).ExecuteBatch(new[] { guid.ToString() });

                Assert.IsType<RedundancyEditor>(editorFactory.Create());
                Assert.Contains($"Error: Reading the settings from PLC 1 failed: No controller is reachable for device {host.Plc1:B}.", Host.Messages.All);
            }
        }

        /// <summary>
        /// A change of a device whose application holds a redundancy configuration (added as Add Object adds it): 219's
        /// helper puts the configuration's language model anew, and no handler of the change fails.
        /// </summary>
        [Fact]
        public void DeviceChanged_WithARedundancyConfigurationBelowItsApplication_PutsTheConfigurationsLanguageModel()
        {
            using (var host = new Host(bControllers: false))
            {
                IObjectFactory factory = SystemInstances.ObjectMgr.ObjectFactoryManager.Factories.Single(f => typeof(IRedundancyObject).IsAssignableFrom(f.ObjectType));
                Guid guid = SystemInstances.ObjectMgr.AddObject(host.Project, host.Application, Guid.NewGuid(), factory.Create(), "Redundancy", -1);
                factory.ObjectCreated(host.Project, guid);
                SystemInstances.MessageStorage.ClearMessages(new HostMessageCategory());

                SystemInstances.ObjectMgr.SetObject(SystemInstances.ObjectMgr.GetObjectToModify(host.Project, host.Plc1), true);

                Assert.Empty(SystemInstances.MessageStorage.GetMessages(new HostMessageCategory()).Select(m => m.Text));
                string model = ((LanguageModelManager)SystemInstances.LanguageModelMgr).LanguageModels.Single(m => m.Contains(guid.ToString()));
                Assert.Equal(host.Application.ToString(), System.Xml.Linq.XElement.Parse(model).Attribute("application-id").Value);
            }
        }

        /// <summary>
        /// A redundancy configuration added as Add Object adds it and opened (its editor adds its hidden device), then
        /// deleted as the delete command deletes it: 219's helper (started with the factory) removes its hidden device.
        /// </summary>
        [Fact]
        public void AddObject_RedundancyConfigurationDeleted_ItsHiddenDeviceGoesWithIt()
        {
            using (var host = new Host(bControllers: false))
            {
                IObjectFactory factory = SystemInstances.ObjectMgr.ObjectFactoryManager.Factories.Single(f => typeof(IRedundancyObject).IsAssignableFrom(f.ObjectType));
                Guid guid = SystemInstances.ObjectMgr.AddObject(host.Project, host.Application, Guid.NewGuid(), factory.Create(), "Redundancy", -1);
                factory.ObjectCreated(host.Project, guid);
                IFrame frame = SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}"));
                try
                {
                    frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(host.Project, guid), Guid.Empty, null);
                    Guid device = ((IRedundancyObject)SystemInstances.ObjectMgr.GetObjectToRead(host.Project, guid).Object).DeviceObjectGuid;
                    Assert.Equal("RedundancyDevice_" + guid, SystemInstances.ObjectMgr.GetMetaObjectStub(host.Project, device).Name);

                    SystemInstances.ObjectMgr.RemoveObject(host.Project, guid);

                    Assert.False(SystemInstances.ObjectMgr.ExistsObject(host.Project, device));
                }
                finally
                {
                    SystemInstances.Engine.Frame = null;
                }
            }
        }
    }

    /// <summary>The build of the application, as the language model runs it (the checker follows its BeforeCompile).</summary>
    static class Build
    {
        internal static PELTELOR.ElreVia.Core.Messages.IMessage[] CheckMessages(Host host)
        {
            ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager>().Compile(host.Application);
            return ((DeviceManager)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.DeviceObject.IDeviceManager>()).GetMessages(host.Application, host.Plc1, host.RedundancyObject);
        }

        /// <summary>The controller's target settings (memory layout) as its description gives them.</summary>
        internal static void TargetSetting(Host host, string stPath, string stValue)
        {
            var device = (DeviceDouble)SystemInstances.ObjectMgr.GetObjectToRead(host.Project, host.Plc1).Object;
            var manager = (TargetSettingsManager)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager>();
            manager.GetOrAddTargetSettings(device.Identification).SetValue(stPath, stValue);
        }
    }

    /// <summary>A plug-in that uses the online scout as 218 does (the one shared instance).</summary>
    [TypeGuid(TYPE_GUID_TEXT)]
    public class ScoutUser
    {
        const string TYPE_GUID_TEXT = "{5B0C7E2A-9D41-4F36-8A1B-3E6F2C9D7A48}";
        internal static readonly Guid TYPE_GUID = new Guid(TYPE_GUID_TEXT);

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.OnlineCommands.IOnlineScout> Scout { get; private set; }
    }

    /// <summary>The host's online login command (its guid), which the redundancy download runs; counts its runs.</summary>
    [TypeGuid("{C7A2DCEA-D175-45b1-A85B-4D589BCDBCBE}")]
    public class LoginCommandDouble : ICommand
    {
        internal static int Runs;
        public Guid Category => Guid.Empty;
        public string Name => "Login";
        public string Description => "Login";
        public string ToolTipText => "Login";
        public System.Drawing.Icon SmallIcon => null;
        public System.Drawing.Icon LargeIcon => null;
        public bool Enabled => true;
        public string[] BatchCommand => new[] { "online", "login" };
        public string[] CreateBatchArguments() => new string[0];
        public bool IsVisible(bool bContextMenu) => true;
        public void AddedToUI() { }
        public void RemovedFromUI() { }
        public void ExecuteBatch(string[] arguments) => Runs++;
    }
}
