/*
 * Finds a maximum value for a device on a connector. It scans the shared device configuration for
 * associations that carry a "SetVarMax" operation and filters them by controller and by device.
 * For a match it hands the first parameter set of the first such operation to SetMaxDeviceHandler.
 * The first positive result is returned, and -1 is returned when no association yields one.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers;
using IConfigDataSharer = PelreLin.FenlaRex.AXDeviceConfig.Itf.IConfigDataSharer;
using IConfigParamSet = PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers.IConfigParamSet;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigData
{
    [TypeGuid("{8FC90135-5640-4A58-851F-B8060BF6298C}")]
    internal class ConfigDataSharer : IConfigDataSharer
    {
        public int GetMaxVal(IDeviceIdentification controllerID, IDeviceDescription devicedesc, IConnector7 connector)
        {
            var deviceConfigData = DeviceConfigData.Instance();
            var controllerDevice = ((IDeviceRepository)APEnvironment.DeviceRepository).GetDevice(controllerID);
            foreach (var deviceAssociation in deviceConfigData.GetAssociationListByOP("SetVarMax"))
            {
                // An empty controller list matches any controller; otherwise the controller must
                // equal one listed entry by type and id.
                if (deviceAssociation.Controllers.Any() && !deviceAssociation.Controllers.Any(controller => APEnvironment.DeviceTypeHelper.IsSameDevice(controllerID, controller.Type, controller.Id))) continue;

                if (deviceAssociation.Devices.Exists(device => APEnvironment.DeviceTypeHelper.IsSameDevice(devicedesc.DeviceIdentification, device.Type, device.Id)))
                {
                    var operations = deviceAssociation.TargetOperations.Where(top => top.OperationType.Equals("SetVarMax", StringComparison.InvariantCulture)).ToList();
                    if (operations != null && operations.Count != 0)
                    {
                        var op = operations.FirstOrDefault();
                        // paramSet is null when the operation lists no parameter sets, and it is
                        // passed on as it is.
                        IConfigParamSet paramSet = op?.ParamSetList.FirstOrDefault();
                        var setMaxDeviceHandler = new SetMaxDeviceHandler();
                        int max;
                        // Only the returned int is used as the maximum; the out value max is
                        // ignored.
                        int ret = setMaxDeviceHandler.GetMaxVal(controllerDevice.DeviceInfo, paramSet, connector, out max);
                        // Zero or negative results are skipped, so a later association can still
                        // supply a value.
                        if (ret > 0)
                        {
                            return ret;
                        }
                    }
                }
            }
            return -1;
        }
    }
}
