/*
 * Combinable failure flags that occupy bits 2 through 6, leaving bits 0 and 1 clear.
 */
using System;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId
{
    [Flags]
    public enum FailedType : byte
    {
        None = 0,
        PLCIdMismatch = 1 << 2,
        ProjectIdMismatch = 1 << 3,
        NotSupported = 1 << 4,
        Timeout = 1 << 5,
        Failed = 1 << 6,
    }
}
