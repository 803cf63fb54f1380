/*
 * Declares pulse output modes, a quick-stop off/on switch, SSI code types and velocity ramp
 * shapes.
 */
using PELTELOR.ElreVia.Core.Language;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    public enum ModeType
    {
        /// <summary>
        /// Only CWCCW is numbered explicitly; the next members count up from it, so
        /// PulseAndDirection is 1 and AB is 2.
        /// </summary>
        [LocalizedDescription("CWCCW", typeof (Resources))] CWCCW = 0,
        [LocalizedDescription("PULSEANDDIRECTION", typeof (Resources))] PulseAndDirection,
        [LocalizedDescription("AB", typeof (Resources))] AB
    }

    public enum QuickStopType
    {
        OFF = 0,
        ON = 1
    }

    public enum SSIEncoderType
    {
        [LocalizedDescription("GRAYCODE", typeof (Resources))] GrayCode = 0,
        [LocalizedDescription("BINARYCODE", typeof (Resources))] BinaryCode = 1
    }

    /// <summary>
    /// Trapezoid is 0 and the rest follow implicitly, so Quadratic_Smooth is 3.
    /// </summary>
    public enum VelocityRampType
    {
        Trapezoid = 0,
        Sin2,
        Quadratic,
        Quadratic_Smooth
    }
}
