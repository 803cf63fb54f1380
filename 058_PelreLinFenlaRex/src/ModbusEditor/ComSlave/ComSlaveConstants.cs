/*
 * Fixed identifiers for the COM slave, kept as static readonly rather than const, so callers read
 * them at run time instead of inlining them.
 */
using System;

namespace PelreLin.FenlaRex.ModbusEditor.ComSlave
{
    public static class ComSlaveConstants
    {
        public static readonly int COM_SLAVE_CONNECTOR_ID = 1;

        public static readonly long PARAM_ID_COM_ID = 2;

        public static readonly long PARAM_ID_SLAVE_ADDRESS_INFORMATION = 100;

        /// <summary>
        /// Changing the shared common constant also changes this identifier.
        /// </summary>
        public static readonly String COM_SLAVE_IDENTIFIER = Common.CommonConstants.MODBUS_COM_SLAVE_STANDALONE + "GeneralPage";
    }
}
