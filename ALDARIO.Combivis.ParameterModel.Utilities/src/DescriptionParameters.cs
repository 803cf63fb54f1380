// Missing vendor code (ALDARIO.Combivis.ParameterModel.Utilities), written for part 091: the parameters of a loaded description (Paras/Para of the LibraryRoot layout part 105 reads).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ALDARIO.ParameterModel;
using ALDARIO.ParameterModel.Interfaces.Utilities;
using ALDARIO.ParameterModel.ViewModel;
using ALDARIO.ParameterModel.ViewModel.Enums;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using ALDARIO.ParameterModel.ViewModel.PlainTexts;
using PELTELOR.ElreVia.Core.Components;
using IXML_DeviceViewModel = ALDARIO.ParameterModel.ViewModel.IXML_DeviceViewModel;

namespace ALDARIO.Combivis.ParameterModel.Utilities
{
    /// <summary>
    /// A parameter as a description holds it (element names of part 105's XML model: Adr, IDtxt, Name1, DefVal,
    /// LowerLim, UpperLim, Prop1, Prop2, Multiplier, Divisor, Offset, NormFlags, CANopenType, ArrayLength,
    /// SubIndex0Writeable, SubParas/SubPara). The flags are the bits of part 105's ParameterModelConstants.
    /// </summary>
    internal class DescriptionParameter : IXML_ParameterBaseViewModel
    {
        // bits of ParameterModelConstants (part 105)
        const long prop1TypeParameterBitMask = 0xC0, prop1TypeParameterWord = 0x40, prop1TypeParameterLong = 0x80;
        const long prop1SignIsSigned = 0x400, prop1IsSetProgrammable = 0x800, prop1IsWriteableBitMask = 0xF000000;
        const long prop2ValueWithoutPlainTextIsNotDisplayed = 0x400, prop2WriteAlways = 0x1000, prop2WriteOnly = 0x2000;
        const long prop2ExcludeFromCompleteList = 0x4000, prop2DecimalValueOfPlainTextIsSuppressed = 0x10000;
        const long prop2ReadOnlyForUpDownload = 0x20000, prop2AddressedIndirectly = 0x400000;
        const int normflagsCalculationMode2 = 0x40, normflagsRepresentationBitMask = 0xF00, normflagsRepresentationHex = 0x600;

        static readonly Guid GUID_ParameterValueFormatter = new Guid("{D44D479B-7AA6-41B2-87F2-7DF907BD262A}");

        public long Properties1 { get; set; }
        public long Properties2 { get; set; }
        public int NormFlags { get; set; }

        public int Address { get; set; }
        public string IDText { get; set; } = string.Empty;
        public string LocalizedName { get; set; } = string.Empty;
        public string FullName { get { return string.IsNullOrEmpty(IDText) ? LocalizedName : IDText + " " + LocalizedName; } }
        public ALDARIO.ParameterModel.ViewModel.Parameter.IXML_DeviceViewModel Device { get; set; }
        public virtual bool IsDummy { get { return false; } }
        public virtual IXML_ParameterViewModel MainParameter { get; set; }
        public int DefaultValue { get; set; }
        public int LowerLimit { get; set; }
        public int UpperLimit { get; set; }
        public int Offset { get; set; }
        public int Multiplier { get; set; } = 1;
        public int Divisor { get; set; } = 1;
        public virtual CANopenType CANopenType { get { return CANopenType.VAR; } }
        public bool IsOperatorParameter { get; set; }

        public ALDARIOParameterType ParameterType
        {
            get
            {
                switch (Properties1 & prop1TypeParameterBitMask)
                {
                    case 0: return ALDARIOParameterType.Byte;
                    case prop1TypeParameterWord: return ALDARIOParameterType.Word;
                    case prop1TypeParameterLong: return ALDARIOParameterType.Long;
                    default: return ALDARIOParameterType.Unknown;
                }
            }
        }

