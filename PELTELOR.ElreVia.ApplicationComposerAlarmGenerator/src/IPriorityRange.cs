// Written for this build: part of 001's own code that was not shipped (the range of alarm priorities an alarm table shows).
namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>The priorities (0 to 255) of the alarms an alarm table shows.</summary>
    public interface IPriorityRange
    {
        int Minimum { get; }

        int Maximum { get; }
    }
}
