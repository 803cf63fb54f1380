// Written for this build: part of 101's own code that was not shipped (the parts of an alarm object editor an editor position points into).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The table (or other part) of an alarm object editor that an editor position points into. Some have a second name.</summary>
    public enum EmbeddedSubelement
    {
        None,
        NotificationActionsTable,
        DisplayOptionsTable,
        CallAdditionalParameterTable,
        AlarmGroup,
        Alarm,
        Embedded,
        AlarmNotificationTable = NotificationActionsTable,
        EDITOR_SUB_ALARM_NOTIFICATION_TABLE = NotificationActionsTable
    }
}
