/*
 * Describes one controller's built-in high-speed I/O as physical pins, and maps logical counter,
 * capture, compare and pulse-output channels onto those pins. GetPhysicalChannels builds three
 * encoder-group pins, then sixteen input pins, then eight output pins, and tags each pin with the
 * logical types it accepts. GetPhysicalChannelId and GetGroupId answer the reverse question: which
 * pin and which group a given logical channel uses. The counter input layout depends on the
 * counter mode read from the configuration, which must implement IHighSpeedIOConfig3;
 * CounterChannelTypeMap, the per-mode ID helpers and the per-mode channel builders all follow the
 * same pin order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using PelreLin.FenlaRex.HighSpeedIO.Model;
using PelreLin.FenlaRex.HighSpeedIO.View.AX3;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    /// <summary>
    /// HSIO configuration parser for AX-2/3 control.
    /// HSIO 設定 Parser (解析器)，用於控制器 AX-2/3
    /// </summary>
    internal class HsioConfigParser6 : HsioConfigParserBase
    {
        #region types

        /// <summary>
        /// Connector ID that GetCaptureNode and GetCompareNode pass to
        /// Utilities.GetChildNodeByObjectId when looking up a child node; both kinds use 0.
        /// </summary>
        protected const int COMPARE_ID_CONNECTOR_ID = 0;
        protected const int CAPTURE_ID_CONNECTOR_ID = 0;
        
        /// <summary>
        /// Parameter ID passed alongside the connector ID in those same child-node lookups; both
        /// kinds use 1.
        /// </summary>
        protected const long COMPARE_ID_PARAM_ID = 1;
        protected const long CAPTURE_ID_PARAM_ID = 1;

        protected const int INPUT_PIN_CNT = 16;
        protected const int OUTPUT_PIN_CNT = 8;

        protected const int CAPTURE_CNT = 4;

        /// <summary>
        /// Input pins 0 to 3 take a counter role from CounterChannelTypeMap and also accept
        /// Capture. Each map row holds exactly this many entries, so the row lookup in
        /// InitInputGroup stays in range.
        /// </summary>
        protected const int COUNTER_PIN_NUM = 4;

        protected const int PO_AXIS_OPT_PIN_CNT = 4;

        #endregion

        #region constructors

        /// <summary>
        /// Constructor.
        /// 建構式.
        /// </summary>
        /// <param name="hsioDevObj"></param>
        /// <param name="connectorContext"></param>
        /// <param name="config"></param>
        public HsioConfigParser6(IDeviceObject hsioDevObj, IConnectorContext connectorContext, IHighSpeedIOConfig2 config)
            : base(hsioDevObj, connectorContext, config)
        { }



        #endregion

        #region public methods

        /// <summary>
        /// Get IDs of Logical Functions.
        /// 取得邏輯功能物件 Identifier
        /// </summary>
        /// <returns></returns>
        public override IList<string> GetLogicalFunctionIdentifier()
        {
            // Fixed list of five counters, four captures, one compare and four pulse-output axes.
            // The Cnt, Cap, Cmp and Po prefixes have matching cases in
            // GetLogicalFunctionClassType.
            return (new string[]
            {
                "Cnt0_FunctionEnable",
                "Cnt1_FunctionEnable",
                "Cnt2_FunctionEnable",
                "Cnt3_FunctionEnable",
                "Cnt4_FunctionEnable",
                "Cap0_FunctionEnable",
                "Cap1_FunctionEnable",
                "Cap2_FunctionEnable",
                "Cap3_FunctionEnable",
                "Cmp0_FunctionEnable",
                "Po0_FunctionEnable",
                "Po1_FunctionEnable",
                "Po2_FunctionEnable",
                "Po3_FunctionEnable",
            }).ToList();
        }

        /// <summary>
        /// Four limit-input identifiers per pulse-output axis, for axes 0 to 3, in the order
        /// positive, negative, Z phase, home switch. This parallels the LSP, LSN, Z and DOG cycle
        /// that InitInputGroup assigns by pin index modulo 4.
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
                "Po_2_Positive",
                "Po_2_Negative",
                "Po_2_ZPhase",
                "Po_2_HomeSwitch",
                "Po_3_Positive",
                "Po_3_Negative",
                "Po_3_ZPhase",
                "Po_3_HomeSwitch",
            };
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
            int startChanId = 0;

            // Each Init method takes the next free channel Id and returns the one after its last
            // pin. That gives the encoder group Ids 0 to 2, the inputs 3 to 18 and the outputs 19
            // to 26, so the order of these three calls fixes the numbering.
            startChanId = InitEncoderGroup(hsioCfg, physicalChannels, startChanId);
            startChanId = InitInputGroup(hsioCfg, physicalChannels, startChanId);
            InitOutputGroup(hsioCfg, physicalChannels, startChanId);

            // Ids were handed out in ascending order, so sorting by Id keeps the encoder, input,
            // output sequence.
            return physicalChannels
                ?.OrderBy((IPhysicalChannel phyChan) => phyChan.Id)  
                .ToList();
        }

        /// <summary>
        /// Adds eight output pins numbered from startChanId and returns the next free Id. Every pin
        /// accepts Compare, and pins 2n and 2n+1 form the pair that GetPhysicalChannelId returns
        /// for pulse-output axis n.
        /// </summary>
        private static int InitOutputGroup(IHighSpeedIOConfig hsioCfg, ICollection<IPhysicalChannel> physicalChannels, int startChanId)
        {
            #region 脈衝輸出軸
            LogicalChannelType logicalType;
            var opt_num = 8;
            for (int chanIdx = 0; chanIdx < opt_num; chanIdx++)
            {
                // Channel Type
                logicalType = LogicalChannelType.Compare;
                // Pin parity picks the axis signal. Pin 5 gives 5 % 2 = 1, so it accepts
                // AXIS2_PULSE_OUTPUT, and GetPhysicalChannelId returns it for logical channel 2
                // (2*2+1 = 5).
                switch (chanIdx % 2)
                {
                    case 0:
                        logicalType |= LogicalChannelType.AXIS1_PULSE_OUTPUT;
                        break;

                    case 1:
                        logicalType |= LogicalChannelType.AXIS2_PULSE_OUTPUT;
                        break;
                }

                // The second argument is 1 for these pins and 0 for the encoder pins, the same
                // split GetGroupId makes between counter channel 0 and everything else.
                var physicalChan = new AXPhysicalChannel(startChanId++, 1, chanIdx, IOType.Output, hsioCfg);

                // 設定支援的邏輯腳位
                physicalChan.SetAcceptableType(logicalType);
                physicalChannels.Add(physicalChan);
            }
            #endregion
            return startChanId;
        }

        /// <summary>
        /// Adds sixteen input pins and returns the next free Id. The configuration must implement
        /// IHighSpeedIOConfig3, otherwise InvalidCastException is thrown before any pin is added.
        /// </summary>
        private static int InitInputGroup(IHighSpeedIOConfig hsioCfg, ICollection<IPhysicalChannel> physicalChannels, int startChanId)
        {
            #region 計數器、捕獲、比較器
            IHighSpeedIOConfig3 ver3Cfg = hsioCfg as IHighSpeedIOConfig3;
            if (ver3Cfg == null)
            {
                throw new System.InvalidCastException("Failed to cast IHighSpeedIOConfig object to IHighSpeedIOConfig3");
            }

            // The raw mode integer indexes a row of CounterChannelTypeMap directly, so the row
            // order there must follow this numbering; a value outside 0 to 4 throws
            // IndexOutOfRangeException.
            int modeType = ver3Cfg.GetCounterMode();

            LogicalChannelType logicalType;
            for (int chanIdx = 0; chanIdx < 16; chanIdx++)
            {
                // Channel Type
                logicalType = chanIdx < COUNTER_PIN_NUM ? CounterChannelTypeMap[modeType][chanIdx] : LogicalChannelType.None;

                // 輸入腳不是只是計數器輸入才有作用，比較器、捕獲也會作用
                if (chanIdx < COUNTER_PIN_NUM)
                {
                    // Capture is added after the map lookup, so pins 0 to 3 accept it even where
                    // their row entry is None.
                    logicalType |= LogicalChannelType.Capture;
                }

                // Every pin also serves as a limit input of a pulse-output axis, four pins per
                // axis. Pin 6 gives 6 % 4 = 2, so it accepts PO_Axis_Z, and pins 4 to 7 cover LSP,
                // LSN, Z and DOG for the second block of four.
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

                var physicalChan = new AXPhysicalChannel(startChanId++, 1, chanIdx, IOType.Input, ver3Cfg);

                // 設定支援的邏輯腳位
                physicalChan.SetAcceptableType(logicalType);
                physicalChannels.Add(physicalChan);
            }
            #endregion

            return startChanId;
        }

        /// <summary>
        /// Adds three group-0 input pins with the fixed indexes 10, 11 and 12, each accepting
        /// exactly one type: COUNTER_ID, COUNTER_CAP0 and COUNTER_CMP0.
        /// GetPhysicalChannelId4Counter returns these same indexes for counter channel 0, so the
        /// two must change together.
        /// </summary>
        private static int InitEncoderGroup(IHighSpeedIOConfig hsioCfg, ICollection<IPhysicalChannel> physicalChannels,
            int startChanId)
        {
            #region Encoder
            // Channel ID = 10
            LogicalChannelType logicalType = LogicalChannelType.COUNTER_ID;
            var physicalChan = new AXPhysicalChannel(startChanId++, 0, 10, IOType.Input, hsioCfg);

            // 設定支援的邏輯腳位
            physicalChan.SetAcceptableType(logicalType);
            physicalChannels.Add(physicalChan);

            // Channel ID = 11
            logicalType = LogicalChannelType.COUNTER_CAP0;
            physicalChan = new AXPhysicalChannel(startChanId++, 0, 11, IOType.Input, hsioCfg);

            // 設定支援的邏輯腳位
            physicalChan.SetAcceptableType(logicalType);
            physicalChannels.Add(physicalChan);

            // Channel ID = 12
            logicalType = LogicalChannelType.COUNTER_CMP0;
            physicalChan = new AXPhysicalChannel(startChanId++, 0, 12, IOType.Input, hsioCfg);

            // 設定支援的邏輯腳位
            physicalChan.SetAcceptableType(logicalType);
            physicalChannels.Add(physicalChan);
            #endregion
            return startChanId;
        }

        /// <summary>
        /// Get physical channel ID for specific logical type.
        /// 取得特定 Logical Type 的 Physical Channel ID
        /// </summary>
        /// <param name="type"></param>
        /// <param name="logicalChanId"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public override int GetPhysicalChannelId(LogicalChannelType type, int logicalChanId)
        {
            // The tests run in this order, so a type recognised as a PO-axis input is resolved by
            // GetPhysicalChannelId4PoAxis before the capture, compare and counter checks. Capture
            // and compare report -1 instead of a pin index.
            if (LogicalChannelHelper.IsPoAxisInput(type))
            {
                return this.GetPhysicalChannelId4PoAxis(type, logicalChanId);
            }

            else if (LogicalChannelHelper.IsCapture(type) || LogicalChannelHelper.IsCompare(type))
            {
                return -1;
            }

            else if (LogicalChannelHelper.IsCounter(type))
            {
                return GetPhysicalChannelId4Counter(type, logicalChanId);
            }

            else
            {
                // Pulse outputs use the pin pairs built by InitOutputGroup, where axis n takes
                // pins 2n and 2n+1; any other type throws ArgumentOutOfRangeException.
                switch (type)
                {
                    case LogicalChannelType.AXIS1_PULSE_OUTPUT:
                        return logicalChanId * 2;       // 0*2=0, 1*2=2

                    case LogicalChannelType.AXIS2_PULSE_OUTPUT:
                        return logicalChanId * 2 + 1;   // 0*2+1=1, 1*2+1=3

                    default:
                        throw new ArgumentOutOfRangeException($"{nameof(type)}");
                }
            }
        }

        /// <summary>
        /// Reads the counter mode from the shared _config field rather than from an argument, and
        /// throws InvalidCastException if that object does not implement IHighSpeedIOConfig3.
        /// </summary>
        protected CounterModeType2 GetCounterMode()
        {
            IHighSpeedIOConfig3 ver3Cfg = _config as IHighSpeedIOConfig3;
            if (ver3Cfg == null)
            {
                throw new System.InvalidCastException("Failed to cast IHighSpeedIOConfig object to IHighSpeedIOConfig3");
            }

            return (CounterModeType2)ver3Cfg.GetCounterMode();
        }

        protected int GetPhysicalChannelId4Counter(LogicalChannelType logicalType, int logicalChannelId)
        {
            // Logical counter channel 0 is the group-0 counter and maps to the fixed pins 10, 11
            // and 12 built by InitEncoderGroup. Any other type on channel 0 returns -1 without
            // reading the mode.
            if (logicalChannelId == 0)
            {
                switch (logicalType)
                {
                    // ID
                    case LogicalChannelType.COUNTER_ID:
                        return 10;

                    // CAP0
                    case LogicalChannelType.COUNTER_CAP0:
                        return 11;

                    // CMP0
                    case LogicalChannelType.COUNTER_CMP0:
                        return 12;

                    default:
                        return (-1);
                }
            }

            // Channels 1 and up depend on the counter mode; a mode that none of the branches below
            // matches yields -1.
            CounterModeType2 mode = GetCounterMode();

            // 獨立型加減數
            if (mode == CounterModeType2.MODE_UDRE2)
            {
                return GetPhysicalChanId4SeparatedUpDownCounter(logicalType, logicalChannelId);
            }

            // 脈衝型
            else if (mode == CounterModeType2.MODE_PAB)
            {
                return GetPhyscialChannelId4ModePAB(logicalType, logicalChannelId);
            }

            // UD, UDR, UDRE3
            else if (IsCombinedUpDownMode(mode))
            {
                return GetPhysicalChanId4CombinedUpDownCounter(mode, logicalType, logicalChannelId);
            }

            return -1;
        }

        /// <summary>
        /// 取得 UD, UDR, UDRE3 模式下加減數的 Physical ChanId.
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="logicalType"></param>
        /// <param name="counterId"></param>
        /// <returns></returns>
        private static int GetPhysicalChanId4CombinedUpDownCounter(CounterModeType2 mode, LogicalChannelType logicalType, int counterId)
        {
            // Counter IDs start at 1, and anything lower returns -1. For counter 1 the pins are
            // UpDown 0, Reset 1 and Enable 2, the same order as the UD, UDR and UDRE3 rows of
            // CounterChannelTypeMap.
            if (counterId < 1)
            {
                return -1;
            }

            switch (logicalType)
            {
                case LogicalChannelType.Counter_UpDown:
                    return counterId - 1;

                // Reset exists only in UDR and UDRE3; in UD this case breaks out and the method
                // returns -1, as Enable does outside UDRE3.
                case LogicalChannelType.Counter_Reset:
                    if (mode == CounterModeType2.MODE_UDR)
                    {
                        // id = 1  -> 1
                        // id = 2  -> 2
                        return counterId;
                    }

                    else if (mode == CounterModeType2.MODE_UDRE3)
                    {
                        // id = 1  -> 1
                        // id = 2  -> 2
                        return counterId;
                    }

                    break;

                // UDRE3 模式專用
                case LogicalChannelType.Counter_Enable:
                    if (mode == CounterModeType2.MODE_UDRE3)
                    {
                        return counterId + 1;
                    }

                    break;
            }

            return -1;
        }

        /// <summary>
        /// 取得獨立型 Up and Down 模式下加減數的 Physical ChanId.
        /// </summary>
        /// <param name="logicalType"></param>
        /// <param name="logicalChannelId"></param>
        /// <returns></returns>
        private static int GetPhysicalChanId4SeparatedUpDownCounter(LogicalChannelType logicalType, int logicalChannelId)
        {
            // Offsets are added to the logical channel ID. For channel 1, Up gives 1 - 1 = 0, Down
            // 1, Reset 2 and Enable 3, matching the UDRE2 row of CounterChannelTypeMap.
            Dictionary<LogicalChannelType, int> map = new Dictionary<LogicalChannelType, int>()
            {
                { LogicalChannelType.Counter_Up, -1 },
                { LogicalChannelType.Counter_Down, 0 },
                { LogicalChannelType.Counter_Reset, 1 },
                { LogicalChannelType.Counter_Enable, 2 },
            };

            // The switch admits only the four keys in the map, so the indexer cannot throw
            // KeyNotFoundException; any other type returns -1.
            switch (logicalType)
            {
                case LogicalChannelType.Counter_Up:
                case LogicalChannelType.Counter_Down:
                case LogicalChannelType.Counter_Reset:
                case LogicalChannelType.Counter_Enable:
                    return logicalChannelId + map[logicalType];
            }

            return -1;
        }

        protected int GetPhyscialChannelId4ModePAB(LogicalChannelType logicalType, int logicalChannelId)
        {
            // Same offset scheme as the separated up/down case, with A and B in place of Up and
            // Down: channel 1 gives A 0, B 1, Reset 2 and Enable 3, matching the PAB row.
            Dictionary<LogicalChannelType, int> map = new Dictionary<LogicalChannelType, int>()
            {
                { LogicalChannelType.Counter_A, -1 },
                { LogicalChannelType.Counter_B, 0 },
                { LogicalChannelType.Counter_Reset, 1 },
                { LogicalChannelType.Counter_Enable, 2 },
            };

            switch (logicalType)
            {
                // PA
                case LogicalChannelType.Counter_A:
                case LogicalChannelType.Counter_B:
                case LogicalChannelType.Counter_Reset:
                case LogicalChannelType.Counter_Enable:
                    return logicalChannelId + map[logicalType];
            }

            return -1;
        }

        /// <summary>
        /// 判斷是否為計數器模式為 UD or UDR or UDRE3 模式
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        private bool IsCombinedUpDownMode(CounterModeType2 mode)
        {
            // Routes UD, UDR and UDRE3 to the shared combined helper, while UDRE2 and PAB have
            // their own helpers.
            return mode == CounterModeType2.MODE_UD || mode == CounterModeType2.MODE_UDR || mode == CounterModeType2.MODE_UDRE3;
        }

        /// <summary>
        /// Get ID of the group that a logical channel belongs to.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="logicalChanId"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public override int GetGroupId(LogicalChannelType type, int logicalChanId)
        {
            // Everything except counter channel 0 sits in group 1, and counter channel 0 belongs
            // to the group-0 pins InitEncoderGroup builds. Unrecognised types throw
            // ArgumentOutOfRangeException.
            if (LogicalChannelHelper.IsCapture(type) || LogicalChannelHelper.IsCompare(type))
            {
                return 1;
            }

            if (LogicalChannelHelper.IsPoAxisInput(type))
            {
                return 1;
            }

            if (LogicalChannelHelper.IsPoAxisOutput(type))
            {
                return 1;
            }

            if (LogicalChannelHelper.IsCounter(type))
            {
                return logicalChanId == 0 ? 0 : 1;
            }

            throw new ArgumentOutOfRangeException($"{nameof(type)}");
        }

        /// <summary>
        /// Get class type of logical function.
        /// 取得邏輯功能物件類別
        /// </summary>
        /// <param name="functionIdentifier"></param>
        /// <returns></returns>
        public override Type GetLogicalFunctionClassType(string functionIdentifier)
        {
            // An identifier that cannot be parsed gives null, as does a parsed function type with
            // no case below.
            if (!TryParseLogicalFunctionIdentifier(functionIdentifier, out LogicalFunctionType functionType,
                out int functionId, out bool hasStatusInfo))
            {
                return null;
            }

            switch (functionType)
            {
                case LogicalFunctionType.Cap:
                    return typeof(Capture2);

                case LogicalFunctionType.Cmp:
                    return typeof(Compare2);

                case LogicalFunctionType.Cnt:
                    return typeof(CounterConfig5);

                case LogicalFunctionType.Po:
                    return typeof(PulseOutputAxis2);

                case LogicalFunctionType.SSI:
                    return typeof(SsiEncoder);

                default:
                    return null;
            }
        }

        public override bool GetLogicalChannelNameFormat(LogicalChannelType type, int logicalChanId, out string format)
        {
            // For counter types other than channel 0 in PAB mode, the answer comes only from
            // TryGetChannelNameFormat4PAB, which names A and B as PA and PB. Other types in that
            // branch return false with a null format.
            if (LogicalChannelHelper.IsEncoderCounter(type) && logicalChanId != 0)
            {
                if (GetCounterMode() == CounterModeType2.MODE_PAB)
                {
                    return TryGetChannelNameFormat4PAB(type, out format);
                }
            }

            // Each format has a {0} slot for the channel number; types missing from this map fall
            // through to the base implementation.
            Dictionary<LogicalChannelType, string> map = new Dictionary<LogicalChannelType, string>()
            {
                { LogicalChannelType.Counter_UpDown, "Cnt CH{0} UpDown"},
                { LogicalChannelType.Counter_Down, "Cnt CH{0} Down" },
                { LogicalChannelType.Counter_Up, "Cnt CH{0} Up" },
                { LogicalChannelType.Counter_Reset, "Cnt CH{0} Reset" },
                { LogicalChannelType.Counter_A, "Cnt CH{0} A Phase" },
                { LogicalChannelType.Counter_B, "Cnt CH{0} B Phase" },
                { LogicalChannelType.Counter_Enable, "Cnt CH{0} Enable" },
                { LogicalChannelType.Counter_Z, "Cnt CH{0} Z Phase" }
            };

            format = null;
            bool success = false;

            if (map.ContainsKey(type))
            {
                format = map[type];
                success = true;
            }

            // The || short-circuits, so the base is called only on a map miss, and it then sets
            // format itself.
            return success || base.GetLogicalChannelNameFormat(type, logicalChanId, out format);
        }

        private bool TryGetChannelNameFormat4PAB(LogicalChannelType type, out string format)
        {
            switch (type)
            {
                case LogicalChannelType.Counter_A:
                    format = "Cnt CH{0} PA";
                    return true;

                case LogicalChannelType.Counter_B:
                    format = "Cnt CH{0} PB";
                    return true;

                default:
                    format = null;
                    return false;
            }
        }

        public override Type GetEditorPageClassType(string pageIdentifier)
        {
            // Null or empty identifiers, and any identifier without an exact case-sensitive match
            // below, return null.
            if (string.IsNullOrEmpty(pageIdentifier))
            {
                return null;
            }

            if (pageIdentifier.Equals("BuiltInIOGeneralEditor", StringComparison.InvariantCulture))
            {
                return typeof(Ax2HsioGeneralView);
            }

            else if (pageIdentifier.Equals("DIO_Editor", StringComparison.InvariantCulture))
            {
                return typeof(Ax2DIOConfigView);
            }

            else if (pageIdentifier.Equals("CounterEditor", StringComparison.InvariantCulture))
            {
                return typeof(CounterView);
            }
            
            else if (pageIdentifier.Equals("PoAxisEditor", StringComparison.InvariantCulture))
            {
                return typeof(PoAxisView);
            }

            return null;
        }

        protected override IPSNode GetCaptureNode(System.Guid objGuid, int position)
        {
            // Capture and compare nodes hang under one shared node for the object; if
            // GetCapCmpNode finds none, null is returned without searching.
            IPSNode capCmpNode = GetCapCmpNode(objGuid);
            if (capCmpNode == null)
            {
                return null;
            }
            // The child is picked by kind name and position, together with the connector and
            // parameter IDs declared at the top of the class.
            return Utilities.GetChildNodeByObjectId(
                capCmpNode, "HSIO_CAPTURE", position
                , CAPTURE_ID_CONNECTOR_ID, CAPTURE_ID_PARAM_ID);
        }

        protected override IPSNode GetCompareNode(System.Guid objGuid, int position)
        {
            IPSNode capCmpNode = GetCapCmpNode(objGuid);
            if (capCmpNode == null)
            {
                return null;
            }
            return Utilities.GetChildNodeByObjectId(
                capCmpNode, "HSIO_COMPARE", position
                , COMPARE_ID_CONNECTOR_ID, COMPARE_ID_PARAM_ID);
        }
        #endregion

        #region Protected methods
        protected override List<ILogicalChannel> CreateCounterChannels(ILogicalFunction logicalFunction, IList<IPhysicalChannel> physicalChannels)
        {
            // Function channel 0 keeps the base behaviour, matching the fixed group-0 pins; the
            // other counters get channels that depend on the counter mode.
            if (logicalFunction.ChannelId == 0)
            {
                return base.CreateCounterChannels(logicalFunction, physicalChannels);
            }

            return CreatePhysicalChannelsPerMode(logicalFunction);
        }

        private List<ILogicalChannel> CreatePhysicalChannelsPerMode(ILogicalFunction logicalFunction)
        {
            List<ILogicalChannel> logicalChannels = new List<ILogicalChannel>();
            IHighSpeedIOConfig3 ver3Cfg = _config as IHighSpeedIOConfig3;
            if (ver3Cfg == null)
            {
                throw new System.InvalidCastException("Failed to cast IHighSpeedIOConfig object to IHighSpeedIOConfig3");
            }

            // A mode with no case below leaves the list empty. As in GetCounterMode,
            // InvalidCastException is thrown when _config does not implement IHighSpeedIOConfig3.
            CounterModeType2 cntType = (CounterModeType2)ver3Cfg.GetCounterMode();

            switch (cntType)
            {
                case CounterModeType2.MODE_UD:
                    CreatePhysicalChannels4UdMode(logicalFunction, logicalChannels);
                    break;

                case CounterModeType2.MODE_UDR:
                    CreatePhysicalChannels4UdrMode(logicalFunction, logicalChannels);
                    break;

                case CounterModeType2.MODE_UDRE3:
                    CreatePhysicalChannels4Udre3Mode(logicalFunction, logicalChannels);
                    break;

                case CounterModeType2.MODE_UDRE2:
                    CreatePhysicalChannels4Rdre2Mode(logicalFunction, logicalChannels);
                    break;

                case CounterModeType2.MODE_PAB:
                    CreatePhysicalChannels4PabMode(logicalFunction, logicalChannels);
                    break;
            }/* End of Switch */

            return logicalChannels;
        }

        /// <summary>
        /// Builds four channels in the order Up, Down, Reset, Enable, which
        /// GetPhysicalChanId4SeparatedUpDownCounter places on pins 0 to 3 for channel 1.
        /// </summary>
        private void CreatePhysicalChannels4Rdre2Mode(ILogicalFunction logicalFunction, ICollection<ILogicalChannel> result)
        {
            // Up
            LogicalChannel logicalChannel = new LogicalChannel(
                this, logicalFunction.ChannelId, LogicalChannelType.Counter_Up);
            result.Add(logicalChannel);

            // Down
            logicalChannel = new LogicalChannel(
                this, logicalFunction.ChannelId, LogicalChannelType.Counter_Down);
            result.Add(logicalChannel);

            // Reset
            logicalChannel = new LogicalChannel(
                this, logicalFunction.ChannelId, LogicalChannelType.Counter_Reset);
            result.Add(logicalChannel);

            // Enable
            logicalChannel = new LogicalChannel(
                this, logicalFunction.ChannelId, LogicalChannelType.Counter_Enable);
            result.Add(logicalChannel);
        }

        /// <summary>
        /// Three channels: one combined UpDown input plus Reset and Enable, placed by the combined
        /// helper on pins n-1, n and n+1 for counter n.
        /// </summary>
        private void CreatePhysicalChannels4Udre3Mode(ILogicalFunction logicalFunction, ICollection<ILogicalChannel> result)
        {
            // UpDown
            LogicalChannel logicalChannel = new LogicalChannel(
                this, logicalFunction.ChannelId, LogicalChannelType.Counter_UpDown);
            result.Add(logicalChannel);

            // Reset
            logicalChannel = new LogicalChannel(
                this, logicalFunction.ChannelId, LogicalChannelType.Counter_Reset);
            result.Add(logicalChannel);

            // Enable
            logicalChannel = new LogicalChannel(
                this, logicalFunction.ChannelId, LogicalChannelType.Counter_Enable);
            result.Add(logicalChannel);
        }

        /// <summary>
        /// Two channels, UpDown and Reset, which the combined helper places on pins n-1 and n for
        /// counter n.
        /// </summary>
        private void CreatePhysicalChannels4UdrMode(ILogicalFunction logicalFunction, ICollection<ILogicalChannel> result)
        {
            // Up Down
            LogicalChannel logicalChannel = new LogicalChannel(
                this, logicalFunction.ChannelId, LogicalChannelType.Counter_UpDown);
            result.Add(logicalChannel);

            // Reset
            logicalChannel = new LogicalChannel(
                this, logicalFunction.ChannelId, LogicalChannelType.Counter_Reset);
            result.Add(logicalChannel);
        }

        private void CreatePhysicalChannels4UdMode(ILogicalFunction logicalFunction, ICollection<ILogicalChannel> result)
        {
            // Up Down
            LogicalChannel logicalChannel = new LogicalChannel(
                this, logicalFunction.ChannelId, LogicalChannelType.Counter_UpDown);
            result.Add(logicalChannel);
        }

        /// <summary>
        /// Four channels in the order phase A, phase B, Reset and Enable, the same order as the PAB
        /// row of CounterChannelTypeMap.
        /// </summary>
        private void CreatePhysicalChannels4PabMode(ILogicalFunction logicalFunction, ICollection<ILogicalChannel> result)
        {
            // PA
            LogicalChannel logicalChannel = new LogicalChannel(
                this, logicalFunction.ChannelId, LogicalChannelType.Counter_A);
            result.Add(logicalChannel);

            // PB
            logicalChannel = new LogicalChannel(
                this, logicalFunction.ChannelId, LogicalChannelType.Counter_B);
            result.Add(logicalChannel);

            // Reset
            logicalChannel = new LogicalChannel(
                this, logicalFunction.ChannelId, LogicalChannelType.Counter_Reset);
            result.Add(logicalChannel);

            // Enable
            logicalChannel = new LogicalChannel(
                this, logicalFunction.ChannelId, LogicalChannelType.Counter_Enable);
            result.Add(logicalChannel);
        }
        #endregion
        #region Defaults
        /// <summary>
        /// Counter role of input pins 0 to 3 for each counter mode. InitInputGroup indexes the rows
        /// by the raw mode integer, and each row has COUNTER_PIN_NUM entries. None means the pin
        /// has no counter role in that mode but still accepts Capture and a PO-axis limit type.
        /// </summary>
        public static readonly LogicalChannelType[][] CounterChannelTypeMap = new LogicalChannelType[][]
        {
            // UD
            new LogicalChannelType[]
            {
                LogicalChannelType.Counter_UpDown,
                LogicalChannelType.None,
                LogicalChannelType.None,
                LogicalChannelType.None
            },

            // UDR
            new LogicalChannelType[]
            {
                LogicalChannelType.Counter_UpDown,
                LogicalChannelType.Counter_Reset,
                LogicalChannelType.None,
                LogicalChannelType.None
            },

            // UDRE3
            new LogicalChannelType[]
            {
                LogicalChannelType.Counter_UpDown,
                LogicalChannelType.Counter_Reset,
                LogicalChannelType.Counter_Enable,
                LogicalChannelType.None
            },

            // UDRE2
            new LogicalChannelType[]
            {
                LogicalChannelType.Counter_Up,
                LogicalChannelType.Counter_Down,
                LogicalChannelType.Counter_Reset,
                LogicalChannelType.Counter_Enable
            },

            // PAB
            new LogicalChannelType[]
            {
                LogicalChannelType.Counter_A,
                LogicalChannelType.Counter_B,
                LogicalChannelType.Counter_Reset,
                LogicalChannelType.Counter_Enable
            }
        };
        #endregion
    }
}
