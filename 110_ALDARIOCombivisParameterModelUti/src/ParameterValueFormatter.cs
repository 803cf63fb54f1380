/*
 * Converts between raw integer device values and the display strings shown for parameters, in both
 * directions. NormalizeValue and UnNormalizeValue do the numeric scaling by passing offset,
 * multiplier and divisor to GeneralParameterValueFormatter. DeviceValueToString fixes the sign by
 * parameter width, then picks global hex, a special date or float format, a plain-text overlay, or
 * plain number text. StringToDeviceValue reverses that path, and OverlayDeviceValueWithPlainText
 * matches bit-masked sub-definitions to names. Overloads taking an IXML_ParameterBaseViewModel
 * only unpack its properties, and several paths read the global OptionAccess.BaseOptions at call
 * time.
 */
using ElreVia.Controls;
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using ALDARIO.ParameterModel;
using ALDARIO.ParameterModel.Interfaces.Utilities;
using ALDARIO.ParameterModel.ViewModel.Enums;
using ALDARIO.ParameterModel.ViewModel.PlainTexts;
using ALDARIO.Combivis.Options;
using ALDARIO.Utilities.DateAndTime;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using System.ComponentModel.Composition;
using ALDARIO.Xml;
using ALDARIO.Combivis.Utilities;
using ALDARIO.Utilities.ParameterHandling;

namespace ALDARIO.Combivis.ParameterModel.Utilities
{
    /// <summary>
    /// The class keeps no fields, so two calls with the same arguments can still give different
    /// results if the global options in OptionAccess.BaseOptions change between them.
    /// </summary>
    [TypeGuid("{D44D479B-7AA6-41B2-87F2-7DF907BD262A}")]
    /// <summary>
    /// Methods for parsing parameter values to the device type.
    /// </summary>
    public class ParameterValueFormatter : IParameterValueFormatter
    {
        #region NormalizeValue
        /// <summary>
        /// The same 32-bit pattern gives different values depending on isSigned; for example,
        /// deviceValue -1 gives -1.0 when signed but 4294967295.0 when unsigned, before scaling.
        /// </summary>
        public double NormalizeValue(int deviceValue, bool isSigned, bool isFloatValue, CalculationModes calculationMode, int offset, int multiplier, int divisor)
        {
            if (isSigned)
            {
                return NormalizeValue((double)deviceValue, isFloatValue, calculationMode, offset, multiplier, divisor);
            }
            else
            {
                // The cast to uint reinterprets the bits rather than clamping, so negative ints
                // become large positive values.
                return NormalizeValue((double)((uint)deviceValue), isFloatValue, calculationMode, offset, multiplier, divisor);
            }
        }

        public double NormalizeValue(int deviceValue, IXML_ParameterBaseViewModel xmlParameter)
        {
            return this.NormalizeValue(deviceValue, xmlParameter.IsSigned, xmlParameter.IsFloatParameter(), xmlParameter.CalculationMode, xmlParameter.Offset, xmlParameter.Multiplier, xmlParameter.Divisor);
        }

        public double NormalizeValue(double deviceValue, bool isFloatValue, CalculationModes calculationMode, int offset, int multiplier, int divisor)
        {
            return GeneralParameterValueFormatter.NormalizeValue(deviceValue, isFloatValue, calculationMode, offset, multiplier, divisor);
        }

        public double NormalizeValue(double deviceValue, IXML_ParameterBaseViewModel xmlParameter)
        {
            return this.NormalizeValue((double)deviceValue, xmlParameter.IsFloatParameter(), xmlParameter.CalculationMode, xmlParameter.Offset, xmlParameter.Multiplier, xmlParameter.Divisor);
        }
        #endregion NormalizeValue

