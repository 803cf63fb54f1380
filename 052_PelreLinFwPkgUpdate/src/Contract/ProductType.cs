/*
 * Each named value after Unknown uses its own bit, from 0x01 up to 0x100.
 */
namespace PelreLin.FwPkg.Update.Contract
{
    public enum ProductType
    {
        Unknown = 0x00,
        Plc = 0x01,
        Asd = 0x02,
        Vfd = 0x04,
        NIO = 0x08,
        DIO = 0x10,
        AIO = 0x20,
        Tc = 0x40,
        PWR = 0x80,
        PIO = 0x100
    }
}
