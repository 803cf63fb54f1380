namespace PelreLin.FenlaRex.Project
{
    using System;
    using PELTELOR.ElreVia.Core.Options;

    /// <summary>
    /// The local options helper class
    /// </summary>
    internal static class OptionsHelper
    {
        #region Constants

        /// <summary>
        /// Option path
        /// </summary>
        private static readonly string SUB_KEY = "{6C6439A4-07F0-4515-97AC-B87346B08ACF}";

        /// <summary>
        /// Option device ID
        /// </summary>
        private static readonly string DEVICE_ID = "DeviceId";

        /// <summary>
        /// Option device type
        /// </summary>
        private static readonly string DEVICE_TYPE = "DeviceType";

        /// <summary>
        /// Option device version
        /// </summary>
        private static readonly string DEVICE_VERSION = "DeviceVersion";

        /// <summary>
        /// Option implementation object factory.
        /// </summary>
        private static readonly string IMPLEMENTATION_OBJECT_FACTORY = "ImplementationObjectFactory";

        #region
        /// <summary>
        /// The enable naming rule option key name
        /// </summary>
        private const string ENABLE_CDS_NAMING_RULE = "EnableELREVIANamingRule";

        /// <summary>
        /// The naming rule sub key name
        /// </summary>
        private const string NAMING_RULE_SUB_KEY = "{A0C66498-4651-4B28-8871-2757A88F31E6}";

        /// <summary>
        /// The default value of the enable naming rule option.
        /// </summary>
        private static bool ENABLE_NAMING_RULE_OPTION_VALUE = false;

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the device id.
        /// </summary>
        /// <value>The device id.</value>
        public static string DeviceId
        {
            // Returns null when nothing has been stored yet or the stored value is not a string.
            get
            {
                return OptionKey.HasValue(DEVICE_ID, typeof(string)) ? (string)OptionKey[DEVICE_ID] : null;
            }
            set
            {
                // Writes immediately to package options. There is no separate save step.
                OptionKey[DEVICE_ID] = value;
            }
        }

        /// <summary>
        /// Gets or sets the device type.
        /// </summary>
        /// <value>The device type.</value>
        public static int DeviceType
        {
            // 0 means no stored type. It is also returned when the stored value is not an int.
            get
            {
                return OptionKey.HasValue(DEVICE_TYPE, typeof(int)) ? (int)OptionKey[DEVICE_TYPE] : 0;
            }
            set
            {
                OptionKey[DEVICE_TYPE] = value;
            }
        }

        /// <summary>
        /// Gets or sets the device version.
        /// </summary>
        /// <value>The device version.</value>
        public static string DeviceVersion
        {
            // Returns null when the value is absent or of another type.
            get
            {
                return OptionKey.HasValue(DEVICE_VERSION, typeof(string)) ? (string)OptionKey[DEVICE_VERSION] : null;
            }
            set
            {
                OptionKey[DEVICE_VERSION] = value;
            }
        }

        /// <summary>
        /// Gets or sets the implementation object factory.
        /// </summary>
        /// <value>The implementation object factory.</value>
        public static Guid ImplementationObjectFactory
        {
            // Guid.Empty means no factory has been remembered.
            get
            {
                return OptionKey.HasValue(IMPLEMENTATION_OBJECT_FACTORY, typeof(Guid)) ? (Guid)OptionKey[IMPLEMENTATION_OBJECT_FACTORY] : Guid.Empty;
            }
            set
            {
                OptionKey[IMPLEMENTATION_OBJECT_FACTORY] = value;
            }
        }

        #endregion

        #region Private properties

        /// <summary>
        /// Gets the option key.
        /// </summary>
        /// <value>The option key.</value>
        private static IOptionKey OptionKey
        {
            // Use additional sub key instead of OptionRoot.User, to distinguish from IDE options settings
            get
            {
                // CreateSubKey is called on every access. It returns the existing sub key if there
                // is one, so repeated reads keep the same storage.
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Package).CreateSubKey(SUB_KEY);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to enable the ELREVIA naming rule.
        /// </summary>
        /// <value>Default value is false.</value>
        public static bool EnableCDSNamingRule
        {
            // The first read writes the default value, false, so that the key exists afterwards.
            get
            {
                // A stored value of another type counts as missing and is overwritten with the
                // default.
                if (!NamingRuleOptionKey.HasValue(ENABLE_CDS_NAMING_RULE, typeof(bool)))
                {
                    NamingRuleOptionKey[ENABLE_CDS_NAMING_RULE] = ENABLE_NAMING_RULE_OPTION_VALUE;
                    return ENABLE_NAMING_RULE_OPTION_VALUE;
                }

                return (bool)NamingRuleOptionKey[ENABLE_CDS_NAMING_RULE];
            }
            set
            {
                NamingRuleOptionKey[ENABLE_CDS_NAMING_RULE] = value;
            }
        }

        /// <summary>
        /// Gets the naming rule option key
        /// </summary>
        /// <value>The option key to store the enable naming rule option value.</value>
        private static IOptionKey NamingRuleOptionKey
        {
            // Use additional sub key instead of OptionRoot.User, to distinguish from IDE options settings
            get
            {
                // Kept under its own sub key, separate from the wizard's device choices.
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Package).CreateSubKey(NAMING_RULE_SUB_KEY);
            }
        }
        #endregion
    }
}
