/*
 * Holds the manifest file name, element names and XPath strings that describe a package manifest's
 * layout, plus a default target folder and two device category labels. Each property returns the
 * same literal on every get, so the values act as constants, but they are not compile-time const
 * and cannot appear where a constant expression is required.
 */
using System;

namespace PelreLin.FwPkg.Update
{
    public static class GlobalConstants
    {
        public static string MANIFEST_NAME { get { return "package.manifest"; } }
        public static string MANIFEST_VERSION_ATTR { get { return "version"; } }

        /// <summary>
        /// These names equal the last step of PROTECT_XPATH, SALT_XPATH, HASH_XPATH and
        /// PACKAGE_OUTPUT_PATH_XPATH, so changing one without its path makes name and path address
        /// different elements.
        /// </summary>
        public static string PROTECT_NODE_NAME { get { return "Protection"; } }
        public static string SALT_NODE_NAME { get { return "Salt"; } }
        public static string HASH_NODE_NAME { get { return "Hash"; } }
        public static string PACKAGE_OUTPUT_PATH_NODE_NAME { get { return "PackageOutputPath"; } }



        public static string GENERAL_XPATH { get { return "General"; } }
        /// <summary>
        /// The leading double slash selects FWPackage elements at any depth; every other XPath here
        /// has no leading slash and is relative to the context node it is evaluated from.
        /// </summary>
        public static string FWPACKAGE_XPATH { get { return "//FWPackage"; } }
        public static string PACKAGE_Id_XPATH { get { return "General/Id"; } }
        public static string PACKAGE_VERSION_XPATH { get { return "General/Version"; } }

        public static string PACKAGE_NAME_XPATH { get { return "General/Name"; } }
        public static string VENDOR_XPATH { get { return "General/Vendor"; } }
        public static string SOURCE_XPATH { get { return "General/Source"; } }
        public static string PACKAGE_OUTPUT_PATH_XPATH { get { return "General/PackageOutputPath"; } }
        public static string MINI_UPDATER_VERSION_XPATH { get { return "General/MiniUpdaterVersion"; } }

        /// <summary>
        /// Paths under Components/Component match every Component child; a single-node query
        /// returns only the first match.
        /// </summary>
        public static string DESTINATION_XPATH { get { return "Components/Component/General/Destination"; } }
        public static string OVERWRITE_XPATH { get { return "Components/Component/General/Overwrite"; } }

        public static string DEVICE_TYPE_XPATH { get { return "Components/Component/General/Target/Type"; } }
        public static string DEVICE_ID_XPATH { get { return "Components/Component/General/Target/Id"; } }
        public static string DEVICE_VERSION_XPATH { get { return "Components/Component/General/Target/Version"; } }
        public static string REQUIRED_FW_VERSION_XPATH { get { return "Components/Component/General/Target/RequiredFWVersion"; } }
        public static string DEVICE_CATEGORY_XPATH { get { return "Components/Component/General/Target/Category"; } }

        public static string PRODUCT_CODE_XPATH { get { return "Components/Component/General/Target/ProductCode"; } }
        public static string VENDOR_ID_XPATH { get { return "Components/Component/General/Target/VendorId"; } }
        public static string REVISION_NO_XPATH { get { return "Components/Component/General/Target/RevisionNo"; } }


        public static string PROTECT_XPATH { get { return "General/Protection"; } }
        public static string SALT_XPATH { get { return "General/Protection/Salt"; } }
        public static string HASH_XPATH { get { return "General/Protection/Hash"; } }

        public static string ITEMS_XPATH { get { return "Components/Component/Items"; } }
        /// <summary>
        /// Equals the last step of ITEMS_XPATH, which FILE_XPATH extends by one File step.
        /// </summary>
        public static string ITEMS_ELEM_NAME { get { return "Items"; } }

        public static string FILE_XPATH { get { return "Components/Component/Items/File"; } }
        public static string FILE_PATH_ELEM_NAME { get { return "Path"; } }
        public static string FILE_TARGET_ELEM_NAME { get { return "TargetFolder"; } }
        public static string FILE_ID_ELEM_NAME { get { return "ID"; } }
        /// <summary>
        /// Both this and HASH_NODE_NAME are Hash, so an element named Hash may be either; only its
        /// parent path tells them apart.
        /// </summary>
        public static string FILE_HASH_ELEM_NAME { get { return "Hash"; } }

        public static string FILE_ELEM_NAME { get { return "File"; } }

        public static string PACKAGE_ROOT_NAME { get { return "Contents"; } }
        /// <summary>
        /// Starts with a slash, unlike the XPath strings above.
        /// </summary>
        public static string DEFAULT_TARGET_FOLDER { get { return "/FWUPDT"; } }

        /// <summary>
        /// The device category for ELREVIA series.
        /// </summary>
        public static string ELREVIA_CATEGORY { get { return "ELREVIA Style"; } }
        /// <summary>
        /// The device category for EtherCAT Slaves.
        /// </summary>
        public static string ETHERCAT_SLAVE_CATEGORY { get { return "EtherCAT Slave"; } }
    }
}
