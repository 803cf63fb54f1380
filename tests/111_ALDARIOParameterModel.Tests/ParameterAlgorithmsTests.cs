using ALDARIO.ParameterModel.ViewModel.Parameter;
using ALDARIO.ParameterModel.ViewModel.Enums;
using ALDARIO.ParameterModel.ViewModel.PlainTexts;
using Xunit;

namespace ALDARIO.ParameterModel.Tests
{
    public class ParameterAlgorithmsTests
    {
        /// <summary>
        /// A parameter whose raw device values are scaled by 1/Divisor.
        /// </summary>
        private class Parameter : IXML_ParameterBaseViewModel
        {
            // members of the description that part 091 reads (not used here)
            public int Address => 0;
            public string LocalizedName => FullName;
            public bool IsDummy => false;
            public IXML_ParameterViewModel MainParameter => null;
            public int DefaultValue => 0;
            public bool IsWriteOnly => false;
            public bool IsWriteAlways => false;
            public bool IsReadOnlyForUpDownload => false;
            public bool IsSetProgrammable => false;
            public ALDARIO.ParameterModel.CANopenType CANopenType => ALDARIO.ParameterModel.CANopenType.VAR;
            public bool IsOperatorParameter => false;
            public string DeviceValueToString(int deviceValue) => deviceValue.ToString();
            public ALDARIOParameterType ParameterType { get; set; }
            public SpecialDisplayFormat DisplayFormat { get; set; }
            public bool IsSigned { get; set; }
            public bool IsHexDisplay { get; set; }
            public int HexPlaces { get; set; }
            public int DecimalPlaces { get; set; }
            public bool IsDecimalValueSupressed { get; set; }
            public bool IsByteDecimalDisplay { get; set; }
            public bool IsValueWithoutPlainTextNOTDisplayed { get; set; }
            public string Unit { get; set; }
            public IXML_PlainTextViewModel PlainText { get; set; }
            public CalculationModes CalculationMode { get; set; }
            public int Offset { get; set; }
            public int Multiplier { get; set; } = 1;
            public int LowerLimit { get; set; }
            public int UpperLimit { get; set; }
            public int Divisor { get; set; } = 1;
            public double NormalizeValue(int deviceValue) => (double)deviceValue / Divisor;
            public string IDText { get; set; }
            public string FullName { get; set; }
            public IXML_DeviceViewModel Device { get; set; }
        }

        private class PlainTextEntry : IXML_PlainTextSubDefinitionViewModel
        {
            public int Value { get; set; }
            public string LocalizedName { get; set; }
            public string Name1 { get; set; }
            public string Name2 { get; set; }
            public string Name3 { get; set; }
            public string Name4 { get; set; }
            public string Name5 { get; set; }
            public string Name6 { get; set; }
            public string Name7 { get; set; }
            public string Name8 { get; set; }
        }

        [Fact]
        public void DefaultFormatCoversTheWiderLimitAndTheDecimals()
        {
            var parameter = new Parameter { LowerLimit = -1505, UpperLimit = 992, Divisor = 10, DecimalPlaces = 2 };

            Assert.Equal("000.00", ALDARIOParameterAlgorithms.GetDefaultFormatStringForParameter(parameter));
            Assert.Equal("00000.00", ALDARIOParameterAlgorithms.GetDefaultFormatStringForParameter(null));
        }

        [Fact]
        public void DataTypeRangeAcceptsSignedOrUnsignedValuesOfTheWidth()
        {
            var byteParameter = new Parameter { ParameterType = ALDARIOParameterType.Byte };
            var wordParameter = new Parameter { ParameterType = ALDARIOParameterType.Word };

            Assert.True(ALDARIOParameterAlgorithms.CheckDataTypeRange(byteParameter, -128));
            Assert.True(ALDARIOParameterAlgorithms.CheckDataTypeRange(byteParameter, 255));
            Assert.False(ALDARIOParameterAlgorithms.CheckDataTypeRange(byteParameter, 256));
            Assert.False(ALDARIOParameterAlgorithms.CheckDataTypeRange(wordParameter, -32769));
        }

        [Fact]
        public void PlainTextMatchOfAWordIgnoresSignExtension()
        {
            Assert.True(ALDARIOParameterAlgorithms.MatchesWithPlaintext(ALDARIOParameterType.Word, -1, 0xFFFF, 0xFFFF));
            Assert.False(ALDARIOParameterAlgorithms.MatchesWithPlaintext(ALDARIOParameterType.Long, -1, 0xFFFF, 0xFFFE));
        }

        [Fact]
        public void PlainTextEntryIsShownInHexOnlyWhenAllowed()
        {
            var parameter = new Parameter { IsHexDisplay = true, HexPlaces = 4 };
            var entry = new PlainTextEntry { Value = 26, Name1 = "Stop", Name2 = "" };

            Assert.Equal("001Ah: Stop", ALDARIOParameterAlgorithms.GetPtSubDefDisplayString(entry, parameter, true, 2));
            Assert.Equal("26: Stop", ALDARIOParameterAlgorithms.GetPtSubDefDisplayString(entry, parameter, false, 2));
        }

        [Fact]
        public void UnsignedPlainTextValueIsShownWithoutSign()
        {
            var entry = new PlainTextEntry { Value = -1, LocalizedName = "All" };

            Assert.Equal("4294967295: All", ALDARIOParameterAlgorithms.GetPtSubDefDisplayString(entry, new Parameter(), false));
            Assert.Equal("-1: All", ALDARIOParameterAlgorithms.GetPtSubDefDisplayString(entry, new Parameter { IsSigned = true }, false));
        }

        [Fact]
        public void SignedWordAndByteAreSignExtended()
        {
            Assert.Equal(-32767, ALDARIOParameterAlgorithms.SignCorrectedValue(new Parameter { IsSigned = true, ParameterType = ALDARIOParameterType.Word }, 0x8001));
            Assert.Equal(-1, ALDARIOParameterAlgorithms.SignCorrectedValue(new Parameter { IsSigned = true, ParameterType = ALDARIOParameterType.Byte }, 0xFF));
            Assert.Equal(0xFF, ALDARIOParameterAlgorithms.SignCorrectedValue(new Parameter { ParameterType = ALDARIOParameterType.Byte }, 0xFF));
        }

        [Fact]
        public void LocalizedNameFallsBackToTheFirstLanguageAndRefusesOtherIndexes()
        {
            var entry = new PlainTextEntry { Name1 = "Run", Name3 = "Marche" };

            Assert.Equal("Marche", ALDARIOParameterAlgorithms.GetLocalizedName(entry, 3));
            Assert.Equal("Run", ALDARIOParameterAlgorithms.GetLocalizedName(entry, 8));
            Assert.Equal(string.Empty, ALDARIOParameterAlgorithms.GetLocalizedName(new PlainTextEntry(), 1));
            Assert.Throws<InvalidLanguageIndexException>(() => ALDARIOParameterAlgorithms.GetLocalizedName(entry, 9));
        }

        [Fact]
        public void OperatorAddressIsMarkedByBitSeven()
        {
            Assert.True(ALDARIOParameterConstants.IsOperatorAddress(0x180));
            Assert.False(ALDARIOParameterConstants.IsOperatorAddress(0x7F));
        }
    }
}
