/*
 * Bit masks and flag values for decoding packed parameter descriptors: two 32-bit property words
 * (prop1 and prop2), a 16-bit group property word, normalization flags, plain-text type flags and
 * wizard flags. To read a multi-bit field, AND the word with its BitMask constant and compare the
 * result with one of the values listed after it. To test a single-bit flag, AND the word with the
 * flag itself. The one method classifies an address by a single bit.
 */
using System;

namespace ALDARIO.ParameterModel
{
    public static class ALDARIOParameterConstants
    {
        #region prop1

        /// <summary>
        /// The read password level uses bits 0-2; compare (prop1 &amp; mask) with one of the eight
        /// levels that follow.
        /// </summary>
        public const uint prop1PasswordLevelReadBitMask = 0x0007;
        public const uint prop1PasswordLevelReadCPReadOnly = 0x0000;
        public const uint prop1PasswordLevelReadCPReadWrite = 0x0001;
        public const uint prop1PasswordLevelReadCPService = 0x0002;
        public const uint prop1PasswordLevelReadApplication = 0x0003;
        public const uint prop1PasswordLevelReadDriveMode = 0x0004;
        public const uint prop1PasswordLevelReadNotUsed = 0x0005;
        public const uint prop1PasswordLevelReadSecurity = 0x0006;
        public const uint prop1PasswordLevelReadSupervisor = 0x0007;

        /// <summary>
        /// The write password level uses bits 3-5, with the same level order as the read field
        /// shifted left by three. For example, Service read is 0x0002 and Service write is 0x0010,
        /// which is 2 &lt;&lt; 3.
        /// </summary>
        public const uint prop1PasswordLevelWriteBitMask = 0x0038;
        public const uint prop1PasswordLevelWriteCPReadOnly = 0x0000;
        public const uint prop1PasswordLevelWriteCPReadWrite = 0x0008;
        public const uint prop1PasswordLevelWriteCPService = 0x0010;
        public const uint prop1PasswordLevelWriteApplication = 0x0018;
        public const uint prop1PasswordLevelWriteDriveMode = 0x0020;
        public const uint prop1PasswordLevelWriteNotUsed = 0x0028;
        public const uint prop1PasswordLevelWriteSecurity = 0x0030;
        public const uint prop1PasswordLevelWriteSupervisor = 0x0038;

        /// <summary>
        /// Bits 6-7 give the parameter's storage width; both bits set means the width is unknown.
        /// </summary>
        public const uint prop1TypeParameterBitMask = 0x00c0;
        public const uint prop1TypeParameterByte = 0x0000;
        public const uint prop1TypeParameterWord = 0x0040;
        public const uint prop1TypeParameterLong = 0x0080;
        public const uint prop1TypeParameterUnknown = 0x00c0;

        /// <summary>
        /// Bits 8-9 give the width of the scaling result, coded like the parameter width but two
        /// bits higher, so Word goes from 0x40 to 0x100.
        /// </summary>
        public const uint prop1TypeScalingResultBitMask = 0x0300;
        public const uint prop1TypeScalingResultByte = 0x0000;
        public const uint prop1TypeScalingResultWord = 0x0100;
        public const uint prop1TypeScalingResultLong = 0x0200;
        public const uint prop1TypeScalingResultUnknown = 0x0300;

