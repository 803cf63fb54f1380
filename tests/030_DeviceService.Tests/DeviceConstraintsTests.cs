using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CodeBase.Messages;
using DeviceService;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeviceService.Tests
{
    /// <summary>
    /// The rules of controller PLC-A, given as a device family's plug-in gives them: below the controller only IO-1
    /// devices, at most one; libraries of the company Acme are not offered, except those whose name starts with AcmeBase.
    /// </summary>
    [TypeGuid("{a0c4d2e8-3b51-4f6a-9c07-030000000001}")]
    public class TestConstraintsProvider : IDeviceConstraintsProvider, IDependencyInjectable
    {
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceConstraintsFactory> Devices { get; set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMatchDeviceFactory> MatchDevices { get; set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryConstraintsFactory> Libraries { get; set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMatchLibraryFactory> MatchLibraries { get; set; }

        public void InjectionComplete()
        {
        }

        public IEnumerable<IDeviceConstraints> GetDevicesConstraints()
        {
            var include = Devices.Value.CreateInclude(XElement.EmptySequence, MatchDevices.Value.Create(Project.IoType, "IO-1"), 1);
            var relationship = Devices.Value.CreateRelationship(MatchDevices.Value.Create(Project.PlcType, "PLC-A"), Devices.Value.CreateFilter(new[] { include }));
            var exclude = Libraries.Value.CreateExclude(MatchLibraries.Value.Create("Acme"), new[] { "AcmeBase" });
            var libraries = Libraries.Value.CreateRelationship(Libraries.Value.CreateFilter(new[] { exclude }));
            yield return Devices.Value.CreateConstraints(MatchDevices.Value.Create(Project.PlcType, "PLC-A"), new[] { relationship }, libraries);
        }
    }

    public class DeviceConstraintsTests
    {
        [Fact]
        public void LibrariesAndCatalogueDevicesAreFilteredByTheRulesOfTheController()
        {
            var project = new Project("PLC-A");
            Guid libraryManager = project.Add(project.Plc, new TestObject(), "Library Manager");
            var libraryFilter = ComponentManager.Singleton.CreateInstance<ILibraryFilterProvider>(new Guid("{bd7d72c9-05ec-49ed-affb-31746c476776}"));

            Assert.False(libraryFilter.DisplayLibrary(project.Handle, libraryManager, "Util, 1.0.0.0 (Acme)", false));
            Assert.True(libraryFilter.DisplayLibrary(project.Handle, libraryManager, "AcmeBase, 1.0.0.0 (Acme)", false));
            Assert.True(libraryFilter.DisplayLibrary(project.Handle, libraryManager, "Util, 1.0.0.0 (Other)", false));

            var catalogue = ComponentManager.Singleton.CreateInstance<IDeviceCatalogueFactory2>(new Guid("{9d4e8c61-45ca-4f80-a704-e7d4aaa4a77e}"));
            IMetaObjectStub plc = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, project.Plc);
            Assert.True(catalogue.Match(plc, new TestDescription(Project.Io("IO-9")), null, out bool hideOther, AddDeviceContext.AddModule));
            Assert.True(hideOther);
            Assert.False(catalogue.Match(plc, new TestDescription(Project.Io("IO-1")), null, out bool hideAllowed, AddDeviceContext.AddModule));
            Assert.False(hideAllowed);
        }

        [Fact]
        public void BeforeCompileTheDevicesBelowTheControllerAreCheckedAgainstItsRules()
        {
            var project = new Project("PLC-A");
            Guid application = project.Add(project.Plc, new TestObject(), "Application");
            project.Add(project.Plc, new TestDevice(Project.Io("IO-1")), "IO_1");
            project.Add(project.Plc, new TestDevice(Project.Io("IO-1")), "IO_2");
            project.Add(project.Plc, new TestDevice(Project.Io("IO-9")), "Other");
            SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication = application;
            CompilationMessageStore.ClearMessages();

            SystemInstances.LanguageModelMgr.Compile(application);

            string[] texts = CompilationMessageStore.GetMessages().Where(m => m.ObjectGuid == project.Plc).Select(m => m.Text).ToArray();
            Assert.Equal(2, texts.Length);
            Assert.Contains(texts, t => t.Contains("'IO-9'"));
            Assert.Contains(texts, t => t.Contains("at most 1 devices 'IO-1', but has 2"));
        }

        [Fact]
        public void ACompileOfAControllerWithoutRulesGivesNoMessage()
        {
            var project = new Project("PLC-B");
            Guid application = project.Add(project.Plc, new TestObject(), "Application");
            project.Add(project.Plc, new TestDevice(Project.Io("IO-9")), "Other");
            SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication = application;
            CompilationMessageStore.ClearMessages();

            SystemInstances.LanguageModelMgr.Compile(application);

            Assert.Empty(CompilationMessageStore.GetMessages());
        }
    }

    /// <summary>A primary project with a controller of the id given.</summary>
    public class Project
    {
        public const int PlcType = 4096;
        public const int IoType = 100;

        public Project(string plcId)
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            Handle = SystemInstances.Engine.Projects.CreateProject("devices" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            var identification = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().CreateDeviceIdentification(PlcType, plcId, "1.0.0.0");
            Plc = Add(Guid.Empty, new TestDevice(identification), "PLC");
        }

        public int Handle { get; }

        public Guid Plc { get; }

        public Guid Add(Guid parent, IObject obj, string name) => SystemInstances.ObjectMgr.AddObject(Handle, parent, Guid.NewGuid(), obj, name, -1);

        public static IDeviceIdentification Io(string id) => ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().CreateDeviceIdentification(IoType, id, "1.0.0.0");
    }

    public class TestDevice : IDeviceObject
    {
        public TestDevice(IDeviceIdentification identification)
        {
            DeviceIdentification = identification;
            DeviceInfo = new TestInfo { Name = identification.Id };
        }

        public IMetaObject MetaObject { get; set; }
        public IDeviceIdentification DeviceIdentification { get; }
        public IDeviceInfo DeviceInfo { get; }
        public IConnectorCollection Connectors => null;
        public IParameterSet DeviceParameterSet => null;
        public bool Disable { get; set; }
        public ICommunicationSettings CommunicationSettings => null;
    }

    public class TestInfo : IDeviceInfo
    {
        public string Name { get; set; }
        public string Description => null;
        public string Vendor => null;
        public string OrderNumber => null;
        public int[] Categories => new int[0];
        public string[] Families => new string[0];
        public string Custom => null;
    }

    public class TestDescription : IDeviceDescription
    {
        public TestDescription(IDeviceIdentification identification)
        {
            DeviceIdentification = identification;
        }

        public IDeviceIdentification DeviceIdentification { get; }
        public IDeviceInfo DeviceInfo => null;
        public bool AllowTopLevel => false;
        public bool HideInCatalogue => false;
    }

    public class TestObject : IObject
    {
        public IMetaObject MetaObject { get; set; }
    }
}
