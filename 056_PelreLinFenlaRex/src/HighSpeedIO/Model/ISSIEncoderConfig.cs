/*
 * Holds SSI encoder settings. Clock frequency and pause time are raw ushort values rather than the
 * enums, alongside multi-turn and single-turn data bits, code type, the linked axis, tooltips and
 * a frequency range.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    public interface ISSIEncoderConfig
    {
        ushort ClockFrequency { get; set; }
        string ClockFrequencyTooltip { get; }
        ushort ClockPauseTime { get; set; }
        string ClockPauseTimeTooltip { get; }
        ushort DatabitsMultiTurns { get; set; }
        string DatabitsMultiTurnsTooltip { get; }
        ushort DatabitsSingleTurns { get; set; }
        string DatabitsSingleTurnsTooltip { get; }
        SSIEncoderType SSIEncoderType { get; set; }
        IFreeEncoderAxisConfig FreeEncoderAxis { get; }

        ushort[] ClockFrequencyRange { get; }
    }
}
