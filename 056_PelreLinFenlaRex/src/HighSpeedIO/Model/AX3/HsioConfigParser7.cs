/*
 * Describes another controller's built-in high-speed I/O as twelve input and four output pins, and
 * maps logical counter, timer, capture, compare and pulse-output channels onto them.
 * GetPhysicalChannels tags each pin with the logical types it accepts. GetPhysicalChannelId and
 * GetGroupId give the reverse mapping by fixed arithmetic: counter n uses input pins 3n to 3n+2,
 * and pulse-output axis n uses output pins 2n and 2n+1. Every counter function gets the same three
 * logical channels, and every supported type lies in group 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using PelreLin.FenlaRex.HighSpeedIO.View.AX3;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    /// <summary>
    /// HSIO configuration parser for AX-5 control.
    /// HSIO 設定 Parser (解析器)，用於控制器 AX-5
    /// </summary>
    internal class HsioConfigParser7 : HsioConfigParserBase
    {
        #region Types

        /// <summary>
        /// Sizes of the two pin loops in GetPhysicalChannels, which hand out channel Ids 0 to 11 to
        /// inputs and 12 to 15 to outputs.
        /// </summary>
        protected const int INPUT_PIN_CNT = 12;
        protected const int OUTPUT_PIN_CNT = 4;
        
        #endregion

        #region Constructor

        public HsioConfigParser7(
            IDeviceObject hsioDevObj, IConnectorContext connectorContext, IHighSpeedIOConfig2 config)
            : base(hsioDevObj, connectorContext, config)
        { }

        #endregion

        #region protected methods

        /// <summary>
        /// Get IDs of Logical Functions.
        /// 取得邏輯功能物件 Identifier
        /// </summary>
        /// <returns></returns>
        public override IList<string> GetLogicalFunctionIdentifier()
        {
            // Four counters, four timers, four captures, four compares, two pulse-output axes and
            // twelve interrupts; each prefix has a matching case in GetLogicalFunctionClassType.
            return (new string[]
            {
                "Cnt0_FunctionEnable",
                "Cnt1_FunctionEnable",
                "Cnt2_FunctionEnable",
                "Cnt3_FunctionEnable",
                "Tmr0_FunctionEnable",
                "Tmr1_FunctionEnable",
                "Tmr2_FunctionEnable",
                "Tmr3_FunctionEnable",
                "Cap0_FunctionEnable",
                "Cap1_FunctionEnable",
                "Cap2_FunctionEnable",
                "Cap3_FunctionEnable",
                "Cmp0_FunctionEnable",
                "Cmp1_FunctionEnable",
                "Cmp2_FunctionEnable",
                "Cmp3_FunctionEnable",
                "Po0_FunctionEnable",
                "Po1_FunctionEnable",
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
                "Interrupt11_FunctionEnable"
            }).ToList();
        }
        
        /// <summary>
        /// Get physical channels.
        /// 使用控制器設定檔內容產生實體物件群集
        /// </summary>
        /// <param name="hsioCfg"></param>
        /// <returns></returns>
        public override IList<IPhysicalChannel> GetPhysicalChannels(IHighSpeedIOConfig hsioCfg)
        {
            List<IPhysicalChannel> physicalChannels = new List<IPhysicalChannel>();
            LogicalChannelType logicalType;
            PhysicalChannel physicalChan = null;

            // 初始化ChannelId
            int chanId = 0;

            // HSIO 支援 12 個 Digital In。
            for (int chanIdx = 0; chanIdx < INPUT_PIN_CNT; chanIdx++)
            {
                // Channel Type
                logicalType = LogicalChannelType.Capture;

                // Every input pin accepts Capture and plain digital input, and the switch below
                // adds one counter role on top.
                logicalType |= LogicalChannelType.DigitalInput;

                // Pins come in triplets per counter: pin 3n takes the counter ID role and the
                // timer, 3n+1 the capture, and 3n+2 the compare. Pin 7 is 3*2+1, so it is the
                // COUNTER_CAP0 pin of counter 2, matching GetPhysicalChannelId.
                switch (chanIdx)
                {
                    case 0:
                    case 3:
                    case 6:
                    case 9:
                        logicalType |= LogicalChannelType.COUNTER_ID;
                        logicalType |= LogicalChannelType.Timer;
                        break;

                    case 1:
                    case 4:
                    case 7:
                    case 10:
                        logicalType |= LogicalChannelType.COUNTER_CAP0;
                        break;

                    case 2:
                    case 5:
                    case 8:
                    case 11:
                        logicalType |= LogicalChannelType.COUNTER_CMP0;
                        break;
                }

                // Only pins 0 to 7 double as pulse-output limit inputs, four per axis in the order
                // LSP, LSN, Z, DOG, which covers the two axes in GetPoInputLimitSettingIdentifier.
                // Pins 8 to 11 get no PO-axis type.
                if (chanIdx < 8)
                {
                    switch (chanIdx % 4)
                    {
                        case 0:
                            logicalType |= LogicalChannelType.PO_Axis_LSP;
                            break;

                        case 1:
                            logicalType |= LogicalChannelType.PO_Axis_LSN;
                            break;

                        case 2:
                            logicalType |= LogicalChannelType.PO_Axis_Z;
                            break;

                        case 3:
                            logicalType |= LogicalChannelType.PO_Axis_DOG;
                            break;
                    }
                }


                // The running chanId keeps counting across both loops, while the third argument
                // restarts at 0 for the outputs.
                physicalChan = new AX5PhysicalChannel(
                    chanId++, 1, chanIdx, IOType.Input, hsioCfg);

                // 設定支援的邏輯腳位
                physicalChan.SetAcceptableType(logicalType);
                physicalChannels.Add(physicalChan);
            }

            // 脈衝輸出依照軸個數不同而有異動，例如 AX-5 有 2 軸
            for (int chanIdx = 0; chanIdx < OUTPUT_PIN_CNT; chanIdx++)
            {
                // Every output accepts Compare; even indexes take the first axis signal and odd
                // ones the second, so axis 1 uses outputs 2 and 3.
                logicalType = LogicalChannelType.Compare;

                switch (chanIdx % 2)
                {
                    case 0:
                        logicalType |= LogicalChannelType.AXIS1_PULSE_OUTPUT;
                        break;

                    case 1:
                        logicalType |= LogicalChannelType.AXIS2_PULSE_OUTPUT;
                        break;
                }

                physicalChan = new AX5PhysicalChannel(
                    chanId++, 1, chanIdx, IOType.Output, hsioCfg);

                // 設定支援的邏輯腳位
                physicalChan.SetAcceptableType(logicalType);
                physicalChannels.Add(physicalChan);
            }

            // The key packs ChannelType, GroupId and ChannelId as type*100 + group*10 + id. With
            // GroupId 1 and ChannelId 7, a channel whose type value is t sorts on 100t + 17.
            return physicalChannels
                ?.OrderBy((IPhysicalChannel phyChan) => (int)phyChan.ChannelType * 100 + phyChan.GroupId * 10 + phyChan.ChannelId)   // 須依照 ChannelType、GroupId、ChannelId 排序
                .ToList();
        }
        /// <summary>
        /// Get physical channel ID for specific logical type.
        /// 取得特定 Logical Type 的 Physical Channel ID
        /// </summary>
        /// <param name="type"></param>
        /// <param name="logicalChanId"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException"></exception>
        public override int GetPhysicalChannelId(LogicalChannelType type, int logicalChanId)
        {
            // Only exact single type values match, so a combined flag value or an unlisted type
            // throws ArgumentException. Counter 2 gives pins 6, 7 and 8, a timer shares its
            // counter's ID pin, and DigitalInput uses the logical ID as the pin index.
            switch (type)
            {
                case LogicalChannelType.COUNTER_ID:
                case LogicalChannelType.Timer:
                    return logicalChanId * 3;

                case LogicalChannelType.Capture:
                case LogicalChannelType.Compare:
                    return (-1);

                case LogicalChannelType.COUNTER_CAP0:
                    return logicalChanId * 3 + 1;

                case LogicalChannelType.COUNTER_CMP0:
                    return logicalChanId * 3 + 2;

                case LogicalChannelType.PO_Axis_LSP:
                case LogicalChannelType.PO_Axis_LSN:
                case LogicalChannelType.PO_Axis_Z:
                case LogicalChannelType.PO_Axis_DOG:
                    return GetPhysicalChannelId4PoAxis(type, logicalChanId);

                case LogicalChannelType.AXIS1_PULSE_OUTPUT:
                    return logicalChanId * 2;       // 0*2=0, 1*2=2

                case LogicalChannelType.AXIS2_PULSE_OUTPUT:
                    return logicalChanId * 2 + 1;   // 0*2+1=1, 1*2+1=3

                case LogicalChannelType.DigitalInput:
                    return logicalChanId;

                default:
                    throw new ArgumentException($"{nameof(type)}");
            }
        }

        /// <summary>
        /// Get ID of the group that a logical channel belongs to.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="logicalChanId"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException"></exception>
        public override int GetGroupId(LogicalChannelType type, int logicalChanId)
        {
            // All supported types sit in group 1; anything else throws ArgumentException.
            switch (type)
            {
                case LogicalChannelType.DigitalInput:
                case LogicalChannelType.COUNTER_ID:
                case LogicalChannelType.COUNTER_CAP0:
                case LogicalChannelType.COUNTER_CMP0:
                case LogicalChannelType.Timer:
                case LogicalChannelType.Capture:
                    return 1;

                case LogicalChannelType.Compare:
                    return 1;

                case LogicalChannelType.PO_Axis_LSP:
                case LogicalChannelType.PO_Axis_LSN:
                case LogicalChannelType.PO_Axis_Z:
                case LogicalChannelType.PO_Axis_DOG:
                case LogicalChannelType.AXIS1_PULSE_OUTPUT:
                case LogicalChannelType.AXIS2_PULSE_OUTPUT:
                    return 1;

                default:
                    throw new ArgumentException($"{nameof(type)}");
            }
        }

        /// <summary>
        /// Get class type of logical function.
        /// 取得邏輯功能物件類別
        /// </summary>
        /// <param name="functionIdentifier"></param>
        /// <returns></returns>
        public override Type GetLogicalFunctionClassType(string functionIdentifier)
        {
            // Unparseable identifiers and parsed types without a case both give null.
            if (TryParseLogicalFunctionIdentifier(functionIdentifier, out LogicalFunctionType functionType,
                out int functionId, out bool hasStatusInfo))
            {
                switch (functionType)
                {
                    case LogicalFunctionType.Cnt:
                        return typeof(CounterConfig6);

                    case LogicalFunctionType.Tmr:
                        return typeof(Timer);

                    case LogicalFunctionType.Cmp:
                        return typeof(Compare3);

                    case LogicalFunctionType.Cap:
                        return typeof(Capture);

                    case LogicalFunctionType.Po:
                        return typeof(PulseOutputAxis2);

                    case LogicalFunctionType.Interrupt:
                        return typeof(Interrupt);

                    default:
                        return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Create logical channel of counter logical function.
        /// </summary>
        /// <param name="logicalFunction"></param>
        /// <param name="physicalChannels"></param>
        /// <returns></returns>
        protected override List<ILogicalChannel> CreateCounterChannels(
            ILogicalFunction logicalFunction, IList<IPhysicalChannel> physicalChannels)
        {
            // Every counter function gets the same three channels, ID, CAP0 and CMP0, built from
            // its ChannelId alone; GetPhysicalChannelId places them on that counter's pin triplet.
            List<ILogicalChannel> logicalChannels = new List<ILogicalChannel>();
            LogicalChannel logicalChannel = null;

            // ID
            logicalChannel = new LogicalChannel(
                this, logicalFunction.ChannelId, LogicalChannelType.COUNTER_ID);
            logicalChannels.Add(logicalChannel);

            // CAP
            logicalChannel = new LogicalChannel(
                this, logicalFunction.ChannelId, LogicalChannelType.COUNTER_CAP0);
            logicalChannels.Add(logicalChannel);

            // CMP
            logicalChannel = new LogicalChannel(
                this, logicalFunction.ChannelId, LogicalChannelType.COUNTER_CMP0);
            logicalChannels.Add(logicalChannel);

            return logicalChannels;
        }

        public override Type GetEditorPageClassType(string pageIdentifier)
        {
            if (string.IsNullOrEmpty(pageIdentifier))
            {
                return null;
            }

            // The switch compares strings exactly and case-sensitively; unknown identifiers give
            // null.
            switch (pageIdentifier)
            {
                case "BuiltInIOGeneralEditor":
                    return typeof(Ax5HsioGeneralView);
                case "DIO_Editor":
                    return typeof(Ax5DIOConfigView);
                case "CounterEditor":
                    return typeof(CounterView);
                case "PoAxisEditor":
                    return typeof(PoAxisView);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Four limit identifiers per axis for axes 0 and 1, in the order positive, negative, Z
        /// phase, home switch. This parallels the LSP, LSN, Z and DOG cycle on input pins 0 to 7.
        /// </summary>
        public override IList<string> GetPoInputLimitSettingIdentifier()
        {
            return new List<string>
            {
                "Po_0_Positive",
                "Po_0_Negative",
                "Po_0_ZPhase",
                "Po_0_HomeSwitch",
                "Po_1_Positive",
                "Po_1_Negative",
                "Po_1_ZPhase",
                "Po_1_HomeSwitch",
            };
        }
        #endregion
    }
}
