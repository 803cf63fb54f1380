/*
 * Static helpers that turn parameter metadata and raw device integers into display text and range
 * checks. Raw values arrive as ints or longs sized by the parameter type (Byte, Word or Long), so
 * several methods cut or widen them to 8, 16 or 32 bits before comparing or showing them.
 * Plain-text entries are matched against masked device values. They are rendered as an optional
 * decimal or hex number followed by a name, which GetLocalizedName picks from eight language
 * slots. No state is kept; each method reads only its arguments.
 */
using ALDARIO.ParameterModel.ViewModel.Parameter;
using ALDARIO.ParameterModel.ViewModel.PlainTexts;
using System;
using System.Linq;

namespace ALDARIO.ParameterModel
{
    public static class ALDARIOParameterAlgorithms
    {
        /// <summary>
        /// Builds a pattern of '0' digits with enough integer places for the parameter's widest
        /// normalized limit, plus a point and one '0' per decimal place.
        /// </summary>
        public static string GetDefaultFormatStringForParameter(IXML_ParameterBaseViewModel para)
        {
            if (para == null)
                return "00000.00";

            int decimalPlaces = para.DecimalPlaces;
            // Taking the ceiling of the upper limit and the floor of the lower rounds both
            // outward, so the digit count covers the whole range. Upper 150.4 and lower -20.5
            // become 151 and -21, the larger magnitude 151 gives three integer digits, and two
            // decimal places make "000.00".
            int range1 = (int)Math.Ceiling(para.NormalizeValue(para.UpperLimit));
            int range2 = (int)Math.Floor(para.NormalizeValue(para.LowerLimit));
            int maxRange = Math.Max(Math.Abs(range1), Math.Abs(range2));
            // Only the magnitude is counted, so a negative limit's minus sign adds no digit to the
            // pattern.
            int length = maxRange.ToString().Length;

            string stringFormat = string.Empty;
            for (int i = 0; i < length; i++)
                stringFormat += "0";

            // With zero decimal places no point is added, which leaves an integer-only pattern.
            if (decimalPlaces > 0)
                stringFormat += ".";

            for (int i = 0; i < decimalPlaces; i++)
                stringFormat += 0;

            return stringFormat;
        }

        /// <summary>
        /// A value passes if it fits the type's width as either signed or unsigned. Byte allows
        /// -128 to 255, Word -32768 to 65535, and Long int.MinValue to uint.MaxValue; every other
        /// type returns true.
        /// </summary>
        public static bool CheckDataTypeRange(IXML_ParameterBaseViewModel xmlParameter, long value)
        {
            switch (xmlParameter.ParameterType)
            {
                case ALDARIOParameterType.Byte:
                    // Example: 200 fails the sbyte test, where it becomes -56, but passes the byte
                    // test; 256 fails both.
                    return value == unchecked((sbyte)value) || value == (byte)value;

                case ALDARIOParameterType.Word:
                    return value == (ushort)value || value == unchecked((short)value);

                case ALDARIOParameterType.Long:
                    return value == (uint)value || value == (int)value;

                default:
                    return true;
            }
        }

        public static bool MatchesWithPlaintext(IXML_ParameterBaseViewModel xmlParameter, int deviceValue, int ptBitMask, int ptValue)
        {
            return MatchesWithPlaintext(xmlParameter.ParameterType, deviceValue, ptBitMask, ptValue);
        }

        /// <summary>
        /// Compares only the bits kept by the mask, and for Byte and Word only the low 8 or 16
        /// bits, so a sign-extended plain-text value still matches. With mask 0xFF, device 0x1FF
        /// and ptValue -1 both reduce to 255.
        /// </summary>
        public static bool MatchesWithPlaintext(ALDARIOParameterType parameterType, int deviceValue, int ptBitMask, int ptValue)
        {
            int masked = deviceValue & ptBitMask;

            bool matches = false;
            switch (parameterType)
            {
                case ALDARIOParameterType.Byte:
                    matches = (byte)masked == (byte)ptValue;
                    break;

                case ALDARIOParameterType.Word:
                    matches = (short)masked == (short)ptValue;
                    break;

                default:
                    // Long and all other types compare the full 32 bits of the masked value.
                    matches = masked == ptValue;
                    break;
            }
            return matches;
        }

       
       
        /// <summary>
        /// Renders a plain-text entry as "number: name", or as the name alone when the parameter
        /// suppresses the decimal value; the name comes from the language slot given by
        /// languageIndex.
        /// </summary>
        public static string GetPtSubDefDisplayString(IXML_PlainTextSubDefinitionViewModel ptSubDef, IXML_ParameterBaseViewModel xmlParameter, bool enableHexDisplayWithPlaintext, int languageIndex)
        {
            // Unsigned parameters pass through uint, so a stored -1 is shown as 4294967295.
            long numberToShow = xmlParameter.IsSigned ? unchecked((long)ptSubDef.Value) : (uint)ptSubDef.Value;
            if (xmlParameter.IsDecimalValueSupressed)
            {
                return GetLocalizedName(ptSubDef, languageIndex);
            }
            else
            {
                // Hex output needs both the caller's flag and the parameter's hex setting; with
                // HexPlaces 4 the value 26 gives "001Ah: " followed by the name.
                return ((enableHexDisplayWithPlaintext && xmlParameter.IsHexDisplay ? string.Format("{0:X" + xmlParameter.HexPlaces + "}h", numberToShow) : numberToShow.ToString())
                + ": " + GetLocalizedName(ptSubDef, languageIndex));
            }
        }

