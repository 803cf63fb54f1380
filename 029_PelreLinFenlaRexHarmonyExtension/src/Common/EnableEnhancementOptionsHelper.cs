using PELTELOR.ElreVia.Core.Options;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common
{
    /// <summary>
    /// options keys:
    /// {A67FA023-22B9-4140-BAB9-0BFC9D0E1A02}
    /// </summary>
    internal static class EnableEnhancementOptionsHelper
    {
        /// <summary>
        /// option sub key identifier
        /// </summary>
        private const string SUB_KEY_IDENTIFIER = "{A67FA023-22B9-4140-BAB9-0BFC9D0E1A02}";

        /// <summary>
        /// EtherCAT scan enhancement option name
        /// </summary>
        private const string ENABLE_ETHERCAT_SCAN_ENHANCE_OPTION = "EtherCATScanEnhance";

        private const string READ_ALIAS_FROM_ADO_0x12_OPTION = "ReadAliasFromADO0x12";

        /// <summary>
        /// Get application option key, {A67FA023-22B9-4140-BAB9-0BFC9D0E1A02}
        /// </summary>
        private static IOptionKey OptionKey
        {
            get
            {
                // Stored under the per-user root, so each user has their own options.
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.UNI_USER)
                            .CreateSubKey(SUB_KEY_IDENTIFIER);
            }
        }

        /// <summary>
        /// Whether the EtherCAT scan enhancement is enabled, true if not set
        /// </summary>
        public static bool EnableEtherCATScanEnhancement
        {
            get
            {
                // A missing or non-bool value yields the default true rather than failing.
                if (!OptionKey.HasValue(ENABLE_ETHERCAT_SCAN_ENHANCE_OPTION, typeof(bool)))
                {
                    return true;
                }
                return (bool)OptionKey[ENABLE_ETHERCAT_SCAN_ENHANCE_OPTION];
            }
        }

        /// <summary>
        /// Whether the alias is read from ADO 0x12, true if not set
        /// </summary>
        public static bool ReadAliasFromADO0x12
        {
            get
            {
                // Same default rule: unset means true.
                if (!OptionKey.HasValue(READ_ALIAS_FROM_ADO_0x12_OPTION, typeof(bool)))
                {
                    return true;
                }
                return (bool)OptionKey[READ_ALIAS_FROM_ADO_0x12_OPTION];
            }
        }

    }
}
