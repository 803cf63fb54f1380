/*
 * Holds shared string and numeric constants for retain settings, including memory address prefixes
 * and a separator character; the combined prefixes equal the general memory prefix followed by a
 * data type letter.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.RetainSetting
{
    internal static class Constants
    {
        internal const string VAR_PERSISTENT_MESSAGE = "VAR_PERSISTENT";
        internal const int TARGET_MSG_NUM = 244;
        internal const int DUT_MSG_NUM = 422;
        internal const int VAR_NAME_INDEX = 1;
        internal const string TARGET_MSG_PREFIX = "C";
        internal const string MEM_ADDR_COMM_PREFIX = "%M";
        internal const string COMM_DATA_TYPE_ADDR_PREFIX = "B";
        internal const string BOOL_DATA_TYPE_ADDR_PREFIX = "X";
        /// <summary>
        /// Equals MEM_ADDR_COMM_PREFIX followed by COMM_DATA_TYPE_ADDR_PREFIX.
        /// </summary>
        internal const string AUTO_ASSIGN_MEM_ADDR_PREFIX = "%MB";
        /// <summary>
        /// Equals MEM_ADDR_COMM_PREFIX followed by BOOL_DATA_TYPE_ADDR_PREFIX.
        /// </summary>
        internal const string AUTO_ASSIGN_MEM_ADDR_PREFIX_BOOL = "%MX";
        internal const char VAR_SEPARATOR = ',';
    }
}
