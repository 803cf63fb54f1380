/*
 * Chooses the physical pin for a counter's external trigger. When enabled, counter 0 uses input
 * group 1 pin 14 and any other counter uses pin 15; the parser lets both pins accept a rising
 * trigger. Otherwise it returns the bound logical channel's peer, or null when nothing is bound.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    public class ExtTriggerUseOcEx : ExtTriggerUseOc
    {
        public ExtTriggerUseOcEx(HighSpeedIoCfgBase hsioCfg, string devObjIdentifier, Counter parent)
            : base(hsioCfg, devObjIdentifier, parent)
        { }

        public override IPhysicalChannel GetPhysicalChannel(bool enabled)
        {
            if (enabled)
            {
                int physicalChanId = (_parent.ChannelId == 0) ? 14 : 15; //AX3有两个支持高速输入Cmp功能的物理通道
                return _parent.GetPhysicalChannel(IOType.Input, 1, physicalChanId);
            }
            else
            {
                ILogicalChannel logicalChan = GetLogicalChannel();
                if (logicalChan != null)
                {
                    return _hsioCfg.GetPeerPhysicalChannel(logicalChan);
                }
            }
            return null;
        }
    }
}
