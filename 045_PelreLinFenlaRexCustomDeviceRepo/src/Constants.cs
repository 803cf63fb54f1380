namespace PelreLin.FenlaRex.CustomDeviceRepository
{
    /// <summary>
    /// Holds the numeric category codes returned by the Category overrides; each code must stay
    /// distinct so categories can be told apart.
    /// </summary>
    public abstract class Constants
    {
        protected Constants()
        {
        }

        /// <summary>
        /// LocalbusMaster 专属类型
        /// </summary>
        public static readonly int LOCALBUS_MASTER_CATEGORY = 49280;

        /// <summary>
        /// DIODevice 专属类型
        /// </summary>
        public static readonly int DIO_DEVICE_CATEGORY = 49282;

        /// <summary>
        /// AIODevice 专属类型
        /// </summary>
        public static readonly int AIO_DEVICE_CATEGORY = 49283;

        /// <summary>
        /// NIODevice 专属类型
        /// </summary>
        public static readonly int NIO_DEVICE_CATEGORY = 49284;

        /// <summary>
        /// PIODevice 专属类型
        /// </summary>
        public static readonly int PIO_DEVICE_CATEGORY = 49285;

        /// <summary>
        /// Power 设备
        /// </summary>
        public static readonly int POWER_DEVICE_CATEGORY = 49286;
        /// <summary>
        /// 功能卡
        /// </summary>
        public static readonly int FUNCTION_CARD_CATEGORY = 49288;
        /// <summary>
        /// CNC Master 端设备独有的类型，可以添加Slave设备
        /// </summary>
        public static readonly int CNC_MASTER_CATEGORY = 49664;
        /// <summary>
        /// CNC Node 端独有的类型，不可添加Slave设备
        /// </summary>
        public static readonly int CNC_NODE_CATEGORY = 49665;
    }
}
