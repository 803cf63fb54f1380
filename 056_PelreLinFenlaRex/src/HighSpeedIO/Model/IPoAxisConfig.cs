/*
 * Splits a pulse-output axis configuration into general, homing and transmission parts, and
 * assigns an input hardware channel to each of four limit and reference signals.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
	public interface IPoAxisConfig
	{
		IPoAxisGeneralConfig PoAxisGeneralConfig { get; }
		IHomingSettingConfig HomingSettingConfig { get; }
		ITransMechConfig TransMechEX { get; }
	}
	
	public interface IPoAxisHwLimitConfig
	{
		InputHWChannel PositiveLimit { get; set; }
		InputHWChannel NegativeLimit { get; set; }
		InputHWChannel ZPhase { get; set; }
		InputHWChannel HomeSwitch { get; set; }
	}
}
