/*
 * Reads and writes two user-level options kept under one option subkey: the culture used for
 * online help, and a flag that enables a naming rule. Both fetch the subkey afresh on each access.
 */
using System.Globalization;
using PELTELOR.ElreVia.Core.Options;
using System.Threading;
using System.Security.Principal;

namespace PelreLin.FenlaRex.Core.OptionSetting
{
    internal static class OptionsHelper
    {
        private static readonly string SUB_KEY = "{A0C66498-4651-4B28-8871-2757A88F31E6}";

        private static readonly string ONLINE_HELP_CULTURE = "OnlineHelpCulture";

        internal static CultureInfo OnlineHelpCulture
        {
            get
            {
                // Falls back to the current thread's UI culture when the value is missing, not a
                // string, empty, or rejected by the CultureInfo constructor (any exception is
                // swallowed). For example, a stored "de-DE" yields that culture, while a missing
                // value yields the UI culture.
                if (OptionKey.HasValue(ONLINE_HELP_CULTURE, typeof(string)))
                {
                    string cultureString = (string)OptionKey[ONLINE_HELP_CULTURE];
                    if (!string.IsNullOrEmpty(cultureString))
                    {
                        try
                        {
                            return new CultureInfo(cultureString);
                        }
                        catch { }
                    }
                }

                return Thread.CurrentThread.CurrentUICulture;
            }
        }

        private const string ENABLE_CDS_NAMING_RULE = "EnableELREVIANamingRule";
        /// <summary>
        /// Default written to storage on the first read; it is static and not readonly, so changing
        /// it affects only users with no stored value yet.
        /// </summary>
        private static bool ENABLE_NAMING_RULE_OPTION_VALUE = false;

        public static bool EnableCDSNamingRule
        {
            get
            {
                // The first read of a missing value writes the default into storage before
                // returning it, so later reads find a stored value and the getter has a side
                // effect.
                if (!OptionKey.HasValue(ENABLE_CDS_NAMING_RULE, typeof(bool)))
                {
                    OptionKey[ENABLE_CDS_NAMING_RULE] = PelreLin.FenlaRex.Core.OptionSetting.OptionsHelper.ENABLE_NAMING_RULE_OPTION_VALUE;
                    return PelreLin.FenlaRex.Core.OptionSetting.OptionsHelper.ENABLE_NAMING_RULE_OPTION_VALUE;
                }
                else
                    return ((bool)OptionKey[ENABLE_CDS_NAMING_RULE]);
            }
            set
            {
                OptionKey[ENABLE_CDS_NAMING_RULE] = value;
            }
        }

        private static IOptionKey OptionKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
            }
        }
    }
}
