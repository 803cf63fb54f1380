using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.SoftMotion;
using PelreLin.FenlaRex.Core.Interface;
using Xunit;

namespace PelreLin.FenlaRex.SoftMotionAxis.Tests
{
    public class AxisTests
    {
        const string SOFTMOTION_DISABLE_HOOK = "{D20FDCC1-C167-46DB-A406-5A6828BCDDC2}";
        const string DRIVE_VALIDATOR = "{13F3C9A1-2992-46B7-A4EC-C6106DAF2700}";
        const string C2000_DEVICE_MAPPING = "{DB9CC751-18B0-43A4-AD6C-CEAACF671756}";
        const int DRIVE_TYPE = 64;

        // Job: disable motion for drives with their own scaling (controller type 4096, vendor id prefix 16F7, any case).
        [Fact]
        public void MotionIsDisabledOnlyForTheVendorsControllers()
        {
            var hook = Host.Create<ISoftMotionDisableHook>(SOFTMOTION_DISABLE_HOOK);
            Assert.True(hook.IsSoftMotionDisabled(Host.Device(4096, "16f7 0001")));
            Assert.False(hook.IsSoftMotionDisabled(Host.Device(4096, "7002 0001")));
            Assert.False(hook.IsSoftMotionDisabled(Host.Device(DRIVE_TYPE, "16F7 0001")));
            Assert.False(hook.IsSoftMotionDisabled(null));
        }

        // Job: compile validation of drives: the validator takes the drives the editor configuration names.
        [Fact]
        public void DriveValidatorTakesConfiguredDrivesOnly()
        {
            var validator = Host.Create<ICompileValidator>(DRIVE_VALIDATOR);
            Assert.Equal(MatchCode.Device, validator.GetMatch(Host.Id(DRIVE_TYPE, "16F7_SM_DRIVE")));
            Assert.Equal(MatchCode.Device, validator.GetMatch(Host.Id(DRIVE_TYPE, "16F7_MX300_VEL_MODULE")));
            Assert.Equal(MatchCode.Unknown, validator.GetMatch(Host.Id(DRIVE_TYPE, "16F7_SM_AXIS")));
            Assert.Equal(MatchCode.Unknown, validator.GetMatch(null));
        }

        // Job: device update of drives: the C2000 mapping takes the C2000 drives (position or velocity) only.
        [Fact]
        public void C2000MappingMatchesC2000Drives()
        {
            var mapping = Host.Create<PelreLin.FenlaRex.Core.Interface.Services.DeviceConverter.DeviceMapping.IDeviceMapping>(C2000_DEVICE_MAPPING);
            Assert.Equal(PelreLin.FenlaRex.Core.Interface.Services.DeviceConverter.DeviceMapping.MatchCode.Special,
                mapping.GetMatch(Host.Device(DRIVE_TYPE, "16F7_C2000_VEL_DRIVE"), null));
            Assert.Equal(PelreLin.FenlaRex.Core.Interface.Services.DeviceConverter.DeviceMapping.MatchCode.Unknown,
                mapping.GetMatch(Host.Device(DRIVE_TYPE, "16F7_SM_DRIVE"), null));
            Assert.True(mapping.InitSourceDevice(Host.Device(DRIVE_TYPE, "16F7_C2000_POS_DRIVE"), null));
        }

        // Job: homing pages in user units: a homing speed in user units per second is turned into the drive's pulses per
        // second under the axis scaling (increments per motor turn / scaling units, gear output : motor turns).
        [Theory]
        [InlineData("3", "10000", "1", "1", "1", 30000u)]
        [InlineData("3", "10000", "2", "1", "1", 15000u)]
        [InlineData("3", "10000", "1", "2", "1", 15000u)]
        [InlineData("x", "10000", "1", "1", "1", 0u)]
        public void HomingSpeedInUserUnitsBecomesPulsesPerSecond(string speed, string incs, string units, string gearOutput, string motorTurns, uint expected)
        {
            Assert.Equal(expected, Utility.ConvertToPUUPerSecond(speed, incs, units, gearOutput, motorTurns));
        }
    }
}

