/*
 * Selectable clock frequencies; each value is in kilohertz, so _2mHz is 2000.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    public enum ClockFrequency
    {
        _100kHz = 100,
        _200kHz = 200,
        _500kHz = 500,
        _1mHz = 1000,
        _2mHz = 2000
    }
}
