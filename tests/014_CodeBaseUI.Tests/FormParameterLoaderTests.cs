using System.Windows.Forms;
using CodeBase.DeviceBinding;
using CodeBase.DeviceBinding.ParameterBinding;
using CodeBase.DeviceBinding.Verifiers;
using CodeBase.Tests;
using CodeBaseUI.Loader;
using iptb;
using PELTELOR.ElreVia.Core.Objects;
using UtilityUI.Controls;
using Xunit;

namespace CodeBaseUI.Tests
{
    /// <summary>The settings of a device a form edits.</summary>
    [DeviceBind("TEST_FORM", "")]
    [ConnectorBind("TestBus")]
    public class FormBinding : IDeviceBinding
    {
        [ParameterBind(1)]
        public int Port { get; set; }

        [ParameterBind(4)]
        public string Address { get; set; }

        [ParameterBind(9, IgnoreWhenNonExistent = true)]
        public int Missing { get; set; }

        public IMetaObject MetaObject { get; private set; }

        public void SetDeviceBinding(IMetaObject metaObject) => MetaObject = metaObject;
    }

    /// <summary>The same device's settings, with a check of the whole device that reserves port 7.</summary>
    [DeviceBind("TEST_FORM", "")]
    [ConnectorBind("TestBus")]
    [DevicePropertiesVerifier(typeof(ReservedPortCheck))]
    public class CheckedFormBinding : IDeviceBinding
    {
        [ParameterBind(1)]
        public int Port { get; set; }

        public IMetaObject MetaObject { get; private set; }

        public void SetDeviceBinding(IMetaObject metaObject) => MetaObject = metaObject;
    }

    public class ReservedPortCheck : IDevicePropertiesVerifier
    {
        public System.Collections.Generic.IEnumerable<IDevicePropertyMessage> Verify(DeviceAdapter deviceAdapter, IDeviceBinding deviceBinding)
        {
            if (((CheckedFormBinding)deviceBinding).Port == 7)
                yield return new DevicePropertyMessage(nameof(CheckedFormBinding.Port), "port 7 is reserved", "reserved");
        }
    }

    public class FormParameterLoaderTests
    {
        static IMetaObject Device()
        {
            return TestDevices.Add("TEST_FORM", "TestBus",
                TestDevices.Param(1, "502", "UINT", "1", "65535"), TestDevices.Param(4, "[192, 168, 0, 10]", "ARRAY [0..3] OF BYTE"));
        }

        static FormParameterLoader Loader(IMetaObject device)
        {
            return new FormParameterLoader(new DeviceAdapter(typeof(FormBinding)), new DeviceEditorWrapper(device), new ErrorProvider());
        }

        [Fact]
        public void ANumericBoxShowsTheParameterInItsRangeAndSavesAChangedValue()
        {
            IMetaObject device = Device();
            var port = new NumericUpDownExtended();
            Loader(device).LoadControl(nameof(FormBinding.Port), port);

            var shown = new object[] { port.Value, port.Minimum, port.Maximum };
            port.Value = 2404;

            Assert.Equal(new object[] { 502m, 1m, 65535m }, shown);
            Assert.Equal("2404", TestDevices.ParametersOf(device).GetParameter(1).Value);
        }

        [Fact]
        public void ADialogKeepsAChangedValueUntilSaveStoresItInTheDevice()
        {
            IMetaObject device = Device();
            var loader = new FormParameterLoader(new DeviceAdapter(typeof(FormBinding)), new DeviceEditorWrapper(device), new ErrorProvider(), isDialog: true);
            var port = new NumericUpDownExtended();
            loader.LoadControl(nameof(FormBinding.Port), port);

            port.Value = 2404;
            string before = TestDevices.ParametersOf(device).GetParameter(1).Value;
            loader.Save();

            Assert.Equal("502", before);
            Assert.Equal("2404", TestDevices.ParametersOf(device).GetParameter(1).Value);
        }

        [Fact]
        public void AnIpBoxShowsTheAddressDottedAndStoresItInTheDeviceForm()
        {
            IMetaObject device = Device();
            var address = new IPTextBox();
            Loader(device).LoadControl(nameof(FormBinding.Address), address);

            string shown = address.Text;
            address.Text = "10.0.0.5";

            Assert.Equal("192.168.0.10", shown);
            Assert.Equal("[10, 0, 0, 5]", TestDevices.ParametersOf(device).GetParameter(4).Value);
        }

        [Fact]
        public void AControlOfAParameterTheDeviceLacksIsHiddenWithItsLabel()
        {
            var control = new NumericUpDownExtended();
            var label = new Label();

            Loader(Device()).LoadControl(nameof(FormBinding.Missing), control, label);

            Assert.False(control.Visible);
            Assert.False(label.Visible);
        }

        [Fact]
        public void AReloadShowsTheErrorOfTheValueNowStoredInTheDevice()
        {
            IMetaObject device = Device();
            var errors = new ErrorProvider();
            var loader = new FormParameterLoader(new DeviceAdapter(typeof(CheckedFormBinding)), new DeviceEditorWrapper(device), errors);
            var port = new NumericUpDownExtended();
            loader.LoadControl(nameof(CheckedFormBinding.Port), port);
            // As a form does: a reloaded field is checked again.
            loader.ControlReloaded += (s, e) => loader.ValidateControl(e.PropertyName);

            TestDevices.ParametersOf(device).GetParameter(1).Value = "7";
            loader.Reload();

            Assert.Equal(7m, port.Value);
            Assert.Equal("port 7 is reserved", errors.GetError(port));
        }
    }
}