namespace PelreLin.FenlaRex.SoftMotionAxis.Tests
{
    using PELTELOR.ElreVia.DeviceEditor;

    public class EditorTests
    {
        const string CONNECTOR_EDITOR_FACTORY = "{C0EC1C8D-7485-47DE-AAD6-4FF864E12D3A}";

        // Jobs: the motion axis editors (EtherCAT axis, light positioning/velocity axis, free encoder) are given to the child
        // connector of the axes the editor configuration names, and to no other connector or device.
        [Fact]
        public void EditorFactoryTakesTheChildConnectorOfConfiguredAxes()
        {
            var factory = Host.Create<IConnectorEditorFactory>(CONNECTOR_EDITOR_FACTORY);
            Assert.Equal(100, factory.GetMatch(Host.Device(1024, "16F7_SM_AXIS"), new TestConnector { ConnectorId = 0 }));
            Assert.Equal(100, factory.GetMatch(Host.Device(1024, "16F7_DML_VEL_AXIS"), new TestConnector { ConnectorId = 0 }));
            Assert.Equal(100, factory.GetMatch(Host.Device(1024, "16F7_DMC_ENCODER"), new TestConnector { ConnectorId = 0 }));
            Assert.Equal(-1, factory.GetMatch(Host.Device(1024, "16F7_SM_AXIS"), new TestConnector { ConnectorId = 0, ConnectorRole = ConnectorRole.Parent }));
            Assert.Equal(-1, factory.GetMatch(Host.Device(1024, "16F7_SM_AXIS"), new TestConnector { ConnectorId = 1 }));
            Assert.Equal(-1, factory.GetMatch(Host.Device(1024, "7002 0001"), new TestConnector { ConnectorId = 0 }));
            Assert.Equal(-1, factory.GetMatch(Host.Device(1024, "16F7_SM_AXIS"), null));
        }

        // Job: native pages of the host's editor for drives with their own scaling: an EtherCAT motion axis shows no I/O
        // mapping or basic page (the part's pages replace them); devices the configuration does not name are left to the host.
        [Fact]
        public void NativePagesOfConfiguredAxesAreHidden()
        {
            var factory = Host.Create<EditorPagesAppearanceFactory>(EDITOR_PAGES_APPEARANCE_FACTORY);
            var axis = new TestConnector { ConnectorId = 0, Device = Host.Device(1024, "16F7_SM_AXIS") };
            Assert.Equal(100, factory.ShowEditor(0, System.Guid.Empty, axis, new TestPage("IoMappingEditorPage"), out bool show));
            Assert.False(show);
            Assert.Equal(100, factory.ShowEditor(0, System.Guid.Empty, axis, new TestPage("EncoderPage"), out show));
            Assert.True(show);
            var other = new TestConnector { ConnectorId = 0, Device = Host.Device(1024, "7002 0001") };
            Assert.Equal(-1, factory.ShowEditor(0, System.Guid.Empty, other, new TestPage("IoMappingEditorPage"), out show));
            Assert.True(show);
        }

        const string EDITOR_PAGES_APPEARANCE_FACTORY = "{0DC41E8C-32A5-4774-805A-94B20CA74E8D}";

        class TestPage : IEditorPage
        {
            public TestPage(string name) { Control = new System.Windows.Forms.Control { Name = name }; }
            public System.Windows.Forms.Control Control { get; }
            public System.Drawing.Icon Icon => null;
            public string PageName => Control.Name;
        }

        class TestConnector : IConnector
        {
            public IDeviceObject Device { get; set; }
            public int ConnectorId { get; set; }
            public int HostPath => -1;
            public int ModuleType => 0;
            public string Interface => "Common.SoftMotion";
            public string VisibleInterfaceName => Interface;
            public ConnectorRole ConnectorRole { get; set; } = ConnectorRole.Child;
            public bool IsExplicit => false;
            public IParameterSet HostParameterSet => null;
            public IDeviceObject GetDeviceObject() => Device;
        }
    }
}