        /// <summary>
        /// Gives the same output as the overload above, but takes the name from LocalizedName
        /// instead of a language-slot lookup.
        /// </summary>
        public static string GetPtSubDefDisplayString(IXML_PlainTextSubDefinitionViewModel ptSubDef, IXML_ParameterBaseViewModel xmlParameter, bool enableHexDisplayWithPlaintext)
        {
            long numberToShow = xmlParameter.IsSigned ? unchecked((long)ptSubDef.Value) : (uint)ptSubDef.Value;
            if (xmlParameter.IsDecimalValueSupressed)
            {
                return ptSubDef.LocalizedName;
            }
            else
            {
                return ((enableHexDisplayWithPlaintext && xmlParameter.IsHexDisplay ? string.Format("{0:X" + xmlParameter.HexPlaces + "}h", numberToShow) : numberToShow.ToString())
                + ": " + ptSubDef.LocalizedName);
            }
        }

        public static bool IsFloatParameter(IXML_ParameterBaseViewModel xmlParameter)
        {
            return IsFloatDisplayFormat(xmlParameter.DisplayFormat);
        }

        public static bool IsFloatDisplayFormat(SpecialDisplayFormat displayFormat)
        {
            return displayFormat == SpecialDisplayFormat.FLOAT;
        }

        /// <summary>
        /// Sign-extends a raw value for signed Word and Byte parameters whose top bit is set: Word
        /// 0xFFFE becomes -2 and Byte 0x80 becomes -128. Unsigned parameters, other types and
        /// values with the sign bit clear come back unchanged; upper bits are only set here, never
        /// cleared.
        /// </summary>
        public static int SignCorrectedValue(IXML_ParameterBaseViewModel xmlParameter, int value)
        {
            if (xmlParameter.IsSigned && xmlParameter.ParameterType == ALDARIOParameterType.Word
                && ((value & 0x0000_8000) == 0x0000_8000))
            {
                return value | unchecked((int)0xFFFF_0000);
            }
            else if (xmlParameter.IsSigned && xmlParameter.ParameterType == ALDARIOParameterType.Byte
                && ((value & 0x0000_0080) == 0x0000_0080))
            {
                return value | unchecked((int)0xFFFF_FF00);
            }
            return value;
        }

        /// <summary>
        /// Language slots run from 1 to 8; any other index throws InvalidLanguageIndexException.
        /// </summary>
        public static string GetLocalizedName(IXML_PlainTextSubDefinitionViewModel multiLanguageALDARIOElement, int languageIndex)
        {
            switch (languageIndex)
            {
                case 1:
                    // Slot 1 has no fallback and returns an empty string when its name is missing.
                    if (!string.IsNullOrEmpty(multiLanguageALDARIOElement.Name1))
                        return multiLanguageALDARIOElement.Name1;
                    else return string.Empty;

                case 2:
                    // Slots 2 to 8 fall back to Name1 when their own name is null or empty. That
                    // Name1 value is returned as it is, even when it is empty or null.
                    if (!string.IsNullOrEmpty(multiLanguageALDARIOElement.Name2))
                        return multiLanguageALDARIOElement.Name2;
                    else return multiLanguageALDARIOElement.Name1;

                case 3:
                    if (!string.IsNullOrEmpty(multiLanguageALDARIOElement.Name3))
                        return multiLanguageALDARIOElement.Name3;
                    else return multiLanguageALDARIOElement.Name1;

                case 4:
                    if (!string.IsNullOrEmpty(multiLanguageALDARIOElement.Name4))
                        return multiLanguageALDARIOElement.Name4;
                    else return multiLanguageALDARIOElement.Name1;

                case 5:
                    if (!string.IsNullOrEmpty(multiLanguageALDARIOElement.Name5))
                        return multiLanguageALDARIOElement.Name5;
                    else return multiLanguageALDARIOElement.Name1;

                case 6:
                    if (!string.IsNullOrEmpty(multiLanguageALDARIOElement.Name6))
                        return multiLanguageALDARIOElement.Name6;
                    else return multiLanguageALDARIOElement.Name1;

                case 7:
                    if (!string.IsNullOrEmpty(multiLanguageALDARIOElement.Name7))
                        return multiLanguageALDARIOElement.Name7;
                    else return multiLanguageALDARIOElement.Name1;

                case 8:
                    if (!string.IsNullOrEmpty(multiLanguageALDARIOElement.Name8))
                        return multiLanguageALDARIOElement.Name8;
                    else return multiLanguageALDARIOElement.Name1;

                default:
                    throw new InvalidLanguageIndexException(languageIndex);
            }
        }
    }
}
