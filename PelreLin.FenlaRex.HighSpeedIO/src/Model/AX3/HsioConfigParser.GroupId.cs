// Written for this build: the part of the AX3 parser HsioConfigParser (part 056) that was not shipped - the group of
// the physical pins a logical channel sits on, as the parser's own pin table (GetPhysicalChannels) lays them out.
namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    internal partial class HsioConfigParser
    {
        private const int ENCODER_GROUP_ID = 0;
        private const int PIN_GROUP_ID = 1;
        private const int COUNTER_GROUP_ID = 3;

        /// <summary>
        /// Encoder group 0: the A/B, Z and index pins of counters/timers 0 and 1, interrupts 16 and 17 (on the index
        /// pins) and the SSI pins; group 3: the coincident output; group 1: the 16 input and 8 output pins (axis
        /// inputs and outputs, capture, compare, the other counters/timers and interrupts).
        /// </summary>
        public override int GetGroupId(LogicalChannelType type, int logicalChanId)
        {
            if (LogicalChannelHelper.IsSsi(type))
                return ENCODER_GROUP_ID;
            if (type == LogicalChannelType.CoincidentOutput)
                return COUNTER_GROUP_ID;
            if (LogicalChannelHelper.IsTimer(type) || LogicalChannelHelper.IsEncoderCounter(type))
                return logicalChanId < ENCODER_CNT_NUM ? ENCODER_GROUP_ID : PIN_GROUP_ID;
            if (LogicalChannelHelper.IsInterrupt(type))
                return (logicalChanId == INTERRUPT_CHAN_16 || logicalChanId == INTERRUPT_CHAN_17) ? ENCODER_GROUP_ID : PIN_GROUP_ID;
            return PIN_GROUP_ID;
        }
    }
}