        /// <summary>
        /// Bits 10 and 11 are single flags. The limit fields that follow are two-bit values, in
        /// bits 12-13 for the lower limit and bits 14-15 for the upper.
        /// </summary>
        public const uint prop1SignIsSigned = 0x400;
        public const uint prop1IsSetProgrammable = 0x800;
        public const uint prop1TypeLowerLimitBitMask = 0x3000;
        public const uint prop1TypeLowerLimitconstant = 0x0000;
        public const uint prop1TypeLowerLimitVariableAtPowerOn = 0x1000;
        public const uint prop1TypeLowerLimitVariableAlways = 0x2000;
        public const uint prop1TypeUpperLimitBitMask = 0xc000;
        public const uint prop1TypeUpperLimitconstant = 0x0000;
        public const uint prop1TypeUpperLimitVariableAtPowerOn = 0x4000;
        public const uint prop1TypeUpperLimitVariableAlways = 0x8000;
        /// <summary>
        /// Covers both limit fields at once: 0x3000 | 0xC000 = 0xF000.
        /// </summary>
        public const uint prop1TypeBothLimitsBitMask = 0xF000;
        public const uint prop1DuringActualSetDisplayIsWritable = 0x10000;
        public const uint prop1ScalingInBackground = 0x20000;
        public const uint prop1DefaultValueIsVariable = 0x40000;
        public const uint prop1SecurityModeIsLoadDefaultOnlyOnNewDevice = 0x80000;
        /// <summary>
        /// Bits 20-23 mark visibility on inverter types 1-4, and bits 24-27 mark writability on the
        /// same four types. prop1IsWriteableBitMask is the OR of those four write bits.
        /// </summary>
        public const uint prop1IsVisibleOnInverterType1 = 0x100000;
        public const uint prop1IsVisibleOnInverterType2 = 0x200000;
        public const uint prop1IsVisibleOnInverterType3 = 0x400000;
        public const uint prop1IsVisibleOnInverterType4 = 0x800000;
        public const uint prop1IsWriteableOnInverterType1 = 0x1000000;
        public const uint prop1IsWriteableOnInverterType2 = 0x2000000;
        public const uint prop1IsWriteableOnInverterType3 = 0x4000000;
        public const uint prop1IsWriteableOnInverterType4 = 0x8000000;
        public const uint prop1IsWriteableBitMask = 0x0F000000;
        public const uint prop1ParameterIsNotAvailableForProcessData = 0x10000000;
        public const uint prop1ParameterIsEncoderParameter = 0x20000000;
        public const uint prop1ParameterIsSystemParameter = 0x40000000;
        public const uint prop1ParameterHasVariableDisplayScaling = 0x80000000;

        #endregion prop1

        #region prop2

        /// <summary>
        /// Bits 0-3 of prop2 set visibility and writability separately for the display and for
        /// Combivis.
        /// </summary>
        public const uint prop2ParameterIsVisibleOnDisplay = 0x00000001;
        public const uint prop2ParameterIsWritableByDisplay = 0x00000002;
        public const uint prop2ParameterIsVisibleOnCombivis = 0x00000004;
        public const uint prop2ParameterIsWritableByCombivis = 0x00000008;

        /// <summary>
        /// Bits 4-5 select the enter mode; only three of the four bit patterns are named.
        /// </summary>
        public const uint prop2EnterModeBitMask = 0x00000030;
        public const uint prop2EnterModeNoEnter = 0x00000000;
        public const uint prop2EnterModeEnterWithDot = 0x00000010;
        public const uint prop2EnterModeEnterWithoutDot = 0x00000020;

        /// <summary>
        /// Bits 6-7 select display filtering, coded like the enter mode but two bits higher.
        /// </summary>
        public const uint prop2DisplayFilteringBitMask = 0x000000C0;
        public const uint prop2DisplayFilteringNoFiltering = 0x00000000;
        public const uint prop2DisplayFilteringTimeSlot = 0x00000040;
        public const uint prop2DisplayFilteringFilter = 0x00000080;

