/*
 * Extends the transmission settings with motor turns, gear output and a reverse type.
 */
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
	//Composite interface
	public interface ITransMechEX : ITransMech
	{
		int MotorTurns1 { get; set; }
		int GearOutput2 { get; set; }
		ReverseType ReverseType { get; set; }
	}
}
