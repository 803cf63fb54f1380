/*
 * Remote device families; StandardModbusAddress is zero and the default, and the rest count up by
 * one.
 */
namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    public enum RemoteDeviceType
    {
        StandardModbusAddress,
        AHSeries,
        ASSeries,
        DVPES2EX2SA2SX2,
        DVPEH3SV2SE,
        DVPES3Series,
        AXSeries
    }
}
