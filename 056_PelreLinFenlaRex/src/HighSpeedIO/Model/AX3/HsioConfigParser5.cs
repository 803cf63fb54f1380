/*
 * Describes a board with an SSI encoder input, one encoder counter on fixed pins, a bank of six
 * mode-controlled input pins and six outputs for pulse output and compare. GetPhysicalChannels
 * builds the SSI, encoder, input and output groups in that order; each helper takes the next free
 * position and returns the one after its last pin. Counter 0 is the encoder on pins 10–12 in group
 * 0. Counters 1 and up sit on the input bank. Their pins, names and logical channels depend on the
 * counter mode, which is read through IHighSpeedIOConfig3 on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    internal class HsioConfigParser5 : HsioConfigParserBase
    {
        #region Constructors

        public HsioConfigParser5(IDeviceObject hsioDevObj, IConnectorContext connectorContext, IHighSpeedIOConfig2 config) : base(hsioDevObj, connectorContext, config)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Highest logical id in each bank: InitOutputGroup numbers outputs 0–5, and InitInputGroup
        /// numbers inputs 0–5.
        /// </summary>
        public const int OUTPUT_CHAN_ID_MAX = 5;
        public const int INPUT_CHAN_ID_MAX = 5;

        #endregion

        #region Methods

        /// <summary>
        /// Returns eleven identifiers: one SSI function, counters 0–6, a single capture and
        /// compare, and one pulse-output axis.
        /// </summary>
        public override IList<string> GetLogicalFunctionIdentifier()
        {
            return
                new string[]
                    {
                        #region AX3-32
                        //ssi
                        "SSI_FunctionEnable",
                        //encoder
                        "Cnt0_FunctionEnable",
                        "Cnt1_FunctionEnable",
                        "Cnt2_FunctionEnable",
                        "Cnt3_FunctionEnable",
                        "Cnt4_FunctionEnable",
                        "Cnt5_FunctionEnable",
                        "Cnt6_FunctionEnable",
                        //cap_cmp
                        "Cap0_FunctionEnable",
                        "Cmp0_FunctionEnable",
                        //Po
                        "Po0_FunctionEnable",
                        #endregion
                    }.ToList();
        }

        /// <summary>
        /// Connector id and parameter id passed with the object type when GetCaptureNode and
        /// GetCompareNode look up a child node.
        /// </summary>
        private const int COMPARE_ID_CONNECTOR_ID = 0;
        private const int CAPTURE_ID_CONNECTOR_ID = 0;
        private const long COMPARE_ID_PARAM_ID = 1;
        private const long CAPTURE_ID_PARAM_ID = 1;
        /// <summary>
        /// Number of input pins built by InitInputGroup. It indexes the columns of
        /// CounterChannelTypeMap, which has six, so it cannot grow without widening the map.
        /// </summary>
        private const int INPUT_PIN_CNT = 6;

        /// <summary>
        /// Positions run 0–2 for SSI, 3–5 for the encoder, 6–11 for the input bank and 12–17 for
        /// the outputs, 18 channels in all, before the list is sorted by Id.
        /// </summary>
        public override IList<IPhysicalChannel> GetPhysicalChannels(IHighSpeedIOConfig hsioCfg)
        {
            List<IPhysicalChannel> res = new List<IPhysicalChannel>();

            var curPos = InitSsiGroup(hsioCfg, res, 0);
            curPos = InitEncoderGroup(hsioCfg, res, curPos);
            curPos = InitInputGroup(hsioCfg, res, curPos);
            InitOutputGroup(hsioCfg, res, curPos);

            return (res != null ? res.OrderBy(phyChan => phyChan.Id) : null).ToList();
        }

        private const int SSI_CLOCK_OFFSET = 0;
        private const int SSI_DATA_OFFSET = 0;

        /// <summary>
        /// Outputs get logical ids 0–5. Ids 0, 2 and 3 accept PO_Axis_A, 1 accepts Compare, 4
        /// accepts PO_Axis_B and 5 accepts PO_ERROR. GetPhysicalChannelId returns 4 and 5 for the
        /// last two types, so these ids must stay in step.
        /// </summary>
        private static int InitOutputGroup(IHighSpeedIOConfig hsioCfg, ICollection<IPhysicalChannel> physicalChannels, int startIndex)
        {
            PhysicalChannel phyChannel;
            //Po
            int logicalChanId = 0;
            phyChannel = new AX3PhysicalChannel(startIndex, 1, logicalChanId++, IOType.Output, hsioCfg);
            phyChannel.SetAcceptableType(LogicalChannelType.PO_Axis_A);
            physicalChannels.Add(phyChannel);
            startIndex++;

            phyChannel = new AX3PhysicalChannel(startIndex, 1, logicalChanId++, IOType.Output, hsioCfg);
            phyChannel.SetAcceptableType(LogicalChannelType.Compare);
            physicalChannels.Add(phyChannel);
            startIndex++;

            phyChannel = new AX3PhysicalChannel(startIndex, 1, logicalChanId++, IOType.Output, hsioCfg);
            phyChannel.SetAcceptableType(LogicalChannelType.PO_Axis_A);
            physicalChannels.Add(phyChannel);
            startIndex++;

            phyChannel = new AX3PhysicalChannel(startIndex, 1, logicalChanId++, IOType.Output, hsioCfg);
            phyChannel.SetAcceptableType(LogicalChannelType.PO_Axis_A);
            physicalChannels.Add(phyChannel);
            startIndex++;

            phyChannel = new AX3PhysicalChannel(startIndex, 1, logicalChanId++, IOType.Output, hsioCfg);
            phyChannel.SetAcceptableType(LogicalChannelType.PO_Axis_B);
            physicalChannels.Add(phyChannel);
            startIndex++;

            // The last pin uses logicalChanId without incrementing; it is 5 after the five earlier
            // increments.
            phyChannel = new AX3PhysicalChannel(startIndex, 1, logicalChanId, IOType.Output, hsioCfg);
            phyChannel.SetAcceptableType(LogicalChannelType.PO_ERROR);
            physicalChannels.Add(phyChannel);
            startIndex++;

            return startIndex;
        }

        /// <summary>
        /// Reads the counter mode once and gives each input pin the counter role from that mode's
        /// row of CounterChannelTypeMap. Pin 0 also gets CC_CLEAR, and every pin gets one PO-axis
        /// input flag. Throws InvalidCastException when hsioCfg is not an IHighSpeedIOConfig3.
        /// </summary>
        private static int InitInputGroup(IHighSpeedIOConfig hsioCfg, ICollection<IPhysicalChannel> physicalChannels, int startIndex)
        {
            var hsioConfig2 = hsioCfg as IHighSpeedIOConfig3;
            if (hsioConfig2 == null)
            {
                throw new InvalidCastException("Failed to cast IHighSpeedIOConfig object to IHighSpeedIOConfig3");
            }
            var counterMode = (CounterModeType2)hsioConfig2.GetCounterMode();
            for (var logicalChanId = 0; logicalChanId < INPUT_PIN_CNT /*6*/; logicalChanId++)
            {
                // A mode whose integer value is at or past the map's row count gets no counter
                // role (0). For mode value 4, the row commented MODE_UDR, pin 2 gets Counter_Up,
                // pin 3 Counter_Down and pin 4 Counter_Reset.
                LogicalChannelType type = CounterChannelTypeMap.GetLength(0) > (int)counterMode ?
                    CounterChannelTypeMap[(int)counterMode, logicalChanId] :
                    0;
                if (logicalChanId == 0)
                {
                    type |= LogicalChannelType.CC_CLEAR;
                }
                // Pins cycle through the four axes by pin % 4: pins 0–3 take PO0–PO3, and pins 4
                // and 5 wrap to PO0 and PO1.
                switch (logicalChanId % 4)
                {
                    case 0:
                        type |= LogicalChannelType.PO0;
                        break;
                    case 1:
                        type |= LogicalChannelType.PO1;
                        break;
                    case 2:
                        type |= LogicalChannelType.PO2;
                        break;
                    case 3:
                        type |= LogicalChannelType.PO3;
                        break;
                }
                PhysicalChannel phyChannel = new AX3PhysicalChannel(startIndex, 1, logicalChanId, IOType.Input, hsioCfg);
                phyChannel.SetAcceptableType(type);
                physicalChannels.Add(phyChannel);
                startIndex++;
            }
            return startIndex;
        }

        /// <summary>
        /// Encoder pins are in group 0 with channel ids 10, 11 and 12 for A, B and Z. These are the
        /// ids GetPhysicalChannelId4EncoderCounter returns for counter 0.
        /// </summary>
        private static int InitEncoderGroup(IHighSpeedIOConfig hsioCfg, ICollection<IPhysicalChannel> physicalChannels, int startIndex)
        {
            var type = LogicalChannelType.Counter_A;
            PhysicalChannel phyChannel = new AX3PhysicalChannel(startIndex, 0, 10, IOType.Input, hsioCfg);
            phyChannel.SetAcceptableType(type);
            physicalChannels.Add(phyChannel);
            startIndex++;

            type = LogicalChannelType.Counter_B;
            phyChannel = new AX3PhysicalChannel(startIndex, 0, 11, IOType.Input, hsioCfg);
            phyChannel.SetAcceptableType(type);
            physicalChannels.Add(phyChannel);
            startIndex++;

            type = LogicalChannelType.Counter_Z;
            phyChannel = new AX3PhysicalChannel(startIndex, 0, 12, IOType.Input, hsioCfg);
            phyChannel.SetAcceptableType(type);
            physicalChannels.Add(phyChannel);
            startIndex++;

            return startIndex;
        }

        /// <summary>
        /// SSI clock and trigger both use channel id 8 (one as output, one as input), and data uses
        /// 9. GetPhysicalChannelId returns the same ids for each SSI type.
        /// </summary>
        private static int InitSsiGroup(IHighSpeedIOConfig hsioCfg, ICollection<IPhysicalChannel> physicalChannels, int startIndex)
        {
            // Called first by GetPhysicalChannels, so these three channels hold positions 0–2. All
            // are in group 0, which GetGroupId returns for SSI types.
            var type = LogicalChannelType.SSI_Clock;
            PhysicalChannel phyChannel = new AX3PhysicalChannel(startIndex, 0, 8, IOType.Output, hsioCfg);
            phyChannel.SetAcceptableType(type);
            physicalChannels.Add(phyChannel);
            startIndex++;

            type = LogicalChannelType.SSI_Data;
            phyChannel = new AX3PhysicalChannel(startIndex, 0, 9, IOType.Input, hsioCfg);
            phyChannel.SetAcceptableType(type);
            physicalChannels.Add(phyChannel);
            startIndex++;

            type = LogicalChannelType.SSITRIGGER;
            phyChannel = new AX3PhysicalChannel(startIndex, 0, 8, IOType.Input, hsioCfg);
            phyChannel.SetAcceptableType(type);
            physicalChannels.Add(phyChannel);
            startIndex++;

            return startIndex;
        }

        /// <summary>
        /// Only axis 0 is listed, matching the single Po0 function in GetLogicalFunctionIdentifier.
        /// </summary>
        public override IList<string> GetPoInputLimitSettingIdentifier()
        {
            return new List<string>()
            {
                "Po_0_Positive",
                "Po_0_Negative",
                "Po_0_ZPhase",
                "Po_0_HomeSwitch"
            };
        }

        /// <summary>
        /// Rows are selected by the counter mode's integer value and columns by input pin 0–5; 0
        /// means the pin has no counter role in that mode. Column 1 is 0 in every row, and pin 0
        /// takes Counter_A from the third row on.
        /// </summary>
        public static readonly LogicalChannelType[,] CounterChannelTypeMap =
        {  
            {0,0,0,0,0,0}, //MODE_PA_null
            {0,0,0,0,0,0}, //MODE_PB_null
            {LogicalChannelType.Counter_A,0,0,0,0,0}, //MODE_PAB_null
            {LogicalChannelType.Counter_A,0, LogicalChannelType.Counter_Up,0,0,0}, // MODE_UD
            {LogicalChannelType.Counter_A,0, LogicalChannelType.Counter_Up, LogicalChannelType.Counter_Down, LogicalChannelType.Counter_Reset, 0},  //MODE_UDR
            {LogicalChannelType.Counter_A,0, LogicalChannelType.Counter_Up, LogicalChannelType.Counter_Down, LogicalChannelType.Counter_Reset, LogicalChannelType.Counter_Enable} //MODE_UDRE
        };

        /// <summary>
        /// Checks run in order. PO-axis inputs use the PO mapping, and capture and compare return
        /// -1. SSI data is pin 9 and every other SSI type pin 8. Counters go through
        /// GetPhysicalChannelId4Counter, PO_Axis_B and PO_ERROR are the fixed outputs 4 and 5, and
        /// any other type returns -1.
        /// </summary>
        public override int GetPhysicalChannelId(LogicalChannelType type, int logicalChanId)
        {
            if (LogicalChannelHelper.IsPoAxisInput(type))
            {
                return GetPhysicalChannelId4PoAxis(type, logicalChanId);
            }
            if (LogicalChannelHelper.IsCapture(type) || LogicalChannelHelper.IsCompare(type))
            {
                return -1;
            }
            if (LogicalChannelHelper.IsSsi(type))
            {
                return type == LogicalChannelType.SSI_Data ? 9 : 8;
            }
            if (LogicalChannelHelper.IsCounter(type))
            {
                return GetPhysicalChannelId4Counter(type, logicalChanId);
            }
            if (LogicalChannelType.PO_Axis_B == type)
            {
                return 4;
            }
            if (LogicalChannelType.PO_ERROR == type)
            {
                return 5;
            }
            return -1;
        }

        /// <summary>
        /// Counter 0 is the encoder on fixed pins. Any other id, negative ones included, goes
        /// through the mode-dependent mapping.
        /// </summary>
        protected int GetPhysicalChannelId4Counter(LogicalChannelType logicalType, int logicalChannelId)
        {
            if (logicalChannelId != 0)
            {
                return GetPhysicalChannelId4ModeControlledCounter(logicalType, logicalChannelId);
            }
            return GetPhysicalChannelId4EncoderCounter(logicalType);
        }


        /// <summary>
        /// Relies on enum order: every mode numerically at or below MODE_UDRE uses the
        /// one-pin-per-role layout. MODE_UDRE2 and MODE_PAB use the four-pin layout, and any other
        /// mode returns -1. GetCounterMode throws if _config is not an IHighSpeedIOConfig3.
        /// </summary>
        private int GetPhysicalChannelId4ModeControlledCounter(LogicalChannelType logicalType, int logicalChannelId)
        {
            var mode = GetCounterMode();
            if (mode <= CounterModeType2.MODE_UDRE)
            {
                return GetPhysicalChannelId4ModeControlledNon4PinMode(logicalType, logicalChannelId);
            }

            if (mode == CounterModeType2.MODE_UDRE2 || mode == CounterModeType2.MODE_PAB)
            {
                return GetPhyscialChannelId4ModeControlled4PinMode(logicalType, logicalChannelId);
            }
            return -1;
        }

        /// <summary>
        /// For counter n, Up is pin n-1, Reset n and Enable n+1; counter 2 gives 1, 2 and 3. Other
        /// types return -1.
        /// </summary>
        private static int GetPhysicalChannelId4ModeControlledNon4PinMode(LogicalChannelType logicalType, int logicalChannelId)
        {
            switch (logicalType)
            {
                case LogicalChannelType.Counter_Up:
                    return logicalChannelId - 1;
                case LogicalChannelType.Counter_Reset:
                    return logicalChannelId;
                case LogicalChannelType.Counter_Enable:
                    return logicalChannelId + 1;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Uses four consecutive pins starting at n-1: A or UP2, then B or DOWN2, then Reset, then
        /// Enable. Counter 1 uses pins 0–3 and counter 3 uses 2–5, so only counters 1–3 keep the
        /// block within input pins 0–5.
        /// </summary>
        protected int GetPhyscialChannelId4ModeControlled4PinMode(LogicalChannelType logicalType, int logicalChannelId)
        {
            switch (logicalType)
            {
                case LogicalChannelType.Counter_A:
                case LogicalChannelType.CC_UP2:
                    return logicalChannelId - 1;
                case LogicalChannelType.Counter_B:
                case LogicalChannelType.CC_DOWN2:
                    return logicalChannelId;
                case LogicalChannelType.Counter_Reset:
                    return logicalChannelId + 1;
                case LogicalChannelType.Counter_Enable:
                    return logicalChannelId + 2;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Fixed pins 10, 11 and 12 for A, B and Z, matching InitEncoderGroup; any other type
        /// returns -1.
        /// </summary>
        private static int GetPhysicalChannelId4EncoderCounter(LogicalChannelType logicalType)
        {
            switch (logicalType)
            {
                case LogicalChannelType.Counter_A:
                    return 10;
                case LogicalChannelType.Counter_B:
                    return 11;
                case LogicalChannelType.Counter_Z:
                    return 12;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Group 0 holds the encoder counter (channel 0) and the SSI pins, and group 1 holds the
        /// input and output banks, matching the groups used when the channels are built. CC_CLEAR
        /// and Compare are checked first by exact value. A type matching none of the checks throws
        /// ArgumentException.
        /// </summary>
        public override int GetGroupId(LogicalChannelType type, int logicalChanId)
        {
            if (type == LogicalChannelType.CC_CLEAR || type == LogicalChannelType.Compare)
            {
                return 1;
            }
            if (LogicalChannelHelper.IsPoAxis(type))
            {
                return 1;
            }
            if (LogicalChannelHelper.IsCounter(type))
            {
                return (logicalChanId != 0) ? 1 : 0;
            }
            if (LogicalChannelHelper.IsSsi(type))
            {
                return 0;
            }

            throw new ArgumentException("type");
        }

        /// <summary>
        /// Only capture, compare, counter, pulse-output and SSI functions have classes here. Other
        /// parsed types and unparseable identifiers return null.
        /// </summary>
        public override Type GetLogicalFunctionClassType(string functionIdentifier)
        {
            LogicalFunctionType type;
            int logicalChannelId;
            bool autoGen;
            if (!TryParseLogicalFunctionIdentifier(functionIdentifier, out type, out logicalChannelId, out autoGen))
            {
                return null;
            }
            switch (type)
            {
                case LogicalFunctionType.Cap:
                    return typeof(Capture2);
                case LogicalFunctionType.Cmp:
                    return typeof(Compare2);
                case LogicalFunctionType.Cnt:
                    return typeof(CounterConfig4);
                case LogicalFunctionType.Po:
                    return typeof(PulseOutputAxis2);
                case LogicalFunctionType.SSI:
                    return typeof(SsiEncoder);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The counter mode is read before the switch, so this throws for a config that is not an
        /// IHighSpeedIOConfig3, even for Z. succeeded starts true because the helpers only ever
        /// clear it.
        /// </summary>
        private bool TryGetChannelNameFormat4EncoderPin(LogicalChannelType type, int logicalChanId, out string format)
        {
            bool succeeded = true;
            var counterMode = GetCounterMode();
            switch (type)
            {
                case LogicalChannelType.Counter_A:
                    format = GetChannelNameFormat4CounterA(logicalChanId, ref succeeded, counterMode);
                    break;
                case LogicalChannelType.Counter_B:
                    format = GetChannelNameFormat4CounterB(logicalChanId, ref succeeded, counterMode);
                    break;
                case LogicalChannelType.Counter_Z:
                    format = GetChannelNameFormat4CounterZ(logicalChanId, ref succeeded);
                    break;
                default:
                    format = null;
                    succeeded = false;
                    break;
            }
            return succeeded;
        }

        /// <summary>
        /// Only the encoder counter, channel 0, has a Z phase name; other channels fail with a null
        /// format.
        /// </summary>
        private static string GetChannelNameFormat4CounterZ(int logicalChanId, ref bool succeeded)
        {
            string format;
            if (logicalChanId == 0)
            {
                format = "Cnt CH{0} Z Phase";
            }
            else
            {
                format = null;
                succeeded = false;
            }
            return format;
        }

        /// <summary>
        /// Channel 0 is named as the encoder's B phase. Other channels get the PB name only in
        /// MODE_PAB and fail otherwise.
        /// </summary>
        private static string GetChannelNameFormat4CounterB(int logicalChanId, ref bool succeeded, CounterModeType2 counterMode)
        {
            string format;
            if (logicalChanId == 0)
            {
                format = "Cnt CH{0} B Phase";
            }
            else if (counterMode == CounterModeType2.MODE_PAB)
            {
                format = "Cnt CH{0} PB";
            }
            else
            {
                format = null;
                succeeded = false;
            }
            return format;
        }

        /// <summary>
        /// Same rule as for B: the A phase on channel 0, PA on other channels in MODE_PAB, and
        /// failure otherwise.
        /// </summary>
        private static string GetChannelNameFormat4CounterA(int logicalChanId, ref bool succeeded, CounterModeType2 counterMode)
        {
            string format;
            if (logicalChanId == 0)
            {
                format = "Cnt CH{0} A Phase";
            }
            else if (counterMode == CounterModeType2.MODE_PAB)
            {
                format = "Cnt CH{0} PA";
            }
            else
            {
                format = null;
                succeeded = false;
            }
            return format;
        }

        /// <summary>
        /// Names do not depend on the channel, and {0} is left unformatted. CC_UP2 shares the Up
        /// name with Counter_Up, and CC_DOWN2 is named Down.
        /// </summary>
        private bool TryGetChannelNameForamt4UdrePin(LogicalChannelType type, out string format)
        {
            bool succeeded = true;
            switch (type)
            {
                case LogicalChannelType.Counter_UpDown:
                    format = "Cnt CH{0} UpDown";
                    break;
                case LogicalChannelType.CC_DOWN2:
                    format = "Cnt CH{0} Down";
                    break;
                case LogicalChannelType.Counter_Up:
                case LogicalChannelType.CC_UP2:
                    format = "Cnt CH{0} Up";
                    break;
                case LogicalChannelType.Counter_Reset:
                    format = "Cnt CH{0} Reset";
                    break;
                case LogicalChannelType.Counter_Enable:
                    format = "Cnt CH{0} Enable";
                    break;
                default:
                    format = null;
                    succeeded = false;
                    break;
            }
            return succeeded;
        }

        /// <summary>
        /// Encoder-counter types are tried before mode-controlled ones, and a type in neither set
        /// goes to the base.
        /// </summary>
        public override bool GetLogicalChannelNameFormat(LogicalChannelType type, int logicalChanId, out string format)
        {
            if (LogicalChannelHelper.IsEncoderCounter(type))
            {
                return TryGetChannelNameFormat4EncoderPin(type, logicalChanId, out format);
            }
            if (LogicalChannelHelper.IsModeControlledCounter(type))
            {
                return TryGetChannelNameForamt4UdrePin(type, out format);
            }
            return base.GetLogicalChannelNameFormat(type, logicalChanId, out format);
        }

        /// <summary>
        /// Null or empty identifiers and unknown pages return null.
        /// </summary>
        public override Type GetEditorPageClassType(string pageIdentifier)
        {
            if (string.IsNullOrEmpty(pageIdentifier))
            {
                return null;
            }
            switch (pageIdentifier)
            {
                case "BuiltInIOGeneralEditor":
                    return typeof(View.AX3.Ax332HsioGeneralView);
                case "DIO_Editor":
                    return typeof(View.AX3.Ax332DIOConfigView);
                case "CounterEditor":
                    return typeof(View.AX3.CounterView);
                case "SSIEncoderEditor":
                    return typeof(View.AX3.SSIEncoderView2);
                case "PoAxisEditor":
                    return typeof(View.AX3.PoAxisView);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Finds the capture child of the capture/compare node by object type, position, connector
        /// id and parameter id. Returns null when the parent node is missing.
        /// </summary>
        protected override IPSNode GetCaptureNode(Guid objGuid, int position)
        {
            IPSNode node = GetCapCmpNode(objGuid);
            if (node == null)
            {
                return null;
            }
            return Utilities.GetChildNodeByObjectId(node, "HSIO_CAPTURE",
                position, CAPTURE_ID_CONNECTOR_ID, CAPTURE_ID_PARAM_ID);
        }

        /// <summary>
        /// Same lookup as GetCaptureNode, for the compare child.
        /// </summary>
        protected override IPSNode GetCompareNode(Guid objGuid, int position)
        {
            IPSNode node = GetCapCmpNode(objGuid);
            if (node == null)
            {
                return null;
            }
            return Utilities.GetChildNodeByObjectId(node, "HSIO_COMPARE",
                position, COMPARE_ID_CONNECTOR_ID, COMPARE_ID_PARAM_ID);
        }

        /// <summary>
        /// Counter 0 keeps the base encoder channels; other counters get channels by mode. UD gives
        /// Up, UDR adds Reset and UDRE adds Enable. UDRE2 gives UP2, DOWN2, Reset and Enable, and
        /// PAB gives A, B, Reset and Enable. Any other mode returns an empty list.
        /// </summary>
        protected override List<ILogicalChannel> CreateCounterChannels(ILogicalFunction logicalFunction,
                                                                       IList<IPhysicalChannel> physicalChannels)
        {
            if (logicalFunction.ChannelId == 0)
            {
                return base.CreateCounterChannels(logicalFunction, physicalChannels);
            }
            List<ILogicalChannel> result = new List<ILogicalChannel>();
            var counterMode = GetCounterMode();
            switch (counterMode)
            {
                case CounterModeType2.MODE_UD:
                    CreateChannels4Ud(logicalFunction, result);
                    break;
                case CounterModeType2.MODE_UDR:
                    CreateChannels4Udr(logicalFunction, result);
                    break;
                case CounterModeType2.MODE_UDRE:
                    CreateChannels4Udre(logicalFunction, result);
                    break;
                case CounterModeType2.MODE_UDRE2:
                    CreateChannels4Udre2(logicalFunction.ChannelId, result);
                    break;
                case CounterModeType2.MODE_PAB:
                    CreateChannels4Pab(logicalFunction.ChannelId, result);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Read on each call rather than cached, so the next lookup sees a mode change in the
        /// config. A null _config also fails the cast and throws.
        /// </summary>
        private CounterModeType2 GetCounterMode()
        {
            var thisConfig = _config as IHighSpeedIOConfig3;
            if (thisConfig == null)
            {
                throw new InvalidCastException("Failed to cast IHighSpeedIOConfig object to IHighSpeedIOConfig3");
            }
            var counterMode = (CounterModeType2)thisConfig.GetCounterMode();
            return counterMode;
        }

        private void CreateChannels4Ud(ILogicalFunction logicalFunction, ICollection<ILogicalChannel> result)
        {
            LogicalChannel lChan = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.Counter_Up);
            result.Add(lChan);
        }

        /// <summary>
        /// Building on CreateChannels4Ud keeps the order Up then Reset, and CreateChannels4Udre
        /// appends Enable after them.
        /// </summary>
        private void CreateChannels4Udr(ILogicalFunction logicalFunction, ICollection<ILogicalChannel> result)
        {
            CreateChannels4Ud(logicalFunction, result);
            LogicalChannel lChan = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.Counter_Reset);
            result.Add(lChan);
        }

        private void CreateChannels4Udre(ILogicalFunction logicalFunction, ICollection<ILogicalChannel> result)
        {
            CreateChannels4Udr(logicalFunction, result);
            LogicalChannel lChan = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.Counter_Enable);
            result.Add(lChan);
        }

        /// <summary>
        /// The order matches the four-pin layout in GetPhyscialChannelId4ModeControlled4PinMode:
        /// UP2 on pin n-1, DOWN2 on n, Reset on n+1 and Enable on n+2.
        /// </summary>
        private void CreateChannels4Udre2(int channelId, ICollection<ILogicalChannel> result)
        {
            //as used up
            LogicalChannel lChan = new LogicalChannel(this, channelId, LogicalChannelType.CC_UP2);
            result.Add(lChan);
            //as used down
            lChan = new LogicalChannel(this, channelId, LogicalChannelType.CC_DOWN2);
            result.Add(lChan);
            //as used reset
            lChan = new LogicalChannel(this, channelId, LogicalChannelType.Counter_Reset);
            result.Add(lChan);
            //as used enable
            lChan = new LogicalChannel(this, channelId, LogicalChannelType.Counter_Enable);
            result.Add(lChan);
        }

        /// <summary>
        /// Same four-slot order as UDRE2, with Counter_A and Counter_B in the first two slots. The
        /// four-pin mapping places A and B on the same pins as UP2 and DOWN2.
        /// </summary>
        private void CreateChannels4Pab(int channelId, ICollection<ILogicalChannel> result)
        {
            //as used PA
            LogicalChannel lChan = new LogicalChannel(this, channelId, LogicalChannelType.Counter_A);
            result.Add(lChan);
            //as used PB
            lChan = new LogicalChannel(this, channelId, LogicalChannelType.Counter_B);
            result.Add(lChan);
            //as used reset
            lChan = new LogicalChannel(this, channelId, LogicalChannelType.Counter_Reset);
            result.Add(lChan);
            //as used enable
            lChan = new LogicalChannel(this, channelId, LogicalChannelType.Counter_Enable);
            result.Add(lChan);

        }

    }
        #endregion

}
