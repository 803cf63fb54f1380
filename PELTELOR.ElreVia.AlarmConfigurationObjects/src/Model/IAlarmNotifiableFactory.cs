// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The kinds of notifiable a notification action may have, one empty instance each.</summary>
    public interface IAlarmNotifiableFactory
    {
        IAlarmNotifiable[] SupportedInstances { get; }
    }
}
