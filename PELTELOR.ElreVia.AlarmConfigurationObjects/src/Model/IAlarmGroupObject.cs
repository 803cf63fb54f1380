// Written for this build: part of 101's own code that was not shipped (the alarm group object).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An alarm group: its alarms, the text list of their messages, its storage and deactivation.</summary>
    public interface IAlarmGroupObject : IObject
    {
        string Deactivation { get; set; }

        /// <summary>The number of the group in its project (given when the group is added; the generated code names it).</summary>
        uint InternalID { get; }

        IAlarm[] Alarms { get; }

        /// <summary>The alarm of that id; null when none has it.</summary>
        IAlarm GetAlarm(string stID);

        void AddAlarm(IAlarm alarm);

        void RemoveAlarm(IAlarm alarm);

        /// <summary>The text list of the group's messages; <see cref="TextListNotFoundException"/> when it is not in the project.</summary>
        ITextListObject TextList { get; }

        /// <summary>The storage of the group's alarms; null when none is set; <see cref="AlarmStorageNotFoundException"/> when it is not in the project.</summary>
        IAlarmStorageObject GetAlarmStorage(int nProjectHandle);

        void SetAlarmStorage(IAlarmStorageObject alarmStorage);
    }
}
