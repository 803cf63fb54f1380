/*
 * Protocol kinds; Unknown is zero, so an unset value reads as Unknown.
 */
namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    public enum ProtocolType
    {
        Unknown,
        StandardModbus,
        AHProtocol
    }
}
