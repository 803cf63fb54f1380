/*
 * Bit flags with one bit per kind, so kinds combine; for example Plc | Rtu is 3, and None is 0.
 */
namespace CodeBase.Customization
{
    using System;

    [Flags]
    public enum ProjectProfileKinds : int
    {
        None = 0,

        Plc = 1 << 0,

        Rtu = 1 << 1,

        Machine = 1 << 2,

        Custom = 1 << 3
    }
}
