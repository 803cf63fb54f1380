/*
 * Holds numeric device types, series names and one product name for comparing devices; the fields
 * are static readonly rather than const, so they cannot be case labels or attribute arguments.
 */
namespace PelreLin.FenlaRex.Core.Interface.Constants
{
    public static class DeviceTypeConstants
    {
        public static readonly int CONTROLLER_DEVICE_TYPE = 4102;

        /// <summary>
        /// Same value as DeviceType.PROGRAMMABLE_DEVICES.
        /// </summary>
        public static readonly int CONTROLLER_DEVICE_WITHOUT_SOFTMOTION = 4096;

        /// <summary>
        /// Equals DeviceType.ETHERCAT_SLAVE (65), as the master value below equals ETHERCAT_MASTER
        /// (64); keep both in step with that enum.
        /// </summary>
        public static readonly int ETHERCAT_SLAVE_DEVICE_TYPE = 65;

        public static readonly int ETHERCAT_MASTER_DEVICE_TYPE = 64;

        public static readonly string ETHERCAT_MASTER_ID = "16F7 0290";

        public static readonly string AX308_DEVICE_SERIES = "AX-308";

        public static readonly string AX364_DEVICE_SERIES = "AX-364";

        public static readonly string AX300_DEVICE_SERIES = "AX-300";

        public static readonly string AX324_DEVICE_SERIES = "AX-324";

        /// <summary>
        /// AX-8 is also the start of AX-8xx-Linux and AX-8-Basic, so a prefix test on it would
        /// match all three.
        /// </summary>
        public static readonly string AX8_DEVICE_SERIES = "AX-8";

        public static readonly string AX8_LINUX_DEVICE_SERIES = "AX-8xx-Linux";

        public static readonly string AX864_DEVICE_SERIES = "AX-864";

        public static readonly string AX316_DEVICE_SERIES = "AX-316";

        public static readonly string AX304_DEVICE_SERIES = "AX-304";

        public static readonly string AX332_DEVICE_SERIES = "AX-332";

        public static readonly string AXC_DEVICE_SERIES = "AX-C";

        public static readonly string AX3_DEVICE_SERIES = "AX-3";

        public static readonly string AX5_DEVICE_SERIES = "AX-5";

        public static readonly string AX8Basic_DEVICE_SERIES = "AX-8-Basic";

        public static readonly string DELTA_MODBUS_SLAVE_PRODUCT_NAME = "DeltaModbusSlave";
    }
}
