/*
 * Describes the built-in IO of the AX-8xx variant for the high-speed IO editor by extending
 * HsioConfigParser3 with four pulse output axes. It adds the Po function ids ahead of the base ids
 * and lists the limit-setting ids in groups of four per axis. It also tags the base physical
 * inputs and outputs with the pulse axis roles they may carry, and maps those roles back to
 * physical channel ids. The order within each group of four matches the input tagging by Id modulo
 * 4, and the A/B output mapping matches the tagging by Id modulo 2. Pulse output functions resolve
 * to PulseOutputAxis2, and the general editor page resolves to a specific view.
 */
using PELTELOR.ElreVia.DeviceObject;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    class HsioConfigParser8 : HsioConfigParser3
    {
        public HsioConfigParser8(IDeviceObject hsioDevObj, IConnectorContext connectorContext, IHighSpeedIOConfig2 config) : base(hsioDevObj, connectorContext)
        {
            // Stored in the base class field after the base constructor has run.
            _config = config;
        }

        /// <summary>
        /// The four Po entries come first, so they precede the base identifiers in the returned
        /// list.
        /// </summary>
        public override IList<string> GetLogicalFunctionIdentifier()
        {
            List<string> list = new List<string>()
            {
                // AX-8xx built-in IO uses the same as DS-506
                "Po0_FunctionEnable",
                "Po1_FunctionEnable",
                "Po2_FunctionEnable",
                "Po3_FunctionEnable",
            };

            list.AddRange(base.GetLogicalFunctionIdentifier());
            return list;
        }

        /// <summary>
        /// Index is axis * 4 + role, with roles Positive, Negative, ZPhase and HomeSwitch in that
        /// order, e.g. Po_2_ZPhase is 2*4+2 = 10. This order matches the Id % 4 flags set in
        /// GetPhysicalChannels.
        /// </summary>
        public override IList<string> GetPoInputLimitSettingIdentifier()
        {
            return new List<string>()
            {
                // AX-8xx built-in IO uses the same as DS-506
                "Po_0_Positive",      // 0
                "Po_0_Negative",      // 1
                "Po_0_ZPhase",        // 2
                "Po_0_HomeSwitch",    // 3
                "Po_1_Positive",      // 4
                "Po_1_Negative",      // 5
                "Po_1_ZPhase",        // 6
                "Po_1_HomeSwitch",    // 7
                "Po_2_Positive",      // 8
                "Po_2_Negative",      // 9
                "Po_2_ZPhase",        // 10
                "Po_2_HomeSwitch",    // 11
                "Po_3_Positive",      // 12
                "Po_3_Negative",      // 13
                "Po_3_ZPhase",        // 14
                "Po_3_HomeSwitch",    // 15
            };
        }

        /// <summary>
        /// Null or empty ids give null. Only BuiltInIOGeneralEditor is redirected here; every other
        /// id, named or not, is resolved by the base parser.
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
                    return typeof(PelreLin.FenlaRex.HighSpeedIO.AX3.Pages.BuiltInIO.AX324304POSupportHSIOGeneralView);
                case "DIO_Editor":
                case "CounterEditor":
                case "PoAxisEditor":
                default:
                    return base.GetEditorPageClassType(pageIdentifier);
            }
        }

        /// <summary>
        /// Every listed channel type is in group 1. Any other value, including a combination of
        /// flags, matches no case and throws ArgumentException.
        /// </summary>
        public override int GetGroupId(LogicalChannelType type, int logicalChanId)
        {
            switch (type)
            {
                case LogicalChannelType.DigitalInput:           // 1 * 2^2
                case LogicalChannelType.Interrupt:  // 1 * 2^3
                case LogicalChannelType.PO_Axis_LSP:
                case LogicalChannelType.PO_Axis_LSN:
                case LogicalChannelType.PO_Axis_Z:
                case LogicalChannelType.PO_Axis_DOG:
                    return 1;
                case LogicalChannelType.DigitalOutput:          // 1 * 2^8
                    return 1;
                case LogicalChannelType.PO0:
                case LogicalChannelType.PO1:
                case LogicalChannelType.PO2:
                case LogicalChannelType.PO3:
                case LogicalChannelType.PO_Axis_A:             // 1 * 2^13
                case LogicalChannelType.PO_Axis_B:             // 1 * 2^14
                    return 1;
                default:
                    throw new ArgumentException("type");                
            }
        }

        public override IList<IPhysicalChannel> GetPhysicalChannels(IHighSpeedIOConfig hsioCfg)
        {
            // The base list is modified in place and returned.
            IList<IPhysicalChannel> physicalChannels = base.GetPhysicalChannels(hsioCfg);

            // Built-in IX0.0 ~ IX0.7 should all include the following flags
            foreach (var input in physicalChannels.Where((c) => c.ChannelType.Equals(IOType.Input)))
            {
                // Each input gains the flag for its position in a group of four while the OR keeps
                // its existing flags, e.g. Id 5 gives 5 % 4 = 1 and also accepts PO_Axis_LSN.
                switch (input.Id % 4)
                {
                    case 0:
                        input.SetAcceptableType(input.AcceptableType | LogicalChannelType.PO_Axis_LSP);
                        break;
                    case 1:
                        input.SetAcceptableType(input.AcceptableType | LogicalChannelType.PO_Axis_LSN);
                        break;
                    case 2:
                        input.SetAcceptableType(input.AcceptableType | LogicalChannelType.PO_Axis_Z);
                        break;
                    case 3:
                        input.SetAcceptableType(input.AcceptableType | LogicalChannelType.PO_Axis_DOG);
                        break;
                    default:
                        break;
                }
            }

            // Built-in QX0.0 ~ QX0.1 should all include the following flags
            foreach (var output in physicalChannels.Where((c) => c.ChannelType.Equals(IOType.Output)))
            {
                // Even output ids accept PO_Axis_A and odd ids accept PO_Axis_B, pairing outputs
                // 2n and 2n+1 for axis n.
                switch (output.Id % 2)
                {
                    case 0:
                        output.SetAcceptableType(output.AcceptableType | LogicalChannelType.PO_Axis_A);
                        break;
                    case 1:
                        output.SetAcceptableType(output.AcceptableType | LogicalChannelType.PO_Axis_B);
                        break;
                    default:
                        break;
                }
            }

            return physicalChannels;
        }

        /// <summary>
        /// Limit and home inputs are resolved by the base helper. A and B outputs follow the
        /// pairing set in GetPhysicalChannels, e.g. axis 1 uses output 2 for A and output 3 for B.
        /// Other types go to the base parser.
        /// </summary>
        public override int GetPhysicalChannelId(LogicalChannelType type, int logicalChanId)
        {
            switch (type)
            {
                case LogicalChannelType.PO_Axis_LSP:               // 1 * 2^9
                case LogicalChannelType.PO_Axis_LSN:               // 1 * 2^10
                case LogicalChannelType.PO_Axis_Z:                 // 1 * 2^11
                case LogicalChannelType.PO_Axis_DOG:             // 1 * 2^12
                    return this.GetPhysicalChannelId4PoAxis(type, logicalChanId);
                case LogicalChannelType.PO_Axis_A:             // 1 * 2^13
                    return logicalChanId * 2;
                case LogicalChannelType.PO_Axis_B:             // 1 * 2^14
                    return (logicalChanId * 2) + 1;
                default:
                    return base.GetPhysicalChannelId(type, logicalChanId);
            }
        }

        /// <summary>
        /// Unparsable ids give null. Po functions use PulseOutputAxis2, and other parsed functions
        /// are resolved by the base parser; the count and primary flag are not used here.
        /// </summary>
        public override Type GetLogicalFunctionClassType(string functionIdentifier)
        {
            LogicalFunctionType type;
            int count;
            bool isPrimaryFunction;
            if (this.TryParseLogicalFunctionIdentifier(functionIdentifier, out type, out count, out isPrimaryFunction))
            {
                if (type == LogicalFunctionType.Po)
                {
                    return typeof(PulseOutputAxis2);
                }
                else
                {
                    return base.GetLogicalFunctionClassType(functionIdentifier);
                }
            }
            else
            {
                return null;
            }
        }
    }
}
