// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>One parameter of a kinematic (axis mapping or motion limit).</summary>
    public interface IDiaParameterValue
    {
        uint Id { get; }
        string Name { get; }
        string Value { get; }
    }
}
