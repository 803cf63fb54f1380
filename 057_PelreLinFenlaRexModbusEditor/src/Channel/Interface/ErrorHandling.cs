/*
 * Picks between keeping the last value and writing zero; KeepLastValue is the default.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    [TypeGuid("{49C622CA-3BED-4D42-B67B-5A8AFE9B94E3}")]
    public enum ErrorHandling
    {
        KeepLastValue = 0,
        SetZero = 1
    }
}
