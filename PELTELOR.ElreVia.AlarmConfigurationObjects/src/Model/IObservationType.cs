// Written for this build: part of 101's own code that was not shipped (what an alarm observes).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>What an alarm observes (e.g. a digital value, a limit); its name and details come from IConfigurable.</summary>
    public interface IObservationType : IConfigurable
    {
        ObservationType Type { get; }

        /// <summary>A new, empty observation of the same kind.</summary>
        IObservationType NewInstance { get; }
    }
}
