/*
 * Reads and writes persistent settings through the host's option storage, each group under its own
 * subkey named by a fixed GUID string. Device config, device editor and naming rule settings live
 * under the local user root, and signature validation under the machine root. Each property
 * reopens its subkey through CreateSubKey on every access, and a getter uses a stored value only
 * when HasValue confirms its type, otherwise falling back to that setting's own default.
 */
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using System;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal static class OptionsHelper
    {
        #region Keys
        private const string SUB_KEY = "{6C6439A4-07F0-4515-97AC-B87346B08ACF}";
        private const string DEVICE_EDITOR_OPTION_KEY = "{5F370A46-A40D-41dd-9B9E-8094E2158F4C}";
        private const string SIGNATURE_VALIDATION_OPTION_KEY = "{39C976BD-6C7B-44A6-8F75-E1D5E06EC501}";

        private const string ENABLE_SIGNATURE_VALIDATION = "EnableSignatureValidation";
        private const string IMPLEMENTATION_OBJECT_FACTORY = "ImplementationObjectFactory";
        private const string SHOW_ACCESS_RIGHTS_PAGE = "ShowAccessRightsPage";
        private const string COM_PAGE_MODE = "ComPageMode";
        #endregion

        #region Properties
        /// <summary>
        /// Opened again on each call; no key object is cached.
        /// </summary>
        private static IOptionKey GetOptionKey(string key)
        {
            return APEnvironment.OptionStorage
                    .GetRootKey(OptionRoot.LocalUser)
                    .CreateSubKey(key);
        }

        /// <summary>
        /// Option Key of DeviceConfigPlugin
        /// </summary>
        private static IOptionKey DeviceConfigOptionKey
        {
            get
            {
                return GetOptionKey(SUB_KEY);
            }
        }

        /// <summary>
        /// Option Key of Device Editor
        /// </summary>
        private static IOptionKey DeviceEditorOptionKey
        {
            get
            {
                return GetOptionKey(DEVICE_EDITOR_OPTION_KEY);
            }
        }

        /// <summary>
        /// Implementation Object Factory
        /// </summary>
        public static Guid ImplementationObjectFactory
        {
            get
            {
                // A missing value, or one stored as another type, reads as Guid.Empty.
                if (DeviceConfigOptionKey.HasValue(IMPLEMENTATION_OBJECT_FACTORY, typeof(Guid)))
                {
                    return (Guid)DeviceConfigOptionKey[IMPLEMENTATION_OBJECT_FACTORY];
                }
                return Guid.Empty;
            }
            set
            {
                DeviceConfigOptionKey[IMPLEMENTATION_OBJECT_FACTORY] = value;
            }
        }

        public static bool ShowAccessRightsPage
        {
            get
            {
                // Reads as false when unset or not stored as a bool.
                if (DeviceEditorOptionKey.HasValue(SHOW_ACCESS_RIGHTS_PAGE, typeof(bool)))
                {
                    return (bool)DeviceEditorOptionKey[SHOW_ACCESS_RIGHTS_PAGE];
                }
                return false;
            }
            set
            {
                DeviceEditorOptionKey[SHOW_ACCESS_RIGHTS_PAGE] = value;
            }
        }

        /// <summary>
        /// Read-only here; null means no int is stored, leaving the choice to the caller.
        /// </summary>
        public static AvailableComPageModez? ComPageMode
        {
            get
            {
                if (DeviceEditorOptionKey.HasValue(COM_PAGE_MODE, typeof(int)))
                {
                    // The stored int is cast straight to the enum, so a number outside its named
                    // members comes back as it is.
                    return (AvailableComPageModez)DeviceEditorOptionKey[COM_PAGE_MODE];
                }
                return null;
            }
        }

        public static bool EnableSignatureValidation
        {
            get
            {
                // Unlike the other flags, this one reads as true when nothing of type bool is
                // stored.
                return SignatureValidationOptionKey.HasValue(ENABLE_SIGNATURE_VALIDATION, typeof(bool)) ? (bool)SignatureValidationOptionKey[ENABLE_SIGNATURE_VALIDATION] : true;
            }
            set
            {
                SignatureValidationOptionKey[ENABLE_SIGNATURE_VALIDATION] = value;
            }
        }

        private static IOptionKey SignatureValidationOptionKey
        {
            get
            {
                // Uses the machine root, where the other keys in this class use the local user
                // root.
                return APEnvironment.OptionStorage
                       .GetRootKey(OptionRoot.Machine)
                       .CreateSubKey(SIGNATURE_VALIDATION_OPTION_KEY);
            }
        }

        /// <summary>
        /// The default written back on the first read when the naming rule option is absent.
        /// </summary>
        private static bool ENABLE_NAMING_RULE_OPTION_VALUE = false;
        private const string ENABLE_CDS_NAMING_RULE = "EnableELREVIANamingRule";
        private const string ENABLE_CDS_NAMING_RULE_KEY = "{A0C66498-4651-4B28-8871-2757A88F31E6}";

        /// <summary>
        /// Should EnableELREVIANamingRule initialization value be included in DVCITF entries?
        /// EnableELREVIANamingRule initialization value should be included in DVCITF entries in production's dvcitf, 
        /// otherwise validation will not be executed.
        /// </summary>
        public static bool EnableCDSNamingRule
        {
            get
            {
                // Reading has a side effect: a missing or wrongly typed value is overwritten with
                // false, so later reads find it stored.
                if (!OptionKey.HasValue(ENABLE_CDS_NAMING_RULE, typeof(bool)))
                {
                    OptionKey[ENABLE_CDS_NAMING_RULE] = ENABLE_NAMING_RULE_OPTION_VALUE;
                    return ENABLE_NAMING_RULE_OPTION_VALUE;
                }
                return (bool)OptionKey[ENABLE_CDS_NAMING_RULE];
            }
            set
            {
                OptionKey[ENABLE_CDS_NAMING_RULE] = value;
            }
        }

        /// <summary>
        /// A separate local-user subkey used only for the naming rule flag.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get
            {
                return APEnvironment.OptionStorage
                        .GetRootKey(OptionRoot.LocalUser)
                        .CreateSubKey(ENABLE_CDS_NAMING_RULE_KEY);
            }
        }
    }
    #endregion
}
