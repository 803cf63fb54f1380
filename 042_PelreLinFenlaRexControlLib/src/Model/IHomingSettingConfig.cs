/*
 * Homing speeds and acceleration, which are UInt16 and so range from 0 to 65535, plus the homing
 * mode, each with tooltip text, and a LoadConfiguration call.
 */
using System;

namespace PelreLin.FenlaRex.ControlLib.Model
{
    public interface IHomingSettingConfig
    {        
        UInt16 SwitchHomingSpeed { get; set; }
        String SwitchHomingSpeedTooltip { get; }
        UInt16 ZPhasePulseHomingSpeed { get; set; }
        String ZPhasePulseHomingSpeedTooltip { get; }
        UInt16 HomingAcceleration { get; set; }
        String HomingAccelerationTooltip { get; }
        HomingMode HomingMode { get; set; }
        string HomingModeTooltip { get; }

        void LoadConfiguration();
    }
}
