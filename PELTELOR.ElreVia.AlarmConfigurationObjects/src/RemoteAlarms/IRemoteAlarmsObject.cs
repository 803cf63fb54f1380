// Written for this build: part of 101's own code that was not shipped (the remote alarms object: alarms of other controllers).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms
{
    /// <summary>The alarm configurations of other devices that an application shows, one per remote device.</summary>
    public interface IRemoteAlarmsObject : IObject
    {
        IRemoteDevice[] RemoteDevices { get; }

        /// <summary>Adds a remote device at the index, its configuration taken from the info (may be null).</summary>
        IRemoteDevice InsertRemoteDevice(int nIndex, string stName, IRemoteAlarmConfigInfo info);

        void RemoveRemoteDevice(int nIndex);
    }
}
