using ALDARIO.Combivis.AddOns.PdMappingWizard;
using ALDARIO.Combivis.AddOns.PdMappingWizard.DeviceDescriptionExport;
using ALDARIO.Combivis.AddOns.PdMappingWizard.DeviceDescriptionExport.CAN;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace ALDARIO.Combivis.AddOns.PdMappingWizard.Tests
{
    /// <summary>The CAN exporter of this test, under the guid the helper asks for.</summary>
    [TypeGuid("{A387D42F-2334-4EE1-B8EA-C5A55DF22210}")]
    public class TestCANExporter : ICANDeviceDescriptionExporter
    {
        public ICANExportOptions CANExportOptions => null;
        public bool Export(ushort deviceReference, IDS301PDOConfiguration pdoConfig) => true;
        public ushort AddressOffset { get; set; }
    }

    public class PdMappingWizardInterfacesHelperTests
    {
        [Fact]
        public void CreatesANewCANExporterByItsComponentGuid()
        {
            ICANDeviceDescriptionExporter exporter = PdMappingWizardInterfacesHelper.CreateCANDeviceDescriptionExporter();

            Assert.IsType<TestCANExporter>(exporter);
            Assert.NotSame(exporter, PdMappingWizardInterfacesHelper.CreateCANDeviceDescriptionExporter());
        }
    }
}
