using System;
using System.Collections.Generic;
using System.Linq;
using CodeBase.CommonInterfaces;
using CodeBase.DeviceBinding;
using CodeBase.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Protocols.AdjustingMappings;
using Protocols.Categories;
using Protocols.Verifiers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Protocols.Tests
{
    public class ProtocolsTests
    {
        [Fact]
        public void TheIec104CategoriesFormATreeAndTheBindingStoresKeepEachTypeOnce()
        {
            Project.Start();
            var server = ComponentManager.Singleton.CreateInstance<IDeviceCategory>(Iec104EthernetServerCategory.CategoryGuid);
            var ethernet = ComponentManager.Singleton.CreateInstance<IDeviceCategory>(server.ParentDeviceCategory);
            var top = ComponentManager.Singleton.CreateInstance<IDeviceCategory>(ethernet.ParentDeviceCategory);
            Assert.Equal(new[] { "IEC 60870-5-104 Server", "IEC 60870-5-104 Ethernet", "IEC 60870-5-104" }, new[] { server.Name, ethernet.Name, top.Name });
            Assert.Equal(Guid.Empty, top.ParentDeviceCategory);

            var listen = ComponentManager.Singleton.GetSystemInstance<IStoreListenDeviceBinding>();
            listen.Add(typeof(TestBinding));
            listen.Add(typeof(TestBinding));
            // Other tests register their own types in the one store: only this type counts here.
            Assert.Single(listen.GetTypes().Where(t => t == typeof(TestBinding)));
        }

        [Fact]
        public void BeforeCompileEachDeviceAnAdjusterGivesArgumentsForGetsItsMappingLanguageModel()
        {
            var project = new Project();
            Guid modbus = project.Add(project.Plc, new TestDevice(Project.Device(100, "MODBUS")), "Modbus");
            Guid other = project.Add(project.Plc, new TestDevice(Project.Device(100, "OTHER")), "Other");
            var languageModels = (PELTELOR.ElreVia.StandIn.LanguageModelManager)SystemInstances.LanguageModelMgr;
            int before = languageModels.StructuredProviders.Length;

            SystemInstances.LanguageModelMgr.Compile(project.Application);

            var providers = languageModels.StructuredProviders.Skip(before).ToArray();
            Assert.Single(providers);
            Assert.Contains(TestAdjusterFactory.Asked, s => s.ObjectGuid == modbus);
            Assert.Contains(TestAdjusterFactory.Asked, s => s.ObjectGuid == other);
        }

        [Fact]
        public void TheMappingLanguageModelGetsItsListAndFunctionUnderTheGuidsKeptForTheDevice()
        {
            var project = new Project();
            project.Add(project.Plc, new TestDevice(Project.Device(100, "MODBUS")), "Modbus");
            var languageModels = (PELTELOR.ElreVia.StandIn.LanguageModelManager)SystemInstances.LanguageModelMgr;
            languageModels.Precompile(project.Handle, project.Application);
            int before = languageModels.StructuredProviders.Length;
            SystemInstances.LanguageModelMgr.Compile(project.Application);
            var calls = new List<Tuple<string, object[]>>();

            languageModels.StructuredProviders.Skip(before).Single().GetStructuredLanguageModel((ILanguageModelBuilder)new Recorder(typeof(ILanguageModelBuilder5), calls).GetTransparentProxy());

            Guid gvl = (Guid)calls.Single(c => c.Item1 == "CreateGlobVarlist").Item2[1];
            Guid pou = (Guid)calls.Single(c => c.Item1 == "CreatePou").Item2[1];
            Assert.NotEqual(Guid.Empty, gvl);
            Assert.NotEqual(Guid.Empty, pou);
            Assert.NotEqual(gvl, pou);
        }

        [Fact]
        public void AfterLocationOverlappingMappedVariablesAreReported()
        {
            var project = new Project();
            Guid device = project.Add(project.Plc, new TestDevice(Project.Device(100, "MODBUS")), "Modbus");
            TestVerifier.Binding = new TestBinding();
            TestVerifier.Binding.SetDeviceBinding(SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, device));
            TestVerifier.Variables = new[] { "%QW0", "%QB1", "%QX4.0", "%QX4.1", "%QX4.1", "%IW0" };
            CompilationMessageStore.ClearMessages();

            SystemInstances.LanguageModelMgr.Compile(project.Application);

            IMessage[] messages = CompilationMessageStore.GetMessages();
            Assert.Equal(2, messages.Length);
            Assert.Contains("'%QB1'", messages[0].Text);
            Assert.Contains("'%QX4.1'", messages[1].Text);
            Assert.All(messages, m => Assert.Equal(device, m.ObjectGuid));
            TestVerifier.Variables = new string[0];
        }

        [Fact]
        public void ThePerformanceBufferKeepsIdentifiersOnlyWithinOneCompile()
        {
            var project = new Project();
            var buffer = ComponentManager.Singleton.GetSystemInstance<IPerformanceBuffer>();
            var eventManager = ComponentManager.Singleton.GetSystemInstance<IEventManager>();
            var info = new TestIdentifierInfo();
            IIdentifierInfo duringCompile = null;
            bool compiling = false;
            CompileEventHandler beforeCompile = (s, e) =>
            {
                compiling = eventManager.IsCompilingOrLocating;
                buffer.StoreIdentifierInfo("GVL.x", info);
                duringCompile = buffer.GetStoredIdentifierInfo("GVL.x");
            };
            eventManager.BeforeCompile += beforeCompile;

            buffer.StoreIdentifierInfo("GVL.x", info);
            Assert.Null(buffer.GetStoredIdentifierInfo("GVL.x"));
            SystemInstances.LanguageModelMgr.Compile(project.Application);
            eventManager.BeforeCompile -= beforeCompile;

            Assert.True(compiling);
            Assert.Same(info, duringCompile);
            Assert.False(eventManager.IsCompilingOrLocating);
            Assert.Null(buffer.GetStoredIdentifierInfo("GVL.x"));
        }
    }

    /// <summary>The host's language model builder and the nodes it makes, as far as a provider uses them: each call is recorded, and each node is one of these again.</summary>
    public class Recorder : System.Runtime.Remoting.Proxies.RealProxy, System.Runtime.Remoting.IRemotingTypeInfo
    {
        readonly List<Tuple<string, object[]>> _calls;

        public Recorder(Type type, List<Tuple<string, object[]>> calls) : base(type) { _calls = calls; }

        public string TypeName { get; set; }

        public bool CanCastTo(Type type, object o) => type.IsInterface;

        public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage msg)
        {
            var call = (System.Runtime.Remoting.Messaging.IMethodCallMessage)msg;
            _calls.Add(Tuple.Create(call.MethodName, call.Args));
            Type returned = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
            object result = returned.IsInterface ? new Recorder(returned, _calls).GetTransparentProxy() : null;
            return new System.Runtime.Remoting.Messaging.ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>A protocol's adjuster: it gives mapping arguments for the MODBUS devices only.</summary>
    [TypeGuid("{7d3e5a10-2c4b-4e8f-9a61-213000000001}")]
    public class TestAdjusterFactory : IMappingAdjusterFactory, IMappingAdjuster, IDependencyInjectable
    {
        public static readonly List<IMetaObjectStub> Asked = new List<IMetaObjectStub>();

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMappingAdjusterService> Service { get; set; }

        public void InjectionComplete()
        {
        }

        public IMappingAdjuster CreateFromReference(IMetaObjectStub referenceStub) => this;

        public IMappingAdjustArgs CreatesMappingAdjustArguments(IMetaObjectStub stub)
        {
            Asked.Add(stub);
            if (CodeObject.Devicer.GetDeviceIdentification(stub).Id != "MODBUS")
                return null;
            return Service.Value.CreateArguments(AdjustingOptions.GlobalInit, new[] { "(a := 1)", "(a := 2)" }, "Adjust({0});");
        }
    }

    /// <summary>A protocol's verifier of origin variables, a system instance as the host creates it.</summary>
    [TypeGuid("{7d3e5a10-2c4b-4e8f-9a61-213000000002}")]
    [SystemInterface("Protocols.Tests.TestVerifier")]
    public class TestVerifier : BaseVerifyOriginVariable
    {
        public static TestBinding Binding;
        public static string[] Variables = new string[0];

        public override IEnumerable<OriginVariable> GetOriginVariables() => Variables.Select(v => CreateOriginVariable(Binding, v, 7));
    }

    [DeviceBind("TEST_BINDING", "")]
    [ConnectorBind("TestBus")]
    public class TestBinding : IDeviceBinding
    {
        [PositionId(7)]
        public int Point { get; set; }

        public IMetaObject MetaObject { get; private set; }

        public void SetDeviceBinding(IMetaObject metaObject) => MetaObject = metaObject;
    }

    /// <summary>A primary project: controller &gt; application, the application active.</summary>
    public class Project
    {
        static readonly Lazy<bool> Started = new Lazy<bool>(() =>
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            return true;
        });

        /// <summary>The host creates its system instances once.</summary>
        public static void Start() => _ = Started.Value;

        public Project()
        {
            Start();
            Handle = SystemInstances.Engine.Projects.CreateProject("protocols" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            Plc = Add(Guid.Empty, new TestDevice(Device(4096, "PLC")), "PLC");
            Application = Add(Plc, new TestObject(), "Application");
            SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication = Application;
        }

        public int Handle { get; }

        public Guid Plc { get; }

        public Guid Application { get; }

        public Guid Add(Guid parent, IObject obj, string name) => SystemInstances.ObjectMgr.AddObject(Handle, parent, Guid.NewGuid(), obj, name, -1);

        public static IDeviceIdentification Device(int type, string id) => ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().CreateDeviceIdentification(type, id, "1.0.0.0");
    }

    public class TestDevice : IDeviceObject
    {
        public TestDevice(IDeviceIdentification identification)
        {
            DeviceIdentification = identification;
        }

        public IMetaObject MetaObject { get; set; }
        public IDeviceIdentification DeviceIdentification { get; }
        public IDeviceInfo DeviceInfo => null;
        public IConnectorCollection Connectors { get; } = new NoConnectors();
        public IParameterSet DeviceParameterSet => null;
        public bool Disable { get; set; }
        public ICommunicationSettings CommunicationSettings => null;
    }

    public class TestObject : IObject
    {
        public IMetaObject MetaObject { get; set; }
    }

    public class TestIdentifierInfo : IIdentifierInfo
    {
        public string Name => "x";
        public IdentifierFlags Flags => default(IdentifierFlags);
        public IVariable Variable => null;
        public ISignature Signature => null;
        public IType Type => null;
        public string Comment => null;
    }

    /// <summary>A device's connectors: none.</summary>
    public class NoConnectors : List<IConnector>, IConnectorCollection
    {
    }
}
