using System;
using System.Linq;
using CodeBase.DeviceBinding;
using CodeBase.DeviceBinding.ParameterBinding;
using CodeBase.Mappings;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using Protocols.DataLocation;
using Xunit;
using Connector = CodeBase.Tests.Connector;
using Device = CodeBase.Tests.Device;
using Parameter = CodeBase.Tests.Parameter;

namespace Protocols.Tests
{
    public class DataLocationTests
    {
        static Parameter Param(long id, string value, string baseType) => new Parameter { Id = id, Value = value, DefaultValue = value, BaseType = baseType };

        [Fact]
        public void AfterCodeGenerationAMappedVariablesLocationIsWrittenBesideItsName()
        {
            var project = new Project();
            ComponentManager.Singleton.GetSystemInstance<IDataLocationUpdate>().AddDeviceBindingType(typeof(LocatedBinding));
            var device = new Device("LOCATED");
            var connector = new Connector { Device = device, Interface = "TestBus" };
            Parameter mapping = Param(5, "'%IX2.3'", "STRING");
            foreach (string location in new[] { "SizeInBits", "TotalSizeInBits", "BaseType", "BitOffset" })
                mapping.Elements[location] = Param(0, "0", "DINT");
            connector.Parameters.Add(mapping);
            ((CodeBase.Tests.Connectors)device.Connectors).Add(connector);
            project.Add(project.Plc, device, "Located");

            PELTELOR.ElreVia.Core.SystemInstances.LanguageModelMgr.Compile(project.Application);

            Assert.Equal(new[] { "1", "8", ((int)TypeClass.BOOL).ToString(), "3" },
                new[] { "SizeInBits", "TotalSizeInBits", "BaseType", "BitOffset" }.Select(e => mapping.Elements[e].Value));
        }
    }

    /// <summary>A device whose parameter 5 names a mapped variable.</summary>
    [DeviceBind("LOCATED", "")]
    [ConnectorBind("TestBus")]
    public class LocatedBinding : IDeviceBinding
    {
        [ParameterBind(5)]
        [MappingVariableAccessProvider]
        public MappingVariable Variable { get; private set; } = new MappingVariable();

        public IMetaObject MetaObject { get; private set; }

        public void SetDeviceBinding(IMetaObject metaObject) => MetaObject = metaObject;
    }
}
