/*
 * Decides where this compare function sits and whether it may be switched on: its position is
 * always the helper's start slot, whatever default is passed, and enabling depends on the helper's
 * check and on whether the first logical channel already has a device node.
 */
using System.Linq;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    public class Compare2 : Compare
    {
        public Compare2(string functionIdentifier, IHighSpeedIOConfig hsioCfg) : base(functionIdentifier, hsioCfg)
        {
        }

        public override int GetValidPosition(int? defaultPosition)
        {
            return CmpHelper.StartSlotId;
        }

        public override bool CanEnable
        {
            get
            {
                if (Value)
                    return true;
                if (CmpHelper.CanEnable(Value))
                {
                    var channel = LogicalChannels.FirstOrDefault();
                    if (channel == null)
                        return true;
                    // A found node blocks enabling; with no logical channel, nothing is checked
                    // and enabling is allowed.
                    return !FindDeviceNode(channel.ChannelId);
                }
                return false;
            }
        }

        protected override bool FindDeviceNode(int channelId)
        {
            return Utilities.FindNodeByObjectId(GetParentNode(), GetDeviceIdentification(), channelId, 0, 1L);
        }
    }
}
