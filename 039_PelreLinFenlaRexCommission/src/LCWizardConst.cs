/*
 * Groups the plugin's fixed values: model names and IDs, firmware version strings, variable names
 * for upload, download, status, measurement and calibration, timing values and calibration limits.
 * Many names contain {0} or {1} placeholders, so they are templates that must go through a format
 * call before use. Other names are member suffixes meant to be joined to a formatted prefix.
 */
namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// Constants that are used by this plugin.
    /// </summary>
    internal class LCWizardConst
    {
        /// <summary>
        /// The private constructor stops the class from being instantiated; it is used only through
        /// its constants.
        /// </summary>
        private LCWizardConst()
        {
        }

        #region Model info

        /// <summary>
        /// These are plain string and integer constants; code that compares product names relies on
        /// these exact spellings.
        /// </summary>
        public const string AS02LC_PRODUCT_NAME = @"AS02LC-A";
        public const string AX501LC_PRODUCT_NAME = @"AX-501LC10-0A";
        public const string AX501LC_PRODUCT_NAME_FULL = @"AX-501LC10-0A (1 CH Load Cell, 5V)";
        public const string AX5LC_ID = @"1DD_1051720001000000";
        public const int AX5LC_TYPE = 0x41;
        public const int AS02LC_CHANNEL_COUNT = 2;
        #endregion

        #region Firmware version config
        public const string FW_VER_FB = "MODULEFWVERSION_FB";
        public const string MINIMUM_FW_VERSION = "1.5.2.0";
        /// <summary>
        /// The placeholder versions are ordinary four-part version strings, so they can be compared
        /// the same way as a version read from a module.
        /// </summary>
        public const string NON_IO_MODE_FW_VERSION = "99.99.99.99";
        public const string UNKNOWN_FW_VERSION = "0.0.0.0";
        #endregion

        #region DLC upload/download

        /// <summary>
        /// These names are used as variable names for the upload and download blocks; the
        /// UPDOWN_VAR names below are their member names.
        /// </summary>
        public const string UPLOAD_FB_VAR = "DLCUPLOAD_FB";
        public const string DOWNLOAD_FB_VAR = "DLCDOWNLOAD_FB";

        /// <summary>
        /// Several timing values are kept together here; they are plain integers and the class does
        /// not state their units.
        /// </summary>
        public const int UPLOAD_DOWNLOAD_TIMEOUT = 2500;
        public const int HOUSE_KEEPING_CYCLE_TIME = 50;
        public const int UPLOAD_DOWNLOAD_INTERVAL = 100;
        public const int PENDING_TIMEOUT = 3000;
        public const int DISPATCHER_TIMEOUT_BUFFER = 200;

        /// <summary>
        /// These three values are integer parameter IDs and a per-channel parameter count; they are
        /// numbers, not the variable-name templates below.
        /// </summary>
        public const int DECIMAL_PLACE_PARAM_ID = 31;
        public const int PARAM_COUNT_PER_CHANNEL = 15;
        public const int TOTAL_POINTS_PARAM_ID = 14;

        public const int STAND_STILL_RANGE_PARAM_ID = 5;

        public const string UPDOWN_VAR_ENABLE = "bEnable";
        public const string UPDOWN_VAR_REMOTE_ID = "byRemoteID";
        public const string UPDOWN_VAR_LOCAL_ID = "byLocalID";
        public const string UPDOWN_VAR_CHANN_ID = "usiChannelNo";
        public const string UPDOWN_VAR_DONE = "bDone";

        /// <summary>
        /// The {0} placeholder sits right before "Parameter", so each name must be formatted before
        /// use. For example, formatting with "X" gives "sXParameter.DecimalPlace".
        /// </summary>
        public const string UPDOWN_VAR_PARAM_MODE = "s{0}Parameter.Gross_NetSetting";
        public const string UPDOWN_VAR_PARAM_CHARAC_VAL = "s{0}Parameter.CharacteristicValue";
        public const string UPDOWN_VAR_PARAM_SAMPLING_TIME = "s{0}Parameter.SamplingTime";
        public const string UPDOWN_VAR_PARAM_STABLE_TIMES = "s{0}Parameter.tandstillTimes";
        public const string UPDOWN_VAR_PARAM_MAX_WEIGHT = "s{0}Parameter.MaxWeight";
        public const string UPDOWN_VAR_PARAM_FILTER_MODE = "s{0}Parameter.FilterMode";
        public const string UPDOWN_VAR_PARAM_FILTER_RATIO = "s{0}Parameter.FilterRatio";
        public const string UPDOWN_VAR_PARAM_FILTER_AVG_TIME = "s{0}Parameter.FilterAverageTimes";
        public const string UPDOWN_VAR_PARAM_0_UPPER_RANGE = "s{0}Parameter.ZeroUpperRange";
        public const string UPDOWN_VAR_PARAM_0_LOWER_RANGE = "s{0}Parameter.ZeroLowerRange";
        public const string UPDOWN_VAR_PARAM_0_TRACKING_RANGE = "s{0}Parameter.ZeroTrackingRange";
        public const string UPDOWN_VAR_PARAM_0_TRACKING_TIME = "s{0}Parameter.ZeroTrackingTime";

        public const string UPDOWN_VAR_PARAM_POINT_AMOUNT = "s{0}Parameter.iPointAmount";
        /// <summary>
        /// Both point templates also take {1}, which is added directly to the array element name.
        /// For example, formatting with "X" and 3 gives "sXParameter.aPointWeight.aPointWeight3".
        /// </summary>
        public const string UPDOWN_VAR_PARAM_POINT_WEIGHT = "s{0}Parameter.aPointWeight.aPointWeight{1}";
        public const string UPDOWN_VAR_PARAM_RAW_DATA = "s{0}Parameter.aPointRawData.aPointRawData{1}";
        public const string UPDOWN_VAR_PARAM_DECIMAL_PLACE = "s{0}Parameter.DecimalPlace";
        #endregion

        #region DLC FW version
        public const string FWVER_VAR_REMOTE_ID = "byRemoteID";
        public const string FWVER_VAR_LOCAL_ID = "byLocalID";
        public const string FWVER_VAR_DONE = "bDone";
        public const string FWVER_VAR_EXECUTE = "bExecute";

        public const string FWVER_VAR_VERSION = "dwFWVersion";

        public const int FWVER_READ_TIMEOUT = 1000;
        #endregion

        #region Status variables

        public const int CHANNEL_MODE_DISABLED = 0;

        /// <summary>
        /// The status suffixes start with a dot so they can be added to the formatted prefix. With
        /// CHANNEL_1 and CHANNEL_VAR_STABLE this gives "chanStatus[0].bStable".
        /// </summary>
        public const string CHANN_STATUS_VAR_FORMAT = @"chanStatus[{0}]";
        public const string CHANN_STATUS_VAR_VOLTAGE_ERROR = @".bVoltageError";
        public const string CHANN_STATUS_VAR_WEIGHT_OUTOF_RANGE = @".bWeightOutOfRange";
        public const string CHANN_STATUS_VAR_CALIB_ERROR = @".bCalibrationError";
        public const string CHANN_STATUS_VAR_NO_LOAD = @".bNoLoad";
        public const string CHANN_STATUS_VAR_STABLE = @".bStable";

        /// <summary>
        /// Module status names are complete paths with no placeholder, because they describe the
        /// module rather than a channel.
        /// </summary>
        public const string MODULE_STATUS_VAR_CLIB_ENABLED = @"moduleStatus.bCalibrationEnabled";
        public const string MODULE_STATUS_VAR_ENABLE = @"moduleStatus.bEnable";
        public const string MODULE_STATUS_VAR_EXTERNAL_POWER_ERROR = @"moduleStatus.bExternalPowerError";
        public const string MODULE_STATUS_VAR_HARDWARE_ERROR = @"moduleStatus.bHardwareError";
        public const string MODULE_STATUS_VAR_DRIVER_BOARD_ERROR = @"moduleStatus.bDriverBoardError";
        public const string MODULE_STATUS_VAR_ERROR = @"moduleStatus.bError";

        #endregion

        #region Measurement Variables
        public const string MEASUREMENT_VAR_ENABLE = "MeasureWeight.bEnable";
        public const string MEASUREMENT_VAR_WEIGHT = "MeasureWeight.rWeight";
        public const string MEASUREMENT_VAR_TARE_WEIGHT = "MeasureWeight.rTareW";
        public const string MEASUREMENT_VAR_SET_ZERO = "MeasureWeight.bZeroS";
        public const string MEASUREMENT_VAR_SET_TARE = "MeasureWeight.bTareS";
        public const string MEASUREMENT_VAR_CLEAR_TARE = "MeasureWeight.bTareClearS";
        public const string MEASUREMENT_VAR_STABLE = "MeasureWeight.rStable";
        #endregion

        #region Calibration Variables

        public const string CALIBRATION_VAR_START = "Calibration.bStartCalibration";
        public const string CALIBRATION_VAR_CUR_POINT = "Calibration.iCurCalibrationPoint";
        public const string CALIBRATION_VAR_ENABLE = "Calibration.bEnable";
        public const string CALIBRATION_VAR_TRIGGER = "Calibration.bTrigger";
        public const string CALIBRATION_VAR_RAWDATA = "Calibration.diRawData";
        public const string CALIBRATION_VAR_TOTAL_POINTS = "Calibration.iTPoint";
        /// <summary>
        /// Here {0} is an array index inside brackets, so it is filled with a number such as a
        /// point index.
        /// </summary>
        public const string CALIBRATION_VAR_WEIGTHS = "Calibration.aTWeight[{0}]";

        public const string CALIBRATION_VAR_REMOTE_ID = "byRemoteId";
        public const string CALIBRATION_VAR_LOCAL_ID = "byLocalId";
        public const string CALIBRATION_VAR_CHAN_ID = "byChannelId";
        public const string CALIBRATION_VAR_EXECUTE = "bExecute";
        /// <summary>
        /// These CH{0} templates put the placeholder right after "CH", so the value chosen for {0}
        /// appears in the variable name as written.
        /// </summary>
        public const string CALIBRATION_VAR_GROSS_NET_SETTING = "CH{0}GrossNetSetting";

        public const string CHAN_POINT_WEIGHT_VAR_NAME = @"CH{0}aPointWeight";
        public const string CHAN_POINT_RAW_DATA_VAR_NAME = @"CH{0}aPointRawData";

        /// <summary>
        /// These are the lower and upper limits on the number of calibration points per channel, 2
        /// and 20.
        /// </summary>
        public const int MIN_CALIBRATION_POINT = 2;
        public const int MAX_CALIBRATION_POINT = 20;

        /// <summary>
        /// Channel numbers here are zero-based: the first channel is 0 and the second is 1, which
        /// matches AS02LC_CHANNEL_COUNT of 2.
        /// </summary>
        public const int CHANNEL_1 = 0;
        public const int CHANNEL_2 = 1;
        /// <summary>
        /// DOUBLE_FACTOR is the length of the "0x" prefix written by HEX_FORMAT_STRING.
        /// CalibrationPointViewModel's RawData setter passes it to Substring to remove that prefix
        /// before hex parsing.
        /// </summary>
        public const int DOUBLE_FACTOR = 2;

        public const int DECIMAL_PLACE_DEFAULT = 1;
        public const int STAND_STILL_RANGE_DEFAULT = 10;
        /// <summary>
        /// The format gives at least four uppercase hex digits after "0x". For example, 300 becomes
        /// "0x012C", and removing two characters leaves "012C", which parses back to 300.
        /// </summary>
        public const string HEX_FORMAT_STRING = @"0x{0:X4}";

        #endregion Calibration Variables

    }
}
