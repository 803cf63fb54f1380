/*
 * Combinable flags that select which variable properties an import copies; None is 0.
 */
using System;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
    [Flags]
    public enum ImportPropertyFlags
    {
        None = 0,
        ImportAddress = 1,
        ImportInitValue = 2,
        ImportComment = 4,
        ImportPragmas = 8,
        ImportFlags = 16
    }
}
