// Written for this build: part of 101's own code that was not shipped (a configured part of an alarm: its name and details).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>A part of an alarm configuration with a name and a one-line text of its settings.</summary>
    public interface IConfigurable
    {
        string Name { get; }

        /// <summary>The settings as one line; throws <see cref="IncompleteConfigurationException"/> when a needed one is missing.</summary>
        string Details { get; }
    }
}
