/*
 * Reads and writes one boolean option under a fixed sub key of an option storage root. The first
 * read finds no bool value, stores the default false and returns it. Later reads return whatever
 * was stored, and the setter overwrites it.
 */
using PELTELOR.ElreVia.Core.Options;

namespace PelreLin.FenlaRex.Core.Services
{
    internal static class EnableCDSNamingRuleHelper
    {
        private const string SUB_KEY            = "{A0C66498-4651-4B28-8871-2757A88F31E6}";
        private const string ENABLE_CDS_NAMING_RULE = "EnableELREVIANamingRule";
        private const OptionRoot USER_OPTION_ROOT = (OptionRoot)4;

        private static bool ENABLE_NAMING_RULE_OPTION_VALUE = false;

        /// <summary>
        /// Fetched again on every access through CreateSubKey, so no key handle is kept between
        /// calls.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get { return APEnvironment.OptionStorage.GetRootKey(USER_OPTION_ROOT).CreateSubKey(SUB_KEY); }
        }

        public static bool EnableCDSNamingRule
        {
            get
            {
                if (!OptionKey.HasValue(ENABLE_CDS_NAMING_RULE, typeof(bool)))
                {
                    OptionKey["" + ENABLE_CDS_NAMING_RULE] = ENABLE_NAMING_RULE_OPTION_VALUE;
                    return ENABLE_NAMING_RULE_OPTION_VALUE;
                }
                return (bool)OptionKey["" + ENABLE_CDS_NAMING_RULE];
            }
            set { OptionKey["" + ENABLE_CDS_NAMING_RULE] = value; }
        }
    }
}
