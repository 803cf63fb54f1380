// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>Which property of a notification action is shown in which column of the alarm class's table; the transitions take one column each.</summary>
    public interface IAlarmNotificationActionColumnLookup
    {
        void Initialize(int nTransitionCount);

        int GetColumnIndex(AlarmNotificationActionProperty property);

        AlarmNotificationActionProperty GetProperty(int nColumnIndex);
    }
}
