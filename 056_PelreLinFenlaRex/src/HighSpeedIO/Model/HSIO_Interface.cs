/*
 * Declares composite pulse-output axis interfaces. General settings join axis limits and motion
 * parameters with mode and name, homing settings cover speeds, acceleration and mode, and the
 * extended axis adds hardware limit inputs. Each settable value has a read-only tooltip.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
	//Composite interface
	public interface IPoAxisGeneralConfig : IAxisTypeLimitsConfig, IMotionParaConfig
	{
		ModeType PoModeType { get; set; }
		string PoModeTypeTooltip { get; }
		string IsQuickStopTooltip { get; }
		string AxisName { get; }
	}
	
	public interface IHomingSettingConfig
	{
		ushort SwitchHomingSpeed { get; set; }
		string SwitchHomingSpeedTooltip { get; }
		ushort ZPhasePulseHomingSpeed { get; set; }
		string ZPhasePulseHomingSpeedTooltip { get; }
		ushort HomingAcceleration { get; set; }
		string HomingAccelerationTooltip { get; }
		HomingMode HomingMode { get; set; }
		string HomingModeTooltip { get; }
	}
	
	public interface IPoAxisConfig2 : IPoAxisConfig
	{
		IPoAxisHwLimitConfig PoAxisHwLimitConfig { get; }
	}
}
