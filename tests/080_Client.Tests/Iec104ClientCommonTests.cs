using System.Linq;
using Iec104.Client;
using Iec104.Common;
using Xunit;

namespace Client.Tests
{
    public class Iec104ClientCommonTests
    {
        [Fact]
        public void ClientTypesAreAllTypesButTheShortFloatingPointValues()
        {
            Assert.Equal("160E 1042", Iec104ClientCommon.DeviceId);
            Assert.DoesNotContain(13, Iec104ClientCommon.AllClientTypes);
            Assert.DoesNotContain(14, Iec104ClientCommon.AllClientTypes);
            Assert.Equal(Iec104Types.AllTypes.Count - 2, Iec104ClientCommon.AllClientTypes.Count);
            Assert.Equal(Iec104Types.AllTypes.Where(t => t != 13 && t != 14), Iec104ClientCommon.AllClientTypes);
        }
    }
}
