using System;
using System.Linq;
using CodeBase.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using Waa.DiagramEditor.IoMappings;
using Xunit;
using Device = CodeBase.Tests.Device;
using Parameter = CodeBase.Tests.Parameter;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hadron.Tests
{
    public class BindingTests
    {
        [Fact]
        public void AtStartTheHadronIoModulesAreListedAndItsAssemblyIsGivenToTheDeviceBuilder()
        {
            HadronTests.Start();

            var modules = ComponentManager.Singleton.GetSystemInstance<IIoModulesList>();

            Assert.Equal(8, modules.IoModules.Count(m => m.StartsWith("074B HX", StringComparison.Ordinal)));
            Assert.True(modules.IsIoModule("074B HX6065"));
            Assert.Contains(typeof(Hadron.Devices.DeviceBuilderHadron).Assembly, Waa.Devices.DeviceBuilder.ExternalAssemblies);
        }

        /// <summary>A parameter value (013's test helper would create the host's system instances a second time).</summary>
        static Parameter Param(long id, string value, string baseType) => new Parameter { Id = id, Value = value, DefaultValue = value, BaseType = baseType };

        static Parameter Row(long id, string iec61850Variable, string originVariable)
        {
            var row = new Parameter { Id = id, BaseType = "MAPPING" };
            row.Elements["Iec61850Variable"] = Param(0, "'" + iec61850Variable + "'", "STRING");
            row.Elements["OriginVariable"] = Param(0, "'" + originVariable + "'", "STRING");
            return row;
        }

        [Fact]
        public void BeforeCompileAnIec61850VariableMappedTwiceOrOutsideTheGeneratedListIsAnError()
        {
            HadronTests.Start();
            IProjects projects = SystemInstances.Engine.Projects;
            int handle = projects.CreateProject("hadron" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            var hxt = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.DeviceObject.IDeviceRepository>().CreateDeviceIdentification(4096, "HX-T", "1.0.0.0");
            Guid plc = SystemInstances.ObjectMgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), new TestDevice(hxt), "HX-T", -1);
            Guid application = SystemInstances.ObjectMgr.AddObject(handle, plc, Guid.NewGuid(), new TestObject(), "App", -1);
            projects.PrimaryProject.ActiveApplication = application;
            var server = new Device("160E 0001");
            var connector = new CodeBase.Tests.Connector { Device = server, Interface = "Nexto.IEC61850_SERVER" };
            var header = new Parameter { Id = 10000, BaseType = "HEADER" };
            header.Elements["FirstParameterId"] = Param(0, "10002", "UDINT");
            header.Elements["Count"] = Param(0, "3", "UDINT");
            connector.Parameters.AddRange(new[] { header, Row(10002, "App.IEC61850_Generated_GVL.a", "%IW0"),
                Row(10003, "App.IEC61850_Generated_GVL.a", "%IW1"), Row(10004, "Other.b", "%IW2") });
            ((CodeBase.Tests.Connectors)server.Connectors).Add(connector);
            Guid serverGuid = SystemInstances.ObjectMgr.AddObject(handle, plc, Guid.NewGuid(), server, "IEC61850_Server", -1);
            CompilationMessageStore.ClearMessages();

            // Closed after, so that the next test's project is again the first one opened (GenerateCode looks for that).
            try { SystemInstances.LanguageModelMgr.Compile(application); }
            finally { projects.PrimaryProject.Close(); }

            IMessage[] messages = CompilationMessageStore.GetMessages().Where(m => m.ObjectGuid == serverGuid).ToArray();
            Assert.Equal(2, messages.Length);
            Assert.Contains("more than once", messages[0].Text);
            Assert.Contains("Other.b", messages[1].Text);
            Assert.All(messages, m => Assert.Equal(Severity.Error, m.Severity));
        }
    }
}
