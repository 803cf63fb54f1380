/*
 * Limits this compare function to the physical channel whose id matches its own, and allows
 * enabling only when that channel exists and no enabled capture function uses the same channel.
 */
using System.Linq;
using System.Collections.Generic;
using PelreLin.FenlaRex.HighSpeedIO.Model;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    public class Compare3 : Compare
    {
        public Compare3(string functionIdentifier, IHighSpeedIOConfig hsioCfg) : base(functionIdentifier, hsioCfg)
        {
        }

        public override bool CanEnable
        {
            get
            {
                if (Value)
                    return true;
                if (GetValidPhysicalChannels().Count == 0)
                    return false;
                var funs = _highSpeedIOCfg.LogicalFunctionList.Where(func => func.FunctionType == LogicalFunctionType.Cap &&
                        func.ChannelId == _channelId);
                // Only the first capture function on this channel is checked; if it is disabled,
                // enabling is allowed.
                if (funs.Any() && funs.First().Enabled)
                    return false;
                return true;
            }
        }

        public override IList<IPhysicalChannel> GetValidPhysicalChannels()
        {
            return base.GetValidPhysicalChannels().Where(chan => chan.ChannelId == ChannelId).ToList();
        }
    }
}
