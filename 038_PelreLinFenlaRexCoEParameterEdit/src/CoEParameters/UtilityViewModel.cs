/*
 * Turns a parameter's stored string into an EnumDataSource that pairs the item's EnumTexts with a
 * chosen key. An integer parse is tried first, and BOOL items fall back to boolean text.
 * FindEnumValueFromEnumTexts then matches by key when a number was obtained, or by
 * case-insensitive text otherwise. IsOnline is a static, settable flag shared by every caller.
 */
using PelreLin.FenlaRex.CommonUtilities.Implement;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using Online = PELTELOR.ElreVia.Online;
using System;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    public static partial class UtilityViewModel
    {
        public static bool IsOnline { get; set; }

        /// <summary>
        /// Method to return enum data type
        /// </summary>
        /// <param name="item">Parameter</param>
        /// <param name="value">Parameter value</param>
        /// <returns>Enum Data type</returns>
        private static object GetEnumDataTypeDisplayValue(IODItem item, string value)
        {
            // if no enum value, return EnumDataSource
            if (string.IsNullOrWhiteSpace(value) == true)
            {
                // Blank or whitespace-only input still yields a source, passing -1 as the selected
                // key, rather than null.
                return new EnumDataSource(item.EnumTexts, -1);
            }

            int intValue;
            bool hasConvertSuccess = int.TryParse(value, out intValue);

            // bool type need to compare bool string
            if (string.Equals(item.DataType, "BOOL", StringComparison.OrdinalIgnoreCase)
                && hasConvertSuccess == false)
            {
                // This is reached only for BOOL items whose text is not an integer, so "1" stays 1
                // while "true" goes through bool parsing.
                intValue = GetIntValueForBoolDataType(item, value, ref hasConvertSuccess);
            }

            // enum items will include text and value
            return FindEnumValueFromEnumTexts(item, value, intValue, hasConvertSuccess);
        }

        private static int GetIntValueForBoolDataType(IODItem item, string value, ref bool isConverted)
        {
            int intValue = 0;
            bool boolValue;
            // The caller's flag is overwritten here; bool.TryParse ignores case, so "FALSE" gives
            // 0 and marks the value converted.
            isConverted = bool.TryParse(value, out boolValue);
            if (isConverted)
            {
                intValue = (boolValue == true ? 1 : 0);
            }
            else
            {
                // When bool parsing fails, Utility.ConvertIEC is tried; a non-bool result leaves
                // intValue at 0.
                object objValue = Utility.ConvertIEC(item.DataType, value);
                if (objValue is bool)
                {
                    intValue = ((bool)objValue == true ? 1 : 0);
                }
            }

            return intValue;
        }

        private static EnumDataSource FindEnumValueFromEnumTexts(IODItem item, string value, int intValue, bool isConverted)
        {
            // With EnumTexts {1:"Off", 2:"On"}, a parsed 2 selects key 2. An unparsed "on" matches
            // "On" ignoring case and also selects 2.
            if (isConverted)
            {
                foreach (var temp in item.EnumTexts)
                {
                    if (temp.Key == intValue)
                    {
                        return new EnumDataSource(item.EnumTexts, intValue);
                    }
                }
            }
            else
            {
                foreach (var temp in item.EnumTexts)
                {
                    if (string.Equals(temp.Value, value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return new EnumDataSource(item.EnumTexts, temp.Key);
                    }
                }
            }

            // A value matching no entry, such as 7 or "maybe" in that example, returns null,
            // unlike blank input.
            return null;
        }
    }
}
