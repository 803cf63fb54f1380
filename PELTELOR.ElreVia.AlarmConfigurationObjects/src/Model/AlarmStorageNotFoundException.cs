// Written for this build: part of 101's own code that was not shipped.
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The alarm storage an alarm group refers to is not in the project.</summary>
    [Serializable]
    public class AlarmStorageNotFoundException : Exception
    {
        public AlarmStorageNotFoundException(string stAlarmStorageName)
            : base("Alarm storage not found: " + stAlarmStorageName)
        {
            AlarmStorageName = stAlarmStorageName;
        }

        public string AlarmStorageName { get; }
    }
}
