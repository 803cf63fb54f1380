/*
 * Adds velocity, acceleration, deceleration and jerk limits, each with tooltip text, to the base
 * motion parameters of IMotionParaConfig.
 */
using System;

namespace PelreLin.FenlaRex.ControlLib.Model
{
    public interface IMotionParaDynamicLimitsConfig : IMotionParaConfig
    {
        double DynamicLimitsVelocity { get; set; }
        String DynamicLimitsVelocityTooltip { get; }
        double DynamicLimitsAcceleration { get; set; }
        String DynamicLimitsAccelerationTooltip { get; }
        double DynamicLimitsDeceleration { get; set; }
        String DynamicLimitsDecelerationTooltip { get; }
        double DynamicLimitsJerk { get; set; }
        String DynamicLimitsJerkTooltip { get; }
    }
}
