/*
 * Validates slave and coupler devices when they are added, removed, moved or connected. GetMatch
 * decides which identifications this validator takes. The move checks guard both the choice of new
 * parent and the slot order among that parent's children, and the connect checks depend on whether
 * the device can be reconnected. Some refusals add an error to the result, while others only
 * return false.
 */
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Validator;
using PelreLin.FenlaRex.Core.Resources;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Validator
{
    [TypeGuid("{5D766A2B-D0A4-4860-AC2F-190E27AE75A2}")]
    internal class SlaveValidator : IBeforeAddValidator,
        IBeforeRemoveValidator,
        IBeforeMoveValidator,
        IMovingValidator,
        IBeforeConnectValidator,
        IBeforeRemoveConnectValidator
    {
        /// <summary>
        /// Same value as the TypeGuid attribute on the class.
        /// </summary>
        public static readonly System.Guid TYPE_GUID =
            new System.Guid("{5D766A2B-D0A4-4860-AC2F-190E27AE75A2}");

        protected IDiaDeviceManager DeviceMgr
        {
            get { return APEnvironment.DeviceMgr; }
        }

        public MatchCode GetMatch(IDeviceIdentification id)
        {
            // A device property that is neither slave nor coupler does not decide the match; the
            // adapter property is checked next.
            if (APEnvironment.DiaDeviceRepo.GetDeviceProperty(id, out var deviceProp))
            {
                if (deviceProp.Id.DeviceCategory == DeviceCategory.SlaveDevice
                    || deviceProp.Id.DeviceCategory == DeviceCategory.Coupler)
                    return MatchCode.Device;
            }

            if (APEnvironment.DiaDeviceRepo.GetAdapterProperty(id, false, out var adapterProp))
            {
                // Only adapters in the slave role match; a found adapter with any other role is
                // rejected.
                if (adapterProp.NodeRole != FieldbusNodeRole.Slave)
                    return MatchCode.Unknown;
                return MatchCode.Device;
            }

            return MatchCode.Unknown;
        }

        public bool ValidateBeforeAdd(IDeviceObject5 deviceObj, IPSNode parentNode, IValidationResult result)
        {
            return true;
        }

        public bool ValidateBeforeRemove(IPSNode node, IValidationResult result)
        {
            return true;
        }

        public bool ValidateBeforeMove(IPSNode node, IPSNode newParentNode, IValidationResult result)
        {
            // A move under anything but a master node or an EtherCAT module parent is refused
            // without a message.
            if (!APEnvironment.FieldbusHelper.IsMasterNode(newParentNode)
                && !APEnvironment.FieldbusHelper.IsEtherCATModuleParent(newParentNode))
                return false;

            var slaveInfo = DeviceMgr.GetSlaveConnection(node.ObjectGuid);
            if (slaveInfo == null)
                return true;

            // A slave tied to any master adapter, or to more than one slave adapter, cannot move.
            // For example, 0 master and 1 slave adapter passes, while 2 slave adapters fail.
            if (slaveInfo.Adapter.MasterAdapters.Count > 0
                || slaveInfo.Adapter.SlaveAdapters.Count > 1)
            {
                APEnvironment.ValidationHelper.AddMessage(
                    result,
                    Severity.Error,
                    Resource.CANNOTMOVESLAVENODE);
                return false;
            }

            return true;
        }

        public bool ValidateMoving(IPSMove pSMove, IPSNode parentNode, IValidationResult result)
        {
            IPSNode[] nodes = pSMove.NewParentNode.GetNodes();

            if (!nodes.Any())
                return true;

            // Nodes at or after the drop index are the ones the insert would shift. With children
            // at indexes 0 to 3 and NewIndex 2, nodes 2 and 3 are checked.
            var afterInsertedNodes = nodes.Where(n => n.Index >= pSMove.NewIndex);

            if (!afterInsertedNodes.Any())
                return true;

            foreach (var afterInsertedPSNode in afterInsertedNodes)
            {
                // Children that are not device objects, or have no device property, do not block
                // the drop.
                var afterInsertedDeviceObject = afterInsertedPSNode.GetObject(false) as IDeviceObject5;

                if (afterInsertedDeviceObject != null)
                {
                    IDiaDeviceProperty deviceProperty;
                    if (APEnvironment.DiaDeviceRepo.GetDeviceProperty(afterInsertedDeviceObject.DeviceIdentificationNoSimulation, out deviceProperty))
                    {
                        // The first child whose slot index must stay fixed stops the move with an
                        // error.
                        if (!deviceProperty.NodeInfo.SlotIndexCanChange)
                        {
                            APEnvironment.ValidationHelper.AddMessage(
                                result,
                                Severity.Error,
                                FenlaRex.Core.Resources.Resource.CAN_NOT_DROP_HERE);
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        public bool ValidateBeforeConnect(
            IDevice device, IConnection connection, string targetFieldbusName, IValidationResult result)
        {
            // Connect and remove-connect share one rule: the device must be reconnectable, and a
            // refusal adds no message.
            return ValidationHelper.CanReConnect(device);
        }

        public bool ValidateBeforeRemoveConnect(
            IDevice device, string connectionInfoId, IValidationResult result)
        {
            return ValidationHelper.CanReConnect(device);
        }
    }
}
