using System;
using System.Collections;
using System.Linq;
using CodeBase.DeviceBinding;
using CodeBase.DeviceBinding.ParameterBinding;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VarDeclObject;
using Protocols.Diagnostic;
using Xunit;
using Connector = CodeBase.Tests.Connector;
using Device = CodeBase.Tests.Device;
using Parameter = CodeBase.Tests.Parameter;

namespace Protocols.Tests
{
    public class DiagnosticTests
    {
        [Fact]
        public void EachClientDeviceOfAPlugInGetsADiagnosticVariableOfItsDescriptionsTypeNamedInTheDevice()
        {
            var project = new Project();
            var device = new Device("DIAG");
            var connector = new DiagConnector { Device = device, Interface = "DiagBus" };
            connector.Items.Add(new DiagItem { Name = "DiagnosticVarType", Data = "<Type>T_DIAG_CLIENT</Type>" });
            connector.Parameters.Add(new Parameter { Id = 9, Value = "''", DefaultValue = "''", BaseType = "STRING" });
            ((CodeBase.Tests.Connectors)device.Connectors).Add(connector);
            project.Add(project.Plc, device, "Client1");
            var updater = ComponentManager.Singleton.CreateInstance<BaseUpdateDiagnosticVariable>(new Guid("{a555b04d-80eb-4708-bef3-b371de2e9952}"));

            IVarDeclaration variable = Assert.Single(updater.GetVariables(CodeObject.Stubber.ToStub(project.Handle, project.Plc), DiagnosticKind.Client, "Diagnostics"));

            Assert.Equal(new[] { "Diagnostics.DG_Client1", "T_DIAG_CLIENT" }, new[] { variable.Name, variable.Type });
            Assert.Equal("'Diagnostics.DG_Client1'", connector.Parameters.GetParameter(9).Value);
        }
    }

    /// <summary>The diagnostics of this test assembly's client devices.</summary>
    [TypeGuid("{7e4f1c2a-3b5d-4a69-8c07-213000000002}")]
    public class TestDiagnosticsProvider : IDiagnosticVariableFormPluginProvider
    {
        public DiagnosticKind DiagnosticKind => DiagnosticKind.Client;
    }

    [DeviceBind("DIAG", "")]
    [ConnectorBind("DiagBus")]
    public class DiagBinding : IDeviceBinding, IDeviceDiagnostic
    {
        [ParameterBind(9)]
        public string DiagnosticVariable { get; set; }

        public IMetaObject MetaObject { get; private set; }

        public void SetDeviceBinding(IMetaObject metaObject) => MetaObject = metaObject;
    }

    /// <summary>A connector with the custom items of its description.</summary>
    class DiagConnector : Connector, IConnector2
    {
        public readonly DiagItems Items = new DiagItems();
        public bool NeedsBusCycle => false;
        public ICustomItemList CustomItems => Items;
        public IAdapterList Adapters => null;
        public IDriverInfo DriverInfo => null;
    }

    public class DiagItems : ArrayList, ICustomItemList
    {
        public new ICustomItem this[int nIndex] => (ICustomItem)base[nIndex];
    }

    public class DiagItem : ICustomItem
    {
        public string Name { get; set; }
        public string Data { get; set; }
    }
}
