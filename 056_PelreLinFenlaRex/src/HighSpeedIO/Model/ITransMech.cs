/*
 * Describes transmission scaling: increments against units, a gear ratio as numerator over
 * denominator, the mechanism kind, and a floating-point scaling units value; integer settings
 * carry tooltips.
 */
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
	//Composite interface
	public interface ITransMech
	{
		int ScalingIncs { get; set; }
		string ScalingIncsTooltip { get; }
		int ScalingUnits { get; set; }
		string ScalingUnitsTooltip { get; }
		int GearRatioNum { get; set; }
		string GearRatioNumTooltip { get; }
		int GearRatioDenom { get; set; }
		string GearRatioDenomTooltip { get; }
		MechanismType MechanismType { get; set; }
		double FloatingScalingUnits { get; set; }
	}
}
