/*
 * Describes the pin layout of a board with counters, timers, captures, compares and interrupts:
 * which logical functions exist, which pins each may occupy and which class implements each
 * function. GetPhysicalChannels builds 16 input pins and 8 output pins. GetPhysicalChannelId and
 * CreateCounterChannels follow the same pattern: each counter takes three consecutive inputs,
 * except counters 2 and 5, which have no Z pin, so later counters shift down by one. Counter and
 * timer functions are matched to pins by physical pin, all others by channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    internal class HsioConfigParser3 : HsioConfigParserBase
    {
        #region Constructors

        public HsioConfigParser3(IDeviceObject hsioDevObj, IConnectorContext connectorContext) : base(hsioDevObj, connectorContext)
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Counter and timer functions match by physical pin; every other type, including any not
        /// listed, falls back to matching by channel.
        /// </summary>
        public override IUpdateStrategy GetUpdateStrategy(LogicalFunctionType type)
        {
            if (type == LogicalFunctionType.Cnt || type == LogicalFunctionType.Tmr)
                return DeviceUpdate.PhysicalPinMatchUpdateStrategy.Instance;

            return DeviceUpdate.ChannelMatchUpdateStrategy.Instance;
        }

        /// <summary>
        /// Returns 44 identifiers: counters and timers 0–5, captures and compares 0–7, and
        /// interrupts 0–15. A new list is built on each call.
        /// </summary>
        public override IList<string> GetLogicalFunctionIdentifier()
        {
            return
                new string[]
                    {
                        "Cnt0_FunctionEnable",
                        "Cnt1_FunctionEnable",
                        "Cnt2_FunctionEnable",
                        "Cnt3_FunctionEnable",
                        "Cnt4_FunctionEnable",
                        "Cnt5_FunctionEnable",
                        "Tmr0_FunctionEnable",
                        "Tmr1_FunctionEnable",
                        "Tmr2_FunctionEnable",
                        "Tmr3_FunctionEnable",
                        "Tmr4_FunctionEnable",
                        "Tmr5_FunctionEnable",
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
                    }.ToList();
        }

        public override IList<IPhysicalChannel> GetPhysicalChannels(IHighSpeedIOConfig hsioCfg)
        {
            #region init
            List<IPhysicalChannel> res = new List<IPhysicalChannel>();
            LogicalChannelType type;
            PhysicalChannel phyChanUd = null;
            int position = 0;

            #region inputs
            // Every input can carry a capture or interrupt; the switch adds the pin's counter
            // role. Counters 0, 1, 3 and 4 each use three pins for Up/Reset, A and Z. Counters 2
            // and 5 get only the Up/Reset and A pins (6–7 and 14–15), with no Z pin after them.
            for (int i = 0; i < 16; i++)
            {
                type = LogicalChannelType.Capture;
                type |= LogicalChannelType.Interrupt;
                switch (i)
                {
                    case 0:
                    case 3:
                    case 6:
                    case 8:
                    case 11:
                    case 14:
                        type |= LogicalChannelType.Counter_Up;
                        type |= LogicalChannelType.Counter_Reset;
                        break;
                    case 1:
                    case 4:
                    case 7:
                    case 9:
                    case 12:
                    case 15:
                        type |= LogicalChannelType.Counter_A;
                        break;
                    case 2:
                    case 5:
                    case 10:
                    case 13:
                        type |= LogicalChannelType.Counter_Z;
                        break;
                }
                // position runs across both loops, so inputs take positions 0–15 and outputs
                // 16–23. The index i restarts at 0 for the outputs.
                phyChanUd = new AX3PhysicalChannel(position++, 1, i, IOType.Input, hsioCfg);
                phyChanUd.SetAcceptableType(type);
                res.Add(phyChanUd);
            }
            #endregion

            #region outputs
            // Output pins accept only compare functions.
            type = LogicalChannelType.Compare;
            for (int i = 0; i < 8; i++)
            {
                phyChanUd = new AX3PhysicalChannel(position++, 1, i, IOType.Output, hsioCfg);
                phyChanUd.SetAcceptableType(type);
                res.Add(phyChanUd);
            }
            #endregion
            #endregion

            // The sort key weights channel type by 100, group by 10 and channel id by 1. For
            // example, a group-1 channel with id 3 sorts at ChannelType*100 + 13.
            return (res != null ? res.OrderBy(phyChan => ((int)phyChan.ChannelType) * 100 + phyChan.GroupId * 10 + phyChan.ChannelId) : null).ToList();
        }

        /// <summary>
        /// Up/Reset, A and Z sit at offsets 0, 1 and 2 of three-pin blocks. One is subtracted from
        /// counter 3 onward because counter 2 has no Z pin. For example, Up for counter 4 is 3*4-1
        /// = 11, A for counter 2 is 7 and Z for counter 3 is 3*3+2-1 = 10. Capture and compare
        /// return -1, interrupts use their own id, and other types throw.
        /// </summary>
        public override int GetPhysicalChannelId(LogicalChannelType type, int logicalChanId)
        {
            switch (type)
            {
                case LogicalChannelType.Counter_Up:
                case LogicalChannelType.Counter_Reset:
                    return 3 * logicalChanId - (logicalChanId < 3 ? 0 : 1);
                case LogicalChannelType.Capture:
                case LogicalChannelType.Compare:
                    return -1;
                case LogicalChannelType.Counter_A:
                    return 3 * logicalChanId + 1 - (logicalChanId < 3 ? 0 : 1);
                case LogicalChannelType.Counter_Z:
                    // Counters 2 and 5 have no Z pin in the input switch, so -1 is returned for
                    // them.
                    if (logicalChanId == 2
                        || logicalChanId == 5)
                    {
                        return -1;
                    }
                    return 3 * logicalChanId + 2 - (logicalChanId < 3 ? 0 : 1);
                case LogicalChannelType.Interrupt:
                    return logicalChanId;
                default:
                    throw new ArgumentException("type");
            }
        }

        /// <summary>
        /// Every listed type is in group 1, the group used for every pin built in
        /// GetPhysicalChannels; any other value throws.
        /// </summary>
        public override int GetGroupId(LogicalChannelType type, int logicalChanId)
        {
            switch (type)
            {
                case LogicalChannelType.Interrupt:
                case LogicalChannelType.Counter_Up:
                case LogicalChannelType.Counter_A:
                case LogicalChannelType.Counter_Z:
                case LogicalChannelType.Counter_Reset:
                case LogicalChannelType.Capture:
                    return 1;
                case LogicalChannelType.Compare:
                    return 1;
                default:
                    throw new ArgumentException("type");
            }
        }

        /// <summary>
        /// Returns null when the identifier does not parse or parses to a type without a class
        /// here.
        /// </summary>
        public override Type GetLogicalFunctionClassType(string functionIdentifier)
        {
            LogicalFunctionType type;
            int logicalChannelId;
            bool autoGen;
            if (TryParseLogicalFunctionIdentifier(functionIdentifier, out type, out logicalChannelId, out autoGen))
            {
                switch (type)
                {
                    case LogicalFunctionType.Cnt:
                        return typeof(CounterConfig3);
                    case LogicalFunctionType.Tmr:
                        return typeof(Timer);
                    case LogicalFunctionType.Cmp:
                        return typeof(Compare);
                    case LogicalFunctionType.Cap:
                        return typeof(Capture);
                    case LogicalFunctionType.Interrupt:
                        return typeof(Interrupt);
                }
            }
            return null;
        }

        /// <remarks>
        /// 如果外接OC或者上拉电阻，则A、B、Z、U/D都可以使用，但是Reset只能使用ch0
        /// 如果外接差分线接法，则A+、A-、B+、B-、Z+、Z-、U/D都可以使用，但是Reset只能使用ch0</remarks>
        protected override List<ILogicalChannel> CreateCounterChannels
            (ILogicalFunction logicalFunction, IList<IPhysicalChannel> physicalChannels)
        {
            // Channels are added in the order Up, A, Z. No Z channel is created for the counters
            // whose Z lookup in GetPhysicalChannelId returns -1.
            List<ILogicalChannel> lChans = new List<ILogicalChannel>();
            LogicalChannel lChan = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.Counter_Up);
            lChans.Add(lChan);

            lChan = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.Counter_A);
            lChans.Add(lChan);
            if (lChan.ChannelId == 2 || lChan.ChannelId == 5) //如果是硬件OC外接的channel,则无Z phase
            {
                return lChans;
            }
            lChan = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.Counter_Z);
            lChans.Add(lChan);

            return lChans;
        }

        #endregion

    }
}
