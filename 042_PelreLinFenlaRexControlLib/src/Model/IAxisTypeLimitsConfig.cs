/*
 * Axis type, negative and positive software limits with an on/off switch, a modulo value and
 * virtual-mode flags, with read-only tooltip text for the numeric values.
 */
using System;

namespace PelreLin.FenlaRex.ControlLib.Model
{
    public interface IAxisTypeLimitsConfig
    {
        bool VirtualModeEanbled { get; set; }
        AxisType AxisType { get; set; }
        Double Negative { get; set; }
        String NegativeTooltip { get; }
        Double Positive { get; set; }
        String PositiveTooltip { get; }
        Boolean IsSoftwareLimitsActivated { get; set; }
        Double ModuloValue { get; set; }
        String ModuloValueTooltip { get; }
        Boolean IsVirtual { get; }
    }
}
