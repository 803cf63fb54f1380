// Written for this build: the half of the partial class LogicalChannelHelper (part 056) that was not shipped - the
// kinds of logical channel its checks look up (the shipped half declares the arrays and never fills them).
namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    internal static partial class LogicalChannelHelper
    {
        static LogicalChannelHelper()
        {
            // the A/B/Z pins of an encoder (quadrature) counter
            EncoderCounterChannels = new[] { LogicalChannelType.Counter_A, LogicalChannelType.Counter_B, LogicalChannelType.Counter_Z };
            // the pins whose use depends on the counter mode (up/down, up, down, reset, enable)
            ModeControlledCounters = new[]
            {
                LogicalChannelType.Counter_UpDown, LogicalChannelType.Counter_Up, LogicalChannelType.Counter_Down,
                LogicalChannelType.Counter_Reset, LogicalChannelType.Counter_Enable, LogicalChannelType.CounterUpAndDown,
                LogicalChannelType.CC_UP2, LogicalChannelType.CC_DOWN2,
            };
            CounterChannels = new LogicalChannelType[EncoderCounterChannels.Length + ModeControlledCounters.Length];
            EncoderCounterChannels.CopyTo(CounterChannels, 0);
            ModeControlledCounters.CopyTo(CounterChannels, EncoderCounterChannels.Length);

            // inputs of a pulse-output axis: limits, Z phase (latch), home switch
            PoInputs = new[] { LogicalChannelType.PO_Axis_LSP, LogicalChannelType.PO_Axis_LSN, LogicalChannelType.PO_Axis_Z, LogicalChannelType.PO_Axis_DOG };
            // outputs of a pulse-output axis: pulse and direction (or the pulse output of axis 1/2)
            PoOutputs = new[] { LogicalChannelType.PO_Axis_A, LogicalChannelType.PO_Axis_B, LogicalChannelType.AXIS1_PULSE_OUTPUT, LogicalChannelType.AXIS2_PULSE_OUTPUT };
            PoAxis = new LogicalChannelType[PoInputs.Length + PoOutputs.Length + 1];
            PoInputs.CopyTo(PoAxis, 0);
            PoOutputs.CopyTo(PoAxis, PoInputs.Length);
            PoAxis[PoAxis.Length - 1] = LogicalChannelType.PO_ERROR;
        }
    }
}
