// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The kind of thing a notification action does, with its settings.</summary>
    public interface IAlarmNotifiable : IExecutableNotification
    {
        /// <summary>A new, empty notifiable of the same kind.</summary>
        IAlarmNotifiable NewInstance { get; }
    }
}
