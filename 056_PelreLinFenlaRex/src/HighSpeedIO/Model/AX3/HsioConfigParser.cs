/*
 * Describes this hardware's high-speed IO layout to the base parser. It lists the logical function
 * identifiers, maps each identifier to its model class, picks an update strategy per function
 * type, and translates a logical channel type and number into a physical channel id within its
 * group. GetPhysicalChannels builds the physical pins in three passes (encoder group, input group,
 * output group), passing a running index from one pass to the next, with each pin tagged by the
 * logical channel types it accepts; the result is then sorted.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.HighSpeedIO.DeviceUpdate;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal partial class HsioConfigParser : HsioConfigParserBase
    {
        /// <summary>
        /// SSI data and SSI clock share this channel id and differ only by IOType.
        /// </summary>
        private const int SSI_ENCODER_PHY_CHAN_ID = 8;

        private const int PO_OUTPUT_PIN_NUM = 2;

        private const int PO_OPTIONAL_PIN_NUM = 4;

        /// <summary>
        /// Encoder-group counters use four pins each (A/B, Z, Timer, one gap); input-group counters
        /// use three.
        /// </summary>
        private const int ENCODER_GRP_CNT_PIN_SPAN = 4;

        private const int INPUT_GRP_CNT_PIN_SPAN = 3;

        /// <summary>
        /// Logical counter and timer numbers below this value map into the encoder group, and
        /// higher ones into the input group.
        /// </summary>
        private const int ENCODER_CNT_NUM = 2;

        private const int INTERRUPT_CHAN_16 = 16;

        private const int INTERRUPT_CHAN_17 = 17;

        /// <summary>
        /// Interrupts 16 and 17 map to encoder-group pins 2 and 6, which accept Timer and
        /// Interrupt; every other interrupt number maps to the same physical id.
        /// </summary>
        private const int INTERRUPT_CHAN_16_PHY_ID = 2;

        private const int INTERRUPT_CHAN_17_PHY_ID = 6;

        private const int INPUT_PIN_CNT = 16;

        private const int OUTPUT_PIN_CNT = 8;

        /// <summary>
        /// The remainder modulo 2 alternates output pins between axis A (even) and axis B (odd).
        /// </summary>
        private const int EVEN_ODD_DETECTION_BASE = 2;

        public HsioConfigParser(IDeviceObject hsioDevObj, IConnectorContext connectorContext)
            : base(hsioDevObj, connectorContext)
        {
        }

        public override IUpdateStrategy GetUpdateStrategy(LogicalFunctionType type)
        {
            // Counters and timers are matched by physical pin, and all other function types by
            // channel.
            if (type == LogicalFunctionType.Cnt || type == LogicalFunctionType.Tmr)
            {
                return PhysicalPinMatchUpdateStrategy.Instance;
            }

            return ChannelMatchUpdateStrategy.Instance;
        }

        public override IList<string> GetLogicalFunctionIdentifier()
        {
            // Gives 53 identifiers: SSI, 7 counters, 7 timers, 8 captures, 8 compares, 4 pulse
            // outputs and 18 interrupts.
            return new[]
            {
                "SSI_FunctionEnable",
                "Cnt0_FunctionEnable",
                "Cnt1_FunctionEnable",
                "Cnt2_FunctionEnable",
                "Cnt3_FunctionEnable",
                "Cnt4_FunctionEnable",
                "Cnt5_FunctionEnable",
                "Cnt6_FunctionEnable",
                "Tmr0_FunctionEnable",
                "Tmr1_FunctionEnable",
                "Tmr2_FunctionEnable",
                "Tmr3_FunctionEnable",
                "Tmr4_FunctionEnable",
                "Tmr5_FunctionEnable",
                "Tmr6_FunctionEnable",
                "Cap0_FunctionEnable",
                "Cap1_FunctionEnable",
                "Cap2_FunctionEnable",
                "Cap3_FunctionEnable",
                "Cap4_FunctionEnable",
                "Cap5_FunctionEnable",
                "Cap6_FunctionEnable",
                "Cap7_FunctionEnable",
                "Cmp0_FunctionEnable",
                "Cmp1_FunctionEnable",
                "Cmp2_FunctionEnable",
                "Cmp3_FunctionEnable",
                "Cmp4_FunctionEnable",
                "Cmp5_FunctionEnable",
                "Cmp6_FunctionEnable",
                "Cmp7_FunctionEnable",
                "Po0_FunctionEnable",
                "Po1_FunctionEnable",
                "Po2_FunctionEnable",
                "Po3_FunctionEnable",
                "Interrupt0_FunctionEnable",
                "Interrupt1_FunctionEnable",
                "Interrupt2_FunctionEnable",
                "Interrupt3_FunctionEnable",
                "Interrupt4_FunctionEnable",
                "Interrupt5_FunctionEnable",
                "Interrupt6_FunctionEnable",
                "Interrupt7_FunctionEnable",
                "Interrupt8_FunctionEnable",
                "Interrupt9_FunctionEnable",
                "Interrupt10_FunctionEnable",
                "Interrupt11_FunctionEnable",
                "Interrupt12_FunctionEnable",
                "Interrupt13_FunctionEnable",
                "Interrupt14_FunctionEnable",
                "Interrupt15_FunctionEnable",
                "Interrupt16_FunctionEnable",
                "Interrupt17_FunctionEnable",
            }.ToList();
        }

        public override int GetPhysicalChannelId(LogicalChannelType type, int logicalChanId)
        {
            // Capture and compare have no fixed pin, and -1 marks that.
            if (LogicalChannelHelper.IsCapture(type) || LogicalChannelHelper.IsCompare(type))
            {
                return -1;
            }
            if (LogicalChannelHelper.IsTimer(type) || LogicalChannelHelper.IsEncoderCounter(type))
            {
                return GetPhysicalChannelId4TimerCounter(type, logicalChanId);
            }
            if (LogicalChannelHelper.IsPoAxisInput(type))
            {
                return GetPhysicalChannelId4PoAxisInput(type, logicalChanId);
            }
            if (LogicalChannelHelper.IsPoAxisOutput(type))
            {
                return GetPhysicalChannelId4PoAxisOutput(type, logicalChanId);
            }
            if (LogicalChannelHelper.IsSsi(type))
            {
                return SSI_ENCODER_PHY_CHAN_ID;
            }
            if (type == LogicalChannelType.CoincidentOutput)
            {
                return 0;
            }
            if (type == LogicalChannelType.Interrupt)
            {
                return GetPhysicalChannelId4Interrupt(logicalChanId);
            }
            // Any other channel type throws ArgumentException.
            throw new ArgumentException("type");
        }

        private static int GetPhysicalChannelId4PoAxisOutput(LogicalChannelType type, int logicalChanId)
        {
            // Other channel types are not in the table, so the lookup throws KeyNotFoundException.
            var intervals = new Dictionary<LogicalChannelType, int>
                                {
                                    { LogicalChannelType.PO_Axis_A, 0 },
                                    { LogicalChannelType.PO_Axis_B, 1 },
                                };
            // For example axis 2 on PO_Axis_B gives 2*2+1 = 5, an odd output pin, which
            // InitOutputGroup marks as accepting axis B.
            return (logicalChanId * PO_OUTPUT_PIN_NUM) + intervals[type];
        }

        private static int GetPhysicalChannelId4PoAxisInput(LogicalChannelType type, int logicalChanId)
        {
            var intervals = new Dictionary<LogicalChannelType, int>
                                {
                                    { LogicalChannelType.PO_Axis_Z, 0 },
                                    { LogicalChannelType.PO_Axis_LSN, 1 },
                                    { LogicalChannelType.PO_Axis_LSP, 2 },
                                    { LogicalChannelType.PO_Axis_DOG, 3 },
                                };
            // For example axis 1 on PO_Axis_DOG gives 1*4+3 = 7, and input pin 7 modulo 4 is 3,
            // which accepts DOG.
            return (logicalChanId * PO_OPTIONAL_PIN_NUM) + intervals[type];
        }

        private static int GetPhysicalChannelId4Interrupt(int logicalChanId)
        {
            if (logicalChanId == INTERRUPT_CHAN_16)
            {
                return INTERRUPT_CHAN_16_PHY_ID;
            }
            if (logicalChanId == INTERRUPT_CHAN_17)
            {
                return INTERRUPT_CHAN_17_PHY_ID;
            }
            return logicalChanId;
        }

        private static int GetPhysicalChannelId4TimerCounter(LogicalChannelType type, int logicalChanId)
        {
            var intervals = new Dictionary<LogicalChannelType, int>
                                {
                                    { LogicalChannelType.Counter_A, 0 },
                                    { LogicalChannelType.Counter_B, 0 },
                                    { LogicalChannelType.Counter_Z, 1 },
                                    { LogicalChannelType.Timer, 2 },
                                };
            var increment = intervals[type];
            if (logicalChanId >= ENCODER_CNT_NUM)
            {
                // For example logical 3 Timer gives (3-2)*3+2 = 5, and input pin 5 modulo 3 is 2,
                // which accepts Timer.
                return ((logicalChanId - ENCODER_CNT_NUM) * INPUT_GRP_CNT_PIN_SPAN) + increment;
            }

            // For example logical 1 Counter_Z gives 1*4+1 = 5, the encoder-group Z pin for the
            // second encoder.
            return (logicalChanId * ENCODER_GRP_CNT_PIN_SPAN) + increment;
        }

        public override IList<IPhysicalChannel> GetPhysicalChannels(IHighSpeedIOConfig hsioCfg)
        {
            var result = new List<IPhysicalChannel>();
            var startId = InitSsiEncoderGroup(hsioCfg, result, 0);
            startId = InitInputGroup(hsioCfg, result, startId);
            InitOutputGroup(hsioCfg, result, startId);
            // Group ids here are at most 3 and channel ids at most 15, so group*10+id stays below
            // 100, and the key orders pins by channel type, then group, then channel id.
            return result.OrderBy(phyChan => (int)phyChan.ChannelType * 100 + phyChan.GroupId * 10 + phyChan.ChannelId)
                .ToList();
        }

        private static int InitOutputGroup(IHighSpeedIOConfig hsioCfg, ICollection<IPhysicalChannel> physicalChannels, int startIndex)
        {
            // Output and input pins share group id 1 and are told apart by IOType.
            const int OUT_PIN_GROUP_ID = 1;
            for (var chanId = 0; chanId < OUTPUT_PIN_CNT; ++chanId)
            {
                var type = LogicalChannelType.Compare;
                // Every output pin accepts Compare; for example pin 3 is odd and also accepts
                // PO_Axis_B.
                type = type | (chanId % EVEN_ODD_DETECTION_BASE == 0 ? LogicalChannelType.PO_Axis_A : LogicalChannelType.PO_Axis_B);
                // The running index increments for each pin, so indices continue from the earlier
                // groups.
                var phyChan = new AX3PhysicalChannel(startIndex++, OUT_PIN_GROUP_ID, chanId, IOType.Output, hsioCfg);
                phyChan.SetAcceptableType(type);
                physicalChannels.Add(phyChan);
            }

            return startIndex;
        }
        
        private static int InitInputGroup(IHighSpeedIOConfig hsioCfg, ICollection<IPhysicalChannel> physicalChannels, int startIndex)
        {
            const int IN_PIN_GROUP_ID = 1;
            for (var chanId = 0; chanId < INPUT_PIN_CNT; ++chanId)
            {
                var type = GetComponentType4InputChannel(chanId);
                var phyChan = new AX3PhysicalChannel(startIndex++, IN_PIN_GROUP_ID, chanId, IOType.Input, hsioCfg);
                phyChan.SetAcceptableType(type);
                physicalChannels.Add(phyChan);
            }

            return startIndex;
        }

        private static LogicalChannelType GetComponentType4InputChannel(int inputPinId)
        {
            // Pins 12 and 13 also accept Timer, on top of their regular types.
            var homeSupportedInputIds = new int[] { 12, 13 };
            var type = LogicalChannelType.Capture;
            type |= LogicalChannelType.Interrupt;
            // Pins 0 to 14 cycle A/B, Z, Timer in triples, and pin 15 gets none of these; for
            // example pin 7 modulo 3 is 1, so it accepts Counter_Z.
            if (inputPinId < 15)
            {
                switch (inputPinId % 3)
                {
                    case 0:
                        type |= LogicalChannelType.Counter_A;
                        type |= LogicalChannelType.Counter_B;
                        break;
                    case 1:
                        type |= LogicalChannelType.Counter_Z;
                        break;
                    case 2:
                        type |= LogicalChannelType.Timer;
                        break;
                }
            }
            // Every input pin also accepts one pulse-output axis input type, chosen by the
            // remainder modulo 4; pin 7 gets DOG.
            switch (inputPinId % 4)
            {
                case 0:
                    type |= LogicalChannelType.PO_Axis_Z;
                    break;
                case 1:
                    type |= LogicalChannelType.PO_Axis_LSN;
                    break;
                case 2:
                    type |= LogicalChannelType.PO_Axis_LSP;
                    break;
                case 3:
                    type |= LogicalChannelType.PO_Axis_DOG;
                    break;
            }

            if (homeSupportedInputIds.Contains(inputPinId))
            {
                type |= LogicalChannelType.Timer;
            }

            return type;
        }

        private static int InitSsiEncoderGroup(IHighSpeedIOConfig hsioCfg, IList<IPhysicalChannel> physicalChannels, int startIndex)
        {
            const int ENCODER_GROUP_ID = 0;
            const int COUNTER_GROUP_ID = 3;
            LogicalChannelType type;
            PhysicalChannel phyChan;
            for (var channelId = 0; channelId < ENCODER_CNT_NUM; channelId++)
            {
                type = LogicalChannelType.Counter_A | LogicalChannelType.Counter_B;
                // The A/B pins sit at channels 0 and 4, one per encoder.
                phyChan = new AX3PhysicalChannel(startIndex++, ENCODER_GROUP_ID, channelId * 4, IOType.Input, hsioCfg);
                phyChan.SetAcceptableType(type);
                physicalChannels.Add(phyChan);
            }

            for (var channelId = 0; channelId < ENCODER_CNT_NUM; channelId++)
            {
                type = LogicalChannelType.Counter_Z;
                // Z pins at channels 1 and 5.
                phyChan = new AX3PhysicalChannel(startIndex++, ENCODER_GROUP_ID, channelId * ENCODER_GRP_CNT_PIN_SPAN + 1, IOType.Input, hsioCfg);
                phyChan.SetAcceptableType(type);
                physicalChannels.Add(phyChan);
            }

            for (var channelId = 0; channelId < ENCODER_CNT_NUM; channelId++)
            {
                type = LogicalChannelType.Timer | LogicalChannelType.Interrupt;
                // Timer/Interrupt pins at channels 2 and 6, the targets of interrupts 16 and 17.
                phyChan = new AX3PhysicalChannel(startIndex++, ENCODER_GROUP_ID, channelId * ENCODER_GRP_CNT_PIN_SPAN + 2, IOType.Input, hsioCfg);
                phyChan.SetAcceptableType(type);
                physicalChannels.Add(phyChan);
            }

            type = LogicalChannelType.SSI_Data;
            phyChan = new AX3PhysicalChannel(startIndex++, ENCODER_GROUP_ID, SSI_ENCODER_PHY_CHAN_ID, IOType.Input, hsioCfg);
            phyChan.SetAcceptableType(type);
            physicalChannels.Add(phyChan);
            type = LogicalChannelType.SSI_Clock;
            phyChan = new AX3PhysicalChannel(startIndex++, ENCODER_GROUP_ID, SSI_ENCODER_PHY_CHAN_ID, IOType.Output, hsioCfg);
            phyChan.SetAcceptableType(type);
            physicalChannels.Add(phyChan);
            type = LogicalChannelType.CoincidentOutput;
            // The coincident output pin is alone in group 3 at channel 0, which matches the id 0
            // returned for CoincidentOutput.
            phyChan = new AX3PhysicalChannel(startIndex++, COUNTER_GROUP_ID, 0, IOType.Input, hsioCfg);
            phyChan.SetAcceptableType(type);
            physicalChannels.Add(phyChan);

            return startIndex;
        }

        public override Type GetLogicalFunctionClassType(string functionIdentifier)
        {
            LogicalFunctionType funcType;
            int chanNo;
            bool isChannelRequired4XCapture;
            // An identifier that fails to parse has no model class, so the result is null.
            if (!TryParseLogicalFunctionIdentifier(functionIdentifier, out funcType, out chanNo, out isChannelRequired4XCapture))
            {
                return null;
            }

            switch (funcType)
            {
                case LogicalFunctionType.Cap:
                    return typeof(Capture);
                case LogicalFunctionType.Cmp:
                    return typeof(Compare);
                case LogicalFunctionType.Cnt:
                    return typeof(Counter);
                case LogicalFunctionType.Interrupt:
                    return typeof(Interrupt);
                case LogicalFunctionType.Po:
                    return typeof(PulseOutputAxis);
                case LogicalFunctionType.SSI:
                    return typeof(SsiEncoder);
                case LogicalFunctionType.Tmr:
                    return typeof(Timer);
                default:
                    return null;
            }
        }
    }
}