        public SpecialDisplayFormat DisplayFormat { get; set; }
        public bool IsSigned { get { return (Properties1 & prop1SignIsSigned) != 0; } }
        public bool IsHexDisplay { get { return (NormFlags & normflagsRepresentationBitMask) == normflagsRepresentationHex; } }
        public int HexPlaces { get { return ParameterType == ALDARIOParameterType.Byte ? 2 : ParameterType == ALDARIOParameterType.Word ? 4 : 8; } }
        public int DecimalPlaces { get; set; }
        public bool IsDecimalValueSupressed { get { return (Properties2 & prop2DecimalValueOfPlainTextIsSuppressed) != 0; } }
        public bool IsByteDecimalDisplay { get { return false; } }
        public bool IsValueWithoutPlainTextNOTDisplayed { get { return (Properties2 & prop2ValueWithoutPlainTextIsNotDisplayed) != 0; } }
        public string Unit { get; set; } = string.Empty;
        public IXML_PlainTextViewModel PlainText { get { return null; } }
        public CalculationModes CalculationMode { get { return (NormFlags & normflagsCalculationMode2) != 0 ? CalculationModes.Mode2 : CalculationModes.Mode1; } }

        public bool IsWriteOnly { get { return (Properties2 & prop2WriteOnly) != 0; } }
        public bool IsWriteAlways { get { return (Properties2 & prop2WriteAlways) != 0; } }
        public bool IsReadOnlyForUpDownload { get { return (Properties2 & prop2ReadOnlyForUpDownload) != 0; } }
        public bool IsSetProgrammable { get { return (Properties1 & prop1IsSetProgrammable) != 0; } }
        public bool IsWriteable { get { return (Properties1 & prop1IsWriteableBitMask) != 0; } }
        public bool IsExcludedFromCompleteList { get { return (Properties2 & prop2ExcludeFromCompleteList) != 0; } }
        public bool IsIndirectAddressedParameter { get { return (Properties2 & prop2AddressedIndirectly) != 0; } }

        public double NormalizeValue(int deviceValue)
        {
            return ALDARIO.Utilities.ParameterHandling.GeneralParameterValueFormatter.NormalizeValue(deviceValue, DisplayFormat == SpecialDisplayFormat.FLOAT, CalculationMode, Offset, Multiplier, Divisor);
        }

        /// <summary>Formats through the parameter value formatter (part 110) when it is loaded; else the plain number.</summary>
        public string DeviceValueToString(int deviceValue)
        {
            IParameterValueFormatter formatter = null;
            try
            {
                formatter = ComponentManager.Singleton.TryCreateInstance<IParameterValueFormatter>(GUID_ParameterValueFormatter);
            }
            catch (Exception)
            {
            }
            return formatter != null ? formatter.DeviceValueToString(deviceValue, this) : deviceValue.ToString(CultureInfo.InvariantCulture);
        }

