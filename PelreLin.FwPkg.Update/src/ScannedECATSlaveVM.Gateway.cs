// Written for this build: the half of 053's ScannedECATSlaveVM (a partial class) that was not shipped: the gateway of the
// controller that a scan goes through.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FwPkg.Update.ViewModel
{
    partial class ScannedECATSlaveVM
    {
        /// <summary>The gateway set in the controller's communication settings; Guid.Empty when there is none (or no controller).</summary>
        private static Guid GetGatewayGuid(Guid controllerGuid)
        {
            var controller = APEnvironment.DeviceObjectHelper.GetDeviceObject(controllerGuid) as IDeviceObject;
            var settings = controller?.CommunicationSettings;
            return settings != null ? settings.Gateway : Guid.Empty;
        }
    }
}
