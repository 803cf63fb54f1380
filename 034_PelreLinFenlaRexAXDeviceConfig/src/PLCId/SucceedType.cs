/*
 * Combinable success flags: Set at bit 2 and Cleard at bit 3.
 */
using System;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId
{
    [Flags]
    public enum SucceedType : byte
    {
        Set = 1 << 2,
        Cleard = 1 << 3,
    }
}
