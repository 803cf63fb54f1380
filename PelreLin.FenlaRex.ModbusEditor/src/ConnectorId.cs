// Missing code of part 058, written for this build from its callers: the connectors of a serial adapter by their id
// (the COM port connector holds the serial settings; ComConstants.COM_CONNECTOR_ID).
namespace PelreLin.FenlaRex.ModbusEditor
{
    public enum ConnectorId
    {
        COM = 2
    }
}
