// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The column lookup of alarms with any number of messages and latch variables (counted from 1).</summary>
    public interface IAlarmColumnLookup2 : IAlarmColumnLookup
    {
        int CountLatchVariables { get; }

        int CountMessageColumns { get; }

        bool IsLatchVariable(int nColumnIndex, out int nWhichLatchVariable);

        bool IsMessageColumn(int nColumnIndex, out int nWhichMessage);
    }
}
