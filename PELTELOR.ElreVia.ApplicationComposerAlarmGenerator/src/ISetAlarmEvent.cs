// Written for this build: part of 001's own code that was not shipped (an event alarm).
namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>An alarm raised by an event of the module (named by its target).</summary>
    public interface ISetAlarmEvent : ISetAlarm
    {
        string Target { get; set; }
    }
}
