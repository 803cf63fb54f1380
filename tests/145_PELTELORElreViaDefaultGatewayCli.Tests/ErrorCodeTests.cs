using Xunit;

namespace PELTELOR.ElreVia.DefaultGatewayClient.Tests
{
    public class ErrorCodeTests
    {
        /// <summary>Result codes read from the wire map to their names, in each group.</summary>
        [Fact]
        public void WireCodesMapToResults()
        {
            Assert.Equal(ERROR.Pending, (ERROR)0x000A);
            Assert.Equal(ERROR.NetNotConnected, (ERROR)0x0101);
            Assert.Equal(ERROR.CHSTimeout, (ERROR)0x0182);
            Assert.Equal(ERROR.CHCTimeout, (ERROR)0x01A2);
            Assert.Equal(ERROR.GWInvalidConn, (ERROR)0x01C8);
            Assert.Equal(ERROR.TLS_CERT_EXPIRED, (ERROR)0x0622);
        }
    }
}
