/*
 * Handles the "DeleteDevice" operation by removing the device's node, found by its object guid,
 * through PSHelper. The operation's parameter sets are never read, and Validate accepts every
 * request.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LibraryManager;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
    [TypeGuid("{33F12877-0911-4C95-A3AE-BE316D0B0FB8}")]
    internal class DeleteDeviceHandler : IDeviceConfigHandler
    {
        public string OperationType => "DeleteDevice";


        public virtual void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
        {
            APEnvironment.PSHelper.RemoveNode(deviceObject.MetaObject.ObjectGuid);
        }
        public void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result)
        {
        }
    }
}
