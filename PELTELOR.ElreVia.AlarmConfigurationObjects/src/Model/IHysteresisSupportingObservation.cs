// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An observation with a hysteresis.</summary>
    public interface IHysteresisSupportingObservation : IObservationType
    {
        string Hysteresis { get; set; }
    }
}
