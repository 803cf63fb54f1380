/*
 * Selectable clock pause times; each value equals its microsecond count.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    public enum ClockPauseTime
    {
        _10us = 10,
        _30us = 30,
        _60us = 60,
        _90us = 90
    }
}
