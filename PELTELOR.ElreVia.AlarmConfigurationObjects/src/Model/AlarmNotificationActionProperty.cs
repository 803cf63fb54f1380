// Written for this build: part of 101's own code that was not shipped (the columns of the notification action table).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>A property of a notification action as a column of the alarm class's table.</summary>
    public enum AlarmNotificationActionProperty
    {
        NullProperty,
        Notifiable,
        Details,
        Transition,
        Deactivation
    }
}
