// Stand-in of the host (IDE core) type TaskConfigObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's task configuration of an application (created by its type guid): its tasks are the objects below
    /// it (see TaskConfigTasks). Its checker checks the texts of a task's settings (<see cref="TaskChecker"/>); the
    /// target's limits are read from the target settings of the device it lies below (<see cref="TargetTaskInfo"/>).
    /// </summary>
    [TypeGuid("{AE1DE277-A207-4a28-9EFB-456C06BD52F3}")]
    public class TaskConfigObject : GenericObject2, ITaskConfigObject2
    {
        public IMetaObject MetaObject { get; set; }

        public ITaskChecker Checker
        {
            get { return new TaskChecker(); }
        }

        /// <summary>The limits of the device this configuration lies below; null when it lies below none or the device has no target settings.</summary>
        public ITargetTaskInfo GetITargetTaskInfo()
        {
            IMetaObject metaObject = MetaObject;
            if (metaObject == null)
                return null;
            IMetaObjectStub plc = ComponentManager.Singleton.GetSystemInstance<DeviceObject.IDeviceManager>().GetPlcDevice(metaObject.ProjectHandle, metaObject.ObjectGuid);
            if (plc == null || plc.ObjectGuid == metaObject.ObjectGuid)
                return null;
            IObject device = SystemInstances.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, plc.ObjectGuid).Object;
            IDeviceIdentification deviceId = (device as DeviceObject.IDeviceObject5)?.DeviceIdentificationNoSimulation ?? (device as DeviceObject.IDeviceObject)?.DeviceIdentification;
            if (deviceId == null)
                return null;
            Core.TargetSettings.ITargetSettings settings = ComponentManager.Singleton.GetSystemInstance<Core.TargetSettings.ITargetSettingsManager>().Settings.GetTargetSettingsById(deviceId);
            return settings == null ? null : new TargetTaskInfo(settings);
        }
    }
}
