/*
 * Matches adapter-role devices on fieldbus types ordered before EtherNetIP, and checks moves of
 * such devices onto a controller. The move check finds the moved device's connection and scans the
 * new parent's connections. It rejects the move with an error message when the parent already
 * holds a connection on the same fieldbus id. The remaining validation behaviour comes from
 * FieldbusValidator.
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
using System;

namespace PelreLin.FenlaRex.Core.Validator
{
    [TypeGuid("{278941D7-373C-4CA2-A376-8983B29678FD}")]
    internal class AdapterValidator: FieldbusValidator, IBeforeMoveValidator
    {
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            IDiaFieldbusAdapterProperty property;
            // Without an adapter property from the repository, the device is Unknown to this
            // validator.
            if (APEnvironment.DiaDeviceRepo.GetAdapterProperty(id, false, out property))
            {
                // The enum is compared by order, so EtherNetIP and every member declared after it
                // yield Unknown.
                if (property.FieldbusType >= FBusType.EtherNetIP)
                {
                    return MatchCode.Unknown;
                }
                // Only the Adapter node role gets Common. Devices passing both checks match at the
                // Common level.
                if (property.NodeRole != FieldbusNodeRole.Adapter)
                {
                    return MatchCode.Unknown;
                }

                return MatchCode.Common;
            }
            return MatchCode.Unknown;
        }

        public virtual bool ValidateBeforeMove(IPSNode node, IPSNode newParentNode, IValidationResult result)
        {
            //only in case the parent node is a controller
            if (!Utility.IsControllerNode(newParentNode))
            {
                // This returns false for any parent that is not a controller, and it does so
                // before any message is added to result.
                return false;
            }

            if (!(node.GetObject(false) is IDeviceObject))
            {
                return false;
            }

            // Without a connection for the moved node there is nothing to compare, so the move
            // passes.
            IConnection c = DeviceMgr.GetConnection(node.ObjectGuid);

            if (c == null)
            {
                return true;
            }
            IDevice parent = DeviceMgr.FindDevice(newParentNode.ObjectGuid);
            // An unknown parent device also lets the move pass.
            if (parent == null)
            {
                return true;
            }

            if (parent.Connections != null)
            {
                foreach (IConnection conn in parent.Connections)
                {
                    // For example, if the moved adapter's connection has FieldbusId 3 and the
                    // controller already owns a connection with FieldbusId 3, one error is added
                    // and the loop stops at that first match.
                    if (conn.FieldbusId == c.FieldbusId)
                    {
                        result.AddMessage(APEnvironment.MessageFactory.Create(Severity.Error, Resource.CANNOTMOVEADAPTERNODESINCEMULTICONNS,Guid.Empty));
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
