/*
 * Specializes the fieldbus validator for local-bus adapters. GetMatch claims only ids whose
 * adapter property has FieldbusType LocalBus. The add check allows at most one node with the same
 * adapter property id under a controller. Unlike the base add check, the controller must be the
 * direct parent: FindDevice is called with parentNode's own guid, so any other parent passes. The
 * compile, replace and remove checks are inherited unchanged.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Resources;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Validator
{
    [TypeGuid("{1811EA5F-32EC-4CBA-A7BF-49B5A8F31297}")]
    internal class LocalBusValidator : FieldbusValidator
    {
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            IDiaFieldbusAdapterProperty property;
            if (APEnvironment.DiaDeviceRepo.GetAdapterProperty(id, false, out property))
            {
                if (property.FieldbusType == FBusType.LocalBus)
                {
                    return MatchCode.Device;
                }
                return MatchCode.Unknown;
            }
            return MatchCode.Unknown;
        }

        /// <summary>
        /// The supported-type check comes before the duplicate search, so an unsupported type
        /// reports that error instead of the limit message.
        /// </summary>
        public override bool ValidateBeforeAdd(IDeviceObject5 deviceObj, IPSNode parentNode, IValidationResult result)
        {
            IDiaDeviceProperty controllerProperty;
            IDevice controller = DeviceMgr.FindDevice(parentNode.ObjectGuid);
            if (controller == null
             || !APEnvironment.DiaDeviceRepo.GetDeviceProperty(controller.Id, out controllerProperty))
            {
                return true;
            }

            IDiaFieldbusAdapterProperty fieldbusProperty;
            APEnvironment.DiaDeviceRepo.GetAdapterProperty(deviceObj.DeviceIdentificationNoSimulation, true, out fieldbusProperty);

            if (!ValidationHelper.ValidateIsSupportedFieldbusType(controller, null, deviceObj, result))
            {
                return false;
            }

            // Searches parentNode's children for a node with this adapter property id. Finding one
            // means the single allowed local-bus node already exists, and the error is added
            // without a node guid.
            IPSNode localNode = ProjectStructureHelper.Instance.FindChildNode(parentNode.ProjectHandle, parentNode.ObjectGuid, fieldbusProperty.Id);
            if (localNode != null)
            {
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, Resource.CANNOTADDSINCEREACHEDMAXNUMBER);
                return false;
            }
            return true;
        }
    }
}
