// Written for this build: the part of an axis group object that an editor position points at (kept in 8 bits of the position).
// The search code and the editor name the same parts with two spellings: AxisMapping/Type are the single-axis mapping, Parameter the
// other parameters (this build's reading; the values are this build's own).
namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    public enum AxisGroupPositionPart
    {
        None = 0,
        AG_NAME = 1,
        DRIVER = 2,
        SINGLE_AXIS = 3,
        PARAM = 4,
        AXIS_REF_4I = 5,
        CONSTANT_VALUE = 6,
        AxisMapping = SINGLE_AXIS,
        Type = SINGLE_AXIS,
        Parameter = PARAM,
    }
}