        #region UnNormalizeValue
        /// <summary>
        /// The rounding direction is not a parameter: it comes from the global RoundingAlwaysDown
        /// option each time this is called.
        /// </summary>
        public int UnNormalizeValue(double displayValue, bool isByteDecimalDisplay, bool isFloatValue, CalculationModes calculationMode, int offset, int multiplier, int divisor)
        {
            return GeneralParameterValueFormatter.UnNormalizeValue(displayValue, isByteDecimalDisplay, isFloatValue, calculationMode, offset, multiplier, divisor, OptionAccess.BaseOptions.RoundingAlwaysDown);
        }

        public int UnNormalizeValue(double displayValue, IXML_ParameterBaseViewModel xmlParameter)
        {
            return UnNormalizeValue(displayValue, xmlParameter.IsByteDecimalDisplay, xmlParameter.IsFloatParameter(), xmlParameter.CalculationMode, xmlParameter.Offset, xmlParameter.Multiplier, xmlParameter.Divisor);
        }
        #endregion UnNormalizeValue

        #region DeviceValueToString

        public string DeviceValueToString(int deviceValue, ALDARIO.ParameterModel.ViewModel.Parameter.IXML_ParameterBaseViewModel xmlParameter)
        {
            return this.DeviceValueToString(deviceValue, xmlParameter.DisplayFormat, xmlParameter.IsHexDisplay, xmlParameter.IsSigned, xmlParameter.ParameterType, xmlParameter.HexPlaces, xmlParameter.DecimalPlaces, xmlParameter.IsDecimalValueSupressed, xmlParameter.IsByteDecimalDisplay, xmlParameter.IsValueWithoutPlainTextNOTDisplayed, xmlParameter.Unit, xmlParameter.PlainText, xmlParameter.CalculationMode, xmlParameter.Offset, xmlParameter.Multiplier, xmlParameter.Divisor);
        }

