using System;
using System.IO;
using System.Linq;
using CodeBase.Customization;
using CodeBase.Customization.Helpers;
using CodeBase.DeviceBinding;
using CodeBase.Mappings;
using CodeBase.Mappings.Verifiers;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace CodeBase.Tests
{
    /// <summary>A mapping of a device's channel to a variable.</summary>
    [DeviceBind("TEST_MAPPING", "")]
    [ConnectorBind("TestBus")]
    public class ChannelMapping : IDeviceBinding, IMappingVariable
    {
        [MappingVariableNameVerifier(nameof(MappingVariable))]
        public string Variable
        {
            get { return MappingVariable.VariableName; }
            set { MappingVariable.VariableName = value; }
        }

        public MappingVariable MappingVariable { get; } = new MappingVariable();

        public IMetaObject MetaObject { get; private set; }

        public void SetDeviceBinding(IMetaObject metaObject) => MetaObject = metaObject;
    }

    public class MappingAndOemTests
    {
        static string MessageOf(string variable)
        {
            IMetaObject device = TestDevices.Add("TEST_MAPPING", "TestBus");
            var adapter = new DeviceAdapter(typeof(ChannelMapping));
            var mapping = new ChannelMapping { Variable = variable };
            mapping.SetDeviceBinding(device);
            return adapter.Verifier(mapping, nameof(ChannelMapping.Variable))?.Text;
        }

        [Fact]
        public void AMappingNeedsAVariableNameOrDirectAddressOfValidSyntax()
        {
            Assert.Null(MessageOf("Application.GVL.speed[2]"));
            Assert.Null(MessageOf("%QW4"));
            Assert.Equal("Invalid sintax.", MessageOf("speed +"));
            Assert.Equal("Name of variable should be informed.", MessageOf(""));
        }

        [Fact]
        public void ADirectAddressGivesTheSizeAndTypeOfTheVariable()
        {
            var word = new MappingVariable { VariableName = "%IW2" };
            var bit = new MappingVariable { VariableName = "%QX0.3" };

            Assert.Equal(new object[] { "WORD", 2, "BOOL", 1 }, new object[] { word.VariableType, word.Size, bit.VariableType, bit.Size });
        }

        [Fact]
        public void TheWizardOffersThePlcsOfTheOemFileUnderTheirCategories()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(file,
                "<OEMCustomization><Wizard><PLCCategories>" +
                "<PLCCategory Name=\"CAT_CPU\"><PLCSubCategories><PLCSubCategory Name=\"Sub\"><PLCs>" +
                "<PLC Name=\"A\" Id=\"1000 0001\"/><PLC Name=\"B\" Id=\"1000 0002\"/></PLCs></PLCSubCategory></PLCSubCategories></PLCCategory>" +
                "<PLCCategory Name=\"Empty\"/></PLCCategories></Wizard>" +
                "<Strings><String Name=\"CAT_CPU\" Language=\"en\">Controllers</String></Strings></OEMCustomization>");
            string before = Oem.OEMFileName;
            try
            {
                Oem.OEMFileName = file;

                Assert.Equal(new[] { "1000 0001", "1000 0002" }, OemWizardHelper.GetWizardPlcIds().ToArray());
                Assert.Equal("Controllers", Oem.Wizard.PLCCategories[0].ToString());
                Assert.Equal("Empty", Oem.Wizard.PLCCategories[1].ToString());
            }
            finally
            {
                Oem.OEMFileName = before;
                File.Delete(file);
            }
        }

        [Fact]
        public void AnIecTimeIntervalIsParsedToMicroseconds()
        {
            Assert.Equal(new[] { 10000000.0, 300000000.0, 1500000.0, 100000.0 },
                new[] { "T#10s", "T#5m", "T#1.5s", "T#100ms" }.Select(CommonCode.ParseInterval));
        }
    }
}
