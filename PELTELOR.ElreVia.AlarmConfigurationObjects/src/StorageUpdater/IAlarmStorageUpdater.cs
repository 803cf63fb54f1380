// Written for this build: part of 101's own code that was not shipped (the updaters' common interface).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater
{
    /// <summary>One step that brings an alarm storage database file up to the current layout.</summary>
    internal interface IAlarmStorageUpdater
    {
        void PerformUpdate();
    }
}
