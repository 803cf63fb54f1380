// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The OutOfArea observation.</summary>
    public interface IOutOfAreaObservation : IAreaObservation, IHysteresisSupportingObservation
    {
    }
}
