/*
 * Bit flags: Input | Output gives 3, a channel with both directions.
 */
using System;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    [Flags]
    public enum IOType
    {
        None = 0,
        Input = 1 << 0,
        Output = 1 << 1
    }
}
