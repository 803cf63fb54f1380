// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The Event observation.</summary>
    public interface IEventObservation : IObservationType
    {
    }
}