        internal static int ParseAddress(string text)
        {
            text = (text ?? string.Empty).Trim();
            if (text.EndsWith("h", StringComparison.OrdinalIgnoreCase))
                return int.Parse(text.Substring(0, text.Length - 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return int.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        static long number(XElement e, string name, long fallback)
        {
            string text = (string)e.Element(name);
            if (string.IsNullOrWhiteSpace(text))
                return fallback;
            return ParseAddress(text);
        }

        internal void ReadFrom(XElement e)
        {
            if (e.Element("Adr") != null)
                Address = ParseAddress((string)e.Element("Adr"));
            IDText = (string)e.Element("IDtxt") ?? string.Empty;
            LocalizedName = ((string)e.Element("Name1") ?? string.Empty).Trim();
            DefaultValue = (int)number(e, "DefVal", 0);
            LowerLimit = (int)number(e, "LowerLim", 0);
            UpperLimit = (int)number(e, "UpperLim", 0);
            Properties1 = number(e, "Prop1", 0);
            Properties2 = number(e, "Prop2", 0);
            Multiplier = (int)number(e, "Multiplier", 1);
            Divisor = (int)number(e, "Divisor", 1);
            Offset = (int)number(e, "Offset", 0);
            NormFlags = (int)number(e, "NormFlags", 0);
            Unit = (string)e.Element("Unit") ?? string.Empty;
        }
    }

    /// <summary>A main parameter (VAR, or ARRAY/STRUCT with its elements).</summary>
    internal class DescriptionMainParameter : DescriptionParameter, IXML_ParameterViewModel
    {
        CANopenType _canOpenType;

        public override CANopenType CANopenType { get { return _canOpenType; } }
        public override IXML_ParameterViewModel MainParameter { get { return this; } set { } }
        public int ArrayLengthOrStructSize { get; set; }
        public IList<IXML_SubParameterViewModel> SubParameters { get; } = new List<IXML_SubParameterViewModel>();
        public bool SubIndex0Writeable { get; set; }
        /// <summary>The config ids the parameter is found in (Founds; empty: all of its file).</summary>
        public List<int> ConfigIDs { get; } = new List<int>();

        internal static DescriptionMainParameter Read(XElement e)
        {
            var p = new DescriptionMainParameter();
            p.ReadFrom(e);
            string type = (string)e.Element("CANopenType");
            CANopenType t;
            p._canOpenType = type != null && Enum.TryParse(type.Trim(), true, out t) ? t : CANopenType.VAR;
            p.ArrayLengthOrStructSize = (int?)e.Element("ArrayLength") ?? 0;
            p.SubIndex0Writeable = string.Equals((string)e.Element("SubIndex0Writeable"), "true", StringComparison.OrdinalIgnoreCase);
            p.ConfigIDs.AddRange(((string)e.Element("Founds") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => int.Parse(x.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture)));
            byte subIndex = 0;
            foreach (XElement sub in e.Elements("SubParas").Elements("SubPara"))
            {
                var s = new DescriptionSubParameter { SubIndex = subIndex++, Main = p, Address = p.Address };
                s.ReadFrom(sub);
                p.SubParameters.Add(s);
            }
            if (p.SubParameters.Count > 0 && p.ArrayLengthOrStructSize == 0)
                p.ArrayLengthOrStructSize = p.SubParameters.Count - 1;
            return p;
        }

        internal DescriptionMainParameter CopyFor(ALDARIO.ParameterModel.ViewModel.Parameter.IXML_DeviceViewModel device, bool operatorParameter)
        {
            var copy = (DescriptionMainParameter)MemberwiseClone();
            copy.Device = device;
            copy.IsOperatorParameter = operatorParameter;
            return copy;
        }
    }

    internal class DescriptionSubParameter : DescriptionParameter, IXML_SubParameterViewModel
    {
        public byte SubIndex { get; set; }
        public DescriptionMainParameter Main { get; set; }
        public override IXML_ParameterViewModel MainParameter { get { return Main; } set { } }
    }

    /// <summary>Stands for an address a configuration has no parameter at.</summary>
    internal class DummyParameter : DescriptionMainParameter
    {
        public DummyParameter(int address, ALDARIO.ParameterModel.ViewModel.Parameter.IXML_DeviceViewModel device)
        {
            Address = address;
            Device = device;
            LocalizedName = string.Format(CultureInfo.InvariantCulture, "{0:X4}h", address);
        }

        public override bool IsDummy { get { return true; } }
    }

    internal class ParameterGroup : IXML_ParameterGroupViewModel
    {
        public string Name { get; set; }
        public bool IsWizardGroup { get; set; }
        public IList<IXML_ParameterViewModel> Parameters { get; } = new List<IXML_ParameterViewModel>();
    }

    internal class InitParameter : IXML_InitParameterViewModel
    {
        public IXML_ParameterBaseViewModel Parameter { get; set; }
    }
}
