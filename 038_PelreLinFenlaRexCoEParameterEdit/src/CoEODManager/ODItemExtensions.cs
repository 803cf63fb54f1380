namespace PelreLin.FenlaRex.CoEParameterEditor.CoEODManager
{
    using System;
    using System.Globalization;
    using System.Linq;
    using Itf;
    using static Utility;

    public static class ODItemExtensions
    {
        #region DefaultValue

        /// <summary>
        ///     Converts raw EtherCAT default value data based on whether EnumTexts is existent.
        /// </summary>
        /// <param name="item">The data to read default value string from.</param>
        /// <param name="value">The original default value string from EtherCAT raw data.</param>
        /// <returns>
        ///     For enumeration data, the EnumText key that is indexed by the <paramref name="value" />;
        ///     Otherwise, the <paramref name="value" /> by itself.
        /// </returns>
        public static string ConvertDefaultValue(this IODItem item, string value)
        {
            // Enumerated items return the matching key as a string, or null when the value matches
            // neither a key nor an enum text.
            if (item == null) return string.Empty;

            if (item.EnumTexts.Count > 0)
            {
                // Numeric keys are tried first, then BOOL text mapped to 1 or 0, then a
                // case-insensitive match on the enum texts.
                var intConverted = int.TryParse(value, out var keyValue);
                // EOE9064 whose type is BOOL uses "false" and "true" as enumtext key.
                if (!intConverted)
                {
                    intConverted = TryParseToBool(item, value, out keyValue);
                }

                if (intConverted)
                {
                    if (item.EnumTexts.ContainsKey(keyValue))
                    {
                        return keyValue.ToString(CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    if (TryFindKeyInEnumTexts(item, value, out var keyString))
                    {
                        return keyString;
                    }
                }

                return null;
            }

            var result = ConvertIEC(item.DataType, value);
            return Convert.ToString(result, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// For BOOL items, "true" gives 1 and "false" gives 0; an IEC literal that converts to bool
        /// is also accepted.
        /// </summary>
        private static bool TryParseToBool(IODItem item, string value, out int intValue)
        {
            var intConverted = false;
            intValue = 0;
            if (string.Equals(item.DataType, "BOOL", StringComparison.OrdinalIgnoreCase))
            {
                if (!bool.TryParse(value, out var boolValue))
                {
                    var dataValue = ConvertIEC(item.DataType, value);
                    if (dataValue is bool)
                    {
                        intConverted = true;
                        intValue = (bool) dataValue ? 1 : 0;
                    }
                }
                else
                {
                    intConverted = true;
                    intValue = boolValue ? 1 : 0;
                }
            }

            return intConverted;
        }

        private static bool TryFindKeyInEnumTexts(IODItem item, string value, out string retKey)
        {
            var findKey = false;
            var keyStr = string.Empty;
            foreach (var entry in item.EnumTexts)
            {
                var textValue = entry.Value;

                // The first enum text matching case-insensitively wins; its key is returned.
                if (string.Compare(textValue, value, StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    continue;
                }

                findKey = true;
                keyStr = entry.Key.ToString(CultureInfo.InvariantCulture);
                break;
            }

            retKey = keyStr;
            return findKey;
        }

        #endregion
    }
}
