/*
 * Basic free encoder axis settings: axis type, position period with tooltip, and encoder type.
 */
using PelreLin.FenlaRex.ControlLib;
namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
	public interface IFreeEncoderAxisBasic
	{
		AxisType AxisType { get; set; }
		double PositionPeriod { get; set; }
		string PositionPeriodTooltip { get; }

		EncoderType EncoderType { get; set; }
	}
}
