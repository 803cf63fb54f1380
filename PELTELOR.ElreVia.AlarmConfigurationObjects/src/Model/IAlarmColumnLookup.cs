// Written for this build: part of 101's own code that was not shipped (the columns of the alarm table).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>Which property of an alarm is shown in which column of the alarm group's table.</summary>
    public interface IAlarmColumnLookup
    {
        /// <summary>-1 when the property has no column.</summary>
        int GetColumnIndex(AlarmProperty property);

        AlarmProperty GetProperty(int nColumnIndex);
    }
}
