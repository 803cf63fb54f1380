/*
 * Describes this device's high-speed I/O layout to the shared configuration base: which logical
 * functions exist, which class backs each one, and how logical channels map to physical pins.
 * GetPhysicalChannels builds the pin table by chaining four Init methods, each appending pins and
 * returning the next running id. Ids 0–5 go to the encoder inputs, 6–8 to SSI, 9–24 to the sixteen
 * inputs and 25–32 to the eight outputs. GetPhysicalChannelId and GetGroupId are the reverse
 * lookup and must stay in step with the acceptable types set in the Init methods; for example, a
 * Counter_A channel must resolve to a pin whose type set includes Counter_A. Counters get their
 * class from GetLogicalFunctionClassType and their logical channels from CreateCounterChannels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    /// <summary>这个类是为了处理AXIS类型的高速I/O的配置解析而添加的。
    ///     这个类继承自HsioConfigParserBase
    /// </summary>
    internal class HsioConfigParserEx : HsioConfigParserBase
    {
        /// <summary>
        /// Number of pins in input group 1, channels 0 to 15. DigitalInput logical ids below 16 map
        /// onto them directly.
        /// </summary>
        private const int INPUT_PIN_CNT = 16;

        internal HsioConfigParserEx(IDeviceObject hsioDevObj, IConnectorContext connectorContext)
            : base(hsioDevObj, connectorContext)
        {

        }

        public override IUpdateStrategy GetUpdateStrategy(LogicalFunctionType type)
        {
            // Timer and counter functions are matched back to their physical pins on update; every
            // other function type is matched by channel.
            if (type == LogicalFunctionType.Tmr || type == LogicalFunctionType.Cnt)
            {
                return DeviceUpdate.PhysicalPinMatchUpdateStrategy.Instance;
            }
            return DeviceUpdate.ChannelMatchUpdateStrategy.Instance;
        }

        /// <summary>
        /// Fixed function list: one SSI, eight each of counter, timer, capture and compare, four
        /// pulse outputs and eighteen interrupts numbered 0 to 17.
        /// </summary>
        public override IList<string> GetLogicalFunctionIdentifier()
        {
            return new string[]
            {
                HsioConfigDeviceStatus.SSI_FUNC_ENABLE,
                HsioConfigDeviceStatus.CNT0_FUNC_ENABLE,
                HsioConfigDeviceStatus.CNT1_FUNC_ENABLE,
                HsioConfigDeviceStatus.CNT2_FUNC_ENABLE,
                HsioConfigDeviceStatus.CNT3_FUNC_ENABLE,
                HsioConfigDeviceStatus.CNT4_FUNC_ENABLE,
                HsioConfigDeviceStatus.CNT5_FUNC_ENABLE,
                HsioConfigDeviceStatus.CNT6_FUNC_ENABLE,
                HsioConfigDeviceStatus.CNT7_FUNC_ENABLE,
                HsioConfigDeviceStatus.TMR0_FUNC_ENABLE,
                HsioConfigDeviceStatus.TMR1_FUNC_ENABLE,
                HsioConfigDeviceStatus.TMR2_FUNC_ENABLE,
                HsioConfigDeviceStatus.TMR3_FUNC_ENABLE,
                HsioConfigDeviceStatus.TMR4_FUNC_ENABLE,
                HsioConfigDeviceStatus.TMR5_FUNC_ENABLE,
                HsioConfigDeviceStatus.TMR6_FUNC_ENABLE,
                HsioConfigDeviceStatus.TMR7_FUNC_ENABLE,
                HsioConfigDeviceStatus.CAP0_FUNC_ENABLE,
                HsioConfigDeviceStatus.CAP1_FUNC_ENABLE,
                HsioConfigDeviceStatus.CAP2_FUNC_ENABLE,
                HsioConfigDeviceStatus.CAP3_FUNC_ENABLE,
                HsioConfigDeviceStatus.CAP4_FUNC_ENABLE,
                HsioConfigDeviceStatus.CAP5_FUNC_ENABLE,
                HsioConfigDeviceStatus.CAP6_FUNC_ENABLE,
                HsioConfigDeviceStatus.CAP7_FUNC_ENABLE,
                HsioConfigDeviceStatus.CMP0_FUNC_ENABLE,
                HsioConfigDeviceStatus.CMP1_FUNC_ENABLE,
                HsioConfigDeviceStatus.CMP2_FUNC_ENABLE,
                HsioConfigDeviceStatus.CMP3_FUNC_ENABLE,
                HsioConfigDeviceStatus.CMP4_FUNC_ENABLE,
                HsioConfigDeviceStatus.CMP5_FUNC_ENABLE,
                HsioConfigDeviceStatus.CMP6_FUNC_ENABLE,
                HsioConfigDeviceStatus.CMP7_FUNC_ENABLE,
                HsioConfigDeviceStatus.PO0_FUNC_ENABLE,
                HsioConfigDeviceStatus.PO1_FUNC_ENABLE,
                HsioConfigDeviceStatus.PO2_FUNC_ENABLE,
                HsioConfigDeviceStatus.PO3_FUNC_ENABLE,
                HsioConfigDeviceStatus.INTERRUPT0_FUNC_ENABLE,
                HsioConfigDeviceStatus.INTERRUPT1_FUNC_ENABLE,
                HsioConfigDeviceStatus.INTERRUPT2_FUNC_ENABLE,
                HsioConfigDeviceStatus.INTERRUPT3_FUNC_ENABLE,
                HsioConfigDeviceStatus.INTERRUPT4_FUNC_ENABLE,
                HsioConfigDeviceStatus.INTERRUPT5_FUNC_ENABLE,
                HsioConfigDeviceStatus.INTERRUPT6_FUNC_ENABLE,
                HsioConfigDeviceStatus.INTERRUPT7_FUNC_ENABLE,
                HsioConfigDeviceStatus.INTERRUPT8_FUNC_ENABLE,
                HsioConfigDeviceStatus.INTERRUPT9_FUNC_ENABLE,
                HsioConfigDeviceStatus.INTERRUPT10_FUNC_ENABLE,
                HsioConfigDeviceStatus.INTERRUPT11_FUNC_ENABLE,
                HsioConfigDeviceStatus.INTERRUPT12_FUNC_ENABLE,
                HsioConfigDeviceStatus.INTERRUPT13_FUNC_ENABLE,
                HsioConfigDeviceStatus.INTERRUPT14_FUNC_ENABLE,
                HsioConfigDeviceStatus.INTERRUPT15_FUNC_ENABLE,
                HsioConfigDeviceStatus.INTERRUPT16_FUNC_ENABLE,
                HsioConfigDeviceStatus.INTERRUPT17_FUNC_ENABLE,
            }.ToList();
        }

        /// <summary>设备中包含6个脉冲编码器通道、3个Ssi通道、16个输入点和8个输出点。
        /// </summary>
        public override IList<IPhysicalChannel> GetPhysicalChannels(IHighSpeedIOConfig hsioCfg)
        {
            var physicalChannels = new List<IPhysicalChannel>();
            // Each Init call consumes ids from this running counter, so the call order fixes which
            // group gets which ids.
            int startId = 0;
            startId = InitPulseEncoderGroup(hsioCfg, physicalChannels, startId);
            startId = InitSsiGroup(hsioCfg, physicalChannels, startId);
            startId = InitInputGroup(hsioCfg, physicalChannels, startId);
            startId = InitOutputGroup(hsioCfg, physicalChannels, startId);
            // Sorts by IO type, then group, then channel. For example, an input in group 1 with
            // channel 3 sorts on (int)IOType.Input*100 + 13.
            return physicalChannels.OrderBy(phyChan => (int)phyChan.ChannelType * 100 + phyChan.GroupId * 10 + phyChan.ChannelId).ToList();
        }

        /// <summary>
        /// Eight Compare outputs in group 1, channels 0–7. Even channels also accept LineA and odd
        /// channels LineB, matching GetPhysicalChannelId, where LineA of compare n is pin 2n and
        /// LineB is pin 2n+1.
        /// </summary>
        private static int InitOutputGroup(IHighSpeedIOConfig hsioCfg, List<IPhysicalChannel> physicalChannels, int startId)
        {
            for (int chanId = 0; chanId < 8; ++chanId)
            {
                LogicalChannelType logicalChannelType = LogicalChannelType.Compare;
                switch (chanId % 2)
                {
                    case 0:
                        logicalChannelType |= LogicalChannelType.LineA;
                        break;
                    case 1:
                        logicalChannelType |= LogicalChannelType.LineB;
                        break;
                }
                // startId++ gives this pin the current id and leaves the counter advanced for the
                // next pin and for the return value.
                AX3PhysicalChannel physicalChannel = new AX3PhysicalChannel(startId++, 1, chanId, IOType.Output, hsioCfg);
                physicalChannel.SetAcceptableType(logicalChannelType);
                physicalChannels.Add(physicalChannel);
            }
            return startId;
        }

        /// <summary>
        /// Sixteen group-1 inputs. Each accepts Capture and DigitalInput, plus one trigger role and
        /// one counter-direction role.
        /// </summary>
        private static int InitInputGroup(IHighSpeedIOConfig hsioCfg, List<IPhysicalChannel> physicalChannels, int startId)
        {
            for (int chanId = 0; chanId < INPUT_PIN_CNT; ++chanId)
            {
                LogicalChannelType acceptableTypes = LogicalChannelType.Capture;

                acceptableTypes |= LogicalChannelType.DigitalInput;

                // Pins 0–7 serve counters 2–4 and pins 8–15 serve counters 5–7, three pins per
                // counter: trigger with Counter_A, then disable, then rising. Counters 4 and 7 get
                // no rising pin, so their disable pins 7 and 15 end each block.
                // GetPhysicalChannelId computes the same positions.
                switch (chanId)
                {
                    case 0:
                    case 3:
                    case 6:
                    case 8:
                    case 11:
                    case 14:
                        acceptableTypes |= LogicalChannelType.ExternalTrigger;
                        acceptableTypes |= LogicalChannelType.Counter_A;
                        break;
                    case 1:
                    case 4:
                    case 7:
                    case 9:
                    case 12:
                    case 15:
                        acceptableTypes |= LogicalChannelType.ExternalTriggerDisable;
                        break;
                    case 2:
                    case 5:
                    case 10:
                    case 13:
                        acceptableTypes |= LogicalChannelType.ExternalTriggerRising;
                        break;
                }

                // The direction role repeats every four pins, so pin 4n+k serves counter n in the
                // k-th direction mode. GetPhysicalChannelId uses the same layout for Counter_Up
                // through CounterUpAndDown; for example, pin 5 carries Counter_Down for counter 1.
                switch (chanId % 4)
                {
                    case 0:
                        acceptableTypes |= LogicalChannelType.Counter_Up;
                        break;
                    case 1:
                        acceptableTypes |= LogicalChannelType.Counter_Down;
                        break;
                    case 2:
                        acceptableTypes |= LogicalChannelType.Counter_UpDown;
                        break;
                    case 3:
                        acceptableTypes |= LogicalChannelType.CounterUpAndDown;
                        break;
                }

                // Pins 14 and 15 also accept a rising trigger because ExtTriggerUseOcEx picks them
                // when the external trigger is enabled. Without this they would carry only their
                // trigger or disable role.
                if (chanId == 14 || chanId == 15)
                {
                    acceptableTypes |= LogicalChannelType.ExternalTriggerRising;
                }
                // Example result: pin 5 ends up with Capture, DigitalInput, ExternalTriggerRising
                // and Counter_Down.
                AX3PhysicalChannel physicalChannel = new AX3PhysicalChannel(startId++, 1, chanId, IOType.Input, hsioCfg);
                physicalChannel.SetAcceptableType(acceptableTypes);
                physicalChannels.Add(physicalChannel);
            }
            return startId;
        }

        /// <summary>
        /// The SSI clock input and the slave clock output share group 0 channel 8 and differ only
        /// in IO type. The data line is the only pin in group 3, which GetGroupId returns for
        /// SSI_Data.
        /// </summary>
        private static int InitSsiGroup(IHighSpeedIOConfig hsioCfg, List<IPhysicalChannel> physicalChannels, int startId)
        {
            AX3PhysicalChannel physicalChannel;
            {//CLK
                LogicalChannelType acceptableTypes = LogicalChannelType.SSI_Clock;
                physicalChannel = new AX3PhysicalChannel(startId++, 0, 8, IOType.Input, hsioCfg);
                physicalChannel.SetAcceptableType(acceptableTypes);
                physicalChannels.Add(physicalChannel);
            }
            {//CLK
                LogicalChannelType acceptableTypes = LogicalChannelType.SsiClkSlaver;
                physicalChannel = new AX3PhysicalChannel(startId++, 0, 8, IOType.Output, hsioCfg);
                physicalChannel.SetAcceptableType(acceptableTypes);
                physicalChannels.Add(physicalChannel);
            }
            {//DATA
                LogicalChannelType acceptableTypes = LogicalChannelType.SSI_Data;
                physicalChannel = new AX3PhysicalChannel(startId++, 3, 0, IOType.Input, hsioCfg);
                physicalChannel.SetAcceptableType(acceptableTypes);
                physicalChannels.Add(physicalChannel);
            }
            return startId;
        }

        /// <summary>
        /// Group 0 holds two encoder blocks, at channels 0–2 and 4–6, serving logical counters 0
        /// and 1. Each block has a trigger/Counter_A pin, a disable pin, and a rising pin that also
        /// takes DigitalInput. Channel offsets 3 and 7 are not created.
        /// </summary>
        private static int InitPulseEncoderGroup(IHighSpeedIOConfig hsioCfg, List<IPhysicalChannel> physicalChannels, int startId)
        {
            for (int chanId = 0; chanId < 2; ++chanId)
            {
                PhysicalChannel physicalChannel;
                {
                    LogicalChannelType acceptableTypes = LogicalChannelType.Counter_A | LogicalChannelType.ExternalTrigger;
                    physicalChannel = new AX3PhysicalChannel(startId++, 0, chanId * 4, IOType.Input, hsioCfg);
                    physicalChannel.SetAcceptableType(acceptableTypes);
                    physicalChannels.Add(physicalChannel);
                }
                {
                    LogicalChannelType acceptableTypes = LogicalChannelType.ExternalTriggerDisable;
                    physicalChannel = new AX3PhysicalChannel(startId++, 0, chanId * 4 + 1, IOType.Input, hsioCfg);
                    physicalChannel.SetAcceptableType(acceptableTypes);
                    physicalChannels.Add(physicalChannel);
                }
                {
                    // Allowing DigitalInput here is what lets logical inputs 16 and 17 resolve to
                    // channels 2 and 6 of group 0.
                    LogicalChannelType acceptableTypes = LogicalChannelType.ExternalTriggerRising | LogicalChannelType.DigitalInput;
                    physicalChannel = new AX3PhysicalChannel(startId++, 0, chanId * 4 + 2, IOType.Input, hsioCfg);
                    physicalChannel.SetAcceptableType(acceptableTypes);
                    physicalChannels.Add(physicalChannel);
                }
            }
            return startId;
        }

        /// <summary>
        /// Returns the channel number within the group that GetGroupId reports for the same type
        /// and index. Capture and Compare, and the rising trigger of counters 4 and 7, return -1.
        /// </summary>
        public override int GetPhysicalChannelId(LogicalChannelType type, int logicalChanId)
        {
            if (type == LogicalChannelType.Counter_A)
            {
                // Counters 0 and 1 use group 0 pins 0 and 4. Counters 2–4 use pins 0, 3 and 6 of
                // group 1, and counters 5–7 use pins 8, 11 and 14. Example: counter 6 gives
                // (6−2)*3−1 = 11.
                if (logicalChanId < 2)
                {
                    return logicalChanId * 4;
                }
                else if (logicalChanId < 5)
                {
                    return (logicalChanId - 2) * 3;
                }
                else
                {
                    return (logicalChanId - 2) * 3 - 1;
                }
            }
            else if (type == LogicalChannelType.Capture || type == LogicalChannelType.Compare)
            {
                return -1;
            }
            else if (type == LogicalChannelType.ExternalTrigger)
            {
                if (logicalChanId < 2)
                {
                    return logicalChanId * 4;
                }
                else if (logicalChanId < 5)
                {
                    return (logicalChanId - 2) * 3;
                }
                else
                {
                    return (logicalChanId - 2) * 3 - 1;
                }
            }
            else if (type == LogicalChannelType.ExternalTriggerDisable)
            {
                // The disable pin is always one past the trigger pin: counter 1 gives 5, counter 3
                // gives 4, counter 5 gives 9.
                if (logicalChanId < 2)
                {
                    return logicalChanId * 4 + 1;
                }
                else if (logicalChanId < 5)
                {
                    return (logicalChanId - 2) * 3 + 1;
                }
                else
                {
                    return (logicalChanId - 2) * 3;
                }
            }
            else if (type == LogicalChannelType.ExternalTriggerRising)
            {
                // The rising pin is two past the trigger pin. Counter 4 is tested before the range
                // branch because it would otherwise land there; counter 6 gives (6−2)*3+1 = 13.
                if (logicalChanId < 2)
                {
                    return logicalChanId * 4 + 2;
                }
                else if (logicalChanId == 4)
                {
                    return -1;
                }
                else if (logicalChanId < 5)
                {
                    return (logicalChanId - 2) * 3 + 2;
                }
                else if (logicalChanId == 7)
                {
                    return -1;
                }
                else
                {
                    return (logicalChanId - 2) * 3 + 1;
                }
            }
            else if (type == LogicalChannelType.Counter_Up)
            {
                // Direction types use four pins per counter, as laid out in InitInputGroup; for
                // example, Counter_UpDown of counter 2 gives 2*4+2 = 10.
                return logicalChanId * 4;
            }
            else if (type == LogicalChannelType.Counter_Down)
            {
                return logicalChanId * 4 + 1;
            }
            else if (type == LogicalChannelType.Counter_UpDown)
            {
                return logicalChanId * 4 + 2;
            }
            else if (type == LogicalChannelType.CounterUpAndDown)
            {
                return logicalChanId * 4 + 3;
            }
            else if (type == LogicalChannelType.LineA)
            {
                return logicalChanId * 2;
            }
            else if (type == LogicalChannelType.LineB)
            {
                return logicalChanId * 2 + 1;
            }
            else if (type == LogicalChannelType.DigitalInput)
            {
                // Indices 0–15 map straight onto group 1 inputs. Indices 16 and 17 map to the
                // DigitalInput-capable encoder pins 2 and 6 in group 0.
                if (logicalChanId == 16)
                {
                    return 2;
                }
                else if (logicalChanId == 17)
                {
                    return 6;
                }
                else
                {
                    return logicalChanId;
                }
            }
            else if (type == LogicalChannelType.SSI_Clock || type == LogicalChannelType.SsiClkSlaver)
            {
                return 8;
            }
            else if (type == LogicalChannelType.SSI_Data)
            {
                return 0;
            }
            // A type equal to none of those handled above throws.
            throw new ArgumentException("type");
        }

        /// <summary>
        /// Paired with GetPhysicalChannelId. Trigger types and Counter_A use group 0 for counters 0
        /// and 1 and group 1 otherwise; DigitalInput uses group 0 from index 16 upward; capture,
        /// compare and the direction and line types all use group 1.
        /// </summary>
        public override int GetGroupId(LogicalChannelType type, int logicalChanId)
        {
            if (type == LogicalChannelType.Capture)
            {
                return 1;
            }
            else if (type == LogicalChannelType.ExternalTrigger || type == LogicalChannelType.ExternalTriggerDisable ||
                     type == LogicalChannelType.ExternalTriggerRising || type == LogicalChannelType.Counter_A)
            {
                if (logicalChanId <= 1)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else if (type == LogicalChannelType.DigitalInput)
            {
                if (logicalChanId >= 16)
                {
                    return 0;
                }
                return 1;
            }
            else if (type == LogicalChannelType.Counter_Up || type == LogicalChannelType.Counter_Down || type == LogicalChannelType.Counter_UpDown || type == LogicalChannelType.CounterUpAndDown)
            {
                return 1;
            }
            else if (type == LogicalChannelType.Compare ||
                     type == LogicalChannelType.LineA || type == LogicalChannelType.LineB)
            {
                return 1;
            }
            else if (type == LogicalChannelType.SSI_Clock || type == LogicalChannelType.SsiClkSlaver)
            {
                return 0;
            }
            else if (type == LogicalChannelType.SSI_Data)
            {
                return 3;
            }
            throw new ArgumentException("type");
        }

        /// <summary>
        /// Resolves the class to instantiate for a function identifier. An identifier that fails to
        /// parse, or a type not listed, yields null. Counters get CounterConfigEx so that the
        /// device-specific external-trigger handling applies.
        /// </summary>
        public override Type GetLogicalFunctionClassType(string functionIdentifier)
        {
            LogicalFunctionType type;
            int id;
            bool isVirtualDevice;
            if (TryParseLogicalFunctionIdentifier(functionIdentifier, out type, out id, out isVirtualDevice))
            {
                switch (type)
                {
                    case LogicalFunctionType.Cnt:
                        return typeof(CounterConfigEx);
                    case LogicalFunctionType.Tmr:
                        return typeof(Timer);
                    case LogicalFunctionType.Cap:
                        return typeof(Capture);
                    case LogicalFunctionType.Cmp:
                        return typeof(Compare);
                    case LogicalFunctionType.SSI:
                        return typeof(SsiEncoder);
                    case LogicalFunctionType.Interrupt:
                        return typeof(Interrupt);
                    case LogicalFunctionType.Po:
                        return typeof(PulseOutputAxis);
                }
            }
            return null;
        }

        /// <summary>
        /// Each counter gets trigger and disable channels. It also gets a rising channel unless its
        /// id is 4 or 7, the two counters for which GetPhysicalChannelId has no rising pin.
        /// </summary>
        protected override List<ILogicalChannel> CreateCounterChannels(ILogicalFunction logicalFunction, IList<IPhysicalChannel> physicalChannels)
        {
            List<ILogicalChannel> channels = new List<ILogicalChannel>();

            LogicalChannel firstChannel = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.ExternalTrigger);
            channels.Add(firstChannel);

            LogicalChannel secondChannel = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.ExternalTriggerDisable);
            channels.Add(secondChannel);

            if (secondChannel.ChannelId != 4 && secondChannel.ChannelId != 7)
            {
                LogicalChannel thirdChannel = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.ExternalTriggerRising);
                channels.Add(thirdChannel);
            }

            return channels;
        }
    }
}