        /// <summary>
        /// Flag order matters: global hex wins first, then the special display formats, then plain
        /// text, then the number alone. The plain-text branch shows the raw device value, while the
        /// number-only branches show the scaled value.
        /// </summary>
        public string DeviceValueToString(int deviceValue, SpecialDisplayFormat displayFormat, bool isHexDisplay, bool isSigned, ALDARIOParameterType parameterType, int hexPlaces, int decimalPlaces, bool isDecimalValueSupressed, bool isByteDecimalDisplay, bool isValueWithoutPlainTextNOTDisplayed, string unit, IXML_PlainTextViewModel plainText, CalculationModes calculationMode, int offset, int multiplier, int divisor)
        {
            if (isSigned)
            {
                if (parameterType == ALDARIOParameterType.WORD) //if device has negative INT as value, for the current parametertype a wrong display value would be 65485 in place of -1
                {
                    // Masks a sign-extended value back to its 16-bit width, for example 0xFFFFFFFF
                    // becomes 0xFFFF, so the hex branch below prints four digits. The switch
                    // further down sign-extends it again for decimal output.
                    if ((deviceValue & 0x8000) == 0x8000)
                        deviceValue &= 0xFFFF;
                }
                else if (parameterType == ALDARIOParameterType.BYTE)
                {
                    if ((deviceValue & 0x80) == 0x80)
                        deviceValue &= 0xFF;
                }
            }
            // The global hex option overrides every per-parameter setting and ignores the scaling.
            // For example, hexPlaces 4 and value 0x1F give "001Fh".
            if (OptionAccess.BaseOptions.DisplayInHex)
            {
                return deviceValue.ToString("X" + hexPlaces) + "h";
            }
            if (displayFormat != SpecialDisplayFormat.NONE)
            {
                try
                {
                    switch (displayFormat)
                    {
                        case SpecialDisplayFormat.IEEE_754:
                            // Reinterprets the 32 bits as an IEEE 754 single without any numeric
                            // conversion, so 0x3F800000 is shown as 1.
                            var float1 = BitConverter.ToSingle(BitConverter.GetBytes(deviceValue), 0);
                            return getNumberTextOnly(float1, displayFormat.IsFloatDisplayFormat(), false, false, 0, 0, unit, parameterType);
                        case SpecialDisplayFormat.Timer:
                            // The value is read as milliseconds since midnight of today's date, so
                            // only the time part matters.
                            var timer = DateTime.Today.AddMilliseconds(deviceValue);
                            // A DateTime carries at most milliseconds, so more than three decimal
                            // places cannot be shown.
                            var ms = Math.Min(3, decimalPlaces);
                            return DateTimeFomatter.ToString(timer, false, includeTime: true, includeMs: true, maxMsPlaces: ms);
                        case SpecialDisplayFormat.UnixTime:
                            // The cast to uint makes values above int.MaxValue count as seconds
                            // after the epoch rather than before it.
                            return DateTimeFomatter.ToString(UnixTimeConverter.ConvertFromUnixTime((uint)deviceValue), true, includeTime: false, includeMs: false, maxMsPlaces: 0);
                        case SpecialDisplayFormat.UnixTimeFull:
                            return DateTimeFomatter.ToString(UnixTimeConverter.ConvertFromUnixTime((uint)deviceValue), true, includeTime: true, includeMs: true, maxMsPlaces: 0);
                        // Formats not handled here fall through to the numeric formatting below.
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // If the special formatting throws, execution also continues to the numeric
                    // formatting below.
                    string.Format("Cannot display {0}-value [0x{1:X8}] (Reason: '{2}')", displayFormat, deviceValue, ex.Message);
                }
            }
            if (isSigned)
            {
                switch (parameterType)
                {
                    case ALDARIOParameterType.BYTE:
                        if ((deviceValue & 0x80) == 0x80)
                        {
                            // Sign-extends a byte, so 0xFF becomes -1 and 0x7F stays 127. The word
                            // case works the same way with 0xFFFF.
                            deviceValue = deviceValue | unchecked((int)0xFFFFFF00);
                        }
                        break;
                    case ALDARIOParameterType.WORD:
                        if ((deviceValue & 0x8000) == 0x8000)
                        {
                            deviceValue = deviceValue | unchecked((int)0xFFFF0000);
                        }
                        break;
                    default:
                        break;
                }
            }
            // The float flag comes from displayFormat, not from the parameter, so a float
            // parameter without a float display format is scaled as an integer.
            double resultValue = NormalizeValue((double)deviceValue, displayFormat.IsFloatDisplayFormat(), calculationMode, offset, multiplier, divisor);
            if (plainText != null && plainText.PlainTextDefinitions.Count > 0)
            {
                if (plainText.PlainTextDefinitions.Count >= 1)
                {
                    bool isNumberOnly;
                    string plainTextDisplay = OverlayDeviceValueWithPlainText(deviceValue, displayFormat.IsFloatDisplayFormat(), isHexDisplay, parameterType, hexPlaces, decimalPlaces, isByteDecimalDisplay, isValueWithoutPlainTextNOTDisplayed, unit, plainText, calculationMode, offset, multiplier, divisor, out isNumberOnly);
                    // isNumberOnly stays true when no sub-definition matched any bit mask. In that
                    // case, or when the overlay text is empty, only the scaled number is shown.
                    if (isNumberOnly || string.IsNullOrEmpty(plainTextDisplay))
                    {
                        return getNumberTextOnly(resultValue, displayFormat.IsFloatDisplayFormat(), isHexDisplay, isByteDecimalDisplay, decimalPlaces, hexPlaces, unit, parameterType);
                    }
                    // With suppression on, only the plain text is returned, for example "On"
                    // instead of "1: On".
                    if (isDecimalValueSupressed)
                    {
                        return plainTextDisplay;
                    }
                    // This prefix formats the raw device value, not resultValue, so offset and
                    // scaling are not applied.
                    if (OptionAccess.BaseOptions.EnableHexDisplayWithPlaintext && isHexDisplay)
                    {
                        return getNumberTextOnly(deviceValue, displayFormat.IsFloatDisplayFormat(), isHexDisplay, isByteDecimalDisplay, decimalPlaces, hexPlaces, unit, parameterType) + ": " + plainTextDisplay;
                    }
                    if (isSigned)
                    {
                        return deviceValue.ToString() + ": " + plainTextDisplay;
                    }
                    // Unsigned parameters show the raw bits as unsigned, so -1 appears as
                    // "4294967295: text".
                    return ((uint)deviceValue).ToString() + ": " + plainTextDisplay;
                }
                else
                {
                    return resultValue.ToString();
                }
            }
            else
            {
                return getNumberTextOnly(resultValue, displayFormat.IsFloatDisplayFormat(), isHexDisplay, isByteDecimalDisplay, decimalPlaces, hexPlaces, unit, parameterType);
            }
        }
        #endregion DeviceValueToString

        #region StringToDeviceValue
        public int StringToDeviceValue(string valueString, ALDARIO.ParameterModel.ViewModel.Parameter.IXML_ParameterBaseViewModel xmlParameter)
        {
            return this.StringToDeviceValue(valueString, xmlParameter.DisplayFormat, xmlParameter.IsHexDisplay, xmlParameter.ParameterType, xmlParameter.IsByteDecimalDisplay, xmlParameter.Unit, xmlParameter.CalculationMode, xmlParameter.Offset, xmlParameter.Multiplier, xmlParameter.Divisor);
        }

        /// <summary>
        /// This reverses DeviceValueToString: the unit and separators are stripped, then hex,
        /// special formats, dotted bytes and scaled numbers are tried in that order.
        /// </summary>
        public int StringToDeviceValue(string valueString, SpecialDisplayFormat displayFormat, bool isHexDisplay, ALDARIOParameterType parameterType, bool isByteDecimalDisplay, string unit, CalculationModes calculationMode, int offset, int multiplier, int divisor)
        {
            // Turning commas into dots lets users type either decimal separator, because the
            // number is later parsed with the invariant culture. Thousands separators with commas
            // are not supported.
            valueString = valueString.Trim().Replace(',', '.');
            if (unit.Trim().Length > 0)
            {
                // Removes the unit anywhere in the text, so "12,5 V" with unit "V" becomes "12.5".
                valueString = valueString.Replace(unit, string.Empty);
            }
            valueString = valueString.Trim();
            // Any text that looks like hex is taken as a raw value and bypasses scaling and the
            // special formats.
            if (OptionAccess.BaseOptions.DisplayInHex || ALDARIOAlgorithms.IsHexString(valueString))
            {
                return ALDARIOAlgorithms.AldarioHexOrIntStringToInt(valueString);
            }
            switch (displayFormat)
            {
                case SpecialDisplayFormat.IEEE_754:
                    valueString = valueString.Replace(" ", string.Empty);
                    // Packs the parsed float's bits into the int, the reverse of the IEEE_754
                    // display case.
                    return BitConverter.ToInt32(BitConverter.GetBytes(float.Parse(valueString, NumberStyles.Float, NumberFormatInfo.InvariantInfo)), 0);
                case SpecialDisplayFormat.Timer:
                    // Parsed with the current culture; a time alone is placed on today's date, so
                    // "00:00:01.5" gives 1500 ms. Convert.ToUInt32 rounds the value and throws
                    // OverflowException for times before today.
                    TimeSpan timer = DateTime.Parse(valueString) - DateTime.Today;
                    return (int)Convert.ToUInt32(timer.TotalMilliseconds);
                case SpecialDisplayFormat.UnixTime:
                    DateTime date = DateTime.Parse(valueString);
                    return (int)UnixTimeConverter.ConvertToUnixTime(date);
                case SpecialDisplayFormat.UnixTimeFull:
                    return (int)UnixTimeConverter.ConvertToUnixTime(DateTime.Parse(valueString));
                default:
                    break;
            }
            if (isByteDecimalDisplay)
            {
                int num;
                switch (parameterType)
                {
                    case ALDARIOParameterType.BYTE:
                        num = 1;
                        break;
                    case ALDARIOParameterType.WORD:
                        num = 2;
                        break;
                    default:
                        num = 4;
                        break;
                }
                // The byte count follows the parameter width: 1 for BYTE, 2 for WORD and 4 for
                // everything else.
                return ALDARIOAlgorithms.ParseDottedDecimalValue(valueString, num);
            }
            if (isHexDisplay)
            {
                // In hex mode the parsed value is still passed through UnNormalizeValue, so
                // scaling applies, unlike the global hex path above.
                return this.UnNormalizeValue((double)ALDARIOAlgorithms.AldarioHexOrIntStringToInt(valueString), isByteDecimalDisplay, displayFormat.IsFloatDisplayFormat(), calculationMode, offset, multiplier, divisor);
            }
            valueString = valueString.Replace(" ", string.Empty);
            // Parsed with the invariant culture, so bad text throws FormatException to the caller.
            double value = double.Parse(valueString, System.Globalization.NumberFormatInfo.InvariantInfo);
            return this.UnNormalizeValue(value, isByteDecimalDisplay, displayFormat.IsFloatDisplayFormat(), calculationMode, offset, multiplier, divisor);
        }
        #endregion StringToDeviceValue

        #region OverLayDeviceValueWithPlainText
        public string OverlayDeviceValueWithPlainText(int deviceValue, ALDARIO.ParameterModel.ViewModel.Parameter.IXML_ParameterBaseViewModel xmlParameter, out bool isNumberOnly)
        {
            return this.OverlayDeviceValueWithPlainText(deviceValue, xmlParameter.IsFloatParameter(), xmlParameter.IsHexDisplay, xmlParameter.ParameterType, xmlParameter.HexPlaces, xmlParameter.DecimalPlaces, xmlParameter.IsByteDecimalDisplay, xmlParameter.IsValueWithoutPlainTextNOTDisplayed, xmlParameter.Unit, xmlParameter.PlainText, xmlParameter.CalculationMode, xmlParameter.Offset, xmlParameter.Multiplier, xmlParameter.Divisor, out isNumberOnly);
        }

        /// <summary>
        /// Overlays the given deviceValue with the plain text values and returns the value with the plain text-string.
        /// </summary>
        public string OverlayDeviceValueWithPlainText(int deviceValue, bool isFloatValue, bool isHexDisplay, ALDARIOParameterType parameterType, int hexPlaces, int decimalPlaces, bool isByteDecimalDisplay, bool isValueWithoutPlainTextNOTDisplayed, string unit, IXML_PlainTextViewModel plainText, CalculationModes calculationMode, int offset, int multiplier, int divisor, out bool isNumberOnly)
        {
            // The flag becomes false as soon as any definition matches; the caller then shows the
            // number instead of this text.
            isNumberOnly = true; //suppose parameter shall only include numbers
            string returnValue = string.Empty;
            // Each definition adds at most one part, joined with " + ", for example "Motor on +
            // 0Ah".
            foreach (var ptDef in plainText.PlainTextDefinitions)
            {
                // Only the first sub-definition that matches is used, so later duplicates of the
                // same value are ignored.
                var matchingSubDef
                    = ptDef.SubDefinitions.FirstOrDefault(subDef => ALDARIOParameterAlgorithms.MatchesWithPlaintext(parameterType, deviceValue, ptDef.BitMask, subDef.Value));
                if (matchingSubDef != null)
                {
                    isNumberOnly = false;
                    if (!string.IsNullOrEmpty(returnValue))
                    {
                        returnValue += " + ";
                    }
                    returnValue += matchingSubDef.LocalizedName;
                }
                else if (!isValueWithoutPlainTextNOTDisplayed)
                {
                    // Finds the nibble window that the mask covers, counting from the most
                    // significant nibble. For mask 0x0000FF00, positions 4 and 5 are set and 6 is
                    // clear, giving start 4 and end 6. A zero mask keeps the defaults 0 and 8, so
                    // all eight digits are shown.
                    int firstMatchingPosition = 0;
                    int firstNonMatchingPositionAfter = 8; //8 equals to 32-bit parameters
                    var foundFirstMatchingPosition = false;
                    for (int i = 0; i < 8; i++) //in the worst case calculate the digit length of a 32 bit value
                    {
                        var isCurrentNotMatching = (ptDef.BitMask & (0xF0000000 >> (4 * i))) == 0;
                        if (!foundFirstMatchingPosition
                            && !isCurrentNotMatching)
                        {
                            foundFirstMatchingPosition = true;
                            firstMatchingPosition = i;
                        }
                        if (foundFirstMatchingPosition
                            && isCurrentNotMatching)
                        {
                            firstNonMatchingPositionAfter = i;
                            break;
                        }
                    }
                    // The masked bits are not shifted down, so in the decimal path below 0xAB00 is
                    // scaled as 43776, not 171.
                    var bitStringValue = deviceValue & ptDef.BitMask;

                    string bitStringValueHexForm;

                    if (isHexDisplay)
                    {
                        bitStringValueHexForm = String.Format("{0:X8}", bitStringValue);
                        // Cuts the window out of the eight-digit hex text; with the mask above,
                        // "0000AB00" becomes "AB".
                        bitStringValueHexForm = bitStringValueHexForm.Substring(firstMatchingPosition, firstNonMatchingPositionAfter - firstMatchingPosition);
                        bitStringValueHexForm += @"h";
                    }
                    else
                    {
                        bitStringValueHexForm = getNumberTextOnly(NormalizeValue(bitStringValue, isFloatValue, calculationMode, offset, multiplier, divisor), isFloatValue, isHexDisplay, isByteDecimalDisplay, decimalPlaces, hexPlaces, unit, parameterType);
                    }

                    returnValue += ((string.IsNullOrEmpty(returnValue)) ? "" : " + ") + bitStringValueHexForm;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Formats one number without plain text. The checks run in a fixed order: float, then hex,
        /// then dotted bytes, then fixed decimals. Only the float and fixed-decimal forms add the
        /// unit.
        /// </summary>
        private string getNumberTextOnly(double resultValue, bool isFloatValue, bool isHexDisplay, bool isByteDecimalDisplay, int decimalPlaces, int hexPlaces, string unit, ALDARIOParameterType parameterType)
        {
            string valueStringOnly;
            if (isFloatValue)
            {
                // Uses the current culture's separator, which is why StringToDeviceValue turns
                // commas into dots.
                valueStringOnly = ((float)resultValue).ToString(NumberFormatInfo.CurrentInfo) + " " + unit;
            }
            else if (isHexDisplay)
            {
                valueStringOnly = ((uint)(resultValue)).ToString("X" + hexPlaces) + "h";
            }
            else if (isByteDecimalDisplay)
            {
                // Masking to 32 bits keeps the long non-negative. IPAddress uses the lowest byte
                // of the long as the first octet, so the byte order is changed first.
                int changedByteOrderResultValue = (int)ALDARIOAlgorithms.ChangeByteOrder((uint)(resultValue));
                valueStringOnly = new IPAddress(0x00000000FFFFFFFFL & changedByteOrderResultValue).ToString();

                switch (parameterType)
                {
                    case ALDARIOParameterType.BYTE:
                        int firstDotPosition = valueStringOnly.LastIndexOf(".");
                        valueStringOnly = valueStringOnly.Substring(firstDotPosition);
                        break;
                    case ALDARIOParameterType.WORD:
                        var dotSeperatedString = valueStringOnly.Split('.');
                        valueStringOnly = dotSeperatedString[2] + "." + dotSeperatedString[3];
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // The value is rounded to decimalPlaces fixed digits, so 12.345 with 2 places and
                // unit "V" gives "12.35 V" with the current culture's separator.
                valueStringOnly = ((double)resultValue).ToString("F" + decimalPlaces) + " " + unit;
            }
            return valueStringOnly;
        }

        #endregion OverLayDeviceValueWithPlainText
    }
}
