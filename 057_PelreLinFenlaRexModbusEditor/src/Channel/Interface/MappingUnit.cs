/*
 * Size units for a mapping; None is zero and thus the default.
 */
namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    public enum MappingUnit
    {
        None,
        BYTE,
        WORD,
        DWORD
    }
}