        public const uint prop2CountModeIsRotating = 0x00000100;
        public const uint prop2ParameterValueCanBeChangedByInverter = 0x00000200;
        public const uint prop2ValueWithoutPlainTextIsNotDisplayed = 0x00000400;
        public const uint prop2ConfigurationParametersAreAdressedIndirectly = 0x00000800;
        public const uint prop2OfflineTimeBaseIsMicroSecs = 0x00000800;
        public const uint prop2WriteAlwaysFlagParameterIsWritten = 0x00001000;
        public const uint prop2WriteOnlyFlagParameterIsWrittenOnly = 0x00002000;
        public const uint prop2ExcludeParameterFromCompleteList = 0x00004000;
        public const uint prop2ParameterNotPermittedAsCP = 0x00008000;
        public const uint prop2DecimalValueOfPlainTextIsSuppressed = 0x00010000;
        public const uint prop2ParameterIsReadOnlyForUpDownloadLists = 0x00020000;
        public const uint prop2ParameterIsProtected = 0x00040000;
        public const uint prop2ParameterOnlyWritableDuringNopOrError = 0x00080000;
        public const uint prop2InvisibleParameterIsNotInitialized = 0x00100000;
        public const uint prop2DisplayOfStatesNopOrLs = 0x00200000;
        public const uint prop2ParameterIsAddressedIndirectly = 0x00400000;
        public const uint prop2ParameterIsNotSetProgrammableForFocSychron = 0x00800000;
        public const uint prop2ParameterIsNotScaledDuringInitOrCopy = 0x01000000;
        public const uint prop2InvisibleParameterIsNotScaled = 0x02000000;
        public const uint prop2ParameterIsEnabledForAnalogSetting = 0x04000000;
        public const uint prop2CustomerDefaultValueIsDisabled = 0x08000000;
        public const uint prop2IsPowerUnitParameterWithSameValuesForAll = 0x10000000;
        /// <summary>
        /// Groups the write-always, write-only and read-only-for-lists flags: 0x1000 | 0x2000 |
        /// 0x20000 = 0x23000.
        /// </summary>
        public const uint prop2RWBitMask = 0x00023000;

        #endregion prop2

        #region groupProp

        /// <summary>
        /// Group property words are 16-bit. Bits 0-2 hold a password level numbered the same way as
        /// the prop1 read field.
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

        /// <summary>
        /// Bits 3-6 are independent group flags.
        /// </summary>
        public const ushort groupPropGroupIsVisibleOnDisplay = 0x0008;
        public const ushort groupPropGroupIsVisibleOnCombivis = 0x0010;
        public const ushort groupPropGroupUsesExplicitParameterAssignment = 0x0020;
        public const ushort groupPropGroupIsWizardGroup = 0x0040;

        #endregion groupProp

        #region normFlags

        /// <summary>
        /// Bits 0-5 hold a unit code, which allows up to 64 values.
        /// </summary>
        public const uint normflagsUnitBitMask = 0x3f;

        /// <summary>
        /// Bits 6-7 select the calculation mode; only two of the four patterns are named.
        /// </summary>
        public const uint normflagsCalculationModeBitMask = 0xc0;
        public const uint normflagsCalculationMode1 = 0x0000;
        public const uint normflagsCalculationMode2 = 0x0040;

        /// <summary>
        /// Bits 8-11 form one representation field and must be compared as a whole value after
        /// masking. Hex 0x0600 and BCD 0x0700 share bits, so testing only the hex bits would also
        /// match BCD.
        /// </summary>
        public const uint normflagsRepresentationBitMask = 0x0F00;
        public const uint normflagsRepresentationHex = 0x0600;
        public const uint normflagsRepresentationBcd = 0x0700;
        /// <summary>
        /// ALDARIOParameterAlgorithms.IsFloatDisplayFormat tests SpecialDisplayFormat.FLOAT, not
        /// this bit.
        /// </summary>
        [Obsolete("Do not use this flag any more! Float parameters are now flagged with the SpecialDisplayFormat-enumeration!")]
        public const uint normflagsRepresentationFloat = 0x0800;

        #endregion normFlags

        #region ptType

        /// <summary>
        /// Plain-text type flags are single bits in a byte and can be combined.
        /// </summary>
        public const byte ptTypeReadOnly = 0x01;
        public const byte ptTypeNotification = 0x02;

        #endregion ptType

        #region wizProp

        /// <summary>
        /// Only bit 0 of the wizard property word is named.
        /// </summary>
        public const uint wizPropAutoAttachEnabled = 0x00000001;

        #endregion wizProp

        /// <summary>
        /// Returns true when bit 7 (0x80) of the address is set, whatever the other bits hold: 0x85
        /// and 0x80 are operator addresses, while 0x7F is not.
        /// </summary>
        public static bool IsOperatorAddress(int address)
        {
            return ((address & 0b10000000) == 0b10000000);
        }
    }
}
