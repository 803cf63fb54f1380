// Written for this build: part of 001's own code that was not shipped (an alarm on a change of an expression).
namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>An alarm raised when the expression changes.</summary>
    public interface ISetAlarmChange : ISetAlarm
    {
        string Expression { get; set; }
    }
}
