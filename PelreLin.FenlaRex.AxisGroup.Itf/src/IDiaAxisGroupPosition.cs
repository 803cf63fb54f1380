// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>A position in an axis group object (part, id, column).</summary>
    public interface IDiaAxisGroupPosition
    {
        AxisGroupPositionPart Part { get; }
        uint Id { get; }
        uint Column { get; }
        long PositionRegular { get; }
        long PositionLM { get; }
    }
}
