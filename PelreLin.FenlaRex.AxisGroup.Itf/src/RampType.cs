// Written for this build: the ramp types of an axis group's motion (stored as DMC_GROUP_RAMP_TYPE.<name>); this build's own list.
namespace PelreLin.FenlaRex.AxisGroup.AXKinematics
{
    public enum RampType
    {
        Trapezoid,
        S_Curve,
    }
}
