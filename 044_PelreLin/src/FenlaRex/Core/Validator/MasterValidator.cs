/*
 * Validates fieldbus nodes in the master role and adds a move check to the inherited fieldbus
 * checks. GetMatch claims ids whose adapter property has NodeRole Master. A move is allowed only
 * onto a controller node or an adapter-role node. It also needs ValidateMoveMasterNode to find no
 * conflict at the destination connection or on the master's current slave connections. Some
 * rejections add CANNOTMOVEMASTERNODE to the result; others only return false.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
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
    [TypeGuid("{BB53EFBC-9237-4A3E-8BFA-C0044B22CC73}")]
    internal class MasterValidator : FieldbusValidator, IBeforeMoveValidator
    {
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            IDiaFieldbusAdapterProperty property;
            if (APEnvironment.DiaDeviceRepo.GetAdapterProperty(id, false, out property))
            {
                if (property.NodeRole != FieldbusNodeRole.Master)
                {
                    return MatchCode.Unknown;
                }
                return MatchCode.Device;
            }
            return MatchCode.Unknown;
        }

        /// <summary>
        /// A destination that is neither a controller nor an adapter node is rejected without
        /// adding a message.
        /// </summary>
        public virtual bool ValidateBeforeMove(IPSNode node, IPSNode newParentNode, IValidationResult result)
        {
            if (!Core.Utilities.Utility.IsControllerNode(newParentNode)
                && !ValidationHelper.IsAdapterNode(newParentNode))
            {
                return false;
            }

            if (!ValidateMoveMasterNode(node, newParentNode, result))
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Objects that are not device objects pass. A null destination connection skips the
        /// destination tests. Otherwise, on a type without multi-master support, a destination
        /// flagged MarkAsMaster rejects without a message. Any slave adapter there already bound to
        /// this master, where MasterAdapterGuid equals the node's guid, rejects with an error.
        /// </summary>
        protected bool ValidateMoveMasterNode(IPSNode node, IPSNode newParentNode, IValidationResult result)
        {
            IObject obj = node.GetObject(false);
            if (!(obj is IDeviceObject))
            {
                return true;
            }
            IList<IConnection> slaveConnList = DeviceMgr.GetSlaveConnections(node.ObjectGuid);
            IConnection newParentConn = DeviceMgr.GetConnection(newParentNode.ObjectGuid);
            if (newParentConn != null)
            {
                // Master can be on multi fieldbus
                if (!APEnvironment.FieldbusHelper.SupportMultiMasters(newParentConn.FieldbusType))
                {
                    // Slave
                    if (newParentConn.MarkAsMaster)
                    {
                        return false;
                    }
                }

                if (newParentConn.Adapter.SlaveAdapters.Any(slave => slave.MasterAdapterGuid == node.ObjectGuid))
                {
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, Resource.CANNOTMOVEMASTERNODE);
                    return false;
                }
            }

            // Each slave connection the master now has must be simple: any master adapter, or more
            // than one slave adapter, blocks the move. For example, two SlaveAdapters give Count 2
            // > 1 and fail.
            foreach (IConnection conn in slaveConnList)
            {
                if (conn.Adapter.MasterAdapters.Count > 0
                    || conn.Adapter.SlaveAdapters.Count > 1)
                {
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, Resource.CANNOTMOVEMASTERNODE);
                    return false;
                }
            }
            return true;
        }
    }
}
