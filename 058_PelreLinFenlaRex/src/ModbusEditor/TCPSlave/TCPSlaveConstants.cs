/*
 * Holds the connector ID, the parameter IDs and the page identifier used by the TCP slave editor.
 */
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;

namespace PelreLin.FenlaRex.ModbusEditor.TCPSlave
{
    public static class TCPSlaveConstants
    {
        public static readonly int TCP_SLAVE_CONNECTOR_ID = 2;

        public static readonly long PARAM_ID_TCP_PORT = 1000;
        public static readonly long PARAM_ID_STATION_ID = 1001;
        public static readonly long PARAM_ID_SLAVE_ADDRESS_INFORMATION = 2000;

        /// <summary>
        /// Built by appending "GeneralPage" to the shared standalone TCP slave identifier.
        /// </summary>
        public static readonly string TCP_SLAVE_IDENTIFIER = CommonConstants.MODBUS_TCP_SLAVE_STANDALONE + "GeneralPage";
    }
}
