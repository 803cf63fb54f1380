/*
 * Decides, for the device catalogue, whether a candidate device description is hidden under a
 * given tree node. The overload without a context never hides anything. The context overload
 * checks parent/child relationships through AP.DeviceConstraintsService when modules are added,
 * and compares type and id when a device is replaced. On every path the return value equals the
 * out flag.
 */
using System;
using System.Linq;
using CodeObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceService
{
    [TypeGuid("{9d4e8c61-45ca-4f80-a704-e7d4aaa4a77e}")]
    public class DeviceCatalogueFactory : IDeviceCatalogueFactory2
    {
        public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice)
        {
            bDoNotShowDevice = false;
            return false;
        }

        public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice, AddDeviceContext context)
        {
            // Without a node or a description nothing can be checked, so the device stays shown.
            if (mos == null || devdesc == null)
            {
                bDoNotShowDevice = false;
                return false;
            }

            var dynamicId = devdesc.DeviceIdentification;

            switch (context)
            {
                case AddDeviceContext.AddModule:
                case AddDeviceContext.AddMultiModule:
                case AddDeviceContext.AddProxyModule:
                    // Device relationship validation is only on the PLC device (without subdevice in the project tree)
                    var plcDeviceId = Finder.GetPlcDeviceIdentificationFrom(mos);

                    // If any catalogue custom claims the relationship for this node, the check
                    // uses the node's parent device and the node as an explicit connector.
                    // Otherwise, including when there are no customs, it uses the PLC device and
                    // the node itself.
                    var dependencyBag = !AP.CreateDeviceCatalogueCustoms().Any(c => c.IsRelationshipForParent(mos))
                        ? AP.DeviceConstraintsService.VerifyParentChildRelationshipForPlc(plcDeviceId, mos, dynamicId, out var parentIsPlc)
                        : AP.DeviceConstraintsService.VerifyParentChildRelationshipForPlc(Devicer.GetDeviceIdentification(mos.GetParent()),
                            mos.To<IExplicitConnector>(false), dynamicId, out parentIsPlc);

                    // The device is hidden only when the check could run and its out flag came
                    // back false. For example, true and false gives true, while a check that
                    // cannot run returns false and leaves the device shown.
                    return bDoNotShowDevice = dependencyBag && !parentIsPlc;
                case AddDeviceContext.Replace:
                    // Another issue is the replace. We check the current device type.
                    if (!Devicer.IsDevice(mos, dynamicId.Type, dynamicId.Id))
                    {
                        // A replacement must match the current device's type and id, so any other
                        // candidate is hidden.
                        bDoNotShowDevice = true;
                        return true;
                    }

                    break;
            }

            // Other contexts, and a replacement that matches, leave the device shown.
            bDoNotShowDevice = false;
            return false;
        }
    }
}
