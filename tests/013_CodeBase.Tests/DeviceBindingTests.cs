using System.Linq;
using CodeBase.DeviceBinding;
using CodeBase.DeviceBinding.ParameterBinding;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CodeBase.Tests
{
    /// <summary>A device's settings bound to its parameters.</summary>
    [DeviceBind("TEST_SETTINGS", "")]
    [ConnectorBind("TestBus")]
    public class SettingsBinding : IDeviceBinding
    {
        [ParameterBind(1)]
        public int Port { get; set; }

        [ParameterBind(2)]
        public bool Enabled { get; set; }

        [ParameterBind(3)]
        public string Name { get; set; }

        public IMetaObject MetaObject { get; private set; }

        public void SetDeviceBinding(IMetaObject metaObject) => MetaObject = metaObject;
    }

    /// <summary>The entries of a device's parameter list (header 100).</summary>
    [DeviceBind("TEST_LIST", "")]
    [ConnectorBind("TestBus")]
    [ParametersListHeader(100)]
    public class EntryBinding : IDeviceBinding, IDeviceIndexed
    {
        [ParameterBind("Address")]
        public int Address { get; set; }

        public int Index { get; set; }

        public IMetaObject MetaObject { get; private set; }

        public void SetDeviceBinding(IMetaObject metaObject) => MetaObject = metaObject;
    }

    public class DeviceBindingTests
    {
        static IMetaObject SettingsDevice(string port = "502")
        {
            return TestDevices.Add("TEST_SETTINGS", "TestBus",
                TestDevices.Param(1, port, "UINT", "1", "65535"), TestDevices.Param(2, "FALSE", "BOOL"), TestDevices.Param(3, "plc", "STRING(20)"));
        }

        static Parameter Entry(long id, string address)
        {
            var entry = new Parameter { Id = id, BaseType = "ENTRY" };
            entry.Elements["Address"] = TestDevices.Param(0, address, "UINT");
            return entry;
        }

        static IMetaObject ListDevice()
        {
            var header = new Parameter { Id = 100, BaseType = "HEADER" };
            header.Elements["FirstParameterId"] = TestDevices.Param(0, "110", "UDINT");
            header.Elements["Count"] = TestDevices.Param(0, "2", "UDINT");
            return TestDevices.Add("TEST_LIST", "TestBus", header, Entry(110, "7"), Entry(111, "9"));
        }

        [Fact]
        public void TheAdapterLoadsAndSavesTheBoundParametersOfADevice()
        {
            IMetaObject device = SettingsDevice();
            var adapter = new DeviceAdapter(typeof(SettingsBinding));

            var settings = (SettingsBinding)adapter.LoadDevices(device).Single();
            var loaded = new object[] { settings.Port, settings.Enabled, settings.Name };
            settings.Port = 2404;
            settings.Enabled = true;
            adapter.SaveDevice(settings);

            Assert.Equal(new object[] { 502, false, "plc" }, loaded);
            IParameterSet parameters = TestDevices.ParametersOf(device);
            Assert.Equal(new[] { "2404", "TRUE", "plc" }, new[] { 1L, 2L, 3L }.Select(id => parameters.GetParameter(id).Value));
        }

        [Fact]
        public void ABindingOfAnotherDeviceIsNotLoaded()
        {
            IMetaObject device = TestDevices.Add("OTHER", "TestBus", TestDevices.Param(1, "1"));

            Assert.Empty(new DeviceAdapter(typeof(SettingsBinding)).LoadDevices(device));
        }

        [Fact]
        public void EachEntryOfAParameterListIsOneBindingAndSavingTheWholeListRewritesItsHeader()
        {
            IMetaObject device = ListDevice();
            var adapter = new DeviceAdapter(typeof(EntryBinding));

            var entries = adapter.LoadDevices(device).Cast<EntryBinding>().ToList();
            var added = new EntryBinding { Address = 12 };
            added.SetDeviceBinding(device);
            entries.Add(added);
            adapter.SaveDevices(entries, isSavingCompleteList: true);

            Assert.Equal(new[] { 7, 9 }, entries.Take(2).Select(e => e.Address));
            ParametersListHeader header = adapter.GetParametersListHeader(typeof(EntryBinding), device);
            Assert.Equal(new object[] { 110L, 3 }, new object[] { header.FirstParameterId, header.Count });
            Assert.Equal("12", TestDevices.ParametersOf(device).GetParameter(112).SubElements["Address"].Value);
        }

        [Fact]
        public void CleaningAParameterListRemovesItsEntriesAndEmptiesItsHeader()
        {
            IMetaObject device = ListDevice();
            var adapter = new DeviceAdapter(typeof(EntryBinding));

            adapter.CleanParametersList(typeof(EntryBinding), device);

            Assert.Equal(0, adapter.GetParametersListHeader(typeof(EntryBinding), device).Count);
            Assert.Equal(new[] { 100L }, TestDevices.ParametersOf(device).Cast<IParameter>().Select(p => p.Id));
            Assert.Empty(adapter.LoadDevices(device));
        }

        [Fact]
        public void AValueOutsideTheRangeOfItsParameterFailsTheDefaultRangeCheck()
        {
            IMetaObject device = SettingsDevice();
            var adapter = new DeviceAdapter(typeof(SettingsBinding));
            var settings = (SettingsBinding)adapter.LoadDevices(device).Single();

            Assert.Null(adapter.Verifier(settings, nameof(SettingsBinding.Port)));
            settings.Port = 70000;
            var message = adapter.Verifier(settings, nameof(SettingsBinding.Port));

            Assert.Equal(Severity.Error, message.Severity);
            Assert.Contains("70000", message.Text);
        }

        [Fact]
        public void ThePropertyDescriptionComesFromTheBoundParameter()
        {
            IMetaObject device = SettingsDevice();
            var adapter = new DeviceAdapter(typeof(SettingsBinding));
            var settings = adapter.LoadDevices(device).Single();

            PropertyDescription port = adapter.GetPropertyDescription(settings, nameof(SettingsBinding.Port));

            Assert.Equal(new object[] { "UINT", true, "1", "65535" }, new object[] { port.BaseType, port.IsRangeType, port.MinValue, port.MaxValue });
            Assert.Null(adapter.GetPropertyDescription(settings, "NoSuchProperty"));
        }
    }
}
