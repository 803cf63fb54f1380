/*
 * Velocity ramp shapes, numbered from 0 (Trapezoid) to 3 (Quadratic_Smooth).
 */
namespace PelreLin.FenlaRex.ControlLib
{
    public enum VelocityRampType
    {
        Trapezoid = 0,

        Sin2 = 1,

        Quadratic = 2,

        Quadratic_Smooth = 3
    }//enum VelocityRampType
}//namespace PelreLin.FenlaRex.ControlLib
