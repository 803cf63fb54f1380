using System;
using PelreLin.FenlaRex.ModbusEditor.Common;
using Xunit;

namespace PelreLin.FenlaRex.ModbusEditor.Tests
{
    /// <summary>The address and number rules the pages and checks share.</summary>
    public class UtilityFaultTests
    {
        [Theory]
        [InlineData(0u, 10u, 10u, 5u, true)]    // MW 0..9, QW 10..14: adjacent
        [InlineData(0u, 10u, 9u, 5u, false)]    // QW starts inside MW
        [InlineData(0u, 0u, 0u, 5u, true)]      // an empty area overlaps nothing
        public void HoldingRegisterAreas_OverlapAsHalfOpenRanges(uint mwStart, uint mwQuantity, uint qwStart, uint qwQuantity, bool valid)
        {
            Assert.Equal(valid, Utility.IsValidModbusHoldReg(mwStart, mwQuantity, qwStart, qwQuantity));
        }

        [Fact]
        public void CoilAreas_CountTheirQuantityInWordsOf16Coils()
        {
            Assert.False(Utility.IsValidModbusCoils(0, 1, 15, 1));
            Assert.True(Utility.IsValidModbusCoils(0, 1, 16, 1));
        }

        [Fact]
        public void NumbersAreReadInDecimalIECOrLowerCaseHex_AndWordsSwapInPairsOnly()
        {
            Assert.True(Common.Utilities.Instance.TryParseUint("0x1F", out uint hex));
            Assert.Equal(31u, hex);
            Assert.True(Common.Utilities.Instance.TryParseUint("16#20", out uint iec));
            Assert.Equal(32u, iec);
            Assert.False(Common.Utilities.Instance.TryParseUint("0xZZ", out _));
            Assert.Equal(new byte[] { 2, 1, 4, 3 }, new byte[] { 1, 2, 3, 4 }.ByteArraySwap());
            Assert.Throws<FormatException>(() => new byte[] { 1, 2, 3 }.ByteArraySwap());
        }
    }
}
