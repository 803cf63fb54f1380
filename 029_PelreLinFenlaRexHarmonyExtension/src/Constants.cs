/*
 * Holds the shared values for the device-scan patches. These include the patch id that the patch
 * attributes use, EtherCAT parameter ids and parameter-description names, and the alias range
 * limits. There are also shell command strings, device type numbers, and layout sizes for the scan
 * form and the pre-setting dialog.
 */
using PelreLin.FenlaRex.Core.Interface.Constants;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    /// <summary>
    /// Constants
    /// </summary>
    internal static class Constants
    {
        #region Constant fields

        /// <summary>
        /// Each DiaAutoHarmonyPatch attribute in these patches passes this id as its first
        /// argument.
        /// </summary>
        public const string DEVICE_SCAN_PATCH_ID = "{271EDB29-9F87-4372-8159-43EB7AA7D8EA}";

        public const uint ETC_AUTOINC_PARAADR = 1074855937;

        public const long ETC_STATION_ALIAS = 1074855938;

        public const ushort ALIAS_ADDRESS_MEMOFFSET = 18;

        public const ushort ALIASADDRESS_SIZE = 4;

        public const long ETC_DEVICE_IDENTIFICATION_ADO = 1074855941;

        public const long ETC_DEVICE_IDENTIFICATION_MODE = 1074855942;

        public const long ETC_EXPERT_SETTINGS = 805306368; //0x30000000

        public const string ETC_DES_STATION_ALIAS = "StationAlias";

        public const string ETC_DES_DEVICE_ID_MODE = "DeviceIdenticationMode";

        public const string ETC_DES_DEVICE_ID_ADO = "DeviceIdenticationADO";

        public const string ETC_DES_ENABLE_EXPERT_SETTINGS = "EnableExpertSettings";

        public const string ETC_DES_GENERAL_SECTION = "General";

        /// <summary>
        /// Together with STATION_ALIAS_MAXIMUM this gives the alias range 1 to 65535, whose upper
        /// bound is the largest ushort value.
        /// </summary>
        public const uint STATION_ALIAS_MINIMUM = 1;

        public const uint STATION_ALIAS_MAXIMUM = 65535;

        public const uint SCAN_ENHANCEMENT_COL_COUNT = 7;

        public const int DOUBLE_MULTIPLE = 2;

        public const string GET_PRG_STATE = "getprgstat";

        public const string STOP_PLC = "stopprg";

        public const string RESET_APPLICATION = "resetprg";

        public const int DEVICE_NAME_COLUMN_INDEX = 0;

        /// <summary>
        /// These three type numbers, with the slave type taken from DeviceTypeConstants, make up
        /// CompareDevTypes, which decides which configured objects GetSubObjects keeps.
        /// </summary>
        internal const int ETHERCAT_MODULE_TYPE = 68;

        internal const int ETHERCAT_SLAVE_DEVICE_TYPE = 65;

        internal const int ETHERCAT_EMPTY_SLOT_TYPE = 0;

        // For DeviceScanForm
        public const int SCAN_CONTROL_HEIGHT_OFFSET = 30;

        public const int DOT_OFFSET = 20;

        public const int SPACE_OFFSET = 2;

        public const int BUTTON_SPACE = 3;

        public const int UNSUPPORTED_DEVICE_TYPE_NUMBER = 68;

        public const int SCAN_BLOCK_MESSAGE_OFFSET = 50;

        public const int SCAN_BLOCK_MESSAGE_HEIGHT_OFFSET = 30;

        public const int SCAN_DEVICES_LOCATION_X = 22;

        public const int SCAN_DEVICES_LOCATION_Y = 488;

        public const int DEVICE_SCAN_FORM_MINIMUM_Width = 800;

        public const int DEVICE_SCAN_FORM_HEIGHT = 560;

        public const int WRITE_ALIAS_BUTTON_WIDTH = 200;

        // For DeviceScanPreSettingDialog
        public const int DEFAULT_IDENTIFICATION_SETTING = 0;

        public const int ALIAS_IDENTIFICATION_MODE = 1;

        public const int ALIAS_IDENTIFICATION_ADO = 18;

        /// <summary>
        /// Used as the alias text when a device has no configured station alias and its slave
        /// address cannot be read from the hardware.
        /// </summary>
        public const int DEFAULT_ALIAS_FROM_HARDWARE = 127;

        public const int TIME_TO_SLEEP = 2;

        public const ushort WARNING_ICON_SIZE = 18;

        /// <summary>
        /// Builds a new list on every read, so no caller shares or alters a common instance.
        /// However, each IsTarget call allocates one. The slave type here comes from
        /// DeviceTypeConstants, not from the local ETHERCAT_SLAVE_DEVICE_TYPE.
        /// </summary>
        public static IList<int> CompareDevTypes => new List<int>() { DeviceTypeConstants.ETHERCAT_SLAVE_DEVICE_TYPE, ETHERCAT_MODULE_TYPE, ETHERCAT_EMPTY_SLOT_TYPE };
        #endregion Constant fields
    }
}
