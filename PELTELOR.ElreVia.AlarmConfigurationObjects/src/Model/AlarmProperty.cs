// Written for this build: part of 101's own code that was not shipped (the properties shown as columns of the alarm table).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>A property of an alarm as a column of the alarm group's table. Some have a second, older name.</summary>
    public enum AlarmProperty
    {
        NullProperty,
        ID,
        OBSERVATIONTYPE,
        OBSERVATIONVALUE,
        DEACTIVATION,
        ALARMCLASS,
        MESSAGE,
        MINPENDINGTIME,
        LATCHVARIABLE,
        /// <summary>The higher priority alarm.</summary>
        PRIORITY,
        MinimumPendingTime = MINPENDINGTIME,
        HigherPriorityAlarm = PRIORITY
    }
}
