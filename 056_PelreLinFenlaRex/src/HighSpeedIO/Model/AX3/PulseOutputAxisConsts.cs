/*
 * Holds four string names for pulse-output axis inputs: positive, negative, Z phase and home
 * switch.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
	public static class PulseOutputAxisConsts
	{
		#region constants

		internal const string Positive = "Positive";
		internal const string Negative = "Negative";
		internal const string ZPhase = "ZPhase";
		internal const string HomeSwitch = "HomeSwitch";

		#endregion
	}
}
