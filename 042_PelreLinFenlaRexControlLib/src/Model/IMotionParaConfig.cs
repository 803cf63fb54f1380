/*
 * Error deceleration, velocity ramp type and quick stop setting, with tooltips for the first two.
 */
using System;

namespace PelreLin.FenlaRex.ControlLib.Model
{
    public interface IMotionParaConfig
    {
        double ErrorDeceleration { get; set; }
        String ErrorDecelerationTooltip { get; }
        VelocityRampType VelocityRampType { get; set; }
        String VelocityRampTypeTooltip { get; }
        QuickStopType IsQuickStop { get; set; }
    }
}
