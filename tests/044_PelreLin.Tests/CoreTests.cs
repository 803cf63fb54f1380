using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using Xunit;

// The tests share one host (its primary project is the one the family's helpers work on): they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelreLin.FenlaRex.Core.Tests
{
    /// <summary>Tests of 044's core folders (root files, Utilities, ReleaseNotes, UserManual, ConfigCompiler), through the component model.</summary>
    public class CoreTests
    {
        static readonly Guid UTILITY_ALLOCATOR = new Guid("{FEA6739E-776F-4F8F-981C-6317F23B217A}");
        static readonly Guid RELEASE_NOTES_COMMAND = new Guid("{26A1F607-9E0E-41BF-A45C-E42679171D0F}");
        static readonly Guid USER_MANUAL_COMMAND = new Guid("{220C6E34-27D4-44A9-9DBB-4AB8025E0286}");
        static readonly Guid HELP_CATEGORY = new Guid("{AB91AD5B-A221-457b-B0A7-04DEC62342CB}");

        class Device : IDeviceObject
        {
            public IDeviceIdentification DeviceIdentification { get; set; }
            public IDeviceInfo DeviceInfo => null;
            public IConnectorCollection Connectors => null;
            public IParameterSet DeviceParameterSet => null;
            public bool Disable { get; set; }
            public ICommunicationSettings CommunicationSettings => null;
            public IMetaObject MetaObject { get; set; }
        }

        static IUtilityAllocator Utilities
        {
            get
            {
                HostD.Start();
                return ComponentManager.Singleton.CreateInstance<IUtilityAllocator>(UTILITY_ALLOCATOR);
            }
        }

        static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

        /// <summary>
        /// Tag sharing takes up a project once it is opened and is the primary one (the host's ProjectLoadFinished): it
        /// writes its file beside the project file; the opened project is published with its profile (the host's ProjectLoaded).
        /// </summary>
        [Fact]
        public void TagSharing_WritesItsFileBesideAProjectOnceTheProjectIsOpened()
        {
            HostD.Start();
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            IProject project = SystemInstances.Engine.Projects.CreateProject(location, "Shared", ProjectAttributes.Primary);
            project.Save();
            File.Delete(Path.Combine(location, "Shared.tgs")); // written on the save too when tag sharing follows a project already
            IEventManager events = ComponentManager.Singleton.CreateInstance<IEventMgrFactory>(new Guid("{44E674A1-9CC5-4B80-AC6B-5276882C25B0}")).Create();
            string loadedProfile = null;
            EventHandler<PrimaryProjectLoadedEventArgs> onLoaded = (sender, e) => loadedProfile = e.ProfileName;
            events.AddEventHandler(EventNameConstants.PROJECT_LOADED_EVENT_NAME, onLoaded);

            SystemInstances.Engine.Projects.OpenProject(project.Path, ProjectAttributes.Primary);

            events.RemoveEventHandler(EventNameConstants.PROJECT_LOADED_EVENT_NAME, onLoaded);
            Assert.True(File.Exists(Path.Combine(location, "Shared.tgs")));
            // The family's own "project loaded" event, with the profile the project was made with (read from the host's project).
            Assert.Equal(ComponentManager.Singleton.ActiveProfileName, loadedProfile);
        }

        /// <summary>A new primary project with a controller "Controller_1", a coupler below it and a module below that.</summary>
        static (IProject project, Guid controller, Guid coupler, Guid module) CreateProject()
        {
            HostD.Start();
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            IProject project = SystemInstances.Engine.Projects.CreateProject(location, "Machine", ProjectAttributes.Primary);
            Guid controller = ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), new Device(), "Controller_1", -1);
            Guid coupler = ObjectMgr.AddObject(project.Handle, controller, Guid.NewGuid(), new Device(), "Coupler", -1);
            Guid module = ObjectMgr.AddObject(project.Handle, coupler, Guid.NewGuid(), new Device(), "DIO_1", -1);
            return (project, controller, coupler, module);
        }

        [Fact]
        public void HelpMenu_ReleaseNotes_IsAMenuCommand_ThatOpensNothingWithoutInstalledNotes()
        {
            HostD.Start();
            var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(RELEASE_NOTES_COMMAND);

            Assert.Equal("Help Documentation", command.Name);
            Assert.Equal(HELP_CATEGORY, command.Category);
            Assert.True(command.IsVisible(false));
            Assert.False(command.IsVisible(true));
            // The program folder holds no release notes: nothing is opened, nothing fails.
            command.ExecuteBatch();
        }

        [Fact]
        public void HelpMenu_UserManuals_ListsTheInstalledManuals_AndStaysHiddenWithoutAny()
        {
            HostD.Start();
            var command = ComponentManager.Singleton.CreateInstance<IListCommand>(USER_MANUAL_COMMAND);

            Assert.Equal("User manual", command.Name);
            command.AddedToUI();
            // This build installs no manual (the mapping lists none): no subcommand, not shown.
            Assert.Empty(command.Subcommands);
            Assert.False(command.IsVisible(false));
            Assert.Equal(new[] { "2" }, command.CreateBatchArguments(2));
            command.ExecuteBatch("0");
            Assert.Throws<FormatException>(() => command.ExecuteBatch("second"));
        }

        [Fact]
        public void Helpers_IECIdentifiers_AreBuiltFromFreeText()
        {
            var iec = Utilities.GetUtility<IIECHelper>();

            Assert.Equal("_3_Axis_Drive", iec.BuildIECIdentifier("3 Axis-Drive!"));
            Assert.Equal("Axis_1", iec.ReplaceToIECIdentifier("Axis 1"));
            Assert.True(iec.IsIECIdentifier("Axis_1"));
            Assert.False(iec.IsIECIdentifier("1Axis"));
            Assert.Equal(string.Empty, iec.BuildIECIdentifier("--"));
        }

        [Fact]
        public void Helpers_DeviceTypeCodes_HaveVisibleNames()
        {
            var translater = Utilities.GetUtility<IDeviceTypeTranslater>();

            Assert.Equal("Ethercat:Slave", translater.GetVisibleTypeName(65));
            Assert.Equal("CANopen:Manager", translater.GetVisibleTypeName(16));
            Assert.Equal("IEC61850:Logical:Node", translater.GetVisibleTypeName(580));
            Assert.Equal("Unknown", translater.GetVisibleTypeName(-1));
        }

        [Fact]
        public void Helpers_DataBindings_AreReplacedByTheirValuesOnTheContext()
        {
            var factory = Utilities.GetUtility<IDataBindingResolverFactory>();

            Assert.True(factory.Create().TryResolve("Axis {Index + 1} of {Name}", new { Index = 2, Name = "Drive" }, out string text));
            Assert.Equal("Axis 3 of Drive", text);
            Assert.True(factory.Create("$(", ")").TryResolve("$(Name)_$(Name)", new { Name = "IO" }, out text));
            Assert.Equal("IO_IO", text);
            Assert.False(factory.Create().TryResolve("{Missing + 1}", new { Name = "IO" }, out text));
            Assert.False(factory.Create().TryResolve("{Name}", null, out text));
        }

        [Fact]
        public void Helpers_ProjectStructure_FindsTheControllerAboveAnObject_AndMovesNodes()
        {
            var (project, controller, coupler, module) = CreateProject();
            var structure = Utilities.GetUtility<IProjectStructureHelper>();

            Assert.Equal(controller, structure.GetRootControllerGuid(module, project.Handle));
            Assert.Equal(Guid.Empty, structure.GetRootControllerGuid(Guid.NewGuid(), project.Handle));
            Assert.Equal(new[] { coupler, module, controller }, structure.GetAllNodes(controller).Select(n => n.ObjectGuid).ToArray());

            Assert.True(structure.MoveNode(module, controller, 0));
            Assert.Equal(controller, structure.FindNode(module, project.Handle).ParentNode.ObjectGuid);
            Assert.Equal(new[] { module, coupler }, structure.GetChildren(project.Handle, controller).Select(n => n.ObjectGuid).ToArray());
            Assert.True(structure.ExistsObject(project.Handle, coupler));
        }

        [Fact]
        public void Helpers_ControllerNames_GetTheFirstFreeSuffix()
        {
            var (project, controller, coupler, module) = CreateProject();
            var names = Utilities.GetUtility<IDeviceNameHelper>();

            // The naming rule option is off by default: a new controller "Controller" is numbered, and _1 is taken.
            Assert.Equal("Controller_2", names.CreateUniqueIdentifier("Controller", Guid.Empty));
            Assert.Equal("DIO_2", names.CreateUniqueIdentifier("DIO", Guid.Empty));
            Assert.False(names.CheckUniqueIdentifierRecursive("dio_1", Guid.Empty, controller));
            Assert.True(names.CheckUniqueIdentifierRecursive("DIO_1", module, controller));
        }

        [Fact]
        public void ConfigCompiler_IsASystemInstance_AndRunsItsChecksOnEveryCompile()
        {
            var (project, controller, coupler, module) = CreateProject();
            var compiler = ComponentManager.Singleton.GetSystemInstance("PelreLin.FenlaRex.Core.ConfigCompiler") as PelreLin.FenlaRex.Core.Interface.IValidationResult;
            Assert.NotNull(compiler);
            compiler.AddMessage(new TestMessage());

            // A compile clears what an earlier run left and validates the devices below the controller; these test
            // devices are unknown to the device repository, so no check applies and no message is left.
            ((PELTELOR.ElreVia.StandIn.LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager>()).Compile(module);
            Assert.Empty(compiler.Messages);
        }

        /// <summary>An EtherCAT slave (type 65) of the device repository; reading its name can be held up.</summary>
        class SlaveDescription : IDeviceDescription, IDeviceInfo5
        {
            internal ManualResetEventSlim Reading, Release;
            public IDeviceIdentification DeviceIdentification => new Ident();
            public IDeviceInfo DeviceInfo => this;
            public bool AllowTopLevel => false;
            public bool HideInCatalogue => false;
            public string Name { get { Reading?.Set(); Release?.Wait(); return "Drive"; } }
            public string Description => "";
            public string Vendor => "";
            public string OrderNumber => "";
            public int[] Categories => new int[0];
            public string[] Families => new string[0];
            public string Custom => "";
            public string DefaultInstanceName => "";
            public System.Drawing.Icon Icon => null;
            public System.Drawing.Image Image => null;
            public IRepositoryFileReferenceCollection AdditionalFiles => null;
            public ISubTypeCategory[] SubTypeCagegories => new ISubTypeCategory[0];

            class Ident : IDeviceIdentification
            {
                public int Type => 65;
                public string Id => "1";
                public string Version => "1.0";
            }
        }

        [Fact]
        public void DevicePropertyWriter_ASaveWhileADeviceIsBeingUpdated_WritesTheWholeDevice()
        {
            HostD.Start();
            string file = Path.Combine(Path.GetTempPath(), "devprops-" + Guid.NewGuid().ToString("N"), "devices.xml");
            // The product line's adapters (Device.xml) support EtherCAT, so the writer keeps the slave.
            object provider = typeof(PelreLin.FenlaRex.Core.Services.DiaDeviceRepository).GetProperty("DeltaDeviceInfoProvider", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(APEnvironment.DiaDeviceRepo);
            var supported = provider.GetType().GetField("_supportedFieldbusType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            object before = supported.GetValue(provider);
            supported.SetValue(provider, (PelreLin.FenlaRex.Devices.Interface.FBusType)before | PelreLin.FenlaRex.Devices.Interface.FBusType.EtherCAT);
            try
            {
                using (var writer = new DeltaDevicePropertyWriter(new XDocument(new XElement("DeviceDescription")), file, false))
                {
                    Assert.True(writer.AddDeviceInfo(new SlaveDescription()));
                    var slave = new SlaveDescription { Reading = new ManualResetEventSlim(), Release = new ManualResetEventSlim() };
                    var update = new Thread(() => writer.AddDeviceInfo(slave));
                    update.Start();
                    slave.Reading.Wait();

                    // The auto-save timer saves on its own thread while the device entry is being rewritten.
                    var save = new Thread(writer.Save);
                    save.Start();
                    save.Join(1000);
                    slave.Release.Set();
                    update.Join();
                    save.Join();
                    Assert.Equal("Drive", (string)XDocument.Load(file).Root.Element("Device").Element("Name"));
                }
            }
            finally
            {
                supported.SetValue(provider, before);
            }
            Directory.Delete(Path.GetDirectoryName(file), true);
        }

        [Fact]
        public void DevicePropertyWriter_AnAutoSaveTickThatCannotWrite_LeavesTheChangeForTheNextTick()
        {
            string folder = Path.Combine(Path.GetTempPath(), "devprops-" + Guid.NewGuid().ToString("N"));
            string file = Path.Combine(folder, "devices.xml");
            // A file stands where the folder should be, so the first tick cannot write.
            File.WriteAllText(folder, "");
            var doc = new XDocument(new XElement("DeviceDescription", new XElement("Device", new XAttribute("Type", "65"), new XAttribute("Id", "1"), new XAttribute("Version", "1.0"))));
            using (var writer = new DeltaDevicePropertyWriter(doc, file, true))
            {
                Assert.True(writer.RemoveDeviceInfo(new SlaveDescription().DeviceIdentification));
                // The timer's own callback, run as a tick runs it (Mono's Timer keeps it in "callback").
                var timer = typeof(DeltaDevicePropertyWriter).GetField("_autoSaveTimer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(writer);
                var tick = (TimerCallback)typeof(Timer).GetField("callback", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(timer);
                tick(writer);
                Assert.True(writer.IsDirty);

                File.Delete(folder);
                tick(writer);
                Assert.False(writer.IsDirty);
                Assert.Empty(XDocument.Load(file).Root.Elements("Device"));
            }
            Directory.Delete(folder, true);
        }

        class TestMessage : PELTELOR.ElreVia.Core.Messages.IMessage
        {
            public int ProjectHandle => -1;
            public Guid ObjectGuid => Guid.Empty;
            public long Position => 0;
            public short PositionOffset => 0;
            public short Length => 0;
            public string Text => "left from before";
            public PELTELOR.ElreVia.Core.Messages.Severity Severity => PELTELOR.ElreVia.Core.Messages.Severity.Error;
        }
    }
}
