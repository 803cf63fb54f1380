// Missing code of part 058 (the Modbus editor's shared constants), written for this build from their callers. The
// subcategory names are the keys of the editor matchings (ConfigData/EditorConfig.json); the ids and the element names of
// the stand-alone slave's address parameter are this build's (the product's device descriptions are not in the
// repository), kept in step with the part's own constants (ComConstants: port type 1, port id 2 on connector 2).
namespace PelreLin.FenlaRex.ModbusEditor.Common
{
    public static class CommonConstants
    {
        // subcategories of the editor matchings
        public const string MODBUS_COM_ADAPTER = "ModbusComAdapter";
        public const string MODBUS_COM_ADAPTER_V2 = "ModbusComAdapterV2";
        public const string MODBUS_COM_ADAPTER_AX332 = "ModbusComAdapterAX332";
        public const string MODBUS_COM_ADAPTER_AX8_Basic = "ModbusComAdapterAX8Basic";
        public const string MODBUS_COM_ADAPTER_AXC = "ModbusComAdapterAXC";
        public const string MODBUS_COM_MASTER = "ModbusComMaster";
        public const string MODBUS_COM_SLAVE = "ModbusComSlave";
        public const string MODBUS_COM_SLAVE_STANDALONE = "ModbusComSlaveStandalone";
        public const string MODBUS_TCP_MASTER = "ModbusTcpMaster";
        public const string MODBUS_TCP_SLAVE = "ModbusTcpSlave";
        public const string MODBUS_TCP_SLAVE_STANDALONE = "ModbusTcpSlaveStandalone";

        // the COM port connector of a serial adapter and its parameters
        public const int CONNECTOR_ID_MODBUS_COM_PORT = 2;
        public const long CONNECTOR_PARAM_ID_COM_PORT = 1;
        public const long CONNECTOR_PARAM_ID_COM_PORT_ID = 2;
        public const long CONNECTOR_PARAM_ID_AX8_COM_ID = 3;

        // a coil quantity is given in words of 16 coils
        public const uint COILS_QUANTITY_WORD_BIT_LEN = 16;

        // elements of a stand-alone slave's address parameter: device start address, quantity and Modbus address of each area
        public const string IDENTIFIER_HOLDING_REG_MW_START_ADDR = "HoldingRegMWStartAddr";
        public const string IDENTIFIER_HOLDING_REG_MW_QUANTITY = "HoldingRegMWQuantity";
        public const string IDENTIFIER_HOLDING_REG_MW_MDBS_ADDR = "HoldingRegMWModbusAddr";
        public const string IDENTIFIER_HOLDING_REG_QW_START_ADDR = "HoldingRegQWStartAddr";
        public const string IDENTIFIER_HOLDING_REG_QW_QUANTITY = "HoldingRegQWQuantity";
        public const string IDENTIFIER_HOLDING_REG_QW_MDBS_ADDR = "HoldingRegQWModbusAddr";
        public const string IDENTIFIER_HOLDING_REG_IW_START_ADDR = "InputRegIWStartAddr";
        public const string IDENTIFIER_HOLDING_REG_IW_QUANTITY = "InputRegIWQuantity";
        public const string IDENTIFIER_HOLDING_REG_IW_MDBS_ADDR = "InputRegIWModbusAddr";
        public const string IDENTIFIER_COILS_MB_START_ADDR = "CoilsMBStartAddr";
        public const string IDENTIFIER_COILS_MB_REG_QUANTITY = "CoilsMBQuantity";
        public const string IDENTIFIER_COILS_MB_MDBS_ADDR = "CoilsMBModbusAddr";
        public const string IDENTIFIER_COILS_QB_START_ADDR = "CoilsQBStartAddr";
        public const string IDENTIFIER_COILS_QB_QUANTITY = "CoilsQBQuantity";
        public const string IDENTIFIER_COILS_QB_MDBS_ADDR = "CoilsQBModbusAddr";
        public const string IDENTIFIER_COILS_QI_START_ADDR = "InputCoilsQIStartAddr";
        public const string IDENTIFIER_COILS_QI_QUANTITY = "InputCoilsQIQuantity";
        public const string IDENTIFIER_COILS_QI_MDBS_ADDR = "InputCoilsQIModbusAddr";
    }
}
