/*
 * Extends FieldbusValidator for standalone slave adapters. GetMatch narrows the match to adapters
 * whose node role is StandaloneSlave. A move check refuses to move a standalone node that is bound
 * to a slave connection.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Validator;
using PelreLin.FenlaRex.Core.Resources;

namespace PelreLin.FenlaRex.Core.Validator
{
    [TypeGuid("{B6EDA572-15BD-4127-9A71-B3D4A1321F5C}")]
    internal class StandaloneValidator : FieldbusValidator,
        IBeforeMoveValidator
    {
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            if(APEnvironment.DiaDeviceRepo.GetAdapterProperty( id ,false, out var adapterProp))
            {
                if (adapterProp.NodeRole != FieldbusNodeRole.StandaloneSlave)
                    return MatchCode.Unknown;
                return MatchCode.Device;
            }

            return MatchCode.Unknown;
        }

        public bool ValidateBeforeMove(IPSNode node, IPSNode newParentNode, IValidationResult result)
        {
            // The connection is looked up by the node's object GUID; a bound standalone must stay
            // where it is, so its move is refused with an error.
            var slave = DeviceMgr.GetSlaveConnectionByStandaloneGuid(node.ObjectGuid);
            //該Standalone 是否有對應的連線資訊物件
            if (slave != null)
            {
                APEnvironment.ValidationHelper.AddMessage(
                             result,
                             Severity.Error,
                             Resource.CANNOTMOVESTANDALONENODEBOUNDTOCONNECTION
                             );
                return false;
            }
            return true;
        }
    }
}
