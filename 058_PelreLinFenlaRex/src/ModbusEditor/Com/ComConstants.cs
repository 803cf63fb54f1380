using PelreLin.FenlaRex.ModbusEditor.Common;

namespace PelreLin.FenlaRex.ModbusEditor.Com
{
    public static class ComConstants
    {
        /// <summary>
        /// Built at type initialization from the common adapter id, so it is a static readonly
        /// field and not a const.
        /// </summary>
        public static readonly string COM_PAGE_IDENTIFIER = CommonConstants.MODBUS_COM_ADAPTER + "Page";
        /// <summary>
        /// modbus com connector id
        /// </summary>
        public const int COM_CONNECTOR_ID = 2;

        /// <summary>Port No. parameter ID</summary>
        public const long PARAM_ID_COM_PORT_NO = 1;

        /// <summary>ID No. parameter ID</summary>
        public const long PARAM_ID_COM_ID_NO = 2;

        /// <summary>
        ///  Baud Rate parameter ID
        /// </summary>
        public const long PARAM_ID_BAUD_RATE = 4;

        /// <summary>Data Bit parameter ID</summary>
        public const long PARAM_ID_DATA_BIT = 6;

        /// <summary>Parity parameter ID</summary>
        public const long PARAM_ID_PARITY_BIT = 7;

        /// <summary>Stop Bit parameter ID</summary>
        public const long PARAM_ID_STOP_BIT = 8;

        /// <summary>Transmission Mode parameter ID</summary>
        public const long PARAM_ID_TRANSMISSION_MODE = 9;

        /// <summary>Transmission Wait Time parameter ID</summary>
        public const long PARAM_ID_DELAY_TIME_SET = 10;

        /// <summary>
        ///  rtu default data bits is 8
        /// </summary>
        public static readonly int DEFAULT_RTU_DATA_BITS = 1;

        /// <summary>
        /// rtu data bits 7
        /// </summary>
        public static readonly int RTU_DATA_BIT_7 = 0;

        /// <summary>
        /// rtu parity none
        /// </summary>
        public static readonly int RTU_PARITY_NONE = 0;
    }
}
