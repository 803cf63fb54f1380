// Written for this build: part of 101's own code that was not shipped.
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The alarm class an alarm refers to is not in the project.</summary>
    [Serializable]
    public class AlarmClassNotFoundException : Exception
    {
        public AlarmClassNotFoundException(string stAlarmClassName)
            : base("Alarm class not found: " + stAlarmClassName)
        {
            AlarmClassName = stAlarmClassName;
        }

        public string AlarmClassName { get; }
    }
}
