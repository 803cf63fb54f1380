// Written for this build: part of 101's own code that was not shipped (the alarm class object).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An alarm class: priority, archiving, how its alarms are acknowledged, what is done on their transitions and how each state is shown.</summary>
    public interface IAlarmClassObject : IObject
    {
        byte Priority { get; set; }

        bool Archiving { get; set; }

        AcknowledgeMethod AcknowledgeMethod { get; set; }

        bool AcknowledgeSeparately { get; set; }

        IAlarmNotificationAction[] NotificationActions { get; }

        void AddNotificationAction(IAlarmNotificationAction action);

        void InsertNotificationAction(int nIndex, IAlarmNotificationAction action);

        void RemoveNotificationAction(IAlarmNotificationAction action);

        void RemoveNotificationActionAt(int nIndex);

        /// <summary>The display options of the state; null when none are set.</summary>
        IDisplayOptions GetDisplayOptions(AlarmState state);

        void SetDisplayOptions(AlarmState state, IDisplayOptions displayOptions);

        void RemoveDisplayOptions(AlarmState state);
    }
}
