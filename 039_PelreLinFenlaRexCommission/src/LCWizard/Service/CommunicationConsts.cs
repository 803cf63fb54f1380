/*
 * Holds the display names of device parameters and commands as string constants, plus two command
 * values also kept as strings. Being const, each value is compiled into every place that uses it.
 */
namespace PelreLin.FenlaRex.Commission.LCWizard.Service
{
    internal static class CommunicationConsts
    {
        /// <summary>
        /// Names are compared as exact strings wherever they are looked up, so their text, case and
        /// spacing matter.
        /// </summary>
        internal const string INPUT_VALUE = "Input value";
        internal const string SYS_ERROR = "System Error";
        internal const string INPUT_VOLTAGE_ERROR = "Input Voltage Error";
        internal const string WEIGHT_LIMIT_EXCEED = "Weight Limit Exceed";
        internal const string CALIBRATE_ERROR = "Calibrate Error";
        internal const string CALIBRATE_STATUS = "Calibrate Status";
        internal const string STABLE_STATUS = "Stable Status";
        internal const string EMPTY_STATUS = "Empty Status";
        internal const string NET_STATUS = "Net Status";
        internal const string TARE_WEIGHT = "Tare Weight";        
        internal const string TARE_COMMAND = "Tare Command";
        internal const string CLEAR_TARE_COMMAND = "Clear Tare Command";
        internal const string ZERO_COMMAND = "Zero Command";
        internal const string CALIBRATION_POINTS = "Calibration Points";
        internal const string CALIBRATION_COMMAND = "Calibration Command";
        internal const string DECIMAL_PLACES = "Decimal Places";
        internal const string WEIGHT = "Weight";
        internal const string RAW = "RawData";
        internal const string SOFTWARE_VERSION = "Software version";
        /// <summary>
        /// Kept as strings, the same type in which ICommissionDataModel reads and writes parameter
        /// values.
        /// </summary>
        internal const string EXECUTE_COMMAND_FLAG = "1";
        internal const string END_CALIBRATION_COMMAND_VAL = "255";
    }
}
