// Missing code of part 058, written for this build from its callers: the transmission mode of a serial Modbus port (the
// value of the COM connector's mode parameter; the numbers are those of the family's other Modbus editor, part 046).
namespace PelreLin.FenlaRex.ModbusEditor
{
    public enum TransMode
    {
        None = 0,
        ASCII = 1,
        RTU = 2
    }
}
