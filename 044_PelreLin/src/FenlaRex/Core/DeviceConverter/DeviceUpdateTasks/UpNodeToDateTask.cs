/*
 * Refreshes the update's node by looking up its ObjectGuid in the project structure. Check always
 * passes and Execute always reports Active, so this first task always hands on to
 * OriNodeNotFoundTask.
 */
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateTasks
{
    internal class UpNodeToDateTask : BaseDeviceUpdateTask
    {
        public UpNodeToDateTask(IDeviceUpdate deviceUpdate) : base(deviceUpdate)
        {
        }

        public override bool Check()
        {
            return true;
        }

        public override DeivceUpdateState Execute()
        {
            var objectNode = ProjectStructureHelper.Instance.FindNode(DeviceUpdate.ObjectGuid);
            if (DeviceUpdate.Node != objectNode)
            {
                // The looked-up node may be null, which is the case OriNodeNotFoundTask checks for
                // next.
                DeviceUpdate.SetNode(objectNode);
            }
            return DeivceUpdateState.Active;
        }
    }
}
