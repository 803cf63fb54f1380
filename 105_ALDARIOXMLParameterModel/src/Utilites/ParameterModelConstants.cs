/*
 * Collects the shared XML encoding, bit masks and lookup values used to read packed integer fields
 * of the parameter model. A multi-bit field comes as a mask plus the values it can take after
 * masking, so callers compare (flags & mask) with one of those values; single-bit flags are tested
 * alone. Units maps the unit code held in the low bits of a values-info word to display text, and
 * IsOperatorAddress tests one address bit. Group property constants are ushort, matching the
 * ushort cast in XML_ParameterGroup.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ALDARIO.XMLParameterModel.Utilites
{
    public static class ParameterModelConstants
    {
        /// <summary>
        /// ISO-8859-1 maps each character to one byte and covers only the first 256 Unicode code
        /// points.
        /// </summary>
        public static Encoding PARAS_XML_ENCODING = Encoding.GetEncoding("ISO-8859-1");
        #region Properties
        #region Properties1 bits (according inverter definition)
        /// <summary>
        /// Read password level sits in bits 0-2: mask with 0x07 and compare with the eight levels 0
        /// to 7, e.g. 0x13 &amp; 0x07 = 3, Application.
        /// </summary>
        public const uint prop1PasswordLevelReadBitMask = 0x07;
        public const uint prop1PasswordLevelReadCPReadOnly = 0;
        public const uint prop1PasswordLevelReadCPReadWrite = 1;
        public const uint prop1PasswordLevelReadCPService = 2;
        public const uint prop1PasswordLevelReadApplication = 3;
        public const uint prop1PasswordLevelReadDriveMode = 4;
        public const uint prop1PasswordLevelReadNotUsed = 5;
        public const uint prop1PasswordLevelReadSecurity = 6;
        public const uint prop1PasswordLevelReadSupervisor = 7;

        /// <summary>
        /// Write password level sits in bits 3-5 and uses the same levels shifted left by three,
        /// e.g. Service 2 becomes 16, and 0x13 &amp; 0x38 = 0x10 gives CPService.
        /// </summary>
        public const uint prop1PasswordLevelWriteBitMask = 0x38;
        public const uint prop1PasswordLevelWriteCPReadOnly = 0;
        public const uint prop1PasswordLevelWriteCPReadWrite = 8;
        public const uint prop1PasswordLevelWriteCPService = 16;
        public const uint prop1PasswordLevelWriteApplication = 24;
        public const uint prop1PasswordLevelWriteDriveMode = 32;
        public const uint prop1PasswordLevelWriteNotUsed = 40;
        public const uint prop1PasswordLevelWriteSecurity = 48;
        public const uint prop1PasswordLevelWriteSupervisor = 56;
        /// <summary>
        /// Parameter size in bits 6-7: 0 byte, 0x40 word, 0x80 long.
        /// </summary>
        public const uint prop1TypeParameterBitMask = 0xC0;
        public const uint prop1TypeParameterByte = 0;
        public const uint prop1TypeParameterWord = 0x40;
        public const uint prop1TypeParameterLong = 0x80;
        public const uint prop1TypeParameterUnknown = 0xC0; // WARNING: Invalid type! Only used for impossible values! Intentionially 0xC0 = prop1TypeParameterBitMask! Otherwise value = 0 has to be used, because prop1TypeParameterByte = 0!
        /// <summary>
        /// Scaling result size in bits 8-9, in the same order as the parameter size field: 0,
        /// 0x100, 0x200.
        /// </summary>
        public const uint prop1TypeScalingResultBitMask = 0x300;
        public const uint prop1TypeScalingResultByte = 0;
        public const uint prop1TypeScalingResultWord = 0x100;
        public const uint prop1TypeScalingResultLong = 0x200;
        public const uint prop1TypeScalingResultUnknown = 0xC0; // WARNING: Invalid type! Only used for impossible values! Intentionially 0xC0 = prop1TypeParameterBitMask! Otherwise value = 0 has to be used, because prop1TypeParameterByte = 0!
        public const uint prop1SignIsSigned = 0x400;
        public const uint prop1IsSetProgrammable = 0x800;
        /// <summary>
        /// Each limit is a two-bit mode, lower in bits 12-13 and upper in bits 14-15; together the
        /// masks give 0xF000. E.g. 0x6000 &amp; 0x3000 = 0x2000 means lower variable always, and
        /// 0x6000 &amp; 0xC000 = 0x4000 means upper variable at power-on.
        /// </summary>
        public const uint prop1TypeLowerLimitBitMask = 0x3000;
        public const uint prop1TypeLowerLimitconstant = 0;
        public const uint prop1TypeLowerLimitVariableAtPowerOn = 0x1000;
        public const uint prop1TypeLowerLimitVariableAlways = 0x2000;
        public const uint prop1TypeUpperLimitBitMask = 0xC000;
        public const uint prop1TypeUpperLimitconstant = 0;
        public const uint prop1TypeUpperLimitVariableAtPowerOn = 0x4000;
        public const uint prop1TypeUpperLimitVariableAlways = 0x8000;
        public const uint prop1TypeBothLimitsBitMask = 0xF000;
        public const uint prop1DuringActualSetDisplayIsWritable = 0x10000;
        public const uint prop1ScalingInBackground = 0x20000;
        public const uint prop1DefaultValueIsVariable = 0x40000;
        public const uint prop1SecurityModeIsLoadDefaultOnlyOnNewDevice = 0x80000;
        /// <summary>
        /// One visibility bit per inverter type in bits 20-23 and one writable bit per type in bits
        /// 24-27; each BitMask value tests all four at once.
        /// </summary>
        public const uint prop1IsVisibleOnInverterType1 = 0x100000;
        public const uint prop1IsVisibleOnInverterType2 = 0x200000;
        public const uint prop1IsVisibleOnInverterType3 = 0x400000;
        public const uint prop1IsVisibleOnInverterType4 = 0x800000;
        public const uint prop1IsVisibleBitMask = 0xF00000;
        public const uint prop1IsWriteableOnInverterType1 = 0x1000000;
        public const uint prop1IsWriteableOnInverterType2 = 0x2000000;
        public const uint prop1IsWriteableOnInverterType3 = 0x4000000;
        public const uint prop1IsWriteableOnInverterType4 = 0x8000000;
        public const uint prop1IsWriteableBitMask = 0xF000000;
        public const uint prop1ParameterIsNotAvailableForProcessData = 0x10000000;
        public const uint prop1ParameterIsEncoderParameter = 0x20000000;
        public const uint prop1ParameterIsSystemParameter = 0x40000000;
        public const uint prop1ParameterHasVariableDisplayScaling = 0x80000000;
        #endregion
        #region Properties2 bits
        /// <summary>
        /// Properties2 is a separate word, so its bit numbering starts again at bit 0.
        /// </summary>
        public const uint prop2ParameterIsVisibleOnDisplay = 0x00000001;
        public const uint prop2ParameterIsWritableByDisplay = 0x00000002;
        public const uint prop2ParameterIsVisibleOnCombivis = 0x00000004;
        public const uint prop2ParameterIsWritableByCombivis = 0x00000008;
        /// <summary>
        /// Enter mode (bits 4-5) and display filtering (bits 6-7) are two-bit fields compared after
        /// masking, like the Properties1 fields.
        /// </summary>
        public const uint prop2EnterModeBitMask = 0x30;
        public const uint prop2EnterModeNoEnter = 0;
        public const uint prop2EnterModeEnterWithDot = 0x10;
        public const uint prop2EnterModeEnterWithoutDot = 0x20;
        public const uint prop2EnterModeEnterNotUsed = 0x30;
        public const uint prop2DisplayFilteringBitMask = 0xC0;
        public const uint prop2DisplayFilteringNoFiltering = 0;
        public const uint prop2DisplayFilteringTimeSlot = 0x40;
        public const uint prop2DisplayFilteringFilter = 0x80;
        public const uint prop2DisplayFilteringNotUsed = 0xC0;
        public const uint prop2CountModeIsRotating = 0x100;
        public const uint prop2ParameterValueCanBeChangedByInverter = 0x200;
        public const uint prop2ValueWithoutPlainTextIsNotDisplayed = 0x400;
        public const uint prop2ConfigurationParametersAreAdressedIndirectly = 0x800;
        public const uint prop2OfflineTimeBaseIsMicroSecs = 0x800;
        public const uint prop2WriteAlwaysFlagParameterIsWritten = 0x1000;
        public const uint prop2WriteOnlyFlagParameterIsWrittenOnly = 0x2000;
        public const uint prop2ExcludeParameterFromCompleteList = 0x4000;
        public const uint prop2ParameterNotPermittedAsCP = 0x8000;
        public const uint prop2DecimalValueOfPlainTextIsSuppressed = 0x10000;
        public const uint prop2ParameterIsReadOnlyForUpDownloadLists = 0x20000;
        public const uint prop2ParameterIsProtected = 0x40000;
        public const uint prop2ParameterOnlyWritableDuringNopOrError = 0x80000;
        public const uint prop2InvisibleParameterIsNotInitialized = 0x100000;
        public const uint prop2DisplayOfStatesNopOrLs = 0x200000;
        public const uint prop2ParameterIsAddressedIndirectly = 0x400000;
        public const uint prop2ParameterIsNotSetProgrammableForFocSychron = 0x800000;
        public const uint prop2ParameterIsNotScaledDuringInitOrCopy = 0x1000000;
        public const uint prop2InvisibleParameterIsNotScaled = 0x2000000;
        public const uint prop2ParameterIsEnabledForAnalogSetting = 0x4000000;
        public const uint prop2CustomerDefaultValueIsDisabled = 0x8000000;
        public const uint prop2IsPowerUnitParameterWithSameValuesForAll = 0x10000000;        
        /// <summary>
        /// Joins the write-always, write-only and read-only-for-up/download bits: 0x1000 | 0x2000 |
        /// 0x20000 = 0x23000.
        /// </summary>
        public const uint prop2RWBitMask = 0x23000;
        /// <summary>
        /// Covers bits 0-28, up to the highest defined flag 0x10000000; bits 29-31 fall outside it.
        /// </summary>
        public const uint properties2UsedBits = 0x1FFFFFFF;
        #endregion
        #endregion
        #region ValuesInfoFlags bits (according inverter definition)
        /// <summary>
        /// The unit code in bits 0-5 is a key into Units, e.g. flags 0x0611 give unit 0x11 (1/min),
        /// calculation mode 1 (0x0611 &amp; 0xC0 = 0) and representation 0x600, hex.
        /// </summary>
        public const uint normflagsUnitBitMask = 0x3F;
        public const uint normflagsCalculationModeBitMask = 0xC0;
        public const uint normflagsCalculationMode1 = 0;
        public const uint normflagsCalculationMode2 = 0x40;
        public const uint normflagsRepresentationBitMask = 0xF00;
        /// <summary>
        /// Representation is compared after masking with 0xF00; only hex and BCD values are named
        /// here.
        /// </summary>
        public const uint normflagsRepresentationHex = 0x600;
        public const uint normflagsRepresentationBcd = 0x700;
        #endregion
        #region Units
        /// <summary>
        /// Keys run from 0x00 to 0x39 with 0x29 absent, so the indexer throws KeyNotFoundException
        /// for that code and for codes 0x3A to 0x3F that the six-bit unit mask still allows;
        /// TryGetValue avoids this. Code 0 maps to an empty string, meaning no unit is shown.
        /// </summary>
        public static Dictionary<long, String> Units { get; private set; } = new Dictionary<long, string>
        {
            { 0x00, String.Empty},
            { 0x01, "mm"},
            { 0x02, "cm"},
            { 0x03, "m"},
            { 0x04, "km"},
            { 0x05, "g"},
            { 0x06, "kg"},
            { 0x07, "µs"},
            { 0x08, "ms"},
            { 0x09, "s"},
            { 0x0A, "h"},
            { 0x0B, "Nm"},
            { 0x0C, "kNm"},
            { 0x0D, "m/s"},
            { 0x0E, "m/s²"},
            { 0x0F, "/s³"},
            { 0x10, "km/h"},
            { 0x11, "1/min"},
            { 0x12, "Hz"},
            { 0x13, "kHz"},
            { 0x14, "mV"},
            { 0x15, "V"},
            { 0x16, "kV"},
            { 0x17, "mW"},
            { 0x18, "W"},
            { 0x19, "kW"},
            { 0x1A, "VA"},
            { 0x1B, "kVA"},
            { 0x1C, "mA"},
            { 0x1D, "A"},
            { 0x1E, "kA"},
            { 0x1F, "°C"},
            { 0x20, "K"},
            { 0x21, "mΩ"},
            { 0x22, "Ω"},
            { 0x23, "kΩ"},
            { 0x24, "INC"},
            { 0x25, "%"},
            { 0x26, "KWh"},
            { 0x27, "mH"},
            { 0x28, "bar"},
            // 0x29 RESERVED_2
            { 0x2A, "in"},
            { 0x2B, "ft"},
            { 0x2C, "yd"},
            { 0x2D, "oz"},
            { 0x2E, "lb"},
            { 0x2F, "lbft"},
            { 0x30, "lbin"},
            { 0x31, "in/s"},
            { 0x32, "ft/s"},
            { 0x33, "ft/min"},
            { 0x34, "ft/s²"},
            { 0x35, "ft/s³"},
            { 0x36, "MPH"},
            { 0x37, "hp"},
            { 0x38, "psi"},
            { 0x39, "°F"}
        };
        #endregion
        public static bool IsOperatorAddress(int address)
        {
            // True when bit 7 is set, whatever the other bits hold: 0x0185 gives true, 0x0105
            // gives false.
            return ((address & 0x80) == 0x80);
        }
        #region ParameterGroup
        #region Properties bits         
        /// <summary>
        /// Group password level in bits 0-2 uses the same eight values as the Properties1 read
        /// level.
        /// </summary>
        public const ushort groupPropPasswordLevelBitMask = 0x0007;
        public const ushort groupPropPasswordLevelCPReadOnly = 0x0000;
        public const ushort groupPropPasswordLevelCPReadWrite = 0x0001;
        public const ushort groupPropPasswordLevelCPService = 0x0002;
        public const ushort groupPropPasswordLevelApplication = 0x0003;
        public const ushort groupPropPasswordLevelDriveMode = 0x0004;
        public const ushort groupPropPasswordLevelNotUsed = 0x0005;
        public const ushort groupPropPasswordLevelSecurity = 0x0006;
        public const ushort groupPropPasswordLevelSupervisor = 0x0007;
        public const ushort groupPropGroupIsVisibleOnDisplay = 0x0008;
        public const ushort groupPropGroupIsVisibleOnCombivis = 0x0010;
        /// <summary>
        /// Read by XML_ParameterGroup to choose between writing BaseAdr and writing the
        /// AssignedParameters list.
        /// </summary>
        public const ushort groupPropGroupUsesExplicitParameterAssignment = 0x0020;
        public const ushort groupPropGroupIsWizardGroup = 0x0040;
        /// <summary>
        /// Bits 0-6, the seven group bits defined above.
        /// </summary>
        public const ushort groupPropertiesUsedBits = 0x007F;

        
        #endregion
        /// <summary>
        /// Clears the low seven bits and everything above bit 15, e.g. 0x1234 &amp; 0xFF80 =
        /// 0x1200.
        /// </summary>
        public const int GroupBaseAdressParameterAssignmentMask = 0xFF80;
        #endregion
        /// <summary>
        /// Single-bit flags in bits 0 and 1, each tested on its own.
        /// </summary>
        public const byte ptTypeReadOnly = 0x1;
        public const byte ptTypeNotification = 0x2;
        /// <summary>
        /// Bit 0 of a separate flags word.
        /// </summary>
        public const uint wizPropAutoAttachEnabled = 0x1;
    }
}
