using Hadron;
using Xunit;

namespace Hadron.Tests
{
    public class HadronCommonTests
    {
        [Fact]
        public void CpuVariantsDifferOnlyInTheirSuffix()
        {
            Assert.Equal(CpuCommon.HX3040DeviceId + "R", CpuCommon.HX3040RDeviceId);
            Assert.Equal("Nexto.HX3040", CpuCommon.HX3040ConnectorInterfaceName);
            Assert.Equal("Veltebex.Hadron.chm", CpuCommon.HelpFile);
        }
    }
}
