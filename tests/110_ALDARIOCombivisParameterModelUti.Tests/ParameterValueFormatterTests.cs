using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ALDARIO.ParameterModel.Interfaces.Utilities;
using ALDARIO.ParameterModel.ViewModel.Enums;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using ALDARIO.ParameterModel.ViewModel.PlainTexts;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace ALDARIO.Combivis.ParameterModel.Utilities.Tests
{
    public class ParameterValueFormatterTests
    {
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
            public string Unit { get; set; } = string.Empty;
            public IXML_PlainTextViewModel PlainText { get; set; }
            public CalculationModes CalculationMode { get; set; }
            public int Offset { get; set; }
            public int Multiplier { get; set; } = 1;
            public int Divisor { get; set; } = 1;
            public int LowerLimit { get; set; }
            public int UpperLimit { get; set; }
            public double NormalizeValue(int deviceValue) => deviceValue;
            public string IDText { get; set; }
            public string FullName { get; set; }
            public IXML_DeviceViewModel Device { get; set; }
        }

        private class PlainText : IXML_PlainTextViewModel
        {
            public IList<IXML_PlainTextDefinitionViewModel> PlainTextDefinitions { get; } = new List<IXML_PlainTextDefinitionViewModel>();
        }

        private class Definition : IXML_PlainTextDefinitionViewModel
        {
            public int BitMask { get; set; }
            public string LocalizedName { get; set; }
            public IList<IXML_PlainTextSubDefinitionViewModel> SubDefinitions { get; } = new List<IXML_PlainTextSubDefinitionViewModel>();
        }

        private class Entry : IXML_PlainTextSubDefinitionViewModel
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

        /// <summary>The formatter as the host creates it, by its type guid.</summary>
        private static IParameterValueFormatter NewFormatter()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            return ComponentManager.Singleton.CreateInstance<IParameterValueFormatter>(new Guid("{D44D479B-7AA6-41B2-87F2-7DF907BD262A}"));
        }

        [Fact]
        public void ShowsASignedScaledWordWithItsUnitAndReadsItBack()
        {
            var formatter = NewFormatter();
            var speed = new Parameter { ParameterType = ALDARIOParameterType.WORD, IsSigned = true, Divisor = 10, DecimalPlaces = 1, Unit = "rpm" };

            Assert.Equal("-1.0 rpm", formatter.DeviceValueToString(0xFFF6, speed));
            Assert.Equal(-10, formatter.StringToDeviceValue(" -1,0 rpm", speed));
            // Hex text is the raw value, not scaled.
            Assert.Equal(0x1A, formatter.StringToDeviceValue("1Ah", speed));
        }

        [Fact]
        public void OverlaysMatchedNamesAndShowsUnmatchedBitsOfTheirMaskInHex()
        {
            var formatter = NewFormatter();
            var plainText = new PlainText();
            var state = new Definition { BitMask = 0x0F };
            state.SubDefinitions.Add(new Entry { Value = 1, LocalizedName = "On" });
            plainText.PlainTextDefinitions.Add(state);
            plainText.PlainTextDefinitions.Add(new Definition { BitMask = 0x00FF0000 });
            var status = new Parameter { ParameterType = ALDARIOParameterType.Long, IsHexDisplay = true, HexPlaces = 8, PlainText = plainText };

            Assert.Equal("11206657: On + ABh", formatter.DeviceValueToString(0x00AB0001, status));
        }
    }
}
